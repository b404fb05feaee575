/*
 * Prescriber holds a doctor's fields and passes them to the stored procedure RXP_Prescriber, whose
 * @func value picks the operation: add, update, search, get by id or list. Each public method sets
 * Function and goes through the private Process. Process takes a fresh open connection from
 * DBAccess.GetCommand, runs the command through DB.GetData, closes the connection and then reads
 * the @ErrorCode output. Add and update send the caller's filled record. Search, get and list send
 * a new, empty Prescriber, so only the function, the id and the search text carry values.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using GARLADOR.DAL;

namespace GARLADOR.BLL
{
    /// <summary>
    /// A doctor record. Every operation goes through the stored procedure RXP_Prescriber, and the
    /// Function string picks the operation inside it.
    /// </summary>
    public class Prescriber
    {
        public string Function { get; set; }

        public long RecordId { get; set; }
        public string DoctorName { get; set; }
        public string DoctorAccNo { get; set; }
        public string ClinicName { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string OfficePhone { get; set; }
        public string ResidencePhone { get; set; }
        public string Mob1 { get; set; }
        public string Mob2 { get; set; }
        public string EmailID { get; set; }
        public string Remark { get; set; }
        public string Status { get; set; }
        public string Createdby { get; set; }
        public string Modifiedby { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime ModifiedDate { get; set; }

        /// <summary>
        /// Sends every field with the given Function and search text. Returns the first result table
        /// and the procedure's @ErrorCode in ErrorCode.
        /// </summary>
        private DataTable Process(Prescriber objPrescriber, string SearchText, out string ErrorCode)
        {
            try
            {
                // The command owns a new open connection that no one else holds, and this method
                // closes it once the table is read.
                SqlCommand objCmd = DBAccess.GetCommand("RXP_Prescriber");
                objCmd.CommandType = CommandType.StoredProcedure;

                objCmd.Parameters.Add("@RecordID", SqlDbType.BigInt).Value = objPrescriber.RecordId;
                objCmd.Parameters.Add("@DoctorName", SqlDbType.VarChar).Value = objPrescriber.DoctorName;
                objCmd.Parameters.Add("@DoctorAccNo", SqlDbType.VarChar).Value = objPrescriber.DoctorAccNo;
                objCmd.Parameters.Add("@ClinicName", SqlDbType.VarChar).Value = objPrescriber.ClinicName;
                objCmd.Parameters.Add("@Address", SqlDbType.VarChar).Value = objPrescriber.Address;
                objCmd.Parameters.Add("@City", SqlDbType.VarChar).Value = objPrescriber.City;
                objCmd.Parameters.Add("@State", SqlDbType.VarChar).Value = objPrescriber.State;
                objCmd.Parameters.Add("@Zip", SqlDbType.VarChar).Value = objPrescriber.Zip;
                objCmd.Parameters.Add("@OfficePhone", SqlDbType.VarChar).Value = objPrescriber.OfficePhone;
                objCmd.Parameters.Add("@ResidencePhone", SqlDbType.VarChar).Value = objPrescriber.ResidencePhone;
                objCmd.Parameters.Add("@Mob1", SqlDbType.VarChar).Value = objPrescriber.Mob1;
                objCmd.Parameters.Add("@Mob2", SqlDbType.VarChar).Value = objPrescriber.Mob2;
                objCmd.Parameters.Add("@EmailID", SqlDbType.VarChar).Value = objPrescriber.EmailID;
                objCmd.Parameters.Add("@Remark", SqlDbType.VarChar).Value = objPrescriber.Remark;
                objCmd.Parameters.Add("@Status", SqlDbType.VarChar).Value = objPrescriber.Status;
                objCmd.Parameters.Add("@Createdby", SqlDbType.VarChar).Value = objPrescriber.Createdby;
                objCmd.Parameters.Add("@Modifiedby", SqlDbType.VarChar).Value = objPrescriber.Modifiedby;
                // Unset dates are sent as NULL: DateTime.MinValue lies below the SQL Server range.
                objCmd.Parameters.Add("@CreatedDate", SqlDbType.DateTime).Value = objPrescriber.CreatedDate == DateTime.MinValue ? (object)DBNull.Value : objPrescriber.CreatedDate;
                objCmd.Parameters.Add("@ModifiedDate", SqlDbType.DateTime).Value = objPrescriber.ModifiedDate == DateTime.MinValue ? (object)DBNull.Value : objPrescriber.ModifiedDate;
                objCmd.Parameters.Add("@SearchText", SqlDbType.VarChar).Value = SearchText;
                objCmd.Parameters.Add("@func", SqlDbType.VarChar).Value = objPrescriber.Function;
                // The starting 0 is replaced by whatever the procedure assigns to @ErrorCode.
                objCmd.Parameters.Add("@ErrorCode", SqlDbType.BigInt).Value = 0;
                objCmd.Parameters["@ErrorCode"].Direction = ParameterDirection.Output;

                // DB.GetData leaves the connection open. The output value is filled in by the time
                // the result set has been read, so reading it after the close still sees it.
                DataTable dt = DB.GetData(objCmd);
                objCmd.Connection.Close();
                // If the procedure leaves @ErrorCode NULL, the value is DBNull, whose text is "",
                // so callers get an empty code rather than an exception.
                ErrorCode = objCmd.Parameters["@ErrorCode"].Value.ToString();
                return dt;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Shorthand for calls that need only the operation and the search text. The error code is
        /// read but thrown away.
        /// </summary>
        private DataTable Process(string Function, string SearchText)
        {
            string ErrorCode;
            return Process(new Prescriber { Function = Function }, SearchText, out ErrorCode);
        }

        /// <summary>
        /// Adds the doctor and returns the procedure's @ErrorCode; RecordId receives the new id that
        /// the procedure returns in the first cell.
        /// </summary>
        public string AddPrescriber(Prescriber objPrescriber, ref long RecordId)
        {
            string ErrorCode;
            objPrescriber.Function = "Prescriber.Add";
            DataTable dt = Process(objPrescriber, null, out ErrorCode);
            // The procedure must return at least one row, and the new id must sit in its first
            // cell. An empty result makes Rows[0] throw before ErrorCode is returned.
            RecordId = Convert.ToInt64(dt.Rows[0][0]);
            return ErrorCode;
        }

        public string UpdatePrescriber(Prescriber objPrescriber)
        {
            string ErrorCode;
            objPrescriber.Function = "Prescriber.Update";
            // The result table is ignored. Only the procedure's code tells the caller whether the
            // update took.
            Process(objPrescriber, null, out ErrorCode);
            return ErrorCode;
        }

        /// <summary>
        /// Doctors whose id, name or account number match the text; an empty text lists them all.
        /// </summary>
        public DataTable Search(string SearchText)
        {
            // The text goes to @SearchText. A null or empty text is left to the procedure, which
            // lists every doctor.
            return Process("Prescriber.Search", SearchText);
        }

        public DataTable GetId(long RecordId)
        {
            // Only RecordId and Function are set, and the error code is dropped, so a missing id
            // shows up only as an empty table.
            return Process(new Prescriber { Function = "Prescriber.GetID", RecordId = RecordId }, null, out string ErrorCode);
        }

        public DataTable List()
        {
            // No search text is sent, so the procedure's list branch decides which doctors come
            // back.
            return Process("Prescriber.List", null);
        }
    }
}
