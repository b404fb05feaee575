/*
 * Provides a WPF user control for adding, viewing and editing drug items in the rx_drug table,
 * opened only for users whose rights come back as "FullAccess" or "ReadOnly". Drug_Load fills the
 * lookup combos, blanks the form and then starts either a new entry or the edit of the record
 * named in GlobalVariables.DrugRID. getEditData reads one row into the controls and fills the
 * purchase, sales, salt and substitute grids. Saving runs btnDISave_Click → ValidateDrug →
 * SaveDrug, which copies the controls into the shared objDrug object, then adds or updates it and
 * writes a UserTrack row. txtRecno is the state that ties these together: "" or "0" means a new
 * item, a single id means the loaded record, and in list mode it collects comma-separated ids for
 * barcode printing. When IsDrugOnWeb is set, the fields are locked and a refresh pulls item data
 * from a web service into rx_drug.
 */
using GARLADOR;
using TORLETOR.Controls;
using TORLETOR.JaltadexWebRef1;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Forms;
using System.Configuration;
using TORLETOR.Inventory;
using System.Drawing;
using Microsoft.Win32;
using System.IO;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using System.Drawing.Printing;
using System.Net.NetworkInformation;
using GARLADOR.BLL;

namespace TORLETOR.Drug
{
    /// <summary>
    /// Interaction logic for Drug.xaml
    /// </summary>
    public partial class Drug : System.Windows.Controls.UserControl
    {
        Inventory.VerifyCredential objVerifyCredential = new Inventory.VerifyCredential();
        private Thread thered_FillLoadOnnineDrug;
        private Thread thread_FillLoadDrug;
        private Thread thread_FillOnlineLoadDrug;
        public DataTable Dtgeneric = null;
        /// <summary>
        /// Holds the last list that btnDisplayAll_Click loaded into dgvList; btnPrint_Click and
        /// SaveBarCodeImage work on their own local table of the same name instead.
        /// </summary>
        public DataTable dtSource;

        string[] quantityArr = new string[10];
        string[] retailPriceArr = new string[10];

        /// <summary>
        /// When a caller sets this before the control loads, the finally block of Drug_Load calls
        /// getEditData with IsEditDrugID after all the add-mode setup; SaveDrug also sets it to
        /// true after a successful add.
        /// </summary>
        public bool IsEditDrug = false;
        public string IsEditDrugID = "";

        /// <summary>
        /// A caller sets this to "1" so that a successful add closes the control instead of
        /// blanking the form for the next entry.
        /// </summary>
        public string FromRetail = "0";
        public string FromDrug = "0";
        /// <summary>
        /// Mode flag read at the top of SaveDrug: "1" runs AddOnline and stops if no record id
        /// results, "2" cancels the save, and any other value saves normally; btnDISave_Click
        /// resets it to "0" after each save.
        /// </summary>
        public string AddOnlineOk = "0";
        /// <summary>
        /// When equal to "Copy", rdbDrugAdd_CheckedChanged_1 keeps the current field values instead
        /// of blanking them; the handler then clears it, so the next switch to add mode blanks the
        /// form again.
        /// </summary>
        string strCopy = string.Empty;
        GARLADOR.BLL.Master objMaster = new GARLADOR.BLL.Master();
        DataTable dtEduMsg = new DataTable();
        /// <summary>
        /// One business object reused for every save: SaveDrug overwrites each property from the
        /// controls, and Barcode() sets its BarCode just before AddDrugDetail runs, so values from
        /// an earlier save only remain in properties that a path does not set.
        /// </summary>
        GARLADOR.BLL.Drug objDrug = new GARLADOR.BLL.Drug();
        public bool InvToDrug = false;
        /// <summary>
        /// Caller mode: "Add" or "AddSearchOnline" hides the add, display and edit buttons in
        /// Drug_Load, and any value other than "0" makes Drug_FormClosing return at once.
        /// </summary>
        public string FromRx = "0";
        public string FromSearchOnlineDrug = "0";
        public string SearchOnlineSave = "";
        public string OldRetailPrice = "";
        /// <summary>
        /// Result of GetUserRights; only "FullAccess" and "ReadOnly" let the control open, and
        /// "ReadOnly" disables both save buttons in the finally block of Drug_Load.
        /// </summary>
        public string Flag = "";
        string DrugEduMsg;
        public string TempDrugId = "";
        /// <summary>
        /// getEditData sets this to "1" and btnDISave_Click sets it back to "0" after a save.
        /// </summary>
        public string Fromload = "0";


        public int drugtype = 0;
        /// <summary>
        /// Scratch values for Productkey, which builds UniqueKey by joining a name prefix from str
        /// with a numeric prefix taken from strkey through key.
        /// </summary>
        string str;
        string strkey;
        string key;
        string UniqueKey;
        public string drugName;
        /// <summary>
        /// Re-entry guard for txtManufac_Leave: the message box and the focus change inside that
        /// handler can raise Leave again, and while this flag is true the nested call returns at
        /// once.
        /// </summary>
        private bool lockleave = false;


        #region for barcode
        /// <summary>
        /// Dataset passed to the barcode report; SaveBarCodeImage clears its second table (index 1)
        /// and fills it with one row of id, name and image bytes per drug.
        /// </summary>
        private DSBarcodeImage DsBarCode = new DSBarcodeImage();
        private BarCode ObjBarCode = new BarCode();
        private Reportview objReportview = new Reportview();
        System.Drawing.Bitmap bitmap1;
        DataTable dtBarCode = new DataTable();
        string path = "";
        System.Windows.Forms.OpenFileDialog filetoopen = new System.Windows.Forms.OpenFileDialog();
        /// <summary>
        /// A new ReportDocument is created for each print in btnPrint_Click.
        /// </summary>
        ReportDocument crReportDocument;
        /// <summary>
        /// Upper bound on the length of a generated barcode; Barcode() cuts longer item numbers to
        /// this many characters, so a 15-digit id keeps only its first 12 digits.
        /// </summary>
        int maxBarcodeLength = 12;
        /// <summary>
        /// The last record id picked in the list grid; cell clicks and select-all set it, and
        /// unselect-all clears it.
        /// </summary>
        string DrugIDForBarcode = "";
        DataTable DtDrugID = null;
        DataTable DtDrug = null;
        string RecordID = "";
        /// <summary>
        /// Print fills this from StoreSetting.BarcodeRxPath.
        /// </summary>
        string ImagePath = "";
        int BarcodeWidth = 0;
        int BarcodeHeight = 0;
        int NoOFItem = 0;
        int NoOfColumn = 0;
        int BarcodeXPos = 0;
        int BarcodeYPos = 0;
        int TextXPos = 0;
        int TextYPos = 0;
        int ColCount = 0;
        #endregion

        /// <summary>
        /// Checks user rights before InitializeComponent, so a user without access gets a control
        /// whose XAML content is never created. Only the authorized path sets Tag to true.
        /// Exceptions are shown and logged, not rethrown, so construction still completes.
        /// </summary>
        public Drug()
        {
            try
            {
                Flag = GARLADOR.ClsGeneral.GetUserRights("20");
                if (Flag != "FullAccess" && Flag != "ReadOnly")
                {
                    GARLADOR.Validation.v.MsgBox("You are not Authorized. \n\r Please contact your Administrator...");
                    return;
                }
                else
                {
                    this.Tag = true;
                    InitializeComponent();
                }
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("GARLADOR.Drug", "Drug", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Runs the same rights test as the constructor but returns the result instead of stopping
        /// construction; any exception during the check counts as no access and returns false.
        /// </summary>
        private bool CheckUserRights()
        {
            try
            {
                Flag = GARLADOR.ClsGeneral.GetUserRights("20");
                if (Flag != "FullAccess" && Flag != "ReadOnly")
                {
                    GARLADOR.Validation.v.MsgBox("You are not authorised to open th form..!!. \r\nPlease contact your administrator");
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("GARLADOR.Drug", "CheckUserRights", ex.Message, ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Load sequence: reset the inputs, bind lookup queries to the search boxes, fill the
        /// combos, blank the form, set read-only or editable mode, and enter add mode through
        /// btnAdd_Click. After that, a DrugRID in GlobalVariables switches to editing that record.
        /// The finally block then applies the save-button rights, the caller modes FromRx and
        /// IsEditDrug, even when an earlier step threw.
        /// </summary>
        private void Drug_Load(object sender, RoutedEventArgs e)
        {
            try
            {
                txtRecno.Text = "";
                txtItemName.Text = "";
                // Each search control's inner TextBox is set to the width of its host control.
                txtMfg.TextBox1.Width = txtMfg.Width;
                txtSearch.TextBox1.Width = txtSearch.Width;
                SearchOnlineSave = "";
                dgvList.Visibility = Visibility.Hidden;
                txtSalt.TextBox1.Width = txtSalt.Width;
                txtSubstitute.TextBox1.Width = txtSubstitute.Width;

                // These lookup boxes search with their own query; the salt and substitute handlers
                // later read the picked code from Tag.
                txtSalt.Query = "select RecordID Code, SaltName from Item_SaltMaster";
                txtSalt.DirectSearch = true;

                txtSubstitute.Query = "select ItemNumber,ItemName from RX_Drug";
                txtSubstitute.DirectSearch = true;

                txtItemName.Text = "";
                fillComboBox();
                BlankField();
                ControlEnable();
                txtMfg.Query = GlobalData.GlobalVariables.ManufactureQuery;
                txtMfg.DirectSearch = true;
                btnAdd.Background = System.Windows.Media.Brushes.LightBlue;
                btnEdit.IsEnabled = false;
                // btnAdd_Click copies any preset GlobalVariables.DrugName into the item name,
                // clears that global, and sets txtRecno to "0" before the DrugRID check below.
                btnAdd_Click(sender, e);

                // A non-empty DrugRID is put into txtRecno, and btnEdit_Click reads it back from
                // there to load the record.
                if (GlobalData.GlobalVariables.DrugRID != "")
                {
                    txtRecno.Text = GlobalData.GlobalVariables.DrugRID;
                    btnEdit_Click(sender, e);
                }
                else
                {
                    txtItemName.Text = GlobalData.GlobalVariables.DrugName;
                    if (txtItemName.Text != "")
                    {
                        txtMfg.TextBox1.Focus();
                        txtMfg.TextBox1.SelectAll();
                    }
                    else
                    {
                        txtItemName.Focus();
                        txtItemName.SelectAll();
                    }
                }

                // Applies the current visibility of grpSearch to the list grid and the details
                // panel once, at load.
                grpSearch_VisibleChanged(sender, new DependencyPropertyChangedEventArgs());
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("GARLADOR.Drug", "Drug_Load", ex.Message, ex.StackTrace);
            }
            finally
            {
                // Because this is a finally block, the read-only rule on saving applies even if
                // loading failed partway.
                if (Flag == "ReadOnly")
                {
                    btnDISave.IsEnabled = false;
                    btnDISaveExit.IsEnabled = false;
                }
                else
                {
                    btnDISave.IsEnabled = true;
                    btnDISaveExit.IsEnabled = true;
                }

                // When another screen opens this control in an add mode, the navigation buttons
                // are hidden; a real record id in txtRecno, one that is neither empty nor "0", is
                // loaded first.
                if (FromRx == "Add" || FromRx == "AddSearchOnline")
                {
                    if (txtRecno.Text != "" && txtRecno.Text != "0")
                    {
                        loaddrug();
                        btnAdd.Visibility = Visibility.Hidden;
                        btnDisplay.Visibility = Visibility.Hidden;
                        btnEdit.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        btnAdd.Visibility = Visibility.Hidden;
                        btnEdit.Visibility = Visibility.Hidden;
                        btnDisplay.Visibility = Visibility.Hidden;
                    }
                }

                // Editing a caller-supplied id comes last, after btnAdd_Click and BlankField have
                // run, so the loaded values are not blanked again.
                if (IsEditDrug)
                {
                    getEditData(IsEditDrugID);
                }
            }
        }

        /// <summary>
        /// Switches the editable field set on GlobalVariables.IsDrugOnWeb: for web-managed items
        /// the text boxes become read-only, the combos are disabled, the refresh button is shown
        /// and the save-and-exit button is labelled "OK"; otherwise the reverse, with the label
        /// "Save". SaveDrug compares the sender's Content with "OK". Box number, suggested quantity
        /// and the salt and substitute inputs are not part of this set and stay editable in both
        /// modes.
        /// </summary>
        private void ControlEnable()
        {
            if (GlobalData.GlobalVariables.IsDrugOnWeb)
            {
                txtItemName.IsReadOnly = true;
                txtItemNo.IsReadOnly = true;
                txtMfg.TextBox1.IsReadOnly = true;
                txtPack.IsReadOnly = true;
                txtSize.IsReadOnly = true;
                txtPacking.IsReadOnly = true;
                txtBarcode.IsReadOnly = true;
                txtMRP.IsReadOnly = true;
                txtSaleSC.IsReadOnly = true;
                txtPurchaseRate.IsReadOnly = true;
                txtPurchaseSC.IsReadOnly = true;
                txtFixedDiscount.IsReadOnly = true;
                txtRemark.IsReadOnly = true;
                txtQOH.IsReadOnly = true;


                txtMfg.TextBox1.IsEnabled = false;

                cmbVAT.IsEnabled = false;
                cmbGeneric.IsEnabled = false;
                cmbDiscount.IsEnabled = false;
                cmbFixedDiscount.IsEnabled = false;
                cmbStatus.IsEnabled = false;
                cmbUnit.IsEnabled = false;
                cmbItemType.IsEnabled = false;
                cmbCategory.IsEnabled = false;
                cmbDPC.IsEnabled = false;
                cmbScheduleH.IsEnabled = false;

                btnRefresh.Visibility = Visibility.Visible;
                btnDISaveExit.Content = "OK";
            }
            else
            {
                txtItemName.IsReadOnly = false;
                txtItemNo.IsReadOnly = false;
                txtMfg.TextBox1.IsReadOnly = false;
                txtPack.IsReadOnly = false;
                txtSize.IsReadOnly = false;
                txtPacking.IsReadOnly = false;
                txtPacking.IsReadOnly = false;
                txtBarcode.IsReadOnly = false;
                txtMRP.IsReadOnly = false;
                txtSaleSC.IsReadOnly = false;
                txtPurchaseRate.IsReadOnly = false;
                txtPurchaseSC.IsReadOnly = false;
                txtFixedDiscount.IsReadOnly = false;
                txtRemark.IsReadOnly = false;
                txtQOH.IsReadOnly = false;

                txtMfg.TextBox1.IsEnabled = true;
                cmbVAT.IsEnabled = true;
                cmbGeneric.IsEnabled = true;
                cmbDiscount.IsEnabled = true;
                cmbFixedDiscount.IsEnabled = true;
                cmbStatus.IsEnabled = true;
                cmbUnit.IsEnabled = true;
                cmbItemType.IsEnabled = true;
                cmbCategory.IsEnabled = true;
                cmbDPC.IsEnabled = true;
                cmbScheduleH.IsEnabled = true;

                btnRefresh.Visibility = Visibility.Hidden;
                btnDISaveExit.Content = "Save";
            }
        }

        /// <summary>
        /// Loads one rx_drug row, matched on recordid, into the form and then fills the four side
        /// grids. A null or empty id returns before anything is cleared; an id with no matching row
        /// leaves the form as BlankField set it. Combos that hold codes are set by SelectedValue
        /// only when the stored text is numeric, otherwise to the "Select" row at index 0. Yes/no
        /// combos map a stored "1" to index 1 and any other value to index 0.
        /// </summary>
        private void getEditData(string DrugID)
        {
            if (DrugID == null || DrugID == "") return;

            try
            {
                Fromload = "1";
                BlankField();
                lblDIListPriceUpdate.Visibility = Visibility.Visible;
                // Single quotes in the id are doubled so it stays one SQL string literal.
                DataTable dt = GARLADOR.BLL.DB.GetData("select * from rx_drug where recordid= '" + DrugID.Replace("'", "''") + "'");
                if (dt.Rows.Count > 0)
                {
                    dgvProductList.Visibility = Visibility.Hidden;
                    txtRecno.Text = dt.Rows[0]["Recordid"].ToString();
                    txtItemName.Text = dt.Rows[0]["ItemName"].ToString().ToUpper().Trim();
                    txtItemNo.Text = dt.Rows[0]["ItemNumber"].ToString().Trim();
                    txtMfg.TextBox1.Text = dt.Rows[0]["Mfg"].ToString().ToUpper().Trim();
                    txtMfg.Tag = dt.Rows[0]["MfgID"].ToString().ToUpper().Trim();
                    txtBoxNo.Text = dt.Rows[0]["BoxNo"].ToString().Trim();

                    if (GARLADOR.ClsGeneral.IsNumeric(dt.Rows[0]["Unit"].ToString().Trim()))
                        cmbUnit.SelectedValue = dt.Rows[0]["Unit"].ToString().Trim();
                    else
                        cmbUnit.SelectedIndex = 0;

                    if (GARLADOR.ClsGeneral.IsNumeric(dt.Rows[0]["ItemCategory"].ToString().Trim()))
                        cmbCategory.SelectedValue = dt.Rows[0]["ItemCategory"].ToString().Trim();
                    else
                        cmbCategory.SelectedIndex = 0;

                    txtPack.Text = dt.Rows[0]["Pack"].ToString().Trim();
                    txtSize.Text = dt.Rows[0]["Size"].ToString().Trim();
                    txtPacking.Text = dt.Rows[0]["PackSize"].ToString().Trim();

                    if (GARLADOR.ClsGeneral.IsNumeric(dt.Rows[0]["ItemType"].ToString().Trim()))
                        cmbItemType.SelectedValue = dt.Rows[0]["ItemType"].ToString().Trim();
                    else
                        cmbItemType.SelectedIndex = 0;

                    txtBarcode.Text = dt.Rows[0]["Barcode"].ToString().Trim();


                    if (dt.Rows[0]["Status"].ToString().Trim() == "1")
                        cmbStatus.SelectedIndex = 1;
                    else
                        cmbStatus.SelectedIndex = 0;

                    // An empty QOH is shown as "0", the same default that SaveDrug writes back.
                    txtQOH.Text = dt.Rows[0]["QOH"].ToString().Trim() == "" ? "0" : dt.Rows[0]["QOH"].ToString().Trim();
                    txtSuggestedQty.Text = dt.Rows[0]["SuggestedQOH"].ToString().Trim();
                    if (dt.Rows[0]["IsEditSuggestedQty"].ToString().Trim() == "1")
                        chkSuggestedQOH.IsChecked = true;
                    else
                        chkSuggestedQOH.IsChecked = false;


                    txtMRP.Text = dt.Rows[0]["MRP"].ToString().ToUpper().Trim();
                    txtSaleSC.Text = dt.Rows[0]["SalesSurcharge"].ToString().ToUpper().Trim();

                    txtPurchaseRate.Text = dt.Rows[0]["PurchaseRate"].ToString().ToUpper().Trim();
                    txtPurchaseSC.Text = dt.Rows[0]["PurchaseSurcharge"].ToString().ToUpper().Trim();

                    // IsNonZeroNumeric sends a stored 0 or blank to index 0, the "None" row that
                    // fillCmbVAT inserts with VAT "0".
                    if (GARLADOR.ClsGeneral.IsNonZeroNumeric(dt.Rows[0]["VAT"].ToString().Trim()))
                    {
                        cmbVAT.SelectedValue = dt.Rows[0]["VAT"].ToString().Trim();
                    }
                    else
                        cmbVAT.SelectedIndex = 0;

                    if (dt.Rows[0]["Generic"].ToString().Trim() == "1")
                        cmbGeneric.SelectedIndex = 1;
                    else
                        cmbGeneric.SelectedIndex = 0;

                    if (dt.Rows[0]["Discount"].ToString().Trim() == "1")
                        cmbDiscount.SelectedIndex = 1;
                    else
                        cmbDiscount.SelectedIndex = 0;

                    if (dt.Rows[0]["IsFixedDiscount"].ToString().Trim() == "1")
                        cmbFixedDiscount.SelectedIndex = 1;
                    else
                        cmbFixedDiscount.SelectedIndex = 0;

                    txtFixedDiscount.Text = dt.Rows[0]["FixedDiscount"].ToString().ToUpper().Trim();
                    txtRemark.Text = dt.Rows[0]["Remark"].ToString().ToUpper().Trim();

                    if (dt.Rows[0]["DPC"].ToString().Trim() == "1")
                        cmbDPC.SelectedIndex = 1;
                    else
                        cmbDPC.SelectedIndex = 0;

                    if (dt.Rows[0]["ScheduleH"].ToString().Trim() == "1")
                        cmbScheduleH.SelectedIndex = 1;
                    else
                        cmbScheduleH.SelectedIndex = 0;

                    // The history grids are keyed on recordid, while GetSaltDetail and
                    // GetSubstituteDetail below use the same id to match rx_drug.ItemNumber.
                    ItemPurchaseHistory(DrugID);
                    ItemSalesHistory(DrugID);

                    // Get Salt Detail
                    GetSaltDetail(DrugID);
                    GetSubstituteDetail(DrugID);

                }
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("GARLADOR.Drug", "getData", ex.Message, ex.StackTrace);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Shows purchase rows from RX_InventoryMgmt for this drug created in the last 120 days,
        /// newest first and numbered in that order. The left join keeps purchases without a
        /// matching vendor, shown with an empty supplier name. Both ends of the window are cut to
        /// the day through date style 101, so it runs from midnight 120 days back through all of
        /// today. An empty result clears and hides the grid instead of showing bare headers.
        /// </summary>
        private void ItemPurchaseHistory(string DrugID)
        {
            try
            {
                DataTable dtPur = GARLADOR.BLL.DB.GetData("select row_number() over(order by inv.recordid desc) as 'SNo',isnull(rx_vendor.VendorName,'') as 'Vendor',isnull(Batch,'0') as 'Batch', "
                                        + "Expiry as 'Expiry',isnull(inv.QtyIn,'0') as 'Qty', isnull(inv.FQty,'0') as 'FQty',isnull(inv.MRP,'0.00') as 'MRP', "
                                        + "isnull(inv.PurchaseRate,'0.00') as 'PurchaseRate',convert(varchar(20),inv.createddate,103) as 'Date' from RX_InventoryMgmt inv left join rx_vendor "
                                        + "on rx_vendor.recordid=inv.vendorid  where drugid='" + DrugID.Replace("'", "''") + "' and inventorytype='purchase' and "
                                        + " convert(datetime,convert(varchar(20),inv.createddate,101))  between convert(datetime,convert(varchar(20),DATEADD(DAY, -120,getdate()),101)) "
                                        + " and convert(datetime,convert(varchar(20),getdate(),101)) order by inv.recordid desc");

                if (dtPur.Rows.Count > 0)
                {
                    dgvRecords.Visibility = Visibility.Visible;
                    dgvRecords.ItemsSource = GARLADOR.ClsGeneral.modifyTable(dtPur, false).DefaultView;
                    PurchaseHistorydgvWidthSetting();
                }
                else
                {
                    dgvRecords.ItemsSource = null;
                    dgvRecords.Visibility = Visibility.Hidden;
                }
            }
            catch (System.Exception msg)
            {
                GARLADOR.BLL.Errorlog.WriteError("Drug", "InitializeInv", msg.Message, msg.StackTrace);
                GARLADOR.Validation.v.MsgBox(msg.Message);
            }
        }

        /// <summary>
        /// Column names used here must match the aliases in the query of ItemPurchaseHistory; a
        /// missing name throws, and the error is shown and logged.
        /// </summary>
        private void PurchaseHistorydgvWidthSetting()
        {
            try
            {
                dgvRecords.Columns["SNo"].Title = "";
                dgvRecords.Columns["Vendor"].Title = "Supplier";
                dgvRecords.Columns["PurchaseRate"].Title = "Prate";
                GARLADOR.ClsGeneral.gridsetting(dgvRecords, "Qty,FQty,MRP,PurchaseRate", "Date,SNo");
            }
            catch (System.Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("Drug", "dgvWidthSetting", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Follows the pattern of ItemPurchaseHistory for 'sold' rows over the last 60 days, with
        /// no vendor join; BillNo is the RefRecordid of the inventory row, and the date column is
        /// shown in style 103.
        /// </summary>
        private void ItemSalesHistory(string DrugID)
        {
            try
            {
                DataTable dtPur = GARLADOR.BLL.DB.GetData("select row_number() over(order by inv.recordid desc) as 'SNo',inv.RefRecordid BillNo,isnull(Batch,'0') as 'Batch',isnull(inv.QtyOut,'0') as 'Qty', "
                                            + "isnull(inv.MRP,'0.00') as 'MRP',isnull(inv.Discount,'0') as 'Discount', isnull(inv.VAT,'0.00') as 'VAT',isnull(inv.NetAmt,'0.00') as 'NetAmt',convert(varchar(20),createddate,103) as 'Date' "
                                            + "from RX_InventoryMgmt inv  where drugid='" + DrugID.Replace("'", "''") + "' and inventorytype='sold' and  convert(datetime,convert(varchar(20),createddate,101))  between convert(datetime,convert(varchar(20),DATEADD(DAY, -60,getdate()),101)) "
                                            + " and convert(datetime,convert(varchar(20),getdate(),101)) order by inv.recordid desc");

                if (dtPur.Rows.Count > 0)
                {
                    dgvSalesDetails.Visibility = Visibility.Visible;
                    dgvSalesDetails.ItemsSource = GARLADOR.ClsGeneral.modifyTable(dtPur, false).DefaultView;
                    SalesHistorydgvWidthSetting();
                }
                else
                {
                    dgvSalesDetails.ItemsSource = null;
                    dgvSalesDetails.Visibility = Visibility.Hidden;
                }
            }
            catch (System.Exception msg)
            {
                GARLADOR.BLL.Errorlog.WriteError("Drug", "InitializeInv", msg.Message, msg.StackTrace);
                GARLADOR.Validation.v.MsgBox(msg.Message);
            }
        }

        /// <summary>
        /// Discount and VAT are fetched by the query but hidden here. Errors in this method are
        /// only logged, with no message box.
        /// </summary>
        private void SalesHistorydgvWidthSetting()
        {
            try
            {
                if (dgvSalesDetails.Columns["SNo"] != null)
                    dgvSalesDetails.Columns["SNo"].Width = 30;

                dgvSalesDetails.Columns["SNo"].Title = "";
                dgvSalesDetails.Columns["BillNo"].Width = 60;
                dgvSalesDetails.Columns["Batch"].Width = 80;
                dgvSalesDetails.Columns["Qty"].Width = 50;
                dgvSalesDetails.Columns["MRP"].Width = 60;
                dgvSalesDetails.Columns["Discount"].Visible = false;
                dgvSalesDetails.Columns["VAT"].Visible = false;
                dgvSalesDetails.Columns["Date"].Width = 110;
                dgvSalesDetails.Columns["NetAmt"].Width = 70;
                GARLADOR.ClsGeneral.gridsetting(dgvSalesDetails, "Date,Qty,MRP,Discount,VAT,NetAmt", "SNo");

            }
            catch (System.Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("Drug", "dgvWidthSetting", ex.Message, ex.StackTrace);
            }
        }

        private void SetDefault(System.Windows.Controls.Button myDefaultBtn)
        {
            try
            {
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("GARLADOR.Drug", "SetDefault", ex.Message, ex.StackTrace);
            }
        }

        public void txtItemName_Leave(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// Leaving the list grid hides the search group and reloads whatever id txtRecno holds;
        /// getEditData ignores an empty id.
        /// </summary>
        private void dgvList_escapeGrid(object sender, RoutedEventArgs e)
        {
            try
            {
                grpSearch.Visibility = Visibility.Hidden;
                btnEdit.IsEnabled = true;
                grpSearch.Visibility = Visibility.Hidden;
                getEditData(txtRecno.Text);
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("GARLADOR.Drug", "dgvList_escapeGrid", ex.Message, ex.StackTrace);
            }
        }
        private void visibleDrug()
        {
            try
            {
                btnEdit.IsEnabled = true;
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("GARLADOR.Drug", "visibleDrug", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Builds UniqueKey from the item name with spaces removed, cut to its first two characters
        /// and upper-cased, followed by the first three digits of a generated id; for the name "pa
        /// ra" and an id starting 481, it gives "PA481".
        /// </summary>
        private void Productkey()
        {
            str = txtItemName.Text.Replace(" ", "").Substring(0, 2).ToUpper();
            strkey = GARLADOR.ClsGeneral.GenerateUniqueIntegerID().ToString();
            key = strkey.Substring(0, 3);
            UniqueKey = str + key;
        }
        private void UpdateOnline()
        {
            try
            {
            }
            catch
            {

            }
            finally
            {

            }
        }
        private void AddOnline()
        {
            try
            {
            }
            catch
            {
                GARLADOR.BLL.Errorlog.WriteError("Drug", "AddOnline", "AfterInsering", "InCatch");
            }
        }
        /// <summary>
        /// Copies every control into objDrug and writes it: a txtRecno of "" or "0" adds a new
        /// item, and any other value updates that record id. A completed add or update inserts a
        /// UserTrack row (ActionType '23' for add, '24' for update), calls the shared refresh
        /// helpers with the id, and clears txtRecno. Depending on FromRetail, FromRx, InvToDrug and
        /// the sender's label, it may then close the control by removing it from its parent Grid.
        /// Exceptions are rethrown to btnDISave_Click, which shows and logs them.
        /// </summary>
        private bool SaveDrug(object sender, RoutedEventArgs e)
        {
            try
            {
                if (AddOnlineOk == "1")
                {
                    AddOnline();
                    if (txtRecno.Text.Trim() == "") return false;
                }
                else if (AddOnlineOk == "2")
                {
                    return false;
                }


                // Record id 0 marks a new row; a non-empty txtRecno must parse as Int64, or
                // Convert throws and the save stops before anything is written.
                if (txtRecno.Text.Trim() == "")
                {
                    objDrug.RecordId = 0;
                }
                if (txtRecno.Text.Trim() != "")
                {
                    objDrug.RecordId = Convert.ToInt64(txtRecno.Text.Trim());
                }
                objDrug.ItemName = txtItemName.Text.ToUpper().Trim();
                objDrug.ItemNumber = txtItemNo.Text.Trim();
                // MfgID comes from txtMfg.Tag, which BlankField sets to 0 and the manufacturer
                // lookup replaces with the picked id.
                objDrug.MfgID = txtMfg.Tag.ToString().Trim();
                objDrug.Mfg = txtMfg.TextBox1.Text.ToUpper().Trim();
                objDrug.BoxNo = txtBoxNo.Text.Trim();
                // SelectedValue is read with ToString, so these combos need a selection;
                // fillComboBox gives each one a "Select" row with value "0" at index 0 as the
                // fallback.
                objDrug.Unit = cmbUnit.SelectedValue.ToString().Trim();
                objDrug.ItemCategory = cmbCategory.SelectedValue.ToString().Trim();
                objDrug.Pack = txtPack.Text.Trim();
                objDrug.PackSize = txtPacking.Text.Trim();
                objDrug.Size = txtSize.Text.Trim();
                objDrug.ItemType = cmbItemType.SelectedValue.ToString();
                // Yes/no fields are stored as the combo index in text form, index 0 as "0" and
                // index 1 as "1", the reverse of the mapping in getEditData.
                objDrug.Status = cmbStatus.SelectedIndex.ToString().Trim();

                objDrug.DPC = cmbDPC.SelectedIndex.ToString().Trim();
                objDrug.ScheduleH = cmbScheduleH.SelectedIndex.ToString().Trim();
                objDrug.QOH = txtQOH.Text.Trim() == "" ? "0" : txtQOH.Text.Trim();
                objDrug.SuggestedQOH = txtSuggestedQty.Text.Trim();
                if (chkSuggestedQOH.IsChecked == true)
                {
                    objDrug.IsEditSuggestedQty = "1";
                }
                else
                {
                    objDrug.IsEditSuggestedQty = "0";
                }
                objDrug.MRP = txtMRP.Text.Trim();
                objDrug.SalesSurcharge = txtSaleSC.Text.Trim();
                
                objDrug.PurchaseRate = txtPurchaseRate.Text.Trim();
                objDrug.PurchaseSurcharge = txtPurchaseSC.Text.Trim();
                // A selected value of "none" or "select", in any case, is stored as VAT "0";
                // otherwise the selected VAT value is stored as it is.
                if (cmbVAT.SelectedValue.ToString().Trim().ToLower() == "none" || cmbVAT.SelectedValue.ToString().Trim().ToLower() == "select")
                    objDrug.VAT = "0";
                else
                    objDrug.VAT = cmbVAT.SelectedValue.ToString().Trim();
                objDrug.Generic = cmbGeneric.SelectedIndex.ToString().Trim();
                objDrug.Discount = cmbDiscount.SelectedIndex.ToString().Trim();
                objDrug.FixedDiscount = txtFixedDiscount.Text.Trim();
                objDrug.IsFixedDiscount = cmbFixedDiscount.SelectedIndex.ToString().Trim();
                objDrug.Remark = txtRemark.Text.Trim();

                // Both the created and the modified stamps use the logged-in user id and the
                // application's CurrentDate, not the database clock.
                objDrug.CreatedBy = GlobalData.GlobalVariables.RPHRecordID;
                objDrug.ModifiedBy = GlobalData.GlobalVariables.RPHRecordID;
                objDrug.CreatedDate = GlobalData.GlobalVariables.CurrentDate;
                objDrug.ModifiedDate = GlobalData.GlobalVariables.CurrentDate;

                // && binds tighter than ||, so this reads as (text not null and "0") or empty;
                // either case means a new item.
                if (txtRecno.Text != null && txtRecno.Text.Trim() == "0" || txtRecno.Text.Trim() == "")
                {
                    // The barcode is chosen and its image rendered before the insert, so
                    // objDrug.BarCode is already set when AddDrugDetail runs; an exception from
                    // GenerateBarCode stops the add.
                    Barcode();
                    string DrugRecordId = "";
                    // The new record id comes back through the out parameter; if it is empty, the
                    // message, the UserTrack row and the form reset below are all skipped.
                    objDrug.AddDrugDetail(objDrug, out DrugRecordId);
                    txtRecno.Text = DrugRecordId;
                    if (txtRecno.Text != "")
                    {
                        // Publishes the new id and name in GlobalVariables, where Drug_Load and
                        // btnAdd_Click read them.
                        GlobalData.GlobalVariables.DrugRID = txtRecno.Text.Trim();
                        GlobalData.GlobalVariables.DrugName = txtItemName.Text.Trim();
                        GARLADOR.Validation.v.MsgBox("Item added successfully...");

                        GARLADOR.BLL.DB.GetData("insert into UserTrack(UserRecordID,ActionType,DrugID,CreatedDate) values('" + GlobalData.GlobalVariables.RPHRecordID + "','23','" + DrugRecordId.Trim() + "',getdate())");

                        GARLADOR.ClsGeneral.UpdateDrugTable(txtRecno.Text.Trim());
                        GARLADOR.ClsGeneral.RefreshRecordID(txtRecno.Text.Trim(), "DRUG");
                        UpdateDrugTable(txtRecno.Text);
                        // txtRecno is cleared so that the next save on this form counts as a new
                        // item.
                        txtRecno.Text = "";

                        IsEditDrug = true;
                        if (FromRetail == "1")
                        {
                            (this.Parent as Grid).Children.Remove(this);
                            return true;
                        }
                        else
                        {
                            BlankField();
                            txtItemName.Focus();
                            txtItemName.SelectAll();
                        }
                    }
                }
                else
                {
                    // On this path txtRecno holds an existing record id, parsed again for the
                    // update.
                    objDrug.RecordId = Convert.ToInt64(txtRecno.Text);
                    // An update sends no barcode (not the last added item's): the stored one is kept.
                    objDrug.BarCode = null;
                    bool isSaved = objDrug.UpdateDrugDescription(objDrug);
                    isSaved.ToString();

                    GARLADOR.Validation.v.MsgBox("Item updated successfully...");
                    GARLADOR.BLL.DB.GetData("insert into UserTrack(UserRecordID,ActionType,DrugID,CreatedDate) values('" + GlobalData.GlobalVariables.RPHRecordID + "','24','" + txtRecno.Text.Trim() + "',getdate())");

                    GARLADOR.ClsGeneral.UpdateDrugTable(txtRecno.Text.Trim());
                    GARLADOR.ClsGeneral.RefreshRecordID(txtRecno.Text.Trim(), "DRUG");
                    UpdateDrugTable(txtRecno.Text);

                    GARLADOR.ClsGeneral.RefreshRecordID(txtRecno.Text, "DRUG");
                    // After an update txtRecno is cleared, and DrugRID is set to that empty text,
                    // so a later Drug_Load starts in add mode.
                    txtRecno.Text = "";
                    GlobalData.GlobalVariables.DrugRID = txtRecno.Text;
                    GlobalData.GlobalVariables.DrugName = txtItemName.Text;

                    if (FromRx == "Add")
                    {
                        if (txtRecno.Text != "")
                        {
                            FromRx = txtRecno.Text.ToString();
                            (this.Parent as Grid).Children.Remove(this);
                            return true;
                        }
                    }
                    BlankField();

                }

                // Callers that set InvToDrug get the control closed after every save that reaches
                // this point.
                if (InvToDrug)
                {
                    (this.Parent as Grid).Children.Remove(this);
                }
                else
                {

                }
                if ((sender as System.Windows.Controls.Button).Content == "OK")
                {
                    (this.Parent as Grid).Children.Remove(this);
                    return true;
                }

                if ((sender as System.Windows.Controls.Button).Content == "Save And Exit")
                {
                    (this.Parent as Grid).Children.Remove(this);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }
        /// <summary>
        /// Closing means removing this control from its parent Grid; if the parent is another kind
        /// of panel, the as-cast gives null, and the exception that follows is shown and logged.
        /// </summary>
        private void btnDIExit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                (this.Parent as Grid).Children.Remove(this);
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("GARLADOR.Drug", "btnDIExit_Click", ex.Message, ex.StackTrace);
            }
        }
        /// <summary>
        /// Loads the drug picked in txtSearch, whose Tag holds the record id; empty search text, or
        /// a Tag that is empty or "0", means nothing was picked, and the click does nothing.
        /// </summary>
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (txtSearch.TextBox1.Text.Trim() != "" && txtSearch.Tag.ToString().Trim() != "" && txtSearch.Tag.ToString().Trim() != "0")
                {
                    txtRecno.Text = txtSearch.Tag.ToString().Trim();
                    txtItemName.Visibility = Visibility.Visible;
                    loaddrug();
                }
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("GARLADOR.Drug", "btnSearch_Click", ex.Message, ex.StackTrace);
            }
        }
        /// <summary>
        /// Resets every field to its default for a new item: a fresh item number from
        /// GenerateUniqueIntegerID, pack "1", status index 1, both surcharges "0", QOH "0", and the
        /// suggested-quantity box ticked. It also empties and hides both history grids; the salt
        /// and substitute grids are not touched here.
        /// </summary>
        private void BlankField()
        {
            try
            {
                txtItemName.Text = "";
                txtItemNo.Text = GARLADOR.ClsGeneral.GenerateUniqueIntegerID().ToString().Trim();
                // Longer ids keep their first 12 characters, the same limit as maxBarcodeLength,
                // so Barcode() can use a new item number as the barcode without cutting it
                // further.
                if (txtItemNo.Text.Trim().Length > 12)
                    txtItemNo.Text = txtItemNo.Text.Trim().Substring(0, 12);
                txtMfg.TextBox1.Text = "";
                txtMfg.Tag = 0;
                txtBoxNo.Text = "";
                cmbUnit.SelectedIndex = 0;
                txtPack.Text = "1";
                txtSize.Text = "";
                cmbItemType.SelectedIndex = 0;
                cmbCategory.SelectedIndex = 0;
                txtPacking.Text = "";
                txtBarcode.Text = "";
                cmbStatus.SelectedIndex = 1;

                txtSuggestedQty.Text = "";
                chkSuggestedQOH.IsChecked = true;

                txtMRP.Text = "";
                txtSaleSC.Text = "0";
                txtPurchaseRate.Text = "";
                txtPurchaseSC.Text = "0";
                cmbVAT.SelectedItem = 0;
                cmbGeneric.SelectedIndex = 0;
                cmbDiscount.SelectedIndex = 0;
                cmbFixedDiscount.SelectedIndex = 0;
                txtFixedDiscount.Text = "";
                txtRemark.Text = "";
                txtQOH.Text = "0";
                cmbDPC.SelectedIndex = 0;
                cmbScheduleH.SelectedIndex = 0;
                dgvSalesDetails.ItemsSource = null;
                dgvSalesDetails.Visibility = Visibility.Hidden;
                dgvRecords.ItemsSource = null;
                dgvRecords.Visibility = Visibility.Hidden;
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("GARLADOR.Drug", "BlankField", ex.Message, ex.StackTrace);
            }
        }
        private void btnVendBackToMain_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                (this.Parent as Grid).Children.Remove(this);
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("GARLADOR.Drug", "btnVendBackToMain_Click", ex.Message, ex.StackTrace);
            }
        }
        /// <summary>
        /// Fills the four lookup combos; BlankField and getEditData rely on each having its
        /// placeholder row at index 0.
        /// </summary>
        public void fillComboBox()
        {
            try
            {
                fillCmbUnit();
                fillCmbItemType();
                fillCmbCategory();
                fillCmbVAT();
            }
            catch (System.Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("GARLADOR.Drug", "fillComboBox", ex.Message, ex.StackTrace);
            }
        }
        /// <summary>
        /// Binds the active rx_master rows of type Drug_Unit, sorted by description, with a
        /// "Select" row of value "0" inserted at index 0, so index 0 always means nothing chosen.
        /// AcceptChanges turns the inserted row into an unchanged row of the table before binding.
        /// </summary>
        public void fillCmbUnit()
        {
            try
            {
                DataTable dt = null;
                dt = new System.Data.DataTable();
                dt = GARLADOR.BLL.DB.GetData("select Recordid,Description from  rx_master where [type]='Drug_Unit' and status=1 order by Description");

                if (dt != null)
                {
                    DataRow row = dt.NewRow();
                    dt.Rows.InsertAt(row, 0);
                    dt.Rows[0]["Description"] = "Select";
                    dt.Rows[0]["Recordid"] = "0";
                    dt.AcceptChanges();

                    cmbUnit.ItemsSource = dt.DefaultView;
                    cmbUnit.DisplayMemberPath = "Description";
                    cmbUnit.SelectedValuePath = "Recordid";
                    cmbUnit.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("GARLADOR.InventoryUpdate", "fillVendor", ex.Message, ex.StackTrace);
            }
        }
        /// <summary>
        /// Works like fillCmbUnit, for the rx_master rows of type Drug_Type.
        /// </summary>
        public void fillCmbItemType()
        {
            try
            {
                DataTable dt = null;
                dt = new System.Data.DataTable();
                dt = GARLADOR.BLL.DB.GetData("select Recordid,Description from  rx_master where [type]='Drug_Type' and status=1 order by Description");

                if (dt != null)
                {
                    DataRow row = dt.NewRow();
                    dt.Rows.InsertAt(row, 0);
                    dt.Rows[0]["Description"] = "Select";
                    dt.Rows[0]["Recordid"] = "0";
                    dt.AcceptChanges();

                    cmbItemType.ItemsSource = dt.DefaultView;
                    cmbItemType.DisplayMemberPath = "Description";
                    cmbItemType.SelectedValuePath = "Recordid";
                    cmbItemType.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("GARLADOR.InventoryUpdate", "fillVendor", ex.Message, ex.StackTrace);
            }
        }
        /// <summary>
        /// Works like fillCmbUnit, for the rx_master rows of type Drug_Category.
        /// </summary>
        public void fillCmbCategory()
        {
            try
            {
                DataTable dt = null;
                dt = new System.Data.DataTable();
                dt = GARLADOR.BLL.DB.GetData("select Recordid,Description from  rx_master where [type]='Drug_Category' and status=1 order by Description");

                if (dt != null)
                {
                    DataRow row = dt.NewRow();
                    dt.Rows.InsertAt(row, 0);
                    dt.Rows[0]["Description"] = "Select";
                    dt.Rows[0]["Recordid"] = "0";
                    dt.AcceptChanges();

                    cmbCategory.ItemsSource = dt.DefaultView;
                    cmbCategory.DisplayMemberPath = "Description";
                    cmbCategory.SelectedValuePath = "Recordid";
                    cmbCategory.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("GARLADOR.InventoryUpdate", "fillVendor", ex.Message, ex.StackTrace);
            }
        }
        /// <summary>
        /// VAT rates are listed in VATMaster record order, not sorted by rate. SelectedValuePath is
        /// the VAT column, so SelectedValue is the rate itself rather than a record id, and the
        /// inserted "None" row carries the rate "0".
        /// </summary>
        public void fillCmbVAT()
        {
            try
            {
                DataTable dt = null;
                dt = new System.Data.DataTable();
                dt = GARLADOR.BLL.DB.GetData("select VAT,Description from VATMaster order by Recordid asc");

                if (dt != null)
                {
                    DataRow row = dt.NewRow();
                    dt.Rows.InsertAt(row, 0);
                    dt.Rows[0]["Description"] = "None";
                    dt.Rows[0]["VAT"] = "0";
                    dt.AcceptChanges();

                    cmbVAT.ItemsSource = dt.DefaultView;
                    cmbVAT.DisplayMemberPath = "Description";
                    cmbVAT.SelectedValuePath = "VAT";
                    cmbVAT.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("GARLADOR.InventoryUpdate", "fillVendor", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Column names must match the aliases in the query of btnDisplayAll_Click; RecordId stays
        /// in the grid, hidden, because the click and SNo handlers read its cell.
        /// </summary>
        private void DGvSetting()
        {
            try
            {
                dgvList.Visibility = Visibility.Visible;
                dgvList.Columns["RecordId"].Visible = false;

                dgvList.Columns["SNo"].Width = 45;
                dgvList.Columns["Drug Name"].Width = 300;
                dgvList.Columns["ItemNumber"].Width = 100;
                dgvList.Columns["Pack"].Width = 80;
                dgvList.Columns["Size"].Width = 110;
                dgvList.Columns["QOH"].Width = 90;
                dgvList.Columns["MRP"].Width = 90;
                dgvList.Columns["Mfg"].Visible = false;
                dgvList.Columns["BarCode"].Width = 100;

                GARLADOR.ClsGeneral.gridsetting(dgvList, "ItemNumber,BarCode,QOH,Size,Pack,MRP", "RecordId,SNo");
            }
            catch (System.Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("Drug", "DGvSetting", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Lists every rx_drug row whose Status is not '2', newest first, with SNo numbered in the
        /// same order. Columns are cleared first so the grid builds them again from the new source.
        /// txtRecno is reset to "0", the value btnPrint_Click reads as no selection. An empty
        /// result shows a message, hides the grid and sends focus back to search.
        /// </summary>
        private void btnDisplayAll_Click(object sender, RoutedEventArgs e)
        {
            dgvList.Columns.Clear();
            txtRecno.Text = "0";
            txtSearch.TextBox1.Text = "";
            try
            {
                dtSource = DB.GetData("SELECT Row_Number() Over(order by D.createddate desc ) as 'SNo',D.Recordid 'RecordID',D.ItemName AS 'Drug Name', D.ItemNumber AS 'ItemNumber', D.Mfg AS 'Mfg',D.Pack as 'Pack', D.Size as 'Size',  "
                                      + "D.BarCode,D.MRP as 'MRP' ,D.QOH AS 'QOH' FROM rx_drug D WHERE D.[Status]!='2' order by D.createddate desc ");
                if (dtSource.Rows.Count > 0)
                {
                    label66.Visibility = Visibility.Hidden;
                    txtSNo.Visibility = Visibility.Hidden;
                    dgvList.ItemsSource = GARLADOR.ClsGeneral.modifyTable(dtSource, false).DefaultView;
                    DGvSetting();
                    dgvList.Columns["RecordId"].Visible = false;
                    txtSNo.SelectAll();
                }
                else
                {
                    GARLADOR.Validation.v.MsgBox("Record not Found..!!");
                    dgvList.Visibility = Visibility.Hidden;
                    txtSearch.TextBox1.Focus();
                    txtSearch.TextBox1.SelectAll();
                    label66.Visibility = Visibility.Hidden;
                    txtSNo.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("GARLADOR.Drug", "btnDisplayAll_Click", ex.Message, ex.StackTrace);
            }
        }

        private void txtItemName_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
        }
        /// <summary>
        /// Runs the same save as btnDISave_Click; any difference in closing comes from SaveDrug
        /// reading the sender's Content.
        /// </summary>
        private void btnDISaveExit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                btnDISave_Click(sender, e);
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("GARLADOR.Drug", "btnDISaveExit_Click", ex.Message, ex.StackTrace);
            }
        }
        /// <summary>
        /// Requires a non-blank item name. When the suggested-quantity box is ticked, the value
        /// must be numeric and above zero: "0" and "abc" fail, "5" passes. On failure it shows a
        /// message, focuses the field at fault and returns false.
        /// </summary>
        private bool ValidateDrug()
        {
            try
            {
                if (txtItemName.Text.Trim() == "")
                {
                    GARLADOR.Validation.v.MsgBox("Invalid Item name...");
                    txtItemName.Focus();
                    return false;
                }

                if (chkSuggestedQOH.IsChecked == true)
                {
                    if (GARLADOR.ClsGeneral.IsNumeric(txtSuggestedQty.Text.Trim()))
                    {
                        if (Convert.ToDouble(txtSuggestedQty.Text.Trim()) <= 0)
                        {
                            GARLADOR.Validation.v.MsgBox("Invalid Suggested QOH...");
                            txtSuggestedQty.Focus();
                            txtSuggestedQty.SelectAll();
                            return false;
                        }
                    }
                    else
                    {
                        GARLADOR.Validation.v.MsgBox("Invalid Suggested QOH...");
                        txtSuggestedQty.Focus();
                        txtSuggestedQty.SelectAll();
                        return false;
                    }
                }

                // For the two item-type ids listed here, the barcode field is overwritten with the
                // item number, so Barcode() stores the item number as the barcode.
                if (cmbItemType.SelectedValue.ToString().Trim() == "1249" || cmbItemType.SelectedValue.ToString().Trim() == "1250")
                {
                    txtBarcode.Text = txtItemNo.Text;
                }

                return true;
            }
            catch
            {
            }
            return true;
        }
        /// <summary>
        /// Validates, saves, resets the AddOnlineOk and Fromload flags, and removes the control
        /// from its parent. The global DrugName and DrugRID are cleared whether or not validation
        /// passed.
        /// </summary>
        private void btnDISave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (ValidateDrug())
                {
                    SaveDrug(sender, e);
                    AddOnlineOk = "0";
                    Fromload = "0";
                    (this.Parent as Grid).Children.Remove(this);
                }

                GlobalData.GlobalVariables.DrugName = "";
                GlobalData.GlobalVariables.DrugRID = "";

            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("GARLADOR.Drug", "btnDISave_Click", ex.Message, ex.StackTrace);
            }
        }
        private void UpdateDrugTable(string DrugRecId)
        {
            try
            {

            }
            catch (System.Exception msg)
            {
                GARLADOR.Validation.v.MsgBox(msg.Message);
                GARLADOR.BLL.Errorlog.WriteError("GARLADOR.Drug", "UpdateDrugTable", msg.Message, msg.StackTrace);
            }
        }
        /// <summary>
        /// Clears both globals before closing, so the next time this control opens it starts in add
        /// mode with no carried-over name.
        /// </summary>
        private void btnDICancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                GlobalData.GlobalVariables.DrugName = "";
                GlobalData.GlobalVariables.DrugRID = "";
                (this.Parent as Grid).Children.Remove(this);
            }
            catch (System.Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("GrugFile", "btnDICancel_Click", ex.Message, ex.StackTrace);
            }
        }

        private void Drug_FormClosing(object sender, RoutedEventArgs e)
        {
            try
            {
                if (FromRx != "0" || FromSearchOnlineDrug == "Add")
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("GARLADOR.Drug", "Drug_FormClosing", ex.Message, ex.StackTrace);
            }
        }


        /// <summary>
        /// Switches to new-item mode: blanks the form, shows the details panel and the save and
        /// cancel buttons, hides search and the list, and sets txtRecno to "0", which SaveDrug
        /// reads as an add. A preset GlobalVariables.DrugName is copied into the item name once and
        /// then cleared, so it is not used a second time.
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                btnEdit.IsEnabled = false;
                dgvList.Visibility = Visibility.Hidden;
                BlankField();
                grpDetails.Visibility = Visibility.Visible;
                btnDISaveExit.Visibility = Visibility.Visible;
                btnDICancel.Visibility = Visibility.Visible;
                dgvList.Visibility = Visibility.Hidden;
                grpButton.Visibility = Visibility.Visible;
                grpSearch.Visibility = Visibility.Hidden;
                txtRecno.Text = "0";
                dgvRecords.ItemsSource = null;

                if (GlobalData.GlobalVariables.DrugName != "")

                {
                    txtItemName.Text = GlobalData.GlobalVariables.DrugName;
                    txtItemName.Focus();

                }

                else
                {
                    txtItemName.Focus();
                }
                GlobalData.GlobalVariables.DrugName = "";
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("GARLADOR.Drug", "btnAdd_Click", ex.Message, ex.StackTrace);
            }
        }
        /// <summary>
        /// Switches to list mode: hides the details panel and all save buttons, shows search, lays
        /// out the grid if it already has rows, then reloads the full list through
        /// btnDisplayAll_Click, which also resets txtRecno to "0".
        /// </summary>
        private void btnDisplay_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                btnEdit.IsEnabled = false;
                lblDIListPriceUpdate.Visibility = Visibility.Hidden;
                btnDISave.Visibility = Visibility.Hidden;
                btnDISaveExit.Visibility = Visibility.Hidden;
                btnDICancel.Visibility = Visibility.Hidden;
                grpButton.Visibility = Visibility.Hidden;
                grpDetails.Visibility = Visibility.Hidden;
                grpSearch.Visibility = Visibility.Visible;
                if (dgvList.Items.Count > 0)
                {
                    dgvList.Visibility = Visibility.Visible;
                    DGvSetting();
                }
                else
                {
                    dgvList.Visibility = Visibility.Hidden;
                    grpSearch.Visibility = Visibility.Visible;
                }
                txtRecno.Text = "0";
                btnDisplayAll_Click(sender, e);
                btnDisplay.Focus();
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("GARLADOR.Drug", "btnDisplay_Click", ex.Message, ex.StackTrace);
            }
        }
        /// <summary>
        /// Enables save and cancel again and returns focus to the item name; whether the fields are
        /// blanked depends on strCopy.
        /// </summary>
        private void rdbDrugAdd_CheckedChanged_1(object sender, RoutedEventArgs e)
        {
            try
            {
                btnEdit.IsEnabled = false;
                if (strCopy != "Copy")
                {
                    BlankField();
                }
                btnDISave.IsEnabled = true;
                btnDICancel.IsEnabled = true;
                strCopy = string.Empty;
                txtItemName.Focus();
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("GARLADOR.Drug", "rdbDrugAdd_CheckedChanged_1", ex.Message, ex.StackTrace);
            }
        }
        /// <summary>
        /// Focus moves to the search box even if showing the group failed, because those two lines
        /// sit outside the try.
        /// </summary>
        private void rdbDrugDisplay_CheckedChanged_1(object sender, RoutedEventArgs e)
        {
            try
            {
                grpSearch.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("GARLADOR.Drug", "rdbDrugDisplay_CheckedChanged_1", ex.Message, ex.StackTrace);
            }
            txtSearch.TextBox1.Focus();
            txtSearch.TextBox1.SelectAll();
        }

        #region for edit button
        /// <summary>
        /// Loads the record in txtRecno into the form and shows the save and cancel buttons; an
        /// empty id loads nothing and leaves the current values.
        /// </summary>
        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                btnDISaveExit.Visibility = Visibility.Visible;
                btnDICancel.Visibility = Visibility.Visible;
                getEditData(txtRecno.Text.Trim());
                txtItemName.Focus();
                txtItemName.SelectAll();
                btnEdit.IsEnabled = true;
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("GARLADOR.Drug", "btnEdit_Click", ex.Message, ex.StackTrace);
            }
        }
        #endregion

        private void linkLabel2_LinkClicked(object sender, RoutedEventArgs e)
        {
            // Process.Start passes the value of the CompuntDrugModCodeURL app setting to the shell
            // to open.
            System.Diagnostics.Process.Start(ConfigurationManager.AppSettings["CompuntDrugModCodeURL"].ToString());
        }
        /// <summary>
        /// Limits the form to finishing a single item: only save-and-exit and cancel stay usable,
        /// the add, edit, display and plain save buttons are hidden or disabled, and QOH starts at
        /// "0".
        /// </summary>
        public void LoadDrugfromTempDrug(string drugid)
        {
            try
            {
                btnEdit.IsEnabled = true;
                grpSearch.Visibility = Visibility.Hidden;
                btnDISaveExit.Focus();
                txtItemName.Focus();
                txtItemName.SelectAll();

                btnDISaveExit.Visibility = Visibility.Visible;
                btnDICancel.Visibility = Visibility.Visible;
                dgvList.Visibility = Visibility.Hidden;

                btnAdd.Visibility = Visibility.Hidden;
                btnEdit.IsEnabled = false;
                btnDisplay.IsEnabled = false;
                btnDISave.Visibility = Visibility.Hidden;
                btnEdit.Visibility = Visibility.Hidden;
                btnDisplay.Visibility = Visibility.Hidden;
                txtQOH.Text = "0";
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("GARLADOR.Drug", "LoadDrugfromTempDrug", ex.Message, ex.StackTrace);
            }
        }
        /// <summary>
        /// Shows the details panel with the record in txtRecno; search, the list double-click and
        /// the SNo lookup all call it, so each of them must set txtRecno first.
        /// </summary>
        private void loaddrug()
        {
            try
            {
                btnEdit.IsEnabled = true;
                grpSearch.Visibility = Visibility.Hidden;
                grpButton.Visibility = Visibility.Visible;
                btnDISaveExit.Focus();
                getEditData(txtRecno.Text);
                grpDetails.Visibility = Visibility.Visible;
                txtItemName.Focus();

                btnDISaveExit.Visibility = Visibility.Visible;
                btnDICancel.Visibility = Visibility.Visible;
                dgvList.Visibility = Visibility.Hidden;
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("GARLADOR.Drug", "loaddrug", ex.Message, ex.StackTrace);
            }
        }

        private void PrintData()
        {
            try
            {
                if (dgvList.Items.Count != 0)
                {
                    System.Windows.Forms.PrintPreviewDialog p = new System.Windows.Forms.PrintPreviewDialog();
                    p.Width = 850;
                    p.Height = 600;
                    p.SetDesktopLocation(800, 80);
                    p.PrintPreviewControl.Zoom = 1;
                }
                else
                {
                    GARLADOR.Validation.v.MsgBox("Invalid print data found..!!");
                }
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("GARLADOR.Drug", "PrintData", ex.Message, ex.StackTrace);
            }
        }
        /// <summary>
        /// Fills DsBarCode.Tables[1] with one row per drug: record id, item name and the JPEG bytes
        /// of its barcode image turned 270 degrees. Each image is read from
        /// BarcodededRxPath\&lt;Barcode&gt;.jpg, rotated, saved under a new five-character name in
        /// a ReportImage folder below the working directory, and read back as bytes. The folder is
        /// emptied for each row. If any row's source image is missing, the method returns and keeps
        /// the rows already added; any other error is swallowed.
        /// </summary>
        private void SaveBarCodeImage(DataTable dtSource)
        {
            try
            {
                DataRow row;
                FileStream fs = null;
                byte[] img;
                BinaryReader br;
                string ImageName = "";
                string DrugID = "";
                string itemName = "";
                bitmap1 = null;
                // Cleared first so rows from an earlier print do not reach this report.
                DsBarCode.Tables[1].Clear();

                for (int i = 0; i < dtSource.Rows.Count; i++)
                {
                    row = DsBarCode.Tables[1].NewRow();
                    ImageName = dtSource.Rows[i]["Barcode"].ToString();
                    DrugID = dtSource.Rows[i]["RecordID"].ToString();
                    itemName = dtSource.Rows[i]["ItemName"].ToString();

                    path = GlobalData.GlobalVariables.BarcodededRxPath + "\\" + ImageName + ".jpg";
                    if (File.Exists(path))
                    {
                        fs = new FileStream(path, FileMode.Open);
                    }
                    else
                    {
                        return;
                    }
                    bitmap1 = (Bitmap)System.Drawing.Image.FromStream(fs, true);
                    bitmap1.RotateFlip(RotateFlipType.Rotate270FlipNone);

                    path = Directory.GetCurrentDirectory() + @"\ReportImage\";
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }

                    DirectoryInfo dir = new DirectoryInfo(path);
                    // Files that cannot be deleted, for example because they are still open, are
                    // skipped, so the folder can keep some older images.
                    foreach (FileInfo file in dir.GetFiles())
                    {
                        try
                        {
                            file.Delete();
                        }
                        catch
                        {
                        }
                    }

                    ImageName = GARLADOR.ClsGeneral.GenerateUniqueStringId().Substring(0, 5) + ".jpg";
                    bitmap1.Save(path + ImageName);
                    // The source stream stays open until the rotated copy is saved, because GDI+
                    // needs the stream of an Image.FromStream bitmap for as long as the bitmap is
                    // in use.
                    fs.Close();
                    fs = null;
                    bitmap1 = null;


                    if (File.Exists(path + ImageName))
                    {
                        string path1 = path + ImageName;
                        fs = new FileStream(path1, FileMode.Open);
                    }

                    br = new BinaryReader(fs);
                    img = new byte[fs.Length + 1];
                    img = br.ReadBytes(Convert.ToInt32(fs.Length));

                    // Columns are set by position: 0 is the id, 1 the name and 2 the image bytes.
                    row[2] = img;
                    row[0] = DrugID;
                    row[1] = itemName;
                    DsBarCode.Tables[1].Rows.Add(row);

                    br.Close();
                    fs.Close();
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Prints barcode labels for the ids collected in txtRecno, where "0" means nothing was
        /// selected. BarCode.rpt is loaded from the application folder and fed DsBarCode after
        /// SaveBarCodeImage fills it. The pharmacy name and header text go in as parameters. The
        /// job goes to ReportPrinter, using the paper tray whose name matches ReportPrinterTray
        /// when case and outer spaces are ignored.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {

            try
            {
                if (txtRecno.Text != "0")
                {
                    string[] recordIds = txtRecno.Text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    // Empty parts are dropped and each id is quoted with its quotes doubled, so
                    // "12,15," becomes '12','15' inside the IN list.
                    string recordIdList = string.Join(",", recordIds.Select(id => "'" + id.Trim().Replace("'", "''") + "'"));
                    DataTable dtSource = GARLADOR.BLL.DB.GetData("Select * from rx_drug where recordid in (" + recordIdList + ")");

                    crReportDocument = new ReportDocument();
                    objReportview.Rpt.DataContext = ObjBarCode;
                    string ReportPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BarCode.rpt");
                    crReportDocument.Load(ReportPath);
                    SaveBarCodeImage(dtSource);
                    crReportDocument.SetDataSource(DsBarCode);
                    crReportDocument.SetParameterValue("PhName", GlobalData.GlobalVariables.PharmacyName);
                    crReportDocument.SetParameterValue("PhAddress", GlobalData.GlobalVariables.PharmacyHeaderInfo);

                    // A new PrintDocument supplies the list of paper sources searched below for
                    // the configured tray.
                    System.Drawing.Printing.PrintDocument oPD = new System.Drawing.Printing.PrintDocument();
                    if (GlobalData.GlobalVariables.ReportPrinter != "")
                    {
                        crReportDocument.PrintOptions.PrinterName = GlobalData.GlobalVariables.ReportPrinter;
                        foreach (PaperSource pkS in oPD.PrinterSettings.PaperSources)
                        {
                            if (pkS.SourceName.ToUpper().Trim() == GlobalData.GlobalVariables.ReportPrinterTray.ToUpper().Trim())
                            {
                                crReportDocument.PrintOptions.CustomPaperSource = pkS;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Without a configured printer, the message is shown and printing still
                        // goes ahead with the report's own printer setting.
                        GARLADOR.Validation.v.MsgBox("Enter printer name");
                    }
                    // Prints one copy, collated, pages 1 through 100.
                    crReportDocument.PrintToPrinter(1, true, 1, 100);
                }
                else
                {
                    GARLADOR.Validation.v.MsgBox("No record found");
                    txtSearch.TextBox1.Focus();
                    txtSearch.TextBox1.SelectAll();
                }
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("Drug", "btnPrint_Click", ex.Message, ex.StackTrace);
            }
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            (this.Parent as Grid).Children.Remove(this);
        }
        //to take records from grid
        private void dgvList_CellDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // A SelectedIndex of -1 means no row is selected; the row container is null for a
                // row without a generated container, and then nothing loads.
                if (dgvList.SelectedIndex > -1)
                {
                    dgvList.CurrentItem = dgvList.Items[dgvList.SelectedIndex];
                    Xceed.Wpf.DataGrid.DataRow myDataRow = dgvList.GetContainerFromItem(dgvList.CurrentItem) as Xceed.Wpf.DataGrid.DataRow;
                    if (myDataRow != null)
                    {
                       txtRecno.Text = ((Xceed.Wpf.DataGrid.Row)myDataRow).Cells["Recordid"].Content.ToString();
                        txtItemName.Visibility = Visibility.Visible;

                        loaddrug();
                    }
                }
                txtItemName.Focus();
                txtItemName.SelectAll();
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("GARLADOR.Drug", "dgvList_CellDoubleClick", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// On Enter, MaxRowCount is set to the row count before Search_SNo checks txtSNo. The loop
        /// then loads the drug whose SNo cell equals the accepted number; it checks only rows that
        /// have a generated container. A rejected number returns focus to txtSNo, and an empty or
        /// hidden grid sends focus to search.
        /// </summary>
        private void txtSNo_KeyPress(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (dgvList.Items.Count > 0 && dgvList.Visibility == Visibility.Visible)
                {
                    GARLADOR.ClsGeneral.MaxRowCount = dgvList.Items.Count;
                    if (GARLADOR.ClsGeneral.Search_SNo(txtSNo))
                    {
                        foreach (var item in dgvList.Items)
                        {
                            Xceed.Wpf.DataGrid.DataRow myDataRow = dgvList.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;
                            if (myDataRow != null)
                            {
                                if (GARLADOR.ClsGeneral.SearchSNo == ((Xceed.Wpf.DataGrid.Row)myDataRow).Cells["SNo"].Content.ToString())
                                {
                                    txtRecno.Text = ((Xceed.Wpf.DataGrid.Row)myDataRow).Cells["Recordid"].Content.ToString();
                                    loaddrug();
                                    return;
                                }
                            }
                        }
                    }
                    else
                    {
                        txtSNo.Focus();
                        txtSNo.SelectAll();
                    }
                }
                else
                {
                    txtSearch.TextBox1.Focus();
                    txtSearch.TextBox1.SelectAll();
                }
            }
        }
        private void printDocument2_PrintPage(object sender, PrintPageEventArgs e)
        {
            try
            {

            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("DeletedRxReport", "printDocument1_PrintPage", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Renders the barcode text with BarCodeCtrl at height 62 and saves it as
        /// BarcodededRxPath\&lt;barcode&gt;.jpg, the file that SaveBarCodeImage reads back for
        /// printing. Exceptions are rethrown to Barcode() and from there to SaveDrug, so a
        /// rendering failure stops the add.
        /// </summary>
        private bool GenerateBarCode(string barcode)
        {
            try
            {
                GARLADOR.BarCodeCtrl b = new GARLADOR.BarCodeCtrl();
                b.Height = 62;
                b.BarCode = barcode;
                b.HeaderText = "";
                b.LeftMargin = 0;
                b.TopMargin = 0;
                b.RightToLeft = RightToLeft.Yes;
                b.TopMargin = 0;
                b.Font = new System.Drawing.Font("Code 123()", 3);
                b.ShowHeader = true;
                b.ShowFooter = true;
                b.SaveImage(GlobalData.GlobalVariables.BarcodededRxPath + "\\" + barcode + ".jpg");

                MemoryStream ms = new MemoryStream();
                b.bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                byte[] lb_ImageArray = ms.ToArray();
                GARLADOR.BLL.BarCode b1 = new GARLADOR.BLL.BarCode();
                b1.RxId = barcode;
                b1.BarCodeimg = lb_ImageArray;
                string msg = string.Empty;

                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Chooses the barcode for a new item and renders its image. A typed barcode is used as it
        /// is. Otherwise the item number is used, cut to maxBarcodeLength, so "1234567890123456"
        /// becomes "123456789012". If the item number is blank too, a fresh id is generated, cut
        /// the same way and written back to txtItemNo. The image folder is created first if it does
        /// not exist.
        /// </summary>
        private void Barcode()
        {
            string barc = "";
            string myfilePath = GlobalData.GlobalVariables.BarcodededRxPath;
            if (!System.IO.Directory.Exists(myfilePath))
            {
                System.IO.Directory.CreateDirectory(myfilePath);
            }
            if (txtBarcode.Text.Trim() == "")
            {
                if (txtItemNo.Text.Trim() == "")
                {
                    barc = GARLADOR.ClsGeneral.GenerateUniqueIntegerID().ToString().Substring(0, maxBarcodeLength);
                    txtItemNo.Text = barc;
                }
                else
                {
                    if (txtItemNo.Text.Length > 12)
                        barc = txtItemNo.Text.Trim().Substring(0, maxBarcodeLength);
                    else
                        barc = txtItemNo.Text.Trim();
                }
                objDrug.BarCode = barc;
            }
            else
            {
                objDrug.BarCode = txtBarcode.Text.Trim();
            }
            GenerateBarCode(objDrug.BarCode);
        }

        private void cmbDITax_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Each click appends the row's record id and a comma to txtRecno, building the list that
        /// btnPrint_Click splits; clicking the same row twice adds its id twice.
        /// </summary>
        private void dgvList_CellClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvList.SelectedIndex > -1)
                {
                    dgvList.CurrentItem = dgvList.Items[dgvList.SelectedIndex];
                    Xceed.Wpf.DataGrid.DataRow selectedRow = dgvList.GetContainerFromItem(dgvList.CurrentItem) as Xceed.Wpf.DataGrid.DataRow;
                    if (selectedRow != null)
                    {
                        string recordId = ((Xceed.Wpf.DataGrid.Row)selectedRow).Cells["Recordid"].Content.ToString();
                        txtRecno.Text = txtRecno.Text + recordId + ",";
                        DrugIDForBarcode = recordId;
                    }
                }
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("GARLADOR.Drug", "dgvList_CellDoubleClick", ex.Message, ex.StackTrace);
            }
        }

        private void btnSearchOnline_Click(object sender, RoutedEventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
            finally
            {
                this.Cursor = System.Windows.Input.Cursors.Arrow;
            }
        }

        private void DgvWidthSetting()
        {
            try
            {
                onlyread();
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
        }

        private void onlyread()
        {
            try
            {
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Reads BarcodeRxPath from the first StoreSetting row into ImagePath, then sends one print
        /// job to PrinterName; a blank printer name returns before any job is created, and print
        /// errors are shown, not thrown.
        /// </summary>
        public void Print(DataTable dtPrint, string PrinterName)
        {
            DataTable dt = GARLADOR.BLL.DB.GetData("SELECT * from StoreSetting");
            if (dt.Rows.Count > 0)
            {
                ImagePath = dt.Rows[0]["BarcodeRxPath"].ToString();
            }
            if (PrinterName.Trim() == "") return;
            PrintDocument p = new PrintDocument();
            p.PrintPage += delegate (object sender1, PrintPageEventArgs e)
            {
            };
            p.PrinterSettings.PrinterName = PrinterName;
            try
            {
                p.Print();
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
        }
        #region

        private void btnSelectAll_Click(object sender, RoutedEventArgs e)
        {
            if (dgvList.Items.Count > 0)
            {
                foreach (var item in dgvRecords.Items)
                {
                    Xceed.Wpf.DataGrid.DataRow myDataRow = dgvRecords.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;
                    if (myDataRow != null)
                    {
                        txtRecno.Text = txtRecno.Text + ((Xceed.Wpf.DataGrid.Row)myDataRow).Cells["Recordid"].Content.ToString() + ",";
                        DrugIDForBarcode = ((Xceed.Wpf.DataGrid.Row)myDataRow).Cells["Recordid"].Content.ToString();
                    }
                }
            }
            else
            {
                GARLADOR.Validation.v.MsgBox("Record Not found..!!");
            }

        }
        /// <summary>
        /// When the list has rows, clears the ids collected in txtRecno and DrugIDForBarcode;
        /// otherwise it only shows a message.
        /// </summary>
        private void btnUnSelectAll_Click(object sender, RoutedEventArgs e)
        {
            if (dgvList.Items.Count > 0)
            {
                int i = 0;
                while (i < dgvList.Items.Count)
                {
                    i += 1;
                }
                txtRecno.Text = "";
                DrugIDForBarcode = "";
            }
            else
            {
                GARLADOR.Validation.v.MsgBox("Record Not found..!!");
            }
        }

        #endregion
        /// <summary>
        /// Checks the manufacturer when focus leaves the box. A numeric, non-zero Tag means a row
        /// was picked, and nothing happens. Typed text with an empty Tag shows a message and clears
        /// both the text and the Tag. A Tag of "0", the BlankField default, falls through with no
        /// message. The finally block clears the text selection on the sender and releases
        /// lockleave.
        /// </summary>
        private void txtManufac_Leave(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lockleave)
                    return;

                if (GARLADOR.ClsGeneral.IsNumeric(txtMfg.Tag.ToString()) && txtMfg.Tag.ToString() != "0")
                    return;

                if (txtMfg.TextBox1.Text.Trim() != "" && txtMfg.Tag.ToString() == "")
                {
                    lockleave = true;
                    GARLADOR.Validation.v.MsgBox("Manufacture not found....");
                    txtMfg.TextBox1.Text = "";
                    txtMfg.Tag = "";
                    txtMfg.TextBox1.Focus();
                    txtMfg.TextBox1.SelectAll();
                }
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("InventoryUpdate", "txtDrugName_Leave", ex.Message, ex.StackTrace);
            }
            finally
            {
                ((TORLETOR.Controls.SearchUserControl)sender).TextBox1.Select(0, 0);
                lockleave = false;
            }
        }

        private void Drug_Enter(object sender, RoutedEventArgs e)
        {
            txtItemName.Focus();
            txtItemName.SelectAll();
        }

        /// <summary>
        /// Does the same as btnSearch_Click, without its error handling; txtSearch_KeyPress sends
        /// Enter here.
        /// </summary>
        private void btnAdvancedSearch_Click(object sender, RoutedEventArgs e)
        {
            if (txtSearch.TextBox1.Text.Trim() != "" && txtSearch.Tag.ToString().Trim() != "" && txtSearch.Tag.ToString().Trim() != "0")
            {
                txtRecno.Text = txtSearch.Tag.ToString().Trim();
                txtItemName.Visibility = Visibility.Visible;
                loaddrug();
            }
        }

        /// <summary>
        /// The suggested quantity is editable only while the box is ticked, which is also the only
        /// case ValidateDrug checks.
        /// </summary>
        private void chkSuggestedQOH_CheckedChanged(object sender, RoutedEventArgs e)
        {
            if (chkSuggestedQOH.IsChecked == true)
            {
                txtSuggestedQty.IsEnabled = true;
            }
            else
            {
                txtSuggestedQty.IsEnabled = false;
            }
        }

        /// <summary>
        /// Keeps the list grid and the details panel exclusive: a visible search group shows the
        /// list and hides the details, and a hidden one does the reverse.
        /// </summary>
        private void grpSearch_VisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (grpSearch.IsVisible)
            {
                dgvList.Visibility = Visibility.Visible;
                grpDetails.Visibility = Visibility.Hidden;
            }
            else
            {
                dgvList.Visibility = Visibility.Hidden;
                grpDetails.Visibility = Visibility.Visible;
            }
        }

        private void txtSearch_KeyPress(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                btnAdvancedSearch_Click(sender, e);
            }
        }

        #region New code copied from retailcontrol
        /// <summary>
        /// Acts only for web-managed items. If txtRecno holds a non-zero numeric id, it fetches
        /// that item by itemnumber from the state's table through the web service, overwrites the
        /// descriptive fields of the local rx_drug row and reloads the form. MRP, purchase rate,
        /// QOH and box number are not part of that update. It then pulls new items through
        /// GetOnlineNewItem. Errors are logged only.
        /// </summary>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (GlobalData.GlobalVariables.IsDrugOnWeb)
                {
                    if (GARLADOR.ClsGeneral.IsNonZeroNumeric(txtRecno.Text.Trim()))
                    {
                        // PhStateRID "28" selects RX_Drug_UP; "9" and every other value keep
                        // RX_drug_haryana.
                        string RxTableName = "RX_drug_haryana";
                        if (GlobalData.GlobalVariables.PhStateRID.Trim() == "9")
                        {
                            RxTableName = "RX_drug_haryana";
                        }
                        else if (GlobalData.GlobalVariables.PhStateRID.Trim() == "28")
                        {
                            RxTableName = "RX_Drug_UP";
                        }

                        JaltadexWebService objweb = new JaltadexWebService();
                        // The query text goes through EncodePassword before it is sent, together
                        // with the configured service user name and password.
                        DataTable dtCNet = objweb.GetRetailData(GARLADOR.ClsGeneral.EncodePassword("select * from " + RxTableName + " where itemnumber='" + txtRecno.Text.Trim().Replace("'", "''") + "' "), GlobalData.GlobalVariables.WebServiceUsername, GlobalData.GlobalVariables.WebServicePassword);
                        if (dtCNet.Rows.Count > 0)
                        {
                            // Recordid is also set to the web ItemNumber, so after a refresh the
                            // local record id equals the item number, the key that the salt and
                            // substitute queries use.
                            string query = "update RX_drug set " + "DPC='" + dtCNet.Rows[0]["DPC"].ToString().Replace("'", "''").Trim() + "'," +
                                                                                 "ScheduleH='" + dtCNet.Rows[0]["ScheduleH"].ToString().Replace("'", "''").Trim() + "'," +
                                                                                 "Recordid='" + dtCNet.Rows[0]["ItemNumber"].ToString().Replace("'", "''").Trim() + "'," +
                                                                                 "ItemName='" + dtCNet.Rows[0]["ItemName"].ToString().ToUpper().Replace("'", "''").Trim() + "'," +
                                                                                 "Barcode='" + dtCNet.Rows[0]["Barcode"].ToString().Replace("'", "''").Trim() + "'," +
                                                                                 "Mfg='" + dtCNet.Rows[0]["Mfg"].ToString().ToUpper().Replace("'", "''").Trim() + "'," +
                                                                                 "MfgID='" + dtCNet.Rows[0]["MfgID"].ToString().Replace("'", "''").Trim() + "'," +
                                                                                 "Unit='" + dtCNet.Rows[0]["Unit"].ToString().Replace("'", "''").Trim() + "'," +
                                                                                 "ItemType='" + dtCNet.Rows[0]["ItemType"].ToString().Replace("'", "''").Trim() + "'," +
                                                                                 "ItemCategory='" + dtCNet.Rows[0]["ItemCategory"].ToString().Replace("'", "''").Trim() + "'," +
                                                                                 "Pack='" + dtCNet.Rows[0]["Pack"].ToString().Replace("'", "''").Trim() + "'," +
                                                                                 "Size='" + dtCNet.Rows[0]["Size"].ToString().Replace("'", "''").Trim() + "'," +
                                                                                 "SalesSurcharge='" + dtCNet.Rows[0]["SalesSurcharge"].ToString().Replace("'", "''").Trim() + "'," +
                                                                                 "PurchaseSurcharge='" + dtCNet.Rows[0]["PurchaseSurcharge"].ToString().Replace("'", "''").Trim() + "'," +
                                                                                 "VAT='" + dtCNet.Rows[0]["VAT"].ToString().Replace("'", "''").Trim() + "'," +
                                                                                 "Generic='" + dtCNet.Rows[0]["Generic"].ToString().Replace("'", "''").Trim() + "'," +
                                                                                 "Discount='" + dtCNet.Rows[0]["Discount"].ToString().Replace("'", "''").Trim() + "'," +
                                                                                 "IsFixedDiscount='" + dtCNet.Rows[0]["IsFixedDiscount"].ToString().Replace("'", "''").Trim() + "'," +
                                                                                 "FixedDiscount='" + dtCNet.Rows[0]["FixedDiscount"].ToString().Replace("'", "''").Trim() + "'," +
                                                                                 "Remark='" + dtCNet.Rows[0]["Remark"].ToString().ToUpper().Replace("'", "''").Trim() + "'," +
                                                                                 "PackSize='" + dtCNet.Rows[0]["PackSize"].ToString().Replace("'", "''").Trim() + "'," +
                                                                                 "LastModifiedDate='" + dtCNet.Rows[0]["LastModifiedDate"].ToString().Replace("'", "''").Trim() + "'" +
                                              " where ItemNumber='" + dtCNet.Rows[0]["ItemNumber"].ToString().Replace("'", "''").Trim() + "'";
                            GARLADOR.BLL.DB.GetData(query);
                            GARLADOR.Validation.v.MsgBox("Item updated successfully....");
                            getEditData(txtRecno.Text.Trim());
                        }
                    }
                    GetOnlineNewItem();
                    this.Cursor = System.Windows.Input.Cursors.Arrow;
                }
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("Drug", "btnRefresh_Click", ex.Message, ex.StackTrace);
                this.Cursor = System.Windows.Input.Cursors.Arrow;
            }
        }

        /// <summary>
        /// Fetches the web items whose ItemNumber is greater than the local maximum and inserts
        /// each one into rx_drug with status '1' and Recordid equal to its ItemNumber. Rows with a
        /// non-numeric or zero ItemNumber are skipped, and a failed insert skips only that row. The
        /// closing message counts every fetched row, skipped ones included.
        /// </summary>
        private void GetOnlineNewItem()
        {
            try
            {
                DataTable dt = GARLADOR.BLL.DB.GetData("select max(ItemNumber) as ItemNumber from rx_drug");
                if (dt.Rows.Count > 0)
                {
                    string RxTableName = "RX_drug_haryana";
                    if (GlobalData.GlobalVariables.PhStateRID.Trim() == "9")
                    {
                        RxTableName = "RX_drug_haryana";
                    }
                    else if (GlobalData.GlobalVariables.PhStateRID.Trim() == "28")
                    {
                        RxTableName = "RX_Drug_UP";
                    }

                    JaltadexWebService objweb = new JaltadexWebService();
                    DataTable dtCNet = objweb.GetRetailData(GARLADOR.ClsGeneral.EncodePassword("select * from " + RxTableName + " where ItemNumber > '" + dt.Rows[0][0].ToString().Trim().Replace("'", "''") + "' order by ItemNumber asc"), GlobalData.GlobalVariables.WebServiceUsername, GlobalData.GlobalVariables.WebServicePassword);
                    if (dtCNet.Rows.Count > 0)
                    {
                        foreach (DataRow row in dtCNet.Rows)
                        {
                            try
                            {
                                if (!GARLADOR.ClsGeneral.IsNonZeroNumeric(row["ItemNumber"].ToString().Trim())) { continue; }

                                if (GlobalData.GlobalVariables.IsDrugOnWeb)
                                {
                                    // BoxNo is inserted empty, and the created, modified and
                                    // last-modified stamps all take the application's CurrentDate.
                                    string query2 = "insert into RX_drug" + "(DPC,ScheduleH,status,Recordid,ItemNumber,ItemName,Barcode,Mfg,MfgID,BoxNo," +
                                                                               "Unit,ItemType,ItemCategory, Pack,Size,PackSize,MRP,PurchaseRate,SalesSurcharge, PurchaseSurcharge," +
                                                                               " VAT,Generic,Discount,IsFixedDiscount,FixedDiscount, Remark," +
                                                                               "CreatedBy,ModifiedBy,CreatedDate,ModifiedDate,LastModifiedDate)" +
                                                                                "values(" + "'" + row["DPC"].ToString().ToUpper().Replace("'", "''").Trim() + "'" + ","
                                                                                                                                + "'" + row["ScheduleH"].ToString().ToUpper().Replace("'", "''").Trim() + "'" + ","
                                                                                                                                + "'1'" + ","
                                                                                                                                + "'" + row["ItemNumber"].ToString().Replace("'", "''").Trim() + "'" + ","
                                                                                                                                + "'" + row["ItemNumber"].ToString().Replace("'", "''").Trim() + "'" + ","
                                                                                                                                + "'" + row["ItemName"].ToString().ToUpper().Replace("'", "''").Trim() + "'" + ","
                                                                                                                                + "'" + row["Barcode"].ToString().Replace("'", "''").Trim() + "'" + ","
                                                                                                                                + "'" + row["Mfg"].ToString().ToUpper().Replace("'", "''").Trim() + "'" + ","
                                                                                                                                + "'" + row["MfgID"].ToString().Replace("'", "''").Trim() + "'" + ","
                                                                                                                                + "''" + ","//BoxNo
                                                                                                                                + "'" + row["Unit"].ToString().Replace("'", "''").Trim() + "'" + ","
                                                                                                                                + "'" + row["ItemType"].ToString().Replace("'", "''").Trim() + "'" + ","
                                                                                                                                + "'" + row["ItemCategory"].ToString().Replace("'", "''").Trim() + "'" + ","
                                                                                                                                + "'" + row["Pack"].ToString().Replace("'", "''").Trim() + "'" + ","
                                                                                                                                + "'" + row["Size"].ToString().Replace("'", "''").Trim() + "'" + ","
                                                                                                                                + "'" + row["PackSize"].ToString().Replace("'", "''").Trim() + "'" + ","
                                                                                                                                + "'" + row["MRP"].ToString().Replace("'", "''").Trim() + "'" + ","
                                                                                                                                + "'" + row["PurchaseRate"].ToString().Replace("'", "''").Trim() + "'" + ","
                                                                                                                                + "'" + row["SalesSurcharge"].ToString().Replace("'", "''").Trim() + "'" + ","
                                                                                                                                + "'" + row["PurchaseSurcharge"].ToString().Replace("'", "''").Trim() + "'" + ","
                                                                                                                                + "'" + row["VAT"].ToString().Replace("'", "''").Trim() + "'" + ","
                                                                                                                                + "'" + row["Generic"].ToString().Replace("'", "''").Trim() + "'" + ","
                                                                                                                                + "'" + row["Discount"].ToString().Replace("'", "''").Trim() + "'" + ","
                                                                                                                                + "'" + row["IsFixedDiscount"].ToString().Replace("'", "''").Trim() + "'" + ","
                                                                                                                                + "'" + row["FixedDiscount"].ToString().Replace("'", "''").Trim() + "'" + ","
                                                                                                                                + "'" + row["Remark"].ToString().ToUpper().Replace("'", "''").Trim() + "'" + ","
                                                                                                                                + "'" + GlobalData.GlobalVariables.RPHRecordID + "'" + ","
                                                                                                                                + "'" + GlobalData.GlobalVariables.RPHRecordID + "'" + ","
                                                                                                                                + "'" + GlobalData.GlobalVariables.CurrentDate + "'" + ","
                                                                                                                                + "'" + GlobalData.GlobalVariables.CurrentDate + "'" + ","
                                                                                                                                + "'" + GlobalData.GlobalVariables.CurrentDate + "'" + ")";
                                    GARLADOR.BLL.DB.GetData(query2);
                                }
                            }
                            catch
                            {
                                continue;
                            }
                        }
                        GARLADOR.Validation.v.MsgBox(dtCNet.Rows.Count + " Item's added successfully from online....");
                    }
                }
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("Drug", "GetOnlineNewItem", ex.Message, ex.StackTrace);
                this.Cursor = System.Windows.Input.Cursors.Arrow;
            }
        }

        #endregion

        #region Salt code process

        /// <summary>
        /// Rebuilds the salt grid from ItemSaltCode and ItemSaltStrength, two '+'-joined lists read
        /// by position, so code i pairs with strength i. Empty and "0" codes are skipped, so a
        /// leading '+' is ignored: codes "+4+7" and strengths "+10MG+5MG" give the rows (4, 10MG)
        /// and (7, 5MG). Each code is looked up in Item_SaltMaster and merged into one table, and
        /// the grid is bound again after each match.
        /// </summary>
        private void GetSaltDetail(string DrugID)
        {
            try
            {
                dgvSalt.ItemsSource = null;
                DataTable dtIn = GARLADOR.BLL.DB.GetData("select isnull(ItemSaltCode,'') ItemSaltCode,isnull(ItemSaltStrength,'') ItemSaltStrength from rx_drug where ItemNumber='" + DrugID.Replace("'", "''") + "'");
                if (dtIn.Rows.Count > 0)
                {
                    string SaltCode = dtIn.Rows[0]["ItemSaltCode"].ToString().Trim();
                    string SaltStrength = dtIn.Rows[0]["ItemSaltStrength"].ToString().Trim();
                    if (SaltCode != "" && SaltStrength != "")
                    {
                        string[] SaltCodeArr = SaltCode.Split('+');
                        string[] SaltStrengthArr = SaltStrength.Split('+');
                        DataTable dt1;
                        // The condition 1=2 returns no rows but the right columns, which gives
                        // Merge an empty target of the same shape.
                        DataTable dt = GARLADOR.BLL.DB.GetData("select Recordid as 'Code',SaltName as 'SaltName','' as 'Strength' from Item_SaltMaster where 1=2");
                        for (int i = 0; i < SaltCodeArr.Length; i++)
                        {
                            if (SaltCodeArr[i].Trim() == "" || SaltCodeArr[i].Trim() == "0")
                                continue;

                            // Quotes are removed from the strength because it is placed into the
                            // select list as a literal.
                            dt1 = GARLADOR.BLL.DB.GetData("select Recordid as 'Code',SaltName as 'SaltName','" + SaltStrengthArr[i].Replace("'", "").Trim() + "' as 'Strength' from Item_SaltMaster where RecordID='" + SaltCodeArr[i].Trim().Replace("'", "''") + "'");
                            if (dt1.Rows.Count > 0)
                            {
                                dt.Merge(dt1);

                                dgvSalt.ItemsSource = GARLADOR.ClsGeneral.modifyTable(dt, false).DefaultView;
                                GARLADOR.ClsGeneral.gridsetting(dgvSalt, "", "");
                            }
                        }
                    }
                }
                else
                {
                    dgvSalt.ItemsSource = null;
                }
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("Drug", "GetSaltDetail", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Substitutes are all rx_drug items that share this item's SaltCode, the item itself
        /// included; an item with a null SaltCode matches nothing, because IN never matches null.
        /// </summary>
        private void GetSubstituteDetail(string DrugID)
        {
            try
            {
                DataTable dtIn = GARLADOR.BLL.DB.GetData("select ItemNumber as 'Code',ItemName as 'Substitute' from RX_Drug where SaltCode in (select SaltCode from RX_Drug where ItemNumber='" + DrugID.Replace("'", "''") + "') order by ItemName");
                if (dtIn.Rows.Count > 0)
                {
                    dgvSubstitute.ItemsSource = GARLADOR.ClsGeneral.modifyTable(dtIn, false).DefaultView;
                    GARLADOR.ClsGeneral.gridsetting(dgvSubstitute, "", "");
                }
                else
                {
                    dgvSubstitute.ItemsSource = null;
                }
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("Drug", "dgvSubstitute", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// After confirmation, appends '+code' to ItemSaltCode and '+STRENGTH' to ItemSaltStrength
        /// in one statement, which keeps the two lists aligned by position, then reloads the grid
        /// and clears the inputs. It needs a picked salt (non-empty Tag other than "0") and a
        /// non-zero numeric txtRecno, which is matched as ItemNumber.
        /// </summary>
        private void btnSaltAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (GARLADOR.Validation.v.MsgBoxWarningYesNo("Are You sure, you want to Add Salt to this item...?") == System.Windows.Forms.DialogResult.No)
                    return;

                if (txtSalt.TextBox1.Text.Trim() != "" && txtSalt.Tag.ToString().Trim() != "" && txtSalt.Tag.ToString().Trim() != "0" && GARLADOR.ClsGeneral.IsNonZeroNumeric(txtRecno.Text.Trim()))
                {
                    GARLADOR.BLL.DB.GetData("update rx_drug set ItemSaltCode=convert(varchar(20),ItemSaltCode) + '+" + txtSalt.Tag.ToString().Trim().Replace("'", "''") + "',ItemSaltStrength=convert(varchar(20),ItemSaltStrength) + '+" + txtSaltStrength.Text.Trim().ToUpper().Replace("'", "''") + "' where ItemNumber='" + txtRecno.Text.Trim().Replace("'", "''") + "'");
                    GetSaltDetail(txtRecno.Text.Trim());
                    txtSalt.Tag = "0";
                    txtSalt.TextBox1.Text = "";
                    txtSaltStrength.Text = "";
                }
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("Drug", "btnSaltAdd_Click", ex.Message, ex.StackTrace);
                btnSaltRemove.Focus();
            }
        }

        /// <summary>
        /// Loads the picked row's code and name into txtSubstitute, where the add and remove
        /// buttons read them.
        /// </summary>
        private void dgvSubstitute_CellClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvSubstitute.SelectedIndex > -1)
                {
                    dgvSubstitute.CurrentItem = dgvSubstitute.Items[dgvSubstitute.SelectedIndex];
                    Xceed.Wpf.DataGrid.DataRow myDataRow = dgvSubstitute.GetContainerFromItem(dgvSubstitute.CurrentItem) as Xceed.Wpf.DataGrid.DataRow;
                    if (myDataRow != null)
                    {
                        txtSubstitute.Tag = ((Xceed.Wpf.DataGrid.Row)myDataRow).Cells["Code"].Content.ToString().Trim();
                        txtSubstitute.TextBox1.Text = ((Xceed.Wpf.DataGrid.Row)myDataRow).Cells["Substitute"].Content.ToString().Trim();
                    }
                }
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("Drug", "dgvSubstitute_CellClick", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Both updates run in one command: the first gives the current item its SaltCode, and the
        /// second copies that code to the substitute. For item 500 with no SaltCode and substitute
        /// 812, both end up with SaltCode 500 and each lists the other.
        /// </summary>
        private void btnSubstituteAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (GARLADOR.Validation.v.MsgBoxWarningYesNo("Are You sure, you want to Add Substitute Item to this item...?") == System.Windows.Forms.DialogResult.No)
                    return;

                if (txtSubstitute.TextBox1.Text.Trim() != "" && txtSubstitute.Tag.ToString().Trim() != "" && txtSubstitute.Tag.ToString().Trim() != "0" && GARLADOR.ClsGeneral.IsNonZeroNumeric(txtRecno.Text.Trim()))
                {
                    // An item and its substitutes share one SaltCode; an item without one takes its own ItemNumber.
                    using (System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(GARLADOR.DAL.ConnManager.ConnectionString))
                    using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("update rx_drug set SaltCode=isnull(nullif(nullif(SaltCode,''),'0'),ItemNumber) where ItemNumber=@ItemNumber; " +
                        "update rx_drug set SaltCode=(select top 1 SaltCode from rx_drug where ItemNumber=@ItemNumber) where ItemNumber=@Substitute", con))
                    {
                        cmd.Parameters.AddWithValue("@ItemNumber", txtRecno.Text.Trim());
                        cmd.Parameters.AddWithValue("@Substitute", txtSubstitute.Tag.ToString().Trim());
                        // The using blocks close the connection even if ExecuteNonQuery throws.
                        con.Open();
                        cmd.ExecuteNonQuery();
                    }
                    GetSubstituteDetail(txtRecno.Text.Trim());
                    txtSubstitute.Tag = "0";
                    txtSubstitute.TextBox1.Text = "";
                }
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("Drug", "btnSubstituteAdd_Click", ex.Message, ex.StackTrace);
                btnSubstituteAdd.Focus();
            }
        }

        /// <summary>
        /// Sets only the substitute's SaltCode to null, which takes it out of the group; the
        /// current item and the rest of the group keep their code. If the picked row is the current
        /// item itself, that item leaves its own group.
        /// </summary>
        private void btnSubstituteRemove_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (GARLADOR.Validation.v.MsgBoxWarningYesNo("Are You sure, you want to Remove Substitute Item from this item...?") == System.Windows.Forms.DialogResult.No)
                    return;

                if (txtSubstitute.TextBox1.Text.Trim() != "" && txtSubstitute.Tag.ToString().Trim() != "" && txtSubstitute.Tag.ToString().Trim() != "0" && GARLADOR.ClsGeneral.IsNonZeroNumeric(txtRecno.Text.Trim()))
                {
                    using (System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(GARLADOR.DAL.ConnManager.ConnectionString))
                    using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("update rx_drug set SaltCode=null where itemnumber=@Substitute", con))
                    {
                        cmd.Parameters.AddWithValue("@Substitute", txtSubstitute.Tag.ToString().Trim());
                        con.Open();
                        cmd.ExecuteNonQuery();
                    }
                    GetSubstituteDetail(txtRecno.Text.Trim());
                    txtSubstitute.Tag = "0";
                    txtSubstitute.TextBox1.Text = "";
                }
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("Drug", "btnSubstituteRemove_Click", ex.Message, ex.StackTrace);
                btnSubstituteRemove.Focus();
            }
        }

        /// <summary>
        /// Loads the picked salt's code, name and strength into the inputs, where
        /// btnSaltRemove_Click reads them.
        /// </summary>
        private void dgvSalt_CellClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvSalt.SelectedIndex > -1)
                {
                    dgvSalt.CurrentItem = dgvSalt.Items[dgvSalt.SelectedIndex];
                    Xceed.Wpf.DataGrid.DataRow myDataRow = dgvSalt.GetContainerFromItem(dgvSalt.CurrentItem) as Xceed.Wpf.DataGrid.DataRow;
                    if (myDataRow != null)
                    {
                        txtSalt.Tag = ((Xceed.Wpf.DataGrid.Row)myDataRow).Cells["Code"].Content.ToString().Trim();
                        txtSalt.TextBox1.Text = ((Xceed.Wpf.DataGrid.Row)myDataRow).Cells["SaltName"].Content.ToString().Trim();
                        txtSaltStrength.Text = ((Xceed.Wpf.DataGrid.Row)myDataRow).Cells["Strength"].Content.ToString().Trim();
                    }
                }
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("Drug", "dgvSalt_CellClick", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// For ItemSaltCode "+4+7", removing code 4 wraps the value as "++4+7+", replaces "+4+" to
        /// get "+++7+", and trims one character from each end to "++7". Code 7 stays third and
        /// still pairs with its strength, because ItemSaltStrength is left unchanged.
        /// </summary>
        private void btnSaltRemove_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (GARLADOR.Validation.v.MsgBoxWarningYesNo("Are You sure, you want to Remove Salt from this item...?") == System.Windows.Forms.DialogResult.No)
                    return;

                if (txtSalt.TextBox1.Text.Trim() != "" && txtSalt.Tag.ToString().Trim() != "" && txtSalt.Tag.ToString().Trim() != "0" && GARLADOR.ClsGeneral.IsNonZeroNumeric(txtRecno.Text.Trim()))
                {
                    // Only the whole code between '+' separators goes; the separators stay so the strengths keep their places.
                    using (System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(GARLADOR.DAL.ConnManager.ConnectionString))
                    using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("update rx_drug set ItemSaltCode=substring(replace('+' + ItemSaltCode + '+','+' + @SaltCode + '+','++'),2,len(replace('+' + ItemSaltCode + '+','+' + @SaltCode + '+','++')) - 2) where ItemNumber=@ItemNumber", con))
                    {
                        cmd.Parameters.AddWithValue("@SaltCode", txtSalt.Tag.ToString().Trim());
                        cmd.Parameters.AddWithValue("@ItemNumber", txtRecno.Text.Trim());
                        con.Open();
                        cmd.ExecuteNonQuery();
                    }
                    GetSaltDetail(txtRecno.Text.Trim());
                    txtSalt.Tag = "0";
                    txtSalt.TextBox1.Text = "";
                    txtSaltStrength.Text = "";
                }
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("Drug", "btnSaltRemove_Click", ex.Message, ex.StackTrace);
                btnSaltRemove.Focus();
            }
        }

        #endregion
    }
}
