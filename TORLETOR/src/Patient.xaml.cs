/*
 * Provides one screen for adding, finding, editing, listing, printing and exporting customer
 * records, and opens only for users whose rights allow it. It has two views. The list view shows
 * grpList, the dgvSearch grid and the txtPSearch box. The edit view shows grpContactInfo,
 * grpdetails and GrpBtns. btnAdd_Click, btnEdit_Click and btnDisplay_Click switch between them.
 * The hidden txtRecno box carries the record id through the whole flow: empty means a new
 * customer, a grid pick or S.No entry fills it before btnEdit_Click loads that customer through
 * GetPatientInfo, and SavePatient writes the saved id back into it. GlobalVariables.PatientRID and
 * PatientName share the current customer with Load and other screens, and every handler reports
 * its own exceptions through a message box and Errorlog.WriteError.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GARLADOR;
using System.Windows.Forms;
using GARLADOR.BLL;
using Xceed.Wpf.DataGrid;
using TORLETOR.Inventory;
using TORLETOR.PopUp;
namespace TORLETOR
{
    public partial class Patient : System.Windows.Controls.UserControl
    {
        Master objMaster = new Master();
        /// <summary>
        /// Business object for customers. SavePatient replaces it on each save, and GetPatient and
        /// btnDisplayAll_Click also use it, for Search and AllList.
        /// </summary>
        GARLADOR.BLL.Patients objPatients = new GARLADOR.BLL.Patients();
        RPHInfo objRPH = new RPHInfo();
        GARLADOR.Validation objValidation = new GARLADOR.Validation();
        VerifyCredential objVerifyCredential = new VerifyCredential();
        NumericTextBox objNumericTextBox = new NumericTextBox();
        string RecordID = String.Empty;
        public string PatIDFromRx = "0";
        /// <summary>
        /// Set to "1" by whoever opens the screen. Any successful save, from either save button,
        /// then removes the screen from its host.
        /// </summary>
        public string FromRetail = "0";
        /// <summary>
        /// Only btnPSave_Click touches this, clearing it when a current customer id exists.
        /// SavePatient always sends an empty MemberID either way.
        /// </summary>
        public string MemberId = "";
        /// <summary>
        /// The rights string that CheckUserRights reads. The finally block of Patient_Load uses it
        /// to decide whether the two save buttons are enabled.
        /// </summary>
        public string Flag="";

        /// <summary>
        /// SavePatient sets this from whether txtRecno was empty, and btnPSave_Click reads it right
        /// after to choose the add or update branch and audit code.
        /// </summary>
        bool IsAddPatient = false;
        /// <summary>
        /// Holds the last search result from GetPatient. The fill methods and btnDisplayAll_Click
        /// declare their own local dt, which hides this field inside those methods.
        /// </summary>
        DataTable dt = null;
        public Patient()
        {
            try
            {
                // Rights are checked before InitializeComponent so that an unauthorised user never
                // gets the controls built. The outcome is kept in Tag as a bool. A refused screen
                // has no parent yet, so it leaves its grid once hosted.
                this.Tag = CheckUserRights();
                if (!(bool)this.Tag)
                {
                    Loaded += (s, e) => ((System.Windows.Controls.Grid)this.Parent).Children.Remove(this);
                    return;
                }
                InitializeComponent();
            }
            catch (Exception ex)
            {
                // The exception is logged and shown, and the constructor still returns normally,
                // so the host always receives the control object.
                Errorlog.WriteError("Patient", "Patient", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
        }
        #region Function
        /// <summary>
        /// Hides the lookup-only columns of the search grid. It must run after ItemsSource is set,
        /// because the columns come from the bound table, so GetPatient and btnDisplayAll_Click
        /// call it right after binding.
        /// </summary>
        private void dgvSearchSetting()
        {
            try
            {
                dgvSearch.Columns["RecordID"].Visible = false;
                dgvSearch.Columns["Select"].Visible = false;
                dgvSearch.Columns["City"].Visible = false;
                dgvSearch.Columns["State"].Visible = false;
                dgvSearch.Columns["ZIP"].Visible = false;
                dgvSearch.Columns["ResidencePhone"].Visible = false;
                // The shared grid formatter gets the Select, RecordID and SNo column names as one
                // comma-separated string.
                GARLADOR.ClsGeneral.gridsetting(dgvSearch, "", "Select,RecordID,SNo");

            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("Patient", "dgvSearchSetting", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Runs from the constructor before InitializeComponent, so it may only show messages and
        /// must not touch any named control. It also leaves the rights string in Flag for
        /// Patient_Load.
        /// </summary>
        private bool CheckUserRights()
        {
            try
            {
                // "19" is the rights key for this screen. Only "FullAccess" and "ReadOnly" may
                // open it; any other value, including an exception, refuses access.
                Flag = ClsGeneral.GetUserRights("19");
                if (Flag != "FullAccess" && Flag != "ReadOnly")
                {
                    GARLADOR.Validation.v.MsgBox("You are not authorized to open the form." + "\r\n"
                        + " Please contact your administrator");

                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("Patient", "CheckUserRights", ex.Message, ex.StackTrace);
                return false;
            }
        }

        private void RefershPatient()
        {
            // The customer search lists the customers afresh, with any just saved.
            txtPSearch.Query = GlobalData.GlobalVariables.CustomerQuery;
            // The search box receives its searchable columns as one comma-separated list of names.
            txtPSearch.SearchingMember = "CustAccNo,Name,Address,Phone,Mobile";
        }

        /// <summary>
        /// Runs when the control is hosted. It prepares the lists, starts in add mode, and then
        /// either loads the remembered customer or prefills a new one.
        /// </summary>
        private void Patient_Load(object sender, RoutedEventArgs e)
        {
            try
            {
                RefershPatient();
                // DefaultSettings fills every combo before the lines below pick indexes, so those
                // indexes have rows to select.
                DefaultSettings();
                cmbDelivery.SelectedIndex = 0;
                cmbState.SelectedIndex = 0;
                // Load first puts the form into add mode and clears it. A record id left in
                // GlobalVariables.PatientRID then switches it to that customer; otherwise the
                // pharmacy's own city, state and zip are prefilled.
                btnAdd_Click(sender, e);
                if ( ClsGeneral.IsNonZeroNumeric(GlobalData.GlobalVariables.PatientRID))
                {
                    txtRecno.Text = GlobalData.GlobalVariables.PatientRID;
                    GetPatientInfo(GlobalData.GlobalVariables.PatientRID);
                }
                else
                {
                    txtCity.Text = GlobalData.GlobalVariables.PhCity;
                    cmbState.SelectedValue = GlobalData.GlobalVariables.PhStateRID;
                    txtZip.Text = GlobalData.GlobalVariables.PhZip;
                    txtName.Text = GlobalData.GlobalVariables.PatientName;
                    // Index 1 is Active, in the InActive/Active item order that GetPatientInfo and
                    // SavePatient rely on.
                    cmbStatus.SelectedIndex = 1;
                }
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("Patient", "Patient_Load", ex.Message, ex.StackTrace);
            }
            finally
            {
                // This runs in finally, so Save and Save & Exit follow the user's rights even if
                // loading failed part way. ReadOnly users can browse and search but never save.
                if (Flag == "ReadOnly")
                {
                    btnPSave.IsEnabled = false;
                    btnPSaveExit.IsEnabled = false;
                }
                else
                {
                    btnPSave.IsEnabled = true;
                    btnPSaveExit.IsEnabled=true;
                }
                txtName.Focus();
                txtName.SelectAll();
            }

        }
        /// <summary>
        /// Fills the four lookup combos, sets whether the charge account combo can be used, and
        /// then blanks the form so the defaults land in lists that already have rows.
        /// </summary>
        private void DefaultSettings()
        {

            try
            {
                fillCmbDiscountCategory();
                fillCmbGender();
                fillCmbState();
                fillCmbApplyTax();

                // The cast unboxes the global setting. If it holds no bool the cast throws, the
                // catch reports it, and BlankField below is skipped.
                if ((bool)GlobalData.GlobalVariables.ChargeAccMgmt)
                {
                    cmbChargeAcc.IsEnabled = true;
                }
                else
                {
                    
                    cmbChargeAcc.IsEnabled = false;
                }

                // BlankField runs last because it selects default entries, such as the pharmacy's
                // state, which exist only after the fills above.
                BlankField();
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("GARLADOR.Patient", "DefaultSettings", ex.Message, ex.StackTrace);
            }
        }
        /// <summary>
        /// Resets every field to the defaults for a new customer. Load, Add, Cancel, AddNew,
        /// GetPatientInfo and both save branches call it.
        /// </summary>
        private void BlankField()
        {
            try
            {
                 // With the hidden record number empty, the next SavePatient treats the form as a
                 // new customer and saves with RecordID 0.
                 txtRecno.Text = "";
                 txtName.Text =  "";
                 // The account number is the first five characters of a generated integer id; an
                 // id of 1234567890 gives "12345". The id's text must be at least five characters
                 // long, or Substring throws.
                 txtAccNO.Text = ClsGeneral.GenerateUniqueIntegerID().ToString().Substring(0, 5).Trim();
                 txtAge.Text = "";
                 // The admission date defaults to the application's current date, which
                 // ValidatePatient accepts because it is not later than that date.
                 dtpAdmissionDate.SelectedDate = GlobalData.GlobalVariables.CurrentDate;
                 cmbGender.SelectedIndex = 0;
                 txtAddress.Text="";
                 // City, state and zip default to the pharmacy's own location from the globals,
                 // not to empty.
                 txtCity.Text = GlobalData.GlobalVariables.PhCity;
                 cmbState.SelectedValue = GlobalData.GlobalVariables.PhStateRID;
                 txtZip.Text = GlobalData.GlobalVariables.PhZip;
                 txtTelephone.Text = "";
                 txtMobile1.Text = "";
                 txtMobile2.Text = "";
                 txtResidencePhone.Text = "";
                 cmbDelivery.SelectedIndex = 0;
                 // Index 0 is No for charge account, and index 1 of Status is Active, following
                 // the item order that SavePatient saves as the stored value.
                 cmbChargeAcc.SelectedIndex = 0;
                 cmbStatus.SelectedIndex = 1;
                 txtEmailID.Text = "";
                 txtAttendingDoctor.TextBox1.Text="" ;
                 // The inner TextBox's Tag holds the chosen prescriber id. "0" means none, and
                 // SavePatient saves this Tag as the physician id.
                 txtAttendingDoctor.TextBox1.Tag =  "0";
                 txtAlternateDoctor.TextBox1.Text = "";
                 txtAlternateDoctor.TextBox1.Tag =  "0";
                 // Index 0 of the discount list is the "Select" row with id 0, while index 0 of
                 // the tax list is the first real tax type.
                 cmbDiscountCategory.SelectedIndex = 0;
                 cmbTaxType.SelectedIndex = 0;
                 txtRemark.Text = "";
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("Patient", "BlankField", ex.Message, ex.StackTrace);
            }
        }
        /// <summary>
        /// Loads the discount category list from rx_master. The gender and state fills below follow
        /// the same pattern: active rows of one type, ordered by description, with a "Select" row
        /// added first.
        /// </summary>
        public void fillCmbDiscountCategory()
        {
            try
            {
                DataTable dt = null;
                dt = new DataTable();
                // Only active discount categories that also have an entry in DiscountMaster are
                // offered.
                dt = DB.GetData("select Recordid,Description from  rx_master where [type]='Discount_Category' and status=1 and recordid in (select DiscountMasterID from DiscountMaster) order by Description");
                if (dt != null)
                {
                    System.Data.DataRow newDr = dt.NewRow();
                    // A "Select" row with Recordid 0 is put first, so index 0 means "none chosen"
                    // and saves as "0". GetPatientInfo falls back to this row for unknown ids.
                    dt.Rows.InsertAt(newDr, 0);
                    dt.Rows[0]["Description"] = "Select";
                    dt.Rows[0]["Recordid"] = "0";
                    // AcceptChanges marks the added "Select" row as unchanged, so the bound table
                    // has no pending row changes.
                    dt.AcceptChanges();

                    // Because SelectedValuePath is Recordid, SelectedValue is the category id that
                    // SavePatient saves as text.
                    cmbDiscountCategory.ItemsSource = dt.DefaultView;
                    cmbDiscountCategory.DisplayMemberPath = "Description";
                    cmbDiscountCategory.SelectedValuePath = "Recordid";
                    cmbDiscountCategory.SelectedIndex = 0;

                }
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("GARLADOR.InventoryUpdate", "fillVendor", ex.Message, ex.StackTrace);
            }
        }
        /// <summary>
        /// Fills the gender list with active Gender rows and a leading "Select" row with id 0,
        /// which BlankField and GetPatientInfo use as the no-gender choice.
        /// </summary>
        public void fillCmbGender()
        {
            try
            {
                DataTable dt = null;
                dt = new DataTable();
                dt = DB.GetData("select Recordid,Description from  rx_master where [type]='Gender' and status=1 order by Description");
                if (dt != null)
                {
                    System.Data.DataRow newDr = dt.NewRow();
                    dt.Rows.InsertAt(newDr, 0);
                    dt.Rows[0]["Description"] = "Select";
                    dt.Rows[0]["Recordid"] = "0";
                    dt.AcceptChanges();
                    
                    cmbGender.ItemsSource = dt.DefaultView;
                    cmbGender.DisplayMemberPath = "Description";
                    cmbGender.SelectedValuePath = "Recordid";
                    cmbGender.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("GARLADOR.InventoryUpdate", "fillVendor", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Fills the state list with active IndState rows, ordered by description, after a "Select"
        /// row with id 0.
        /// </summary>
        public void fillCmbState()
        {
            try
            {
                DataTable dt = null;
                dt = new DataTable();
                dt = DB.GetData("select Recordid,Description from  rx_master where [type]='IndState' and status=1 order by Description");
                if (dt != null)
                {
                    System.Data.DataRow newDr = dt.NewRow();
                    dt.Rows.InsertAt(newDr, 0);
                    dt.Rows[0]["Description"] = "Select";
                    dt.Rows[0]["Recordid"] = "0";
                    dt.AcceptChanges();
                    
                    cmbState.ItemsSource = dt.DefaultView;
                    cmbState.DisplayMemberPath = "Description";
                    cmbState.SelectedValuePath = "Recordid";
                    // "9" is only the initial pick. BlankField later replaces it with the
                    // pharmacy's PhStateRID.
                    cmbState.SelectedValue = "9";
                }
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("GARLADOR.InventoryUpdate", "fillVendor", ex.Message, ex.StackTrace);
            }
        }
        /// <summary>
        /// Fills the tax type list with active Apply_Tax rows, ordered by description.
        /// </summary>
        public void fillCmbApplyTax()
        {
            try
            {
                DataTable dt = null;
                dt = new DataTable();
                dt = DB.GetData("select Recordid,Description from  rx_master where [type]='Apply_Tax' and status=1 order by Description");
                if (dt != null)
                {
                    // Unlike the other lists, tax types get no "Select" row, so index 0 is a real
                    // tax type and a new customer gets the first one by description.
                    cmbTaxType.ItemsSource = dt.DefaultView;
                    cmbTaxType.DisplayMemberPath = "Description";
                    cmbTaxType.SelectedValuePath = "Recordid";
                    cmbTaxType.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("GARLADOR.InventoryUpdate", "fillVendor", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Hides the list group and search box and puts the cursor in the name field, ready for
        /// typing.
        /// </summary>
        private void hidePatientList()
        {
            try
            {
                grpList.Visibility = System.Windows.Visibility.Hidden;
                txtPSearch.Visibility = System.Windows.Visibility.Hidden;
                txtName.Focus();
                txtName.SelectAll();
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("Patient", "hidePatientList", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Shows the list group and search box and moves focus to the search box.
        /// </summary>
        private void showPatientList()
        {
            try
            {
                grpList.Visibility = System.Windows.Visibility.Visible;
                txtPSearch.Visibility = System.Windows.Visibility.Visible;
                txtPSearch.Focus();
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("Patient", "showPatientList", ex.Message, ex.StackTrace);
            }
        }
        /// <summary>
        /// Loads one rx_patient row into the form by its record id and makes that customer the
        /// current one in the globals. btnEdit_Click and Patient_Load call it.
        /// </summary>
        private void GetPatientInfo(string PatientRecordID)
        {
            try
            {
                // The wait cursor is restored in finally, which also runs on the early return
                // below and on any exception.
                this.Cursor = System.Windows.Input.Cursors.Wait;
                // Only a numeric id at or below zero returns here. A non-numeric id reaches
                // Convert.ToInt64 below, throws, and is reported by the catch.
                if (ClsGeneral.IsNonZeroNumeric(PatientRecordID))
                { if (Convert.ToDouble(PatientRecordID) <= 0) { return; } }

                // The form is cleared first so no value from the previous customer survives when
                // the row lacks it or no row is found.
                BlankField();
                // Convert.ToInt64 requires a whole-number string. "42" queries record 42, while an
                // empty or fractional id throws and is reported by the catch, leaving the form
                // blank.
                DataTable dt = DB.GetData("select * from rx_patient where recordid=" + Convert.ToInt64(PatientRecordID));
                // With no matching row, only the message below appears, and the form keeps what
                // BlankField left, including a freshly generated account number.
                if (dt.Rows.Count > 0)
                {
                    // The globals are updated so that Load, Save and other screens refer to the
                    // customer now shown.
                    GlobalData.GlobalVariables.PatientName = dt.Rows[0]["PName"].ToString();
                    GlobalData.GlobalVariables.PatientRID = dt.Rows[0]["RecordID"].ToString();
                    txtRecno.Text = dt.Rows[0]["RecordID"].ToString().Trim();
                    txtName.Text = dt.Rows[0]["PName"].ToString().Trim();
                    txtAccNO.Text = dt.Rows[0]["CustAccNo"].ToString().Trim();
                    txtAge.Text = dt.Rows[0]["Age"].ToString().Trim();
                    // DBNull turns into "" here, and Convert.ToDateTime("") throws. The catch then
                    // reports the error, and every field after this line stays as BlankField set
                    // it.
                    dtpAdmissionDate.SelectedDate = Convert.ToDateTime(dt.Rows[0]["AdmissionDate"].ToString().Trim());
                    // Setting SelectedValue to an id that is not in the list leaves SelectedIndex
                    // at -1. It is then reset to the "Select" row. Zero or non-numeric ids go
                    // straight to it.
                    if (ClsGeneral.IsNonZeroNumeric(dt.Rows[0]["Gender"].ToString().Trim())) { cmbGender.SelectedValue = dt.Rows[0]["Gender"].ToString().Trim(); if (cmbGender.SelectedIndex < 0) { cmbGender.SelectedIndex = 0; }; }else cmbGender.SelectedIndex = 0;
                    txtAddress.Text = dt.Rows[0]["Address"].ToString().Trim();
                    txtCity.Text = dt.Rows[0]["City"].ToString().Trim();
                    // The state combo uses the same fallback as gender: an id that is zero,
                    // non-numeric or missing from the list selects the "Select" row.
                    if (ClsGeneral.IsNonZeroNumeric(dt.Rows[0]["State"].ToString().Trim())) { cmbState.SelectedValue = dt.Rows[0]["State"].ToString().Trim(); if (cmbState.SelectedIndex < 0) { cmbState.SelectedIndex = 0; }; }else cmbState.SelectedIndex = 0;
                    txtZip.Text = dt.Rows[0]["Zip"].ToString().Trim();
                    txtTelephone.Text = dt.Rows[0]["Telephone"].ToString().Trim();
                    txtMobile1.Text = dt.Rows[0]["Mob1"].ToString().Trim();
                    txtMobile2.Text = dt.Rows[0]["Mob2"].ToString().Trim();
                    txtResidencePhone.Text = dt.Rows[0]["ResidencePhone"].ToString().Trim();
                    // A stored "1" maps to index 1. This relies on the XAML item order No/Yes (and
                    // InActive/Active for Status), which SavePatient writes back as the index.
                    if (dt.Rows[0]["ChargeAcc"].ToString().Trim() == "1")
                    {
                        cmbChargeAcc.SelectedIndex = 1;
                    }else cmbChargeAcc.SelectedIndex = 0;
                    if (dt.Rows[0]["Delivery"].ToString().Trim() == "1")
                    {
                        cmbDelivery.SelectedIndex = 1;
                    }else cmbDelivery.SelectedIndex = 0;
                    if (dt.Rows[0]["Status"].ToString().Trim() == "1")
                    {
                        cmbStatus.SelectedIndex = 1;
                    }else cmbStatus.SelectedIndex = 0;
                    txtEmailID.Text = dt.Rows[0]["EmailID"].ToString().Trim();
                    // The physician lookup runs only when the stored value is numeric; otherwise
                    // the cleared values from BlankField stay.
                    if (ClsGeneral.IsNumeric(dt.Rows[0]["AttendingPhysician"].ToString().Trim()))
                    {
                        // The stored physician text is used as the prescriber record id in the
                        // lookup query.
                        DataTable dt1 = DB.GetData("select Recordid,DoctorName from RX_Prescriber where recordid=" + dt.Rows[0]["AttendingPhysician"].ToString().Trim());
                        if (dt1.Rows.Count > 0)
                        {
                            txtAttendingDoctor.TextBox1.Text = dt1.Rows[0]["DoctorName"].ToString().Trim();
                            txtAttendingDoctor.Tag = dt1.Rows[0]["Recordid"].ToString().Trim();
                        }
                        else
                        {
                            txtAttendingDoctor.TextBox1.Text =  "";
                            txtAttendingDoctor.Tag =  "0";
                        }

                    }
                    // The alternate physician is looked up the same way as the attending one, by
                    // its stored id in RX_Prescriber.
                    if (ClsGeneral.IsNumeric(dt.Rows[0]["AlternatePhysician"].ToString().Trim()))
                    {
                        DataTable dt1 = DB.GetData("select Recordid,DoctorName from RX_Prescriber where recordid=" + dt.Rows[0]["AlternatePhysician"].ToString().Trim());
                        if (dt1.Rows.Count > 0)
                        {
                            txtAlternateDoctor.TextBox1.Text = dt1.Rows[0]["DoctorName"].ToString().Trim();
                            txtAlternateDoctor.Tag = dt1.Rows[0]["Recordid"].ToString().Trim();
                        }
                        else
                        {
                            txtAlternateDoctor.TextBox1.Text =  "";
                            txtAlternateDoctor.Tag =  "0";
                        }
                    }

                    // Discount and tax use the same fallback as gender and state: an unknown or
                    // zero id selects index 0.
                    if (ClsGeneral.IsNonZeroNumeric(dt.Rows[0]["DiscCategory"].ToString().Trim()))
                    { cmbDiscountCategory.SelectedValue = dt.Rows[0]["DiscCategory"].ToString().Trim(); if (cmbDiscountCategory.SelectedIndex < 0) { cmbDiscountCategory.SelectedIndex = 0; }; }
                    else cmbDiscountCategory.SelectedIndex = 0;
                    if (ClsGeneral.IsNonZeroNumeric(dt.Rows[0]["ApplyTax"].ToString().Trim()))
                    { cmbTaxType.SelectedValue = dt.Rows[0]["ApplyTax"].ToString().Trim(); if (cmbTaxType.SelectedIndex < 0) { cmbTaxType.SelectedIndex = 0; }; }
                    else cmbTaxType.SelectedIndex = 0;
                    // The remark is the last field filled, so an error on any earlier line leaves
                    // it blank.
                    txtRemark.Text = dt.Rows[0]["Remark"].ToString().Trim();
                }
                else
                {
                    objValidation.MsgBox("No record found...");
                }
                // The name field gets focus whether or not a row was found, so the user can type
                // at once.
                txtName.Focus();
                txtName.SelectAll();
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("Patient", "GetPatientInfo", ex.Message, ex.StackTrace);
            }
            finally
            {
                this.Cursor = System.Windows.Input.Cursors.Arrow;
            }


        }




        #endregion

        #region Button

        /// <summary>
        /// Resets the fields to new-customer defaults, including a new account number and an empty
        /// record number, without changing which view is shown.
        /// </summary>
        protected void btnPCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                txtName.Text = "";
                BlankField();
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("Patient", "btnPCancel_Click", ex.Message, ex.StackTrace);
            }
        }
        /// <summary>
        /// Closes the screen. Clearing PatientRID first makes the next Patient_Load start with a
        /// blank new customer instead of reloading this one.
        /// </summary>
        protected void btnPClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                GlobalData.GlobalVariables.PatientRID = "";
                ((System.Windows.Controls.Grid)this.Parent).Children.Remove(this);
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("Patient", "btnPClose_Click", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Copies the form into a fresh Patients object and saves it through ProcessSavePatient. It
        /// returns true on success and false after reporting any exception.
        /// </summary>
        private bool SavePatient()
        {
            try
            {
                // A new object per save keeps values from an earlier save or search off this
                // record.
                objPatients = new GARLADOR.BLL.Patients();
                // An empty hidden record number means a new customer, saved with RecordID 0.
                // IsAddPatient decides which audit action btnPSave_Click logs.
                if (txtRecno.Text.Trim() == "")
                {
                    objPatients.RecordID =0;
                    IsAddPatient = true;
                }
                else
                {
                    // The record number must be a whole number. Otherwise Convert.ToInt64 throws
                    // and the save returns false.
                    objPatients.RecordID = Convert.ToInt64(txtRecno.Text.Trim());
                    IsAddPatient = false;
                }
               

                // A blank account number is regenerated the same way as in BlankField, so a
                // customer is never saved without one.
                objPatients.CustAccNo = txtAccNO.Text.Trim() == "" ? ClsGeneral.GenerateUniqueIntegerID().ToString().Substring(0, 5).Trim() : txtAccNO.Text.Trim();
                objPatients.PName = txtName.Text.Trim();
                objPatients.Address = txtAddress.Text.Trim();
                objPatients.City = txtCity.Text.Trim();
                // SelectedValue.ToString needs a selected entry. A combo left at index -1 has a
                // null SelectedValue, so the save throws here, is reported, and returns false.
                objPatients.State = cmbState.SelectedValue.ToString();
                objPatients.Zip = txtZip.Text.Trim();
                objPatients.Gender = cmbGender.SelectedValue.ToString();
                objPatients.Age = txtAge.Text.Trim();
                // The date is sent as MM/dd/yyyy text. An unset picker converts to
                // DateTime.MinValue rather than failing.
                objPatients.AdmissionDate = Convert.ToDateTime(dtpAdmissionDate.SelectedDate).ToString("MM/dd/yyyy");
                // Phone fields holding only mask characters, such as "___-___-____", are stored as
                // empty strings.
                if (MaskTextBoxNotEmpty(txtTelephone.Text)) 
                    objPatients.Telephone = txtTelephone.Text.Trim(); 
                else 
                    objPatients.Telephone = "";
                // Residence phone and both mobile numbers follow the same mask rule as the
                // telephone: a value of only mask characters is saved as an empty string.
                if (MaskTextBoxNotEmpty(txtResidencePhone.Text)) 
                    objPatients.ResidencePhone = txtResidencePhone.Text.Trim(); 
                else 
                    objPatients.ResidencePhone = "";
                if (MaskTextBoxNotEmpty(txtMobile1.Text)) 
                    objPatients.Mob1 = txtMobile1.Text.Trim(); 
                else 
                    objPatients.Mob1 = "";
                if (MaskTextBoxNotEmpty(txtMobile2.Text)) 
                    objPatients.Mob2 = txtMobile2.Text.Trim(); 
                else 
                    objPatients.Mob2 = "";
                // When charge account management is off, the flag is always saved as "0", whatever
                // the combo shows.
                if (!(bool)GlobalData.GlobalVariables.ChargeAccMgmt)
                    objPatients.ChargeAccount = "0";
                else
                {
                    // Combo indexes are saved as the stored values (0 = No/InActive, 1 =
                    // Yes/Active), matching the mapping in GetPatientInfo.
                    objPatients.ChargeAccount = (cmbChargeAcc.SelectedIndex).ToString().Trim();
                }
                // Delivery and Status are saved as their combo index, 0 or 1, in the same No/Yes
                // and InActive/Active order that GetPatientInfo reads back.
                objPatients.Delivery = cmbDelivery.SelectedIndex.ToString();
                objPatients.Status = cmbStatus.SelectedIndex.ToString();
                objPatients.EmailID = txtEmailID.Text.Trim();
                // The physician ids come from the inner TextBox Tags, which BlankField resets to
                // "0" when no prescriber is chosen.
                objPatients.AttendingPhysician = txtAttendingDoctor.TextBox1.Tag.ToString().Trim();
                objPatients.AlternativePhysician = txtAlternateDoctor.TextBox1.Tag.ToString().Trim();
                // The discount and tax ids come from the combo SelectedValue. The discount
                // "Select" row saves as "0".
                objPatients.DiscountCategory = cmbDiscountCategory.SelectedValue.ToString();
                objPatients.ApplyTax = cmbTaxType.SelectedValue.ToString();
                objPatients.Remarks = txtRemark.Text.Trim();
                objPatients.MemberID = "";
                // Both the created and the modified fields get the current pharmacist and date on
                // every save, adds and updates alike.
                objPatients.Createdby = GlobalData.GlobalVariables.RPHRecordID;
                objPatients.Modifiedby = GlobalData.GlobalVariables.RPHRecordID;
                objPatients.CreatedDate = GlobalData.GlobalVariables.CurrentDate;
                objPatients.ModifiedDate = GlobalData.GlobalVariables.CurrentDate;
                // The returned record id is written back, so a second Save on the same form
                // updates that record instead of adding a duplicate.
                txtRecno.Text = objPatients.ProcessSavePatient(objPatients).ToString();
                // The globals now name the saved customer, so later screens and the next Load see
                // it.
                GlobalData.GlobalVariables.PatientRID = txtRecno.Text.Trim();
                GlobalData.GlobalVariables.PatientName = txtName.Text;
                return true;
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("Patient", "SavePatient", ex.Message, ex.StackTrace);
                return false;
            }
        }

        private void UpdatePatientTable(string PatRecId)
        {
        }


        /// <summary>
        /// Removes the screen without clearing PatientRID. Unlike btnPClose_Click, the next Load
        /// therefore reopens the last customer.
        /// </summary>
        private void btnPExit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ((System.Windows.Controls.Grid)this.Parent).Children.Remove(this);
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("Patient", "btnPExit_Click", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Shows the grid, list group and search box, and focuses the search box.
        /// </summary>
        private void btnsearch()
        {
            try
            {
                dgvSearch.Visibility = System.Windows.Visibility.Visible;
                grpList.Visibility = System.Windows.Visibility.Visible;
                txtPSearch.Visibility = System.Windows.Visibility.Visible;
                txtPSearch.Focus();
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("Patient", "btnsearch", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Runs the customer search for the id picked in txtPSearch and binds the result to the
        /// grid. It has no try/catch of its own, so any exception goes to
        /// btnsearchiconsear_Click_1, which catches it.
        /// </summary>
        private void GetPatient()
        {
            // Search uses the id picked in txtPSearch, not the typed text.
            dt = objPatients.Search(txtPSearch.GetID.ToString());
            if (dt.Rows.Count > 0)
            {
                dgvSearch.Visibility = System.Windows.Visibility.Visible;
                string ID = txtPSearch.GetID.ToString();

                // The grid binds the DefaultView of the table that modifyTable returns. The column
                // settings must follow, because they act on the bound columns.
                dgvSearch.ItemsSource = GARLADOR.ClsGeneral.modifyTable(dt, false).DefaultView;
                dgvSearchSetting();
            }
            else
            {
                // With no match, the grid is unbound and hidden, and focus returns to the search
                // text so the user can pick again.
                objValidation.MsgBox("Record not found.");
                dgvSearch.ItemsSource = null;
                dgvSearch.Visibility = System.Windows.Visibility.Hidden;
                txtPSearch.TextBox1.Focus();
            }
        }

        private void btnsearchiconsear_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                // A search needs a customer actually picked in txtPSearch. Typed text with an
                // empty or "0" Tag is rejected.
                if (((this.txtPSearch.TextBox1.Text.Trim() == "") || (this.txtPSearch.Tag.ToString().Trim() == "")) || this.txtPSearch.Tag.ToString().Trim() == "0")
                {
                    objValidation.MsgBox("Invalid patient name....");
                    this.txtPSearch.TextBox1.Focus();
                    this.txtPSearch.TextBox1.SelectAll();
                }
                else
                {
                    // Only a picked customer with a real id in Tag reaches the search.
                    GetPatient();
                }
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("Patient", "btnsearchiconsear_Click_1", ex.Message, ex.StackTrace);
            }
        }


        /// <summary>
        /// Resets the form to new-customer defaults. The finally block puts focus on the name field
        /// even if the reset reports an error.
        /// </summary>
        private void AddNew()
        {
            try
            {
                BlankField();
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("Patient", "AddNew", ex.Message, ex.StackTrace);
            }
            finally
            {
                this.txtName.Focus();
                this.txtName.SelectAll();
            }
        }

        /// <summary>
        /// Hides the grid and shows the action buttons, so the buttons stay on screen for editing.
        /// </summary>
        private void rdbEdit_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                dgvSearch.Visibility = Visibility.Hidden;
                GrpBtns.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("Patient", "rdbEdit_Checked", ex.Message, ex.StackTrace);
            }
        }

        #endregion
#region

        /// <summary>
        /// This strips '-', '_' and spaces. It returns false when nothing else is left, so an
        /// untouched mask counts as empty.
        /// </summary>
        bool MaskTextBoxNotEmpty(string str) //validate masked text box on save
        {
            try
            {
                // Dashes and underscores are removed first, then spaces. "___-___-____" becomes ""
                // and counts as empty, while "555-123-4567" becomes "5551234567" and counts as
                // filled.
                string t = str.Replace("-", "").Replace("_", "");
                string w = t.Replace(" ", "");
                if (string.IsNullOrEmpty(w)) return false;
                return true;
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("GARLADOR.Patient", "MaskTextBoxNotEmpty", ex.Message, ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// On a key event, phone validation runs on the telephone box only when it holds a digit or
        /// other non-mask character, so an untouched mask is never flagged.
        /// </summary>
        private void txtPPhone_Validate(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                if (MaskTextBoxNotEmpty(txtTelephone.Text)) objValidation.PhoneValidation(txtTelephone);
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("GARLADOR.Patient", "txtPPhone_Validate", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Validates the residence phone box under the same rule: only when more than mask
        /// characters were typed.
        /// </summary>
        private void txtPworkphone_Validate(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                if (MaskTextBoxNotEmpty(txtResidencePhone.Text)) objValidation.PhoneValidation(txtResidencePhone);
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("GARLADOR.Patient", "txtPworkphone_Validate", ex.Message, ex.StackTrace);
            }
        }


        /// <summary>
        /// Validates the second mobile box under the same non-empty mask rule.
        /// </summary>
        private void txtPcellphone_Validate(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                if (MaskTextBoxNotEmpty(txtMobile2.Text)) objValidation.PhoneValidation(txtMobile2);
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("GARLADOR.Patient", "txtPcellphone_Validate", ex.Message, ex.StackTrace);
            }
        }


        /// <summary>
        /// Checks the form before a save and returns false at the first failing field, after a
        /// message and focus.
        /// </summary>
        private bool ValidatePatient()
        {

            try
            {


                // Checks stop at the first failure and focus that field. A control that throws is
                // treated as valid, because the empty catch falls through to true.
                if (((this.txtName.Text.Trim() == "") || (this.txtName.Text == null)))
                {
                    objValidation.MsgBox("Invalid Customer name....");
                    this.txtName.Focus();
                    return false;
                }

                // Address, city and age are checked only for null text, so empty values pass these
                // checks.
                if (((this.txtAddress.Text == null)))
                {
                    objValidation.MsgBox("Invalid Customer Address....");
                    this.txtAddress.Focus();
                    return false;
                }

                if (((this.txtCity.Text == null)))
                {
                    objValidation.MsgBox("Invalid Customer City....");
                    this.txtCity.Focus();
                    return false;
                } 
                if (((this.cmbState == null)))
                {
                    objValidation.MsgBox("Invalid Customer State....");
                    this.cmbState.Focus();
                    return false;
                }

                if (((this.cmbGender == null)))
                {
                    objValidation.MsgBox("Invalid Customer Gender....");
                    this.cmbGender.Focus();
                    return false;
                }
                if ((this.txtAge.Text == null))
                {
                    objValidation.MsgBox("Invalid age....");
                    this.txtAge.Focus();
                    this.txtAge.SelectAll();
                    return false;
                }
                // An admission date after the application's current date is rejected. With no date
                // selected the comparison is false and the check passes.
                if ((this.dtpAdmissionDate.SelectedDate > GlobalData.GlobalVariables.CurrentDate))
                {
                    objValidation.MsgBox("Invalid Admission Date.");
                    this.dtpAdmissionDate.Focus();
                    return false;
                }

                if (((this.cmbDiscountCategory == null)))
                {
                    objValidation.MsgBox("Invalid Customer Discount Category....");
                    this.cmbDiscountCategory.Focus();
                    return false;
                }
                if (((this.cmbTaxType == null)))
                {
                    objValidation.MsgBox("Invalid Customer Tax Type....");
                    this.cmbTaxType.Focus();
                    return false;
                }
                if (((this.cmbDelivery == null)))
                {
                    objValidation.MsgBox("Invalid Customer Delivery....");
                    this.cmbDelivery.Focus();
                    return false;
                }
                if (((this.cmbStatus == null)))
                {
                    objValidation.MsgBox("Invalid Customer Status....");
                    this.cmbStatus.Focus();
                    return false;
                }
            }

            catch { }
            return true;
        }
        #endregion
       
        /// <summary>
        /// Removes the screen from its host grid without resetting any field or global.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            ((System.Windows.Controls.Grid)this.Parent).Children.Remove(this);
        }

        /// <summary>
        /// Validates and saves the form, logs the save in UserTrack as an add or an update, and
        /// then either closes the screen or moves on, depending on FromRetail and which button was
        /// pressed.
        /// </summary>
        private void btnPSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (ValidatePatient())
                {
                    // Reaching Save requires ValidatePatient to pass. SavePatient must set
                    // PatientRID before the audit inserts below read it.
                    if ((string)GlobalData.GlobalVariables.PatientRID == "")
                    {
                    }
                    else
                    {
                        // MemberId is cleared only when a current customer id exists. The empty
                        // branch above does nothing.
                        MemberId = "";
                    }
                    if (SavePatient())
                    {
                        // IsAddPatient comes from SavePatient, so this branch follows whether
                        // txtRecno was empty at save time.
                        if (!IsAddPatient)
                        {
                            // Action type '26' records an update and '27' an add. Both are logged
                            // only after SavePatient returned true.
                            DB.GetData("insert into UserTrack(UserRecordID,ActionType,PatientID,CreatedDate) values('" + GlobalData.GlobalVariables.RPHRecordID + "','26','" + GlobalData.GlobalVariables.PatientRID.Trim() + "',getdate())");
                            GARLADOR.Validation.v.MsgBox("Customer updated successfully.");
                            GlobalData.GlobalVariables.PatientName = txtName.Text;
                            // The search box query is reset so that its list picks up the saved
                            // values.
                            RefershPatient();
                            // BlankField also empties txtRecno, so a further save from the same
                            // form adds a new customer.
                            BlankField();
                            // When the screen was opened from retail, it closes after any
                            // successful save, whichever button was used.
                            if (FromRetail == "1")
                            {
                                ((System.Windows.Controls.Grid)this.Parent).Children.Remove(this);
                                return;
                            }
                            // Save & Exit calls this handler with its own sender, so the button
                            // name decides whether the screen closes after saving.
                            if (((System.Windows.Controls.Button)sender).Name == "btnPSaveExit")
                            {
                                ((System.Windows.Controls.Grid)this.Parent).Children.Remove(this);
                                return;
                            }
                            // After an update the screen returns to the list and reloads it, so
                            // the edited row shows the new values.
                            btnDisplay_Click(sender, e);
                            // btnDisplay_Click first switches to the list and sets S.No visibility
                            // from the old row count. DisplayAll then rebinds all customers and
                            // shows S.No again when rows exist.
                            btnDisplayAll_Click(sender, e);
                        }
                        else
                        {
                            // The add branch logs its own action code. Unless the screen closes
                            // below, it stays in add mode with a blank form for the next customer.
                            DB.GetData("insert into UserTrack(UserRecordID,ActionType,PatientID,CreatedDate) values('" + GlobalData.GlobalVariables.RPHRecordID + "','27','" + GlobalData.GlobalVariables.PatientRID.Trim() + "',getdate())");
                            GARLADOR.Validation.v.MsgBox("Customer added successfully.");
                            GlobalData.GlobalVariables.PatientName = txtName.Text;
                            RefershPatient();
                            BlankField();
                            if (FromRetail == "1")
                            {
                                ((System.Windows.Controls.Grid)this.Parent).Children.Remove(this);
                                return;
                            }
                            if (((System.Windows.Controls.Button)sender).Name == "btnPSaveExit")
                            {
                                ((System.Windows.Controls.Grid)this.Parent).Children.Remove(this);
                                return;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("GARLADOR.Patient", "btnPSave_Click", ex.Message, ex.StackTrace);
            }
            finally
            {

            }
        }
        /// <summary>
        /// Forwards its own sender, so btnPSave_Click sees the name "btnPSaveExit" and closes after
        /// saving. The close depends on that XAML name matching exactly.
        /// </summary>
        private void btnPSaveExit_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                btnPSave_Click(sender, e);
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("GARLADOR.Patient", "btnPSaveExit_Click_1", ex.Message, ex.StackTrace);
            }
        }
        private void btnClose_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                // Close returns to the list while it has rows and only removes the screen when the
                // list is empty.
                if (this.dgvSearch.Items.Count > 0)
                {
                    // The sender is passed on, and btnDisplay_Click switches back to the list view
                    // without reloading it.
                    btnDisplay_Click(sender, e);
                }
                else
                {
                    ((System.Windows.Controls.Grid)this.Parent).Children.Remove(this);
                }
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("GARLADOR.Patient", "btnClose_Click_1", ex.Message, ex.StackTrace);
            }
        }
        /// <summary>
        /// Shows a print preview of the grid rows in an 850 by 600 window at screen point 800,80
        /// and 100 percent zoom. With an empty grid it shows a message instead.
        /// </summary>
        private void PrintData()
        {
            try
            {
                if (this.dgvSearch.Items.Count != 0)
                {
                    System.Windows.Forms.PrintPreviewDialog PrintPreviewDialog1 = new System.Windows.Forms.PrintPreviewDialog();
                    PrintPreviewDialog1.Width = 850;
                    PrintPreviewDialog1.Height = 600;
                    PrintPreviewDialog1.SetDesktopLocation(800, 80);
                    PrintPreviewDialog1.PrintPreviewControl.Zoom = 1.0;
                    PrintPreviewDialog1.Document = GARLADOR.ClsGeneral.GridPrintDocument(dgvSearch);
                    // ShowDialog blocks until the preview is closed, so the global below is reset
                    // only afterwards.
                    PrintPreviewDialog1.ShowDialog();
                    // ControlRemoved is reset so the shared state shows this screen still present.
                    GlobalData.GlobalVariables.ControlRemoved = false;
                }
                else
                {
                    GARLADOR.Validation.v.MsgBox("No record selected.");
                }
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("GARLADOR.Patient", "PrintData", ex.Message, ex.StackTrace); 
            }
        }
        /// <summary>
        /// Prints only when the grid has rows. Otherwise it reports that no record was found and
        /// returns focus to the search box.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.dgvSearch.Items.Count > 0)
                {
                    PrintData();

                }
                else
                {
                    GARLADOR.Validation.v.MsgBox("Record not found.");
                    txtPSearch.TextBox1.Focus();

                }
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("Patient", "btnPrint_Click", ex.Message, ex.StackTrace);
            }

        }

        /// <summary>
        /// Switches to the edit view with a blank form for a new customer. Patient_Load calls it
        /// directly as its first step.
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Edit is disabled in add mode. It is re-enabled only via btnEdit_Click, which the
                // list selections call.
                btnEdit.IsEnabled = false;
                dgvSearch.Visibility =  Visibility.Hidden ;
                grpContactInfo.Visibility = Visibility.Visible;
                grpdetails.Visibility = Visibility.Visible;
                BlankField();
                GrpBtns.Visibility =  Visibility.Visible ;
                grpList.Visibility = Visibility.Visible;
                dgvSearch.Visibility =  Visibility.Hidden ;
                // The record number is cleared again after BlankField, so the form is in add mode
                // when this handler finishes.
                this.txtRecno.Text = "";
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("Patient", "btnAdd_Click", ex.Message, ex.StackTrace);
            }
            finally
            {
                txtName.Focus();
                txtName.SelectAll();
            }

        }

        /// <summary>
        /// Switches to the edit view and loads the customer whose id is in txtRecno. Callers fill
        /// txtRecno first; an empty value ends in a conversion error that GetPatientInfo reports.
        /// </summary>
        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Edit is enabled again here, and btnAdd_Click disables it.
                btnEdit.IsEnabled = true;
                GrpBtns.Visibility = Visibility.Visible;
                grpList.Visibility=Visibility.Hidden;
                dgvSearch.Visibility = Visibility.Hidden;
                grpContactInfo.Visibility = Visibility.Visible;
                grpdetails.Visibility = Visibility.Visible;
                GetPatientInfo(txtRecno.Text.Trim());
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("Patient", "btnEdit_Click", ex.Message, ex.StackTrace);
            }
        }

        private void btnDisplay_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The record number is cleared so that a later Save from the list view is treated
                // as a new customer.
                txtRecno.Text = "";
                grpContactInfo.Visibility = Visibility.Hidden;
                grpdetails.Visibility = Visibility.Hidden;
                grpList.Visibility = Visibility.Visible;
                dgvSearch.Visibility = Visibility.Visible;
                // The save and action buttons are hidden while the list view is shown.
                this.GrpBtns.Visibility = Visibility.Hidden;
                txtPSearch.TextBox1.Focus();
                // The S.No. entry is shown only when the grid has rows to pick from.
                if (this.dgvSearch.Items.Count > 0)
                {
                    label66.Visibility = Visibility.Visible;
                    txtSNo.Visibility = Visibility.Visible;
                    dgvSearch.Visibility = Visibility.Visible;
                }
                else
                {
                    label66.Visibility = Visibility.Hidden;
                    txtSNo.Visibility = Visibility.Hidden;
                    dgvSearch.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("Patient", "btnDisplay_Click", ex.Message, ex.StackTrace);
            }
            finally
            {
                txtPSearch.TextBox1.Focus();
            }
        }
        #region Txt
        /// <summary>
        /// Runs when focus leaves the zip box.
        /// </summary>
        private void txtPzip_Leave(object sender, RoutedEventArgs e)
        {
            try
            {
                // Zip validation runs only when something was entered, so an empty zip is allowed.
                if (this.txtZip.Text.Trim() != "") objValidation.ZipValidation(txtZip);
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("Patient", "txtPzip_Leave", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
        }
        /// <summary>
        /// Loads every customer through AllList into the grid and shows the S.No entry so a row can
        /// be opened by its serial number.
        /// </summary>
        private void btnDisplayAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DataTable dt = new DataTable();
                dt = objPatients.AllList();
                if (dt.Rows.Count > 0)
                {
                    dgvSearch.Visibility = Visibility.Visible;
                    dgvSearch.ItemsSource = ClsGeneral.modifyTable(dt, false).DefaultView;
                    dgvSearchSetting();
                    label66.Visibility = Visibility.Visible;
                    txtSNo.Visibility = Visibility.Visible;
                   
                    // The S.No box is cleared and focused, so the user can type a serial number
                    // right away and open its row with Enter.
                    txtSNo.Text = "";
                    txtSNo.Focus();
                    txtSNo.SelectAll();
                    
                }
                else
                {
                    // With no customers, the grid and the S.No box are hidden and the grid is
                    // unbound.
                    objValidation.MsgBox("Record not found.");
                    dgvSearch.ItemsSource = null;
                    dgvSearch.Visibility = Visibility.Hidden;
                    txtSNo.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("GARLADOR.Patient", "btnDisplayAll_Click", ex.Message, ex.StackTrace);
            }
        }



        /// <summary>
        /// On Enter in the S.No box, it finds the grid row whose SNo cell equals the typed serial
        /// number and opens that customer in the edit view.
        /// </summary>
        private void txtSNo_KeyPress(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (this.dgvSearch.Items.Count > 0 && dgvSearch.Visibility == System.Windows.Visibility.Visible)
                {
                    // Search_SNo bounds the typed serial number by MaxRowCount, so MaxRowCount
                    // must be set to the current row count first.
                    ClsGeneral.MaxRowCount = this.dgvSearch.Items.Count;
                    if (ClsGeneral.Search_SNo(txtSNo))
                    {
                        // The loop does not stop at a match. Each row whose SNo matches is loaded
                        // in turn, and the last one stays on screen.
                        foreach (object item in dgvSearch.Items)
                        {
                            // Rows that have no generated container are skipped, so only rows with
                            // a container can be matched by S.No.
                            Xceed.Wpf.DataGrid.DataRow row = dgvSearch.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;
                            if (row != null)
                            {
                                // On a match the row's RecordID is loaded into the edit view
                                // through btnEdit_Click.
                                if (ClsGeneral.SearchSNo == ((System.Windows.Controls.ContentControl)row.Cells["SNo"]).Content.ToString())
                                {
                                    txtRecno.Text = ((System.Windows.Controls.ContentControl)row.Cells["RecordID"]).Content.ToString();
                                    btnEdit_Click(btnEdit, new RoutedEventArgs());
                                }
                            }
                        }
                    }
                }
                else
                {
                    // With an empty or hidden grid, Enter sends the user back to the customer
                    // search box.
                    txtPSearch.TextBox1.Focus();
                    txtPSearch.TextBox1.SelectAll();
                }
            }
        }

        /// <summary>
        /// A grid click opens the selected customer: it copies the row's RecordID into txtRecno and
        /// then runs btnEdit_Click.
        /// </summary>
        private void dgvSearch_CellClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvSearch.SelectedIndex > -1)
                {
                    // CurrentItem is synced to the selection before asking for its container, so
                    // the RecordID is read from the selected row.
                    dgvSearch.CurrentItem = dgvSearch.Items[dgvSearch.SelectedIndex];

                    Xceed.Wpf.DataGrid.DataRow dr = dgvSearch.GetContainerFromItem(dgvSearch.CurrentItem) as Xceed.Wpf.DataGrid.DataRow;
                    if (dr != null)
                    {
                        txtRecno.Text = ((System.Windows.Controls.ContentControl)dr.Cells["RecordID"]).Content.ToString();
                        // txtRecno is set before btnEdit_Click, because that handler loads
                        // whatever record number it finds there.
                        btnEdit_Click(sender, new RoutedEventArgs());
                    }
                }
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("GARLADOR.Patient", "dgvSearch_CellClick", ex.Message, ex.StackTrace);
            }
        }
        #endregion

        private void cmbDiscountGrp_SelectionChangeCommitted(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Enter in the search box runs the same pick check and search as the search button.
        /// </summary>
        private void txtPSearch_KeyPress(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                btnsearchiconsear_Click_1(sender, e);
            }
        }

        /// <summary>
        /// Builds a Crystal Reports document from the grid rows, with the store name as a
        /// parameter, and hands it to ExportSelectPopUp to choose the export. With an empty grid it
        /// does nothing and shows no message.
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            
            try
            {
                if (this.dgvSearch.Items.Count > 0)
                {
                    CustomerMaster Cr1 = new CustomerMaster();
                    TORLETOR.CrystalReports.CustomerMasterDS cs = new TORLETOR.CrystalReports.CustomerMasterDS();
                    Reportview Re1 = new Reportview();
                    CrystalDecisions.CrystalReports.Engine.ReportDocument objRpt = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
                    DataTable dt1 = new DataTable();
                    // The export uses the rows currently bound to the grid, so it reflects the
                    // last search or Display All.
                    dt1 = GARLADOR.ClsGeneral.DataViewAsDataTable(dgvSearch);

                    Re1.Rpt.DataContext = Cr1;
                    // The .rpt stands two folders above the program's own folder, wherever it starts from.
                    objRpt.Load(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../CustomerMaster.rpt"));
                    objRpt.SetDataSource(dt1);
                    // "PhName" must match the parameter name defined in the report, or
                    // SetParameterValue throws, and the catch below shows the error.
                    objRpt.SetParameterValue("PhName", GlobalData.GlobalVariables.PhStoreName );
                    Re1.Rpt.DataContext = objRpt;
                    TORLETOR.PopUp.ExportSelectPopUp ep = new TORLETOR.PopUp.ExportSelectPopUp();
                    // The popup receives the loaded report, the grid and the base file name
                    // "CustomerMaster".
                    ep.crReportDocument = objRpt;
                    ep.dgv = dgvSearch;
                    ep.FileName = "CustomerMaster";
                    // The popup is opened through the shared BackGroundPopup helper.
                    GARLADOR.ClsGeneral.BackGroundPopup(ep);
                }
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("Patient", "btnExport_Click", ex.Message, ex.StackTrace);
            }
        }
        /// <summary>
        /// Removes the screen from its host grid. No fields or globals are reset.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            ((System.Windows.Controls.Grid)this.Parent).Children.Remove(this);
        }


    }

    
}
