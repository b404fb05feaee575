using System;
using System.Data;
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
            DataTable table = dt;
            if (!table.Columns.Contains("Select"))
            {
                DataColumn column = table.Columns.Add("Select", typeof(bool));
                column.DefaultValue = Select;
                column.SetOrdinal(0);
                foreach (DataRow row in table.Rows)
                    row["Select"] = Select;
            }
            return table;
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
            DataTable dt = DB.GetData("select isnull(ItemSaltCode,'') ItemSaltCode,isnull(ItemSaltStrength,'') ItemSaltStrength from rx_drug where ItemNumber='" + DrugID.Replace("'", "''") + "'");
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
            DataTable dt = DB.GetData("select SaltName from Item_SaltMaster where RecordID='" + SaltCode.Replace("'", "''") + "'");
            return dt.Rows.Count > 0 ? dt.Rows[0]["SaltName"].ToString().Trim() : "";
        }

        /// <summary>
        /// Brings the drug's quantity on hand in RX_Drug up to date with its inventory movements.
        /// </summary>
        public static void UpdateDrugTable(string DrugID)
        {
            DB.GetData("RXP_UpdateQTYInHand", "@DrugID", DrugID);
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
