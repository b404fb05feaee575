/*
 * A WPF user control for keeping supplier records. It fills an entry form, saves it through the
 * Vendor business object, finds and lists suppliers in an Xceed grid, and keeps each supplier's
 * list of linked manufacturers. The text of txtRecno is the shared key for the current record. A
 * double-click in the list writes the id into txtRecno, and getData reloads the form and the
 * manufacturer list from that id. The save code inserts when txtRecno is blank and updates
 * otherwise, and then SaveMfgList writes the manufacturer rows under the returned id. Most
 * handlers catch their own exceptions, log them through Errorlog and show the message in a box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Win32;
using GARLADOR;
using Xceed.Wpf.Toolkit;
using Xceed.Wpf.DataGrid;
using DataGrid = Xceed.Wpf.DataGrid;
using DataRow = System.Data.DataRow;
using Validation = GARLADOR.Validation;
using System.Drawing.Printing;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using System.Diagnostics;

namespace TORLETOR
{
    /// <summary>
    /// Interaction logic for VenderFile.xaml
    /// </summary>
    public partial class VenderFile : UserControl
    {
        #region Global Variables
        /// <summary>
        /// One instance is reused for every save. save overwrites each property before it calls
        /// AddVendor or UpdateVendorDetail, and the search handlers also call SearchVendor on it.
        /// </summary>
        GARLADOR.BLL.Vendor objVendor = new GARLADOR.BLL.Vendor();
        GARLADOR.Validation objValidation = new GARLADOR.Validation();
        NumericTextBox objNumericTextBox = new NumericTextBox();
        GARLADOR.BLL.Master objMaster = new GARLADOR.BLL.Master();
        /// <summary>
        /// Read only in the finally blocks of the two load handlers. The value "ReadOnly" disables
        /// Print, Save and Save-and-Exit, and any other value enables them. The caller has to set
        /// it before the control loads for it to take effect.
        /// </summary>
        public string Flag = "";
        /// <summary>
        /// Holds the result of the last name search. It is cleared and rebound when no supplier
        /// matches.
        /// </summary>
        DataTable dtSearch = new DataTable();
        /// <summary>
        /// Stays null until InitializeMfgList runs, and then backs dgvMfgList. AddMfgToGrid calls
        /// NewRow on it, so BlankField or getData must run first to give it its schema.
        /// </summary>
        DataTable dtMfgList = null;
        /// <summary>
        /// The index of the manufacturer grid row picked by a click, or -1 when no row is picked.
        /// The add and remove buttons reset it to -1 after each use.
        /// </summary>
        int EditMfgListRowIndex = 0;
        #endregion
        public VenderFile()
        {
            // If InitializeComponent fails, the error is shown and logged, but the control is
            // still constructed.
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("VendorFile", "VendorFile", ex.Message, ex.StackTrace);
            }
        }

        #region AddVendor... Load, Validation, Save, Update, Display & Press Button

        /// <summary>
        /// Sets up a blank entry form. fillCombos has to run before BlankField, because BlankField
        /// selects items by value and by index in the combos. For example, cmbTaxType.SelectedIndex
        /// = 1 needs at least two tax rows to be loaded.
        /// </summary>
        private void Vendor_Load(object sender, EventArgs e)
        {
            try
            {
                fillCombos();
                BlankField();
                EditMfgListRowIndex = -1;
                dgvDisplayVendor.Visibility = Visibility.Hidden;
                dgvDisplayVendor.ReadOnly = true;
                grpDisplayGrid.Visibility = Visibility.Hidden;
                grpAddressInfo.Visibility = Visibility.Visible;
                btnAdd.Background = Brushes.LightBlue;
                btnEdit.IsEnabled = false;
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("VendorFile", "Vendor_Load", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
            finally
            {
                // This runs in finally, so Flag is applied even when the setup above threw.
                if (Flag == "ReadOnly")
                {
                    btnPrint.IsEnabled = false;
                    btnSave.IsEnabled = false;
                    btnSaveAndExit.IsEnabled = false;
                }
                else
                {
                    btnPrint.IsEnabled = true;
                    btnSave.IsEnabled = true;
                    btnSaveAndExit.IsEnabled = true;
                }
            }
            // Focus moves to the name box whether or not the setup succeeded.
            txtName.Focus();
            txtName.SelectAll();
        }

        /// <summary>
        /// Switches to the entry view and enables Edit. It fills the form only when txtRecno holds
        /// a non-zero number that matches a row in rx_vendor. Otherwise the fields keep their
        /// current values.
        /// </summary>
        public void getData()
        {
            try
            {
                EditMfgListRowIndex = -1;
                DataTable dt = new DataTable();
                grpAddressInfo.Visibility = Visibility.Visible;
                grpDisplayGrid.Visibility = Visibility.Hidden;
                dgvDisplayVendor.Visibility = Visibility.Hidden;
                btnEdit.Background = Brushes.LightBlue;
                btnEdit.IsEnabled = true;
                txtName.Focus();
                txtName.SelectAll();
                //Filling
                if (ClsGeneral.IsNonZeroNumeric(txtRecno.Text.Trim()))
                {
                    // Reads the row by the id typed into or copied into txtRecno. Every field
                    // below comes from the first row of the result.
                    dt = GARLADOR.BLL.DB.GetData("Select * from rx_vendor where recordid='" + txtRecno.Text.Trim() + "'");
                    if (dt.Rows.Count > 0)
                    {
                        txtRecno.Text = dt.Rows[0]["RecordID"].ToString().Trim();
                        txtAccNO.Text = dt.Rows[0]["VendorAccNo"].ToString().Trim();
                        txtName.Text = dt.Rows[0]["VendorName"].ToString();
                        txtContactPerson1.Text = dt.Rows[0]["ContactPerson1"].ToString();
                        txtContactPerson2.Text = dt.Rows[0]["ContactPerson2"].ToString();
                        txtAddress.Text = dt.Rows[0]["Address"].ToString();
                        txtCity.Text = dt.Rows[0]["City"].ToString();
                        cmbState.SelectedValue = dt.Rows[0]["State"].ToString();
                        txtZip.Text = dt.Rows[0]["Zip"].ToString();
                        txtTelephone.Text = dt.Rows[0]["Telephone"].ToString();
                        txtOfficePhone.Text = dt.Rows[0]["OfficePhone"].ToString();
                        txtMobile1.Text = dt.Rows[0]["Mob1"].ToString();
                        txtMobile2.Text = dt.Rows[0]["Mob2"].ToString();
                        txtEmail.Text = dt.Rows[0]["EmailID"].ToString();
                        txtRemark.Text = dt.Rows[0]["Remark"].ToString();
                        cmbTaxType.SelectedValue = dt.Rows[0]["ApplyTax"].ToString();
                        // The stored Status "1" selects index 1, and any other value selects index
                        // 0. save writes SelectedIndex back as Status, so a record with Status "1"
                        // loads as index 1 and saves again as "1".
                        if (dt.Rows[0]["Status"].ToString().Trim() == "1")
                            cmbStatus.SelectedIndex = 1;
                        else
                            cmbStatus.SelectedIndex = 0;
                        txtDLNO1.Text = dt.Rows[0]["DLNo1"].ToString();
                        txtDLNo2.Text = dt.Rows[0]["DLNo2"].ToString();
                        txtLSTNo.Text = dt.Rows[0]["LSTNo"].ToString();
                        txtCSTNo.Text = dt.Rows[0]["CSTNo"].ToString();
                        txtTinNo.Text = dt.Rows[0]["TINNo"].ToString();
                        txtPAN.Text = dt.Rows[0]["PAN"].ToString();
                        // Loads only the manufacturer links that are active for this supplier.
                        // Links removed earlier were deleted or inactive, so they do not come
                        // back.
                        InitializeMfgList(true, txtRecno.Text.Trim());
                    }
                }
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("VendorFile", "getData", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Binds the SearchVendor result to the list grid. When the search box is empty the grid is
        /// left as it was.
        /// </summary>
        public void autoTextBindGrid()
        {
            try
            {
                DataTable dt = new DataTable();
                if (String.IsNullOrEmpty(txtSearchVendor.Text) == false)
                {
                    dt = objVendor.SearchVendor(txtSearchVendor.Text);
                    dgvDisplayVendor.ItemsSource = dt.DefaultView;
                }
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("VendorFile", "autoTextBindGrid", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }
        /// <summary>
        /// Returns false when the text holds only dashes and spaces, as an empty masked box does.
        /// For example, "  -  -  " becomes "" and gives false, while "555-1234" gives true. A null
        /// argument throws inside the try, which logs the error and returns false.
        /// </summary>
        private bool MaskTextBoxNotEmpty(String str)
        {
            try
            {
                String str1 = str.Replace("-", "");
                String str2 = str1.Replace(" ", "");
                if (String.IsNullOrEmpty(str2))
                    return false;
                else
                    return true;
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("VendorFile", "MaskTextBoxNotEmpty", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
                return false;
            }
        }

        #region TextBox Leave
        public void txtPhone_Leave(object sender, EventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("VendorFile", "txtPhone_Leave", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        public void txtZip_Leave(object sender, EventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("VendorFile", "txtZip_Leave", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        public void txtFax_Leave(object sender, EventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("VendorFile", "txtFax_Leave", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }
        #endregion txtPhone,txtZip

        /// <summary>
        /// Loads every supplier ordered by name. row_number numbers the rows, so suppliers A, B and
        /// C get SNo 1, 2 and 3. With no rows it hides the grid and returns focus to the search
        /// box.
        /// </summary>
        public void vendorList()
        {
            try
            {
                DataTable dt = new DataTable();
                dt = GARLADOR.BLL.DB.GetData("select row_number() over (order by VendorName asc) as 'SNo',Recordid,VendorAccNo,VendorName,ContactPerson1 as 'ContactName', Address from rx_vendor order by VendorName asc");
                if (dt.Rows.Count > 0)
                {
                    dgvDisplayVendor.Visibility = Visibility.Visible;
                    dgvDisplayVendor.ItemsSource = dt.DefaultView;
                    // This call has to come after ItemsSource is set, because column_width finds
                    // columns by the aliases in the query above.
                    column_width();
                    txtSNo.Focus();
                    txtSNo.SelectAll();
                }
                else
                {
                    Validation.v.MsgBox("No Record Found..!!");
                    dgvDisplayVendor.Visibility = Visibility.Hidden;
                    txtSearchVendor.Focus();
                    txtSearchVendor.SelectAll();
                }
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("VendorFile", "vendorList", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Locks only the record number box. Every other field stays editable.
        /// </summary>
        private void SetReadOnly()
        {
            try
            {
                txtRecno.IsReadOnly = true;
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("VendorFile", "SetReadOnly", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Copies the form into objVendor, then adds or updates depending on whether txtRecno is
        /// blank. Text fields are trimmed and most are upper-cased. Phone fields lose their dashes,
        /// so "555-0100" is stored as "5550100".
        /// </summary>
        public void save()
        {
            try
            {
                if (txtRecno.Text.Trim() == "")
                    objVendor.RecordId = 0;
                else
                    objVendor.RecordId = Convert.ToInt64(txtRecno.Text.Trim());
                objVendor.VendorName = txtName.Text.ToUpper().Trim();
                // A blank account number is replaced by the first five characters of a generated
                // id. Substring(0, 5) needs that id to be at least five characters long, or the
                // call throws into the catch below.
                objVendor.VendorAccNo = txtAccNO.Text.Trim() == "" ? ClsGeneral.GenerateUniqueIntegerID().ToString().Substring(0, 5) : txtAccNO.Text.Trim();
                objVendor.ContactPerson1 = txtContactPerson1.Text.ToUpper().Trim();
                objVendor.ContactPerson2 = txtContactPerson2.Text.ToUpper().Trim();                
                objVendor.Address = txtAddress.Text.ToUpper().Trim();
                objVendor.City = txtCity.Text.ToUpper().Trim();
                // cmbState must have a selected value here. The "Select" row supplies "0", but a
                // null SelectedValue throws and ends the save in the catch.
                objVendor.State = cmbState.SelectedValue.ToString();
                objVendor.Zip = txtZip.Text.Trim();
                objVendor.Telephone = txtTelephone.Text.Replace("-", "").Trim();
                objVendor.OfficePhone = txtOfficePhone.Text.Replace("-", "").Trim();
                objVendor.Mob1 = txtMobile1.Text.Replace("-", "").Trim();
                objVendor.Mob2 = txtMobile2.Text.Replace("-", "").Trim();
                objVendor.EmailID = txtEmail.Text.ToUpper().Trim();
                // Status is the index of the selected combo item, written as text, which getData
                // maps back when it loads the record.
                objVendor.Status = cmbStatus.SelectedIndex.ToString().Trim();
                objVendor.Remark =txtRemark.Text.ToUpper().Trim();
                objVendor.ApplyTax = cmbTaxType.SelectedValue.ToString().Trim();
                objVendor.DLNo1 = txtDLNO1.Text.ToUpper().Trim();
                objVendor.DLNo2 = txtDLNo2.Text.ToUpper().Trim();
                objVendor.LSTNo = txtLSTNo.Text.ToUpper().Trim();
                objVendor.CSTNo = txtCSTNo.Text.ToUpper().Trim();
                objVendor.TINNo = txtTinNo.Text.ToUpper().Trim();
                objVendor.PAN = txtPAN.Text.ToUpper().Trim();
                objVendor.CreatedDate = GlobalData.GlobalVariables.CurrentDate;
                objVendor.ModifiedDate = GlobalData.GlobalVariables.CurrentDate;
                objVendor.CreatedBy = GlobalData.GlobalVariables.RPHRecordID;
                objVendor.ModifiedBy = GlobalData.GlobalVariables.RPHRecordID;
                // Receives the record id that AddVendor or UpdateVendorDetail returns through its
                // out parameter.
                string vdrRecordId="0";
                if (txtRecno.Text.Trim() == "")
                {
                    // The add path. The returned id goes into txtRecno first, because SaveMfgList
                    // reads it from there. The manufacturer rows are written whether or not the
                    // add reported success.
                    bool ret = objVendor.AddVendor(objVendor, out vdrRecordId);
                    txtRecno.Text = vdrRecordId;
                    SaveMfgList(txtRecno.Text.Trim());
                    if (ret == true)
                    {
                        Validation.v.MsgBox("Supplier details saved sucessfully...");
                        // Writes a UserTrack row with action code 29 and the new supplier id. Only
                        // a successful add does this.
                        GARLADOR.BLL.DB.GetData("insert into UserTrack(UserRecordID,ActionType,SupplierID,CreatedDate) values('" + GlobalData.GlobalVariables.RPHRecordID + "','29','" + vdrRecordId.Trim() + "',getdate())");
                        dgvDisplayVendor.Visibility = Visibility.Hidden;
                    }
                    // The form and the manufacturer list are cleared after every add attempt, even
                    // a failed one, ready for the next entry.
                    BlankField();
                    txtName.Focus();
                    txtName.SelectAll();
                }
                else
                {
                    // The update path. It again writes the manufacturer rows under the id returned
                    // in vdrRecordId.
                    bool ret = objVendor.UpdateVendorDetail(objVendor, out vdrRecordId);
                    txtRecno.Text = vdrRecordId;
                    SaveMfgList(txtRecno.Text.Trim());
                    if (ret == true)
                    {
                        Validation.v.MsgBox("Supplier details updated sucessfully...");
                        // On success it logs action code 30, clears the form and reloads the full
                        // list. The lines below then hide both panels and the grid that vendorList
                        // had just shown.
                        GARLADOR.BLL.DB.GetData("insert into UserTrack(UserRecordID,ActionType,SupplierID,CreatedDate) values('" + GlobalData.GlobalVariables.RPHRecordID + "','30','" + vdrRecordId.Trim() + "',getdate())");
                        BlankField(); 
                        vendorList();
                        btnDisplay.Background = Brushes.LightBlue;
                        btnEdit.IsEnabled = false;
                        grpDisplayGrid.Visibility = Visibility.Hidden;
                        grpAddressInfo.Visibility = Visibility.Hidden;
                        dgvDisplayVendor.Visibility = Visibility.Hidden;
                    }
                }
                // Both paths end with focus in the search box.
                txtSearchVendor.Focus();
                txtSearchVendor.SelectAll();
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("VendorFile", "save", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Writes every row of the manufacturer grid under the given supplier id, and does nothing
        /// when the id is not a non-zero number. A row with a saved Recordid is deleted when Active
        /// is "N" and updated otherwise. A row without one is inserted. For example, Recordid 12
        /// with Active N is deleted, and Recordid 0 with Active Y is inserted with Status 1.
        /// </summary>
        private void SaveMfgList(string VendorID)
        {
            try
            {
                if (ClsGeneral.IsNonZeroNumeric(VendorID))
                {
                    if (dgvMfgList.Items.Count > 0)
                    {
                        // Reset to "1" for each row, so a previous "N" row does not carry over to
                        // the next row.
                        string IsActive = "1";
                        foreach (System.Data.DataRowView r in dgvMfgList.Items)
                        {
                            try
                            {
                                IsActive = "1";
                                if (r["Active"].ToString().Trim().ToLower() == "n")
                                    IsActive = "0";

                                // A Recordid of "0", as AddMfgToGrid gives to new rows, is treated
                                // as unsaved and is inserted.
                                if (ClsGeneral.IsNonZeroNumeric(r["Recordid"].ToString().Trim()))
                                {
                                    if (IsActive.Trim() == "0")
                                    {
                                        GARLADOR.BLL.DB.GetData("delete from Rx_VendorMfg where recordid='" + r["Recordid"].ToString().Trim() + "'");
                                    }
                                    else
                                    {
                                        GARLADOR.BLL.DB.GetData("update Rx_VendorMfg set VendorID='" + VendorID.Trim() + "', " +
                                            " MfgID='" + r["MfgID"].ToString().Trim() + "',Status='" + IsActive.Trim() + "'," +
                                            " ModifiedBy='" + GlobalData.GlobalVariables.RPHRecordID + "',ModifiedDate='" + GlobalData.GlobalVariables.CurrentDate + "' where recordid='" + r["Recordid"].ToString().Trim() + "'");
                                    }
                                }
                                else
                                {
                                    GARLADOR.BLL.DB.GetData("insert into Rx_VendorMfg(VendorID,MfgID,Status,CreatedBy,ModifiedBy,CreatedDate,ModifiedDate)  values" +
                                        " ('" + VendorID.Trim() + "','" + r["MfgID"].ToString().Trim() + "','" + IsActive.Trim() + "','" + GlobalData.GlobalVariables.RPHRecordID + "'," +
                                        "'" + GlobalData.GlobalVariables.RPHRecordID + "','" + GlobalData.GlobalVariables.CurrentDate + "','" + GlobalData.GlobalVariables.CurrentDate + "') ");
                                }
                            }
                            catch { }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("VendorFile", "SaveMfgList", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Shows the list panel only when the Display button's background is the LightBlue brush.
        /// When txtRecno has a value, it fills the grid from objVendor.GetID for that id.
        /// </summary>
        public void DisplayVendor()
        {
            try
            {
                DataTable dt = new DataTable();
                // Brush equality compares references, so this holds only when the background was
                // assigned from Brushes.LightBlue.
                if (btnDisplay.Background == Brushes.LightBlue)
                {
                    txtSearchVendor.Text = string.Empty;
                    grpDisplayGrid.Visibility = Visibility.Visible;
                    dgvDisplayVendor.Visibility = Visibility.Visible;
                    grpAddressInfo.Visibility = Visibility.Hidden;

                    if (txtRecno.Text.Trim() != "")
                    {
                        dt = objVendor.GetID(txtRecno.Text.ToString());
                        dgvDisplayVendor.ItemsSource = dt.DefaultView;
                    }
                }
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("VendorFile", "DisplayVendor", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Saves only when ValidateForm passes.
        /// </summary>
        private void btnSave_Click_1(object sender, EventArgs e)
        {
            try
            {
                if (ValidateForm() == true)
                {
                    save();
                }
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("VendorFile", "btnSave_Click_1", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        private void txtRepresentativeEmail_Validate(object sender, EventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("VendorFile", "txtRepresentativeEmail_Validate", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Closes the control after a valid save. save catches its own errors, so the control is
        /// removed from its parent Grid even when saving failed. A parent that is not a Grid gives
        /// null here, and the call throws into the catch.
        /// </summary>
        private void btnSaveAndExit_Click_1(object sender, EventArgs e)
        {
            try
            {
                if (ValidateForm() == true)
                {
                    save();
                    (this.Parent as Grid).Children.Remove(this);
                }
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("VendorFile", "btnSaveAndExit_Click_1", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// The only rule checked is a non-blank supplier name. Every other field may be empty.
        /// </summary>
        private bool ValidateForm()
        {
            try
            {
                if (String.IsNullOrEmpty(txtName.Text.Trim()))
                {
                    Validation.v.MsgBox("Invalid Supplier name");
                    txtName.Focus();
                    txtName.SelectAll();
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("VendorFile", "ValidateForm", ex.Message, ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// With rows in the list grid, Cancel returns to the list view with Display highlighted.
        /// With no rows, it closes the control.
        /// </summary>
        private void btnCancel_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvDisplayVendor.Items.Count > 0)
                {
                    txtSearchVendor.Text = string.Empty;
                    grpDisplayGrid.Visibility = Visibility.Visible;
                    dgvDisplayVendor.Visibility = Visibility.Visible;
                    grpAddressInfo.Visibility = Visibility.Hidden;
                    btnDisplay.Background = Brushes.LightBlue;
                    btnEdit.IsEnabled = false;
                    txtSearchVendor.Focus();
                    txtSearchVendor.SelectAll();
                }
                else
                {
                    (this.Parent as Grid).Children.Remove(this);
                }
            }
            catch (Exception ex)
            {
                Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("VendorFile", "btnCancel_Click_1", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Removes the control from its parent Grid.
        /// </summary>
        private void btnExit_Click(object sender, EventArgs e)
        {
            try
            {
                (this.Parent as Grid).Children.Remove(this);
            }
            catch (Exception ex)
            {
                Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("VendorFile", "btnExit_Click", ex.Message, ex.StackTrace);
            }
        }
         
        /// <summary>
        /// KeyChar 13 is the Enter key, which runs the same search as the Display button.
        /// </summary>
        void Display_KeyPress(object o, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (e.KeyChar == 13)
            {
                btnDisplayVendor_Click(o, e);
            }
        }

        /// <summary>
        /// Searches suppliers whose name contains the typed text. Single quotes are doubled so they
        /// stay part of the literal, so O'Neil becomes '%O''Neil%'. The wait cursor is put back in
        /// finally on every path.
        /// </summary>
        private void btnDisplayVendor_Click(object sender, EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.Wait;
                if (txtSearchVendor.Text.Trim() == "")
                {
                    Validation.v.MsgBox("Invaild vendor name");
                    txtSearchVendor.Focus();
                    txtSearchVendor.SelectAll();
                }
                else
                {
                    // This query has no ORDER BY, so only the SNo numbering follows name order.
                    dtSearch = GARLADOR.BLL.DB.GetData("select row_number() over (order by VendorName asc) as 'SNo',Recordid,VendorAccNo,VendorName,ContactPerson1 as 'ContactName', Address from rx_vendor where VendorName like '%" + this.txtSearchVendor.Text.ToString().Trim().Replace("'", "''") + "%'");
                    if (dtSearch.Rows.Count > 0)
                    {
                        dgvDisplayVendor.Visibility = Visibility.Visible;
                        dgvDisplayVendor.ItemsSource = dtSearch.DefaultView;
                        column_width();
                        txtSNo.Focus();
                        txtSNo.SelectAll();
                    }
                    else
                    {
                        // With no match, the table is cleared and rebound, so the hidden grid
                        // holds no old rows.
                        Validation.v.MsgBox("Record not found");
                        dtSearch.Clear();
                        dgvDisplayVendor.ItemsSource = dtSearch.DefaultView;
                        dgvDisplayVendor.Visibility = Visibility.Hidden;
                        this.Cursor = Cursors.Arrow;
                        txtSearchVendor.Focus();
                        txtSearchVendor.SelectAll();
                    }
                }
                this.Cursor = Cursors.Arrow;
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("VendorFile", "btnDisplayVendor_Click", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
            finally
            {
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Lists every supplier with the wait cursor shown. finally puts the arrow back even if
        /// vendorList fails.
        /// </summary>
        private void btnDisplayAll_Click(object sender, EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.Wait;
                vendorList();
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("VendorFile", "btnDisplayAll_Click", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
            finally
            {
                this.Cursor = Cursors.Arrow;
            }
        }

        private void VendorFile_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("VendorFile", "VendorFile_KeyDown", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Rebinds the list on every edit of the search text, and SearchVendor runs even when the
        /// text is empty. Text with no matches and empty text both bind an empty table, and text
        /// with matches binds the results. Typing "AB" with two matches shows two rows, and
        /// clearing the box empties the grid.
        /// </summary>
        public void txtSearchVendor_TextChanged(object sender, EventArgs e)
        {
            try
            {
                DataTable dt = new DataTable();
                objVendor.VendorName = txtSearchVendor.Text;
                dt = objVendor.SearchVendor(txtSearchVendor.Text);
                if (dt.Rows.Count == 0 && String.IsNullOrEmpty(txtSearchVendor.Text) == false)
                {
                    dt.Clear();
                    dgvDisplayVendor.ItemsSource = dt.DefaultView;
                }
                else if (dt.Rows.Count >= 0 && String.IsNullOrEmpty(txtSearchVendor.Text) != false)
                {
                    dt.Clear();
                    dgvDisplayVendor.ItemsSource = dt.DefaultView;
                }
                else if (dt.Rows.Count > 0 && String.IsNullOrEmpty(txtSearchVendor.Text) == false)
                {
                    dgvDisplayVendor.ItemsSource = dt.DefaultView;
                }
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("VendorFile", "txtSearchVendor_TextChanged", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }
        #endregion

        #region BlankField
        /// <summary>
        /// Resets the form for a new supplier and rebuilds an empty manufacturer list. The account
        /// number is filled in ahead of time with five generated characters. City, state and zip
        /// end up as the global defaults, which replace the values set earlier in this method.
        /// </summary>
        public void BlankField()
        {
            try
            {
                txtSearchVendor.Text = "";
                txtRecno.Text = "";
                txtName.Text = "";
                txtContactPerson1.Text = "";
                txtContactPerson2.Text = "";
                txtAccNO.Text = ClsGeneral.GenerateUniqueIntegerID().ToString().Substring(0, 5).Trim();
                cmbStatus.SelectedIndex = 1;
                txtAddress.Text = "";
                cmbTaxType.SelectedIndex = 1;
                txtCity.Text = "";
                // Overwritten by PhStateRID below. If that value matches no item, the combo is
                // left with no selection.
                cmbState.SelectedValue = "9";
                txtZip.Text = "";
                txtTelephone.Text = "";
                txtMobile1.Text = "";
                txtOfficePhone.Text = "";
                txtMobile2.Text = "";
                txtEmail.Text = "";
                txtRemark.Text = "";
                txtDLNO1.Text = "";
                txtDLNo2.Text = "";
                txtLSTNo.Text = "";
                txtCSTNo.Text = "";
                txtTinNo.Text = "";
                EditMfgListRowIndex = -1;
                txtPAN.Text = "";
                // Loads the manufacturer table with its columns and no rows, which AddMfgToGrid
                // needs before it can add a row.
                InitializeMfgList(false, "");
                txtCity.Text = GlobalData.GlobalVariables.PhCity;
                cmbState.SelectedValue = GlobalData.GlobalVariables.PhStateRID;
                txtZip.Text = GlobalData.GlobalVariables.PhZip;
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("VendorFile", "Blank", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }
        #endregion

        #region Not using
        private void txtRepresentativeEmail_Leave(object sender, EventArgs e)
        {
        }

        private void btnCancel_Leave(object sender, EventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("VendorFile", "btnCancel_Leave", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }
        #endregion

        #region Column width
        /// <summary>
        /// Hides Recordid and sets fixed widths. It then resizes every column that reports a fitted
        /// width, so a fixed width remains only where GetFittedWidth returns -1. The names have to
        /// match the aliases in the list queries, and a missing name fails the step, which is then
        /// logged.
        /// </summary>
        private void column_width()
        {
            try
            {
                this.dgvDisplayVendor.ReadOnly = true;
                dgvDisplayVendor.Columns["Recordid"].Visible = false;
                dgvDisplayVendor.Columns["SNo"].Width = new ColumnWidth(40);
                dgvDisplayVendor.Columns["VendorAccNo"].Width = new DataGrid.ColumnWidth(100);
                dgvDisplayVendor.Columns["VendorName"].Width = new ColumnWidth(180);
                dgvDisplayVendor.Columns["ContactName"].Width = new ColumnWidth(300);
                dgvDisplayVendor.Columns["Address"].Width = new ColumnWidth(200);

                foreach (Xceed.Wpf.DataGrid.Column c in this.dgvDisplayVendor.Columns)
                {
                    if (c.GetFittedWidth() != -1)
                    {
                        c.Width = (DataGrid.ColumnWidth)c.GetFittedWidth();
                    }
                }
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("VendorFile", "column_width", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }
        #endregion

        private void txtVendorName_Leave(object sender, EventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("VendorFile", "txtVendorName_Leave", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        private void btcancel_Click(object sender, EventArgs e)
        {
            try
            {
                (this.Parent as Grid).Children.Remove(this);
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("VendorFile", "btcancel_Click", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }
        
        /// <summary>
        /// The row index only gates the call. getData loads the id in txtRecno, not the row that
        /// was clicked.
        /// </summary>
        private void dgvDisplayVendor_CellClick(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            try
            {
                if (e.RowIndex > -1)
                {
                    getData();
                }
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("VendorFile", "dgvDisplayVendor_CellClick", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }
        #region Print

        /// <summary>
        /// Opens an 850 by 600 preview at screen position (800, 80) at 100% zoom. GridPrintDocument
        /// builds the printed document from the supplier list grid.
        /// </summary>
        void PrintReport()
        {
            try
            {
                System.Windows.Forms.PrintPreviewDialog PrintPreviewDialog1 = new System.Windows.Forms.PrintPreviewDialog();
                PrintPreviewDialog1.Width = 850;
                PrintPreviewDialog1.Height = 600;
                PrintPreviewDialog1.SetDesktopLocation(800, 80);
                PrintPreviewDialog1.PrintPreviewControl.Zoom = 1.0;
                PrintPreviewDialog1.Document = GARLADOR.ClsGeneral.GridPrintDocument(dgvDisplayVendor);
                PrintPreviewDialog1.ShowDialog();
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("VendorFile", "PrintReport", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }
        /// <summary>
        /// Printing needs at least one row in the supplier list.
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e)
        {
            try
            {
                if (dgvDisplayVendor.Items.Count > 0)
                {
                    PrintReport();
                }
                else
                {
                    Validation.v.MsgBox("Record Not Found..!!");
                }
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("VendorFile", "btnPrint_Click", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        private void printDocument1_PrintPage(object sender, PrintPageEventArgs e)
        {
        }
        #endregion
        #region Add blue,Edit,Display button

        /// <summary>
        /// The background is set just before the check, so the branch always runs. It shows a blank
        /// entry form and leaves txtRecno empty, so the next save adds a record.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            try
            {
                btnAdd.Background = Brushes.LightBlue;
                if (btnAdd.Background == Brushes.LightBlue)
                {
                    grpAddressInfo.Visibility = Visibility.Visible;
                    grpDisplayGrid.Visibility = Visibility.Hidden;
                    dgvDisplayVendor.Visibility = Visibility.Hidden;
                    btnEdit.IsEnabled = false;
                    BlankField();
                    txtName.Focus();
                    txtName.SelectAll();
                }
            }
            catch (Exception ex)
            {
                Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("VendorFile", "btnAdd_Click", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Reloads the record whose id is in txtRecno, which discards any unsaved edits.
        /// </summary>
        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                getData();
            }
            catch (Exception ex)
            {
                Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("VendorFile", "btnEdit_Click", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Switches to the search panel and disables Edit. The grid is shown only when it already
        /// holds rows from an earlier search.
        /// </summary>
        private void btnDisplay_Click(object sender, EventArgs e)
        {
            try
            {
                DataTable dt = new DataTable();
                btnDisplay.Background = Brushes.LightBlue;
                btnEdit.IsEnabled = false;
                if (btnDisplay.Background == Brushes.LightBlue)
                {
                    txtSearchVendor.Text = string.Empty;
                    grpDisplayGrid.Visibility = Visibility.Visible;
                    grpAddressInfo.Visibility = Visibility.Hidden;
                    txtSearchVendor.Focus();
                    txtSearchVendor.SelectAll();
                    if (dgvDisplayVendor.Items.Count > 0)
                    {
                        dgvDisplayVendor.Visibility = Visibility.Visible;
                    }
                }
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("VendorFile", "btnDisplay_Click", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }
        #endregion Add blue,Edit,Display button

        private void txtVendorName_Leave_1(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Loads the state and tax combos. Each fill catches its own errors, so a failed state load
        /// does not stop the tax load.
        /// </summary>
        private void fillCombos()
        {
            try
            {
                fillCmbState();
                fillCmbApplyTax();
            }
            catch (Exception err)
            {
                GARLADOR.Validation.v.MsgBox(err.Message);
                GARLADOR.BLL.Errorlog.WriteError("VendorFile", "fillCombos", err.Message, err.StackTrace);
            }
        }

        /// <summary>
        /// Puts a "Select" row with Recordid "0" at the top of the active states and selects value
        /// "9". AcceptChanges marks the inserted row as unchanged, so the view lists it like the
        /// rows that were read.
        /// </summary>
        public void fillCmbState()
        {
            try
            {
                DataTable dt = null;
                dt = new DataTable();
                dt = GARLADOR.BLL.DB.GetData("select Recordid,Description from  rx_master where [type]='IndState' and status=1 order by Description");
                if (dt != null)
                {
                    DataRow dr = dt.NewRow();
                    dt.Rows.InsertAt(dr, 0);
                    dt.Rows[0]["Description"] = "Select";
                    dt.Rows[0]["Recordid"] = "0";
                    dt.AcceptChanges();
                    cmbState.ItemsSource = dt.DefaultView;
                    cmbState.DisplayMemberPath = "Description";
                    cmbState.SelectedValuePath = "Recordid";
                    cmbState.SelectedValue = "9";
                }
            }
            catch (Exception err)
            {
                GARLADOR.Validation.v.MsgBox(err.Message);
                GARLADOR.BLL.Errorlog.WriteError("GARLADOR.InventoryUpdate", "fillVendor", err.Message, err.StackTrace);
            }
        }

        /// <summary>
        /// Binds the active tax types with no placeholder row and selects the first one. BlankField
        /// later moves the selection to index 1.
        /// </summary>
        public void fillCmbApplyTax()
        {
            try
            {
                DataTable dt = null;
                dt = new DataTable();
                dt = GARLADOR.BLL.DB.GetData("select Recordid,Description from  rx_master where [type]='Apply_Tax' and status=1 order by Description");
                if (dt != null)
                {
                    cmbTaxType.ItemsSource = dt.DefaultView;
                    cmbTaxType.DisplayMemberPath = "Description";
                    cmbTaxType.SelectedValuePath = "Recordid";
                    cmbTaxType.SelectedIndex = 0;
                }
            }
            catch (Exception err)
            {
                GARLADOR.Validation.v.MsgBox(err.Message);
                GARLADOR.BLL.Errorlog.WriteError("GARLADOR.InventoryUpdate", "fillVendor", err.Message, err.StackTrace);
            }
        }
        #region Print Mouse Event

        /// <summary>
        /// Passes the event on to the mouse-leave handler.
        /// </summary>
        private void btnPrint_Leave(object sender, EventArgs e)
        {
            btnPrint_MouseLeave(sender, e);
        }

        /// <summary>
        /// Passes the event on to the mouse-enter handler.
        /// </summary>
        private void btnPrint_Enter(object sender, EventArgs e)
        {
            btnPrint_MouseEnter(sender, e);
        }

        private void btnPrint_MouseLeave(object sender, EventArgs e)
        {
        }

        private void btnPrint_MouseEnter(object sender, EventArgs e)
        {
        }
        #endregion

        #region MfgList Item Code

        /// <summary>
        /// txtMfg.Tag holds the id of the chosen manufacturer. A non-zero number means a valid
        /// choice and nothing happens. Typed text with an empty Tag means nothing matched, so the
        /// text is cleared. Text with Tag "0" passes both checks without a message, and btnAddMfg
        /// later refuses it.
        /// </summary>
        private void txtManufac_Leave(object sender, EventArgs e)
        {
            try
            {
                if(ClsGeneral.IsNumeric(txtMfg.Tag.ToString())==true && txtMfg.Tag.ToString() !="0")
                    return;

                if (txtMfg.TextBox1.Text.Trim() != "" && txtMfg.Tag.ToString()=="")
                {
                    Validation.v.MsgBox("Manufacture not found....");
                    txtMfg.Focus();
                    txtMfg.TextBox1.SelectAll();
                    txtMfg.TextBox1.Text = "";
                    txtMfg.Tag = "";
                }
            }
            catch (Exception ex)
            {
                Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("VendorFile", "txtManufac_Leave", ex.Message, ex.StackTrace);
            }
            finally
            {
                ((TORLETOR.Controls.SearchUserControl)(sender)).TextBox1.Select(0, 0);
            }
        }

        /// <summary>
        /// Without isEdit, the where 1=2 query returns the columns with no rows. With isEdit and a
        /// non-zero id, it loads that supplier's active links ordered by name, descending. With
        /// isEdit and an id that is not a number, dtMfgList keeps its previous table.
        /// </summary>
        private void InitializeMfgList(bool isEdit, string VendorID)
        {
            try
            {
                if (!isEdit)
                {
                    dtMfgList = GARLADOR.BLL.DB.GetData("select Row_number() over(order by mfg.Manufacture desc) as 'SNo',ve.Recordid,mfg.recordid MfgID,mfg.Manufacture , case isnull(ve.Status,0) when 1 then 'Y' else 'N' end as 'Active'  from Rx_Manufacture mfg left Outer join Rx_VendorMfg ve on ve.MfgID=mfg.recordid where 1=2 ");
                }
                if (isEdit && ClsGeneral.IsNonZeroNumeric(VendorID.Trim()))
                {
                    dtMfgList = GARLADOR.BLL.DB.GetData("select Row_number() over(order by mfg.Manufacture desc) as 'SNo',ve.Recordid,mfg.recordid MfgID,mfg.Manufacture , case isnull(ve.Status,0) when 1 then 'Y' else 'N' end as 'Active'  from Rx_Manufacture mfg left Outer join Rx_VendorMfg ve on ve.MfgID=mfg.recordid where ve.VendorID='" + VendorID.Trim() + "' and isnull(ve.Status,0)=1 order by Manufacture desc");                     
                } 

                // While dtMfgList is still null, this line throws and the error is logged.
                dgvMfgList.ItemsSource = dtMfgList.DefaultView;
                MfgListWidthSetting();
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("VendorFile", "InitializeMfgList", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Hides the two id columns, which SaveMfgList still reads from each row.
        /// </summary>
        private void MfgListWidthSetting()
        {
            try
            {
                dgvMfgList.Columns["Recordid"].Visible = false;
                dgvMfgList.Columns["MfgID"].Visible = false;
                dgvMfgList.Columns["SNo"].Width = new ColumnWidth(40);
                dgvMfgList.Columns["Manufacture"].Width = new ColumnWidth(200);
                dgvMfgList.Columns["Active"].Width = new ColumnWidth(70);
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("VendorFile", "MfgListWidthSetting", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// The add path runs whenever IsRemove is false, whatever IsEdit is. It rejects a MfgID
        /// that is already listed and inserts a new row at the top. The remove path needs IsEdit,
        /// IsRemove and a valid RowIndex together.
        /// </summary>
        private void AddMfgToGrid(bool IsEdit, bool IsRemove, int RowIndex)
        {
            try
            {
                if (!IsRemove)
                {
                    foreach (System.Data.DataRowView r in dgvMfgList.Items)
                    {
                        try
                        {
                            // Duplicates are found by comparing each row's MfgID with the Tag of
                            // the manufacturer box.
                            if (r["MfgID"].ToString().Trim() == txtMfg.Tag.ToString().Trim())
                            {
                                Validation.v.MsgBox("Manufacture Already exist....");
                                return;
                            }
                        }
                        catch { }
                    }
                }

                if (!IsRemove)
                {
                    DataRow dr = dtMfgList.NewRow();
                    // SNo "0" is a placeholder that is not renumbered. Recordid "0" is what makes
                    // SaveMfgList insert this row.
                    dr["SNo"] = "0";
                    dr["Recordid"] = "0";
                    dr["MfgID"] = txtMfg.Tag.ToString().Trim();
                    dr["Manufacture"] = txtMfg.TextBox1.Text.ToUpper().Trim();
                    dr["Active"] = "Y";
                    // Insert position 0 shows the new manufacturer first, ahead of the rows that
                    // were loaded.
                    dtMfgList.Rows.InsertAt(dr, 0);
                    dgvMfgList.ItemsSource = dtMfgList.DefaultView;
                    MfgListWidthSetting();
                }
                else if (RowIndex > -1 && IsEdit)
                {
                    if (IsRemove)
                    {
                        // A saved row is marked "N", which SaveMfgList deletes; an unsaved one leaves the list.
                        System.Data.DataRowView r = (System.Data.DataRowView)dgvMfgList.Items[RowIndex];
                        if (ClsGeneral.IsNonZeroNumeric(r["Recordid"].ToString().Trim()))
                            r["Active"] = "N";
                        else
                            r.Row.Delete();
                    }
                }
            }
            catch (Exception ex)
            {
                Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("VendorFile", "AddMfgToGrid", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Records the selected row and copies its name and MfgID into the manufacturer box. Remove
        /// then acts on that row index. With no selection the index is -1, and the box keeps its
        /// current text.
        /// </summary>
        private void dgvMfgList_CellClick(object sender, RoutedEventArgs e)
        {
            try
            {
                EditMfgListRowIndex = dgvMfgList.SelectedIndex;
                if (EditMfgListRowIndex > -1)
                {
                    System.Data.DataRowView r = (System.Data.DataRowView)dgvMfgList.Items[EditMfgListRowIndex];
                    txtMfg.TextBox1.Text = r["Manufacture"].ToString().Trim();
                    txtMfg.Tag = r["MfgID"].ToString().Trim();
                }
                txtMfg.Focus();
                txtMfg.TextBox1.SelectAll();
            }
            catch (Exception ex)
            {
                Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("VendorFile", "dgvMfgList_CellClick", ex.Message, ex.StackTrace);
            }
        }
        #endregion

        /// <summary>
        /// Enter adds the manufacturer, passing null event arguments.
        /// </summary>
        void Mfg_KeyPress(object o, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (e.KeyChar == 13)
            {
                btnAddMfg_Click(o, null);
            }
        }

        /// <summary>
        /// Acts only when a manufacturer name and a non-zero Tag are present. Both calls pass
        /// IsRemove false, so a picked row and no picked row both add a new entry. The box and the
        /// picked row are reset afterwards either way.
        /// </summary>
        private void btnAddMfg_Click(object sender, RoutedEventArgs e)
        {
            if (txtMfg.TextBox1.Text.Trim() != "" && txtMfg.Tag.ToString().Trim() !="" && txtMfg.Tag.ToString().Trim() != "0")
            {
                if(EditMfgListRowIndex > -1)
                {
                    AddMfgToGrid(true, false, EditMfgListRowIndex);
                }
                else
                {
                    AddMfgToGrid(false, false, EditMfgListRowIndex);
                }

                EditMfgListRowIndex = -1;
                btnAddMfg.Content = "Add &Mfg To List";
            }
            EditMfgListRowIndex = -1;
            txtMfg.TextBox1.Text = "";
            txtMfg.Tag = "0";
            txtMfg.Focus();
            txtMfg.TextBox1.SelectAll();
        }

        /// <summary>
        /// Removal needs a picked row. Without one, the user is told to add first. The box, the Tag
        /// "0" and the row index are reset whatever the outcome.
        /// </summary>
        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            if (txtMfg.TextBox1.Text.Trim() != "" && txtMfg.Tag.ToString().Trim() != "" && txtMfg.Tag.ToString().Trim() != "")
            {
                if (EditMfgListRowIndex > -1)
                {
                    AddMfgToGrid(true, true, EditMfgListRowIndex);
                }
                else
                {
                    Validation.v.MsgBox("Add Mfg to list...");
                    btnAddMfg.Focus();
                }
                btnAddMfg.Content = "Add &Mfg To List";
            }
            EditMfgListRowIndex = -1;
            txtMfg.TextBox1.Text = "";
            txtMfg.Tag = "0";
            txtMfg.Focus();
            txtMfg.TextBox1.SelectAll();
        }

        #region Export Item code

        /// <summary>
        /// Opens the export popup with the supplier grid and the file name "VendorMaster". An empty
        /// grid does nothing, and any exception is dropped without a message.
        /// </summary>
        private void btnExport_Click(object sender, EventArgs e)
        {
            try
            {
                if (dgvDisplayVendor.Items.Count > 0)
                {
                    // No supplier report exists, so the export offers the grid's rows (Excel).
                    TORLETOR.PopUp.ExportSelectPopUp ExPop = new TORLETOR.PopUp.ExportSelectPopUp();
                    ExPop.dgv = dgvDisplayVendor;
                    ExPop.FileName = "VendorMaster";
                    GARLADOR.ClsGeneral.BackGroundPopup(ExPop);
                }
            }
            catch
            {
            }
        }
        #endregion

        /// <summary>
        /// Removes the control from its parent Grid.
        /// </summary>
        private void btcancel1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                (this.Parent as Grid).Children.Remove(this);
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("VendorFile", "btcancel1_Click", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        #region AddVendor... Load, Validation, Save, Update, Display & Press Button

        /// <summary>
        /// Runs the same setup sequence as Vendor_Load: combos first, then the blank form, then the
        /// entry view with Add highlighted. Flag is applied in finally.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                txtSearchVendor.Width = txtSearchVendor.Width;
                fillCombos();
                BlankField();
                EditMfgListRowIndex = -1;
                dgvDisplayVendor.Visibility = Visibility.Hidden;
                dgvDisplayVendor.ReadOnly = true;
                grpDisplayGrid.Visibility = Visibility.Hidden;
                grpAddressInfo.Visibility = Visibility.Visible;
                btnAdd.Background = Brushes.LightBlue;
                btnEdit.IsEnabled = false;
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("VendorFile", "Vendor_Load", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
            finally
            {
                if (Flag == "ReadOnly")
                {
                    btnPrint.IsEnabled = false;
                    btnSave.IsEnabled = false;
                    btnSaveAndExit.IsEnabled = false;
                }
                else
                {
                    btnPrint.IsEnabled = true;
                    btnSave.IsEnabled = true;
                    btnSaveAndExit.IsEnabled = true;
                }
            }
            txtName.Focus();
            txtName.SelectAll();
        }
        #endregion AddVendor... Load, Validation, Save, Update, Display & Press Button

        /// <summary>
        /// Reads the Recordid cell from the row container of the selected item. When that value is
        /// a non-zero number, it copies the id into txtRecno and loads the record. A container that
        /// cannot be cast to a row throws, and the error is logged.
        /// </summary>
        private void dgvDisplayVendor_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                DataGridControl MyGrid = (DataGridControl)sender;

                if (MyGrid.SelectedItems.Count > 0) 
                {                  
                   Xceed.Wpf.DataGrid.DataRow VendorCell = (dgvDisplayVendor.GetContainerFromItem(MyGrid.SelectedItem) as Xceed.Wpf.DataGrid.DataRow);                  
                    if (ClsGeneral.IsNonZeroNumeric(((System.Windows.Controls.ContentControl)(((Xceed.Wpf.DataGrid.Row)(VendorCell)).Cells["Recordid"])).Content.ToString()))
                    {
                        txtRecno.Text = ((System.Windows.Controls.ContentControl)(((Xceed.Wpf.DataGrid.Row)(VendorCell)).Cells["Recordid"])).Content.ToString();
                        getData();
                    }
                }
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("VendorFile", "dgvDisplayVendor_CellClick", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// The routed-event form of the Save button. It validates and then saves.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (ValidateForm() == true)
                {
                    save();
                }
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("VendorFile", "btnSave_Click_1", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// The routed-event form of Save and Exit. The control is removed after save returns, even
        /// if the save reported an error.
        /// </summary>
        private void btnSaveAndExit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (ValidateForm() == true)
                {
                    save();
                    (this.Parent as Grid).Children.Remove(this);
                }
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("VendorFile", "btnSaveAndExit_Click_1", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }
    }
}
