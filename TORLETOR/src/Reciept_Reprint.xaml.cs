/*
 * Lets the user find past point-of-sale bills and reprint or preview their receipts. On load both
 * date pickers are set to the current date and a search runs. getdata chooses one of three queries
 * (by bill record id, by item within a date range, or by date range alone) and binds the result to
 * dgvSearch. dgvWidthSetting then retitles and hides columns and queues DoRow for each row. Print
 * and Preview walk the grid rows, act on those with Select ticked, write a UserTrack row, and pass
 * the bill to SalesPayment.GetBillRecieptReprint. GetBill separately builds a plain-text receipt
 * from a DataSet, using the fields total and strcount as scratch state, and Print can send such
 * text to a named printer.
 */
using GARLADOR;
using GARLADOR.BLL;
using static GARLADOR.Validation;
using TORLETOR.POS;
using Microsoft.CSharp.RuntimeBinder;
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Data;
using System.Diagnostics;
using System.Drawing.Printing;
using System.IO.Ports;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Xceed.Wpf.DataGrid;
using System.Windows.Controls.Primitives;
using TORLETOR.Controls;
using Xceed.Wpf.DataGrid.Converters;
using System.Windows.Markup;
using DataRow = Xceed.Wpf.DataGrid.DataRow;

namespace TORLETOR
{
    /// <summary>
    /// Interaction logic for Reciept_Reprint.xaml
    /// </summary>
    public partial class Reciept_Reprint : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Created fresh in the one-argument GetBill overload, which uses it only to fetch the
        /// bill's DataSet.
        /// </summary>
        POSParent obj_Parent;
        DataTable dt = null;
        /// <summary>
        /// Replaced with a new SalesPayment for each selected bill in btnPrint_Click and
        /// btnPreview_Click, just before the reprint call.
        /// </summary>
        POS.SalesPayment objPayment;
        int paidcashcounter = 0;
        string queryReprint = "";
        /// <summary>
        /// Holds the last receipt text GetBill built; each non-empty bill overwrites it before it
        /// is returned.
        /// </summary>
        string StrPrint = "";
        /// <summary>
        /// Scratch text for GetBill's item lines; it is cleared at the start of every call so an
        /// earlier bill's lines are not carried into the next receipt.
        /// </summary>
        string strcount = "";
        /// <summary>
        /// Running sum of TotalAmount for GetBill, reset to zero at the start of each call.
        /// </summary>
        double total = 0;
        public Reciept_Reprint()

        {
            InitializeComponent();
        }

        private void ReprintReceipt_Load(object sender, RoutedEventArgs e)

        {
            try
            {
                // Both ends of the range default to the same day, so unless a bill number is
                // already typed, the first search lists only bills created on
                // GlobalVariables.CurrentDate.
                dtpFrom.SelectedDate = GlobalData.GlobalVariables.CurrentDate;
                dtpTo.SelectedDate = GlobalData.GlobalVariables.CurrentDate;

                // Runs the search at load with the message flag set, so a day with no bills shows
                // the not-found box.
                btnGenerate_Click(sender, e);

            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("ReprintReceipt", "ReprintReceipt_Load", ex.Message, ex.StackTrace);
            }
            finally
            {
            }

        }

        /// <summary>
        /// Fetches the bill's lines through a new POSParent and formats them as an ordinary sale,
        /// with no type heading.
        /// </summary>
        public string GetBill(string BillNo)
        {
            obj_Parent = new GARLADOR.BLL.POSParent();
            return GetBill(BillNo, obj_Parent.GetBillData(BillNo), "");
        }

        /// <summary>
        /// The receipt of BillNo from the lines in ds (the columns of POS_GetBill, which
        /// POS_GetBillReturn returns too); a Type such as "RETURN" is printed above the bill number.
        /// </summary>
        public string GetBill(string BillNo, DataSet ds, string Type)
        {
            try
            {

                DataTable dtMedicineChart;
                string itemNameLength = string.Empty;
                total = 0;
                strcount = "";
                // An empty first table yields an empty string instead of a receipt; the shop
                // header is read from row 0, so a receipt needs at least one line.
                if (ds.Tables[0].Rows.Count != 0)
                {
                    dtMedicineChart = ds.Tables[0];

                    for (int i = 0; i < dtMedicineChart.Rows.Count; i++)
                    {
                        itemNameLength = "";
                        // Wraps the description every 12 characters so a long name continues on an
                        // indented line under its item.
                        itemNameLength = stringNewLine(dtMedicineChart.Rows[i]["description"].ToString(), 12);
                        // Each item line reads " 1.\t <description>\t$ <TotalAmount>"; i + 1
                        // numbers the lines from 1.
                        strcount = strcount + " " + Convert.ToInt32(i + 1) + ".\t "
                            + itemNameLength + "\t$ " + dtMedicineChart.Rows[i]["TotalAmount"].ToString() + "\r\n";
                        // Amounts are summed as double from their text form; a non-numeric
                        // TotalAmount throws, and the catch below passes that exception to the
                        // caller.
                        total = total + Convert.ToDouble(dtMedicineChart.Rows[i]["TotalAmount"].ToString());
                    }
                    // Goes through decimal to format exactly two places: lines of 2.5 and 1.25 sum
                    // to 3.75 and print as "3.75", and a single line of 4 prints as "4.00".
                    string totals = string.Format("{0:0.00}", decimal.Parse(total.ToString()));
                    // Name, address and phone come from the first row only. A non-empty Type gets
                    // its own tabbed line above "Bill No.:". The salesperson and date are taken
                    // from GlobalVariables.RPHName and CurrentDate, not from ds.
                    StrPrint = "\t" + dtMedicineChart.Rows[0]["Name"].ToString()
                        + "\r\n\t" + dtMedicineChart.Rows[0]["Address"].ToString()
                        + "\r\n\t" + dtMedicineChart.Rows[0]["City"].ToString() + " "
                            + dtMedicineChart.Rows[0]["State"].ToString() + " "
                            + dtMedicineChart.Rows[0]["Zip"].ToString()
                            + "\r\n\r\n\tPh.:" + PhoneString(dtMedicineChart.Rows[0]["Phone"].ToString())
                       + "\r\n\r\n\r\n" + (Type == "" ? "" : "\t" + Type + "\r\n") + "Bill No.:" +
                             BillNo
                            + "\t\tSales :" + GlobalData.GlobalVariables.RPHName +
                            "\r\nDate    :" + GlobalData.GlobalVariables.CurrentDate.ToString("MM/dd/yyyy") +
                            "\r\n \r\nS.No. \t Description\t Amount\r\n" +
                        strcount + "\r\n" +
                            "\t\t      _____________\r\n" + "\t Total \t\t$ " + totals +
                            "\r\n\r\nTotal Item :" + dtMedicineChart.Rows.Count +
                             "\r\n\r\nThank you for shopping \r\n@" + dtMedicineChart.Rows[0]["Name"].ToString() +
                            "\r\nPlease Visit Again.";
                    return StrPrint;
                }
                else
                {
                    return "";
                }
            }
            catch
            {
                // Errors reach the caller unchanged.
                throw;
            }
        }

        private void btnGenerate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // getdata catches and reports its own errors, so this catch sees only failures
                // from the focus calls.
                getdata(true);
                txtBillNo.Focus();
                txtBillNo.SelectAll();
                // Focus ends on the grid, and the bill number text is left selected.
                dgvSearch.Focus();
            }
            catch (Exception ex)
            {
                txtBillNo.Focus();
                txtBillNo.SelectAll();
                Errorlog.WriteError("ReprintReceipt", "btnGenerate_Click", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
        }

        private void getdata(bool msg)
        {
            try
            {
                DataTable dtTemp = null;
                // Search priority: a non-zero numeric bill number wins and ignores the dates.
                // Otherwise an item chosen in txtItemSku, whose Tag holds a non-empty id other
                // than "0", narrows the date range. Otherwise only the date range is used.
                if (ClsGeneral.IsNonZeroNumeric(txtBillNo.Text.Trim()))
                {
                    // The typed value is matched against POS_PosDetail.BillNo, which the outer
                    // query compares with po.recordid. The box therefore takes the record id held
                    // in the hidden BillNo column, not the Bill# number. Single quotes are doubled
                    // before the text goes into the SQL.
                    dtTemp = DB.GetData("select row_number() over(order by CreatedDate desc) as 'SNo',po.BillNo as 'Bill#',po.recordid as 'BillNo',TotalItem,  Discount,VAT,AmountToCollect, case ISNULL(IsReturn, 0) when 1 then 'Y' else 'N' end as 'Return', (select top 1 PaymentModeDesc from pos_cashledger where BillNo=po.recordid) as 'PayMode', upper(isnull(CustomerName,'')) as 'Customer', upper(isnull(DoctorName,'')) as 'Doctor', upper(isnull(ComputerName,'')) as 'Computer', convert(varchar(20),CreatedDate,101) as 'Date', upper(ltrim(rtrim(ur1.FirstName +', '+ ur1.LastName))) as 'CreatedBy', upper(ltrim(rtrim(ur2.FirstName +', '+ ur2.LastName))) as 'ModifiedBy' from POS_Pos po left join rx_user ur1 on ur1.recordid=po.createdBy left join rx_user ur2 on ur2.recordid=po.ModifiedBy where po.recordid in (select distinct BillNo from POS_PosDetail  where BillNo='" + txtBillNo.Text.Trim().Replace("'", "''") + "') order by CreatedDate desc");
                }
                else if (txtItemSku.TextBox1.Text.Trim() != "" && txtItemSku.TextBox1.Tag.ToString().Trim() != "" && txtItemSku.TextBox1.Tag.ToString().Trim() != "0")
                {
                    // Dates are compared by day: style 101 drops the time, so a one-day range
                    // matches any time on that day. The item is matched by DrugID taken from the
                    // box's Tag, not from its visible text.
                    dtTemp = DB.GetData("select row_number() over(order by CreatedDate desc) as 'SNo',po.BillNo as 'Bill#',po.recordid as 'BillNo',TotalItem,  Discount,VAT,AmountToCollect, case ISNULL(IsReturn, 0) when 1 then 'Y' else 'N' end as 'Return', (select top 1 PaymentModeDesc from pos_cashledger where BillNo=po.recordid) as 'PayMode', upper(isnull(CustomerName,'')) as 'Customer', upper(isnull(DoctorName,'')) as 'Doctor', upper(isnull(ComputerName,'')) as 'Computer', convert(varchar(20),CreatedDate,101) as 'Date', upper(ltrim(rtrim(ur1.FirstName +', '+ ur1.LastName))) as 'CreatedBy', upper(ltrim(rtrim(ur2.FirstName +', '+ ur2.LastName))) as 'ModifiedBy' from POS_Pos po left join rx_user ur1 on ur1.recordid=po.createdBy left join rx_user ur2 on ur2.recordid=po.ModifiedBy where po.recordid in (select distinct BillNo from POS_PosDetail  where convert(datetime,convert(varchar(20),CreatedDate,101)) between convert(datetime,'" + dtpFrom.SelectedDate.Value.ToString("MM/dd/yyyy") + "') and convert(datetime,'" + dtpTo.SelectedDate.Value.ToString("MM/dd/yyyy") + "') and DrugID='" + txtItemSku.TextBox1.Tag.ToString().Trim().Replace("'", "''") + "') order by CreatedDate desc");
                }
                else
                {
                    // SelectedDate.Value throws if either picker has no date; the catch below logs
                    // that and shows it.
                    dtTemp = DB.GetData("select row_number() over(order by CreatedDate desc) as 'SNo',po.BillNo as 'Bill#',po.recordid as 'BillNo',TotalItem,  Discount,VAT,AmountToCollect, case ISNULL(IsReturn, 0) when 1 then 'Y' else 'N' end as 'Return', (select top 1 PaymentModeDesc from pos_cashledger where BillNo=po.recordid) as 'PayMode', upper(isnull(CustomerName,'')) as 'Customer', upper(isnull(DoctorName,'')) as 'Doctor', upper(isnull(ComputerName,'')) as 'Computer', convert(varchar(20),CreatedDate,101) as 'Date', upper(ltrim(rtrim(ur1.FirstName +', '+ ur1.LastName))) as 'CreatedBy', upper(ltrim(rtrim(ur2.FirstName +', '+ ur2.LastName))) as 'ModifiedBy' from POS_Pos po left join rx_user ur1 on ur1.recordid=po.createdBy left join rx_user ur2 on ur2.recordid=po.ModifiedBy where convert(datetime,convert(varchar(20),po.CreatedDate,101)) between convert(datetime,'" + dtpFrom.SelectedDate.Value.ToString("MM/dd/yyyy") + "') and convert(datetime,'" + dtpTo.SelectedDate.Value.ToString("MM/dd/yyyy") + "') order by CreatedDate desc");
                }
                if (dtTemp.Rows.Count > 0)
                {
                    // The table passes through ClsGeneral.modifyTable before binding;
                    // dgvWidthSetting then expects a Select column alongside the query's columns.
                    dgvSearch.ItemsSource = ClsGeneral.modifyTable(dtTemp, false).DefaultView;
                    dgvWidthSetting(dgvSearch);
                }
                else
                {
                    // msg lets a caller suppress the not-found box; the only caller shown passes
                    // true.
                    if (msg) v.MsgBox("Record not found...");
                    // Clearing ItemsSource removes rows left from the previous search when nothing
                    // matches.
                    dgvSearch.ItemsSource = null;
                }
                txtBillNo.Focus();
                txtBillNo.SelectAll();
            }
            catch (Exception ex)
            {
                txtBillNo.Focus();
                txtBillNo.SelectAll();
                Errorlog.WriteError("ReprintReceipt", "getdata", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
        }

        void dgvWidthSetting(Xceed.Wpf.DataGrid.DataGridControl dgv)
        {
            try
            {
                // BillNo and Doctor are hidden here, yet the print, preview and double-click
                // handlers still read them from the row cells.
                dgv.Columns["Select"].Title = "";
                dgv.Columns["SNo"].Title = "";
                dgv.Columns["BillNo"].Visible = false;
                dgv.Columns["TotalItem"].Visible = false;
                dgv.Columns["Discount"].Visible = false;
                dgv.Columns["VAT"].Visible = false;
                dgv.Columns["AmountToCollect"].Title = "Amount";
                dgv.Columns["PayMode"].Visible = false;
                dgv.Columns["Doctor"].Visible = false;
                dgv.Columns["CreatedBy"].Visible = false;
                dgv.Columns["ModifiedBy"].Title = "RPH";
                ClsGeneral.gridsetting(dgv, "TotalItem,AmountToCollect,Discount,VAT,BillNo", "SNo,Select,Return");
                // Each row's reformatting is queued at ApplicationIdle so that it runs after the
                // grid has generated row containers. The loop walks dgvSearch.Items whatever grid
                // is passed in.
                foreach (object items1 in dgvSearch.Items)
                {
                    this.Dispatcher.BeginInvoke(new Action<object>(DoRow), DispatcherPriority.ApplicationIdle, new object[] { items1 });
                }
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("ReprintReceipt", "dgvWidthSetting", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Rewrites the count and amount cells of one row as whole numbers, so 12.75 shows as "13".
        /// A row with no container yet is skipped, and non-numeric content is left as it is.
        /// </summary>
        private void DoRow(object item)

        {
            DataRow dataRow = dgvSearch.GetContainerFromItem(item) as DataRow;
            if (dataRow != null)
            {
                foreach (DataCell dc in dataRow.Cells)
                {
                    if (dc != null)
                    {
                        if (dc.FieldName == "TotalItem" || dc.FieldName == "Discount" || dc.FieldName == "VAT" || dc.FieldName == "AmountToCollect")
                        {
                            if (dc.Content != null)
                            {
                                if (ClsGeneral.IsNumeric(dc.Content.ToString()))
                                {
                                    dc.Content = string.Format("{0:0}", Convert.ToDouble(dc.Content.ToString().Trim()));
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Reprints every ticked bill. Right 83 must be FullAccess or ReadOnly. Each bill is
        /// confirmed, its customer and doctor names can be edited in a popup, a UserTrack row with
        /// ActionType 3 is written, and the reprint runs with the last argument false, where
        /// Preview passes true.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string right = ClsGeneral.GetUserRights("83");
                if (right != "FullAccess" && right != "ReadOnly")
                {
                    v.MsgBox("You are not Authorized. \n\r Please contact your Administrator...");
                    txtBillNo.Focus();
                    txtBillNo.SelectAll();
                    return;
                }
                string type = "";
                string patientname = "";
                string doctorname = "";
                foreach (object item in dgvSearch.Items)
                {
                    // Rows whose container is null are passed over, so only generated rows are
                    // checked for a tick.
                    DataRow dataRow = dgvSearch.GetContainerFromItem(item) as DataRow;
                    if (dataRow != null)
                    {
                        // A failure on one row, such as a missing cell or null content, is
                        // swallowed without logging and the loop moves to the next bill.
                        try
                        {
                            // A row qualifies only when Select is true and its hidden BillNo holds
                            // a non-zero number.
                            if (Convert.ToBoolean(((ContentControl)dataRow.Cells["Select"]).Content) && ClsGeneral.IsNonZeroNumeric(((ContentControl)dataRow.Cells["BillNo"]).Content.ToString().Trim()))
                            {
                                objPayment = new POS.SalesPayment();
                                
                                // Any Return value other than "y", ignoring case and spaces, is
                                // treated as SALES.
                                if (((ContentControl)dataRow.Cells["Return"]).Content.ToString().ToLower().Trim() == "y") type = "RETURN"; else type = "SALES";
                                if (v.MsgBoxWarningYesNo("Are You sure, you want to print Bill...?") == System.Windows.Forms.DialogResult.Yes)
                                {

                                    CustmorSelectPopup window = new CustmorSelectPopup();
                                    window.BillID = ((ContentControl)dataRow.Cells["BillNo"]).Content.ToString().Trim();
                                    window.txtCustomer.Text = ((ContentControl)dataRow.Cells["Customer"]).Content.ToString().ToUpper().Trim();
                                    window.txtDoctor.Text = ((ContentControl)dataRow.Cells["Doctor"]).Content.ToString().ToUpper().Trim();
                                    window.txtCustomer.Focus();
                                    window.txtCustomer.SelectAll();
                                    ClsGeneral.BackGroundPopup(window);
                                    // The names are read back from the popup after BackGroundPopup
                                    // returns, so edits made there replace the grid values for
                                    // this reprint only.
                                    patientname = window.txtCustomer.Text.ToUpper().Trim();
                                    doctorname = window.txtDoctor.Text.ToUpper().Trim();
                                    // The log row is written before the reprint, so it remains
                                    // even if the reprint fails.
                                    DB.GetData("insert into UserTrack(UserRecordID,ActionType,SalesBillNo,PatientID,CreatedDate) values('" + GlobalData.GlobalVariables.RPHRecordID + "','3','" + ((ContentControl)dataRow.Cells["BillNo"]).Content.ToString().Trim() + "','',getdate())");
                                    objPayment.GetBillRecieptReprint(((ContentControl)dataRow.Cells["BillNo"]).Content.ToString().Trim(), type, patientname.ToUpper().Trim(), doctorname.ToUpper().Trim(),false);
                                }
                                ((ContentControl)dataRow.Cells["Select"]).Content = Convert.ToBoolean("false");
                            }
                        }
                        catch { continue; }
                    }

                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("ReprintReceipt", "btnPrint_Click", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Prints str on one page from the top-left of the printable area, with each line centred
        /// across its width, in the given font and size.
        /// </summary>
        public void Print(string str, string PrinterName, string fontname, int size)

        {
            // A blank printer name prints nothing and shows no message.
            if (PrinterName.Trim() == "") return;
            var printdoc = new PrintDocument();
            var format = new System.Drawing.StringFormat()
            {
                Alignment = System.Drawing.StringAlignment.Center
            };
            printdoc.PrintPage += (sender1, e1) =>
                   e1.Graphics.DrawString(str,
                                new System.Drawing.Font(fontname, size),
                                System.Drawing.Brushes.Black,
                                new System.Drawing.RectangleF(0,
                                                    0,
                                                    printdoc.DefaultPageSettings.PrintableArea.Width,
                                                    printdoc.DefaultPageSettings.PrintableArea.Height),
                                format);
            // The handler is attached and the printer set before Print, which raises PrintPage to
            // draw the text.
            printdoc.PrinterSettings.PrinterName = PrinterName;
            try
            {
                printdoc.Print();
            }
            catch (Exception ex)
            {
                // Print errors are shown to the user but not written to the error log.
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
        }
        private void openCashDrawer(string printername)

        {
            try
            {
                if (paidcashcounter <= 0) return;
                byte[] OpenCashDrawer = { 27, 112, 48, 55, 121 };
                IntPtr pUnmanagedBytes = new IntPtr(0);
                pUnmanagedBytes = Marshal.AllocCoTaskMem(5);
                Marshal.Copy(OpenCashDrawer, 0, pUnmanagedBytes, 5);
                Marshal.FreeCoTaskMem(pUnmanagedBytes);
            }
            catch
            { }
        }

        /// <summary>
        /// Inserts a line break plus two tabs every `digits` characters. Each position is counted
        /// in the string already lengthened by earlier inserts. For a 26-letter name and 12, n is
        /// 2, and the breaks fall after the 12th and the 20th letters. Text of `digits` characters
        /// or fewer is returned unchanged.
        /// </summary>
        public string stringNewLine(string InputText, int digits)
        {
            int n = InputText.Length / digits;
            for (int i = 1; i <= n; i++)
            {
                if (InputText.Length > digits * i)
                {
                    InputText = InputText.Insert(digits * i, "\r\n\t\t");
                }
            }
            return InputText;
        }
        /// <summary>
        /// Only a 10-character value is split: "1234567890" becomes "123-456-7890". Any other
        /// length is returned as given.
        /// </summary>
        public string PhoneString(string phoneNo)
        {
            if (phoneNo.Length == 10)
            {
                phoneNo = phoneNo.Insert(3, "-");
                phoneNo = phoneNo.Insert(7, "-");
            }
            return phoneNo;
        }

        private void dgvSearch_CellClick(object sender, KeyboardEventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {

                dtpFrom.Focus();
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("ReprintReceipt", "dgvSearch_CellClick", ex.Message, ex.StackTrace);
            }
        }
        /// <summary>
        /// Closes the screen by removing it from its parent; this requires the parent to be a Grid,
        /// since the as-cast gives null otherwise.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            (this.Parent as Grid).Children.Remove(this);
        }

        /// <summary>
        /// Shows the item lines of the selected bill in a BillItemDetail popup when a grid row is
        /// double-clicked.
        /// </summary>
        private void dgvSearch_CellDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (dgvSearch.SelectedIndex > -1)
                {
                    dgvSearch.CurrentItem = dgvSearch.Items[dgvSearch.SelectedIndex];
                    DataRow dataRow = dgvSearch.GetContainerFromItem(dgvSearch.CurrentItem) as DataRow;

                    if (ClsGeneral.IsNonZeroNumeric(((ContentControl)dataRow.Cells["BillNo"]).Content.ToString().Trim()))
                    {
                        // Loads the bill's lines by record id, sorted by item name; no popup
                        // appears when the bill has no lines.
                        DataTable dtTemp = DB.GetData("select DrugID,ItemNumber,ItemName,batch,boxNo,Expiry,Qty,Discount,VAT,NetAmount as 'NetAmt',case ISNULL(IsReturn, 0) when 1 then 'Y' else 'N' end as 'Return'  from pos_posdetail where billno='" + ((ContentControl)dataRow.Cells["BillNo"]).Content.ToString().Trim() + "' order by ItemName");
                        if (dtTemp.Rows.Count > 0)
                        {
                            BillItemDetail view = new BillItemDetail();
                            view.dtBatch = dtTemp;
                            ClsGeneral.BackGroundPopup(view);
                        }
                    }
                    txtBillNo.Focus();
                    txtBillNo.SelectAll();
                }
            }
            catch (Exception ex)
            {
                txtBillNo.Focus();
                txtBillNo.SelectAll();
                Errorlog.WriteError("ReprintReceipt", "dgvSearch_CellDoubleClick", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Previews every ticked bill. Right 84 must be FullAccess or ReadOnly. Unlike printing,
        /// there is no confirmation or popup, the names come straight from the grid, and the last
        /// argument to GetBillRecieptReprint is true.
        /// </summary>
        private void btnPreview_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string right = ClsGeneral.GetUserRights("84");
                if (right != "FullAccess" && right != "ReadOnly")
                {
                    v.MsgBox("You are not Authorized. \n\r Please contact your Administrator...");
                    txtBillNo.Focus();
                    txtBillNo.SelectAll();
                    return;
                }
                string type = "";
                foreach (object item in dgvSearch.Items)
                {
                    DataRow dataRow = dgvSearch.GetContainerFromItem(item) as DataRow;
                    if (dataRow != null)
                    {
                        try
                        {
                            if (Convert.ToBoolean(((ContentControl)dataRow.Cells["Select"]).Content) && ClsGeneral.IsNonZeroNumeric(((ContentControl)dataRow.Cells["BillNo"]).Content.ToString().Trim()))
                            {
                                objPayment = new POS.SalesPayment();
                                if (((ContentControl)dataRow.Cells["Return"]).Content.ToString().ToLower().Trim() == "y") type = "RETURN"; else type = "SALES";
                                DB.GetData("insert into UserTrack(UserRecordID,ActionType,SalesBillNo,PatientID,CreatedDate) values('" + GlobalData.GlobalVariables.RPHRecordID + "','3','" + ((ContentControl)dataRow.Cells["BillNo"]).Content.ToString().Trim() + "','',getdate())");
                                objPayment.GetBillRecieptReprint(((ContentControl)dataRow.Cells["BillNo"]).Content.ToString().Trim(), type, ((ContentControl)dataRow.Cells["Customer"]).Content.ToString().ToUpper().Trim(), ((ContentControl)dataRow.Cells["Doctor"]).Content.ToString().ToUpper().Trim(),true);
                                ((ContentControl)dataRow.Cells["Select"]).Content = false;
                            }
                        }
                        catch { continue; }
                    }

                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("ReprintReceipt", "btnPreview_Click", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Enter in the item box reruns the search and moves focus to the Generate button.
        /// </summary>
        private void txtItemSku_KeyPress(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                btnGenerate_Click(sender, new RoutedEventArgs());
                btnGenerate.Focus();
            }

        }

        /// <summary>
        /// Makes the current row the only ticked one when the grid gains focus with a row selected.
        /// </summary>
        private void dgvSearch_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvSearch.SelectedIndex > -1)
                {
                    dgvSearch.CurrentItem = dgvSearch.Items[dgvSearch.SelectedIndex];
                    DataRow dataRow = dgvSearch.GetContainerFromItem(dgvSearch.CurrentItem) as DataRow;
                    // Clears Select on every generated row first. dataRow was fetched beforehand
                    // and is among those rows, so the toggle below always ends with it set to
                    // true.
                    foreach (object item in dgvSearch.Items)
                    {
                        DataRow dataRow1 = dgvSearch.GetContainerFromItem(item) as DataRow;
                        if (dataRow1 != null)
                        {
                            ((ContentControl)dataRow1.Cells["Select"]).Content = Convert.ToBoolean("False");
                        }
                    }
                    if (dataRow != null)
                    {
                        ((ContentControl)dataRow.Cells["Select"]).Content = !Convert.ToBoolean(((ContentControl)dataRow.Cells["Select"]).Content);
                    }
                    else
                    {
                        // With no container for the selected row, the first item becomes current
                        // and its tick is cleared once the grid is idle.
                        dgvSearch.CurrentItem = dgvSearch.Items[0];
                        this.Dispatcher.BeginInvoke(new Action<object>(DoRow1), DispatcherPriority.ApplicationIdle, new object[] { dgvSearch.CurrentItem });
                    }
                }
            }
            catch (Exception ex)
            {
                dtpFrom.Focus();
                GARLADOR.BLL.Errorlog.WriteError("InterTransferInQueue", "dgvRecords_CellClick", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }

        }
        /// <summary>
        /// Sets Select to false on one generated row, skipping a row with no container or no Select
        /// content.
        /// </summary>
        private void DoRow1(object item)

        {
            DataRow dataRow = dgvSearch.GetContainerFromItem(item) as DataRow;
            if (dataRow != null)
            {
                foreach (DataCell dc in dataRow.Cells)
                {
                    if (dc != null)
                    {
                        if (dc.FieldName == "Select")
                        {
                            if (dc.Content != null)
                            {
                                dc.Content = Convert.ToBoolean("False");
                            }
                        }
                    }
                }
            }
        }
    }
}
