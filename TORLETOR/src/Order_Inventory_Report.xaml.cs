/*
 * A screen that lists submitted orders for a date range and an optional vendor, lets the user tick
 * rows in the grid's Select column, and then either exports the listed rows through a Crystal
 * Reports export popup or mails an Excel workbook of the ticked orders. Loading sets both date
 * pickers to the current date and fills the vendor combo, and Generate List fills the grid that
 * every later action reads. On Send Mail, btnSendmail_Click stores the ticked SNo and Recordid
 * values in selectedID and selectedRec. GenerateExcel then queries the order lines for selectedRec
 * and writes them through MakeTemp and SaveDataToExcel, setting fileFullPath, and SendMail
 * attaches that file. The Excel interop fields are shared by these calls and are reset to null
 * after each save.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GARLADOR;
using GARLADOR.BLL;
using static GARLADOR.Validation;
using System.Windows.Documents;
using GlobalData;
using System.IO;
using System.Net;
using System.Net.Mail;
using TORLETOR.CrystalReports;
using CrystalDecisions.Shared;
using CrystalDecisions.CrystalReports.Engine;

namespace TORLETOR
{
    public partial class Order_Inventory_Report : UserControl
    {
        public string drugid, drugname, cellQty;
        private GARLADOR.BLL.Drug objDrug = new GARLADOR.BLL.Drug();
        private POSParent objPOSParent = new POSParent();
        private Reportview objReportview = new Reportview();
        private DataTable dtVendor = new DataTable();
        private DataTable DtPharmacy = new DataTable();
        public string drugidforsendlisting = "";
        public string Flag = "";
        private Microsoft.Office.Interop.Excel.Application excelApp = null;   //'OBJECT FOR THE EXCEL OBJECT.
        private  Microsoft.Office.Interop.Excel.Workbook workbook= null;      //WORK BOOK WHERE ALL THE SHEETS ARE PUT..
        private  Microsoft.Office.Interop.Excel.Sheets sheets= null;          //THIS CONTAINS ALL THE SHEETS IN THE APPLICATION THAT IS CREATED
        private  Microsoft.Office.Interop.Excel.Worksheet newSheet= null ;    //CREATES A NEW SHEET STARTING FROM SHEET 1 TO LAST
        /// <summary>
        /// Passed as the body argument when btnSendmail_Click calls SendMail.
        /// </summary>
        string Body = "Order Report";
        /// <summary>
        /// Full path of the last workbook built. btnSendmail_Click clears it before calling
        /// GenerateExcel and mails only when a file exists at this path.
        /// </summary>
        string fileFullPath = "";
        /// <summary>
        /// Ticked SNo values from the grid, placed inside an SQL IN list to pick the ticked rows
        /// out of the grid's table.
        /// </summary>
        string selectedID = "";
        /// <summary>
        /// Ticked Recordid values, placed inside an SQL IN list by GenerateExcel. An empty value
        /// means no workbook is built.
        /// </summary>
        string selectedRec = "";
        public Order_Inventory_Report()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Fills the vendor combo with active vendors sorted by name; a null status counts as 0, so
        /// it is left out. A placeholder row with Recordid "0" goes first and is selected;
        /// btnGenerateList_Click treats index 0 as no vendor filter.
        /// </summary>
        public void fillVendor()
        {
            try
            {
                DataTable dt = null;
                dt = DB.GetData("select Recordid,VendorName from RX_Vendor where isnull(status,0)=1 order by VendorName");
                if (dt != null)
                {
                    DataRow newRow = dt.NewRow();
                    // The placeholder is inserted at index 0 so it sits above the alphabetical
                    // list; AcceptChanges then marks the inserted row as unchanged.
                    dt.Rows.InsertAt(newRow, 0);
                    dt.Rows[0]["Recordid"] = "0";
                    dt.Rows[0]["VendorName"] = "SelectVendor";
                    dt.AcceptChanges();
                    cmbVendor.ItemsSource = dt.DefaultView;
                    cmbVendor.DisplayMemberPath = "VendorName";
                    cmbVendor.SelectedValuePath = "Recordid";
                    cmbVendor.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                // On failure the message is shown and logged, and the combo keeps whatever source
                // it had before.
                v.MsgBox(ex.Message);
                Errorlog.WriteError("GARLADOR.InventoryUpdate", "fillVendor", ex.Message, ex.StackTrace);
            }
        }
        /// <summary>
        /// Both dates start on GlobalVariables.CurrentDate, so the first Generate List covers a
        /// single day unless the user changes the range.
        /// </summary>
        private void OrderListing_Load(object sender, RoutedEventArgs e)
        {
            dtpFrom.SelectedDate = GlobalVariables.CurrentDate;
            dtpTo.SelectedDate = GlobalVariables.CurrentDate;
            GlobalVariables.IsSelectAdded = false;
            fillVendor();
            dtpFrom.Focus(); 
        }

        /// <summary>
        /// Removes this control from its host, so it expects to sit directly inside a Grid.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
             
            (this.Parent as Grid).Children.Remove(this);
        }
         

        /// <summary>
        /// Builds the order workbook for the ticked records. The order lines are joined to their
        /// reason, drug, manufacturer and status, numbered by manufacturer name, and written to
        /// C:\DailyOrderExcel.
        /// </summary>
        private void GenerateExcel()
        {
            if (selectedRec != "")
            {
                string filepath = @"C:\DailyOrderExcel";
                // The file name is the pharmacy name, two spaces, "OrderDetail_", the current date
                // as MM-dd-yyyy, an underscore and a generated unique number, so repeated sends on
                // one day do not overwrite each other.
                string filename = GlobalVariables.PharmacyName + "  OrderDetail_" + DateTime.Now.Date.ToString("MM-dd-yyyy") + "_" + ClsGeneral.GenerateUniqueIntegerID() + ".xlsx";
                fileFullPath = filepath + "\\" + filename;

                DataTable UserDT = DB.GetData("SELECT Row_Number() Over(order by Rx_Manufacture.Manufacture asc ) as 'SNo', rx_orderlist.ProductNo,rx_orderlist.DrugName,rx_orderlist.PatientName,rx_orderlist.PhoneNo,Rx_Manufacture.Manufacture as MfgName,OrderedQty,OrderDate,   mOrderStatus.Status,mOrderReason.Reason FROM Rx_OrderList  left join mOrderReason on rx_orderlist.Reason=mOrderReason.ID   left join Rx_Drug on rx_orderlist.ProductNo=Rx_Drug.ProductNo  left join Rx_Manufacture on Rx_Drug.Manufacturer=Rx_Manufacture.RecordID  left join mOrderStatus on rx_orderlist.OrderStatus = mOrderStatus.ID where rx_orderlist.recordid in (" + selectedRec + ") order by Rx_Manufacture.Manufacture asc");
                // The file name is passed with a leading backslash because SaveDataToExcel joins
                // folder and name by plain concatenation.
                if (SaveDataToExcel(UserDT, filepath, "\\" + filename))
                {
                    // This message is shown before any mail goes out; the caller sends the mail
                    // only after this method returns.
                    v.MsgBox("Excel Generated Successfully..!! \r\n\r\n Sending mail..");
                }
            }
            else
            {
                // Nothing is built here, so fileFullPath stays empty and the caller sends no mail.
                v.MsgBox("Excel Not Generated.");
            }
        }

        /// <summary>
        /// Writes a DataTable into a new .xlsx at Path + m_sFileName. MakeTemp first saves an empty
        /// one-sheet workbook there, and a second Excel instance then opens it, fills it, saves it
        /// and quits. Returns false when MakeTemp left no file behind, because MakeTemp reports its
        /// own errors in a message box instead of throwing.
        /// </summary>
        public bool SaveDataToExcel(DataTable dts, string Path, string m_sFileName)
        {
            try
            {
                Microsoft.Office.Interop.Excel.Range range = null;

                if (!Directory.Exists(Path))
                {
                    Directory.CreateDirectory(Path);
                }
                m_sFileName = Path + m_sFileName;
                MakeTemp(m_sFileName);
                if (File.Exists(m_sFileName))
                {
                    excelApp = new Microsoft.Office.Interop.Excel.Application();
                    workbook = excelApp.Workbooks.Open(m_sFileName, 0, false, 5, "", "", false,
                                                       Microsoft.Office.Interop.Excel.XlPlatform.xlWindows, "", true,
                                                       false, 0, true, false, false);
                    sheets = workbook.Sheets;

                    // Each sheet is selected in turn, so newSheet ends up as the last one. The
                    // workbook from MakeTemp has a single worksheet, so that is the sheet that
                    // gets written.
                    foreach (Microsoft.Office.Interop.Excel.Worksheet xlSheet in sheets)
                    {
                        xlSheet.Select();
                        newSheet = (Microsoft.Office.Interop.Excel.Worksheet)xlSheet;
                    }


                    // Row 1 holds the column names as bold headers, each auto-fitted and given a
                    // border.
                    for (int i = 0; i < dts.Columns.Count; i++)
                    {
                        //********** COLUMN HEADINGS
                        newSheet.Cells[1, i + 1] = dts.Columns[i].ColumnName;
                        range = (Microsoft.Office.Interop.Excel.Range)newSheet.Cells[1, i + 1];

                        range.Columns.AutoFit();
                        range.Font.Bold = true;
                        range.Font.Color = ColorTranslator.ToOle(Color.SteelBlue);
                        range.Interior.Color = ColorTranslator.ToOle(Color.Gold);
                        range.BorderAround(Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous, Microsoft.Office.Interop.Excel.XlBorderWeight.xlThin, Microsoft.Office.Interop.Excel.XlColorIndex.xlColorIndexAutomatic, 1);
                    }
                    // Fills the sheet column by column. Table row i goes to sheet row i + 2,
                    // because sheet rows start at 1 and row 1 holds the headers; for example,
                    // table row 0, column 0 lands in cell A2.
                    for (int j = 0; j < dts.Columns.Count; j++)
                    {
                        for (int i = 0; i < dts.Rows.Count; i++)
                        {
                            // A column named EXPIRE is written as an MM/dd/yyyy date and
                            // auto-fitted. The query in GenerateExcel has no such column, so all
                            // of its values go through the other branch.
                            if (dts.Columns[j].ColumnName == "EXPIRE")
                            {
                                newSheet.Cells[i + 2, j + 1] = dts.Rows[i][j].ToString() == null ? " " : Convert.ToDateTime(dts.Rows[i][j].ToString()).ToString("MM/dd/yyyy");
                                range = (Microsoft.Office.Interop.Excel.Range)newSheet.Cells[i + 2, j + 1];
                                range.Columns.AutoFit();
                                range.BorderAround(Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous, Microsoft.Office.Interop.Excel.XlBorderWeight.xlThin, Microsoft.Office.Interop.Excel.XlColorIndex.xlColorIndexAutomatic, 1);
                                range.Font.Bold = true;
                            }
                            else
                            {
                                newSheet.Cells[i + 2, j + 1] = dts.Rows[i][j].ToString() == null ? "0" : dts.Rows[i][j].ToString();
                                range = (Microsoft.Office.Interop.Excel.Range)newSheet.Cells[i + 2, j + 1];
                                // Other columns get a fixed width of 15 instead of being
                                // auto-fitted.
                                range.ColumnWidth = 15;
                                range.BorderAround(Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous, Microsoft.Office.Interop.Excel.XlBorderWeight.xlThin, Microsoft.Office.Interop.Excel.XlColorIndex.xlColorIndexAutomatic, 1);
                                range.Font.Bold = true; 
                            }
                        }
                    }
                    workbook.Save();
                    workbook.Close();
                    excelApp.Quit();
                    // Opens the output folder, not the file itself, in the shell once the workbook
                    // is saved.
                    System.Diagnostics.Process.Start(Path);
                    return true;
                }
                else return false;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs on success and on failure. It drops the shared interop references and
                // forces a collection so the runtime wrappers behind them can be released before
                // the next export.
                newSheet = null;
                sheets = null;
                workbook = null;
                excelApp = null;
                GC.Collect();    
            }
        }

        /// <summary>
        /// Creates the empty workbook file that SaveDataToExcel opens. It starts its own Excel
        /// instance, adds a workbook with one worksheet, sets cell A1 through reflection, and saves
        /// under p_sTempFileName when it closes.
        /// </summary>
        void MakeTemp(string p_sTempFileName)
        {
            try
            {
                Microsoft.Office.Interop.Excel.Application appE = null;
                try
                {
                    appE = new Microsoft.Office.Interop.Excel.Application();
                    Microsoft.Office.Interop.Excel.Workbooks xWorkBooks = appE.Workbooks;
                    Microsoft.Office.Interop.Excel._Workbook xWorkBook =
                        xWorkBooks.Add(Microsoft.Office.Interop.Excel.XlWBATemplate.xlWBATWorksheet);
                    Microsoft.Office.Interop.Excel._Worksheet xWorkSheet =
                        (Microsoft.Office.Interop.Excel._Worksheet)xWorkBook.Worksheets.get_Item(1);
                    Microsoft.Office.Interop.Excel.Range range = xWorkSheet.get_Range("A1", System.Type.Missing);
                    range.GetType().InvokeMember("Value", System.Reflection.BindingFlags.SetProperty, null, range,
                                                 new object[] { "" });
                    // Close with true saves the workbook under the given path, which is what
                    // creates the file that SaveDataToExcel checks for.
                    xWorkBook.Close(true, p_sTempFileName, null);

                }
                catch (Exception ex)
                {
                    // Errors are shown rather than rethrown, so the caller finds out only because
                    // the file is missing.
                    System.Windows.MessageBox.Show(ex.Message, "Information");
                }
                finally
                {
                    // Quits this Excel instance whether or not the save worked.
                    if (appE != null) appE.Quit();
                }
            }
            catch (Exception Ex) { throw Ex; }
        }

        /// <summary>
        /// Mails the workbook using the first StoreSetting row. EmailFrom serves as both the sender
        /// address and the SMTP user name, OrderEmail is the recipient, and the stored password is
        /// decoded by ClsGeneral.DecodePassword. Sending uses SSL and a 10 second timeout, and any
        /// failure resets the cursor and is passed up to the caller.
        /// </summary>
        public void SendMail(string filePath, string Body)
        {
            try
            {
                Cursor = Cursors.Wait;

                DataTable dtConfig = DB.GetData("select * from StoreSetting");
                MailMessage mail = new MailMessage();

                string DefaultDisplayName = "";
                string EmailFrom = "";
                string EmailTo = "";
                string SmtpServer = "";
                string SmtpPort = "";

                // Both the sender (EmailFrom) and the recipient (OrderEmail) are needed; with no
                // settings row, or with either one blank, nothing is sent.
                if (dtConfig.Rows.Count > 0)
                {
                    DefaultDisplayName = dtConfig.Rows[0]["EmailFrom"].ToString().Trim();
                    EmailTo = dtConfig.Rows[0]["OrderEmail"].ToString().Trim();
                    SmtpServer = dtConfig.Rows[0]["SMTPServer"].ToString().Trim();
                    SmtpPort = dtConfig.Rows[0]["SMTPPort"].ToString().Trim();

                    if (DefaultDisplayName == "" || EmailTo == "")
                    {
                        v.MsgBox("Invalid mail Setting..!! \r\n\r\n Please Contact your Administrator..!!");
                        return;
                    }
                }
                else
                {
                    v.MsgBox("Invalid mail Setting..!! \r\n\r\n Please Contact your Administrator..!!");
                    return;
                }
                mail.From = new MailAddress(DefaultDisplayName);
                // Reads row 0 again, which the check above guarantees exists.
                string pass = ClsGeneral.DecodePassword(dtConfig.Rows[0]["EmailFromPassword"].ToString());
                if (dtConfig.Rows.Count > 0)
                {
                    // The port is parsed with Convert.ToInt32, so a blank or non-numeric SMTPPort
                    // throws, and that error goes up through the catch below.
                    SmtpClient smtp = new SmtpClient
                    {
                        Host = SmtpServer,
                        Port = Convert.ToInt32(SmtpPort),
                        UseDefaultCredentials = false,
                        DeliveryMethod = SmtpDeliveryMethod.Network,
                        Credentials = new NetworkCredential(DefaultDisplayName, pass),
                        EnableSsl = true,
                        Timeout = 10000
                    };
                    mail.To.Add(new MailAddress(EmailTo));
                    // The attachment is added only when the file exists, so a missing file still
                    // results in a mail, just without the workbook.
                    if (File.Exists(filePath))
                    {
                        mail.Attachments.Add(new System.Net.Mail.Attachment(filePath));
                    }
                    mail.IsBodyHtml = true;
                    // The pharmacy name, "Order Detail" and the current date are joined with no
                    // separator between the name and the text.
                    mail.Subject = (GlobalVariables.PharmacyName) + "Order Detail" + GlobalVariables.CurrentDate;
                    mail.Body = "Order Detail : " + GlobalVariables.PharmacyHeaderInfo + GlobalVariables.CurrentDate + " \r\n\r\n Order by      : " + GlobalVariables.RPHInitial.Trim();
                    smtp.Send(mail);
                    return;
                }
                Cursor = Cursors.Arrow;
            }
            catch (Exception Ex)
            {
                Cursor = Cursors.Arrow;
                throw Ex;
            }
        }
        /// <summary>
        /// Send Mail handler. It collects the ticked rows, shows "No Record Selected" when there
        /// are none, and otherwise builds the workbook and mails it.
        /// </summary>
        private void btnSendmail_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string orderDate = "";
                DateTime dt = ClsGeneral.ServerDate();
                dt = dt.Date;
                orderDate = dt.ToString("MM/dd/yyyy");
                // Both lists come from the same ticked rows of the grid: the SNo values pick rows
                // out of the grid's table, and the Recordid values drive the workbook query.
                selectedID = ClsGeneral.GetCheckedDetail(dgvList, "Select", "SNo");
                selectedRec = ClsGeneral.GetCheckedDetail(dgvList, "Select", "Recordid");
                if (selectedID == "")
                {
                    v.MsgBox("No Record Selected");
                }
                else
                {
                    string mOrderStatus = "";
                    string mOrderReason = "";
                    string PatientName = "";
                    string PhoneNumber = "";
                    // The grid source is expected to be the DataView set by btnGenerateList_Click.
                    DataTable FilterDataSource = ((DataView)dgvList.ItemsSource).Table;
                    DataRow[] drs = FilterDataSource.Select("SNo in (" + selectedID + ")");
                    if (drs.Length > 0)
                    {
                        DataTable filteredtable = drs.CopyToDataTable<DataRow>();
                        DataView dv = filteredtable.DefaultView;
                        dv.Sort = "Date desc";
                        filteredtable = dv.ToTable();
                        // The excel file is built from selectedRec, not from the filtered rows
                        // above; the mail goes only when that file was built.
                        fileFullPath = "";
                        GenerateExcel();
                        if (File.Exists(fileFullPath))
                            SendMail(fileFullPath, Body);
                    }
                }
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                Errorlog.WriteError("GARLADOR.OrderListing", "btnSendmail_Click", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Key handler for the grid, wired as a cell-click handler.
        /// </summary>
        private void dgvList_CellClick(object sender, KeyEventArgs e)
        {
            try
            {
                // Enter ticks or clears the selected row, as the other screens' tick grids do.
                if (e.Key == Key.Return && dgvList.SelectedIndex > -1)
                {
                    DataRowView row = (DataRowView)dgvList.Items[dgvList.SelectedIndex];
                    // The change is made on the underlying DataRow, so the bound view shows the
                    // new tick state.
                    row.Row["Select"] = !Convert.ToBoolean(row["Select"]);
                }
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                Errorlog.WriteError("OrderListing", "dgvList_CellClick", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Ticks every listed row; a grid with no rows is left as it is.
        /// </summary>
        private void btnSelectAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvList.Items.Count > 0)
                {
                    foreach (DataRowView row in dgvList.Items)
                        row.Row["Select"] = true;
                }
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                Errorlog.WriteError("GARLADOR.OrderListing", "btnSelectAll_Click", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Clears the tick on every listed row.
        /// </summary>
        private void btnUnselectAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvList.Items.Count > 0)
                {
                    foreach (DataRowView row in dgvList.Items)
                        row.Row["Select"] = false;
                }
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                Errorlog.WriteError("GARLADOR.OrderListing", "btnUnselectAll_Click", ex.Message, ex.StackTrace);
            }
        }
 
        /// <summary>
        /// Opens an 850 by 600 print preview at full zoom, then reapplies the grid column settings
        /// once the dialog closes.
        /// </summary>
        private void PrintReport()
        {
            try
            {
                Cursor = Cursors.Wait;
                System.Windows.Forms.PrintPreviewDialog pd = new System.Windows.Forms.PrintPreviewDialog();
                pd.Width = 850;
                pd.Height = 600;
                pd.PrintPreviewControl.Zoom = 1;
                pd.ShowDialog();
                dgvsetting();
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                Errorlog.WriteError("GARLADOR.OrderListing", "PrintReport", ex.Message, ex.StackTrace);
            }
        }
        private void printDocument1_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                Errorlog.WriteError("GARLADOR.OrderListing", "printDocument1_PrintPage", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Generate List handler. Each date is cut to its day with style 101 (mm/dd/yyyy) before
        /// the comparison, so both ends of the range count as whole days; with From and To on the
        /// same day, every order submitted at any time that day is listed. SNo numbers the rows by
        /// newest record first.
        /// </summary>
        private void btnGenerateList_Click(object sender, RoutedEventArgs e) 
        {
            try
            {
                DataTable dt = null;
                string sqlcommand = "";
                sqlcommand = "select row_number() over (order by su.recordid desc) as 'SNo',su.Recordid,ve.VendorName as 'Supplier',dr.ItemNumber,dr.ItemName, mf.Manufacture as 'Mfg',su.SubmittedQty,convert(varchar(20),su.SubmittedDate,101) as 'Date', (us.FirstName+', '+us.LastName) as 'User' from Rx_SubmittedOrderList su left outer join rx_vendor ve on ve.recordid=su.VendorID left outer JOin rx_drug dr on dr.recordid =su.DrugID left outer JOin Rx_Manufacture mf on mf.recordid =dr.MfgID left outer join rx_user us on us.recordid=su.createdBy where convert(datetime,convert(varchar(20),su.submittedDate,101)) between convert(datetime,'" + Convert.ToDateTime(dtpFrom.SelectedDate).ToString("MM/dd/yyyy") + "') and convert(datetime,'" + Convert.ToDateTime(dtpTo.SelectedDate).ToString("MM/dd/yyyy") + "')";
               
                // Index 0 is the "SelectVendor" placeholder, so only a real vendor adds the vendor
                // filter.
                if (cmbVendor.SelectedIndex > 0)
                {
                    dt = DB.GetData(sqlcommand + " and su.vendorid='" + cmbVendor.SelectedValue.ToString() + "' order by recordid desc");
                }
                else
                {
                    dt = DB.GetData(sqlcommand + " order by recordid desc");
                }

                if (dt.Rows.Count > 0)
                {
                    // The table goes through ClsGeneral.modifyTable before binding, and dgvsetting
                    // then renames and hides columns by the aliases used in the query above.
                    dgvList.ItemsSource = ClsGeneral.modifyTable(dt, false).DefaultView;
                    dgvsetting();
                }
                else
                {
                    v.MsgBox("No Record Found...");
                    // With no rows, the grid is cleared, so later Send Mail or Export clicks find
                    // nothing to work on.
                    dgvList.ItemsSource = null;
                }
                dtpFrom.Focus();
            }
            catch (Exception ex)
            {
                dtpFrom.Focus();
                v.MsgBox(ex.Message);
                Errorlog.WriteError("GARLADOR.OrderListing", "VendorSearch_Click", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Hides Recordid and retitles columns using the aliases from btnGenerateList_Click's
        /// query. If any of these columns is missing, the error is shown and logged instead of
        /// thrown.
        /// </summary>
        private void dgvsetting()
        {
            try
            {
                dgvList.Visibility = System.Windows.Visibility.Visible;
                dgvList.Columns["Recordid"].Visible = false;

                dgvList.Columns["SNo"].Title = "";
                dgvList.Columns["ItemNumber"].Title = "ItemNo";
                dgvList.Columns["Mfg"].Title = "Company";
                dgvList.Columns["SubmittedQty"].Title = "Qty";

                ClsGeneral.gridsetting(dgvList);
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                Errorlog.WriteError("OrderListing", "DGvSetting", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Exports only when the grid has rows. It loads SubmittedOrderList.rpt, fills it with the
        /// grid's current rows, sets the PhName parameter to the store name, and hands the report
        /// to ExportSelectPopUp, which gets "SubmittedOrderList" as the default file name.
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvList.Items.Count > 0)
                {
                    SubmittedOrderList obj = new SubmittedOrderList();
                    TORLETOR.CrystalReports.SubmittedOrderList rpt = new TORLETOR.CrystalReports.SubmittedOrderList();
                    Reportview RptView = new Reportview();

                    //first creating crystal report object                    
                    CrystalDecisions.CrystalReports.Engine.ReportDocument cryRpt = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
                    System.Data.DataTable no = new DataTable();
                    no = ClsGeneral.DataViewAsDataTable(dgvList);
                    RptView.Rpt.DataContext = obj;

                    //Loading report object from physical location
                    cryRpt.Load(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../SubmittedOrderList.rpt"));

                    //now setting the table 
                    cryRpt.SetDataSource(no);
                    //Setting Parameter value for report parameter
                    cryRpt.SetParameterValue("PhName", GlobalVariables.PhStoreName);
                    //setting crystal report viewer source with the newly created custom report object
                    RptView.Rpt.DataContext = cryRpt;
                    //setting up the export pop up form to determine the exported filename 
                    TORLETOR.PopUp.ExportSelectPopUp f1 = new PopUp.ExportSelectPopUp();
                    // The popup also receives the grid itself together with the loaded report.
                    f1.crReportDocument = cryRpt;
                    f1.dgv = dgvList;
                    f1.FileName = "SubmittedOrderList";
                    ClsGeneral.BackGroundPopup(f1);
                }
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                Errorlog.WriteError("GARLADOR.OrderListing", "btnExport_Click", ex.Message, ex.StackTrace);
            }
        }
    }
}
