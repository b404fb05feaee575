using System;
using System.Data.SqlClient;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GARLADOR;
using GARLADOR.BLL;
using GARLADOR.DAL;

namespace TORLETOR.POS
{
    /// <summary>
    /// Takes the payment of obj_Parent's bill (AmountToCollect) in cash or by card, or, for a
    /// charge-account customer (ChargeAcc 1), leaves it on the customer's account (CHARGE ACC, no
    /// cash asked). A sale is saved through POSParent.InsertPos (an edited bill, EditBillNo,
    /// through InsertPosEditBillDetail) and its payment written to POS_Payment (CASH as tendered,
    /// CHANGE as a negative amount). For a returned bill (IsReturnedTransaction) the refund is
    /// written to POS_Payment against ReturnedBillNumber as a negative, returned amount.
    /// IspaymentMaid is 1 once saved; PaymentMaidMode holds the mode, e.g. "CASH : 120.00", and
    /// BillNumber the saved sale's bill.
    /// </summary>
    public partial class SalesPayment : Window
    {
        public POSParent obj_Parent;
        public bool IsReturnedTransaction = false;
        public string ReturnedBillNumber = "";
        public int IspaymentMaid = 0;
        public string PaymentMaidMode = "";
        public string BillNumber = "";
        /// <summary>
        /// The saved bill (POS_Pos.RecordID) that the sales screen opened for edit (its modes 2 and
        /// 4): it is saved again under this number through POSParent.InsertPosEditBillDetail.
        /// </summary>
        public string EditBillNo = "";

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
                    lblHeader.Content = "Refund of Bill # " + ReturnedBillNumber;
                    lblAmount.Content = "Amount To Refund";
                }
                // A charge-account customer's bill (ChargeAcc 1) may be left on the customer's account.
                if (obj_Parent.ChargeAcc == "1")
                    cmbPayMode.Items.Add(new ComboBoxItem { Content = "CHARGE ACC" });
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
                obj_Parent.ChargeAcc = mode == "CHARGE ACC" ? "1" : "0";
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
                    BillNumber = EditBillNo;
                    if (BillNumber == "")
                        obj_Parent.InsertPos(obj_Parent, ref BillNumber, PaymentMaidMode);
                    else
                        obj_Parent.InsertPosEditBillDetail(obj_Parent, BillNumber, PaymentMaidMode);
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

        /// <summary>
        /// Prints the receipt of the lines of BillNo being returned (POS_GetBillReturn: those not yet
        /// returned, of the bills in PosDetailIDs) through Reciept_Reprint, marked with Type
        /// ("RETURN"); IsPreview shows it instead, as the reprint's Preview does. The receipt prints
        /// no customer or doctor, so PatientName and DoctorName are not used.
        /// </summary>
        public void GetBillReturn(string BillNo, string PosDetailIDs, string Type, string PatientName, string DoctorName, bool IsPreview)
        {
            PrintReceipt(BillNo, obj_Parent.GetBillReturn(BillNo, PosDetailIDs), Type, IsPreview);
        }

        /// <summary>
        /// The reprint (Reciept_Reprint's Print, or its Preview with IsPreview) of the saved bill
        /// BillNo, marked with Type ("SALES" or "RETURN"), as GetBillReturn prints.
        /// </summary>
        public void GetBillRecieptReprint(string BillNo, string Type, string PatientName, string DoctorName, bool IsPreview)
        {
            PrintReceipt(BillNo, new POSParent().GetBillData(BillNo), Type, IsPreview);
        }

        private static void PrintReceipt(string BillNo, System.Data.DataSet ds, string Type, bool IsPreview)
        {
            Reciept_Reprint objReceipt = new Reciept_Reprint();
            string strBill = objReceipt.GetBill(BillNo, ds, Type);
            if (IsPreview)
            {
                Reportview view = new Reportview();
                view.Rpt.Content = strBill;
                ClsGeneral.BackGroundPopup(view);
            }
            else
                objReceipt.Print(strBill, GlobalData.GlobalVariables.BillReceiptPrinter ?? "", "Times New Roman", 10);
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
    }
}
