/*
 * HipaaPrivacy carries one privacy-notice record and saves it through a single stored procedure
 * call. AddHipaaPrivacyDetail and UpdateHipaaPrivacyDetail set the procedure name and a Function
 * key on the object they are given, then call Process on it. Process binds the fields, runs the
 * command through DB.Process and returns that call's string result. HipaaPrivacyList reads through
 * DB with its own key.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using GARLADOR.DAL;

namespace GARLADOR.BLL
{
    public class HipaaPrivacy
    {
        #region Public Properties

        private string _Proc;
        /// <summary>
        /// Name of the procedure
        /// </summary>
        public string Procedure
        {
            get { return _Proc; }
            set { _Proc = value; }
        }

        private string _Func;
        /// <summary>
        /// Name of the function
        /// </summary>
        public string Function
        {
            get { return _Func; }
            set { _Func = value; }
        }

        private Int64 _RecordID;
        /// <summary>
        /// Gets and sets  RecordId
        /// </summary>
        public Int64 RecordId
        {
            get { return _RecordID; }
            set { _RecordID = value; }
        }
        private string _DefaultMsg;
        /// <summary>
        /// Gets and Sets DefaultMsg
        /// </summary>
        public string DefaultMsg
        {
            get { return _DefaultMsg; }
            set { _DefaultMsg = value; }
        }
        private string _CustomMsg;
        /// <summary>
        /// Gets and Sets CustomMsg
        /// </summary>
        public string CustomMsg
        {
            get { return _CustomMsg; }
            set { _CustomMsg = value; }
        }
        private string _Status;
        /// <summary>
        /// Gets and Sets Status
        /// </summary>
        public string Status
        {
            get { return _Status; }
            set { _Status = value; }
        }

        /// <summary>
        /// Both dates default to ClsGeneral.CurrentDateTime when the object is constructed, so a
        /// record saved later still carries its construction time unless the caller sets them.
        /// </summary>
        private DateTime _CreatedDate = ClsGeneral.CurrentDateTime;
        /// <summary>
        /// Gets and sets  createdDate
        /// </summary>
        public DateTime CreatedDate
        {
            get { return _CreatedDate; }
            set { _CreatedDate = value; }
        }

        private DateTime _ModifiedDate = ClsGeneral.CurrentDateTime;
        /// <summary>
        /// Gets and sets ModifiedDate
        /// </summary>
        public DateTime ModifiedDate
        {
            get { return _ModifiedDate; }
            set { _ModifiedDate = value; }
        }

        #endregion Public Properties

        #region Execute procedure
        public string Process(HipaaPrivacy _HipaaPrivacy)
        {
            try
            {
                SqlCommand cmd = DBAccess.GetCommand(_HipaaPrivacy.Procedure);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@RecordID", SqlDbType.BigInt).Value = _HipaaPrivacy.RecordId;
                // Reads the backing fields directly; they hold the same values as the DefaultMsg
                // and CustomMsg properties.
                cmd.Parameters.Add("@DefaultMsg", SqlDbType.VarChar).Value = _HipaaPrivacy._DefaultMsg;
                cmd.Parameters.Add("@CustomMsg", SqlDbType.VarChar).Value = _HipaaPrivacy._CustomMsg;
                cmd.Parameters.Add("@Status", SqlDbType.VarChar).Value = _HipaaPrivacy.Status;
                cmd.Parameters.Add("@CreatedDate", SqlDbType.DateTime).Value = _HipaaPrivacy.CreatedDate;
                cmd.Parameters.Add("@ModifiedDate", SqlDbType.DateTime).Value = _HipaaPrivacy.ModifiedDate;
                cmd.Parameters.Add("@func", SqlDbType.VarChar).Value = _HipaaPrivacy.Function;
                // Output parameter for a code from the procedure; its value is not read here after
                // the call.
                cmd.Parameters.Add("@ErrorCode", SqlDbType.BigInt).Value = 0;
                cmd.Parameters["@ErrorCode"].Direction = ParameterDirection.Output;

                string result = DB.Process(cmd);
                // Closes the connection that DBAccess.GetCommand attached, once DB.Process has
                // returned.
                cmd.Connection.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion Execute procedure

        #region Insert

        /// <summary>
        /// Changes the caller's object by setting "RXP_HipaaPrivacy" and the key
        /// "HipaaPrivacy.Add"; RecordId is still sent, because Process always binds it.
        /// </summary>
        public string AddHipaaPrivacyDetail(HipaaPrivacy _HipaaPrivacy)
        {
            try
            {
                _HipaaPrivacy.Procedure = "RXP_HipaaPrivacy";
                _HipaaPrivacy.Function = "HipaaPrivacy.Add";
                return _HipaaPrivacy.Process(_HipaaPrivacy);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion Insert

        #region Update
        /// <summary>
        /// To update details
        /// </summary>
        /// <returns>Result of the procedure</returns>
        public string UpdateHipaaPrivacyDetail(HipaaPrivacy _HipaaPrivacy)
        {
            // There is no try block here, so exceptions from Process reach the caller directly;
            // only the key "HipaaPrivacy.Update" sets this call apart from the add call.
            _HipaaPrivacy.Procedure = "RXP_HipaaPrivacy";
            _HipaaPrivacy.Function = "HipaaPrivacy.Update";

            return _HipaaPrivacy.Process(_HipaaPrivacy);
        }
        #endregion Update

        #region Search
        /// <summary>
        /// Uses the key "HipaaNotice.List" on the shared "RXP_GetData" procedure and returns the
        /// first table.
        /// </summary>
        public DataTable HipaaPrivacyList()
        {
            try
            {
                DB obj_db = new DB();
                obj_db.Procedure = "RXP_GetData";
                obj_db.Function = "HipaaNotice.List";
                return obj_db.ProcessValue0().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
    }
}
