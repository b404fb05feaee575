/*
 * Shows a password prompt that checks the typed text against the MasterPass column of the RX_User
 * row named ADMIN, skipping rows whose Status is '2'. The result is reported through the public
 * resp flag: the caller shows the window, waits for it to close and then reads resp, which stays
 * false unless a matching row was found. Database or UI errors are shown to the user and written
 * to the error log; they are not passed on to the caller.
 */
using GARLADOR;
using GARLADOR.BLL;
using TORLETOR.PopUp;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace TORLETOR.Administration
{
    /// <summary>
    /// Interaction logic for AdminCredential.xaml
    /// </summary>
    public partial class AdminCredential : Window
    {
        /// <summary>
        /// Read by the caller after the window closes. Only a successful login sets it to true, and
        /// Cancel sets it back to false.
        /// </summary>
        public bool resp = false;
        public AdminCredential()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Focus is set again in finally, so the password box is focused and its text selected even
        /// if the first Focus call throws.
        /// </summary>
        private void AdminCredential_Load(object sender, RoutedEventArgs e)
        {
            try
            {
                txtPassword.Focus();
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("AdminCredential", "AdminCredential_Load", ex.Message, ex.StackTrace);
            }
            finally
            {
                txtPassword.Focus();
                txtPassword.SelectAll();
            }
        }

        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // An empty box is rejected before any query runs. Whitespace-only input passes
                // this check and is then trimmed to an empty string before it is sent.
                if (txtPassword.Password != "")
                {
                    string password = txtPassword.Password.Trim();
                    DataTable dtUser;
                    using (SqlConnection con = new SqlConnection(GARLADOR.DAL.ConnManager.ConnectionString))
                    using (SqlCommand cmd = new SqlCommand("select username,status,adminpass from RX_User where username='ADMIN' and MasterPass =@Password and Status!='2'", con))
                    {
                        cmd.Parameters.AddWithValue("@Password", password);
                        con.Open();
                        // Any returned row counts as a match; the number of rows is the only
                        // success signal.
                        dtUser = DB.GetData(cmd);
                    }
                    if (dtUser.Rows.Count>0)
                    {
                        resp = true;
                        // Closing returns control to the caller, which then reads resp.
                        Close();
                    }
                    else
                    {
                        GARLADOR.Validation.v.MsgBox("Invalid Password....");
                        txtPassword.Focus();
                        txtPassword.SelectAll();
                        
                    }
                }
                else
                {
                    GARLADOR.Validation.v.MsgBox("Invalid Password....");
                    txtPassword.Focus();
                    txtPassword.SelectAll();
                }
            }
            catch (Exception ex)
            {
                
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("AdminCredential", "btnLogin_Click", ex.Message, ex.StackTrace);
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            resp = false;
            this.Close();
        }
    }
}
