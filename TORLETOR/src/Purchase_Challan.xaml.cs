/*
 * Lets a user build a purchase or sales challan as a grid of item lines, then writes those lines
 * into RX_InventoryMgmt. Item entry is driven by Enter keys: picking an item loads its last
 * purchase or master values, Enter on VAT or net amount runs FieldValidation and
 * CalculateNetAmount, and AddItemToList puts the line in the grid and copies the newest row into
 * temp_InventoryMgmtInsert, so an unsaved challan can be restored on the next load for the same
 * ComputerID. Many fields are shared scratch state: CalculateNetAmount leaves the per-line amounts
 * that AddItemToList copies, and EditRowIndex with IsAdd decide whether the next line is added or
 * overwrites a clicked row. Grid totals and the temp-table write run later as Dispatcher callbacks
 * at ApplicationIdle, because they read realized row containers. Saving updates rows that carry a
 * RecordID, inserts the rest under one BillNo, refreshes stock through RXP_UpdateQTYInHand and
 * writes UserTrack entries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GARLADOR;
using GARLADOR.BLL;
using TORLETOR.Inventory;
using Xceed.Wpf.DataGrid;
using DataRow = Xceed.Wpf.DataGrid.DataRow;
using Validation = GARLADOR.Validation;

namespace TORLETOR
{
    /// <summary>
    /// Interaction logic for Purchase_Challan.xaml
    /// </summary>
    public partial class Purchase_Challan : UserControl
    {
        /// <summary>
        /// To check is sales or purchase challan
        /// </summary>
        public bool IsSalesChallan = false;
        /// <summary>
        /// 1-New Bill , 2-Edit
        /// </summary>
        public int PageOpenMode = 1;
        /// <summary>
        /// Edit Challan No
        /// </summary>
        public string EditBillNo = "";
        /// <summary>
        /// Markup of MRP over the purchase rate, in percent, kept as text; getDiffPercent sets it
        /// when an item is loaded, and txtPurchaseRate_KeyPress uses it to rebuild the MRP from a
        /// newly typed rate.
        /// </summary>
        private string DifferncePercent = "";
        /// <summary>
        /// Last purchase rate handed to getDiffPercent, stored before the percent is computed, so
        /// it is set even when the computation fails.
        /// </summary>
        private string LastSavedPRate = "";
        /// <summary>
        /// Pack and ItemSize multiply entered quantities into stock units; getDrugDetails and
        /// getDgvDetails load them from the drug master and use 1 when the master value is not a
        /// non-zero number.
        /// </summary>
        private double Pack = 0;
        private double ItemSize = 0;
        /// <summary>
        /// Table behind the grid. InitializeInv, the restore path in load, GetEditInventory,
        /// Supplier_Press and AddItemToList each replace it with a new table, so a reference kept
        /// to an older instance no longer matches the grid.
        /// </summary>
        DataTable dtInventory = new DataTable();
        /// <summary>
        /// Stock-unit quantity of the line being entered. CalculateNetAmount, AddItemToList and
        /// CheckQtyAlreadySale each recompute it by their own rule, and btnDelete_Click reads
        /// whatever value the last of them left.
        /// </summary>
        private double TotalItemQty = 0;
        /// <summary>
        /// Per-line results of CalculateNetAmount that AddItemToList copies into the grid row; they
        /// match the entry fields only right after a successful calculation.
        /// </summary>
        private double NetAmount = 0;
        private double AdditionalTaxAmt = 0;
        /// <summary>
        /// Discount and VAT hold the rates read from the entry fields, and DiscountAmount and
        /// VATAmount the money amounts derived from them.
        /// </summary>
        private double Discount = 0;
        private double VAT = 0;
        private double DiscountAmount = 0;
        private double VATAmount = 0;
        /// <summary>
        /// Unit is Pack times ItemSize, and Prate ends as the net amount per pack-scaled unit; both
        /// are set by CalculateNetAmount and written into the grid by AddItemToList.
        /// </summary>
        private double Unit = 0;
        private double Prate = 0;
        /// <summary>
        /// Counts DoRow3 callbacks after an add, so that only the first queued item, the new top
        /// row, is written to the temp table.
        /// </summary>
        private int counter = 0;
        /// <summary>
        /// Running grid totals that DoRow2 adds to; GetTotalField zeroes them before it queues the
        /// callbacks.
        /// </summary>
        private double TotalDiscount = 0;
        private double TotalVAT = 0;
        private double TotalNetAmt = 0;
        private double TotalScAmt = 0;
        /// <summary>
        /// Password prompt shown by AddItemToList when the expiry is less than six months away; its
        /// resp field decides whether the line is accepted.
        /// </summary>
        private VerifyCredential objVerifyCredential;
        /// <summary>
        /// Index of the grid row being edited, or -1 when the next entry is a new line;
        /// dgvRecords_CellClick sets it, and Drug_Press and the end of AddItemToList put it back to
        /// -1.
        /// </summary>
        private int EditRowIndex = -1;
        /// <summary>
        /// True when the next entry adds a row and false while a clicked row is being edited; it is
        /// always changed together with EditRowIndex.
        /// </summary>
        private bool IsAdd = true;
        /// <summary>
        /// Quantity on hand read from rx_drug by the delete and edit stock checks.
        /// </summary>
        private double QOH = 0;

        /// <summary>
        /// Checks the challan rights before building the UI; when the rights text is neither
        /// FullAccess nor ReadOnly it shows a message and returns before InitializeComponent, so
        /// the named controls are never created.
        /// </summary>
        public Purchase_Challan()
        {
            string UserRightStatus = "";
            // Rights key 8 is read when IsSalesChallan is true at this point, otherwise key 7.
            if (IsSalesChallan)
                UserRightStatus = ClsGeneral.GetUserRights("8");
            else
                UserRightStatus = ClsGeneral.GetUserRights("7");
            // Only FullAccess and ReadOnly pass, and nothing on this screen treats the two
            // differently afterwards.
            if (UserRightStatus != "FullAccess" && UserRightStatus != "ReadOnly")
            {
                Validation.v.MsgBox("You are not Authorized. \n\r Please contact your Administrator...");
                return;
            }
            // Tag is set to true only on the path where the rights check passed.
            this.Tag = true;
            InitializeComponent();
        }

        /// <summary>
        /// Abandons the challan: deletes this computer's PC rows from temp_InventoryMgmtInsert so
        /// the next load offers nothing to restore, then detaches the control from its parent Grid.
        /// Any failure, including a parent that is not a Grid, is swallowed.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DB.GetData("delete from temp_InventoryMgmtInsert where ComputerID='" + GlobalData.GlobalVariables.ComputerID + "' and tType = 'PC'");
                (this.Parent as Grid).Children.Remove(this);
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Runs when the control loads: wires the search boxes, resets grid, header and entry line,
        /// offers to restore an unsaved challan from the temp table, then loads a saved bill for
        /// editing when PageOpenMode is 2 and EditBillNo is set.
        /// </summary>
        private void PurchaseChalan_Load(object sender, RoutedEventArgs e)
        {
            try
            {
                // The search controls' inner text boxes are sized to the outer control, and the
                // supplier search gets the shared supplier query from GlobalData and the columns
                // it searches on.
                txtSupplier.TextBox1.Width = txtSupplier.Width;
                txtSupplier.Query = GlobalData.GlobalVariables.SupplierQuery;
                txtSupplier.SearchingMember = "VendorAccNo,VendorName,ContactPerson1,ContactPerson2,Address,Telephone";

                txtItemSku.TextBox1.Width = txtItemSku.Width;

                // Enter in the item box drives Drug_Press and Enter in the supplier box drives
                // Supplier_Press; both handlers ignore every other key.
                txtItemSku.TextBox1.KeyDown += new System.Windows.Input.KeyEventHandler(Drug_Press);
                txtSupplier.TextBox1.KeyDown += new KeyEventHandler(Supplier_Press);

                txtBillNo.Text = "";
                // Both modes reset the grid, header and entry fields; they differ in the header
                // text, the item prefill from GlobalData and where focus starts.
                if (IsSalesChallan)
                {
                    lblChallanHeader.Content = "Sales Challan";
                    txtItemSku.TextBox1.Text = GlobalData.GlobalVariables.DrugName;
                    txtItemSku.TextBox1.Tag = GlobalData.GlobalVariables.DrugRID;
                    InitializeInv();
                    ResetHeaderField();
                    ResetItemInsertField();
                    txtItemSku.TextBox1.Focus();
                    txtItemSku.TextBox1.SelectAll();
                }
                else
                {
                    lblChallanHeader.Content = "Purchase Challan";
                    InitializeInv();
                    ResetHeaderField();
                    ResetItemInsertField();
                    txtChallanNo.Focus();
                    txtChallanNo.SelectAll();
                }

                // Rows for this ComputerID with tType PC are the ones AddTempData wrote during a
                // session that ended without a save that emptied the grid or a cancel.
                DataTable dtOriginalData = DB.GetData("select * from temp_InventoryMgmtInsert where ComputerID='" + GlobalData.GlobalVariables.ComputerID + "' and tType = 'PC'");
                if (dtOriginalData.Rows.Count > 0)
                {
                    // Answering No deletes the saved rows; Yes loads them into the grid and then
                    // deletes them from the temp table.
                    if (Validation.v.MsgBoxWarningYesNo("Do You Want to Restore last Unsave data...?", System.Windows.Forms.MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.Yes)
                    {
                        try
                        {
                            // Restored rows get RecordID 0, so btnSave_Click treats each one as
                            // new and inserts it rather than updating.
                            dtInventory = DB.GetData("select '0' as 'RecordID','0' as 'Updated','' as 'Challan',inv.DrugID,dr.ItemName,isnull(Batch,'0') as 'Batch', inv.Expiry as 'Expiry',inv.Unit as 'Unit',inv.Ptrate as 'Ptrate',isnull(inv.Qty,'0') as 'Qty', isnull(inv.FQty,'0') as 'FQty','0' as 'TotalQty',isnull(inv.MRP,'0.00') as 'MRP', isnull(inv.PurchaseRate,'0.00') as 'PurchaseRate', isnull(inv.Discount,'0') as 'Discount',convert(money,isnull(inv.DiscountAmt,'0')) as 'DiscountAmt', isnull(inv.VAT,'0.00') as 'VAT',convert(money,isnull(inv.VATAmt,'0')) as 'VATAmt', '' as 'SC','' as 'ScAmt',convert(money,isnull(inv.NetAmt,'0.00')) as 'NetAmt' from temp_InventoryMgmtInsert inv  left join rx_drug dr on dr.recordid=inv.drugid where ComputerID='" + GlobalData.GlobalVariables.ComputerID + "' and tType = 'PC' order by inv.recordid asc");
                            if (dtInventory.Rows.Count > 0)
                            {
                                // Challan number and supplier are taken from the first temp row,
                                // because AddTempData writes the header values into every row it
                                // saves.
                                DataTable dtVendor = DB.GetData("select top 1 POBillNo,VendorName,VendorID from temp_InventoryMgmtInsert where ComputerID='" + GlobalData.GlobalVariables.ComputerID + "' and tType = 'PC'");
                                if (dtVendor.Rows.Count > 0)
                                {
                                    txtChallanNo.Text = dtVendor.Rows[0]["POBillNo"].ToString().Trim();
                                    txtSupplier.TextBox1.Text = dtVendor.Rows[0]["VendorName"].ToString().Trim();
                                    txtSupplier.TextBox1.Tag = dtVendor.Rows[0]["VendorID"].ToString().Trim();
                                }
                            }

                            // The grid is fed through ClsGeneral.modifyTable's DefaultView, and
                            // dgvWidthSetting then also clears the entry line and queues new
                            // totals.
                            dgvRecords.ItemsSource = ClsGeneral.modifyTable(dtInventory, false).DefaultView;
                            dgvWidthSetting();
                            // The temp rows are removed once they are in the grid; AddItemToList
                            // writes rows again as new lines are added.
                            DB.GetData("delete from temp_InventoryMgmtInsert where ComputerID='" + GlobalData.GlobalVariables.ComputerID + "' and tType = 'PC'");
                            ResetItemInsertField();
                            ResetSumInfoField();
                            GetTotalField();
                        }
                        catch { }
                    }
                    else
                        DB.GetData("delete from temp_InventoryMgmtInsert where ComputerID='" + GlobalData.GlobalVariables.ComputerID + "' and tType = 'PC'");
                }

                // GetEditInventory only acts when PageOpenMode is 2 with an EditBillNo; it runs
                // after ResetHeaderField, which wrote inuse 0 for the bill, and sets inuse 1 again
                // for the bill being edited.
                GetEditInventory();
                GetTotalField();

                // Focus goes to the item box when the grid already holds lines, otherwise to the
                // supplier box.
                if (dgvRecords.Items.Count > 0)
                {
                    txtItemSku.TextBox1.Focus();
                    txtItemSku.TextBox1.SelectAll();
                }
                else
                {
                    txtSupplier.TextBox1.Focus();
                    txtSupplier.TextBox1.SelectAll();
                }
            }
            catch (Exception ex)
            {
                // A failure anywhere in loading is shown and logged, with focus left on the
                // challan number.
                txtChallanNo.Focus();
                txtChallanNo.SelectAll();
                Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("PurchaseChalan", "PurchaseChalan_Load", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns how far the MRP lies above the purchase rate as a percent of the rate and stores
        /// it in DifferncePercent; rate 100 with MRP 120 gives (120 - 100) / 100 * 100 = 20. When a
        /// conversion throws, the catch converts and returns the percent stored earlier instead.
        /// </summary>
        private double getDiffPercent(string PurchaseRate, string mrp)
        {
            double Differnce = 0;
            LastSavedPRate = PurchaseRate;
            try
            {
                Differnce = Convert.ToDouble(mrp) - Convert.ToDouble(PurchaseRate);
                Differnce = Differnce / Convert.ToDouble(PurchaseRate);
                Differnce = Differnce * 100;
                DifferncePercent = Differnce.ToString();
                return Convert.ToDouble(DifferncePercent);
            }
            catch
            {
                return Convert.ToDouble(DifferncePercent);
            }
        }

        /// <summary>
        /// Rebuilds the MRP from the typed purchase rate so the markup percent stays the same: rate
        /// 50 with percent 20 gives 50 + 50 * 20 / 100 = 60, shown as 60.00. A zero percent, or an
        /// empty, zero or non-numeric rate, leaves the MRP untouched; errors are swallowed.
        /// </summary>
        private void IncreaseInPercent(double DiffPercent)
        {
            try
            {
                if (DiffPercent != 0)
                {
                    if (ClsGeneral.IsNumeric(txtPurchaseRate.Text.Trim()) && txtPurchaseRate.Text.Trim() != "" && txtPurchaseRate.Text.Trim() != "0")
                    {
                        double Result = 0;
                        Result = Convert.ToDouble(txtPurchaseRate.Text.Trim()) * DiffPercent / 100;
                        txtMRP.Text = (Convert.ToDouble(txtPurchaseRate.Text.Trim()) + Result).ToString();

                        // Formats the result to two decimals and shows an empty result as 0.00,
                        // then moves focus to the MRP box.
                        txtMRP.Text = (txtMRP.Text.Trim() == "") ? "0.00" : string.Format("{0:0.00}", Convert.ToDouble(txtMRP.Text.Trim()));
                        txtMRP.Focus();
                        txtMRP.SelectAll();
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Loads a saved bill for editing when PageOpenMode is 2 and EditBillNo is set: it reads
        /// the bill's rows that are not yet used by a challan, fills the header from the first row
        /// of the bill, marks the bill as in use and shows the rows in the grid.
        /// </summary>
        private void GetEditInventory()
        {
            try
            {
                if (EditBillNo.Trim() != "" && PageOpenMode == 2)
                {
                    string Query = "";
                    // The column list matches InitializeInv, so the grid, AddItemToList and
                    // AddTempData see the same columns; here RecordID is the real record id, which
                    // makes btnSave_Click update these rows in place.
                    Query = "select inv.Recordid as 'RecordID','0' as 'Updated',isnull(inv.ChallanType,'') as 'Challan'," +
                        "inv.DrugID,dr.ItemName,isnull(Batch,'0') as 'Batch', inv.Expiry as 'Expiry',inv.Unit as 'Unit'," +
                        "inv.Ptrate as 'Ptrate',isnull(inv.QtyPurchase,'0') as 'Qty',isnull(inv.FQty,'0') as 'FQty', isnull(inv.QtyIn,'0') as 'TotalQty', " +
                        "isnull(inv.MRP,'0.00') as 'MRP', isnull(inv.PurchaseRate,'0.00') as 'PurchaseRate',isnull(inv.Discount,'0') as 'Discount'," +
                        "isnull(inv.DiscountAmt,'0') as 'DiscountAmt', isnull(inv.VAT,'0.00') as 'VAT',isnull(inv.VATAmt,'0') as 'VATAmt'," +
                        "isnull(inv.SC,'0') as 'SC',isnull(inv.ScAmt,'0') as 'ScAmt',isnull(inv.NetAmt,'0.00') as 'NetAmt' from rx_inventorymgmt inv " +
                        " left join rx_drug dr on dr.recordid=inv.drugid ";
                    // Only rows whose ChallanUsed is 0 are loaded, so lines already taken
                    // elsewhere stay out of the edit grid; the bill number has its single quotes
                    // doubled before it goes into the query.
                    dtInventory = DB.GetData(Query + " where isnull(inv.ChallanUsed,'0')=0 and inv.BillNo='" + EditBillNo.Replace("'", "''") + "'");
                    if (dtInventory.Rows.Count > 0)
                    {
                        DataTable dtVendor = DB.GetData("select top 1 Vendorid,ChallanNo,ChallanDate,ve.VendorName,ChallanType from rx_inventorymgmt " +
                            " left outer join rx_vendor ve on ve.Recordid= rx_inventorymgmt.vendorid " +
                            " where rx_inventorymgmt.BillNo='" + EditBillNo.Replace("'", "''") + "'");
                        if (dtVendor.Rows.Count > 0)
                        {
                            // The stored ChallanType decides sales or purchase mode for the rest
                            // of the session, replacing whatever IsSalesChallan the caller set.
                            if (dtVendor.Rows[0]["ChallanType"].ToString().Trim().ToLower() == "sales")
                            {
                                IsSalesChallan = true;
                                lblChallanHeader.Content = "Sales Challan";
                            }
                            else
                            {
                                IsSalesChallan = false;
                                lblChallanHeader.Content = "Purchase Challan";
                            }

                            // An empty stored ChallanNo falls back to the bill number itself.
                            if (dtVendor.Rows[0]["ChallanNo"].ToString().Trim() != "")
                                txtChallanNo.Text = dtVendor.Rows[0]["ChallanNo"].ToString().Trim();
                            else
                                txtChallanNo.Text = EditBillNo;
                            txtSupplier.TextBox1.Text = dtVendor.Rows[0]["VendorName"].ToString().Trim();
                            txtSupplier.TextBox1.Tag = dtVendor.Rows[0]["VendorID"].ToString().Trim();
                            // A ChallanDate that ClsGeneral.IsValidateDate rejects is replaced by
                            // the global current date.
                            dtpChallanDate.SelectedDate = ClsGeneral.IsValidateDate(dtVendor.Rows[0]["ChallanDate"].ToString().Trim()) ? Convert.ToDateTime(dtVendor.Rows[0]["ChallanDate"].ToString().Trim()) : GlobalData.GlobalVariables.CurrentDate;
                            // inuse 1 flags the bill while it is open here; ResetHeaderField
                            // writes inuse 0 for the same EditBillNo.
                            DB.GetData("update rx_inventorymgmt set inuse=1 where billno='" + EditBillNo.Replace("'", "''").Trim() + "'");
                        }
                    }

                    // These steps run even when no rows matched, leaving an empty grid that still
                    // shows the bill number.
                    txtBillNo.Text = EditBillNo;
                    dgvRecords.ItemsSource = ClsGeneral.modifyTable(dtInventory, false).DefaultView;
                    dgvWidthSetting();
                    GetTotalField();
                    txtChallanNo.Focus();
                    txtChallanNo.SelectAll();
                }
            }
            catch (Exception ex)
            {
                Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("PurchaseChalan", "GetEditInventory", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Clears supplier, bill and challan numbers, sets the challan date to the global current
        /// date, writes inuse 0 for EditBillNo when one is set, and reloads the additional tax
        /// percent into txtScInfo.
        /// </summary>
        private void ResetHeaderField()
        {
            try
            {
                txtSupplier.TextBox1.Text = "";
                // A Tag of 0 is what the save and challan-number checks treat as no supplier
                // chosen.
                txtSupplier.TextBox1.Tag = "0";
                txtBillNo.Text = "";
                txtChallanNo.Text = "";
                txtItemSku.TextBox1.IsEnabled = true;
                txtItemSku.IsEnabled = true;
                dtpChallanDate.SelectedDate = GlobalData.GlobalVariables.CurrentDate;

                if (EditBillNo.Trim() != "")
                {
                    // Runs whenever EditBillNo is set, including on load just before
                    // GetEditInventory sets the flag again.
                    DB.GetData("update rx_inventorymgmt set inuse=0 where billno='" + EditBillNo.Replace("'", "''").Trim() + "'");
                }

                txtScInfo.Text = "0";
                try
                {
                    // The additionaltax row with the highest recordid supplies PAdditionalTax;
                    // when there is no row, txtScInfo keeps 0.
                    DataTable dtSC = DB.GetData("select ISNULL(PAdditionalTax,'0') as 'Psc' from additionaltax order by recordid desc");
                    if (dtSC.Rows.Count > 0)
                    {
                        if (ClsGeneral.IsNumeric(dtSC.Rows[0]["Psc"].ToString().Trim()))
                        {
                            txtScInfo.Text = dtSC.Rows[0]["Psc"].ToString().Trim();
                        }
                        // A negative value is forced to 0, and a value that cannot be converted
                        // throws into the inner catch, which also leaves 0.
                        if (Convert.ToDouble(dtSC.Rows[0]["Psc"].ToString().Trim()) < 0)
                            txtScInfo.Text = "0";
                    }
                }
                catch
                {
                    txtScInfo.Text = "0";
                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("PurchaseChalan", "ResetHeaderField", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Clears every entry field of the item line and the shared DrugRID and DrugName in
        /// GlobalData, writes the default expiry and enables the item and quantity boxes again; the
        /// header and the grid are left as they are.
        /// </summary>
        private void ResetItemInsertField()
        {
            try
            {
                txtItemSku.TextBox1.Text = "";
                // Tag 0 means no item chosen, and FieldValidation refuses a line with this Tag.
                txtItemSku.TextBox1.Tag = "0";
                txtBatch.Text = "";
                defaultExpiry();
                txtQty.Text = "";
                txtMRP.Text = "";
                txtFqty.Text = "";
                txtPurchaseRate.Text = "";
                txtDiscount.Text = "";
                txtVat.Text = "";
                txtNetAmt.Text = "";
                GlobalData.GlobalVariables.DrugRID = "";
                GlobalData.GlobalVariables.DrugName = "";
                txtItemSku.TextBox1.IsEnabled = true;
                txtQty.IsEnabled = true;
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("PurchaseChalan", "ResetItemInsertField", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Gives the grid an empty table with the full column set: the condition where 1=2 matches
        /// no rows, so only the columns come back. Because the grid is then empty, the
        /// dgvWidthSetting call returns at once.
        /// </summary>
        private void InitializeInv()
        {
            try
            {
                dtInventory = DB.GetData("select '0' as 'RecordID','0' as 'Updated','' as 'Challan',inv.DrugID,dr.ItemName,isnull(Batch,'0') as 'Batch', inv.Expiry as 'Expiry',inv.Unit as 'Unit',inv.Ptrate as 'Ptrate',isnull(inv.QtyIn,'0') as 'Qty', isnull(inv.FQty,'0') as 'FQty','0' as 'TotalQty',isnull(inv.MRP,'0.00') as 'MRP', isnull(inv.PurchaseRate,'0.00') as 'PurchaseRate',isnull(inv.Discount,'0') as 'Discount',isnull(inv.DiscountAmt,'0') as 'DiscountAmt', isnull(inv.VAT,'0.00') as 'VAT',isnull(inv.VATAmt,'0') as 'VATAmt',isnull(inv.SC,'0') as 'SC',isnull(inv.ScAmt,'0') as 'ScAmt', isnull(inv.NetAmt,'0.00') as 'NetAmt' from RX_InventoryMgmt inv  left join rx_drug dr on dr.recordid=inv.drugid where 1=2");
                dgvRecords.ItemsSource = ClsGeneral.modifyTable(dtInventory, false).DefaultView;
                dgvWidthSetting();
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("PurchaseChalan", "InitializeInv", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Hides bookkeeping columns and sets short titles, then clears the entry line and queues
        /// new totals. It returns without doing anything on an empty grid, and every caller that
        /// loads rows therefore also resets the entry line through it.
        /// </summary>
        private void dgvWidthSetting()
        {
            try
            {
                if (dgvRecords.Items.Count <= 0)
                    return;
                dgvRecords.Columns["Updated"].Visible = false;
                dgvRecords.Columns["DrugID"].Visible = false;
                dgvRecords.Columns["Unit"].Visible = false;
                dgvRecords.Columns["Ptrate"].Visible = false;
                dgvRecords.Columns["Challan"].Visible = false;
                // Select is a checkbox column that the queries do not return themselves; delete,
                // cell click and the select-all buttons read and write it.
                dgvRecords.Columns["Select"].Title = "";
                dgvRecords.Columns["TotalQty"].Title = "T.Qty";
                dgvRecords.Columns["PurchaseRate"].Title = "Pur.Rate";
                dgvRecords.Columns["Discount"].Title = "Dis%";
                dgvRecords.Columns["DiscountAmt"].Title = "DisAmt";
                dgvRecords.Columns["VAT"].Title = "VAT%";
                dgvRecords.Columns["SC"].Visible = false;
                dgvRecords.Columns["ScAmt"].Visible = false;
                // The first argument lists the numeric columns and the second names the Select
                // column, as handed to ClsGeneral.gridsetting.
                ClsGeneral.gridsetting(dgvRecords, "TotalQty,Qty,FQty,MRP,DiscountAmt,VATAmt,SchemeAmt,PurchaseRate,Discount,VAT,NetAmt", "Select");
                ResetItemInsertField();
                GetTotalField();
            }
            catch (Exception ex)
            {
                Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("PurchaseChalan", "dgvWidthSetting", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Enter in the item search box starts a new line: it clears the edit state so the next
        /// commit adds a row, then loads the item whose id is held in the box's Tag.
        /// </summary>
        private void Drug_Press(object o, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
                return; 
            EditRowIndex = -1;
            IsAdd = true;
            getDrugDetails(txtItemSku.TextBox1.Tag.ToString().Trim());
        }

        /// <summary>
        /// Enter in the supplier box, once a supplier with a non-empty, non-zero Tag is chosen,
        /// offers that supplier's open sales challan rows and loads the picked ones into the grid.
        /// </summary>
        private void Supplier_Press(object o, KeyEventArgs e)
        {
            try
            {
                if (e.Key != Key.Return)
                    return;
                if (txtSupplier.TextBox1.Text.Trim() != "" && txtSupplier.TextBox1.Tag.ToString().Trim() != "" && txtSupplier.TextBox1.Tag.ToString().Trim() != "0")
                {
                    // Lists the supplier's rows with ChallanType Sales, a non-empty ChallanNo and
                    // ChallanUsed 0, newest first, each with a running SNo.
                    DataTable dtBatch = DB.GetData("select row_number() over(order by inv.createddate desc) as 'SNo',inv.Recordid as 'RecordID',inv.ChallanNo as 'ChallanNo',inv.ChallanDate as 'ChallanDate', "
                    + " inv.ChallanType as 'Type',inv.DrugID,dr.ItemName,isnull(Batch,'0') as 'Batch', inv.Expiry as 'Expiry',isnull(inv.QtyIn,'0') as 'Qty', "
                    + " '0' as 'TotalQty',isnull(inv.MRP,'0.00') as 'MRP', isnull(inv.PurchaseRate,'0.00') as 'PurchaseRate',isnull(inv.Discount,'0') as 'Discount', "
                    + " isnull(inv.VAT,'0.00') as 'VAT',isnull(inv.NetAmt,'0.00') as 'NetAmt' from rx_inventorymgmt inv  left join rx_drug dr on dr.recordid=inv.drugid "
                    + " where vendorid='" + txtSupplier.TextBox1.Tag.ToString().Replace("'", "''").Trim() + "' and isnull(ChallanUsed,0)=0 and isnull(inv.ChallanNo,'')!='' and inv.ChallanType='Sales'");

                    if (dtBatch.Rows.Count > 0)
                    {
                        // The ChallanItemDetails popup receives the rows and returns its choice in
                        // ChallanRecordID, which is placed as it stands inside the SQL IN list
                        // below; an empty choice loads nothing.
                        var obj1 = new ChallanItemDetails();
                        obj1.dtBatch = dtBatch;
                        ClsGeneral.BackGroundPopup(obj1);
                        string challan = obj1.ChallanRecordID.Trim();
                        if (challan.Trim() != "")
                        {
                            string Query = "";
                            Query = "select inv.Recordid as 'RecordID','0' as 'Updated',isnull(inv.ChallanType,'') as 'Challan'," +
                                "inv.DrugID,dr.ItemName,isnull(Batch,'0') as 'Batch', inv.Expiry as 'Expiry',inv.Unit as 'Unit'," +
                                "inv.Ptrate as 'Ptrate',isnull(inv.QtyPurchase,'0') as 'Qty',isnull(inv.FQty,'0') as 'FQty', isnull(inv.QtyIn,'0') as 'TotalQty', " +
                                "isnull(inv.MRP,'0.00') as 'MRP', isnull(inv.PurchaseRate,'0.00') as 'PurchaseRate',isnull(inv.Discount,'0') as 'Discount'," +
                                "isnull(inv.DiscountAmt,'0') as 'DiscountAmt', isnull(inv.VAT,'0.00') as 'VAT',isnull(inv.VATAmt,'0') as 'VATAmt'," +
                                "isnull(inv.SC,'0') as 'SC',isnull(inv.ScAmt,'0') as 'ScAmt',isnull(inv.NetAmt,'0.00') as 'NetAmt' from rx_inventorymgmt inv " +
                                " left join rx_drug dr on dr.recordid=inv.drugid ";
                            // The chosen rows replace the whole grid, so lines entered before are
                            // dropped; they keep their RecordID and are therefore updated, not
                            // inserted, on save.
                            dtInventory = DB.GetData(Query + " where inv.Recordid in (" + challan.Trim() + ") order by inv.recordid asc");
                            dgvRecords.ItemsSource = ClsGeneral.modifyTable(dtInventory, false).DefaultView;
                            dgvWidthSetting();
                        }
                    }
                    // Focus moves to the bill number whether or not anything was picked.
                    txtBillNo.Focus();
                    txtBillNo.SelectAll();
                }
            }
            catch (Exception ex)
            {
                Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("PurchaseChalan", "Supplier_Press", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Fills the entry line for a newly picked item: it refreshes the item's stock through
        /// RXP_UpdateQTYInHand, loads the master row with its unit, type and category names, and
        /// then prefers the values of the item's latest purchase over the master ones.
        /// </summary>
        private void getDrugDetails(string DrugID)
        {
            try
            {
                // An empty or non-numeric id is refused with a message and focus back on the item
                // box.
                if (ClsGeneral.IsNumeric(DrugID.Trim()) && DrugID.Trim() != "")
                {
                    DB.GetData("RXP_UpdateQTYInHand", "@DrugID", DrugID);
                    DataTable dtDrugBasic = DB.GetData("select dr.recordid as 'DrugID',mu.Description as 'Unit',iTy.Description as 'ItemType', " +
                    " iCa.Description as 'Category',dr.* from rx_drug dr " +
                    " left outer join rx_master mu on mu.recordid=dr.unit " +
                    " left outer join rx_master iTy on iTy.recordid=dr.itemtype " +
                    " left outer join rx_master iCa on iCa.recordid=dr.itemcategory " +
                    " where dr.recordid='" + DrugID.Trim() + "'");

                    if (dtDrugBasic.Rows.Count > 0)
                    {
                        // The latest purchase is the RX_InventoryMgmt row for this drug with
                        // InventoryType purchase, in any letter case, and the highest recordid.
                        DataTable dtLastPurchase = DB.GetData("select top 1 inv.Recordid,inv.DrugID,dr.ItemNumber,dr.ItemName,isnull(Batch,'0') as 'Batch', " +
                        " inv.Expiry as 'Expiry',isnull(inv.QtyIn,'0') as 'Qty', isnull(inv.FQty,'0') as 'FQty',isnull(inv.MRP,'0.00') as 'MRP', " +
                        " isnull(inv.PurchaseRate,'0.00') as 'PurchaseRate',isnull(inv.Discount,'0') as 'Discount', " +
                        " isnull(inv.VAT,'0.00') as 'VAT',isnull(inv.NetAmt,'0.00') as 'NetAmt' from RX_InventoryMgmt inv  " +
                        " left join rx_drug dr on dr.recordid=inv.drugid " +
                        " where lower(isnull(inv.InventoryType,''))='purchase'  and inv.drugid='" + DrugID.Trim() + "' order by inv.recordid desc");

                        if (dtLastPurchase.Rows.Count > 0)
                        {
                            txtBatch.Text = dtLastPurchase.Rows[0]["Batch"].ToString().Trim();
                            // An expiry whose handling throws falls back to the default expiry.
                            try
                            {
                                SetEditExpiry(dtLastPurchase.Rows[0]["Expiry"].ToString().Trim());
                            }
                            catch
                            {
                                defaultExpiry();
                            }
                            txtDiscount.Text = dtLastPurchase.Rows[0]["Discount"].ToString().Trim();
                            txtPurchaseRate.Text = dtLastPurchase.Rows[0]["PurchaseRate"].ToString().Trim();
                            txtMRP.Text = dtLastPurchase.Rows[0]["MRP"].ToString().Trim();
                            // Stores the markup of the loaded MRP over the loaded rate, used later
                            // when the rate is typed again.
                            DifferncePercent = getDiffPercent(txtPurchaseRate.Text.Trim(), txtMRP.Text.Trim()).ToString();
                        }
                        else
                        {
                            txtBatch.Text = "";
                            defaultExpiry();
                            // Without purchase history the batch is blank, and the discount is the
                            // master FixedDiscount only when the master Discount flag is 1,
                            // otherwise 0.
                            if (dtDrugBasic.Rows[0]["Discount"].ToString().Trim() == "1")
                            {
                                txtDiscount.Text = dtDrugBasic.Rows[0]["FixedDiscount"].ToString().Trim();
                            }
                            else
                            {
                                txtDiscount.Text = "0";
                            }
                            txtPurchaseRate.Text = dtDrugBasic.Rows[0]["PurchaseRate"].ToString().Trim();
                            txtMRP.Text = dtDrugBasic.Rows[0]["MRP"].ToString().Trim();
                            DifferncePercent = getDiffPercent(txtPurchaseRate.Text.Trim(), txtMRP.Text.Trim()).ToString();
                        }
                        // The picked item is published to GlobalData, and ResetItemInsertField
                        // clears it again.
                        GlobalData.GlobalVariables.DrugRID = DrugID.Trim();
                        GlobalData.GlobalVariables.DrugName = dtDrugBasic.Rows[0]["ItemName"].ToString().Trim();
                        // VAT always comes from the master, even when the other values come from
                        // the last purchase.
                        txtVat.Text = dtDrugBasic.Rows[0]["VAT"].ToString().Trim();
                        Pack = 0;
                        ItemSize = 0;
                        // Pack and Size each fall back to 1 when empty, non-numeric or zero, so
                        // they never turn a quantity into zero.
                        if (ClsGeneral.IsNonZeroNumeric(dtDrugBasic.Rows[0]["Pack"].ToString().Trim()))
                            Pack = Convert.ToDouble(dtDrugBasic.Rows[0]["Pack"].ToString().Trim());
                        else
                            Pack = 1;
                        if (ClsGeneral.IsNonZeroNumeric(dtDrugBasic.Rows[0]["Size"].ToString().Trim()))
                            ItemSize = Convert.ToDouble(dtDrugBasic.Rows[0]["Size"].ToString().Trim());
                        else
                            ItemSize = 1;

                        txtBatch.Focus();
                        txtBatch.SelectAll();
                    }
                    else
                    {
                        Validation.v.MsgBox("Drug Not Found...");
                        txtItemSku.TextBox1.Focus();
                        txtItemSku.TextBox1.SelectAll();
                    }
                }
                else
                {
                    Validation.v.MsgBox("Invalid Input...");
                    txtItemSku.TextBox1.Focus();
                    txtItemSku.TextBox1.SelectAll();
                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("PurchaseChalan", "getDrugDetails", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
                txtItemSku.TextBox1.Focus();
                txtItemSku.TextBox1.SelectAll();
            }
        }

        /// <summary>
        /// Loads a grid row back into the entry fields for editing. With RowIndex above -1 the
        /// values are read from that row's realized cells; with -1 only discount, VAT, rate and MRP
        /// come from the drug master. In both cases Pack, ItemSize and the GlobalData item are set
        /// from the master.
        /// </summary>
        private void getDgvDetails(string DrugID, int RowIndex)
        {
            try
            {
                if (ClsGeneral.IsNumeric(DrugID.Trim()) && DrugID.Trim() != "")
                {
                    DataTable dtDrugBasic = DB.GetData("select dr.recordid as 'DrugID',mu.Description as 'Unit',iTy.Description as 'ItemType', " +
                        " iCa.Description as 'Category',dr.* from rx_drug dr " +
                        " left outer join rx_master mu on mu.recordid=dr.unit " +
                        " left outer join rx_master iTy on iTy.recordid=dr.itemtype " +
                        " left outer join rx_master iCa on iCa.recordid=dr.itemcategory " +
                        " where dr.recordid='" + DrugID.Trim() + "'");

                    if (dtDrugBasic.Rows.Count > 0)
                    {
                        if (RowIndex > -1)
                        {
                            // The row is made current before the grid is asked for its container;
                            // a row without a realized container leaves the entry fields
                            // unchanged.
                            dgvRecords.CurrentItem = dgvRecords.Items[RowIndex];
                            DataRow dgvRow = dgvRecords.GetContainerFromItem(dgvRecords.CurrentItem) as DataRow;
                            if (dgvRow != null)
                            {
                                txtItemSku.TextBox1.Text = ((ContentControl)dgvRow.Cells["ItemName"]).Content.ToString().Trim();
                                txtItemSku.TextBox1.Tag = ((ContentControl)dgvRow.Cells["DrugID"]).Content.ToString().Trim();
                                txtBatch.Text = ((ContentControl)dgvRow.Cells["Batch"]).Content.ToString().Trim();
                                // An expiry that ClsGeneral.IsValidateDate rejects is replaced by
                                // the default expiry.
                                if (ClsGeneral.IsValidateDate(((ContentControl)dgvRow.Cells["Expiry"]).Content.ToString().Trim()))
                                {
                                    SetEditExpiry(((ContentControl)dgvRow.Cells["Expiry"]).Content.ToString().Trim());
                                }
                                else
                                {
                                    defaultExpiry();
                                }
                                txtQty.Text = ((ContentControl)dgvRow.Cells["Qty"]).Content.ToString().Trim();
                                txtFqty.Text = ((ContentControl)dgvRow.Cells["FQty"]).Content.ToString().Trim();
                                txtMRP.Text = ((ContentControl)dgvRow.Cells["MRP"]).Content.ToString().Trim();
                                txtPurchaseRate.Text = ((ContentControl)dgvRow.Cells["PurchaseRate"]).Content.ToString().Trim();
                                txtDiscount.Text = ((ContentControl)dgvRow.Cells["Discount"]).Content.ToString().Trim();
                                txtVat.Text = ((ContentControl)dgvRow.Cells["VAT"]).Content.ToString().Trim();
                                txtNetAmt.Text = ((ContentControl)dgvRow.Cells["NetAmt"]).Content.ToString().Trim();
                                txtQty.Focus();
                                txtQty.SelectAll();
                            }
                        }
                        else
                        {
                            txtDiscount.Text = dtDrugBasic.Rows[0]["Discount"].ToString().Trim();
                            txtVat.Text = dtDrugBasic.Rows[0]["VAT"].ToString().Trim();
                            txtPurchaseRate.Text = dtDrugBasic.Rows[0]["PurchaseRate"].ToString().Trim();
                            txtMRP.Text = dtDrugBasic.Rows[0]["MRP"].ToString().Trim();

                            txtBatch.Focus();
                            txtBatch.SelectAll();
                        }
                        GlobalData.GlobalVariables.DrugRID = DrugID.Trim();
                        GlobalData.GlobalVariables.DrugName = dtDrugBasic.Rows[0]["ItemName"].ToString().Trim();
                        Pack = 0;
                        ItemSize = 0;
                        if (ClsGeneral.IsNonZeroNumeric(dtDrugBasic.Rows[0]["Pack"].ToString().Trim()))
                            Pack = Convert.ToDouble(dtDrugBasic.Rows[0]["Pack"].ToString().Trim());
                        else
                            Pack = 1;
                        if (ClsGeneral.IsNonZeroNumeric(dtDrugBasic.Rows[0]["Size"].ToString().Trim()))
                            ItemSize = Convert.ToDouble(dtDrugBasic.Rows[0]["Size"].ToString().Trim());
                        else
                            ItemSize = 1;

                        // While editing a saved bill the item box is disabled, so an edited line
                        // keeps its item.
                        if (EditBillNo.Trim() != "" && PageOpenMode == 2)
                        {
                            txtItemSku.TextBox1.IsEnabled = false;
                        }
                        else
                        {
                            txtItemSku.TextBox1.IsEnabled = true;
                            txtQty.IsEnabled = true;
                        }
                    }
                    else
                    {
                        Validation.v.MsgBox("Invalid Record...");
                    }
                }
                else
                {
                    Validation.v.MsgBox("Invalid Record...");
                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("PurchaseChalan", "getDrugDetails", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Commits the entry line to the grid, either as a new top row when IsAdd is true or by
        /// overwriting the cells of row RowIndex. It relies on CalculateNetAmount having just run,
        /// because the amounts it copies are only set there. The parameter IsAdd hides the field of
        /// the same name; the finally block resets the field and EditRowIndex so the next entry is
        /// an add.
        /// </summary>
        private bool AddItemToList(bool IsAdd, int RowIndex)
        {
            try
            {
                if (!FieldValidation())
                    return false;
                // Expiry and today are both turned into month counts from two-digit years: an
                // expiry in month 2 of the next year, entered in month 10, gives (Y + 1) * 12 + 2
                // - (Y * 12 + 10) = 4.
                int FinalExpiryMonth = (Convert.ToInt32(txtExpYear.Text.Trim()) * 12) + Convert.ToInt32(txtExpMonth.Text.Trim());
                int CurrentMonth = (Convert.ToInt32(DateTime.Now.ToString("yy").Trim()) * 12) + DateTime.Now.Month;
                int MonthDifference = FinalExpiryMonth - CurrentMonth;

                // Fewer than six months to expiry need a password through VerifyCredential; when
                // its resp is false the line is refused and focus goes to the expiry year.
                if (MonthDifference < 6)
                {
                    objVerifyCredential = new VerifyCredential();
                    objVerifyCredential.txtPassword.Focus();
                    objVerifyCredential.txtPassword.SelectAll();
                    var x = objVerifyCredential.FindName("lblVerify") as Label;
                    x.Content = "Verify Password for Expiry Less than 6 Month ....";
                    x.Foreground = System.Windows.Media.Brushes.Blue;
                    ClsGeneral.BackGroundPopup(objVerifyCredential);
                    if (objVerifyCredential.resp == false)
                    {
                        Validation.v.MsgBox("Invalid Expiry Year....");
                        txtExpYear.Focus();
                        txtExpYear.SelectAll();
                        return false;
                    }
                }
                
                // Pack and ItemSize are raised to 1 when zero, so they never zero the quantity.
                if (Pack == 0)
                    Pack = 1;
                if (ItemSize == 0)
                    ItemSize = 1;
                // The stock quantity counts free quantity too: Qty 10, FQty 2, Pack 10 and
                // ItemSize 1 give (10 + 2) * 10 * 1 = 120, stored in TotalQty.
                TotalItemQty = 0;
                if (ClsGeneral.IsNonZeroNumeric(txtQty.Text.Trim()))
                    TotalItemQty += Convert.ToDouble(txtQty.Text.Trim());
                if (ClsGeneral.IsNonZeroNumeric(txtFqty.Text.Trim()))
                    TotalItemQty += Convert.ToDouble(txtFqty.Text.Trim());
                TotalItemQty = TotalItemQty * Pack * ItemSize;

                if (IsAdd)
                {
                    try
                    {
                        // The table is rebuilt from the grid first, so cell values written by
                        // earlier edits go into the new table; if that fails the current
                        // dtInventory is used.
                        if (dgvRecords.ItemsSource != null)
                        {
                            if (dgvRecords.Items.Count > 0)
                            {
                                dtInventory = ClsGeneral.DataViewAsDataTable(dgvRecords);
                            }
                        }
                    }
                    catch
                    {
                    }
                    // RecordID and Updated stay empty, so btnSave_Click inserts this line as a new
                    // record.
                    System.Data.DataRow dr = dtInventory.NewRow();
                    dr["RecordID"] = "";
                    dr["Updated"] = "";
                    dr["DrugID"] = txtItemSku.TextBox1.Tag.ToString().Trim();
                    dr["ItemName"] = txtItemSku.TextBox1.Text.ToUpper();
                    dr["Batch"] = txtBatch.Text.Trim();
                    dr["Expiry"] = txtExpMonth.Text.Trim() + "/" + txtExpYear.Text.Trim();
                    dr["Unit"] = string.Format("{0:0.00}", Unit);
                    dr["Ptrate"] = string.Format("{0:0.00}", Prate);
                    dr["Qty"] = txtQty.Text.Trim();
                    dr["FQty"] = txtFqty.Text.Trim();
                    dr["TotalQty"] = string.Format("{0:0.00}", Convert.ToDouble(TotalItemQty));
                    dr["MRP"] = txtMRP.Text.Trim();
                    dr["PurchaseRate"] = txtPurchaseRate.Text.Trim();
                    dr["Discount"] = txtDiscount.Text.Trim();
                    dr["DiscountAmt"] = string.Format("{0:0.00}", DiscountAmount);
                    dr["VAT"] = txtVat.Text.Trim();
                    dr["VATAmt"] = string.Format("{0:0.00}", VATAmount);
                    dr["SC"] = txtScInfo.Text.Trim();
                    dr["ScAmt"] = string.Format("{0:0.00}", AdditionalTaxAmt);
                    dr["NetAmt"] = txtNetAmt.Text.Trim();

                    // Inserting at index 0 puts the newest line at the top, which is the row
                    // DoRow3 saves to the temp table.
                    dtInventory.Rows.InsertAt(dr, 0);
                    dtInventory.AcceptChanges();
                    dgvRecords.ItemsSource = dtInventory.DefaultView;
                    // This also clears the entry fields and queues new totals.
                    dgvWidthSetting();
                    // Each item gets a DoRow3 callback at ApplicationIdle, when row containers
                    // exist; with counter reset to 0, only the first callback writes to the temp
                    // table.
                    counter = 0;
                    foreach (var item in dgvRecords.Items)
                    {
                        Dispatcher.BeginInvoke(new Action<Object>(DoRow3), System.Windows.Threading.DispatcherPriority.ApplicationIdle, item);
                    }
                }
                else
                {
                    // The edit path writes straight into the realized cells of the chosen row and
                    // unticks its Select cell; when the row has no container nothing changes and
                    // the entry fields stay filled.
                    dgvRecords.CurrentItem = dgvRecords.Items[RowIndex];
                    DataRow dgvRow = dgvRecords.GetContainerFromItem(dgvRecords.CurrentItem) as DataRow;
                    if (dgvRow != null)
                    {
                        ((ContentControl)dgvRow.Cells["DrugID"]).Content = txtItemSku.TextBox1.Tag.ToString().Trim();
                        ((ContentControl)dgvRow.Cells["ItemName"]).Content = txtItemSku.TextBox1.Text.ToUpper();
                        ((ContentControl)dgvRow.Cells["Batch"]).Content = txtBatch.Text.Trim();
                        ((ContentControl)dgvRow.Cells["Expiry"]).Content = txtExpMonth.Text.Trim() + "/" + txtExpYear.Text.Trim();
                        ((ContentControl)dgvRow.Cells["Unit"]).Content = string.Format("{0:0.00}", Unit);
                        ((ContentControl)dgvRow.Cells["Ptrate"]).Content = string.Format("{0:0.00}", Prate);
                        ((ContentControl)dgvRow.Cells["Qty"]).Content = txtQty.Text.Trim();
                        ((ContentControl)dgvRow.Cells["FQty"]).Content = txtFqty.Text.Trim();
                        ((ContentControl)dgvRow.Cells["TotalQty"]).Content = string.Format("{0:0.00}", Convert.ToDouble(TotalItemQty));
                        ((ContentControl)dgvRow.Cells["MRP"]).Content = txtMRP.Text.Trim();
                        ((ContentControl)dgvRow.Cells["PurchaseRate"]).Content = txtPurchaseRate.Text.Trim();
                        ((ContentControl)dgvRow.Cells["Discount"]).Content = txtDiscount.Text.Trim();
                        ((ContentControl)dgvRow.Cells["DiscountAmt"]).Content = string.Format("{0:0.00}", DiscountAmount);
                        ((ContentControl)dgvRow.Cells["VAT"]).Content = txtVat.Text.Trim();
                        ((ContentControl)dgvRow.Cells["VATAmt"]).Content = string.Format("{0:0.00}", VATAmount);
                        ((ContentControl)dgvRow.Cells["SC"]).Content = txtScInfo.Text.Trim();
                        ((ContentControl)dgvRow.Cells["ScAmt"]).Content = string.Format("{0:0.00}", AdditionalTaxAmt);
                        ((ContentControl)dgvRow.Cells["NetAmt"]).Content = txtNetAmt.Text.Trim();
                        ((ContentControl)dgvRow.Cells["Select"]).Content = false;
                        // Only the edit path clears the entry fields here; the add path has them
                        // cleared by dgvWidthSetting.
                        ResetItemInsertField();
                    }
                }
                // Totals are queued again on both paths, and the item box is enabled again in case
                // edit mode disabled it.
                GetTotalField();
                txtItemSku.TextBox1.IsEnabled = true;
                return true;
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("PurchaseChalan", "AddItemToList", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
                return false;
            }
            finally
            {
                EditRowIndex = -1;
                IsAdd = true;
            }
        }

        /// <summary>
        /// Dispatcher callback queued by AddItemToList once for each grid item. Only the first
        /// callback after counter is reset saves its row, which is the new line at index 0; counter
        /// grows on every call, so when the first item has no container, no row is saved for this
        /// add.
        /// </summary>
        private void DoRow3(object item)
        {
            DataRow dgvRow = dgvRecords.GetContainerFromItem(item) as DataRow;
            if (dgvRow != null)
            {
                if (counter == 0)
                {
                    AddTempData(dgvRow);
                }
            }
            counter++;
        }

        private void AddTempData(DataRow Dgvdr)
        {
            try
            {
                // Writes one grid row plus the current header, meaning challan number, supplier id
                // and name, user and computer, into temp_InventoryMgmtInsert with tType PC, which
                // the load restore reads back. Single quotes are stripped from the values, SNo is
                // the grid's current item count, ItemNumber is always 0, and any failure is
                // swallowed.
                DB.GetData("insert into temp_InventoryMgmtInsert(SNo,RecordID,Updated,Challan,DrugID,ItemNumber,ItemName,Batch,Expiry, "
                    + " Unit,Ptrate,Qty,FQty,TotalQty,MRP,PurchaseRate,Discount,DiscountAmt,VAT,VATAmt,SC,ScAmt,NetAmt,ComputerID, "
                    + " UserID,POBillNo,VendorID,VendorName,tType) values("
                    + "'" + dgvRecords.Items.Count + "','" + ((ContentControl)Dgvdr.Cells["RecordID"]).Content.ToString().Replace("'", "").Trim() + "',"
                    + "'" + ((ContentControl)Dgvdr.Cells["Updated"]).Content.ToString().Replace("'", "").Trim() + "',"
                    + "'" + ((ContentControl)Dgvdr.Cells["Challan"]).Content.ToString().Replace("'", "").Trim() + "',"
                    + "'" + ((ContentControl)Dgvdr.Cells["DrugID"]).Content.ToString().Replace("'", "").Trim() + "','0',"
                    + "'" + ((ContentControl)Dgvdr.Cells["ItemName"]).Content.ToString().Replace("'", "").Trim() + "',"
                    + "'" + ((ContentControl)Dgvdr.Cells["Batch"]).Content.ToString().Replace("'", "").Trim() + "',"
                    + "'" + ((ContentControl)Dgvdr.Cells["Expiry"]).Content.ToString().Replace("'", "").Trim() + "',"
                    + "'" + ((ContentControl)Dgvdr.Cells["Unit"]).Content.ToString().Replace("'", "").Trim() + "',"
                    + "'" + ((ContentControl)Dgvdr.Cells["Ptrate"]).Content.ToString().Replace("'", "").Trim() + "',"
                    + "'" + ((ContentControl)Dgvdr.Cells["Qty"]).Content.ToString().Replace("'", "").Trim() + "',"
                    + "'" + ((ContentControl)Dgvdr.Cells["FQty"]).Content.ToString().Replace("'", "").Trim() + "',"
                    + "'" + ((ContentControl)Dgvdr.Cells["TotalQty"]).Content.ToString().Replace("'", "").Trim() + "',"
                    + "'" + ((ContentControl)Dgvdr.Cells["MRP"]).Content.ToString().Replace("'", "").Trim() + "',"
                    + "'" + ((ContentControl)Dgvdr.Cells["PurchaseRate"]).Content.ToString().Replace("'", "").Trim() + "',"
                    + "'" + ((ContentControl)Dgvdr.Cells["Discount"]).Content.ToString().Replace("'", "").Trim() + "',"
                    + "'" + ((ContentControl)Dgvdr.Cells["DiscountAmt"]).Content.ToString().Replace("'", "").Trim() + "',"
                    + "'" + ((ContentControl)Dgvdr.Cells["VAT"]).Content.ToString().Replace("'", "").Trim() + "',"
                    + "'" + ((ContentControl)Dgvdr.Cells["VATAmt"]).Content.ToString().Replace("'", "").Trim() + "',"
                    + "'" + ((ContentControl)Dgvdr.Cells["SC"]).Content.ToString().Replace("'", "").Trim() + "',"
                    + "'" + ((ContentControl)Dgvdr.Cells["ScAmt"]).Content.ToString().Replace("'", "").Trim() + "',"
                    + "'" + ((ContentControl)Dgvdr.Cells["NetAmt"]).Content.ToString().Replace("'", "").Trim() + "',"
                    + "'" + GlobalData.GlobalVariables.ComputerID.Replace("'", "").Trim()
                    + "','" + GlobalData.GlobalVariables.RPHRecordID.Replace("'", "").Trim()
                    + "','" + txtChallanNo.Text.Replace("'", "").Trim()
                    + "','" + txtSupplier.TextBox1.Tag.ToString().Trim()
                    + "','" + txtSupplier.TextBox1.Text.Replace("'", "").Trim()
                    + "','PC')");
            }
            catch
            {
            }
        }

        /// <summary>
        /// Works out the line amounts once FieldValidation passes: quantity times pack times rate,
        /// less discount, plus VAT. Qty 10, Pack 1, rate 5, discount 10 and VAT 5 give 50, then 50
        /// - 5 = 45, then 45 + 2.25 = 47.25, written to txtNetAmt as 47.25. It returns false when
        /// validation fails or a conversion throws.
        /// </summary>
        private bool CalculateNetAmount()
        {
            try
            {
                if (!FieldValidation())
                    return false;
                // All results are zeroed first, so an empty or zero field adds nothing instead of
                // a value left from an earlier line.
                TotalItemQty = 0;
                NetAmount = 0;
                Discount = 0;
                VAT = 0;
                DiscountAmount = 0;
                VATAmount = 0;
                AdditionalTaxAmt = 0;
                if (Pack == 0)
                    Pack = 1;
                if (ItemSize == 0)
                    ItemSize = 1;
                if (ClsGeneral.IsNonZeroNumeric(txtQty.Text.Trim()))
                    TotalItemQty += Convert.ToDouble(txtQty.Text.Trim());
                if (ClsGeneral.IsNonZeroNumeric(txtPurchaseRate.Text.Trim()))
                    NetAmount = Convert.ToDouble(txtPurchaseRate.Text.Trim());
                if (ClsGeneral.IsNonZeroNumeric(txtDiscount.Text.Trim()))
                    Discount = Convert.ToDouble(txtDiscount.Text.Trim());
                if (ClsGeneral.IsNonZeroNumeric(txtVat.Text.Trim()))
                    VAT = Convert.ToDouble(txtVat.Text.Trim());
                if (ClsGeneral.IsNonZeroNumeric(txtScInfo.Text.ToString().Trim()))
                    AdditionalTaxAmt = Convert.ToDouble(txtScInfo.Text.ToString().Trim());
                // Here the quantity is scaled by Pack only and free quantity is not counted,
                // unlike the stock quantity AddItemToList computes.
                Unit = Pack * ItemSize;
                TotalItemQty = TotalItemQty * Pack;
                Prate = NetAmount;
                NetAmount = (TotalItemQty * NetAmount);
                if (Discount != 0)
                {
                    // The discount is a percent of the gross amount, and VAT is then a percent of
                    // the amount after discount.
                    DiscountAmount = NetAmount * (Discount / 100);
                    NetAmount = NetAmount - DiscountAmount;
                }
                if (VAT != 0)
                {
                    VATAmount = NetAmount * (VAT / 100);
                    NetAmount = NetAmount + VATAmount;
                }
                // The additional tax is a percent of the VAT amount and is not added to the net
                // amount; with txtScInfo 2 and VAT amount 2.25 it is 2.25 * 2 / 100 = 0.045, and
                // without VAT or percent it is 0.
                if (VATAmount != 0 && AdditionalTaxAmt != 0)
                {
                    AdditionalTaxAmt = VATAmount * AdditionalTaxAmt /100;
                }
                else AdditionalTaxAmt = 0;
                // Prate becomes the net amount per unit, so 47.25 over 10 units gives 4.725; when
                // the net amount is zero it stays the plain rate.
                if (NetAmount != 0)
                {
                    Prate = NetAmount / TotalItemQty;
                }
                txtNetAmt.Text = string.Format("{0:0.00}", Convert.ToDouble(NetAmount));
                return true;
            }
            catch (Exception ex)
            {
                // On a failed conversion the net amount shows 0.00, and the error is logged and
                // shown.
                txtNetAmt.Text = "0.00";
                Errorlog.WriteError("PurchaseChalan", "CalculateNetAmount", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Resets only the VAT and net totals to 0.00; the discount and additional tax totals keep
        /// their text.
        /// </summary>
        private void ResetSumInfoField()
        {
            try
            {
                txtTotalVATAmount.Text = "0.00";
                txtTotalNetAmt.Text = "0.00";
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryPurchase", "ResetInfoField", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Recomputes the grid totals. The running totals are zeroed here and each item gets a
        /// DoRow2 callback at ApplicationIdle, so the totals on screen change once per callback and
        /// reach their final value after the last one. A grid without ItemsSource only resets the
        /// VAT and net totals.
        /// </summary>
        private void GetTotalField()
        {
            try
            {
                if (dgvRecords.ItemsSource == null)
                {
                    ResetSumInfoField();
                }
                else
                {
                    TotalDiscount = 0;
                    TotalVAT = 0;
                    TotalNetAmt = 0;
                    TotalScAmt = 0;
                    foreach (var item in dgvRecords.Items)
                    {
                        Dispatcher.BeginInvoke(new Action<Object>(DoRow2), System.Windows.Threading.DispatcherPriority.ApplicationIdle, item);
                    }
                }

                // The memory flush runs on both paths, before any queued callback has run.
                MemoryManagement.FlushMemory();
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("PurchaseChalan", "GetTotalField", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Adds one grid row's discount, VAT, additional tax and net amounts to the running totals
        /// and rewrites all four totals and the item count. Non-numeric cells add nothing; rows
        /// with net 47.25 and 10.00 show 47.25 after the first callback and 57.25 after the second.
        /// A row without a container adds nothing but still refreshes the labels.
        /// </summary>
        private void DoRow2(object item)
        {
            DataRow dgvRow = dgvRecords.GetContainerFromItem(item) as DataRow;
            if (dgvRow != null)
            {
                if (ClsGeneral.IsNumeric(((ContentControl)dgvRow.Cells["DiscountAmt"]).Content.ToString().Trim()))
                {
                    TotalDiscount += Convert.ToDouble(((ContentControl)dgvRow.Cells["DiscountAmt"]).Content.ToString());
                }
                if (ClsGeneral.IsNumeric(((ContentControl)dgvRow.Cells["VATAmt"]).Content.ToString().Trim()))
                {
                    TotalVAT += Convert.ToDouble(((ContentControl)dgvRow.Cells["VATAmt"]).Content.ToString());
                }
                if (ClsGeneral.IsNumeric(((ContentControl)dgvRow.Cells["ScAmt"]).Content.ToString().Trim()))
                {
                    TotalScAmt += Convert.ToDouble(((ContentControl)dgvRow.Cells["ScAmt"]).Content.ToString());
                }
                if (ClsGeneral.IsNumeric(((ContentControl)dgvRow.Cells["NetAmt"]).Content.ToString().Trim()))
                {
                    TotalNetAmt += Convert.ToDouble(((ContentControl)dgvRow.Cells["NetAmt"]).Content.ToString());
                }
            }
            txtTotalDiscount.Text = string.Format("{0:0.00}", TotalDiscount);
            txtTotalScAmt.Text = string.Format("{0:0.00}", TotalScAmt);
            txtTotalVATAmount.Text = string.Format("{0:0.00}", TotalVAT);
            txtTotalNetAmt.Text = string.Format("{0:0.00}", TotalNetAmt);
            lblTotalRecord.Content = "Total No of Items : " + dgvRecords.Items.Count.ToString().Trim();
        }

        /// <summary>
        /// Checks the entry line in screen order and stops at the first problem, with a message and
        /// focus on that field. Item, batch, expiry, quantity, MRP, purchase rate and discount are
        /// checked, in that order. It also rewrites fields: free quantity that is non-numeric or
        /// zero becomes 0.00, and a non-numeric discount becomes 0.
        /// </summary>
        private bool FieldValidation()
        {
            try
            {
                // Both the text and a non-empty, non-zero Tag are needed, so typed text without a
                // picked item fails.
                if (txtItemSku.TextBox1.Text.Trim() == "" || txtItemSku.TextBox1.Tag.ToString().Trim() == "" || txtItemSku.TextBox1.Tag.ToString().Trim() == "0")
                {
                    Validation.v.MsgBox("Invalid Item...");
                    txtItemSku.TextBox1.Focus();
                    txtItemSku.TextBox1.SelectAll();
                    return false;
                }
                if (txtBatch.Text.Trim() == "")
                {
                    Validation.v.MsgBox("Invalid Batch...");
                    txtBatch.Focus();
                    txtBatch.SelectAll();
                    return false;
                }

                if (!ExpiryValidation())
                    return false;

                // The quantity must be a non-zero number and then also greater than zero.
                if (!(ClsGeneral.IsNonZeroNumeric(txtQty.Text.Trim())))
                {
                    Validation.v.MsgBox("Invalid Qty...");
                    txtQty.Focus();
                    txtQty.SelectAll();
                    return false;
                }
                if (Convert.ToDouble(txtQty.Text.Trim()) <= 0)
                {
                    Validation.v.MsgBox("Invalid Qty...");
                    txtQty.Focus();
                    txtQty.SelectAll();
                    return false;
                }
                if (!ClsGeneral.IsNumeric(txtFqty.Text.Trim()))
                {
                    txtFqty.Text = "0.00";
                }
                if (!ClsGeneral.IsNonZeroNumeric(txtFqty.Text.Trim()))
                {
                    txtFqty.Text = "0.00";
                }
                if (Convert.ToDouble(txtQty.Text.Trim()) < 0)
                {
                    Validation.v.MsgBox("Invalid Qty...");
                    txtFqty.Focus();
                    txtFqty.SelectAll();
                    return false;
                }

                // The MRP must be a non-zero number greater than zero, and the purchase rate
                // likewise.
                if (!(ClsGeneral.IsNonZeroNumeric(txtMRP.Text.Trim())))
                {
                    Validation.v.MsgBox("Invalid MRP...");
                    txtMRP.Focus();
                    txtMRP.SelectAll();
                    return false;
                }
                if (Convert.ToDouble(txtMRP.Text.Trim()) <= 0)
                {
                    Validation.v.MsgBox("Invalid MRP...");
                    txtMRP.Focus();
                    txtMRP.SelectAll();
                    return false;
                }
                if (!(ClsGeneral.IsNonZeroNumeric(txtPurchaseRate.Text.Trim())))
                {
                    Validation.v.MsgBox("Invalid Purchase Rate...");
                    txtPurchaseRate.Focus();
                    txtPurchaseRate.SelectAll();
                    return false;
                }
                if (Convert.ToDouble(txtPurchaseRate.Text.Trim()) <= 0)
                {
                    Validation.v.MsgBox("Invalid Purchase Rate...");
                    txtPurchaseRate.Focus();
                    txtPurchaseRate.SelectAll();
                    return false;
                }
                // The purchase rate may equal the MRP but not exceed it, so rate 12 with MRP 10 is
                // refused.
                if (Convert.ToDouble(txtPurchaseRate.Text.Trim()) > Convert.ToDouble(txtMRP.Text.Trim()))
                {
                    Validation.v.MsgBox("Purchase Rate should be less or equal to MRP...");
                    txtPurchaseRate.Focus();
                    txtPurchaseRate.SelectAll();
                    return false;
                }
                if (!(ClsGeneral.IsNumeric(txtDiscount.Text.Trim())))
                {
                    txtDiscount.Text = "0";
                }
                // A negative discount is refused; zero is allowed.
                if (Convert.ToDouble(txtDiscount.Text.Trim()) < 0)
                {
                    Validation.v.MsgBox("Invalid Discount...");
                    txtDiscount.Focus();
                    txtDiscount.SelectAll();
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                // An exception inside any check is logged and makes the method return false
                // without a message.
                Errorlog.WriteError("InventoryPurchase", "FieldValidation", ex.Message, ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Accepts an expiry only when the month is exactly two digits from 01 to 12 and the year
        /// is exactly two digits and not below the current two-digit year. Within the current year,
        /// a month before the current month is refused: with the clock at month 06, 05 is refused
        /// and 06 accepted. Each failure shows a message and focuses the failing box.
        /// </summary>
        private bool ExpiryValidation()
        {
            try
            {
                // Month 7 must therefore be typed as 07; 7 fails the length rule and 13 fails the
                // range rule.
                if (!(ClsGeneral.IsNonZeroNumeric(txtExpMonth.Text.Trim())))
                {
                    Validation.v.MsgBox("Invalid Expiry Month....");
                    txtExpMonth.Focus();
                    txtExpMonth.SelectAll();
                    return false;
                }
                if (txtExpMonth.Text.Trim().Length != 2)
                {
                    Validation.v.MsgBox("Invalid Expiry Month....");
                    txtExpMonth.Focus();
                    txtExpMonth.SelectAll();
                    return false;
                }
                if (Convert.ToInt32(txtExpMonth.Text.Trim()) > 12 || Convert.ToInt32(txtExpMonth.Text.Trim()) < 1)
                {
                    Validation.v.MsgBox("Invalid Expiry Month....");
                    txtExpMonth.Focus();
                    txtExpMonth.SelectAll();
                    return false;
                }
                if (!(ClsGeneral.IsNonZeroNumeric(txtExpYear.Text.Trim())))
                {
                    Validation.v.MsgBox("Invalid Expiry Year....");
                    txtExpYear.Focus();
                    txtExpYear.SelectAll();
                    return false;
                }
                if (txtExpYear.Text.Trim().Length != 2)
                {
                    Validation.v.MsgBox("Invalid Expiry Year....");
                    txtExpYear.Focus();
                    txtExpYear.SelectAll();
                    return false;
                }
                if (Convert.ToInt32(txtExpYear.Text.Trim()) < Convert.ToInt32(DateTime.Now.ToString("yy").Trim()))
                {
                    Validation.v.MsgBox("Invalid Expiry Year....");
                    txtExpYear.Focus();
                    txtExpYear.SelectAll();
                    return false;
                }
                // The month rule only bites when the year equals the current year, since an
                // earlier year was already refused above.
                if (Convert.ToInt32(txtExpMonth.Text.Trim()) < DateTime.Now.Month && Convert.ToInt32(txtExpYear.Text.Trim()) <= Convert.ToInt32(DateTime.Now.ToString("yy")))
                {
                    Validation.v.MsgBox("Invalid Expiry Year....");
                    txtExpYear.Focus();
                    txtExpYear.SelectAll();
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                // An exception while converting is logged and returns false without a message.
                Errorlog.WriteError("InventoryPurchase", "ExpiryValidation", ex.Message, ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Puts the current month and two-digit year into the expiry boxes; the month is written
        /// without padding, so month 5 appears as 5.
        /// </summary>
        private void defaultExpiry()
        {
            try
            {
                txtExpMonth.Text = DateTime.Now.Month.ToString();
                txtExpYear.Text = DateTime.Now.ToString("yy").Trim();
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryPurchase", "ExpiryValidation", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns the current month and two-digit year as month/year text, or a fixed fallback
        /// string when building it throws.
        /// </summary>
        private string GetdefaultExpiry()
        {
            try
            {
                return DateTime.Now.Month.ToString() + "/" + DateTime.Now.ToString("yy").Trim();
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryPurchase", "ExpiryValidation", ex.Message, ex.StackTrace);
                return "12/20";
            }
        }

        /// <summary>
        /// Splits an expiry stored as month/year on the slash and puts the two parts into the
        /// expiry boxes. An empty value first applies the default expiry. Text without a slash sets
        /// the month box to the whole text, then throws on the missing second part, which is only
        /// logged.
        /// </summary>
        private void SetEditExpiry(string ExpDate)
        {
            try
            {
                ExpDate = ExpDate.Trim();
                if (ExpDate == "")
                {
                    defaultExpiry();
                }
                string[] ListSplitExp = ExpDate.Split('/');
                txtExpMonth.Text = ListSplitExp[0].Trim();
                txtExpYear.Text = ListSplitExp[1].Trim();
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryPurchase", "ExpiryValidation", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Leaving the VAT box switches to the wait cursor when an item is picked, and the finally
        /// block always switches back to the arrow.
        /// </summary>
        private void txtVat_Leave(object sender, RoutedEventArgs e)
        {
            try
            {
                if (ClsGeneral.IsNonZeroNumeric(txtItemSku.TextBox1.Tag.ToString().Trim()) && txtItemSku.TextBox1.Text.Trim() != "")
                {
                    this.Cursor = Cursors.Wait;
                }
            }
            catch (Exception ex)
            {
                txtNetAmt.Focus();
                txtNetAmt.SelectAll();
                Errorlog.WriteError("PurchaseChalan", "GetTotalField", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
            finally
            {
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Enter in the VAT box runs CalculateNetAmount and, when it succeeds, moves focus to the
        /// net amount box; on failure focus stays where validation put it. Other keys return at
        /// once, and both finally blocks restore the arrow cursor.
        /// </summary>
        private void txtVat_KeyPress(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key != Key.Return)
                    return;

                try
                {
                    this.Cursor = Cursors.Wait;
                    if (CalculateNetAmount())
                    {
                        txtNetAmt.Focus();
                        txtNetAmt.SelectAll();
                    }
                }
                catch (Exception ex)
                {
                    txtNetAmt.Focus();
                    txtNetAmt.SelectAll();
                    Errorlog.WriteError("PurchaseChalan", "GetTotalField", ex.Message, ex.StackTrace);
                    Validation.v.MsgBox(ex.Message);
                }
                finally
                {
                    this.Cursor = Cursors.Arrow;
                }
            }
            finally
            {
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Enter in the net amount box commits the line: it recalculates, checks that an edited
        /// saved line does not take back stock already sold, then calls AddItemToList with the
        /// current IsAdd and EditRowIndex. Afterwards the item box shows GlobalData's
        /// DrugSearchSuggestion, whether or not AddItemToList accepted the line.
        /// </summary>
        private void txtNetAmt_KeyPress(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key != Key.Return)
                    return;

                try
                {
                    this.Cursor = Cursors.Wait;

                    // Recalculating here keeps the copied amounts in line with the fields even
                    // when VAT was never confirmed with Enter.
                    if (CalculateNetAmount())
                    {
                        if (CheckQtyAlreadySale(EditRowIndex))
                        {
                            AddItemToList(IsAdd, EditRowIndex);
                            txtItemSku.TextBox1.Text = GlobalData.GlobalVariables.DrugSearchSuggestion;
                            txtItemSku.TextBox1.Focus();
                            txtItemSku.TextBox1.SelectAll();
                        }
                    }
                }
                catch (Exception ex)
                {
                    txtItemSku.TextBox1.Focus();
                    txtItemSku.TextBox1.SelectAll();
                    Errorlog.WriteError("PurchaseChalan", "GetTotalField", ex.Message, ex.StackTrace);
                    Validation.v.MsgBox(ex.Message);
                }
                finally
                {
                    this.Cursor = Cursors.Arrow;
                }
            }
            finally
            {
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Ticks the Select cell of every row that has a container; rows without one are skipped.
        /// </summary>
        private void btnSelectAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvRecords.Items.Count > 0)
                {
                    foreach (var item in dgvRecords.Items)
                    {
                        DataRow dgvRow = dgvRecords.GetContainerFromItem(item) as DataRow;
                        if (dgvRow != null)
                        {
                            ((ContentControl)dgvRow.Cells["Select"]).Content = Convert.ToBoolean("True");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("PurchaseChalan", "CalculateNetAmount", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Clears the Select cell of every row that has a container; rows without one are skipped.
        /// </summary>
        private void btnUnselectAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvRecords.Items.Count > 0)
                {
                    foreach (var item in dgvRecords.Items)
                    {
                        DataRow dgvRow = dgvRecords.GetContainerFromItem(item) as DataRow;
                        if (dgvRow != null)
                        {
                            ((ContentControl)dgvRow.Cells["Select"]).Content = Convert.ToBoolean("False");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("PurchaseChalan", "CalculateNetAmount", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Removes the ticked rows after checking rights key 54. Unsaved rows are dropped from the
        /// grid only. Saved sales-challan rows are detached by setting their BillNo to their own
        /// RecordID. Saved purchase rows are deleted from RX_InventoryMgmt only when stock allows,
        /// with a UserTrack entry and a Deleted_Inventory record; a row that fails a check stays in
        /// the grid with a message.
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            string UserRightStatus = ClsGeneral.GetUserRights("54");
            if (UserRightStatus != "FullAccess" && UserRightStatus != "ReadOnly")
            {
                Validation.v.MsgBox("You are not Authorized. \n\r Please contact your Administrator...");
                txtChallanNo.Focus();
                txtChallanNo.SelectAll();
                return;
            }

            try
            {
                if (dgvRecords.Items.Count > 0)
                {
                    // The items are copied into an ArrayList first, so removing rows from the
                    // table does not disturb the loop.
                    dgvRecords.BeginEdit(true);
                    double QtyInHand = 0;
                    foreach (var item in new System.Collections.ArrayList(dgvRecords.Items))
                    {
                        DataRow dgvRow = dgvRecords.GetContainerFromItem(item) as DataRow;
                        if (dgvRow != null)
                        {
                            try
                            {
                                QtyInHand = 0;
                                // Only rows whose Select cell is true are processed; an error in
                                // one row is swallowed and the loop moves on.
                                if (Convert.ToBoolean(((ContentControl)dgvRow.Cells["Select"]).Content))
                                {
                                    if (ClsGeneral.IsNonZeroNumeric(((ContentControl)dgvRow.Cells["RecordID"]).Content.ToString().Trim()))
                                    {
                                        // A saved sales-challan row is not deleted from the
                                        // database; only its BillNo changes, then it leaves the
                                        // grid.
                                        if (((ContentControl)dgvRow.Cells["Challan"]).Content.ToString().ToLower().Trim() == "sales")
                                        {
                                            DB.GetData("update RX_InventoryMgmt set BillNo='" + ((ContentControl)dgvRow.Cells["RecordID"]).Content.ToString().Trim() + "' where recordid='" + ((ContentControl)dgvRow.Cells["RecordID"]).Content.ToString().Trim() + "'");
                                        }
                                        else
                                        {
                                            // The stock checks run only for rows with a drug id
                                            // and a positive TotalQty; other saved rows leave the
                                            // grid without a database delete.
                                            if (ClsGeneral.IsNonZeroNumeric(((ContentControl)dgvRow.Cells["DrugID"]).Content.ToString().Trim()) && Convert.ToDouble(((ContentControl)dgvRow.Cells["TotalQty"]).Content.ToString().Trim()) > 0)
                                            {
                                                // QtyInHand is the stored QtyIn of the record, or
                                                // the grid's TotalQty when the record no longer
                                                // exists.
                                                DataTable DtIn = DB.GetData("select isnull(QtyIn,'0') as 'QtyIn' from RX_InventoryMgmt where Recordid='" + ((ContentControl)dgvRow.Cells["RecordID"]).Content.ToString().Trim() + "'");
                                                if (DtIn.Rows.Count > 0)
                                                {
                                                    QtyInHand = Convert.ToDouble(DtIn.Rows[0]["QtyIn"].ToString().Trim());
                                                }
                                                else
                                                {
                                                    if (ClsGeneral.IsNonZeroNumeric(((ContentControl)dgvRow.Cells["TotalQty"]).Content.ToString().Trim()))
                                                        QtyInHand = Convert.ToDouble(((ContentControl)dgvRow.Cells["TotalQty"]).Content.ToString().Trim());
                                                }

                                                QOH = 0;
                                                // Stock is refreshed through RXP_UpdateQTYInHand
                                                // before QOH is read from rx_drug.
                                                DB.GetData("RXP_UpdateQTYInHand", "@DrugID", ((ContentControl)dgvRow.Cells["DrugID"]).Content.ToString().Trim());
                                                DataTable QohTable = DB.GetData("select isnull(QOH,'0') as 'QOH' from rx_drug where recordid='" + ((ContentControl)dgvRow.Cells["DrugID"]).Content.ToString().Trim() + "'");
                                                if (QohTable.Rows.Count > 0)
                                                {
                                                    if (ClsGeneral.IsNumeric(QohTable.Rows[0]["QOH"].ToString().Trim()))
                                                    {
                                                        QOH = Convert.ToDouble(QohTable.Rows[0]["QOH"].ToString().Trim());
                                                        // The delete is refused when the item has no stock
                                                        // left or less than the row's TotalQty; deleting 50
                                                        // units with QOH 30 is refused.
                                                        if (QOH <= 0)
                                                        {
                                                            Validation.v.MsgBox("Delete for this Item Not allowed.\r\n\r\nSince Qty In Hand  is ( " + QohTable.Rows[0]["QOH"].ToString().Trim()
                                                                + " )...");
                                                            txtItemSku.TextBox1.Focus();
                                                            txtItemSku.TextBox1.SelectAll();
                                                            continue;
                                                        }
                                                        if (QOH < Convert.ToDouble(((ContentControl)dgvRow.Cells["TotalQty"]).Content.ToString().Trim()))
                                                        {
                                                            Validation.v.MsgBox("Delete for this Item Not allowed.\r\n\r\nSince Qty In Hand  is ( " + QohTable.Rows[0]["QOH"].ToString().Trim()
                                                                + " )...");
                                                            txtItemSku.TextBox1.Focus();
                                                            txtItemSku.TextBox1.SelectAll();
                                                            continue;
                                                        }
                                                        // The batch balance is the sum of QtyIn minus QtyOut
                                                        // for this drug and batch; the outer where drops a
                                                        // negative balance, so an empty result means the
                                                        // batch is oversold and the delete is refused.
                                                        DataTable dtQOH1 = DB.GetData("select * from (select Isnull(sum(convert(MONEY,isnull(QtyIn,0)))  - sum(convert(MONEY,isnull(QtyOut,0))),0) as 'QOH' from RX_InventoryMgmt "
                                                        + " where DrugID='" + ((ContentControl)dgvRow.Cells["DrugID"]).Content.ToString().Trim()
                                                        + "' and batch='" + ((ContentControl)dgvRow.Cells["Batch"]).Content.ToString().Replace("'", "''").Trim()
                                                        + "')abc where abc.QOH>=0 ");
                                                        // The delete is also refused when the batch balance
                                                        // is below QtyInHand minus the TotalItemQty left by
                                                        // the last calculation.
                                                        if (dtQOH1.Rows.Count <= 0)
                                                        {
                                                            Validation.v.MsgBox("Delete for this Item Not allowed.\r\n\r\nSince Qty from this batch already sold...");
                                                            txtQty.Focus();
                                                            txtQty.SelectAll();
                                                            continue;
                                                        }
                                                        else if (Convert.ToDouble(dtQOH1.Rows[0]["QOH"].ToString().Trim()) < (QtyInHand - TotalItemQty))
                                                        {
                                                            Validation.v.MsgBox("Delete for this Item Not allowed.\r\n\r\nSince Qty from this batch already sold...");
                                                            txtItemSku.TextBox1.Focus();
                                                            txtItemSku.TextBox1.SelectAll();
                                                            continue;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // When QOH is not numeric only the batch balance
                                                        // check applies.
                                                        DataTable dtQOH = DB.GetData("select * from (select Isnull(sum(convert(MONEY,isnull(QtyIn,0)))  - sum(convert(MONEY,isnull(QtyOut,0))),0) as 'QOH' from RX_InventoryMgmt "
                                                        + " where DrugID='" + ((ContentControl)dgvRow.Cells["DrugID"]).Content.ToString().Trim()
                                                        + "' and batch='" + ((ContentControl)dgvRow.Cells["Batch"]).Content.ToString().Replace("'", "''").Trim()
                                                        + "')abc where abc.QOH>=0 ");
                                                        if (dtQOH.Rows.Count <= 0)
                                                        {
                                                            Validation.v.MsgBox("Delete for this Item Not allowed.\r\n\r\nSince Qty from this batch already sold...");
                                                            txtQty.Focus();
                                                            txtQty.SelectAll();
                                                            continue;

                                                        }
                                                        else if (Convert.ToDouble(dtQOH.Rows[0]["QOH"].ToString().Trim()) < (QtyInHand - TotalItemQty))
                                                        {
                                                            Validation.v.MsgBox("Delete for this Item Not allowed.\r\n\r\nSince Qty from this batch already sold...");
                                                            txtItemSku.TextBox1.Focus();
                                                            txtItemSku.TextBox1.SelectAll();
                                                            continue;

                                                        }
                                                    }
                                                    // The UserTrack action code depends on the challan
                                                    // type and is written as it stands.
                                                    if (IsSalesChallan)
                                                    {
                                                        DB.GetData("insert into UserTrack(UserRecordID,ActionType,PurchaseBillNo,PurchaseDrugID,CreatedDate) Values('" + GlobalData.GlobalVariables.RPHRecordID + "','50','" + txtBillNo.Text.Replace("'", "''").Trim() + "','" + ((ContentControl)dgvRow.Cells["DrugID"]).Content.ToString().Replace("'", "''").Trim() + "',getdate())");
                                                    }
                                                    else
                                                    {
                                                        DB.GetData("insert into UserTrack(UserRecordID,ActionType,PurchaseBillNo,PurchaseDrugID,CreatedDate) Values('" + GlobalData.GlobalVariables.RPHRecordID + "','51','" + txtBillNo.Text.Replace("'", "''").Trim() + "','" + ((ContentControl)dgvRow.Cells["DrugID"]).Content.ToString().Replace("'", "''").Trim() + "',getdate())");
                                                    }

                                                    // The record is deleted first, then its id is
                                                    // written to Deleted_Inventory; a failure of that
                                                    // second insert is ignored.
                                                    DB.GetData("delete from RX_InventoryMgmt where recordid='" + ((ContentControl)dgvRow.Cells["RecordID"]).Content.ToString().Trim() + "'");
                                                    try
                                                    {
                                                        DB.GetData("insert into Deleted_Inventory(DeletedInvRecordid) Values('" + ((ContentControl)dgvRow.Cells["RecordID"]).Content.ToString().Trim() + "')");
                                                    }
                                                    catch
                                                    { }
                                                }
                                            }
                                        }

                                        // Stock is refreshed for the drug and the row is removed
                                        // from the backing table, which also removes it from the
                                        // grid.
                                        DB.GetData("RXP_UpdateQTYInHand", "@DrugID", ((ContentControl)dgvRow.Cells["DrugID"]).Content.ToString().Trim());
                                        ((DataRowView)item).Row.Table.Rows.Remove(((DataRowView)item).Row);
                                    }
                                    else
                                    {
                                        // An unsaved row only needs the stock refresh and removal
                                        // from the table.
                                        DB.GetData("RXP_UpdateQTYInHand", "@DrugID", ((ContentControl)dgvRow.Cells["DrugID"]).Content.ToString().Trim());
                                        ((DataRowView)item).Row.Table.Rows.Remove(((DataRowView)item).Row);
                                    }
                                }
                            }
                            catch
                            { }

                        }
                    }
                    // After the loop the grid edit ends, totals are queued again and the entry
                    // line is cleared.
                    dgvRecords.EndEdit();
                    GetTotalField();
                    ResetItemInsertField();
                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("PurchaseChalan", "CalculateNetAmount", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Guards an edit of a saved line. It returns true for a new line (EditRowIndex -1), an
        /// unsaved row, a row without a container or an unchanged stock quantity, and otherwise
        /// refuses when the change would take back stock that is already sold. The stock quantity
        /// counts free quantity: (Qty + FQty) * Pack * ItemSize.
        /// </summary>
        private bool CheckQtyAlreadySale(int EditRowIndex)
        {
            try
            {
                if (EditRowIndex > -1)
                {
                    dgvRecords.CurrentItem = dgvRecords.Items[EditRowIndex];
                    DataRow dgvRow = dgvRecords.GetContainerFromItem(dgvRecords.CurrentItem) as DataRow;
                    if (dgvRow != null)
                    {
                        TotalItemQty = 0;
                        if (ClsGeneral.IsNonZeroNumeric(txtQty.Text.Trim()))
                            TotalItemQty += Convert.ToDouble(txtQty.Text.Trim());
                        if (ClsGeneral.IsNonZeroNumeric(txtFqty.Text.Trim()))
                            TotalItemQty += Convert.ToDouble(txtFqty.Text.Trim());
                        TotalItemQty = TotalItemQty * Pack * ItemSize;

                        double QtyInHand = 0;
                        if (ClsGeneral.IsNonZeroNumeric(((ContentControl)dgvRow.Cells["RecordID"]).Content.ToString().Trim()))
                        {
                            // QtyInHand is the saved QtyIn of the record, or the grid's TotalQty
                            // when the record is gone.
                            DataTable DtIn = DB.GetData("select isnull(QtyIn,'0') as 'QtyIn' from RX_InventoryMgmt where Recordid='" + ((ContentControl)dgvRow.Cells["RecordID"]).Content.ToString().Trim() + "'");
                            if (DtIn.Rows.Count > 0)
                            {
                                QtyInHand = Convert.ToDouble(DtIn.Rows[0]["QtyIn"].ToString().Trim());
                            }
                            else
                            {
                                if (ClsGeneral.IsNonZeroNumeric(((ContentControl)dgvRow.Cells["TotalQty"]).Content.ToString().Trim()))
                                    QtyInHand = Convert.ToDouble(((ContentControl)dgvRow.Cells["TotalQty"]).Content.ToString().Trim());
                            }

                            // Equal quantities need no stock check.
                            if (TotalItemQty == QtyInHand)
                                return true;

                            // The stock checks below apply only to rows with a drug id and a
                            // positive TotalQty in the grid.
                            if (ClsGeneral.IsNonZeroNumeric(((ContentControl)dgvRow.Cells["DrugID"]).Content.ToString().Trim()) && Convert.ToDouble(((ContentControl)dgvRow.Cells["TotalQty"]).Content.ToString().Trim()) > 0)
                            {
                                QOH = 0;
                                DB.GetData("RXP_UpdateQTYInHand", "@DrugID", ((ContentControl)dgvRow.Cells["DrugID"]).Content.ToString().Trim());
                                DataTable QohTable = DB.GetData("select isnull(QOH,'0') as 'QOH' from rx_drug where recordid='" + ((ContentControl)dgvRow.Cells["DrugID"]).Content.ToString().Trim() + "'");
                                if (QohTable.Rows.Count > 0)
                                {
                                    if (ClsGeneral.IsNumeric(QohTable.Rows[0]["QOH"].ToString().Trim()))
                                    {
                                        QOH = Convert.ToDouble(QohTable.Rows[0]["QOH"].ToString().Trim());
                                        // No stock on hand for the item refuses any change of
                                        // quantity.
                                        if (QOH <= 0)
                                        {
                                            Validation.v.MsgBox("Edit for this Item Not allowed.\r\n\r\nSince Qty In Hand  is ( " +
                                                QohTable.Rows[0]["QOH"].ToString().Replace(".0000", "").Trim() + " )...");
                                            txtQty.Focus();
                                            txtQty.SelectAll();
                                            return false;
                                        }

                                        // The batch balance must cover the reduction: saved QtyIn
                                        // 100 cut to 60 needs at least 40 left in the batch, so a
                                        // balance of 30 is refused and 50 passes; an increase
                                        // makes the needed amount negative and passes the
                                        // comparison.
                                        DataTable dtQOH1 = DB.GetData("select * from (select Isnull(sum(convert(MONEY,isnull(QtyIn,0)))  - sum(convert(MONEY,isnull(QtyOut,0))),0) as 'QOH' from RX_InventoryMgmt "
                                                        + " where DrugID='" + ((ContentControl)dgvRow.Cells["DrugID"]).Content.ToString().Trim()
                                                        + "' and batch='" + ((ContentControl)dgvRow.Cells["Batch"]).Content.ToString().Replace("'", "''").Trim()
                                                        + "')abc where abc.QOH>=0 ");
                                        if (dtQOH1.Rows.Count <= 0)
                                        {
                                            Validation.v.MsgBox("Edit for this Item Not allowed.\r\n\r\nSince Qty from this batch already sold...");
                                            txtQty.Focus();
                                            txtQty.SelectAll();
                                            return false;
                                        }
                                        else if (Convert.ToDouble(dtQOH1.Rows[0]["QOH"].ToString().Trim()) < (QtyInHand - TotalItemQty))
                                        {
                                            Validation.v.MsgBox("Edit for this Item Not allowed.\r\n\r\nSince Qty In Hand  is ( " + dtQOH1.Rows[0]["QOH"].ToString().Replace(".0000", "").Trim()
                                                + " )...");
                                            txtQty.Focus();
                                            txtQty.SelectAll();
                                            return false;
                                        }
                                    }
                                    else
                                    {
                                        // Same batch check when QOH is not numeric.
                                        DataTable dtQOH = DB.GetData("select * from (select Isnull(sum(convert(MONEY,isnull(QtyIn,0)))  - sum(convert(MONEY,isnull(QtyOut,0))),0) as 'QOH' from RX_InventoryMgmt "
                                                       + " where DrugID='" + ((ContentControl)dgvRow.Cells["DrugID"]).Content.ToString().Trim()
                                                       + "' and batch='" + ((ContentControl)dgvRow.Cells["Batch"]).Content.ToString().Replace("'", "''").Trim()
                                                       + "')abc where abc.QOH>=0 ");
                                        if (dtQOH.Rows.Count <= 0)
                                        {
                                            Validation.v.MsgBox("Edit for this Item Not allowed.\r\n\r\nSince Qty from this batch already sold...");
                                            txtQty.Focus();
                                            txtQty.SelectAll();
                                            return false;

                                        }
                                        else if (Convert.ToDouble(dtQOH.Rows[0]["QOH"].ToString().Trim()) < (QtyInHand - TotalItemQty))
                                        {
                                            Validation.v.MsgBox("Edit for this Item Not allowed.\r\n\r\nSince Qty In Hand  is ( " + dtQOH.Rows[0]["QOH"].ToString().Replace(".0000", "").Trim()
                                                + " )...");
                                            txtQty.Focus();
                                            txtQty.SelectAll();
                                            return false;

                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Reached by every case that was not refused.
                return true;
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("PurchaseChalan", "CheckQtyAlreadySale", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
                // An exception is logged and shown and refuses the commit.
                return false;
            }
        }

        /// <summary>
        /// After rights key 55, clears the grid, header, entry line and totals. EditBillNo and
        /// PageOpenMode keep their values, so inuse is written as 0 for that bill while the screen
        /// stays in its mode.
        /// </summary>
        private void btnResetAll_Click(object sender, RoutedEventArgs e)
        {
            string UserRightStatus = ClsGeneral.GetUserRights("55");
            if (UserRightStatus != "FullAccess" && UserRightStatus != "ReadOnly")
            {
                Validation.v.MsgBox("You are not Authorized. \n\r Please contact your Administrator...");
                txtChallanNo.Focus();
                txtChallanNo.SelectAll();
                return;
            }
            try
            {
                InitializeInv();
                ResetHeaderField();
                ResetItemInsertField();
                GetTotalField();
                txtChallanNo.Focus();
                txtChallanNo.SelectAll();
            }
            catch (Exception ex)
            {
                txtChallanNo.Focus();
                txtChallanNo.SelectAll();
                Errorlog.WriteError("PurchaseChalan", "CalculateNetAmount", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Clicking a row unticks every realized row, then flips the clicked row's Select cell,
        /// which leaves it ticked, and loads it into the entry fields as the row being edited.
        /// </summary>
        private void dgvRecords_CellClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvRecords.SelectedIndex > -1)
                {
                    dgvRecords.CurrentItem = dgvRecords.Items[dgvRecords.SelectedIndex];
                    DataRow dgvRow = dgvRecords.GetContainerFromItem(dgvRecords.CurrentItem) as DataRow;
                    foreach (var item in dgvRecords.Items)
                    {
                        DataRow dgvRow1 = dgvRecords.GetContainerFromItem(item) as DataRow;
                        if (dgvRow1 != null)
                        {
                            ((ContentControl)dgvRow1.Cells["Select"]).Content = Convert.ToBoolean("False");
                        }
                    }
                    if (dgvRow != null)
                    {
                        ((ContentControl)dgvRow.Cells["Select"]).Content = !Convert.ToBoolean(((ContentControl)dgvRow.Cells["Select"]).Content);
                        // The next commit through txtNetAmt_KeyPress overwrites this row instead
                        // of adding one.
                        EditRowIndex = dgvRecords.SelectedIndex;
                        IsAdd = false;
                        getDgvDetails(((ContentControl)dgvRow.Cells["DrugID"]).Content.ToString().Trim(), dgvRecords.SelectedIndex);
                    }
                }
            }
            catch (Exception ex)
            {
                txtItemSku.TextBox1.Focus();
                txtItemSku.TextBox1.SelectAll();
                Errorlog.WriteError("PurchaseChalan", "dgvRecords_CellClick", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Saves the grid after rights key 56 and checks for rows, supplier and challan number.
        /// Rows with a RecordID are updated in place and the rest are inserted under one bill
        /// number; each saved row is marked Updated 1 and a failed row 0. In new mode failed rows
        /// stay on screen; when the grid ends empty, the temp rows are cleared, the outcome goes to
        /// UserTrack and the form is reset.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            string UserRightStatus = ClsGeneral.GetUserRights("56");
            if (UserRightStatus != "FullAccess" && UserRightStatus != "ReadOnly")
            {
                Validation.v.MsgBox("You are not Authorized. \n\r Please contact your Administrator...");
                txtChallanNo.Focus();
                txtChallanNo.SelectAll();
                return;
            }
            try
            {
                // An empty grid stops the save with the bill number message and focus on the item
                // box.
                if (dgvRecords.Items.Count <= 0)
                {
                    Validation.v.MsgBox("Invalid Bill NO...");
                    txtItemSku.TextBox1.Focus();
                    txtItemSku.TextBox1.SelectAll();
                    return;
                }
                if (txtSupplier.TextBox1.Text.Trim() == "" || txtSupplier.TextBox1.Tag.ToString().Trim() == "" || txtSupplier.TextBox1.Tag.ToString().Trim() == "0")
                {
                    Validation.v.MsgBox("Invalid Supplier...");
                    txtSupplier.TextBox1.Focus();
                    txtSupplier.TextBox1.SelectAll();
                    return;
                }
                if (txtChallanNo.Text.Trim() == "")
                {
                    Validation.v.MsgBox("Invalid Bill NO...");
                    txtChallanNo.Focus();
                    txtChallanNo.SelectAll();
                    return;
                }

                string Query = "";
                string ExpiryNew = "";
                string NewChallanType = "";
                if (IsSalesChallan)
                {
                    // Sales challans are stored with S_ in front of the number, and the prefixed
                    // number is put into the text box before the checks below.
                    txtChallanNo.Text = "S_" + txtChallanNo.Text.Trim();
                    NewChallanType = "Sales";
                }
                else
                {
                    NewChallanType = "Purchase";
                }
                // In new mode the number is checked against POBillNo for this supplier among
                // purchase rows.
                if (txtChallanNo.Text.Trim() != "" && PageOpenMode==1)
                {
                    DataTable chk = DB.GetData("select * from rx_inventorymgmt where POBillNo='" + txtChallanNo.Text.Replace("'", "''").Trim() + "' and vendorid='" + txtSupplier.TextBox1.Tag.ToString().Trim() + "' and inventorytype ='Purchase'");
                    if (chk.Rows.Count > 0)
                    {
                        Validation.v.MsgBox("Challan No : " + txtChallanNo.Text.Trim() + " already exist with same Supplier....");
                        txtChallanNo.Focus();
                        txtChallanNo.SelectAll();
                        return;
                    }
                }
                string ChDate = "";
                // A challan date equal to the global current date is left to the server as
                // convert(varchar(20),getdate(),101); any other date is sent as the DateTime's
                // default text in quotes.
                if (dtpChallanDate.SelectedDate.Value.Date == GlobalData.GlobalVariables.CurrentDate.Date)
                {
                    ChDate = "convert(varchar(20),getdate(),101)";
                }
                else
                {
                    ChDate = "'" + dtpChallanDate.SelectedDate.Value.Date + "'";
                }

                foreach (var item in dgvRecords.Items)
                {
                    DataRow dgvRow = dgvRecords.GetContainerFromItem(item) as DataRow;
                    if (dgvRow != null)
                    {
                        try
                        {
                            Query = "";
                            ExpiryNew = GetdefaultExpiry();
                            // The expiry is saved as the grid's month/year text with single quotes
                            // removed.
                            ExpiryNew = ((ContentControl)dgvRow.Cells["Expiry"]).Content.ToString().Replace("'", "").Trim();
                            // Lines whose TotalQty is not a positive number are skipped and get no
                            // UserTrack entry.
                            if (!ClsGeneral.IsNonZeroNumeric(((ContentControl)dgvRow.Cells["TotalQty"]).Content.ToString().Replace("'", "''").Trim()))
                            {
                                continue;
                            }
                            if (Convert.ToDouble(((ContentControl)dgvRow.Cells["TotalQty"]).Content.ToString().Replace("'", "''").Trim()) <= 0)
                            {
                                continue;
                            }
                            if (ClsGeneral.IsNonZeroNumeric(((ContentControl)dgvRow.Cells["RecordID"]).Content.ToString().Trim()))
                            {
                                // The update rewrites the whole line, zeroes QtyOut and
                                // ReturnedQty, sets Ptrate from PurchaseRate and ends with a
                                // select of the DrugID, so the stock refresh below knows which
                                // drug to update.
                                Query = "update RX_InventoryMgmt set ChallanDate=" + ChDate + ",ChallanNo='" + txtChallanNo.Text.Replace("'", "''").Trim()
                                    + "',ChallanType='" + NewChallanType + "',ReturnedQty='0', QtyOut='0',QtyPurchase='"
                                    + ((ContentControl)dgvRow.Cells["Qty"]).Content.ToString().Replace("'", "''").Trim()
                                    + "',QtyIn='" + ((ContentControl)dgvRow.Cells["TotalQty"]).Content.ToString().Replace("'", "''").Trim()
                                    + "',FQty='" + ((ContentControl)dgvRow.Cells["FQty"]).Content.ToString().Replace("'", "''").Trim()
                                    + "',DiscountAmt='" + ((ContentControl)dgvRow.Cells["DiscountAmt"]).Content.ToString().Trim()
                                    + "',VATAmt='" + ((ContentControl)dgvRow.Cells["VATAmt"]).Content.ToString().Trim()
                                    + "',SC='" + ((ContentControl)dgvRow.Cells["SC"]).Content.ToString().Replace("'", "").Trim()
                                    + "',SCAmt='" + ((ContentControl)dgvRow.Cells["ScAmt"]).Content.ToString().Replace("'", "").Trim()
                                    + "',SchemeAmt='0.00',DrugID='" + ((ContentControl)dgvRow.Cells["DrugID"]).Content.ToString().Trim()
                                    + "',Batch='" + ((ContentControl)dgvRow.Cells["Batch"]).Content.ToString().Replace("'", "''").Trim()
                                    + "',Expiry='" + ExpiryNew + "',MRP='" + ((ContentControl)dgvRow.Cells["MRP"]).Content.ToString().Replace("'", "''").Trim()
                                    + "',Unit='" + ((ContentControl)dgvRow.Cells["Unit"]).Content.ToString().Replace("'", "''").Trim()
                                    + "',Ptrate='" + ((ContentControl)dgvRow.Cells["PurchaseRate"]).Content.ToString().Replace("'", "''").Trim()
                                    + "',PurchaseRate='" + ((ContentControl)dgvRow.Cells["PurchaseRate"]).Content.ToString().Replace("'", "''").Trim()
                                    + "',Discount='" + ((ContentControl)dgvRow.Cells["Discount"]).Content.ToString().Replace("'", "''").Trim()
                                    + "',VAT='" + ((ContentControl)dgvRow.Cells["VAT"]).Content.ToString().Replace("'", "''").Trim()
                                    + "',NetAmt='" + ((ContentControl)dgvRow.Cells["NetAmt"]).Content.ToString().Replace("'", "''").Trim()
                                    + "',InventoryType='Purchase',ModifiedBy='" + GlobalData.GlobalVariables.RPHRecordID + "',ModifiedDate='"
                                    + Convert.ToDateTime(GlobalData.GlobalVariables.CurrentDate).ToString("MM-dd-yyyy hh:mm:ss tt") + "' where recordid='"
                                    + ((ContentControl)dgvRow.Cells["RecordID"]).Content.ToString().Trim()
                                    + "'; select '" + ((ContentControl)dgvRow.Cells["DrugID"]).Content.ToString().Trim() + "' as 'DrugID';";

                                DataTable dtUptQTY = DB.GetData(Query);
                                if (dtUptQTY.Rows.Count > 0)
                                {
                                    DB.GetData("RXP_UpdateQTYInHand", "@DrugID", dtUptQTY.Rows[0]["DrugID"].ToString().Trim());
                                }
                                ((ContentControl)dgvRow.Cells["Updated"]).Content = "1";
                            }
                            else
                            {
                                // Only rows with a numeric DrugID are inserted; other new rows are
                                // not saved.
                                if (ClsGeneral.IsNumeric(((ContentControl)dgvRow.Cells["DrugID"]).Content.ToString().Trim()))
                                {
                                    // A new line is inserted with ChallanUsed 0 and the current
                                    // txtBillNo, and scope_identity returns its record id.
                                    Query = "insert into RX_InventoryMgmt (ChallanUsed,ChallanNo,ChallanType,ChallanDate,ReturnedQty,FQty,QtyIn,QtyOut,QtyPurchase, "
                                    + " DiscountAmt,VATAmt,SC,SCAmt,SchemeAmt,RefRecordid,VendorID,BillNo,BillDate, "
                                    + " ReceiveDate,DueDate,Remark,DrugID,Batch,Expiry,MRP,Unit,Ptrate,PurchaseRate,Discount,VAT,NetAmt, "
                                    + " tType,InventoryType,AuditQty,TransferQty,Status, "
                                    + " CreatedBy,ModifiedBy,CreatedDate,ModifiedDate) Values('0','" + txtChallanNo.Text.Replace("'", "").Trim() + "','" + NewChallanType + "'," + ChDate + ",'0','" +
                                    ((ContentControl)dgvRow.Cells["FQty"]).Content.ToString().Replace("'", "''").Trim() + "','" +
                                    ((ContentControl)dgvRow.Cells["TotalQty"]).Content.ToString().Replace("'", "''").Trim() + " ','0','" +
                                    ((ContentControl)dgvRow.Cells["Qty"]).Content.ToString().Replace("'", "''").Trim() + "','" +
                                    ((ContentControl)dgvRow.Cells["DiscountAmt"]).Content.ToString().Replace("'", "").Trim() + "','" +
                                    ((ContentControl)dgvRow.Cells["VATAmt"]).Content.ToString().Replace("'", "").Trim() + "','" +
                                    ((ContentControl)dgvRow.Cells["SC"]).Content.ToString().Replace("'", "").Trim() + "','" +
                                    ((ContentControl)dgvRow.Cells["ScAmt"]).Content.ToString().Replace("'", "").Trim() + "','0.00','0', '" +
                                    txtSupplier.TextBox1.Tag.ToString().Replace("'", "''").Trim() + "','" +
                                    txtBillNo.Text.Replace("'", "''").Trim()
                                    + "',getdate(),getdate(),getdate(),'Purchase Challan', '" + ((ContentControl)dgvRow.Cells["DrugID"]).Content.ToString().Trim() +
                                    "','" + ((ContentControl)dgvRow.Cells["Batch"]).Content.ToString().Replace("'", "''").Trim() + "','" +
                                    ExpiryNew + "','" +
                                    ((ContentControl)dgvRow.Cells["MRP"]).Content.ToString().Replace("'", "''").Trim() + "','" +
                                    ((ContentControl)dgvRow.Cells["Unit"]).Content.ToString().Replace("'", "''").Trim() + "','" +
                                    ((ContentControl)dgvRow.Cells["Ptrate"]).Content.ToString().Replace("'", "''").Trim() + "','" +
                                    ((ContentControl)dgvRow.Cells["PurchaseRate"]).Content.ToString().Replace("'", "''").Trim() + "','" +
                                    ((ContentControl)dgvRow.Cells["Discount"]).Content.ToString().Replace("'", "''").Trim() + "','" +
                                    ((ContentControl)dgvRow.Cells["VAT"]).Content.ToString().Replace("'", "''").Trim() + "','" +
                                    ((ContentControl)dgvRow.Cells["NetAmt"]).Content.ToString().Replace("'", "''").Trim() + "'," +
                                    "'PC','Purchase', '0','0','1','" + GlobalData.GlobalVariables.RPHRecordID + "','" + GlobalData.GlobalVariables.RPHRecordID + "','" +
                                    Convert.ToDateTime(GlobalData.GlobalVariables.CurrentDate).ToString("MM-dd-yyyy hh:mm:ss tt") + "','" +
                                    Convert.ToDateTime(GlobalData.GlobalVariables.CurrentDate).ToString("MM-dd-yyyy hh:mm:ss tt") + "');select scope_identity()";

                                    DataTable dtVar = DB.GetData(Query);
                                    if (dtVar.Rows.Count > 0)
                                    {
                                        // The first insert with an empty bill number makes its
                                        // record id the bill number: that row's BillNo is updated
                                        // to the id, and every later insert in the loop uses it.
                                        if (txtBillNo.Text.Trim() == "")
                                        {
                                            txtBillNo.Text = dtVar.Rows[0][0].ToString().Trim();
                                            DB.GetData("update RX_InventoryMgmt set BillNo='" + txtBillNo.Text.Replace("'", "''") + "' where recordid='" + txtBillNo.Text.Replace("'", "''").Trim() + "'");
                                        }
                                        DB.GetData("RXP_UpdateQTYInHand", "@DrugID", ((ContentControl)dgvRow.Cells["DrugID"]).Content.ToString().Trim());
                                    }
                                    ((ContentControl)dgvRow.Cells["Updated"]).Content = "1";
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            ((ContentControl)dgvRow.Cells["Updated"]).Content = "0";
                            // A failing line is logged under its item name and shown, then the
                            // loop goes on with the next line.
                            Errorlog.WriteError("PurchaseChalan", "btnSave_Click - " + ((ContentControl)dgvRow.Cells["ItemName"]).Content.ToString().Trim(), ex.Message, ex.StackTrace);
                            Validation.v.MsgBox(ex.Message);
                            continue;
                        }
                    }
                    // A UserTrack row is written for each saved line, with an action code chosen
                    // by challan type.
                    if (IsSalesChallan)
                    {
                        DB.GetData("insert into UserTrack(UserRecordID,ActionType,PurchaseBillNo,PurchaseDrugID,CreatedDate) Values('" + GlobalData.GlobalVariables.RPHRecordID + "','20','" + txtBillNo.Text.Replace("'", "''").Trim() + "','" + ((ContentControl)dgvRow.Cells["DrugID"]).Content.ToString().Replace("'", "''").Trim() + "',getdate())");
                    }
                    else
                    {
                        DB.GetData("insert into UserTrack(UserRecordID,ActionType,PurchaseBillNo,PurchaseDrugID,CreatedDate) Values('" + GlobalData.GlobalVariables.RPHRecordID + "','17','" + txtBillNo.Text.Replace("'", "''").Trim() + "','" + ((ContentControl)dgvRow.Cells["DrugID"]).Content.ToString().Replace("'", "''").Trim() + "',getdate())");
                    }
                }
                try
                {
                    // NotUpdated turns true when any realized row is still marked Updated 0.
                    bool NotUpdated = false;
                    foreach (var item in dgvRecords.Items)
                    {
                        DataRow dgvRow = dgvRecords.GetContainerFromItem(item) as DataRow;
                        if (dgvRow != null)
                        {
                            if (((ContentControl)dgvRow.Cells["Updated"]).Content.ToString().Trim() == "0")
                            {
                                NotUpdated = true;
                                break;
                            }
                        }
                    }

                    if (dgvRecords.ItemsSource != null)
                    {
                        // In new mode, when some rows failed, only rows still marked Updated 0 are
                        // kept; CopyToDataTable throws when none match, and that catch, like every
                        // other branch, resets to an empty grid. Edit mode always resets the grid.
                        if (dgvRecords.Items.Count > 0 && PageOpenMode == 1)
                        {
                            dtInventory = ClsGeneral.DataViewAsDataTable(dgvRecords);
                            if (dtInventory.Rows.Count > 0)
                            {
                                dtInventory = dtInventory.Select("Updated=0").CopyToDataTable();
                                if (dtInventory.Rows.Count > 0)
                                {
                                    if (NotUpdated)
                                    {
                                        dgvRecords.ItemsSource = dtInventory.DefaultView;
                                        dgvWidthSetting();
                                    }
                                    else
                                        InitializeInv();
                                }
                                else
                                    InitializeInv();
                            }
                        }
                        else
                            InitializeInv();
                    }
                }
                catch
                {
                    InitializeInv();
                }
                // An empty grid means everything was saved: the temp copy is deleted, a bill-level
                // UserTrack row is written by type and mode, and the form is reset for the next
                // challan.
                if (dgvRecords.Items.Count <= 0)
                {
                    DB.GetData("delete from temp_InventoryMgmtInsert where ComputerID='" + GlobalData.GlobalVariables.ComputerID + "' and tType = 'PC'");
                    if (IsSalesChallan)
                    {
                        if (PageOpenMode == 1)
                            DB.GetData("insert into UserTrack(UserRecordID,ActionType,PurchaseBillNo,PurchaseDrugID,CreatedDate) values('" + GlobalData.GlobalVariables.RPHRecordID + "','18','" + txtBillNo.Text.Replace("'", "''").Trim() + "','',getdate())");
                        if (PageOpenMode == 2)
                            DB.GetData("insert into UserTrack(UserRecordID,ActionType,PurchaseBillNo,PurchaseDrugID,CreatedDate) values('" + GlobalData.GlobalVariables.RPHRecordID + "','19','" + txtBillNo.Text.Replace("'", "''").Trim() + "','',getdate())");
                    }
                    else
                    {
                        if (PageOpenMode == 1)
                            DB.GetData("insert into UserTrack(UserRecordID,ActionType,PurchaseBillNo,PurchaseDrugID,CreatedDate) values('" + GlobalData.GlobalVariables.RPHRecordID + "','15','" + txtBillNo.Text.Replace("'", "''").Trim() + "','',getdate())");
                        if (PageOpenMode == 2)
                            DB.GetData("insert into UserTrack(UserRecordID,ActionType,PurchaseBillNo,PurchaseDrugID,CreatedDate) values('" + GlobalData.GlobalVariables.RPHRecordID + "','16','" + txtBillNo.Text.Replace("'", "''").Trim() + "','',getdate())");
                    }
                    // The success message depends on PageOpenMode, which this method never
                    // changes.
                    if (PageOpenMode == 1)
                        Validation.v.MsgBox("Challan Addedd successfully...");
                    if (PageOpenMode == 2)
                        Validation.v.MsgBox("Challan Edited successfully...");
                    InitializeInv();
                    GetTotalField();
                    ResetHeaderField();
                    ResetItemInsertField();
                    GlobalData.GlobalVariables.DrugRID = "";
                    GlobalData.GlobalVariables.DrugName = "";
                    txtChallanNo.Focus();
                    txtChallanNo.SelectAll();
                }
                else
                {
                    // Otherwise focus goes to the select-all button, with the failed lines still
                    // in the grid.
                    btnSelectAll.Focus();
                }
            }
            catch (Exception ex)
            {
                txtChallanNo.Focus();
                txtChallanNo.SelectAll();
                Errorlog.WriteError("PurchaseChalan", "btnSave_Click", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Saves, then closes the control only when the save left the grid empty.
        /// </summary>
        private void btnSaveExit_Click(object sender, RoutedEventArgs e)
        {
            btnSave_Click(sender, e);
            if (!(dgvRecords.Items.Count > 0))
            {
                (this.Parent as Grid).Children.Remove(this);
            }
        }

        /// <summary>
        /// Clears the item shared through GlobalData when the form closes.
        /// </summary>
        private void PurchaseChalan_FormClosing(object sender, RoutedEventArgs e)
        {
            GlobalData.GlobalVariables.DrugName = "";
            GlobalData.GlobalVariables.DrugRID = "";
        }

        /// <summary>
        /// Entering the control puts focus in the item box.
        /// </summary>
        private void PurchaseChalan_Enter(object sender, RoutedEventArgs e)
        {
            txtItemSku.TextBox1.Focus();
            txtItemSku.TextBox1.SelectAll();
        }

        /// <summary>
        /// Enter in the challan number box requires a supplier first, then warns when the number is
        /// already used for that supplier. In new mode any row with that ChallanNo counts; in edit
        /// mode only purchase rows outside the current bill count. The warning blocks nothing; the
        /// save runs its own check.
        /// </summary>
        private void txtChallanNo_KeyPress(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key != Key.Return)
                    return;

                try
                {
                    this.Cursor = Cursors.Wait;
                    if (txtSupplier.TextBox1.Text.Trim() == "" || txtSupplier.TextBox1.Tag.ToString().Trim() == "" || txtSupplier.TextBox1.Tag.ToString().Trim() == "0")
                    {
                        Validation.v.MsgBox("Invalid Supplier...");
                        txtSupplier.TextBox1.Focus();
                        txtSupplier.TextBox1.SelectAll();
                        return;
                    }
                    if (txtChallanNo.Text.Trim() != "" && PageOpenMode==1)
                    {
                        DataTable dt = DB.GetData("select * from rx_inventorymgmt where ChallanNo='" + txtChallanNo.Text.Replace("'", "''").Trim() + "' and vendorid='" + txtSupplier.TextBox1.Tag.ToString().Trim() + "'");
                        if (dt.Rows.Count > 0)
                        {
                            Validation.v.MsgBox("Challan No : " + txtChallanNo.Text.Trim() + " already exist with same Supplier....");
                            txtChallanNo.Focus();
                            txtChallanNo.SelectAll();
                        }
                    }
                    else if (txtChallanNo.Text.Trim() != "" && PageOpenMode == 2)
                    {
                        DataTable dt = DB.GetData("select * from rx_inventorymgmt where BillNo !='" + txtBillNo.Text.Replace("'", "''").Trim() + "' and ChallanNo='" + txtChallanNo.Text.Replace("'", "''").Trim() + "' and vendorid='" + txtSupplier.TextBox1.Tag.ToString().Trim() + "' and inventorytype ='Purchase'");
                        if (dt.Rows.Count > 0)
                        {
                            Validation.v.MsgBox("Challan No : " + txtChallanNo.Text.Trim() + " already exist with same Supplier....");
                            txtChallanNo.Focus();
                            txtChallanNo.SelectAll();
                        }
                    }
                }
                catch (Exception ex)
                {
                    txtChallanNo.Focus();
                    txtChallanNo.SelectAll();
                    Errorlog.WriteError("PurchaseChalan", "txtPOBillNo_KeyPress", ex.Message, ex.StackTrace);
                    Validation.v.MsgBox(ex.Message);
                }
            }
            finally
            {
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Enter in the purchase rate box moves to MRP when a markup percent is stored. When
        /// GlobalData's CalculateMRP is 1 the MRP is first rebuilt from the new rate with
        /// IncreaseInPercent, so rate 50 with a stored 20 percent gives MRP 60.00; errors are
        /// swallowed.
        /// </summary>
        private void txtPurchaseRate_KeyPress(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    if (ClsGeneral.IsNumeric(DifferncePercent))
                    {
                        if (GlobalData.GlobalVariables.CalculateMRP == "1")
                        {
                            IncreaseInPercent(Convert.ToDouble(DifferncePercent));
                        }
                        txtMRP.Focus();
                        txtMRP.SelectAll();

                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Enter in the expiry month box passes non-empty text through ClsGeneral.validateExPMonth
        /// and writes the result back; errors are ignored.
        /// </summary>
        private void txtExpMonth_KeyPress(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    if (txtExpMonth.Text.Trim() != "")
                    {
                        txtExpMonth.Text = ClsGeneral.validateExPMonth(txtExpMonth.Text.Trim());
                    }
                }
            }
            catch
            {
            }
        }
    }
}
