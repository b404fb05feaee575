/*
 * Builds a monthly cash reconciliation grid for the month picked in dtpMonth. btnGenerate_Click
 * queries per-day cash payment totals plus opening-balance and deposit records for that month,
 * binds them to dgvPayReconcile and calls DGvSetting. DGvSetting resets the shared row counter and
 * running totals, then queues DoRow for each grid item on the dispatcher; each DoRow call numbers
 * its row, adds to the totals and rewrites the four summary labels. btnPayment_Click opens the
 * deposit popup, either blank or once for each ticked non-cash row, then regenerates the grid. The
 * grid focus handlers leave only the current row ticked among rows that have containers.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using System.Linq;
using Xceed.Wpf.DataGrid;

namespace TORLETOR
{
    public partial class Bank_Reconcile : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Next serial number DoRow writes into the SNo column; DGvSetting resets it to 1 before
        /// rows are queued, and it advances once per processed row.
        /// </summary>
        int count = 1;
        /// <summary>
        /// Running totals shared by all queued DoRow calls for one grid load; DGvSetting zeroes
        /// them, and the labels show whatever they hold after the latest processed row.
        /// TotalBalance is the running SystemCash minus CashDeposit carried from row to row.
        /// </summary>
        double TotalSystemCash = 0, TotalDepositCash = 0, TotalBalance = 0, TotalBalanceForword = 0;

        public Bank_Reconcile()
        {
            InitializeComponent();
        }

        private void PaymentReconcile_Load(object sender, RoutedEventArgs e)
        {
            // Defaults the picker to day 1 of the month in GlobalData.GlobalVariables.CurrentDate;
            // only its year and month are used later to build the query range.
            dtpMonth.Value = new DateTime(GlobalData.GlobalVariables.CurrentDate.Year, GlobalData.GlobalVariables.CurrentDate.Month, 1);

            // Summary labels start blank and are only filled once DoRow runs after a generate.
            lblTotalBalanceForword.Content = "";
            lblSystemCash.Content = "";
            lblCashDeposit.Content = "";
            lblBalanceInHand.Content = "";
            dtpMonth.Focus();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Detaches the control from its host; if the parent is not a Grid the cast yields
            // null, the call throws, and the error is logged and shown instead of closing.
            try
            {
                (this.Parent as Grid).Children.Remove(this);
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("PaymentReconcile", "btnClose_Click", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
        }

        private void btnGenerate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Report access needs right 88 at FullAccess or ReadOnly; any other value stops
                // here before the grid is touched.
                if (GARLADOR.ClsGeneral.GetUserRights("88") != "FullAccess" && GARLADOR.ClsGeneral.GetUserRights("88") != "ReadOnly")
                {
                    GARLADOR.Validation.v.MsgBox("You are not Authorized. \n\r Please contact your Administrator...");
                    dtpMonth.Focus();
                    return;
                }
                string fromDate, toDate;

                DataTable dt;
                // The range is the whole picked month in MM-dd-yyyy form: for a 30-day month
                // fromDate is day 1 and toDate is day 30, with DaysInMonth supplying the last day,
                // leap-year February included. An empty picker makes Value.Value throw, which the
                // catch below reports.
                fromDate = Convert.ToDateTime(new DateTime(dtpMonth.Value.Value.Year, dtpMonth.Value.Value.Month, 1)).ToString("MM-dd-yyyy");
                toDate = Convert.ToDateTime(new DateTime(dtpMonth.Value.Value.Year, dtpMonth.Value.Value.Month, DateTime.DaysInMonth(dtpMonth.Value.Value.Year, dtpMonth.Value.Value.Month))).ToString("MM-dd-yyyy");

                // The inner part joins four POS_Payment branches for the month (non-returned and
                // returned CASH, non-returned and returned CHANGE), each summed per calendar day
                // and all labelled CASH, then sums them again per day into one System Cash row
                // with Recordid 0. It appends FORWORD rows from POS_CashPaymentReconcile with the
                // amount in SystemCash, and DEPOSIT rows with it in CashDeposit; for both, Balance
                // starts as the amount itself. Every row gets SNo 0 for DoRow to renumber, and the
                // result is sorted newest date first.
                dt = GARLADOR.BLL.DB.GetData("select '0' as 'SNo',* from ( " +
                    " select '0' as 'Recordid',paymenttype as 'PayType',convert(datetime,Date) as 'Date',SystemCash,'0.00' as 'CashDeposit', 'System Cash' as 'Remark',SystemCash as 'Balance' from ( " +
                    " select Date,paymenttype, sum(convert(money,isnull(SystemCash,'0'))) as 'SystemCash' from ( select convert(varchar(20),CreatedDate,101) as 'Date',paymenttype, sum(convert(money,isnull(amount,'0'))) as 'SystemCash' " +
                    " from POS_Payment where isnull(isreturned,0)!=1 and paymenttype='CASH' and (convert(datetime,convert(varchar(20),CreatedDate,101)) between '" + fromDate + "' "+
                    " and '" + toDate + "' )  " +
                    "  group by paymenttype, convert(varchar(20),CreatedDate,101) " +
                    " union all " +
                    " select convert(varchar(20),CreatedDate,101) as 'Date','CASH', sum(convert(money,isnull(amount,'0'))) as 'SystemCash' " +
                    " from POS_Payment where isnull(isreturned,0)=1 and paymenttype='CASH' and (convert(datetime,convert(varchar(20),CreatedDate,101)) between '" + fromDate + "' "+
                    " and '" + toDate + "' ) group by paymenttype, convert(varchar(20),CreatedDate,101)  " +
                    " union all " +
                    " select convert(varchar(20),CreatedDate,101) as 'Date','CASH', sum(convert(money,isnull(amount,'0'))) as 'SystemCash' " +
                    " from POS_Payment where isnull(isreturned,0)=1 and paymenttype='CHANGE' and (convert(datetime,convert(varchar(20),CreatedDate,101)) between '" + fromDate + "' "+
                    " and '" +  toDate+ "' )  group by paymenttype, convert(varchar(20),CreatedDate,101)  " +
                    " union all " +
                    " select convert(varchar(20),CreatedDate,101) as 'Date','CASH', sum(convert(money,isnull(amount,'0'))) as 'SystemCash' " +
                    " from POS_Payment where isnull(isreturned,0)!=1 and paymenttype='CHANGE' and (convert(datetime,convert(varchar(20),CreatedDate,101)) between '" + fromDate + "' "+
                    " and '" + toDate + "' ) group by paymenttype, convert(varchar(20),CreatedDate,101)  )rrrrr group by Date,paymenttype)aa  " +
                    " union all  " +
                    " select Recordid,upper(PayType) as 'PayType',DepositDate as 'Date',CashDeposit as 'SystemCash', '0.00' as 'CashDeposit', " +
                    " isnull(Remark,'') as 'Remark',CashDeposit as 'Balance'" +
                    " from POS_CashPaymentReconcile where (convert(datetime,convert(varchar(20),DepositDate,101)) between '" + fromDate + "' "+
                    "  and '" + toDate + "' ) and PayType='Forword' " +
                    " union all  " +
                    " select Recordid,upper(PayType) as 'PayType',DepositDate as 'Date','0.00' as 'SystemCash', CashDeposit as 'CashDeposit', " +
                    " isnull(Remark,'') as 'Remark',CashDeposit as 'Balance'" +
                    " from POS_CashPaymentReconcile where (convert(datetime,convert(varchar(20),DepositDate,101)) between '" + fromDate + "' " +
                    "  and '" + toDate + "' ) and PayType='Deposit' " +
                    "  )asd  " +
                    " order by date desc");

                // With rows, the grid is bound and DGvSetting fills numbering and totals; with
                // none, the grid is cleared but the summary labels keep the values from the
                // previous generate.
                if (dt.Rows.Count > 0)
                {
                    dgvPayReconcile.ItemsSource = GARLADOR.ClsGeneral.modifyTable(dt, false).DefaultView;
                    DGvSetting();
                }
                else
                {
                    GARLADOR.Validation.v.MsgBox("No Record Found...");
                    dgvPayReconcile.ItemsSource = null;
                }
                dtpMonth.Focus();
            }
            catch (System.Exception ex)
            {
                dtpMonth.Focus();
                GARLADOR.BLL.Errorlog.WriteError("PaymentReconcile", "btnGenerate_Click", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Turns the Balance column into a running total and writes the final sum to
        /// lblBalanceInHand. Only values that pass IsNonZeroNumeric are added and rewritten; others
        /// keep their text and leave the total unchanged. For example, balances 30 in the last row
        /// and 50 in the first become 30.00 and 80.00. A row that throws is skipped silently, and
        /// on an outer error the table is returned as it stands.
        /// </summary>
        private DataTable FormatBalance(DataTable dt)
        {
            try
            {
                double total = 0;
                if (dt.Rows.Count > 0)
                {
                    // Walks from the last row to the first; with the query's newest-first order
                    // this accumulates from the oldest row, so the top row ends with the full sum.
                    for (int i = dt.Rows.Count - 1; i >= 0; i--)
                    {
                        try
                        {
                            if (GARLADOR.ClsGeneral.IsNonZeroNumeric(dt.Rows[i]["Balance"].ToString().Trim()))
                            {
                                total = total + Convert.ToDouble(dt.Rows[i]["Balance"].ToString().Trim());
                                dt.Rows[i]["Balance"] = string.Format("{0:0.00}", total);
                            }
                        }
                        catch (Exception)
                        {
                        }

                    }

                    lblBalanceInHand.Content = "Balance In Hand : " + string.Format("{0:0.00}", total);
                }
                return dt;
            }
            catch (System.Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("PaymentReconcile", "FormatBalance", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
                return dt;
            }
        }

        /// <summary>
        /// Hides Recordid, blanks the Select and SNo headers, applies the shared grid styling, then
        /// starts the per-row pass. The counter and totals must be reset before any DoRow is
        /// queued, since every call adds to the same fields.
        /// </summary>
        private void DGvSetting()
        {
            try
            {
                dgvPayReconcile.Columns["Select"].Title = "";
                dgvPayReconcile.Columns["SNo"].Title = "";
                dgvPayReconcile.Columns["Recordid"].Visible = false;
                GARLADOR.ClsGeneral.gridsetting(dgvPayReconcile);

                count = 1;
                TotalSystemCash = 0;
                TotalDepositCash = 0;
                TotalBalance = 0;
                TotalBalanceForword = 0;

                foreach (var item in dgvPayReconcile.Items)
                {
                    // Each item is queued at ApplicationIdle, so DoRow runs after the newly bound
                    // grid has had a chance to generate row containers. Callbacks at one priority
                    // run in queue order, so SNo and the running balance follow the grid's item
                    // order. This method returns before any row is processed.
                    this.Dispatcher.BeginInvoke(new Action<object>(DoRow), System.Windows.Threading.DispatcherPriority.ApplicationIdle, new object[] { item });
                }
            }
            catch (System.Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("PaymentReconcile", "DGvSetting", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Processes one grid item: numbers it, adds its amounts to the shared totals, replaces
        /// Balance with the running SystemCash minus CashDeposit, then rewrites all four labels.
        /// With a realized row it edits cell contents; otherwise it edits the bound DataRowView.
        /// Example: a System Cash row of 100 followed by a deposit row of 40 shows balances 100.00
        /// then 60.00, with In Hand 60.00.
        /// </summary>
        private void DoRow(object item)
        {
            // GetContainerFromItem returns null for a row with no generated container. Such a row
            // is read from its data item instead, so it still counts in the numbering and totals.
            var _row = dgvPayReconcile.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;

            if (_row != null)
            {
                foreach (DataCell _cell in _row.Cells)
                {
                    if (_cell != null)
                    {
                        // Only the SNo and PayType cells are changed in this loop; the other
                        // listed field names pass through without effect.
                        if (_cell.FieldName == "SNo" || _cell.FieldName == "PayType" ||
                            _cell.FieldName == "SystemCash" || _cell.FieldName == "CashDeposit" ||
                            _cell.FieldName == "Balance")
                        {
                            if (_cell.Content != null)
                            {
                                if (_cell.FieldName == "PayType")
                                {
                                    if (Convert.ToString(_cell.Content) == "forword")
                                    {
                                        _cell.Content = "Opening Balance";
                                    }
                                }

                                if (_cell.FieldName == "SNo")
                                {
                                    // SNo takes the shared counter, so the numbering depends on
                                    // the order in which queued rows are processed.
                                    _cell.Content = count.ToString();
                                    count += 1;
                                }
                            }
                        }
                    }
                }
                // Only cash rows feed System Cash and only forword rows feed Opening Balance, both
                // read from the SystemCash cell; each test lower-cases and trims PayType first.
                if (GARLADOR.ClsGeneral.IsNumeric(_row.Cells["SystemCash"].Content.ToString().Trim()) && _row.Cells["PayType"].Content.ToString().ToLower().Trim() == "cash")
                {
                    TotalSystemCash = TotalSystemCash + Convert.ToDouble(_row.Cells["SystemCash"].Content.ToString().Trim());
                }
                if (GARLADOR.ClsGeneral.IsNumeric(_row.Cells["SystemCash"].Content.ToString().Trim()) && _row.Cells["PayType"].Content.ToString().ToLower().Trim() == "forword")
                {
                    TotalBalanceForword = TotalBalanceForword + Convert.ToDouble(_row.Cells["SystemCash"].Content.ToString().Trim());
                }
                // SystemCash is reformatted to two decimals after it has been added to the totals,
                // so later reads in this call see the formatted text.
                if (GARLADOR.ClsGeneral.IsNumeric(_row.Cells["SystemCash"].Content.ToString().Trim()))
                {
                    _row.Cells["SystemCash"].Content = string.Format("{0:0.00}", Convert.ToDouble(_row.Cells["SystemCash"].Content.ToString().Trim()));
                }
                // Cash Deposit counts every numeric CashDeposit whatever the pay type; system cash
                // and forword rows carry 0.00 here and add nothing.
                if (GARLADOR.ClsGeneral.IsNumeric(_row.Cells["CashDeposit"].Content.ToString().Trim()))
                {
                    TotalDepositCash = TotalDepositCash + Convert.ToDouble(_row.Cells["CashDeposit"].Content.ToString().Trim());
                    _row.Cells["CashDeposit"].Content = string.Format("{0:0.00}", Convert.ToDouble(_row.Cells["CashDeposit"].Content.ToString().Trim()));
                }

                // The running balance only advances when all three amount cells are numeric; a row
                // failing any test keeps its own Balance text and leaves TotalBalance unchanged
                // for the next row.
                if (GARLADOR.ClsGeneral.IsNumeric(_row.Cells["Balance"].Content.ToString().Trim()) && GARLADOR.ClsGeneral.IsNumeric(_row.Cells["CashDeposit"].Content.ToString().Trim()) && GARLADOR.ClsGeneral.IsNumeric(_row.Cells["SystemCash"].Content.ToString().Trim()))
                {
                    TotalBalance = TotalBalance + Convert.ToDouble(_row.Cells["SystemCash"].Content.ToString().Trim()) - Convert.ToDouble(_row.Cells["CashDeposit"].Content.ToString().Trim());
                    _row.Cells["Balance"].Content = string.Format("{0:0.00}", TotalBalance);
                }

            }
            else
            {
                var _drv = item as System.Data.DataRowView;
                // The DataView check skips items whose source was replaced by a later generate, so
                // queued calls from an older load do not change the counter, the totals or the
                // current rows.
                if (_drv != null && _drv.DataView == dgvPayReconcile.ItemsSource)
                {
                    // Values are read before editing, and the same rules as the container branch
                    // are applied to the raw column text.
                    string _payType = Convert.ToString(_drv["PayType"]).ToLower().Trim();
                    string _sys = Convert.ToString(_drv["SystemCash"]).Trim();
                    string _dep = Convert.ToString(_drv["CashDeposit"]).Trim();
                    string _bal = Convert.ToString(_drv["Balance"]).Trim();
                    // BeginEdit and EndEdit group the SNo and Balance writes into one edit of the
                    // row.
                    _drv.BeginEdit();
                    _drv["SNo"] = count.ToString();
                    count += 1;
                    if (GARLADOR.ClsGeneral.IsNumeric(_sys) && _payType == "cash")
                        TotalSystemCash = TotalSystemCash + Convert.ToDouble(_sys);
                    if (GARLADOR.ClsGeneral.IsNumeric(_sys) && _payType == "forword")
                        TotalBalanceForword = TotalBalanceForword + Convert.ToDouble(_sys);
                    if (GARLADOR.ClsGeneral.IsNumeric(_dep))
                        TotalDepositCash = TotalDepositCash + Convert.ToDouble(_dep);
                    if (GARLADOR.ClsGeneral.IsNumeric(_bal) && GARLADOR.ClsGeneral.IsNumeric(_dep) && GARLADOR.ClsGeneral.IsNumeric(_sys))
                    {
                        TotalBalance = TotalBalance + Convert.ToDouble(_sys) - Convert.ToDouble(_dep);
                        _drv["Balance"] = string.Format("{0:0.00}", TotalBalance);
                    }
                    _drv.EndEdit();
                }
            }

            // The labels are rewritten after every row, so during the queued pass they show
            // partial totals and settle once the last row has run.
            lblSystemCash.Content = "System Cash : " + string.Format("{0:0.00}", TotalSystemCash);
            lblCashDeposit.Content = "Cash Deposit : " + string.Format("{0:0.00}", TotalDepositCash);
            lblTotalBalanceForword.Content = "Opening Balance : " + string.Format("{0:0.00}", TotalBalanceForword);
            lblBalanceInHand.Content = "In Hand : " + string.Format("{0:0.00}", TotalBalance);
        }

        private void btnPayment_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Adding or editing deposits needs right 87 at FullAccess or ReadOnly.
                if (GARLADOR.ClsGeneral.GetUserRights("87") != "FullAccess" && GARLADOR.ClsGeneral.GetUserRights("87") != "ReadOnly")
                {
                    GARLADOR.Validation.v.MsgBox("You are not Authorized. \n\r Please contact your Administrator...");
                    dtpMonth.Focus();
                    return;
                }
                // GetCheckedDetail is given the Select and Recordid columns; a blank result opens
                // the popup for a new entry, with an empty record id and type index 0.
                string checkedvalue = GARLADOR.ClsGeneral.GetCheckedDetail(dgvPayReconcile, "Select", "Recordid");
                if (checkedvalue.Trim() == "")
                {
                    PopUp.BankCashDeposit frm = new PopUp.BankCashDeposit();
                    frm.EditRecordid = "";
                    frm.cmbType.SelectedIndex = 0;
                    GARLADOR.ClsGeneral.BackGroundPopup(frm);
                }
                else
                {
                    // Each ticked row with a container opens its own edit popup in turn; rows
                    // without a container are passed over even if ticked.
                    foreach (var item in dgvPayReconcile.Items)
                    {
                        var _row = dgvPayReconcile.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;
                        if (_row != null)
                        {
                            if (Convert.ToBoolean(_row.Cells["Select"].Content) == false)
                            {
                                continue;
                            }
                            // System cash rows come from POS_Payment totals with Recordid 0, not
                            // from a POS_CashPaymentReconcile record; they are refused with a
                            // message and the loop moves on.
                            if (_row.Cells["PayType"].Content.ToString().ToLower().Trim() == "cash")
                            {
                                GARLADOR.Validation.v.MsgBox("Edit not allowed for system Cash....");
                                continue;
                            }
                            PopUp.BankCashDeposit frm = new PopUp.BankCashDeposit();

                            // The row's Recordid is handed to the popup through EditRecordid as
                            // the record to edit.
                            frm.EditRecordid = _row.Cells["Recordid"].Content.ToString().Trim();

                            // A deposit row selects Cash Deposit and prefills the amount; an
                            // opening balance row selects Cash Forword.
                            if (_row.Cells["PayType"].Content.ToString().ToLower().Trim() == "deposit")
                            {
                                frm.txtCashAmount.Text = _row.Cells["CashDeposit"].Content.ToString().Trim();
                                frm.cmbType.SelectedIndex = 1;
                            }
                            else
                                frm.cmbType.SelectedIndex = 2;

                            // Remark and date are copied from the row so the popup opens with the
                            // stored values; the date is parsed from the cell's text.
                            frm.txtRemark.Text = _row.Cells["Remark"].Content.ToString().Trim();
                            frm.dtpDepositDate.SelectedDate = Convert.ToDateTime(_row.Cells["Date"].Content.ToString());

                            // Header and button text switch the popup to its edit wording.
                            frm.lblHeader.Content = "Cash Edit";
                            frm.btnAdd.Content = "Edit";
                            GARLADOR.ClsGeneral.BackGroundPopup(frm);
                        }
                    }
                }
                // The grid is rebuilt whether or not a popup was opened, and btnGenerate_Click
                // repeats its own right 88 check before querying.
                btnGenerate_Click(sender, e);
                btnGenerate.Focus();
            }
            catch (System.Exception ex)
            {
                btnGenerate.Focus();
                GARLADOR.BLL.Errorlog.WriteError("PaymentReconcile", "btnPayment_Click", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Runs on a key event; when any row is selected, focus moves to btnPayment.
        /// </summary>
        private void dgvPayReconcile_CellClick(object sender, KeyEventArgs e)
        {
            try
            {

                if (dgvPayReconcile.SelectedIndex > -1)
                {
                    btnPayment.Focus();
                }
            }
            catch (System.Exception ex)
            {
                btnPayment.Focus();
                GARLADOR.BLL.Errorlog.WriteError("PaymentReconcile", "dgvPayReconcile_CellClick", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Makes the selected row current and leaves its Select cell as the only ticked one among
        /// realized rows. Because every realized row is cleared first, the toggle below always sets
        /// the current row to true when it has a container.
        /// </summary>
        private void dgvPayReconcile_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvPayReconcile.SelectedIndex > -1)
                {
                    dgvPayReconcile.CurrentItem = dgvPayReconcile.Items[dgvPayReconcile.SelectedIndex];
                    var _rowA = dgvPayReconcile.GetContainerFromItem(dgvPayReconcile.CurrentItem) as Xceed.Wpf.DataGrid.DataRow;

                    foreach (var item in dgvPayReconcile.Items)
                    {
                        var _row = dgvPayReconcile.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;
                        if (_row != null)
                        {
                            _row.Cells["Select"].Content = Convert.ToBoolean("False");
                        }
                    }
                    if (_rowA != null)
                    {
                        _rowA.Cells["Select"].Content = !Convert.ToBoolean(_rowA.Cells["Select"].Content);
                    }
                }
            }
            catch (System.Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("InterTransferInQueue", "dgvRecords_CellClick", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
        }
    }
}
