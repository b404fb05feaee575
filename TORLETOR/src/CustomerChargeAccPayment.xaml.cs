/*
 * Records a new payment, or edits an existing one, on a customer charge account in a WPF window.
 * The caller sets PatientID, and optionally EditRecordid, before the window loads. On load the
 * first payment type is selected and the header changes when a record is being edited. On Add the
 * payment type and amount are checked, then a Customer_ChargeAcc row is updated or inserted
 * through GARLADOR.BLL.DB.GetData and the window closes. Exceptions are logged and shown in a
 * message box.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using static GARLADOR.Validation;
using Microsoft.Win32;
using System.Data;
using GARLADOR;

namespace TORLETOR
{
    /// <summary>
    /// Interaction logic for CustomerChargeAccPayment.xaml
    /// </summary>
    public partial class CustomerChargeAccPayment : Window
    {
        public CustomerChargeAccPayment()
        {
            InitializeComponent();
        }

       
        /// <summary>
        /// A nonzero numeric record id makes Add update that row instead of inserting one, and
        /// makes load show the edit header; empty means a new payment.
        /// </summary>
        public string EditRecordid="";

        /// <summary>
        /// The load handler calls Close unless this is a nonzero numeric id; inserted payment rows
        /// store it as the PatientID.
        /// </summary>
        public string PatientID = "";
       
        private void CustomerChargeAccPayment_Load(object sender, RoutedEventArgs e)
        {
            try
            {
                // Index 0 counts as no choice, since Add rejects any SelectedIndex of 0 or below.
                cmbPaymentType.SelectedIndex = 0;

                if (!ClsGeneral.IsNonZeroNumeric(PatientID))
                {
                    Close();
                }

                if (ClsGeneral.IsNonZeroNumeric(EditRecordid))
                {
                    lblHeader.Content = "Edit Charge Account Payment";
                }

                cmbPaymentType.Focus();

            }
            catch (Exception ex)
            {
                cmbPaymentType.Focus();

                GARLADOR.BLL.Errorlog.WriteError("CustomerChargeAccPayment", "BankCashDeposit_Load", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                // Rejects both no selection (-1) and the first item (0).
                if (cmbPaymentType.SelectedIndex <= 0)
                {
                    v.MsgBox("Invalid Payment Type....");
                    cmbPaymentType.Focus();
                    return;
                }

                if (!ClsGeneral.IsNonZeroNumeric(txtPayAmount.Text.Trim()))
                {
                    v.MsgBox("Invalid Paid Amount....");
                    txtPayAmount.Focus();
                    txtPayAmount.SelectAll();
                    return;
                }


                // The text is parsed as a double, and values at or below zero, such as "0.00" or
                // "-5", are refused.
                if (Convert.ToDouble(txtPayAmount.Text.Trim()) <= 0)
                {
                    v.MsgBox("Invalid Paid Amount....");
                    txtPayAmount.Focus();
                    txtPayAmount.SelectAll();
                    return;
                }
       

                if (ClsGeneral.IsNonZeroNumeric(EditRecordid))
                {

                    // Only PayMode and PayAmt change. The payment type is upper-cased and its
                    // single quotes doubled so the text fits inside the SQL literal.
                    GARLADOR.BLL.DB.GetData("update Customer_ChargeAcc set PayMode='" + cmbPaymentType.Text.ToUpper().Trim().Replace("'", "''") + "', PayAmt='" + txtPayAmount.Text.Trim() + "' where Recordid='" + EditRecordid.Trim() + "'");

                    v.MsgBox("Payment edited successfully....");
              
                    Close();

                }
                else
                {

                    // The row is flagged as a payment with IsPayment '1' and zero or empty bill
                    // fields. RPHRecordID is stored as both creator and modifier, and CurrentDate
                    // as both dates.
                    GARLADOR.BLL.DB.GetData("insert into Customer_ChargeAcc(IsPayment,PayMode,PayAmt,BillAmt,BillNo,ItemNo,Qty,Batch,PatientID, CreatedBy,ModifiedBy,CreatedDate,ModifiedDate) " +
                       " values('1','" + cmbPaymentType.Text.ToUpper().Trim().Replace("'", "''") + "','" + txtPayAmount.Text.Trim() + "','0.00','0','0','','','" + PatientID.Trim() + "','" + GlobalData.GlobalVariables.RPHRecordID + "','" + GlobalData.GlobalVariables.RPHRecordID + "','" + GlobalData.GlobalVariables.CurrentDate + "','" + GlobalData.GlobalVariables.CurrentDate + "')");

                    v.MsgBox("Payment Addedd successfully....");
   
                    Close();

                }
             
            }
            catch (Exception ex)
            {
                // The window stays open with focus on the payment type, so the entry can be tried
                // again.
                cmbPaymentType.Focus();
                GARLADOR.BLL.Errorlog.WriteError("CustomerChargeAccPayment", "btnAdd_Click", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }
    }
}
