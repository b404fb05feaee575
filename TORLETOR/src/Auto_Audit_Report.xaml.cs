/*
 * A WPF control that lists auto audit rows for one chosen user or for all users on a chosen date,
 * and lets the user export, print or preview them. On load the date is set from the global current
 * date and the user combo is filled, with an "All" entry whose value is "0". Search calls getdata,
 * which runs a stored procedure with the user id and date and binds the result to the grid. It
 * then queues DoRow for each item at idle priority, so QOH cells are reformatted once their row
 * containers exist. Print and preview build a Crystal report from the grid's rows, and a plain
 * print reuses the printer, copies and page range chosen in the first dialog through fields kept
 * on this instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using GARLADOR;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using GARLADOR.BLL;
using GlobalData;
using System.Windows.Input;
using SD = System.Data;
using Xceed.Wpf.DataGrid;
using Xceed.Wpf.DataGrid.FilterCriteria;
using Xceed.Wpf.DataGrid.Settings;
using Xceed.Wpf.DataGrid.Converters;
using Xceed.Wpf.DataGrid.Export;
using Xceed.Wpf.DataGrid.Print;
using Xceed.Wpf.DataGrid.Views;
using Xceed.Wpf.DataGrid.ValidationRules;
using DataRow = Xceed.Wpf.DataGrid.DataRow;

using TORLETOR.Report;
using TORLETOR.Reports;
using CrystalDecisions.CrystalReports.Engine;

namespace TORLETOR
{
    /// <summary>
    /// Interaction logic for Auto_Audit_Report.xaml
    /// </summary>
    public partial class Auto_Audit_Report : System.Windows.Controls.UserControl
    {
        public Auto_Audit_Report()
        {
            InitializeComponent();
        }
        //******************props*****************
        string PrinterName = "";
        /// <summary>
        /// An empty PrinterName means no printer has been chosen yet, and PrintReport opens the
        /// print dialog only in that case. Once a printer is chosen, these values are stored and
        /// last for the life of this control instance, so later prints skip the dialog.
        /// </summary>
        int PrintCopies = 1, PrintFromPage = 0, PrintToPage = 0;
        //****************************************
        #region  "**********************EVENTS*****************************"
        private void AutoAuditReport_Load(object sender, RoutedEventArgs e)
        {
            try
            {
                // The date is set before the users are filled, so a failure while filling the
                // users still leaves a date in place.
                dtpFrom.SelectedDate = GlobalVariables.CurrentDate;
                fillStoreUser();
                lblTotal.Content = "";
                cmbUser.Focus();
            }
            catch (Exception ex)
            {
                cmbUser.Focus();
                Errorlog.WriteError("AutoAuditReport", "AutoAuditReport_Load", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
        }
        public void fillStoreUser()
        {
            try
            {
                DataTable dt = null;
                dt = new DataTable();
                // Only users whose status is 1 are listed, since a null status counts as 0, and
                // the ADMIN user name is left out. Names come back as "FirstName, LastName" with
                // outer spaces trimmed.
                dt = DB.GetData("select Recordid,LTRIM(rtrim(FirstName +', '+LastName)) as 'RPH' from RX_User where ISNULL(status,0)=1 and Username !='ADMIN' order by FirstName");
                if (dt != null)
                {
                    // A blank row is inserted at position 0 and then filled as "All" with Recordid
                    // "0". AcceptChanges clears its Added state, and SelectedIndex 0 then makes
                    // "All" the starting choice.
                    SD.DataRow dr = dt.NewRow();
                    dt.Rows.InsertAt(dr, 0);
                    dt.Rows[0]["Recordid"] = "0";
                    dt.Rows[0]["RPH"] = "All";
                    dt.AcceptChanges();
                    cmbUser.ItemsSource = dt.DefaultView;
                    cmbUser.DisplayMemberPath = "RPH";
                    cmbUser.SelectedValuePath = "Recordid";
                    cmbUser.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("AutoAuditReport", "fillStoreUser", ex.Message, ex.StackTrace);
            }
        }
        private void btnDisplayAll_Enter(object sender, RoutedEventArgs e)
        {

        }

        private void btnDisplayAll_Leave(object sender, RoutedEventArgs e)
        {

        }

        private void btnDisplayAll_MouseEnter(object sender, MouseEventArgs e)
        {

        }

        private void btnDisplayAll_MouseLeave(object sender, MouseEventArgs e)
        {

        }
        private void getdata(bool msg)
        {
            try
            {
                DataTable dt = null; Cursor = Cursors.Wait;
                lblTotal.Content = "";
                // Index 0 is the "All" row, so any higher index sends that user's Recordid.
                // Otherwise "0" is sent, which is the same value the "All" row carries.
                if (cmbUser.SelectedIndex > 0)
                {
                    // The selected date is turned into a string, parsed back, and sent as
                    // month/day/year text with two-digit month and day.
                    dt = DB.GetData("RXP_GetAutoAuditData", "@RPHID", cmbUser.SelectedValue.ToString().Trim(), "@Date", Convert.ToDateTime(dtpFrom.SelectedDate.ToString()).ToString("MM/dd/yyyy"));
                }
                else
                {
                    dt = DB.GetData("RXP_GetAutoAuditData", "@RPHID", "0", "@Date", Convert.ToDateTime(dtpFrom.SelectedDate.ToString()).ToString("MM/dd/yyyy"));
                }
                if (dt != null)
                {
                    if (dt.Rows.Count > 0)
                    {
                        lblTotal.Content = "Total - " + dt.Rows.Count.ToString().Trim();
                        // The grid is bound to the view of the table returned by modifyTable(dt,
                        // false), while the total label counts the rows of dt itself.
                        dgvRecords.ItemsSource = GARLADOR.ClsGeneral.modifyTable(dt, false).DefaultView;
                        dgvWidthSetting(dgvRecords);
                        dgvRecords.Focus();
                    }
                    else
                    {
                        // When msg is false, an empty result clears the grid without a message.
                        // btnSearch is the caller in this code, and it passes true.
                        if (msg) GARLADOR.Validation.v.MsgBox("Record not found...");
                        dgvRecords.ItemsSource = null;
                    }
                }
                else
                {
                    if (msg) GARLADOR.Validation.v.MsgBox("Record not found...");
                    dgvRecords.ItemsSource = null;
                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("AutoAuditReport", "getdata", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
            finally
            {
                // This runs on every path, so focus ends on the user combo even after the grid
                // took focus above.
                Cursor = Cursors.Arrow;
                cmbUser.Focus();
            }
        }
        private void dgvWidthSetting(DataGridControl dgv)
        {
            try
            {
                // Each named column must exist in the bound result. If one is missing, the code
                // throws into the catch, and the settings after it, including the DoRow queueing,
                // are skipped.
                dgv.Columns["recordid"].Visible = false;
                dgv.Columns["UserID"].Visible = false;
                dgv.Columns["Select"].Title = "";
                dgv.Columns["SNo"].Title = "";
                dgv.Columns["ItemNumber"].Title = "ItemNo";
                GARLADOR.ClsGeneral.gridsetting(dgv);
                foreach (var v1 in dgvRecords.Items)
                {
                    // Row containers are only created during layout, so DoRow is queued at
                    // ApplicationIdle, once per item, to run after the grid has rendered.
                    this.Dispatcher.BeginInvoke(new Action<object>(DoRow), DispatcherPriority.ApplicationIdle, v1);
                }
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("AutoAuditReport", "dgvWidthSetting", ex.Message, ex.StackTrace);
            }

        }
        /// <summary>
        /// Reformats the QOH cell of one row so it shows no decimals. For example, a QOH of 12.6 is
        /// shown as "13".
        /// </summary>
        private void DoRow(object item)
        {
            //if exists get the container by Item
            DataRow row = dgvRecords.GetContainerFromItem(item) as DataRow;
            // The container is null for a row that has not been created, and such a row is left
            // unchanged.
            if (row != null)
            {
                foreach (var c in row.Cells)
                {
                    if (c != null)
                    {
                        if (c.FieldName == "QOH")
                        {
                            if (c.Content != null)
                            {
                                // Only numeric content is reformatted, so non-numeric text in QOH
                                // stays as it is.
                                if (GARLADOR.ClsGeneral.IsNumeric(c.Content.ToString()))
                                {
                                    c.Content = string.Format("{0:0}", Convert.ToDouble(c.Content.ToString().Trim()));
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Closes the screen by removing this control from its parent Grid's children.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            (this.Parent as Grid).Children.Remove(this);
        }

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            getdata(true);
        }


        /// <summary>
        /// Hands the grid and the base file name "AutoAuditReport" to the export popup, which is
        /// shown through BackGroundPopup. Exceptions raised here are dropped without a message.
        /// </summary>
        private void SendtoExport()
        {
            try
            {
                if (dgvRecords.Items.Count > 0)
                {
                    Auto_Audit_Report fr = new Auto_Audit_Report();
                    TORLETOR.PopUp.ExportSelectPopUp pop = new PopUp.ExportSelectPopUp();
                    pop.dgv = dgvRecords;
                    pop.FileName = "AutoAuditReport";
                    GARLADOR.ClsGeneral.BackGroundPopup(pop);
                }
            }
            catch
            {


            }
        }
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The wait cursor covers the showing of the popup and is reset in finally. An
                // empty grid gets a message instead.
                Cursor = Cursors.Wait;
                if (dgvRecords.Items.Count > 0)
                {
                    SendtoExport();
                }
                else
                {
                    GARLADOR.Validation.v.MsgBox("Record Not Found..!!");
                }
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("AutoAuditReportt", "btnExport_Click", ex.Message, ex.StackTrace);
            }
            finally
            {
                Cursor = Cursors.Arrow;
                btnExport.Focus();
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            PrintReport("");
        }
        /// <summary>
        /// An empty type prints straight to a printer, while any other value, such as "preview",
        /// opens the report viewer. Nothing happens when the grid has no rows.
        /// </summary>
        private void PrintReport(string type)
        {
            try
            {
                if (dgvRecords.Items.Count > 0)
                {
                    AutoAuditReport frmReport = new AutoAuditReport();
                    TORLETOR.POS.POSReports.AutoAuditDS objDS = new TORLETOR.POS.POSReports.AutoAuditDS();
                    Reportview ObjView = new Reportview();
                    ReportDocument oReport = new ReportDocument();
                    DataTable dt = new DataTable();
                    // The grid's rows are copied into a DataTable, which becomes the report's data
                    // source. Its columns therefore need to match the fields the report expects.
                    dt = ClsGeneral.DataViewAsDataTable(dgvRecords);
                
                    ObjView.Rpt.DataContext = frmReport;
                    // The .rpt stands two folders above the program's own folder, wherever it starts from.
                    oReport.Load(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../AutoAuditReport.rpt"));
                    oReport.SetDataSource(dt);
                    // These parameter names must match the parameters defined in the .rpt file, or
                    // SetParameterValue throws into the catch below.
                    oReport.SetParameterValue("PharmacyName", GlobalData.GlobalVariables.PhStoreName);
                    oReport.SetParameterValue("PhLocation", GlobalData.GlobalVariables.PhUnitLocation);
                    // The viewer's report area gets the loaded report as its DataContext. Only the
                    // preview path shows it.
                    ObjView.Rpt.DataContext = oReport;

                    if (type == "")

                    {
                        // These are filled from the dialog on the first print and from the values
                        // remembered from that dialog on later prints.
                        int copy = 0;
                        int frompage = 0;
                        int topage = 0;
                        // An empty PrinterName means this is the first print, so the dialog is
                        // shown.
                        if (PrinterName == "")
                        {
                            System.Drawing.Printing.PrintDocument pd = new System.Drawing.Printing.PrintDocument();
                            System.Windows.Forms.PrintDialog pdd = new System.Windows.Forms.PrintDialog();
                            pdd.Document = pd;
                            System.Windows.Forms.DialogResult result = pdd.ShowDialog();
                            // If the dialog is cancelled, PrinterName stays empty, and the next
                            // print shows the dialog again.
                            if (result == System.Windows.Forms.DialogResult.OK)
                            {
                                // Remember the chosen printer for later prints
                                PrinterName = pd.PrinterSettings.PrinterName;
                                // Print the Document
                                try
                                {
                                    if (PrinterName != "")
                                    {
                                        copy = pd.PrinterSettings.Copies;
                                        frompage = pd.PrinterSettings.FromPage;
                                        topage = pd.PrinterSettings.ToPage;
                                        // The dialog's copies and page range are kept so that
                                        // later prints can reuse them without a dialog.
                                        PrintCopies = copy; PrintFromPage = frompage; PrintToPage = topage;
                                        oReport.PrintOptions.PrinterName = PrinterName;
                                        // Prints the given number of copies, uncollated, for the
                                        // chosen page range. Printing errors here are dropped
                                        // without a message.
                                        oReport.PrintToPrinter(copy, false, frompage, topage);
                                    }
                                }
                                catch
                                {

                                }
                            }
                        }
                        else
                        {
                            // Later prints reuse the printer and the settings stored from the
                            // first dialog.
                            copy = PrintCopies; frompage = PrintFromPage; topage = PrintToPage;
                            try
                            {
                                if (PrinterName != "")
                                {
                                    oReport.PrintOptions.PrinterName = PrinterName;
                                    oReport.PrintToPrinter(copy, false, frompage, topage);
                                }
                            }
                            catch
                            {

                            }
                        }


                    }
                    else
                    {
                        // Preview opens the viewer window that holds the loaded report.
                        ObjView.Show();
                    }
                }
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("AutoAuditReport", "PrintReport", ex.Message, ex.StackTrace);
            }
        }

        private void btnPreview_Click(object sender, RoutedEventArgs e)
        {
            PrintReport("preview");
        }

        /// <summary>
        /// When the grid gains focus with a selection, the "Select" box is cleared on every created
        /// row and then toggled on the current row. Because that box was just cleared, the toggle
        /// always leaves only the current row checked.
        /// </summary>
        private void dgvRecords_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvRecords.SelectedIndex > -1)
                {
                    // The selected row becomes the current item, so its container can be looked
                    // up.
                    dgvRecords.CurrentItem = dgvRecords.Items[dgvRecords.SelectedIndex];
                    DataRow rw = dgvRecords.GetContainerFromItem(dgvRecords.CurrentItem) as DataRow;
                    foreach (var ri1 in dgvRecords.Items)
                    {
                        DataRow rw1 = dgvRecords.GetContainerFromItem(ri1) as DataRow;
                        if (rw1 != null)
                        {
                            // Convert.ToBoolean("False") gives false, so each created row's box is
                            // cleared.
                            rw1.Cells["Select"].Content = Convert.ToBoolean("False");
                        }
                    }
                    if (rw != null)
                    {
                        rw.Cells["Select"].Content = !Convert.ToBoolean(rw.Cells["Select"].Content);
                    }
                    else
                    {
                        // If the selected row has no container yet, the first item becomes current
                        // and DoRow is queued for it at idle priority.
                        dgvRecords.CurrentItem = dgvRecords.Items[0];
                        this.Dispatcher.BeginInvoke(new Action<object>(DoRow), DispatcherPriority.ApplicationIdle, dgvRecords.CurrentItem);
                    }
                }
            }
            catch (Exception ex)
            {
                dtpFrom.Focus();
                Errorlog.WriteError("InterTransferInQueue", "dgvRecords_CellClick", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
        }
        #endregion
    }
}
