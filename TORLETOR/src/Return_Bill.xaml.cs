/*
 * Lists sales bills and lets a user return ticked ones, undoing each bill's sale in the database.
 * getdata filters bills by bill number, chosen drug and date range and binds the results to two
 * grids: one for bills that can be returned and one for returned bills. ReturnItem asks for
 * confirmation and credentials, then runs a payment dialog for each ticked bill. When that payment
 * completes, it flags the bill's detail rows as returned, writes tracking, transaction and cash
 * ledger rows, and adds the quantities back to inventory. Typing in the item box opens a drug
 * search grid, and Enter copies the chosen DrugID into txtItemSku.Tag for the next search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARLADOR;
using Xceed.Wpf.DataGrid;
using GARLADOR.BLL;
using System.Windows.Controls;
using System.Windows;
using static GARLADOR.Validation;
using System.Windows.Input;
using System.Data;

namespace TORLETOR
{
    /// <summary>
    /// Interaction logic for Return_Bill.xaml
    /// </summary>
    public partial class Return_Bill : UserControl
    {
        /// <summary>
        /// Business object created in ReturnPOSBill_Load and shared by getdata and ReturnItem;
        /// until Load runs it is null, and those methods' catch blocks report the resulting
        /// exception.
        /// </summary>
        POSParent objPOSParent;
        public Return_Bill()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Keyboard focus events forward to the mouse hover handlers so both share one place; those
        /// handlers have empty bodies, so neither changes anything.
        /// </summary>
        private void btnClose_Enter(object sender, RoutedEventArgs e)
        {
            btnClose_MouseEnter(sender, e);
        }

        private void btnClose_Leave(object sender, RoutedEventArgs e)
        {
            btnClose_MouseLeave(sender, e);
        }

        private void btnClose_MouseEnter(object sender, RoutedEventArgs e)
        {
        }

        private void btnClose_MouseLeave(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Seeds both date pickers with the application's current date before the first search, so
        /// the first grid shows that day's bills only.
        /// </summary>
        private void ReturnPOSBill_Load(object sender, RoutedEventArgs e)
        {
            try
            {
                // Must be created before getdata, which calls GetPOSData on it.
                objPOSParent = new GARLADOR.BLL.POSParent();
                dtpFrom.SelectedDate = GlobalData.GlobalVariables.CurrentDate;
                dtpTo.SelectedDate = GlobalData.GlobalVariables.CurrentDate;
                // False keeps the first load silent when there are no bills; only the Search
                // button passes true to show "Record not found".
                getdata(false);
                txtBillNo.Focus();
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("ReturnPOSBill", "ReturnPOSBill_Load", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Builds the filters, runs GetPOSData and binds its first table to dgvDisplayPrint and its
        /// second to dgvDisplayPrint1; msg controls only the not-found message box.
        /// </summary>
        private void getdata(bool msg)
        {
            String BillNo, ItemSKU;
            try
            {
                BillNo = "";
                ItemSKU = "";
                // A bill filter is sent only for a non-zero number; anything else, including "0"
                // or letters, leaves BillNo empty.
                if (ClsGeneral.IsNonZeroNumeric(txtBillNo.Text.Trim()))
                    BillNo = txtBillNo.Text.Trim();

                // Filters by the DrugID stored in Tag by dgvItemSearch_PreviewKeyDown, not by the
                // typed text; a Tag of "" or "0" means no drug was picked. A null Tag throws here
                // and the catch below reports it.
                if (txtItemSku.Text.Trim() != "" && txtItemSku.Tag.ToString().Trim() != "" && txtItemSku.Tag.ToString().Trim() != "0")
                {
                    ItemSKU = txtItemSku.Tag.ToString().Trim();
                }
                // Dates go to the query as MM/dd/yyyy strings; a null SelectedDate converts to
                // DateTime.MinValue rather than failing.
                DataSet ds = objPOSParent.GetPOSData(BillNo, ItemSKU, Convert.ToDateTime(dtpFrom.SelectedDate).ToString("MM/dd/yyyy"), Convert.ToDateTime(dtpTo.SelectedDate).ToString("MM/dd/yyyy"));
                // Each grid is refreshed separately when at least one table has rows, so a bill
                // search can fill only the returned grid and clear the other.
                if (ds.Tables[0].Rows.Count + ds.Tables[1].Rows.Count > 0)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        dgvDisplayPrint.ItemsSource = ds.Tables[0].DefaultView;
                        dgvWidthSetting(dgvDisplayPrint);
                    }
                    else
                        dgvDisplayPrint.ItemsSource = null;

                    // grpReturn is made visible only when the second table has rows.
                    if (ds.Tables[1].Rows.Count > 0)
                    {
                        grpReturn.Visibility = Visibility.Visible;
                        dgvDisplayPrint1.ItemsSource = ds.Tables[1].DefaultView;
                        dgvWidthSetting(dgvDisplayPrint1);
                    }
                    else
                        dgvDisplayPrint1.ItemsSource = null;
                }
                else
                {
                    // The grids are cleared whether or not the message is shown.
                    if (msg)
                        GARLADOR.Validation.v.MsgBox("Record not found..!!");
                    dgvDisplayPrint.ItemsSource = null;
                    dgvDisplayPrint1.ItemsSource = null;
                    txtBillNo.Focus();
                    txtBillNo.SelectAll();
                }
                // Runs on every successful path so the user can type the next bill number straight
                // away.
                txtBillNo.Focus();
                txtBillNo.SelectAll();

            }
            catch (Exception ex)
            {
                Errorlog.WriteError("ReturnPOSBill", "btnSearch_Click", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Hides internal columns on the given grid, then applies gridsetting and schedules numeric
        /// formatting; those last two steps act on dgvDisplayPrint whichever grid was passed in.
        /// </summary>
        private void dgvWidthSetting(Xceed.Wpf.DataGrid.DataGridControl dgv)
        {
            try
            {

                // Blank header over the tick-box column that ReturnItem and calculateRetAmt read
                // by the field name "Select".
                dgv.Columns["Select"].Title = "";
                dgv.Columns["BillNo"].Visible = false;
                dgv.Columns["Discount"].Visible = false;
                dgv.Columns["VAT"].Visible = false;
                // BillNo, Discount and VAT are hidden but still read later by cell name in
                // calculateRetAmt and the double-click handlers.
                ClsGeneral.gridsetting(dgvDisplayPrint);

                foreach (var item in dgvDisplayPrint.Items)
                {
                    // Each row is queued at ApplicationIdle so WPF has built the row containers
                    // before DoRow looks them up; running it now would find no rows.
                    this.Dispatcher.BeginInvoke(new Action<object>(DoRow), System.Windows.Threading.DispatcherPriority.ApplicationIdle, item);
                }
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("ReturnPOSBill", "dgvWidthSetting", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Rounds the QOH, Discount, VAT and NetAmt cells of one displayed row to whole numbers. A
        /// row that has no container, such as one scrolled out of view, returns null and is
        /// skipped.
        /// </summary>
        private void DoRow(object item)
        {
            var row = dgvDisplayPrint.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;
            if (row != null)
            {
                foreach (DataCell cell in row.Cells)
                {
                    if (cell != null)
                    {
                        if (cell.FieldName == "QOH" || cell.FieldName == "Discount" || cell.FieldName == "VAT" || cell.FieldName == "NetAmt")
                        {
                            if (cell.Content != null)
                            {
                                if (ClsGeneral.IsNumeric(cell.Content.ToString()))
                                {
                                    // "{0:0}" drops the decimals with rounding, so "12.60" becomes
                                    // "13"; values that are not numeric keep their text.
                                    cell.Content = string.Format("{0:0}", Convert.ToDouble(cell.Content.ToString().Trim()));
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Passes true so an empty result shows "Record not found..!!".
        /// </summary>
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            getdata(true);
        }

        /// <summary>
        /// Assumes the control sits directly in a Grid; any other parent makes the cast null and
        /// the call throws.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            (this.Parent as Grid).Children.Remove(this);
        }

        /// <summary>
        /// The edit button starts the return of the ticked bills.
        /// </summary>
        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            ReturnItem();
        }

        // The refund of BillNo: the NetAmt of its ticked rows only.
        decimal calculateRetAmt(string BillNo)
        {
            decimal TotalAmt = 0;
            try
            {
                // Walks every grid item, not just visible ones. For example, ticked rows of bill
                // 101 with NetAmt 40 and 15 plus an unticked 20 give 55.
                for (int j = 0; j < dgvDisplayPrint.Items.Count; j++)
                {
                    // Setting CurrentItem first lets ClsGeneral.GetRow resolve the row for that
                    // item.
                    dgvDisplayPrint.CurrentItem = dgvDisplayPrint.Items[j];
                    var row = ClsGeneral.GetRow(dgvDisplayPrint, dgvDisplayPrint.CurrentItem);
                    // NetAmt is read from the cell text, so a value already rounded by DoRow is
                    // summed as rounded.
                    if (Convert.ToBoolean(row.Cells["Select"].Content) && row.Cells["BillNo"].Content.ToString().Trim() == BillNo)
                        TotalAmt = TotalAmt + Convert.ToDecimal(row.Cells["NetAmt"].Content.ToString());

                }
                return TotalAmt;
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("POSEdit", "calculateRetAmt", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
                // On an error the partial sum gathered so far is returned, and ReturnItem still
                // offers that amount.
                return TotalAmt;
            }
        }
        /// <summary>
        /// Expiry used for returned stock with no expiry: the month number without padding, a
        /// slash, then the two-digit year.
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
                // Fixed fallback if building the string throws.
                return "12/20";
            }
        }
        /// <summary>
        /// Credential popup created per return; only its resp flag is read, right after
        /// BackGroundPopup returns.
        /// </summary>
        Inventory.VerifyCredential objVerifyCredential;
        public decimal ReturnAmt = 0;
        /// <summary>
        /// Runs the full return flow for each ticked bill, then refreshes the grids. A bill is
        /// changed only if the user confirms the amount and the payment dialog reports
        /// IspaymentMaid equal to 1.
        /// </summary>
        private void ReturnItem()
        {
            try
            {
                string ReturnBillNumber = "0";
                decimal returnamount = 0;
                string expirydt = "";
                if (dgvDisplayPrint.Items.Count > 0)
                {
                    // Joins the BillNo of ticked rows and removes every ",0" substring, so
                    // "101,0,102" becomes "101,102".
                    string lstBills = ClsGeneral.GetCheckedDetail(dgvDisplayPrint, "Select", "BillNo").Replace(",0", "");
                    // Only "0" or an empty string count as nothing ticked.
                    if (lstBills.Trim() != "0" && lstBills.Trim() != "")
                    {
                        if (GARLADOR.Validation.v.MsgBoxWarningYesNo("Do you want to return the selected Bill ?") == System.Windows.Forms.DialogResult.Yes)
                        {
                            // Credentials are checked once for the whole batch, not per bill.
                            objVerifyCredential = new Inventory.VerifyCredential();
                            ClsGeneral.BackGroundPopup(objVerifyCredential);
                            if (objVerifyCredential.resp)
                            {
                                // Each bill appears as one entry even when several of its rows are
                                // ticked; blank entries are skipped.
                                string[] items = lstBills.Split(',');
                                foreach (var item in items)
                                {
                                    if (item.Trim() == "")
                                        continue;
                                    returnamount = 0;
                                    // Amount for this bill only, used both in the prompt and as
                                    // AmountToCollect.
                                    returnamount = calculateRetAmt(item.Trim());
                                    System.Windows.Forms.DialogResult response = v.MsgBoxWarningYesNo("Total return amount is " + returnamount + ", Continue ?");
                                    if (response == System.Windows.Forms.DialogResult.Yes)
                                    {
                                        // The payment dialog is set up as a returned transaction
                                        // for this bill, and the shared objPOSParent carries the
                                        // amount and computer name into it.
                                        POS.SalesPayment frmSalesPayment = new POS.SalesPayment();
                                        objPOSParent.AmountToCollect = returnamount.ToString();
                                        frmSalesPayment.obj_Parent = objPOSParent;
                                        frmSalesPayment.IsReturnedTransaction = true;
                                        frmSalesPayment.ReturnedBillNumber = item.Trim();
                                        objPOSParent.ComputerName = GlobalData.GlobalVariables.ComputerName;
                                        // IspaymentMaid and PaymentMaidMode are read only after
                                        // this call returns.
                                        ClsGeneral.BackGroundPopup(frmSalesPayment);

                                        // Declining the amount or not completing payment leaves
                                        // the bill untouched and moves to the next one.
                                        if (frmSalesPayment.IspaymentMaid == 1)
                                        {
                                            string mrp = "1";
                                            // Receives both this bill and the full list of ticked
                                            // bills.
                                            frmSalesPayment.GetBillReturn(item.Trim(), lstBills, "RETURN", "", "", false);

                                            // Logs the return against the current user with action
                                            // type '4'.
                                            DB.GetData("insert into UserTrack(UserRecordID,ActionType,SalesBillNo,CreatedDate) values('" + GlobalData.GlobalVariables.RPHRecordID + "','4','" + item.Trim().Replace("'", "''") + "',getdate())");

                                            // Only detail rows not yet flagged as returned are
                                            // processed, so running the return again skips rows
                                            // done before.
                                            DataTable dtDispense = DB.GetData("select * from POS_PosDetail where ISNULL(IsReturn, 0 ) != 1 and BillNo ='" + item.Trim().Replace("'", "''") + "'");
                                            if (dtDispense.Rows.Count > 0)
                                            {
                                                for (int l = 0; l < dtDispense.Rows.Count; l++)
                                                {
                                                    try
                                                    {
                                                        // Rows without a non-zero numeric DrugID get no
                                                        // updates, ledger or stock entries.
                                                        if (ClsGeneral.IsNonZeroNumeric(dtDispense.Rows[l]["DrugID"].ToString().Replace("'", "''").Trim()))
                                                        {
                                                            // Flags the bill header and then this drug's detail
                                                            // rows; the header update repeats harmlessly for
                                                            // each row.
                                                            DB.GetData("update pos_pos set isreturn=1 where recordid='" + item.Trim().Replace("'", "''") + "'");
                                                            DB.GetData("update pos_posdetail set isreturn=1 where DrugID= '" + dtDispense.Rows[l]["DrugID"].ToString().Replace("'", "''").Trim() + "' and billNo='" + item.Trim().Replace("'", "''") + "'");

                                                            DB.GetData("delete from Rx_SuggestedOrderList where BillNo='" + item.Trim().Replace("'", "''") + "'");
                                                            DB.GetData("insert into POS_tTransation(ItemDesc,TransationId,RefId,[Description],CreateDate,CreateBy)  values('" + dtDispense.Rows[l]["DrugID"].ToString().Replace("'", "''").Trim() + "',2,'" + item.Trim().Replace("'", "''") + "','Return Bill',getdate(),'" + GlobalData.GlobalVariables.RPHRecordID + "')  ");
                                                            // Debits the row's NetAmount to the cash ledger. For
                                                            // the first row the payment text comes from the
                                                            // dialog; later rows get the text rebuilt below.
                                                            DB.GetData("insert into POS_CashLedger(BillNo,Description,DrugID,ItemNo,Debit,Credit,CreatedDate,  CreatedBy,ItemDesc,PaymentModeDesc,ComputerId)  values('" + item.Trim().Replace("'", "''") + "',2,'" + dtDispense.Rows[l]["DrugID"].ToString().Replace("'", "''").Trim() + "','" + dtDispense.Rows[l]["ItemNumber"].ToString().Replace("'", "''").Trim() + "','" + dtDispense.Rows[l]["NetAmount"].ToString().Replace("'", "''").Trim() + "','0.00',getdate(),'" + Convert.ToString(GlobalData.GlobalVariables.RPHRecordID).Replace("'", "''") + "','" + dtDispense.Rows[l]["ItemName"].ToString().Replace("'", "''").Trim() + "', '" + (frmSalesPayment.PaymentMaidMode ?? "").Replace("'", "''") + "','" + Convert.ToString(GlobalData.GlobalVariables.ComputerName).Replace("'", "''") + "') ");
                                                            
                                                            try
                                                            {
                                                                // Payment rows come largest amount first, so the
                                                                // rebuilt text lists the biggest payment first.
                                                                DataTable dtPaymentMode = DB.GetData("select isnull(PaymentType,'') as 'PaymentType',ISNULL(Amount,'0.00') as 'Amount' from pos_payment where posid='" + item.Trim().Replace("'", "''") + "' order by convert(money,ISNULL(Amount,'0.00')) desc");
                                                                if (dtPaymentMode.Rows.Count > 0)
                                                                {
                                                                    frmSalesPayment.PaymentMaidMode = "";
                                                                    foreach (System.Data.DataRow dr in dtPaymentMode.Rows)
                                                                    {
                                                                        try
                                                                        {
                                                                            if (dr["PaymentType"].ToString().ToLower().Trim() == "")
                                                                                continue;

                                                                            // Builds text such as "CASH : 10.00,CARD : 5.00,";
                                                                            // rows with a blank type, or an amount that fails to
                                                                            // convert, are skipped.
                                                                            frmSalesPayment.PaymentMaidMode = frmSalesPayment.PaymentMaidMode + dr["PaymentType"].ToString().ToUpper().Trim() + " : " + string.Format("{0:0.00}", Convert.ToDouble(dr["Amount"].ToString().Trim())) + ",";
                                                                        }
                                                                        catch
                                                                        {

                                                                        }
                                                                    }
                                                                }
                                                                // Drops the trailing comma. An empty string has no
                                                                // comma and stays as is; a null value throws here,
                                                                // and the empty catch skips the ledger update.
                                                                if (frmSalesPayment.PaymentMaidMode.LastIndexOf(',') > 1)
                                                                    frmSalesPayment.PaymentMaidMode = frmSalesPayment.PaymentMaidMode.Substring(0, frmSalesPayment.PaymentMaidMode.Length - 1);
                                                                // Overwrites the payment text on every ledger row of
                                                                // this bill, including the row just inserted.
                                                                DB.GetData("update POS_CashLedger set PaymentModeDesc='" + frmSalesPayment.PaymentMaidMode.Replace("'", "''") + "' where BillNo='" + item.Trim().Replace("'", "''") + "'");
                                                            }
                                                            catch
                                                            {
                                                            }
                                                            // Stock goes back only when Qty is a non-zero number
                                                            // that is also positive; zero or negative quantities
                                                            // add nothing.
                                                            if (ClsGeneral.IsNonZeroNumeric(dtDispense.Rows[l]["Qty"].ToString().Replace("'", "''").Trim()))
                                                            {
                                                                if (Convert.ToDouble(dtDispense.Rows[l]["Qty"].ToString().Replace("'", "''").Trim()) > 0)
                                                                {
                                                                    // A blank Expiry is replaced by GetdefaultExpiry.
                                                                    if (dtDispense.Rows[l]["Expiry"].ToString().Replace("'", "''").Trim() == "")
                                                                    {
                                                                        expirydt = GetdefaultExpiry();
                                                                    }
                                                                    else
                                                                    {
                                                                        // Quotes are removed from the stored expiry instead
                                                                        // of doubled like the other values.
                                                                        expirydt = dtDispense.Rows[l]["Expiry"].ToString().Replace("'", "").Trim();
                                                                    }

                                                                    try
                                                                    {
                                                                        // The drug's size is looked up; a missing drug makes
                                                                        // Rows[0] throw, and mrp becomes "1".
                                                                        mrp = DB.GetData("select size from RX_Drug where RecordID='" + dtDispense.Rows[l]["DrugID"].ToString().Replace("'", "''").Trim() + "'").Rows[0]["size"].ToString().Trim();
                                                                    }
                                                                    catch
                                                                    {
                                                                        mrp = "1";
                                                                    }
                                                                    // Adds an 'SR' stock row in which Qty fills both
                                                                    // ReturnedQty and QtyIn, PurchaseRate fills both
                                                                    // rate columns, and the size from above goes into
                                                                    // Unit.
                                                                    DB.GetData("insert into RX_InventoryMgmt (tType,Expiry,RefRecordid,BillNo,VendorID, Remark,DrugID,Batch,ReturnedQty,QtyIn,QtyOut,FQty, MRP,PurchaseRate,Ptrate,Unit,Discount,VAT,NetAmt, InventoryType,AuditQty,TransferQty,Status, CreatedBy,ModifiedBy,BillDate,CreatedDate,ModifiedDate)  values('SR','" + expirydt + "','" + item.Trim().Replace("'", "''") + "','0',0,'" + dtDispense.Rows[l]["ItemName"].ToString().Replace("'", "''").Trim() + "','" + dtDispense.Rows[l]["DrugID"].ToString().Replace("'", "''").Trim() + "','" + dtDispense.Rows[l]["Batch"].ToString().Replace("'", "''").Trim() + "','" + dtDispense.Rows[l]["Qty"].ToString().Replace("'", "''").Trim() + "','" + dtDispense.Rows[l]["Qty"].ToString().Replace("'", "''").Trim() + "','0','0','" + dtDispense.Rows[l]["MRP"].ToString().Replace("'", "''").Trim() + "','" + dtDispense.Rows[l]["PurchaseRate"].ToString().Replace("'", "''").Trim() + "','" + dtDispense.Rows[l]["PurchaseRate"].ToString().Replace("'", "''").Trim() + "','" + mrp.Replace("'", "''").Trim() + "','" + dtDispense.Rows[l]["Discount"].ToString().Replace("'", "''").Trim() + "','" + dtDispense.Rows[l]["VAT"].ToString().Replace("'", "''").Trim() + "','" + dtDispense.Rows[l]["NetAmount"].ToString().Replace("'", "''").Trim() + "','Return','0','0','1','" + GlobalData.GlobalVariables.RPHRecordID + "','" + GlobalData.GlobalVariables.RPHRecordID + "',getdate(),getdate(),getdate())");
                                                                    // Runs after the stock row is inserted, passing only
                                                                    // this row's DrugID.
                                                                    DB.GetData("RXP_UpdateQTYInHand", "@DrugID", dtDispense.Rows[l]["DrugID"].ToString().Replace("'", "''").Trim());
                                                                }
                                                            }
                                                        }
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        // An error on one detail row is logged and shown,
                                                        // and the loop goes on with the next row.
                                                        Errorlog.WriteError("POSEdit", "ReturnItem", ex.Message, ex.StackTrace);
                                                        GARLADOR.Validation.v.MsgBox(ex.Message);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                // Refreshes silently so returned rows move to the matching grid
                                // without a not-found prompt.
                                getdata(false);
                                txtBillNo.Focus();
                                txtBillNo.SelectAll();
                            }
                        }
                    }
                    else
                    {
                        GARLADOR.Validation.v.MsgBox("No record selected");
                        txtBillNo.Focus();
                        txtBillNo.SelectAll();
                    }
                }
                else
                {
                    GARLADOR.Validation.v.MsgBox("No record selected");
                    txtBillNo.Focus();
                    txtBillNo.SelectAll();
                }
                
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("POSEdit", "btnEdit_Click_1", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Opens the bill's non-deleted detail rows in ReturnBillDetails, with a Return column of
        /// 'Y' or 'N' built from isreturn. With no selection, Items[-1] throws and is reported.
        /// </summary>
        private void dgvDisplayPrint_CellDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                dgvDisplayPrint.CurrentItem = dgvDisplayPrint.Items[dgvDisplayPrint.SelectedIndex];
                var row = dgvDisplayPrint.GetContainerFromItem(dgvDisplayPrint.CurrentItem) as Xceed.Wpf.DataGrid.DataRow;
                if (ClsGeneral.IsNonZeroNumeric(row.Cells["BillNo"].Content.ToString().Trim()))
                {
                    // NetAmount is aliased to NetAmt, the same name the main grid uses.
                    DataTable ds = DB.GetData("select Recordid,billno,DrugID,ItemNumber,ItemName,batch,boxNo,Expiry,Qty,MRP,Discount,VAT,NetAmount as 'NetAmt',case isnull(isreturn,0) when 1 then 'Y' else 'N' end as 'Return'  from pos_posdetail where billno='" + row.Cells["BillNo"].Content.ToString().Trim().Replace("'", "''") + "' and isnull(isdeleted,0)=0");
                    if(ds.Rows.Count>0)
                    {
                        POS.ReturnBillDetails frmReturnBillsDetails = new POS.ReturnBillDetails();
                        frmReturnBillsDetails.dtBatch = ds;
                        ClsGeneral.BackGroundPopup(frmReturnBillsDetails);
                    }
                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("ReturnPOSBill", "dgvDisplayPrint_CellDoubleClick", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Same lookup as dgvDisplayPrint_CellDoubleClick, but for the returned-bills grid.
        /// </summary>
        private void dgvDisplayPrint1_CellDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                dgvDisplayPrint1.CurrentItem = dgvDisplayPrint1.Items[dgvDisplayPrint1.SelectedIndex];
                var row = dgvDisplayPrint1.GetContainerFromItem(dgvDisplayPrint1.CurrentItem) as Xceed.Wpf.DataGrid.DataRow;
                if (ClsGeneral.IsNonZeroNumeric(row.Cells["BillNo"].Content.ToString().Trim()))
                {
                    DataTable ds = DB.GetData("select Recordid,billno,DrugID,ItemNumber,ItemName,batch,boxNo,Expiry,Qty,MRP,Discount,VAT,NetAmount as 'NetAmt',case isnull(isreturn,0) when 1 then 'Y' else 'N' end as 'Return'  from pos_posdetail where billno='" + row.Cells["BillNo"].Content.ToString().Trim().Replace("'", "''") + "' and isnull(isdeleted,0)=0");
                    if (ds.Rows.Count > 0)
                    {
                        POS.ReturnBillDetails frmReturnBillsDetails = new POS.ReturnBillDetails();
                        frmReturnBillsDetails.dtBatch = ds;
                        ClsGeneral.BackGroundPopup(frmReturnBillsDetails);
                    }
                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("ReturnPOSBill", "dgvDisplayPrint1_CellDoubleClick", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Moves the current item to the selected row when a key is pressed in the grid.
        /// </summary>
        private void dgvDisplayPrint_CellClick(object sender, KeyEventArgs e)
        {
            if (dgvDisplayPrint.SelectedIndex > -1)
            {
                if (dgvDisplayPrint.Items.Count > 0)
                {
                    dgvDisplayPrint.CurrentItem = dgvDisplayPrint.Items[dgvDisplayPrint.SelectedIndex];
                    var row = dgvDisplayPrint.GetContainerFromItem(dgvDisplayPrint.CurrentItem) as Xceed.Wpf.DataGrid.DataRow;
                }
            }
        }

        /// <summary>
        /// Enter in the item box runs a search that shows the not-found message, then moves focus
        /// to the Search button.
        /// </summary>
        private void txtItemSku_KeyPress(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                btnSearch_Click(sender, new RoutedEventArgs());
                btnSearch.Focus();
            }
        }

        /// <summary>
        /// Each edit runs a new drug search; matches cover the selected grid over dgvDisplayPrint,
        /// and no match brings dgvDisplayPrint back.
        /// </summary>
        private void txtItemSku_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Searches drugs across the listed columns and returns DrugName for display with
            // DrugID as the hidden value.
            Controls.ComboSearchControl s = new Controls.ComboSearchControl();
            DataTable dt = new DataTable();
            s.CtrlType = "drug";
            s.DisplayMember = "DrugName";
            s.HidenMember = "DrugID";
            s.SearchingMember = "DrugName,ItemNo,BarCode,BoxNo,Pack,Size,Manuf,VAT,Batch,ExpireDate,MRP,QOH";
            dt = s.Txt_TextChanged(txtItemSku.Text);
            // Selecting the first row lets Enter in dgvItemSearch pick it without extra
            // navigation.
            if (dt.Rows.Count > 0)
            {
                dgvItemSearch.ItemsSource = dt.DefaultView;
                dgvItemSearch.Visibility = System.Windows.Visibility.Visible;
                dgvDisplayPrint.Visibility = System.Windows.Visibility.Hidden;
                dgvItemSearch.SelectedIndex = 0;
            }
            else
            {
                dgvItemSearch.Visibility = System.Windows.Visibility.Hidden;
                dgvDisplayPrint.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Enter in the search grid copies the chosen drug into txtItemSku and brings the bill grid
        /// back.
        /// </summary>
        private void dgvItemSearch_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                try
                {
                    dgvItemSearch.CurrentItem = dgvItemSearch.Items[dgvItemSearch.SelectedIndex];
                    var row = dgvItemSearch.GetContainerFromItem(dgvItemSearch.CurrentItem) as Xceed.Wpf.DataGrid.DataRow;
                    // Tag must be set before Text, because the Text change fires
                    // txtItemSku_TextChanged, and getdata filters by Tag.
                    txtItemSku.Tag = row.Cells["DrugID"].Content.ToString().Trim();
                    txtItemSku.Text = row.Cells["DrugName"].Content.ToString().Trim();
                    dgvItemSearch.Visibility = System.Windows.Visibility.Hidden;
                    dgvDisplayPrint.Visibility = System.Windows.Visibility.Visible;
                    txtItemSku.Focus();
                    txtItemSku.Select(txtItemSku.Text.Length, 0);
                }

                catch (Exception ex)
                {
                    // Failures are only logged here, with no message to the user.
                    Errorlog.WriteError("SearchCombo", "dgv_CellClick", ex.Message, ex.StackTrace);
                }
            }
        }
    }
}
