/*
 * Holds a patient's profile and discount-group values and writes or reads them through stored
 * procedures. Saves go through ProcessSavePatient or ProcessSaveDis, which choose an Add or Update
 * label from RecordID and pass the object to ProcessPatient or ProcessDisc. Those open a
 * connection through ConnManager, run the procedure inside a transaction, and commit or roll back.
 * Status changes go through UpdateStatus and UpdateStatusProcess on a command from
 * DBAccess.GetCommand. Reads build a DB object with RXP_GetDataPatient, a function label and at
 * most one argument, and return the first table.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using GARLADOR.DAL;


namespace GARLADOR.BLL
{
    public class Patients
    {
        #region 'Global Variables'

        private string _Proc;
        private string _Func;
        private long _RecordID;
        private string _PatientID;
        private string _EzmarUniqueID;
        private string _PatientType;
        private string _PName;
        private string _FName;
        private string _LName;
        private string _FamilyID;
        private string _FamilyName;
        private string _Address;
        private string _City;
        private string _State;
        private string _Zip;
        private string _Phone;
        private string _Work_Phone;
        private string _Cell_Phone;
        private string _ChargeAccount;
        private string _AskChargeAccount;
        private DateTime _DOB;
        private string _Gender;
        private string _LabelLanguage;
        private string _DispenseMethod;
        private string _Delivery;
        private string _Delivery_Driver;
        private string _PatientIDQaulifier;
        private string _SocialSecurityNo;
        private string _NursingID;
        private string _AlergyCode1;
        private string _AlergyCode2;
        private string _AlergyCode3;
        private string _AlergyCode4;
        private string _AlergyCode5;
        private string _DiagnosisCode1;
        private string _DiagnosisCode2;
        private string _DiagnosisCode3;
        private string _Family_Fax;
        private string _MaritalStatus;
        private string _LocationCode;
        private string _IsSmoker;
        private string _IsPregnant;
        private string _Family_Email;
        private string _EmailID;
        /// <summary>
        /// Defaults to No, so a patient built without setting this property carries that value
        /// rather than null.
        /// </summary>
        private string _RefiilRemind = "No";
        private string _QuickCode;
        private string _Status;
        private string _ShortRemark;
        private string _LongRemark;
        private string _P340Patient;
        private DateTime _CreatedDate = ClsGeneral.CurrentDateTime;
        private DateTime _ModifiedDate = ClsGeneral.CurrentDateTime;
        private string _admissionDate;
        private string _roomNo;
        private string _floorNo;
        private string _bedNo;
        private string _weight;
        private string _heightft;
        private string _heightInch;
        private string _attendingPhysician;
        private string _alternatePhysician;
        private string _diet;
        private string _modifiedby;
        private string _BillingType;
        private string _IsCMSPartDbenefit;
        private string _MedicaidIDNumber;
        private string _PrimaryCareProviderID;
        private string _PrimaryCareProviderLastName;
        private int _LevelofServices;
        private int _PrimaryCareProviderIDQual;
        private string _ResidanceCode;
        private string _DefaultSpecialPkg;
        private string _DiscGrpName;
        private string _RxDisc;
        private string _OTCDisc;
        private string _MemberID;
        Validate objvalidate = new Validate();
        /// <summary>
        /// These public fields start as empty strings so ProcessPatient can pass them straight to
        /// parameters. The empty default also keeps ApplyTax.Trim() from throwing, unless a caller
        /// assigns null.
        /// </summary>
        public string Telephone = "";
        public string ResidencePhone = "";
        public string Mob1 = "";
        public string Mob2 = "";
        public string ApplyTax = "";
        public string Remarks = "";
        public string CustAccNo = "";
        public string Age = "";
        public string Createdby = "";
        #endregion

        #region 'Properties'
        
        public string MemberID
        {
            get
            {
                return _MemberID;
            }
            set
            {
                _MemberID = value;
            }
        }

        public string DiscountCategory
        {
            get;
            set;
        }

        public string RxDisc
        {
            get
            {
                return _RxDisc;
            }
            set
            {
                _RxDisc = value;
            }
        }

        public string OTCDisc
        {
            get
            {
                return _OTCDisc;
            }
            set
            {
                _OTCDisc = value;
            }
        }

        #region Process

        public string Procedure
        {
            get
            {
                return _Proc;
            }
            set
            {
                _Proc = value;
            }
        }

        public string Function
        {
            get
            {
                return _Func;
            }
            set
            {
                _Func = value;
            }

        }

        public long RecordID
        {
            get
            {
                return _RecordID;
            }
            set
            {
                _RecordID = value;
            }
        }

        #endregion

        #region Person Table
        public string PatientID
        {
            get
            {
                return _PatientID;
            }
            set
            {
                _PatientID = value;
            }
        }

        public string PName
        {
            get
            {
                return _PName;
            }
            set
            {
                _PName = value;
            }
        }

        public string FName
        {
            get
            {
                return _FName;
            }
            set
            {
                _FName = value;
            }
        }

        public string LName
        {
            get
            {
                return _LName;
            }
            set
            {
                _LName = value;
            }
        }

        public string PatientType
        {
            get
            {
                return _PatientType;
            }
            set
            {
                _PatientType = value;
            }
        }

        public string Address
        {
            get
            {
                return _Address;
            }
            set
            {
                _Address = value;
            }
        }

        public string City
        {
            get
            {
                return _City;
            }
            set
            {
                _City = value;
            }
        }

        public string State
        {
            get
            {
                return _State;
            }
            set
            {
                _State = value;
            }
        }

        public string Zip
        {
            get
            {
                return _Zip;
            }
            set
            {
                _Zip = value;
            }
        }

        public string ChargeAccount
        {
            get
            {
                return _ChargeAccount;
            }
            set
            {
                _ChargeAccount = value;
            }

        }
        public string AskChargeAccount
        {
            get
            {
                return _AskChargeAccount;
            }
            set
            {
                _AskChargeAccount = value;
            }
        }

        public DateTime DOB
        {
            get
            {
                return _DOB;
            }
            set
            {
                _DOB = value;
            }
        }

        public string Gender
        {
            get
            {
                return _Gender;
            }
            set
            {
                _Gender = value;
            }
        }

        public string Delivery
        {
            get
            {
                return _Delivery;
            }
            set
            {
                _Delivery = value;
            }
        }

        public string Delivery_Driver
        {
            get
            {
                return _Delivery_Driver;
            }
            set
            {
                _Delivery_Driver = value;
            }
        }

        public string EmailID
        {
            get
            {
                return _EmailID;
            }
            set
            {
                _EmailID = value;
            }

        }
        public string RefiilRemind
        {
            get
            {
                return _RefiilRemind;
            }
            set
            {
                _RefiilRemind = value;
            }
        }
        public string QuickCode
        {
            get
            {
                return _QuickCode;
            }
            set
            {
                _QuickCode = value;
            }
        }

        public string Status
        {
            get
            {
                return _Status;
            }
            set
            {
                _Status = value;
            }

        }
        public string ShortRemark
        {
            get
            {
                return _ShortRemark;
            }
            set
            {
                _ShortRemark = value;
            }

        }
        public string LongRemark
        {
            get
            {
                return _LongRemark;
            }
            set
            {
                _LongRemark = value;
            }
        }

        public string P340Patient
        {
            get
            {
                return _P340Patient;
            }
            set
            {
                _P340Patient = value;
            }
        }

        public DateTime CreatedDate
        {
            get
            {
                return _CreatedDate;
            }
            set
            {
                _CreatedDate = value;
            }
        }

        public DateTime ModifiedDate
        {
            get
            {
                return _ModifiedDate;
            }
            set
            {
                _ModifiedDate = value;
            }
        }
        #endregion

        #region Patient Table
        /// <summary>
        /// Held as text even though ProcessPatient binds it to a DateTime parameter, so any value
        /// set here must be text that converts to a date. ProcessPatient replaces null with the
        /// server date.
        /// </summary>
        public string AdmissionDate
        {
            get
            {
                return _admissionDate;
            }
            set
            {
                _admissionDate = value;
            }
        }
        public string AttendingPhysician
        {
            get
            {
                return _attendingPhysician;
            }
            set
            {
                _attendingPhysician = value;
            }
        }
        public string AlternativePhysician
        {
            get
            {
                return _alternatePhysician;
            }
            set
            {
                _alternatePhysician = value;
            }
        }
        public string Modifiedby
        {
            get
            {
                return _modifiedby;
            }
            set
            {
                _modifiedby = value;
            }
        }
        public string BillingType
        {
            get
            {
                return _BillingType;
            }
            set
            {
                _BillingType = value;
            }
        }
        #endregion
        #endregion

        #region 'Functions'
        #region Process Patient
        public string ProcessPatient(Patients _Patients)
        {
            DataTable dt;
            string RecID = "";
            // Declared before the try block so that the catch block can reach the transaction to
            // roll it back.
            SqlTransaction trans = null;
            try
            {
                SqlCommand cmd = new SqlCommand();
                cmd.CommandType = CommandType.StoredProcedure;
                ConnManager objConn = new ConnManager();
                cmd.Connection = objConn.OpenDBConnection;
                // A command on a connection with an open local transaction must be enlisted in
                // that transaction, which is why the command's Transaction is assigned right after
                // BeginTransaction.
                trans = cmd.Connection.BeginTransaction();
                cmd.Transaction = trans;
                cmd.Parameters.Clear();
                cmd.Parameters.Clear();
                cmd.CommandText = _Patients.Procedure;
                cmd.Parameters.Add("@RecordID", SqlDbType.BigInt).Value = _Patients.RecordID;
                cmd.Parameters.Add("@CustAccNo", SqlDbType.VarChar).Value = _Patients.CustAccNo;
                cmd.Parameters.Add("@PName", SqlDbType.VarChar).Value = _Patients.PName;
                cmd.Parameters.Add("@Address", SqlDbType.VarChar).Value = _Patients.Address;
                cmd.Parameters.Add("@City", SqlDbType.VarChar).Value = _Patients.City;
                cmd.Parameters.Add("@State", SqlDbType.VarChar).Value = _Patients.State;
                cmd.Parameters.Add("@Zip", SqlDbType.VarChar).Value = _Patients.Zip;
                cmd.Parameters.Add("@Telephone", SqlDbType.VarChar).Value = _Patients.Telephone;
                cmd.Parameters.Add("@ResidencePhone", SqlDbType.VarChar).Value = _Patients.ResidencePhone;
                cmd.Parameters.Add("@Mob1", SqlDbType.VarChar).Value = _Patients.Mob1;
                cmd.Parameters.Add("@Mob2", SqlDbType.VarChar).Value = _Patients.Mob2;
                // A null Age is sent as an empty string. The text values below get defaults when
                // blank: for example, an AttendingPhysician of "  " is trimmed to "" and sent as
                // "0".
                cmd.Parameters.Add("@Age", SqlDbType.VarChar).Value = _Patients.Age == null ? "" : _Patients.Age; ;
                cmd.Parameters.Add("@Gender", SqlDbType.VarChar).Value = _Patients.Gender;
                // A null AdmissionDate falls back to the server date rendered as text; any other
                // value, including an empty string, is passed through as given.
                cmd.Parameters.Add("@AdmissionDate", SqlDbType.DateTime).Value = _Patients.AdmissionDate == null ? ClsGeneral.ServerDate().ToString() : _Patients.AdmissionDate;
                cmd.Parameters.Add("@EmailID", SqlDbType.VarChar).Value = _Patients.EmailID;                
                // AttendingPhysician, AlternativePhysician, DiscountCategory and ApplyTax are
                // trimmed without a null check, so each must be non-null before this method is
                // called.
                cmd.Parameters.Add("@AttendingPhysician", SqlDbType.VarChar).Value = _Patients.AttendingPhysician.Trim() == "" ? "0" : _Patients.AttendingPhysician.Trim();
                cmd.Parameters.Add("@AlternatePhysician", SqlDbType.VarChar).Value = _Patients.AlternativePhysician.Trim() == "" ? "0" : _Patients.AlternativePhysician.Trim();
                // Delivery, ChargeAccount and Status accept null: a null or blank value becomes
                // "0", "0" and "1" respectively. Their parameters are typed Int while the value is
                // a string, so any non-blank value must be numeric text such as "3".
                cmd.Parameters.Add("@Delivery", SqlDbType.Int).Value = _Patients.Delivery == null || _Patients.Delivery.Trim() == "" ? "0" : _Patients.Delivery.Trim();
                cmd.Parameters.Add("@ChargeAcc", SqlDbType.Int).Value = _Patients.ChargeAccount == null || _Patients.ChargeAccount.Trim() == "" ? "0" : _Patients.ChargeAccount.Trim();
                cmd.Parameters.Add("@Status", SqlDbType.Int).Value = _Patients.Status == null || _Patients.Status.Trim() == "" ? "1" : _Patients.Status.Trim();
                cmd.Parameters.Add("@DiscCategory", SqlDbType.VarChar).Value = _Patients.DiscountCategory.Trim() == "" ? "0" : _Patients.DiscountCategory.Trim();
                cmd.Parameters.Add("@ApplyTax", SqlDbType.VarChar).Value = _Patients.ApplyTax.Trim() == "" ? "0" : _Patients.ApplyTax.Trim();
                cmd.Parameters.Add("@Remark", SqlDbType.VarChar).Value = _Patients.Remarks;
                cmd.Parameters.Add("@CreatedDate", SqlDbType.DateTime).Value = _Patients.CreatedDate;
                cmd.Parameters.Add("@ModifiedDate", SqlDbType.DateTime).Value = _Patients.ModifiedDate;
                cmd.Parameters.Add("@CreatedBy", SqlDbType.VarChar).Value = _Patients.Createdby;
                cmd.Parameters.Add("@ModifiedBy", SqlDbType.VarChar).Value = _Patients.Modifiedby;
                cmd.Parameters.Add("@func", SqlDbType.VarChar).Value = _Patients.Function;
                cmd.Parameters.Add("@ErrorCode", SqlDbType.BigInt).Value = 0;
                cmd.Parameters["@ErrorCode"].Direction = ParameterDirection.Output;
                // DB.GetData runs the command inside the open transaction, and its returned table
                // is kept so the new key can be read from it below.
                dt = DB.GetData(cmd);
                // Only a new record (RecordID 0) reads a key back: the first column of the first
                // returned row becomes the result, for example "57". An update with RecordID 42
                // skips this block and returns an empty string, as does an add whose result has no
                // rows.
                if (_Patients.RecordID.ToString() == "" || _Patients.RecordID.ToString() == "0")
                {
                    if (dt.Rows.Count > 0)
                    {
                        RecID = dt.Rows[0][0].ToString();
                    }
                    else
                        RecID = "";
                }
                cmd.Parameters.Clear();
                cmd.Parameters.Clear();
                // The commit comes before the connection is closed so that the procedure's changes
                // are kept. Any exception before this point goes to the catch block, which rolls
                // the transaction back and rethrows.
                trans.Commit();
                cmd.Connection.Close();
                return RecID;
            }
            catch (Exception ex)
            {
                trans.Rollback();
                throw ex;
            }
            finally
            {
                // Runs on success and on failure alike, so callers cannot read the saved id back
                // from RecordID afterwards; they must use the returned string instead.
                _Patients.RecordID = 0;
            }
            
        }
        #endregion
        #region Process Discount
        /// <summary>
        /// Follows the same transaction pattern as ProcessPatient, but for a discount group. It
        /// sends the id, DiscountCategory as the group name, RxDisc and OTCDisc, and returns true
        /// once committed. Failures are rolled back and rethrown rather than reported as false, and
        /// RecordID on the passed object is reset to 0 either way.
        /// </summary>
        public bool ProcessDisc(Patients _Patients)
        {
            DataTable dt;
            SqlTransaction trans = null;
            try
            {
                SqlCommand cmd = new SqlCommand();
                cmd.CommandType = CommandType.StoredProcedure;
                ConnManager objConn = new ConnManager();
                cmd.Connection = objConn.OpenDBConnection;
                trans = cmd.Connection.BeginTransaction();
                cmd.Transaction = trans;
                cmd.Parameters.Clear();
                cmd.Parameters.Clear();
                cmd.CommandText = _Patients.Procedure;
                cmd.Parameters.Add("@RecordID", SqlDbType.BigInt).Value = _Patients.RecordID;
                cmd.Parameters.Add("@DiscGrpName", SqlDbType.VarChar).Value = _Patients.DiscountCategory;
                cmd.Parameters.Add("@RxDisc", SqlDbType.VarChar).Value = _Patients.RxDisc;
                cmd.Parameters.Add("@OTCDisc", SqlDbType.VarChar).Value = _Patients.OTCDisc;
                cmd.Parameters.Add("@func", SqlDbType.VarChar).Value = _Patients.Function;
                cmd.Parameters.Add("@ErrorCode", SqlDbType.BigInt).Value = 0;
                cmd.Parameters["@ErrorCode"].Direction = ParameterDirection.Output;
                dt = DB.GetData(cmd);
                cmd.Parameters.Clear();
                trans.Commit();
                cmd.Connection.Close();
                return true;
            }
            catch (Exception ex)
            {
                trans.Rollback();
                throw ex;
            }
            finally
            {
                _Patients.RecordID = 0;
            }

        }
        #endregion
        #region 'Update Status'
        /// <summary>
        /// Sends only the id, Status, ModifiedDate and function label to the procedure named in
        /// Procedure. The id is bound as VarChar, so the long RecordID goes to the procedure as
        /// text. The connection comes with the command from DBAccess.GetCommand and is closed after
        /// DB.Process returns its result string.
        /// </summary>
        public string UpdateStatusProcess(Patients objPatients)
        {
            try
            {
                SqlCommand cmd = DBAccess.GetCommand(objPatients.Procedure);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@RecordId", SqlDbType.VarChar).Value = objPatients.RecordID;
                cmd.Parameters.Add("@Status", SqlDbType.VarChar).Value = objPatients.Status;
                cmd.Parameters.Add("@ModifiedDate", SqlDbType.DateTime).Value = objPatients.ModifiedDate;
                cmd.Parameters.Add("@func", SqlDbType.VarChar).Value = objPatients.Function;
                cmd.Parameters.Add("@ErrorCode", SqlDbType.BigInt).Value = 0;
                cmd.Parameters["@ErrorCode"].Direction = ParameterDirection.Output;
                string result = DB.Process(cmd);
                cmd.Connection.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
        #region 'Add'
        /// <summary>
        /// Picks the save mode from RecordID: 0 means Patient.Add and any other value means
        /// Patient.Update, both against RXP_Patient. Because ProcessPatient resets RecordID to 0, a
        /// second call with the same object is treated as an add unless RecordID is set again.
        /// </summary>
        public string ProcessSavePatient(Patients objPatients)
        {
            try
            {
                objPatients.Procedure = "RXP_Patient";
                if (Convert.ToInt64(objPatients.RecordID) == 0)
                {
                    objPatients.Function = "Patient.Add";
                }
                else
                {
                    objPatients.Function = "Patient.Update";
                }
                return ProcessPatient(objPatients);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Makes the same add-or-update choice as ProcessSavePatient, but uses the Group.Add or
        /// Group.Update labels against RXP_DiscountGrp and routes the object to ProcessDisc.
        /// </summary>
        public bool ProcessSaveDis(Patients objPatients)
        {
            try
            {
                objPatients.Procedure = "RXP_DiscountGrp";
                if (Convert.ToInt64(objPatients.RecordID) == 0)
                {
                    objPatients.Function = "Group.Add";
                }
                else
                {
                    objPatients.Function = "Group.Update";
                }
                return ProcessDisc(objPatients);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
        #region 'Edit'

        /// <summary>
        /// Sets RXP_UpdateStatusPatient and the Patient.Updatestatus label on the passed object
        /// before delegating; the caller must supply RecordID, Status and ModifiedDate.
        /// </summary>
        public string UpdateStatus(Patients objPatients)
        {
            try
            {
                objPatients.Procedure = "RXP_UpdateStatusPatient";
                objPatients.Function = "Patient.Updatestatus";
                return UpdateStatusProcess(objPatients);
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }

        /// <summary>
        /// Group and patient lookups share RXP_GetDataPatient and differ only by function label.
        /// The id goes in as text in argument1, and the first table of the result is returned;
        /// indexing Tables[0] throws if the DataSet holds no table.
        /// </summary>
        public DataTable GetGrpID(string recordid)
        {
            try
            {
                DB obj = new DB();
                obj.Procedure = "RXP_GetDataPatient";
                obj.Function = "Group.GetID";
                obj.argument1 = recordid;
                return obj.ProcessValue1().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DataTable GetID(string recordid)
        {
            try
            {
                DB obj = new DB();
                obj.Procedure = "RXP_GetDataPatient";
                obj.Function = "Patient.GetID";
                obj.argument1 = recordid;
                return obj.ProcessValue1().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Runs the same lookup as GetID, but under the Patient.GetIDWithFamily label.
        /// </summary>
        public DataTable GetIDWithFamily(string recordid)
        {
            try
            {
                DB obj = new DB();
                obj.Procedure = "RXP_GetDataPatient";
                obj.Function = "Patient.GetIDWithFamily";
                obj.argument1 = recordid;
                return obj.ProcessValue1().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region 'Select'
        /// <summary>
        /// List, ListBlank and ListNames take no argument and call ProcessValue0, each with its own
        /// label.
        /// </summary>
        public DataTable List()
        {
            try
            {
                DB obj = new DB();
                obj.Procedure = "RXP_GetDataPatient";
                obj.Function = "Patient.List";
                return obj.ProcessValue0().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DataTable ListBlank()
        {
            try
            {
                DB obj = new DB();
                obj.Procedure = "RXP_GetDataPatient";
                obj.Function = "Patient.ListBlank";
                return obj.ProcessValue0().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DataTable ListNames()
        {
            try
            {
                DB obj = new DB();
                obj.Procedure = "RXP_GetDataPatient";
                obj.Function = "Patient.ListNames";
                return obj.ProcessValue0().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Search and SearchGrp both pass the search text in argument1; SearchGrp sends the
        /// Group.Search label instead of Patient.Search.
        /// </summary>
        public DataTable Search(string pname)
        {
            try
            {
                DB obj = new DB();
                obj.Procedure = "RXP_GetDataPatient";
                obj.Function = "Patient.Search";
                obj.argument1 = pname;
                return obj.ProcessValue1().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public DataTable SearchGrp(string pname)
        {
            try
            {
                DB obj = new DB();
                obj.Procedure = "RXP_GetDataPatient";
                obj.Function = "Group.Search";
                obj.argument1 = pname;
                return obj.ProcessValue1().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        /// <summary>
        /// AllList and AllGroup call ProcessValue1 without assigning argument1 on the new DB
        /// object.
        /// </summary>
        public DataTable AllList()
        {
            try
            {
                DB obj = new DB();
                obj.Procedure = "RXP_GetDataPatient";
                obj.Function = "Patient.AllList";
                return obj.ProcessValue1().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DataTable AllGroup()
        {
            try
            {
                DB obj = new DB();
                obj.Procedure = "RXP_GetDataPatient";
                obj.Function = "Group.AllList";
                return obj.ProcessValue1().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Searches by name under the Patient.SearchDisplayProfile label and returns the first
        /// table of the result.
        /// </summary>
        public DataTable SearchPatientDisplayProfile(string pname)
        {
            try
            {
                DB obj = new DB();
                obj.Procedure = "RXP_GetDataPatient";
                obj.Function = "Patient.SearchDisplayProfile";
                obj.argument1 = pname;
                return obj.ProcessValue1().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
    }
}
