using System;
using System.Data;
using System.IO;

namespace GARLADOR.DAL
{
    /// <summary>
    /// Writes errors to ErrorLog.txt beside the program, one line each.
    /// </summary>
    public static class Errorlog
    {
        public static string LogFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ErrorLog.txt");

        /// <summary>
        /// The exception's message and stack trace as a one-row table named Error.
        /// </summary>
        public static DataSet CreateDS(Exception ex)
        {
            DataSet ds = new DataSet();
            DataTable dt = ds.Tables.Add("Error");
            dt.Columns.Add("ErrorMessage");
            dt.Columns.Add("StackTrace");
            dt.Rows.Add(ex.Message, ex.StackTrace);
            return ds;
        }

        public static void WriteError(string ClassFile, string FunctionName, string ErrorMessage, string StackTrace)
        {
            File.AppendAllText(LogFile, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\t" + ClassFile + "\t" + FunctionName + "\t"
                + ErrorMessage + "\t" + (StackTrace ?? "").Replace(Environment.NewLine, " | ") + Environment.NewLine);
        }
    }
}
