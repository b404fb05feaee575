/*
 * A window that lists the batch rows of one vendor bill in a grid and lets the user print them or
 * export them through a Crystal report. The caller fills dtBatch, BillNo and Supplier before the
 * window loads. The load handler binds the table to the grid, or closes the window when the table
 * is empty. Print and export load the same report file, fill it from the grid's rows and set the
 * store name, bill number and supplier as report parameters.
 */
using GARLADOR;
using GARLADOR.BLL;
using System;
using System.Data;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using GlobalData;
using CrystalDecisions.CrystalReports.Engine;
using System.Windows.Threading;
using Xceed.Wpf.DataGrid;

namespace TORLETOR.POS
{
    public partial class VendorBillDetail : Window
    {
        /// <summary>
        /// Read once by the load handler, so rows added after loading never reach the grid.
        /// </summary>
        public DataTable dtBatch = new DataTable();
        public string BillNo = ""; public string Supplier = "";
        public VendorBillDetail()
        {
            InitializeComponent();
        }
        private void BillItemDetail_Load(object sender, RoutedEventArgs e)
        {
            // An empty table closes the window at once, so printing or exporting nothing can't be
            // reached.
            if (dtBatch.Rows.Count > 0)
            {
                dgvBatch.ItemsSource = dtBatch.DefaultView;
                dgvBatch.CurrentItem = dgvBatch.Items[0];
                // DoRow is queued at ApplicationIdle so it runs after the grid has built its row
                // containers. A direct call could find none yet for the first row.
                this.Dispatcher.BeginInvoke((Action<object>)DoRow, System.Windows.Threading.DispatcherPriority.ApplicationIdle, new object[] { dgvBatch.CurrentItem });
                dgvWidthSetting();
            }
            else { Close(); }
            btnCancel.Focus();
        }
        private void DoRow(object item)
        {
            // GetContainerFromItem returns null when the row has no container, for example when
            // the grid has not yet realised it. In that case the cell loop is skipped.
            var dataRow = dgvBatch.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;
            if (dataRow != null)
            {
               
                    foreach (var dataCell in dataRow.Cells)
                    {
                        if (dataCell != null)
                        {
                            if (dataCell.FieldName == "SNo")
                            {
                            }
                        }
                    }

            }
        }
         private void dgvWidthSetting()
        {
            try
            {
                // The serial number column keeps its data but shows no header text. VendorID and
                // BillNo stay in the table but are not shown in the grid.
                dgvBatch.Columns["SNo"].Title = "";
               
                dgvBatch.Columns["VendorID"].Visible = false;
                dgvBatch.Columns["BillNo"].Visible = false;
                ClsGeneral.gridsetting(dgvBatch);
            }
            catch (Exception ex)
            {
               GARLADOR.Validation.v.MsgBox(ex.Message);
               // Any exception while setting up the columns is shown and logged here, so the
               // window stays open.
               Errorlog.WriteError("InvBatchSelection", "dgvWidthSetting", ex.Message, ex.StackTrace);
            }
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
          this.Close();
        }
        
        private void btnReadyToReturnExport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The finally block restores the arrow cursor and the button focus whether the
                // export succeeds or throws.
                this.Cursor = System.Windows.Input.Cursors.Wait;
                // The count comes from the grid's items, not from dtBatch.
                if (dgvBatch.Items.Count > 0)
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
                Errorlog.WriteError("ModifyExpiredItemReport", "btnReadyToReturnExport_Click", ex.Message, ex.StackTrace);
            }
            finally { this.Cursor = System.Windows.Input.Cursors.Arrow; btnReadyToReturnExport.Focus(); }
        }
        /// <summary>
        /// Builds the report from the grid's rows and passes it, together with the grid, to the
        /// export popup, which uses "Vendor_Bill_Detail" as the file name. Exceptions are rethrown
        /// to the click handler, which shows and logs them.
        /// </summary>
        private void SendToExport()
        {
            try
            {
                if (dgvBatch.Items.Count > 0)
                {

                    VendorBillDetail spp = new VendorBillDetail();
                    POS.VendorBillDetailDS ds = new VendorBillDetailDS();
                    Reportview rptv = new Reportview();
                    ReportDocument doc = new ReportDocument();

                    DataTable dtLedgerDay = new DataTable();
                    dtLedgerDay = ClsGeneral.DataViewAsDataTable(dgvBatch);
                    rptv.Rpt.DataContext = spp;
                    // The .rpt stands two folders above the program's own folder, wherever it starts from.
                    doc.Load(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../VendorBillDetail.rpt"));
                    doc.SetDataSource(dtLedgerDay);
                    doc.SetParameterValue("PhName", GlobalVariables.PhStoreName);
                    // The bill number gets a label prefix: a BillNo of "B12" becomes "BillNo :B12"
                    // in the report.
                    doc.SetParameterValue("BillNo", "BillNo :" + BillNo);
                    doc.SetParameterValue("Supplier", Supplier);
                    // This replaces the DataContext set earlier, so the report view ends up bound
                    // to the report document.
                    rptv.Rpt.DataContext = doc;

                    TORLETOR.PopUp.ExportSelectPopUp opup = new TORLETOR.PopUp.ExportSelectPopUp();
                    opup.crReportDocument = doc;
                    opup.dgv = dgvBatch;
                    opup.FileName = "Vendor_Bill_Detail";
                    ClsGeneral.BackGroundPopup(opup);

                }
               
            }
            catch
            {
                throw;
            }

        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvBatch.Items.Count > 0)
                {
                    // The same report as the export, sent to the report printer.
                    ReportDocument doc = new ReportDocument();
                    doc.Load(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../VendorBillDetail.rpt"));
                    doc.SetDataSource(ClsGeneral.DataViewAsDataTable(dgvBatch));
                    doc.SetParameterValue("PhName", GlobalVariables.PhStoreName);
                    doc.SetParameterValue("BillNo", "BillNo :" + BillNo);
                    doc.SetParameterValue("Supplier", Supplier);
                    // The report goes to the printer named in GlobalVariables.ReportPrinter, not
                    // to the system default printer.
                    doc.PrintOptions.PrinterName = GlobalVariables.ReportPrinter;
                    // Prints one uncollated copy. A start and end page of 0 print all pages.
                    doc.PrintToPrinter(1, false, 0, 0);
                }
                else
                {
                    GARLADOR.Validation.v.MsgBox("Record Not Found....");
                }
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("VendorBillDetail", "btnPrint_Click", ex.Message, ex.StackTrace);
            }
        }
       
    }
   
 
}
