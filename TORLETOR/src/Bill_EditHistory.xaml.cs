/*
 * Shows the edit history of one bill, old and new amounts and pay modes with user and date, in an
 * Xceed grid, and exports or prints it through BillEditHistory.rpt. The caller fills dtBatch,
 * BillNo and Supplier before the window loads; an empty table closes the window. Export and print
 * both feed the report the grid's current view plus the store name, bill number and supplier. The
 * printer, copies and page range confirmed in the first print dialog are stored in fields and
 * reused by later prints from the same window.
 */
using System;
using System.Data;
using System.Windows;
using CrystalDecisions.CrystalReports.Engine;
using System.Windows.Controls;
using GlobalData;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using System.Diagnostics;
using Xceed.Wpf.DataGrid;
using CrystalDecisions.Shared;
using TORLETOR.PopUp;
using System.Drawing.Printing;
using System.Windows.Forms;


namespace TORLETOR
{
    /// <summary>
    /// Interaction logic for Bill_EditHistory.xaml
    /// </summary>
    public partial class BillEditHistory : Window
    {
        /// <summary>
        /// Filled by the caller before loading; with no rows the load handler closes the window
        /// instead of binding the grid.
        /// </summary>
        public DataTable dtBatch = new DataTable();
        public string BillNo = "";
        public string Supplier = "";
        /// <summary>
        /// Print settings kept after the first confirmed dialog; while PrinterName is empty each
        /// print shows the dialog.
        /// </summary>
        private string PrinterName = "";
        private int PrintCopyCount = 0;
        private int PrintStartPage = 0;
        private int PrintEndPage = 0;

        public BillEditHistory()
        {
            InitializeComponent();               
        }

        private void BillEditHistory_Load(object sender, RoutedEventArgs e)
        {
            if (dtBatch.Rows.Count > 0)
            {
                // The grid is bound to dtBatch, with the Select column that modifyTable adds.
                dgvBatch.ItemsSource = GARLADOR.ClsGeneral.modifyTable(dtBatch,false).DefaultView;               
                this.dgvWidthSetting();                
            }
            else
            {
                this.Close();
            }

            btnCancel.Focus();  

        }

        /// <summary>
        /// Sets widths and titles by field name; SNo gets an empty title, and the amount and
        /// pay-mode columns are renamed "OldAmt", "NewAmt" and "OldPayMode".
        /// </summary>
        private void dgvWidthSetting()
        {

            try
            {                
                // Each of these columns is expected in the bound table; any exception here is
                // caught below, shown and logged, and the remaining settings are skipped.
                dgvBatch.Columns["SNo"].Width = 30;
                dgvBatch.Columns["SNo"].Title = "";
                dgvBatch.Columns["LastAmount"].Width = 80;
                dgvBatch.Columns["LastAmount"].Title = "OldAmt";
                dgvBatch.Columns["NewAmount"].Width = 80;
                dgvBatch.Columns["NewAmount"].Title = "NewAmt";  
                dgvBatch.Columns["LastPayMode"].Width = 220;
                dgvBatch.Columns["LastPayMode"].Title = "OldPayMode";
                dgvBatch.Columns["NewPayMode"].Width = 220;
                dgvBatch.Columns["User"].Width = 120;
                dgvBatch.Columns["ModifiedDate"].Width = 150; 

                // The two amount columns are passed as one comma-separated list and SNo as a
                // separate one.
                GARLADOR.ClsGeneral.gridsetting(dgvBatch, "LastAmount,NewAmount", "SNo");

            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("BillEditHistory", "dgvWidthSetting", ex.Message, ex.StackTrace);
            }

        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Builds the report from the grid and opens ExportSelectPopUp with it; exceptions are
        /// rethrown to btnExport_Click, which shows and logs them.
        /// </summary>
        private void SendToExport()
        {
            try
            {
                if (dgvBatch.Items.Count > 0)
                {


                    BillEditHistory crep = new BillEditHistory();
                    BillEditDS ds = new BillEditDS();
                    Reportview frm = new Reportview();
                    ReportDocument cryRpt = new ReportDocument();
                    DataTable dt = new DataTable();

                    // The report is fed from the grid's current view, not from dtBatch, so it
                    // reflects what the grid shows.
                    dt = GARLADOR.ClsGeneral.DataViewAsDataTable(dgvBatch);
                    frm.Rpt.DataContext = crep;
                    // The .rpt stands two folders above the program's own folder, wherever it starts from.
                    cryRpt.Load(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../BillEditHistory.rpt"));
                    cryRpt.SetDataSource(dt);
                    cryRpt.SetParameterValue("PhName", GlobalVariables.PhStoreName);
                    // The parameter carries its own label, so bill "1043" appears as "BillNo :
                    // 1043".
                    cryRpt.SetParameterValue("BillNo", "BillNo : " + this.BillNo);
                    cryRpt.SetParameterValue("Supplier", this.Supplier);
                    frm.Rpt.DataContext = cryRpt;

                    PopUp.ExportSelectPopUp exp = new ExportSelectPopUp();
                    exp.crReportDocument = cryRpt;
                    exp.dgv = dgvBatch;
                    // The popup gets the report, the grid and "Bill_Edit_History" as the file
                    // name.
                    exp.FileName = "Bill_Edit_History";
                    GARLADOR.ClsGeneral.BackGroundPopup(exp);
                    
                }

            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Exports only when the grid has items; an empty grid shows "Record Not Found...."
        /// instead.
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
           
            try
            {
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
                GARLADOR.DAL.Errorlog.WriteError("ModifyExpiredItemReport", "btnReadyToReturnExport_Click", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// An empty type prints to a printer and any other value opens the Reportview window; with
        /// an empty grid nothing happens and no message is shown.
        /// </summary>
        private void pRintReport(string type)
        {
            try
            {
                if (dgvBatch.Items.Count > 0)
                {

                    BillEditHistory crep = new BillEditHistory();
                    BillEditDS ds = new BillEditDS();
                    Reportview frm = new Reportview();
                    ReportDocument cryRpt = new ReportDocument();
                    DataTable dt = new DataTable();

                    dt = GARLADOR.ClsGeneral.DataViewAsDataTable(dgvBatch);
                    frm.Rpt.DataContext = crep;
                    cryRpt.Load(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../BillEditHistory.rpt"));
                    cryRpt.SetDataSource(dt);
                    cryRpt.SetParameterValue("PhName", GlobalVariables.PhStoreName);
                    cryRpt.SetParameterValue("BillNo", "BillNo : " + this.BillNo);
                    cryRpt.SetParameterValue("Supplier", this.Supplier);
                    frm.Rpt.DataContext = cryRpt;

                    if (type == "")
                    {
                        int nCopyCount = 0;
                        int nStartPage = 0;
                        int nEndPage = 0;

                        // The dialog appears only on the first print; later prints reuse the copies
                        // and pages chosen then.
                        if (this.PrinterName == "")
                        {
                            PrintDocument pd = new PrintDocument();
                            System.Windows.Forms.PrintDialog printDialog = new System.Windows.Forms.PrintDialog();
                            printDialog.Document = pd;
                            DialogResult result = printDialog.ShowDialog();
                            // A cancelled dialog prints nothing and leaves PrinterName empty, so
                            // the dialog appears again on the next print.
                            if (result == System.Windows.Forms.DialogResult.OK)
                            {
                                // The name is stored first; copies and pages are read and stored
                                // only if it is not empty.
                                this.PrinterName = pd.PrinterSettings.PrinterName;
                                try
                                {
                                    if (this.PrinterName != "")
                                    {
                                        nCopyCount = pd.PrinterSettings.Copies;
                                        nStartPage = pd.PrinterSettings.FromPage;
                                        nEndPage = pd.PrinterSettings.ToPage;
                                        this.PrintCopyCount = nCopyCount;
                                        this.PrintStartPage = nStartPage;
                                        this.PrintEndPage = nEndPage;
                                        cryRpt.PrintOptions.PrinterName = this.PrinterName;                                        
                                        // Any exception from PrintToPrinter is caught by the empty
                                        // catch below and is not shown or logged.
                                        cryRpt.PrintToPrinter(nCopyCount, false, nStartPage, nEndPage);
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
                                // Reuses the printer, copy count and page range saved by the first
                                // confirmed dialog.
                                if (this.PrinterName != "")
                                {                                    
                                    cryRpt.PrintOptions.PrinterName = this.PrinterName;
                                    cryRpt.PrintToPrinter(this.PrintCopyCount, false, this.PrintStartPage, this.PrintEndPage);
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                    else
                    {
                        // Only reached for a non-empty type, which btnPrint_Click never passes.
                        frm.Show();
                    }

                }

            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("BillEditHistory", "pRintReport", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Always prints directly; pRintReport shows and logs its own errors, so this catch gets
        /// nothing from it.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            try
            {              
                pRintReport("");              
            }
            catch
            {

            }
        }
      
    }
}
