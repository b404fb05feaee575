/*
 * Lists POS_Payment totals per payment type and per day over a chosen date range, shows their sum
 * in a footer label, and sends the grid's rows to an export popup. On load, both date pickers take
 * GlobalVariables.CurrentDate and the type combo is filled with the distinct payment types below a
 * "Select" row. Generate runs one of two queries, depending on whether a type is chosen.
 * DGvSetting then sums the amounts into the shared Total field and queues DoRow for each item,
 * which reformats cells once the grid is idle. Export runs only when the grid holds at least one
 * item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Data;
using GARLADOR.BLL;
using static GARLADOR.Validation;
using Xceed.Wpf.DataGrid;
using CrystalDecisions.CrystalReports.Engine;
using GARLADOR;
using GlobalData;
using System.Windows.Threading;

namespace TORLETOR
{
    /// <summary>
    /// Interaction logic for Recieve_Payment_Report.xaml
    /// </summary>
    public partial class Recieve_Payment_Report : UserControl
    {
        /// <summary>
        /// Running sum of the TotalSystemAmount values, reset and summed over all items by
        /// DGvSetting before each pass.
        /// </summary>
        double Total = 0;

        public Recieve_Payment_Report()
        {
            InitializeComponent();
        }

        private void PaymentReport_Load(object sender, RoutedEventArgs e)
        {
            // Both pickers start on the same date, so a first Generate covers that single day.
            dtpFrom.SelectedDate = GlobalVariables.CurrentDate;
            dtpTo.SelectedDate = GlobalVariables.CurrentDate;
            FillPayTypeCmb();
            dtpFrom.Focus();
        }

        private void FillPayTypeCmb()
        {
            try
            {
                DataTable dtPaymentTypes = null;
                dtPaymentTypes = new DataTable();
                // ID and Desc are both the raw paymenttype, so SelectedValue is the type text
                // itself, which btnGenerate_Click compares against the column.
                dtPaymentTypes = DB.GetData("select distinct paymenttype as 'ID', paymenttype as 'Desc' from pos_payment order by paymenttype");
                if (dtPaymentTypes != null)
                {
                    System.Data.DataRow dr = dtPaymentTypes.NewRow();
                    // The placeholder goes in at index 0 before AcceptChanges, so index 0 means
                    // "no type filter" in btnGenerate_Click.
                    dtPaymentTypes.Rows.InsertAt(dr, 0);
                    dtPaymentTypes.Rows[0]["ID"] = "Select";
                    dtPaymentTypes.Rows[0]["Desc"] = "Select";
                    dtPaymentTypes.AcceptChanges();
                    cmbPaymentType.ItemsSource = dtPaymentTypes.DefaultView;
                    cmbPaymentType.DisplayMemberPath = "Desc";
                    cmbPaymentType.SelectedValuePath = "ID";
                    cmbPaymentType.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("PaymentReport", "FillPayTypeCmb", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        private void btnGenerate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DataTable dt = null;
                // Index 0 ("Select") or -1 (nothing chosen) gives the unfiltered query over all
                // types.
                if (cmbPaymentType.SelectedIndex <= 0)
                {
                    // The inner query groups by type and by CreatedDate rendered as mm/dd/yyyy
                    // (style 101), so all times within a day fall into one group, and the range
                    // test on that day-only value includes both end days whole.
                    // replace(...,'-','') drops the minus sign from each sum, so a total of
                    // -250.00 shows as 250.00. The outer row_number gives SNo.
                    dt = DB.GetData("select row_number() over (order by Date desc) as 'SNo',* from(select upper(paymenttype) as 'Type', convert(varchar(20),CreatedDate,101) as 'Date',replace(sum(convert(money,isnull(amount,'0'))),'-','') as 'TotalSystemAmount'   from POS_Payment where  (convert(datetime,convert(varchar(20),CreatedDate,101)) between convert(datetime,'" + Convert.ToDateTime(dtpFrom.SelectedDate).ToString("MM/dd/yyyy") + "')"
                                 + "  and convert(datetime,'" + Convert.ToDateTime(dtpTo.SelectedDate).ToString("MM/dd/yyyy") + "')) group by paymenttype, convert(varchar(20),CreatedDate,101)) aa  order by Date desc");
                }
                else
                {
                    // Same query with a type filter: both sides are trimmed and lowercased, so
                    // stored case and padding do not matter, and single quotes in the chosen type
                    // are doubled to keep it inside the string literal.
                    dt = DB.GetData("select row_number() over (order by Date desc) as 'SNo',* from(select upper(paymenttype) as 'Type', convert(varchar(20),CreatedDate,101) as 'Date',replace(sum(convert(money,isnull(amount,'0'))),'-','') as 'TotalSystemAmount'   from POS_Payment where"
                                + " ltrim(rtrim(lower(paymenttype)))='" + cmbPaymentType.SelectedValue.ToString().Trim().ToLower().Replace("'", "''") + "'" +
                                "   and (convert(datetime,convert(varchar(20),CreatedDate,101)) between convert(datetime,'" + Convert.ToDateTime(dtpFrom.SelectedDate).ToString("MM/dd/yyyy") + "')" +
                                "  and convert(datetime,'" + Convert.ToDateTime(dtpTo.SelectedDate).ToString("MM/dd/yyyy") + "')) group by paymenttype, convert(varchar(20),CreatedDate,101)) aa  order by Date desc");
                }

                if (dt.Rows.Count > 0)
                {
                    dgvPayReconcile.ItemsSource = dt.DefaultView;
                    DGvSetting();
                }
                else
                {
                    v.MsgBox("No Record Found...");
                    // Clearing the source drops the previous result, so Export, which checks
                    // Items.Count, has nothing to send.
                    dgvPayReconcile.ItemsSource = null;
                }
                dtpFrom.Focus();
            }
            catch (Exception ex)
            {
                dtpFrom.Focus();
                Errorlog.WriteError("PaymentReport", "btnGenerate_Click", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Sets up the grid columns, then sums Total over all items and queues one DoRow per item,
        /// each run separately at idle priority.
        /// </summary>
        private void DGvSetting()
        {
            try
            {
                dgvPayReconcile.Columns["SNo"].Title = "";
                ClsGeneral.gridsetting(dgvPayReconcile);
                // Reset on every pass so a repeated Generate does not add onto the previous sum.
                Total = 0;
                foreach (var item in dgvPayReconcile.Items)
                {
                    System.Data.DataRowView drv = item as System.Data.DataRowView;
                    // Items that are not rows or whose amount is not numeric add nothing to Total
                    // but still get a DoRow queued.
                    if (drv != null && ClsGeneral.IsNumeric(drv["TotalSystemAmount"].ToString()))
                        Total = Total + Convert.ToDouble(drv["TotalSystemAmount"].ToString().Trim());
                    // BeginInvoke only queues the call, so every queued DoRow runs after this loop
                    // has finished summing and shows the final Total. ApplicationIdle lets the
                    // grid build its row containers first.
                    Dispatcher.BeginInvoke(new Action<object>(DoRow), DispatcherPriority.ApplicationIdle, item);
                }
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                Errorlog.WriteError("PaymentReconcile", "DGvSetting", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Rounds amount and SNo cells to whole numbers, numbers the row by its position and
        /// refreshes the footer label.
        /// </summary>
        private void DoRow(object item)
        {
            // Only displayed cell content is changed here; the DataRowView values behind each row
            // keep the query's text.
            Xceed.Wpf.DataGrid.DataRow container = dgvPayReconcile.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;
            // Rows with no realized container are skipped here.
            if (container != null)
            {
                foreach (DataCell cell in container.Cells)
                {
                    if (cell != null)
                    {
                        if (cell.FieldName == "TotalSystemAmount" || cell.FieldName == "SNo")
                        {
                            if (cell.Content != null)
                            {
                                if (ClsGeneral.IsNumeric(cell.Content.ToString()))
                                    cell.Content = string.Format("{0:0}", Convert.ToDouble(cell.Content.ToString().Trim()));

                                if (cell.FieldName == "SNo")
                                {
                                    // SNo is overwritten with the item's position plus one, e.g.
                                    // the third item shows "3", whatever the query numbered it.
                                    cell.Content = (dgvPayReconcile.Items.IndexOf(item) + 1).ToString();
                                }
                            }
                        }
                    }
                }
            }
            // Outside the container check, so the label is refreshed even when no row was
            // realized. Each call writes the same final Total with two decimals, e.g. 1234.5 gives
            // "Total Amount - 1234.50".
            lblSystemCash.Content = "Total Amount - " + string.Format("{0:0.00}", Total);
            lblSystemCash.Background = Brushes.Red;
        }

        /// <summary>
        /// Closing detaches the control from the children of its parent Grid.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            (this.Parent as Grid).Children.Remove(this);
        }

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

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Nothing is built or shown when the grid is empty.
                if (dgvPayReconcile.Items.Count > 0)
                {
                    PaymentReport rpt = new PaymentReport();
                    PaymentReportDS ds = new PaymentReportDS();
                    TORLETOR.Reportview rv = new Reportview();                    
                    ReportDocument cryRtp = new ReportDocument();
                    System.Data.DataTable dt = new System.Data.DataTable();
                    // The report's data is taken from the grid's current items, not from a fresh
                    // query, so it matches the last Generate.
                    dt = ClsGeneral.DataViewAsDataTable(dgvPayReconcile);
                    rv.Rpt.DataContext = rpt;
                    // The .rpt stands two folders above the program's own folder, wherever it starts from.
                    cryRtp.Load(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../PaymentReport1.rpt"));
                    cryRtp.SetDataSource(dt);
                    // The report's PhName parameter gets the store name from GlobalVariables.
                    cryRtp.SetParameterValue("PhName", GlobalData.GlobalVariables.PhStoreName);
                    rv.Rpt.DataContext = cryRtp;
                    // The popup gets the loaded report, the grid itself and a base file name, and
                    // BackGroundPopup shows it.
                    TORLETOR.PopUp.ExportSelectPopUp ep = new PopUp.ExportSelectPopUp();
                    ep.crReportDocument = cryRtp;
                    ep.dgv = dgvPayReconcile;
                    ep.FileName = "Payment_Recieved";
                    ClsGeneral.BackGroundPopup(ep);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged under this method's name and shown to the user.
                Errorlog.WriteError("PaymentReport", "btnExport_Click", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }
    }
}
