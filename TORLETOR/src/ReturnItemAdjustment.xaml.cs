/*
 * Shows a vendor's pending return inventory records in a read-only grid, grouped under bill-number
 * header rows, and lets the user tick rows and act on them. The caller fills dtReturn and VendorID
 * before the window loads. Loaded regroups the table through formatChallanDetail, binds it and
 * styles it in dgvWidthSetting. The adjusted-item button hands one ticked RecordID back through
 * InvRecordID and closes the window. The dead-item button writes each ticked record to the
 * database and reloads the grid through GetPendingReturnItem, which repeats the same grouping and
 * styling.
 */
using GARLADOR;
using static GARLADOR.Validation;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace TORLETOR
{
    /// <summary>
    /// Interaction logic for returnitemadjustment.xaml
    /// </summary>
    public partial class ReturnItemAdjustment : Window
    {
        /// <summary>
        /// Must be set before the window loads, because Loaded reads its Rows at once. It is later
        /// replaced by the grouped copy from formatChallanDetail, and by the query result in
        /// GetPendingReturnItem.
        /// </summary>
        public System.Data.DataTable dtReturn;
        /// <summary>
        /// Only read here. Blank or "0" makes GetPendingReturnItem do nothing, and any other value
        /// is written into each VendorReturnItemAdjustment row.
        /// </summary>
        public string VendorID = "";
        /// <summary>
        /// Result for the caller after the window closes. btnAdjustedItem_Click resets it to "" and
        /// fills it only when a ticked row has a non-zero numeric RecordID.
        /// </summary>
        public string InvRecordID = "";
        public ReturnItemAdjustment()
        {
            InitializeComponent();
        }

        /// <summary>
        /// An empty dtReturn closes the window at once without binding anything. The finally block
        /// restores the cursor and focuses Cancel whether or not loading threw.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Cursor = Cursors.Wait;
                if (dtReturn.Rows.Count > 0)
                {
                    dtReturn = formatChallanDetail(dtReturn);
                    GARLADOR.ClsGeneral.modifyTable(dtReturn, false);
                    dgvRecords.ItemsSource = dtReturn.DefaultView;
                    dgvRecords.EndEdit();
                    dgvWidthSetting();
                }
                else
                {
                    Close();
                }
            }
            catch (Exception ex)
            {
                this.Cursor = Cursors.Arrow;
                btnCancel.Focus();
                GARLADOR.BLL.Errorlog.WriteError("ReturnItemAdjustment", "ReturnItemAdjustment_Load", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
            finally
            {
                this.Cursor = Cursors.Arrow;
                btnCancel.Focus();
            }
        }

        /// <summary>
        /// Builds a new table with the same columns, since Clone copies structure but not rows. For
        /// each distinct POBillNo, in order of first appearance, it adds a header row whose only
        /// filled value is ItemName, then that bill's rows with SNo renumbered from 1. Example:
        /// source bills A, B, A give "POBILLNO - A", A rows numbered 1 and 2, "POBILLNO - B", B row
        /// numbered 1.
        /// </summary>
        private System.Data.DataTable formatChallanDetail(System.Data.DataTable dtList)
        {
            try
            {
                System.Data.DataTable dt = dtList.Clone();
                string PO = "";
                System.Collections.Generic.HashSet<string> doneBills = new System.Collections.Generic.HashSet<string>();
                System.Data.DataRow[] drs;
                System.Data.DataRow dr;
                int rowno = 1;
                foreach (System.Data.DataRow r in dtList.Rows)
                {
                    try
                    {
                        // A row is skipped when its bill number has already been emitted as a group.
                        PO = r["POBillNo"].ToString().Trim().Replace("'", "");
                        if (!doneBills.Add(PO))
                        {
                            continue;
                        }
                        // Returns every source row whose POBillNo equals the cleaned value, in
                        // table order, so the whole group is emitted at the first occurrence of
                        // the bill.
                        drs = dtList.Select("[POBillNo]='" + PO + "'");
                        if (drs.Length > 0)
                        {
                            dr = dt.NewRow();
                            dr["ItemName"] = ("POBillNo - " + drs[0]["POBillNo"].ToString()).ToUpper().Trim();
                            dt.Rows.Add(dr);
                            // Numbering restarts for each bill group, so SNo is a position within
                            // the bill, not within the grid.
                            rowno = 1;
                            foreach (System.Data.DataRow rr in drs)
                            {
                                dr = dt.NewRow();
                                foreach (System.Data.DataColumn c in dt.Columns)
                                {

                                    // The SNo from the source, such as the ROW_NUMBER value in
                                    // GetPendingReturnItem, is dropped here in favour of the
                                    // per-group count.
                                    if (c.ColumnName == "SNo")
                                    {
                                        dr[c.ColumnName] = rowno.ToString();
                                    }
                                    else
                                    {
                                        // Every copied value goes through ToString, so DBNull
                                        // becomes an empty string.
                                        dr[c.ColumnName] = rr[c.ColumnName].ToString();
                                    }
                                }
                                dt.Rows.Add(dr);
                                rowno++;
                            }
                        }

                    }
                    catch
                    {
                    }
                }
                // An exception on one source row skips only that row, because the inner catch
                // above is empty and the loop goes on.
                return dt;
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("ChallanItemDetails", "formatChallanDetail", ex.Message, ex.StackTrace);
                // If the outer block throws, the ungrouped input comes back, so the callers still
                // bind a table.
                return dtList;
            }
        }

        /// <summary>
        /// Each column is looked up by name, so a missing column throws, stops the remaining
        /// settings and is reported by the outer catch. The per-row pass then touches only rows
        /// that already have a generated container.
        /// </summary>
        private void dgvWidthSetting()
        {
            try
            {
                dgvRecords.ReadOnly = true;
                dgvRecords.Columns["Select"].Width = 20;
                dgvRecords.Columns["Select"].Title = "";
                dgvRecords.Columns["SNo"].Width = 35;
                dgvRecords.Columns["SNo"].Title = "";
                dgvRecords.Columns["RecordID"].Visible = false;
                dgvRecords.Columns["BillNo"].Visible = false;
                dgvRecords.Columns["VendorID"].Visible = false;
                dgvRecords.Columns["POBillNo"].Visible = false;
                dgvRecords.Columns["tType"].Width = 40;
                dgvRecords.Columns["Date"].Width = 120;
                dgvRecords.Columns["ItemNumber"].Width = 50;
                dgvRecords.Columns["ItemNumber"].Title = "ItemNo";
                dgvRecords.Columns["ItemName"].Width = 150;
                dgvRecords.Columns["Expiry"].Width = 50;
                dgvRecords.Columns["Qty"].Width = 70;
                dgvRecords.Columns["MRP"].Width = 70;
                dgvRecords.Columns["PurchaseRate"].Width = 70;
                dgvRecords.Columns["PurchaseRate"].Title = "P.Rate";
                dgvRecords.Columns["NetAmt"].Width = 100;
                foreach (object ob in dgvRecords.Items)
                {
                    try
                    {
                        Xceed.Wpf.DataGrid.DataRow row = dgvRecords.GetContainerFromItem(ob) as Xceed.Wpf.DataGrid.DataRow;
                        if (row != null)
                        {
                            //Check SNo Blank then set color
                            if (row.Cells["SNo"].Content.ToString().Trim() == "")
                            {
                                row.Background = System.Windows.Media.Brushes.LightGreen;
                            }

                            //Round qty, MRP, P.Rate and NetAmt to two decimals
                            if (ClsGeneral.IsNumeric(row.Cells["Qty"].Content.ToString().Trim())) { row.Cells["Qty"].Content = String.Format("{0:0.00}", Convert.ToDouble(row.Cells["Qty"].Content.ToString().Trim())); }
                            // As with Qty, only content that ClsGeneral.IsNumeric accepts is
                            // rewritten to two decimals. For example, 12.5 shows as 12.50 and 3 as
                            // 3.00; content it rejects is left as it is.
                            if (ClsGeneral.IsNumeric(row.Cells["MRP"].Content.ToString().Trim())) { row.Cells["MRP"].Content = String.Format("{0:0.00}", Convert.ToDouble(row.Cells["MRP"].Content.ToString().Trim())); }
                            if (ClsGeneral.IsNumeric(row.Cells["PurchaseRate"].Content.ToString().Trim())) { row.Cells["PurchaseRate"].Content = String.Format("{0:0.00}", Convert.ToDouble(row.Cells["PurchaseRate"].Content.ToString().Trim())); }
                            if (ClsGeneral.IsNumeric(row.Cells["NetAmt"].Content.ToString().Trim())) { row.Cells["NetAmt"].Content = String.Format("{0:0.00}", Convert.ToDouble(row.Cells["NetAmt"].Content.ToString().Trim())); }
                        }
                    }
                    catch { }
                }
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("ReturnItemAdjustment", "dgvWidthSetting", ex.Message, ex.StackTrace);
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Ticks every row for which ClsGeneral.GetRow returns a grid row. A failure on one row
        /// skips only that row.
        /// </summary>
        private void btnSelectAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (object ob in dgvRecords.Items)
                {
                    try
                    {
                        Xceed.Wpf.DataGrid.DataRow row = ClsGeneral.GetRow(dgvRecords, ob); if (row != null) { row.Cells["Select"].Content = true; }
                    }
                    catch { }
                }
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("ReturnItemAdjustment", "btnSelectAll_Click", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Mirror of select-all: clears the Select tick on every row that GetRow returns.
        /// </summary>
        private void btnUnselectAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (object ob in dgvRecords.Items)
                {
                    try
                    {
                        Xceed.Wpf.DataGrid.DataRow row = ClsGeneral.GetRow(dgvRecords, ob); if (row != null) { row.Cells["Select"].Content = false; }
                    }
                    catch { }
                }
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("ReturnItemAdjustment", "btnSelectAll_Click", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns at most one record to the caller. It scans rows in grid order and takes the
        /// first ticked row with a non-zero numeric RecordID, so any further ticked rows are
        /// ignored.
        /// </summary>
        private void btnAdjustedItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                InvRecordID = "";
                bool IsSelected = false;
                foreach (object ob in dgvRecords.Items)
                {
                    try
                    {
                        Xceed.Wpf.DataGrid.DataRow row = ClsGeneral.GetRow(dgvRecords, ob);
                        if (row == null) { continue; }
                        if (!Convert.ToBoolean(row.Cells["Select"].Content)) { continue; }
                        // Header rows get no RecordID in formatChallanDetail, so ticking one of
                        // them never yields a result here.
                        if (ClsGeneral.IsNonZeroNumeric(row.Cells["RecordID"].Content.ToString().Trim()))
                        {
                            InvRecordID = row.Cells["RecordID"].Content.ToString().Trim();
                            IsSelected = true;
                            break;
                        }
                    }
                    catch { }
                }
                // When nothing qualifies, the window stays open and InvRecordID stays "".
                if (IsSelected == true)
                {
                    Close();
                }
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("ReturnItemAdjustment", "btnUnselectAll_Click", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Reloads dtReturn from the database for the current VendorID and rebuilds the grid. Rows
        /// come from RX_InventoryMgmt where InventoryType is 'return' and ReturnAdjustment is null
        /// or 0, newest first. Qty is QtyIn minus QtyOut with nulls read as 0, so 10 in and 4 out
        /// gives 6.
        /// </summary>
        private void GetPendingReturnItem()
        {
            try
            {
                this.Cursor = Cursors.Wait;
                if (VendorID.Trim() != "" && VendorID.Trim() != "0")
                {
                    dtReturn = GARLADOR.BLL.DB.GetData("select ROW_NUMBER() over(order by RX_InventoryMgmt.createdDate desc) as 'SNo',RX_InventoryMgmt.RecordID,RX_InventoryMgmt.BillNo,RX_InventoryMgmt.POBillNo,RX_InventoryMgmt.tType, RX_InventoryMgmt.CreatedDate as 'Date',RX_InventoryMgmt.VendorID,dr.ItemNumber,dr.ItemName,batch,Expiry Expiry, convert(money,isnull(RX_InventoryMgmt.QtyIn,'0'))-convert(money,isnull(RX_InventoryMgmt.Qtyout,'0')) Qty, RX_InventoryMgmt.MRP,RX_InventoryMgmt.PurchaseRate,RX_InventoryMgmt.NetAmt as 'NetAmt'   from RX_InventoryMgmt left join rx_drug dr on dr.recordid=RX_InventoryMgmt.drugid  where RX_InventoryMgmt.VendorID!=0 and InventoryType='return' and isnull(ReturnAdjustment,0)=0  and RX_InventoryMgmt.VendorID='" + VendorID.Trim().Replace("'", "''") + "' order by RX_InventoryMgmt.createdDate desc");
                    if (dtReturn.Rows.Count > 0)
                    {
                        ClsGeneral.modifyTable(dtReturn, false);
                        // Grouping runs after modifyTable here, so SNo from ROW_NUMBER is again
                        // replaced by per-bill numbering.
                        dtReturn = formatChallanDetail(dtReturn);
                        dgvRecords.ItemsSource = dtReturn.DefaultView;
                        dgvWidthSetting();
                    }
                    else
                    {
                        // An empty result clears the grid but leaves dtReturn holding the empty
                        // table.
                        v.MsgBox("No Record Found....");
                        dgvRecords.ItemsSource = null;
                    }
                }
            }
            catch (Exception ex)
            {
                btnCancel.Focus();
                GARLADOR.BLL.Errorlog.WriteError("InventoryPurchase", "btnCheckRetun_Click", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
            finally
            {
                this.Cursor = Cursors.Arrow;
                btnCancel.Focus();
            }
        }

        /// <summary>
        /// For each ticked row with a non-zero numeric RecordID, it sets ReturnAdjustment to 2,
        /// which takes the record out of the pending query. When NetAmt is numeric, it also inserts
        /// a VendorReturnItemAdjustment row with the record ID, ItemNumber as DrugID, the vendor,
        /// NetAmt and GlobalData.GlobalVariables.RPHRecordID as creator.
        /// </summary>
        private void btnDeadItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                bool IsSave = false;
                foreach (object ob in dgvRecords.Items)
                {
                    try
                    {
                        Xceed.Wpf.DataGrid.DataRow row = ClsGeneral.GetRow(dgvRecords, ob);
                        if (row == null) { continue; }
                        if (!Convert.ToBoolean(row.Cells["Select"].Content)) { continue; }
                        if (ClsGeneral.IsNonZeroNumeric(row.Cells["RecordID"].Content.ToString().Trim()))
                        {
                            // The update and the insert are separate calls. If the insert throws,
                            // the catch moves on to the next row while this update stays applied.
                            GARLADOR.BLL.DB.GetData("update RX_InventoryMgmt set ReturnAdjustment=2  where RecordID='" + row.Cells["RecordID"].Content.ToString().Trim().Replace("'", "''") + "'");
                            IsSave = true;

                            if (ClsGeneral.IsNumeric(row.Cells["NetAmt"].Content.ToString().Trim()))
                            {
                                GARLADOR.BLL.DB.GetData("insert into VendorReturnItemAdjustment(RefRecordID,DrugID,VendorID,NetAmt,CreatedBy,CreatedDate) values('" + row.Cells["RecordID"].Content.ToString().Trim().Replace("'", "''") + "','" + row.Cells["ItemNumber"].Content.ToString().Trim().Replace("'", "''") + "','" + VendorID.Trim().Replace("'", "''") + "','" + row.Cells["NetAmt"].Content.ToString().Trim().Replace("'", "''") + "','" + Convert.ToString(GlobalData.GlobalVariables.RPHRecordID).Replace("'", "''") + "',getdate())");
                            }

                        }
                    }
                    catch { }
                }
                // Reloading only after at least one update drops the marked records from the grid;
                // with nothing saved, the grid is left untouched.
                if (IsSave)
                {
                    GetPendingReturnItem();
                }
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("ReturnItemAdjustment", "btnDeadItem_Click", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Clicking into the grid makes the Select ticks follow the selected row: every tick is
        /// cleared, then only the selected row is ticked. Focus then moves to Cancel, so the next
        /// click into the grid raises this handler again.
        /// </summary>
        private void dgvRecords_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvRecords.SelectedIndex > -1)
                {
                    if (dgvRecords.Items.Count > 0)
                    {
                        foreach (object ob in dgvRecords.Items)
                        {
                            Xceed.Wpf.DataGrid.DataRow listRow = dgvRecords.GetContainerFromItem(ob) as Xceed.Wpf.DataGrid.DataRow;
                            // A row out of view has no container: its tick is cleared in its data.
                            if (listRow == null) { ((System.Data.DataRowView)ob)["Select"] = false; continue; }
                            listRow.Cells["Select"].Content = false;
                        }
                        // The selected item becomes CurrentItem, and its container is the one that
                        // gets the single tick.
                        dgvRecords.CurrentItem = dgvRecords.Items[dgvRecords.SelectedIndex];
                        Xceed.Wpf.DataGrid.DataRow selectedRow = dgvRecords.GetContainerFromItem(dgvRecords.CurrentItem) as Xceed.Wpf.DataGrid.DataRow;
                        // If the selected item has no container, this line throws and the catch
                        // below still moves focus to Cancel.
                        selectedRow.Cells["Select"].Content = true;
                    }
                    else
                    {
                        // With no items, the method returns before focus is moved.
                        return;
                    }
                }
                // This line also runs when no row is selected, leaving all ticks as they were.
                btnCancel.Focus();
            }
            catch
            {
                btnCancel.Focus();
            }
        }
    }
}
