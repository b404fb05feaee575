using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using GARLADOR.BLL;

namespace GARLADOR
{
    /// <summary>
    /// Helpers shared by the business classes, the session values and the screens.
    /// </summary>
    public static partial class ClsGeneral
    {
        /// <summary>
        /// The business date picked at login; new records are stamped with it.
        /// </summary>
        public static DateTime CurrentDateTime { get; set; } = DateTime.Now;

        /// <summary>
        /// The database server's date and time.
        /// </summary>
        public static DateTime ServerDate()
        {
            return Convert.ToDateTime(DB.GetData("select getdate()").Rows[0][0]);
        }

        /// <summary>
        /// The database backup of Daily Backup and the end of day: BACKUP DATABASE of the
        /// program's database into a file in the folder given (GlobalVariables.DataBaseBackupPath),
        /// named after the database and the time, e.g. GARLADOR_20261214_183000.bak. The folder is
        /// made here and the server writes the file, so the path is one that both see (the
        /// settings point at this machine). Returns the file's path.
        /// </summary>
        public static string BackupDatabase(string folder)
        {
            using (System.Data.SqlClient.SqlConnection con = new DAL.ConnManager().OpenDBConnection)
            using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("BACKUP DATABASE @db TO DISK = @path", con))
            {
                string file = System.IO.Path.Combine(folder, con.Database + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".bak");
                System.IO.Directory.CreateDirectory(folder);
                cmd.CommandTimeout = 0;
                cmd.Parameters.AddWithValue("@db", con.Database);
                cmd.Parameters.AddWithValue("@path", file);
                cmd.ExecuteNonQuery();
                return file;
            }
        }

        public static bool IsNumeric(this string value)
        {
            double number;
            return double.TryParse(value, out number);
        }

        public static bool IsNonZeroNumeric(this string value)
        {
            double number;
            return double.TryParse(value, out number) && number != 0;
        }

        public static bool IsValidateDate(string value)
        {
            DateTime date;
            return DateTime.TryParse(value, out date);
        }

        /// <summary>
        /// An expiry month typed as 1 to 12 comes back as two digits ("5" gives "05"); anything
        /// else comes back empty.
        /// </summary>
        public static string validateExPMonth(string month)
        {
            int value;
            if (int.TryParse(month, out value) && value >= 1 && value <= 12)
                return value.ToString("00");
            return "";
        }

        /// <summary>
        /// A number of 18 digits that starts with a non-zero digit, new on every call.
        /// </summary>
        public static long GenerateUniqueIntegerID()
        {
            long random = BitConverter.ToInt64(Guid.NewGuid().ToByteArray(), 0) & long.MaxValue;
            return 100000000000000000L + random % 900000000000000000L;
        }

        public static string GenerateUniqueStringId()
        {
            return Guid.NewGuid().ToString("N").ToUpper();
        }

        /// <summary>
        /// Encodes a stored secret or a statement sent to the web service as Base64 text;
        /// DecodePassword turns it back.
        /// </summary>
        public static string EncodePassword(string value)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(value));
        }

        public static string DecodePassword(string value)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(value));
        }

        /// <summary>
        /// The table for a grid with a tick box in front of each row: adds to it a first column
        /// "Select" whose boxes are all ticked or all clear, as Select says, and returns it.
        /// </summary>
        public static DataTable modifyTable(DataTable dt, bool Select)
        {
            if (!dt.Columns.Contains("Select"))
            {
                DataColumn column = dt.Columns.Add("Select", typeof(bool));
                column.DefaultValue = Select;
                column.SetOrdinal(0);
                foreach (DataRow row in dt.Rows)
                    row["Select"] = Select;
            }
            return dt;
        }

        /// <summary>
        /// The salt names of a drug (its ItemSaltCode holds Item_SaltMaster ids joined by '+'),
        /// joined by " + ".
        /// </summary>
        public static string GetSaltCode(string DrugID)
        {
            return string.Join(" + ", GetSalts(DrugID).Select(salt => salt[0]));
        }

        /// <summary>
        /// The salt names of a drug with the strength of each, e.g. "PARACETAMOL 500MG + CAFFEINE 30MG".
        /// </summary>
        public static string GetSaltCodeString(string DrugID)
        {
            return string.Join(" + ", GetSalts(DrugID).Select(salt => (salt[0] + " " + salt[1]).Trim()));
        }

        private static string[][] GetSalts(string DrugID)
        {
            DataTable dt;
            using (SqlConnection con = new DAL.ConnManager().OpenDBConnection)
            using (SqlCommand cmd = new SqlCommand("select isnull(ItemSaltCode,'') ItemSaltCode,isnull(ItemSaltStrength,'') ItemSaltStrength from rx_drug where ItemNumber=@ItemNumber", con))
            {
                cmd.Parameters.AddWithValue("@ItemNumber", DrugID);
                dt = DB.GetData(cmd);
            }
            if (dt.Rows.Count == 0)
                return new string[0][];
            string[] codes = dt.Rows[0]["ItemSaltCode"].ToString().Split('+');
            string[] strengths = dt.Rows[0]["ItemSaltStrength"].ToString().Split('+');
            return codes.Select((code, i) => new { code = code.Trim(), strength = i < strengths.Length ? strengths[i].Trim() : "" })
                .Where(salt => salt.code != "" && salt.code != "0")
                .Select(salt => new[] { GetSaltName(salt.code), salt.strength })
                .Where(salt => salt[0] != "").ToArray();
        }

        private static string GetSaltName(string SaltCode)
        {
            DataTable dt;
            using (SqlConnection con = new DAL.ConnManager().OpenDBConnection)
            using (SqlCommand cmd = new SqlCommand("select SaltName from Item_SaltMaster where RecordID=@RecordID", con))
            {
                cmd.Parameters.AddWithValue("@RecordID", SaltCode);
                dt = DB.GetData(cmd);
            }
            return dt.Rows.Count > 0 ? dt.Rows[0]["SaltName"].ToString().Trim() : "";
        }

        /// <summary>
        /// Called by the drug file after RXP_Drug has added or updated the drug, beside
        /// RefreshRecordID. The row is already written, the quantity typed on Add included, and the
        /// stock screens bring the quantity up to date themselves (RXP_UpdateQTYInHand), so it does
        /// nothing.
        /// </summary>
        public static void UpdateDrugTable(string DrugID)
        {
        }

        /// <summary>
        /// Called after a drug ("DRUG") or a doctor ("PRES") is saved. The program keeps no copy of
        /// those records apart from the database, and no caller or neighbour shows what else it
        /// should refresh, so it does nothing.
        /// </summary>
        public static void RefreshRecordID(string RecordID, string Type)
        {
        }

        /// <summary>
        /// No SMS gateway is part of this program: the message is not sent, Status stays false and
        /// the text returned says so.
        /// </summary>
        public static string SendSMS(string MobileNo, string Name, string Message, ref bool Status)
        {
            Status = false;
            return "SMS could not be sent to " + MobileNo + ": no SMS gateway is set up.";
        }
    }
}
