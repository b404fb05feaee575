using System;
using System.Data;
using System.Data.SqlClient;
using GARLADOR.DAL;

namespace GARLADOR.BLL
{
    /// <summary>
    /// The program's way into the database. An instance runs Procedure as a stored procedure with
    /// @func set to Function (when Function is set) and @argument1 to @argument6 for each argument
    /// that is set; the static members run a prepared command, inline T-SQL or a procedure by name.
    /// </summary>
    public class DB
    {
        public string Procedure { get; set; }
        public string Function { get; set; }
        public object argument1 { get; set; }
        public object argument2 { get; set; }
        public object argument3 { get; set; }
        public object argument4 { get; set; }
        public object argument5 { get; set; }
        public object argument6 { get; set; }

        /// <summary>
        /// The business date picked at login; Login hands it on to ClsGeneral.CurrentDateTime.
        /// </summary>
        public static DateTime CurrentDateTime { get; set; }

        public DataSet ProcessValue0() { return Run(); }
        public DataSet ProcessValue1() { return Run(); }
        public DataSet ProcessValue2() { return Run(); }
        public DataSet ProcessValue6() { return Run(); }
        public DataSet ProcessValue11() { return Run(); }

        public DataSet ProcessValue10(string value)
        {
            argument1 = value;
            return Run();
        }

        public DataSet ProcessInventoryDiscount(string DrugName, string VendorID)
        {
            argument1 = DrugName;
            argument2 = VendorID;
            return Run();
        }

        public DataSet ProcessInventoryQuantity(string DrugName)
        {
            argument1 = DrugName;
            return Run();
        }

        public DataSet ProcessInventoryQuan(string DrugName)
        {
            argument1 = DrugName;
            return Run();
        }

        public DataSet ProcessReOrderQty(string FromDate, string ToDate)
        {
            argument1 = FromDate;
            argument2 = ToDate;
            return Run();
        }

        public DataSet ProcessGetEsignList(DB objDB, string DynamicQuery)
        {
            objDB.argument1 = DynamicQuery;
            return objDB.Run();
        }

        /// <summary>
        /// Records an entry and returns the procedure's @ErrorCode.
        /// </summary>
        public string ProcessTTransaction(string RefID, string Desc, string CreatedBy)
        {
            argument1 = RefID;
            argument2 = Desc;
            argument3 = CreatedBy;
            SqlCommand cmd = GetCommand();
            cmd.Parameters.Add("@ErrorCode", SqlDbType.BigInt).Direction = ParameterDirection.Output;
            string result = Process(cmd);
            cmd.Connection.Close();
            return result;
        }

        /// <summary>
        /// The RX_User row whose RecordID and stored password match, through RXP_GetUserData.
        /// </summary>
        public DataSet GetUserData(string UserID, string Password)
        {
            Procedure = "RXP_GetUserData";
            argument1 = UserID;
            argument2 = Password;
            return Run();
        }

        private SqlCommand GetCommand()
        {
            SqlCommand cmd = DBAccess.GetCommand(Procedure);
            cmd.CommandType = CommandType.StoredProcedure;
            if (Function != null)
                cmd.Parameters.AddWithValue("@func", Function);
            object[] arguments = { argument1, argument2, argument3, argument4, argument5, argument6 };
            for (int i = 0; i < arguments.Length; i++)
            {
                if (arguments[i] != null)
                    cmd.Parameters.AddWithValue("@argument" + (i + 1), arguments[i]);
            }
            return cmd;
        }

        private DataSet Run()
        {
            SqlCommand cmd = GetCommand();
            try
            {
                return DBAccess.GetDataset(cmd);
            }
            finally
            {
                cmd.Connection.Close();
            }
        }

        /// <summary>
        /// Runs a prepared command on the connection and transaction the caller gave it, and returns
        /// its first result set (an empty table when it gives none). The connection stays open, so
        /// the caller can read output parameters and commit.
        /// </summary>
        public static DataTable GetData(SqlCommand cmd)
        {
            DataSet ds = DBAccess.GetDataset(cmd);
            return ds.Tables.Count > 0 ? ds.Tables[0] : new DataTable();
        }

        /// <summary>
        /// Runs inline T-SQL (a query, a change or a batch) and returns its first result set.
        /// </summary>
        public static DataTable GetData(string sql)
        {
            return GetData(sql, ConnManager.ConnectionString);
        }

        /// <summary>
        /// Runs inline T-SQL on the database that the connection string names.
        /// </summary>
        public static DataTable GetData(string sql, string ConnectionString)
        {
            using (SqlConnection con = new SqlConnection(ConnectionString))
            using (SqlCommand cmd = new SqlCommand(sql, con))
            {
                con.Open();
                return GetData(cmd);
            }
        }

        /// <summary>
        /// Runs a stored procedure with name/value pairs, e.g. ("RXP_UpdateQTYInHand", "@DrugID", id).
        /// A pair with an empty name is not sent.
        /// </summary>
        public static DataTable GetData(string Procedure, params object[] NameValues)
        {
            using (SqlConnection con = new SqlConnection(ConnManager.ConnectionString))
            using (SqlCommand cmd = new SqlCommand(Procedure, con))
            {
                cmd.CommandType = CommandType.StoredProcedure;
                for (int i = 0; i + 1 < NameValues.Length; i += 2)
                {
                    if (Convert.ToString(NameValues[i]) != "")
                        cmd.Parameters.AddWithValue(NameValues[i].ToString(), NameValues[i + 1] ?? DBNull.Value);
                }
                con.Open();
                return GetData(cmd);
            }
        }

        /// <summary>
        /// Runs a prepared command and returns its @ErrorCode output as text ("" when it has none).
        /// </summary>
        public static string Process(SqlCommand cmd)
        {
            cmd.ExecuteNonQuery();
            return cmd.Parameters.Contains("@ErrorCode") ? Convert.ToString(cmd.Parameters["@ErrorCode"].Value) : "";
        }

        public static string SetData(SqlCommand cmd)
        {
            return Process(cmd);
        }
    }
}
