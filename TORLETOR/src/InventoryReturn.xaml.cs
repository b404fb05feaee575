/*
 * Records stock returned to a supplier. The user picks a supplier, then for each item picks a
 * batch and enters quantity and rates, building grid lines that btnSave_Click turns into update or
 * insert statements on RX_InventoryMgmt with InventoryType 'Return'. Entry follows an Enter-key
 * chain from the item box through batch, expiry, QOH, quantity and rates to the net amount box.
 * There CalculateNetAmount checks and prices the line, and AddItemToList adds it or overwrites the
 * grid row picked earlier. Fields such as Pack, ItemSize, Unit, Prate and DiscountAmount carry
 * values between these calls, so pricing must come before adding. With PageOpenMode 2 and
 * EditBillNo set, the Loaded handler fills the grid from an existing bill, so its lines are
 * updated rather than inserted on save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Controls;
using System.Data;
using GARLADOR;
using GARLADOR.BLL;
using static GARLADOR.Validation;
using TORLETOR;
using TORLETOR.Controls;
using TORLETOR.PopUp;
using Xceed.Wpf.DataGrid;
using DataRow = Xceed.Wpf.DataGrid.DataRow;

namespace TORLETOR
{
    public partial class InventoryReturn : UserControl
    {
        /// <summary>
        /// Bill number of an existing return to load. With PageOpenMode 2 and a non-blank value,
        /// GetEditInventory fills the grid from RX_InventoryMgmt rows with this BillNo and copies
        /// it into txtBillNo, so lines saved during the edit keep the same bill.
        /// </summary>
        public string EditBillNo = "";
        /// <summary>
        /// Mode flag read by GetEditInventory and CalculateNetAmount. The value 2 (with EditBillNo)
        /// loads an existing bill and disables item and quantity entry. CalculateNetAmount runs its
        /// stock-on-hand checks only when the value is 1.
        /// </summary>
        public int PageOpenMode = 1;
        /// <summary>
        /// Vendor id paired with EditBillNo in the query that loads an existing bill's lines; only
        /// rows matching both values reach the grid.
        /// </summary>
        public string EditVendorID = "";

        /// <summary>
        /// Batches available for the current drug, read in getDrugDetails through GlobalData's
        /// DrugSalesQuery filtered to that drug and handed to the batch picker.
        /// </summary>
        DataTable dtBatch;
        /// <summary>
        /// Table behind the grid. It starts as the column-only result of InitializeInv, is replaced
        /// by loaded or filtered data, and takes new lines at index 0 in AddItemToList.
        /// </summary>
        DataTable dtInventory = new DataTable();
        /// <summary>
        /// Latest Purchase or Audit movement for the picked drug and batch; used only to prefill
        /// MRP, purchase rate and discount.
        /// </summary>
        DataTable dtInv;
        /// <summary>
        /// Batch picker; its ReturnBatch, ReturnExpiry and ReturnQoh are read as soon as
        /// ClsGeneral.BackGroundPopup returns.
        /// </summary>
        ReturnBatchSelection objBatch;

        /// <summary>
        /// Multipliers that turn an entered quantity into stock units. Both come from rx_drug and
        /// fall back to 1 when the stored value is not a non-zero number, so a missing size never
        /// zeroes a total.
        /// </summary>
        double Pack = 0, ItemSize = 0;
        /// <summary>
        /// Batch, expiry and quantity on hand taken from the picker; all three must be non-blank or
        /// getDrugDetails rejects the pick.
        /// </summary>
        string ReturnBatch = "", ReturnExpiry = "", ReturnQoh = "";
        /// <summary>
        /// Index of the grid line being edited, or -1 when the next line is new.
        /// dgvRecords_GotFocus sets it, and the finally block of AddItemToList puts it back to -1.
        /// </summary>
        int EditRowIndex = -1;
        /// <summary>
        /// True when Enter on the net amount adds a line, false after a grid line was picked for
        /// editing; AddItemToList sets it back to true whatever its outcome.
        /// </summary>
        bool IsAdd = true;
        /// <summary>
        /// Stock-unit quantity of the current line: entered quantity times Pack, recomputed in both
        /// CalculateNetAmount and AddItemToList.
        /// </summary>
        double TotalItemQty = 0;
        /// <summary>
        /// NetAmount is the line value from quantity, Pack and purchase rate; Discount is the
        /// percentage read from txtDiscount. Both are set in CalculateNetAmount.
        /// </summary>
        double NetAmount = 0, Discount = 0;
        /// <summary>
        /// Unit is Pack × ItemSize and Prate the value per stock unit. CalculateNetAmount computes
        /// them, and AddItemToList writes them into the hidden Unit and Ptrate columns.
        /// </summary>
        double Unit = 0, Prate = 0;
        /// <summary>
        /// Discount value of the current line, NetAmount × Discount / 100. It goes into the
        /// DiscountAmt column; the net amount box shows NetAmount without it.
        /// </summary>
        double DiscountAmount = 0;
        

        #region Constructor

        /// <summary>
        /// InitializeComponent builds the XAML controls; all data loading waits for the Loaded
        /// event.
        /// </summary>
        public InventoryReturn()
        {
            InitializeComponent();
        }

        #endregion

        #region Controls Methods

        /// <summary>
        /// Closes the screen. It passes a delete for this computer's 'PR' rows of
        /// temp_InventoryMgmtInsert to DB.GetData, then detaches the control from its parent. The
        /// catch detaches it too, so an error in the statement still closes the screen. The parent
        /// must be a Grid, because the cast result is used directly.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DB.GetData("delete from temp_InventoryMgmtInsert where ComputerID='" + GlobalData.GlobalVariables.ComputerID + "' and tType = 'PR'");
                (this.Parent as Grid).Children.Remove(this);
            }
            catch 
            { 
                (this.Parent as Grid).Children.Remove(this);
            }
        }

        /// <summary>
        /// Prepares the screen: supplier search source, empty grid, cleared header and entry
        /// fields, then an existing bill if EditBillNo and PageOpenMode ask for one. InitializeInv
        /// runs before GetEditInventory so the grid already has its columns. The loading comes
        /// after the resets so they do not wipe the loaded header.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The return bill number is PR_ plus the first five characters of a generated integer.
            // Substring(0, 5) needs at least five digits. ResetHeaderField assigns a fresh number
            // again a few lines below.
            txtReturnBillNo.Text = "PR_" + ClsGeneral.GenerateUniqueIntegerID().ToString().Substring(0, 5);
            txtSupplierName.Query = GlobalData.GlobalVariables.SupplierQuery;
            txtSupplierName.SearchingMember = "VendorAccNo,VendorName,ContactPerson1,ContactPerson2,Address,Telephone";
            InitializeInv();
            ResetHeaderField();
            ResetItemInsertField();

            // Acts only for an existing bill; for a new return the empty grid stays in place.
            GetEditInventory();            

            txtSupplierName.TextBox1.Focus();
            txtSupplierName.TextBox1.SelectAll();
        }
        
        /// <summary>
        /// Clears the header for a new return: fresh PR_ bill number, no supplier and no source
        /// bill number. The supplier Tag "0" is the no-supplier marker that btnSave_Click rejects,
        /// along with a blank Tag.
        /// </summary>
        private void ResetHeaderField()
        {
            try
            {
                txtReturnBillNo.Text = "PR_" + ClsGeneral.GenerateUniqueIntegerID().ToString().Substring(0, 5);
                txtSupplierName.TextBox1.Text = "";
                txtSupplierName.TextBox1.Tag = "0";
                // A blank txtBillNo makes the first line inserted on save take its own record id
                // as the bill number.
                txtBillNo.Text = "";
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryReturn", "ResetHeaderField", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Clears the line-entry fields and the shared GlobalData drug id and name. The item Tag
        /// "0" is the no-item marker that FieldValidation rejects, and defaultExpiry puts the
        /// current month and year back. dgvWidthSetting ends with this call, so each grid refresh
        /// also clears entry.
        /// </summary>
        private void ResetItemInsertField()
        {
            try
            {
                txtItemSku.TextBox1.Text = "";
                txtItemSku.TextBox1.Tag = "0";
                txtBatch.Text = "";
                defaultExpiry();
                txtQty.Text = "";
                txtMRP.Text = "";
                txtQOH.Text = "";
                txtPurchaseRate.Text = "";
                txtDiscount.Text = "";
                txtNetAmt.Text = "";
                GlobalData.GlobalVariables.DrugRID = "";
                GlobalData.GlobalVariables.DrugName = "";
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryReturn", "ResetItemInsertField", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Loads an existing return when PageOpenMode is 2 and EditBillNo is not blank, and does
        /// nothing otherwise. Lines keep their real RecordIDs, so btnSave_Click updates them
        /// instead of inserting. The header uses POBillNo as the return bill number when present,
        /// else EditBillNo.
        /// </summary>
        private void GetEditInventory()
        {
            try
            {
                if (EditBillNo.Trim() != "" && this.PageOpenMode == 2)
                {
                    string query = "";
                    // Qty turns stored stock units back into the entered quantity as QtyOut /
                    // Unit. A line saved with Qty 2, Pack 10 and ItemSize 1 has QtyOut 20 and Unit
                    // 10, so it loads as 20 / 10 = 2. Column names and order match InitializeInv,
                    // so the same grid settings apply.
                    query = "select inv.Recordid as 'RecordID','0' as 'Updated',inv.DrugID,dr.ItemName,isnull(Batch,'0') as 'Batch', inv.Expiry as 'Expiry',inv.Unit as 'Unit',inv.Ptrate as 'Ptrate', convert(money,isnull(inv.QtyOut,'0'))/convert(money,isnull(inv.Unit,'0')) as 'Qty', isnull(inv.QtyOut,'0') as 'TotalQty', isnull(inv.MRP,'0.00') as 'MRP', isnull(inv.PurchaseRate,'0.00') as 'PurchaseRate',isnull(inv.Discount,'0') as 'Discount',isnull(inv.DiscountAmt,'0') as 'DiscountAmt', isnull(inv.VAT,'0.00') as 'VAT',isnull(inv.NetAmt,'0.00') as 'NetAmt' from rx_inventorymgmt inv  left join rx_drug dr on dr.recordid=inv.drugid ";
                    dtInventory = DB.GetData(query + " where inv.BillNo='" + this.EditBillNo.Replace("'", "''") + "' and inv.vendorid='" + this.EditVendorID.Replace("'", "''") + "' ");

                    if (dtInventory.Rows.Count > 0)
                    {
                        // Header values come from the first RX_InventoryMgmt row with this BillNo,
                        // joined to rx_vendor for the supplier name and id.
                        DataTable dt = DB.GetData("select top 1 Vendorid,POBillNo,ve.VendorName from rx_inventorymgmt left outer join rx_vendor ve on ve.Recordid= rx_inventorymgmt.vendorid where rx_inventorymgmt.BillNo='" + EditBillNo.Replace("'", "''") + "'");
                        if (dt.Rows.Count > 0)
                        {
                            // POBillNo holds the return bill number entered when the lines were
                            // inserted; when it is blank, the bill number itself is shown.
                            if (dt.Rows[0]["POBillNo"].ToString().Trim() != "")
                                txtReturnBillNo.Text = dt.Rows[0]["POBillNo"].ToString().Trim();
                            else
                                txtReturnBillNo.Text = this.EditBillNo;

                            txtSupplierName.TextBox1.Text = dt.Rows[0]["VendorName"].ToString().Trim();
                            txtSupplierName.TextBox1.Tag = dt.Rows[0]["VendorID"].ToString().Trim();
                        }
                    }
                    // Keeping EditBillNo in txtBillNo makes lines added during the edit save under
                    // the same BillNo.
                    txtBillNo.Text = this.EditBillNo;
                    dgvRecords.ItemsSource = ClsGeneral.modifyTable(dtInventory, false).DefaultView;
                    dgvWidthSetting();
                    // Inside this block the condition holds, so the item and quantity inputs end
                    // up disabled. Loaded lines keep their drug and quantity while rates and other
                    // fields can change.
                    if (EditBillNo.Trim() != "" && this.PageOpenMode == 2)
                    {
                        txtItemSku.TextBox1.IsEnabled = false;
                        txtQty.IsEnabled = false;
                    }
                    else
                    {
                        txtItemSku.TextBox1.IsEnabled = true;
                        txtQty.IsEnabled = true;
                    }
                   
                    txtSupplierName.TextBox1.Focus();
                    txtSupplierName.TextBox1.SelectAll();
                }
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                Errorlog.WriteError("InventoryReturn", "GetEditInventory", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Gives the grid an empty table with the return-line columns. The where 1=2 filter matches
        /// no rows, so only the column layout of the select comes back. The same call clears the
        /// grid after a full save and on Reset All.
        /// </summary>
        private void InitializeInv()
        {
            try
            {
                dtInventory = DB.GetData("select '0' as 'RecordID','0' as 'Updated',inv.DrugID,dr.ItemName,isnull(Batch,'0') as 'Batch', inv.Expiry as 'Expiry',inv.Unit as 'Unit',inv.Ptrate as 'Ptrate',isnull(inv.QtyIn,'0') as 'Qty',isnull(inv.QtyOut,'0') as 'TotalQty',isnull(inv.MRP,'0.00') as 'MRP', isnull(inv.PurchaseRate,'0.00') as 'PurchaseRate',isnull(inv.Discount,'0') as 'Discount',isnull(inv.DiscountAmt,'0') as 'DiscountAmt', isnull(inv.VAT,'0.00') as 'VAT',isnull(inv.NetAmt,'0.00') as 'NetAmt' from RX_InventoryMgmt inv  left join rx_drug dr on dr.recordid=inv.drugid where 1=2");
                // The grid settings below also refer to a Select column that this query does not
                // return.
                ClsGeneral.modifyTable(dtInventory, false);
                dgvRecords.ItemsSource = dtInventory.DefaultView;
                dgvWidthSetting();
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryReturn", "InitializeInv", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Hides internal columns, renames headings and rewrites each numeric cell to two decimals,
        /// so "5" becomes "5.00" and "12.5" becomes "12.50". Rows without a container are skipped,
        /// and errors on one row are ignored so the rest still get formatted. It ends by clearing
        /// the entry fields, giving callers a fresh entry line after each grid refresh.
        /// </summary>
        private void dgvWidthSetting()
        {
            try
            {
                dgvRecords.Columns["RecordID"].Visible = false;
                dgvRecords.Columns["Updated"].Visible = false;
                dgvRecords.Columns["DrugID"].Visible = false;
                dgvRecords.Columns["Unit"].Visible = false;
                dgvRecords.Columns["Ptrate"].Visible = false;
                dgvRecords.Columns["TotalQty"].Visible = false;
                // Select holds the per-line check box used by Delete, Select All and row picking;
                // its heading is left blank.
                dgvRecords.Columns["Select"].Title = "";
                dgvRecords.Columns["PurchaseRate"].Title = "Pur.Rate";
                dgvRecords.Columns["Discount"].Title = "Dis(%)";
                dgvRecords.Columns["DiscountAmt"].Width = 60;
                dgvRecords.Columns["DiscountAmt"].Title = "DisAmt";
                dgvRecords.Columns["VAT"].Visible = false;
                ClsGeneral.gridsetting(dgvRecords, "Qty,FQty,MRP,PurchaseRate,Discount,VAT,NetAmt,DiscountAmt", "Select");

                foreach (object obj in dgvRecords.Items)
                {
                    try
                    {
                        DataRow row = dgvRecords.GetContainerFromItem(obj) as DataRow;
                        if (row == null)
                            continue;

                        if (ClsGeneral.IsNumeric(row.Cells["TotalQty"].Content.ToString().Trim()))
                            row.Cells["TotalQty"].Content = String.Format("{0:0.00}", Convert.ToDouble(row.Cells["TotalQty"].Content.ToString().Trim()));

                        if (ClsGeneral.IsNumeric(row.Cells["qty"].Content.ToString().Trim()))
                            row.Cells["qty"].Content = String.Format("{0:0.00}", Convert.ToDouble(row.Cells["qty"].Content.ToString().Trim()));

                        if (ClsGeneral.IsNumeric(row.Cells["Discount"].Content.ToString().Trim()))
                            row.Cells["Discount"].Content = String.Format("{0:0.00}", Convert.ToDouble(row.Cells["Discount"].Content.ToString().Trim()));

                        if (ClsGeneral.IsNumeric(row.Cells["MRP"].Content.ToString().Trim()))
                            row.Cells["MRP"].Content = String.Format("{0:0.00}", Convert.ToDouble(row.Cells["MRP"].Content.ToString().Trim()));

                        if (ClsGeneral.IsNumeric(row.Cells["PurchaseRate"].Content.ToString().Trim()))
                            row.Cells["PurchaseRate"].Content = String.Format("{0:0.00}", Convert.ToDouble(row.Cells["PurchaseRate"].Content.ToString().Trim()));

                        if (ClsGeneral.IsNumeric(row.Cells["DiscountAmt"].Content.ToString().Trim()))
                            row.Cells["DiscountAmt"].Content = String.Format("{0:0.00}", Convert.ToDouble(row.Cells["DiscountAmt"].Content.ToString().Trim()));

                        if (ClsGeneral.IsNumeric(row.Cells["VAT"].Content.ToString().Trim()))
                            row.Cells["VAT"].Content = String.Format("{0:0.00}", Convert.ToDouble(row.Cells["VAT"].Content.ToString().Trim()));

                        if (ClsGeneral.IsNumeric(row.Cells["NetAmt"].Content.ToString().Trim()))
                            row.Cells["NetAmt"].Content = String.Format("{0:0.00}", Convert.ToDouble(row.Cells["NetAmt"].Content.ToString().Trim()));

                    }
                    catch { }
                }

                ResetItemInsertField();
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                Errorlog.WriteError("InventoryReturn", "dgvWidthSetting", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Enter in the item box starts a new line. It drops any row-edit state and loads the drug
        /// whose id is kept in the box's Tag.
        /// </summary>
        private void txtItemSku_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key != Key.Return)
                    return;

                this.EditRowIndex = -1;
                this.IsAdd = true;
                getDrugDetails(txtItemSku.TextBox1.Tag.ToString().Trim());
            }
            catch { }
        }

        /// <summary>
        /// Loads a drug for a new return line. The id must be a non-zero number. The drug row
        /// supplies Pack and Size, and the batches come from GlobalData.DrugSalesQuery for this
        /// drug, earliest expiry first. A picker result with any blank part ends with "Invalid
        /// Batch" before the shared drug id is set. A full pick locks batch, QOH and expiry and
        /// prefills rates from the newest purchase or audit row of that batch.
        /// </summary>
        private void getDrugDetails(string DrugID)
        {
            try
            {
                if (ClsGeneral.IsNonZeroNumeric(DrugID.Trim()))
                {
                    // RXP_UpdateQTYInHand with this drug id is passed to DB.GetData before any
                    // quantity for the drug is read.
                    DB.GetData("RXP_UpdateQTYInHand", "@DrugID", DrugID.Trim());
                    // QOH reads 0.00 until a batch pick supplies its quantity.
                    txtQOH.Text = "0.00";
                    DataTable dt = DB.GetData("select dr.recordid as 'DrugID',mu.Description as 'Unit',iTy.Description as 'ItemType', iCa.Description as 'Category',dr.* from rx_drug dr " +
                        " left outer join rx_master mu on mu.recordid=dr.unit " +
                        " left outer join rx_master iTy on iTy.recordid=dr.itemtype " +
                        " left outer join rx_master iCa on iCa.recordid=dr.itemcategory " +
                        " where dr.recordid='" + DrugID.Trim() + "'");

                    if (dt.Rows.Count > 0)
                    {
                        // No rows here means there is no batch to return from, which ends with
                        // "Inventory Not Found".
                        dtBatch = DB.GetData(GlobalData.GlobalVariables.DrugSalesQuery + " and drugid='" + DrugID + "' order by Expiry");
                        if (dtBatch.Rows.Count > 0)
                        {
                            objBatch = new ReturnBatchSelection();
                            objBatch.dtBatch = dtBatch;
                            ClsGeneral.BackGroundPopup(objBatch);

                            ReturnBatch = objBatch.ReturnBatch.Trim();
                            ReturnExpiry = objBatch.ReturnExpiry.Trim();
                            ReturnQoh = objBatch.ReturnQoh.Trim();
                            // All three picker values must be non-blank; blanks mean no batch was
                            // chosen.
                            if (ReturnBatch != "" && ReturnExpiry != "" && ReturnQoh != "")
                            {
                                txtQOH.Text = ReturnQoh;
                                txtBatch.Text = ReturnBatch;
                                SetEditExpiry(ReturnExpiry);
                                // Batch, expiry and QOH now mirror the picked batch, so they are
                                // made read-only and CalculateNetAmount compares the quantity
                                // against that batch.
                                txtBatch.IsReadOnly = true;
                                txtQOH.IsReadOnly = true;
                                txtExpMonth.IsReadOnly = true;
                                txtExpYear.IsReadOnly = true;

                                // The newest Purchase or Audit movement for this batch (highest
                                // recordid) supplies MRP, rate and discount. When there is none,
                                // those boxes keep their current text.
                                dtInv = DB.GetData("select top 1 * from RX_InventoryMgmt where InventoryType in ('Purchase','Audit') and batch='" + txtBatch.Text.Replace("'", "''").Trim() + "' and DrugID='" + DrugID.Trim() + "' order by recordid desc");
                                if (dtInv.Rows.Count > 0)
                                {
                                    txtMRP.Text = dtInv.Rows[0]["MRP"].ToString().Trim();
                                    txtPurchaseRate.Text = dtInv.Rows[0]["PurchaseRate"].ToString().Trim();
                                    txtDiscount.Text = dtInv.Rows[0]["Discount"].ToString().Trim();
                                }
                            }
                            else
                            {
                                v.MsgBox("Invalid Batch....");
                                txtItemSku.TextBox1.Focus();
                                txtItemSku.TextBox1.SelectAll();
                                return;
                            }
                            GlobalData.GlobalVariables.DrugRID = DrugID.Trim();
                            GlobalData.GlobalVariables.DrugName = dt.Rows[0]["ItemName"].ToString().Trim();

                            // A zero or non-numeric Pack or Size becomes 1. For example, an empty
                            // Size leaves ItemSize at 1, so stock units equal quantity × Pack.
                            Pack = 0; ItemSize = 0;
                            if (ClsGeneral.IsNonZeroNumeric(dt.Rows[0]["Pack"].ToString().Trim()))
                                Pack = Convert.ToDouble(dt.Rows[0]["Pack"].ToString().Trim());
                            else
                                Pack = 1;

                            if (ClsGeneral.IsNonZeroNumeric(dt.Rows[0]["Size"].ToString().Trim()))
                                ItemSize = Convert.ToDouble(dt.Rows[0]["Size"].ToString().Trim());
                            else
                                ItemSize = 1;

                            txtQty.Focus();
                            txtQty.SelectAll();
                        }
                        else
                        {
                            v.MsgBox("Inventory Not Found...");
                            txtItemSku.TextBox1.Focus();
                            txtItemSku.TextBox1.SelectAll();
                        }
                    }
                    else
                    {
                        v.MsgBox("Drug Not Found...");
                        txtItemSku.TextBox1.Focus();
                        txtItemSku.TextBox1.SelectAll();
                    }
                }
                else
                {
                    v.MsgBox("Invalid Drug...");
                    txtItemSku.TextBox1.Focus();
                    txtItemSku.TextBox1.SelectAll();
                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryReturn", "getDrugDetails", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
                txtItemSku.TextBox1.Focus();
                txtItemSku.TextBox1.SelectAll();
            }
        }

        /// <summary>
        /// Copies a picked grid line back into the entry fields for editing. In this class it is
        /// called only from dgvRecords_GotFocus with an index above -1. The RowIndex -1 branch
        /// instead prefills MRP, rate and discount from the drug master and moves to the batch box.
        /// Pack, Size and QOH are refreshed only when the line has a batch.
        /// </summary>
        private void getDgvDetails(string DrugID, int RowIndex)
        {
            try
            {
                if (ClsGeneral.IsNumeric(DrugID.Trim()) && DrugID.Trim() != "")
                {
                    DataTable dt = DB.GetData("select dr.recordid as 'DrugID',mu.Description as 'Unit',iTy.Description as 'ItemType', iCa.Description as 'Category',dr.* from rx_drug dr " +
                        " left outer join rx_master mu on mu.recordid=dr.unit " +
                        " left outer join rx_master iTy on iTy.recordid=dr.itemtype " +
                        " left outer join rx_master iCa on iCa.recordid=dr.itemcategory " +
                        " where dr.recordid='" + DrugID.Trim() + "'");
                    if (dt.Rows.Count > 0)
                    {
                        if (RowIndex > -1)
                        {
                            // The row is made current and its container looked up; without a
                            // container the method returns before touching any field.
                            dgvRecords.CurrentItem = dgvRecords.Items[RowIndex];
                            DataRow row = dgvRecords.GetContainerFromItem(dgvRecords.CurrentItem) as DataRow;
                            if (row == null)
                                return;

                            txtItemSku.TextBox1.Text = row.Cells["ItemName"].Content.ToString().Trim();
                            txtItemSku.TextBox1.Tag = row.Cells["DrugID"].Content.ToString().Trim();
                            txtBatch.Text = row.Cells["Batch"].Content.ToString().Trim();

                            // An expiry that ClsGeneral.IsValidateDate accepts is split into month
                            // and year; anything else falls back to the current month and year.
                            if (ClsGeneral.IsValidateDate(row.Cells["Expiry"].Content.ToString().Trim()))
                            {
                                SetEditExpiry(row.Cells["Expiry"].Content.ToString().Trim());
                            }
                            else
                            {
                                defaultExpiry();
                            }

                            txtQty.Text = row.Cells["Qty"].Content.ToString().Trim();
                            txtMRP.Text = row.Cells["MRP"].Content.ToString().Trim();
                            txtPurchaseRate.Text = row.Cells["PurchaseRate"].Content.ToString().Trim();
                            txtDiscount.Text = row.Cells["Discount"].Content.ToString().Trim();
                            txtNetAmt.Text = row.Cells["NetAmt"].Content.ToString().Trim();

                            if (txtBatch.Text.Trim() != "")
                            {
                                Pack = 0; ItemSize = 0;
                                if (ClsGeneral.IsNonZeroNumeric(dt.Rows[0]["Pack"].ToString().Trim()))
                                    Pack = Convert.ToDouble(dt.Rows[0]["Pack"].ToString().Trim());
                                else
                                    Pack = 1;

                                if (ClsGeneral.IsNonZeroNumeric(dt.Rows[0]["Size"].ToString().Trim()))
                                    ItemSize = Convert.ToDouble(dt.Rows[0]["Size"].ToString().Trim());
                                else
                                    ItemSize = 1;

                                // Batch stock is the sum of QtyIn minus the sum of QtyOut over all
                                // RX_InventoryMgmt rows for this drug and batch, or 0 when there
                                // are none.
                                DataTable dtQoh = DB.GetData("select * from (select Isnull(sum(convert(MONEY,isnull(QtyIn,0)))  - sum(convert(MONEY,isnull(QtyOut,0))),0) as 'QOH' from RX_InventoryMgmt  where DrugID='" + DrugID.Trim() + "' and batch='" + txtBatch.Text.Replace("'", "''").Trim() + "')abc ");
                                if (dtQoh.Rows.Count > 0)
                                {
                                    // Dividing by ItemSize turns stock units into items, shown
                                    // with no decimals: 40 units with ItemSize 2 show as 20.
                                    txtQOH.Text = String.Format("{0:0}", (Convert.ToDouble(dtQoh.Rows[0]["QOH"].ToString().Trim()) / ItemSize));
                                }
                            }

                            txtQty.Focus();
                            txtQty.SelectAll();
                        }
                        else
                        {
                            defaultExpiry();
                            txtDiscount.Text = dt.Rows[0]["Discount"].ToString().Trim();
                            txtPurchaseRate.Text = dt.Rows[0]["PurchaseRate"].ToString().Trim();
                            txtMRP.Text = dt.Rows[0]["MRP"].ToString().Trim();

                            txtBatch.Focus();
                            txtBatch.SelectAll();
                        }

                        // The shared drug id and name follow the loaded line for code that reads
                        // GlobalData.
                        GlobalData.GlobalVariables.DrugRID = DrugID.Trim();
                        GlobalData.GlobalVariables.DrugName = dt.Rows[0]["ItemName"].ToString().Trim();
                    }
                    else
                    {
                        v.MsgBox("Invalid Record...");
                    }
                }
                else
                {
                    v.MsgBox("Invalid Record...");
                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryReturn", "getDrugDetails", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Adds the entry fields as a new grid line (IsAdd) or overwrites the line at RowIndex. It
        /// checks fields again but relies on CalculateNetAmount having just run, because Unit,
        /// Prate and DiscountAmount come from that call and txtNetAmt holds its result. TotalQty is
        /// quantity × Pack × ItemSize: Qty 2, Pack 10 and ItemSize 1 give 20.00. The finally block
        /// resets the edit state so the next line is an add.
        /// </summary>
        private bool AddItemToList(bool IsAdd, int RowIndex)
        {
            try
            {
                if (FieldValidation() == false)
                    return false;

                // Pack and ItemSize are 0 only before any drug has loaded; forcing 1 keeps
                // TotalQty from collapsing to 0.
                if (Pack == 0) Pack = 1;
                if (ItemSize == 0) ItemSize = 1;

                TotalItemQty = 0;
                if (ClsGeneral.IsNonZeroNumeric(txtQty.Text.Trim()))
                    TotalItemQty = TotalItemQty + Convert.ToDouble(txtQty.Text.Trim());
                // Entered quantity 2 with Pack 10 gives 20 here; ItemSize is applied when TotalQty
                // is written.
                TotalItemQty = TotalItemQty * Pack;

                DataRow row = new DataRow();
                // When the grid has lines, RowIndex must address one that has a container, or both
                // add and edit end with false. txtNetAmt_KeyDown passes 0 for adds, so in add mode
                // this only needs the first line to be available.
                if (dgvRecords.Items.Count > 0)
                {
                    dgvRecords.CurrentItem = dgvRecords.Items[RowIndex];
                    row = dgvRecords.GetContainerFromItem(dgvRecords.CurrentItem) as DataRow;
                    if (row == null)
                        return false;
                }

                if (IsAdd)
                {
                    try
                    {
                        // Picks up the bound table when the grid shows lines; any error is ignored
                        // and the current dtInventory is kept.
                        if (dgvRecords.ItemsSource != null)
                        {
                            if (dgvRecords.Items.Count > 0)
                            {
                                dtInventory = (DataTable)dgvRecords.ItemsSource;
                            }
                        }
                    }
                    catch { }

                    // RecordID is left unset, so the new line fails the non-zero RecordID test in
                    // btnSave_Click and is inserted there.
                    System.Data.DataRow dr = dtInventory.NewRow();
                    dgvRecords.BeginEdit();
                    dr["DrugID"] = txtItemSku.TextBox1.Tag.ToString().Trim();
                    dr["ItemName"] = txtItemSku.TextBox1.Text.ToUpper();
                    dr["Batch"] = txtBatch.Text.Trim();
                    // Expiry is stored as month/year text built from the two expiry boxes.
                    dr["Expiry"] = txtExpMonth.Text.Trim() + "/" + txtExpYear.Text.Trim();
                    dr["Unit"] = String.Format("{0:0.00}", Unit);
                    dr["Ptrate"] = String.Format("{0:0.00}", Prate);
                    dr["Qty"] = txtQty.Text.Trim();
                    dr["TotalQty"] = String.Format("{0:0.00}", (TotalItemQty * ItemSize));
                    dr["MRP"] = txtMRP.Text.Trim();
                    dr["PurchaseRate"] = txtPurchaseRate.Text.Trim();
                    dr["Discount"] = txtDiscount.Text.Trim();
                    dr["DiscountAmt"] = String.Format("{0:0.00}", DiscountAmount);
                    dr["VAT"] = txtVat.Text.Trim();
                    dr["NetAmt"] = txtNetAmt.Text.Trim();
                    // Inserting at index 0 puts the newest line at the top of the grid.
                    dtInventory.Rows.InsertAt(dr, 0);
                    dtInventory.AcceptChanges();
                    dgvRecords.EndEdit();
                    dgvRecords.ItemsSource = dtInventory.DefaultView;
                    // Rebinding runs dgvWidthSetting, which also clears the entry fields for the
                    // next line.
                    dgvWidthSetting();
                }
                else
                {
                    // The edit path writes straight into the picked row's cells and unticks
                    // Select, so the edited line is no longer marked.
                    dgvRecords.BeginEdit();
                    row.Cells["DrugID"].Content = txtItemSku.TextBox1.Tag.ToString().Trim();
                    row.Cells["ItemName"].Content = txtItemSku.TextBox1.Text.ToUpper();
                    row.Cells["Batch"].Content = txtBatch.Text.Trim();
                    row.Cells["Expiry"].Content = txtExpMonth.Text.Trim() + "/" + txtExpYear.Text.Trim();
                    row.Cells["Unit"].Content = String.Format("{0:0.00}", Unit);
                    row.Cells["Ptrate"].Content = String.Format("{0:0.00}", Prate);
                    row.Cells["Qty"].Content = txtQty.Text.Trim();
                    row.Cells["TotalQty"].Content = String.Format("{0:0.00}", (TotalItemQty*ItemSize));
                    row.Cells["MRP"].Content = txtMRP.Text.Trim();
                    row.Cells["PurchaseRate"].Content = txtPurchaseRate.Text.Trim();
                    row.Cells["Discount"].Content = txtDiscount.Text.Trim();
                    row.Cells["DiscountAmt"].Content = String.Format("{0:0.00}", DiscountAmount);
                    row.Cells["VAT"].Content = txtVat.Text.Trim();
                    row.Cells["NetAmt"].Content = txtNetAmt.Text.Trim();
                    row.Cells["Select"].Content = false;
                    dgvRecords.EndEdit();
                    ResetItemInsertField();
                }
                return true;
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryReturn", "AddItemToList", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
                return false;
            }
            finally
            {
                this.EditRowIndex = -1;
                this.IsAdd = true;
            }
        }

        /// <summary>
        /// Checks the line and computes its value. With PageOpenMode 1 it first checks stock three
        /// ways: the drug's QOH after RXP_UpdateQTYInHand, the QOH box, and the batch's movement
        /// sum. Any shortfall returns false. Pricing is quantity × Pack × purchase rate: Qty 2,
        /// Pack 10 and rate 5 give 20 units and 100.00, and Discount 10 gives a DiscountAmount of
        /// 10. Unit becomes Pack × ItemSize, and Prate becomes 100 / 20 = 5.
        /// </summary>
        private bool CalculateNetAmount()
        {
            try
            {
                if (FieldValidation() == false)
                    return false;

                if (Pack == 0) Pack = 1;
                if (ItemSize == 0) ItemSize = 1;

                if (this.PageOpenMode == 1)
                {                    
                    // Stock checks need a positive quantity and a real drug id. Minus signs are
                    // stripped from the quantity before it is compared.
                    if (Convert.ToDouble(txtQty.Text.Trim()) > 0 && ClsGeneral.IsNonZeroNumeric(txtItemSku.TextBox1.Tag.ToString().Trim()))
                    {
                        DB.GetData("RXP_UpdateQTYInHand", "@DrugID", txtItemSku.TextBox1.Tag.ToString().Trim());
                        DataTable dtQoh = DB.GetData("select isnull(QOH,'0') as 'QOH' from rx_drug where recordid='" + txtItemSku.TextBox1.Tag.ToString().Trim() + "'");
                        if (dtQoh.Rows.Count > 0)
                        {
                            // A non-numeric stored QOH or an empty QOH box blocks the return
                            // outright.
                            if(ClsGeneral.IsNumeric(dtQoh.Rows[0]["QOH"].ToString().Trim()) == false || txtQOH.Text == "")
                            {
                                v.MsgBox("Return for this Drug Not allowed.\r\n\r\nSince Qty In Hand  is ( " + dtQoh.Rows[0]["QOH"].ToString().Trim() + " )...");
                                txtItemSku.TextBox1.Focus();
                                txtItemSku.TextBox1.SelectAll();
                                return false;
                            }

                            if (Convert.ToDouble(dtQoh.Rows[0]["QOH"].ToString().Trim()) < Convert.ToDouble(txtQty.Text.Replace("-", "").Trim())  && txtQOH.Text=="")
                            {
                                v.MsgBox("Return for this Drug Not allowed.\r\n\r\nSince Qty In Hand  is ( " + dtQoh.Rows[0]["QOH"].ToString().Trim() + " )...");
                                txtItemSku.TextBox1.Focus();
                                txtItemSku.TextBox1.SelectAll();
                                return false;
                            }
                                
                            // Blocks when both the drug's stored QOH and the QOH box are below the
                            // quantity, for example 8 and 8 against a quantity of 10.
                            if (Convert.ToDouble(dtQoh.Rows[0]["QOH"].ToString().Trim()) < Convert.ToDouble(txtQty.Text.Replace("-", "").Trim()) && Convert.ToDouble(txtQOH.Text.Trim()) < Convert.ToDouble(txtQty.Text.Replace("-", "").Trim()))
                            {
                                v.MsgBox("Return for this Drug Not allowed.\r\n\r\nSince Qty In Hand  is ( " + txtQOH.Text.Trim() + " )...");
                                txtItemSku.TextBox1.Focus();
                                txtItemSku.TextBox1.SelectAll();
                                return false;
                            }

                            // The QOH box alone below the quantity also blocks. A box of 5 with
                            // quantity 6 fails even when the drug holds 50 in total, so the picked
                            // batch is the limit.
                            if (Convert.ToDouble(txtQOH.Text.Trim()) < Convert.ToDouble(txtQty.Text.Replace("-", "").Trim()))
                            {
                                v.MsgBox("Return for this Drug Not allowed.\r\n\r\nSince Qty In Hand  is ( " + txtQOH.Text.Trim() + " )...");
                                txtItemSku.TextBox1.Focus();
                                txtItemSku.TextBox1.SelectAll();
                                return false;
                            }
                        }

                        // Per-batch stock is computed as in getDgvDetails, and the quantity may
                        // not exceed ItemSize × that stock. Batch stock 12 with ItemSize 1 rejects
                        // a quantity of 15.
                        DataTable dtQoh1 = DB.GetData("select * from (select Isnull(sum(convert(MONEY,isnull(QtyIn,0)))  - sum(convert(MONEY,isnull(QtyOut,0))),0) as 'QOH' from RX_InventoryMgmt where DrugID='" + txtItemSku.TextBox1.Tag.ToString().Trim() + "' and batch='" + txtBatch.Text.ToString().Replace("'", "''").Trim() + "')abc ");
                        if (dtQoh1.Rows.Count > 0)
                        {
                            if (Convert.ToDouble(txtQty.Text.Trim()) > ItemSize * Convert.ToDouble(dtQoh1.Rows[0]["QOH"].ToString().Trim()))
                            {
                                v.MsgBox("Return for this Drug Not allowed.\r\n\r\nSince Qty In Hand for this batch is ( " + dtQoh1.Rows[0]["QOH"].ToString().Trim() + " )...");
                                txtBatch.Focus();
                                txtBatch.SelectAll();
                                return false;
                            }
                        }
                        else
                        {
                            v.MsgBox("Return for this Drug Not allowed.\r\n\r\nSince Batch Not Found...");
                            txtBatch.Focus();
                            txtBatch.SelectAll();
                            return false;
                        }
                    }
                }

                // Pricing from here on runs in every mode; only the stock checks above depend on
                // PageOpenMode.
                TotalItemQty = 0;
                NetAmount = 0;
                Discount = 0;

                // A zero or non-numeric box leaves its term at 0, though FieldValidation has
                // already rejected those for quantity and rate.
                if (ClsGeneral.IsNonZeroNumeric(txtQty.Text.Trim()))
                    TotalItemQty = TotalItemQty + Convert.ToDouble(txtQty.Text.Trim());

                if (ClsGeneral.IsNonZeroNumeric(txtPurchaseRate.Text.Trim()))
                    NetAmount = Convert.ToDouble(txtPurchaseRate.Text.Trim());

                if (ClsGeneral.IsNonZeroNumeric(txtDiscount.Text.Trim()))
                    Discount = Convert.ToDouble(txtDiscount.Text.Trim());

                // Unit is stock units per entered item, the divisor GetEditInventory uses to turn
                // QtyOut back into Qty when a bill is reloaded.
                Unit = Pack * ItemSize;
                Prate=NetAmount;

                TotalItemQty = TotalItemQty * Pack;
                NetAmount = TotalItemQty * NetAmount;

                DiscountAmount = NetAmount * Discount / 100;

                // A non-zero NetAmount implies a non-zero TotalItemQty, so the divisor is
                // non-zero. Otherwise Prate keeps the rate read from the box.
                if (NetAmount != 0)
                {
                    Prate = NetAmount / TotalItemQty;
                }

                txtNetAmt.Text = String.Format("{0:0.00}", Convert.ToDouble(NetAmount));

                return true;
            }
            catch (Exception ex)
            {
                // On any error the net amount reads 0.00 and false stops the line from being
                // added.
                txtNetAmt.Text = "0.00";
                Errorlog.WriteError("InventoryReturn", "CalculateNetAmount", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Checks the entry fields in order, stops at the first failure and focuses that field. The
        /// item must be chosen, the batch present, and quantity, MRP and purchase rate positive
        /// numbers. The rate may not exceed MRP, so MRP 10 with rate 12 fails. A negative discount
        /// fails, and an exception returns false without a v.MsgBox call.
        /// </summary>
        private bool FieldValidation()
        {
            try
            {
                // A blank Tag or the "0" set by ResetItemInsertField counts as no item.
                if (txtItemSku.TextBox1.Text.Trim() == "" || txtItemSku.TextBox1.Tag.ToString().Trim() == "" || txtItemSku.TextBox1.Tag.ToString().Trim() == "0")
                {
                    v.MsgBox("Invalid Item...");
                    txtItemSku.TextBox1.Focus();
                    txtItemSku.TextBox1.SelectAll();
                    return false;
                }

                if (txtBatch.Text.Trim() == "")
                {
                    v.MsgBox("Invalid Batch...");
                    txtBatch.Focus();
                    txtBatch.SelectAll();
                    return false;
                }               

                else if (!ClsGeneral.IsNonZeroNumeric(txtQty.Text.Trim()))
                {
                    v.MsgBox("Invalid Qty...");
                    txtQty.Focus();
                    txtQty.SelectAll();
                    return false;
                }

                else if (Convert.ToDouble(txtQty.Text.Trim()) <= 0)
                {
                    v.MsgBox("Invalid Qty...");
                    txtQty.Focus();
                    txtQty.SelectAll();
                    return false;
                }

                else if (!ClsGeneral.IsNonZeroNumeric(txtMRP.Text.Trim()))
                {
                    v.MsgBox("Invalid MRP...");
                    txtMRP.Focus();
                    txtMRP.SelectAll();
                    return false;
                }

                else if (Convert.ToDouble(txtMRP.Text.Trim()) <= 0)
                {
                    v.MsgBox("Invalid MRP...");
                    txtMRP.Focus();
                    txtMRP.SelectAll();
                    return false;
                }

                else if (!ClsGeneral.IsNonZeroNumeric(txtPurchaseRate.Text.Trim()))
                {
                    v.MsgBox("Invalid Purchase Rate...");
                    txtPurchaseRate.Focus();
                    txtPurchaseRate.SelectAll();
                    return false;
                }

                else if (Convert.ToDouble(txtPurchaseRate.Text.Trim()) <= 0)
                {
                    v.MsgBox("Invalid Purchase Rate...");
                    txtPurchaseRate.Focus();
                    txtPurchaseRate.SelectAll();
                    return false;
                }

                else if (Convert.ToDouble(txtPurchaseRate.Text.Trim()) > Convert.ToDouble(txtMRP.Text.Trim()))
                {
                    v.MsgBox("Purchase Rate should be less or equal to MRP...");
                    txtPurchaseRate.Focus();
                    txtPurchaseRate.SelectAll();
                    return false;
                }

                else if (!ClsGeneral.IsNumeric(txtDiscount.Text.Trim()))
                {
                    txtDiscount.Text = "0";
                }

                else if (Convert.ToDouble(txtDiscount.Text.Trim()) < 0)
                {
                    v.MsgBox("Invalid Discount...");
                    txtDiscount.Focus();
                    txtDiscount.SelectAll();
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryPurchase", "FieldValidation", ex.Message, ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Checks the expiry boxes. The month must pass IsNonZeroNumeric, have two characters and
        /// lie from 1 to 12. The year must pass IsNonZeroNumeric and have two characters. Each
        /// failure focuses the box concerned and returns false.
        /// </summary>
        private bool ExpiryValidation()
        {
            try
            {
                if (!ClsGeneral.IsNonZeroNumeric(txtExpMonth.Text.Trim()))
                {
                    v.MsgBox("Invalid Expiry Month....");
                    txtExpMonth.Focus();
                    txtExpMonth.SelectAll();
                    return false;
                }

                if (txtExpMonth.Text.Trim().Length != 2)
                {
                    v.MsgBox("Invalid Expiry Month....");
                    txtExpMonth.Focus();
                    txtExpMonth.SelectAll();
                    return false;
                }

                // The range check comes after the length check: "13" fails here and "09" passes.
                if (Convert.ToInt32(txtExpMonth.Text.Trim()) > 12 || Convert.ToInt32(txtExpMonth.Text.Trim()) < 1)
                {
                    v.MsgBox("Invalid Expiry Month....");
                    txtExpMonth.Focus();
                    txtExpMonth.SelectAll();
                    return false;
                }

                if (!ClsGeneral.IsNonZeroNumeric(txtExpYear.Text.Trim()))
                {
                    v.MsgBox("Invalid Expiry Year....");
                    txtExpYear.Focus();
                    txtExpYear.SelectAll();
                    return false;
                }

                if (txtExpYear.Text.Trim().Length != 2)
                {
                    v.MsgBox("Invalid Expiry Year....");
                    txtExpYear.Focus();
                    txtExpYear.SelectAll();
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryPurchase", "ExpiryValidation", ex.Message, ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Puts the current month and two-digit year into the expiry boxes. The month has no
        /// leading zero, so March gives "3".
        /// </summary>
        private void defaultExpiry()
        {
            try
            {
                txtExpMonth.Text = System.DateTime.Now.Month.ToString();
                txtExpYear.Text = System.DateTime.Now.ToString("yy").Trim();
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryPurchase", "ExpiryValidation", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Same value as defaultExpiry, joined into one month/year string.
        /// </summary>
        private string GetdefaultExpiry()
        {
            try
            {
                return (System.DateTime.Now.Month.ToString() + "/" + System.DateTime.Now.ToString("yy").Trim());
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryPurchase", "ExpiryValidation", ex.Message, ex.StackTrace);
                return "12/20";
            }
        }

        /// <summary>
        /// Splits a month/year expiry at the slash: the part before it fills the month box and the
        /// part after it the year box. Errors are only logged.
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
                string[] s = ExpDate.Split('/');
                txtExpMonth.Text = s[0].Trim();
                txtExpYear.Text = s[1].Trim();
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryPurchase", "ExpiryValidation", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Ticks the Select box of each grid line so Delete acts on all of them.
        /// </summary>
        private void btnSelectAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvRecords.Items.Count > 0)
                {
                    foreach (object obj in dgvRecords.Items)
                    {
                        DataRow row = dgvRecords.GetContainerFromItem(obj) as DataRow;
                        row.Cells["Select"].Content = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryReturn", "CalculateNetAmount", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Clears the Select box of each grid line.
        /// </summary>
        private void btnUnselectAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvRecords.Items.Count > 0)
                {
                    foreach (object obj in dgvRecords.Items)
                    {
                        DataRow row = dgvRecords.GetContainerFromItem(obj) as DataRow;
                        row.Cells["Select"].Content = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryReturn", "CalculateNetAmount", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Removes ticked lines after a rights check on GetUserRights("62"); only FullAccess or
        /// ReadOnly continue. It walks a copied list because removing rows changes
        /// dgvRecords.Items, and enumerating a collection that changes throws. For each ticked line
        /// with a drug id, it passes RXP_UpdateQTYInHand with that id, then removes the DataRow
        /// from its table. An error on one line is skipped so the others still go.
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
             string rights = ClsGeneral.GetUserRights("62");
                if (rights != "FullAccess" && rights != "ReadOnly")
                { v.MsgBox("You are not Authorized. \n\r Please contact your Administrator..."); txtReturnBillNo.Focus(); txtReturnBillNo.SelectAll(); return; }
            
            try
            {
                if (dgvRecords.Items.Count > 0)
                {
                    dgvRecords.BeginEdit(true);
                    foreach (object obj in dgvRecords.Items.Cast<object>().ToList())
                    {
                        try
                        {
                            DataRow row = dgvRecords.GetContainerFromItem(obj) as DataRow;
                            // Convert.ToBoolean reads the Select cell; unticked lines stay in
                            // place.
                            if (Convert.ToBoolean(row.Cells["Select"].Content))
                            {
                                if (ClsGeneral.IsNonZeroNumeric(row.Cells["DrugID"].Content.ToString().Trim()))
                                {
                                    DB.GetData("RXP_UpdateQTYInHand", "@DrugID", row.Cells["DrugID"].Content.ToString().Trim());                                    
                                }
                                ((DataRowView)obj).Row.Table.Rows.Remove(((DataRowView)obj).Row);
                            }
                        }
                        catch { }
                    }
                    dgvRecords.EndEdit();
                    ResetItemInsertField();
                }
                GlobalData.GlobalVariables.DrugRID = "";
                GlobalData.GlobalVariables.DrugName = "";
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryReturn", "CalculateNetAmount", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Starts a new return after a rights check on "63": empty grid, fresh bill number, cleared
        /// supplier and entry, and focus back on the supplier.
        /// </summary>
        private void btnResetAll_Click(object sender, RoutedEventArgs e)
        {
            string rights = ClsGeneral.GetUserRights("63");
            if (rights != "FullAccess" && rights != "ReadOnly")
            { v.MsgBox("You are not Authorized. \n\r Please contact your Administrator..."); txtReturnBillNo.Focus(); txtReturnBillNo.SelectAll(); return; }
            
            try
            {
                InitializeInv();
                ResetHeaderField();
                ResetItemInsertField();
                GlobalData.GlobalVariables.DrugRID = "";
                GlobalData.GlobalVariables.DrugName = "";
                txtSupplierName.TextBox1.Focus();
                txtSupplierName.TextBox1.SelectAll();
            }
            catch (Exception ex)
            {
                txtSupplierName.TextBox1.Focus();
                txtSupplierName.TextBox1.SelectAll();
                Errorlog.WriteError("InventoryReturn", "CalculateNetAmount", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Saves the grid lines after a rights check on "64"; a supplier and a return bill number
        /// are required. A line with a non-zero RecordID becomes an update of that RX_InventoryMgmt
        /// row, and other lines with a numeric DrugID become inserts of 'Return' rows with tType
        /// 'PR'. Lines are marked Updated "1" on success and "0" on error, and the grid then keeps
        /// only the "0" lines. An empty grid means the whole return saved: the screen adds a
        /// UserTrack row and resets.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            string rights = ClsGeneral.GetUserRights("64");
            if (rights != "FullAccess" && rights != "ReadOnly")
            { v.MsgBox("You are not Authorized. \n\r Please contact your Administrator..."); txtReturnBillNo.Focus(); txtReturnBillNo.SelectAll(); return; }
            
            try
            {
                if (dgvRecords.Items.Count > 0)
                {
                    // The supplier Tag holds the vendor id written into each row, so blank or "0"
                    // stops the save.
                    if (txtSupplierName.TextBox1.Text.Trim() == "" || txtSupplierName.TextBox1.Tag.ToString().Trim() == "" || txtSupplierName.TextBox1.Tag.ToString().Trim() == "0")
                    {
                        v.MsgBox("Invalid Supplier...");
                        txtSupplierName.TextBox1.Focus();
                        txtSupplierName.TextBox1.SelectAll();
                        return;
                    }

                    if (txtReturnBillNo.Text.Trim() == "")
                    {
                        v.MsgBox("Invalid Bill NO...");
                        txtReturnBillNo.Focus();
                        txtReturnBillNo.SelectAll();
                        return;
                    }

                    string query = "";
                    string expiry = "";
                    foreach (object obj in dgvRecords.Items)
                    {
                        try
                        {
                            DataRow row = dgvRecords.GetContainerFromItem(obj) as DataRow;
                            if (row == null)
                                return;

                            query = "";
                            expiry = GetdefaultExpiry();
                            // The expiry saved is the line's month/year text with quotes removed;
                            // it replaces the default taken on the line above.
                            expiry = row.Cells["Expiry"].Content.ToString().Replace("'", "").Trim();
                            // Lines loaded from an existing bill carry their RecordID and new ones
                            // do not, so this test chooses update or insert.
                            if (row.Cells["RecordID"].Content != null && ClsGeneral.IsNonZeroNumeric(row.Cells["RecordID"].Content.ToString().Trim()))
                            {
                                // The update sets QtyOut and ReturnedQty to the stock-unit
                                // TotalQty, QtyPurchase to the entered Qty, QtyIn and FQty to 0,
                                // and InventoryType to 'Return'. It then selects the row's DrugID
                                // for the quantity procedure.
                                query = "update RX_InventoryMgmt set VendorID='" + txtSupplierName.TextBox1.Tag.ToString().Replace("'", "''").Trim() + "',DrugID='" + row.Cells["DrugID"].Content.ToString().Replace("'", "''").Trim() + "',Batch='" + row.Cells["Batch"].Content.ToString().Replace("'", "''").Trim() + "',Expiry='" + expiry + "',QtyOut='" + row.Cells["TotalQty"].Content.ToString().Replace("'", "''").Trim() + "',ReturnedQty='" + row.Cells["TotalQty"].Content.ToString().Replace("'", "''").Trim() + "',QtyPurchase='" + row.Cells["Qty"].Content.ToString().Replace("'", "''").Trim() + "',QtyIn='0',FQty='0',MRP='" + row.Cells["MRP"].Content.ToString().Replace("'", "''").Trim() + "',Unit='" + row.Cells["Unit"].Content.ToString().Replace("'", "''").Trim() + "',Ptrate='" + row.Cells["Ptrate"].Content.ToString().Replace("'", "''").Trim() + "',PurchaseRate='" + row.Cells["PurchaseRate"].Content.ToString().Replace("'", "''").Trim() + "',Discount='" + row.Cells["Discount"].Content.ToString().Replace("'", "''").Trim() + "',DiscountAmt='" + row.Cells["DiscountAmt"].Content.ToString().Replace("'", "''").Trim() + "',VAT='" + row.Cells["VAT"].Content.ToString().Replace("'", "''").Trim() + "',NetAmt='" + row.Cells["NetAmt"].Content.ToString().Replace("'", "''").Trim() + "',InventoryType='Return',ModifiedBy='" + GlobalData.GlobalVariables.RPHRecordID + "',ModifiedDate='" + GlobalData.GlobalVariables.CurrentDate + "' where recordid='" + row.Cells["Recordid"].Content.ToString().Trim() + "'; select DrugID from RX_InventoryMgmt where recordid='" + row.Cells["Recordid"].Content.ToString().Trim() + "'";
                                
                                DataTable dt = DB.GetData(query);
                                if (dt.Rows.Count > 0)
                                {
                                    // RXP_UpdateQTYInHand gets the DrugID read back from the
                                    // updated row.
                                    DB.GetData("RXP_UpdateQTYInHand", "@DrugID", dt.Rows[0]["DrugID"].ToString().Trim());                                    
                                }
                                row.Cells["Updated"].Content = "1";
                            }
                            else
                            {
                                // A new line needs a numeric DrugID to be inserted.
                                if (row.Cells["DrugID"].Content != null && ClsGeneral.IsNumeric(row.Cells["DrugID"].Content.ToString().Trim()))
                                {
                                    // Values follow the column list in order: QtyIn 0, QtyOut and
                                    // ReturnedQty the stock-unit TotalQty, QtyPurchase the entered
                                    // Qty, POBillNo the return bill number, Remark 'Return' and
                                    // Status '1'. select scope_identity() returns the new record
                                    // id.
                                    query = "insert into RX_InventoryMgmt (RefRecordid,VendorID,BillNo,POBillNo,BillDate, Remark,DrugID,Batch,Expiry,QtyIn, QtyOut,QtyPurchase,FQty,MRP,Unit,Ptrate,PurchaseRate,Discount,DiscountAmt,VAT,NetAmt, tType,InventoryType,ReturnedQty,AuditQty,TransferQty,Status, CreatedBy,ModifiedBy,CreatedDate,ModifiedDate) Values" +
                                    "('', '" + txtSupplierName.TextBox1.Tag.ToString().Replace("'", "''").Trim() + "','" + txtBillNo.Text.Replace("'", "").Trim() + "','" + txtReturnBillNo.Text.Replace("'", "''").Trim() + "',getdate(),'Return'," +
                                    "'" + row.Cells["DrugID"].Content.ToString().Trim() + "','" + row.Cells["Batch"].Content.ToString().Replace("'", "''").Trim() + "'," +
                                    "'" + expiry + "','0'," +
                                    "'" + row.Cells["TotalQty"].Content.ToString().Replace("'", "''").Trim() + "','" + row.Cells["Qty"].Content.ToString().Replace("'", "''").Trim() + "','0'," +
                                    "'" + row.Cells["MRP"].Content.ToString().Replace("'", "''").Trim() + "','" + row.Cells["Unit"].Content.ToString().Replace("'", "''").Trim() + "','" + row.Cells["Ptrate"].Content.ToString().Replace("'", "''").Trim() + "'," +
                                    "'" + row.Cells["PurchaseRate"].Content.ToString().Replace("'", "''").Trim() + "','" + row.Cells["Discount"].Content.ToString().Replace("'", "''").Trim() + "','" + row.Cells["DiscountAmt"].Content.ToString().Replace("'", "''").Trim() + "'," +
                                    "'" + row.Cells["VAT"].Content.ToString().Replace("'", "''").Trim() + "','" + row.Cells["NetAmt"].Content.ToString().Replace("'", "''").Trim() + "'," +
                                    "'PR','Return'," +
                                    "'" + row.Cells["TotalQty"].Content.ToString().Replace("'", "''").Trim() + "','0','0','1','" + GlobalData.GlobalVariables.RPHRecordID + "','" + GlobalData.GlobalVariables.RPHRecordID + "',getdate(),getdate());" +
                                    "select scope_identity()";
                                    DataTable dt = DB.GetData(query);
                                    if (dt.Rows.Count > 0)
                                    {
                                        // The first line inserted without a bill number makes its
                                        // own record id the bill number. With new id 501,
                                        // txtBillNo becomes "501" and that row's BillNo is set to
                                        // 501. Later lines in this save are inserted with BillNo
                                        // 501.
                                        if(txtBillNo.Text.Trim() == "")
                                        {
                                            txtBillNo.Text = dt.Rows[0][0].ToString().Trim();
                                            DB.GetData("update RX_InventoryMgmt set BillNo='" + txtBillNo.Text + "' where recordid='" + txtBillNo.Text + "'");
                                        }
                                        // As after an update, RXP_UpdateQTYInHand is passed the
                                        // line's drug after each insert.
                                        DB.GetData("RXP_UpdateQTYInHand", "@DrugID", row.Cells["DrugID"].Content.ToString().Trim());                                            
                                    }
                                    row.Cells["Updated"].Content = "1";
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failed line is marked "0" so it stays in the grid for another try,
                            // and the error is logged with its item name.
                            DataRow row = dgvRecords.GetContainerFromItem(obj) as DataRow;
                            row.Cells["Updated"].Content = "0";
                            Errorlog.WriteError("InventoryReturn", "btnSave_Click - " + row.Cells["ItemName"].Content.ToString().Trim(), ex.Message, ex.StackTrace);
                            v.MsgBox(ex.Message);
                        }
                    }

                    try
                    {
                        if (dgvRecords.ItemsSource != null)
                        {
                            if (dgvRecords.Items.Count > 0)
                            {
                                // Rebuilds the grid from the lines still marked Updated 0.
                                // CopyToDataTable throws when no row matches, so a fully saved
                                // grid reaches the catch, which rebuilds the empty table.
                                dtInventory = ((DataView)dgvRecords.ItemsSource).Table;
                                if (dtInventory.Rows.Count > 0)
                                {
                                    dtInventory = dtInventory.Select("Updated=0").CopyToDataTable();
                                    if (dtInventory.Rows.Count > 0)
                                    {
                                        dgvRecords.ItemsSource = dtInventory.DefaultView;
                                        dgvWidthSetting();
                                    }
                                    else
                                    {
                                        InitializeInv();
                                    }
                                }
                            }
                        }
                    }
                    catch 
                    {
                        InitializeInv();
                    }

                    // An empty grid at this point means every line saved.
                    if (dgvRecords.Items.Count <= 0)
                    {
                        v.MsgBox("Inventory Returned successfully...");
                        // The UserTrack row records the user id, ActionType '28' and the return
                        // bill number; PurchaseDrugID is blank.
                        DB.GetData("insert into UserTrack(UserRecordID,ActionType,PurchaseBillNo,PurchaseDrugID,CreatedDate) Values('" + GlobalData.GlobalVariables.RPHRecordID + "','28','" + txtReturnBillNo.Text.Replace("'", "''").Trim() + "','',getdate())");
                        InitializeInv();
                        ResetHeaderField();
                        ResetItemInsertField();
                        GlobalData.GlobalVariables.DrugRID = "";
                        GlobalData.GlobalVariables.DrugName = "";

                        txtSupplierName.TextBox1.Focus();
                        txtSupplierName.TextBox1.SelectAll();
                    }
                    else
                    {
                        // Failed lines stay listed and focus moves to Select All.
                        GlobalData.GlobalVariables.DrugRID = "";
                        GlobalData.GlobalVariables.DrugName = "";
                        btnSelectAll.Focus();
                    }
                }
                else
                {
                    // Saving with no lines ends with "Invalid Bill NO" and focus on the item box.
                    v.MsgBox("Invalid Bill NO...");
                    txtItemSku.TextBox1.Focus();
                    txtItemSku.TextBox1.SelectAll();
                    return;
                }
            }
            catch (Exception ex)
            {
                txtSupplierName.TextBox1.Focus();
                txtSupplierName.TextBox1.SelectAll();
                Errorlog.WriteError("InventoryReturn", "btnSave_Click", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Saves, then clears every child of the parent Grid when no lines remain, which also
        /// removes this control. With lines left, the screen stays open. Unlike Cancel, it passes
        /// no temp_InventoryMgmtInsert statement.
        /// </summary>
        private void btnSaveExit_Click(object sender, RoutedEventArgs e)
        {
            btnSave_Click(sender, e);
            if (dgvRecords.Items.Count <= 0)
            {
                (this.Parent as Grid).Children.Clear();
            }
        }

        /// <summary>
        /// Enter in the net amount box finishes a line. CalculateNetAmount must succeed before
        /// AddItemToList runs, because the add reads the fields it sets. A new line uses index 0
        /// only to satisfy AddItemToList's row lookup, while a picked line keeps the index from
        /// dgvRecords_GotFocus. The wait cursor is restored in finally even when a step fails.
        /// </summary>
        private void txtNetAmt_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                try
                {
                    if (e.Key != Key.Return)
                        return;

                    this.Cursor = Cursors.Wait;

                    if (CalculateNetAmount())
                    {
                        if (this.EditRowIndex == -1)
                        {
                            this.EditRowIndex = 0;
                        }
                        AddItemToList(this.IsAdd, this.EditRowIndex);

                        txtItemSku.TextBox1.Focus();
                        txtItemSku.TextBox1.SelectAll();
                    }
                }
                catch (Exception ex)
                {
                    txtItemSku.TextBox1.Focus();
                    txtItemSku.TextBox1.SelectAll();
                    Errorlog.WriteError("InventoryReturn", "txtNetAmt_KeyPress", ex.Message, ex.StackTrace);
                    v.MsgBox(ex.Message);
                }
            }
            finally
            {
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// When the grid gains focus with a row selected, that row becomes the only ticked line and
        /// loads into the entry fields in edit mode. The next Enter on the net amount then
        /// overwrites it instead of adding a line.
        /// </summary>
        private void dgvRecords_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvRecords.SelectedIndex > -1)
                {
                    foreach (object obj1 in dgvRecords.Items)
                    {
                        DataRow row1 = dgvRecords.GetContainerFromItem(obj1) as DataRow;
                        row1.Cells["Select"].Content = false;
                    }

                    // Making the selected item current lets its container be looked up and ticked.
                    dgvRecords.CurrentItem = dgvRecords.Items[dgvRecords.SelectedIndex];
                    DataRow row = dgvRecords.GetContainerFromItem(dgvRecords.CurrentItem) as DataRow;
                    row.Cells["Select"].Content = true;

                    if (Convert.ToBoolean(row.Cells["Select"].Content))
                    {
                        EditRowIndex = dgvRecords.SelectedIndex;
                        IsAdd = false;
                        getDgvDetails(row.Cells["DrugID"].Content.ToString().Trim(),dgvRecords.SelectedIndex);
                    }
                    

                }
            }
            catch (Exception ex)
            {
                txtItemSku.TextBox1.Focus();
                txtItemSku.TextBox1.SelectAll();
                Errorlog.WriteError("InventoryReturn", "dgvRecords_CellClick", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }                        
        }        

        /// <summary>
        /// Enter moves through the entry boxes one at a time: batch, expiry month, expiry year,
        /// QOH, quantity, MRP, purchase rate, discount, net amount. Enter in the last box adds the
        /// line.
        /// </summary>
        private void txtBatch_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    txtExpMonth.Focus();
                    txtExpMonth.SelectAll();
                }
            }
            catch { }
        }

        /// <summary>
        /// Expiry month moves on to the year box.
        /// </summary>
        private void txtExpMonth_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    txtExpYear.Focus();
                    txtExpYear.SelectAll();
                }
            }
            catch { }
        }

        /// <summary>
        /// After the year comes QOH, which is read-only once a batch is picked but still takes
        /// focus in the chain.
        /// </summary>
        private void txtExpYear_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    txtQOH.Focus();
                    txtQOH.SelectAll();
                }
            }
            catch { }
        }

        /// <summary>
        /// QOH moves on to the quantity box.
        /// </summary>
        private void txtQOH_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    txtQty.Focus();
                    txtQty.SelectAll();
                }
            }
            catch { }
        }

        /// <summary>
        /// Quantity moves on to MRP.
        /// </summary>
        private void txtQty_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    txtMRP.Focus();
                    txtMRP.SelectAll();
                }
            }
            catch { }
        }

        /// <summary>
        /// MRP moves on to the purchase rate, which FieldValidation requires to be no higher than
        /// MRP.
        /// </summary>
        private void txtMRP_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    txtPurchaseRate.Focus();
                    txtPurchaseRate.SelectAll();
                }
            }
            catch { }
        }

        /// <summary>
        /// Purchase rate moves on to the discount box.
        /// </summary>
        private void txtPurchaseRate_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    txtDiscount.Focus();
                    txtDiscount.SelectAll();
                }
            }
            catch { }
        }

        /// <summary>
        /// Discount leads to the net amount box, whose Enter handler prices and adds the line.
        /// </summary>
        private void txtDiscount_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    txtNetAmt.Focus();
                    txtNetAmt.SelectAll();
                }
            }
            catch { }
        }
        
        /// <summary>
        /// Opens AdvancedItemSearch with OpenedFrom "sale". When a drug id and name come back, they
        /// fill the item box and the drug loads as with Enter; otherwise focus returns to the item
        /// box. Errors are ignored.
        /// </summary>
        private void chkAdvancedSearch_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                TORLETOR.PopUp.AdvancedItemSearch ItemSelection = new TORLETOR.PopUp.AdvancedItemSearch();
                ItemSelection.OpenedFrom = "sale";
                ClsGeneral.BackGroundPopup(ItemSelection);

                if (ItemSelection.SelectdDrugID.Trim() != "" && ItemSelection.SelectdDrugName.Trim() != "")
                {
                    txtItemSku.TextBox1.Tag = ItemSelection.SelectdDrugID.Trim();
                    txtItemSku.TextBox1.Text = ItemSelection.SelectdDrugName.Trim();
                    getDrugDetails(txtItemSku.TextBox1.Tag.ToString().Trim());
                }
                else
                {
                    txtItemSku.TextBox1.Focus();
                    txtItemSku.TextBox1.SelectAll();
                }
            }
            catch { }
        }
                
        #endregion

        
    }
}
