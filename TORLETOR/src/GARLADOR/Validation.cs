/*
 * Shared UI validation and message-box helpers, reached through the static instance v. The message
 * helpers uppercase the text and use the pharmacy name as the caption. Each field check trims a
 * WPF text box (TextBox is an alias for System.Windows.Controls.TextBox); on failure it shows a
 * WinForms message, focuses the box and returns false. CheckDEA checks a DEA number's check digit
 * against a last name, CheckQty compares a fill with the stock returned by Drug.GetID, and
 * DateValidation checks a day, month and year typed into three boxes.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using System.Text.RegularExpressions;
using GARLADOR.BLL;
using TextBox = System.Windows.Controls.TextBox;

namespace GARLADOR
{
    public class Validation
    {
        /// <summary>
        /// Shared instance, so callers can write Validation.v without creating their own; the class
        /// keeps no state between calls.
        /// </summary>
        public static Validation v = new Validation();

        /// <summary>
        /// Only OK counts as OK; any other result is reported as No.
        /// </summary>
        public DialogResult MsgBox(string msg)
        {
            msg = msg.ToUpper();
            if (MessageBox.Show(msg, GlobalData.GlobalVariables.PharmacyName, MessageBoxButtons.OK, MessageBoxIcon.Information) == DialogResult.OK)
                return DialogResult.OK;
            else
                return DialogResult.No;
        }

        /// <summary>
        /// Cancel, or closing the box, maps to No rather than Cancel, so callers should test for
        /// OK.
        /// </summary>
        public DialogResult MsgBoxWarningOKCancel(string msg)
        {
            msg = msg.ToUpper();
            if (MessageBox.Show(msg, GlobalData.GlobalVariables.PharmacyName, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
                return DialogResult.OK;
            else
                return DialogResult.No;
        }

        /// <summary>
        /// Any result other than Yes is reported as No.
        /// </summary>
        public DialogResult MsgBoxWarningYesNo(string msg)
        {
            msg = msg.ToUpper();
            if (MessageBox.Show(msg, GlobalData.GlobalVariables.PharmacyName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                return DialogResult.Yes;
            else
                return DialogResult.No;
        }

        /// <summary>
        /// Same as the one-argument overload, except that the caller chooses which button has the
        /// focus at first.
        /// </summary>
        public DialogResult MsgBoxWarningYesNo(string msg, MessageBoxDefaultButton btn)
        {
            msg = msg.ToUpper();
            if (MessageBox.Show(msg, GlobalData.GlobalVariables.PharmacyName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, btn) == DialogResult.Yes)
                return DialogResult.Yes;
            else
                return DialogResult.No;
        }

        /// <summary>
        /// Shows the three-button warning but discards the choice, so callers cannot tell which
        /// button was pressed.
        /// </summary>
        public void MsgBoxWarningYesNoCancel(string msg)
        {
            msg = msg.ToUpper();        
            MessageBox.Show(msg, GlobalData.GlobalVariables.PharmacyName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Unlike the other helpers, this returns the raw result, including Cancel, and does not
        /// uppercase its fixed text.
        /// </summary>
        public DialogResult MsgBoxDelete()
        {
            DialogResult result;
            result = (MessageBox.Show("Do you want to delete the record?", GlobalData.GlobalVariables.PharmacyName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning));
            return result;
        }

        /// <summary>
        /// A blank box counts as valid, so the field is optional; only non-empty text goes through
        /// the pattern.
        /// </summary>
        public bool EmailValidation(System.Windows.Controls.TextBox ctxt)
        {
            if (ctxt.Text.Trim() != "")
            {
                System.Text.RegularExpressions.Match match;
                // The final label must be two or three letters, so an address ending in .info is
                // rejected. Every domain label needs at least two characters, and the local part
                // must begin and end with a letter or digit.
                match = Regex.Match(ctxt.Text.Trim(), @"^([0-9a-zA-Z]([-.\w]*[0-9a-zA-Z])*@([0-9a-zA-Z][-\w]*[0-9a-zA-Z]\.)+[a-zA-Z]{2,3})$", RegexOptions.IgnoreCase);
                if (!match.Success)
                {
                    MessageBox.Show("Please Enter a valid Email-Address ", GlobalData.GlobalVariables.PharmacyName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    ctxt.Focus();
                    return false;
                }
                else
                    return true;
            }
            else
                return true;
        }

        /// <summary>
        /// Checks the DEA format: the second character must match the last name's first letter, and
        /// the check digit is the last digit of (sum of digits 1, 3 and 5) plus twice (sum of
        /// digits 2, 4 and 6) of the six digits. For example, "AB1234563" with a last name starting
        /// with B gives 1+3+5 = 9 and 2×(2+4+6) = 24, a total of 33, so the check digit is 3, which
        /// matches the ninth character.
        /// </summary>
        public bool CheckDEA(string DENNo, string LName)
        {
            try
            {
                #region DEA Number Validation
                int digitPosition = 1;
                decimal evenDigitSum = 0;
                decimal oddDigitSum = 0;
                int addev = 0;
                string sum;
                string sChkdgt = "";
                // A blank number returns true, so the field is optional.
                if (DENNo.Trim() == "")
                    return true;
                // The comparison is case-sensitive, so a lowercase initial does not match an
                // uppercase DEA letter.
                if (DENNo.Substring(1, 1) == LName.Substring(0, 1))
                {
                    // Takes the six characters after the two letters, at indexes 2 through 7.
                    var chkarr = from digit in DENNo.Substring(2, 6)
                                 select digit.ToString();
                    foreach (var chkno in chkarr)
                    {
                        if (addev < 7)
                        {
                            // Positions 2, 4 and 6 go to the even sum; positions 1, 3 and 5 go to
                            // the odd sum.
                            if (digitPosition == 2 || digitPosition == 4 || digitPosition == 6)
                            {
                                evenDigitSum += Convert.ToDecimal(chkno.ToString());
                                digitPosition = digitPosition + 1;
                            }
                            else
                            {
                                oddDigitSum += Convert.ToDecimal(chkno.ToString());
                                digitPosition = digitPosition + 1;
                            }
                        }
                        addev = addev + 1;
                    }
                    // The largest possible total is 27 + 2×27 = 81, so sum has one or two digits.
                    sum = Convert.ToString((oddDigitSum + (evenDigitSum * 2)));
                    // Both branches pick the last digit of sum: the second character when the
                    // total has two digits, and the only character otherwise.
                    if (Convert.ToInt32(sum) > 9)
                    {
                        sChkdgt = sum.Substring(1, 1);
                    }
                    else if (Convert.ToInt32(sum) < 10)
                    {
                        sChkdgt = sum.Substring(0, 1);
                    }
                    // The computed digit is compared with the ninth character, at index 8.
                    if (sChkdgt == DENNo.Substring(8, 1))
                        return true;
                    else
                        return false;
                }
                else
                    return false;
                #endregion
            }
            catch
            {
                // Any exception becomes false, such as a number shorter than nine characters, a
                // non-digit among the six, or a null or empty last name.
                return false;
            }
        }

        /// <summary>
        /// Reads Current_Qty_on_Hand from the first row returned by Drug.GetID and allows the fill
        /// when stock minus fill is zero or more. For example, 10 on hand with 10 filled passes,
        /// while 10 on hand with 12 filled fails. Nothing here catches the exception that Rows[0]
        /// throws when no row comes back.
        /// </summary>
        public bool CheckQty(long iQtyFilled, long iDrugID)
        {
            long iQtyAvailable = 0;
            DataTable DT = new DataTable();
            Drug dr = new Drug();
            DT = dr.GetID(iDrugID);
            iQtyAvailable = Convert.ToInt64(DT.Rows[0]["Current_Qty_on_Hand"]);
            if ((iQtyAvailable - iQtyFilled) < 0)
                return false;
            else
                return true;
        
        }

        /// <summary>
        /// Same check, but it also returns the stock it read through the out parameter, and it sets
        /// that value whether the check passes or fails.
        /// </summary>
        public bool CheckQty(long iQtyFilled, long iDrugID,out long iQtyAvailable )
        {
            iQtyAvailable = 0;
            DataTable DT = new DataTable();
            Drug dr = new Drug();
            DT = dr.GetID(iDrugID);
            iQtyAvailable = Convert.ToInt64(DT.Rows[0]["Current_Qty_on_Hand"]);
            if ((iQtyAvailable - iQtyFilled) < 0)
                return false;
            else
                return true;

        }

        /// <summary>
        /// Only the trimmed length is checked, not whether the characters are digits.
        /// </summary>
        public Boolean CreditcardValidation(TextBox ctxt)
        {
            if (ctxt.Text.Trim().Length != 14)
            {
                MessageBox.Show("Creditcard No. Digits Should be equal to 14 ", GlobalData.GlobalVariables.PharmacyName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                ctxt.Focus();
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Same length rule as CreditcardValidation, with a different message.
        /// </summary>
        public Boolean CardValidation(TextBox ctxt)
        {
            if (ctxt.Text.Trim().Length != 14)
            {
                MessageBox.Show("CardID Length Should be equal to 14 ", GlobalData.GlobalVariables.PharmacyName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                ctxt.Focus();
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Accepts exactly 10 characters after trimming. Formatting such as dashes counts toward
        /// the length.
        /// </summary>
        public Boolean PhoneValidation(TextBox ctxt)
        {
            if (ctxt.Text.Trim().Length != 10)
            {

                MessageBox.Show("Length Should be equal to 10 ", GlobalData.GlobalVariables.PharmacyName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                ctxt.Focus();
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Gregorian rule: a year divisible by 400, such as 2000, is a leap year; 1900 is not,
        /// being divisible by 100 but not by 400; 2024 is, being divisible by 4. Non-numeric text
        /// makes Convert.ToInt32 throw.
        /// </summary>
        public bool isLeapYear(TextBox ctxtYear)
        {
            int intYear = Convert.ToInt32(ctxtYear.Text);
            if (((intYear % 400 == 0) || ((intYear % 100 != 0) && (intYear % 4 == 0))))
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// All three boxes are parsed before any check, so non-numeric text throws FormatException
        /// instead of showing the message.
        /// </summary>
        public bool DateValidation(TextBox ctxtDate, TextBox ctxtMonth, TextBox ctxtYear)
        {
            int intDate = Convert.ToInt32(ctxtDate.Text);
            int intMonth = Convert.ToInt32(ctxtMonth.Text);
            int intYear = Convert.ToInt32(ctxtYear.Text); ;

            // Day and month may have one or two characters, and the year must have exactly four.
            if ((ctxtDate.Text.Trim().Length <= 2) && (ctxtMonth.Text.Trim().Length <= 2) && (ctxtYear.Text.Trim().Length == 4))
            {
                switch (intMonth)
                {
                    case 1:
                    case 3:
                    case 5:
                    case 7:
                    case 8:
                    case 10:
                    case 12: if (intDate <= 31 & intDate > 0)
                            return true;
                        else
                        {
                            MessageBox.Show("Enter the Valid Date", GlobalData.GlobalVariables.PharmacyName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return false;
                        }

                    case 4:
                    case 6:
                    case 9:
                    case 11: if (intDate <= 30 & intDate > 0)
                            return true;
                        else
                        {
                            MessageBox.Show("Enter the Valid Date", GlobalData.GlobalVariables.PharmacyName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return false;
                        }

                    // February allows day 29 only in a leap year: 29 with 2023 shows the message
                    // and returns false, while 29 with 2024 returns true.
                    case 2: if (isLeapYear(ctxtYear))
                        {
                            if (intDate <= 29 & intDate > 0)
                                return true;
                            else
                            {
                                MessageBox.Show("Enter the Valid Date", GlobalData.GlobalVariables.PharmacyName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                return false;
                            }

                        }
                        else if (intDate <= 28 & intDate > 0)
                            return true;
                        else
                        {
                            MessageBox.Show("Enter the Valid Date", GlobalData.GlobalVariables.PharmacyName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return false;
                        }
                    // Any month outside 1 to 12 falls here.
                    default:
                        MessageBox.Show("Enter the Valid Date", GlobalData.GlobalVariables.PharmacyName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return false;
                }
            }
            else
            {
                MessageBox.Show("Enter the Valid Date", GlobalData.GlobalVariables.PharmacyName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
        }

        /// <summary>
        /// Accepts 10 to 15 characters, both ends included.
        /// </summary>
        public Boolean PharmacyNoValidation(System.Windows.Controls.TextBox ctxt)
        {
            if (ctxt.Text.Trim().Length < 10 | ctxt.Text.Trim().Length > 15)
            {
                MessageBox.Show("Length Should be between 10 to 15 ", GlobalData.GlobalVariables.PharmacyName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                ctxt.Focus();
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Only a length over 10 fails, so a blank box passes.
        /// </summary>
        public Boolean ProcessorCodeValidation(TextBox ctxt)
        {
            if (ctxt.Text.Trim().Length > 10)
            {
                MessageBox.Show("Length Should not be more then 10 ", GlobalData.GlobalVariables.PharmacyName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                ctxt.Focus();
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Requires exactly 6 characters after trimming.
        /// </summary>
        public Boolean ZipValidation(TextBox ctxt)
        {
            if (ctxt.Text.Trim().Length != 6)
            {
                MessageBox.Show("Length Should be equal to 6 ", GlobalData.GlobalVariables.PharmacyName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                ctxt.Focus();
                return false;
            }
            else
                return true;
        }

        public Boolean PasswordValidation(TextBox ctxt)
        {
            return true;
        }

        /// <summary>
        /// Requires exactly 9 characters, so "123-45-6789" (11 characters with its dashes) fails.
        /// </summary>
        public Boolean SocialSecurityValidation(TextBox ctxt)
        {
            if (ctxt.Text.Trim().Length != 9)
            {
                MessageBox.Show("Length Should be equal to 9 ", GlobalData.GlobalVariables.PharmacyName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                ctxt.Focus();
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Same test as NumericTextBox.IsInteger: "-7" and "42" pass, while "4-2" and an empty
        /// string fail.
        /// </summary>
        public bool IsInteger(string strNumber)
        {
            Regex objNotNumeric = new Regex("[^0-9-]");
            Regex objIsNumeric = new Regex("^-[0-9]+$|^[0-9]+$");
            return (!objNotNumeric.IsMatch(strNumber) && objIsNumeric.IsMatch(strNumber));
        }

        /// <summary>
        /// Requires exactly 6 characters after trimming, the same rule as ZipValidation.
        /// </summary>
        public Boolean BinValidation(TextBox ctxt)
        {
            if (ctxt.Text.Trim().Length != 6)
            {
                MessageBox.Show("Length Should be equal to 6 ", GlobalData.GlobalVariables.PharmacyName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                ctxt.Focus();
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Same rule as ProcessorCodeValidation: a blank box passes, and more than 10 characters
        /// fails.
        /// </summary>
        public Boolean PlanCodeValidation(TextBox ctxt)
        {
            if (ctxt.Text.Trim().Length > 10)
            {
                MessageBox.Show("Length Should not be more then 10 ", GlobalData.GlobalVariables.PharmacyName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                ctxt.Focus();
                return false;
            }
            else
                return true;
        }
    }
}
