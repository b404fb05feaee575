/*
 * Lets the user pick an export format for a report that the caller hands over through public
 * fields. PDF, Word and HTML export crReportDocument through SendToExport, while Excel exports the
 * dgv grid. Each button does nothing when its source is missing. The window closes only when the
 * export helper returns true. Exceptions from an export show a message box and put the cursor
 * back.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using System.Windows.Threading;
using System.Data.SqlClient;
using Xceed.Wpf.DataGrid.Export;
using Xceed.Wpf.DataGrid;
using Xceed.Wpf.Toolkit;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;


namespace TORLETOR.PopUp
{
    public partial class ExportSelectPopUp : Window
    {
        public string SalesMRP = "";
        public DataTable dtBatch = new DataTable();
        /// <summary>
        /// Target passed unchanged to both export helpers.
        /// </summary>
        public string FileName = "";

        /// <summary>
        /// Must be set by the caller before the PDF, Word and HTML buttons have any effect.
        /// </summary>
        public ReportDocument crReportDocument;
        /// <summary>
        /// Source for the Excel button only. A null or empty grid leaves the window open with
        /// nothing exported.
        /// </summary>
        public Xceed.Wpf.DataGrid.DataGridControl dgv;

        public ExportSelectPopUp()
        {
            InitializeComponent();
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnPDF_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (crReportDocument != null)
                    SendToExport(ExportFormatType.PortableDocFormat);
            }
            catch { }
        }
        private void ExportSelectPopUp_Load(object sender, RoutedEventArgs e)
        {
            try
            {

            }
            catch { }
        }

        /// <summary>
        /// Shared by the PDF, Word and HTML buttons, which differ only in the format they pass.
        /// </summary>
        private void SendToExport(ExportFormatType format)
        {
            try
            {
                 
                    if (crReportDocument != null)
                    {
                        this.Cursor = Cursors.Wait;

                        // The helper's boolean result decides whether the popup closes.
                        if (GARLADOR.ClsGeneral.ExportReportToFile(crReportDocument, FileName, format))
                        {
                            this.Cursor = Cursors.Arrow;
                            this.Close();
                        }
                        // A false result keeps the window open so another format can be picked.
                        this.Cursor = Cursors.Arrow;
                    }

            }
            catch (Exception ex)
            {
                this.Cursor = Cursors.Arrow;
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
        }

        private void btnMSWord_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (crReportDocument != null)
                    SendToExport(ExportFormatType.WordForWindows);
            }
            catch { }
        }

        private void btnMSExcel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The wait cursor is set before the grid check, and the Arrow reset below runs
                // whether or not an export happened.
                this.Cursor = Cursors.Wait;

                if (dgv != null && dgv.Items.Count > 0)
                    if (GARLADOR.ClsGeneral.ExportReport(dgv, FileName, null))
                    {
                        this.Close();
                    }
                // Also runs after a successful export has closed the window.
                this.Cursor = Cursors.Arrow;
            }
            catch (Exception ex)
            {
                this.Cursor = Cursors.Arrow;
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
        }

        private void btnHTML_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (crReportDocument != null)
                    SendToExport(ExportFormatType.HTML40);
            }
            catch { }
        }
    }
}
