using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CrystalDecisions.CrystalReports.Engine;
using GARLADOR;
using GARLADOR.BLL;
using GARLADOR.DAL;
using GlobalData;

namespace TORLETOR.POS
{
    /// <summary>
    /// Takes the payment of obj_Parent's bill (AmountToCollect) in cash or by card. A sale is
    /// saved through POSParent.InsertPos and its payment written to POS_Payment (CASH as tendered,
    /// CHANGE as a negative amount). For a returned bill (IsReturnedTransaction) the refund is
    /// written to POS_Payment against ReturnedBillNumber as a negative, returned amount.
    /// IspaymentMaid is 1 once saved; PaymentMaidMode holds the mode, e.g. "CASH : 120.00".
    /// </summary>
    public partial class SalesPayment : Window
    {
        public POSParent obj_Parent;
        public bool IsReturnedTransaction = false;
        public string ReturnedBillNumber = "";
        public int IspaymentMaid = 0;
        public string PaymentMaidMode = "";

        private decimal Amount = 0;

        public SalesPayment()
        {
            InitializeComponent();
        }

        private void SalesPayment_Load(object sender, RoutedEventArgs e)
        {
            try
            {
                IspaymentMaid = 0;
                Amount = ClsGeneral.IsNumeric(obj_Parent.AmountToCollect) ? Convert.ToDecimal(obj_Parent.AmountToCollect) : 0;
                txtAmountToCollect.Text = string.Format("{0:0.00}", Amount);
                if (IsReturnedTransaction)
                {
                    lbl____Header.Content = "Refund of Bill # " + ReturnedBillNumber;
                    lblAmount.Content = "Amount To Refund";
                }
                cmbPayMode.SelectedIndex = 0;
                txtTendered.Text = txtAmountToCollect.Text;
                if (IsReturnedTransaction)
                {
                    cmbPayMode.Focus();
                }
                else
                {
                    txtTendered.Focus();
                    txtTendered.SelectAll();
                }
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("SalesPayment", "SalesPayment_Load", ex.Message, ex.StackTrace);
            }
        }

        private string PayMode()
        {
            return ((ComboBoxItem)cmbPayMode.SelectedItem).Content.ToString();
        }

        /// <summary>
        /// Only a sale paid in cash has a tendered amount and change.
        /// </summary>
        private void cmbPayMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lblChange == null)
                return;
            Visibility cash = (!IsReturnedTransaction && PayMode() == "CASH") ? Visibility.Visible : Visibility.Collapsed;
            lblTendered.Visibility = cash;
            txtTendered.Visibility = cash;
            lblChangeCaption.Visibility = cash;
            lblChange.Visibility = cash;
        }

        private void txtTendered_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (lblChange == null)
                return;
            lblChange.Content = ClsGeneral.IsNumeric(txtTendered.Text.Trim()) ? string.Format("{0:0.00}", Convert.ToDecimal(txtTendered.Text.Trim()) - Amount) : "";
        }

        private void txtTendered_KeyPress(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
                btnSave_Click(sender, e);
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string mode = PayMode();
                PaymentMaidMode = mode + " : " + string.Format("{0:0.00}", Amount);
                if (IsReturnedTransaction)
                {
                    InsertPayment(ReturnedBillNumber, mode, -Amount, true);
                }
                else
                {
                    decimal tendered = Amount;
                    if (mode == "CASH")
                    {
                        if (!ClsGeneral.IsNumeric(txtTendered.Text.Trim()) || Convert.ToDecimal(txtTendered.Text.Trim()) < Amount)
                        {
                            GARLADOR.Validation.v.MsgBox("Tendered amount is less than the amount to collect....");
                            txtTendered.Focus();
                            txtTendered.SelectAll();
                            return;
                        }
                        tendered = Convert.ToDecimal(txtTendered.Text.Trim());
                    }
                    string BillNumber = "";
                    obj_Parent.InsertPos(obj_Parent, ref BillNumber, PaymentMaidMode);
                    InsertPayment(BillNumber, mode, tendered, false);
                    if (tendered > Amount)
                        InsertPayment(BillNumber, "CHANGE", Amount - tendered, false);
                }
                IspaymentMaid = 1;
                Close();
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("SalesPayment", "btnSave_Click", ex.Message, ex.StackTrace);
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            IspaymentMaid = 0;
            Close();
        }

        private static void InsertPayment(string BillNo, string PaymentType, decimal PayAmount, bool IsReturned)
        {
            using (SqlConnection con = new SqlConnection(ConnManager.ConnectionString))
            using (SqlCommand cmd = new SqlCommand("insert into POS_Payment(POSID,PaymentType,Amount,IsReturned,CreatedDate) values(@POSID,@PaymentType,@Amount,@IsReturned,getdate())", con))
            {
                cmd.Parameters.AddWithValue("@POSID", BillNo);
                cmd.Parameters.AddWithValue("@PaymentType", PaymentType);
                cmd.Parameters.AddWithValue("@Amount", string.Format("{0:0.00}", PayAmount));
                cmd.Parameters.AddWithValue("@IsReturned", IsReturned ? 1 : 0);
                con.Open();
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Prints (or with Preview shows) the return bill of BillNo, read through
        /// POSParent.GetBillReturn(BillNo, Bills).
        /// </summary>
        public void GetBillReturn(string BillNo, string Bills, string Type, string PatientName, string DoctorName, bool Preview)
        {
            try
            {
                DataSet ds = (obj_Parent ?? new POSParent()).GetBillReturn(BillNo, Bills);
                PrintBill(ds.Tables[0], BillNo, Type, PatientName, DoctorName, Preview);
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("SalesPayment", "GetBillReturn", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Prints (or with Preview shows) a copy of the bill BillNo, read through
        /// POSParent.GetBillData. Type is "SALES" or "RETURN".
        /// </summary>
        public void GetBillRecieptReprint(string BillNo, string Type, string PatientName, string DoctorName, bool Preview)
        {
            try
            {
                DataSet ds = (obj_Parent ?? new POSParent()).GetBillData(BillNo);
                PrintBill(ds.Tables[0], BillNo, Type, PatientName, DoctorName, Preview);
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("SalesPayment", "GetBillRecieptReprint", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// The bill report (SalesBill.rpt) over the bill's rows, sent to the bill receipt printer
        /// (NoOfBillPrint copies) or shown in the report window.
        /// </summary>
        private void PrintBill(DataTable dtBill, string BillNo, string Type, string PatientName, string DoctorName, bool Preview)
        {
            ReportDocument rpt = new ReportDocument();
            rpt.Load("../../SalesBill.rpt");
            rpt.SetDataSource(dtBill);
            rpt.SetParameterValue("PhName", GlobalVariables.PhStoreName);
            rpt.SetParameterValue("BillNo", BillNo);
            rpt.SetParameterValue("BillType", Type);
            rpt.SetParameterValue("CustomerName", PatientName);
            rpt.SetParameterValue("DoctorName", DoctorName);
            if (Preview)
            {
                Reportview view = new Reportview();
                view.Rpt.DataContext = rpt;
                ClsGeneral.BackGroundPopup(view);
                return;
            }
            if ((GlobalVariables.BillReceiptPrinter ?? "").Trim() == "")
            {
                GARLADOR.Validation.v.MsgBox("Invalid Bill Printer...");
                return;
            }
            int copies;
            if (!int.TryParse(GlobalVariables.NoOfBillPrint, out copies) || copies < 1)
                copies = 1;
            rpt.PrintOptions.PrinterName = GlobalVariables.BillReceiptPrinter;
            rpt.PrintToPrinter(copies, false, 0, 0);
        }
    }
}
