using System.Data;
using System.Data.SqlClient;

namespace GARLADOR.DAL
{
    /// <summary>
    /// Builds commands on an open connection for the business classes.
    /// </summary>
    public static class DBAccess
    {
        /// <summary>
        /// A command for the named procedure on a new open connection. The caller sets
        /// CommandType and the parameters.
        /// </summary>
        public static SqlCommand GetCommand(string Procedure)
        {
            return new SqlCommand(Procedure, new ConnManager().OpenDBConnection);
        }

        /// <summary>
        /// Runs the command and returns every result set it gives.
        /// </summary>
        public static DataSet GetDataset(SqlCommand cmd)
        {
            DataSet ds = new DataSet();
            using (SqlDataAdapter adp = new SqlDataAdapter(cmd))
            {
                adp.Fill(ds);
            }
            return ds;
        }
    }
}
