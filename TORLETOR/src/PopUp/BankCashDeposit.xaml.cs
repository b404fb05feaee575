/*
 * Adds a new cash record to POS_CashPaymentReconcile or edits an existing one, depending on
 * EditRecordid. On load, add mode clears the inputs and sets the header, while edit mode leaves
 * whatever the controls already hold. On Add, the amount and the cash type are checked, a type
 * word is derived from the combo text, and UserTrack action rows are written. The record is then
 * updated or inserted, and the window closes. Any exception is logged, shown in a message box, and
 * leaves the window open with focus back on the amount.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Data;

namespace TORLETOR.PopUp
{
    public partial class BankCashDeposit : Window
    {
        /// <summary>
        /// "0" means add mode. A nonzero numeric id switches both Load and Add to edit mode and
        /// becomes the where-clause key of the update.
        /// </summary>
        public string EditRecordid = "0";
        public BankCashDeposit()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Doubles single quotes so the text can sit inside a quoted SQL literal, for example it's
        /// becomes it''s. A null value becomes an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        private void BankCashDeposit_Load(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only add mode resets the inputs. In edit mode the date, amount, remark and type
                // are not touched here.
                if (!GARLADOR.ClsGeneral.IsNonZeroNumeric(this.EditRecordid))
                {
                    dtpDepositDate.SelectedDate = GlobalData.GlobalVariables.CurrentDate;
                    txtCashAmount.Text = "";
                    txtRemark.Text = "";
                    // Index 0 acts as the "not chosen" entry, because Add rejects any
                    // SelectedIndex of 0 or below.
                    cmbType.SelectedIndex = 0;
                    lblHeader.Content = "Cash Add";
                }
                txtCashAmount.Focus();
                txtCashAmount.SelectAll();
            }
            catch (Exception ex)
            {
                txtCashAmount.Focus();
                txtCashAmount.SelectAll();
                GARLADOR.BLL.Errorlog.WriteError("BankCashDeposit", "BankCashDeposit_Load", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
        }

       

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Non-numeric text is rejected first. The sign test below then runs only for
                // values that IsNonZeroNumeric accepts.
                if(!GARLADOR.ClsGeneral.IsNumeric(txtCashAmount.Text.Trim()))
                {
                    GARLADOR.Validation.v.MsgBox("Invalid Cash Amount...");
                    txtCashAmount.Focus();
                    txtCashAmount.SelectAll();
                    return;
                }
                if (GARLADOR.ClsGeneral.IsNonZeroNumeric(txtCashAmount.Text.Trim()))
                {
                    if (Convert.ToDouble(txtCashAmount.Text.Trim()) < 0)
                    {
                        GARLADOR.Validation.v.MsgBox("Invalid Cash Amount...");
                        txtCashAmount.Focus();
                        txtCashAmount.SelectAll();
                        return;
                    }
                }
                if (cmbType.SelectedIndex <= 0)
                {
                    GARLADOR.Validation.v.MsgBox("Invalid Cash Type...");
                    cmbType.Focus();
                    return;
                }
                // Strips the word "Cash" from the combo text, so "Cash Deposit" gives "Deposit".
                // Any text containing "forword" in any case is collapsed to exactly "Forword".
                string type  = cmbType.Text.ToString().Replace("Cash", "").Trim();
                if (type.ToLower().Trim().Contains("forword")) type = "Forword";
                // Tracking codes: 40 for a new deposit, 41 for an edited deposit, and 35 for
                // Forword in either mode. Other types write no tracking row. These inserts run
                // before the main write, so they stay even if that write fails.
                if (!GARLADOR.ClsGeneral.IsNonZeroNumeric(EditRecordid) && type.ToLower().Trim() == "deposit")
                {
                    GARLADOR.BLL.DB.GetData("insert into UserTrack(UserRecordID,ActionType,CreatedDate) values('" + GlobalData.GlobalVariables.RPHRecordID + "','40',getdate())");
                }
                else if (GARLADOR.ClsGeneral.IsNonZeroNumeric(EditRecordid) && type.ToLower().Trim() == "deposit")
                {
                    GARLADOR.BLL.DB.GetData("insert into UserTrack(UserRecordID,ActionType,CreatedDate) values('" + GlobalData.GlobalVariables.RPHRecordID + "','41',getdate())");
                }
                if (type.ToLower().Trim() == "forword")
                {
                    GARLADOR.BLL.DB.GetData("insert into UserTrack(UserRecordID,ActionType,CreatedDate) values('" + GlobalData.GlobalVariables.RPHRecordID + "','35',getdate())");
                }
                if (GARLADOR.ClsGeneral.IsNonZeroNumeric(EditRecordid))
                {
                 
                    // The date is written as MM/dd/yyyy. If no date is selected,
                    // SelectedDate.Value throws and the catch below handles it. CreatedBy, Status
                    // and the audit dates are left unchanged on edit.
                    GARLADOR.BLL.DB.GetData("update POS_CashPaymentReconcile set PayType='"+ SqlText(type) + 
                        "', CashDeposit ='" + txtCashAmount.Text.Trim()+ "', DepositDate='" + dtpDepositDate.SelectedDate.Value.ToString("MM/dd/yyyy").Trim()  +
                        "', Remark='" + SqlText(txtRemark.Text.Trim()) + "' where recordid='" + SqlText(EditRecordid) + "'");
                    GARLADOR.Validation.v.MsgBox("Cash Edited successfully...");
                }
                else
                {
                   // A new row gets Status '1'. RPHRecordID is stored as both creator and
                   // modifier, and CurrentDate as both the created and modified date.
                   GARLADOR.BLL.DB.GetData("insert into POS_CashPaymentReconcile(PayType,CashDeposit,DepositDate,Remark,Status,CreatedBy,ModifiedBy,CreatedDate,ModifiedDate) " +
                        " values('" + SqlText(type) + "','" + txtCashAmount.Text.Trim() + "','" + dtpDepositDate.SelectedDate.Value.ToString("MM/dd/yyyy").Trim() + "','" + SqlText(txtRemark.Text.Trim()) + "','1','" + GlobalData.GlobalVariables.RPHRecordID +
                        "','" + GlobalData.GlobalVariables.RPHRecordID + "','" + GlobalData.GlobalVariables.CurrentDate + "','" + GlobalData.GlobalVariables.CurrentDate + "')");
                    GARLADOR.Validation.v.MsgBox("Cash Added successfully...");
                }

                // Reached only when every write above succeeded.
                this.Close();
            }
            catch (Exception ex)
            {
                txtCashAmount.Focus();
                txtCashAmount.SelectAll();
                GARLADOR.BLL.Errorlog.WriteError("BankCashDeposit", "btnAdd_Click", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes without writing anything.
            this.Close();
        }

    }
}
