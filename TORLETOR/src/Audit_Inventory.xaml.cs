/*
 * Builds an inventory audit list in the dgvRecords grid and writes it to RX_InventoryMgmt. Loading
 * creates a PA_ bill number, binds an empty grid, offers to restore rows kept in
 * temp_InventoryMgmtInsert for this computer, then loads the bill in EditBillNo if one is set.
 * Entering an item runs GetDrugFromBatch and getDrugDetails to fill the entry fields. Enter on the
 * net amount runs CalculateNetAmount, whose Unit and Prate fields AddItemToList then copies into a
 * new or edited row. btnSave_Click updates or inserts each row and keeps in the grid only the rows
 * it did not mark as saved.
 */
using GARLADOR;
using GARLADOR.BLL;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Threading;
using System.Linq.Expressions;
using TORLETOR.Inventory;
using Validation = GARLADOR.Validation;
using DataRow = Xceed.Wpf.DataGrid.DataRow;
using DataCell = Xceed.Wpf.DataGrid.DataCell;

namespace TORLETOR
{
    /// <summary>
    /// Interaction logic for Audit_Inventory.xaml
    /// </summary>
    public partial class Audit_Inventory : UserControl
    {

        /// <summary>
        /// Multiplier read from the item's Pack column by getDrugDetails, getDgvDetails or
        /// GetDrugFromBatch. A value that is not a non-zero number becomes 1, and
        /// CalculateNetAmount and AddItemToList also turn 0 into 1 before using it, so later
        /// divisions by Pack never divide by zero.
        /// </summary>
        double Pack = 0.0;
        /// <summary>
        /// Read from the item's Size column in the same places as Pack, with the same fallback to
        /// 1. CalculateNetAmount multiplies it with Pack to get Unit and to split the purchase rate
        /// per piece.
        /// </summary>
        double ItemSize = 0.0;
        /// <summary>
        /// Table behind dgvRecords. InitializeInv, the restore step, EditAuditInventory,
        /// AddItemToList and btnSave_Click each reassign it, and every loader selects the same
        /// named columns that dgvWidthSetting, AddItemToList and btnSave_Click read.
        /// </summary>
        DataTable dtInventory = new DataTable();
        /// <summary>
        /// When set to anything other than "" or "0" before loading, EditAuditInventory loads the
        /// rows whose POBillNo matches it. btnSave_Click also writes this value, not txtBillNo,
        /// into BillNo and POBillNo when it updates rows that already have a RecordID.
        /// </summary>
        public string EditBillNo = "";
        /// <summary>
        /// Markup of MRP over purchase rate in percent, kept as text. getDiffPercent sets it, and
        /// txtPurchaseRate_KeyPress uses it to recompute MRP when the rate changes. Example: rate
        /// 80, MRP 100 gives "25".
        /// </summary>
        string DifferncePercent = "";
        /// <summary>
        /// Holds the last purchase rate that was passed to getDiffPercent.
        /// </summary>
        string LastSavedPRate = "";
        /// <summary>
        /// Quantity entered times Pack. CalculateNetAmount and AddItemToList recompute it from
        /// txtQty on each call.
        /// </summary>
        double TotalItemQty = 0;
        /// <summary>
        /// Running result of CalculateNetAmount: first the per-piece rate, then the line amount
        /// after discount and VAT. It is reset to 0 on each call.
        /// </summary>
        double NetAmount = 0.0;
        /// <summary>
        /// Discount percent parsed from txtDiscount by CalculateNetAmount. It stays 0 when the text
        /// is not a non-zero number.
        /// </summary>
        double Discount = 0.0;
        /// <summary>
        /// VAT percent parsed from txtVat by CalculateNetAmount. It stays 0 when the text is not a
        /// non-zero number.
        /// </summary>
        double VAT = 0.0;
        /// <summary>
        /// Pack times ItemSize, set by CalculateNetAmount. AddItemToList formats it into the row's
        /// Unit cell, so CalculateNetAmount must run first, as it does in txtNetAmt_KeyPress.
        /// </summary>
        double Unit = 0.0;
        /// <summary>
        /// Discounted rate for one Pack×ItemSize unit, set by CalculateNetAmount and written into
        /// the row's Ptrate cell by AddItemToList. VAT is not included in it.
        /// </summary>
        double Prate = 0.0;
        /// <summary>
        /// Password popup that AddItemToList opens when an expiry is less than six months away. Its
        /// resp flag decides whether the row is accepted.
        /// </summary>
        VerifyCredential objVerifyCredential;
        /// <summary>
        /// Grid row being edited, or -1 when adding. dgvRecords_CellClick sets it, and Drug_Press
        /// and the finally block of AddItemToList put it back to -1.
        /// </summary>
        int EditRowIndex = -1;
        /// <summary>
        /// With EditRowIndex, chooses between appending a new row (true) and overwriting row
        /// EditRowIndex (false) in AddItemToList. It is true again after every AddItemToList call.
        /// </summary>
        Boolean IsAdd = true;
        /// <summary>
        /// Set to true once btnAddToQ_Click has filled the grid, and back to false by
        /// ResetHeaderField. While it is false, txtNetAmt_KeyPress puts DrugSearchSuggestion back
        /// into the item box after each add.
        /// </summary>
        Boolean IsAllItem = false;

        /// <summary>
        /// Batch candidates from the last GetDrugFromBatch query, handed to the batch popup.
        /// </summary>
        private DataTable dtBatch;
        /// <summary>
        /// Batch popup created for each lookup. Its ItemBatch, ItemExpiry, ItemMRP,
        /// ItemPurchaseRate and ItemDiscount are read after ClsGeneral.BackGroundPopup returns.
        /// </summary>
        AuditInventoryBatchSelection objBatch;
        public Audit_Inventory()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The order matters. InitializeInv binds an empty grid with the full column set before
        /// restored or edited rows replace it. EditAuditInventory runs last, so a bill named in
        /// EditBillNo replaces restored rows when that bill has rows in the database.
        /// </summary>
        private void InventoryAuditQty_Load(object sender, RoutedEventArgs e)
        {
            // The bill number is "PA_" plus the first five characters of the generated integer's
            // text. Substring(0, 5) throws if that text is shorter than five characters.
            txtBillNo.Text = "PA_" + ClsGeneral.GenerateUniqueIntegerID().ToString().Substring(0, 5);
            txtBillNo.Background = System.Windows.Media.Brushes.Crimson;
            this.label3.Background = System.Windows.Media.Brushes.Crimson;
            // Enter in the inner TextBox of the item search control starts the batch lookup in
            // Drug_Press.
            txtItemSku.TextBox1.KeyDown += new KeyEventHandler(Drug_Press);
            InitializeInv();
            ResetHeaderField();
            ResetItemInsertField();
            // Restore Data Start
            DataTable dtRestore = DB.GetData("select * from temp_InventoryMgmtInsert where ComputerID='" + GlobalData.GlobalVariables.ComputerID + "' and tType = 'PA'");
            // Rows are found here only if AddTempData wrote them for this ComputerID with tType
            // 'PA' and nothing deleted them afterwards. Save, Cancel and the No answer below all
            // delete them.
            if (dtRestore.Rows.Count > 0)
            {
                // The second button, No, is the default, so pressing Enter discards the saved
                // rows.
                if (Validation.v.MsgBoxWarningYesNo("Do You Want to Restore last Unsave data...?", System.Windows.Forms.MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.Yes)
                {
                    // Any failure here is ignored. If it happens before the delete, the temp rows
                    // stay and will be offered again on the next load.
                    try
                    {
                        // This selects the same columns as InitializeInv, but Qty comes from the
                        // temp table's Qty column. RecordID and Updated are forced to '0', so
                        // btnSave_Click treats every restored row as a new insert. Location comes
                        // back empty because AddTempData does not store it.
                        dtInventory = DB.GetData("select '0' as 'RecordID','0' as 'Updated',inv.DrugID,dr.ItemName,isnull(Batch,'0') as 'Batch', inv.Expiry as 'Expiry',"
                            + "inv.Unit as 'Unit',inv.Ptrate as 'Ptrate',isnull(inv.Qty,'0') as 'Qty', isnull(inv.MRP,'0.00') as 'MRP', "
                            + " isnull(inv.PurchaseRate,'0.00') as 'PurchaseRate', isnull(inv.Discount,'0') as 'Discount', isnull(inv.VAT,'0.00') as 'VAT', "
                            + " convert(money,isnull(inv.NetAmt,'0.00')) as 'NetAmt','' as 'Location' from temp_InventoryMgmtInsert inv " 
                            +"  left join rx_drug dr on dr.recordid=inv.drugid where ComputerID='" + GlobalData.GlobalVariables.ComputerID + "' and tType = 'PA' order by inv.recordid asc");
                        // The grid must be bound before dgvWidthSetting, which hides and retitles
                        // columns by name.
                        dgvRecords.ItemsSource = ClsGeneral.modifyTable(dtInventory, false).DefaultView;
                        dgvWidthSetting();
                        // The temp rows are removed once they are on screen. Restored rows are not
                        // written to the temp table again; only rows added later through
                        // AddItemToList are.
                        DB.GetData("delete from temp_InventoryMgmtInsert where ComputerID='" + GlobalData.GlobalVariables.ComputerID + "' and tType = 'PA'");
                        ResetItemInsertField();
                    }
                    catch { }
                }
                else
                {
                    // Answering No throws away the saved rows for this computer.
                    DB.GetData("delete from temp_InventoryMgmtInsert where ComputerID='" + GlobalData.GlobalVariables.ComputerID + "' and tType = 'PA'");
                }
            }
            // Restore Data End
            EditAuditInventory();
            txtItemSku.TextBox1.Focus();
            txtItemSku.TextBox1.SelectAll();
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel only clears the temp rows for this computer. The grid and the entry fields
            // keep their contents.
            DB.GetData("delete from temp_InventoryMgmtInsert where ComputerID='" + GlobalData.GlobalVariables.ComputerID + "' and tType = 'PA'");
        }

        // For inventory-Purchase Start

        private void ResetHeaderField()
        {
            // Generates a fresh bill number and clears the bulk-add filters. Setting IsAllItem to
            // false makes txtNetAmt_KeyPress put the search suggestion back into the item box
            // again.
            try
            {
                txtBillNo.Text = "PA_" + ClsGeneral.GenerateUniqueIntegerID().ToString().Substring(0, 5);
                IsAllItem = false;
                txtItemAdd.Text = "";
                txtLocation.Text = "";
            }
            catch (Exception ex)
            {

                GARLADOR.BLL.Errorlog.WriteError("PurchaseChalan", "ResetHeaderField", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Setting Tag to "0" is what FieldValidation and txtBatch_TextChanged treat as "no item
        /// chosen". The shared DrugRID and DrugName globals are cleared along with the fields, and
        /// expiry goes back to the current month and year.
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
                txtVat.Text = "";
                txtNetAmt.Text = "";
                txtLoc.Text = "";
                GlobalData.GlobalVariables.DrugRID = "";
                GlobalData.GlobalVariables.DrugName = "";

            }
            catch (Exception ex)
            {

                GARLADOR.BLL.Errorlog.WriteError("PurchaseChalan", "ResetItemInsertField", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// The query filters on "1=2", so it returns no rows but gives the column schema the grid
        /// needs. The column order is RecordID, Updated, DrugID, ItemName, Batch, Expiry, Unit,
        /// Ptrate, Qty, MRP, PurchaseRate, Discount, VAT, NetAmt, Location.
        /// </summary>
        private void InitializeInv()
        {
            try
            {
                dtInventory = DB.GetData("select '0' as 'RecordID','0' as 'Updated',inv.DrugID,dr.ItemName,isnull(Batch,'0') as 'Batch', inv.Expiry as 'Expiry',inv.Unit as 'Unit',inv.Ptrate as 'Ptrate',"
                                        + "isnull(inv.QtyIn,'0') as 'Qty',isnull(inv.MRP,'0.00') as 'MRP', isnull(inv.PurchaseRate,'0.00') as 'PurchaseRate',isnull(inv.Discount,'0') as 'Discount', "
                                        + " isnull(inv.VAT,'0.00') as 'VAT',isnull(inv.NetAmt,'0.00') as 'NetAmt',BoxNo as 'Location' from RX_InventoryMgmt inv "
                                        +" left join rx_drug dr on dr.recordid=inv.drugid where 1=2");

                dgvRecords.ItemsSource = ClsGeneral.modifyTable(dtInventory, false).DefaultView;

                dgvWidthSetting();
            }
            catch (Exception ex)
            {

                GARLADOR.BLL.Errorlog.WriteError("PurchaseChalan", "InitializeInv", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }

        }

        /// <summary>
        /// Loads the rows saved under the bill number in EditBillNo. Unlike the other loaders it
        /// keeps the real RecordID, so btnSave_Click updates these rows instead of inserting
        /// copies. If nothing matches, the grid and bill number stay as they were, and errors are
        /// ignored.
        /// </summary>
        private void EditAuditInventory()
        {
            try
            {
                if (EditBillNo != "" && EditBillNo != "0")
                {
                    // Qty is taken from QtyIn and Location from BoxNo. Updated starts as '0', so
                    // after a save only the rows that fail keep that value.
                    dtInventory = DB.GetData("select inv.RecordID,'0' as 'Updated',inv.DrugID,dr.ItemName,isnull(Batch,'0') as 'Batch', inv.Expiry as 'Expiry', "
                                          + " inv.Unit as 'Unit',inv.Ptrate as 'Ptrate',isnull(inv.QtyIn,'0') as 'Qty',isnull(inv.MRP,'0.00') as 'MRP', isnull(inv.PurchaseRate,'0.00') as 'PurchaseRate', "
                                          + "isnull(inv.Discount,'0') as 'Discount',isnull(inv.VAT,'0.00') as 'VAT',isnull(inv.NetAmt,'0.00') as 'NetAmt',BoxNo as 'Location' from"
                                          + " RX_InventoryMgmt inv left join rx_drug dr on dr.recordid=inv.drugid where POBillNo ='" + EditBillNo.Replace("'", "''") + "'");
                    // The bill number is shown only when the bill has rows.
                    if (dtInventory.Rows.Count > 0)
                    {
                        txtBillNo.Text = EditBillNo.Trim();
                        dgvRecords.ItemsSource = ClsGeneral.modifyTable(dtInventory, false).DefaultView;
                        dgvWidthSetting();
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Hides the ID and helper columns and retitles the Select and PurchaseRate columns. A
        /// missing column throws, which stops the remaining settings and reports the error. It ends
        /// by clearing the entry fields, so every grid reload also empties them.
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
                dgvRecords.Columns["Discount"].Visible = false;
                // The Select column is addressed here by name but no query in this control selects
                // it, so each grid source must already carry it.
                dgvRecords.Columns["Select"].Width = 60;
                dgvRecords.Columns["Select"].Title = "";
                dgvRecords.Columns["PurchaseRate"].Title = "Pur.Rate";
                ClsGeneral.gridsetting(dgvRecords);

                // Because of this call, every path that rebinds the grid, including AddItemToList,
                // leaves the item entry fields empty.
                ResetItemInsertField();
            }
            catch (Exception ex)
            {

                Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("PurchaseChalan", "dgvWidthSetting", ex.Message, ex.StackTrace);
            }

        }

        /// <summary>
        /// Enter in the item box always starts a fresh add. Any edit in progress is dropped before
        /// the lookup, and focus goes to the batch box whether or not a batch was picked.
        /// </summary>
        private void Drug_Press(Object o, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                EditRowIndex = -1;
                IsAdd = true;

                // The item control's Tag holds the drug ID, as chkAdvancedSearch_Click also shows
                // when it sets Tag to the chosen ID.
                Boolean resp = GetDrugFromBatch(txtItemSku.TextBox1.Tag.ToString().Trim(), "");
                if (!resp)
                {

                    txtBatch.Focus();
                    txtBatch.SelectAll();
                }
                else
                {
                    txtBatch.Focus();
                    txtBatch.SelectAll();
                }
            }
        }

        /// <summary>
        /// Finds a batch in three stages. First it asks DrugSalesQuery for batches of this drug
        /// that are not already in the grid, earliest expiry first. If there are none, it asks
        /// DrugExchangeQuery, latest expiry first. If there are still none, it only reloads Pack
        /// and ItemSize. A complete popup choice is passed to getDrugDetails and returns true.
        /// </summary>
        private Boolean GetDrugFromBatch(string DrugID, string ExistBatch)
        {
            try
            {
                // For Existing 
                ExistBatch = "";
                // The ExistBatch argument is discarded by the line above and rebuilt from the
                // grid, so callers' values have no effect.
                if (IsItemExistInGrid(DrugID.Trim()))
                {
                    foreach (var item in dgvRecords.Items)
                    {
                        DataRow Dgvdgvr = ClsGeneral.GetRow(dgvRecords, item);
                        if (Dgvdgvr.Cells["DrugID"].Content.ToString().Trim().ToLower().Trim() == DrugID.ToLower().Trim())
                        {
                            // Each batch is quoted and any quote in it doubled. Batches B1 and O'K
                            // give "'B1','O''K',".
                            ExistBatch += "'" + Dgvdgvr.Cells["Batch"].Content.ToString().Trim().Replace("'", "''") + "',";
                        }
                    }

                    // The shortest entry, "''," for an empty batch, already has its comma at index
                    // 2, so any non-empty list loses its trailing comma here. "'B1','O''K',"
                    // becomes "'B1','O''K'".
                    if (ExistBatch.LastIndexOf(',') > 1)
                        ExistBatch = ExistBatch.Substring(0, ExistBatch.Length - 1);
                }
                // For Existing 

                if (ExistBatch.Trim() != "")
                    dtBatch = DB.GetData(GlobalData.GlobalVariables.DrugSalesQuery
                            + " and Batch not in (" + ExistBatch.Trim() + ") and drugid='" + DrugID.Replace("'", "''") + "' order by convert(datetime,STUFF(Expiry,1,0,'01/'))");
                else
                    dtBatch = DB.GetData(GlobalData.GlobalVariables.DrugSalesQuery
                            + " and drugid='" + DrugID.Replace("'", "''") + "' order by convert(datetime,STUFF(Expiry,1,0,'01/'))");
                // Both queries sort with STUFF(Expiry,1,0,'01/'), which puts "01/" in front of an
                // "MM/YY" expiry so it converts to a datetime on the first of that month.
                if (dtBatch.Rows.Count > 0)
                {
                    // The popup gets the candidate table and is read back after BackGroundPopup
                    // returns.
                    objBatch = new TORLETOR.Inventory.AuditInventoryBatchSelection();
                    objBatch.dtBatch = dtBatch;
                    ClsGeneral.BackGroundPopup(objBatch);

                    // The choice is used only when the drug ID is a non-zero number and all five
                    // popup values are non-empty. An incomplete choice returns false and leaves
                    // the fields as they were.
                    if (ClsGeneral.IsNonZeroNumeric(DrugID.Trim()) && objBatch.ItemBatch.Trim() != "" && objBatch.ItemExpiry.Trim() != "" && objBatch.ItemMRP.Trim() != "" && objBatch.ItemPurchaseRate.Trim() != "" && objBatch.ItemDiscount.Trim() != "")
                    {
                        getDrugDetails(DrugID.Trim(), objBatch.ItemBatch.Trim(), objBatch.ItemExpiry.Trim(), objBatch.ItemMRP.Trim(), objBatch.ItemPurchaseRate.Trim(), objBatch.ItemDiscount.Trim());
                        return true;
                    }
                    else
                    {
                        txtBatch.Focus();
                        txtBatch.SelectAll();
                    }
                    return false;
                }
                // This is reached only when the sales query found no batch. Its candidates are
                // sorted latest expiry first, the reverse of the first query.
                dtBatch = DB.GetData(GlobalData.GlobalVariables.DrugExchangeQuery
    + " where drugid='" + DrugID.Replace("'", "''") + "' order by convert(datetime,STUFF(Expiry,1,0,'01/')) desc");
                if (dtBatch.Rows.Count > 0)
                {
                    objBatch = new TORLETOR.Inventory.AuditInventoryBatchSelection();
                    objBatch.dtBatch = dtBatch;
                    ClsGeneral.BackGroundPopup(objBatch);

                    if (ClsGeneral.IsNonZeroNumeric(DrugID.Trim()) && objBatch.ItemBatch.Trim() != "" && objBatch.ItemExpiry.Trim() != "" && objBatch.ItemMRP.Trim() != "" && objBatch.ItemPurchaseRate.Trim() != "" && objBatch.ItemDiscount.Trim() != "")
                    {
                        getDrugDetails(DrugID.Trim(), objBatch.ItemBatch.Trim(), objBatch.ItemExpiry.Trim(), objBatch.ItemMRP.Trim(), objBatch.ItemPurchaseRate.Trim(), objBatch.ItemDiscount.Trim());
                        return true;
                    }
                    else
                    {
                        // At this stage an incomplete choice sends focus back to the item box
                        // instead of the batch box.
                        Validation.v.MsgBox("Invalid Batch Selected...");
                        txtItemSku.TextBox1.Focus();
                        txtItemSku.TextBox1.SelectAll();
                        return false;
                    }
                }

                // Reached only when neither query found a batch.
                if (dtBatch.Rows.Count <= 0)
                {
                    try
                    {
                        // RX_Drug is matched on ItemNumber here, while getDrugDetails matches
                        // recordid. The method returns true even when no row matches, and then
                        // leaves Pack and ItemSize unchanged.
                        DataTable dtStockComp = DB.GetData("select * from RX_Drug where ItemNumber = '" + DrugID.Replace("'", "''") + "'");
                        if (dtStockComp.Rows.Count > 0)
                        {
                            if (ClsGeneral.IsNonZeroNumeric(dtStockComp.Rows[0]["Pack"].ToString().Trim()))
                                Pack = Convert.ToDouble(dtStockComp.Rows[0]["Pack"].ToString().Trim());
                            else
                                Pack = 1;
                            if (ClsGeneral.IsNonZeroNumeric(dtStockComp.Rows[0]["Size"].ToString().Trim()))
                                ItemSize = Convert.ToDouble(dtStockComp.Rows[0]["Size"].ToString().Trim());
                            else
                                ItemSize = 1;
                        }
                        // True here means "enter the batch by hand". The entry fields are not
                        // filled.
                        return true;
                    }
                    catch
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // On an unexpected error the quantity is set to "0", txtQty's Tag to -1, and focus
                // goes back to the item box.
                txtQty.Text = "0";
                txtQty.Tag = -1;
                txtItemSku.TextBox1.Focus();
                txtItemSku.TextBox1.SelectAll();
                GARLADOR.BLL.Errorlog.WriteError("InventoryAuditQty", "GetDrugFromBatch", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);

                return false;
            }
        }


        /// <summary>
        /// Returns true when any grid row's DrugID equals the given ID after trimming and ignoring
        /// case. An ID that is not a non-zero number returns false without scanning the grid.
        /// </summary>
        private bool IsItemExistInGrid(string DrugID)
        {
            try
            {
                // Check Existing item
                if (!ClsGeneral.IsNonZeroNumeric(DrugID.Trim()))
                    return false;
                foreach (var item in dgvRecords.Items)
                {
                    DataRow Dgvdgvr = ClsGeneral.GetRow(dgvRecords, item);
                    if (Dgvdgvr.Cells["DrugID"].Content.ToString().Trim().ToLower() == DrugID.ToLower().Trim())
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {

                GARLADOR.BLL.Errorlog.WriteError("RxPOSForm", "CalculateBatchQtyInGrid", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
                return false;
            }

        }
        // For Percent difference b'w PRate and MRP

        private double getDiffPercent(string PurchaseRate, string mrp)
        {
            // Computes (mrp − rate) / rate × 100 and stores it in DifferncePercent. Example: rate
            // 80, MRP 100 gives 20 / 80 × 100 = 25. If parsing fails, the catch returns the
            // previous DifferncePercent, and that conversion throws too while the field is still
            // "".
            double resp = 0.0;
            LastSavedPRate = PurchaseRate;
            try
            {
                resp = Convert.ToDouble(mrp) - Convert.ToDouble(PurchaseRate);
                resp = resp / (Convert.ToDouble(PurchaseRate));
                resp = resp * 100;
                DifferncePercent = resp.ToString();
                return Convert.ToDouble(DifferncePercent);
            }
            catch
            {
                return Convert.ToDouble(DifferncePercent);
            }
        }

        private void IncreaseInPercent(Double DiffPercent)
        {
            try
            {
                if (DiffPercent != 0)
                {
                    if (ClsGeneral.IsNumeric(txtPurchaseRate.Text.Trim()) && txtPurchaseRate.Text.Trim() != "" && txtPurchaseRate.Text.Trim() != "0")
                    {
                        double CPP = 0;
                        // The purchase rate is marked up by the given percent, and the result is
                        // shown with two decimals. Rate 80 and percent 25 give 80 + 20 = "100.00".
                        // A percent of 0 or an unusable rate leaves MRP unchanged, and errors are
                        // ignored.
                        CPP = (Convert.ToDouble(txtPurchaseRate.Text.Trim())) * DiffPercent / 100;
                        txtMRP.Text = (Convert.ToDouble(txtPurchaseRate.Text.Trim()) + CPP).ToString();
                        txtMRP.Text = txtMRP.Text.Trim() == "" ? "0.00" : string.Format("{0:0.00}", Convert.ToDouble(txtMRP.Text.Trim()));
                        txtMRP.Focus();
                        txtMRP.SelectAll();
                    }
                }

            }
            catch
            {

            }

        }

        /// <summary>
        /// Fills the entry fields for a drug and a chosen batch. If the drug has inventory history,
        /// the popup values are used and the latest history row fills any that are empty. Without
        /// history, the values come from the drug master. Both paths then take location, VAT, Pack
        /// and ItemSize from the master row and set the shared DrugRID and DrugName globals.
        /// </summary>
        private void getDrugDetails(String DrugID, string ItemBatch, string ItemExpiry, string ItemMRP, string ItemPurchaseRate, string ItemDiscount)
        {
            try
            {

                // IsNumeric alone accepts 0, so the drug ID "0" gets through to the lookup and
                // fails there with "Drug Not Found...".
                if (ClsGeneral.IsNumeric(DrugID.Trim()) && DrugID.Trim() != "")
                {

                    // Updating QOH in Rx_drug table
                    DB.GetData("RXP_UpdateQTYInHand", "@DrugID", DrugID);
                    //Getiing Qty
                    txtQOH.Text = "0.00";

                    // Loads the master row with unit, item type and category descriptions joined
                    // from rx_master, plus all rx_drug columns.
                    DataTable dtDrugDetails = DB.GetData("select dr.recordid as 'DrugID',mu.Description as 'Unit',iTy.Description as 'ItemType', iCa.Description as 'Category',dr.* from rx_drug dr "
                    + " left outer join rx_master mu on mu.recordid=dr.unit "
                    + " left outer join rx_master iTy on iTy.recordid=dr.itemtype "
                    + " left outer join rx_master iCa on iCa.recordid=dr.itemcategory "
                    + " where dr.recordid='" + DrugID.Trim().Replace("'", "''") + "'");
                    if (dtDrugDetails.Rows.Count > 0)
                    {
                        // Setting Data if batch/item already Exist in inventory Start
                        DataTable dtInventory = DB.GetData("select top 1 inv.Recordid,inv.DrugID,dr.ItemNumber,dr.ItemName,isnull(Batch,'0') as 'Batch', inv.Expiry as 'Expiry', "
                        + "isnull(inv.QtyIn,'0') as 'Qty', isnull(inv.FQty,'0') as 'FQty',isnull(inv.MRP,'0.00') as 'MRP', isnull(inv.PurchaseRate,'0.00') as 'PurchaseRate',"
                        + " isnull(inv.Discount,'0') as 'Discount', isnull(inv.VAT,'0.00') as 'VAT',isnull(inv.NetAmt,'0.00') as 'NetAmt' from RX_InventoryMgmt inv "
                        + " left join rx_drug dr on dr.recordid=inv.drugid where lower(isnull(inv.tType,'')) in ('PA','PB','PC','SR','SE','TI') "
                        + " and inv.drugid='" + DrugID.Trim().Replace("'", "''") + "' order by inv.recordid desc");
                        // The dtInventory used here is a local copy that hides the field, so this
                        // lookup never touches the grid's table. It holds the newest inventory row
                        // of the listed types for the drug.
                        if (dtInventory.Rows.Count > 0)
                        {
                            // Batch, expiry, MRP and discount come from the popup first. The
                            // checks below fill them from the history row only where the popup
                            // gave nothing.
                            txtBatch.Text = ItemBatch.Trim();
                            try
                            {
                                SetEditExpiry(ItemExpiry.Trim());
                            }
                            catch
                            {
                                defaultExpiry();
                            }
                            txtMRP.Text = ItemMRP.Trim();
                            txtDiscount.Text = ItemDiscount.Trim();
                            if (ItemBatch.Trim() == "")
                                txtBatch.Text = dtInventory.Rows[0]["Batch"].ToString().Trim();
                            if (ItemBatch.Trim() == "")
                            {
                                try
                                {
                                    SetEditExpiry(dtInventory.Rows[0]["Expiry"].ToString().Trim());
                                }
                                catch
                                {
                                    defaultExpiry();
                                }
                            }
                            if (ItemDiscount.Trim() == "")
                                txtDiscount.Text = dtInventory.Rows[0]["Discount"].ToString().Trim();

                            // The purchase rate is always taken from the newest inventory row
                            // here, not from the ItemPurchaseRate argument.
                            txtPurchaseRate.Text = dtInventory.Rows[0]["PurchaseRate"].ToString().Trim();
                            if (ItemMRP.Trim() == "")
                                txtMRP.Text = dtInventory.Rows[0]["MRP"].ToString().Trim();
                            // Records the markup between this rate and MRP, which
                            // txtPurchaseRate_KeyPress uses later to recompute MRP.
                            DifferncePercent = getDiffPercent(txtPurchaseRate.Text.Trim(), txtMRP.Text.Trim()).ToString();
                            // Stock is looked up only when a batch is known. Otherwise txtQOH
                            // keeps the "0.00" set above.
                            if (txtBatch.Text.Trim() != "")
                            {
                                // Stock for this drug and batch is total QtyIn minus total QtyOut
                                // over all inventory rows, and Isnull turns the no-row case into
                                // 0. In 10 and 5 with out 3 gives "12.00".
                                DataTable dtDrugQty = DB.GetData("select * from (select Isnull(sum(convert(MONEY,isnull(QtyIn,0)))  - sum(convert(MONEY,isnull(QtyOut,0))),0) as 'QOH' from RX_InventoryMgmt "
                                    + " where DrugID='" + DrugID.Trim().Replace("'", "''") + "' and batch='" + txtBatch.Text.Trim().Replace("'", "''") + "')abc ");
                                if (dtDrugQty.Rows.Count > 0)
                                {
                                    txtQOH.Text = string.Format("{0:0.00}",
                                    Convert.ToDouble(dtDrugQty.Rows[0]["QOH"].ToString().Trim()));
                                }
                            }
                        }
                        else
                        {

                            // Without history the batch is left blank for the user and expiry goes
                            // to the current month.
                            txtBatch.Text = "";
                            defaultExpiry();
                            // When the master's Discount field is "1", FixedDiscount is used; any
                            // other value gives "0".
                            if (dtDrugDetails.Rows[0]["Discount"].ToString().Trim() == "1")
                            {
                                txtDiscount.Text = dtDrugDetails.Rows[0]["FixedDiscount"].ToString().Trim();
                            }
                            else
                            {
                                txtDiscount.Text = "0";
                            }
                            txtPurchaseRate.Text = dtDrugDetails.Rows[0]["PurchaseRate"].ToString().Trim();
                            txtMRP.Text = dtDrugDetails.Rows[0]["MRP"].ToString().Trim();
                            DifferncePercent = getDiffPercent(txtPurchaseRate.Text.Trim(), txtMRP.Text.Trim()).ToString();
                        }
                        // Setting Data if batch/item already Exist in inventory End

                        GlobalData.GlobalVariables.DrugRID = DrugID.Trim();
                        GlobalData.GlobalVariables.DrugName = dtDrugDetails.Rows[0]["ItemName"].ToString().Trim();
                        // Location and VAT always come from the master row in both branches, even
                        // when a batch was chosen from history.
                        txtLoc.Text = dtDrugDetails.Rows[0]["BoxNo"].ToString().Trim();
                        txtVat.Text = dtDrugDetails.Rows[0]["VAT"].ToString().Trim();

                        // Falling back to 1 keeps the Pack × ItemSize division in
                        // CalculateNetAmount away from zero.
                        Pack = 0;
                        ItemSize = 0;
                        if (ClsGeneral.IsNonZeroNumeric(dtDrugDetails.Rows[0]["Pack"].ToString().Trim()))
                            Pack = Convert.ToDouble(dtDrugDetails.Rows[0]["Pack"].ToString().Trim());
                        else
                            Pack = 1;

                        if (ClsGeneral.IsNonZeroNumeric(dtDrugDetails.Rows[0]["Size"].ToString().Trim()))
                            ItemSize = Convert.ToDouble(dtDrugDetails.Rows[0]["Size"].ToString().Trim());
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
                GARLADOR.BLL.Errorlog.WriteError("PurchaseChalan", "getDrugDetails", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
                txtItemSku.TextBox1.Focus();
                txtItemSku.TextBox1.SelectAll();
            }
        }

        /// <summary>
        /// Loads the entry fields from a grid row so it can be edited. A RowIndex of -1 loads
        /// master defaults instead. It refreshes Pack, ItemSize and the shared drug globals in both
        /// cases. Unlike getDrugDetails, the master's Discount field is copied as is rather than
        /// mapped to FixedDiscount.
        /// </summary>
        private void getDgvDetails(String DrugID, int RowIndex)
        {
            try
            {
                // txtQOH starts empty here, so with no batch it stays "". CalculateNetAmount then
                // refuses any negative quantity for this row.
                txtQOH.Text = "";
                if (ClsGeneral.IsNumeric(DrugID.Trim()) && DrugID.Trim() != "")
                {

                    // Updating QOH in Rx_drug table
                    DB.GetData("RXP_UpdateQTYInHand", "@DrugID", DrugID);
                    DataTable dtDrugDetails = DB.GetData("select dr.recordid as 'DrugID',mu.Description as 'Unit',iTy.Description as 'ItemType', iCa.Description as 'Category',dr.* from rx_drug dr "
                    + " left outer join rx_master mu on mu.recordid=dr.unit "
                    + " left outer join rx_master iTy on iTy.recordid=dr.itemtype "
                    + " left outer join rx_master iCa on iCa.recordid=dr.itemcategory "
                    + " where dr.recordid='" + DrugID.Trim().Replace("'", "''") + "'");
                    // A missing drug or a drug ID that is not numeric only raises "Invalid
                    // Record..." and leaves the fields as they were.
                    if (dtDrugDetails.Rows.Count > 0)
                    {
                        if (RowIndex > -1)
                        {
                            // The row must be realized. If GetContainerFromItem finds no
                            // container, Dgvdgvr is null and the first cell access throws into the
                            // catch.
                            dgvRecords.CurrentItem = dgvRecords.Items[RowIndex];
                            DataRow Dgvdgvr = dgvRecords.GetContainerFromItem(dgvRecords.CurrentItem) as DataRow;
                            txtItemSku.TextBox1.Text = Dgvdgvr.Cells["ItemName"].Content.ToString().Trim();
                            txtItemSku.TextBox1.Tag = Dgvdgvr.Cells["DrugID"].Content.ToString().Trim();
                            txtBatch.Text = Dgvdgvr.Cells["Batch"].Content.ToString().Trim();
                            // An expiry that fails IsValidateDate is replaced by the current month
                            // and year.
                            if (ClsGeneral.IsValidateDate(Dgvdgvr.Cells["Expiry"].Content.ToString().Trim()))
                            {
                                SetEditExpiry(Dgvdgvr.Cells["Expiry"].Content.ToString().Trim());
                            }
                            else
                            {
                                defaultExpiry();
                            }
                            txtQty.Text = Dgvdgvr.Cells["Qty"].Content.ToString().Trim();
                            txtMRP.Text = Dgvdgvr.Cells["MRP"].Content.ToString().Trim();
                            txtPurchaseRate.Text = Dgvdgvr.Cells["PurchaseRate"].Content.ToString().Trim();
                            txtDiscount.Text = Dgvdgvr.Cells["Discount"].Content.ToString().Trim();
                            txtVat.Text = Dgvdgvr.Cells["VAT"].Content.ToString().Trim();
                            txtNetAmt.Text = Dgvdgvr.Cells["NetAmt"].Content.ToString().Trim();
                            txtLoc.Text = Dgvdgvr.Cells["Location"].Content.ToString().Trim();
                            // The same QtyIn minus QtyOut total as in getDrugDetails, for the
                            // row's drug and batch.
                            if (txtBatch.Text.Trim() != "")
                            {
                                DataTable dtDrugQty = DB.GetData("select * from (select Isnull(sum(convert(MONEY,isnull(QtyIn,0)))  - sum(convert(MONEY,isnull(QtyOut,0))),0) as 'QOH' from RX_InventoryMgmt "
                                    + " where DrugID='" + DrugID.Trim().Replace("'", "''") + "' and batch='" + txtBatch.Text.Trim().Replace("'", "''") + "')abc ");
                                if (dtDrugQty.Rows.Count > 0)
                                {
                                    txtQOH.Text = string.Format("{0:0.00}",
                                    Convert.ToDouble(dtDrugQty.Rows[0]["QOH"].ToString().Trim()));
                                }
                            }
                            // In edit mode focus goes to the quantity, because the batch and rates
                            // are already filled from the row.
                            txtQty.Focus();
                            txtQty.SelectAll();
                        }
                        else
                        {
                            // Without a row index the batch box is left as it was and only rates,
                            // discount and VAT are defaulted.
                            defaultExpiry();
                            txtDiscount.Text = dtDrugDetails.Rows[0]["Discount"].ToString().Trim();

                            txtVat.Text = dtDrugDetails.Rows[0]["VAT"].ToString().Trim();
                            txtPurchaseRate.Text = dtDrugDetails.Rows[0]["PurchaseRate"].ToString().Trim();
                            txtMRP.Text = dtDrugDetails.Rows[0]["MRP"].ToString().Trim();

                            txtBatch.Focus();
                            txtBatch.SelectAll();
                        }
                        GlobalData.GlobalVariables.DrugRID = DrugID.Trim();
                        GlobalData.GlobalVariables.DrugName = dtDrugDetails.Rows[0]["ItemName"].ToString().Trim();

                        Pack = 0;
                        ItemSize = 0;
                        if (ClsGeneral.IsNonZeroNumeric(dtDrugDetails.Rows[0]["Pack"].ToString().Trim()))
                            Pack = Convert.ToDouble(dtDrugDetails.Rows[0]["Pack"].ToString().Trim());
                        else
                            Pack = 1;

                        if (ClsGeneral.IsNonZeroNumeric(dtDrugDetails.Rows[0]["Size"].ToString().Trim()))
                            ItemSize = Convert.ToDouble(dtDrugDetails.Rows[0]["Size"].ToString().Trim());
                        else
                            ItemSize = 1;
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
                GARLADOR.BLL.Errorlog.WriteError("PurchaseChalan", "getDrugDetails", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Validates the fields and, for an expiry under six months away, asks for a password. It
        /// then either inserts a new row at the top of the table or overwrites the row at RowIndex.
        /// It does not recompute amounts: Unit and Prate come from the last CalculateNetAmount run,
        /// and NetAmt from txtNetAmt. Add or edit mode always resets afterwards.
        /// </summary>
        private Boolean AddItemToList(Boolean IsAdd, int RowIndex)
        {
            try
            {
                // FieldValidation can also change the quantity and discount text, so the row
                // stores those corrected values.
                if (!FieldValidation())
                    return false;
                // Counts months from now to expiry using two-digit years. Expiry month 3 of next
                // year, seen in month 11, gives 12 + 3 − 11 = 4, which is under 6 and needs the
                // password.
                int TotalMonth = (Convert.ToInt32(txtExpYear.Text.Trim()) * 12 + Convert.ToInt32(txtExpMonth.Text.Trim())) - (Convert.ToInt32(DateTime.Now.ToString("yy").Trim()) * 12 + DateTime.Now.Month);
                if (TotalMonth < 6)
                {
                    // A fresh popup is created each time, so an earlier verification never carries
                    // over.
                    objVerifyCredential = new VerifyCredential();
                    objVerifyCredential.txtPassword.Focus();
                    objVerifyCredential.txtPassword.SelectAll();
                    ((Label)objVerifyCredential.FindName("lblVerify")).Content = "Verify Password for Expiry Less than 6 Month ....";
                    ((Label)objVerifyCredential.FindName("lblVerify")).Foreground = System.Windows.Media.Brushes.Blue;
                    ClsGeneral.BackGroundPopup(objVerifyCredential);
                    // If the password is not verified, the row is not added and focus goes to the
                    // expiry year.
                    if (objVerifyCredential.resp == false)
                    {
                        Validation.v.MsgBox("Invalid Expiry Year....");
                        txtExpYear.Focus();
                        txtExpYear.SelectAll();
                        return false;
                    }
                }

                // Guards against Pack or ItemSize still being 0 when no lookup has set them.
                if (Pack == 0) Pack = 1;
                if (ItemSize == 0) ItemSize = 1;

                TotalItemQty = 0;
                if (ClsGeneral.IsNonZeroNumeric(txtQty.Text.Trim()))
                    TotalItemQty += Convert.ToDouble(txtQty.Text.Trim());

                // Quantity in base units. It is not written to the row; only the entered Qty is.
                TotalItemQty = TotalItemQty * Pack;
                if (IsAdd)
                {
                    // Inventory datatable field setting
                    try
                    {
                        // When the grid already shows rows, its own table is used so they are
                        // kept. An empty grid falls back to the field's current table, and
                        // failures here are ignored.
                        if (dgvRecords.ItemsSource != null)
                        {
                            if (dgvRecords.Items.Count > 0)
                            {
                                dtInventory = ((DataView)dgvRecords.ItemsSource).Table;
                            }
                        }
                    }
                    catch
                    {

                    }
                    // The new row's RecordID and Updated are left empty. They do not get the '0'
                    // value that the SQL loaders set.
                    System.Data.DataRow newRow = dtInventory.NewRow();
                    newRow["DrugID"] = txtItemSku.TextBox1.Tag.ToString().Trim();
                    newRow["ItemName"] = txtItemSku.TextBox1.Text.ToUpper();
                    newRow["Batch"] = txtBatch.Text.Trim();
                    newRow["Expiry"] = txtExpMonth.Text.Trim() + "/" + txtExpYear.Text.Trim();
                    newRow["Unit"] = String.Format("{0:0.00}", Unit);
                    newRow["Ptrate"] = String.Format("{0:0.00}", Prate);
                    newRow["Qty"] = txtQty.Text.Trim();
                    newRow["MRP"] = txtMRP.Text.Trim();
                    newRow["PurchaseRate"] = txtPurchaseRate.Text.Trim();
                    newRow["Discount"] = txtDiscount.Text.Trim();
                    newRow["VAT"] = txtVat.Text.Trim();
                    newRow["NetAmt"] = txtNetAmt.Text.Trim();
                    newRow["Location"] = txtLoc.Text.Trim();
                    // The newest row goes to position 0, which is why the grid then selects and
                    // saves index 0.
                    dtInventory.Rows.InsertAt(newRow, 0);
                    // AcceptChanges marks the rows unchanged, so the table records no pending row
                    // state.
                    dtInventory.AcceptChanges();
                    dgvRecords.ItemsSource = dtInventory.DefaultView;

                    // Rebinding through dgvWidthSetting also clears the entry fields for the next
                    // item.
                    dgvWidthSetting();
                    if (dgvRecords.Items.Count > 0)
                    {
                        dgvRecords.SelectedIndex = 0;
                        dgvRecords.CurrentItem = dgvRecords.Items[0];
                        // DoRow runs at ApplicationIdle so the grid has had time to create the
                        // container for the new row; earlier, GetContainerFromItem would find
                        // nothing to save.
                        this.Dispatcher.BeginInvoke(new Action<object>(DoRow), DispatcherPriority.ApplicationIdle, dgvRecords.CurrentItem);
                    }

                }
                else
                {
                    // RowIndex must be a valid grid index. With -1 the indexer throws into the
                    // catch and nothing is changed.
                    dgvRecords.CurrentItem = dgvRecords.Items[RowIndex];
                    DataRow Dgvdgvr = dgvRecords.GetContainerFromItem(dgvRecords.CurrentItem) as DataRow;
                    Dgvdgvr.Cells["DrugID"].Content = txtItemSku.TextBox1.Tag.ToString().Trim();
                    Dgvdgvr.Cells["ItemName"].Content = txtItemSku.TextBox1.Text.ToUpper();
                    Dgvdgvr.Cells["Batch"].Content = txtBatch.Text.Trim();
                    Dgvdgvr.Cells["Expiry"].Content = txtExpMonth.Text.Trim() + "/" + txtExpYear.Text.Trim();
                    Dgvdgvr.Cells["Unit"].Content = String.Format("{0:0.00}", Unit);
                    Dgvdgvr.Cells["Ptrate"].Content = String.Format("{0:0.00}", Prate);
                    Dgvdgvr.Cells["Qty"].Content = txtQty.Text.Trim();
                    Dgvdgvr.Cells["MRP"].Content = txtMRP.Text.Trim();
                    Dgvdgvr.Cells["PurchaseRate"].Content = txtPurchaseRate.Text.Trim();
                    Dgvdgvr.Cells["Discount"].Content = txtDiscount.Text.Trim();
                    Dgvdgvr.Cells["VAT"].Content = txtVat.Text.Trim();
                    Dgvdgvr.Cells["NetAmt"].Content = txtNetAmt.Text.Trim();
                    Dgvdgvr.Cells["Location"].Content = txtLoc.Text.Trim();
                    // Unticking Select stops btnDelete_Click from removing the row just edited.
                    Dgvdgvr.Cells["Select"].Content = false;

                    ResetItemInsertField();

                }

                return true;
            }
            catch (Exception ex)
            {

                GARLADOR.BLL.Errorlog.WriteError("PurchaseChalan", "AddItemToList", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
                return false;
            }
            finally
            {
                // Runs on success, on validation failure and on exceptions, so a failed edit does
                // not leave edit mode behind.
                EditRowIndex = -1;
                IsAdd = true;
            }

        }

        private void DoRow(object item)
        {
            // If the row has no container yet, nothing is written to the temp table for it.
            DataRow row = dgvRecords.GetContainerFromItem(item) as DataRow;
            if (row != null)
            {
                foreach (DataCell cell in row.Cells)
                {
                    if (cell != null)
                    {
                        // AddTempData is called once for each cell named Select. With one Select
                        // column a row is saved once, and without one it is not saved at all.
                        if (cell.FieldName == "Select")
                        {
                            AddTempData(row);
                        }
                    }
                }
            }
        }

        private void AddTempData(DataRow Dgvdr)
        {
            try
            {
                // Copies one grid row into temp_InventoryMgmtInsert under this ComputerID, the
                // current user and tType 'PA', so the load step can offer it back. SNo is the
                // grid's row count at that moment, and Challan through SCAmt are blank. Location
                // is not stored.
                DataTable dtTempData = new DataTable();
                // Quotes are removed from each value rather than doubled, so a batch O'K is stored
                // as OK and comes back that way on restore. Any failure is ignored.
                dtTempData = DB.GetData("insert into temp_InventoryMgmtInsert(SNo,Challan,Fqty,TotalQty,SC,SCAmt,RecordID,Updated,DrugID,ItemName,Batch,Expiry, Unit" +
                    ",Ptrate,Qty,MRP,PurchaseRate,Discount,VAT,NetAmt,ComputerID, UserID,tType) values(" +
                    dgvRecords.Items.Count + ",'','','','','','" +
                        Dgvdr.Cells["RecordId"].Content.ToString().Replace("'", "").Trim() + "','" +
                            Dgvdr.Cells["Updated"].Content.ToString().Replace("'", "").Trim() + "','" +
                        Dgvdr.Cells["DrugID"].Content.ToString().Replace("'", "").Trim() + "','" +
                        Dgvdr.Cells["ItemName"].Content.ToString().Replace("'", "").Trim() + "','" +
                        Dgvdr.Cells["Batch"].Content.ToString().Replace("'", "").Trim() + "','" +
                        Dgvdr.Cells["Expiry"].Content.ToString().Replace("'", "").Trim() + "','" +
                        Dgvdr.Cells["Unit"].Content.ToString().Replace("'", "").Trim() + "','" +
                        Dgvdr.Cells["Ptrate"].Content.ToString().Replace("'", "").Trim() + "','" +
                        Dgvdr.Cells["Qty"].Content.ToString().Replace("'", "").Trim() + "','" +
                        Dgvdr.Cells["MRP"].Content.ToString().Replace("'", "").Trim() + "','" +
                        Dgvdr.Cells["PurchaseRate"].Content.ToString().Replace("'", "").Trim() + "','" +
                        Dgvdr.Cells["Discount"].Content.ToString().Replace("'", "").Trim() + "','" +
                        Dgvdr.Cells["VAT"].Content.ToString().Replace("'", "").Trim() + "','" +
                        Dgvdr.Cells["NetAmt"].Content.ToString().Replace("'", "").Trim() + "','" +
                            GlobalData.GlobalVariables.ComputerID.Replace("'", "").Trim() + "','" +
                            GlobalData.GlobalVariables.RPHRecordID.Replace("'", "").Trim() + "','PA')");
            }
            catch
            {

            }
        }

        /// <summary>
        /// Validates the fields, checks stock for negative quantities, then works out the line
        /// amount from a pack rate. Example: Qty 2, Pack 10, Size 1, rate 50, discount 10, VAT 5.
        /// Unit is 10, TotalItemQty 20, piece rate 5, amount 100 and Prate 50. The discount makes
        /// them 90 and 45, and VAT makes the amount 94.50.
        /// </summary>
        private Boolean CalculateNetAmount()
        {
            try
            {
                // The stock check and the sums below rely on FieldValidation having made txtQty
                // numeric.
                if (!FieldValidation())
                    return false;

                // Check Qty Return
                if ((Convert.ToDouble(txtQty.Text.Trim()) < 0) && ClsGeneral.IsNonZeroNumeric(txtItemSku.TextBox1.Tag.ToString().Trim()))
                {
                    // A negative quantity is treated as stock going out. The checks below compare
                    // its size, the text without the minus sign, with the drug's QOH and with
                    // txtQOH.
                    DB.GetData("RXP_UpdateQTYInHand", "@DrugID", txtItemSku.TextBox1.Tag.ToString().Trim());
                    DataTable dtQTY = DB.GetData("select isnull(QOH,'0') as 'QOH' from rx_drug where recordid='" + txtItemSku.TextBox1.Tag.ToString().Trim().Replace("'", "''") + "'");
                    if (dtQTY.Rows.Count > 0)
                    {
                        // An empty txtQOH, as left by getDgvDetails without a batch, or a QOH that
                        // is not numeric, rejects every negative quantity.
                        if (!ClsGeneral.IsNumeric(dtQTY.Rows[0]["QOH"].ToString().Trim()) || txtQOH.Text == "")
                        {
                            Validation.v.MsgBox("Return for this Drug Not allowed.\r\n\r\nSince Qty In Hand  is ( "
                                + dtQTY.Rows[0]["QOH"].ToString().Trim() + " )...");
                            txtItemSku.TextBox1.Focus();
                            txtItemSku.TextBox1.SelectAll();
                            return false;
                        }
                        // Because an empty txtQOH was already rejected, this test cannot fail
                        // again once reached.
                        if (Convert.ToDouble(dtQTY.Rows[0]["QOH"].ToString().Trim())
                    < Convert.ToDouble(txtQty.Text.Replace("-", "").Trim())
                    && txtQOH.Text == "")
                        {
                            Validation.v.MsgBox("Return for this Drug Not allowed.\r\n\r\nSince Qty In Hand  is ( "
                                + dtQTY.Rows[0]["QOH"].ToString().Trim() + " )...");
                            txtItemSku.TextBox1.Focus();
                            txtItemSku.TextBox1.SelectAll();
                            return false;
                        }
                        // Rejects when both the drug's total QOH and the batch stock in txtQOH are
                        // below the quantity.
                        if (Convert.ToDouble(dtQTY.Rows[0]["QOH"].ToString().Trim())
                    < Convert.ToDouble(txtQty.Text.Replace("-", "").Trim())
                    && Convert.ToDouble(txtQOH.Text.Trim())
                    < Convert.ToDouble(txtQty.Text.Replace("-", "").Trim()))
                        {
                            Validation.v.MsgBox("Return for this Drug Not allowed.\r\n\r\nSince Qty In Hand  is ( "
                                + txtQOH.Text.Trim() + " )...");
                            txtItemSku.TextBox1.Focus();
                            txtItemSku.TextBox1.SelectAll();
                            return false;
                        }
                        // In the end the batch stock alone decides: Qty −5 with txtQOH 3.00 is
                        // rejected and the message shows 3.00.
                        if (Convert.ToDouble(txtQOH.Text.Trim()) < Convert.ToDouble(txtQty.Text.Replace("-", "").Trim()))
                        {
                            Validation.v.MsgBox("Return for this Drug Not allowed.\r\n\r\nSince Qty In Hand  is ( "
                                + txtQOH.Text.Trim() + " )...");
                            txtItemSku.TextBox1.Focus();
                            txtItemSku.TextBox1.SelectAll();
                            return false;
                        }
                    }
                }
                // Check Qty Return

                TotalItemQty = 0;
                // The accumulators are cleared so a previous item's values do not leak into this
                // one.
                NetAmount = 0;
                Discount = 0;
                VAT = 0;
                // Same fallback as AddItemToList, because Pack × ItemSize is a divisor below.
                if (Pack == 0) Pack = 1;
                if (ItemSize == 0) ItemSize = 1;

                if (ClsGeneral.IsNonZeroNumeric(txtQty.Text.Trim()))
                    TotalItemQty += Convert.ToDouble(txtQty.Text.Trim());

                if (ClsGeneral.IsNonZeroNumeric(txtPurchaseRate.Text.Trim()))
                    NetAmount = Convert.ToDouble(txtPurchaseRate.Text.Trim());

                if (ClsGeneral.IsNonZeroNumeric(txtDiscount.Text.Trim()))
                    Discount = Convert.ToDouble(txtDiscount.Text.Trim());

                if (ClsGeneral.IsNonZeroNumeric(txtVat.Text.Trim()))
                    VAT = Convert.ToDouble(txtVat.Text.Trim());

                // Unit records how many pieces one entered pack rate covers, for example Pack 10 ×
                // Size 1 = 10.
                Unit = Pack * ItemSize;
                TotalItemQty = TotalItemQty * Pack;
                // The purchase rate is split to a per-piece rate and then multiplied by the
                // quantity in pieces. A quantity of 0 gives an amount of 0 and makes the Prate
                // division below 0 / 0, which is NaN in double arithmetic.
                NetAmount = NetAmount / (Pack * ItemSize);
                NetAmount = TotalItemQty * NetAmount;
                // Prate converts the amount back to a rate per Pack×ItemSize unit. Before any
                // discount it equals the entered purchase rate.
                Prate = NetAmount / TotalItemQty * (Pack * ItemSize);

                // A discount lowers both the amount and Prate. The VAT below raises only the
                // amount, so Prate stays free of VAT.
                if (Discount != 0)
                {
                    NetAmount = NetAmount - NetAmount * Discount * 0.01;
                    Prate = NetAmount / TotalItemQty * (Pack * ItemSize);
                }
                // VAT is added on top of the discounted amount: 90 with VAT 5 gives 94.5.
                if (VAT != 0)
                {
                    NetAmount = NetAmount + NetAmount * VAT * 0.01;
                }

                // The result is shown with two decimals, and that text is what AddItemToList
                // stores as NetAmt.
                txtNetAmt.Text = string.Format("{0:0.00}", Convert.ToDouble(NetAmount));

                return true;

            }
            catch (Exception ex)
            {
                // On error the net amount is shown as 0.00 and false stops the caller from adding
                // the row.
                txtNetAmt.Text = "0.00";
                GARLADOR.BLL.Errorlog.WriteError("PurchaseChalan", "CalculateNetAmount", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Checks item, batch, expiry, MRP, purchase rate and discount in that order. It stops at
        /// the first problem and puts focus on that field. An empty or non-numeric quantity is
        /// quietly set to "0", and so is a non-numeric discount. VAT is not checked. Exceptions are
        /// logged without any message and return false.
        /// </summary>
        private Boolean FieldValidation()
        {
            try
            {
                // An item counts as chosen only when it has a name and a Tag other than "" or "0".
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
                // A blank or unreadable quantity becomes 0 instead of failing, so a row can be
                // added with quantity 0.
                if (txtQty.Text.Trim() == "")
                    txtQty.Text = "0";

                if (!ClsGeneral.IsNumeric(txtQty.Text.Trim()))
                    txtQty.Text = "0";
                // MRP must be a non-zero number, and the next test also rejects negative values.
                if (!ClsGeneral.IsNonZeroNumeric(txtMRP.Text.Trim()))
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
                if (!ClsGeneral.IsNonZeroNumeric(txtPurchaseRate.Text.Trim()))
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
                // A purchase rate above MRP is refused: rate 110 with MRP 100 fails, and rate 100
                // with MRP 100 passes.
                if (Convert.ToDouble(txtPurchaseRate.Text.Trim()) > Convert.ToDouble(txtMRP.Text.Trim()))
                {
                    Validation.v.MsgBox("Purchase Rate should be less or equal to MRP...");
                    txtPurchaseRate.Focus();
                    txtPurchaseRate.SelectAll();
                    return false;
                }
                // A discount that is not numeric becomes 0; a negative one is refused below.
                if (!ClsGeneral.IsNumeric(txtDiscount.Text.Trim()))
                {
                    txtDiscount.Text = "0";
                }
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

                GARLADOR.BLL.Errorlog.WriteError("InventoryPurchase", "FieldValidation", ex.Message, ex.StackTrace);
                return false;
            }

        }

        /// <summary>
        /// Accepts only two-character month and year texts, with the month from 01 to 12 and the
        /// year not before the current two-digit year. For the current year the month must not be
        /// earlier than this month, so "7" fails on length while "07" can pass.
        /// </summary>
        private Boolean ExpiryValidation()
        {
            try
            {
                if (!ClsGeneral.IsNonZeroNumeric(txtExpMonth.Text.Trim()))
                {
                    Validation.v.MsgBox("Invalid Expiry Month....");
                    txtExpMonth.Focus();
                    txtExpMonth.SelectAll();
                    return false;
                }
                // Length is checked after the non-zero test, so "00" fails earlier and "007" fails
                // here.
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
                if (!ClsGeneral.IsNonZeroNumeric(txtExpYear.Text.Trim()))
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
                // Comparing two-digit years means the check assumes expiry and today share a
                // century.
                if (Convert.ToInt32(txtExpYear.Text.Trim()) < Convert.ToInt32(DateTime.Now.ToString("yy").Trim()))
                {
                    Validation.v.MsgBox("Invalid Expiry Year....");
                    txtExpYear.Focus();
                    txtExpYear.SelectAll();
                    return false;
                }
                // Years before the current one are already rejected, so in practice this rejects a
                // month already past in the current year.
                if (Convert.ToInt32(txtExpMonth.Text.Trim()) < DateTime.Now.Month
                && (Convert.ToInt32(txtExpYear.Text.Trim()) <= Convert.ToInt32(DateTime.Now.ToString("yy"))))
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

                GARLADOR.BLL.Errorlog.WriteError("InventoryPurchase", "ExpiryValidation", ex.Message, ex.StackTrace);
                return false;
            }

        }

        /// <summary>
        /// Writes the current month without a leading zero and the current year as two digits.
        /// </summary>
        private void defaultExpiry()
        {
            try
            {
                // Month.ToString() gives one digit for months 1 to 9.
                txtExpMonth.Text = DateTime.Now.Month.ToString();
                txtExpYear.Text = DateTime.Now.ToString("yy").Trim();
            }
            catch (Exception ex)
            {

                GARLADOR.BLL.Errorlog.WriteError("InventoryPurchase", "ExpiryValidation", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns the current month and two-digit year joined by "/". If that fails, the catch
        /// returns a fixed fallback text.
        /// </summary>
        private string GetdefaultExpiry()
        {
            try
            {
                return DateTime.Now.Month.ToString() + "/" + DateTime.Now.ToString("yy").Trim();
            }
            catch (Exception ex)
            {

                GARLADOR.BLL.Errorlog.WriteError("InventoryPurchase", "ExpiryValidation", ex.Message, ex.StackTrace);
                return "12/20";
            }
        }

        /// <summary>
        /// Splits "MM/YY" on "/" into the two expiry boxes, so "07/26" gives month "07" and year
        /// "26". For an empty value, defaultExpiry fills both boxes. The split then gives one empty
        /// part, so the month box is cleared, and the missing second part throws into the catch,
        /// leaving the default year.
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
                string[] arrExpiry = ExpDate.Split('/');
                txtExpMonth.Text = arrExpiry[0].Trim();
                txtExpYear.Text = arrExpiry[1].Trim();
            }
            catch (Exception ex)
            {

                GARLADOR.BLL.Errorlog.WriteError("InventoryPurchase", "ExpiryValidation", ex.Message, ex.StackTrace);
            }
        }
        // For inventory-Purchase End

        // Events Start
        private void txtVat_Leave(object sender, RoutedEventArgs e)
        {
            try
            {
                if (ClsGeneral.IsNonZeroNumeric(txtItemSku.TextBox1.Tag.ToString().Trim())
                    && txtItemSku.TextBox1.Text.Trim() != ""
                    )
                {
                }
            }
            catch (Exception ex)
            {
                txtNetAmt.Focus();
                txtNetAmt.SelectAll();
                GARLADOR.BLL.Errorlog.WriteError("PurchaseChalan", "GetTotalField", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
            finally
            {
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Enter on VAT recalculates the line, and focus moves to the net amount only when the
        /// calculation succeeded. The wait cursor is always reset in finally.
        /// </summary>
        private void txtVat_KeyPress(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key != Key.Return)
                    return;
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
                GARLADOR.BLL.Errorlog.WriteError("PurchaseChalan", "GetTotalField", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
            finally
            {
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Enter on the net amount recalculates first, so Unit and Prate match the current fields,
        /// and then adds or updates the row. The result of AddItemToList is not checked, so focus
        /// returns to the item box even when the add was refused.
        /// </summary>
        private void txtNetAmt_KeyPress(object sender, KeyEventArgs e)
        {

            try
            {
                if (e.Key == Key.Return)
                {
                    this.Cursor = Cursors.Wait;
                    if (CalculateNetAmount())
                    {
                        AddItemToList(IsAdd, EditRowIndex);
                        // While the grid was not filled by btnAddToQ_Click, the item box is
                        // refilled with the shared search suggestion for the next entry.
                        if (!IsAllItem)
                        {
                            txtItemSku.TextBox1.Text = GlobalData.GlobalVariables.DrugSearchSuggestion;
                        }
                        txtItemSku.TextBox1.Focus();
                        txtItemSku.TextBox1.SelectAll();
                    }
                }
            }
            catch (Exception ex)
            {
                txtItemSku.TextBox1.Focus();
                txtItemSku.TextBox1.SelectAll();
                GARLADOR.BLL.Errorlog.WriteError("PurchaseChalan", "GetTotalField", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
            finally
            {
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Ticks Select on each grid row that has a container. Rows the grid has not realized are
        /// skipped.
        /// </summary>
        private void btnSelectAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvRecords.Items.Count > 0)
                {
                    foreach (var item in dgvRecords.Items)
                    {
                        DataRow Dgvdr = dgvRecords.GetContainerFromItem(item) as DataRow;
                        if (Dgvdr != null)
                        {
                            Dgvdr.Cells["Select"].Content = Convert.ToBoolean("True");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("PurchaseChalan", "CalculateNetAmount", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);

            }
        }

        /// <summary>
        /// Clears Select on each grid row that has a container. Rows the grid has not realized are
        /// skipped.
        /// </summary>
        private void btnUnselectAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvRecords.Items.Count > 0)
                {
                    foreach (var item in dgvRecords.Items)
                    {
                        DataRow Dgvdr = dgvRecords.GetContainerFromItem(item) as DataRow;
                        if (Dgvdr != null)
                        {
                            Dgvdr.Cells["Select"].Content = Convert.ToBoolean("False");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("PurchaseChalan", "CalculateNetAmount", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);

            }
        }

        /// <summary>
        /// Removes the ticked rows. For rows with a drug ID it first refreshes and reads the drug's
        /// QOH and stops the whole pass if that is less than the row's Qty. Rows with a saved
        /// RecordID are also deleted from RX_InventoryMgmt. Example: QOH 8 and row Qty 10 stops the
        /// pass with "Qty is in Use".
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only the rights texts "FullAccess" and "ReadOnly" let the delete continue.
                String Role = ClsGeneral.GetUserRights("59");
                if (Role != "FullAccess" && Role != "ReadOnly")
                {
                    Validation.v.MsgBox("You are not Authorized. \n\r Please contact your Administrator...");
                    txtItemSku.TextBox1.Focus();
                    txtItemSku.TextBox1.SelectAll();
                    return;
                }
                if (dgvRecords.Items.Count > 0)
                {
                    dgvRecords.BeginEdit(true);
                    // The items are copied to a list first, because removing rows from the table
                    // while enumerating the live items would change the collection.
                    foreach (var item in dgvRecords.Items.Cast<object>().ToList())
                    {
                        DataRow Dgvdgvr = dgvRecords.GetContainerFromItem(item) as DataRow;
                        try
                        {
                            // A row without a container throws here, and the per-row catch skips
                            // it silently.
                            if (Convert.ToBoolean(Dgvdgvr.Cells["Select"].Content) == true)
                            {
                                if (ClsGeneral.IsNonZeroNumeric(Dgvdgvr.Cells["DrugID"].Content.ToString().Trim()))
                                {
                                    try
                                    {
                                        // Start QOH 
                                        DB.GetData("RXP_UpdateQTYInHand", "@DrugID", Dgvdgvr.Cells["DrugID"].Content.ToString().Trim());
                                        // The drug is matched on ItemNumber in RX_Drug.
                                        DataTable dtItemForQty = DB.GetData("select convert(money,ISNULL(QOH,'0')) as 'QOH' from RX_Drug where ItemNumber = '" + Dgvdgvr.Cells["DrugID"].Content.ToString().Trim().Replace("'", "''") + "'");
                                        if (dtItemForQty.Rows.Count > 0)
                                        {
                                            if (ClsGeneral.IsNumeric(dtItemForQty.Rows[0]["QOH"].ToString()))
                                            {
                                                string CurrentQty = Dgvdgvr.Cells["Qty"].Content.ToString();
                                                string QtyQOH = dtItemForQty.Rows[0]["QOH"].ToString();

                                                // Returning here leaves rows already removed earlier
                                                // in this pass removed, and skips EndEdit and the
                                                // field reset.
                                                if (Convert.ToDouble(QtyQOH) < Convert.ToDouble(CurrentQty))
                                                {
                                                    Validation.v.MsgBox("You can not Remove this Transaction....\r\n Since Qty is in Use");
                                                    txtItemSku.TextBox1.Focus();
                                                    txtItemSku.TextBox1.SelectAll();
                                                    return;
                                                }

                                                // Only rows loaded from the database with a real
                                                // RecordID have a stored record to delete. Unsaved
                                                // rows are removed from the grid only.
                                                if (ClsGeneral.IsNonZeroNumeric(Dgvdgvr.Cells["RecordID"].Content.ToString()))
                                                {

                                                    DB.GetData("Delete from RX_InventoryMgmt where RecordID ='" + Dgvdgvr.Cells["RecordID"].Content.ToString().Replace("'", "''") + "'");
                                                    DB.GetData("RXP_UpdateQTYInHand", "@DrugID", Dgvdgvr.Cells["DrugID"].Content.ToString().Trim());
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // A drug with no RX_Drug row stops the whole pass at
                                            // this row.
                                            Validation.v.MsgBox("You can not Remove this Transaction....");
                                            txtItemSku.TextBox1.Focus();
                                            txtItemSku.TextBox1.SelectAll();
                                            return;
                                        }
                                        // End QOH
                                    }
                                    catch { }
                                }
                                ((DataRowView)item).Row.Table.Rows.Remove(((DataRowView)item).Row);
                            }
                        }
                        catch
                        { }
                    }
                    // Reached only when no row stopped the pass. An error inside the QOH block is
                    // ignored, and that row is still removed from the grid.
                    dgvRecords.EndEdit();
                    ResetItemInsertField();
                }
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("PurchaseChalan", "CalculateNetAmount", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);

            }
        }

        /// <summary>
        /// After the rights check, rebuilds an empty grid, a new bill number and cleared fields.
        /// Rows kept in the temp table for this computer are not touched.
        /// </summary>
        private void btnResetAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                String Role = ClsGeneral.GetUserRights("60");
                if (Role != "FullAccess" && Role != "ReadOnly")
                {
                    Validation.v.MsgBox("You are not Authorized. \n\r Please contact your Administrator...");
                    txtItemSku.TextBox1.Focus();
                    txtItemSku.TextBox1.SelectAll();
                    return;
                }
                // InitializeInv rebinds the empty schema table and also clears the entry fields
                // through dgvWidthSetting.
                InitializeInv();
                ResetHeaderField();
                ResetItemInsertField();
                txtItemSku.TextBox1.Focus();
                txtItemSku.TextBox1.SelectAll();
            }
            catch (Exception ex)
            {
                txtItemSku.TextBox1.Focus();
                txtItemSku.TextBox1.SelectAll();
                GARLADOR.BLL.Errorlog.WriteError("PurchaseChalan", "CalculateNetAmount", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// A key press in the grid toggles Select on the selected row. Ticking a row also puts it
        /// into edit mode and loads it into the entry fields; unticking leaves the current mode as
        /// it is.
        /// </summary>
        private void dgvRecords_CellClick(object sender, KeyEventArgs e)
        {
            try
            {
                // With no selection, SelectedIndex is -1 and this indexer throws into the catch.
                dgvRecords.CurrentItem = dgvRecords.Items[dgvRecords.SelectedIndex];
                DataRow Dgvdgvr = dgvRecords.GetContainerFromItem(dgvRecords.SelectedItem) as DataRow;
                Dgvdgvr.Cells["Select"].Content = !Convert.ToBoolean(Dgvdgvr.Cells["Select"].Content);
                if (Convert.ToBoolean(Dgvdgvr.Cells["Select"].Content) == true)
                {

                    // Saving EditRowIndex and IsAdd here is what makes the next net-amount Enter
                    // overwrite this row instead of adding one.
                    EditRowIndex = dgvRecords.SelectedIndex;
                    IsAdd = false;
                    getDgvDetails(Dgvdgvr.Cells["DrugID"].Content.ToString().Trim(), dgvRecords.SelectedIndex);
                }
            }
            catch (Exception ex)
            {

                txtItemSku.TextBox1.Focus();
                txtItemSku.TextBox1.SelectAll();
                GARLADOR.BLL.Errorlog.WriteError("PurchaseChalan", "dgvRecords_CellClick", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// For each row it either rewrites prices for a drug and batch, updates the row's stored
        /// record, or inserts a new record. It then refreshes stock, marks the row's Updated cell,
        /// and keeps only rows still marked "0". Once the grid is empty it clears the temp rows,
        /// logs the action in UserTrack and resets the form.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only the rights texts "FullAccess" and "ReadOnly" let the save continue.
                String Role = ClsGeneral.GetUserRights("61");
                if (Role != "FullAccess" && Role != "ReadOnly")
                {
                    Validation.v.MsgBox("You are not Authorized. \n\r Please contact your Administrator...");
                    txtItemSku.TextBox1.Focus();
                    txtItemSku.TextBox1.SelectAll();
                    return;
                }
                // Audit Save
                if (!(dgvRecords.Items.Count > 0))
                {
                    // An empty grid is refused with the same text as an empty bill number.
                    Validation.v.MsgBox("Invalid Bill NO...");
                    txtItemSku.TextBox1.Focus();
                    txtItemSku.TextBox1.SelectAll();
                    return;
                }
                if (txtBillNo.Text.Trim() == "")
                {
                    Validation.v.MsgBox("Invalid Bill NO...");
                    txtBillNo.Focus();
                    txtBillNo.SelectAll();
                    return;
                }

                string resp = "";
                string StrExpiry = "";
                // A failure in one row is caught inside the loop, so the other rows are still
                // saved.
                foreach (var item in dgvRecords.Items)
                {
                    DataRow Dgvdr = ClsGeneral.GetRow(dgvRecords, item);
                    try
                    {
                        resp = "";
                        StrExpiry = GetdefaultExpiry();
                        // The default expiry from the line above is replaced right away by the
                        // row's own Expiry, with quotes removed.
                        StrExpiry = Dgvdr.Cells["Expiry"].Content.ToString().Replace("'", "").Trim();

                        // Rows whose DrugID is not numeric are skipped and keep their Updated
                        // value, so they stay in the grid after the save.
                        if (ClsGeneral.IsNumeric(Dgvdr.Cells["DrugID"].Content.ToString().Trim()))
                        {
                            // A zero, empty or unreadable quantity adds no stock. It only rewrites
                            // MRP, purchase rate and expiry on every RX_InventoryMgmt row with
                            // this drug and batch. Rows from btnAddToQ_Click start with Qty '0'
                            // and take this path unless a quantity is entered.
                            if (!ClsGeneral.IsNonZeroNumeric(Dgvdr.Cells["Qty"].Content.ToString().Replace("'", "''").Trim()))
                            {
                                DB.GetData("update RX_InventoryMgmt set MRP='" + Dgvdr.Cells["MRP"].Content.ToString().Replace("'", "''").Trim()
                                    + "',PurchaseRate='" + Dgvdr.Cells["PurchaseRate"].Content.ToString().Replace("'", "''").Trim()
                                    + "',Expiry='" + StrExpiry
                                    + "' where DrugID='" + Dgvdr.Cells["DrugID"].Content.ToString().Replace("'", "''").Trim()
                                    + "' and Batch='" + Dgvdr.Cells["Batch"].Content.ToString().Replace("'", "''").Trim() + "'");
                            }
                            else
                            {
                                // A non-zero RecordID means the row came from the database,
                                // through EditAuditInventory, so its record is updated in place
                                // instead of being inserted again.
                                if (ClsGeneral.IsNonZeroNumeric(Dgvdr.Cells["RecordID"].Content.ToString().Trim()))
                                {
                                    // The stored row is reset to an audit entry: QtyIn,
                                    // QtyPurchase and AuditQty become the grid quantity, QtyOut
                                    // and returns become 0, and the dates become the current
                                    // server time. The trailing SELECT returns the row's DrugID,
                                    // which the row-count check below relies on.
                                    resp = "update RX_InventoryMgmt set vendorid='0', ReturnAdjustment=0,BillDate=getdate(), ReceiveDate=getdate(),"
                                    + "DueDate=getdate(), ReturnedQty='0', QtyOut='0',QtyPurchase='" + Dgvdr.Cells["Qty"].Content.ToString().Replace("'", "''")
                                        .Trim() + "',QtyIn='" + Dgvdr.Cells["Qty"].Content.ToString().Replace("'", "''").Trim()
                                    + "',FQty='0',BillNo='" + EditBillNo.Replace("'", "''")
                                        .Trim() + "',POBillNo='" + EditBillNo.Replace("'", "''").Trim()
                                    + "',DiscountAmt='0',DrugID='" + Dgvdr.Cells["DrugID"].Content.ToString().Replace("'", "''").Trim()
                                    + "',Batch='" + Dgvdr.Cells["Batch"].Content.ToString().Replace("'", "''").Trim()
                                        + "',Expiry='" + StrExpiry + "',MRP='" + Dgvdr.Cells["MRP"].Content.ToString().Replace("'", "''").Trim()
                                        + "',Unit='" + Dgvdr.Cells["Unit"].Content.ToString().Replace("'", "''").Trim()
                                    + "',Ptrate='" + Dgvdr.Cells["Ptrate"].Content.ToString().Replace("'", "''").Trim()
                                    + "',PurchaseRate='" + Dgvdr.Cells["PurchaseRate"].Content.ToString().Replace("'", "''").Trim()
                                    + "',Discount='" + Dgvdr.Cells["Discount"].Content.ToString().Replace("'", "''").Trim()
                                    + "',VAT='" + Dgvdr.Cells["VAT"].Content.ToString().Replace("'", "''").Trim()
                                    + "',NetAmt='" + Dgvdr.Cells["NetAmt"].Content.ToString().Replace("'", "''").Trim()
                                    + "',ModifiedBy='" + GlobalData.GlobalVariables.RPHRecordID
                                    + "',ttype='PA',InventoryType='Audit',AuditQty = '" + Dgvdr.Cells["Qty"].Content.ToString().Replace("'", "''").Trim()
                                    + "',ModifiedDate=getdate() where recordid='"
                                    + Dgvdr.Cells["Recordid"].Content.ToString().Replace("'", "''").Trim() + "'; select DrugID from RX_InventoryMgmt where recordid='"
                                    + Dgvdr.Cells["Recordid"].Content.ToString().Replace("'", "''").Trim() + "'";
                                }
                                else
                                {
                                    // New rows go in as 'PA' audit records under txtBillNo, with
                                    // CreatedDate and ModifiedDate set to the shared CurrentDate
                                    // value.
                                    if (ClsGeneral.IsNumeric(Dgvdr.Cells["DrugID"].Content.ToString().Trim()))
                                    {
                                        // A positive quantity is booked as QtyIn with QtyOut 0.
                                        if (Convert.ToDouble(Dgvdr.Cells["Qty"].Content.ToString().Replace("'", "''").Trim()) > 0)
                                        {
                                            resp = "insert into RX_InventoryMgmt (RefRecordid,VendorID,BillNo,POBillNo,BillDate,"
                                            + " Remark,DrugID,Batch,Expiry,QtyIn,"
                                            + " QtyOut,QtyPurchase,FQty,MRP,Unit,"
                                            + " Ptrate,PurchaseRate,Discount,VAT,NetAmt,"
                                            + " tType,InventoryType,ReturnedQty,AuditQty,TransferQty,"
                                            + " Status,"
                                            + " CreatedBy,ModifiedBy,CreatedDate,ModifiedDate) "
                                            + " values('', "
                                            + "'0','" + txtBillNo.Text.Replace("'", "''").Trim() + "','" + txtBillNo.Text.Replace("'", "''").Trim() + "',getdate(),"
                                            + "'Audit','" + Dgvdr.Cells["DrugID"].Content.ToString().Replace("'", "''").Trim() + "','" + Dgvdr.Cells["Batch"].Content.ToString().Replace("'", "''").Trim() + "','" + StrExpiry + "','" + Dgvdr.Cells["Qty"].Content.ToString().Replace("'", "''").Trim() + "',"
                                            + "'0','" + Dgvdr.Cells["Qty"].Content.ToString().Replace("'", "''").Trim() + "','0','" + Dgvdr.Cells["MRP"].Content.ToString().Replace("'", "''").Trim() + "','" + Dgvdr.Cells["Unit"].Content.ToString().Replace("'", "''").Trim() + "',"
                                            + "'" + Dgvdr.Cells["Ptrate"].Content.ToString().Replace("'", "''").Trim() + "','" + Dgvdr.Cells["PurchaseRate"].Content.ToString().Replace("'", "''").Trim() + "','" + Dgvdr.Cells["Discount"].Content.ToString().Replace("'", "''").Trim() + "','" + Dgvdr.Cells["VAT"].Content.ToString().Replace("'", "''").Trim() + "','" + Dgvdr.Cells["NetAmt"].Content.ToString().Replace("'", "''").Trim() + "',"
                                            + "'PA','Audit','0','" + Dgvdr.Cells["Qty"].Content.ToString().Replace("'", "''").Trim() + "','0',"
                                            + "'1'," + "'" + GlobalData.GlobalVariables.RPHRecordID + "','" + GlobalData.GlobalVariables.RPHRecordID + "','" + GlobalData.GlobalVariables.CurrentDate + "','" + GlobalData.GlobalVariables.CurrentDate + "');select scope_identity()";
                                        }
                                        else
                                        {
                                            // A negative quantity is booked as QtyOut, with QtyIn
                                            // 0, and minus signs are removed from QtyOut and from
                                            // all price fields. QtyPurchase and AuditQty keep the
                                            // sign. Qty −4 gives QtyIn '0', QtyOut '4',
                                            // QtyPurchase '-4' and AuditQty '-4'.
                                            resp = "insert into RX_InventoryMgmt (RefRecordid,VendorID,BillNo,POBillNo,BillDate,"
                                            + " Remark,DrugID,Batch,Expiry,QtyIn,"
                                            + " QtyOut,QtyPurchase,FQty,MRP,Unit,"
                                            + " Ptrate,PurchaseRate,Discount,VAT,NetAmt,"
                                            + " tType,InventoryType,ReturnedQty,AuditQty,TransferQty,"
                                            + " Status,"
                                            + " CreatedBy,ModifiedBy,CreatedDate,ModifiedDate) "
                                            + " values('', "
                                            + "'0','" + txtBillNo.Text.Replace("'", "''").Trim() + "','" + txtBillNo.Text.Replace("'", "''").Trim() + "',getdate(),"
                                            + "'Audit','" + Dgvdr.Cells["DrugID"].Content.ToString().Replace("'", "''").Trim() + "','" + Dgvdr.Cells["Batch"].Content.ToString().Replace("'", "''").Trim() + "','" + StrExpiry + "','0',"
                                            + "'" + Dgvdr.Cells["Qty"].Content.ToString().Replace("'", "''").Replace("-", "").Trim() + "','" + Dgvdr.Cells["Qty"].Content.ToString().Replace("'", "''").Trim() + "','0','" + Dgvdr.Cells["MRP"].Content.ToString().Replace("-", "").Replace("'", "''").Trim() + "','" + Dgvdr.Cells["Unit"].Content.ToString().Replace("-", "").Replace("'", "''").Trim() + "',"
                                            + "'" + Dgvdr.Cells["Ptrate"].Content.ToString().Replace("-", "").Replace("'", "''").Trim() + "','" + Dgvdr.Cells["PurchaseRate"].Content.ToString().Replace("-", "").Replace("'", "''").Trim() + "','" + Dgvdr.Cells["Discount"].Content.ToString().Replace("-", "").Replace("'", "''").Trim() + "','" + Dgvdr.Cells["VAT"].Content.ToString().Replace("-", "").Replace("'", "''").Trim() + "','" + Dgvdr.Cells["NetAmt"].Content.ToString().Replace("-", "").Replace("'", "''").Trim() + "',"
                                            + "'PA','Audit','0','" + Dgvdr.Cells["Qty"].Content.ToString().Replace("'", "''").Trim() + "','0',"
                                            + "'1'," + "'" + GlobalData.GlobalVariables.RPHRecordID + "','" + GlobalData.GlobalVariables.RPHRecordID + "','" + GlobalData.GlobalVariables.CurrentDate + "','" + GlobalData.GlobalVariables.CurrentDate + "');select scope_identity()";
                                        }
                                    }

                                }

                                // Both statements end with a SELECT, scope_identity() for inserts
                                // and DrugID for updates, so a returned row means the write
                                // reached the table.
                                DataTable dt = DB.GetData(resp);
                                if (dt.Rows.Count > 0)
                                {
                                    DB.GetData("RXP_UpdateQTYInHand", "@DrugID", Dgvdr.Cells["DrugID"].Content.ToString().Trim());
                                    // After a confirmed write, the drug's stock is refreshed and
                                    // the row's MRP and Location are copied onto the rx_drug
                                    // record with the matching itemnumber.
                                    DB.GetData("update rx_drug set mrp='" + Dgvdr.Cells["MRP"].Content.ToString().Replace("'", "''").Trim()
                                    + "',BoxNo = '" + Dgvdr.Cells["Location"].Content.ToString().Replace("'", "''").Trim()
                                    + "' where itemnumber='" + Dgvdr.Cells["DrugID"].Content.ToString().Replace("'", "''").Trim() + "'");

                                }
                            }

                            // The row counts as saved even when the returned table was empty; only
                            // an exception sets it back to "0".
                            Dgvdr.Cells["Updated"].Content = "1";
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed row stays marked "0", so it remains in the grid for another
                        // try, and its item name goes into the error log.
                        Dgvdr.Cells["Updated"].Content = "0";
                        GARLADOR.BLL.Errorlog.WriteError("PurchaseChalan", "btnSave_Click - " + Dgvdr.Cells["ItemName"].Content.ToString().Trim(), ex.Message, ex.StackTrace);
                        Validation.v.MsgBox(ex.Message);
                    }
                }

                // Removing row from datagrid view
                try
                {
                    if (dgvRecords.ItemsSource != null)
                    {
                        if (dgvRecords.Items.Count > 0)
                        {
                            dtInventory = ((DataView)dgvRecords.ItemsSource).Table;
                            if (dtInventory.Rows.Count > 0)
                            {
                                // When every row was saved, Select returns nothing and
                                // CopyToDataTable throws on an empty set, so the catch's
                                // InitializeInv empties the grid.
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
                    // Any error while filtering leaves an empty grid. Rows that failed to save are
                    // then no longer shown.
                    InitializeInv();
                }


                // An empty grid means every row was saved, so the temp rows are removed and the
                // audit is logged under the current bill number.
                if (!(dgvRecords.Items.Count > 0))
                {
                    DB.GetData("delete from temp_InventoryMgmtInsert where ComputerID='" + GlobalData.GlobalVariables.ComputerID 
                        + "' and tType = 'PA'");
                    Validation.v.MsgBox("Inventory Audited successfully...");
                    // The action type value is stored as given, together with the user ID and bill
                    // number.
                    DB.GetData("insert into UserTrack(UserRecordID,ActionType,PurchaseBillNo,PurchaseDrugID,CreatedDate) "
                                                + "values('" + GlobalData.GlobalVariables.RPHRecordID + "','28','" + txtBillNo.Text.Trim().Replace("'", "''") + "','',getdate())");
                    InitializeInv();
                    ResetHeaderField();
                    ResetItemInsertField();
                    txtItemSku.TextBox1.Focus();
                    txtItemSku.TextBox1.SelectAll();
                }
                else
                {
                    // When rows remain, focus goes to Select All so the failed rows can be dealt
                    // with.
                    btnSelectAll.Focus();
                }
            }
            catch (Exception ex)
            {
                txtItemSku.TextBox1.Focus();
                txtItemSku.TextBox1.SelectAll();
                GARLADOR.BLL.Errorlog.WriteError("PurchaseChalan", "btnSave_Click", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// The mouse enter and leave handlers only forward to the MouseEnter and MouseLeave methods
        /// below.
        /// </summary>
        private void btnDisplayAll_Enter(object sender, MouseEventArgs e)
        {
            btnDisplayAll_MouseEnter(sender, e);
        }

        private void btnDisplayAll_Leave(object sender, MouseEventArgs e)
        {
            btnDisplayAll_MouseLeave(sender, e);
        }

        private void btnDisplayAll_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void btnDisplayAll_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Runs exactly the save done by btnSave_Click, including its rights check.
        /// </summary>
        private void btnSaveExit_Click(object sender, RoutedEventArgs e)
        {
            btnSave_Click(sender, e);
            if (!(dgvRecords.Items.Count > 0))
            {
            }
        }

        /// <summary>
        /// Replaces the grid with one row per matching drug, built from that drug's newest
        /// 'purchase' inventory row. Drugs are matched by name prefix, location prefix, or both.
        /// Qty, Discount, VAT and NetAmt start at zero and Unit comes from the drug's size. Rows
        /// already in the grid are dropped from view.
        /// </summary>
        private void btnAddToQ_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // At least one of the two filters must be filled in; with both empty, focus simply
                // returns to the item filter.
                if (txtItemAdd.Text.Trim() == "" && txtLocation.Text.Trim() == "")
                {
                    txtItemAdd.Focus();
                    txtItemAdd.SelectAll();
                    return;
                }
                this.Cursor = Cursors.Wait;
                String criteria = "";
                // Both filters are prefix matches joined with "and". Name "PARA" with location
                // "A1" gives " ItemName like 'PARA%'  and BoxNo like 'A1%' ".
                if (txtItemAdd.Text.Trim() != "")
                {
                    criteria += " ItemName like '" + txtItemAdd.Text.Trim().Replace("'", "''") + "%' ";
                }
                if (txtLocation.Text.Trim() != "")
                {
                    if (criteria != "")
                    {
                        criteria += " and BoxNo like '" + txtLocation.Text.Trim().Replace("'", "''") + "%' ";
                    }
                    else
                    {
                        criteria = " BoxNo like '" + txtLocation.Text.Trim().Replace("'", "''") + "%' ";
                    }
                }

                // The inner query picks, per DrugID, the highest RecordID of type 'purchase' among
                // drugs that match the filter. RecordID and Updated are '0', so btnSave_Click
                // treats these rows as new.
                DataTable dtAuditItems = DB.GetData("select '0' as 'RecordID','0' as 'Updated',inv.DrugID,dr.ItemName,isnull(Batch,'0') as 'Batch', inv.Expiry as 'Expiry',"
                                        + "dr.size as 'unit',isnull(inv.Ptrate,'0.00') as 'Ptrate',"
                                        + " '0' as 'Qty', isnull(inv.MRP,'0.00') as 'MRP',isnull(inv.PurchaseRate,'0.00') as 'PurchaseRate', '0.00' as 'Discount'"
                                        + ",'0.00' as 'VAT','0.00' as 'NetAmt',dr.BoxNo as 'Location'"
                                        + " from RX_InventoryMgmt inv "
                                         + " left join rx_drug dr on dr.recordid=inv.drugid "
                                        + " where inv.RecordID in ("
                                        + " select distinct (select top 1 RecordID from RX_InventoryMgmt where lower(isnull(InventoryType,''))='purchase'"
                                        + " and DrugID=abc.DrugID order by RecordID desc) as 'RecordID' from (select RecordID,DrugID from RX_InventoryMgmt where"
                                        + " lower(isnull(InventoryType,''))='purchase' and DrugID in (select ItemNumber from RX_Drug where " + criteria + ") ) abc "
                                        + ") order by dr.ItemName");
                if (dtAuditItems.Rows.Count > 0)
                {
                    dgvRecords.ItemsSource = ClsGeneral.modifyTable(dtAuditItems, false).DefaultView;
                    dgvWidthSetting();
                    // While this flag is set, adding items no longer refills the item box with the
                    // search suggestion.
                    IsAllItem = true;
                    txtItemSku.TextBox1.Focus();
                    txtItemSku.TextBox1.SelectAll();
                }
                else
                {
                    Validation.v.MsgBox("No Record Found..!!");
                    // With no match the grid is unbound entirely, not just emptied.
                    dgvRecords.ItemsSource = null;
                    txtItemAdd.Focus();
                    txtItemAdd.SelectAll();
                }
            }
            catch (Exception ex)
            {
                txtItemAdd.Focus();
                txtItemAdd.SelectAll();
                GARLADOR.BLL.Errorlog.WriteError("InventoryAuditQty", "btnAddToQ_Click", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);

            }
            finally
            {
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Clearing the batch box while an item is chosen lists batches for the drug that are of
        /// type Purchase. A batch counts only if its QtyIn minus QtyOut total, grouped by batch
        /// number alone over all drugs, is not negative. Typing any batch text hides the list.
        /// </summary>
        private void txtBatch_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // An item counts as chosen only with a name and a Tag other than "" or "0", the
                // same test FieldValidation uses.
                if (txtItemSku.TextBox1.Text.Trim() != "" && txtItemSku.TextBox1.Tag.ToString().Trim() != "" && txtItemSku.TextBox1.Tag.ToString().Trim() != "0")
                {
                    if (txtBatch.Text.Trim() == "")
                    {
                        // The table loaded here is local and does not replace the dtBatch field
                        // used by the popup flow.
                        DataTable dtBatch = DB.GetData("select distinct DrugID,Batch,Expiry as 'Expiry',MRP,PurchaseRate,Discount, convert(varchar(20),convert(money,isnull(VAT,'0'))) as 'VAT' from rx_inventoryMgmt where inventorytype='Purchase' "
                        + " and batch in ( select Batch from (select Batch,Isnull(sum(convert(MONEY,isnull(QtyIn,0))) - sum(convert(MONEY,isnull(QtyOut,0))),0) as 'QOH' " 
                        + " from RX_InventoryMgmt "
                        + "  group by Batch )mno where convert(money,isnull(mno.QOH,0))>=0) and drugid='" + txtItemSku.TextBox1.Tag.ToString().Trim().Replace("'", "''") + "'");
                        if (dtBatch.Rows.Count > 0)
                        {
                            dgvBatch.ItemsSource = ClsGeneral.modifyTable(dtBatch, false).DefaultView;
                            dgvBatch.Visibility = Visibility.Visible;
                            dgvBatch.Columns["DrugID"].Visible = false;
                            dgvBatch.Columns["PurchaseRate"].Title = "Pur.Rate";
                            dgvBatch.Columns["Discount"].Title = "Dis.";
                            ClsGeneral.gridsetting(dgvBatch);
                        }
                    }
                    else
                    {
                        // Returning here skips the refocus below, so typing in the batch box keeps
                        // its caret.
                        dgvBatch.Visibility = Visibility.Hidden;
                        return;
                    }
                    txtBatch.Focus();
                    txtBatch.SelectAll();
                }
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("InventoryAuditQty", "txtBatch_TextChanged", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
                txtBatch.Focus();
                txtBatch.SelectAll();
            }
        }

        /// <summary>
        /// Double-clicking a listed batch copies its expiry, batch, discount, VAT and rates into
        /// the entry fields.
        /// </summary>
        private void dgvBatch_CellDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (dgvBatch.SelectedIndex > -1)
                {
                    dgvBatch.CurrentItem = dgvBatch.Items[dgvBatch.SelectedIndex];
                    DataRow Dgvdgvr = dgvBatch.GetContainerFromItem(dgvBatch.CurrentItem) as DataRow;
                    SetEditExpiry(Dgvdgvr.Cells["Expiry"].Content.ToString().Trim());
                    // Filling txtBatch raises txtBatch_TextChanged, which hides the batch list
                    // again because the text is no longer empty.
                    txtBatch.Text = Dgvdgvr.Cells["Batch"].Content.ToString().Trim();
                    txtDiscount.Text = Dgvdgvr.Cells["Discount"].Content.ToString().Trim();
                    // A non-zero VAT from the batch locks the VAT box. Otherwise VAT becomes "0"
                    // and stays editable.
                    if (ClsGeneral.IsNonZeroNumeric(Dgvdgvr.Cells["VAT"].Content.ToString().Trim()))
                    {
                        txtVat.Text = Dgvdgvr.Cells["VAT"].Content.ToString().Trim();
                        txtVat.IsReadOnly = true;
                    }
                    else
                    {
                        txtVat.Text = "0";
                        txtVat.IsReadOnly = false;
                    }

                    txtPurchaseRate.Text = Dgvdgvr.Cells["PurchaseRate"].Content.ToString().Trim();
                    txtMRP.Text = Dgvdgvr.Cells["MRP"].Content.ToString().Trim();
                }
                txtBatch.Focus();
                txtBatch.SelectAll();
            }
            catch (Exception ex)
            {

                GARLADOR.BLL.Errorlog.WriteError("InventoryAuditQty", "dgvBatch_CellDoubleClick", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
                txtBatch.Focus();
                txtBatch.SelectAll();
            }
        }
        /// <summary>
        /// Enter moves from the item filter to the location filter, and txtLocation_KeyPress then
        /// moves on to the add button.
        /// </summary>
        private void txtItemAdd_KeyPress(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    txtLocation.Focus();
                    txtLocation.SelectAll();
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Enter on the location filter moves focus to the button that runs btnAddToQ_Click.
        /// </summary>
        private void txtLocation_KeyPress(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    btnAddToQ.Focus();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Enter on the purchase rate can recompute MRP so that it keeps the markup last recorded
        /// by getDiffPercent. With a 25% markup, a new rate of 120 gives MRP 150.00.
        /// </summary>
        private void txtPurchaseRate_KeyPress(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    // Focus moves to MRP only when a numeric markup has been recorded.
                    if (ClsGeneral.IsNumeric(DifferncePercent))
                    {
                        // MRP is recomputed only when the shared CalculateMRP setting is "1".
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
            {

            }
        }



        /// <summary>
        /// Opens the advanced item search and, if both an ID and a name come back, fills the item
        /// box and runs the same batch lookup as Drug_Press. Errors are ignored.
        /// </summary>
        private void chkAdvancedSearch_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                TORLETOR.PopUp.AdvancedItemSearch popUp = new PopUp.AdvancedItemSearch();
                // OpenedFrom is set to "purchase" before the popup is shown.
                popUp.OpenedFrom = "purchase";
                ClsGeneral.BackGroundPopup(popUp);
                if (popUp.SelectdDrugID.Trim() != "" && popUp.SelectdDrugName.Trim() != "")
                {
                    txtItemSku.TextBox1.Tag = popUp.SelectdDrugID.Trim();
                    txtItemSku.TextBox1.Text = popUp.SelectdDrugName.Trim();
                    // Unlike Drug_Press, a failed lookup sends focus back to the item box instead
                    // of the batch box, and the current add or edit mode is kept.
                    Boolean resp = GetDrugFromBatch(txtItemSku.TextBox1.Tag.ToString().Trim(), "");
                    if (!resp)
                    {
                        txtItemSku.TextBox1.Focus();
                        txtItemSku.TextBox1.SelectAll();
                    }
                }
                else
                {
                    txtItemSku.TextBox1.Focus();
                    txtItemSku.TextBox1.SelectAll();
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Recalculates the net amount whenever the net amount box gets focus, so validation
        /// messages can appear on simply tabbing into it.
        /// </summary>
        private void txtNetAmt_Enter(object sender, RoutedEventArgs e)
        {
            try
            {
                CalculateNetAmount();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Enter on a non-empty expiry month replaces the text with what
        /// ClsGeneral.validateExPMonth returns for it.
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
        #region "General- User Control Validations
        /// <summary>
        /// When the grid gets focus with a row selected, all realized rows are unticked and then
        /// the selected row is toggled. Since it was just cleared, it always ends up ticked,
        /// leaving exactly one ticked row when its container exists.
        /// </summary>
        private void dgvRecords_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvRecords.SelectedIndex > -1)
                {
                    dgvRecords.CurrentItem = dgvRecords.Items[dgvRecords.SelectedIndex];
                    DataRow Dgvdgvr = dgvRecords.GetContainerFromItem(dgvRecords.CurrentItem) as DataRow;
                    // Rows without a container are skipped, so rows the grid has not realized keep
                    // their tick.
                    foreach (var item in dgvRecords.Items)
                    {
                        DataRow Dgvdr = dgvRecords.GetContainerFromItem(item) as DataRow;
                        if (Dgvdr != null)
                        {
                            Dgvdr.Cells["Select"].Content = Convert.ToBoolean("False");
                        }
                    }

                    if (Dgvdgvr != null)
                    {
                        // If the selected row has no container, nothing is ticked and every
                        // realized row stays cleared.
                        Dgvdgvr.Cells["Select"].Content = !Convert.ToBoolean(Dgvdgvr.Cells["Select"].Content);
                    }
                }
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("InterTransferInQueue", "dgvRecords_CellClick", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }


        #endregion
    }
}
