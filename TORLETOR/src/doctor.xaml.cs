/*
 * Maintains prescriber records in a WPF user control: it adds and edits them, lists and searches
 * them, and prints or exports the list. The constructor checks user rights first. The Loaded
 * handler then fills the state combo, blanks the form and switches to add mode; when a prescriber
 * id is waiting in the global variables, it opens that record through editprescriber and getID.
 * The save buttons validate the form and call SavePrescriber, which adds or updates depending on
 * preflag, writes a UserTrack row, publishes the saved id and name to the global variables, and
 * blanks the form again. Search and the display buttons bind dgvList to a DataTable from the
 * prescriber business object. A double-click on a row, or typing a serial number and pressing
 * Enter, reopens that row for editing. The methods share state through recordid, txtRecno,
 * preflag, dtSource and the global variables.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using TORLETOR.CrystalReports;
using System.Data;
using System.Diagnostics;
using System.Drawing.Printing;
using static GARLADOR.Validation;
using Xceed.Wpf.DataGrid;
using CrystalDecisions.CrystalReports.Engine;




using Xceed.Wpf.DataGrid.Export;


namespace TORLETOR
{
    /// <summary>
    /// Interaction logic for doctor.xaml
    /// </summary>
    public partial class Doctor : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Shared by Search and both display-all handlers; SavePrescriber and getID each create
        /// their own local instance instead.
        /// </summary>
        GARLADOR.BLL.Prescriber objPrescriber = new GARLADOR.BLL.Prescriber();
        /// <summary>
        /// Used only by ComboFiller, as its source when the copied master table is null.
        /// </summary>
        GARLADOR.BLL.Master objMaster = new GARLADOR.BLL.Master();
        /// <summary>
        /// Holds the last list result bound to dgvList; each search assigns a new table, so the
        /// grid's view follows the table returned most recently.
        /// </summary>
        public DataTable dtSource = new DataTable();
        System.Data.DataTable dt = new DataTable();
        /// <summary>
        /// Receives the record id, as text, after every successful save, so code holding this
        /// control can read which prescriber was just written.
        /// </summary>
        public string FromRx = "0";
        /// <summary>
        /// "1" while a record opened by editprescriber is on the form and "" after AddClick; the
        /// save buttons read it to choose between update and add.
        /// </summary>
        string preflag = "";
        /// <summary>
        /// When "1", a save removes this control from its parent Grid instead of blanking the form,
        /// and Search skips the column setup in DgvSetting.
        /// </summary>
        public string FromRetail = "0";
        /// <summary>
        /// Rights string returned for right code "18"; the Loaded handler reads it to decide
        /// whether saving and printing are allowed.
        /// </summary>
        public string Flag = "";
        /// <summary>
        /// Mirrors txtRecno; BlankField clears both, and getID, editprescriber, the grid handlers
        /// and SavePrescriber set both to the same id.
        /// </summary>
        private string recordid = "";

        /// <summary>
        /// Only the values "FullAccess" and "ReadOnly" let the screen open. Any other value, or an
        /// exception while reading the rights, returns false, and the constructor then removes the
        /// control once it is loaded.
        /// </summary>
        private bool CheckUserRights()
        {
            try
            {
                Flag = GARLADOR.ClsGeneral.GetUserRights("18");
                if (Flag != "FullAccess" && Flag != "ReadOnly")
                {
                    v.MsgBox("You are not Authorized. \n\r Please contact your Administrator");
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("AddNewPrescriber", "CheckUserRights", ex.Message, ex.StackTrace);
                return false;
            }
        }

        public Doctor()
        {
            // The rights check runs before InitializeComponent, so no named control exists yet
            // when access is refused; Flag keeps "FullAccess" or "ReadOnly" for the Loaded handler
            // to read. A refused screen has no parent yet, so it leaves its grid once hosted.
            this.Tag = CheckUserRights();
            if (!(bool)this.Tag)
            {
                Loaded += (s, e) => (this.Parent as Grid).Children.Remove(this);
            }
            else
            {
                InitializeComponent();
            }
        }

        /// <summary>
        /// fillComboBox must run before BlankField, because BlankField sets cmbState.SelectedValue,
        /// and a value can only select a row that already exists in the combo's items. A read-only
        /// user gets a blank form with save and print disabled and never enters add mode; a
        /// full-access user continues to the add or edit set-up below.
        /// </summary>
        private void AddNewPrescriber_Load(object sender, RoutedEventArgs e)
        {
            try
            {
                fillComboBox();
                GARLADOR.NumericTextBox nt = new GARLADOR.NumericTextBox();

                txtRecno.Text = "";
                BlankField();

                // Flag can only be "FullAccess" or "ReadOnly" here, because InitializeComponent
                // and this handler run only after CheckUserRights returned true.
                if (Flag == "ReadOnly")
                {
                    btnSave.IsEnabled = false;
                    btnSaveExit.IsEnabled = false;
                    btnPrint.IsEnabled = false;
                }
                else
                {
                    btnSave.IsEnabled = true;
                    btnSaveExit.IsEnabled = true;
                    btnPrint.IsEnabled = true;
                    // This fixed default does not last, because the add handler called next runs
                    // BlankField, which sets the state to PhStateRID.
                    cmbState.SelectedValue = "9";
                    // Calls the add handler directly. This clears preflag, hides the list panel
                    // and grid, and shows both input groups, so a save from here adds unless a
                    // record is opened below.
                    btnAdd_Click(btnAdd, new RoutedEventArgs());

                    // The name can come from the previous save, which stores DoctorName in upper
                    // case, or from getID.
                    txtDoctorName.Text = GlobalData.GlobalVariables.DoctorName;
                    txtDoctorName.Focus();
                    txtDoctorName.SelectAll();
                    // Both null and "" mean no record is waiting. Any other value opens that
                    // record in edit mode and sets preflag to "1".
                    if (GlobalData.GlobalVariables.PrescriberRID != "" && GlobalData.GlobalVariables.PrescriberRID != null)
                    {
                        txtRecno.Text = recordid = GlobalData.GlobalVariables.PrescriberRID;
                        editprescriber(GlobalData.GlobalVariables.PrescriberRID);
                    }
                    else
                    {

                        // These are the same defaults BlankField has already set for city, state
                        // and zip; the name and focus are applied again for the add path.
                        txtDoctorName.Text = GlobalData.GlobalVariables.DoctorName;
                        txtCity.Text = GlobalData.GlobalVariables.PhCity;
                        cmbState.SelectedValue = GlobalData.GlobalVariables.PhStateRID;
                        txtZip.Text = GlobalData.GlobalVariables.PhZip;

                        txtDoctorName.Focus();
                        txtDoctorName.SelectAll();
                    }
                }

            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("AddNewPrescriber", "AddNewPrescriber_Load", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Strips hyphens and spaces and reports whether anything is left. For example, "   -   -
        /// " becomes "" and gives false, while "555-1234" gives true. A null argument makes Replace
        /// throw; the catch logs it and returns false.
        /// </summary>
        private bool MaskTextBoxNotEmpty(string str)
        {
            try
            {
                string strPhoneCheck = str.Replace("-", "");
                string strPhone = strPhoneCheck.Replace(" ", "");
                if (String.IsNullOrEmpty(strPhone))
                    return false;
                else
                    return true;
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("Patient", "MaskTextBoxNotEmpty", ex.Message, ex.StackTrace);
                return false;
            }
        }


        //Zip Validation
        public void txtZip_Leave(object sender, RoutedEventArgs e)
        {
            try
            {
                GARLADOR.Validation valid = new GARLADOR.Validation();
                // A blank zip skips validation, so the zip field is optional.
                if (!String.IsNullOrEmpty(txtZip.Text))
                    valid.ZipValidation(txtZip);
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("AddNewPrescriber", "txtZip_Leave", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        //Office Phone
        public void txtOfficePhone_Leave(object sender, RoutedEventArgs e)
        {
            try
            {
                GARLADOR.Validation valid = new GARLADOR.Validation();
                // The phone check runs only when the box holds something besides mask separators,
                // so an empty masked phone passes.
                if (MaskTextBoxNotEmpty(txtOfficePhone.Text))
                    valid.PhoneValidation(txtOfficePhone);
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("AddNewPrescriber", "txtOfficePhone_Leave", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        //Fax Phone
        public void txtFaxPhone_Leave(object sender, RoutedEventArgs e)
        {
            try
            {
                GARLADOR.Validation valid = new GARLADOR.Validation();
                // Despite the handler's name, this checks and validates txtResidencePhone.
                if (MaskTextBoxNotEmpty(txtResidencePhone.Text))
                    valid.PhoneValidation(txtResidencePhone);
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("AddNewPrescriber", "txtFaxPhone_Leave", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        //Alternate Phone1
        public void txtAlternatePhone1_Leave(object sender, RoutedEventArgs e)
        {
            try
            {
                GARLADOR.Validation valid = new GARLADOR.Validation();
                // Checks and validates txtMobile2.
                if (MaskTextBoxNotEmpty(txtMobile2.Text))
                    valid.PhoneValidation(txtMobile2);
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("AddNewPrescriber", "txtAlternatePhone1_Leave", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        //Email ID
        public void txtEmailId_validate(object sender, RoutedEventArgs e)
        {
            try
            {
                GARLADOR.Validation valid = new GARLADOR.Validation();

                // Whitespace is trimmed only for this test; the box keeps its text as typed, and
                // SavePrescriber trims it later.
                if (txtEmailId.Text.Trim() != "")
                {
                    valid.EmailValidation(txtEmailId);
                }
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("AddNewPrescriber", "txtEmailId_validate", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Converts the value to text, with null giving "", and doubles each single quote so the
        /// value stays inside a quoted SQL literal. For example, O'Neil becomes O''Neil. The
        /// tracking inserts in SavePrescriber depend on this.
        /// </summary>
        private static string SqlEscape(object value)
        {
            return (Convert.ToString(value) ?? "").Replace("'", "''");
        }

        /// <summary>
        /// Builds a Prescriber from the form and either adds or updates it. Returns false when the
        /// save throws.
        /// </summary>
        private bool SavePrescriber(bool IsAdd)
        {
            // This local object hides the field of the same name, so each save starts from a fresh
            // object and does not touch the list object.
            GARLADOR.BLL.Prescriber objPrescriber = new GARLADOR.BLL.Prescriber();
            try
            {
                // An empty or non-numeric record number gives id 0. After BlankField, txtRecno is
                // "", so a new entry reaches the add call with id 0.
                if (GARLADOR.ClsGeneral.IsNumeric(txtRecno.Text.Trim()))
                {
                    objPrescriber.RecordId = Convert.ToInt64(txtRecno.Text.Trim());
                }
                else
                    objPrescriber.RecordId = Convert.ToInt64("0");
                objPrescriber.DoctorName = txtDoctorName.Text.Trim();
                objPrescriber.DoctorAccNo = txtAccNo.Text.Trim();
                objPrescriber.ClinicName = txtClinicName.Text.Trim();
                objPrescriber.Address = txtAddress.Text.Trim();
                objPrescriber.City = txtCity.Text.Trim();
                // The value is the RecordID of the selected state row. ValidatePresciber has
                // already rejected index 0, the "Select" row whose id is "0".
                objPrescriber.State = cmbState.SelectedValue.ToString().Trim();
                objPrescriber.Zip = txtZip.Text.Trim().Trim();
                // Each phone is saved only when MaskTextBoxNotEmpty finds content, so a mask
                // holding only separators is stored as "".
                if (MaskTextBoxNotEmpty(txtOfficePhone.Text.Trim()))
                    objPrescriber.OfficePhone = txtOfficePhone.Text.Trim();
                else
                    objPrescriber.OfficePhone = "";
                if (MaskTextBoxNotEmpty(txtResidencePhone.Text.Trim()))
                    objPrescriber.ResidencePhone = txtResidencePhone.Text.Trim();
                else
                    objPrescriber.ResidencePhone = "";
                if (MaskTextBoxNotEmpty(txtMobile1.Text.Trim()))
                    objPrescriber.Mob1 = txtMobile1.Text.Trim();
                else
                    objPrescriber.Mob1 = "";
                if (MaskTextBoxNotEmpty(txtMobile2.Text.Trim()))
                    objPrescriber.Mob2 = txtMobile2.Text.Trim();
                else
                    objPrescriber.Mob2 = "";
                objPrescriber.EmailID = txtEmailId.Text.Trim();
                objPrescriber.Remark = txtRemark.Text.Trim();
                // Status is the combo index written as text. BlankField sets index 1 for a new
                // record, and getID maps a stored "1" to index 1 and anything else to index 0, so
                // the values "0" and "1" survive a save and reload unchanged.
                objPrescriber.Status = cmbStatus.SelectedIndex.ToString();
                // The created and modified fields are both filled from the same global user id and
                // date, for an add and for an update alike.
                objPrescriber.Createdby = GlobalData.GlobalVariables.RPHRecordID;
                objPrescriber.Modifiedby = GlobalData.GlobalVariables.RPHRecordID;
                objPrescriber.CreatedDate = GlobalData.GlobalVariables.CurrentDate;
                objPrescriber.ModifiedDate = GlobalData.GlobalVariables.CurrentDate;

                // AddPrescriber fills RecordID with the new id through its ref argument; an update
                // keeps the record number it edited.
                long RecordID = objPrescriber.RecordId;
                if (IsAdd)
                {
                    objPrescriber.AddPrescriber(objPrescriber,ref RecordID);


                }
                else
                {
                    objPrescriber.UpdatePrescriber(objPrescriber);

                }
                // The host field, the record box and recordid all get the same id, so later code
                // sees one consistent current record.
                FromRx = RecordID.ToString();
                txtRecno.Text = RecordID.ToString().Trim();
                recordid = RecordID.ToString().Trim();


 if (IsAdd) 
                {
                    // Logs the action to UserTrack with action code 32 for an add (code 33 is used
                    // below for an update). It uses the database server's getdate() for the time,
                    // and escapes the quoted values with SqlEscape.
                    GARLADOR.BLL.DB.GetData("insert into UserTrack(UserRecordID,ActionType,DoctorID,CreatedDate) values('" + SqlEscape(GlobalData.GlobalVariables.RPHRecordID) + "','32','" + SqlEscape(txtRecno.Text.Trim()) + "',getdate())");
                    v.MsgBox("Doctor added successfully...");
                }
 else
                {
                    
GARLADOR.BLL.DB.GetData("insert into UserTrack(UserRecordID,ActionType,DoctorID,CreatedDate) values('" + SqlEscape(GlobalData.GlobalVariables.RPHRecordID) + "','33','" + SqlEscape(txtRecno.Text.Trim()) + "',getdate())");
v.MsgBox("Doctor updated successfully...");
                }
                // Publishes the saved id through the global variables and passes it to
                // RefreshRecordID with the "PRES" tag before the form is cleared.
                GlobalData.GlobalVariables.PrescriberRID = txtRecno.Text;
                GARLADOR.ClsGeneral.RefreshRecordID(GlobalData.GlobalVariables.PrescriberRID, "PRES");


                // Kept in upper case, matching what getID stores; the Loaded handler reads it back
                // to prefill the name box.
                GlobalData.GlobalVariables.DoctorName = txtDoctorName.Text.Trim().ToUpper();
                // Opened from the retail flow, the control removes itself and returns true before
                // BlankField, so the form is not cleared. That is why btnSaveExit uses ?. on
                // Parent afterwards.
                if (FromRetail == "1")
                {
                    (this.Parent as Grid).Children.Remove(this);
                    return true;
                }
                // On other saves the form is cleared for the next entry; preflag keeps its value.
                BlankField();

            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("AddNewPrescriber", "save", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
                return false;
            }
            return true;
        }

        private void btnsearchiconSearch_Click(object sender, RoutedEventArgs e)
        {

            try
            {
                // Requires typed text and a Tag that is neither empty nor "0". If Tag is null, the
                // ToString call throws, and the catch logs the error.
                if (txtSearchPres.TextBox1.Text.Trim() == "" || txtSearchPres.Tag.ToString().Trim() == "" || txtSearchPres.Tag.ToString().Trim() == "0")
                {
                    v.MsgBox("Invalid prescriber name");
                    txtSearchPres.TextBox1.Focus();
                    txtSearchPres.TextBox1.SelectAll();
                }
                else
                {

                    Search();



                }


            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("AddNewPrescriber", "btnsearchiconSearch_Click", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
            finally
            {

            }
        }

        /// <summary>
        /// Looks up prescribers by the id that the search box exposes through GetID, binds them to
        /// dgvList and moves focus to the serial number box. Typing a number there and pressing
        /// Enter (txtSNo_KeyPress) opens that row.
        /// </summary>
        private void Search()
        {
            try
            {
                // Empties the old table before the reference is replaced.
                dtSource.Clear();
                dtSource = objPrescriber.Search(txtSearchPres.GetID.ToString());



                // With no rows the grid is unbound, and the serial number label and box are
                // hidden, because there is nothing to pick by number.
                if (dtSource.Rows.Count == 0)
                {
                    v.MsgBox("Record not found");
                    dgvList.ItemsSource = null;
                    txtSearchPres.TextBox1.Focus();
                    txtSearchPres.TextBox1.SelectAll();
                    label66.Visibility = Visibility.Hidden;
                    txtSNo.Visibility = Visibility.Hidden;
                }
                else
                {
                    dgvList.Visibility = Visibility.Visible;
                    label66.Visibility = Visibility.Visible;
                    txtSNo.Visibility = Visibility.Visible;
                    dgvList.ItemsSource = dtSource.DefaultView;
                    // For the retail flow the grid keeps its default columns: no SNo width, and
                    // RecordID stays visible.
                    if (FromRetail != "1")
                    {
                        DgvSetting();
                    }
                    txtSNo.Focus();
                    txtSNo.SelectAll();
                }

            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("AddNewPrescriber", "Search", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Resets the form for a new entry. City, state and zip return to the global default
        /// values, not to empty, and a fresh account number is generated.
        /// </summary>
        private void BlankField()
        {
            try
            {
                txtRecno.Text = "";
                recordid = "";
                txtDoctorName.Text = "";
                // The account number is the first five characters of a generated integer id. If
                // that id has fewer than five characters, Substring throws; the catch logs it, and
                // the fields below keep their previous values.
                txtAccNo.Text = GARLADOR.ClsGeneral.GenerateUniqueIntegerID().ToString().Substring(0, 5).Trim();
                txtClinicName.Text = "";
                cmbStatus.SelectedIndex = 1;
                txtAddress.Text = "";
                txtOfficePhone.Text = "";
                txtResidencePhone.Text = "";
                txtMobile1.Text = "";
                txtMobile2.Text = "";
                txtEmailId.Text = "";
                txtRemark.Text = "";
                txtCity.Text = GlobalData.GlobalVariables.PhCity;
                cmbState.SelectedValue = GlobalData.GlobalVariables.PhStateRID;
                txtZip.Text = GlobalData.GlobalVariables.PhZip;
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("AddNewPrescriber", "BlankField", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Gives the SNo column a width of 40 and hides RecordID, then passes the grid to
        /// gridsetting with the SNo and Prescriber Name headings. The hidden RecordID cell is still
        /// read by the double-click and serial-number handlers.
        /// </summary>
        private void DgvSetting()
        {

            try
            {
                dgvList.Visibility = Visibility.Visible;
                dgvList.Columns["SNo"].Width = 40;
                dgvList.Columns["RecordID"].Visible = false;
                GARLADOR.ClsGeneral.gridsetting(dgvList, "SNo", "Prescriber Name");
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("AddNewPrescriber", "DgvSetting", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Loads one prescriber by id and copies it into the form in upper case. It also publishes
        /// the id and name to the global variables. A non-numeric id makes Convert.ToInt64 throw,
        /// and the catch logs it. If no row comes back, the form is left as it was.
        /// </summary>
        public void getID(string presriberID)
        {

            DataTable dtDoc = new DataTable();
            GARLADOR.BLL.Prescriber objPrescriber = new GARLADOR.BLL.Prescriber();
            try
            {
                dtDoc = objPrescriber.GetId(Convert.ToInt64(presriberID));
                if (dtDoc.Rows.Count > 0)
                {
                    txtRecno.Text = dtDoc.Rows[0]["RecordID"].ToString().Trim().ToUpper();
                    recordid = dtDoc.Rows[0]["RecordID"].ToString().Trim().ToUpper();

                    GlobalData.GlobalVariables.PrescriberRID = recordid;
                    GlobalData.GlobalVariables.DoctorName = dtDoc.Rows[0]["DoctorName"].ToString().Trim().ToUpper();

                    txtDoctorName.Text = dtDoc.Rows[0]["DoctorName"].ToString().Trim().ToUpper();
                    txtAccNo.Text = dtDoc.Rows[0]["DoctorAccNo"].ToString().Trim().ToUpper();
                    txtClinicName.Text = dtDoc.Rows[0]["ClinicName"].ToString().Trim().ToUpper();
                    txtAddress.Text = dtDoc.Rows[0]["Address"].ToString().Trim().ToUpper();
                    txtCity.Text = dtDoc.Rows[0]["City"].ToString().Trim().ToUpper();
                    txtZip.Text = dtDoc.Rows[0]["Zip"].ToString().Trim().ToUpper();
                    // A state that is zero or not numeric selects index 0, the "Select" row, so
                    // ValidatePresciber refuses to save until a real state is picked.
                    if (GARLADOR.ClsGeneral.IsNonZeroNumeric(dtDoc.Rows[0]["State"].ToString().Trim()))
                        cmbState.SelectedValue = dtDoc.Rows[0]["State"].ToString().Trim();
                    else
                        cmbState.SelectedIndex = 0;
                    // Hyphens are removed before the text goes into the masked phone boxes. For
                    // example, "555-123-4567" goes in as "5551234567".
                    txtOfficePhone.Text = dtDoc.Rows[0]["OfficePhone"].ToString().Replace("-", "").Trim().ToUpper();
                    txtResidencePhone.Text = dtDoc.Rows[0]["ResidencePhone"].ToString().Replace("-", "").Trim().ToUpper();
                    txtMobile1.Text = dtDoc.Rows[0]["Mob1"].ToString().Replace("-", "").Trim().ToUpper();
                    txtMobile2.Text = dtDoc.Rows[0]["Mob2"].ToString().Replace("-", "").Trim().ToUpper();
                    txtEmailId.Text = dtDoc.Rows[0]["EmailID"].ToString().Trim().ToUpper();
                    txtRemark.Text = dtDoc.Rows[0]["Remark"].ToString().Trim().ToUpper();

                    // Only a stored "1" selects index 1; every other value, including an empty
                    // one, selects index 0.
                    if (dtDoc.Rows[0]["Status"].ToString().Trim() == "1")
                        cmbStatus.SelectedIndex = 1;
                    else
                        cmbStatus.SelectedIndex = 0;

                }
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("AddNewPrescriber", "getID", ex.Message, ex.StackTrace);
            }
            finally
            {
            }
        }

        /// <summary>
        /// If the grid holds rows, Cancel returns to the list view; otherwise it closes the control
        /// by removing it from its parent Grid.
        /// </summary>
        private void btnCancel_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvList.Items.Count > 0)
                {
                    btnDisplay_Click(sender, e);
                }
                else
                {
                    (this.Parent as Grid).Children.Remove(this);
                }
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("AddNewPrescriber", "btnCancel_Click_1", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// A save needs a non-blank name and a real state. Failing either check moves focus to the
        /// offending field and returns false, so no save happens.
        /// </summary>
        private bool ValidatePresciber()
        {
            try
            {
                if (txtDoctorName.Text.Trim() == string.Empty)
                {
                    v.MsgBox("Invalid Doctor name....");
                    txtDoctorName.Focus();
                    txtDoctorName.SelectAll();
                    return false;
                }
                if (cmbState == null)
                {
                    v.MsgBox("Invalid Doctor State....");
                    cmbState.Focus();
                    return false;
                }
                // Index 0 is the "Select" placeholder added by ComboFiller, and -1 means nothing
                // is selected; both fail.
                if (cmbState.SelectedIndex <= 0)
                {
                    v.MsgBox("Invalid Doctor State....");
                    cmbState.Focus();
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("AddNewPrescriber", "ValidatePresciber", ex.Message, ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// The edit path saves, switches back to the list view and reruns Search with the search
        /// box's current id, so the grid shows the changed row. The add path stays on the cleared
        /// form for the next entry.
        /// </summary>
        private void btnSave_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                if (ValidatePresciber())
                {
                    // preflag is "1" while a record opened by editprescriber is on the form (Add
                    // clears it), so it picks update over add.
                    if (preflag == "1")
                    {
                        if (SavePrescriber(false))
                        {
                            btnDisplay_Click(sender, e);
                            Search();
                        }
                    }
                    else
                    {
                        SavePrescriber(true);
                    }
                }
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("AddNewPrescriber", "btnSave_Click_1", ex.Message, ex.StackTrace);
            }
            // PrescriberRID is cleared even when validation or the save fails, so the next Loaded
            // handler opens in add mode instead of reopening this record.
            GlobalData.GlobalVariables.PrescriberRID = "";
        }

        /// <summary>
        /// Chooses add or update by preflag, as btnSave does, but closes the control after a
        /// successful save instead of returning to the list.
        /// </summary>
        private void btnSaveExit_Click_1(object sender, RoutedEventArgs e)
        {


            try
            {
                if (ValidatePresciber())
                {
                    bool saved;
                    if (preflag == "1")
                    {
                        saved = SavePrescriber(false);
                    }
                    else
                    {
                        saved = SavePrescriber(true);
                    }
                    // Opened from the retail flow, the save has already closed the control.
                    if (saved)
                        (this.Parent as Grid)?.Children.Remove(this);
                }
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("AddNewPrescriber", "btnSaveExit_Click_1", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Fills only the state combo, using the STATE master type.
        /// </summary>
        public void fillComboBox()
        {
            try
            {
                ComboFiller(cmbState, GARLADOR.Utils.MasterType.STATE.ToString());
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("AddNewPrescriber", "fillComboBox", ex.Message, ex.StackTrace);
            }
        }
        /// <summary>
        /// Copies the rows of the cached master table whose Type matches into a clone with the same
        /// columns. It puts a "Select" row with id "0" first, then binds the combo to show Code and
        /// return RecordID. The lower-case names used here still reach the Code and RecordID
        /// columns, because DataTable column lookup ignores case when no name differs only by case.
        /// </summary>
        private void ComboFiller(ComboBox cmb, string strMasterType)
        {
            try
            {
                DataTable dt1 = null;
                System.Data.DataRow dr;

                // The filter quotes strMasterType directly; it comes from an enum name, so it
                // contains no quote characters.
                System.Data.DataRow[] rows = GlobalData.GlobalVariables.DTRxMaster.Select("Type='" + strMasterType + "'");
                DataTable dtpat = null;
                dtpat = GlobalData.GlobalVariables.DTRxMaster.Clone();
                foreach (System.Data.DataRow row in rows)
                {
                    dtpat.Rows.Add();
                    foreach (DataColumn col in dtpat.Columns)
                    {
                        dtpat.Rows[dtpat.Rows.Count - 1][col.ColumnName] = row[col.ColumnName];
                    }
                }
                dt1 = dtpat;
                if (dt1 == null)
                    dt1 = objMaster.List(strMasterType);
                dr = dt1.NewRow();
                // InsertAt(0) makes the placeholder the first item, which is why index 0 means no
                // choice in ValidatePresciber. AcceptChanges marks all rows unchanged.
                dt1.Rows.InsertAt(dr, 0);
                dt1.Rows[0]["recordid"] = "0";
                dt1.Rows[0]["code"] = "Select";
                dt1.AcceptChanges();
                cmb.ItemsSource = dt1.DefaultView;
                cmb.DisplayMemberPath = "Code";
                cmb.SelectedValuePath = "RecordID";
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("AddNewPrescriber", "ComboFiller", ex.Message, ex.StackTrace);
            }
        }



        /// <summary>
        /// Binds the full List result to the grid without DgvSetting, so the columns keep their
        /// default layout. With no rows it unbinds the grid and returns focus to the search box.
        /// </summary>
        private void btnDispayAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                dtSource = objPrescriber.List();
                if (dtSource.Rows.Count > 0)
                {
                    dgvList.ItemsSource = dtSource.DefaultView;
                    txtSearchPres.TextBox1.Focus();
                }
                else
                {
                    v.MsgBox("Record not found..!!");
                    dgvList.ItemsSource = null;
                    txtSearchPres.TextBox1.Focus();
                }


            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("AddNewPrescriber", "btnDispayAll_Click", ex.Message, ex.StackTrace);
            }
            finally
            {

            }
        }

        /// <summary>
        /// Closes the screen by removing the control from its parent Grid.
        /// </summary>
        private void btnCancelSearch_Click(object sender, RoutedEventArgs e)
        {
            (this.Parent as Grid).Children.Remove(this);

        }

        /// <summary>
        /// Switches to edit mode: it hides the list, shows both input groups and enables Edit, sets
        /// preflag to "1" so the save buttons update, and fills the form through getID.
        /// </summary>
        private void editprescriber(string presriberID)
        {
            try
            {
                btnEdit.IsEnabled = true;
                dgvList.Visibility = Visibility.Hidden;
                pnllist.Visibility = Visibility.Hidden;
                btnCancel.Visibility = Visibility.Visible;
                grpAddPrescriber.Visibility = Visibility.Visible;
                grpPrescriberGenInfo.Visibility = Visibility.Visible;
                preflag = "1";
                recordid = presriberID;
                txtRecno.Text = presriberID;
                getID(presriberID);
                
                txtDoctorName.Focus();
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("AddNewPrescriber", "editprescriber", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Opens a print preview of 850 by 600 at desktop position 800, 80 with zoom 1. The printed
        /// document is built from the grid's current rows by GridPrintDocument.
        /// </summary>
        private void PrintData()
        {
            try
            {
                if (dgvList.Items.Count != 0)
                {

                    System.Windows.Forms.PrintPreviewDialog dlg = new System.Windows.Forms.PrintPreviewDialog();
                    dlg.Width = 850;
                    dlg.Height = 600;
                    dlg.SetDesktopLocation(800, 80);
                    dlg.PrintPreviewControl.Zoom = 1;
                    dlg.Document = GARLADOR.ClsGeneral.GridPrintDocument(dgvList);
                    dlg.ShowDialog();
                }
                else
                {
                    v.MsgBox("Select print data");
                }
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("AddNewPrescriber", "PrintData", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Checks the grid's row count before PrintData, which repeats the same check.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvList.Items.Count > 0)
                {
                    PrintData();
                }
                else
                {
                    v.MsgBox("Record not found..!!");
                }
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("AddNewPrescriber", "btnPrint_Click", ex.Message, ex.StackTrace);
            }
        }


        /// <summary>
        /// Keeps the general-info group's visibility in step with the add group's visibility.
        /// </summary>
        private void grpAddPrescriber_VisibleChanged(object sender, RoutedEventArgs e)
        {
            try
            {

                grpPrescriberGenInfo.Visibility = grpAddPrescriber.Visibility;
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("AddNewPrescriber", "grpAddPrescriber_VisibleChanged", ex.Message, ex.StackTrace);
            }
        }


        /// <summary>
        /// Enters add mode: it disables Edit, clears preflag so the next save adds, blanks the form
        /// and hides the list and grid.
        /// </summary>
        private void AddClick()
        {
            btnEdit.IsEnabled = false;
            preflag = "";
            BlankField();
            pnllist.Visibility = Visibility.Hidden;
            grpAddPrescriber.Visibility = Visibility.Visible;
            grpPrescriberGenInfo.Visibility = Visibility.Visible;
            txtDoctorName.Focus();
            dgvList.Visibility = Visibility.Hidden;
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AddClick();
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("AddNewPrescriber", "btnAdd_Click", ex.Message, ex.StackTrace);
            }
        }


        /// <summary>
        /// Reloads the record held in recordid into the form. Edit is enabled only by
        /// editprescriber, which also sets preflag to "1", so a save after this still updates.
        /// </summary>
        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                dgvList.Visibility = Visibility.Hidden;
                pnllist.Visibility = Visibility.Hidden;
                txtDoctorName.Focus();
                grpAddPrescriber.Visibility = Visibility.Visible;

                getID(recordid);
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("AddNewPrescriber", "btnEdit_Click", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns to the list view: it disables Edit, shows the list buttons and panel, and hides
        /// the input groups. The grid is shown only when it already has rows, and focus goes to the
        /// search box.
        /// </summary>
        private void btnDisplay_Click(object sender, RoutedEventArgs e)
        {

            try
            {
                btnEdit.IsEnabled = false;
                btnsearchiconSearch.Visibility = Visibility.Visible;
                btnClose.Visibility = Visibility.Visible;
                btnPrint.Visibility = Visibility.Visible;
                btnDisplayAll.Visibility = Visibility.Visible;
                pnllist.Visibility = Visibility.Visible;
                grpPrescriberGenInfo.Visibility = Visibility.Hidden;
                grpAddPrescriber.Visibility = Visibility.Hidden;
                if (dgvList.Items.Count > 0)
                {
                    dgvList.Visibility = Visibility.Visible;
                }
                else
                {
                    dgvList.Visibility = Visibility.Hidden;
                }

                txtSearchPres.TextBox1.Focus();
                txtSearchPres.TextBox1.SelectAll();
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("AddNewPrescriber", "btnDisplay_Click", ex.Message, ex.StackTrace);
            }

        }

        private void btnClose_Click_1(object sender, RoutedEventArgs e)
        {
            (this.Parent as Grid).Children.Remove(this);
        }

        /// <summary>
        /// Runs the same search as Search, but with an empty id, and always applies DgvSetting. The
        /// grid stays visible even when no rows come back.
        /// </summary>
        private void btnDisplayAll_Click(object sender, RoutedEventArgs e)
        {

            try
            {
                dtSource.Clear();
                dtSource = objPrescriber.Search("");
                dgvList.Visibility = Visibility.Visible;


                if (dtSource.Rows.Count > 0)
                {
                    dgvList.Visibility = Visibility.Visible;
                    label66.Visibility = Visibility.Visible;
                    txtSNo.Visibility = Visibility.Visible;
                    
                     dgvList.ItemsSource = dtSource.DefaultView;
                    DgvSetting();
                    txtSNo.Focus();
                    txtSNo.SelectAll();
                    dgvList.Visibility = Visibility.Visible;
                }
                else
                {
                    v.MsgBox("Record not found");
                    dgvList.ItemsSource = null;
                    txtSearchPres.TextBox1.Focus();
                    txtSearchPres.TextBox1.SelectAll();
                    label66.Visibility = Visibility.Hidden;
                    txtSNo.Visibility = Visibility.Hidden;
                    dgvList.Visibility = Visibility.Visible;

                }

            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("AddNewPrescriber", "btnDisplayAll_Click", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Reads the hidden RecordID cell of the selected row and opens that record for editing. If
        /// no row is selected, or the row has no container, nothing happens.
        /// </summary>
        private void dgvList_CellDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                if (dgvList.SelectedIndex > -1)
                {                   
                        dgvList.CurrentItem = dgvList.Items[dgvList.SelectedIndex];
                        Xceed.Wpf.DataGrid.DataRow objRow = dgvList.GetContainerFromItem(dgvList.CurrentItem) as Xceed.Wpf.DataGrid.DataRow;
                        if (objRow != null)
                        {
                            recordid = ((Cell)objRow.Cells["RecordID"]).Content.ToString();
                            txtRecno.Text = ((Cell)objRow.Cells["RecordID"]).Content.ToString();
                            editprescriber(recordid);
                        }                    
                }

            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("AddNewPrescriber", "dgvList_CellDoubleClick", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// On Enter, MaxRowCount is set to the grid's row count before Search_SNo checks txtSNo.
        /// The loop then opens every row whose SNo cell equals SearchSNo. Every exception in this
        /// handler is swallowed, with no log entry and no message.
        /// </summary>
        private void txtSNo_KeyPress(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {

                    if (dgvList.Items.Count > 0 && dgvList.Visibility == Visibility.Visible)
                    {
                        GARLADOR.ClsGeneral.MaxRowCount = dgvList.Items.Count;
                        if (GARLADOR.ClsGeneral.Search_SNo(txtSNo))
                        {

                            foreach (var item in this.dgvList.Items)
                            {
                                // Rows without a container give null and are skipped, so only rows
                                // that have one can match.
                                Xceed.Wpf.DataGrid.DataRow objRow = dgvList.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;
                                if (objRow != null)
                                {

                                    if (GARLADOR.ClsGeneral.SearchSNo == ((Cell)objRow.Cells["SNo"]).Content.ToString())
                                    {
                                        recordid = ((Cell)objRow.Cells["RecordID"]).Content.ToString();
                                        txtRecno.Text = ((Cell)objRow.Cells["RecordID"]).Content.ToString();
                                        editprescriber(((Cell)objRow.Cells["RecordID"]).Content.ToString());


                                    }
                                }

                            }
                        }
                        else
                        {
                            txtSNo.Focus();
                            txtSNo.SelectAll();
                        }

                    }
                    else
                    {
                        txtSearchPres.TextBox1.Focus();
                        txtSearchPres.TextBox1.SelectAll();
                    }
                }


            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads the launch target from the otherinfo column of the mModuleConfig row named
        /// 'NPILookUp' and starts it as a process. There is no try block, so an empty result or a
        /// failed start throws out of this handler.
        /// </summary>
        private void btnsearchiconPatient_Click(object sender, RoutedEventArgs e)
        {
            Process p1 = new Process();
            DataTable dt = GARLADOR.BLL.DB.GetData("select otherinfo from mModuleConfig where Modulename = 'NPILookUp'");
            ProcessStartInfo proc = new ProcessStartInfo(Convert.ToString(dt.Rows[0][0]));
            p1.StartInfo = proc;
            p1.Start();
        }

        /// <summary>
        /// Works the same way for the mModuleConfig row named 'StateLICLookUp'.
        /// </summary>
        private void btnsearchiconInsPlan_Click(object sender, RoutedEventArgs e)
        {
            Process p1 = new Process();
            DataTable dt = GARLADOR.BLL.DB.GetData("select otherinfo from mModuleConfig where Modulename = 'StateLICLookUp'");
            ProcessStartInfo proc = new ProcessStartInfo(Convert.ToString(dt.Rows[0][0]));
            p1.StartInfo = proc;
            p1.Start();
        }

        /// <summary>
        /// Puts focus on the name box and selects its text whenever the control is entered.
        /// </summary>
        private void AddNewPrescriber_Enter(object sender, RoutedEventArgs e)
        {
            txtDoctorName.Focus();
            txtDoctorName.SelectAll();
        }

        /// <summary>
        /// Copies the grid's current view into a DataTable, loads the DoctorMaster report with that
        /// data and the PhName parameter, and passes the report, the grid and the file name to
        /// ExportSelectPopUp, which BackGroundPopup then shows. An empty grid does nothing.
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvList.Items.Count > 0)
                {
                    DoctorMaster cr = new DoctorMaster();
                    DoctormasterDS DS = new DoctormasterDS();
                    Reportview objRpt = new Reportview();
                    ReportDocument doc = new ReportDocument();
                    DataTable dtexcel = new DataTable();

                    dtexcel = GARLADOR.ClsGeneral.DataViewAsDataTable(dgvList);

                    objRpt.Rpt.DataContext = cr;
                    // The .rpt stands two folders above the program's own folder, wherever it starts from.
                    doc.Load(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../DoctorMaster.rpt"));

                    // The report's data is the grid's current view, so the export matches what the
                    // list shows.
                    doc.SetDataSource(dtexcel);
                    doc.SetParameterValue("PhName", GlobalData.GlobalVariables.PhStoreName);
                    objRpt.Rpt.DataContext = doc;
                    TORLETOR.PopUp.ExportSelectPopUp ExPop = new TORLETOR.PopUp.ExportSelectPopUp();
                    ExPop.crReportDocument = doc;
                    ExPop.dgv = dgvList;
                    ExPop.FileName = "DoctorMaster";

                    GARLADOR.ClsGeneral.BackGroundPopup(ExPop);
                }
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("AddNewPrescriber", "btnExport_Click", ex.Message, ex.StackTrace);
            }
        }

        }
}
