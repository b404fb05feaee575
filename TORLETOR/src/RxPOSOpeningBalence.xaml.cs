using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows;
using System.Windows.Input;
using GARLADOR;
using GARLADOR.BLL;
using GARLADOR.DAL;

namespace TORLETOR
{
    /// <summary>
    /// Opens the day's batch for this computer: the opening cash is written as a POS_CashLedger
    /// row with Description 3 (Credit = the amount, IsDailyBatchClosed 0), the row that the end of
    /// day process later closes. Then the main window opens.
    /// </summary>
    public partial class RxPOSOpeningBalence : Window
    {
        public RxPOSOpeningBalence()
        {
            InitializeComponent();
        }

        private void RxPOSOpeningBalence_Load(object sender, RoutedEventArgs e)
        {
            txtOpeningAmount.Text = "0.00";
            txtOpeningAmount.Focus();
            txtOpeningAmount.SelectAll();
        }

        private void txtOpeningAmount_KeyPress(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
                btnSave_Click(sender, e);
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!ClsGeneral.IsNumeric(txtOpeningAmount.Text.Trim()))
                {
                    GARLADOR.Validation.v.MsgBox("Invalid opening amount....");
                    txtOpeningAmount.Focus();
                    txtOpeningAmount.SelectAll();
                    return;
                }
                using (SqlConnection con = new SqlConnection(ConnManager.ConnectionString))
                using (SqlCommand cmd = new SqlCommand("insert into POS_CashLedger(BillNo,Description,Debit,Credit,CreatedDate,CreatedBy,ItemDesc,ComputerId,DailyBatchOpenDate,IsDailyBatchClosed) "
                    + "values('0',3,'0.00',@Credit,getdate(),@CreatedBy,'Opening Balance',@ComputerId,getdate(),0)", con))
                {
                    cmd.Parameters.AddWithValue("@Credit", string.Format("{0:0.00}", Convert.ToDecimal(txtOpeningAmount.Text.Trim())));
                    cmd.Parameters.AddWithValue("@CreatedBy", GlobalData.GlobalVariables.RPHRecordID ?? "");
                    cmd.Parameters.AddWithValue("@ComputerId", GlobalData.GlobalVariables.ComputerName ?? "");
                    con.Open();
                    cmd.ExecuteNonQuery();
                }
                BatchOpened = true;
                new MDIParent().Show();
                Close();
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("RxPOSOpeningBalence", "btnSave_Click", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Without an open batch the program cannot be used, so leaving here ends it.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Set once the batch is opened and the main window shown.
        /// </summary>
        bool BatchOpened = false;

        /// <summary>
        /// Closing the window (its title-bar X too) without opening the batch leaves, as Cancel
        /// does, since the login window is only hidden.
        /// </summary>
        private void RxPOSOpeningBalence_Closed(object sender, EventArgs e)
        {
            if (!BatchOpened)
                Application.Current.Shutdown();
        }

        /// <summary>
        /// The end of day figures of a past batch: this computer's takings between the batch's
        /// open and close times, in the columns pos_eodreport gives for the open batch (Name,
        /// CountOTC, TotalOpeningBalance, TotalCash, TotalCC, TotalCheque, TotalCoupon,
        /// TotalDeliveryPending, TotalTodayCash, TotalTodayCC, TotalOTCAmt, TotalOTCAmtRet,
        /// MTDTotalCash, MTDTotalCC, MTDTotalCheque).
        /// </summary>
        public DataTable GetEODHistoryData(string FromDate, string ToDate, string ComputerName)
        {
            return DB.GetData("POS_EODHistoryReport", "@FromDate", Convert.ToDateTime(FromDate), "@ToDate", Convert.ToDateTime(ToDate), "@Computer", ComputerName);
        }
    }
}
