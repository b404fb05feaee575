/*
 * Shows a store summary for one month in a WPF user control: the number and total of purchase and
 * sale bills, the purchase-to-sale ratio, profit, the monthly target and the difference from that
 * target. On load, the date picker starts at GlobalVariables.CurrentDate. Generate turns the
 * chosen date and the current-date checkbox into a start and end date, runs POS_GetStoreSummary
 * through DB.GetData, and copies the first row of the result into the text boxes after clearing
 * them. Close removes the control from its parent Grid. Exceptions during Generate are swallowed
 * silently, while load failures are logged.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using System.Data;
using GARLADOR;
using GARLADOR.BLL;
using static GARLADOR.Validation;
using System.Data.SqlClient;
using GlobalData;

namespace TORLETOR
{
    /// <summary>
    /// Interaction logic for Store_Summary.xaml
    /// </summary>
    public partial class Store_Summary : UserControl
    {
        public string Flag = "";
        public Store_Summary()
        {
            InitializeComponent();

        }
        /// <summary>
        /// Sets the picker to the shared current date so Generate starts from this month. If that
        /// fails, the picker still gets focus, and the error is written through Errorlog.WriteError
        /// and passed to v.MsgBox.
        /// </summary>
        private void ReturnedRxReport_Load(object sender, RoutedEventArgs e)
        {
            try
            {
                this.dtpFrom.SelectedDate = GlobalVariables.CurrentDate;
                this.dtpFrom.Focus();
            }
            catch (Exception ex)
            {
                this.dtpFrom.Focus();
                Errorlog.WriteError("StoreSummary", "StoreSummary_Load", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }
        private void btnPrint_Enter(object sender, RoutedEventArgs e)
        {
            btnPrint_MouseEnter(sender, e);
        }

        private void btnPrint_Leave(object sender, RoutedEventArgs e)
        {
            btnPrint_MouseLeave(sender, e);
        }

        private void btnPrint_MouseEnter(object sender, RoutedEventArgs e)
        {

        }

        private void btnPrint_MouseLeave(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Closes by taking the control out of its host's children, so the host must be a Grid.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            (this.Parent as Grid).Children.Remove(this);
        }
        /// <summary>
        /// Empties all eight result boxes. Generate calls this before filling them so that a column
        /// left blank in a new result does not keep the value from an earlier run.
        /// </summary>
        private void ClearDetails()
        {
            try
            {
                this.txtCurrentMonthTarget.Text = "";
                this.txtProfit.Text = "";
                this.txtPurchaseBills.Text = "";
                this.txtPurSaleRatio.Text = "";
                this.txtSaleBills.Text = "";
                this.txtTotalPurchase.Text = "";
                this.txtTotalSale.Text = "";
                this.txtSaleTargetDiff.Text = "";
            }
            catch { }
        }
        private void btnGenerate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DateTime MonthStartDate;
                DateTime MonthEndDate;
                DateTime CurrentDate = GlobalVariables.CurrentDate;
                string CurrentMonthAndYear;
                // Default range is the whole current month. For example, a current date of 10 Feb
                // 2024 gives 1 Feb to 29 Feb 2024. Each branch below sets the range again.
                MonthStartDate = new DateTime(GlobalVariables.CurrentDate.Year, GlobalVariables.CurrentDate.Month, 1);
                MonthEndDate = MonthStartDate.AddMonths(1).AddDays(-1);

                CurrentDate = GlobalVariables.CurrentDate;
                // Months are compared as "MM/yyyy" text. A date in the current month takes the
                // month-to-date branch, and any other month gets its whole calendar month. With no
                // date selected, .Value throws, the outer catch swallows it, and the boxes stay
                // unchanged.
                CurrentMonthAndYear = this.dtpFrom.SelectedDate.Value.ToString("MM/yyyy");
                if (CurrentMonthAndYear == GlobalVariables.CurrentDate.ToString("MM/yyyy"))
                {
                    // When checked, the range runs from the first of the month through
                    // GlobalVariables.CurrentDate, so today is included.
                    if (this.chkCurrentDate.IsChecked == true)
                    {
                        CurrentDate = Convert.ToDateTime(this.dtpFrom.SelectedDate.Value.ToString("MM/dd/yyyy"));
                        MonthStartDate = new DateTime(CurrentDate.Year, CurrentDate.Month, 1);
                        MonthEndDate = GlobalVariables.CurrentDate;
                    }
                    else
                    {
                        // When unchecked, the range ends the day before the selected date. For
                        // example, selecting 1 Mar 2024 steps back to 29 Feb, so the range becomes
                        // 1 Feb to 29 Feb and the whole previous month is reported.
                        CurrentDate = Convert.ToDateTime(this.dtpFrom.SelectedDate.Value.ToString("MM/dd/yyyy"));
                        CurrentDate = CurrentDate.AddDays(-1);
                        MonthStartDate = new DateTime(CurrentDate.Year, CurrentDate.Month, 1);
                        MonthEndDate = CurrentDate;
                    }
                }
                else
                {
                    try
                    {
                        // For another month, the day is ignored. For example, 15 Jan 2024 gives 1
                        // Jan to 31 Jan 2024.
                        MonthStartDate = new DateTime(this.dtpFrom.SelectedDate.Value.Year, this.dtpFrom.SelectedDate.Value.Month, 1);
                        MonthEndDate = MonthStartDate.AddMonths(1).AddDays(-1);
                    }
                    catch { }
                }
                // The message appears only when a range date fails validation, not when the
                // query returns no rows.
                if (ClsGeneral.IsValidateDate(MonthStartDate.ToString()) && ClsGeneral.IsValidateDate(MonthEndDate.ToString()))
                {
                    // The range bounds go to the stored procedure as text values for
                    // @MonthStartDate and @MonthEndDate. Only the first returned row is read
                    // below.
                    DataTable StoreSummaryDT = DB.GetData("POS_GetStoreSummary", "@MonthStartDate", MonthStartDate.ToString(), "@MonthEndDate", MonthEndDate.ToString());
                    ClearDetails();
                    // An empty or missing result leaves the boxes cleared and shows no message.
                    if (StoreSummaryDT != null && StoreSummaryDT.Rows.Count > 0)
                    {
                        // A blank column, including a database null, leaves the box cleared.
                        if (StoreSummaryDT.Rows[0]["NoOfPurchaseBill"].ToString() != "")
                        {
                            this.txtPurchaseBills.Text = StoreSummaryDT.Rows[0]["NoOfPurchaseBill"].ToString();
                        }
                        if (StoreSummaryDT.Rows[0]["PurchaseAmount"].ToString() != "")
                        {
                            this.txtTotalPurchase.Text = StoreSummaryDT.Rows[0]["PurchaseAmount"].ToString();
                        }
                        if (StoreSummaryDT.Rows[0]["TotalSaleBill"].ToString() != "")
                        {
                            this.txtSaleBills.Text = StoreSummaryDT.Rows[0]["TotalSaleBill"].ToString();
                        }
                        if (StoreSummaryDT.Rows[0]["TotalSaleAmount"].ToString() != "")
                        {
                            this.txtTotalSale.Text = StoreSummaryDT.Rows[0]["TotalSaleAmount"].ToString();
                        }

                        if (StoreSummaryDT.Rows[0]["Ratio"].ToString() != "")
                        {
                            this.txtPurSaleRatio.Text = StoreSummaryDT.Rows[0]["Ratio"].ToString();
                        }
                        if (StoreSummaryDT.Rows[0]["Profit"].ToString() != "")
                        {
                            this.txtProfit.Text = StoreSummaryDT.Rows[0]["Profit"].ToString();
                        }
                        if (StoreSummaryDT.Rows[0]["Target"].ToString() != "")
                        {
                            this.txtCurrentMonthTarget.Text = StoreSummaryDT.Rows[0]["Target"].ToString();
                        }
                        if (StoreSummaryDT.Rows[0]["TargetDiff"].ToString() != "")
                        {
                            this.txtSaleTargetDiff.Text = StoreSummaryDT.Rows[0]["TargetDiff"].ToString();
                        }
                    }
                }
                else
                {
                    // After the message, the boxes are cleared and focus goes back to the picker
                    // so another date can be chosen.
                    v.MsgBox("No Record found....");
                    ClearDetails();
                    this.dtpFrom.Focus();
                }
            }
            catch { }
        }



    }
}
