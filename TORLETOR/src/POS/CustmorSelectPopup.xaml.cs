/*
 * A dialog that collects a customer name, phone number and doctor for a bill. It can save the
 * contact as a walk-in customer and can text the business-card message to that customer. When OK
 * is clicked, a nonzero numeric phone that is not yet in WalkInCustomer is inserted with the
 * upper-cased name and doctor, and then the window closes. The text button checks BillID, the
 * phone and the name, sends the SMS, and then moves focus depending on whether the send succeeded.
 * The phone box's focus and Enter handlers guide the operator's order of entry.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GARLADOR;
using GARLADOR.BLL;
using System.Data;
using System.Windows.Input;

namespace TORLETOR.POS
{
    /// <summary>
    /// Interaction logic for CustmorSelectPopup.xaml
    /// </summary>
    public partial class CustmorSelectPopup : Window
    {
        /// <summary>
        /// Bill record id, compared as text. The text button refuses to send unless this passes the
        /// nonzero numeric check.
        /// </summary>
        public string BillID = "";
        public CustmorSelectPopup()
        {
            InitializeComponent();
        }

        private void CustmorSelectPopup_Load(object sender, RoutedEventArgs e)
        {
            try
            {

                btnOk.Focus();
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("CustmorSelectPopup", "CustmorSelectPopup_Load", ex.Message, ex.StackTrace);
            }
            finally
            {
                // This runs after the try block whether or not it failed, so the dialog always
                // opens with the customer box focused and its text selected, ready for overtyping.
                txtCustomer.Focus();
                txtCustomer.SelectAll();
            }
        }

        private void SaveWalkinCustomerInfo()
        {
            try
            {
                string p_strPhone = txtCustPhone.Text;
                if (ClsGeneral.IsNonZeroNumeric(p_strPhone))
                {
                    // The lookup is by phone only, so each number is stored once. A repeat number
                    // keeps its first name and doctor, and no update is made.
                    DataTable dtWalkin = DB.GetData("select RecordID from WalkInCustomer where CustPhone='" + p_strPhone + "'");
                    if (dtWalkin.Rows.Count <= 0)
                    {
                        // Single quotes in the name and doctor are doubled so that an apostrophe
                        // stays inside the SQL string literal.
                        DB.GetData("insert into WalkInCustomer(Customer,CustPhone,Doctomer) values('" + txtCustomer.Text.ToUpper().Trim().Replace("'", "''") +
                                                                        "','" + p_strPhone + "','" + txtDoctor.Text.ToUpper().Trim().Replace("'", "''") + "')");
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged and never shown, so the OK handler still closes the
                // window.
                Errorlog.WriteError("CustmorSelectPopup", "SaveWalkinCustomerInfo", ex.Message, ex.StackTrace);
            }
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // Saving comes before closing. Because save errors are caught inside, they never
            // prevent the close.
            SaveWalkinCustomerInfo();
            this.Close();
        }

        private void btnSentText_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no message configured, the click does nothing and shows no prompt.
                if (GlobalData.GlobalVariables.BusinessCardMessage != null &&
                    GlobalData.GlobalVariables.BusinessCardMessage.Trim() != "")
                {
                    if (!ClsGeneral.IsNonZeroNumeric(BillID.Trim()))
                    {
                        GARLADOR.Validation.v.MsgBox("Invalid Bill Number....");
                        txtCustPhone.Focus();
                        txtCustPhone.SelectAll();
                        return;
                    }

                    if (!ClsGeneral.IsNonZeroNumeric(txtCustPhone.Text.Trim()))
                    {
                        GARLADOR.Validation.v.MsgBox("Invalid Phone Number....");
                        txtCustPhone.Focus();
                        txtCustPhone.SelectAll();
                        return;
                    }

                    // Exactly ten characters are required. For example, a nine-digit number passes
                    // the numeric check above but is rejected here.
                    if (txtCustPhone.Text.Length != 10)
                    {
                        GARLADOR.Validation.v.MsgBox("Invalid Phone Number....");
                        txtCustPhone.Focus();
                        txtCustPhone.SelectAll();
                        return;
                    }

                    if (txtCustomer.Text.Trim() == "")
                    {
                        GARLADOR.Validation.v.MsgBox("Invalid Customer Name....");
                        txtCustomer.Focus();
                        txtCustomer.SelectAll();
                        return;
                    }


                    // The wait cursor covers the blocking SMS call. The finally block restores the
                    // arrow on every path.
                    this.Cursor = Cursors.Wait;
                    DataTable dtData = DB.GetData("select BillNo,convert(varchar(20),CreatedDate,103) as 'BillDate',AmountToCollect from pos_pos where recordid='" + BillID.Trim() + "'");
                    bool tmpStatus = false;
                    // tmpStatus is set by reference to report success, while the returned text is
                    // shown to the user in either case.
                    string tmpResult = ClsGeneral.SendSMS(txtCustPhone.Text.Trim(), txtCustomer.Text.Trim().ToUpper(), GlobalData.GlobalVariables.BusinessCardMessage, ref tmpStatus);
                    this.Cursor = Cursors.Arrow;
                    GARLADOR.Validation.v.MsgBox(tmpResult);
                    // On success, focus moves on to the doctor field. On failure, it returns to
                    // the phone so it can be corrected.
                    if (tmpStatus)
                    {

                        txtDoctor.Focus();
                        txtDoctor.SelectAll();

                    }
                    else
                    {
                        txtCustPhone.Focus();
                        txtCustPhone.SelectAll();
                    }
                }
            }
            catch (Exception ex)
            {
                this.Cursor = Cursors.Arrow;
                GARLADOR.BLL.Errorlog.WriteError("CustmorSelectPopup", "btnSentText_Click", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
            finally
            {
                this.Cursor = Cursors.Arrow;
            }
        }

        private void txtCustPhone_Enter(object sender, RoutedEventArgs e)
        {
            try
            {
                // This reminder appears only while the name is still COUNTER SALE and no phone has
                // been entered.
                if (txtCustomer.Text.Trim() == "COUNTER SALE" && txtCustPhone.Text.Trim() == "")
                {
                    GARLADOR.Validation.v.MsgBox("Ask for Customer Contact No....");
                }
            }
            catch
            {
            }
        }

        private void txtCustPhone_KeyPress(object sender, KeyEventArgs e)
        {
            try
            {
                // Enter with a phone present moves to the send button. With an empty phone, it
                // skips straight to the doctor field.
                if (e.Key == Key.Return)
                {
                    if (txtCustPhone.Text.Trim() != "")
                    {
                        btnSentText.Focus();
                    }
                    else
                    {
                        txtDoctor.Focus();
                        txtDoctor.SelectAll();
                    }
                }
            }
            catch
            {
            }
        }
    }
}
