/*
 * Runs the login window of a WPF app and prepares the shared GlobalData.GlobalVariables settings
 * that later screens read. On load it starts a one-second clock, takes web service credentials
 * from the newest WebServiceLogin row, sets up the user picker, caches Rx_Master, builds the
 * lookup SQL strings and sets the working date from ClsGeneral.ServerDate. On login it works out
 * ComputerName and ComputerID, checks the picked user's RecordID and password through Admins.Auth,
 * and pushes the picked date into shared settings. Admins go straight to MDIParent. Other users
 * first load printer, store, user, batch and pharmacy settings, then get MDIParent or
 * RxPOSOpeningBalence depending on IsDailyBatchClosed. ComputerID must be set before
 * LoadGlobalVariable runs, because its printer query filters on it.
 */
namespace TORLETOR
{
    using GARLADOR;
    using GARLADOR.BLL;
    using GARLADOR.Utils;
    using Microsoft.Win32;
    using System;
    using System.ComponentModel;
    using System.Configuration;
    using System.Data;
    using System.Data.SqlClient;
    using System.IO;
    using System.Management;
    using System.Net;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using System.Windows.Threading;

    public partial class Login : Window
    {

        #region Variable

        /// <summary>
        /// Shared instance used for MsgBox in the login handler's catch and in btnChangeDate_Click.
        /// </summary>
        GARLADOR.Validation objValidation = new GARLADOR.Validation();

        DateTime currentDate;
        DateTime currentTime;
        DataTable RefreshDataTable;
        /// <summary>
        /// btnLogin_Click fills this with the first RX_Pharmacy row. PharmacyInfo declares a local
        /// of the same name, so that method's newest-row query never lands in this field.
        /// </summary>
        DataTable dtPharmacyInfo = new DataTable();
        string tempRefid = "";

        #region Auto Email Sending Variable
        string fileFullPath = "";
        string UserEmail = "";
        string Password = "";
        string fromemail = "";
        string Body = "Password Change";
        #endregion

        bool FlagRefreshCompleted = true;
        #endregion


        /// <summary>
        /// Sets the picker to the local date for now; Login_Load later replaces it with the server
        /// date through GetTechType.
        /// </summary>
        public Login()
        {
            InitializeComponent();
            dtpDate.SelectedDate = DateTime.Now.Date;
        }

        private void RefreshData()
        {
            try
            {

            }
            catch
            {

            }
        }

        private void createTextFile()
        {
        }

        private void LoadOnlineDrug()
        {

        }

        /// <summary>
        /// Ticks on the UI thread through the dispatcher, so it can write the label directly, using
        /// a 24-hour format.
        /// </summary>
        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            //whatever you want your timer to do every second goes here
            lblTime.Content = DateTime.Now.ToString("HH:mm:ss");
            // Asks WPF to run command CanExecute checks again on every tick, so command-bound
            // controls refresh their enabled state even when the user does nothing.
            CommandManager.InvalidateRequerySuggested();
        }

        private void Login_Load(object sender, RoutedEventArgs e)
        {
            try
            {
                // The timer is a local, but once started the dispatcher keeps it running. Its
                // one-second interval drives dispatcherTimer_Tick for the life of the window.
                System.Windows.Threading.DispatcherTimer dispatcherTimer = new System.Windows.Threading.DispatcherTimer();
                dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
                dispatcherTimer.Interval = new TimeSpan(0, 0, 1);
                dispatcherTimer.Start();


                // Takes only the newest row by recordid. If the table is empty, the credentials
                // keep whatever values they already held.
                DataTable dtLogin = DB.GetData("select top 1 * from WebServiceLogin order by recordid desc");
                if (dtLogin.Rows.Count > 0)
                {
                    GlobalData.GlobalVariables.WebServiceUsername = dtLogin.Rows[0]["WebServiceUser"].ToString();
                    GlobalData.GlobalVariables.WebServicePassword = dtLogin.Rows[0]["WebServicePassword"].ToString();
                }

                // Falls back to "AdvancedRx" only when the name is null; an empty string is kept
                // as it is.
                GlobalData.GlobalVariables.PharmacyName = GlobalData.GlobalVariables.PharmacyName == null ? "AdvancedRx" : GlobalData.GlobalVariables.PharmacyName.ToString();

                // Must run before the user can type, because it gives txtUsername the query and
                // the column it searches.
                GetUserName();

                // Caches all of Rx_Master, sorted by type, for later screens before any user logs
                // in.
                GlobalData.GlobalVariables.DTRxMaster = DB.GetData("Select * from  Rx_Master order by [type]");
                // Fills the shared SQL strings here, so they exist before a user logs in,
                // whichever branch the login takes.
                LoadGlobalQuery();
                createTextFile();
                // Fills the label at once in long-time format, so it is not blank before the first
                // tick switches it to HH:mm:ss.
                lblTime.Content = DateTime.Now.ToLongTimeString();
                DefaultSettings();
                // Runs after the date picker exists and replaces the constructor's local date with
                // the server date.
                GetTechType();


                // Puts the cursor in the user box with its text selected, so typing replaces any
                // leftover text.
                txtUsername.TextBox1.Focus();
                txtUsername.TextBox1.SelectAll();

            }
            catch (Exception ex)
            {

                // Any failure above ends the load here, so every later step is skipped. For
                // example, if the Rx_Master query throws, the SQL strings from LoadGlobalQuery are
                // never set.
                MessageBox.Show(ex.Message, "Advanced Rx");
            }


        }

        private void GetTechType()
        {
            // The picker is set first and its Value read back at once, so CurrentDate always
            // matches what the user sees.
            dtpDate.SelectedDate = GARLADOR.ClsGeneral.ServerDate();
            GlobalData.GlobalVariables.CurrentDate = dtpDate.SelectedDate.Value;
        }

        private void GetUserName()
        {
            // The active users to pick from; the picked user's RecordID lands in TextBox1.Tag.
            txtUsername.Query = "select Recordid,upper(ltrim(rtrim(FirstName + ',' + LastName))) as 'User' from RX_User where isnull(status,0)=1 order by FirstName";
            // Searches on the computed 'User' column, built as upper-case "FIRSTNAME,LASTNAME".
            // For example, first name System and last name Admin gives "SYSTEM,ADMIN". The admin
            // tests compare the box text with this same form.
            txtUsername.SearchingMember = "User";
            txtUsername.DirectSearch = true;
        }

        private void PharmacyInfo()
        {
            // Every exception is swallowed by the empty catch. Globals assigned before a failure
            // keep their new values, and the rest keep their old ones.
            try
            {
                // Reads the newest rx_pharmacy row. The isnull calls turn null text into '' and
                // null flags into 0. State comes from the joined rx_master code, while StateID
                // keeps the raw state id.
                DataTable dtPharmacyInfo = DB.GetData("select top 1 isnull(StoreID,'') as 'StoreID',isnull(UnitName,'') as 'UnitName',isnull(GroupName,'') as 'GroupName',isnull(StoreName,'') as 'StoreName',isnull(UnitLocation,'') as 'UnitLocation', isnull(Address,'') as 'Address',isnull(City,'') as 'City',m.code as 'State',isnull(State,'') as 'StateID',isnull(Zip,'') as 'Zip', isnull(Email,'') as 'Email',isnull(OfficePhone,'') as 'OfficePhone',isnull(Telephone,'') as 'Telephone',isnull(TIN_No,'') as 'TIN_No', isnull(DL_No,'') as 'DL_No',isnull(ChargeAccMgmt ,0) as 'ChargeAccMgmt',isnull(VendorAccMgmt ,0) as 'VendorAccMgmt', isnull(IsCSMS ,0) as 'IsCSMS',isnull(IsOrderOnWeb ,0) as 'IsOrderOnWeb',isnull(IsInterStore ,0) as 'IsInterStore',isnull(RPH,'') RPH,isnull(IsDrugOnWeb,'0') as IsDrugOnWeb from rx_pharmacy left outer join rx_master m on m.recordid = rx_pharmacy.state order by rx_pharmacy.recordid desc");

                if (dtPharmacyInfo.Rows.Count > 0)
                {
                    // Joins address, city, state and phone into three lines. For example, A, C, S
                    // and P give "A", "C, S" and "Off.Ph # P". Unlike the fields below, this
                    // header is neither trimmed nor upper-cased.
                    GlobalData.GlobalVariables.PharmacyHeaderInfo = dtPharmacyInfo.Rows[0]["Address"].ToString() + Environment.NewLine + dtPharmacyInfo.Rows[0]["City"].ToString() + ", " + dtPharmacyInfo.Rows[0]["State"].ToString() + Environment.NewLine + "Off.Ph # " + dtPharmacyInfo.Rows[0]["OfficePhone"].ToString();
                    GlobalData.GlobalVariables.PharmacyUnitName = dtPharmacyInfo.Rows[0]["UnitName"].ToString().ToUpper().Trim();
                    // PharmacyName and PhStoreName both come from StoreName. This overwrites the
                    // untrimmed name set in btnLogin_Click with the newest row's trimmed value.
                    GlobalData.GlobalVariables.PharmacyName = dtPharmacyInfo.Rows[0]["StoreName"].ToString().ToUpper().Trim();
                    GlobalData.GlobalVariables.PhStoreID = dtPharmacyInfo.Rows[0]["StoreID"].ToString().Trim();
                    GlobalData.GlobalVariables.PhGroupName = dtPharmacyInfo.Rows[0]["GroupName"].ToString().ToUpper().Trim();
                    GlobalData.GlobalVariables.PhStoreName = dtPharmacyInfo.Rows[0]["StoreName"].ToString().ToUpper().Trim();
                    GlobalData.GlobalVariables.PhUnitLocation = dtPharmacyInfo.Rows[0]["UnitLocation"].ToString().ToUpper().Trim();
                    GlobalData.GlobalVariables.PhAddress = dtPharmacyInfo.Rows[0]["Address"].ToString().ToUpper().Trim();
                    GlobalData.GlobalVariables.PhCity = dtPharmacyInfo.Rows[0]["City"].ToString().ToUpper().Trim();
                    GlobalData.GlobalVariables.PhState = dtPharmacyInfo.Rows[0]["State"].ToString().ToUpper().Trim();
                    GlobalData.GlobalVariables.PhStateRID = dtPharmacyInfo.Rows[0]["StateID"].ToString().Trim();
                    GlobalData.GlobalVariables.PhZip = dtPharmacyInfo.Rows[0]["Zip"].ToString().ToUpper().Trim();
                    GlobalData.GlobalVariables.PhEmail = dtPharmacyInfo.Rows[0]["Email"].ToString().ToUpper().Trim();
                    GlobalData.GlobalVariables.PhOfficePhone = dtPharmacyInfo.Rows[0]["OfficePhone"].ToString().ToUpper().Trim();
                    GlobalData.GlobalVariables.PhTelephone = dtPharmacyInfo.Rows[0]["Telephone"].ToString().ToUpper().Trim();
                    GlobalData.GlobalVariables.PhTINNo = dtPharmacyInfo.Rows[0]["TIN_No"].ToString().Trim();
                    GlobalData.GlobalVariables.PhDLNo = dtPharmacyInfo.Rows[0]["DL_No"].ToString().Trim();
                    GlobalData.GlobalVariables.Pharmacist = dtPharmacyInfo.Rows[0]["RPH"].ToString().Trim(); ;

                    // Each flag becomes true only when the column text is exactly "1". Any other
                    // text, including "0", sets it false.
                    if (dtPharmacyInfo.Rows[0]["ChargeAccMgmt"].ToString().Trim() == "1")
                        GlobalData.GlobalVariables.ChargeAccMgmt = true;
                    else
                        GlobalData.GlobalVariables.ChargeAccMgmt = false;



                    if (dtPharmacyInfo.Rows[0]["VendorAccMgmt"].ToString().Trim() == "1")
                        GlobalData.GlobalVariables.VendorAccMgmt = true;
                    else
                        GlobalData.GlobalVariables.VendorAccMgmt = false;


                    if (dtPharmacyInfo.Rows[0]["IsCSMS"].ToString().Trim() == "1")
                        GlobalData.GlobalVariables.CSMS = true;
                    else
                        GlobalData.GlobalVariables.CSMS = false;


                    if (dtPharmacyInfo.Rows[0]["IsOrderOnWeb"].ToString().Trim() == "1")
                        GlobalData.GlobalVariables.OrderOnWeb = true;
                    else
                        GlobalData.GlobalVariables.OrderOnWeb = false;

                    if (dtPharmacyInfo.Rows[0]["IsInterStore"].ToString().Trim() == "1")
                        GlobalData.GlobalVariables.InterStore = true;
                    else
                        GlobalData.GlobalVariables.InterStore = false;

                    if (dtPharmacyInfo.Rows[0]["IsDrugOnWeb"].ToString().Trim() == "1")
                        GlobalData.GlobalVariables.IsDrugOnWeb = true;
                    else
                        GlobalData.GlobalVariables.IsDrugOnWeb = false;

                }
                else
                {
                    // With no pharmacy row, the flags and text fields are cleared. PhStateRID
                    // becomes "0" rather than empty. OrderOnWeb and InterStore are not touched, so
                    // they keep earlier values.
                    GlobalData.GlobalVariables.IsDrugOnWeb = false;
                    GlobalData.GlobalVariables.CSMS = false;
                    GlobalData.GlobalVariables.VendorAccMgmt = false;
                    GlobalData.GlobalVariables.ChargeAccMgmt = false;
                    GlobalData.GlobalVariables.PharmacyHeaderInfo = "";
                    GlobalData.GlobalVariables.PharmacyName = "";
                    GlobalData.GlobalVariables.PhStoreID = "";
                    GlobalData.GlobalVariables.PhGroupName = "";
                    GlobalData.GlobalVariables.PhStoreName = "";
                    GlobalData.GlobalVariables.PhUnitLocation = "";
                    GlobalData.GlobalVariables.PhAddress = "";
                    GlobalData.GlobalVariables.PhCity = "";
                    GlobalData.GlobalVariables.PhState = "";
                    GlobalData.GlobalVariables.PhStateRID = "0";
                    GlobalData.GlobalVariables.PhZip = "";
                    GlobalData.GlobalVariables.PhEmail = "";
                    GlobalData.GlobalVariables.PhOfficePhone = "";
                    GlobalData.GlobalVariables.PhTelephone = "";
                    GlobalData.GlobalVariables.PhTINNo = "";
                    GlobalData.GlobalVariables.PhDLNo = "";
                    GlobalData.GlobalVariables.Pharmacist = "";
                }
            }
            catch
            { }

        }

        private void LoadGlobalVariable()
        {
            try
            {
                #region Store Printer Setting

                // Picks the printer row for this machine's ComputerID, which btnLogin_Click sets
                // before this runs. A null ID is treated as empty, and single quotes are doubled
                // for the SQL literal, so O'1 becomes 'O''1'.
                DataTable dtStorePrinter = DB.GetData("SELECT * FROM StorePrinterSetting where ComputerID = '" + (GlobalData.GlobalVariables.ComputerID ?? "").Replace("'", "''") + "'");
                if (dtStorePrinter.Rows.Count > 0)
                {
                    GlobalData.GlobalVariables.ReportPrinter = dtStorePrinter.Rows[0]["ReportPrinter"].ToString().Trim();
                    GlobalData.GlobalVariables.BarcodeLabelPrinter = dtStorePrinter.Rows[0]["BarcodeLabelPrinter"].ToString().Trim();
                    GlobalData.GlobalVariables.BillReceiptPrinter = dtStorePrinter.Rows[0]["BillReceiptPrinter"].ToString().Trim();
                    GlobalData.GlobalVariables.ComputerName = dtStorePrinter.Rows[0]["ComputerName"].ToString().ToUpper().Trim();


                    // An empty tray text is stored as an empty string; any other value is trimmed
                    // and kept.
                    if (dtStorePrinter.Rows[0]["BarcodeLabelPrinterTray"].ToString().Trim() != "")
                    {
                        GlobalData.GlobalVariables.BarcodeLabelPrinterTray = dtStorePrinter.Rows[0]["BarcodeLabelPrinterTray"].ToString().Trim();
                    }
                    else
                        GlobalData.GlobalVariables.BarcodeLabelPrinterTray = "";



                    if (dtStorePrinter.Rows[0]["ReportPrinterTray"].ToString().Trim() != "")
                    {
                        GlobalData.GlobalVariables.ReportPrinterTray = dtStorePrinter.Rows[0]["ReportPrinterTray"].ToString().Trim();
                    }
                    else
                        GlobalData.GlobalVariables.ReportPrinterTray = "";

                }
                else
                {
                    GlobalData.GlobalVariables.ReportPrinter = "";
                    GlobalData.GlobalVariables.BarcodeLabelPrinter = "";
                    GlobalData.GlobalVariables.BillReceiptPrinter = "";
                    GlobalData.GlobalVariables.BarcodeLabelPrinterTray = "";
                    GlobalData.GlobalVariables.ReportPrinterTray = "";
                    // With no printer row, the host name is used, or the machine name if that is
                    // blank. Unlike btnLogin_Click, the name is not upper-cased here.
                    GlobalData.GlobalVariables.ComputerName = Dns.GetHostName();
                    if (GlobalData.GlobalVariables.ComputerName.Trim()=="")
                        GlobalData.GlobalVariables.ComputerName = Environment.MachineName;
                    // Only a message: loading goes on with empty printer names, and the login flow
                    // is not stopped.
                    GARLADOR.Validation.v.MsgBox("Printer Setting NOt found." + "\r\n" + "\r\n" + "Save printer setting before continue....");
                }

                #endregion


                // Clears search suggestions and the manufacturer and vendor picks, so the new
                // session starts with none.
                GlobalData.GlobalVariables.DrugSearchSuggestion = "";
                GlobalData.GlobalVariables.ManufID = "";
                GlobalData.GlobalVariables.ManufName = "";
                GlobalData.GlobalVariables.VendorID = "";
                GlobalData.GlobalVariables.VendorName = "";

                #region Store Setting

                // Reads only the newest StoreSetting row by recordid.
                DataTable dtStore = DB.GetData("SELECT top 1 * FROM StoreSetting order by recordid desc");
                if (dtStore.Rows.Count > 0)
                {

                    // These text settings keep an empty value when the column is null. The flags
                    // below fall back to "0" instead.
                    GlobalData.GlobalVariables.PurchaseBillAdjustment = dtStore.Rows[0]["PurchaseAdjustmentAmt"].ToString().Trim();
                    GlobalData.GlobalVariables.FooterBillMessage = dtStore.Rows[0]["BillMessage"].ToString().Trim();
                    GlobalData.GlobalVariables.BusinessCardMessage = dtStore.Rows[0]["BusinessCardMessage"].ToString().Trim();
                    GlobalData.GlobalVariables.NoOfBillPrint = dtStore.Rows[0]["NoOfBill"].ToString().Trim();
                    GlobalData.GlobalVariables.BarcodededRxPath = dtStore.Rows[0]["BarcodeImagePath"].ToString().Trim();
                    GlobalData.GlobalVariables.LineDisplayPort = dtStore.Rows[0]["LineDisplayPole"].ToString().Trim();
                    GlobalData.GlobalVariables.DataBaseBackupPath = dtStore.Rows[0]["DBBackupPath"].ToString().Trim();
                    // Empty text becomes "0", and anything else is kept as it is. For example, a
                    // null DisplayBackupWarning gives "" and so "0", while "1" stays "1".
                    GlobalData.GlobalVariables.DBBackupWarning = dtStore.Rows[0]["DisplayBackupWarning"].ToString().Trim() == "" ? "0" : dtStore.Rows[0]["DisplayBackupWarning"].ToString().Trim();


                    GlobalData.GlobalVariables.ShowGPMsg = dtStore.Rows[0]["ShowGPMsg"].ToString().Trim() == "" ? "0" : dtStore.Rows[0]["ShowGPMsg"].ToString().Trim();
                    GlobalData.GlobalVariables.CalculateMRP = dtStore.Rows[0]["CalculateMRP"].ToString().Trim() == "" ? "0" : dtStore.Rows[0]["CalculateMRP"].ToString().Trim();


                    GlobalData.GlobalVariables.CounterSaleDiscSetting = dtStore.Rows[0]["CounterSaleDiscSetting"].ToString().Trim() == "" ? "0" : dtStore.Rows[0]["CounterSaleDiscSetting"].ToString().Trim();

                    GlobalData.GlobalVariables.NonCounterSaleDiscSetting = dtStore.Rows[0]["NonCounterSaleDiscSetting"].ToString().Trim() == "" ? "0" : dtStore.Rows[0]["NonCounterSaleDiscSetting"].ToString().Trim();
                    GlobalData.GlobalVariables.MinimumAmtForCounterSale = dtStore.Rows[0]["MinimumAmtForCounterSale"].ToString().Trim() == "" ? "0" : dtStore.Rows[0]["MinimumAmtForCounterSale"].ToString().Trim();
                    GlobalData.GlobalVariables.MinimumAmtForNonCounterSale = dtStore.Rows[0]["MinimumAmtForNonCounterSale"].ToString().Trim() == "" ? "0" : dtStore.Rows[0]["MinimumAmtForNonCounterSale"].ToString().Trim();
                    GlobalData.GlobalVariables.AmountBasedDiscountStruc = dtStore.Rows[0]["AmtBaseDiscStructure"].ToString().Trim() == "" ? "0" : dtStore.Rows[0]["AmtBaseDiscStructure"].ToString().Trim();



                }
                else
                {
                    // Defaults when StoreSetting has no row: adjustment "20", one bill print, port
                    // com1 and fixed folders. BusinessCardMessage is not reset here and keeps its
                    // earlier value.
                    GlobalData.GlobalVariables.AmountBasedDiscountStruc = "0";
                    GlobalData.GlobalVariables.CounterSaleDiscSetting = "0";
                    GlobalData.GlobalVariables.NonCounterSaleDiscSetting = "0";
                    GlobalData.GlobalVariables.MinimumAmtForCounterSale = "0";
                    GlobalData.GlobalVariables.MinimumAmtForNonCounterSale = "0";
                    GlobalData.GlobalVariables.CalculateMRP = "0";
                    GlobalData.GlobalVariables.ShowGPMsg = "0";
                    GlobalData.GlobalVariables.PurchaseBillAdjustment = "20";
                    GlobalData.GlobalVariables.FooterBillMessage = "";
                    GlobalData.GlobalVariables.NoOfBillPrint = "1";
                    GlobalData.GlobalVariables.LineDisplayPort = "com1";
                    GlobalData.GlobalVariables.BarcodededRxPath = @"C:\AdvancedRx\DefaultBarcode";
                    GlobalData.GlobalVariables.DataBaseBackupPath = @"C:\AdvancedRx\DefaultBackup";
                    GlobalData.GlobalVariables.DBBackupWarning = "0";
                }
                #endregion

                #region Get UserInfo
                // Tag holds the picked user's RecordID. If no row comes back, the RPH fields keep
                // the values from any earlier login in this process.
                dtStore = new Admins().GetUserData(txtUsername.TextBox1.Tag.ToString().Trim(), txtPassword.Password.Trim());
                if (dtStore != null && dtStore.Rows.Count > 0)
                {
                    GlobalData.GlobalVariables.RPHRecordID = dtStore.Rows[0]["RecordID"].ToString();
                    GlobalData.GlobalVariables.RPHInitial = dtStore.Rows[0]["Rph_Initials"].ToString();
                    // Leaves out the comma when LastName is blank. For example, first name A with
                    // no last name gives "A", and with last name B gives "A,B".
                    GlobalData.GlobalVariables.RPHName = dtStore.Rows[0]["LastName"].ToString().Trim() == "" ? dtStore.Rows[0]["FirstName"].ToString() : dtStore.Rows[0]["FirstName"].ToString() + "," + dtStore.Rows[0]["LastName"].ToString();
                    GlobalData.GlobalVariables.RPHAccNumber = dtStore.Rows[0]["UserAccNumber"].ToString();
                }
                #endregion


                #region MyRegion

                // Defaults to the working date, then takes the newest ledger entry whose
                // description is 3.
                GlobalData.GlobalVariables.LastBatchOpenDate = GlobalData.GlobalVariables.CurrentDate;
                dtStore = DB.GetData("select top 1 dailybatchopendate FROM POS_CashLedger where [description]=3 order by recordid desc  ");
                if (dtStore.Rows.Count > 0)
                {

                    // Parses the column's text. A null value gives "", which makes
                    // Convert.ToDateTime throw, so the outer catch skips the web service, WCF and
                    // folder-name steps that follow.
                    GlobalData.GlobalVariables.LastBatchOpenDate = Convert.ToDateTime(dtStore.Rows[0]["dailybatchopendate"].ToString().Trim());
                    TimeZoneInfo.ConvertTimeFromUtc(GlobalData.GlobalVariables.LastBatchOpenDate, TimeZoneInfo.FindSystemTimeZoneById("India Standard Time"));
                }
                #endregion


                #region MyRegion

                // Cleared first, so a missing row leaves the credentials empty. Login_Load does
                // not clear them, so there they keep their old values.
                GlobalData.GlobalVariables.WebServiceUsername = "";
                GlobalData.GlobalVariables.WebServicePassword = "";
                dtStore = DB.GetData("select top 1 * from WebServiceLogin order by recordid desc");
                if (dtStore.Rows.Count > 0)
                {
                    GlobalData.GlobalVariables.WebServiceUsername = dtStore.Rows[0]["WebServiceUser"].ToString();
                    GlobalData.GlobalVariables.WebServicePassword = dtStore.Rows[0]["WebServicePassword"].ToString();
                }


                // Takes the first row without any ordering, so with several rows the one used is
                // whichever the server returns first.
                dtStore = DB.GetData("select WCFHost,WCFPort from AutoUpdateSetting");
                if (dtStore.Rows.Count > 0)
                {
                    try
                    {
                        GlobalData.GlobalVariables.WCFHOST = dtStore.Rows[0]["WCFHost"].ToString().Trim();
                        GlobalData.GlobalVariables.WCFPort = dtStore.Rows[0]["WCFPort"].ToString().Trim();

                    }
                    catch
                    {
                        // Used only when reading the columns fails. If the IP or PORT app setting
                        // is missing, ToString throws and the outer catch reports it.
                        GlobalData.GlobalVariables.WCFHOST = ConfigurationSettings.AppSettings["IP"].ToString();
                        GlobalData.GlobalVariables.WCFPort = ConfigurationSettings.AppSettings["PORT"].ToString();

                    }
                }

                #endregion


                // Runs last, so any earlier exception in this method leaves ApplicationFolderName
                // unchanged.
                getWhichExeIsRunning();

            }
            catch (Exception vError)
            {
                // Errors stop only this method. btnLogin_Click still goes on to the pharmacy check
                // and opens a window.
                MessageBox.Show(vError.Message, "Advanced Rx");
            }

        }

        private void LoadGlobalQuery()
        {
            try
            {
                // Each string is stored for other screens to run. Most end with a space after
                // their FROM or closing alias, so further SQL text can be added after them.
                GlobalData.GlobalVariables.ManufactureQuery = "select Row_Number() Over(order by Rx_Manufacture.Manufacture ) as 'SNo',RecordID as 'MfgNumber',Manufacture Manufacture from Rx_Manufacture";

                GlobalData.GlobalVariables.DoctorQuery = "select   ROW_NUMBER() OVER(ORDER BY DoctorName ) AS 'SNo',cast(RX_prescriber.RecordId as varchar(50)) as RecordId,DoctorAccNo,DoctorName as 'Name',Address,dbo.FormatPhoneNumber(OfficePhone) as 'Phone',dbo.FormatPhoneNumber(Mob1) as 'Mob1' from RX_prescriber ";

                GlobalData.GlobalVariables.CustomerQuery = "SELECT r.RecordId,CONVERT(varchar(50), ROW_NUMBER() OVER(ORDER BY r.PName )) AS 'SNo', r.CustAccNo, r.PName as Name,(r.Address) as Address ," +
                                                           " dbo.FormatPhoneNumber(r.Mob1) as Phone , dbo.FormatPhoneNumber(r.Mob2) as Mobile ,upper(isnull(m1.[Description],'')) DiscountGroup FROM dbo.RX_Patient r" +
                                                           " left join rx_master m on m.recordid = r.[state] left join rx_master m1 on m1.recordid = r.DiscCategory ";


                GlobalData.GlobalVariables.SupplierQuery = "select Recordid,VendorAccNo,VendorName,ContactPerson1,ContactPerson2,Address,Telephone,Mob1 Mobile from rx_vendor ";

				// The GP column is (MRP − PurchaseRate) / PurchaseRate × 100, with nulls read as
				// 1. For example, MRP 120 and rate 100 give 20. A zero on either side is replaced
				// by the other value, so the result is 0. When both are zero, GP is '0.00'.
				GlobalData.GlobalVariables.DrugQuery =  "Select cast(RX_Drug.RecordId as varchar(50)) as DrugID,ItemNumber as 'ItemNo',upper(ItemName) DrugName,upper(Mfg) Mfg, BoxNo,[Size] as 'Size',PackSize as 'Packaging',VAT as 'Vat%',MRP, QOH," +
                                                       "case when convert(money,isnull(MRP,'1')) = '0' and convert(money,isnull(PurchaseRate,'1')) = '0' " +
                                                       "then '0.00' else convert(varchar(20),convert(money,isnull(((case convert(money,isnull(MRP,'1')) when '0' then case convert(money,isnull(PurchaseRate,'1')) when '0' then 1 " +
                                                       "else convert(money,isnull(PurchaseRate,'1')) end else convert(money,isnull(MRP,'1')) end) - (case convert(money,isnull(PurchaseRate,'1')) " +
                                                       "when '0' then case convert(money,isnull(MRP,'1')) when '0' then 1 else convert(money,isnull(MRP,'1')) end else convert(money,isnull(PurchaseRate,'1')) end)) / (case convert(money,isnull(PurchaseRate,'1')) when '0' then case convert(money,isnull(MRP,'1')) when '0' then 1 else " +
                                                       "convert(money,isnull(MRP,'1')) end else convert(money,isnull(PurchaseRate,'1')) end),'1')) * 100) end as 'GP'" +
													   "  FROM dbo.RX_Drug ";


                // A lighter drug list with no stock, VAT or GP columns.
                GlobalData.GlobalVariables.DrugSearchQuery = "Select cast(RX_Drug.RecordId as varchar(50)) as DrugID,ItemNumber as 'ItemNo',upper(ItemName) DrugName,upper(Mfg) Mfg, [Size] as 'Size',PackSize as 'Packaging',MRP" +
                                                             " FROM dbo.RX_Drug ";
                
				// Adds BoxNo, VAT and QOH to the search columns, but has no GP column.
				GlobalData.GlobalVariables.DrugAdvancedSearchQuery = "Select cast(RX_Drug.RecordId as varchar(50)) as DrugID,ItemNumber as 'ItemNo',upper(ItemName) DrugName,upper(Mfg) Mfg, BoxNo,[Size] as 'Size',VAT as 'Vat%',MRP, QOH " +
																	 " FROM dbo.RX_Drug ";
                
				// Dis% shows FixedDiscount only when Discount is 1, otherwise '0'. GP uses the
				// same zero-guarded formula as DrugQuery.
				GlobalData.GlobalVariables.DrugPurchaseQuery = "Select cast(RX_Drug.RecordId as varchar(50)) as RecordId,ItemNumber as 'ItemNo',upper(ItemName) DrugName, BarCode,upper(Mfg) Manuf,Pack as 'Pack', [Size] as 'Size',PackSize as 'Packaging',"+
                                                               " case isnull(Discount,0) when 1 then isnull(FixedDiscount,'0') else '0' end as 'Dis%', VAT as 'Vat%',MRP, PurchaseRate,QOH,case when convert(money,isnull(MRP,'1')) = '0' and convert(money,isnull(PurchaseRate,'1')) = '0' then '0.00' else convert(varchar(20),convert(money,isnull(((case convert(money,isnull(MRP,'1')) when '0' then case convert(money,isnull(PurchaseRate,'1')) when '0' then 1 else convert(money,isnull(PurchaseRate,'1')) end else convert(money,isnull(MRP,'1')) end) - (case convert(money,isnull(PurchaseRate,'1')) when '0' then case convert(money,isnull(MRP,'1')) when '0' then 1 else convert(money,isnull(MRP,'1')) end else convert(money,isnull(PurchaseRate,'1')) end)) / (case convert(money,isnull(PurchaseRate,'1')) when '0' then case convert(money,isnull(MRP,'1')) when '0' then 1 else convert(money,isnull(MRP,'1')) end else convert(money,isnull(PurchaseRate,'1')) end),'1')) * 100) end as 'GP' " +
                                                               "FROM dbo.RX_Drug ";


                // Groups inventory by DrugID and Batch, with QOH as total QtyIn minus total
                // QtyOut, and keeps only batches above zero. For example, in 10 + 5 and out 12
                // gives 3 and is kept, while out 15 gives 0 and is dropped. Expiry and MRP come
                // from that batch's non-PR/SR rows: the latest expiry, found by prefixing '01/' to
                // the text, and the highest MRP.
                GlobalData.GlobalVariables.DrugSalesQuery = "select * from(Select aaa.DrugID as 'DrugID',dr.ItemNumber as 'ItemNo',upper(dr.ItemName) DrugName, upper(dr.Mfg) as'Mfg',  dr.Barcode as 'Barcode',dr.Pack as 'Pack', dr.Size as 'Size',PackSize as 'Packaging', dr.BoxNo,aaa.Batch,aaa.Expiry Expiry ,aaa.MRP,aaa.QOH from " +
                    " ( select (select top 1 Expiry from  RX_InventoryMgmt where Batch=aa.Batch and DrugID=aa.DrugID and tType not in ('PR','SR') and isnull(Expiry,'')!='' order by convert(datetime,STUFF(Expiry,1,0,'01/')) desc) " +
                    "as 'Expiry', (select top 1 MRP from RX_InventoryMgmt where Batch=aa.Batch and DrugID=aa.DrugID  and tType not in ('PR','SR') and isnull(MRP,'')!='' order by convert(money,ISNULL(MRP,'0')) desc ) as 'MRP',*  " +
                    "from (select * from " +
                    "( select DrugID,Batch,Isnull(sum(convert(MONEY,isnull(QtyIn,0))) - sum(convert(MONEY,isnull(QtyOut,0))),0) as 'QOH' " +
                    "from RX_InventoryMgmt " +
                    "  group by Batch,DrugID )mno where convert(money,isnull(mno.QOH,0))>0 )aa )aaa " +
                    "left join rx_drug dr on dr.recordid=aaa.drugid  " +
                    " where convert(money,isnull(aaa.QOH,0))>0  )asd where convert(money, isnull(QOH,'0'))>0 " ;


                // Returns at most ten rows, grouped by Batch, DrugID and MRP from rows of type
                // 'sold' only. Expiry is the earliest non-empty one among non-Sold, non-Return
                // rows. Unlike DrugSalesQuery, QOH is not filtered.
                GlobalData.GlobalVariables.DrugExchangeQuery = "select top 10 * from(Select aaa.DrugID as 'DrugID',dr.ItemNumber as 'ItemNo',upper(dr.ItemName) DrugName, upper(dr.Mfg) as'Mfg',   dr.Barcode as 'Barcode',dr.Pack as 'Pack', dr.Size as 'Size',PackSize as 'Packaging', dr.BoxNo,aaa.Batch,aaa.Expiry Expiry ,aaa.MRP,aaa.QOH from " +
                    " ( select (select top 1 Expiry from  RX_InventoryMgmt where Batch=aa.Batch and DrugID=aa.DrugID and inventorytype not in ('Sold','Return') and isnull(Expiry,'')!='' order by convert(datetime,STUFF(Expiry,1,0,'01/'))) " +
                    "as 'Expiry', *  " +
                    "from (select * from " +
                    "( select DrugID,Batch,MRP,Isnull(sum(convert(MONEY,isnull(QtyIn,0))) - sum(convert(MONEY,isnull(QtyOut,0))),0) as 'QOH' " +
                    "   from RX_InventoryMgmt where InventoryType='sold'  group by Batch,DrugID,MRP  )mno  )aa )aaa " +
                    "left join rx_drug dr on dr.recordid=aaa.drugid    )asd  " ;

            }
            catch (Exception vError)
            {
                MessageBox.Show(vError.Message, "Advanced Rx");
            }
        }

        private void getWhichExeIsRunning()
        {
            // Splits the running assembly's folder on backslashes to name the application folder.
            string folderName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            string[] directoryArray = folderName.Split(new char[] { '\\' });

            // With more than two parts, stores the second-to-last part, so C:\Apps\Rx\bin gives
            // "Rx". With exactly two, stores the last, so C:\Rx gives "Rx". A root folder sets
            // nothing and keeps the old value.
            if (directoryArray.Length > 2)
                GlobalData.GlobalVariables.ApplicationFolderName = directoryArray[directoryArray.Length - 2].ToString();
            else if (directoryArray.Length == 2)
                GlobalData.GlobalVariables.ApplicationFolderName = directoryArray[directoryArray.Length - 1].ToString();
        }

        private void DefaultSettings()
        {
        }

        /// <summary>
        /// The main window opens as the admin's, with AdminSetup in it (MDIParent's Window_Loaded
        /// hosts it for IsAdmin 1), and the login window is hidden.
        /// </summary>
        private void AdminSetup(MDIParent mDIParent)
        {
            Hide();
            mDIParent.IsAdmin = 1;
            mDIParent.Show();
        }

        #region Click
        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                #region ComputerName

                // Works out the machine identity before anything else, because LoadGlobalVariable
                // looks up printer settings by ComputerID.
                GlobalData.GlobalVariables.ComputerName = Dns.GetHostName().ToUpper().Trim();
                if (GlobalData.GlobalVariables.ComputerName.Trim() == "")
                    GlobalData.GlobalVariables.ComputerName = Environment.MachineName.ToUpper().Trim();
                try
                {
                    try
                    {
                        // Takes SerialNumber from the first Win32_PhysicalMedia instance only; the
                        // break stops after one. A null serial throws and moves on to the
                        // disk-drive search below.
                        ManagementClass oMClass = new ManagementClass("Win32_PhysicalMedia");
                        ManagementObjectCollection oMCollection = oMClass.GetInstances();

                        foreach (ManagementObject oMObject in oMCollection)
                        {
                            //remove trailing whitespace from hard drive serial
                            GlobalData.GlobalVariables.ComputerID = oMObject["SerialNumber"].ToString().Trim();
                            break;
                        }
                    }
                    catch
                    {
                        try
                        {
                            ManagementClass managClass = new ManagementClass("win32_diskdrive");
                            ManagementObjectCollection managCollec = managClass.GetInstances();
                            // Cleared before the search, so the empty check below can see that
                            // PHYSICALDRIVE0 was not found.
                            GlobalData.GlobalVariables.ComputerID = "";
                            foreach (ManagementObject managObj in managCollec)
                            {
                                if (managObj["DeviceID"].ToString() == @"\\.\PHYSICALDRIVE0")
                                {
                                    GlobalData.GlobalVariables.ComputerID = managObj["SerialNumber"].ToString().Trim();
                                    break;
                                }

                            }
                        }
                        catch
                        {
                        }
                    }
                    // Falls back to the computer name when no serial was found. If ComputerID is
                    // null at this point, Trim throws and the outer catch assigns the name
                    // instead.
                    if (GlobalData.GlobalVariables.ComputerID.Trim() == "")
                    {
                        GlobalData.GlobalVariables.ComputerID = GlobalData.GlobalVariables.ComputerName.Trim();
                    }

                }
                catch (Exception)
                {
                    GlobalData.GlobalVariables.ComputerID = GlobalData.GlobalVariables.ComputerName;
                }

                #endregion


                if (txtUsername.TextBox1.Text != "" && txtPassword.Password != "")
                {
                    // Tag carries the picked RecordID (see GetUserName). An empty or "0" Tag means
                    // the text was typed without choosing a user from the list.
                    if ((txtUsername.TextBox1.Text.Trim() == "" || txtUsername.TextBox1.Tag.ToString().Trim() == "" || txtUsername.TextBox1.Tag.ToString().Trim() == "0") || txtUsername.TextBox1.Tag == null)
                    {
                        GARLADOR.Validation.v.MsgBox("Invalid username...");
                        txtUsername.TextBox1.Focus();
                        return;
                    }

                    Admins objAdmins = new Admins();
                    // The returned text is compared with Result enum names and with "1" and "2".
                    // Any other value matches no branch, shows nothing and leaves the login window
                    // as it is.
                    string result = objAdmins.Auth(txtUsername.TextBox1.Tag.ToString().Trim(), txtPassword.Password.Trim());
                    // The picked date is pushed into shared settings right after Auth and before
                    // any screen opens. The finally block pushes it again while a date is picked, so
                    // every exit path leaves the same date in GlobalVariables, DB and ClsGeneral.
                    setCurrentDate();

                    if (result == Result.Success.ToString())
                    {
                        MDIParent mDIParent = new MDIParent();
                        // A user counts as admin if the picked name matches one of three fixed
                        // forms or the RecordID is 1. The same test is repeated in the other admin
                        // checks in this file.
                        if (txtUsername.TextBox1.Text.Trim().ToUpper() == "ADMIN" || txtUsername.TextBox1.Text.Trim().ToUpper() == "ADMINISTRATOR,ACCOUNT" || txtUsername.TextBox1.Text.Trim().ToUpper() == "SYSTEM,ADMIN" || txtUsername.TextBox1.Tag.ToString().Trim() == "1")
                        {
                            mDIParent.IsAdmin = 1;
                            // The admin path never reaches LoadGlobalVariable or PharmacyInfo.
                            // Printer, store and user settings are not loaded before the main
                            // window opens with the admin setup.
                            AdminSetup(mDIParent);
                        }
                        else
                        {
                            // Hidden before settings load. It stays hidden on every later branch
                            // except the missing-profile case, which shows it again.
                            Hide();
                            LoadGlobalVariable();

                            // Used only to check that a pharmacy row exists and to set an early
                            // name. PharmacyInfo then replaces that with the newest row's trimmed
                            // name.
                            dtPharmacyInfo = DB.GetData("Select top 1 * from RX_Pharmacy");
                            if (dtPharmacyInfo.Rows.Count > 0)
                            {
                                GlobalData.GlobalVariables.PharmacyName = dtPharmacyInfo.Rows[0]["StoreName"].ToString().ToUpper();

                                PharmacyInfo();

                                Hide();

                                if (GlobalData.GlobalVariables.ComputerName != "")
                                {
                                    // Takes IsDailyBatchClosed from the first row for this
                                    // computer. "0" opens the main window; any other value opens
                                    // the opening-balance window instead.
                                    string dtStore = GlobalData.GlobalVariables.GetDataField(new Admins().CheckOpeningBalence(GlobalData.GlobalVariables.ComputerName), "IsDailyBatchClosed", 0);

                                    if (dtStore == "0")
                                    {
                                        Hide();

                                        if (mDIParent.IsAdmin != 1)
                                        {
                                            mDIParent.Show();
                                        }
                                    }
                                    else
                                    {
                                        RxPOSOpeningBalence objOpeningBalence = new RxPOSOpeningBalence();
                                        objOpeningBalence.Show();
                                    }

                                }
                                else
                                {
                                    // Reached only with an empty ComputerName. The user is told to
                                    // save it but still gets the main window.
                                    Hide();

                                    if (mDIParent.IsAdmin != 1)
                                    {
                                        GARLADOR.Validation.v.MsgBox("You are requested to Save your Computer name First...");
                                        mDIParent.Show();

                                    }

                                }


                            }
                            else
                            {
                                // With no pharmacy row, only an admin goes on to the admin setup.
                                // Any other user is told so and stays at the login, shown again.
                                if (txtUsername.TextBox1.Text.Trim().ToUpper() == "ADMIN" || txtUsername.TextBox1.Text.Trim().ToUpper() == "ADMINISTRATOR,ACCOUNT" || txtUsername.TextBox1.Text.Trim().ToUpper() == "SYSTEM,ADMIN" || txtUsername.TextBox1.Tag.ToString().Trim() == "1")
                                {
                                    AdminSetup(mDIParent);
                                }
                                else
                                {
                                    GARLADOR.Validation.v.MsgBox("Store Profile not found. Ask the administrator to save it first...");
                                    Show();
                                }
                            }
                        }

                    }
                    else if (result == Result.Login_Password_Do_Not_Match.ToString())
                    {
                        // Wrong password for a known user: shows a message and returns with focus
                        // on the user box.
                        GARLADOR.Validation.v.MsgBox("Invalid username & password...");
                        txtUsername.TextBox1.Focus();
                        return;
                    }
                    else if (result == "1")
                    {
                        GARLADOR.Validation.v.MsgBox("Invalid username...");
                        txtUsername.TextBox1.Focus();
                        return;
                    }
                    else if (result == "2")
                    {
                        // Puts focus on the password box and selects its text, so the user can
                        // retype it at once.
                        GARLADOR.Validation.v.MsgBox("Invalid password...");
                        txtPassword.Focus();
                        txtPassword.SelectAll();
                        return;
                    }

                }
                else
                {
                    GARLADOR.Validation.v.MsgBox("Invalid username & password...");
                    txtUsername.TextBox1.Focus();
                    return;
                }
            }
            catch (Exception vError)
            {
                // Any exception from the steps above, including settings and window code, is shown
                // here. The finally block still runs afterwards.
                objValidation.MsgBox(vError.Message);
            }
            finally
            {
                // With the date cleared there is no date to push, and reading it would throw out
                // of the handler.
                if (dtpDate.SelectedDate != null)
                    setCurrentDate();

            }

        }

        private void setCurrentDate()
        {
            // Throws if no date is picked, because SelectedDate.Value is read directly; the login
            // handler's catch shows that error, and its finally skips this call.
            GlobalData.GlobalVariables.CurrentDate = Convert.ToDateTime(dtpDate.SelectedDate.Value);
            // Copies the same value into DB and ClsGeneral, so all three hold the same working
            // date.
            DB.CurrentDateTime = GlobalData.GlobalVariables.CurrentDate;
            GARLADOR.ClsGeneral.CurrentDateTime = DB.CurrentDateTime;
        }

        /// <summary>
        /// Hides the login and opens a new MDIParent, marking it admin by the same name-or-RecordID
        /// test as the login handler.
        /// </summary>
        private void ShowPharmacy()
        {
            Hide();
            MDIParent mDIParent = new MDIParent();
            if (txtUsername.TextBox1.Text.Trim().ToUpper() == "ADMIN" || txtUsername.TextBox1.Text.Trim().ToUpper() == "ADMINISTRATOR,ACCOUNT" || txtUsername.TextBox1.Text.Trim().ToUpper() == "SYSTEM,ADMIN" || txtUsername.TextBox1.Tag.ToString().Trim() == "1")
            {
                mDIParent.IsAdmin = 1;
            }
            mDIParent.Show();


        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Ends the whole application, not just this window.
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Closing the login while it shows (its title-bar X) ends the program, as Cancel does, even
        /// when a screen of an earlier session left a window behind; the hidden login that Switch
        /// User closes does not.
        /// </summary>
        private void Login_Closed(object sender, EventArgs e)
        {
            // Closing the login while it is hidden, as Switch User does, does not shut down the
            // app.
            if (Visibility == Visibility.Visible)
                Application.Current.Shutdown();
        }

        private void txtPassword_KeyPress(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter in the password box runs the same handler as the button. KeyEventArgs
                // derives from RoutedEventArgs, so it can be passed straight through.
                btnLogin_Click(sender, e);
            }
        }


        private void timerLogin_Tick(object sender, EventArgs e)
        {
            // Uses the long-time format, unlike dispatcherTimer_Tick's HH:mm:ss.
            lblTime.Content = DateTime.Now.ToLongTimeString();
        }

        #endregion

        #region User Events

        private void btnChangeDate_Click(object sender, EventArgs e)
        {
            // Parses the picker's displayed text with the current culture. Unlike setCurrentDate,
            // it does not update ClsGeneral.CurrentDateTime.
            GlobalData.GlobalVariables.CurrentDate = Convert.ToDateTime(dtpDate.Text.ToString());
            DB.CurrentDateTime = GlobalData.GlobalVariables.CurrentDate;
            objValidation.MsgBox("Data Change Successfully");
        }

        private void btnCancel_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F5)
            {

                if ((txtUsername.TextBox1.Text.Trim().ToUpper() == "ADMIN" || txtUsername.TextBox1.Text.Trim().ToUpper() == "ADMINISTRATOR,ACCOUNT" || txtUsername.TextBox1.Text.Trim().ToUpper() == "SYSTEM,ADMIN" || txtUsername.TextBox1.Tag.ToString().Trim() == "1") && txtPassword.Password.ToLower().Trim() == "password-placeholder")
                {
                }
            }
            if (e.Key == Key.F6)
            {

                if ((txtUsername.TextBox1.Text.Trim().ToUpper() == "ADMIN" || txtUsername.TextBox1.Text.Trim().ToUpper() == "ADMINISTRATOR,ACCOUNT" || txtUsername.TextBox1.Text.Trim().ToUpper() == "SYSTEM,ADMIN" || txtUsername.TextBox1.Tag.ToString().Trim() == "1") && txtPassword.Password.ToLower().Trim() == "password-placeholder")
                {
                }
            }
            if (e.Key == Key.F7)
            {

                // F7 shows the ID and name set by the last login attempt. Before any attempt, it
                // shows whatever values they already hold.
                MessageBox.Show("ComputerID : " + GlobalData.GlobalVariables.ComputerID + "\r\n" + "\r\n" + "ComputerName : " + GlobalData.GlobalVariables.ComputerName);
            }
        }



        private void btnChangeDate_Leave(object sender, EventArgs e)
        {
            // Sends focus back to the user box when the date button loses focus.
            txtUsername.TextBox1.Focus();
        }
        #endregion

        private void cmbUser_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void txtUsername_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter in the user box moves to the password with its text selected, so a second
                // Enter there runs the login.
                txtPassword.Focus();
                txtPassword.SelectAll();
            }
        }
    }
}
