/*
 * Records a payment made to one vendor and spreads it over that vendor's unpaid purchase bills,
 * oldest first. The caller sets the public fields, and the Load handler checks VendorID and shows
 * the due amount. The Add button checks the inputs and then calls CheckBillPayment. That method
 * adds any credit left over from earlier payments, writes one history row, and then writes a
 * payment row for each bill it covers. Whatever is not spent is stored on that new history row,
 * where the next payment picks it up.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Data;

namespace TORLETOR.PopUp
{
    public partial class VendorChargeAccPayment : Window
    {
        /// <summary>
        /// Must be a nonzero number, or the Load handler closes the window, and CheckBillPayment
        /// writes nothing when it is empty or "0".
        /// </summary>
        public string VendorID = "";
        /// <summary>
        /// Used only for display: when numeric and nonzero, Load shows it in txtDueAmount with two
        /// decimals, so "1234.5" becomes "1234.50".
        /// </summary>
        public string DueAmount = "";
        /// <summary>
        /// Cutoff for which bills get paid: only bills dated on or before this date, with the time
        /// dropped, are selected.
        /// </summary>
        public string BillDate = DateTime.Now.ToString();
        public string EditRecordid = "";
        public string PatientID = "";
        public VendorChargeAccPayment()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted SQL literal, so O'Neil
        /// becomes O''Neil; null becomes an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        void CheckBillPayment()
        {
            try
            {
                //fetch ref id for insert all bills
                bool flagPayment = false;
                // With no vendor, the payment steps are skipped, yet the success message still
                // shows and the window closes.
                if (VendorID != "" && VendorID != "0")
                {
                    //amount payment
                    Double amtPaid = Convert.ToDouble(txtPayAmount.Text.Trim());
                    //get previous history amount
                    DataTable dtAmtPaid = GARLADOR.BLL.DB.GetData("select sum(convert(money,ISNULL(AmtPaidRem,'0'))) as 'amtPaid' from Rx_VendorPaymentHistory where VendorID = '" + SqlText(VendorID) + "' group by VendorID ");
                    if (dtAmtPaid.Rows.Count > 0)
                    {
                        String AmtBookedRemaining = dtAmtPaid.Rows[0]["amtPaid"].ToString();
                        if (GARLADOR.ClsGeneral.IsNumeric(AmtBookedRemaining))
                        {
                            amtPaid = amtPaid + Convert.ToDouble(AmtBookedRemaining);
                        }
                    }

                    // Inserts the history row with only the typed amount and reads its new key
                    // through scope_identity; each payment row below carries this key as RefID.
                    string refId = GARLADOR.BLL.DB.GetData("insert into RX_VendorPaymentHistory (VendorID,Amount,PaymentType,PaymentDate) values ('" + SqlText(VendorID) + "','" + SqlText(txtPayAmount.Text.Trim()) + "','" + SqlText(cmbPaymentType.Text.Trim()) + "',getdate());select scope_identity();").Rows[0][0].ToString();
                    // Picks distinct bills of type PB that are not flagged paid, ordered by date
                    // only, so older bills are settled first.
                    DataTable dtInventory = GARLADOR.BLL.DB.GetData("select distinct billno,POBillNo,convert(datetime,convert(varchar(20),BillDate,101)) as 'BillDate',VendorID from RX_InventoryMgmt where VendorID = '" + SqlText(VendorID) + "' and tType in ('PB') and ISNULL(IsAmountPaid,'0') = 0 and convert(datetime,convert(varchar(20),BillDate,101)) <=  convert(datetime,convert(varchar(20),'" + SqlText(BillDate) + "',101))  order by convert(datetime,convert(varchar(20),BillDate,101))");
                    if (dtInventory.Rows.Count > 0)
                    {
                        double amtPaidmt = 0;
                        double billAmt = 0;
                        double amtRem = 0;
                        double amtPaidNew = 0;
                        // Worked case: a credit of 50 and a typed 200 give 250. Bill A totals 180
                        // with 30 already paid, so 150 is paid and the bill is flagged, leaving
                        // 100. Bill B totals 300 with nothing paid, so 100 is paid and the loop
                        // stops.
                        foreach (DataRow dr in dtInventory.Rows)
                        {
                            // An exception on one bill is swallowed, and the loop goes on to the
                            // next bill with the same amtPaid.
                            try
                            {
                                // Stops once the money has run out, so later bills get no
                                // zero-amount rows.
                                if (amtPaid <= 0)
                                {
                                    break;
                                }
                                // Resets the per-bill figures so no value from the previous bill
                                // leaks into this one.
                                amtPaidmt = 0;
                                billAmt = 0;
                                amtRem = 0;
                                amtPaidNew = 0;
                                // Rows with an empty or zero vendor or bill number get no payment.
                                if (dr["vendorId"].ToString() != "" && dr["vendorId"].ToString() != "0" && dr["BillNo"].ToString() != "0" && dr["BillNo"].ToString() != "")
                                {
                                    string rowVendorId = SqlText(dr["vendorId"].ToString());
                                    string rowBillNo = SqlText(dr["BillNo"].ToString());
                                    string rowPOBillNo = SqlText(dr["POBillNo"].ToString());
                                    // The bill total is the sum of NetAmt over its purchase lines
                                    // dated up to this bill's date; with no such lines, the bill
                                    // gets no payment.
                                    DataTable dtBill = GARLADOR.BLL.DB.GetData("select sum(convert(money,isnull(NetAmt,'0.00'))) as 'BillAmt',billno from RX_InventoryMgMT where VendorID = '" + rowVendorId + "' and BillNo = '" + rowBillNo + "' and InventoryType='purchase' and convert(datetime,convert(varchar(20),BillDate,101)) <= convert(datetime,'" + SqlText(dr["BillDate"].ToString()) + "') group by billno");
                                    if (dtBill.Rows.Count > 0)
                                    {
                                        //checking billno and vendor in payment table
                                        DataTable dtPayment = GARLADOR.BLL.DB.GetData("select sum(convert(money,ISNULL(Amount,'0'))) as 'Amount' from RX_VendorPayment where billno =  '" + rowBillNo + "' and VendorID = '" + rowVendorId + "' group by billno,VendorID");
                                        if (dtPayment.Rows.Count > 0)
                                        {
                                            // Earlier payments on this bill come from
                                            // RX_VendorPayment rows that share its bill number and
                                            // vendor.
                                            amtPaidmt = Convert.ToDouble(dtPayment.Rows[0]["Amount"].ToString());
                                            billAmt = Convert.ToDouble(dtBill.Rows[0]["BillAmt"].ToString());
                                            // When earlier payments already reach the bill total,
                                            // nothing is written for this bill and amtPaid is
                                            // unchanged.
                                            if (amtPaidmt < billAmt)
                                            {
                                                amtRem = billAmt - amtPaidmt;
                                                //for paid full amount
                                                if (amtRem <= amtPaid)
                                                {
                                                    amtPaidNew = amtPaidmt + amtRem;
                                                    GARLADOR.BLL.DB.GetData("insert into RX_VendorPayment (VendorID,Amount,PayMode,CreatedDate,ModifiedDate,CreatedBy,ModifiedBy,BillNo,PoBillNo,Description,RefID) values ('" + rowVendorId + "','" + amtRem + "','" + SqlText(cmbPaymentType.Text.ToString().Trim()) + "',getdate(),getdate(),'" + GlobalData.GlobalVariables.RPHRecordID + "','" + GlobalData.GlobalVariables.RPHRecordID + "','" + rowBillNo + "','" + rowPOBillNo + "','" + SqlText(txtRemark.Text.ToString().Trim()) + "'," + refId + ")");
                                                    GARLADOR.BLL.DB.GetData("Update RX_InventoryMgmt set IsAmountPaid = '1' where billno = '" + rowBillNo + "' and VendorId = '" + rowVendorId + "'");
                                                    // Whatever is left moves on to the next, newer bill.
                                                    amtPaid = amtPaid - amtRem;
                                                    flagPayment = true;
                                                }
                                                else
                                                {//for paid partial amount
                                                    // Only part of the remainder can be paid, so all
                                                    // that is left goes to this bill, which stays unpaid
                                                    // for a later payment.
                                                    amtPaidNew = amtPaidmt + amtPaid;
                                                    GARLADOR.BLL.DB.GetData("insert into RX_VendorPayment (VendorID,Amount,PayMode,CreatedDate,ModifiedDate,CreatedBy,ModifiedBy,BillNo,PoBillNo,Description,RefID) values ('" + rowVendorId + "','" + amtPaid + "','" + SqlText(cmbPaymentType.Text.ToString().Trim()) + "',getdate(),getdate(),'" + GlobalData.GlobalVariables.RPHRecordID + "','" + GlobalData.GlobalVariables.RPHRecordID + "','" + rowBillNo + "','" + rowPOBillNo + "','" + SqlText(txtRemark.Text.ToString().Trim()) + "'," + refId + ")");
                                                    amtPaid = 0;
                                                    flagPayment = true;
                                                    // Nothing is left, so no later bill can be reached.
                                                    break;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            //if vendor direct payment
                                            billAmt = Convert.ToDouble(dtBill.Rows[0]["BillAmt"].ToString());

                                            // amtPaidmt is still 0 in this branch, so the
                                            // remainder is the full bill total.
                                            amtRem = billAmt - amtPaidmt;
                                            //for paid full amount
                                            if (amtRem <= amtPaid)
                                            {
                                                amtPaidNew = amtPaidmt + amtRem;
                                                GARLADOR.BLL.DB.GetData("insert into RX_VendorPayment (VendorID,Amount,PayMode,CreatedDate,ModifiedDate,CreatedBy,ModifiedBy,BillNo,PoBillNo,Description,RefID) values ('" + rowVendorId + "','" + amtRem + "','" + SqlText(cmbPaymentType.Text.ToString().Trim()) + "',getdate(),getdate(),'" + GlobalData.GlobalVariables.RPHRecordID + "','" + GlobalData.GlobalVariables.RPHRecordID + "','" + rowBillNo + "','" + rowPOBillNo + "','" + SqlText(txtRemark.Text.ToString().Trim()) + "'," + refId + ")");
                                                GARLADOR.BLL.DB.GetData("Update RX_InventoryMgmt set IsAmountPaid = '1' where billno = '" + rowBillNo + "' and VendorId = '" + rowVendorId + "'");
                                                amtPaid = amtPaid - amtRem;
                                                flagPayment = true;
                                            }
                                            else
                                            {//for paid partial amount
                                                amtPaidNew = amtPaidmt + amtPaid;
                                                GARLADOR.BLL.DB.GetData("insert into RX_VendorPayment (VendorID,Amount,PayMode,CreatedDate,ModifiedDate,CreatedBy,ModifiedBy,BillNo,PoBillNo,Description,RefID) values ('" + rowVendorId + "','" + amtPaid + "','" + SqlText(cmbPaymentType.Text.ToString().Trim()) + "',getdate(),getdate(),'" + GlobalData.GlobalVariables.RPHRecordID + "','" + GlobalData.GlobalVariables.RPHRecordID + "','" + rowBillNo + "','" + rowPOBillNo + "','" + SqlText(txtRemark.Text.ToString().Trim()) + "'," + refId + ")");
                                                amtPaid = 0;
                                                flagPayment = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            catch { }
                        }
                    }

                    //the remainders saved before are spent in amtPaid; what is left of it is saved in history
                    GARLADOR.BLL.DB.GetData("update Rx_VendorPaymentHistory set AmtPaidRem = 0 where vendorid = '" + SqlText(VendorID) + "'");
                    // Any amount left after the loop, including the old credit, becomes the new
                    // credit on this payment's history row, because the update above has zeroed
                    // every older row.
                    if (amtPaid != 0)
                    {
                        // Needs a real key from the insert, since the update matches on recordid.
                        if (refId != "" && refId != "0")
                        {
                            GARLADOR.BLL.DB.GetData("update Rx_VendorPaymentHistory set AmtPaidRem = " + amtPaid + " where recordid = '" + SqlText(refId) + "'");
                        }
                    }
                }

                GARLADOR.Validation.v.MsgBox("Payment Successfully....");
                txtPayAmount.Focus();
                txtPayAmount.SelectAll();
                // Closes the window on success; btnAdd_Click still runs ClearDetails afterwards on
                // the closed form.
                this.Close();


            }
            catch
            {
                // btnAdd_Click shows the error and keeps the form as typed.
                throw;
            }
        }

        private void CustomerChargeAccPayment_Load(object sender, RoutedEventArgs e)
        {
            try
            {
                cmbPaymentType.SelectedIndex = 0;
                // After Close the handler keeps running, so the focus and due-amount steps below
                // still execute.
                if (!GARLADOR.ClsGeneral.IsNonZeroNumeric(this.VendorID))
                {
                    this.Close();
                }
                cmbPaymentType.Focus();
                // A due amount that is empty, zero or not numeric leaves txtDueAmount as it is.
                if (GARLADOR.ClsGeneral.IsNumeric(this.DueAmount) && DueAmount != "" && DueAmount != "0")
                {
                    txtDueAmount.Text = string.Format("{0:0.00}", Convert.ToDouble(DueAmount));
                }
            }
            catch (Exception ex)
            {
                cmbPaymentType.Focus();
                // Logged under these names so errors from this window can be found in the error
                // log.
                GARLADOR.BLL.Errorlog.WriteError("CustomerChargeAccPayment", "BankCashDeposit_Load", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Returns the inputs to their starting state, with the payment type back on the first
        /// entry, which btnAdd_Click rejects.
        /// </summary>
        void ClearDetails()
        {
            try
            {
                txtPayAmount.Text = "";
                txtRemark.Text = "";
                cmbPaymentType.SelectedIndex = 0;
            }
            catch { }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Index 0 is the entry that Load and ClearDetails select, so the user has to
                // choose a real payment type first.
                if (cmbPaymentType.SelectedIndex <= 0)
                {
                    GARLADOR.Validation.v.MsgBox("Invalid Payment Type....");
                    cmbPaymentType.Focus();
                    return;
                }
                if (!GARLADOR.ClsGeneral.IsNonZeroNumeric(txtPayAmount.Text.Trim()))
                {
                    GARLADOR.Validation.v.MsgBox("Invalid Paid Amount....");
                    txtPayAmount.Focus();
                    txtPayAmount.SelectAll();
                    return;
                }
                // A separate check rejects negative amounts, which would pass as nonzero numbers.
                if (Convert.ToDouble(txtPayAmount.Text.Trim()) <= 0)
                {
                    GARLADOR.Validation.v.MsgBox("Invalid Paid Amount....");
                    txtPayAmount.Focus();
                    txtPayAmount.SelectAll();
                    return;
                }

                // Errors thrown in here land in the catch below, which logs and shows them, so
                // ClearDetails is skipped.
                CheckBillPayment();

                // Runs only after CheckBillPayment returns without throwing.
                ClearDetails();
               
            }
            catch (Exception ex)
            {
                cmbPaymentType.Focus();
                GARLADOR.BLL.Errorlog.WriteError("CustomerChargeAccPayment", "btnAdd_Click", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
        }
    }
}
