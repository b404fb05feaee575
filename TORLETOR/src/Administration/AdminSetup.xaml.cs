/*
 * Edits a store's administrative setup from one WPF UserControl. It covers printers per computer,
 * store-wide settings, VAT-wise, amount-wise and item-wise discounts, the pharmacy profile, users
 * and their module rights, master lists, auto-audit assignments, additional tax, an opening cash
 * balance and the bill print layout. AdminSetting_Loaded fills the combos first and then loads
 * each section, because the loaders select values in those combos. Each button checks its inputs,
 * builds SQL text by concatenation, hands it to DB.GetData for reads and writes alike, and reloads
 * the grid it changed. EditUserRecordID and MasterEdiRecordid switch the user and master forms
 * between add and edit, and the Select cells of the grids mark rows for the delete handlers.
 * Printer and store saves also copy the stored values into GlobalData.GlobalVariables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Data;
using System.Globalization;
using GARLADOR;
using GARLADOR.BLL;
using System.Drawing.Printing;
using GlobalData;
using Validation = GARLADOR.Validation;

namespace TORLETOR.Administration
{
    /// <summary>
    /// Interaction logic for AdminSetup.xaml
    /// </summary>
    public partial class AdminSetup : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Connection string of the OnlineDSN configuration entry, read once in
        /// AdminSetting_Loaded. btnOnlineStores_Click passes it as the second argument of
        /// DB.GetData for the store list query, and nothing else here uses it.
        /// </summary>
        string OnlineConnStr = "";
        /// <summary>
        /// Key that selects this machine's row in StorePrinterSetting. PrinterLoad sets it to
        /// GlobalVariables.ComputerID, or to ComputerName when the ID is an empty string, and
        /// BlankField shows it in txtComputerID.
        /// </summary>
        string CompID = "";
        string Flag = "";
        /// <summary>
        /// ShowGPMsg, CalMRP and the three discount fields below hold 0 or 1. SaveStoreSetting
        /// recomputes them from the matching Yes/No combos (index 1 means Yes) just before writing
        /// them to StoreSetting and copying them into GlobalVariables, so values left from an
        /// earlier save are never read.
        /// </summary>
        int ShowGPMsg = 0;
        int CalMRP = 0;
        int CounterSaleDiscSetting = 0;
        int NonCounterSaleDiscSetting = 0;
        int AmountDiscStructure = 0;
        /// <summary>
        /// Set by btnSaveAmountWiseDisc_Click once at least one DiscPercent cell has been written,
        /// so the success message and grid reload only follow a real update.
        /// </summary>
        bool IsUpdated = false;

        public AdminSetup()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Prepares a value to sit inside a single-quoted SQL literal by doubling every apostrophe,
        /// e.g. O'NEIL becomes O''NEIL. Null becomes an empty string, so callers can pass combo or
        /// text values without a null check. The surrounding quotes are not added here; each caller
        /// writes them itself.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        private static string SqlNumber(object value)
        {
            double number = Convert.ToDouble((value == null ? "" : value.ToString()).Trim(), CultureInfo.InvariantCulture);
            // "R" keeps enough digits for the text to parse back to the same double, and the
            // invariant culture keeps a comma from being written as the decimal separator on
            // machines whose culture uses one, which would split the value in the SQL list.
            return number.ToString("R", CultureInfo.InvariantCulture);
        }

        #region For ClosePanel
        /// <summary>
        /// Closes the panel by detaching this control from its host. The host must be a Grid: for
        /// any other parent the as-cast yields null and Remove throws a NullReferenceException,
        /// which this handler does not catch.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Grid parent = this.Parent as Grid;
            parent.Children.Remove(this);
        }
        #endregion

        /// <summary>
        /// Fills every combo the tabs need before any data is loaded into them. AdminSetting_Loaded
        /// calls it first because the later loaders set SelectedIndex or SelectedValue on these
        /// combos and read cmbUserAudit.SelectedValue.
        /// </summary>
        private void fillDropDowns()
        {
            try
            {
                // Both state combos get the same IndState list. Rights, copy-to and audit user
                // combos each run their own query, so each holds a separate DataTable and
                // selecting in one does not move the others.
                fillCmbState(cmbPharmaState);
                fillCmbState(cmbUserState);
                fillCmbUser(CmbRightsUserName);
                fillCmbUser(cmbCopyToRight);
                fillCmbUser(cmbUserAudit);
                fillCmbMasterType(cmbMasterType);
                fillCmbCategory(cmbRightsCategory);
                fillCmbItemCategoryAudit();

                // These six combos get the fixed No/Yes list, so index 0 means No and index 1
                // means Yes. getDataByID and SaveStoreSetting rely on that mapping when turning
                // stored 0/1 flags into selections and back.
                FillCombo(cmbCalculateMRP);
                FillCombo(cmbDBBackUpWarning);
                FillCombo(cmbShowGPmsg);

                FillCombo(cmbCountertSaleSetting);
                FillCombo(cmbNonCounterDiscSetting);
                FillCombo(cmbAmountBaseDiscStruc);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Gives a combo the two-item list No (index 0) and Yes (index 1) and selects No. A new
        /// list is built on every call, so no two combos share one ItemsSource instance.
        /// </summary>
        private void FillCombo(ComboBox sender)
        {
            try
            {
                List<string> names = new List<string>();
                names.Add("No");
                names.Add("Yes");
                sender.ItemsSource = names;
                sender.SelectedIndex = 0;
            }
            catch
            {

            }
        }

        /// <summary>
        /// Prepares the discount tab. The VAT and discount-category combos must be filled before
        /// GetVatWiseDiscountMasterData, which resets both to index 0, and the amount-wise grid is
        /// loaded last.
        /// </summary>
        private void DiscountLoad()
        {
            try
            {
                fillCmbVAT();
                fillCmbDiscountMaster();
                GetVatWiseDiscountMasterData();
                GetAmountWiseDiscountMasterData();
            }
            catch (Exception ex)
            {
                Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("DiscountStructure", "DiscountStructure_Load", ex.Message, ex.StackTrace);
                btnCancel.Focus();

            }
        }

        /// <summary>
        /// Loads every tab once the control is shown. The order matters: combos first, then the
        /// pharmacy profile, button visibility, audit settings, printers, store settings,
        /// discounts, VAT and the bill layout, each reading into controls filled earlier. An
        /// exception that escapes a step skips all later steps and is logged and reported. The
        /// finally block still restores the cursor and focuses the bill printer combo.
        /// </summary>
        private void AdminSetting_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Cursor = Cursors.Wait;

                GARLADOR.ClsGeneral.Theme = new GARLADOR.CuurentTheme();

                // ConfigurationManager returns null for a missing OnlineDSN entry, so reading
                // ConnectionString then throws and every load step below is skipped. The entry
                // must exist in the application configuration even if the online store list is
                // never opened.
                OnlineConnStr = System.Configuration.ConfigurationManager.ConnectionStrings["OnlineDSN"].ConnectionString;

                // fillDropDowns swallows its own failures, so loading goes on even when a combo
                // could not be filled.
                fillDropDowns();
                GetLocalPharmacyData();
                GetAutoUpdateSetting();
                visibleControl();

                GetAutoAuditOtherSetting();
                // cmbUserAudit was just filled with a Select row at index 0 whose Recordid is "0",
                // so this first call passes "0". GetUserAutoAuditData treats that as no user and
                // lists the audit settings of every user. Had the combo not been filled,
                // SelectedValue would be null and ToString would throw here, skipping the rest of
                // the load.
                GetUserAutoAuditData(cmbUserAudit.SelectedValue.ToString().Trim());
                // PrinterLoad fills its own printer combos and may raise "Printer Setting Not
                // Found..." when this computer has no stored row yet; loading continues after that
                // message.
                PrinterLoad();
                LoadMisc();
                DiscountLoad();
                getVATMasterData();
                // The layout grid is first loaded from the working table Rx_PrintDesign; the
                // default-setting button loads Rx_PrintDefaultDesign through the same method.
                LoadBillSetting("Rx_PrintDesign");
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("AdminSetup", "btnOnlineStores_Click", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
            finally
            {
                // The finally block runs whether or not loading failed, so the wait cursor set at
                // the start is always cleared.
                cmbBillReceiptPrinter.Focus();
                this.Cursor = Cursors.Arrow;
            }
        }

        #region PrinterSetting
        /// <summary>
        /// Loads the printer tab in four steps: choose the computer key, list installed printers,
        /// put in defaults, then overwrite them with the stored row for that key. The order is
        /// needed because BlankField selects index 0 of combos that FillAllComboprinters has just
        /// filled.
        /// </summary>
        private void PrinterLoad()
        {
            try
            {
                // The ID is preferred and the name is the fallback, e.g. ComputerID "" with
                // ComputerName "COUNTER1" gives CompID "COUNTER1".
                CompID = GlobalData.GlobalVariables.ComputerID == "" ? GlobalData.GlobalVariables.ComputerName : GlobalData.GlobalVariables.ComputerID;
                FillAllComboprinters();
                // BlankField first puts defaults in place, so a computer without a stored row
                // still shows its name, its key and the first printer of each list.
                BlankField();
                GetDataFromComputerIDId(CompID);
                cmbBillReceiptPrinter.Focus();
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("StorePrinterSetting", "StorePrinterSetting_Load", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
                cmbBillReceiptPrinter.Focus();
            }
        }

        /// <summary>
        /// Find All Printer
        /// </summary>
        private void FillAllComboprinters()
        {
            try
            {
                // PrinterSettings.InstalledPrinters lists the names of printers installed on this
                // machine. Each non-empty name goes into all three combos, so they offer the same
                // choices in the same order. The combos are not cleared first, so each call
                // appends the full list again.
                foreach (String printer in PrinterSettings.InstalledPrinters)
                {
                    if (printer != "")
                    {
                        cmbBarcodeLabelPrinter.Items.Add(printer);
                        cmbReportPrinter.Items.Add(printer);
                        cmbBillReceiptPrinter.Items.Add(printer);
                    }
                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("StorePrinterSetting", "FillAllComboprinters", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Blank  Field for Printer Setting
        /// </summary>
        private void BlankField()
        {
            // Resets the printer tab: each printer combo selects its first entry, the computer
            // name comes from GlobalVariables and the ID box shows CompID. The ID box is locked
            // when CompID is non-empty and left editable only when it is empty, the one case where
            // a new key can be typed before saving.
            try
            {
                cmbBarcodeLabelPrinter.SelectedIndex = 0;
                cmbReportPrinter.SelectedIndex = 0;
                cmbBillReceiptPrinter.SelectedIndex = 0;

                txtComputerName.Text = GlobalData.GlobalVariables.ComputerName;
                txtComputerID.Text = CompID;
                if (txtComputerID.Text.Trim() != "")
                    txtComputerID.IsReadOnly = true;
                else
                    txtComputerID.IsReadOnly = false;
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("StorePrinterSetting", "BlankField", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Get Printer Setting on the basis of Computer ID or Computer Name
        /// </summary>
        /// <param name="computerID"></param>
        private void GetDataFromComputerIDId(string computerID)
        {
            // Looks the key up ignoring case by lower-casing both sides, so "PC-01" finds a row
            // stored as "pc-01". When several rows match, only the first is shown. With no row the
            // tab is reset through BlankField and a not-found message is raised.
            try
            {
                DataTable data = DB.GetData("select * from StorePrinterSetting where lower(ComputerID)='" + SqlText(computerID.ToLower().Trim()) + "'");
                if (data.Rows.Count > 0)
                {
                    // txtRec also gets StoreSetting's RecordID in getDataByID, which runs later
                    // during load, so after loading it holds the store setting's ID rather than
                    // this one.
                    txtRec.Text = data.Rows[0]["RecordID"].ToString();
                    cmbBarcodeLabelPrinter.Text = data.Rows[0]["BarcodeLabelPrinter"].ToString().Trim();
                    cmbReportPrinter.Text = data.Rows[0]["ReportPrinter"].ToString().Trim();
                    cmbBillReceiptPrinter.Text = data.Rows[0]["BillReceiptPrinter"].ToString().Trim();
                    txtComputerName.Text = data.Rows[0]["ComputerName"].ToString().Trim();
                    txtComputerID.Text = data.Rows[0]["ComputerID"].ToString();
                }
                else
                {
                    this.BlankField();
                    Validation.v.MsgBox("Printer Setting Not Found...");
                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("StorePrinterSetting", "GetDataFromComputerIDId", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Upserts this computer's printer row and copies it into GlobalVariables. A lookup on the
        /// lower-cased ComputerID decides between updating the existing row and inserting one, so
        /// IDs that differ only in case share a row. Both trays are always stored as "Tray 1".
        /// </summary>
        private void SavePrinterSetting(bool IsClose)
        {
            try
            {
                // Name and ID are both required. Either one blank stops the save before any query
                // runs and puts focus and selection on the box that failed.
                if (txtComputerName.Text.Trim() == "")
                {
                    Validation.v.MsgBox("Invaild Computer Name...");
                    txtComputerName.Focus();
                    txtComputerName.SelectAll();
                    return;
                }
                if (txtComputerID.Text.Trim() == "")
                {
                    Validation.v.MsgBox("Invaild Computer ID...");
                    txtComputerID.Focus();
                    txtComputerID.SelectAll();
                    return;
                }
                // The existence check uses the same lower-cased comparison as the update below, so
                // an insert only happens when no row matches ignoring case.
                DataTable data = DB.GetData("select Recordid from StorePrinterSetting where lower(ComputerID)='" + SqlText(txtComputerID.Text.ToLower().Trim()) + "'");
                if (data.Rows.Count > 0)
                {
                    // The update matches on the lower-cased ID and so changes every row equal to
                    // it ignoring case. It does not rewrite ComputerID; the ID is written as typed
                    // only by the insert.
                    DB.GetData("update StorePrinterSetting set ComputerName='" + SqlText(txtComputerName.Text.Trim()) + "',BillReceiptPrinter='" + SqlText(cmbBillReceiptPrinter.Text.Trim()) + "', ReportPrinter='" + SqlText(cmbReportPrinter.Text.Trim()) + "',ReportPrinterTray='Tray 1',BarcodeLabelPrinter='" + SqlText(cmbBarcodeLabelPrinter.Text.Trim()) + "',BarcodeLabelPrinterTray='Tray 1' where lower(ComputerID)='" + SqlText(txtComputerID.Text.ToLower().Trim()) + "'");
                }
                else
                {
                    DB.GetData("insert into StorePrinterSetting(ComputerID,ComputerName,BillReceiptPrinter,ReportPrinter, ReportPrinterTray,BarcodeLabelPrinter,BarcodeLabelPrinterTray) values('" + SqlText(txtComputerID.Text.Trim()) + "','" + SqlText(txtComputerName.Text.Trim()) + "','" + SqlText(cmbBillReceiptPrinter.Text.Trim()) + "','" + SqlText(cmbReportPrinter.Text.Trim()) + "','Tray 1','" + SqlText(cmbBarcodeLabelPrinter.Text.Trim()) + "','Tray 1')");
                }
                Validation.v.MsgBox("Printer Setting Save successfully...");

                // The GlobalVariables copies are assigned only after the update or insert
                // returned. A failing write jumps to the catch and leaves them as they were.
                GlobalData.GlobalVariables.ReportPrinter = cmbReportPrinter.Text.Trim();
                GlobalData.GlobalVariables.ReportPrinterTray = "Tray 1";
                GlobalData.GlobalVariables.BarcodeLabelPrinter = cmbBarcodeLabelPrinter.Text.Trim();
                GlobalData.GlobalVariables.BarcodeLabelPrinterTray = "Tray 1";
                GlobalData.GlobalVariables.BillReceiptPrinter = cmbBillReceiptPrinter.Text.Trim();
                GlobalData.GlobalVariables.ComputerName = txtComputerName.Text.Trim();
                GlobalData.GlobalVariables.ComputerID = txtComputerID.Text.Trim();
                // btnSave_Click passes false, which keeps the panel open and refocuses the bill
                // printer combo. True detaches the control from its Grid host the same way Cancel
                // does.
                if (IsClose)
                {
                    Grid parent = this.Parent as Grid;
                    parent.Children.Remove(this);
                }
                else
                { cmbBillReceiptPrinter.Focus(); }
            }
            catch (Exception ex)
            {
                cmbBillReceiptPrinter.Focus();
                Errorlog.WriteError("StorePrinterSetting", "SavePrinterSetting", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            SavePrinterSetting(false);
        }
        #endregion

        #region For Misc
        /// <summary>
        /// Loads the store-setting tab: ResetField clears the fields, then getDataByID fills them
        /// from the newest StoreSetting row, or resets them again and reports when there is none.
        /// </summary>
        private void LoadMisc()
        {
            try
            {
                // ResetField does not touch txtPurchaseAdjustmentAmount or txtSaleTarget. Those
                // keep their current text until getDataByID finds a row.
                this.ResetField();
                this.getDataByID();
                txtDBBackupPath.Focus();
                txtDBBackupPath.SelectAll();
            }
            catch (Exception ex)
            {
                txtDBBackupPath.Focus();
                txtDBBackupPath.SelectAll();
                Errorlog.WriteError("PharmacyStoreSetting", "PharmacyStoreSetting_Load", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Resets Fields
        /// </summary>
        private void ResetField()
        {
            // Sets the tab's defaults: blank texts, No in the Yes/No combos it touches, one bill
            // copy and zero minimum amounts. With both discount combos on No, the zero minimum
            // amounts pass SaveStoreSetting's checks, which only demand a positive amount when a
            // combo is Yes.
            try
            {
                txtLineDisplayPort.Text = "";
                txtDBBackupPath.Text = "";
                txtBarCodePath.Text = "";
                cmbDBBackUpWarning.SelectedIndex = 0;
                txtBillFooterMsg.Text = "";
                txtBusinessCardSMS.Text = "";
                txtEODMsgNo.Text = "";
                txtEmailFrom.Text = "";
                txtEmailFromPassword.Text = "";
                txtCC.Text = "";
                txtBCC.Text = "";
                txtEodEmail.Text = "";
                txtOrderEmail.Text = "";
                txtSMTPServer.Text = "";
                txtSMTPPort.Text = "";
                cmbSSLEnable.SelectedIndex = 0;
                txtNoOfBillPrint.Text = "1";
                cmbCountertSaleSetting.SelectedIndex = 0;
                txtMinimumAmtForCSale.Text = "0";
                cmbNonCounterDiscSetting.SelectedIndex = 0;
                txtMinimumAmtForNCSAle.Text = "0";
                cmbAmountBaseDiscStruc.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("PharmacyStoreSetting", "ResetField", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Get By ID
        /// </summary>
        private void getDataByID()
        {
            // Reads only the newest StoreSetting row (highest RecordID). Each Yes/No column is
            // compared with "1" after trimming, so 1 selects Yes and anything else, including NULL
            // (empty text) or "0", selects No. When no row exists the fields are reset and a
            // not-found message is raised.
            try
            {
                this.Cursor = Cursors.Wait;
                // SaveStoreSetting's update has no WHERE clause and rewrites every row, so when
                // several rows exist they hold the same values and the newest one stands for all.
                DataTable data = DB.GetData("select top 1 * from StoreSetting order by recordid desc");
                if (data.Rows.Count > 0)
                {
                    txtRec.Text = data.Rows[0]["RecordID"].ToString();
                    txtPurchaseAdjustmentAmount.Text = data.Rows[0]["PurchaseAdjustmentAmt"].ToString();
                    txtLineDisplayPort.Text = data.Rows[0]["LineDisplayPole"].ToString();
                    txtDBBackupPath.Text = data.Rows[0]["DBBackupPath"].ToString();
                    txtBarCodePath.Text = data.Rows[0]["BarcodeImagePath"].ToString();

                    if (data.Rows[0]["DisplayBackupWarning"].ToString().Trim() == "1")
                        cmbDBBackUpWarning.SelectedIndex = 1;
                    else
                        cmbDBBackUpWarning.SelectedIndex = 0;

                    if (data.Rows[0]["ShowGPMsg"].ToString().Trim() == "1")
                    {
                        cmbShowGPmsg.SelectedIndex = 1;   
                    }
                    else
                        cmbShowGPmsg.SelectedIndex = 0;

                    if (data.Rows[0]["CalculateMRP"].ToString().Trim() == "1")
                    {
                        cmbCalculateMRP.SelectedIndex = 1;
                    }
                    else
                        cmbCalculateMRP.SelectedIndex = 0;

                    if (data.Rows[0]["CounterSaleDiscSetting"].ToString().Trim() == "1")
                    {
                        cmbCountertSaleSetting.SelectedIndex = 1;
                    }
                    else
                        cmbCountertSaleSetting.SelectedIndex = 0;

                    if (data.Rows[0]["NonCounterSaleDiscSetting"].ToString().Trim() == "1")
                    {
                        cmbNonCounterDiscSetting.SelectedIndex = 1;
                    }
                    else
                        cmbNonCounterDiscSetting.SelectedIndex = 0;

                    if (data.Rows[0]["AmtBaseDiscStructure"].ToString().Trim() == "1")
                    {
                        cmbAmountBaseDiscStruc.SelectedIndex = 1;
                    }
                    else
                        cmbAmountBaseDiscStruc.SelectedIndex = 0;

                    // The minimum amounts and sale target are copied as stored text;
                    // SaveStoreSetting checks them again before anything is written back.
                    txtMinimumAmtForCSale.Text = data.Rows[0]["MinimumAmtForCounterSale"].ToString().Trim();
                    txtMinimumAmtForNCSAle.Text = data.Rows[0]["MinimumAmtForNonCounterSale"].ToString().Trim();
                    txtSaleTarget.Text = data.Rows[0]["SaleTargetPerMonth"].ToString().Trim();


                    txtBillFooterMsg.Text = data.Rows[0]["BillMessage"].ToString();
                    txtBusinessCardSMS.Text = data.Rows[0]["BusinessCardMessage"].ToString();
                    txtEODMsgNo.Text = data.Rows[0]["EODMobileNo"].ToString();

                    txtEmailFrom.Text = data.Rows[0]["EmailFrom"].ToString();
                    // The stored password goes through ClsGeneral.DecodePassword before display,
                    // and SaveStoreSetting applies EncodePassword on the way back, so the two
                    // calls must stay paired for a load-then-save to round-trip.
                    txtEmailFromPassword.Text = GARLADOR.ClsGeneral.DecodePassword(data.Rows[0]["EmailFromPassword"].ToString());
                    txtCC.Text = data.Rows[0]["CCTo"].ToString();
                    txtBCC.Text = data.Rows[0]["BCCTo"].ToString();
                    txtEodEmail.Text = data.Rows[0]["EODEmail"].ToString();
                    txtOrderEmail.Text = data.Rows[0]["OrderEmail"].ToString();
                    txtSMTPServer.Text = data.Rows[0]["SMTPServer"].ToString();
                    txtSMTPPort.Text = data.Rows[0]["SMTPPort"].ToString();
                    if (data.Rows[0]["EnableSSL"].ToString().Trim() == "1")
                        cmbSSLEnable.SelectedIndex = 1;
                    else
                        cmbSSLEnable.SelectedIndex = 0;

                    txtNoOfBillPrint.Text = data.Rows[0]["NoOfBill"].ToString().Trim();
                }
                else
                {
                    this.ResetField();
                    Validation.v.MsgBox("Store Setting Not Found...");
                }
                // The cursor is restored by hand here and again in the catch, since the method has
                // no finally block.
                this.Cursor = Cursors.Arrow;
            }
            catch (Exception ex)
            {
                this.Cursor = Cursors.Arrow;
                Errorlog.WriteError("PharmacyStoreSetting", "ResetField", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Save Store Setting
        /// </summary>
        private void SaveStoreSetting(bool IsClose)
        {
            // Checks the tab, turns the Yes/No combos into 0/1 flags, writes StoreSetting and
            // copies the values into GlobalVariables. The checks run in screen order and stop at
            // the first failure, with focus and selection put on that box. When any row exists,
            // the update runs without a WHERE clause and changes every row; otherwise one row is
            // inserted.
            try
            {
                // NoOfBill, the purchase adjustment and the sale target are concatenated without
                // SqlText, so they must pass ClsGeneral.IsNumeric first.
                if (!GARLADOR.ClsGeneral.IsNumeric(txtNoOfBillPrint.Text.Trim()))
                {
                    Validation.v.MsgBox("Invalid No of Bill Print....");
                    txtNoOfBillPrint.Focus();
                    txtNoOfBillPrint.SelectAll();
                    return;
                }
                if (!GARLADOR.ClsGeneral.IsNumeric(txtPurchaseAdjustmentAmount.Text.Trim()))
                {
                    Validation.v.MsgBox("Invalid Purchase bill adjustment amount....");
                    txtPurchaseAdjustmentAmount.Focus();
                    txtPurchaseAdjustmentAmount.SelectAll();
                    return;
                }
                if (!GARLADOR.ClsGeneral.IsNumeric(txtSaleTarget.Text.Trim()))
                {
                    Validation.v.MsgBox("Invalid Sale Target Amount....");
                    txtSaleTarget.Focus();
                    txtSaleTarget.SelectAll();
                    return;
                }

                // A minimum amount only matters when its combo is Yes (index above 0). A blank
                // amount is refused here first, and the next pair of checks parses the text and
                // refuses zero or negative values. For example, Yes with "0" or "-50" is refused,
                // while No with "0" is accepted.
                if (cmbCountertSaleSetting.SelectedIndex > 0 && txtMinimumAmtForCSale.Text.Trim() == "")
                {
                    Validation.v.MsgBox("Invalid Amount for Counter Sale....");
                    txtMinimumAmtForCSale.Focus();
                    txtMinimumAmtForCSale.SelectAll();
                    return;
                }

                if (cmbNonCounterDiscSetting.SelectedIndex > 0 && txtMinimumAmtForNCSAle.Text.Trim() == "")
                {
                    Validation.v.MsgBox("Invalid Amount for Non/Counter Sale....");
                    txtMinimumAmtForNCSAle.Focus();
                    txtMinimumAmtForNCSAle.SelectAll();
                    return;
                }

                if (cmbCountertSaleSetting.SelectedIndex > 0 && Convert.ToDouble(txtMinimumAmtForCSale.Text.Trim()) <= 0)
                {
                    Validation.v.MsgBox("Invalid Amount for Counter Sale....");
                    txtMinimumAmtForCSale.Focus();
                    txtMinimumAmtForCSale.SelectAll();
                    return;
                }

                if (cmbNonCounterDiscSetting.SelectedIndex > 0 && Convert.ToDouble(txtMinimumAmtForNCSAle.Text.Trim()) <= 0)
                {
                    Validation.v.MsgBox("Invalid Amount for Non/Counter Sale....");
                    txtMinimumAmtForNCSAle.Focus();
                    txtMinimumAmtForNCSAle.SelectAll();
                    return;
                }

                // Each flag is set to 0 and then taken from its combo: index 1 (Yes) gives 1, any
                // other index gives 0. The five blocks below follow the same pattern.
                ShowGPMsg = 0;
                if (cmbShowGPmsg.SelectedIndex == 1)
                {
                    ShowGPMsg = 1;
                }
                else
                {
                    ShowGPMsg = 0;
                }

                CalMRP = 0;
                if (cmbCalculateMRP.SelectedIndex == 1)
                {
                    CalMRP = 1;
                }
                else
                {
                    CalMRP = 0;
                }

                CounterSaleDiscSetting = 0;
                if (cmbCountertSaleSetting.SelectedIndex == 1)
                {
                    CounterSaleDiscSetting = 1;
                }
                else
                {
                    CounterSaleDiscSetting = 0;
                }

                NonCounterSaleDiscSetting = 0;
                if (cmbNonCounterDiscSetting.SelectedIndex == 1)
                {
                    NonCounterSaleDiscSetting = 1;
                }
                else
                {
                    NonCounterSaleDiscSetting = 0;
                }

                AmountDiscStructure = 0;
                if (cmbAmountBaseDiscStruc.SelectedIndex == 1)
                {
                    AmountDiscStructure = 1;
                }
                else
                {
                    AmountDiscStructure = 0;
                }
                // Only the row count of this read is used, to choose between update and insert.
                DataTable data = DB.GetData("select * from StoreSetting");
                if (data.Rows.Count > 0)
                {
                    // DisplayBackupWarning and EnableSSL store the combo's SelectedIndex as text.
                    // The combos must therefore keep No first and Yes second for getDataByID to
                    // read the values back to the same choice.
                    DB.GetData("update StoreSetting set AmtBaseDiscStructure = '" + AmountDiscStructure + "',MinimumAmtForNonCounterSale = '" + SqlText(txtMinimumAmtForNCSAle.Text.Trim()) + "',MinimumAmtForCounterSale = '" + SqlText(txtMinimumAmtForCSale.Text.Trim()) + "',NonCounterSaleDiscSetting = '" + NonCounterSaleDiscSetting.ToString().Trim() + "',CounterSaleDiscSetting = '" + CounterSaleDiscSetting.ToString().Trim() + "',PurchaseAdjustmentAmt='" + txtPurchaseAdjustmentAmount.Text.Trim() + "',NoOfBill='" + txtNoOfBillPrint.Text.Trim() + "', LineDisplayPole='" + SqlText(txtLineDisplayPort.Text.Trim()) + "',DBBackupPath='" + SqlText(txtDBBackupPath.Text.Trim()) + "', DisplayBackupWarning='" + cmbDBBackUpWarning.SelectedIndex.ToString().Trim() + "',BarcodeImagePath='" + SqlText(txtBarCodePath.Text.Trim()) + "',EmailFrom='" + SqlText(txtEmailFrom.Text.Trim()) + "',EmailFromPassword='" + SqlText(GARLADOR.ClsGeneral.EncodePassword(txtEmailFromPassword.Text.Trim())) + "',CCTo='" + SqlText(txtCC.Text.Trim()) + "',BCCTo='" + SqlText(txtBCC.Text.Trim()) + "',EODEmail='" + SqlText(txtEodEmail.Text.Trim()) + "',OrderEmail='" + SqlText(txtOrderEmail.Text.Trim()) + "',SMTPServer='" + SqlText(txtSMTPServer.Text.Trim()) + "',SMTPPort='" + SqlText(txtSMTPPort.Text.Trim()) + "',BillMessage='" + SqlText(txtBillFooterMsg.Text.Trim()) + "',BusinessCardMessage='" + SqlText(txtBusinessCardSMS.Text.Trim()) + "',EODMobileNo='" + SqlText(txtEODMsgNo.Text.Trim()) + "',EnableSSL='" + cmbSSLEnable.SelectedIndex.ToString().Trim() + "',ShowGPMsg = " + ShowGPMsg + ",CalculateMRP = " + CalMRP + ",SaleTargetPerMonth = '" + txtSaleTarget.Text.ToString().Trim() + "'");
                }
                else
                {
                    // The insert lists its columns in a different order from the update, so each
                    // value must stay at the same position as its column name. For example,
                    // ShowGPMsg and CalculateMRP sit between EODMobileNo and SaleTargetPerMonth in
                    // both lists.
                    DB.GetData("insert into StoreSetting(PurchaseAdjustmentAmt,NoOfBill,LineDisplayPole,DBBackupPath,DisplayBackupWarning,BarcodeImagePath, BillMessage,EmailFrom,EmailFromPassword,CCTo,BCCTo,EODEmail,OrderEmail,SMTPServer,SMTPPort,EnableSSL,BusinessCardMessage,EODMobileNo,ShowGPMsg,CalculateMRP,SaleTargetPerMonth,CounterSaleDiscSetting,NonCounterSaleDiscSetting,MinimumAmtForCounterSale,MinimumAmtForNonCounterSale,AmtBaseDiscStructure) values('" + txtPurchaseAdjustmentAmount.Text.Trim() + "','" + txtNoOfBillPrint.Text.Trim() + "','" + SqlText(txtLineDisplayPort.Text.Trim()) + "','" + SqlText(txtDBBackupPath.Text.Trim()) + "','" + cmbDBBackUpWarning.SelectedIndex.ToString().Trim() + "','" + SqlText(txtBarCodePath.Text.Trim()) + "','" + SqlText(txtBillFooterMsg.Text.Trim()) + "','" + SqlText(txtEmailFrom.Text.Trim()) + "','" + SqlText(GARLADOR.ClsGeneral.EncodePassword(txtEmailFromPassword.Text.Trim())) + "','" + SqlText(txtCC.Text.Trim()) + "','" + SqlText(txtBCC.Text.Trim()) + "','" + SqlText(txtEodEmail.Text.Trim()) + "','" + SqlText(txtOrderEmail.Text.Trim()) + "','" + SqlText(txtSMTPServer.Text.Trim()) + "','" + SqlText(txtSMTPPort.Text.Trim()) + "','" + cmbSSLEnable.SelectedIndex.ToString().Trim() + "','" + SqlText(txtBusinessCardSMS.Text.Trim()) + "','" + SqlText(txtEODMsgNo.Text.Trim()) + "'," + ShowGPMsg + "," + CalMRP + ",'" + txtSaleTarget.Text.ToString().Trim() + "','" + CounterSaleDiscSetting.ToString().Trim() + "','" + NonCounterSaleDiscSetting.ToString().Trim() + "','" + SqlText(txtMinimumAmtForCSale.Text.Trim()) + "','" + SqlText(txtMinimumAmtForNCSAle.Text.Trim()) + "','" + AmountDiscStructure + "')");
                }
                // GlobalVariables get the trimmed screen values only after the write returned
                // without an exception. A failed save leaves the running program's copies
                // unchanged.
                GlobalData.GlobalVariables.PurchaseBillAdjustment = txtPurchaseAdjustmentAmount.Text.Trim();
                GlobalData.GlobalVariables.FooterBillMessage = txtBillFooterMsg.Text.Trim();
                GlobalData.GlobalVariables.BusinessCardMessage = txtBusinessCardSMS.Text.Trim();
                GlobalData.GlobalVariables.NoOfBillPrint = txtNoOfBillPrint.Text.Trim();
                GlobalData.GlobalVariables.LineDisplayPort = txtLineDisplayPort.Text.Trim();
                GlobalData.GlobalVariables.BarcodededRxPath = txtBarCodePath.Text.Trim();
                GlobalData.GlobalVariables.DataBaseBackupPath = txtDBBackupPath.Text.Trim();
                GlobalData.GlobalVariables.DBBackupWarning = cmbDBBackUpWarning.SelectedIndex.ToString().Trim();
                GlobalData.GlobalVariables.ShowGPMsg = ShowGPMsg.ToString();
                GlobalData.GlobalVariables.CalculateMRP = CalMRP.ToString();
                GlobalData.GlobalVariables.CounterSaleDiscSetting = CounterSaleDiscSetting.ToString();
                GlobalData.GlobalVariables.NonCounterSaleDiscSetting = NonCounterSaleDiscSetting.ToString();
                GlobalData.GlobalVariables.MinimumAmtForCounterSale = txtMinimumAmtForCSale.Text.Trim();
                GlobalData.GlobalVariables.MinimumAmtForNonCounterSale = txtMinimumAmtForNCSAle.Text.Trim();
                GlobalData.GlobalVariables.AmountBasedDiscountStruc = AmountDiscStructure.ToString();
                Validation.v.MsgBox("Setting Save successfully...");
                // As with the printer save, true detaches the control from its Grid host, while
                // button2_Click passes false to keep the panel open.
                if (IsClose)
                {
                    Grid parent = this.Parent as Grid;
                    parent.Children.Remove(this);
                }
                else
                {
                    txtDBBackupPath.Focus();
                    txtDBBackupPath.SelectAll();
                }
                this.Cursor = Cursors.Arrow;
            }
            catch (Exception ex)
            {
                this.Cursor = Cursors.Arrow;
                txtLineDisplayPort.Focus();
                txtLineDisplayPort.SelectAll();
                Errorlog.WriteError("PharmacyStoreSetting", "SaveStoreSetting", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Save button of the store-setting tab. It passes false, so the panel stays open and focus
        /// returns to the backup path box.
        /// </summary>
        private void button2_Click(object sender, RoutedEventArgs e)
        {
            SaveStoreSetting(false);
        }

        #endregion

        #region Discount Structure
        /// <summary>
        /// Fill VAT Master
        /// </summary>
        public void fillCmbVAT()
        {
            // Binds the VAT combo to active VATMaster rows, showing Description and giving VAT as
            // the selected value. Rows are sorted by converting VAT to money (NULL counts as 0),
            // so 5 comes before 12.5, whereas sorting the text would put "12.5" first. Unlike the
            // other fills it adds no Select row, so index 0 is the lowest rate.
            DataTable data;
            try
            {
                data = null;
                data = new DataTable();
                data = DB.GetData("SELECT  VAT,Description from VATMaster where ISNULL(status,0)=1 order by convert(money,isnull(VAT,'0'))");
                if (data != null)
                {
                    cmbVAT.ItemsSource = data.DefaultView;
                    cmbVAT.DisplayMemberPath = "Description";
                    cmbVAT.SelectedValuePath = "VAT";
                    cmbVAT.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                Validation.v.MsgBox (ex.Message);
                Errorlog.WriteError("GARLADOR.InventoryUpdate", "fillVendor", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Fill Discount Master
        /// </summary>
        public void fillCmbDiscountMaster()
        {
            // Lists active Discount_Category entries from rx_master behind a "Select" row with
            // RecordID "0". btnAddDiscount_Click refuses index 0, so a real category must be
            // picked.
            try
            {
                DataTable data = null;
                data = new DataTable();
                data = DB.GetData("select RecordID,Description from rx_master where [type]='Discount_Category' and status=1 order by Description");
                if (data != null)
                {
                    // The placeholder is inserted at position 0 so the unsorted DefaultView lists
                    // it first, and AcceptChanges commits the added row.
                    DataRow r = data.NewRow();
                    data.Rows.InsertAt(r, 0);
                    data.Rows[0]["Description"] = "Select";
                    data.Rows[0]["RecordID"] = "0";
                    data.AcceptChanges();

                    cmbDiscountMaster.ItemsSource = data.DefaultView;
                    cmbDiscountMaster.DisplayMemberPath = "Description";
                    cmbDiscountMaster.SelectedValuePath = "RecordID";
                    cmbDiscountMaster.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("Discount", "fillVendor", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Fills the amount-wise grid from DiscountAmountMaster with a running serial SNo ordered
        /// by Recordid. Only DiscPercent stays editable, Amount and the ids are hidden or locked,
        /// and AmountToShow appears under the title Amount. With no rows the grid keeps its
        /// previous source, and every failure, including an unknown column name, is swallowed
        /// without a message.
        /// </summary>
        private void GetAmountWiseDiscountMasterData()
        {
            try
            {
                DataTable data = DB.GetData("select ROW_NUMBER() over (Order by Recordid ) as 'SNo',* from DiscountAmountMaster");
                if (data.Rows.Count > 0)
                {
                    GARLADOR.ClsGeneral.modifyTable(data, false);
                    this.dgvDiscAmtWise.ItemsSource = data.DefaultView;
                    dgvDiscAmtWise.ReadOnly = false;
                    // The retry repeats the same two assignments. If they throw again, the
                    // exception reaches the outer empty catch and the rest of the column setup is
                    // skipped.
                    try
                    {
                        dgvDiscAmtWise.Columns["SNo"].Width = 20;
                        dgvDiscAmtWise.Columns["SNo"].Title = "";
                    }
                    catch
                    {
                        dgvDiscAmtWise.Columns["SNo"].Width = 20;
                        dgvDiscAmtWise.Columns["SNo"].Title = "";

                    }
                    dgvDiscAmtWise.Columns["RecordID"].Visible = false;
                    dgvDiscAmtWise.Columns["Amount"].Visible = false;
                    dgvDiscAmtWise.Columns["AmountToShow"].Width = 100;
                    dgvDiscAmtWise.Columns["AmountToShow"].Title = "Amount";
                    dgvDiscAmtWise.Columns["DiscPercent"].Width = 70;
                    dgvDiscAmtWise.Columns["CreatedDate"].Width = 100;
                    dgvDiscAmtWise.Columns["CreatedBy"].Visible = false;


                    dgvDiscAmtWise.Columns["AmountToShow"].ReadOnly = true;
                    dgvDiscAmtWise.Columns["SNo"].ReadOnly = true;
                    dgvDiscAmtWise.Columns["RecordID"].ReadOnly = true;
                    dgvDiscAmtWise.Columns["Amount"].ReadOnly = true;
                    // DiscPercent is the only editable column. btnSaveAmountWiseDisc_Click reads
                    // it back per row and writes only numeric values.
                    dgvDiscAmtWise.Columns["DiscPercent"].ReadOnly = false;
                    dgvDiscAmtWise.Columns["CreatedDate"].ReadOnly = true;
                    dgvDiscAmtWise.Columns["CreatedBy"].ReadOnly = true;

                    GARLADOR.ClsGeneral.gridsetting(dgvDiscAmtWise);
                }
            }
            catch
            {
            }
        }
          
        /// <summary>
        /// Get VAT Wise Discount Master Grid
        /// </summary>
        private void GetVatWiseDiscountMasterData()
        {
            // Clears the entry controls and reloads the VAT-wise grid. The query joins rx_master
            // to show the category name as Group, turns a NULL Discount into '0' and converts
            // ApplyItemWise to a bit. The grid itself is read-only: rows are picked through the
            // Select cell set by dgvVATWiseDiscount_GotFocus, and btnDeleteDiscount_Click removes
            // the ticked rows.
            try
            {
                // Because the entry controls are reset here, every caller (load, add, delete)
                // leaves the form blank for the next entry.
                cmbDiscountMaster.SelectedIndex = 0;
                cmbVAT.SelectedIndex = 0;
                txtDiscount.Text = "";
                chkItemWise.IsChecked = false;
                // The left outer join keeps DiscountMaster rows whose category no longer exists in
                // rx_master; their Group column is empty.
                DataTable data = DB.GetData("select dm.RecordID,dm.DiscountMasterID,dm.DiscountType,dm.TypeDesc, m1.Description as 'Group', dm.DiscountID,isnull(dm.Discount,'0') as 'Discount',convert(bit,isnull(dm.ApplyItemWise,0)) as 'ApplyItemWise' from DiscountMaster dm left outer join rx_master m1 on m1.recordid=dm.DiscountMasterID");
                if (data.Rows.Count > 0)
                {
                    GARLADOR.ClsGeneral.modifyTable(data, false);
                    this.dgvVATWiseDiscount.ItemsSource = data.DefaultView;
                    dgvVATWiseDiscount.ReadOnly = true;
                    dgvVATWiseDiscount.Columns["Select"].Title = "";
                    dgvVATWiseDiscount.Columns["RecordID"].Visible = false;
                    dgvVATWiseDiscount.Columns["DiscountMasterID"].Visible = false;
                    dgvVATWiseDiscount.Columns["DiscountType"].Visible = false;
                    dgvVATWiseDiscount.Columns["TypeDesc"].Visible = false;
                    dgvVATWiseDiscount.Columns["DiscountID"].Title = "VAT";
                    dgvVATWiseDiscount.Columns["ApplyItemWise"].Title = "ItemWise";
                    GARLADOR.ClsGeneral.gridsetting(dgvVATWiseDiscount, "", "Select");
                }
            }
            catch (Exception ex)
            {
                btnCancel.Focus();
                Errorlog.WriteError("DiscountStructure", "GetCategoryData", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Applies column widths and titles to the item search grid each time it becomes visible
        /// with data bound. A hidden grid, or one without an ItemsSource, is left alone.
        /// </summary>
        private void dgvItemSearch_VisibleChanged(object sender, EventArgs e)
        {
            try
            {
                if (dgvItemSearch.Visibility == Visibility.Visible && dgvItemSearch.ItemsSource!=null)
                {
                    GARLADOR.ClsGeneral.gridsetting(dgvItemSearch, "VAT,FixedDiscount,ItemDiscount", "DisElig,FixedDis,ItemWiseDisc");
                    dgvItemSearch.Columns["RecordID"].Visible = false;
                    dgvItemSearch.Columns["ItemName"].Width = 180;
                    dgvItemSearch.Columns["ItemNo"].Width = 60;
                    dgvItemSearch.Columns["VAT"].Width = 50;
                    dgvItemSearch.Columns["DisElig"].Width = 50;
                    dgvItemSearch.Columns["FixedDis"].Width = 40;
                    dgvItemSearch.Columns["FixedDiscount"].Width = 60;
                    dgvItemSearch.Columns["FixedDiscount"].Title = "FixDiscount";
                    dgvItemSearch.Columns["ItemWiseDisc"].Width = 60;
                    dgvItemSearch.Columns["ItemWiseDisc"].Title = "ItemDis";
                    dgvItemSearch.Columns["ItemDiscount"].Width = 90;
                }
            }
            catch (Exception ex)
            {
                Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("DiscountStructure", "dgvItemSearch_VisibleChanged", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Add Discount Structure
        /// </summary>
        private void btnAddDiscount_Click(object sender, RoutedEventArgs e)
        {
            // Adds or updates one VAT-wise discount for the chosen category. A category that
            // already has a DiscountMaster row of another type (DiscountType other than '1') is
            // refused, and that type is named in the message. Otherwise the category and VAT pair
            // is looked up: an existing row is updated, else a row with DiscountType '1' and
            // TypeDesc 'VAT Wise' is inserted. The form is then cleared and the grid reloaded.
            try
            {
                if (cmbDiscountMaster.SelectedIndex <= 0)
                {
                    Validation.v.MsgBox("Invalid Discount Master....");
                    cmbDiscountMaster.Focus();
                    return;
                }
                if (!GARLADOR.ClsGeneral.IsNumeric(txtDiscount.Text.Trim()))
                {
                    Validation.v.MsgBox("Invalid Discount....");
                    txtDiscount.Focus();
                    txtDiscount.SelectAll();
                    return;
                }
                // The discount is a percentage in the inclusive range 0 to 100: 0, 12.5 and 100
                // are accepted, while -1 and 100.5 are refused.
                if (Convert.ToDouble(txtDiscount.Text.Trim()) < 0 || Convert.ToDouble(txtDiscount.Text.Trim())>100)
                {
                    Validation.v.MsgBox("Invalid Discount....");
                    txtDiscount.Focus();
                    txtDiscount.SelectAll();
                    return;
                }

                // This first lookup finds rows of any other discount type for the category;
                // finding one blocks the VAT-wise entry altogether.
                DataTable data = DB.GetData("select * from DiscountMaster where DiscountMasterID='" + cmbDiscountMaster.SelectedValue.ToString().Trim() + "' and DiscountType !='1'");
                if (data.Rows.Count <= 0)
                {
                    string item = "0";
                    // IsChecked is a nullable bool, and reading .Value requires the checkbox not
                    // to be in its null (indeterminate) state.
                    if (chkItemWise.IsChecked.Value)
                        item = "1";
                    // The same category with the same VAT updates the existing VAT-wise row
                    // instead of adding a second one. For example, saving one category at VAT 5
                    // twice leaves one row holding the second discount.
                    data = DB.GetData("select * from DiscountMaster where DiscountMasterID='" + cmbDiscountMaster.SelectedValue.ToString().Trim() + "' and DiscountType ='1' and DiscountID='" + cmbVAT.SelectedValue.ToString().Trim() + "'");
                    if (data.Rows.Count <= 0)
                    {
                        DB.GetData("insert into DiscountMaster(DiscountMasterID,DiscountType,TypeDesc,DiscountID,ApplyItemWise,Discount,CreatedBy,CreatedDate,LastModifiedDate) values('" + cmbDiscountMaster.SelectedValue.ToString().Trim() + "','1','VAT Wise','" + cmbVAT.SelectedValue.ToString().Trim() + "','" + item + "','" + txtDiscount.Text.Trim() + "','" + GlobalData.GlobalVariables.RPHRecordID + "',getdate(),getdate())");
                        Validation.v.MsgBox("Discount Structure Added successfully....");
                    }
                    else
                    {
                        // The update puts the current user into CreatedBy and refreshes
                        // LastModifiedDate, but leaves CreatedDate as first written.
                        DB.GetData("update DiscountMaster set DiscountID='" + cmbVAT.SelectedValue.ToString().Trim() + "',ApplyItemWise='" + item + "',Discount='" + txtDiscount.Text.Trim() + "',CreatedBy='" + GlobalData.GlobalVariables.RPHRecordID + "',LastModifiedDate=getdate() where RecordID='" + data.Rows[0]["RecordID"].ToString().Trim() + "'");
                        Validation.v.MsgBox("Discount Structure updated successfully....");
                    }
                    cmbDiscountMaster.SelectedIndex = 0;
                    cmbVAT.SelectedIndex = 0;
                    txtDiscount.Text = "";
                    chkItemWise.IsChecked = false;
                }
                else
                {
                    // The early return skips the grid reload, so the grid and the entered values
                    // stay as they were for correction.
                    Validation.v.MsgBox("Already Exists with " + data.Rows[0]["TypeDesc"].ToString().Trim() + " Discount....");
                    txtDiscount.Focus();
                    txtDiscount.SelectAll();
                    return;
                }
                GetVatWiseDiscountMasterData();
                cmbDiscountMaster.Focus();
            }
            catch (Exception ex)
            {
                Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("DiscountStructure", "btnAddDiscount_Click", ex.Message, ex.StackTrace);
            }
        }
        
        /// <summary>
        /// Marks the selected row and fills the discount fields from it
        /// </summary>
        private void dgvVATWiseDiscount_GotFocus(object sender, RoutedEventArgs e)
        {
            // Turns grid focus into a single-row pick. Every realised row's Select cell is
            // cleared, the selected row becomes current and is ticked, and its category, VAT,
            // discount and item-wise flag are copied into the entry controls. btnAddDiscount_Click
            // then updates that category and VAT pair. Rows without a generated container
            // (GetContainerFromItem returns null) are skipped by the clearing loop.
            try
            {
                if (dgvVATWiseDiscount.SelectedIndex > -1)
                {
                    if (dgvVATWiseDiscount.Items.Count > 0)
                    {
                        foreach (var item in dgvVATWiseDiscount.Items)
                        {
                            Xceed.Wpf.DataGrid.DataRow DtRow = (dgvVATWiseDiscount.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow);
                            if (DtRow == null)
                                continue;

                            ((Xceed.Wpf.DataGrid.Row)DtRow).Cells["Select"].Content = false;
                        }
                        dgvVATWiseDiscount.CurrentItem = dgvVATWiseDiscount.Items[dgvVATWiseDiscount.SelectedIndex];

                        Xceed.Wpf.DataGrid.DataRow drow = (dgvVATWiseDiscount.GetContainerFromItem(dgvVATWiseDiscount.CurrentItem) as Xceed.Wpf.DataGrid.DataRow);
                        if (drow != null)
                        {
                            ((Xceed.Wpf.DataGrid.Row)drow).Cells["Select"].Content = true;
                        }

                        // If the selected row has no container, drow is null and this Cells access
                        // throws a NullReferenceException; the catch only logs it and shows no
                        // message.
                        if (Convert.ToBoolean(((Xceed.Wpf.DataGrid.Row)drow).Cells["Select"].Content))
                        {
                            cmbDiscountMaster.SelectedValue = ((Xceed.Wpf.DataGrid.Row)drow).Cells["DiscountMasterID"].Content.ToString().Trim();
                            cmbVAT.SelectedValue = ((Xceed.Wpf.DataGrid.Row)drow).Cells["DiscountID"].Content.ToString().Trim();
                            txtDiscount.Text = ((Xceed.Wpf.DataGrid.Row)drow).Cells["Discount"].Content.ToString().Trim();
                            // The item-wise box is ticked when the ApplyItemWise cell reads "true"
                            // in any case, which is how the bit column's value prints, and cleared
                            // otherwise.
                            if (((Xceed.Wpf.DataGrid.Row)drow).Cells["DiscountMasterID"].Content.ToString().ToLower().Trim() == "y" || ((Xceed.Wpf.DataGrid.Row)drow).Cells["ApplyItemWise"].Content.ToString().ToLower().Trim() == "true")
                                chkItemWise.IsChecked = true;
                            else
                                chkItemWise.IsChecked = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("AdminSetup", "dgvVATWiseDiscount_CellClick", ex.Message, ex.StackTrace);
            }
            finally
            {
                btnDeleteAudit.Focus();
            }
        }
        
        /// <summary>
        /// Deletes every realised row whose Select cell is true, one DELETE per row by RecordID,
        /// then reloads the grid. GotFocus keeps at most one row ticked at a time. A failure on one
        /// row is ignored and the loop moves on to the next.
        /// </summary>
        private void btnDeleteDiscount_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (var item in dgvVATWiseDiscount.Items)
                {
                    Xceed.Wpf.DataGrid.DataRow DtRow = (dgvVATWiseDiscount.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow);
                    if (DtRow == null)
                        continue;
                    try
                    {
                        if (!Convert.ToBoolean(((Xceed.Wpf.DataGrid.Row)DtRow).Cells["Select"].Content))
                            continue;

                        DB.GetData("delete from DiscountMaster where RecordID='" + ((Xceed.Wpf.DataGrid.Row)DtRow).Cells["RecordID"].Content.ToString().Trim() + "'");
                    }
                    catch
                    {
                    }
                }
                GetVatWiseDiscountMasterData();
            }
            catch (Exception ex)
            {
                Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("DiscountStructure", "btnDeleteDiscount_Click", ex.Message, ex.StackTrace);
            }
        }
        
        private void btnSearchItemWise_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                GetItemWiseDiscountData();
            }
            catch (Exception ex)
            {
                Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("DiscountStructure", "btnSearchItemWise_Click", ex.Message, ex.StackTrace);
                btnCancel.Focus();
            }
        }

        /// <summary>
        /// Searches active rx_drug items and shows their discount settings in an editable grid.
        /// Item name and manufacturer are prefix filters joined with AND. With both boxes empty,
        /// only items that already have an item-wise or fixed discount switched on are listed. The
        /// query turns NULL flags into bits and NULL amounts into 0, and adds a Y/N DisElig column
        /// that btnSaveItemWiseDiscount_Click uses to skip ineligible items.
        /// </summary>
        private void GetItemWiseDiscountData()
        {
            try
            {
                DataTable data;
                string sID = "";
                string s = "select row_number() over(order by ItemName) as 'SNo',isnull(ItemNumber,0) as 'ItemNo',ItemName,Mfg, VAT,case isnull(Discount,0) when 1 then 'Y' else 'N' end as 'DisElig', convert(bit,isnull(IsFixedDiscount,0)) as 'IsFixedDiscount',isnull(FixedDiscount,0) as 'FixedDiscount', convert(bit,isnull(IsItemWiseDiscount,0)) as 'ItemWiseDisc',isnull(ItemDiscount,0) as 'ItemDiscount'  from rx_drug where isnull(status,0)=1 ";
                // For example, name "PARA" with company "" adds ItemName like 'PARA%'; name ""
                // with company "CIP" adds Mfg like 'CIP%'; both filled adds both conditions; both
                // empty adds the discount-flag filter instead.
                if (txtItemWiseDiscount.TextBox1.Text.Trim() != "" && txtMfgSearch.TextBox1.Text.Trim() != "")
                {
                    sID = " and ItemName like '" + SqlText(txtItemWiseDiscount.TextBox1.Text.Trim()) + "%' and Mfg like '" + SqlText(txtMfgSearch.TextBox1.Text.Trim()) + "%' ";
                }
                else if (txtItemWiseDiscount.TextBox1.Text.Trim() == "" && txtMfgSearch.TextBox1.Text.Trim() != "")
                {
                    sID = " and Mfg like '" + SqlText(txtMfgSearch.TextBox1.Text.Trim()) + "%' ";
                }
                else if (txtItemWiseDiscount.TextBox1.Text.Trim() != "" && txtMfgSearch.TextBox1.Text.Trim() == "")
                {
                    sID = " and ItemName like '" + SqlText(txtItemWiseDiscount.TextBox1.Text.Trim()) + "%' ";
                }
                else
                {
                    sID = " and ( isnull(IsItemWiseDiscount,0)=1 or isnull(IsFixedDiscount,0)=1 ) ";
                }

                // The ORDER BY matches the ROW_NUMBER ordering, so SNo counts 1, 2, 3 down the
                // grid.
                data = DB.GetData(s + sID+" order by ItemName");

                if (data.Rows.Count > 0)
                {
                    GARLADOR.ClsGeneral.modifyTable(data, false);
                    dgvItemWiseDiscount.ItemsSource = data.DefaultView;
                    GARLADOR.ClsGeneral.gridsetting(dgvItemWiseDiscount, "VAT,FixedDiscount,ItemDiscount", "Select,SNo,DisElig,IsFixedDiscount,ItemWiseDisc");
                    dgvItemWiseDiscount.ReadOnly = false;
                    dgvItemWiseDiscount.Visibility = Visibility.Visible;
                    dgvItemWiseDiscount.Columns["SNo"].Width = 35;
                    dgvItemWiseDiscount.Columns["SNo"].Title = "";
                    dgvItemWiseDiscount.Columns["ItemNo"].Width = 50;
                    dgvItemWiseDiscount.Columns["ItemName"].Width = 150;
                    dgvItemWiseDiscount.Columns["Mfg"].Width = 100;
                    dgvItemWiseDiscount.Columns["Mfg"].Title = "Company";
                    dgvItemWiseDiscount.Columns["VAT"].Width = 40;
                    dgvItemWiseDiscount.Columns["DisElig"].Width = 70;
                    dgvItemWiseDiscount.Columns["IsFixedDiscount"].Width = 50;
                    dgvItemWiseDiscount.Columns["IsFixedDiscount"].Title = "FixedDis";
                    dgvItemWiseDiscount.Columns["FixedDiscount"].Width = 80;
                    dgvItemWiseDiscount.Columns["ItemWiseDisc"].Width = 75;
                    dgvItemWiseDiscount.Columns["ItemDiscount"].Width = 90;
                    dgvItemWiseDiscount.Columns["SNo"].ReadOnly = true;
                    dgvItemWiseDiscount.Columns["ItemNo"].ReadOnly = true;
                    dgvItemWiseDiscount.Columns["ItemName"].ReadOnly = true;
                    dgvItemWiseDiscount.Columns["Mfg"].ReadOnly = true;
                    dgvItemWiseDiscount.Columns["VAT"].ReadOnly = true;
                    dgvItemWiseDiscount.Columns["DisElig"].ReadOnly = true;
                    dgvItemWiseDiscount.Columns["IsFixedDiscount"].ReadOnly = false;
                    dgvItemWiseDiscount.Columns["FixedDiscount"].ReadOnly = false;
                    dgvItemWiseDiscount.Columns["ItemWiseDisc"].ReadOnly = false;
                    dgvItemWiseDiscount.Columns["ItemDiscount"].ReadOnly = false;
                    // Each realised row's two amount cells are rounded to whole numbers with the
                    // "{0:0}" format, e.g. 7.4 shows as 7 and 7.6 as 8, and drawn crimson on
                    // white. The save reads these cell contents back, so a stored 7.4 is written
                    // as 7 when the row is saved unchanged.
                    foreach (var item in dgvItemWiseDiscount.Items)
                    {
                        Xceed.Wpf.DataGrid.DataRow DtRow = (dgvItemWiseDiscount.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow);
                        if (DtRow == null)
                            continue;

                        try
                        {
                            if (GARLADOR.ClsGeneral.IsNumeric(((Xceed.Wpf.DataGrid.Row)DtRow).Cells["FixedDiscount"].Content.ToString().Trim()))
                            {
                                ((Xceed.Wpf.DataGrid.Row)DtRow).Cells["FixedDiscount"].Content = String.Format("{0:0}", Convert.ToDouble(((Xceed.Wpf.DataGrid.Row)DtRow).Cells["FixedDiscount"].Content.ToString().Trim()));
                            }
                            if (GARLADOR.ClsGeneral.IsNumeric(((Xceed.Wpf.DataGrid.Row)DtRow).Cells["ItemDiscount"].Content.ToString().Trim()))
                            {
                                ((Xceed.Wpf.DataGrid.Row)DtRow).Cells["ItemDiscount"].Content = String.Format("{0:0}", Convert.ToDouble(((Xceed.Wpf.DataGrid.Row)DtRow).Cells["ItemDiscount"].Content.ToString().Trim()));
                            }

                            ((Xceed.Wpf.DataGrid.Row)DtRow).Cells["FixedDiscount"].Background = System.Windows.Media.Brushes.White;
                            ((Xceed.Wpf.DataGrid.Row)DtRow).Cells["FixedDiscount"].Foreground = System.Windows.Media.Brushes.Crimson;

                            ((Xceed.Wpf.DataGrid.Row)DtRow).Cells["ItemDiscount"].Background = System.Windows.Media.Brushes.White;
                            ((Xceed.Wpf.DataGrid.Row)DtRow).Cells["ItemDiscount"].Foreground = System.Windows.Media.Brushes.Crimson;
                        }
                        catch
                        {
                        }
                    }
                    GARLADOR.ClsGeneral.gridsetting(dgvItemWiseDiscount);
                }
                else
                {
                    // When nothing matches, the grid is cleared, so a later save finds no rows and
                    // writes nothing.
                    Validation.v.MsgBox("No Record Found....");
                    dgvItemWiseDiscount.ItemsSource = null;
                }
                txtItemWiseDiscount.Focus();
                txtItemWiseDiscount.TextBox1.SelectAll();
            }
            catch (Exception ex)
            {
                Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("DiscountStructure", "GetItemWiseDiscountData", ex.Message, ex.StackTrace);
                txtItemWiseDiscount.Focus();
                txtItemWiseDiscount.TextBox1.SelectAll();
            }
        }

        /// <summary>
        /// Writes each realised row's fixed and item-wise discount back to rx_drug by ItemNumber,
        /// then runs the search again. Rows whose DisElig is N are skipped. For each kind of
        /// discount: ticked (cell text "true" or "y") with a numeric amount above 0 stores flag 1
        /// and the amount; ticked with 0 or a negative amount changes nothing; unticked, or ticked
        /// with non-numeric text, sets the flag to 0 and the amount to an empty string.
        /// </summary>
        private void btnSaveItemWiseDiscount_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (var item in dgvItemWiseDiscount.Items)
                {
                    Xceed.Wpf.DataGrid.DataRow DtRow = (dgvItemWiseDiscount.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow);
                    if (DtRow == null)
                        continue;

                    try
                    {
                        // An exception on one row, such as a null cell, is caught by the inner
                        // empty catch, so the remaining rows are still saved.
                        if (((Xceed.Wpf.DataGrid.Row)DtRow).Cells["DisElig"].Content.ToString().ToLower().Trim() == "n")
                        {
                            continue;   
                        }
                        if ((((Xceed.Wpf.DataGrid.Row)DtRow).Cells["IsFixedDiscount"].Content.ToString().ToLower().Trim() == "y" || ((Xceed.Wpf.DataGrid.Row)DtRow).Cells["IsFixedDiscount"].Content.ToString().ToLower().Trim() == "true") && GARLADOR.ClsGeneral.IsNumeric(((Xceed.Wpf.DataGrid.Row)DtRow).Cells["FixedDiscount"].Content.ToString().Trim()))
                        {
                            if (Convert.ToDouble(((Xceed.Wpf.DataGrid.Row)DtRow).Cells["FixedDiscount"].Content.ToString().Trim()) > 0)
                            {
                                // The amount is written as the cell text, which after the display
                                // rounding is a whole number.
                                DB.GetData("update rx_drug set IsFixedDiscount='1', FixedDiscount='" + ((Xceed.Wpf.DataGrid.Row)DtRow).Cells["FixedDiscount"].Content.ToString().Trim() + "' where ItemNumber='" + ((Xceed.Wpf.DataGrid.Row)DtRow).Cells["ItemNo"].Content.ToString().Trim() + "'");
                            }
                        }
                        else
                        {
                            DB.GetData("update rx_drug set IsFixedDiscount='0', FixedDiscount='' where ItemNumber='" + ((Xceed.Wpf.DataGrid.Row)DtRow).Cells["ItemNo"].Content.ToString().Trim() + "'");
                        }

                        if ((((Xceed.Wpf.DataGrid.Row)DtRow).Cells["ItemWiseDisc"].Content.ToString().ToLower().Trim() == "y" || ((Xceed.Wpf.DataGrid.Row)DtRow).Cells["ItemWiseDisc"].Content.ToString().ToLower().Trim() == "true") && GARLADOR.ClsGeneral.IsNumeric(((Xceed.Wpf.DataGrid.Row)DtRow).Cells["ItemDiscount"].Content.ToString().Trim()))
                        {
                            if (Convert.ToDouble(((Xceed.Wpf.DataGrid.Row)DtRow).Cells["ItemDiscount"].Content.ToString().Trim()) > 0)
                            {
                                DB.GetData("update rx_drug set IsItemWiseDiscount='1', ItemDiscount='" + ((Xceed.Wpf.DataGrid.Row)DtRow).Cells["ItemDiscount"].Content.ToString().Trim() + "' where ItemNumber='" + ((Xceed.Wpf.DataGrid.Row)DtRow).Cells["ItemNo"].Content.ToString().Trim() + "'");
                            }
                        }
                        else
                        {
                            DB.GetData("update rx_drug set IsItemWiseDiscount='0', ItemDiscount='' where ItemNumber='" + ((Xceed.Wpf.DataGrid.Row)DtRow).Cells["ItemNo"].Content.ToString().Trim() + "'");
                        }
                    }
                    catch
                    {
                    }
                }

                // Running the search again with the same boxes shows the values as stored, once
                // more rounded by the display step.
                GetItemWiseDiscountData();
            }
            catch (Exception ex)
            {
                Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("DiscountStructure", "btnSaveItemWiseDiscount_Click", ex.Message, ex.StackTrace);
                txtItemWiseDiscount.Focus();
                txtItemWiseDiscount.TextBox1.SelectAll();
            }
        }

        #endregion

        /// <summary>
        /// Switches buttons by whether any rx_pharmacy row has IsCSMS = 1. With such a row, the
        /// online store and rights-save buttons show, and the user save, delete and reset and
        /// master add and reset buttons are hidden. Without one, the online button is hidden and
        /// all the others show. There is no try/catch, so a query failure propagates to
        /// AdminSetting_Loaded and stops the rest of loading.
        /// </summary>
        private void visibleControl()
        {
            DataTable data = DB.GetData("SELECT * FROM dbo.RX_Pharmacy WHERE ISNULL(IsCSMS,0)=1");
            if (data.Rows.Count > 0)
            {
                btnOnlineStores.Visibility = System.Windows.Visibility.Visible;
                btnRightsSave.Visibility = System.Windows.Visibility.Visible;

                btnUserSave.Visibility = System.Windows.Visibility.Hidden;
                btnUserDelete.Visibility = System.Windows.Visibility.Hidden;
                btnUserReset.Visibility = System.Windows.Visibility.Hidden;
                btnMasterAdd.Visibility = System.Windows.Visibility.Hidden;
                btnMasterReset.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                btnOnlineStores.Visibility = System.Windows.Visibility.Hidden;
                btnRightsSave.Visibility = System.Windows.Visibility.Visible;
                btnUserSave.Visibility = System.Windows.Visibility.Visible;
                btnUserDelete.Visibility = System.Windows.Visibility.Visible;
                btnUserReset.Visibility = System.Windows.Visibility.Visible;
                btnMasterAdd.Visibility = System.Windows.Visibility.Visible;
                btnMasterReset.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Fills a state combo from active IndState entries in rx_master, with a "Select" row
        /// valued "0" first, then tries to preselect the entry whose Recordid is "9".
        /// </summary>
        public void fillCmbState(ComboBox cmb)
        {
            try
            {
                DataTable data = null;
                data = new DataTable();
                data = DB.GetData("select Recordid,Description from  rx_master where [type]='IndState' and status=1 order by Description");
                if (data != null)
                {
                    DataRow r = data.NewRow();
                    data.Rows.InsertAt(r, 0);
                    data.Rows[0]["Description"] = "Select";
                    data.Rows[0]["Recordid"] = "0";
                    data.AcceptChanges();

                    cmb.ItemsSource = data.DefaultView;
                    cmb.DisplayMemberPath = "Description";
                    cmb.SelectedValuePath = "Recordid";
                    // When no entry has that value, SelectedValue stays null, and the next line
                    // falls back to the Select row.
                    cmb.SelectedValue = "9";
                    if (cmb.SelectedValue == null)
                        cmb.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("AdminSetup", "fillCmbState", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Lists active users other than ADMIN and AUTO, shown as "First, Last" trimmed and valued
        /// by Recordid, behind a "Select" row valued "0". btnUserSave_Click calls it again after
        /// adding a user, to refresh the rights and copy-to combos.
        /// </summary>
        public void fillCmbUser(ComboBox cmb)
        {
            try
            {
                DataTable data = null;
                data = new DataTable();
                data = DB.GetData("select Recordid,ltrim(rtrim(FirstName+', '+LastName)) as 'User' from rx_user where status=1 and username not in ('ADMIN','AUTO') order by FirstName");
                if (data != null)
                {
                    DataRow r = data.NewRow();
                    data.Rows.InsertAt(r, 0);
                    data.Rows[0]["User"] = "Select";
                    data.Rows[0]["Recordid"] = "0";
                    data.AcceptChanges();

                    cmb.ItemsSource = data.DefaultView;
                    cmb.DisplayMemberPath = "User";
                    cmb.SelectedValuePath = "Recordid";
                    cmb.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("AdminSetup", "fillCmbUser", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Lists each distinct rx_master type once, using the type text as both value and display,
        /// behind a "Select" row whose value is also "Select". cmbMasterType_SelectionChanged
        /// treats index 0 as no choice, so the placeholder never reaches GetMasterTypeData.
        /// </summary>
        public void fillCmbMasterType(ComboBox cmb)
        {
            try
            {
                DataTable data = null;
                data = new DataTable();
                data = DB.GetData("select distinct [type] as 'ID',[Type] as 'Desc' from rx_master order by [Type]");
                if (data != null)
                {
                    DataRow r = data.NewRow();
                    data.Rows.InsertAt(r, 0);
                    data.Rows[0]["Desc"] = "Select";
                    data.Rows[0]["ID"] = "Select";
                    data.AcceptChanges();

                    cmb.ItemsSource = data.DefaultView;
                    cmb.DisplayMemberPath = "Desc";
                    cmb.SelectedValuePath = "ID";
                    cmb.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("AdminSetup", "fillCmbState", ex.Message, ex.StackTrace);
            }
        }
        
        /// <summary>
        /// Lists the distinct active module names of one ModuleMaster category, escaped through
        /// SqlText, behind a "Select" row valued "0". GetModuleInfo tests for that "0" and loads no
        /// rights when the placeholder is chosen.
        /// </summary>
        public void fillCmbModuleName(ComboBox cmb,string moduleCategory)
        {
            try
            {
                DataTable data = null;
                data = new DataTable();
                data = DB.GetData("select distinct ModuleName 'ID',ModuleName from  mModuleConfig  where isnull(active,'0') = 1 and ModuleMaster = '" + SqlText(moduleCategory) + "' order by ModuleName");
                if (data != null)
                {
                    DataRow r = data.NewRow();
                    data.Rows.InsertAt(r, 0);
                    data.Rows[0]["ModuleName"] = "Select";
                    data.Rows[0]["ID"] = "0";
                    data.AcceptChanges();

                    // The retry repeats the same binding; a second failure goes to the outer
                    // catch, which logs and reports it.
                    try
                    {
                        cmb.ItemsSource = data.DefaultView;
                        cmb.DisplayMemberPath = "ModuleName";
                        cmb.SelectedValuePath = "ID";
                        cmb.SelectedIndex = 0;
                    }
                    catch
                    {
                        cmb.ItemsSource = data.DefaultView;
                        cmb.DisplayMemberPath = "ModuleName";
                        cmb.SelectedValuePath = "ID";
                        cmb.SelectedIndex = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("AdminSetup", "fillCmbState", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Lists distinct active ModuleMaster categories behind a "Select" row valued "0". The
        /// query has no ORDER BY, so the categories come in whatever order the database returns
        /// them. Picking one fills the module combo through cmbRightsCategory_SelectionChanged.
        /// </summary>
        public void fillCmbCategory(ComboBox cmb)
        {
            try
            {
                DataTable data = null;
                data = new DataTable();
                data = DB.GetData("select distinct ModuleMaster 'ID',ModuleMaster  from mModuleConfig where ISNULL(Active,'0') = 1");
                if (data != null)
                {
                    DataRow r = data.NewRow();
                    data.Rows.InsertAt(r, 0);
                    data.Rows[0]["ModuleMaster"] = "Select";
                    data.Rows[0]["ID"] = "0";
                    data.AcceptChanges();

                    cmb.ItemsSource = data.DefaultView;
                    cmb.DisplayMemberPath = "ModuleMaster";
                    cmb.SelectedValuePath = "ID";
                    cmb.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("AdminSetup", "fillCmbState", ex.Message, ex.StackTrace);
            }
        }

        #region Store Profile
        /// <summary>
        /// Queries rx_pharmacy rows of the group 'samplegroup' through OnlineConnStr and shows them
        /// in a grid in place of the store form; double-clicking a row copies it into the form.
        /// When nothing matches, the grid is hidden, the form is shown and a not-found message is
        /// raised.
        /// </summary>
        private void btnOnlineStores_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Cursor = Cursors.Wait;
                DataTable data = DB.GetData("select * from rx_pharmacy where groupname='samplegroup'", OnlineConnStr);
                if (data.Rows.Count > 0)
                {
                    GARLADOR.ClsGeneral.modifyTable(data, false);
                    dgvOnlineStoreList.ItemsSource = data.DefaultView;

                    // State, dates, IsCSMS and the lock flags are only hidden; they stay in the
                    // rows, and the double-click handler still reads State.
                    dgvOnlineStoreList.Columns["RecordID"].Visible = false;
                    dgvOnlineStoreList.Columns["State"].Visible = false;
                    dgvOnlineStoreList.Columns["Createddate"].Visible = false;
                    dgvOnlineStoreList.Columns["Modifieddate"].Visible = false;
                    dgvOnlineStoreList.Columns["ModifiedBy"].Visible = false;
                    dgvOnlineStoreList.Columns["IsCSMS"].Visible = false;
                    dgvOnlineStoreList.Columns["LockApplication"].Visible = false;
                    dgvOnlineStoreList.Columns["LastModified"].Visible = false;
                    dgvOnlineStoreList.Visibility = Visibility.Visible;
                    grpstoreInfo.Visibility = Visibility.Hidden;
                    GARLADOR.ClsGeneral.gridsetting(dgvOnlineStoreList);
                }
                else
                {
                    dgvOnlineStoreList.Visibility = Visibility.Hidden;
                    grpstoreInfo.Visibility = Visibility.Visible;
                    Validation.v.MsgBox("Store Not Found...");
                }
                this.Cursor = Cursors.Arrow;
            }
            catch (Exception ex)
            {
                this.Cursor = Cursors.Arrow;
                Errorlog.WriteError("AdminSetup", "btnOnlineStores_Click", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Copies the double-clicked store into the pharmacy form, upper-casing the texts and
        /// removing dashes from phone numbers, then hides the grid and shows the form again. State
        /// is selected by value only when the cell holds a non-zero number; otherwise the Select
        /// row is chosen.
        /// </summary>
        private void dgvOnlineStoreList_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                if (dgvOnlineStoreList.SelectedIndex > -1)
                {
                    dgvOnlineStoreList.CurrentItem = dgvOnlineStoreList.Items[dgvOnlineStoreList.SelectedIndex];
                    Xceed.Wpf.DataGrid.DataRow drow = (dgvOnlineStoreList.GetContainerFromItem(dgvOnlineStoreList.CurrentItem) as Xceed.Wpf.DataGrid.DataRow);

                    if (drow != null)
                    {
                        ((Xceed.Wpf.DataGrid.Row)drow).Cells["Select"].Content = true;
                    }
                    dgvOnlineStoreList.BeginEdit();

                    // If drow is null because the row has no container, this first Cells access
                    // throws; the catch logs and reports it, and the form is left unchanged.
                    txtPharmaStoreName.Text = ((Xceed.Wpf.DataGrid.Row)drow).Cells["StoreName"].Content.ToString().ToUpper().Trim();
                    txtPharmaUnitLocation.Text = ((Xceed.Wpf.DataGrid.Row)drow).Cells["UnitLocation"].Content.ToString().ToUpper().Trim();
                    txtPharmaAddress.Text = ((Xceed.Wpf.DataGrid.Row)drow).Cells["Address"].Content.ToString().ToUpper().Trim();
                    txtPharmaCity.Text = ((Xceed.Wpf.DataGrid.Row)drow).Cells["City"].Content.ToString().ToUpper().Trim();
                    if (!GARLADOR.ClsGeneral.IsNonZeroNumeric(((Xceed.Wpf.DataGrid.Row)drow).Cells["State"].Content.ToString().ToUpper().Trim()))
                    {
                        cmbPharmaState.SelectedIndex = 0;
                    }
                    else
                    {
                        cmbPharmaState.SelectedValue = ((Xceed.Wpf.DataGrid.Row)drow).Cells["State"].Content.ToString().ToUpper().Trim();
                    }
                    txtPharmaZip.Text = ((Xceed.Wpf.DataGrid.Row)drow).Cells["Zip"].Content.ToString().ToUpper().Trim();
                    txtPharmaEmailID.Text = ((Xceed.Wpf.DataGrid.Row)drow).Cells["Email"].Content.ToString().ToUpper().Trim();
                    txtPharmaOfficePhone.Text = ((Xceed.Wpf.DataGrid.Row)drow).Cells["OfficePhone"].Content.ToString().Replace("-", "").Trim();
                    txtPharmaTelephone.Text = ((Xceed.Wpf.DataGrid.Row)drow).Cells["Telephone"].Content.ToString().Replace("-", "").Trim();
                    txtPharmaStoreID.Text = ((Xceed.Wpf.DataGrid.Row)drow).Cells["StoreID"].Content.ToString().Trim();
                    txtPharmaStoreDLNo.Text = ((Xceed.Wpf.DataGrid.Row)drow).Cells["DL_No"].Content.ToString().ToUpper().Trim();
                    txtPharmaStoreTINNo.Text = ((Xceed.Wpf.DataGrid.Row)drow).Cells["TIN_No"].Content.ToString().ToUpper().Trim();
                    txtPharmaPharmacistName.Text = ((Xceed.Wpf.DataGrid.Row)drow).Cells["RPH"].Content.ToString().ToUpper().Trim();
                    txtPharmaPharmacistDLNo.Text = ((Xceed.Wpf.DataGrid.Row)drow).Cells["RPH_DL_No"].Content.ToString().ToUpper().Trim();
                    txtPharmaPharmacistPhone.Text = ((Xceed.Wpf.DataGrid.Row)drow).Cells["RPH_Phone"].Content.ToString().Replace("-", "").Trim();
                    txtPharmaRemark.Text = ((Xceed.Wpf.DataGrid.Row)drow).Cells["Remark"].Content.ToString().ToUpper().Trim();

                    // The header store ID and group name are filled and locked only when still
                    // empty, so a header loaded from the local row keeps its value. SavePharmacy
                    // then requires the header store ID to equal the form's store ID, so picking a
                    // store with a different ID fails that check.
                    if (txtHeaderStoreID.Text.Trim() == "")
                    {
                        txtHeaderStoreID.Text = ((Xceed.Wpf.DataGrid.Row)drow).Cells["StoreID"].Content.ToString().Trim();
                        txtHeaderStoreID.IsReadOnly = true;
                    }
                    if (txtHeaderGroupName.Text.Trim() == "")
                    {
                        txtHeaderGroupName.Text = ((Xceed.Wpf.DataGrid.Row)drow).Cells["GroupName"].Content.ToString().Trim();
                        txtHeaderGroupName.IsReadOnly = true;
                    }

                    dgvOnlineStoreList.Visibility = Visibility.Hidden;
                    grpstoreInfo.Visibility = Visibility.Visible;
                    dgvOnlineStoreList.EndEdit();
                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("AdminSetup", "dgvOnlineStoreList_CellDoubleClick", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        #endregion

        #region Bill Print Setting
        /// <summary>
        /// Save Header Setting
        /// </summary>
        private void SaveSetting(bool show)
        {
            // Writes the bill layout grid to Rx_PrintDesign row by row: the existing row for each
            // itemid is deleted and a new one inserted from the grid cells. Checkbox cells become
            // 1 when their text is "true" in any case and 0 otherwise. Margins and font go through
            // SqlNumber as unquoted numbers. show decides whether a success message is raised;
            // failures are swallowed without any message.
            try
            {
                foreach (var item in dgvSaleBillSetting.Items)
                {
                    Xceed.Wpf.DataGrid.DataRow drow = (dgvSaleBillSetting.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow);
                    if (drow == null)
                        continue;

                    // The delete runs before the new values are parsed. If SqlNumber or the insert
                    // throws for this row, that itemid is left without a row, and the empty catch
                    // ends the loop, so later rows are not saved either.
                    DB.GetData("Delete from Rx_PrintDesign where itemid = '" + SqlText(((Xceed.Wpf.DataGrid.Row)drow).Cells["itemid"].Content.ToString()) + "'");
                    
                    int v = 0, b = 0, vtext = 0;
                    // Every row gets the same line length from txtLineLength, or "40" when the box
                    // does not hold a number, e.g. "48" stores '48' for all rows, while "abc" or
                    // blank stores '40'.
                    string length="40";
                    if (GARLADOR.ClsGeneral.IsNumeric(txtLineLength.Text.Trim()))
                    {
                        length = txtLineLength.Text.Trim();
                    }

                    // The bit columns print as "True" or "False", hence the lower-case comparison.
                    if (((Xceed.Wpf.DataGrid.Row)drow).Cells["IsVisible"].Content.ToString().ToLower() == "true")
                    {
                        v = 1;
                    }
                    else
                    {
                        v = 0;
                    }

                    if (((Xceed.Wpf.DataGrid.Row)drow).Cells["IsBold"].Content.ToString().ToLower() == "true")
                    {
                        b = 1;
                    }
                    else
                    {
                        b = 0;
                    }

                    if (((Xceed.Wpf.DataGrid.Row)drow).Cells["IsVertical"].Content.ToString().ToLower() == "true")
                    {
                        vtext = 1;
                    }
                    else
                    {
                        vtext = 0;
                    }

                   DB.GetData("insert into Rx_PrintDesign (itemid,itemname,CrTop,CrLeft,font,IsVisible,IsBold,IsVertical,createddate,LineLength) values('"+SqlText(((Xceed.Wpf.DataGrid.Row)drow).Cells["itemid"].Content.ToString())+"','"+SqlText(((Xceed.Wpf.DataGrid.Row)drow).Cells["Field"].Content.ToString())+"',"+SqlNumber(((Xceed.Wpf.DataGrid.Row)drow).Cells["topmargin"].Content)+","+SqlNumber(((Xceed.Wpf.DataGrid.Row)drow).Cells["leftmargin"].Content)+","+SqlNumber(((Xceed.Wpf.DataGrid.Row)drow).Cells["font"].Content)+","+v+","+b+","+vtext+",getdate(),'"+SqlText(length)+"')");
                }
                if(show)
                    Validation.v.MsgBox("Saved Successfully....");
            }
            catch
            { }
        }

        
       
        /// <summary>
        /// Load Bill Header Settings
        /// </summary>
        /// <param name="tablename"></param>
        private void LoadBillSetting(string tablename)
        {
            // Fills the layout grid from the given table (Rx_PrintDesign or
            // Rx_PrintDefaultDesign), limited to the fixed list of bill field ids and ordered by
            // top margin. The table name goes straight into the FROM clause, and both callers pass
            // a fixed name. The line length is taken from the first row. With no rows, the grid
            // and txtLineLength keep their previous contents. Failures are swallowed.
            try
            {

                DataTable data = DB.GetData("select ItemId, ItemName Field,CrTop TopMargin,CrLeft LeftMargin,Font,convert(bit,IsVisible) as 'IsVisible',convert(bit,IsBold) as 'IsBold',convert(bit,IsVertical) as 'IsVertical',isnull(LineLength,'0') as LineLength from "+tablename+" where itemid in ('lblSaleInvoice','lblPharmacyName','lblCompanyName','lblPharmacyAddress','lblPharmacyCity','lblPharmacyState','lblPharmacyZip','lblPharmacyTin','lblPharmacyDL','lblCashMemoNo','lblDate','lblCustomerName','lblCustomerAddress','lblDoctorName','lblItemName','lblItemBatch','lblItemExpiry','lblTotalQty','lblTotalAmount','lblMRP','lblNoOfItems','lblTotalBillAMount','lblBillDiscount','lblAmountDue','lblPaymentType','lblRegdPharm','lblPharmacyEmail','lblDisclaimer','lblTelephone','lblMobile','lblFirstLine','lblSecondLine','lblThirdLine','lblFourthLine','lblFifthLine','lblSixthLine','lblSeventhLine') order by TopMargin");
                if (data.Rows.Count > 0)
                {
                    txtLineLength.Text = data.Rows[0]["LineLength"].ToString();
                    GARLADOR.ClsGeneral.modifyTable(data, false);
                    dgvSaleBillSetting.ItemsSource = data.DefaultView;
                    setgrid(ref dgvSaleBillSetting);
                }
            }
            catch
            { }

        }



        /// <summary>
        /// Makes the layout grid editable except Field and hides ItemId and LineLength, since the
        /// line length is edited through txtLineLength and written to every row by SaveSetting. The
        /// grid is passed by ref, though only its members change.
        /// </summary>
        private void setgrid(ref Xceed.Wpf.DataGrid.DataGridControl dgvHeader)
        {
            dgvHeader.ReadOnly = false;

            dgvHeader.Columns["ItemId"].Visible = false;
            dgvHeader.Columns["LineLength"].Visible = false;
            dgvHeader.Columns["Field"].ReadOnly = true;
            dgvHeader.Columns["LeftMargin"].ReadOnly = false;
            dgvHeader.Columns["TopMargin"].ReadOnly = false;
            dgvHeader.Columns["Font"].ReadOnly = false;
            dgvHeader.Columns["IsVisible"].ReadOnly = false;
            dgvHeader.Columns["IsBold"].ReadOnly = false;
            dgvHeader.Columns["IsVertical"].ReadOnly = false;
            GARLADOR.ClsGeneral.gridsetting(dgvHeader);
        }
        #endregion


        #region Pharmacy Unit
        /// <summary>
        /// Get Local Pharmacy Data
        /// </summary>
        private void btnPharmaLoadLoacalInfo_Click(object sender, RoutedEventArgs e)
        {
            // Reloads the form from the local rx_pharmacy table, dropping unsaved edits and any
            // store copied from the online list. The header fields are unlocked first and locked
            // again when the local row supplies them.
            GetLocalPharmacyData();
        }

        private void btnPharmaSave_Click(object sender, RoutedEventArgs e)
        {
            SavePharmacy();
        }
        
        /// <summary>
        /// Blank  Field for Pharmacy
        /// </summary>
        private void PharmacyBlankField()
        {
            // Shows the store form in place of the online list and clears it. The state combo goes
            // back to the entry valued "9", or to the Select row when none has it. The header
            // store ID and group name are not cleared here.
            try
            {
                dgvOnlineStoreList.Visibility = Visibility.Hidden;
                grpstoreInfo.Visibility = Visibility.Visible;

                txtPharmaStoreName.Text = "";
                txtUnitName.Text = "";
                txtPharmaUnitLocation.Text = "";
                txtPharmaAddress.Text = "";
                txtPharmaCity.Text = "";
                cmbPharmaState.SelectedValue = "9";
                if (cmbPharmaState.SelectedValue == null)
                    cmbPharmaState.SelectedIndex = 0;
                txtPharmaZip.Text = "";
                txtPharmaEmailID.Text = "";
                txtPharmaOfficePhone.Text = "";
                txtPharmaTelephone.Text = "";
                txtPharmaStoreID.Text = "";
                txtPharmaStoreDLNo.Text = "";
                txtPharmaStoreTINNo.Text = "";
                txtPharmaPharmacistName.Text = "";
                txtPharmaPharmacistDLNo.Text = "";
                txtPharmaPharmacistPhone.Text = "";
                txtPharmaRemark.Text = "";
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("AdminSetup", "BlankField", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Loads the newest rx_pharmacy row into the form after clearing it, upper-casing the texts
        /// and stripping dashes from phone numbers. With no row, the header boxes stay unlocked and
        /// keep their earlier text.
        /// </summary>
        private void GetLocalPharmacyData()
        {
            try
            {
                PharmacyBlankField();
                txtHeaderStoreID.IsReadOnly = false;
                txtHeaderGroupName.IsReadOnly = false;
                DataTable data = DB.GetData("select top 1 * from rx_pharmacy order by recordid desc");
                if (data.Rows.Count > 0)
                {
                    txtPharmaStoreName.Text = data.Rows[0]["StoreName"].ToString().ToUpper().Trim();
                    txtUnitName.Text = data.Rows[0]["UnitName"].ToString().ToUpper().Trim();
                    txtPharmaUnitLocation.Text = data.Rows[0]["UnitLocation"].ToString().ToUpper().Trim();
                    txtPharmaAddress.Text = data.Rows[0]["Address"].ToString().ToUpper().Trim();
                    txtPharmaCity.Text = data.Rows[0]["City"].ToString().ToUpper().Trim();
                    // State is chosen by value only when it is a non-zero number; blank or "0"
                    // selects the Select row.
                    if (!GARLADOR.ClsGeneral.IsNonZeroNumeric(data.Rows[0]["State"].ToString().ToUpper().Trim()))
                    {
                        cmbPharmaState.SelectedIndex = 0;
                    }
                    else
                    {
                        cmbPharmaState.SelectedValue = data.Rows[0]["State"].ToString().ToUpper().Trim();
                    }
                    txtPharmaZip.Text = data.Rows[0]["Zip"].ToString().ToUpper().Trim();
                    txtPharmaEmailID.Text = data.Rows[0]["Email"].ToString().ToUpper().Trim();
                    txtPharmaOfficePhone.Text = data.Rows[0]["OfficePhone"].ToString().Replace("-", "").Trim();
                    txtPharmaTelephone.Text = data.Rows[0]["Telephone"].ToString().Replace("-", "").Trim();
                    txtPharmaStoreID.Text = data.Rows[0]["StoreID"].ToString().Trim();

                    // StoreID is copied into the header as well, so a locally loaded store passes
                    // SavePharmacy's header check unless one of the two boxes is edited. Each
                    // header box is locked only when it gets a non-empty value.
                    txtHeaderStoreID.Text = data.Rows[0]["StoreID"].ToString().Trim();
                    txtHeaderGroupName.Text = data.Rows[0]["GroupName"].ToString().Trim();

                    if (txtHeaderStoreID.Text.Trim() != "")
                        txtHeaderStoreID.IsReadOnly = true;
                    if (txtHeaderGroupName.Text.Trim() != "")
                        txtHeaderGroupName.IsReadOnly = true;
                    
                    txtPharmaStoreDLNo.Text = data.Rows[0]["DL_No"].ToString().ToUpper().Trim();
                    txtPharmaStoreTINNo.Text = data.Rows[0]["TIN_No"].ToString().ToUpper().Trim();
                    txtPharmaPharmacistName.Text = data.Rows[0]["RPH"].ToString().ToUpper().Trim();
                    txtPharmaPharmacistDLNo.Text = data.Rows[0]["RPH_DL_No"].ToString().ToUpper().Trim();
                    txtPharmaPharmacistPhone.Text = data.Rows[0]["RPH_Phone"].ToString().Replace("-", "").Trim();
                    txtPharmaRemark.Text = data.Rows[0]["Remark"].ToString().ToUpper().Trim();
                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("AdminSetup", "GetLocalPharmacyData", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Save the Changes in Pharacy Unit
        /// </summary>
        private void SavePharmacy()
        {
            // Checks the store form and writes it to rx_pharmacy after a Yes/No confirmation; a No
            // ends the save without writing. Store name, DL number and TIN number are required,
            // and a blank store ID is taken from the DL number. The group name must be present,
            // and the header store ID must equal the form's store ID ignoring case. With any
            // existing row, the update has no WHERE clause and so rewrites every row; otherwise
            // one row is inserted.
            try
            {
                if (txtPharmaStoreName.Text.Trim() == "")
                {
                    Validation.v.MsgBox("Invaild Store Name...");
                    txtPharmaStoreName.Focus();
                    txtPharmaStoreName.SelectAll();
                    return;
                }

                if (txtPharmaStoreDLNo.Text.Trim() == "")
                {
                    Validation.v.MsgBox("Invaild Store DL No...");
                    txtPharmaStoreDLNo.Focus();
                    txtPharmaStoreDLNo.SelectAll();
                    return;
                }

                if (txtPharmaStoreTINNo.Text.Trim() == "")
                {
                    Validation.v.MsgBox("Invaild Store TIN No...");
                    txtPharmaStoreTINNo.Focus();
                    txtPharmaStoreTINNo.SelectAll();
                    return;
                }

                if (txtPharmaStoreID.Text.Trim() == "")
                {
                    // For example, a blank store ID with DL number "DL-123" makes the store ID
                    // "DL-123".
                    txtPharmaStoreID.Text = txtPharmaStoreDLNo.Text.Trim();
                    if (txtPharmaStoreID.Text.Trim() == "")
                    {
                        Validation.v.MsgBox("Invaild Store ID...");
                        txtPharmaStoreID.Focus();
                        txtPharmaStoreID.SelectAll();
                        return;
                    }
                }
                if (txtHeaderGroupName.Text.Trim() == "")
                {
                    Validation.v.MsgBox("Invaild Group Name...");
                    txtPharmaStoreID.Focus();
                    txtPharmaStoreID.SelectAll();
                    return;
                }
                // For example, header "abc01" with form "ABC01" passes, while "ABC01" with "ABC02"
                // stops the save. An empty header fails against any non-empty store ID, so with no
                // local row and no online pick the header store ID must be typed in first.
                if (txtHeaderStoreID.Text.Trim().ToLower() != txtPharmaStoreID.Text.Trim().ToLower())
                {
                    Validation.v.MsgBox("Local Store ID does not match...");
                    txtPharmaStoreTINNo.Focus();
                    txtPharmaStoreTINNo.SelectAll();
                    return;
                }
                
                DataTable data = DB.GetData("select * from rx_pharmacy order by recordid desc");
                if (data.Rows.Count > 0)
                {
                    DataTable CSData = DB.GetData("SELECT * FROM dbo.RX_Pharmacy WHERE ISNULL(IsCSMS,0)=0");
                    if (CSData.Rows.Count > 0)
                    {
                        if (Validation.v.MsgBoxWarningYesNo("Are You sure, you want to update Pharmacy Info...?") == System.Windows.Forms.DialogResult.No)
                            return;

                        // Texts are upper-cased and apostrophes doubled by hand rather than
                        // through SqlText. Modifieddate takes GlobalVariables.CurrentDate and
                        // ModifiedBy the current user's RPHRecordID.
                        DB.GetData("update rx_pharmacy set UnitName='" + txtUnitName.Text.ToUpper().Replace("'", "''").Trim() + "', StoreName='" + txtPharmaStoreName.Text.ToUpper().Replace("'", "''").Trim() + "', UnitLocation='" + txtPharmaUnitLocation.Text.ToUpper().Replace("'", "''").Trim() + "', Address='" + txtPharmaAddress.Text.ToUpper().Replace("'", "''").Trim() + "', City='" + txtPharmaCity.Text.ToUpper().Replace("'", "''").Trim() + "', State='" + cmbPharmaState.SelectedValue.ToString().Trim() + "', Zip='" + txtPharmaZip.Text.ToUpper().Replace("'", "''").Trim() + "', Email='" + txtPharmaEmailID.Text.ToUpper().Replace("'", "''").Trim() + "', OfficePhone='" + txtPharmaOfficePhone.Text.ToUpper().Replace("'", "''").Trim() + "', Telephone='" + txtPharmaTelephone.Text.ToUpper().Replace("'", "''").Trim() + "', TIN_No='" + txtPharmaStoreTINNo.Text.ToUpper().Replace("'", "''").Trim() + "', DL_No='" + txtPharmaStoreDLNo.Text.ToUpper().Replace("'", "''").Trim() + "', Remark='" + txtPharmaRemark.Text.ToUpper().Replace("'", "''").Trim() + "', RPH='" + txtPharmaPharmacistName.Text.ToUpper().Replace("'", "''").Trim() + "', RPH_DL_No='" + txtPharmaPharmacistDLNo.Text.ToUpper().Replace("'", "''").Trim() + "', RPH_Phone='" + txtPharmaPharmacistPhone.Text.ToUpper().Replace("'", "''").Trim() + "', Modifieddate='" + GlobalData.GlobalVariables.CurrentDate + "', ModifiedBy='" + GlobalData.GlobalVariables.RPHRecordID + "'");
                    }
                    else
                    {
                        if (Validation.v.MsgBoxWarningYesNo("Are You sure, you want to update Pharmacy Info...?") == System.Windows.Forms.DialogResult.No)
                            return;

                        DB.GetData("update rx_pharmacy set UnitName='" + txtUnitName.Text.ToUpper().Replace("'", "''").Trim() + "', StoreName='" + txtPharmaStoreName.Text.ToUpper().Replace("'", "''").Trim() + "', UnitLocation='" + txtPharmaUnitLocation.Text.ToUpper().Replace("'", "''").Trim() + "', Address='" + txtPharmaAddress.Text.ToUpper().Replace("'", "''").Trim() + "', City='" + txtPharmaCity.Text.ToUpper().Replace("'", "''").Trim() + "', State='" + cmbPharmaState.SelectedValue.ToString().Trim() + "', Zip='" + txtPharmaZip.Text.ToUpper().Replace("'", "''").Trim() + "', Email='" + txtPharmaEmailID.Text.ToUpper().Replace("'", "''").Trim() + "', OfficePhone='" + txtPharmaOfficePhone.Text.ToUpper().Replace("'", "''").Trim() + "', Telephone='" + txtPharmaTelephone.Text.ToUpper().Replace("'", "''").Trim() + "', TIN_No='" + txtPharmaStoreTINNo.Text.ToUpper().Replace("'", "''").Trim() + "', DL_No='" + txtPharmaStoreDLNo.Text.ToUpper().Replace("'", "''").Trim() + "', Remark='" + txtPharmaRemark.Text.ToUpper().Replace("'", "''").Trim() + "', RPH='" + txtPharmaPharmacistName.Text.ToUpper().Replace("'", "''").Trim() + "', RPH_DL_No='" + txtPharmaPharmacistDLNo.Text.ToUpper().Replace("'", "''").Trim() + "', RPH_Phone='" + txtPharmaPharmacistPhone.Text.ToUpper().Replace("'", "''").Trim() + "', Modifieddate='" + GlobalData.GlobalVariables.CurrentDate + "', ModifiedBy='" + GlobalData.GlobalVariables.RPHRecordID + "'");
                    }
                }
                else
                {
                    if (Validation.v.MsgBoxWarningYesNo("Are You sure, you want to Add Pharmacy Info...?") == System.Windows.Forms.DialogResult.No)
                        return;

                    // Only the insert writes StoreID, GroupName and Createddate; the updates above
                    // leave those columns as first stored.
                    DB.GetData("insert into rx_pharmacy(UnitName,StoreName,StoreID,GroupName,UnitLocation,Address,City,State,Zip,Email, OfficePhone,Telephone,TIN_No,DL_No,Remark,RPH, RPH_DL_No,RPH_Phone,Createddate,Modifieddate,ModifiedBy) values('" + txtUnitName.Text.Replace("'", "").Trim().ToUpper() + "','" + txtPharmaStoreName.Text.ToUpper().Replace("'", "''").Trim() + "','" + txtPharmaStoreID.Text.ToUpper().Replace("'", "''").Trim() + "','" + txtHeaderGroupName.Text.ToUpper().Replace("'", "''").Trim() + "','" + txtPharmaUnitLocation.Text.ToUpper().Replace("'", "''").Trim() + "','" + txtPharmaAddress.Text.ToUpper().Replace("'", "''").Trim() + "','" + txtPharmaCity.Text.ToUpper().Replace("'", "''").Trim() + "','" + cmbPharmaState.SelectedValue.ToString().Trim() + "','" + txtPharmaZip.Text.ToUpper().Replace("'", "''").Trim() + "','" + txtPharmaEmailID.Text.ToUpper().Replace("'", "''").Trim() + "', '" + txtPharmaOfficePhone.Text.ToUpper().Replace("-", "").Replace("_", "").Replace("'", "''").Trim() + "','" + txtPharmaTelephone.Text.ToUpper().Replace("-", "").Replace("_", "").Replace("'", "''").Trim() + "','" + txtPharmaStoreTINNo.Text.ToUpper().Replace("'", "''").Trim() + "','" + txtPharmaStoreDLNo.Text.ToUpper().Replace("'", "''").Trim() + "','" + txtPharmaRemark.Text.ToUpper().Replace("'", "''").Trim() + "','" + txtPharmaPharmacistName.Text.ToUpper().Replace("'", "''").Trim() + "', '" + txtPharmaPharmacistDLNo.Text.ToUpper().Replace("'", "''").Trim() + "','" + txtPharmaPharmacistPhone.Text.Replace("-", "").Replace("_", "").Replace("'", "''").Trim() + "','" + GlobalData.GlobalVariables.CurrentDate + "','" + GlobalData.GlobalVariables.CurrentDate + "','" + GlobalData.GlobalVariables.RPHRecordID + "')");
                }

                txtPharmaStoreName.Focus();
                txtPharmaStoreName.SelectAll();
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("AdminSetup", "SavePharmacy", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
            finally
            {
                // The cursor reset runs on every path, including the early returns after a failed
                // check or a No answer.
                this.Cursor = Cursors.Arrow;
            }
        }
        #endregion


        #region User Rights
        /// <summary>
        /// Shows the rights of one module for one user. The inner query unions the user's
        /// UserRights rows for active modules with every active mModuleConfig entry the user has no
        /// row for, marked FullAccess false. Joining back to mModuleConfig and filtering on the
        /// module name leaves one grid row per right of that module, ticked where the user has full
        /// access.
        /// </summary>
        private void GetModuleInfo(string UserID,string ModuleName)
        {
            try
            {
                DataTable data = null;
                if (ClsGeneral.IsNonZeroNumeric(UserID) && ModuleName.Trim() != "0")
                {
                    data = DB.GetData("select mModuleConfig.ID as 'AppID',mModuleConfig.ModuleName,mModuleConfig.Rights,FullAccess from( select AppID,convert(bit, FullAccess) as 'FullAccess' from UserRights left join mModuleConfig mf on mf.ID=UserRights.AppID where UserID='" + UserID + "' and isnull(mf.Active,0)=1  union All select ID as 'AppID', convert(bit, 0) as 'FullAccess' from mModuleConfig  where id not in (select Appid from UserRights where UserID='" + UserID + "' ) and isnull(Active,0)=1   )abc left join mModuleConfig on mModuleConfig.ID=abc.AppID where mModuleConfig.ModuleName='" + ModuleName.Trim() + "' order by ModuleName,Rights");
                }
                else if (!ClsGeneral.IsNonZeroNumeric(UserID) && ModuleName.Trim() != "0")
                {
                    data = DB.GetData("select mModuleConfig.ID as 'AppID',mModuleConfig.ModuleName,mModuleConfig.Rights,FullAccess from( select AppID,convert(bit, FullAccess) as 'FullAccess' from UserRights left join mModuleConfig mf on mf.ID=UserRights.AppID where UserID='" + UserID + "' and isnull(mf.Active,0)=1  union All select ID as 'AppID', convert(bit, 0) as 'FullAccess' from mModuleConfig  where id not in (select Appid from UserRights where UserID='" + UserID + "' ) and isnull(Active,0)=1   )abc left join mModuleConfig on mModuleConfig.ID=abc.AppID where mModuleConfig.ModuleName='" + ModuleName.Trim() + "' order by ModuleName,Rights");
                }

                // data stays null when the module value is "0" (the Select row), because neither
                // branch runs then, and the grid is cleared below.
                if (data != null && data.Rows.Count > 0)
                {
                    GARLADOR.ClsGeneral.modifyTable(data, false);
                    dgvUserRightsList.ItemsSource = data.DefaultView;
                    dgvUserRightsListWidthSetting();
                    GARLADOR.ClsGeneral.gridsetting(dgvUserRightsList);
                }
                else
                {
                    // An empty string as ItemsSource is a source with no items, so the grid shows
                    // no rows.
                    dgvUserRightsList.ItemsSource = "";
                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("AdminSetup", "GetModuleInfo", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Reloads the rights grid when a real user is picked and both combos have a value. The
        /// Select row (index 0) is ignored. A module left on its Select row reaches GetModuleInfo
        /// as "0", which clears the grid.
        /// </summary>
        private void CmbRightsUserName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (CmbRightsUserName.SelectedIndex <= 0)
                    return;

                if (CmbRightsUserName.SelectedValue != null && cmbModule.SelectedValue !=null ) GetModuleInfo(CmbRightsUserName.SelectedValue.ToString().Trim(), cmbModule.SelectedValue.ToString().Trim());
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("AdminSetup", "CmbRightsUserName_SelectedIndexChanged", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }
        
        /// <summary>
        /// Only FullAccess stays editable. AppID is hidden, but btnRightsSave_Click still reads it
        /// from each row to know which right to insert.
        /// </summary>
        private void dgvUserRightsListWidthSetting()
        {
            try
            {
                dgvUserRightsList.ReadOnly = false;
                dgvUserRightsList.Columns["AppID"].Visible = false;
                dgvUserRightsList.Columns["ModuleName"].Width = 500;
                dgvUserRightsList.Columns["Rights"].Width = 500;

                dgvUserRightsList.Columns["Rights"].ReadOnly = true;
                dgvUserRightsList.Columns["Rights"].Title = "Rights ON";
                dgvUserRightsList.Columns["ModuleName"].ReadOnly = true;
                dgvUserRightsList.Columns["FullAccess"].Width = 85;
                dgvUserRightsList.Columns["FullAccess"].ReadOnly = false;
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("AdminSetup", "dgvUserRightsListWidthSetting", ex.Message, ex.StackTrace);
            }
        }
        
        /// <summary>
        /// Ticks FullAccess on every realised row. Nothing is stored until btnRightsSave_Click
        /// runs.
        /// </summary>
        private void btnRightsSelectAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (var item in dgvUserRightsList.Items)
                {
                    Xceed.Wpf.DataGrid.DataRow DtRow = (dgvUserRightsList.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow);
                    if (DtRow == null)
                        continue;

                    try
                    {
                        ((Xceed.Wpf.DataGrid.Row)DtRow).Cells["FullAccess"].Content = true;
                    }
                    catch
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("AdminSetup", "btnRightsSelectAll_Click", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Unticks FullAccess on every realised row. As with select-all, nothing is stored until
        /// the rights are saved.
        /// </summary>
        private void btnRightsUnselectAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (var item in dgvUserRightsList.Items)
                {
                    try
                    {
                        Xceed.Wpf.DataGrid.DataRow DtRow = (dgvUserRightsList.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow);
                        if (DtRow == null)
                            continue;
                        ((Xceed.Wpf.DataGrid.Row)DtRow).Cells["FullAccess"].Content = false;
                    }
                    catch
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("AdminSetup", "btnRightsUnselectAll_Click", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }
        
        /// <summary>
        /// Replaces the chosen user's rights for the chosen module with what the grid shows. User,
        /// category and module must all be picked (index above 0). The user's UserRights rows for
        /// every mModuleConfig entry of that module name are deleted, then one row is inserted per
        /// realised grid row, with FullAccess and IsReadOnly both 1 when ticked and 0 otherwise.
        /// The grid is then reloaded from the database.
        /// </summary>
        private void btnRightsSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (CmbRightsUserName.SelectedIndex <= 0)
                {
                    Validation.v.MsgBox("Invalid user....");
                    CmbRightsUserName.Focus();
                    return;
                }
                if (cmbRightsCategory.SelectedIndex <= 0)
                {
                    Validation.v.MsgBox("Invalid Category....");
                    cmbRightsCategory.Focus();
                    return;
                }
                if (cmbModule.SelectedIndex <= 0)
                {
                    Validation.v.MsgBox("Invalid Module....");
                    cmbModule.Focus();
                    return;
                }

                // Delete comes before insert, so a row skipped below (no container, or an
                // exception) ends up with no UserRights entry and shows unticked after the reload.
                DB.GetData("delete from UserRights where UserID='" + CmbRightsUserName.SelectedValue.ToString().Trim() + "' and AppId in (select ID from mModuleConfig where ModuleName='" + cmbModule.SelectedValue.ToString().Trim() + "')");
                string b = "0";
                foreach (var item in dgvUserRightsList.Items)
                {
                    Xceed.Wpf.DataGrid.DataRow DtRow = (dgvUserRightsList.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow);
                    if (DtRow == null)
                        continue;

                    try
                    {
                        b = "0";
                        // Convert.ToBoolean accepts "True" or "False" in any case; any other text
                        // throws, and the inner catch skips that row.
                        if (Convert.ToBoolean(((Xceed.Wpf.DataGrid.Row)DtRow).Cells["FullAccess"].Content.ToString().Trim()))
                            b = "1";
                        DB.GetData("insert into UserRights(AppId,UserId,FullAccess,IsReadOnly)  values('" + ((Xceed.Wpf.DataGrid.Row)DtRow).Cells["AppID"].Content.ToString().Trim() + "','" + CmbRightsUserName.SelectedValue.ToString().Trim() + "','" + b + "','" + b + "')");
                    }
                    catch
                    {
                    }
                }

                GetModuleInfo(CmbRightsUserName.SelectedValue.ToString().Trim(), cmbModule.SelectedValue.ToString().Trim());

            }
            catch (Exception ex)
            {
                Errorlog.WriteError("AdminSetup", "btnRightsSave_Click", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }

        }
        #endregion
        
        private void GetAutoUpdateSetting()
        {
            try
            {
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("AdminSetup", "GetAutoUpdateSetting", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        #region Master Settings
        
        /// <summary>
        /// Loads the entries of the picked master type, or clears the grid for the Select row.
        /// btnMasterReset_Click and btnMasterAdd_Click also call it directly, with null event args,
        /// to refresh the list after a change.
        /// </summary>
        private void cmbMasterType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (cmbMasterType.SelectedIndex <= 0)
                {
                    dgvMasterTypeList.ItemsSource = null;
                }
                else
                {
                    GetMasterTypeData(cmbMasterType.SelectedValue.ToString().Trim());
                }
                btnMasterAdd.Focus();
            }
            catch (Exception ex)
            {
                btnMasterAdd.Focus();
                Errorlog.WriteError("AdminSetup", "cmbMasterType_SelectedIndexChanged", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Lists every rx_master entry of one type, active or not, with SNo numbered by
        /// description, and Active and AutoUpdate shown as Y or N. When nothing matches, the grid
        /// is cleared and a not-found message is raised.
        /// </summary>
        private void GetMasterTypeData(string MasterType)
        {
            try
            {
                if (MasterType.Trim() == "")
                    return;
                DataTable data = DB.GetData("select row_number() over (order by description) as 'SNo',RecordID,Code,Description,case isnull(status,0) when 1 then 'Y' else 'N' end as 'Active',case isnull(IsAutoUpdate,0) when 1 then 'Y' else 'N' end as 'AutoUpdate' from rx_master where [type]='" + MasterType.Trim() + "' order by description");
                if (data.Rows.Count > 0)
                {
                    GARLADOR.ClsGeneral.modifyTable(data, false);
                    dgvMasterTypeList.ItemsSource = data.DefaultView;
                    dgvMasterTypeListWidthSetting();
                    GARLADOR.ClsGeneral.gridsetting(dgvMasterTypeList);
                }
                else
                {
                    Validation.v.MsgBox("No Record Found....");
                    dgvMasterTypeList.ItemsSource = null;
                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("AdminSetup", "GetMasterTypeData", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// AutoUpdate is hidden from view, but dgvMasterTypeList_GotFocus still reads it to set
        /// chkMasterAutoUpdate.
        /// </summary>
        private void dgvMasterTypeListWidthSetting()
        {
            try
            {
                GARLADOR.ClsGeneral.gridsetting(dgvMasterTypeList,"","SNo,AutoUpdate,Active");
                dgvMasterTypeList.Columns["RecordID"].Visible = false;
                dgvMasterTypeList.Columns["SNo"].Width=40;
                dgvMasterTypeList.Columns["SNo"].Title = "";
                dgvMasterTypeList.Columns["Code"].Width = 150;
                dgvMasterTypeList.Columns["Description"].Width = 200;
                dgvMasterTypeList.Columns["Active"].Width = 70;
                dgvMasterTypeList.Columns["AutoUpdate"].Visible = false;
            }
            catch (Exception ex)
            {
                Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("AdminSetup", "dgvMasterTypeListWidthSetting", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Clearing MasterEdiRecordid returns the form to add mode, marked by the A&amp;dd caption;
        /// btnMasterAdd_Click writes nothing in that mode.
        /// </summary>
        private void ResetMasterTypeField()
        {
            try
            {
                txtMasterCode.Text = "";
                txtMasterDesc.Text = "";
                chkMasterActive.IsChecked = false;
                chkMasterAutoUpdate.IsChecked = false;
                MasterEdiRecordid = "";
                btnMasterAdd.Content = "A&dd";
            }
            catch(Exception ex)
            {
                Errorlog.WriteError("AdminSetup", "ResetMasterTypeField", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }
        
        private void btnMasterReset_Click(object sender, RoutedEventArgs e)
        {
            ResetMasterTypeField();
            cmbMasterType_SelectionChanged(sender,null);
        }

        /// <summary>
        /// RecordID of the rx_master entry being edited, taken from the focused grid row.
        /// btnMasterAdd_Click updates only while it holds a non-zero number; empty means no entry
        /// is chosen.
        /// </summary>
        string MasterEdiRecordid = "";
        /// <summary>
        /// Loads the selected entry into the edit controls and switches the button caption to
        /// Up&amp;date. MasterEdiRecordid is cleared first, so focusing the grid with nothing
        /// selected leaves the form in add mode.
        /// </summary>
        private void dgvMasterTypeList_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                MasterEdiRecordid = "";
                if (dgvMasterTypeList.SelectedIndex > -1)
                {
                    dgvMasterTypeList.CurrentItem = dgvMasterTypeList.Items[dgvMasterTypeList.SelectedIndex];
                    Xceed.Wpf.DataGrid.DataRow drow = (dgvMasterTypeList.GetContainerFromItem(dgvMasterTypeList.CurrentItem) as Xceed.Wpf.DataGrid.DataRow);
                    if (drow != null)
                        chkMasterActive.IsChecked = false;
                    chkMasterAutoUpdate.IsChecked = false;
                    // If the selected row has no container, drow is null and this line throws; the
                    // catch logs and reports it, and MasterEdiRecordid stays empty.
                    MasterEdiRecordid = ((Xceed.Wpf.DataGrid.Row)drow).Cells["RecordID"].Content.ToString().Trim();
                    txtMasterCode.Text = ((Xceed.Wpf.DataGrid.Row)drow).Cells["Code"].Content.ToString().Trim();
                    txtMasterDesc.Text = ((Xceed.Wpf.DataGrid.Row)drow).Cells["Description"].Content.ToString().Trim();
                    if (((Xceed.Wpf.DataGrid.Row)drow).Cells["Active"].Content.ToString().ToLower().Trim() == "y")
                    {
                        chkMasterActive.IsChecked = true;
                    }
                    if (((Xceed.Wpf.DataGrid.Row)drow).Cells["AutoUpdate"].Content.ToString().ToLower().Trim() == "y")
                    {
                        chkMasterAutoUpdate.IsChecked = true;
                    }
                    // The caption marks edit mode; ResetMasterTypeField sets it back to A&dd.
                    btnMasterAdd.Content = "Up&date";
                }
                btnMasterAdd.Focus();
            }
            catch (Exception ex)
            {
                btnMasterAdd.Focus();
                Errorlog.WriteError("AdminSetup", "dgvMasterTypeList_CellClick", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Saves changes to an existing master entry; new entries are never added. Master type and
        /// code are required, a Discount_Category entry must have been chosen from the grid, and a
        /// description is required. An edit asks for confirmation, asks again when AutoUpdate is
        /// ticked, and again when Active is unticked; a No at any prompt cancels. The update
        /// matches the type ignoring case plus the RecordID, then the form is reset and the list
        /// reloaded.
        /// </summary>
        private void btnMasterAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (cmbMasterType.SelectedIndex <= 0)
                {
                    Validation.v.MsgBox("Invalid Master Type...");
                    cmbMasterType.Focus();
                    return;
                }
                if (txtMasterCode.Text.Trim() == "")
                {
                    Validation.v.MsgBox("Invalid Code...");
                    txtMasterCode.Focus();
                    txtMasterCode.SelectAll();
                    return;
                }
                // For Discount_Category a missing edit id is reported as an invalid code, before
                // the description is even checked.
                if (cmbMasterType.SelectedValue.ToString().ToLower().Trim() == "Discount_Category".ToLower())
                {
                    if (!ClsGeneral.IsNonZeroNumeric(MasterEdiRecordid.Trim()))
                    {
                        Validation.v.MsgBox("Invalid Code...");
                        txtMasterCode.Focus();
                        txtMasterCode.SelectAll();
                        return;
                    }
                }
                if (txtMasterDesc.Text.Trim() == "")
                { 
                    Validation.v.MsgBox("Invalid Description....");
                    txtMasterDesc.Focus();
                    txtMasterDesc.SelectAll();
                    return;
                }
                
                if (ClsGeneral.IsNonZeroNumeric(MasterEdiRecordid.Trim()))
                {
                    if (Validation.v.MsgBoxWarningYesNo("Are You sure, you want to update category in" + cmbMasterType.SelectedValue.ToString().Trim() + " Master type...?") == System.Windows.Forms.DialogResult.No)
                        return;

                    if (chkMasterAutoUpdate.IsChecked.Value)
                    {
                        if (Validation.v.MsgBoxWarningYesNo("Are You sure, you want to stop Auto update for this category in" + cmbMasterType.SelectedValue.ToString().Trim() + " Master type...?") == System.Windows.Forms.DialogResult.No)
                            return;
                    }

                    if (!chkMasterActive.IsChecked.Value)
                    {
                        if (Validation.v.MsgBoxWarningYesNo("Are You sure, you want to Deactive this category in" + cmbMasterType.SelectedValue.ToString().Trim() + " Master type...?") == System.Windows.Forms.DialogResult.No)
                            return;
                    }

                    string active="0";
                    string autoupdate = "0";
                    if (chkMasterActive.IsChecked.Value)
                        active = "1";
                    if (chkMasterAutoUpdate.IsChecked.Value)
                        autoupdate = "1";

                    // Status and IsAutoUpdate are stored as '1' or '0' from the checkboxes;
                    // GetMasterTypeData maps them back to Y or N.
                    DB.GetData("update rx_master set Code='" + SqlText(txtMasterCode.Text.Trim()) + "',Description='" + SqlText(txtMasterDesc.Text.Trim()) + "',Status='" + active + "',IsAutoUpdate='" + autoupdate + "'  where lower([type])='" + cmbMasterType.SelectedValue.ToString().ToLower().Trim() + "' and recordid='" + MasterEdiRecordid.Trim() + "'");
                }
                else
                {
                    // Without an edit id nothing is written, but the form is still reset and the
                    // list reloaded below.
                    Validation.v.MsgBox("Add new category in " + cmbMasterType.SelectedValue.ToString().Trim() + " Master type not allowed...\r\n\r\ncontact to your Admin....");
                }
                ResetMasterTypeField();
                cmbMasterType_SelectionChanged(sender, null);
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("AdminSetup", "btnMasterAdd_Click", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }
        #endregion

        #region Users
        /// <summary>
        /// Opens the double-clicked user for editing. A row with a non-zero Recordid hides the
        /// list, shows the user and password panels and loads that user. EditUserRecordID then
        /// records which user the save, delete and change-password handlers act on.
        /// </summary>
        private void dgvUserList_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                if (dgvUserList.SelectedIndex > -1)
                {
                    dgvUserList.CurrentItem = dgvUserList.Items[dgvUserList.SelectedIndex];
                    Xceed.Wpf.DataGrid.DataRow drow = (dgvUserList.GetContainerFromItem(dgvUserList.CurrentItem) as Xceed.Wpf.DataGrid.DataRow);
                    if (drow != null)
                    {
                        if (ClsGeneral.IsNonZeroNumeric(((Xceed.Wpf.DataGrid.Row)drow).Cells["Recordid"].Content.ToString().Trim()))
                        {
                            dgvUserList.Visibility=Visibility.Hidden;
                            grpUserInfo.Visibility=Visibility.Visible;
                            grpUserChangePassword.Visibility=Visibility.Visible;
                            EditUserRecordID = ((Xceed.Wpf.DataGrid.Row)drow).Cells["Recordid"].Content.ToString().Trim();
                            GetUserData(EditUserRecordID);
                            txtUserFname.Focus();
                            txtUserFname.SelectAll();
                        }
                        else
                        {
                            btnUserAdd.Focus();
                        }
                    }
                }
                else
                {
                    btnUserAdd.Focus();
                }
            }
            catch (Exception ex)
            {
                btnUserAdd.Focus();
                Errorlog.WriteError("AdminSetup", "dgvUserList_CellDoubleClick", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Starts a new user. EditUserRecordID is cleared so btnUserSave_Click inserts instead of
        /// updating, and ResetUsersField makes the password boxes editable again.
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                EditUserRecordID = "";
                ResetUsersField();
                grpUserInfo.Visibility = Visibility.Visible;
                grpUserChangePassword.Visibility = Visibility.Visible;
                dgvUserList.Visibility = Visibility.Hidden;
                txtUserFname.Focus();
                txtUserFname.SelectAll();
            }
            catch (Exception ex)
            {
                txtUserFname.Focus();
                txtUserFname.SelectAll();
                Errorlog.WriteError("AdminSetup", "btnUserAdd_Click", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }
        /// <summary>
        /// Lists every user except deleted ones (status 2) and ADMIN/AUTO; inactive users show
        /// Active N. An empty list brings the entry panels back instead.
        /// </summary>
        private void btnUserDisplay_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DataTable data = DB.GetData("select row_number() over(order by FirstName) as 'SNo',Recordid,FirstName,LastName,UserName,Rph_Initials as 'Initial',Address,City,Phone,AltPhone,EmailID,case isnull(status,0) when 1 then 'Y' else 'N' end as 'Active' from RX_User where  isnull(status,0)!=2 and username not in ('ADMIN','AUTO') order by FirstName");
                if (data.Rows.Count > 0)
                {
                    GARLADOR.ClsGeneral.modifyTable(data, false);
                    dgvUserList.ItemsSource = data.DefaultView;
                    dgvUserList.Columns["Recordid"].Visible = false;
                    grpUserInfo.Visibility = Visibility.Hidden;
                    grpUserChangePassword.Visibility = Visibility.Hidden;
                    dgvUserList.Visibility = Visibility.Visible;
                    GARLADOR.ClsGeneral.gridsetting(dgvUserList);
                }
                else
                {
                    Validation.v.MsgBox("No Record Found....");
                    dgvUserList.ItemsSource = null;
                    grpUserInfo.Visibility = Visibility.Visible;
                    grpUserChangePassword.Visibility = Visibility.Visible;
                    dgvUserList.Visibility = Visibility.Hidden;
                }
                btnUserAdd.Focus();
            }
            catch (Exception ex)
            {
                btnUserAdd.Focus();
                Errorlog.WriteError("AdminSetup", "btnUserDisplay_Click", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }
        
        /// <summary>
        /// Recordid of the user loaded for editing; empty means a new user. Save updates, delete
        /// marks deleted, and change-password updates by this id, each only when it is a non-zero
        /// number.
        /// </summary>
        string EditUserRecordID = "";
        /// <summary>
        /// Loads one user into the form when the id is a non-zero number. The stored Pass value
        /// fills both password boxes, which are then locked. The update in btnUserSave_Click does
        /// not write Pass, so a password changes only through btnChangePassword_Click. The
        /// change-password panel gets the username and blank password boxes.
        /// </summary>
        private void GetUserData(string UserRecordid)
        {
            try
            {
                if (GARLADOR.ClsGeneral.IsNonZeroNumeric(UserRecordid.Trim()))
                {
                    DataTable data = DB.GetData("select * from RX_User where recordid='" + UserRecordid.Trim() + "'");
                    if (data.Rows.Count > 0)
                    {
                        txtUserFname.Text = data.Rows[0]["FirstName"].ToString().ToUpper().Trim();
                        txtUserLname.Text = data.Rows[0]["LastName"].ToString().ToUpper().Trim();
                        txtUserName.Text = data.Rows[0]["Username"].ToString().ToUpper().Trim();
                        // Status "1" means active; any other value, including 0 and the deleted
                        // value 2, leaves Active unticked.
                        if (data.Rows[0]["Status"].ToString().ToUpper().Trim() == "1")
                        {
                            chkUserActive.IsChecked = true;
                        }
                        else
                        {
                            chkUserActive.IsChecked = false;
                        }
                        
                        txtUserPassword.Text = data.Rows[0]["Pass"].ToString().Trim();
                        txtUserPassword.IsReadOnly = true;
                        txtUserConfirmPassword.Text = data.Rows[0]["Pass"].ToString().Trim();
                        txtUserConfirmPassword.IsReadOnly = true;
                        txtUserAddress.Text = data.Rows[0]["Address"].ToString().ToUpper().Trim();
                        txtUserCity.Text = data.Rows[0]["City"].ToString().ToUpper().Trim();
                        // A non-zero numeric State is selected by value and falls back to the
                        // Select row when no entry matches; blank or 0 selects the Select row
                        // directly.
                        if (GARLADOR.ClsGeneral.IsNonZeroNumeric(data.Rows[0]["State"].ToString().Trim().Trim()))
                        {
                            cmbUserState.SelectedValue = data.Rows[0]["State"].ToString().Trim();
                            if (cmbUserState.SelectedValue == null)
                                cmbUserState.SelectedIndex = 0;
                        }
                        else
                        {
                            cmbUserState.SelectedIndex = 0;
                        }
                        txtUserZip.Text = data.Rows[0]["Zip"].ToString().Trim();
                        txtUserPhone.Text = data.Rows[0]["Phone"].ToString().Replace("-", "").Replace("_", "").Trim();
                        txtUserAltPhone.Text = data.Rows[0]["AltPhone"].ToString().Replace("-", "").Replace("_", "").Trim();
                        txtUserEmail.Text = data.Rows[0]["EmailID"].ToString().ToUpper().Trim();
                        
                        txtChangeUserName.Text = data.Rows[0]["Username"].ToString().ToUpper().Trim();
                        txtChangeOldPass.Text = "";
                        txtChangeNewPass.Text = "";
                        txtChangeConfirmPass.Text = "";
                        txtAdminPass.Text = "";
                    }
                }
                txtUserFname.Focus();
                txtUserFname.SelectAll();
            }
            catch (Exception ex)
            {
                txtUserFname.Focus();
                txtUserFname.SelectAll();
                Errorlog.WriteError("AdminSetup", "GetUserData", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Reset Users Fields
        /// </summary>
        private void ResetUsersField()
        {
            // Returns the user form to a new-user state: Active ticked, password boxes empty and
            // editable, state set to value "9" or the Select row, and the change-password panel
            // cleared. EditUserRecordID is not touched here; each caller clears it itself right
            // after.
            try
            {
                txtUserFname.Text = "";
                txtUserLname.Text = "";
                txtUserName.Text = "";
                chkUserActive.IsChecked = true;
                txtUserPassword.Text = "";
                txtUserPassword.IsReadOnly = false;
                txtUserConfirmPassword.Text = "";
                txtUserConfirmPassword.IsReadOnly = false;
                txtUserAddress.Text = "";
                txtUserCity.Text = "";
                cmbUserState.SelectedValue = "9";
                if (cmbUserState.SelectedValue == null)
                    cmbUserState.SelectedIndex = 0;
                txtUserZip.Text = "";
                txtUserPhone.Text = "";
                txtUserAltPhone.Text = "";
                txtUserEmail.Text = "";
                txtChangeUserName.Text="";
                txtChangeOldPass.Text="";
                txtChangeNewPass.Text="";
                txtChangeConfirmPass.Text="";
                txtAdminPass.Text="";
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("AdminSetup", "ResetUsersField", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Save User
        /// </summary>
        private void btnUserSave_Click(object sender, RoutedEventArgs e)
        {
            // Checks and saves the user form. First name, last name, login name, email and phone
            // are always required; a phone counts as blank when nothing but dashes and underscores
            // remain. An existing user (non-zero EditUserRecordID) is updated without touching the
            // password. A new user also needs a matching password and confirmation, and is
            // inserted with the password passed through Admins.PassForm. Both paths set UserType
            // to 2.
            try
            {
                dgvUserList.Visibility = Visibility.Hidden;
                grpUserInfo.Visibility = Visibility.Visible;
                grpUserChangePassword.Visibility = Visibility.Visible;

                if (txtUserFname.Text.Trim() == "")
                {
                    Validation.v.MsgBox("Invalid User First Name....");
                    txtUserFname.Focus();
                    txtUserFname.SelectAll();
                    return;
                }
                if (txtUserLname.Text.Trim() == "")
                {
                    Validation.v.MsgBox("Invalid User Last Name....");
                    txtUserLname.Focus();
                    txtUserLname.SelectAll();
                    return;
                }
                if (txtUserName.Text.Trim() == "")
                {
                    Validation.v.MsgBox("Invalid Login User Name....");
                    txtUserName.Focus();
                    txtUserName.SelectAll();
                    return;
                }

                if (txtUserEmail.Text.Trim() == "")
                {
                    Validation.v.MsgBox("Invalid User Email....");
                    txtUserEmail.Focus();
                    txtUserEmail.SelectAll();
                    return;
                }

                if (txtUserPhone.Text.Replace("-","").Replace("_","").Trim() == "")
                {
                    Validation.v.MsgBox("Invalid User Phone Number....");
                    txtUserPhone.Focus();
                    txtUserPhone.SelectAll();
                    return;
                }
                
                string a="0";
                // Initials are the first two characters of the trimmed first and last names, e.g.
                // "RAMESH" and "KUMAR" give "RAKU". Each name needs at least two characters: a
                // one-letter name makes Substring throw, and the catch logs and reports it without
                // saving.
                string f = txtUserFname.Text.Trim().Substring(0, 2) + txtUserLname.Text.Trim().Substring(0, 2);
                if (chkUserActive.IsChecked.Value)
                    a = "1";

                if (ClsGeneral.IsNonZeroNumeric(EditUserRecordID.Trim()))
                {
                    // The update keeps Pass and Created_Date as stored and sets Modified_Date to
                    // the server time.
                    DB.GetData("update rx_user set FirstName='" + txtUserFname.Text.ToUpper().Replace("'", "''").Trim()+ "',LastName='" + txtUserLname.Text.ToUpper().Replace("'", "''").Trim() + "',Username='" + txtUserName.Text.ToUpper().Replace("'", "''").Trim() + "',Rph_Initials='" + f.ToUpper().Replace("'", "''").Trim() + "',Address='" + txtUserAddress.Text.ToUpper().Replace("'", "''").Trim() + "',City='" + txtUserCity.Text.ToUpper().Replace("'", "''").Trim() + "',State='" + cmbUserState.SelectedValue.ToString().Trim() + "',Zip='" + SqlText(txtUserZip.Text.ToUpper().Trim()) + "',Phone='" + txtUserPhone.Text.Replace("'", "''").Replace("-", "").Replace("_", "").Trim() + "',AltPhone='" + txtUserAltPhone.Text.Replace("'", "''").Replace("-", "").Replace("_", "").Trim() + "',EmailID='" + txtUserEmail.Text.ToUpper().Replace("'", "''").Trim() + "',Status='" + a.Trim() + "',Modified_Date=getdate(),UserType='2' where recordid='" + EditUserRecordID.Trim() + "'");
                    Validation.v.MsgBox("User updated successfully....");
                }
                else
                {
                    if (txtUserPassword.Text.Trim() == "")
                    {
                        Validation.v.MsgBox("Invalid User Password....");
                        txtUserPassword.Focus();
                        txtUserPassword.SelectAll();
                        return;
                    }
                    if (txtUserConfirmPassword.Text.Trim() == "")
                    {
                        Validation.v.MsgBox("Invalid User Confirm Passowrd....");
                        txtUserConfirmPassword.Focus();
                        txtUserConfirmPassword.SelectAll();
                        return;
                    }
                    // Both sides are lower-cased, so "Secret" and "secret" count as matching; the
                    // text in txtUserPassword is the one that gets stored.
                    if (txtUserConfirmPassword.Text.ToLower().Trim() != txtUserPassword.Text.ToLower().Trim())
                    {
                        Validation.v.MsgBox("User Passowrd and Confirm Password Mismatch....");
                        txtUserPassword.Focus();
                        txtUserPassword.SelectAll();
                        return;
                    }
                    // Status is written unquoted as 1 or 0 from the Active box, and Created_Date
                    // and Modified_Date both take the server time.
                    DB.GetData("insert into rx_user(FirstName,LastName,Username,Rph_Initials,Pass,Address,City,State,Zip,Phone, AltPhone,EmailID,Status,Created_Date,Modified_Date,UserType)  values('" + txtUserFname.Text.Trim().ToUpper().Replace("'", "''") + "','" + txtUserLname.Text.Trim().ToUpper().Replace("'", "''") + "','" + txtUserName.Text.Trim().ToUpper().Replace("'", "''") + "','" + f.ToUpper().Trim() + "','" + Admins.PassForm(txtUserPassword.Text) + "','" + txtUserAddress.Text.Trim().ToUpper().Replace("'", "''") + "','" + txtUserCity.Text.Trim().ToUpper().Replace("'", "''") + "','" + cmbUserState.SelectedValue.ToString().Trim() + "','" + txtUserZip.Text.Trim().ToUpper().Replace("'", "''") + "','" + txtUserPhone.Text.Trim().ToUpper().Replace("-", "").Replace("_", "").Replace("'", "''") + "','" + txtUserAltPhone.Text.Trim().ToUpper().Replace("-", "").Replace("_", "").Replace("'", "''") + "','" + txtUserEmail.Text.Trim().ToUpper().Replace("'", "''") + "'," + a.Trim() + ",getdate(),getdate(),'2')");
                    Validation.v.MsgBox("User Added successfully....");
                    // After an insert only the rights and copy-to combos are refilled;
                    // cmbUserAudit keeps its earlier list.
                    fillCmbUser(CmbRightsUserName);
                    fillCmbUser(cmbCopyToRight);
                }
                ResetUsersField();
                EditUserRecordID = "";
                txtUserFname.Focus();
                txtUserFname.SelectAll();
            }
            catch (Exception ex)
            {
                txtUserFname.Focus();
                txtUserFname.SelectAll();
                Errorlog.WriteError("AdminSetup", "btnUserSave_Click", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Delte User.. But not delted from database.. user status update to Deleted
        /// </summary>
        private void btnUserDelete_Click(object sender, RoutedEventArgs e)
        {
            // Marks the user being edited as deleted by setting status 2, after confirmation. That
            // removes the user from the user list and the user combos, which filter on status.
            // Without an edit id nothing is written; the form is cleared either way.
            try
            {
                if (ClsGeneral.IsNonZeroNumeric(EditUserRecordID.Trim()))
                {
                    if (Validation.v.MsgBoxWarningYesNo("Are You sure, you want to delete this user....?") == System.Windows.Forms.DialogResult.No)
                        return;
                    DB.GetData("update rx_user set status=2 where recordid='" + EditUserRecordID.Trim() + "'");
                }
                ResetUsersField();
                EditUserRecordID = "";
                txtUserFname.Focus();
                txtUserFname.SelectAll();
            }
            catch (Exception ex)
            {
                txtUserFname.Focus();
                txtUserFname.SelectAll();
                Errorlog.WriteError("AdminSetup", "btnUserDelete_Click", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        private void btnUserReset_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ResetUsersField();
                EditUserRecordID = "";
                txtUserFname.Focus();
                txtUserFname.SelectAll();
            }
            catch (Exception ex)
            {
                txtUserFname.Focus();
                txtUserFname.SelectAll();
                Errorlog.WriteError("AdminSetup", "btnUserReset_Click", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Sets a new password for the user being edited, or, when none is, for the user whose
        /// login name matches txtChangeUserName ignoring case. All four boxes must be filled, and
        /// the new and confirm values must match ignoring case. The new password goes through
        /// Admins.PassForm and then SqlText before it is written.
        /// </summary>
        private void btnChangePassword_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (txtChangeUserName.Text.Trim() == "")
                {
                    Validation.v.MsgBox("Invalid user name Password....");
                    txtChangeUserName.Focus();
                    txtChangeUserName.SelectAll();
                    return;
                }
                if (txtChangeOldPass.Text.Trim() == "")
                {
                    Validation.v.MsgBox("Invalid old Password....");
                    txtChangeOldPass.Focus();
                    txtChangeOldPass.SelectAll();
                    return;
                }
                if (txtChangeNewPass.Text.Trim() == "")
                {
                    Validation.v.MsgBox("Invalid new Passowrd....");
                    txtChangeNewPass.Focus();
                    txtChangeNewPass.SelectAll();
                    return;
                }
                if (txtChangeConfirmPass.Text.Trim() == "")
                {
                    Validation.v.MsgBox("Invalid Confirm Passowrd....");
                    txtChangeConfirmPass.Focus();
                    txtChangeConfirmPass.SelectAll();
                    return;
                }
                if (txtChangeConfirmPass.Text.ToLower().Trim() != txtChangeNewPass.Text.ToLower().Trim())
                {
                    Validation.v.MsgBox("User New Passowrd and Confirm Password Mismatch....");
                    txtChangeNewPass.Focus();
                    txtChangeNewPass.SelectAll();
                    return;
                }

                if (ClsGeneral.IsNonZeroNumeric(EditUserRecordID.Trim()))
                {
                    if (Validation.v.MsgBoxWarningYesNo("Are You sure, you want to update this user password....?") == System.Windows.Forms.DialogResult.No)
                        return;
                    DB.GetData("update rx_user set Pass='" + SqlText(Admins.PassForm(txtChangeNewPass.Text)) + "' where recordid='" + EditUserRecordID.Trim() + "'");
                    Validation.v.MsgBox("password updated successfully....");
                    ResetUsersField();
                    EditUserRecordID = "";
                    txtUserFname.Focus();
                    txtUserFname.SelectAll();
                }
                else if (txtChangeUserName.Text.Trim() != "")
                {
                    // For example, typing "cashier1" finds a user stored as CASHIER1, since both
                    // sides are lower-cased. When two users share the name, the first row returned
                    // is updated.
                    DataTable data = DB.GetData("select Recordid from rx_user where lower(Username)='" + SqlText(txtChangeUserName.Text.ToLower().Trim()) + "'");
                    if (data.Rows.Count > 0)
                    {
                        if (Validation.v.MsgBoxWarningYesNo("Are You sure, you want to update this user Password....?") == System.Windows.Forms.DialogResult.No)
                            return;
                        DB.GetData("update rx_user set Pass='" + SqlText(Admins.PassForm(txtChangeNewPass.Text)) + "' where recordid='" + data.Rows[0]["Recordid"].ToString().Trim() + "'");
                        Validation.v.MsgBox("password updated successfully....");
                        ResetUsersField();
                        EditUserRecordID = "";
                        txtUserFname.Focus();
                        txtUserFname.SelectAll();
                    }
                    else
                    {
                        Validation.v.MsgBox("Invalid user name....");
                        txtChangeUserName.Focus();
                        txtChangeUserName.SelectAll();
                    }
                }
            }
            catch (Exception ex)
            {
                txtUserFname.Focus();
                txtUserFname.SelectAll();
                Errorlog.WriteError("AdminSetup", "btnChangePassword_Click", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Sets the password of the user named ADMIN after a single confirmation. The box must not
        /// be blank, and no success message is raised.
        /// </summary>
        private void btnAdminChangePass_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (txtAdminPass.Text.Trim() == "")
                {
                    Validation.v.MsgBox("Invalid Admin Password....");
                    txtAdminPass.Focus();
                    txtAdminPass.SelectAll();
                    return;
                }
                if (Validation.v.MsgBoxWarningYesNo("Are You sure, you want to update Admin password....?") == System.Windows.Forms.DialogResult.No)
                    return;
                DB.GetData("update rx_user set Pass='" + SqlText(Admins.PassForm(txtAdminPass.Text)) + "' where UserName='ADMIN'");
            }
            catch (Exception ex)
            {
                txtAdminPass.Focus();
                txtAdminPass.SelectAll();
                Errorlog.WriteError("AdminSetup", "btnAdminChangePass_Click", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }
        #endregion
        
        /// <summary>
        /// Reloads the rights grid whenever the module changes and both combos have a value.
        /// GetModuleInfo itself ignores the module value "0".
        /// </summary>
        private void cmbModule_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (CmbRightsUserName.SelectedValue != null && cmbModule.SelectedValue != null) GetModuleInfo(CmbRightsUserName.SelectedValue.ToString().Trim(), cmbModule.SelectedValue.ToString().Trim());
        }

        /// <summary>
        /// Lists active Drug_Category entries behind a "Select" row valued "0"; btnAddAudit_Click
        /// refuses that row.
        /// </summary>
        public void fillCmbItemCategoryAudit()
        {
            try
            {
                DataTable data = null;
                data = new DataTable();
                data = DB.GetData("select RecordID,Description from rx_master where [type]='Drug_Category' and status=1 order by Description");
                if (data != null)
                {
                    DataRow r = data.NewRow();
                    data.Rows.InsertAt(r, 0);
                    data.Rows[0]["Description"] = "Select";
                    data.Rows[0]["RecordID"] = "0";
                    data.AcceptChanges();

                    cmbItemTypeAudit.ItemsSource = data.DefaultView;
                    cmbItemTypeAudit.DisplayMemberPath = "Description";
                    cmbItemTypeAudit.SelectedValuePath = "RecordID";
                    cmbItemTypeAudit.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("GARLADOR.InventoryUpdate", "fillVendor", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Lists the auto-audit assignments of one user, or of every user when the id is not a
        /// non-zero number, e.g. the Select row's "0". Each row carries the user's upper-cased name
        /// and the category description. With no rows the grid keeps its previous source, so a user
        /// without assignments still shows the last list.
        /// </summary>
        private void GetUserAutoAuditData(string UserID)
        {
            try
            {
                DataTable data;
                if (ClsGeneral.IsNonZeroNumeric(UserID.Trim()))
                {
                    data = DB.GetData("select ROW_NUMBER() over (order by u1.FirstName) as 'SNo',aa.UserID,aa.ItemCategoryID, ltrim(rtrim(upper(u1.FirstName+', ' +u1.LastName))) as 'User',m1.Description as 'Category'  from AutoAuditSetting aa left outer join RX_Master m1 on m1.RecordID=aa.ItemCategoryID  left outer join RX_User u1 on u1.RecordID=aa.UserID where aa.UserID='" + UserID.Trim() + "' order by u1.FirstName");
                }
                else
                {
                    data = DB.GetData("select ROW_NUMBER() over (order by u1.FirstName) as 'SNo',aa.UserID,aa.ItemCategoryID, ltrim(rtrim(upper(u1.FirstName+', ' +u1.LastName))) as 'User',m1.Description as 'Category'  from AutoAuditSetting aa left outer join RX_Master m1 on m1.RecordID=aa.ItemCategoryID  left outer join RX_User u1 on u1.RecordID=aa.UserID order by u1.FirstName");
                }
                if (data.Rows.Count > 0)
                {
                    GARLADOR.ClsGeneral.modifyTable(data, false);
                    dgvAutoAudit.ItemsSource = data.DefaultView;
                    dgvAutoAudit.ReadOnly = true;
                    dgvAutoAudit.Columns["UserID"].Visible = false;
                    dgvAutoAudit.Columns["ItemCategoryID"].Visible = false;
                    dgvAutoAudit.Columns["Select"].Title = "";
                    dgvAutoAudit.Columns["SNo"].Title = "";

                    GARLADOR.ClsGeneral.gridsetting(dgvAutoAudit, "", "Select");
                }
            }
            catch (Exception ex)
            {
                Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("AdminSetup", "GetUserAutoAuditData", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// SelectedValue must not be null here. The Select row gives "0", which lists every user's
        /// assignments.
        /// </summary>
        private void cmbUserAudit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            GetUserAutoAuditData(cmbUserAudit.SelectedValue.ToString().Trim());
        }
        
        /// <summary>
        /// Keeps at most one realised row ticked: every Select cell is cleared, then the selected
        /// row is ticked, so btnDeleteAudit_Click removes only that assignment.
        /// </summary>
        private void dgvAutoAudit_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvAutoAudit.SelectedIndex > -1)
                {
                    if (dgvAutoAudit.Items.Count > 0)
                    {
                        foreach (var item in dgvAutoAudit.Items)
                        {
                            Xceed.Wpf.DataGrid.DataRow DtRow = (dgvAutoAudit.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow);
                            if (DtRow == null)
                                continue;

                            ((Xceed.Wpf.DataGrid.Row)DtRow).Cells["Select"].Content = false;
                        }
                        dgvAutoAudit.CurrentItem = dgvAutoAudit.Items[dgvAutoAudit.SelectedIndex];

                        Xceed.Wpf.DataGrid.DataRow drow = (dgvAutoAudit.GetContainerFromItem(dgvAutoAudit.CurrentItem) as Xceed.Wpf.DataGrid.DataRow);
                        if (drow != null)
                        {
                            ((Xceed.Wpf.DataGrid.Row)drow).Cells["Select"].Content = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("AdminSetup", "dgvAutoAudit_CellClick", ex.Message, ex.StackTrace);
            }
            finally
            {
                btnDeleteAudit.Focus();
            }
        }

        /// <summary>
        /// Assigns an item category to a user for auto-audit. Both combos need a real choice, and a
        /// user and category pair that already exists is refused. After the insert the list is
        /// reloaded for the chosen user.
        /// </summary>
        private void btnAddAudit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (cmbUserAudit.SelectedIndex <= 0)
                {
                    Validation.v.MsgBox("Invalid User....");
                    cmbUserAudit.Focus();
                    return;
                }
                if (cmbItemTypeAudit.SelectedIndex <= 0)
                {
                    Validation.v.MsgBox("Invalid Item Type....");
                    cmbItemTypeAudit.Focus();
                    return;
                }

                DataTable data = DB.GetData("select RecordID from AutoAuditSetting where UserID='" + cmbUserAudit.SelectedValue.ToString().Trim() + "' and ItemCategoryID='" + cmbItemTypeAudit.SelectedValue.ToString().Trim() + "'");
                if (data.Rows.Count > 0)
                {
                    Validation.v.MsgBox("Item Type Already Exits....");
                    cmbUserAudit.Focus();
                    return;
                }
                DB.GetData("insert into AutoAuditSetting(UserID,ItemCategoryID,CreatedDate,CreatedBy) values('" + cmbUserAudit.SelectedValue.ToString().Trim() + "','" + cmbItemTypeAudit.SelectedValue.ToString().Trim() + "',getdate(),'" + GlobalData.GlobalVariables.RPHRecordID + "')");
                GetUserAutoAuditData(cmbUserAudit.SelectedValue.ToString().Trim());
            }
            catch (Exception ex)
            {
                Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("AdminSetup", "btnAddAudit_Click", ex.Message, ex.StackTrace);
            }
        }
        
        /// <summary>
        /// Deletes each ticked assignment by its user and category pair rather than by RecordID.
        /// btnAddAudit_Click refuses duplicates, so each pair matches one row. An exception on any
        /// row stops the loop and skips the reload.
        /// </summary>
        private void btnDeleteAudit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (var item in dgvAutoAudit.Items)
                {
                    Xceed.Wpf.DataGrid.DataRow DtRow = (dgvAutoAudit.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow);
                    if (DtRow == null)
                        continue;
                    if (!Convert.ToBoolean(((Xceed.Wpf.DataGrid.Row)DtRow).Cells["Select"].Content))
                        continue;
                    DB.GetData("delete from AutoAuditSetting where UserID='"+((Xceed.Wpf.DataGrid.Row)DtRow).Cells["UserID"].Content.ToString().Trim()+"' and ItemCategoryID='"+((Xceed.Wpf.DataGrid.Row)DtRow).Cells["ItemCategoryID"].Content.ToString().Trim()+"'");
                }
                GetUserAutoAuditData(cmbUserAudit.SelectedValue.ToString().Trim());
            }
            catch (Exception ex)
            {
                Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("AdminSetup", "btnDeleteAudit_Click", ex.Message, ex.StackTrace);
            }
        }
        
        /// <summary>
        /// Saves the auto-audit limits. Items per day must be non-zero and above 0, and recycle
        /// days must be above 0 and at most 30, e.g. 15 passes while 0 or 31 is refused. If any
        /// AutoAuditOtherSetting row exists, all rows are updated (no WHERE clause); otherwise one
        /// row is inserted.
        /// </summary>
        private void btnSaveSetting_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!GARLADOR.ClsGeneral.IsNonZeroNumeric(txtItemPerDayAudit.Text.Trim()))
                {
                    Validation.v.MsgBox("Invalid No Of Items....");
                    txtItemPerDayAudit.Focus();
                    txtItemPerDayAudit.SelectAll();
                    return;
                }
                if (Convert.ToDouble(txtItemPerDayAudit.Text.Trim()) <= 0)
                {
                    Validation.v.MsgBox("Invalid No Of Items....");
                    txtItemPerDayAudit.Focus();
                    txtItemPerDayAudit.SelectAll();
                    return;
                }

                if (!GARLADOR.ClsGeneral.IsNonZeroNumeric(txtRecycleInDays.Text.Trim()))
                {
                    Validation.v.MsgBox("Invalid Re-Cycle Days....");
                    txtRecycleInDays.Focus();
                    txtRecycleInDays.SelectAll();
                    return;
                }
                if (Convert.ToDouble(txtRecycleInDays.Text.Trim()) <= 0 || Convert.ToDouble(txtRecycleInDays.Text.Trim())>30)
                {
                    Validation.v.MsgBox("Invalid Re-Cycle Days....");
                    txtRecycleInDays.Focus();
                    txtRecycleInDays.SelectAll();
                    return;
                }

                DataTable data = DB.GetData("Select RecordID from AutoAuditOtherSetting");
                if (data.Rows.Count > 0)
                {
                    DB.GetData("update AutoAuditOtherSetting set TotalItem='" + txtItemPerDayAudit.Text.Trim() + "', RepeatCycleInDays='" + txtRecycleInDays.Text.Trim() + "'");
                    Validation.v.MsgBox("Setting Updated Successfully....");
                }
                else
                {
                    DB.GetData("insert into AutoAuditOtherSetting(TotalItem,RepeatCycleInDays) values('" + txtItemPerDayAudit.Text.Trim() + "','" + txtRecycleInDays.Text.Trim() + "')");
                    Validation.v.MsgBox("Setting Added Successfully....");
                }
                btnSaveSetting.Focus();
            }
            catch (Exception ex)
            {
                Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("AdminSetup", "btnSaveSetting_Click", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Empties the auto-audit queue and restarts its numbering, with no confirmation first.
        /// DBCC CHECKIDENT with RESEED 0 sets the identity's current value to 0, so the next
        /// AutoAuditItem row gets 1 when the increment is 1. CycleStartCount is then set to 0, and
        /// a settings row is inserted if none exists.
        /// </summary>
        private void btnResetRecycle_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DB.GetData("delete from AutoAuditItem");
                DB.GetData("dbcc checkident (AutoAuditItem, reseed, 0)");
                DataTable data = DB.GetData("Select RecordID from AutoAuditOtherSetting");
                if (data.Rows.Count > 0)
                {
                    DB.GetData("update AutoAuditOtherSetting set CycleStartCount='0'");
                }
                else
                {
                    DB.GetData("insert into AutoAuditOtherSetting(CycleStartCount) values('0')");
                }
                Validation.v.MsgBox("Auto Audit Q reset successfully....");
                btnResetRecycle.Focus();
            }
            catch (Exception ex)
            {
                Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("AdminSetup", "btnResetRecycle_Click", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Fills the two audit limit boxes from the first AutoAuditOtherSetting row returned, with
        /// NULLs replaced by ISNULL. With no row the boxes keep their previous contents.
        /// </summary>
        private void GetAutoAuditOtherSetting()
        {
            try
            {
                DataTable data = DB.GetData("select isnull(TotalItem,'') as 'TotalItem',isnull(RepeatCycleInDays,'') as 'RepeatCycleInDays' from AutoAuditOtherSetting");
                if (data.Rows.Count > 0)
                {
                    txtItemPerDayAudit.Text = data.Rows[0]["TotalItem"].ToString().Trim();
                    txtRecycleInDays.Text = data.Rows[0]["RepeatCycleInDays"].ToString().Trim();
                }
            }
            catch (Exception ex)
            {
                Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("AdminSetup", "GetAutoAuditOtherSetting", ex.Message, ex.StackTrace);
            }
        }
        
        /// <summary>
        /// Records an opening cash balance as a POS_CashPaymentReconcile row with PayType 'Forword'
        /// and remark 'Opening Balance'. The amount must be numeric and not negative; zero passes
        /// because the negative test only runs for non-zero values. The deposit date is the
        /// picker's DisplayDate written as MM/dd/yyyy, and the created and modified dates use
        /// GlobalVariables.CurrentDate.
        /// </summary>
        private void btnAddOpeningBalance_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!GARLADOR.ClsGeneral.IsNumeric(txtOpeningBalance.Text.Trim()))
                {
                    Validation.v.MsgBox("Invalid Cash Amount...");
                    txtOpeningBalance.Focus();
                    txtOpeningBalance.SelectAll();
                    return;
                }
                if (GARLADOR.ClsGeneral.IsNonZeroNumeric(txtOpeningBalance.Text.Trim()))
                {
                    if (Convert.ToDouble(txtOpeningBalance.Text.Trim()) < 0)
                    {
                        Validation.v.MsgBox("Invalid Cash Amount...");
                        txtOpeningBalance.Focus();
                        txtOpeningBalance.SelectAll();
                        return;
                    }
                }
                DB.GetData("insert into POS_CashPaymentReconcile(PayType,CashDeposit,DepositDate,Remark,Status,CreatedBy,ModifiedBy,CreatedDate,ModifiedDate)  values('Forword','"+txtOpeningBalance.Text.Trim()+"','"+dtpDepositDate.DisplayDate.ToString("MM/dd/yyyy").Trim()+"','Opening Balance','1','"+GlobalData.GlobalVariables.RPHRecordID+"','"+GlobalData.GlobalVariables.RPHRecordID+"','"+GlobalData.GlobalVariables.CurrentDate+"','"+GlobalData.GlobalVariables.CurrentDate+"')");

                txtOpeningBalance.Text = "";
                Validation.v.MsgBox("Opening Balance Added successfully...");
                txtOpeningBalance.Focus();
                txtOpeningBalance.SelectAll();
            }
            catch (Exception ex)
            {
                Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("AdminSetup", "btnAddOpeningBalance_Click", ex.Message, ex.StackTrace);
                txtItemWiseDiscount.Focus();
                txtItemWiseDiscount.TextBox1.SelectAll();
            }
        }

        #region VAT Master
        /// <summary>
        /// Shows every VATMaster row, active or not, as a read-only list with Active as Y or N. It
        /// then fills the purchase and sale additional tax boxes from the newest additionaltax row,
        /// or with 0 and 0 when there is none. Column setup failures are swallowed by the inner
        /// catch, so the tax boxes are still filled.
        /// </summary>
        private void getVATMasterData()
        {
            try
            {
                DataTable data = DB.GetData("select RecordID,VAT,case ISNULL(Status,0) when 1 then 'Y' else 'N' end as 'Active' from VATMaster");
                if (data.Rows.Count > 0)
                {

                    GARLADOR.ClsGeneral.modifyTable(data, false);
                    dgvVatMaster.ItemsSource = data.DefaultView;
                    try
                    {
                        dgvVatMaster.ReadOnly = true;
                        dgvVatMaster.Columns["RecordID"].Visible = false;
                        dgvVatMaster.Columns["VAT"].Width = 100;
                        dgvVatMaster.Columns["Active"].Width = 100;
                        GARLADOR.ClsGeneral.gridsetting(dgvVatMaster);
                    }
                    catch
                    {
                    }
                }
                else
                {
                    dgvVatMaster.ItemsSource = null;
                }
                DataTable tax = DB.GetData("select ISNULL(PAdditionalTax,'0') as 'Psc',ISNULL(SAdditionalTax,'0') as 'Ssc' from additionaltax order by recordid desc");
                if (tax.Rows.Count > 0)
                {
                    txtPsc.Text = tax.Rows[0]["Psc"].ToString().Trim();
                    txtSsc.Text = tax.Rows[0]["Ssc"].ToString().Trim();
                }
                else
                {
                    txtPsc.Text = "0";
                    txtSsc.Text = "0";
                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("AdminSetup", "getVATMasterData", ex.Message, ex.StackTrace);
                txtItemWiseDiscount.Focus();
                txtItemWiseDiscount.TextBox1.SelectAll();
            }
        }
        
        private void btnSaveVatMaster_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!GARLADOR.ClsGeneral.IsNumeric(txtPsc.Text.Trim()))
                {
                    txtPsc.Text = "0";
                }
                if (Convert.ToDouble(txtPsc.Text.Trim()) < 0)
                {
                    txtPsc.Text = "0";
                }

                if (!GARLADOR.ClsGeneral.IsNumeric(txtSsc.Text.Trim()))
                {
                    txtSsc.Text = "0";
                }
                if (Convert.ToDouble(txtSsc.Text.Trim()) < 0)
                {
                    txtSsc.Text = "0";
                }
                DataTable data = DB.GetData("select * from additionaltax");
                if (data.Rows.Count > 0)
                {
                    DB.GetData("update additionaltax set PAdditionalTax='" + txtPsc.Text.Trim() + "',SAdditionalTax='" + txtSsc.Text.Trim() + "',StateID='" + GlobalData.GlobalVariables.PhStateRID + "',CreatedDate=getdate(),CreatedBy='" + GlobalData.GlobalVariables.RPHRecordID + "'");
                    Validation.v.MsgBox("Additional Tax setting updated successfully....");
                }
                else
                {
                    DB.GetData("insert into additionaltax(PAdditionalTax,SAdditionalTax,StateID,CreatedDate,CreatedBy) values('" + txtPsc.Text.Trim() + "','" + txtSsc.Text.Trim() + "','" + GlobalData.GlobalVariables.PhStateRID + "',getdate(),'" + GlobalData.GlobalVariables.RPHRecordID + "')");
                    Validation.v.MsgBox("Additional Tax setting added successfully....");
                }
                txtPsc.Focus();
                txtPsc.SelectAll();
            }
            catch (Exception ex)
            {
                Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("AdminSetup", "btnSaveVatMaster_Click", ex.Message, ex.StackTrace);
                txtPsc.Focus();
                txtPsc.SelectAll();
            }
        }
        #endregion

        private void cmbRightsCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Text follows the pick only after this event, so the picked row is read.
                string category = cmbRightsCategory.SelectedItem == null ? "" : ((DataRowView)cmbRightsCategory.SelectedItem)["ModuleMaster"].ToString();
                // The placeholder row's ModuleMaster text is "Select", so picking it, or having no
                // item selected, leaves the module combo as it was.
                if (category != "" && category.ToLower() != "select".ToLower())
                {
                    fillCmbModuleName(cmbModule, category.Trim());
                }
            }
            catch
            {
 
            }
        }


        /// <summary>
        /// Copies all rights of the From user to the To user, across every module and not only the
        /// selected one. All four combos need a real choice, and the two users must differ. The To
        /// user's rights are deleted only when the From user has at least one row; each row is then
        /// copied. flag turns true after the first insert, and only then is success reported and
        /// the grid reloaded for the To user.
        /// </summary>
        private void btnCopyRights_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                bool flag = false;
                if (CmbRightsUserName.SelectedIndex <= 0)
                {
                    Validation.v.MsgBox("Invalid From user....");
                    CmbRightsUserName.Focus();
                    return;
                }
                if (cmbRightsCategory.SelectedIndex <= 0)
                {
                    Validation.v.MsgBox("Invalid Category....");
                    cmbRightsCategory.Focus();
                    return;
                }
                if (cmbModule.SelectedIndex <= 0)
                {
                    Validation.v.MsgBox("Invalid Module....");
                    cmbModule.Focus();
                    return;
                }
                if (cmbCopyToRight.SelectedIndex <= 0)
                {
                    Validation.v.MsgBox("Invalid To User....");
                    cmbCopyToRight.Focus();
                    return;
                }

                if (cmbCopyToRight.SelectedValue.ToString() == CmbRightsUserName.SelectedValue.ToString())
                {
                    Validation.v.MsgBox("Copy to same user is not allowed....");
                    cmbCopyToRight.Focus();
                    return;
                }

                try
                {
                    // When the From user has no rights, nothing is deleted and the To user's
                    // rights stay as they were.
                    DataTable data = DB.GetData("select * from UserRights where UserID='" + CmbRightsUserName.SelectedValue.ToString().Trim() + "'");
                    if (data.Rows.Count > 0)
                    {
                        DB.GetData("delete from UserRights where UserID='" + cmbCopyToRight.SelectedValue.ToString().Trim() + "'");

                        foreach (DataRow dr in data.Rows)
                        {
                            // IsReadOnly is copied from the source row as stored, rather than
                            // derived from FullAccess as btnRightsSave_Click does.
                            DB.GetData("insert into UserRights(AppId,UserId,FullAccess,IsReadOnly)  values('" + dr["AppID"].ToString().Trim() + "','" + cmbCopyToRight.SelectedValue.ToString().Trim() + "','" + dr["FullAccess"].ToString().Trim() + "','" + dr["IsReadOnly"].ToString().Trim() + "')");
                            flag = true;
                        }
                    }
                    else
                    {
                        Validation.v.MsgBox("No Rights Found for user  '" + CmbRightsUserName.Text.ToString().Trim() + "' ");
                        CmbRightsUserName.Focus();
                        return;
                    }
                }
                catch
                { }

                if (flag)
                {
                    Validation.v.MsgBox("Applied Successfully....");
                    CmbRightsUserName.Focus();
                    GetModuleInfo(cmbCopyToRight.SelectedValue.ToString().Trim(), cmbModule.SelectedValue.ToString().Trim());
                }
            }
            catch
            {
            }
        }

        #region For Print Design
        /// <summary>
        /// Restores the default bill layout. The grid is loaded from Rx_PrintDefaultDesign, and
        /// SaveSetting, which always writes to Rx_PrintDesign, copies those rows over the working
        /// layout. Only rows realised in the grid are copied, and no message is raised.
        /// </summary>
        private void btnDefaultSetting_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                LoadBillSetting("Rx_PrintDefaultDesign");
                SaveSetting(false);
            }
            catch
            {
            }
        }

        /// <summary>
        /// "PrintPriview" shows the bill window; "Print" sends its page to the printer picked in
        /// the print dialog.
        /// </summary>
        private void GetReport(string Type, string BillNo)
        {
            // The bill window is created in both modes. Preview shows it as a modal dialog and
            // returns at once. Print lays out its Content and prints it without showing the
            // window, then closes it.
            BillPrintSetting report = new BillPrintSetting();
            if (Type == "PrintPriview")
            {
                report.ShowDialog();
                return;
            }
            PrintDialog dialog = new PrintDialog();
            if (dialog.ShowDialog() == true)
            {
                // Content must be a FrameworkElement. Measure with the printable area and Arrange
                // at the desired size give it a layout before PrintVisual, since a window that is
                // never shown has not been laid out.
                FrameworkElement page = (FrameworkElement)report.Content;
                page.Measure(new Size(dialog.PrintableAreaWidth, dialog.PrintableAreaHeight));
                page.Arrange(new Rect(page.DesiredSize));
                // The window's title becomes the description of the print job.
                dialog.PrintVisual(page, report.Title);
            }
            // The window is closed whether the print dialog was confirmed or cancelled.
            report.Close();
        }

        /// <summary>
        /// Saves the layout without a message, then prints the bill window through the print
        /// dialog. Any failure is swallowed.
        /// </summary>
        private void btnPrintBill_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SaveSetting(false);
                GetReport("Print", "");
            }
            catch
            {
            }
        }

        /// <summary>
        /// Saves the layout without a message, then shows the bill window modally. Any failure is
        /// swallowed.
        /// </summary>
        private void btnPreviewBill_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SaveSetting(false);
                GetReport("PrintPriview", "");
            }
            catch
            {
            }
        }

        /// <summary>
        /// Saves the layout and raises the success message; failures are swallowed without one.
        /// </summary>
        private void btnSaveBillSetting_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SaveSetting(true);
            }
            catch
            {
            }
        }
        #endregion
        /// <summary>
        /// Writes each realised row's DiscPercent to DiscountAmountMaster by Recordid when the cell
        /// text is numeric; other rows are skipped. The success message and reload appear only if
        /// at least one row was written. Exceptions, including a null cell, end the loop without
        /// any message.
        /// </summary>
        private void btnSaveAmountWiseDisc_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                IsUpdated = false;
                foreach (var item in dgvDiscAmtWise.Items)
                {
                    Xceed.Wpf.DataGrid.DataRow DtRow = (dgvDiscAmtWise.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow);
                    if (DtRow == null)
                        continue;

                    if(ClsGeneral.IsNumeric(((Xceed.Wpf.DataGrid.Row)DtRow).Cells["DiscPercent"].Content.ToString().Trim()))
                    {
                        DB.GetData("Update DiscountAmountMaster set DiscPercent = '" + ((Xceed.Wpf.DataGrid.Row)DtRow).Cells["DiscPercent"].Content.ToString().Trim() + "' where Recordid = '" + ((Xceed.Wpf.DataGrid.Row)DtRow).Cells["Recordid"].Content.ToString().Trim() + "'");
                        IsUpdated = true;
                    }
                }
                if (IsUpdated)
                {
                    Validation.v.MsgBox("Updated Sucessfully....");
                    GetAmountWiseDiscountMasterData();
                }
            }
            catch
            {
            }
        }
    }
}
