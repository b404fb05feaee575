/*
 * Lists inter-store transfer-out bills for a date range and an optional destination store, then
 * shows item details, prints or exports a chalan for the checked bill. On load both dates are set
 * to the current date, the store combo is filled with a "Select" row at index 0, and GetData runs.
 * GetData binds one grid row per bill and queues DoRow3 for each item at idle priority; those
 * callbacks number the rows and add to the count and total fields that feed the two labels. Print
 * and export both walk the grid for rows whose Select cell is true, reload that bill's lines, sum
 * net and MRP×Qty, and pass them to a Crystal report builder. The printer chosen at the first
 * print is kept in fields and reused.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static GARLADOR.Validation;
using GARLADOR.BLL;
using System.Data.SqlClient;
using Xceed.Wpf.DataGrid;
using System.Windows.Media;
using System.Windows.Threading;
using System.Data;
using CrystalDecisions.CrystalReports.Engine;
using TORLETOR.Report;
using TORLETOR.PopUp;

namespace TORLETOR.InterStore
{
    /// <summary>
    /// Interaction logic for InterStoreTransferOutReport.xaml
    /// </summary>
    public partial class InterStoreTransferOutReport : UserControl
    {
        /// <summary>
        /// Running totals and row counter. GetData resets them, and the queued DoRow3 callbacks add
        /// to them afterwards, so they only hold final values once every callback has run.
        /// </summary>
        double totalnetamt = 0;
        int count = 0;
        double totalamt = 0;
        /// <summary>
        /// An empty PrinterName means no printer has been chosen yet. The first OK in PrintReport's
        /// dialog fills it together with the copy and page fields, and later prints reuse all four.
        /// </summary>
        string PrinterName = "";
        int PrinterCopies = 0;
        int PrinterFromPage = 0;
        int PrinterToPage = 0;

        public InterStoreTransferOutReport()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The dates are set before fillCmbStoreList and GetData because GetData reads
        /// SelectedDate.Value from both pickers and the combo's SelectedIndex. Passing false keeps
        /// the "No record found" message from showing on first open.
        /// </summary>
        private void InterStoreTransferOutReport_Load(object sender, RoutedEventArgs e)
        {
            try
            {
                lblTotal.Visibility = System.Windows.Visibility.Hidden;
                lblTotalMrP.Visibility = System.Windows.Visibility.Hidden;
                // Both pickers start on the same current date, so the first query covers a single
                // day.
                dtpFrom.SelectedDate = GlobalData.GlobalVariables.CurrentDate;
                dtpTo.SelectedDate = GlobalData.GlobalVariables.CurrentDate;
                fillCmbStoreList();
                GetData(false);
            }
            catch (Exception ex)
            {
                this.Cursor = Cursors.Arrow;
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("InterStoreTransferOutReport", "InterStoreTransferOutReport_Load", ex.Message, ex.StackTrace);
                dtpFrom.Focus();
            }
        }

        /// <summary>
        /// Fills the store filter with each distinct destination store found in transfer-out
        /// records, leaving out rows whose ToStoreID is null or '0'. A placeholder row with id "0"
        /// and text "Select" is put at index 0, and GetData reads index 0 as "all stores". If
        /// GetData returns null, the combo is left as it was.
        /// </summary>
        public void fillCmbStoreList()
        {
            try
            {
                System.Data.DataTable dt = GARLADOR.BLL.DB.GetData("select distinct ToStoreID,ToStore from InterStore_InventoryTransferOut where isnull(ToStoreID,'0') !='0' order by ToStore");
                if (dt != null)
                {
                    System.Data.DataRow dr = dt.NewRow();
                    // The blank row is inserted first and then filled. AcceptChanges marks it
                    // unchanged like the queried rows. Example: stores A (id 5) and B (id 7) give
                    // the list Select, A, B with Select selected.
                    dt.Rows.InsertAt(dr, 0);
                    dt.Rows[0]["ToStoreID"] = "0";
                    dt.Rows[0]["ToStore"] = "Select";
                    dt.AcceptChanges();
                    cmbStoreList.ItemsSource = dt.DefaultView;
                    cmbStoreList.DisplayMemberPath = "ToStore";
                    cmbStoreList.SelectedValuePath = "ToStoreID";
                    cmbStoreList.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("InterstoreTransferOutReport", "fillCmbStoreList", ex.Message, ex.StackTrace);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Closes the view by removing this control from the Grid that hosts it.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            (this.Parent as Grid).Children.Remove(this);
        }

        /// <summary>
        /// Only the rights values "FullAccess" and "ReadOnly" for code "100" may refresh. Any other
        /// value shows a message and returns before anything is fetched.
        /// </summary>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string Status = "";
                Status = GARLADOR.ClsGeneral.GetUserRights("100");
                if (Status != "FullAccess" && Status != "ReadOnly")
                {
                    GARLADOR.Validation.v.MsgBox("You are not Authorized. \n\r Please contact your Administrator...");
                    dtpFrom.Focus();
                    return;
                }

                // The two InterTransferInQueue calls run before GetData, in this order, so the
                // grid is requeried only after both have finished.
                this.Cursor = Cursors.Wait;
                InterTransferInQueue obj = new InterTransferInQueue();
                obj.GetTransferINData();
                obj.GetTransferOutAcknowledgement();

                GetData(true);
                dtpFrom.Focus();
                this.Cursor = Cursors.Arrow;
            }
            catch (Exception ex)
            {
                this.Cursor = Cursors.Arrow;
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("InterStoreTransferOutReport", "btnRefresh_Click", ex.Message, ex.StackTrace);
                dtpFrom.Focus();
            }
        }

        /// <summary>
        /// Loads one row per bill into the grid. When isLoad is true, an empty result shows "No
        /// record found", and when it is false the grid is just cleared.
        /// </summary>
        private void GetData(bool isLoad)
        {
            try
            {
                this.Cursor = Cursors.Wait;
                System.Data.DataTable dt;
                // Index 0 is the "Select" placeholder, so only a higher index adds the ToStoreID
                // filter. Otherwise every destination store is included.
                if (cmbStoreList.SelectedIndex > 0)
                {
                    // The inner query groups lines by BillNo, ToStore, IsAck and the day of
                    // CreatedDate. It maps IsAck 1 to Used, 2 to Canceled and anything else to
                    // Pending. It returns the MRP sum, the Total as the sum of Qty×MRP, and the
                    // NetAmt sum, all as text. The outer query adds the first Remark of the bill.
                    // CreatedDate is cut to its day before the inclusive BETWEEN, so a bill
                    // created late on the To date is still included.
                    dt = GARLADOR.BLL.DB.GetData("select *,(select top 1 isnull(remark,'') as 'Remark' from InterStore_InventoryTransferOut where InterStore_InventoryTransferOut.BillNo=abc.BillNo) as 'Remark' from ( select '0' as 'SNo',BillNo,ToStore,case isnull(IsAck,0) when 1 then 'Used' when 2 then 'Canceled' else 'Pending' end as 'Acknowledge', convert(varchar(20),CreatedDate,101) as 'Date',convert(varchar(20),Sum(convert(money,isnull(MRP,'0')))) as 'MRP',convert(varchar(20),Sum(convert(money,isnull(Qty,'0')) * convert(money,isnull(MRP,'0')))) as 'Total',convert(varchar(20),Sum(convert(money,isnull(NetAmt,'0')))) as 'NetAmt' from InterStore_InventoryTransferOut  where ToStoreID='" + cmbStoreList.SelectedValue.ToString().Trim().Replace("'", "''") + "' and (convert(datetime,convert(varchar(20),CreatedDate,101)) between convert(datetime,'" + dtpFrom.SelectedDate.Value.ToString("MM/dd/yyyy") + "') and convert(datetime,'" + dtpTo.SelectedDate.Value.ToString("MM/dd/yyyy") + "')) group by BillNo,ToStore,IsAck,convert(varchar(20),CreatedDate,101))abc order by date,Acknowledge desc ");
                }
                else
                {
                    // Same query without the store filter. Rows are ordered by the Date text, then
                    // by Acknowledge descending, which puts Used before Pending before Canceled on
                    // the same day.
                    dt = GARLADOR.BLL.DB.GetData("select *,(select top 1 isnull(remark,'') as 'Remark' from InterStore_InventoryTransferOut where InterStore_InventoryTransferOut.BillNo=abc.BillNo) as 'Remark' from ( select '0' as 'SNo',BillNo,ToStore,case isnull(IsAck,0) when 1 then 'Used' when 2 then 'Canceled' else 'Pending' end as 'Acknowledge', convert(varchar(20),CreatedDate,101) as 'Date',convert(varchar(20),Sum(convert(money,isnull(MRP,'0')))) as 'MRP',convert(varchar(20),Sum(convert(money,isnull(Qty,'0')) * convert(money,isnull(MRP,'0')))) as 'Total',convert(varchar(20),Sum(convert(money,isnull(NetAmt,'0')))) as 'NetAmt' from InterStore_InventoryTransferOut  where (convert(datetime,convert(varchar(20),CreatedDate,101)) between convert(datetime,'" + dtpFrom.SelectedDate.Value.ToString("MM/dd/yyyy") + "') and convert(datetime,'" + dtpTo.SelectedDate.Value.ToString("MM/dd/yyyy") + "'))  group by BillNo,ToStore,IsAck,convert(varchar(20),CreatedDate,101))abc order by date,Acknowledge desc ");
                }
                if (dt.Rows.Count > 0)
                {
                    lblTotal.Visibility = System.Windows.Visibility.Visible;
                    lblTotalMrP.Visibility = System.Windows.Visibility.Visible;
                    // The grid refers to a Select column that the query does not return. It comes
                    // from the table that ClsGeneral.modifyTable hands back, and the print and
                    // export code read it as a check box.
                    dgvRecords.ItemsSource = GARLADOR.ClsGeneral.modifyTable(dt, false).DefaultView;
                    dgvRecords.Columns["SNo"].Title = "";
                    dgvRecords.Columns["Select"].Title = "";
                    GARLADOR.ClsGeneral.gridsetting(dgvRecords);

                    // Totals are zeroed before the callbacks are queued. DoRow3 runs after this
                    // method returns, at ApplicationIdle priority, once row containers have been
                    // generated. An item whose container is null at that moment is skipped and
                    // adds nothing to the count or the labels.
                    totalnetamt = 0;
                    count = 0;
                    totalamt = 0;

                    foreach (object item in dgvRecords.Items)
                    {
                        this.Dispatcher.BeginInvoke(new Action<object>(DoRow3), DispatcherPriority.ApplicationIdle, item);
                    }

                }
                else
                {
                    this.Cursor = Cursors.Arrow;
                    lblTotal.Visibility = System.Windows.Visibility.Hidden;
                    lblTotalMrP.Visibility = System.Windows.Visibility.Hidden;
                    // Clearing ItemsSource empties Items, so print, export and the double-click
                    // detail all return early until a query finds rows again.
                    dgvRecords.ItemsSource = null;
                    if (isLoad)
                        GARLADOR.Validation.v.MsgBox("No record found");

                }

                this.Cursor = Cursors.Arrow;
                dtpFrom.Focus();
            }
            catch (Exception ex)
            {
                this.Cursor = Cursors.Arrow;
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("InterStoreTransferOutReport", "GetData", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// For one grid item, rewrites the numeric NetAmt, Total and SNo cells with two decimals,
        /// replaces SNo with the running count, and adds NetAmt and Total to the fields. The labels
        /// are refreshed after every row, so they end at the sum of all processed rows. The labels
        /// use the default double text: NetAmt 120.5 and 79.25 show "120.50", "79.25" in the cells
        /// and "Total Amt :199.75" in the label.
        /// </summary>
        private void DoRow3(object item)
        {
            Xceed.Wpf.DataGrid.DataRow row = dgvRecords.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;
            if (row != null)
            {
                // The count goes up before the cells are read, so the first row processed gets SNo
                // 1. Its "0" placeholder is first formatted to "0.00" and then overwritten.
                count = count + 1;
                foreach (DataCell cell in row.Cells)
                {
                    if (cell == null) continue;
                    if (cell.FieldName == "NetAmt" || cell.FieldName == "Total" || cell.FieldName == "SNo")
                    {
                        if (cell.Content != null)
                        {
                            if (GARLADOR.ClsGeneral.IsNumeric(cell.Content.ToString().Trim()))
                            {
                                cell.Content = string.Format("{0:0.00}", Convert.ToDouble(cell.Content.ToString().Trim()));
                            }
                            if (cell.FieldName == "SNo")
                            {
                                cell.Content = count.ToString();
                            }
                            if (cell.FieldName == "NetAmt")
                            {
                                totalnetamt = totalnetamt + Convert.ToDouble(cell.Content.ToString().Trim());
                            }
                            // The MRP label sums the Total column, which is Qty×MRP per bill, not
                            // the plain MRP column. The MRP column is neither formatted nor
                            // summed.
                            if (cell.FieldName == "Total")
                            {
                                totalamt = totalamt + Convert.ToDouble(cell.Content.ToString().Trim());
                            }
                        }
                    }
                }
                lblTotal.Content = "Total Amt :" + totalnetamt;
                lblTotalMrP.Content = "Total Amt (MRP) : " + totalamt;
            }
        }

        /// <summary>
        /// Passes true, so an empty result is reported to the user.
        /// </summary>
        private void btnGenerate_Click(object sender, RoutedEventArgs e)
        {
            GetData(true);
        }

        /// <summary>
        /// Opens the line-item popup for the selected bill. The lines are joined to rx_drug for the
        /// item name and numbered by row_number in item-name order. The left outer join keeps lines
        /// whose ItemNumber has no rx_drug match, and those show a null ItemName. Nothing opens
        /// when the bill has no lines.
        /// </summary>
        private void dgvRecords_CellDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (dgvRecords.SelectedIndex > -1)
                {
                    // The selected item is made current so that its row container can be fetched
                    // and its BillNo and ToStore cells read.
                    dgvRecords.CurrentItem = dgvRecords.Items[dgvRecords.SelectedIndex];
                    Xceed.Wpf.DataGrid.DataRow row = dgvRecords.GetContainerFromItem(dgvRecords.CurrentItem) as Xceed.Wpf.DataGrid.DataRow;
                    if (row != null)
                    {
                        if (((System.Windows.Controls.ContentControl)(row).Cells["BillNo"]).Content.ToString().Trim() != "")
                        {
                            System.Data.DataTable dt = GARLADOR.BLL.DB.GetData("select row_number() over(order by dr.ItemName) as 'SNo',inv.ItemNumber,dr.ItemName,inv.batch,inv.Expiry,inv.Qty,inv.MRP,inv.PurchaseRate,inv.Discount,inv.VAT,inv.NetAmt as 'NetAmt' from InterStore_InventoryTransferOut inv left outer join rx_drug dr on dr.ItemNumber=inv.ItemNumber where inv.billno='" + ((System.Windows.Controls.ContentControl)(row).Cells["BillNo"]).Content.ToString().Trim().Replace("'", "''") + "' order by dr.ItemName");
                            if (dt.Rows.Count > 0){
                                InterStoreTransferItemDetails itemdetails = new InterStoreTransferItemDetails();
                                itemdetails.BillNo = ((System.Windows.Controls.ContentControl)(row).Cells["BillNo"]).Content.ToString().Trim();
                                // The popup's Supplier text carries the destination store with a
                                // "To Store :" prefix.
                                itemdetails.Supplier = "To Store :" + ((System.Windows.Controls.ContentControl)(row).Cells["ToStore"]).Content.ToString().Trim();
                                itemdetails.dtBatch = dt;
                                GARLADOR.ClsGeneral.BackGroundPopup(itemdetails);
                            }

                        }
                    }
                }
                dtpFrom.Focus();
            }
            catch (Exception ex)
            {
                dtpFrom.Focus();
                GARLADOR.BLL.Errorlog.WriteError("InterStoreTransferOutReport", "dgvRecords_CellDoubleClick", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Exports each realized row whose Select cell is true. GetCheckedDetail must return a
        /// non-empty BillNo first, or the user is told and nothing is exported. Each checked bill
        /// with lines opens its own export popup through PrintExportReport.
        /// </summary>
        private void SendToExport()
        {
            if (dgvRecords.Items.Count > 0 == false)
                return;

            string billNo;
            billNo = GARLADOR.ClsGeneral.GetCheckedDetail(dgvRecords, "Select", "BillNo");
            if (billNo.Trim() == "")
            {
                GARLADOR.Validation.v.MsgBox("Invalid Bill No...");
                dtpFrom.Focus();
                return;
            }

            foreach (object item in dgvRecords.Items)
            {
                Xceed.Wpf.DataGrid.DataRow row = dgvRecords.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;
                if (row != null)
                {
                    if (!(Convert.ToBoolean(((System.Windows.Controls.ContentControl)(row).Cells["Select"]).Content)))
                        continue;

                    // The column names here, including PurchaseRate aliased as Cost, are the
                    // fields the report is bound to. A bill with no lines is skipped.
                    System.Data.DataTable dt = GARLADOR.BLL.DB.GetData("select BillNo,Tostore,ItemName,t.Unit,t.Batch,t.Expiry,t.Qty,t.PurchaseRate as 'Cost',t.VAT,t.NetAmt,t.MRP from InterStore_InventoryTransferOut t left join rx_drug d on t.ItemNumber = d.ItemNumber where billno='" + ((System.Windows.Controls.ContentControl)(row).Cells["BillNo"]).Content.ToString().Trim().Replace("'", "''") + "'");
                    if (dt.Rows.Count > 0 == false)
                        continue;
                    // Per-bill sums, traced: lines (Qty 2, MRP 10, NetAmt 18) and (Qty 1, MRP 5,
                    // NetAmt 5) give totalNetAmt 23 and totalMRP 25. VAT is rewritten in the table
                    // with two decimals, for example "5" becomes "5.00". A line that throws is
                    // passed over by the empty catch, and the sums so far are kept.
                    double totalNetAmt = 0, totalMRP = 0;
                    foreach (System.Data.DataRow dr in dt.Rows)
                    {
                        try
                        {
                            if (GARLADOR.ClsGeneral.IsNumeric(dr["NetAmt"].ToString().Trim()))
                            {
                                totalNetAmt += Convert.ToDouble(dr["NetAmt"].ToString().Trim());
                            }
                            if (GARLADOR.ClsGeneral.IsNumeric(dr["MRP"].ToString().Trim()) && GARLADOR.ClsGeneral.IsNumeric(dr["Qty"].ToString().Trim()))
                            {
                                totalMRP += Convert.ToDouble(dr["MRP"].ToString().Trim()) * Convert.ToDouble(dr["Qty"].ToString().Trim());
                            }
                            if (GARLADOR.ClsGeneral.IsNumeric(dr["VAT"].ToString().Trim()))
                            {
                                dr["VAT"] = string.Format("{0:0.00}", Convert.ToDouble(dr["VAT"].ToString().Trim()));
                            }
                        }
                        catch
                        {
                        }

                    }
                    // An empty type is passed. PrintExportReport always builds the report and
                    // opens the export popup whatever the type.
                    PrintExportReport("", dt, ((System.Windows.Controls.ContentControl)(row).Cells["BillNo"]).Content.ToString().Trim(), totalNetAmt, totalMRP);
                }
            }
            // The click handler also restores the cursor in its finally block.
            this.Cursor = Cursors.Arrow;

        }

        /// <summary>
        /// Builds the chalan report for one bill and hands it to the export popup. The sending
        /// store's name, address and phone come from GlobalData. ToStoreName is taken from the
        /// first data row, which relies on the callers skipping bills with no lines. The amounts
        /// are formatted with prefixes, for example 23 becomes "NetAmount : 23.00".
        /// </summary>
        private void PrintExportReport(string type, System.Data.DataTable dt, string BillNo, double NetAmount, double MRPtotal)
        {
            try
            {
                if (dgvRecords.Items.Count > 0 == false)
                    return;

                TransferOutStatement rptTransferIn = new TransferOutStatement();
                TransferOutDS objTransferIN = new TransferOutDS();

                TORLETOR.Reportview frmRptViewer = new TORLETOR.Reportview();
                CrystalDecisions.CrystalReports.Engine.ReportDocument crReportDocument = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
                frmRptViewer.Rpt.DataContext = rptTransferIn;

                // The .rpt stands two folders above the program's own folder, wherever it starts from.
                crReportDocument.Load(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../TransferOutStatement.rpt"));
                crReportDocument.SetDataSource(dt);

                // Each parameter name here has to exist in TransferOutStatement.rpt for
                // SetParameterValue to accept it.
                crReportDocument.SetParameterValue("FromStoreName", GlobalData.GlobalVariables.PhStoreName.ToString().Trim());
                crReportDocument.SetParameterValue("FromStoreAddress", GlobalData.GlobalVariables.PhAddress);
                crReportDocument.SetParameterValue("FromStorePhone", GlobalData.GlobalVariables.PhTelephone);
                crReportDocument.SetParameterValue("ToStoreName", dt.Rows[0]["ToStore"].ToString());
                crReportDocument.SetParameterValue("BillNo", BillNo);
                crReportDocument.SetParameterValue("OrderType", "TransferOut-Chalan");
                crReportDocument.SetParameterValue("NetAmount", "NetAmount : " + string.Format("{0:0.00}", NetAmount));
                crReportDocument.SetParameterValue("MRPTotal", "Total Amount : " + string.Format("{0:0.00}", MRPtotal));
                frmRptViewer.Rpt.DataContext = crReportDocument;

                // The popup receives the loaded report document, the grid and the base file name
                // "InterStore_TransferOut". BackGroundPopup displays it.
                ExportSelectPopUp objExportPopUp = new ExportSelectPopUp();
                objExportPopUp.crReportDocument = crReportDocument;
                objExportPopUp.dgv = this.dgvRecords;
                objExportPopUp.FileName = "InterStore_TransferOut";

                GARLADOR.ClsGeneral.BackGroundPopup(objExportPopUp);

            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("ModifyExpiredItemReport", "PrintReport", ex.Message, ex.StackTrace);
            }
        }


        /// <summary>
        /// Exports only when the grid has rows. The finally block puts back the arrow cursor and
        /// the button focus, whether the export succeeds, fails, or nothing is found.
        /// </summary>
        private void btnReadyToReturnExport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Cursor = Cursors.Wait;
                if (dgvRecords.Items.Count > 0)
                {
                    SendToExport();
                }
                else
                {
                    GARLADOR.Validation.v.MsgBox("Record Not Found....");
                }
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("ModifyExpiredItemReport", "btnReadyToReturnExport_Click", ex.Message, ex.StackTrace);
            }
            finally
            {
                this.Cursor = Cursors.Arrow;
                btnReadyToReturnExport.Focus();

            }
        }

        /// <summary>
        /// Builds the same chalan report as PrintExportReport. An empty type sends it straight to a
        /// printer, and any other value shows the Reportview window. The callers here always pass
        /// "".
        /// </summary>
        private void PrintReport(string type, System.Data.DataTable dt, string BillNo, double NetAmount, double MRPtotal)
        {
            try
            {
                if (dgvRecords.Items.Count > 0 == false)
                    return;

                TransferOutStatement rptTransferIn = new TransferOutStatement();
                TransferOutDS objTransferIN = new TransferOutDS();

                TORLETOR.Reportview frmRptViewer = new TORLETOR.Reportview();
                CrystalDecisions.CrystalReports.Engine.ReportDocument crReportDocument = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
                frmRptViewer.Rpt.DataContext = rptTransferIn;

                crReportDocument.Load(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../TransferOutStatement.rpt"));
                crReportDocument.SetDataSource(dt);

                crReportDocument.SetParameterValue("FromStoreName", GlobalData.GlobalVariables.PhStoreName.ToString().Trim());
                crReportDocument.SetParameterValue("FromStoreAddress", GlobalData.GlobalVariables.PhAddress);
                crReportDocument.SetParameterValue("FromStorePhone", GlobalData.GlobalVariables.PhTelephone);
                crReportDocument.SetParameterValue("ToStoreName", dt.Rows[0]["ToStore"].ToString());
                crReportDocument.SetParameterValue("BillNo", BillNo);
                crReportDocument.SetParameterValue("OrderType", "TransferOut-Chalan");
                crReportDocument.SetParameterValue("NetAmount", "NetAmount : " + string.Format("{0:0.00}", NetAmount));
                crReportDocument.SetParameterValue("MRPTotal", "Total Amount : " + string.Format("{0:0.00}", MRPtotal));
                frmRptViewer.Rpt.DataContext = crReportDocument;

                if (type == "")
                {
                    int iffrom = 0;
                    int iftopage = 0;
                    int copies = 0;

                    // The chosen printer is kept in the field for the life of this control, so the
                    // dialog appears only on the first print. Later prints reuse that printer and
                    // the copies, from page and to page chosen then.
                    if (this.PrinterName == "")
                    {
                        // A Windows Forms print dialog is bound to a PrintDocument, so the user's
                        // choices can be read back from pd.PrinterSettings after OK.
                        System.Drawing.Printing.PrintDocument pd = new System.Drawing.Printing.PrintDocument();
                        System.Windows.Forms.PrintDialog pdlg = new System.Windows.Forms.PrintDialog();
                        pdlg.Document = pd;
                        System.Windows.Forms.DialogResult result = pdlg.ShowDialog();
                        // If the dialog is cancelled, PrinterName stays empty and the dialog
                        // appears again on the next print. Printing errors inside are swallowed by
                        // the empty catch.
                        if (result == System.Windows.Forms.DialogResult.OK)
                        {
                            // PrinterName is set before the inner try, so once a non-empty name is
                            // stored, every later print takes the else branch even if this print
                            // failed.
                            PrinterName = pd.PrinterSettings.PrinterName;
                            try
                            {
                                if (PrinterName != "")
                                {
                                    copies = pd.PrinterSettings.Copies;
                                    iffrom = pd.PrinterSettings.FromPage;
                                    iftopage = pd.PrinterSettings.ToPage;
                                    PrinterCopies = copies;
                                    PrinterFromPage = iffrom;
                                    PrinterToPage = iftopage;
                                    crReportDocument.PrintOptions.PrinterName = PrinterName;
                                    // The second argument turns collation off. Copies and the page
                                    // range are the ones picked in the dialog and now stored in
                                    // the fields.
                                    crReportDocument.PrintToPrinter(copies, false, iffrom, iftopage);
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                    else
                    {
                        try
                        {
                            if (PrinterName != "")
                            {
                                crReportDocument.PrintOptions.PrinterName = PrinterName;
                                // Reuses the stored printer settings without asking the user
                                // again.
                                crReportDocument.PrintToPrinter(PrinterCopies, false, PrinterFromPage, PrinterToPage);
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                else
                {
                    // Only reached for a non-empty type.
                    frmRptViewer.Show();
                }
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("ModifyExpiredItemReport", "PrintReport", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Prints each realized row whose Select cell is true, after GetCheckedDetail confirms a
        /// BillNo. When several bills are checked and no printer is stored yet, the dialog shows
        /// for the first bill and the rest print to that printer without asking.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            if (dgvRecords.Items.Count > 0 == false)
                return;

            string billNo;
            billNo = GARLADOR.ClsGeneral.GetCheckedDetail(dgvRecords, "Select", "BillNo");
            if (billNo.Trim() == "")
            {
                GARLADOR.Validation.v.MsgBox("Invalid Bill No...");
                dtpFrom.Focus();
                return;
            }

            foreach (object item in dgvRecords.Items)
            {
                Xceed.Wpf.DataGrid.DataRow row = dgvRecords.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;
                if (row != null)
                {
                    if (!(Convert.ToBoolean(((System.Windows.Controls.ContentControl)(row).Cells["Select"]).Content)))
                        continue;

                    // The same per-bill line query and totals as SendToExport, so the printed and
                    // exported chalans carry the same data and amounts.
                    System.Data.DataTable dt = GARLADOR.BLL.DB.GetData("select BillNo,Tostore,ItemName,t.Unit,t.Batch,t.Expiry,t.Qty,t.PurchaseRate as 'Cost',t.VAT,t.NetAmt,t.MRP from InterStore_InventoryTransferOut t left join rx_drug d on t.ItemNumber = d.ItemNumber where billno='" + ((System.Windows.Controls.ContentControl)(row).Cells["BillNo"]).Content.ToString().Trim().Replace("'", "''") + "'");
                    if (dt.Rows.Count > 0 == false)
                        continue;
                    double totalNetAmt = 0, totalMRP = 0;
                    foreach (System.Data.DataRow dr in dt.Rows)
                    {
                        try
                        {
                            if (GARLADOR.ClsGeneral.IsNumeric(dr["NetAmt"].ToString().Trim()))
                            {
                                totalNetAmt += Convert.ToDouble(dr["NetAmt"].ToString().Trim());
                            }
                            if (GARLADOR.ClsGeneral.IsNumeric(dr["MRP"].ToString().Trim()) && GARLADOR.ClsGeneral.IsNumeric(dr["Qty"].ToString().Trim()))
                            {
                                totalMRP += Convert.ToDouble(dr["MRP"].ToString().Trim()) * Convert.ToDouble(dr["Qty"].ToString().Trim());
                            }
                            if (GARLADOR.ClsGeneral.IsNumeric(dr["VAT"].ToString().Trim()))
                            {
                                dr["VAT"] = string.Format("{0:0.00}", Convert.ToDouble(dr["VAT"].ToString().Trim()));
                            }
                        }
                        catch
                        {
                        }

                    }
                    // An empty type makes PrintReport print directly instead of opening the
                    // viewer.
                    PrintReport("", dt, ((System.Windows.Controls.ContentControl)(row).Cells["BillNo"]).Content.ToString().Trim(), totalNetAmt, totalMRP);
                }
            }
            this.Cursor = Cursors.Arrow;

        }

        /// <summary>
        /// Makes Select behave as a single choice whenever the grid gains focus with a selection.
        /// Every realized row's Select is cleared, and then the current row's value is flipped.
        /// Since the current row was just cleared, it always ends up checked and all other realized
        /// rows end up unchecked.
        /// </summary>
        private void dgvRecords_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvRecords.SelectedIndex > -1)
                {
                    // The selected item is made current so that the row whose Select gets set is
                    // the selected one.
                    dgvRecords.CurrentItem = dgvRecords.Items[dgvRecords.SelectedIndex];
                    Xceed.Wpf.DataGrid.DataRow currentrow = dgvRecords.GetContainerFromItem(dgvRecords.CurrentItem) as Xceed.Wpf.DataGrid.DataRow;
                    foreach (object item in dgvRecords.Items)
                    {
                        Xceed.Wpf.DataGrid.DataRow row = dgvRecords.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;
                        if (row != null)
                        {
                            ((System.Windows.Controls.ContentControl)(row).Cells["Select"]).Content = Convert.ToBoolean("False");
                        }
                    }
                    if (currentrow != null)
                    {
                        ((System.Windows.Controls.ContentControl)(currentrow).Cells["Select"]).Content = !(Convert.ToBoolean(((System.Windows.Controls.ContentControl)(currentrow).Cells["Select"]).Content));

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

    }
}
