/*
 * Lists end-of-day cash-ledger batches (POS_CashLedger rows with description 3) in a grid, and
 * closes the current batch. GetEODData queries the batches using the type combo and date pickers,
 * and dgvsetting renames the columns. btnEOD_Click runs checks, marks the newest batch closed, and
 * gets pos_eodreport figures. It hands those figures to SendMsg and Print, then backs up the
 * database and shuts the application down. Focusing a grid row previews that batch through
 * EODDrawString, the same drawing routine used by Print. The FromTime and ToTime fields carry the
 * batch's date range from the grid handler to the drawing code.
 */
using System;
using System.Data;
using System.Windows;
using System.Data.SqlClient;
using GARLADOR.BLL;
using static GARLADOR.Validation;
using System.Drawing.Printing;
using System.Windows.Input;
using System.Windows.Forms;
using Xceed.Wpf.DataGrid;
using GARLADOR;
using System.Windows.Controls;
using GlobalData;
namespace TORLETOR
{
    public partial class EndOfDayProcess : System.Windows.Controls.UserControl
    {
        public EndOfDayProcess()
        {
            // Builds the XAML-defined controls (dtpFrom, dtpTo, cnbType, dgvRecords, btnSearch)
            // that every handler below reads.
            InitializeComponent();
        }

        /// <summary>
        /// Start and end dates printed on the receipt. The grid focus handler sets them to the
        /// selected batch's open and close times, and EODPreiview clears them after its dialog.
        /// When either is empty, EODDrawString fills it with the current date in MM/dd/yyyy form,
        /// and that value stays until the next preview clears it.
        /// </summary>
        string FromTime = "";
        string ToTime = "";
        /// <summary>
        /// Plain-text copy of the receipt. EODDrawString empties it and rebuilds it on every page
        /// it draws, using tabs where the printout uses pixel positions.
        /// </summary>
        string MailMessage = "";
        /// <summary>
        /// On load, both pickers start at the application's current date and the type combo starts
        /// at index 0 (open batches, any date). Ismsg is true so an empty result pops a message,
        /// whereas the Search button passes false and only clears the grid.
        /// </summary>
        private void EODReport_Load(object sender, RoutedEventArgs e)
        {
            dtpFrom.SelectedDate = GlobalVariables.CurrentDate;
            dtpTo.SelectedDate = GlobalVariables.CurrentDate;
            cnbType.SelectedIndex = 0;
            GetEODData(true);
            dtpFrom.Focus();
        }

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            GetEODData(false);
        }

        /// <summary>
        /// Builds one SELECT over description-3 ledger rows, left-joined to rx_user so the
        /// creator's name appears even when no user row matches. It appends a filter chosen by the
        /// combo index and binds the result, passed through ClsGeneral.modifyTable, to the grid.
        /// Ismsg only decides whether an empty result shows a message. Any exception is shown and
        /// logged, and the grid keeps its previous contents.
        /// </summary>
        private void GetEODData(bool Ismsg)
        {
            string sql = "";
            try
            {
                // The raw dailybatchopendate and dailybatchcloseddate columns stay in the result,
                // even though dgvsetting hides them, because dgvRecords_GotFocus reads them to
                // choose the preview range. IsDailyBatchClose maps NULL or 0 to 'N', and 'View' is
                // a constant text column.
                sql = "select row_number() over(order by POS_CashLedger.recordid desc) as 'SNo',"
                        + "upper(ComputerId) as 'ComputerId',dailybatchopendate, dailybatchcloseddate,Credit as 'Opening Amount',"
                        + "convert(varchar(50),dailybatchopendate,101)as 'Open Date', convert(varchar(50),dailybatchopendate,108)as 'Open Time',"
                        + "convert(varchar(50),dailybatchcloseddate,101)as 'Close Date', convert(varchar(50),dailybatchcloseddate,108)as 'Close Time',"
                        + "upper(ltrim(rtrim(rx_user.FirstName + ', ' + rx_user.LastName))) as 'RPH', "
                        + "case isnull(IsDailyBatchClosed,0) when 1 then 'Y' else 'N' end as IsDailyBatchClose, 'EOD History' as 'View' "
                        + "from POS_CashLedger  left join rx_user on rx_user.recordid=POS_CashLedger.CreatedBy where description=3 ";

                string wherestr = "";
                // Index 0 shows open batches (flag NULL or 0) and ignores the pickers. Any index
                // other than 0, 1 or 2 adds no filter at all.
                if (cnbType.SelectedIndex == 0)
                {
                    wherestr = wherestr + " and isnull(IsDailyBatchClosed,0)=0 ";
                }
                else if (cnbType.SelectedIndex == 1)
                {
                    // Index 1 shows closed batches whose open date lies in the picked range.
                    // Converting through style 101 drops the time, so a batch opened late in the
                    // evening of the To day still matches. If a picker has no date,
                    // SelectedDate.Value throws and the catch below reports it.
                    wherestr = wherestr + " and isnull(IsDailyBatchClosed,0)=1 and (convert(datetime,convert(varchar(50),dailybatchopendate,101)) "
                             + "between convert(datetime,'" + dtpFrom.SelectedDate.Value.ToString("MM/dd/yyyy") + "') and convert(datetime,'" + dtpTo.SelectedDate.Value.ToString("MM/dd/yyyy") + "')) ";
                }
                else if (cnbType.SelectedIndex == 2)
                {
                    // Index 2 applies the same open-date range whether the batch is open or
                    // closed.
                    wherestr = wherestr + " and (convert(datetime,convert(varchar(50),dailybatchopendate,101)) "
                             + "between convert(datetime,'" + dtpFrom.SelectedDate.Value.ToString("MM/dd/yyyy") + "') and convert(datetime,'" + dtpTo.SelectedDate.Value.ToString("MM/dd/yyyy") + "')) ";
                }

                // Sorting by recordid descending matches the ROW_NUMBER ordering, so SNo 1 is
                // always the newest batch.
                DataTable dt = DB.GetData(sql + wherestr + " order by POS_CashLedger.recordid desc");
                if (dt.Rows.Count > 0)
                {
                    // dgvsetting runs only after binding, because it addresses columns by the
                    // aliases the query produced.
                    dgvRecords.ItemsSource = ClsGeneral.modifyTable(dt, false).DefaultView;
                    dgvsetting();
                }
                else
                {
                    if(Ismsg)v.MsgBox("No Record found....");
                    dgvRecords.ItemsSource = null;
                }

                dtpFrom.Focus();
            }
            catch (Exception exp)
            {
                v.MsgBox(exp.Message);
                Errorlog.WriteError("EODReport", "GetEODData", exp.Message, exp.StackTrace);
            }
        }
        /// <summary>
        /// Hides the raw datetime columns and retitles the others. Every name used here must match
        /// an alias in GetEODData's query. ClsGeneral.gridsetting is applied last, after the titles
        /// are set.
        /// </summary>
        private void dgvsetting()
        {
            dgvRecords.Columns["dailybatchopendate"].Visible = false;
            dgvRecords.Columns["dailybatchcloseddate"].Visible = false;
            dgvRecords.Columns["SNo"].Title = "";
            dgvRecords.Columns["ComputerId"].Title = "Computer";
            dgvRecords.Columns["Opening Amount"].Title = "OpeningAmt";          
            dgvRecords.Columns["RPH"].Title = "User";
            dgvRecords.Columns["Open Date"].Title = "OpeningDate";
            dgvRecords.Columns["Close Date"].Title = "ClosingDate";
            dgvRecords.Columns["Open Time"].Title = "OpeningTime";
            dgvRecords.Columns["Close Time"].Title = "ClosingTime";
            dgvRecords.Columns["IsDailyBatchClose"].Title = "Closed";
            dgvRecords.Columns["View"].Title = "";
            ClsGeneral.gridsetting(dgvRecords);
        }
        /// <summary>
        /// Closes the day in a fixed order: rights check, printer check, hold-bill check,
        /// confirmation, already-closed check, ledger update, report fetch, SMS, print, backup,
        /// shutdown. Any return before the shutdown still passes through the finally block, which
        /// restores the arrow cursor.
        /// </summary>
        private void btnEOD_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                // Rights code "85" must come back as exactly "FullAccess" or "ReadOnly". Any other
                // value, including an empty one, stops before anything is read or written.
                string VRights = ClsGeneral.GetUserRights("85");
                if (VRights != "FullAccess" && VRights != "ReadOnly")
                {
                    v.MsgBox("You are not Authorized. \n\r Please contact your Administrator...");
                    dtpFrom.Focus();
                    return;
                }

                // The printer is checked before the batch is touched, so a missing printer never
                // leaves a closed batch without a receipt.
                if (GlobalData.GlobalVariables.BillReceiptPrinter.Trim() == "")
                {
                    v.MsgBox("Invalid Bill Printer...");
                    return;
                }

                // Errors in the hold-bill count, the confirmation or the already-closed check are
                // caught and discarded here, so control then continues to the closing block below.
                try
                {
                    // Counts distinct on-hold bill numbers. Any non-zero count, e.g. "2", blocks
                    // closing and shows that count.
                    string sql = "SELECT COUNT(DISTINCT BillNo) AS Count FROM POS_OnHoldBillDetail";
                    DataTable dt = new DataTable();
                    dt = GARLADOR.BLL.DB.GetData(sql);
                    if (dt.Rows.Count > 0)
                    {
                        if (ClsGeneral.IsNonZeroNumeric(dt.Rows[0]["Count"].ToString().Trim()))
                        {
                            v.MsgBox("Batch can not be closed.\r\n\r\nSince ( " + dt.Rows[0]["Count"].ToString().Trim() + " ) Bills On Hold.\r\n\r\nFirst Complete All Hold Bills....");
                            return;
                        }
                    }

                    // Answering No ends the handler with nothing changed. The prompt shows the
                    // date as dd/MM/yyyy, unlike the MM/dd/yyyy used in the queries.
                    if (v.MsgBoxWarningYesNo("Do you want to close, Daily Transaction for date # " + GlobalData.GlobalVariables.CurrentDate.ToString("dd/MM/yyyy")) == System.Windows.Forms.DialogResult.No) return;

                    this.Cursor = System.Windows.Input.Cursors.Wait;
                    DataTable dtnew = new DataTable();
                    // Only the newest description-3 row is checked. If its IsDailyBatchClosed
                    // reads "1", closing stops with a message. An error while reading that field
                    // is swallowed, and closing continues.
                    dtnew = GARLADOR.BLL.DB.GetData("Select top 1 * from POS_CashLedger where [description]='3' order by recordid desc ");
                    if (dtnew.Rows.Count > 0)
                    {
                        
                        try
                        {
                            if (GlobalData.GlobalVariables.GetDataField(dtnew, "IsDailyBatchClosed", 0) == "1")
                            {
                                v.MsgBox("Daily Transaction Batch already closed.!!");
                                return;
                            }
                        }
                        catch { }
                    }
                }
                catch
                {
                }


                try
                {
                    DataTable dt = new DataTable();
                    // Re-reads the newest description-3 row, because the variables from the check
                    // above are out of scope here. If no row exists, the handler returns before
                    // the backup and the shutdown.
                    dt = GARLADOR.BLL.DB.GetData("Select top 1 * from POS_CashLedger where [description]='3' order by recordid desc ");
                    if (dt.Rows.Count > 0)
                    {
                        // GetData is used to run the UPDATE. It stamps the row with the server's
                        // getdate() and sets the closed flag, using the RecordID read just above.
                        GARLADOR.BLL.DB.GetData("update POS_CashLedger set DailyBatchClosedDate=getdate(),"
                            + "IsDailyBatchClosed = 1 where recordid=" + GlobalData.GlobalVariables.GetDataField(dt, "RecordID", 0));

                        DataTable dte = new DataTable();
                        dte = GARLADOR.BLL.DB.GetData("select top 1 dailybatchopendate,isnull(dailybatchcloseddate,getdate()) as 'dailybatchcloseddate' FROM POS_CashLedger where [description]=3 order by recordid desc");
                        string batchopendate = dte.Rows[0]["dailybatchopendate"].ToString().Trim();
                        string batchcloseddate = dte.Rows[0]["dailybatchcloseddate"].ToString().Trim();

                        DataTable dtPrint = new DataTable();
                        // Runs the pos_eodreport procedure with @Computer set to this machine's
                        // name. The same table feeds both SendMsg and Print.
                        dtPrint = GARLADOR.BLL.DB.GetData("pos_eodreport", "@Computer", GlobalData.GlobalVariables.ComputerName);
                        try
                        {
                            // SendMsg failures are ignored here so that the receipt still prints.
                            SendMsg(dtPrint);
                        }
                        catch { }
                        Print(dtPrint);

                    }
                    else
                    {
                        return;
                    }
                }

                catch (Exception exp)
                {
                    // Failures anywhere in closing or printing are only logged, so the flow still
                    // goes on to the backup message and the shutdown.
                    Errorlog.WriteError("EODReport", "btnEOD_Click  - Print(dtPrint)", exp.Message, exp.StackTrace);
                }

                v.MsgBox("Automatic Backup Started....");

                this.Cursor = System.Windows.Input.Cursors.Wait;
                try
                {
                    // A failed backup is told and logged; the batch is closed, so the program
                    // still ends below.
                    ClsGeneral.BackupDatabase(GlobalVariables.DataBaseBackupPath);
                }
                catch (Exception exp)
                {
                    v.MsgBox(exp.Message);
                    Errorlog.WriteError("EODReport", "btnEOD_Click - BackupDatabase", exp.Message, exp.StackTrace);
                }
                this.Cursor = System.Windows.Input.Cursors.Arrow;
                // The message box blocks until it is dismissed, and only then does Shutdown end
                // the whole application.
                v.MsgBox("Daily Transaction Batch closed....\r\n\r\n AdvancedRx is now closing....");
                System.Windows.Application.Current.Shutdown();
            }
            catch (Exception exp)
            {
                v.MsgBox(exp.Message);
                Errorlog.WriteError("EODReport", "btnEOD_Click", exp.Message, exp.StackTrace);
            }
            finally
            {
                // Runs on every path, including the early returns after the wait cursor was set.
                this.Cursor = System.Windows.Input.Cursors.Arrow;
                dtpFrom.Focus();
            }
        }


        /// <summary>
        /// Builds a one-line summary from the first row of the EOD report and the first row of
        /// StoreSetting. It passes the summary to ClsGeneral.SendSMS only when EODMobileNo is
        /// exactly 10 characters long. Any error, such as a missing column, an empty table or a
        /// non-numeric amount, is swallowed by the outer catch, so nothing reaches the caller.
        /// </summary>
        private void SendMsg(DataTable dtEOD)
        {
            try
            {
                DataTable dt = new DataTable();
                dt = GARLADOR.BLL.DB.GetData("select * from StoreSetting");
                if (dt != null) { if (dt.Rows.Count > 0)
                    {
                        
                        double totalcash = Convert.ToDouble(dtEOD.Rows[0]["TotalTodayCash"].ToString());
                        double totalcc = Convert.ToDouble(dtEOD.Rows[0]["totaltodayCC"].ToString());
                        double TotalCheque = Convert.ToDouble(dtEOD.Rows[0]["TotalCheque"].ToString());
                        double TotalCoupon = Convert.ToDouble(dtEOD.Rows[0]["TotalCoupon"].ToString());
                        // The MTD figures may carry " Cr" or " Dr" suffixes, which are stripped
                        // before conversion, so they are always added. For example, "1500.00 Cr",
                        // "200.00" and "300.00 Dr" give 2000.
                        double TotalMTD = Convert.ToDouble(dtEOD.Rows[0]["MTDTotalCash"].ToString().Replace(" Cr", "").Replace(" Dr", "")) + Convert.ToDouble(dtEOD.Rows[0]["MTDTotalCheque"].ToString().Replace(" Cr", "").Replace(" Dr", "")) + Convert.ToDouble(dtEOD.Rows[0]["MTDTotalCC"].ToString().Replace(" Cr", "").Replace(" Dr", ""));
                        double TotalOtherAmt = 0;
                        // "Oth" in the message is cheque plus coupon. Delivery-pending amounts are
                        // not part of it.
                        TotalOtherAmt = TotalCheque + TotalCoupon;

                        double TotalMTDPurchase = 0;
                        double TotalDailyPurchase = 0;

                        DataTable dtMTDPurchase = new DataTable();
                        // Calls RXP_GetMTDPurchase with an empty parameter name and value. If it
                        // returns no rows, both purchase figures stay 0 in the message.
                        dtMTDPurchase = GARLADOR.BLL.DB.GetData("RXP_GetMTDPurchase", "","");
                        if (dtMTDPurchase.Rows.Count > 0)
                        {
                            TotalDailyPurchase = Convert.ToDouble(dtMTDPurchase.Rows[0]["DailyPurchase"].ToString());
                            TotalMTDPurchase= Convert.ToDouble(dtMTDPurchase.Rows[0]["MTDPurchase"].ToString());
                        }


                        string body = dtEOD.Rows[0]["Name"].ToString() + "\r\n Date : " + GlobalData.GlobalVariables.CurrentDate + " Ca: " + totalcash + " CC: " + totalcc + " Oth: " + TotalOtherAmt + " MTD : " + TotalMTD
                            + " DPur: " + TotalDailyPurchase + " MTDPur: " + TotalMTDPurchase;
                        bool msgSend = false;
                        // A 10-character length already excludes the empty string. Any other
                        // length skips sending without a message.
                        if (dt.Rows[0]["EODMobileNo"].ToString() != "" && dt.Rows[0]["EODMobileNo"].ToString().Length == 10)
                        {
                            ClsGeneral.SendSMS(dt.Rows[0]["EODMobileNo"].ToString(), "EOD :" + dtEOD.Rows[0]["Name"].ToString(), body, ref msgSend);

                        }
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Closes the view by removing itself from its parent's Children, so the control must be
        /// hosted directly inside a Grid.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            ((this.Parent as System.Windows.Controls.Grid)).Children.Remove(this);
        }

       
        #region CreatePrintData

        /// <summary>
        /// Prints one page of the EOD receipt to the configured bill printer. The PrintPage handler
        /// never sets HasMorePages, so everything EODDrawString draws must fit on that single page.
        /// Print errors are shown to the user and not rethrown, so btnEOD_Click carries on to the
        /// backup.
        /// </summary>
        public void Print(DataTable dtPrint)
        {
            if (GlobalData.GlobalVariables.BillReceiptPrinter != "")
            {
                PrintDocument p = new PrintDocument();
                p.PrintPage += (sender1, e) =>
                {
                    EODDrawString(e, dtPrint);
                };

                p.PrinterSettings.PrinterName = GlobalData.GlobalVariables.BillReceiptPrinter;

                try { p.Print(); }
                catch (Exception ex) { v.MsgBox(ex.Message); }
            }
        }

        /// <summary>
        /// Every receipt line goes through here in 10pt black Times New Roman. A string containing
        /// "\r\n" lays out downward from Y, so a leading newline pushes the text one line below Y.
        /// </summary>
        private void drawStringDoc(PrintPageEventArgs e, string str, float X, float Y)
        {
            e.Graphics.DrawString(str, new System.Drawing.Font("Times New Roman", 10), new System.Drawing.SolidBrush(System.Drawing.Color.Black), X, Y);
        }

        /// <summary>
        /// Right-aligns an amount by choosing its left X from its trimmed length, and ignores the x
        /// argument. Lengths 1 to 3 step by 4 units and lengths 4 to 11 step by 7. For example,
        /// "1250.50" (7 chars) starts at 197 and "45" starts at 229. Anything 12 or longer starts
        /// at 163. The untrimmed string is drawn.
        /// </summary>
        private void AlignAmount(PrintPageEventArgs e, string amount, int x, int y)
        {
            int l = 0;
            l = amount.Trim().Length;

            if (l == 1)
            {
                drawStringDoc(e, amount, 233, y);
            }
            else if (l == 2)
            {
                drawStringDoc(e, amount, 229, y);
            }
            else if (l == 3)
            {
                drawStringDoc(e, amount, 225, y);
            }
            else if (l == 4)
            {
                drawStringDoc(e, amount, 218, y);
            }
            else if (l == 5)
            {
                drawStringDoc(e, amount, 211, y);
            }
            else if (l == 6)
            {
                drawStringDoc(e, amount, 204, y);
            }
            else if (l == 7)
            {
                drawStringDoc(e, amount, 197, y);
            }
            else if (l == 8)
            {
                drawStringDoc(e, amount, 190, y);
            }
            else if (l == 9)
            {
                drawStringDoc(e, amount, 183, y);
            }
            else if (l == 10)
            {
                drawStringDoc(e, amount, 176, y);
            }
            else if (l == 11)
            {
                drawStringDoc(e, amount, 169, y);
            }
            else
            {
                drawStringDoc(e, amount, 163, y);
            }

        }

        /// <summary>
        /// Lays out the receipt at fixed y positions: header, sales count, tender summary, daily
        /// totals, total sale and MTD totals. Each label starts with "\r\n" and is drawn a little
        /// above its amount's y, so the label's visible line lines up with the amount drawn by
        /// AlignAmount. Nothing is drawn when dtPrint has no rows. Both Print and EODPreiview call
        /// it for each page.
        /// </summary>
        private void EODDrawString(PrintPageEventArgs e, DataTable dtPrint)
        {
            DateTime dt = ClsGeneral.ServerDate();
            decimal totalcash;
            totalcash = 0;
            MailMessage = "";
            string startdate = dt.Date.ToString("MM/dd/yyyy");
            if (dtPrint.Rows.Count != 0)
            {
                totalcash = Convert.ToDecimal(dtPrint.Rows[0]["TotalOTCAmt"].ToString()) + Convert.ToDecimal(dtPrint.Rows[0]["TotalOTCAmtRet"].ToString());

                // Fills empty range fields with today's date. A preview started from the grid sets
                // FromTime, but ToTime stays empty for an open batch, so it falls back to today.
                if (FromTime.Trim() == "") { FromTime = GlobalData.GlobalVariables.CurrentDate.ToString("MM/dd/yyyy"); }
                if (ToTime.Trim() == "") { ToTime = GlobalData.GlobalVariables.CurrentDate.ToString("MM/dd/yyyy"); }
                string CombineStr = "";

                int y = 5;
                CombineStr = "\r\n" + dtPrint.Rows[0]["Name"].ToString().PadLeft(35) + "\r\n\r\n" + "  Close Out for Register".ToUpper().PadLeft(35) + "\r\n=================================";
                CombineStr += "\r\n  Report Date" + GlobalData.GlobalVariables.CurrentDate.ToString("ddd,  MMM  d  yyyy").PadLeft(36);
                CombineStr += "\r\n  Report Time" + GlobalData.GlobalVariables.CurrentDate.ToString("HH:mm:ss tt").PadLeft(38);
                CombineStr += "\r\n=================================";
                // FromTime and ToTime may be MM/dd/yyyy text or a grid cell's DateTime text. Both
                // go through Convert.ToDateTime with the current culture and are reprinted as
                // dd-MM-yyyy.
                CombineStr += "\r\n  Start Date" + Convert.ToDateTime(FromTime).ToString("dd-MM-yyyy").PadLeft(43);
                CombineStr += "\r\n  End Date " + Convert.ToDateTime(ToTime).ToString("dd-MM-yyyy").PadLeft(43);

                CombineStr += "\r\n=================================";
                CombineStr += "\r\n" + "SALES SUMMARY".PadLeft(30) + "\r\n=================================";
                MailMessage = CombineStr;
                drawStringDoc(e, CombineStr, 0, y);
                // The header block takes up to y 220. The bill count is then drawn right-aligned
                // at that y.
                y = 220;

                CombineStr = "\r\n  Total No Of Bill ";
                MailMessage = MailMessage + "\r\n" + CombineStr;
                drawStringDoc(e, CombineStr, 0, y - 18);
                CombineStr = dtPrint.Rows[0]["CountOTC"].ToString().Trim();
                MailMessage = MailMessage + "\t" + CombineStr;
                AlignAmount(e, CombineStr.Trim(), 180, y);
                y = 200; 
                // The result is 260, the top of the tender summary header.
                y = y + 60;

                CombineStr = "\r\n=================================";
                CombineStr += "\r\n" + "TENDER SUMMARY".PadLeft(30) + "\r\n=================================";

                drawStringDoc(e, CombineStr, 0, y);
                MailMessage += CombineStr;
                y = y + 80;

                // Two leading newlines plus the -35 offset place this label level with the
                // opening-balance amount drawn at the new y.
                CombineStr = "\r\n\r\n  Opening Balance (+)";
                MailMessage = MailMessage + "\r\n" + CombineStr;
                drawStringDoc(e, CombineStr, 0, y - 35);
                CombineStr = dtPrint.Rows[0]["TotalOpeningBalance"].ToString().Trim();
                MailMessage = MailMessage + "\t" + CombineStr;
                AlignAmount(e, CombineStr, 180, y);

                y = y + 25;

                CombineStr = "\r\n  Cash (+)";
                MailMessage = MailMessage + "\r\n" + CombineStr;
                drawStringDoc(e, CombineStr, 0, y - 17);
                CombineStr = dtPrint.Rows[0]["TotalCash"].ToString().Trim();
                MailMessage = MailMessage + "\t\t" + CombineStr;
                AlignAmount(e, CombineStr, 180, y);

                y = y + 25;


                CombineStr = "\r\n  Credit Card (+)";
                MailMessage = MailMessage + "\r\n" + CombineStr;
                drawStringDoc(e, CombineStr, 0, y - 15);
                CombineStr = dtPrint.Rows[0]["TotalCC"].ToString().Trim();
                MailMessage = MailMessage + "\t" + CombineStr;
                AlignAmount(e, CombineStr, 180, y);

                y = y + 25;

                CombineStr = "\r\n  Cheque (+)";
                MailMessage = MailMessage + "\r\n" + CombineStr;
                drawStringDoc(e, CombineStr, 0, y - 14);
                CombineStr = dtPrint.Rows[0]["TotalCheque"].ToString().Trim();
                MailMessage = MailMessage + "\t\t" + CombineStr;
                AlignAmount(e, CombineStr, 180, y);

                y = y + 25;

                CombineStr = "\r\n  Coupon (+)";
                MailMessage = MailMessage + "\r\n" + CombineStr;
                drawStringDoc(e, CombineStr, 0, y - 14);
                CombineStr = dtPrint.Rows[0]["TotalCoupon"].ToString().Trim();
                MailMessage = MailMessage + "\t\t" + CombineStr;
                AlignAmount(e, CombineStr, 180, y);

                y = y + 30;

                CombineStr = "\r\n  Delivery Pending (+)";
                MailMessage = MailMessage + "\r\n" + CombineStr;
                drawStringDoc(e, CombineStr, 0, y - 17);
                CombineStr = dtPrint.Rows[0]["TotalDeliveryPending"].ToString().Trim();
                MailMessage = MailMessage + "\t" + CombineStr;
                AlignAmount(e, CombineStr, 180, y);

                y = y + 5;

                CombineStr = "\r\n=================================";
                MailMessage = MailMessage + "\r\n" + CombineStr;
                drawStringDoc(e, CombineStr, 0, y);

                y = y + 20;
                CombineStr = "\r\n" + "TOTAL SALE SUMMARY".PadLeft(30) + "\r\n=================================";
                drawStringDoc(e, CombineStr, 0, y);
                MailMessage += CombineStr;
                    y = y + 50;
                    CombineStr = "\r\n  Total Cash (+)";
                    MailMessage = MailMessage + "\r\n" + CombineStr;
                drawStringDoc(e, CombineStr, 0, y - 18);
                    CombineStr = dtPrint.Rows[0]["TotalTodayCash"].ToString().Trim();
                MailMessage = MailMessage + "\t\t" + CombineStr;
                    AlignAmount(e, CombineStr, 180, y);

                y = y + 30;
                CombineStr = "\r\n  Total Credit Card (+)";
                MailMessage = MailMessage + "\r\n" + CombineStr;
                drawStringDoc(e, CombineStr, 0, y - 18);
                    CombineStr = dtPrint.Rows[0]["TotalTodayCC"].ToString().Trim();
                MailMessage = MailMessage + "\t" + CombineStr;
                AlignAmount(e, CombineStr, 180, y);
                y = y + 5;
                CombineStr = "\r\n=================================";
                MailMessage = MailMessage + "\r\n" + CombineStr;
                drawStringDoc(e, CombineStr, 0, y);

                    y = y + 40;
                    CombineStr = "\r\n  TOTAL SALE  : ";
                MailMessage = MailMessage + "\r\n" + CombineStr;
                drawStringDoc(e, CombineStr, 0, y - 18);
                    // TOTAL SALE is recomputed from five tender columns and formatted to two
                    // decimals. For example, cash 100, card 50.5, cheque 0, coupon 0 and delivery
                    // pending 20 print as "170.50". Each column must parse as a number, or the
                    // conversion throws.
                    CombineStr = string.Format("{0:0.00}",(Convert.ToDouble(dtPrint.Rows[0]["TotalCash"].ToString().Trim()) + Convert.ToDouble(dtPrint.Rows[0]["TotalCC"].ToString().Trim()) + Convert.ToDouble(dtPrint.Rows[0]["TotalCheque"].ToString().Trim()) + Convert.ToDouble(dtPrint.Rows[0]["TotalCoupon"].ToString().Trim())
                    + Convert.ToDouble(dtPrint.Rows[0]["TotalDeliveryPending"].ToString().Trim())));
                MailMessage = MailMessage + "\t\t" + CombineStr;
                AlignAmount(e, CombineStr, 180, y);
                    y = y + 5;
                    CombineStr = "\r\n=================================";
                MailMessage = MailMessage + "\r\n" + CombineStr;
                drawStringDoc(e, CombineStr, 0, y);

                y = y + 40;
                    CombineStr = "\r\n  MTD Cash (+)";
                MailMessage = MailMessage + "\r\n" + CombineStr;
                drawStringDoc(e, CombineStr, 0, y - 18);
                    CombineStr = dtPrint.Rows[0]["MTDTotalCash"].ToString().Trim();
                MailMessage = MailMessage + "\t\t" + CombineStr;
                AlignAmount(e, CombineStr, 180, y);

                    y = y + 30;
                    CombineStr = "\r\n  MTD Credit Card (+)";
                MailMessage = MailMessage + "\r\n" + CombineStr;
                drawStringDoc(e, CombineStr, 0, y - 18);
                    CombineStr = dtPrint.Rows[0]["MTDTotalCC"].ToString().Trim();
                MailMessage = MailMessage + "\t" + CombineStr;
                AlignAmount(e, CombineStr, 180, y);

                y = y + 10;
                CombineStr = "\r\n=================================";
                MailMessage = MailMessage + "\r\n" + CombineStr;
                drawStringDoc(e, CombineStr, 0, y);

                y = y + 40;
                    CombineStr = "\r\n  Grand MTD Total (+)";
                MailMessage = MailMessage + "\r\n" + CombineStr;
                drawStringDoc(e, CombineStr, 0, y - 20);
                    // Grand MTD adds cash, cheque and card after stripping " Cr"/" Dr". " Cr" is
                    // then always appended, so "1000.00 Cr", "250.00" and "50.00 Dr" print
                    // "1300.00 Cr". That 10-character string is placed at 176 by AlignAmount.
                    totalcash = Convert.ToDecimal(dtPrint.Rows[0]["MTDTotalCash"].ToString().Replace(" Cr", "").Replace(" Dr", "")) + Convert.ToDecimal(dtPrint.Rows[0]["MTDTotalCheque"].ToString().Replace(" Cr", "").Replace(" Dr", "")) + Convert.ToDecimal(dtPrint.Rows[0]["MTDTotalCC"].ToString().Replace(" Cr", "").Replace(" Dr", ""));
                    CombineStr = string.Format("{0:0.00}", totalcash);
                MailMessage = MailMessage + "\t" + CombineStr + " Cr";
                AlignAmount(e, CombineStr + " Cr", 180, y);
                y = y + 5;
                CombineStr = "\r\n=================================";
                MailMessage = MailMessage + "\r\n" + CombineStr;
                drawStringDoc(e, CombineStr, 0, y);
            }
        }

        #endregion CreatePrintData

        /// <summary>
        /// Makes the grid's CurrentItem follow the selected index when a key event fires. Nothing
        /// happens when there is no selection (-1).
        /// </summary>
        private void dgvRecords_CellClick(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (dgvRecords.SelectedIndex > -1)
            {
                dgvRecords.CurrentItem = dgvRecords.Items[dgvRecords.SelectedIndex];
                Xceed.Wpf.DataGrid.DataRow dr = dgvRecords.GetContainerFromItem(dgvRecords.CurrentItem) as Xceed.Wpf.DataGrid.DataRow;
            }
        }

        /// <summary>
        /// Fetches the batch's history through RxPOSOpeningBalence.GetEODHistoryData and shows it
        /// in a print preview drawn by EODDrawString. An open batch's close time reaches here as an
        /// empty string and is replaced with the current date. FromTime and ToTime are cleared only
        /// after the dialog closes normally, so a later print falls back to today's date.
        /// </summary>
        private void EODPreiview(string FromDate, string ToDate, string ComputerName)
        {
            RxPOSOpeningBalence objOpeningBal = new RxPOSOpeningBalence();
            if (ToDate == "") { ToDate = GlobalVariables.CurrentDate.ToString(); }
            DataTable dtPrint = objOpeningBal.GetEODHistoryData(FromDate, ToDate, ComputerName);
            try
            {
                PrintDocument pd = new PrintDocument();
                PrintPreviewDialog ppd = new PrintPreviewDialog();
                pd.PrintPage += (sender, e) =>
                {
                    EODDrawString(e, dtPrint);
                };

                ppd.Height = 650;
                ppd.Width = 50;
                ppd.Document = pd;
                // A zoom of 1 shows the page at 100%.
                ppd.PrintPreviewControl.Zoom = 1;
                ppd.ShowDialog();
                // The document is disposed only after the modal dialog returns, because the dialog
                // renders it while it is open.
                pd.Dispose();
                FromTime = "";
                ToTime = "";
            }
            catch (Exception exp)
            {
                btnSearch.Focus(); 
                v.MsgBox(exp.Message);
                Errorlog.WriteError("EODReport", "EODPreiview", exp.Message, exp.StackTrace);
            }
        }
        /// <summary>
        /// When the grid gains focus with a row selected, it clears the Select cell on every
        /// realized row and toggles it on the current row. It then copies the row's hidden open and
        /// close times into FromTime and ToTime and previews that computer's batch. Rows with no
        /// realized container are skipped. Any error is logged, shown, and focus moves back to the
        /// From picker.
        /// </summary>
        private void dgvRecords_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvRecords.SelectedIndex > -1)
                {
                    dgvRecords.CurrentItem = dgvRecords.Items[dgvRecords.SelectedIndex];
                    Xceed.Wpf.DataGrid.DataRow currentRow = dgvRecords.GetContainerFromItem(dgvRecords.CurrentItem) as Xceed.Wpf.DataGrid.DataRow;
                  
                    foreach (var item in dgvRecords.Items)
                    {
                        Xceed.Wpf.DataGrid.DataRow drow = dgvRecords.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;
                        if (drow != null)
                        {
                            ((ContentControl)drow.Cells["Select"]).Content = Convert.ToBoolean("False");
                        }
                    }

                    if (currentRow != null)
                    {
                        ((ContentControl)currentRow.Cells["Select"]).Content = !Convert.ToBoolean(((ContentControl)currentRow.Cells["Select"]).Content);
                        // These hidden cells hold the raw datetimes from the query. ToString on an
                        // open batch's missing close time gives an empty string, which EODPreiview
                        // and EODDrawString both replace with today's date.
                        FromTime = ((ContentControl)currentRow.Cells["dailybatchopendate"]).Content.ToString();
                        ToTime = ((ContentControl)currentRow.Cells["dailybatchcloseddate"]).Content.ToString();
                        EODPreiview(FromTime, ToTime, ((ContentControl)currentRow.Cells["ComputerId"]).Content.ToString().ToUpper().Trim());
                    }
                }
            }

            catch (Exception exp)
            {
                dtpFrom.Focus();
                Errorlog.WriteError("InterTransferInQueue", "dgvRecords_CellClick", exp.Message, exp.StackTrace);
                v.MsgBox(exp.Message);
            }
        }

    }
}
