/*
 * Helpers for numeric text entry. OnKeyPress is meant to be attached to a control's KeyPress
 * event. It lets through digits, the current culture's decimal separator, group separator and
 * negative sign, backspace, and a space when AllowSpace is true. It marks every other character as
 * handled, so the control drops it. IsInteger checks a whole string afterwards, and
 * ValidateLicence sits in the same class.
 */
using System;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using GARLADOR.BLL;
using System.IO;
using System.Management;
using System.Globalization;
namespace GARLADOR
{
 public class NumericTextBox
    {
     
        private bool allowSpace = false;
           
            public void OnKeyPress(object sender, KeyPressEventArgs e)
            {
                // nfi contains number formatting information
                NumberFormatInfo nfi = CultureInfo.CurrentCulture.NumberFormat;
                string decimalSeparator = nfi.NumberDecimalSeparator;
                string groupSeparator = nfi.NumberGroupSeparator;
                string negativeSign = nfi.NegativeSign;
                string keyInput = e.KeyChar.ToString();

                if (Char.IsDigit(e.KeyChar))
                {
                    return;
                }
                // Each separator is compared as a whole string with the single typed character, so
                // a culture whose separator has more than one character never matches here. Signs
                // and separators are accepted at any position and any number of times, so "1-2..3"
                // can still be typed.
                if (keyInput.Equals(decimalSeparator) || keyInput.Equals(groupSeparator) || keyInput.Equals(negativeSign))
                {
                    return;
                }
                if (e.KeyChar == '\b')
                {
                    return;
                }
                if (this.AllowSpace && e.KeyChar == ' ')
                {
                    return;
                }
                // Setting Handled on KeyPress stops the control from inserting the character.
                e.Handled = true;
           }
        
        public bool IsInteger(string strNumber)
        {
            Regex objNotNumeric = new Regex("[^0-9-]");
            // The first pattern rejects any character other than a digit or '-', and the second
            // needs an optional leading minus followed by at least one digit. So "-42" and "42"
            // pass, while "4-2", "--4" and an empty string fail.
            Regex objIsNumeric = new Regex("^-[0-9]+$|^[0-9]+$");
            return (!objNotNumeric.IsMatch(strNumber) && objIsNumeric.IsMatch(strNumber));
        }

        public bool AllowSpace
        {
            get { return allowSpace; }
            set { allowSpace = value; }
        }

        public bool ValidateLicence()
        {
            string strLicenseFile = Com.Generate();
            string pathString = "C:\\license.txt";
            FileStream fs = new FileStream(pathString, FileMode.OpenOrCreate, FileAccess.ReadWrite);
            if (fs.Length == 0)
            {
                QueryStringCls qs = new QueryStringCls();
                String sDecryptData = String.Empty;

                if (strLicenseFile == qs.DecryptData(sDecryptData))
                {
                }
            }
            return false;
        }
     }
    }
