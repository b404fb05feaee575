/*
 * Carries one code/description lookup record and moves it to and from the database through stored
 * procedures. Add, Update and UpdateStatus stamp the record with the procedure RXP_Master and a
 * function label. They then hand it to Process, which maps each property to a named parameter and
 * returns the string from DB.Process. The read methods each build a DB object, name RXP_GetData
 * with a function label and one or two arguments, and return the first table of the result.
 * GetPatientType instead opens its own connection through ConnManager and fills a table from
 * RXP_GetPatientType.
 */
using System;
using System.Collections.Generic;
using GARLADOR.DAL;
using System.Data.SqlClient;
using System.Data;


namespace GARLADOR.BLL
{
    public class Master
    {
        #region 'Global Variables'

        private string _Proc;
        private string _Func;
        private long _RecordID;
        private string _Type;
        private string _Code;
        private string _Description;
        /// <summary>
        /// Both timestamps are taken once, when the instance is constructed. An object reused for a
        /// later save still carries its construction-time values unless they are reassigned.
        /// </summary>
        private DateTime _Createddate = ClsGeneral.CurrentDateTime;
        private DateTime _Modifieddate = ClsGeneral.CurrentDateTime;
        private string _Status;
        #endregion

        #region 'Properties'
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

        public string Type
        {
            get
            {
                return _Type;
            }
            set
            {
                _Type = value;
            }
        }
        public string Code
        {
            get
            {
                return _Code;
            }
            set
            {
                _Code = value;
            }
        }
        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                _Description = value;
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

        public DateTime Createddate
        {
            get
            {
                return _Createddate;
            }
            set
            {
                _Createddate = value;
            }
        }

        public DateTime Modifieddate
        {
            get
            {
                return _Modifieddate;
            }
            set
            {
                _Modifieddate = value;
            }
        }
        #endregion

        #region 'Functions'

        /// <summary>
        /// Works on the record passed in, not on this instance, so the caller's Procedure must
        /// already name the stored procedure; Add, Update and UpdateStatus set it together with
        /// Function. Every value goes in as a named parameter of a stored procedure call, so the
        /// order in which they are added to the collection does not matter.
        /// </summary>
        public string Process(Master _Master)
        {
            try
            {
                SqlCommand cmd = DBAccess.GetCommand(_Master.Procedure);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@RecordID", SqlDbType.BigInt).Value = _Master.RecordID;
                cmd.Parameters.Add("@Code", SqlDbType.VarChar).Value = _Master.Code;
                cmd.Parameters.Add("@Description", SqlDbType.VarChar).Value = _Master.Description;
                cmd.Parameters.Add("@Type", SqlDbType.VarChar).Value = _Master.Type;
                cmd.Parameters.Add("@Createddate", SqlDbType.DateTime).Value = _Master.Createddate;
                cmd.Parameters.Add("@Modifieddate", SqlDbType.DateTime).Value = _Master.Modifieddate;
                cmd.Parameters.Add("@func", SqlDbType.VarChar).Value = _Master.Function;
                // @ErrorCode starts at 0 and is then switched to an output parameter, so the
                // procedure can write a value back into it when it runs.
                cmd.Parameters.Add("@ErrorCode", SqlDbType.BigInt).Value = 0;
                cmd.Parameters["@ErrorCode"].Direction = ParameterDirection.Output;
                cmd.Parameters.Add("@Status", SqlDbType.VarChar).Value = _Master.Status;
                string result = DB.Process(cmd);
                // The connection comes with the command from DBAccess.GetCommand and is closed
                // here, after DB.Process has returned its result string.
                cmd.Connection.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public string Add(Master _Master)
        {
            try
            {
                // Add, Update and UpdateStatus differ only in the @func label. All three overwrite
                // Procedure and Function on the object passed in, so those values stay set on it
                // after the call.
                _Master.Procedure = "RXP_Master";
                _Master.Function = "Master.Add";
                return Process(_Master);
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }

        public string Update(Master _Master)
        {
            try
            {
                _Master.Procedure = "RXP_Master";
                _Master.Function = "Master.Update";
                return Process(_Master);
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }

        public string UpdateStatus(Master _Master)
        {
            try
            {
                _Master.Procedure = "RXP_Master";
                _Master.Function = "Master.Updatestatus";
                return Process(_Master);
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }

        /// <summary>
        /// Sends Type as argument1 under the Master.List label. Indexing Tables[0] throws
        /// IndexOutOfRangeException when the returned DataSet holds no table.
        /// </summary>
        public DataTable List(string Type)
        {
            try
            {
                DB obj = new DB();
                obj.Procedure = "RXP_GetData";
                obj.Function = "Master.List";
                obj.argument1 = Type;
                return obj.ProcessValue1().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public DataTable GetPatientType()
        {
            // The command is created outside the try block so that the finally block can dispose
            // it and its connection whether filling succeeds or throws.
            SqlCommand cmd = new SqlCommand();
            try
            {
                ConnManager objConn = new ConnManager();
                cmd.Connection = objConn.OpenDBConnection;
                cmd.CommandText = "RXP_GetPatientType";
                // The procedure runs once here through ExecuteNonQuery and runs again when the
                // adapter fills the table from the same command; only the second run supplies the
                // returned rows.
                cmd.ExecuteNonQuery();
                SqlDataAdapter ad = new SqlDataAdapter(cmd);
                DataTable dttbl = new DataTable();
                ad.Fill(dttbl);
                return dttbl;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (cmd.Connection != null)
                    cmd.Connection.Dispose();
                cmd.Dispose();
            }
        }
        /// <summary>
        /// Overload of List that adds Code as a second argument and pairs it with ProcessValue2
        /// under the Master.SearchWithCode label; the argument order is Type, then Code.
        /// </summary>
        public DataTable List(string Type, string Code)
        {
            try
            {
                DB obj = new DB();
                obj.Procedure = "RXP_GetData";
                obj.Function = "Master.SearchWithCode";
                obj.argument1 = Type;
                obj.argument2 = Code;
                return obj.ProcessValue2().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DataTable ListBlank(string Type)
        {
            try
            {
                DB obj = new DB();
                obj.Procedure = "RXP_GetData";
                obj.Function = "Master.ListBlank";
                obj.argument1 = Type;
                return obj.ProcessValue1().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// GetDescription and GetID both pass the record id as text in argument1 and differ only in
        /// the function label sent to RXP_GetData.
        /// </summary>
        public DataTable GetDescription(string recid)
        {
            try
            {
                DB obj = new DB();
                obj.Procedure = "RXP_GetData";
                obj.Function = "Master.GetDescription";
                obj.argument1 = recid;
                return obj.ProcessValue1().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DataTable GetID(string recid)
        {
            try
            {
                DB obj = new DB();
                obj.Procedure = "RXP_GetData";
                obj.Function = "Master.GetID";
                obj.argument1 = recid;
                return obj.ProcessValue1().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Unlike List(Type, Code), this passes Code as argument1 and Type as argument2, so a
        /// caller that swaps the two sends each value to the wrong slot.
        /// </summary>
        public DataTable Search(string Code, string Type)
        {
            try
            {
                DB obj = new DB();
                obj.Procedure = "RXP_GetData";
                obj.Function = "Master.Search";
                obj.argument1 = Code;
                obj.argument2 = Type;
                return obj.ProcessValue2().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Looks a record up by its Code rather than by its id, under the Master.GetRecordID label,
        /// and returns the first result table.
        /// </summary>
        public DataTable GetRecordID(String Code)
        {
            try
            {
                DB obj = new DB();
                obj.Procedure = "RXP_GetData";
                obj.Function = "Master.GetRecordID";
                obj.argument1 = Code;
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
