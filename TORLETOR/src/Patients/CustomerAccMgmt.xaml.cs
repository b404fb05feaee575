/*
 * Shows customers' charge-account balances up to a chosen date in a grid, and lets the user
 * preview, print or take payment for rows ticked in its Select column. On load the search box
 * takes the current patient from global state. A search calls a stored procedure with that
 * patient's id, or "0", binds the result, then sizes the columns and sums TotalDue into a red
 * label. The statement, print and payment buttons each walk the grid's row containers and act on
 * every ticked row whose PatientID is a non-zero number. Direct printing keeps the printer, copies
 * and page range from the first confirmed dialog in four fields that later prints reuse.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using GARLADOR.BLL;
using GARLADOR.DAL;
using static GARLADOR.Validation;
using GlobalData;
using System.Windows.Media.Animation;
using GARLADOR;
using System.Windows.Forms;

namespace TORLETOR.Patients
{
    /// <summary>
    /// Interaction logic for CustomerAccMgmt.xaml
    /// </summary>
    public partial class CustomerAccMgmt : System.Windows.Controls.UserControl
    {
        #region FUNCTIONALITIES

        /// <summary>
        /// Printer picked in the first confirmed print dialog; while it is empty, a direct print in
        /// PrintReport shows the dialog again.
        /// </summary>
        private String PrinterName = "";
        /// <summary>
        /// Copies and page range saved alongside PrinterName; they stay 0 until a dialog is
        /// confirmed and are then reused for every later direct print.
        /// </summary>
        private int PrinterCopies = 0;
        private int PrinterFromPage = 0;
        private int PrinterToPage = 0;
        public CustomerAccMgmt()
        {
            InitializeComponent();
        }

        // Load Events
        private void CustomerAccMgmt_Load(object sender, RoutedEventArgs e)
        {
            // Start Of Try.
            try
            {
                // The To date starts at the global current date; every query and the statement
                // read it back through SelectedDate.Value in MM/dd/yyyy form.
                dtpTo.SelectedDate = GlobalVariables.CurrentDate;
                txtPSearch.TextBox1.Width = txtPSearch.Width;
                // The patient's record id rides in the textbox Tag, and the search sends this id
                // as @PatientID rather than the displayed name.
                txtPSearch.TextBox1.Tag = GlobalVariables.PatientRID;
                txtPSearch.TextBox1.Text = GlobalVariables.PatientName.Trim().ToUpper();

                // The total label stays blank until a search with rows fills it in
                // dgvWidthSetting.
                lblTotal.Content = "";
                // Focus and selection let the user type over the preset name at once.
                this.txtPSearch.TextBox1.Focus();
                this.txtPSearch.TextBox1.SelectAll();
            }

            // End Of Try.
            // Start Of Catch.
            catch (Exception ex)
            {
                // Focus is restored in the catch too, so a load failure still leaves the search
                // box ready.
                this.txtPSearch.TextBox1.Focus();
                this.txtPSearch.TextBox1.SelectAll();

                GARLADOR.BLL.Errorlog.WriteError("CustomerProfile", "CustomerAccMgmt_Load", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
            // End Of Catch.
        }

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            // The button only triggers a search; all query and binding work is in
            // GetChargeAccData.
            GetChargeAccData();
        }

        //Get Charge Account Records
        private void GetChargeAccData()
        {
            // Start Of Try.
            try
            {
                DataTable dtable = null;

                // Both a non-blank name and a Tag other than blank or "0" are needed to send the
                // patient id; for example a cleared name with Tag 17 still sends "0".
                if (txtPSearch.TextBox1.Text.Trim() != "" && txtPSearch.TextBox1.Tag.ToString().Trim() != "" && txtPSearch.TextBox1.Tag.ToString().Trim() != "0")
                {
                    dtable = DB.GetData("RXP_CustomerAccountReceivable",
                                                         "@PatientID", txtPSearch.TextBox1.Tag.ToString().Trim(),
                                                         "@ToDate", dtpTo.SelectedDate.Value.ToString("MM/dd/yyyy"));
                }
                else
                {
                    // Same procedure and date, with the literal "0" as the patient id.
                    dtable = DB.GetData("RXP_CustomerAccountReceivable",
                                                         "@PatientID", "0",
                                                         "@ToDate", dtpTo.SelectedDate.Value.ToString("MM/dd/yyyy"));
                }

                // With no rows the grid is unbound, so no row containers remain for the buttons to
                // act on.
                if (dtable.Rows.Count > 0)
                {
                    // The grid is bound to the table with its Select column added, and column
                    // setup runs only after binding because it looks columns up by name.
                    dgvRecords.ItemsSource = ClsGeneral.modifyTable(dtable, false).DefaultView;
                    // Column setup and the total run only when rows exist, so the label keeps its
                    // earlier text after an empty search.
                    dgvWidthSetting(dgvRecords);
                }
                else
                {
                    v.MsgBox("No Record Found...");
                    dgvRecords.ItemsSource = null;
                }
                // Focus returns to the date picker after either outcome, ready for a new date and
                // search.
                dtpTo.Focus();
            }
            // End Of Try.
            // Start Of Catch.
            catch (Exception ex)
            {
                // Focus is also returned here, so a failed search leaves the form in the same
                // state as a successful one.
                dtpTo.Focus();
                v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("CustomerAccMgmt", "GetInventoryData", ex.Message, ex.StackTrace);
            }
            // End Of Catch.
            // Start Of Finally.
            finally
            {
            }
            // End Of Finally.
        }

        //Column settings and total due
        private void dgvWidthSetting(Xceed.Wpf.DataGrid.DataGridControl dgv)
        {
            // Start Of Try.
            try
            {
                // PatientID is hidden from view but its cells are still read by the statement,
                // print and payment buttons.
                dgv.Columns["PatientID"].Visible = false;
                // The Select and SNo columns are kept narrow and untitled because they only hold a
                // tick box and a row number.
                dgv.Columns["Select"].Width = 20;
                dgv.Columns["Select"].Title = "";
                dgv.Columns["SNo"].Width = 35;
                dgv.Columns["SNo"].Title = "";
                dgv.Columns["Customer"].Width = 150;
                dgv.Columns["Address"].Width = 200;
                dgv.Columns["Phone"].Width = 80;
                dgv.Columns["Mobile"].Width = 80;
                dgv.Columns["TotalDue"].Width = 100;

                // Helper call made after the widths are set, with TotalDue and the "SNo,Select"
                // list as arguments.
                ClsGeneral.gridsetting(dgv, "TotalDue", "SNo,Select");

                double sum = 0;

                // Each row is reformatted through its row container and added to the total.
                foreach (object item in dgvRecords.Items)
                {
                    // The helper returns the row's container, and rows without one give null and
                    // are skipped, adding nothing to the total.
                    Xceed.Wpf.DataGrid.DataRow DR = ClsGeneral.GetRow(dgvRecords, item);

                    if (DR != null)
                    {
                        // Only numeric text is rewritten and summed; a blank or text cell is left
                        // as it is and adds nothing.
                        if (ClsGeneral.IsNumeric(DR.Cells["TotalDue"].Content.ToString().Trim()))
                        {
                            // The cell is rewritten with two decimals first, for example "12.5"
                            // becomes "12.50".
                            DR.Cells["TotalDue"].Content = string.Format("{0:0.00}", Convert.ToDouble(DR.Cells["TotalDue"].Content.ToString().Trim()));
                            // The sum reads back the rewritten text, so it adds the two-decimal
                            // values shown: cells 10.456 and 5 show 10.46 and 5.00 and total
                            // 15.46.
                            sum += Convert.ToDouble(DR.Cells["TotalDue"].Content.ToString().Trim());
                        }
                    }
                }

                // With the cells above the label reads "Total Due - 15.46".
                lblTotal.Content = "Total Due - " + string.Format("{0:0.00}", sum);
                lblTotal.Foreground = System.Windows.Media.Brushes.Red;
            }

            // End Of Try.
            // Start Of Catch.
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);

                GARLADOR.BLL.Errorlog.WriteError("CustomerAccMgmt", "dgvWidthSetting", ex.Message, ex.StackTrace);
            }
            // End of Catch.
        }

        //Close The Current User Control
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            (this.Parent as Grid).Children.Remove(this);
        }

        //Records Cell Click
        private void dgvRecords_CellClick(object sender, RoutedEventArgs e)
        {
            // Start of Try.
            try
            {
                // SelectedIndex is -1 when no row is selected, and then the click changes nothing.
                if (dgvRecords.SelectedIndex > -1)
                {
                    // The selected item is made current so its container can be fetched as the row
                    // to tick.
                    dgvRecords.CurrentItem = dgvRecords.Items[dgvRecords.SelectedIndex];
                    Xceed.Wpf.DataGrid.DataRow DR = dgvRecords.GetContainerFromItem(dgvRecords.CurrentItem) as Xceed.Wpf.DataGrid.DataRow;

                    // Every realized row is unticked first, so a click leaves only the clicked row
                    // ticked among realized rows.
                    foreach (object item in dgvRecords.Items)
                    {
                        Xceed.Wpf.DataGrid.DataRow Row = dgvRecords.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;

                        if (Row != null)
                        {
                            // The string "False" is converted to the boolean false that the Select
                            // cells hold.
                            Row.Cells["Select"].Content = Convert.ToBoolean("False");
                        }
                    }

                    if (DR != null)
                    {
                        // The loop has already set this row's box to false, so the negation leaves
                        // it ticked.
                        DR.Cells["Select"].Content = !Convert.ToBoolean(DR.Cells["Select"].Content);
                    }
                }
            }
            // End of Try.
            // Start of Catch.
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("InterTransferInQueue", "dgvRecords_CellClick", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
            // End of Catch.
        }

        private void btnViewStatement_Click(object sender, RoutedEventArgs e)
        {
            // Start Of Try.
            try
            {
                // Only rows that have a container are checked, and each ticked row opens its own
                // preview.
                foreach (object item in dgvRecords.Items)
                {
                    Xceed.Wpf.DataGrid.DataRow DR = dgvRecords.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;

                    if (DR != null)
                    {
                        // An inner try keeps one bad row, such as a Select value that won't
                        // convert to bool, from stopping the rest of the loop.
                        try
                        {
                            if (Convert.ToBoolean(DR.Cells["Select"].Content))
                            {
                                // A PatientID that is blank or zero is passed over and gets no
                                // statement.
                                if (ClsGeneral.IsNonZeroNumeric(DR.Cells["PatientID"].Content.ToString().Trim()))
                                {
                                    // "preview" is not empty, so PrintReport shows the report
                                    // window and does not print.
                                    PrintReport("preview", DR.Cells["PatientID"].Content.ToString().Trim());
                                }
                            }
                        }
                        catch
                        {
                            continue;
                        }
                    }
                }
            }
            // End Of Try.
            // Start Of Catch.
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("CustomerAccMgmt", "btnViewStatement_Click", ex.Message, ex.StackTrace);
            }
            // End Of Catch.
        }

        /// <summary>
        /// Builds one customer's statement and either prints it, when type is empty, or shows it in
        /// a Reportview window for any other type.
        /// </summary>
        private void PrintReport(string type, string PatientID)
        {
            // Start of Try.
            try
            {
                {
                    // The check is on the grid having items; the statement query below runs
                    // whether or not it returns rows.
                    if (dgvRecords.Items.Count > 0)
                    {
                        ChargeAccStatement objPrint = new ChargeAccStatement();
                        CustomerChargeAccStatementDS ds = new CustomerChargeAccStatementDS();
                        Reportview dlg = new Reportview();

                        CrystalDecisions.CrystalReports.Engine.ReportDocument rpt = new CrystalDecisions.CrystalReports.Engine.ReportDocument();

                        // Statement lines come from a second procedure, keyed by the same patient
                        // id and To date as the grid.
                        DataTable dt = DB.GetData("RXP_CustomerChargeAccStatement", "@PatientID", PatientID, "@ToDate", dtpTo.SelectedDate.Value.ToString("MM/dd/yyyy"));


                        if (dt.Rows.Count <= 0)
                        {
                            DataRow nrow = dt.NewRow();

                            nrow["SNo"] = "1";
                            nrow["ItemName"] = "No Activity";
                            nrow["Amount"] = "0.00";
                        }
                        // This sum is built from the statement lines, separately from the grid's
                        // TotalDue cell, and becomes the report's TotalDue.
                        double sum = 0;

                        foreach (DataRow dr in dt.Rows)
                        {
                            if (ClsGeneral.IsNumeric(dr["SNo"].ToString().Trim()))
                            {
                                // A numeric SNo is rounded to a whole number, for example "2.0"
                                // becomes "2" and "2.6" becomes "3".
                                dr["SNo"] = string.Format("{0:0}", Convert.ToDouble(dr["SNo"].ToString().Trim()));
                            }

                            if (ClsGeneral.IsNumeric(dr["Amount"].ToString().Trim()))
                            {
                                // Amounts are set to two decimals, then the rounded text is
                                // summed, as in the grid total.
                                dr["Amount"] = string.Format("{0:0.00}", Convert.ToDouble(dr["Amount"].ToString().Trim()));
                                sum += Convert.ToDouble(dr["Amount"].ToString().Trim());
                            }
                        }

                        // This DataContext is replaced by the report document further down, so the
                        // window ends up bound to rpt.
                        dlg.Rpt.DataContext = objPrint;

                        // The .rpt stands two folders above the program's own folder, wherever it starts from.
                        rpt.Load(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../ChargeAccStatement.rpt"));

                        // The data source is set after Load, because the report must be loaded
                        // before it takes data.
                        rpt.SetDataSource(dt);

                        // The patient's header row is looked up by record id, with quotes doubled
                        // inside the literal.
                        DataTable dtCust = DB.GetData("select * from rx_patient where recordid='" + PatientID.Trim().Replace("'", "''") + "'");

                        rpt.SetParameterValue("PhName", GlobalData.GlobalVariables.PhStoreName);
                        rpt.SetParameterValue("PhAddress", GlobalData.GlobalVariables.PhAddress);
                        rpt.SetParameterValue("PhUnitLocation", GlobalData.GlobalVariables.PhUnitLocation);
                        rpt.SetParameterValue("PhPhone", "Ph# " + GlobalData.GlobalVariables.PhTelephone);
                        // Each header parameter below reads Rows[0], so an id with no patient row
                        // ends in the outer catch with a message box and no report.
                        rpt.SetParameterValue("CustomerAccNo", "AccNo - " + dtCust.Rows[0]["CustAccNo"].ToString().Trim());
                        rpt.SetParameterValue("CustomerName", dtCust.Rows[0]["PName"].ToString().Trim());
                        rpt.SetParameterValue("CustomerAddress", dtCust.Rows[0]["Address"].ToString().Trim());
                        rpt.SetParameterValue("CustomerPhone", "Ph# " + dtCust.Rows[0]["Telephone"].ToString().Trim());
                        rpt.SetParameterValue("CustomerCity", dtCust.Rows[0]["City"].ToString().Trim());
                        rpt.SetParameterValue("CustomerMobile", "Mob# " + dtCust.Rows[0]["Mob1"].ToString().Trim());
                        // The invoice number is the first seven characters of a freshly generated
                        // integer id, so it changes every time a statement is printed or
                        // previewed.
                        rpt.SetParameterValue("InvoiceNo", "Invoice#   " + ClsGeneral.GenerateUniqueIntegerID().ToString().Substring(0, 7).Trim());
                        // Report dates are written as dd/MM/yyyy, while the queries send
                        // MM/dd/yyyy.
                        rpt.SetParameterValue("InvoiceDate", "Statement Date " + GlobalVariables.CurrentDate.ToString("dd/MM/yyyy"));
                        rpt.SetParameterValue("TotalDue", string.Format("{0:0.00}", sum));
                        // The due date is the current date plus 30 days, for example 01/03 gives
                        // 31/03.
                        rpt.SetParameterValue("DueDate", GlobalVariables.CurrentDate.AddDays(30).ToString("dd/MM/yyyy"));

                        dlg.Rpt.DataContext = rpt;

                        // An empty type means a direct print, which the print button sends.
                        if (type == "")
                        {
                            int copies = 0;
                            int fpage = 0;
                            int tpage = 0;

                            // The dialog is shown only while no printer has been saved; in one
                            // print click over three ticked rows, only the first row shows it.
                            if (PrinterName == "")
                            {
                                System.Drawing.Printing.PrintDocument MyPrintDoc = new System.Drawing.Printing.PrintDocument();
                                System.Windows.Forms.PrintDialog MyPrintDialog = new System.Windows.Forms.PrintDialog();
                                MyPrintDialog.Document = MyPrintDoc;

                                System.Windows.Forms.DialogResult result = MyPrintDialog.ShowDialog();
                                // On Cancel nothing is saved or printed, so the next print shows
                                // the dialog again.
                                if (result == System.Windows.Forms.DialogResult.OK)
                                {
                                    PrinterName = MyPrintDoc.PrinterSettings.PrinterName;

                                    try
                                    {
                                        if (PrinterName != "")
                                        {
                                            // Copies and page range are taken from the dialog on
                                            // this first print and kept for later prints.
                                            copies = MyPrintDoc.PrinterSettings.Copies;
                                            fpage = MyPrintDoc.PrinterSettings.FromPage;
                                            tpage = MyPrintDoc.PrinterSettings.ToPage;
                                            PrinterCopies = copies;
                                            PrinterFromPage = fpage;
                                            PrinterToPage = tpage;
                                            // The report goes to the chosen printer without
                                            // collation, using the copies and page range from the
                                            // dialog.
                                            rpt.PrintOptions.PrinterName = PrinterName;
                                            rpt.PrintToPrinter(copies, false, fpage, tpage);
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
                                        rpt.PrintOptions.PrinterName = PrinterName;
                                        // Later prints reuse the saved printer, copies and page
                                        // range with no dialog, until the control is created
                                        // again.
                                        rpt.PrintToPrinter(PrinterCopies, false, PrinterFromPage, PrinterToPage);
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                        else
                        {
                            // Show does not block, so previewing several ticked rows opens one
                            // window for each customer.
                            dlg.Show();
                        }
                    }
                }
            }
            // End of Try.
            // Start of Catch.
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("CustomerAccMgmt", "PrintReport", ex.Message, ex.StackTrace);
            }
            // End of Catch.

        }

        private void btnPrintStatement_Click(object sender, RoutedEventArgs e)
        {
            // Start Of Try.
            try
            {
                // Same row walk as the statement button, but each ticked row is printed directly.
                foreach (object item in dgvRecords.Items)
                {
                    Xceed.Wpf.DataGrid.DataRow DR = dgvRecords.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;

                    if (DR != null)
                    {
                        try
                        {
                            if (Convert.ToBoolean(DR.Cells["Select"].Content))
                            {
                                if (ClsGeneral.IsNonZeroNumeric(DR.Cells["PatientID"].Content.ToString().Trim()))
                                {
                                    // The empty type sends PrintReport down the direct-print path.
                                    PrintReport("", DR.Cells["PatientID"].Content.ToString().Trim());
                                }
                            }
                        }
                        catch
                        {
                            continue;
                        }
                    }
                }
            }
            // End Of Try.
            // Start Of Catch.
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("CustomerAccMgmt", "btnPrintStatement_Click", ex.Message, ex.StackTrace);
            }
            // End Of Catch.
        }

        private void btnPayment_Click(object sender, RoutedEventArgs e)
        {
            // Start Of Try.
            try
            {
                // Each ticked row with a realized container is offered a payment.
                foreach (object item in dgvRecords.Items)
                {
                    Xceed.Wpf.DataGrid.DataRow DR = dgvRecords.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;

                    if (DR != null)
                    {
                        try
                        {
                            if (Convert.ToBoolean(DR.Cells["Select"].Content))
                            {
                                // A row is skipped unless both the PatientID and the TotalDue text
                                // are non-zero numbers, so a fully paid customer gets no popup.
                                if (ClsGeneral.IsNonZeroNumeric(DR.Cells["PatientID"].Content.ToString().Trim()) && ClsGeneral.IsNonZeroNumeric(DR.Cells["TotalDue"].Content.ToString().Trim()))
                                {
                                    // Arguments are given in the order the method takes: name, id,
                                    // then due amount.
                                    SaveChargeAccPayment(
                                        DR.Cells["Customer"].Content.ToString().Trim(),
                                        DR.Cells["PatientID"].Content.ToString().Trim(),
                                        DR.Cells["TotalDue"].Content.ToString().Trim());
                                }
                            }
                        }
                        catch
                        {
                            continue;
                        }
                    }
                }
                // After all ticked rows are handled, the search runs again with the same patient
                // and date and rebinds the grid.
                GetChargeAccData();
            }
            // End Of Try.
            // Start Of Catch.
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("CustomerAccMgmt", "btnPrintStatement_Click", ex.Message, ex.StackTrace);
            }
            // End Of Catch.
        }

        //Save CHarge ACcount 
        private void SaveChargeAccPayment(string PatientName, string PatientID, string DueAmount)
        {
            // Start Of Try.
            try
            {
                // The payment popup is filled with header, patient id, due amount and customer
                // name before it is handed to the popup helper.
                CustomerChargeAccPayment objSave = new CustomerChargeAccPayment();
                objSave.lblHeader.Content = "Add Charge Account Payment";
                objSave.PatientID = PatientID.Trim();
                objSave.txtDueAmount.Text = DueAmount.Trim();
                objSave.lblCustomer.Content = PatientName.ToUpper().Trim();
                // The helper receives the filled control to show; this method does nothing after
                // handing it over.
                GARLADOR.ClsGeneral.BackGroundPopup(objSave);
            }
            // End Of Try.
            // Start Of Catch.
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("CustomerAccMgmt", "GetPayment", ex.Message, ex.StackTrace);
            }
            // End Of Catch.
        }
        #endregion
    }
}
