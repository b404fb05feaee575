/*
 * Holds one user account and sends it to the RXP_User stored procedure for sign-in checks,
 * password changes, permission and preference writes and record upkeep; user lists are read
 * through DB. Each RXP_User method fills Procedure and Function on an Admins object (a fresh one,
 * the caller's, or this) and hands it to Process. Process binds every field as a parameter, sends
 * Function as @func and turns the @ErrorCode output into a result string. Fields a method leaves
 * unset go out at their defaults: null strings, zero numbers, and for the three dates the object's
 * construction time. Read methods instead build a DB object, name a procedure and Function, and
 * return the first table of the result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using GARLADOR.Utils;
using GARLADOR.DAL;
namespace GARLADOR.BLL
{
    public class Admins
    {
        string _Proc, _Func;

        public long Permissions
        {
            get { return _Permissions; }
            set { _Permissions = value; }
        }
        public long UserPreferences
        {
            get { return _UserPreferences; }
            set { _UserPreferences = value; }
        }
        public int UserType
        {
            get { return _UserType; }
            set { _UserType = value; }
        }
        public string Store
        {
            get { return _Store; }
            set { _Store = value; }
        }
        /// <summary>
        /// Being private, this can only be set by this class's own methods, so outside code chooses
        /// an operation by calling a method rather than naming a procedure.
        /// </summary>
        private string Procedure
        {
            get { return _Proc; }
            set { _Proc = value; }
        }
        /// <summary>
        /// Held as text but sent as a BigInt through Convert.ToInt64, so null becomes 0, and text
        /// that is not a whole number throws FormatException out of Process.
        /// </summary>
        public string PCChargeUserID
        {
            get { return _PCChargeUserID; }
            set { _PCChargeUserID = value; }
        }
        private string Function
        {
            get { return _Func; }
            set { _Func = value; }
        }

        private long _RecordID;
        public long RecordID
        {
            get { return _RecordID; }
            set { _RecordID = value; }
        }

        private string _UserID;
        /// <summary>
        /// Auth identifies the user by this field. AdminAuth, AutheSignUser and UpdatePassword
        /// identify by Username instead.
        /// </summary>
        public string UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }
        private string _FirstName;
        public string FirstName
        {
            get { return _FirstName; }
            set { _FirstName = value; }
        }

        private string _LastName;
        public string LastName
        {
            get { return _LastName; }
            set { _LastName = value; }
        }

        /// <summary>
        /// _Pass and _OldPass keep whatever the caller assigned. Process and GetUserData convert a
        /// copy with PassForm and never write the converted text back.
        /// </summary>
        private string _Username, _Rph_Initials, _Pass, _OldPass;
        public string Username
        {
            get { return _Username; }
            set { _Username = value; }
        }
        public string Rph_Initials
        {
            get { return _Rph_Initials; }
            set { _Rph_Initials = value; }
        }

        public string Pass
        {
            get { return _Pass; }
            set { _Pass = value; }
        }
        public string OldPass
        {
            get { return _OldPass; }
            set { _OldPass = value; }
        }
        private string _Address;
        public string Address
        {
            get { return _Address; }
            set { _Address = value; }
        }

        private string _City;
        public string City
        {
            get { return _City; }
            set { _City = value; }
        }

        private string _State;
        public string State
        {
            get { return _State; }
            set { _State = value; }
        }

        private string _Zip;
        public string Zip
        {
            get { return _Zip; }
            set { _Zip = value; }
        }

        private string _Phone;
        public string Phone
        {
            get { return _Phone; }
            set { _Phone = value; }
        }

        private string _Fax;
        public string Fax
        {
            get { return _Fax; }
            set { _Fax = value; }
        }

        private string _Social_Security;
        public string Social_Security
        {
            get { return _Social_Security; }
            set { _Social_Security = value; }
        }

        private string _EmailID;
        public string EmailID
        {
            get { return _EmailID; }
            set { _EmailID = value; }
        }

        private string _Product_ID_Qualifier;
        public string Product_ID_Qualifier
        {
            get { return _Product_ID_Qualifier; }
            set { _Product_ID_Qualifier = value; }
        }

        private string _ProviderID;
        public string ProviderID
        {
            get { return _ProviderID; }
            set { _ProviderID = value; }
        }

        private string _Allowed_add_update;
        public string Allowed_add_update
        {
            get { return _Allowed_add_update; }
            set { _Allowed_add_update = value; }
        }

        private string _Status;
        public string Status
        {
            get { return _Status; }
            set { _Status = value; }
        }

        private DateTime _LastLogin = DateTime.Now;
        public DateTime LastLogin
        {
            get { return _LastLogin; }
            set { _LastLogin = value; }
        }

        private DateTime _CreatedDate = DateTime.Now;
        public DateTime CreatedDate
        {
            get { return _CreatedDate; }
            set { _CreatedDate = value; }
        }

        private DateTime _ModifiedDate = DateTime.Now;
        public DateTime ModifiedDate
        {
            get { return _ModifiedDate; }
            set { _ModifiedDate = value; }
        }
        string _PCChargeUserID;
        long _Permissions;
        long _UserPreferences;
        int _UserType; string _Store;

        /// <summary>
        /// The one form of a typed password that RX_User.Pass holds and sign-in compares: the
        /// trimmed text, encrypted with Encrypt.encryptPassword. Every write of Pass uses it.
        /// </summary>
        public static string PassForm(string typed)
        {
            return Encrypt.encryptPassword(typed.Trim());
        }

        private string Process(Admins _Admins)
        {
            try
            {
                SqlCommand objCmd = DBAccess.GetCommand(_Admins.Procedure);
                objCmd.CommandType = CommandType.StoredProcedure;

                objCmd.Parameters.Add("@RecordID", SqlDbType.BigInt).Value = _Admins.RecordID;
                objCmd.Parameters.Add("@UserID", SqlDbType.VarChar).Value = _Admins.UserID;
                objCmd.Parameters.Add("@FirstName", SqlDbType.VarChar).Value = _Admins.FirstName;
                objCmd.Parameters.Add("@LastName", SqlDbType.VarChar).Value = _Admins.LastName;
                objCmd.Parameters.Add("@Username", SqlDbType.VarChar).Value = _Admins.Username;
                objCmd.Parameters.Add("@Rph_Initials", SqlDbType.VarChar).Value = _Admins.Rph_Initials;
                // Passwords are sent in PassForm. A null password is sent as an empty string, not
                // as an encrypted value.
                objCmd.Parameters.Add("@Pass", SqlDbType.VarChar).Value = _Admins.Pass == null ? "" : PassForm(_Admins.Pass);
                objCmd.Parameters.Add("@Address", SqlDbType.VarChar).Value = _Admins.Address;
                objCmd.Parameters.Add("@OldPassword", SqlDbType.VarChar).Value = _Admins.OldPass == null ? "" : PassForm(_Admins.OldPass);
                objCmd.Parameters.Add("@City", SqlDbType.VarChar).Value = _Admins.City;
                objCmd.Parameters.Add("@State", SqlDbType.VarChar).Value = _Admins.State;
                objCmd.Parameters.Add("@Zip", SqlDbType.VarChar).Value = _Admins.Zip;
                objCmd.Parameters.Add("@Phone", SqlDbType.VarChar).Value = _Admins.Phone;
                objCmd.Parameters.Add("@Fax", SqlDbType.VarChar).Value = _Admins.Fax;
                objCmd.Parameters.Add("@State_license", SqlDbType.VarChar).Value = _Admins.Social_Security;
                objCmd.Parameters.Add("@EmailID", SqlDbType.VarChar).Value = _Admins.EmailID;
                objCmd.Parameters.Add("@Product_ID_Qualifier", SqlDbType.VarChar).Value = _Admins.Product_ID_Qualifier;
                objCmd.Parameters.Add("@ProviderID", SqlDbType.VarChar).Value = _Admins.ProviderID;
                objCmd.Parameters.Add("@Allowed_add_update", SqlDbType.VarChar).Value = _Admins.Allowed_add_update;
                objCmd.Parameters.Add("@Status", SqlDbType.VarChar).Value = _Admins.Status;
                objCmd.Parameters.Add("@PCChargeUserID", SqlDbType.BigInt).Value = Convert.ToInt64(_Admins.PCChargeUserID);
                objCmd.Parameters.Add("@LastLogin", SqlDbType.DateTime).Value = _Admins.LastLogin;
                objCmd.Parameters.Add("@Created_Date", SqlDbType.DateTime).Value = _Admins.CreatedDate;
                objCmd.Parameters.Add("@Modified_Date", SqlDbType.DateTime).Value = _Admins.ModifiedDate;
                objCmd.Parameters.Add("@UserType", SqlDbType.Int).Value = _Admins.UserType;
                objCmd.Parameters.Add("@func", SqlDbType.VarChar).Value = _Admins.Function;
                // With the direction set to Output, the 0 assigned here is not what the checks
                // below compare; they use the value read back after the call.
                objCmd.Parameters.Add("@ErrorCode", SqlDbType.BigInt).Value = 0;
                objCmd.Parameters["@ErrorCode"].Direction = ParameterDirection.Output;
                objCmd.Parameters.Add("@Permission", SqlDbType.BigInt).Value = _Admins.Permissions;
                objCmd.Parameters.Add("@Preferences", SqlDbType.BigInt).Value = _Admins.UserPreferences;
                string result = "";
                DB.GetData(objCmd);
                objCmd.Connection.Close();
                //Error Code Checking 
                if (objCmd.Parameters["@ErrorCode"].Value.ToString() == "12345")
                {
                    // Codes 0, 12345, 12381, 12354 and 12417 become Result names, and both 12354 and
                    // 12417 mean ItemAlreadyExists. Every other code, including 1 and 2, comes
                    // back as its own digits, so callers compare against these strings.
                    result = Result.NoData.ToString();
                }
                else if (objCmd.Parameters["@ErrorCode"].Value.ToString() == "12381")
                {
                    result = Result.InvalidArgument.ToString();
                }
                else if (objCmd.Parameters["@ErrorCode"].Value.ToString() == "12354")
                {
                    result = Result.ItemAlreadyExists.ToString();
                }
                else if (objCmd.Parameters["@ErrorCode"].Value.ToString() == "12417")
                {
                    result = Result.ItemAlreadyExists.ToString();
                }
                else if (objCmd.Parameters["@ErrorCode"].Value.ToString() == "0")
                {
                    result = Result.Success.ToString();
                }
                else if (objCmd.Parameters["@ErrorCode"].Value.ToString() == "1")
                {
                    result = "1";
                }
                else if (objCmd.Parameters["@ErrorCode"].Value.ToString() == "2")
                {
                    result = "2";
                }
                else
                {
                    result = objCmd.Parameters["@ErrorCode"].Value.ToString();
                }
                return result;
            }
            catch (System.Exception ex)
            {
                if (ex is System.SystemException) 
                {
                    throw ex;
                } 
                else 
                {
                    throw ex; 
                }
            }
        }

        public string Auth(string UserID, string pwd)
        {
            Admins _Admins = new Admins();
            try
            {
                _Admins.Procedure = "RXP_User";
                _Admins.Function = "Admins.Auth";
                _Admins.UserID = UserID;
                _Admins.Pass = pwd;
                return Process(_Admins);
            }
            catch (Exception ex)
            {
                if (ex is System.SystemException)
                {
                    throw ex;
                }
                else
                {
                    throw ex;
                }
            }
        }
        public string AdminAuth(string un, string pwd)
        {
            Admins _Admins = new Admins();
            try
            {
                _Admins.Procedure = "RXP_User";
                _Admins.Function = "Admins.Authenticate";
                _Admins.Username= un;
                _Admins.Pass = pwd;
                return Process(_Admins);
            }
            catch (Exception ex)
            {
                if (ex is System.SystemException)
                {
                    throw ex;
                }
                else
                {
                    throw ex;
                }
            }
        }
        /// <summary>
        /// Sets no Function. It passes the computer id as argument1 to RXP_CheckOpeningBalence
        /// through ProcessValue11 and returns only the first table.
        /// </summary>
        public DataTable CheckOpeningBalence(string ComputerId)
        {
            try
            {
                DB objDB = new DB();
                objDB.Procedure = "RXP_CheckOpeningBalence";
                objDB.argument1 = ComputerId;
                return objDB.ProcessValue11().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        
        public string AutheSignUser(string un,string pwd,string Rph_Initials)
        {
            Admins _Admins = new Admins();
            try
            {
                _Admins.Procedure = "RXP_User";
                _Admins.Function = "Admins.Auth";
                _Admins.Username = un;
                _Admins.Pass = pwd;
                _Admins.Rph_Initials = Rph_Initials;
                return Process(_Admins);
            }
            catch (Exception ex)
            {
                if (ex is System.SystemException)
                {
                    throw ex;
                }
                else
                {
                    throw ex;
                }
            }
        }
        public void UpdateLastLogin(long ID)
        {
            Admins _Admins = new Admins();
            try
            {
                _Admins.Procedure = "RXP_User";
                _Admins.Function = "Admins.UpdateLastLogin";
                _Admins.RecordID = ID;
                Process(_Admins);
            }
            catch (System.Exception ex) { } 
        }

        public string UpdatePassword(string Username, string newpassword, string OldPassword)
        {
            Admins _Admins = new Admins();
            try
            {
                _Admins.Procedure = "RXP_User";
                _Admins.Function = "Admins.UpdatePassword";
                _Admins.Username = Username;
                _Admins.Pass = newpassword;
                _Admins.OldPass = OldPassword;
                return Process(_Admins);
            }
            catch (Exception ex)
            {
                if (ex is System.SystemException)
                {
                    throw ex;
                }
                else
                {
                    throw ex;
                }
            }
        }
        /// <summary>
        /// Works on this instance rather than a fresh one, so every property the caller has set
        /// goes out, including Pass in PassForm if it is not null. Procedure and Function stay
        /// changed on this object afterwards.
        /// </summary>
        public string SetPermissions()
        {
            try
            {
                Procedure = "RXP_User";
                Function = "Admins.SetPermissions";

                return Process(this);
            }
            catch (Exception ex)
            {
                if (ex is System.SystemException)
                {
                    throw ex;
                }
                else
                {
                    throw ex;
                }
            }
        }
        public string SetPreferences()
        {
            try
            {
                Procedure = "RXP_User";
                Function = "Admins.SetPreferences";

                return Process(this);
            }
            catch (Exception ex)
            {
                if (ex is System.SystemException)
                {
                    throw ex;
                }
                else
                {
                    throw ex;
                }
            }
        }
        /// <summary>
        /// Reads through RXP_GetProductData with Function "Admins.GetID" rather than through
        /// RXP_User, passing the id as argument1 and returning the first table.
        /// </summary>
        public DataTable GetID(long adminid)
        {
            try
            {
                DB objDB = new DB();
                objDB.Procedure = "RXP_GetProductData";
                objDB.Function = "Admins.GetID";
                objDB.argument1 = adminid;
                return objDB.ProcessValue1().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
         /// <summary>
         /// The password is put in PassForm as Process does, so the lookup compares like with
         /// like. Unlike Process, a null pass is not turned into an empty string first.
         /// </summary>
         public DataTable GetUserData(string UserID ,string pass)
        {
            DB objDB = new DB();
            try
            {
                // PassForm calls Trim on its argument, so a null pass throws
                // NullReferenceException here, and the catch passes it on.
                string password = PassForm(pass);
                return objDB.GetUserData(UserID,password).Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public string Add(Admins objAdmins)
        {
            try
            {
                objAdmins.Procedure = "RXP_User";
                objAdmins.Function = "Admins.Add";

                return Process(objAdmins);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public string Update(Admins objAdmins)
        {
            try
            {
                objAdmins.Procedure = "RXP_User";
                objAdmins.Function = "Admins.Update";

                return Process(objAdmins);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public string UpdateStatus(Admins objAdmins)
        {
            try
            {
                objAdmins.Procedure = "RXP_User";
                objAdmins.Function = "Admins.UpdateStatus";

                return Process(objAdmins);
            }
            catch (Exception ex)
            {
                if (ex is System.SystemException)
                {
                    throw ex;
                }
                else
                {
                    throw ex;
                }
            }
        }
        /// <summary>
        /// Runs RXP_GetData with Function "Admins.Username" and no argument through ProcessValue0,
        /// returning the first table.
        /// </summary>
        public DataTable GetUsername()
        {
            try
            {
                DB objDB = new DB();
                objDB.Procedure = "RXP_GetData";
                objDB.Function = "Admins.Username";
                return objDB.ProcessValue0().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Reads through RXP_GetProductData, whereas GetUsername and ListCombo use RXP_GetData. All
        /// three pass no argument.
        /// </summary>
        public DataTable List()
        {
            try
            {
                DB objDB = new DB();
                objDB.Procedure = "RXP_GetProductData";
                objDB.Function = "Admins.List";
                return objDB.ProcessValue0().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public DataTable ListCombo()
        {
            try
            {
                DB objDB = new DB();
                objDB.Procedure = "RXP_GetData";
                objDB.Function = "Admins.ListCombo";
                return objDB.ProcessValue0().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public long GetMyPermissions()
        {
            Procedure = "RXP_User";
            Function = "Admins.GetMyPermissionOnRecID";

            try
            {
                SqlCommand objCmd = DBAccess.GetCommand(Procedure);
                objCmd.CommandType = CommandType.StoredProcedure;

                objCmd.Parameters.Add("@RecordID", SqlDbType.BigInt).Value = this.RecordID;
                objCmd.Parameters.Add("@func", SqlDbType.VarChar).Value = Function;
                objCmd.Parameters.Add("@ErrorCode", SqlDbType.BigInt).Value = 0;
                objCmd.Parameters["@ErrorCode"].Direction = ParameterDirection.Output;
                // This empty table is replaced by the one DB.GetData returns on the next line.
                DataTable dt = new DataTable();
                dt = DB.GetData(objCmd);
                objCmd.Connection.Close();

                // Exactly one row yields its first column as a long; for example, a cell holding 5
                // returns 5. No row, or more than one row, returns 0.
                if (dt.Rows.Count == 1)
                {
                    // A null cell gives empty text, which Convert.ToInt64 rejects with
                    // FormatException, and the catch passes that on.
                    return Convert.ToInt64(dt.Rows[0][0].ToString());
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public long GetMyPreferences()
        {
            Procedure = "RXP_User";
            Function = "Admins.GetMyPreferencesOnRecID";

            try
            {
                SqlCommand objCmd = DBAccess.GetCommand(Procedure);
                objCmd.CommandType = CommandType.StoredProcedure;

                objCmd.Parameters.Add("@RecordID", SqlDbType.BigInt).Value = this.RecordID;
                objCmd.Parameters.Add("@func", SqlDbType.VarChar).Value = Function;
                objCmd.Parameters.Add("@ErrorCode", SqlDbType.BigInt).Value = 0;
                objCmd.Parameters["@ErrorCode"].Direction = ParameterDirection.Output;
                DataTable dt = new DataTable();
                dt = DB.GetData(objCmd);
                objCmd.Connection.Close();

                if (dt.Rows.Count == 1)
                {
                    return Convert.ToInt64(dt.Rows[0][0].ToString());
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Passes the name as argument1 to RXP_GetData with Function "Admins.Search" through
        /// ProcessValue1 and returns the first table.
        /// </summary>
        public DataTable Search(String uname)
        {
            DB objDB = new DB();
            try
            {
                objDB.Procedure = "RXP_GetData";
                objDB.Function = "Admins.Search";
                objDB.argument1 = uname;
                return objDB.ProcessValue1().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
