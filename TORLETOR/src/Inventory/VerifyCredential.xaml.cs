/*
 * Asks for the password of the fixed ADMIN account, checking it against the adminpass column of
 * RX_User and skipping rows whose Status is '2'. The outcome goes into the public resp flag, which
 * the caller reads once the window closes. The username box is filled and locked on load, so only
 * the password is actually entered. Cancel and Escape close the window without changing resp.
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
using System.Windows.Input;

namespace TORLETOR.Inventory
{
    /// <summary>
    /// Interaction logic for VerifyCredential.xaml
    /// </summary>
    public partial class VerifyCredential : Window
    {
        /// <summary>
        /// Stays false unless a matching row is found; Cancel and Escape leave it as it was.
        /// </summary>
        public bool resp = false;
        public VerifyCredential()
        {
            InitializeComponent();
        }

        private void VerifyCredential_Load(object sender, RoutedEventArgs e)
        {
            try
            {
                txtUsername.Text = "ADMIN";
                txtUsername.IsReadOnly = true;
                txtPassword.Focus();
                txtPassword.SelectAll();
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("VerifyCredential", "VerifyCredential_Load", ex.Message, ex.StackTrace);
            }
        }

        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Both boxes must be non-empty; with the username locked to ADMIN, this
                // effectively tests only the password.
                if (txtUsername.Text != "" && txtPassword.Password != "")
                {
                    string username = txtUsername.Text.Trim();
                    string password = txtPassword.Password.Trim();
                    Admins objAdmin = new Admins();
                    DataTable dtUser;
                    using (SqlConnection con = new SqlConnection(GARLADOR.DAL.ConnManager.ConnectionString))
                    using (SqlCommand cmd = new SqlCommand("select username,status,adminpass from RX_User where username=@Username and adminpass =@Password and Status!='2'", con))
                    {
                        cmd.Parameters.AddWithValue("@Username", username);
                        cmd.Parameters.AddWithValue("@Password", password);
                        con.Open();
                        dtUser = DB.GetData(cmd);
                    }
                     if (dtUser.Rows.Count>0)
                     {
                         resp = true;
                         // On success the password box is cleared before closing; on failure the
                         // text is kept and selected so it can be retyped.
                         txtPassword.Password = "";
                         Close();
                     }
                     else
                     {
                         GARLADOR.Validation.v.MsgBox("Please Enter The Valid Password..!!");
                         txtPassword.Focus();
                         txtPassword.SelectAll();
                     }
                }
                else
                {
                    GARLADOR.Validation.v.MsgBox("Please Enter The Password..!!");
                    txtPassword.Focus();
                }
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("VerifyCredential", "btnLogin_Click", ex.Message, ex.StackTrace);
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Escape closes the window like Cancel, leaving resp unchanged.
        /// </summary>
        private void VerifyCredential_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Escape)
                {
                    Close();
                }
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("VerifyCredential", "VerifyCredential_KeyDown", ex.Message, ex.StackTrace);
            }
        }
    }
}
