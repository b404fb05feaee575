/*
 * Shows the item lines of one bill in an Xceed grid and turns them into a Crystal report to export
 * or print. The caller fills dtBatch, BillNo, Supplier and FormOpenFrom before the window loads.
 * The load handler binds the table, sizes the columns and queues idle-time passes that round the
 * numeric cells of each realized row. Export picks its report template from FormOpenFrom, while
 * printing always loads BillEditHistory1.rpt; both feed the report the grid's current view plus
 * the store name, bill number and supplier. The printer, copies and page range chosen on the first
 * print are kept in fields and reused by later prints from the same window.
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
    /// Interaction logic for BillItemDetail.xaml
    /// </summary>
    public partial class BillItemDetail : Window
    {
        /// <summary>
        /// Rows to show, filled by the caller before the window loads; if it has no rows, the
        /// window closes itself on load.
        /// </summary>
        public DataTable dtBatch = new DataTable();
        public string BillNo = "";
        public string Supplier = "";
        /// <summary>
        /// Chooses the export template: "supplier" in any letter case selects
        /// SupplierBillDetail.rpt, and any other value, including the empty default, selects
        /// BillEditHistory1.rpt.
        /// </summary>
        public string FormOpenFrom = "";
        /// <summary>
        /// Print settings remembered after the first successful print dialog; an empty PrinterName
        /// means the dialog has not yet been confirmed, so the next print shows it again.
        /// </summary>
        private string PrinterName = "";
        private int PrintCopyCount = 0;
        private int PrintStartPage = 0;
        private int PrintEndPage = 0;

        public BillItemDetail()
        {
            InitializeComponent();               
        }

        private void BillItemDetail_Load(object sender, RoutedEventArgs e)
        {
            // The table must have at least one row; an empty table skips binding and sizing and
            // closes the window.
            if (dtBatch.Rows.Count > 0)
            {
                dgvBatch.ItemsSource = GARLADOR.ClsGeneral.modifyTable(dtBatch,false).DefaultView;
                dgvWidthSetting();
                dgvBatch.Focus();

            }
            else
            {
                this.Close();
            }

            btnCancel.Focus();  

        }

        /// <summary>
        /// Sizes, titles and hides columns by field name, then queues DoRow for every item so its
        /// numbers are rounded once the rows exist on screen.
        /// </summary>
        private void dgvWidthSetting()
        {

            try
            {
                
                // DrugID and boxNo stay in the bound data and in the exported DataTable but are
                // hidden in the grid.
                dgvBatch.Columns["DrugID"].Visible = false;
                dgvBatch.Columns["ItemNumber"].Width = 100;
                dgvBatch.Columns["ItemNumber"].Title = "ItemNo";
                dgvBatch.Columns["ItemName"].Width = 200;
                dgvBatch.Columns["batch"].Width = 90;
                dgvBatch.Columns["boxNo"].Visible = false;
                dgvBatch.Columns["Expiry"].Width = 90;
                // MRP and Return are touched only when the grid has them; the other names are
                // expected to exist, and any exception in this block goes to the catch, which also
                // skips the row formatting queued below.
                if(dgvBatch.Columns["MRP"]!=null)
                    dgvBatch.Columns["MRP"].Width = 70;
                dgvBatch.Columns["Qty"].Width = 70;
                dgvBatch.Columns["Discount"].Width = 70;
                dgvBatch.Columns["VAT"].Width = 70; 
                dgvBatch.Columns["NetAmt"].Width = 100;
                if (dgvBatch.Columns["Return"] != null)                   
                   dgvBatch.Columns["Return"].Width = 70;

                // Select and Return are passed to gridsetting as their own group, apart from
                // the numeric columns.
                GARLADOR.ClsGeneral.gridsetting(dgvBatch, "Qty,MRP,Discount,VAT,NetAmt", "Select,Return");

                // Row containers are created only after layout, so each item is handed to DoRow at
                // ApplicationIdle priority, when GetContainerFromItem can return a realized row.
                foreach (var item in dgvBatch.Items)
                {
                    Dispatcher.BeginInvoke(new Action<object>(DoRow),
                    System.Windows.Threading.DispatcherPriority.ApplicationIdle, item);
                }    

            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("InvBatchSelection", "dgvWidthSetting", ex.Message, ex.StackTrace);
            }

        }


        /// <summary>
        /// Rewrites the MRP, Qty, Discount, VAT and NetAmt cells of one row as whole numbers; a row
        /// with no generated container yields null and is left as it is.
        /// </summary>
        private void DoRow(object item)
        {
            var row = dgvBatch.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;

            if (row != null)
            {
                foreach (DataCell cell in row.Cells)
                {                   
                    if (cell != null)
                    {
                        if (cell.FieldName == "MRP" || cell.FieldName == "Qty" || cell.FieldName == "Discount" || cell.FieldName == "VAT" || cell.FieldName=="NetAmt")
                        {
                            // Only text that IsNumeric accepts is converted, so other content in
                            // these cells keeps its original text.
                            if (GARLADOR.ClsGeneral.IsNumeric(cell.Content.ToString()))
                            {
                                // The "{0:0}" format drops the fraction with rounding: "45.75"
                                // becomes "46" and "12.4" becomes "12".
                                cell.Content = string.Format("{0:0}", Convert.ToDouble(cell.Content.ToString().Trim()));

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

        /// <summary>
        /// Builds the report from the grid and hands it to ExportSelectPopUp; exceptions are
        /// rethrown to btnReadyToReturnExport_Click, which shows and logs them.
        /// </summary>
        private void SendToExport()
        {
            try
            {
                if (dgvBatch.Items.Count > 0)
                {

                    // Both sides are lowered, so "Supplier" and "SUPPLIER" both take this branch;
                    // the two branches differ only in the .rpt file loaded.
                    if (FormOpenFrom.ToLower() == "supplier".ToLower())
                    {

                        SupplierBillDetail crep = new SupplierBillDetail();
                        BillEditDS ds = new BillEditDS();
                        Reportview frm = new Reportview();
                        ReportDocument cryRpt = new ReportDocument();
                        DataTable dt = new DataTable();

                        // The report is fed from the grid's current view, not from dtBatch, so it
                        // reflects what the grid shows.
                        dt = GARLADOR.ClsGeneral.DataViewAsDataTable(dgvBatch);
                        frm.Rpt.DataContext = crep;
                        // The template path is resolved two folders above the program's base
                        // directory.
                        cryRpt.Load(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../SupplierBillDetail.rpt"));
                        cryRpt.SetDataSource(dt);
                        cryRpt.SetParameterValue("PhName", GlobalVariables.PhStoreName);
                        // The parameter carries its own label, so bill "1043" prints as "BillNo :
                        // 1043".
                        cryRpt.SetParameterValue("BillNo", "BillNo : " + this.BillNo);
                        cryRpt.SetParameterValue("Supplier", this.Supplier);
                        frm.Rpt.DataContext = cryRpt;

                        // The popup gets both the report and the grid, and uses "Bill_Detail" as
                        // the file name.
                        PopUp.ExportSelectPopUp exp = new ExportSelectPopUp();
                        exp.crReportDocument = cryRpt;
                        exp.dgv = dgvBatch;
                        exp.FileName = "Bill_Detail";
                        GARLADOR.ClsGeneral.BackGroundPopup(exp);
                    
                    }
                    else
                    {
                        BillEditHistory crep = new BillEditHistory();
                        BillEditDS ds = new BillEditDS();
                        Reportview frm = new Reportview();
                        ReportDocument cryRpt = new ReportDocument();
                        DataTable dt = new DataTable();

                        dt = GARLADOR.ClsGeneral.DataViewAsDataTable(dgvBatch);
                        frm.Rpt.DataContext = crep;
                        cryRpt.Load(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../BillEditHistory1.rpt"));
                        cryRpt.SetDataSource(dt);
                        cryRpt.SetParameterValue("PhName", GlobalVariables.PhStoreName);
                        cryRpt.SetParameterValue("BillNo", "BillNo : " + this.BillNo);
                        cryRpt.SetParameterValue("Supplier", this.Supplier);
                        frm.Rpt.DataContext = cryRpt;

                        PopUp.ExportSelectPopUp exp = new ExportSelectPopUp();
                        exp.crReportDocument = cryRpt;
                        exp.dgv = dgvBatch;
                        exp.FileName = "Bill_Detail";
                        GARLADOR.ClsGeneral.BackGroundPopup(exp);

                    }
                    
                }

            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Exports only when the grid has items, otherwise shows "Record Not Found...."; the
        /// finally block returns focus to the export button even after an error.
        /// </summary>
        private void btnReadyToReturnExport_Click(object sender, RoutedEventArgs e)
        {
           
            try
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
                    GARLADOR.BLL.Errorlog.WriteError("ModifyExpiredItemReport", "btnReadyToReturnExport_Click", ex.Message, ex.StackTrace);
                }
            }
            finally
            {
                this.btnReadyToReturnExport.Focus(); 
            
            }
        }

        /// <summary>
        /// An empty type prints straight to a printer; any other value opens the report in the
        /// Reportview window instead.
        /// </summary>
        private void pRintReport(string type)
        {
            try
            {

                BillEditHistory crep = new BillEditHistory();
                BillEditDS ds = new BillEditDS();
                Reportview frm = new Reportview();
                ReportDocument cryRpt = new ReportDocument();
                DataTable dt = new DataTable();

                dt = GARLADOR.ClsGeneral.DataViewAsDataTable(dgvBatch);
                frm.Rpt.DataContext = crep;
                cryRpt.Load(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../BillEditHistory1.rpt"));
                cryRpt.SetDataSource(dt);
                cryRpt.SetParameterValue("PhName", GlobalVariables.PhStoreName);
                cryRpt.SetParameterValue("BillNo", "BillNo : " + this.BillNo);
                cryRpt.SetParameterValue("Supplier", this.Supplier);
                frm.Rpt.DataContext = cryRpt;

               

                // btnPrint_Click always passes "", so the printer path is the one used from this
                // window.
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
                        // A cancelled dialog prints nothing and leaves PrinterName empty, so the
                        // next print asks again.
                        if (result == System.Windows.Forms.DialogResult.OK)
                        {
                            // The printer name is stored before the copies and pages, and the
                            // branch below only reads them if the name is not empty.
                            this.PrinterName = pd.PrinterSettings.PrinterName;
                            try
                            {
                                if (this.PrinterName != "")
                                {
                                    nCopyCount = pd.PrinterSettings.Copies;
                                    nStartPage = pd.PrinterSettings.FromPage;
                                    nEndPage = pd.PrinterSettings.ToPage;
                                    // Copies, FromPage and ToPage are saved here so later prints
                                    // reuse them without showing the dialog.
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
                        // Later prints reuse the printer, copy count and page range stored by the
                        // first confirmed dialog.
                        try
                        {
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
                    // Only reached for a non-empty type; the viewer is shown bound to the loaded
                    // report.
                    frm.Show();
                }



            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("BillItemDetail", "pRintReport", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Exceptions from pRintReport reach no handler here; pRintReport shows and logs its own
        /// errors.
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

        /// <summary>
        /// Focusing the grid ticks Select only on the selected row: every realized row is set to
        /// false first, then the selected one is flipped.
        /// </summary>
        private void dgvBatch_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Runs only when some row is selected, so a grid with no selection keeps its
                // Select values.
                if (dgvBatch.SelectedIndex > -1)
                {

                    dgvBatch.CurrentItem = dgvBatch.Items[dgvBatch.SelectedIndex];

                    //Now you can get your current DataGridRow like this:
                    var row = dgvBatch.GetContainerFromItem(dgvBatch.CurrentItem) as Xceed.Wpf.DataGrid.DataRow;

                    // Rows with no generated container are skipped, so rows that are not realized
                    // keep their Select values.
                    foreach (var item in dgvBatch.Items)
                    {
                        var r = dgvBatch.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;

                        if (r != null)
                        {
                            r.Cells["Select"].Content = Convert.ToBoolean("False");
                        }
                    }
                    
                    if (row != null)
                    {
                        // The loop above has just cleared this row, so the flip makes it true:
                        // with SelectedIndex 2, item 2 is ticked and every other realized row is
                        // unticked.
                        row.Cells["Select"].Content = !(Convert.ToBoolean(row.Cells["Select"].Content));
                    }
                    else 
                    {
                        // When the selected row has no container yet, the first item becomes
                        // current and DoRow2 ticks it at idle time, after its row is created.
                        dgvBatch.CurrentItem = dgvBatch.Items[0];                        
                        Dispatcher.BeginInvoke(new Action<object>(DoRow2),
                        System.Windows.Threading.DispatcherPriority.ApplicationIdle, dgvBatch.CurrentItem);
                    }
                }

            }

            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("InterTransferInQueue", "dgvRecords_CellClick", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);

            }

        }

        /// <summary>
        /// Sets the Select cell of one row to true; it runs from the dispatcher, so a row still
        /// without a container is left unchanged.
        /// </summary>
        private void DoRow2(object item)
        {
            var row = dgvBatch.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;

            if (row != null)
            {
                foreach (DataCell cell in row.Cells)
                {
                    if (cell != null)
                    {
                        if (cell.FieldName == "Select")
                        {
                            // An empty Select cell is left as it is rather than being set to true.
                            if (cell.Content != null)
                            {
                                cell.Content = Convert.ToBoolean("True");
                            }
                        }

                    }

                }
            }
        }
      
    }
}
