/*
 * Keeps process-wide state as public static members: pharmacy and store details, printer names,
 * feature flags, query text, last-search values and current selections. Any code can read or write
 * these members without locking, and every caller sees the same value. Reading CurrentDate goes
 * through GetServerDateTime, which takes the time from ClsGeneral and refreshes _CurrentDate as a
 * side effect. GetDataField and SearchDataField read single values from a DataTable and return a
 * fallback when the table is null or has no rows.
 */
using System;
using System.Linq;
using System.Data;
using GARLADOR.BLL;
using GARLADOR;


namespace GlobalData
{
    public class GlobalVariables
    {

        #region Report Variables
        public static string ReportPrinterTray;
        public static string BarcodeLabelPrinterTray;
        
        #endregion

        public static string SupplierQuery;
        public static string ManufactureQuery;
        public static string CustomerQuery;
        public static string DoctorQuery;
        public static string DrugQuery;
        public static string DrugSearchQuery;
        public static string DrugAdvancedSearchQuery;
        public static string DrugPurchaseQuery;
        public static string DrugSalesQuery;
        public static string DrugExchangeQuery;
        

        #region Global Vars : Session Variable


        /// <summary>
        /// Resolved once, when the class is first touched; if the system has no time zone with this
        /// id, FindSystemTimeZoneById throws and the class cannot be initialized.
        /// </summary>
        private static TimeZoneInfo INDIAN_ZONE = TimeZoneInfo.FindSystemTimeZoneById("India Standard Time");
        
        /// <summary>
        /// Starts as the local machine clock at class initialization; each read of CurrentDate
        /// replaces it with the server time through GetServerDateTime.
        /// </summary>
        public static DateTime _CurrentDate = DateTime.Now;
        public static DateTime CurrentDate
        {
            get
            {
                // All parts come from one server read, and milliseconds are dropped, so
                // 10:15:30.750 becomes 10:15:30.
                DateTime serverNow = GetServerDateTime();
                return new DateTime(serverNow.Year, serverNow.Month, 
                    serverNow.Day, serverNow.Hour, serverNow.Minute, serverNow.Second);
            }
            // The getter never reads _CurrentDate, so a value assigned here does not change what
            // CurrentDate returns; it is visible only through _CurrentDate until the next read
            // overwrites it.
            set
            {
                _CurrentDate = value;
            }
        }

        public static DateTime LastBatchOpenDate { get; set; }

        public static string PharmacyName { get; set; }
        public static string PharmacyHeaderInfo { get; set; }

        public static string PhStoreID { get; set; }
        public static string PhGroupName { get; set; }
        public static string PhStoreName { get; set; }
        public static string PhUnitLocation { get; set; }
        public static string PhAddress { get; set; }
        public static string PhCity { get; set; }
        public static string PhState { get; set; }
        public static string PhStateRID { get; set; }
        public static string PhZip { get; set; }
        public static string PhEmail { get; set; }

        public static string PhOfficePhone { get; set; }
        public static string PhTelephone { get; set; }
        public static string PhTINNo { get; set; }


        public static string PhDLNo { get; set; }

        public static string Pharmacist { get; set; }

        public static string ComputerName { get; set; }
        public static string ComputerID { get; set; }

        public static string RPHRecordID { get; set; }
        public static string RPHName { get; set; }
        public static string RPHInitial { get; set; }
        public static string RPHAccNumber { get; set; }

        public static long iRecord { get; set; }
        public static string PatientRID { get; set; }
        public static string PatientName { get; set; }
        public static string PrescriberRID { get; set; }
        public static string DoctorName { get; set; }
        public static string DrugRID { get; set; }
        public static string DrugName { get; set; }
        public static string DiscGrpId { get; set; }
        public static string NoOfBillPrint { get; set; }
        public static string ReportPrinter { get; set; }
        public static string BarcodeLabelPrinter { get; set; }
        public static string BillReceiptPrinter { get; set; }

        public static string LineDisplayPort { get; set; }
        public static string FooterBillMessage { get; set; }
        public static string BusinessCardMessage { get; set; }
        public static string PurchaseBillAdjustment { get; set; }

        public static bool ChargeAccMgmt { get; set; }
        public static bool VendorAccMgmt { get; set; }
        public static bool CSMS { get; set; }
        public static bool OrderOnWeb { get; set; }
        public static bool InterStore { get; set; }
        public static bool IsDrugOnWeb { get; set; }

        public static bool IsScannedSaved { get; set; }

        public static string SaveScanRxPath { get; set; }
        public static string BarcodededRxPath { get; set; }

        public static string DataBaseBackupPath { get; set; }

        public static string DBBackupWarning { get; set; }

        public static string ShowGPMsg { get; set; }

        public static string CalculateMRP { get; set; }
        public static string CounterSaleDiscSetting { get; set; }
        public static string AmountBasedDiscountStruc { get; set; }
        public static string NonCounterSaleDiscSetting { get; set; }
        public static string MinimumAmtForCounterSale { get; set; }
        public static string MinimumAmtForNonCounterSale { get; set; }

        #endregion
        
        public static DataTable DTRxMaster;
        public static string LastSearchDrugName { get; set; }
        public static string LastSearchFilter { get; set; }


        #region Other Varibales

        public static bool ControlRemoved { get; set; }
        

        public static bool IsSelectAdded { get; set; }
        
        #endregion

        public static string WebServiceUsername { get; set; }
        public static string WebServicePassword { get; set; }

        public static string WCFHOST { get; set; }
        public static string WCFPort { get; set; }

        public static string PharmacyUnitName = "";


        public static string VendorID = "";
        public static string VendorName = "";
        public static string ManufID = "";
        public static string ManufName = "";

        public static decimal TotalAmountForPay { get; set; }

        public static string ItemDiscount { get; set; }

        public static string DrugSearchSuggestion = "";

        public static string ApplicationFolderName = "";

        /// <summary>
        /// Returns the named column of row rowindex, trimmed, so a cell of "  ABC " gives "ABC". A
        /// database null comes back as DBNull rather than null, and its ToString is empty, so it
        /// also yields "". A null or empty table gives string.Empty, but a row index past the end
        /// or an unknown column name still throws.
        /// </summary>
        public static string GetDataField(DataTable Dt, string Field, int rowindex)
        {
            if (Dt != null && Dt.Rows.Count > 0)
            {
                return (Dt.Rows[rowindex][Field] == null) ? "" : Dt.Rows[rowindex][Field].ToString().Trim();
                
            }
            else return string.Empty;
        }

        /// <summary>
        /// Reads ClsGeneral.CurrentDateTime twice: the first read is stored in _CurrentDate and the
        /// second is returned.
        /// </summary>
        public static DateTime GetServerDateTime()
        {
            _CurrentDate = ClsGeneral.CurrentDateTime;
            return ClsGeneral.CurrentDateTime;
        }
        /// <summary>
        /// Returns the trimmed FSearch column of the first row whose FieldFor column equals FValue,
        /// or DefaultValue when the table is null, empty or has no match. A DBNull in FSearch
        /// returns "" rather than DefaultValue. FieldFor must name an existing column, because its
        /// DataType is read without a null check.
        /// </summary>
        public static string SearchDataField(DataTable Dt, string FieldFor, string FValue, string FSearch, string DefaultValue)
        {
            if (Dt != null && Dt.Rows.Count > 0)
            {
                DataRow[] SearchedRow;
                // FieldFor.GetType() is always string, so this checks whether the key column holds
                // strings, which decides whether the value is quoted in the filter.
                if (Dt.Columns[FieldFor].DataType.Equals(FieldFor.GetType())) 
                {
                    // Doubling single quotes keeps the literal closed: O'Neil becomes
                    // Name='O''Neil'. A null FValue concatenates as nothing, giving Name='' and
                    // matching empty strings.
                    string escapedValue = FValue == null ? FValue : FValue.Replace("'", "''");
                    SearchedRow = Dt.Select(FieldFor + "='" + escapedValue + "'");
                }
                else 
                {
                    // Non-string columns take the value unquoted, as in ID=42; a null or empty
                    // FValue leaves the expression as ID=, which Select rejects.
                    SearchedRow = Dt.Select(FieldFor + "=" + FValue);
                }

                if (SearchedRow != null && SearchedRow.Length != 0)
                {
                    // When several rows share the key, only the first match is used.
                    return (SearchedRow[0][FSearch] == null) ? DefaultValue : SearchedRow[0][FSearch].ToString().Trim();
                }
                else
                {
                    return DefaultValue;
                }
            }
            else return DefaultValue;
        }

        public static int GrdRowIndex { get; set; }
    }
}
