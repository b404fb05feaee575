using System.Configuration;
using System.Data.SqlClient;

namespace GARLADOR.DAL
{
    /// <summary>
    /// Opens connections to the program's database. The connection string is the DSN entry of the
    /// program's configuration, kept encoded there and passed through ClsGeneral.DecodePassword
    /// like the program's other readers of DSN.
    /// </summary>
    public class ConnManager
    {
        public static string ConnectionString
        {
            get { return ClsGeneral.DecodePassword(ConfigurationManager.ConnectionStrings["DSN"].ConnectionString); }
        }

        /// <summary>
        /// A new, open connection. The callers own it: they start transactions on it and close it.
        /// </summary>
        public SqlConnection OpenDBConnection
        {
            get
            {
                SqlConnection con = new SqlConnection(ConnectionString);
                con.Open();
                return con;
            }
        }
    }
}
