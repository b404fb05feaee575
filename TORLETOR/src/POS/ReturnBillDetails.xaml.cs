/*
 * Shows the lines of a bill in a grid and turns each row into a sales return. A caller fills
 * dtBatch before the window loads. The Load handler binds it, sizes and hides columns, and queues
 * per-row number formatting for when the UI is idle. When Return is clicked, each bound row with
 * an accepted Recordid goes through a fixed order of SQL statements: clear suggested orders, copy
 * the sale line, turn the original into a negated return line, move the inventory movement from
 * sold to returned, and post a ledger debit with a payment summary.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using GARLADOR;
using static GARLADOR.Validation;
using GARLADOR.BLL;
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.DataGrid;
using GlobalData;

using System.Windows.Input;
using System.Windows.Interop;

namespace TORLETOR.POS
{
    public partial class ReturnBillDetails  : Window
    {

        /// <summary>
        /// Must be filled before the window is shown, because Load binds it and an empty table
        /// closes the window at once. Its columns must include the names that dgvWidthSetting and
        /// btnReturn_Click look up, such as Recordid, billno, DrugID, batch and NetAmt; a missing
        /// name throws there and lands in their catch blocks.
        /// </summary>
        public DataTable dtBatch = new DataTable();

        public ReturnBillDetails()
        {

            InitializeComponent();

        }

        private void ReturnBillDetails_Load(object sender, RoutedEventArgs e)
        {
            


            if (dtBatch.Rows.Count > 0)
            {
                dgvBatch.ItemsSource = dtBatch.DefaultView;

                dgvWidthSetting();

                // Selecting the first row gives dgvBatch_CellClick a row to read on the first key
                // press.
                dgvBatch.SelectedIndex = 0;
               

            }
            else
            {
                this.Close();
            }
            btnCancel.Focus();

        }

        /// <summary>
        /// Expects the grid to have made one column per dtBatch column, so it must run after
        /// ItemsSource is set. Recordid, billno and DrugID are hidden here but stay bound, and
        /// btnReturn_Click still reads them.
        /// </summary>
        private void dgvWidthSetting()
        {
            try
            {


                dgvBatch.Columns["Select"].Width = 20;
                dgvBatch.Columns["Select"].Title = "";

                dgvBatch.Columns["Recordid"].Visible = false;
                dgvBatch.Columns["billno"].Visible = false;
                dgvBatch.Columns["DrugID"].Visible = false;

                dgvBatch.Columns["ItemNumber"].Width = 60;
                dgvBatch.Columns["ItemNumber"].Title = "ItemNo";
                dgvBatch.Columns["ItemName"].Width = 200;
                dgvBatch.Columns["batch"].Width = 90;
                dgvBatch.Columns["boxNo"].Width = 90;
                dgvBatch.Columns["Expiry"].Width = 90;
                dgvBatch.Columns["MRP"].Width = 70;
                dgvBatch.Columns["Qty"].Width = 70;
                dgvBatch.Columns["Discount"].Width = 70;
                dgvBatch.Columns["VAT"].Width = 70;                
                dgvBatch.Columns["NetAmt"].Width = 100;
                dgvBatch.Columns["Return"].Width = 50;

                foreach (var item in dgvBatch.Items)
                {
                    // Each row is formatted later at ApplicationIdle priority, after the grid has
                    // had its layout pass, so that row containers can exist when DoRow asks for
                    // them.
                    Dispatcher.BeginInvoke(new Action<object>(DoRow), System.Windows.Threading.DispatcherPriority.ApplicationIdle, item);
                }

            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                Errorlog.WriteError("InvBatchSelection", "dgvWidthSetting", ex.Message, ex.StackTrace);
            }

        }

        private void DoRow(object item)
        {
            // An item with no created container comes back null and is skipped, so only rows that
            // have a container get formatted.
            Xceed.Wpf.DataGrid.DataRow row = this.dgvBatch.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;
            if (row != null)
            {

                foreach (DataCell cell in row.Cells)
                {
                    if (cell != null)
                    {

                        if (cell.FieldName == "Discount" || cell.FieldName == "VAT" || cell.FieldName == "NetAmt"
                         || cell.FieldName == "MRP" || cell.FieldName == "Expiry" || cell.FieldName == "Qty")
                        {
                            if (cell.Content != null)
                            {
                                // Text that is not numeric is left untouched.
                                if (ClsGeneral.IsNumeric(cell.Content.ToString()))
                                {
                                    // Formats numbers with no decimals, for example 12.75 becomes
                                    // "13". The cell writes this text back to the row; the row's
                                    // original version keeps the value as loaded.
                                    cell.Content = string.Format("{0:0}", Convert.ToDouble(cell.Content.ToString().Trim()));
                                }
                            }
                        }
                    }
                }

            }
        }

       

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnDisplayAll_Enter(object sender, RoutedEventArgs e)
        {
            // Keyboard focus entering or leaving the button reuses the mouse hover handlers.
            btnDisplayAll_MouseEnter(sender, e);
        }

        private void btnDisplayAll_Leave(object sender, RoutedEventArgs e)
        {
            btnDisplayAll_MouseLeave(sender, e);
        }

        void btnDisplayAll_MouseEnter(object sender, EventArgs e)
        {
        }

        void btnDisplayAll_MouseLeave(object sender, RoutedEventArgs e)
        {
        }

        private void dgvBatch_CellClick(object sender, KeyEventArgs e)
        {

            try
            {
                if (dgvBatch.SelectedIndex > -1)
                {

                    // Making the selected item current keeps the row read below the same as the
                    // highlighted one.
                    dgvBatch.CurrentItem = dgvBatch.Items[dgvBatch.SelectedIndex];
                    // If that item has no container, the Cells lookup below throws, and the catch
                    // logs it and moves focus back to Cancel.
                    Xceed.Wpf.DataGrid.DataRow _detailRow = this.dgvBatch.GetContainerFromItem(this.dgvBatch.CurrentItem) as Xceed.Wpf.DataGrid.DataRow;

                    if (ClsGeneral.IsNumeric(_detailRow.Cells["Qty"].Content.ToString().Trim()))
                    {
                        if (Convert.ToDouble(_detailRow.Cells["Qty"].Content.ToString().Trim()) < 0)
                        {

                        }
                    }

                }

                // Focus goes back to Cancel after each key handled here, whether it succeeds or
                // fails.
                btnCancel.Focus();
            }
            catch (Exception ex)
            {
                btnCancel.Focus();
                Errorlog.WriteError("ReturnBillDetails", "dgvBatch_CellClick", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        private void btnReturn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string PayModeDesc = "";

                foreach (var item in dgvBatch.Items)
                {
                    // Values are read from the bound row, so rows that have not been rendered
                    // are returned too.
                    System.Data.DataRowView _detailRow = item as System.Data.DataRowView;
                    // A failure on one line is logged and shown, and the loop goes on to the next, so
                    // statements already run for that line stay in place, and nothing wraps them
                    // in a transaction.
                    try
                    {


                        // Reset for each line so each payment summary is built only from that
                        // line's bill.
                        PayModeDesc = "";
                        // Only rows whose Recordid passes ClsGeneral.IsNonZeroNumeric are
                        // processed, and the others issue no statements.
                        if (_detailRow != null && ClsGeneral.IsNonZeroNumeric(_detailRow["Recordid"].ToString().Trim()))
                        {
                            // Removes suggested-order entries for the same bill, drug and batch
                            // before the line becomes a return.
                            DB.GetData("delete from Rx_SuggestedOrderList where BillNo='" + SqlText(_detailRow["billno"].ToString().Trim())
                            + "' and DrugID='" + SqlText(_detailRow["DrugID"].ToString().Trim()) + "' and Batch='" + SqlText(_detailRow["batch"].ToString().Trim()) + "'");

                            // Copies the sale line, with every listed column except Recordid, into
                            // a new pos_posdetail row. This must come before the update below,
                            // which negates the row matched by Recordid, so the copy keeps the
                            // positive sale figures while the original row becomes the return.
                            DB.GetData("insert into pos_posdetail(BillNo,PatientID,PrescriberID,DrugID,ItemNumber,ItemName,BoxNo,Batch,Expiry,Qty,Unit,"
                            + "PurchaseRate,MRP,Discount,DiscountAmt,VAT,VATAmt,SC,SCAmt,TaxableAmt,NetAmount,CreatedDate,ModifiedDate,"
                            + "CreatedBy,ModifiedBy,CustomerName,DoctorName,ComputerName,IsReturn,IsDeleted) select "
                            + "BillNo,PatientID,PrescriberID,DrugID,ItemNumber,ItemName,BoxNo,Batch,Expiry,Qty,Unit,"
                            + "PurchaseRate,MRP,Discount,DiscountAmt,VAT,VATAmt,SC,SCAmt,TaxableAmt,NetAmount,CreatedDate,ModifiedDate,"
                            + "CreatedBy,ModifiedBy,CustomerName,DoctorName,ComputerName,IsReturn,IsDeleted from pos_posdetail "
                            + "where Recordid='" + SqlText(_detailRow["Recordid"].ToString().Trim()) + "'");

                            // Negates each amount by putting a minus sign in front of its text, so
                            // a Qty of 3 is stored as -3 and a NetAmount of 120.50 as -120.50.
                            // MRP, Discount, VAT and PurchaseRate keep their sign, and CreatedDate
                            // is reset to the time of the return.
                            DB.GetData("update pos_posdetail set IsReturn=1,Qty='-'+convert(varchar(20),Qty), "
                            + "DiscountAmt='-'+convert(varchar(20),DiscountAmt),SCAmt='-'+convert(varchar(20),SCAmt), "
                            + "TaxableAmt='-'+convert(varchar(20),TaxableAmt),NetAmount='-'+convert(varchar(20),NetAmount), "
                            + "CreatedDate=getdate(),ModifiedDate=getdate(),ModifiedBy='" + SqlText(GlobalVariables.RPHRecordID) + "' "
                            + "where Recordid='" + SqlText(_detailRow["Recordid"].ToString().Trim()) + "'");

                            // Turns the sold inventory movement for this bill, drug and batch into
                            // a return. QtyIn and ReturnedQty take the sold QtyOut, and the
                            // amounts are negated the same way as the detail line. Only rows still
                            // tagged SB and SOLD match, so rows already turned into returns are
                            // not matched again.
                            DB.GetData("update RX_InventoryMgmt set InventoryType='Return',tType='SR',BillDate=getdate(),ReceiveDate=getdate(), " +
                                       "DueDate=getdate(),ModifiedDate=getdate(),ModifiedBy='" + SqlText(GlobalVariables.RPHRecordID) + "',QtyIn=QtyOut," +
                                       "DiscountAmt='-'+ convert(varchar(20),DiscountAmt),SCAmt='-'+convert(varchar(20),SCAmt) , " +
                                       "TaxableAmt='-'+convert(varchar(20),TaxableAmt),NetAmt='-'+convert(varchar(20),NetAmt) ,ReturnedQty=QtyOut  " +
                                       "where RefRecordid='" + SqlText(_detailRow["billno"].ToString().Trim())
                            + "' and DrugID='" + SqlText(_detailRow["DrugID"].ToString().Trim())
                            + "' and Batch='" + SqlText(_detailRow["batch"].ToString().Trim()) + "' and tType='SB' and InventoryType='SOLD'");


                            // Runs after the previous update because that update copies QtyOut
                            // into QtyIn and ReturnedQty; zeroing QtyOut first would set both to
                            // zero. It matches every SR Return row of this bill, drug and batch.
                            DB.GetData("update RX_InventoryMgmt set QtyOut='0.00' where RefRecordid='" + SqlText(_detailRow["billno"].ToString().Trim())
                            + "' and DrugID='" + SqlText(_detailRow["DrugID"].ToString().Trim()) + "' and Batch='" + SqlText(_detailRow["batch"].ToString().Trim())
                            + "' and tType='SR' and InventoryType='Return'");

                            //update cash ledger
                            // The debit is NetAmt as loaded, since DoRow writes the rounded text
                            // into the row.
                            DB.GetData("insert into POS_CashLedger(BillNo,Description,DrugID,ItemNo,Debit,Credit,CreatedDate, "
                            + "CreatedBy,ItemDesc,PaymentModeDesc,ComputerId)  values('" + SqlText(_detailRow["billno"].ToString().Trim())
                            + "',2,'" + SqlText(_detailRow["DrugID"].ToString().Trim()) + "','"
                            + SqlText(_detailRow["DrugID"].ToString().Trim()) + "','" + SqlText(_detailRow.Row["NetAmt", DataRowVersion.Original].ToString().Trim()) + "','0.00',getdate(), "
                            + "'" + SqlText(GlobalVariables.RPHRecordID) + "','" + SqlText(_detailRow["DrugID"].ToString().Trim()) + "', '','" + SqlText(GlobalVariables.ComputerName) + "') ");


                            // Sums the bill's payments for each type. Payments not yet returned
                            // add up as positive, and returned ones add up as negative, rounded to
                            // a whole amount, with the largest amount first. For example, a bill
                            // paid 150 in cash with a 40 card payment already returned gives a
                            // CASH row of 150 and a CARD row of -40.
                            DataTable dtPay = DB.GetData("select * from ( select isnull(PaymentType,'') as 'PaymentType',SUM(convert(money,isnull(Amount,'0.00'))) as 'Amount',POSID from "
                        + "pos_payment where isnull(IsReturned,'0')=0 and posid='" + SqlText(_detailRow["billno"].ToString().Trim())
                        + "' group by PaymentType,POSID  union all select isnull(PaymentType,'') as 'PaymentType',0- round(SUM(convert(money,isnull(Amount,'0.00'))),0) as 'Amount',POSID  from "
                        + "pos_payment where isnull(IsReturned,'0')=1 and posid='" + SqlText(_detailRow["billno"].ToString().Trim()) + "' group by PaymentType,POSID  ) abc order by Amount desc");

                            if (dtPay.Rows.Count > 0)
                            {
                                foreach (System.Data.DataRow dr in dtPay.Rows)
                                {
                                    // Payment rows with no type are left out of the summary.
                                    if (dr["PaymentType"].ToString().Trim() != "")
                                    {
                                        PayModeDesc = PayModeDesc + dr["PaymentType"].ToString().ToUpper().Trim() + " : " + dr["Amount"].ToString().ToUpper().Trim() + ", ";
                                    }

                                }

                            }
                            PayModeDesc = PayModeDesc.Trim();
                            // After Trim the text ends in a comma, so this drops it: "CASH : x,
                            // CARD : y, " becomes "CASH : x, CARD : y". When no type was found the
                            // text is empty, LastIndexOf gives -1, and nothing is cut.
                            if (PayModeDesc.LastIndexOf(',') > 1) PayModeDesc = PayModeDesc.Substring(0, PayModeDesc.Length - 1);

                            if (PayModeDesc.Trim() != "")
                            {
                                // Sets the summary on every ledger row with this bill number,
                                // including rows posted for earlier lines or earlier returns of
                                // the same bill.
                                DB.GetData("update POS_CashLedger set PaymentModeDesc='" + SqlText(PayModeDesc.Trim()) + "' where BillNo='" + SqlText(_detailRow["billno"].ToString().Trim()) + "'");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Errorlog.WriteError("ReturnBillDetails", "btnReturn_Click", ex.Message, ex.StackTrace);
                        v.MsgBox(ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached only for failures outside the handler for each line, such as one raised
                // while walking the grid's items.
                btnCancel.Focus();
                Errorlog.WriteError("ReturnBillDetails", "btnReturn_Click", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }


        }

        /// <summary>
        /// Doubles each single quote so a value stays inside the quoted SQL literal it is placed
        /// in; a batch of AB'1 becomes AB''1. Convert.ToString turns null and DBNull into an empty
        /// string.
        /// </summary>
        private static string SqlText(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }
    }
}
