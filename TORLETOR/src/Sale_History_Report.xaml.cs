/*
 * Shows sold inventory records in a grid. They are filtered by a date range and, optionally, by
 * item, bill number and manufacturer. Generating builds a SQL query from the filters, loads it
 * through DB.GetData and binds the table's view to the grid. Column setup then queues one
 * idle-priority pass per row, which rounds amount cells for display and adds NetAmt into the
 * shared Total shown in the label. Export turns the grid's current view into a DataTable and
 * passes a Crystal Reports document built from it to an export popup.
 */
using GlobalData;
using GARLADOR;
using GARLADOR.BLL;
using static GARLADOR.Validation;
using TORLETOR.Controls;
using Xceed.Wpf.DataGrid;
using Xceed.Wpf.DataGrid.Views;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using CrystalDecisions.CrystalReports.Engine;
using TORLETOR.PopUp;
using System.Windows.Threading;


namespace TORLETOR
{
    /// <summary>
    /// Interaction logic for Sale_History_Report.xaml
    /// </summary>
    public partial class Sale_History_Report : UserControl
    {
        /// <summary>
        /// Running sum of NetAmt for the rows currently bound; it is zeroed in dgvWidthSetting and
        /// added to by each queued DoRow call.
        /// </summary>
        double Total = 0;
     
        public Sale_History_Report()
        {
            InitializeComponent();
        }
        private void SalesHistoryReport_Load(object sender, RoutedEventArgs e)
        {
            try
            {
                // Both pickers start on the same date, so the first report covers a single day.
                dtpFrom.SelectedDate = GlobalVariables.CurrentDate;
                dtpTo.SelectedDate = GlobalVariables.CurrentDate;
                lblTotal.Content = "";

                dtpFrom.Focus();
            }
            catch (Exception ex)
            {
                dtpFrom.Focus(); 
                // Errors are logged with the class and method names and then shown, after focus
                // returns to the From date.
                Errorlog.WriteError("SalesHistoryReport", "SalesHistoryReport_Load", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }
        private void btnGenerate_Click(object sender, RoutedEventArgs e)
        {
            GetReport();
        }
        private void GetReport()
        {
           
            try
            {


                string strSelQry = "";
                string strWhereQry = "";

                // SNo numbers rows newest first, matching the final order by, so the grid reads 1,
                // 2, 3 downward; isnull turns missing amounts into zero.
                strSelQry = "select row_number() over(order by inv.CreatedDate desc) as 'SNo', inv.recordid,inv.DrugID, dr.ItemNumber as 'ItemNo', dr.ItemName ,inv.SoldBillNo BillNo,convert(varchar(20),inv.CreatedDate,101) Date, inv.Batch,isnull(inv.QtyOut,'0.00') Qty, isnull(inv.MRP,'0.00') MRP, isnull(inv.Discount,'0.00') Discount,isnull(inv.DiscountAmt,'0.00') DiscountAmt, isnull(inv.VAT,'0.00') VAT,isnull(inv.VATAmt,'0.00') VATAmt,isnull(inv.NetAmt,'0.00') NetAmt from rx_inventorymgmt inv left outer join rx_user u1 on u1.recordid=inv.createdby left outer join rx_user u2 on u2.recordid=inv.createdby left outer join rx_drug dr on dr.recordid=inv.DrugID where inventorytype='Sold' ";
                // The item filter applies only when the picker has text and its Tag holds an id
                // other than empty or 0.
                if (txtItemSku.TextBox1.Text.Trim() != "" && txtItemSku.TextBox1.Tag.ToString().Trim() != "" && txtItemSku.TextBox1.Tag.ToString().Trim() != "0")
                {
                    // Doubling single quotes keeps the value inside the quoted SQL literal.
                    strWhereQry = strWhereQry + " and inv.DrugID='" + txtItemSku.TextBox1.Tag.ToString().Trim().Replace("'", "''") + "' ";
                }

                if (txtBillNo.Text.Trim() != "")
                {
                    strWhereQry = strWhereQry + " and inv.SoldBillNo='" + txtBillNo.Text.Trim().Replace("'", "''") + "' ";
                }

                if (txtMfg.TextBox1.Text.Trim() != "")
                {
                    strWhereQry = strWhereQry + " and dr.MfgId='" + txtMfg.TextBox1.Tag.ToString().Replace("'", "''") + "' ";
                }

                // With an item chosen, the date range is joined to the item id condition;
                // otherwise the range alone is added.
                if (txtItemSku.TextBox1.Text.Trim() != "" && txtItemSku.TextBox1.Tag.ToString().Trim() != "" && txtItemSku.TextBox1.Tag.ToString().Trim() != "0")
                {
                    // Converting CreatedDate to style 101 text and back drops the time, so a sale
                    // at 15:30 on the To date becomes midnight of that day and still falls within
                    // the between range.
                    strWhereQry = strWhereQry + "  and inv.DrugID='" + txtItemSku.TextBox1.Tag.ToString().Trim().Replace("'", "''") + "' and convert(datetime,convert(varchar(20),inv.CreatedDate,101)) between convert(datetime,'" + Convert.ToDateTime(dtpFrom.SelectedDate).ToString("MM/dd/yyyy") + "') and convert(datetime,'" + Convert.ToDateTime(dtpTo.SelectedDate).ToString("MM/dd/yyyy") + "') ";

                }
                else
                {
                    strWhereQry = strWhereQry + " and convert(datetime,convert(varchar(20),inv.CreatedDate,101)) between convert(datetime,'" + Convert.ToDateTime(dtpFrom.SelectedDate).ToString("MM/dd/yyyy") + "') and convert(datetime,'" + Convert.ToDateTime(dtpTo.SelectedDate).ToString("MM/dd/yyyy") + "') ";
                }
               
                

                // The order by is appended after all filters, since the where clause must come
                // before it.
                System.Data.DataTable dtbl = DB.GetData(strSelQry + strWhereQry + " order by inv.CreatedDate desc");

                // With no rows the grid is cleared, but the label keeps whatever total it showed
                // before.
                if (dtbl.Rows.Count > 0)
                {
                    this.dgvRecords.ItemsSource = dtbl.DefaultView;
                    dgvWidthSetting();
                }
                else
                {
                    v.MsgBox("No Record Found...");
                    this.dgvRecords.ItemsSource = null;
                }
                dtpFrom.Focus();
            }
            catch (Exception ex)
            {
                dtpFrom.Focus(); 
                Errorlog.WriteError("SalesHistoryReport", "btnGenerate_Click", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }
        /// <summary>
        /// Must run only after rows are bound, since it indexes columns by the query's aliases; a
        /// missing alias throws and is reported by the catch.
        /// </summary>
        private void dgvWidthSetting()
        {
            try
            {
                //disable the Visiblity of Columns 
                dgvRecords.Columns["recordid"].Visible = false;
                dgvRecords.Columns["DrugID"].Visible = false;
                dgvRecords.Columns["DrugID"].Visible = false;
                dgvRecords.Columns["SNo"].Title = "";
                dgvRecords.Columns["Discount"].Title = "Dis%";
                dgvRecords.Columns["DiscountAmt"].Title = "DisAmt";
                ClsGeneral.gridsetting(dgvRecords, "Qty,MRP,Discount,VAT,NetAmt,VATAmt,DiscountAmt", "SNo");

                // Queuing at ApplicationIdle lets the grid build its row containers first, so
                // DoRow can find and reformat the cells of rows on screen.
                Total = 0;
                foreach (var item in dgvRecords.Items)
                {
                   
                    this.Dispatcher.BeginInvoke(new Action<object>(DoRow), DispatcherPriority.ApplicationIdle, item);

                }
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                Errorlog.WriteError("SalesHistoryReport", "dgvWidthSetting", ex.Message, ex.StackTrace);
            }
        }
        /// <summary>
        /// Adds one row's NetAmt to Total and refreshes the label, so the label grows as the queued
        /// calls run. With a realized row container, it reads cell content and reformats the seven
        /// amount columns as whole numbers; for example, 12.6 shows as 13. Without a container, it
        /// reads NetAmt from the DataRowView instead.
        /// </summary>
        private void DoRow(object item)
        {
            Xceed.Wpf.DataGrid.DataRow drUi = this.dgvRecords.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;
            if (drUi != null)
            {
                foreach (DataCell dc in drUi.Cells)
                {
                    if (dc != null)
                    {
                        if (dc.FieldName == "Qty" || dc.FieldName == "MRP" || dc.FieldName == "Discount" || dc.FieldName == "DiscountAmt" || dc.FieldName == "VAT" || dc.FieldName == "VATAmt" || dc.FieldName == "NetAmt")
                        {
                            if (dc.Content != null)
                            {
                                // The amount is added before it is rounded for display.
                                if (dc.FieldName == "NetAmt")
                                {
                                    Total = Total + Convert.ToDouble(dc.Content.ToString().Trim());
                                }
                                if (ClsGeneral.IsNumeric(dc.Content.ToString()))
                                {
                                    dc.Content = string.Format("{0:0}", Convert.ToDouble(dc.Content.ToString().Trim()));
                                   
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                System.Data.DataRowView drv = item as System.Data.DataRowView;
                // The DataView check skips rows from an earlier report whose queued calls run
                // after a new ItemsSource was bound; null amounts are skipped too.
                if (drv != null && drv.DataView == dgvRecords.ItemsSource && drv["NetAmt"] != DBNull.Value)
                {
                    Total = Total + Convert.ToDouble(drv["NetAmt"]);
                }
            }
            // Example: NetAmt values 12.60 and 7.25 give a Total of 19.85 and the label "Total
            // Amount - 19.85".
            lblTotal.Content = "Total Amount - " + string.Format("{0:0.00}", Total);
            lblTotal.Background = System.Windows.Media.Brushes.Red;
        }
        /// <summary>
        /// The control must sit directly inside a Grid; removing it from that Grid closes the
        /// report.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            ((this.Parent as Grid)).Children.Remove(this);
        }
        /// <summary>
        /// Keyboard focus events are routed to the mouse handlers, which are empty.
        /// </summary>
        private void btnDisplayAll_Enter(object sender, RoutedEventArgs e)
        {
            btnDisplayAll_MouseEnter(sender, e);
        }
        private void btnDisplayAll_Leave(object sender, RoutedEventArgs e)
        {
            btnDisplayAll_MouseLeave(sender, e);
        }
        private void btnDisplayAll_MouseEnter(object sender, RoutedEventArgs e)
        {
          }
        private void btnDisplayAll_MouseLeave(object sender, RoutedEventArgs e)
        {
          }
        /// <summary>
        /// Enter regenerates only after a manufacturer was chosen, judged by its text and a Tag
        /// other than empty or 0.
        /// </summary>
        private void txtMfg_KeyPress(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (txtMfg.TextBox1.Text.Trim() != "" && txtMfg.TextBox1.Tag.ToString().Trim() != "" && txtMfg.TextBox1.Tag.ToString().Trim() != "0")
                {
                    btnGenerate_Click(sender, e);
                }
            }
        }
        /// <summary>
        /// Exporting does nothing when the grid has no rows.
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvRecords.Items.Count > 0)
                {
                    Sale_History_Report salehistoryreports = new Sale_History_Report();
                    SaleHistoryDS dtTable = new SaleHistoryDS();
                    Reportview rptviewer = new Reportview();
                    ReportDocument cryRpt = new ReportDocument();


                    System.Data.DataTable table = new System.Data.DataTable();
                    // The table is taken from the grid rather than from the query, so it follows
                    // the grid's current view.
                    table = ClsGeneral.DataViewAsDataTable(this.dgvRecords);

                    rptviewer.Rpt.DataContext = salehistoryreports;
                    // The report file is resolved two folders above the application base
                    // directory.
                    cryRpt.Load(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../SaleHistoryReport.rpt"));
                    cryRpt.SetDataSource(table);////passing the datatable holding data
                    cryRpt.SetParameterValue("PhName", GlobalVariables.PhStoreName);

                    rptviewer.Rpt.DataContext = cryRpt;
                    // The popup receives both the report document and the grid, along with the
                    // base name used for the exported file.
                    ExportSelectPopUp escselect = new ExportSelectPopUp();
                    escselect.crReportDocument = cryRpt;
                    escselect.dgv = dgvRecords;
                    escselect.FileName = "Sale_History";
                    ClsGeneral.BackGroundPopup(escselect);
                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("SalesHistoryReport", "btnExport_Click", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }
    }
}
