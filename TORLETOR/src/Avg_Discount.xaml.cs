/*
 * A WPF control that shows per-bill discounts for a date range from one or all pharmacy stores,
 * with the bill count and average discount. It reaches those stores through a duplex WCF service.
 * On load it sets both date pickers to the current date and makes a temporary store ID. It then
 * fills the store combo from the service's client list. Search connects, sends one SQL query per
 * chosen store through GetClientData, merges the rows into the grid and computes the summary
 * labels. Each operation goes through MyConnect and ends with Disconnect(false), which sets proxy
 * back to null. Export hands the grid rows and label texts to a Crystal report.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GlobalData;
using GARLADOR;
using TORLETOR.CrystalReports;
using System.Data;
using GARLADOR.BLL;
using static GARLADOR.Validation;
using TORLETOR.ServiceReference1;
using System.ServiceModel;
using TORLETOR.PopUp;
using CrystalDecisions.CrystalReports.Engine;

namespace TORLETOR
{
    /// <summary>
    /// Interaction logic for Avg_Discount.xaml
    /// </summary>
    public partial class Avg_Discount : UserControl, TORLETOR.ServiceReference1.IHLSServiceCallback
    {
        /// <summary>
        /// While false, MyConnect returns false without connecting; Disconnect sets it to its
        /// argument for the length of the call and always restores it to true.
        /// </summary>
        bool reconnectonclose = true;
        /// <summary>
        /// Registration record built in MyConnect and passed to both Connect and Disconnect, so the
        /// service sees the same identity on both calls.
        /// </summary>
        TORLETOR.ServiceReference1.Client localClient = null;
        /// <summary>
        /// Null means there is no live connection; MyConnect creates it, while Disconnect and
        /// HandleProxy clear it.
        /// </summary>
        TORLETOR.ServiceReference1.GARLADORServiceClient proxy = null;
        /// <summary>
        /// Wraps this control as the callback target the duplex proxy needs.
        /// </summary>
        InstanceContext context = null;
        string WCFHOST = "203.0.113.10";
        string WCFPort = "7997";
        /// <summary>
        /// Stays empty until load assigns it; MyConnect uses it as NcpdpID and as the suffix of the
        /// "InterStore" client ID.
        /// </summary>
        string TempStoreID = "";

        public Avg_Discount()
        {
            InitializeComponent();
        }

        #region Form EVents

        /// <summary>
        /// Sets both dates to today, then builds the store list; the cursor is restored and the
        /// From date focused even when loading fails.
        /// </summary>
        private void InterStoreCustomerSearch_Load(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Cursor = Cursors.Wait;
                this.dtpFrom.SelectedDate = GlobalVariables.CurrentDate;
                this.dtpTo.SelectedDate = GlobalVariables.CurrentDate;
                // Must run before fillCmbStoreList, because MyConnect reads TempStoreID to build
                // this control's registration.
                TempStoreID = ClsGeneral.GenerateUniqueIntegerID().ToString();
                fillCmbStoreList();
            }
            catch (Exception ex)
            {
                this.Cursor = Cursors.Arrow;
                v.MsgBox(ex.Message);
                Errorlog.WriteError("InterStoreQOHLookUp", "InterStoreQOHLookUp_Load", ex.Message, ex.StackTrace);
            }
            finally
            {
                this.Cursor = Cursors.Arrow;
                dtpFrom.Focus();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Connects, asks the service for the group's clients, keeps only other stores of this
        /// group, sorts them by name and binds them with an "All" entry on top.
        /// </summary>
        public void fillCmbStoreList()
        {
            try
            {
                // The result is ignored; when MyConnect leaves proxy null, a proxy is built from
                // the configured endpoint without calling Connect, so GetClients can still be
                // attempted.
                MyConnect();

                if (proxy == null)
                {
                    context = new InstanceContext(this);
                    proxy = new TORLETOR.ServiceReference1.GARLADORServiceClient(context);
                }
                Client[] clients = proxy.GetClients(true, GlobalVariables.PhGroupName);

                DataTable dt = null;
                dt = new DataTable();
                DataColumn dc = new DataColumn("StoreID");
                DataColumn dc1 = new DataColumn("Pharmacy");
                dt.Columns.Add(dc);
                dt.Columns.Add(dc1);

                // Matching is trimmed and case-insensitive. It skips "interstore" IDs, including
                // this control's own registration, and other groups. It keeps only
                // "jaltadexconnect" IDs and drops the current store by NcpdpID.
                foreach (var storeClient in clients)
                {
                    if (storeClient.ID.ToLower().Trim().Contains("interstore")) continue;
                    if (storeClient.GroupName.ToLower().Trim() != GlobalVariables.PhGroupName.ToLower().Trim()) continue;
                    if (!storeClient.ID.ToLower().Trim().Contains("jaltadexconnect")) continue;
                    if (GlobalVariables.PhGroupName.ToLower().Trim() != storeClient.GroupName.ToLower().Trim()) continue;
                    if (GlobalVariables.PhStoreID.ToLower().Trim() == storeClient.NcpdpID.ToLower().Trim()) continue;

                    DataRow drClientList = dt.NewRow();
                    // A store with a blank pharmacy name is shown by its upper-cased NcpdpID.
                    if (storeClient.PharmacyName.Trim() == "")
                    {
                        drClientList["StoreID"] = storeClient.NcpdpID.ToUpper();
                        drClientList["Pharmacy"] = storeClient.NcpdpID.ToUpper();
                    }
                    else
                    {
                        drClientList["StoreID"] = storeClient.NcpdpID.ToUpper();
                        drClientList["Pharmacy"] = storeClient.PharmacyName.ToUpper();
                    }

                    dt.Rows.Add(drClientList);
                }

                if (dt != null)
                {
                    // Sorts first and copies the sorted view into a table, so the "All" row
                    // inserted afterwards at index 0 stays first instead of being sorted in with
                    // the store names.
                    DataView dv = dt.DefaultView;
                    dv.Sort = "Pharmacy ASC";

                    dt = dv.ToTable();

                    DataRow dr = dt.NewRow();
                    dt.Rows.InsertAt(dr, 0);
                    // StoreID "0" marks "All"; btnSearch treats index 0 as every store and skips
                    // rows whose ID is "0".
                    dt.Rows[0]["StoreID"] = "0";
                    dt.Rows[0]["Pharmacy"] = "All";
                    dt.AcceptChanges();

                    cmbStoreList.ItemsSource = dt.DefaultView;
                    cmbStoreList.DisplayMemberPath = "Pharmacy";
                    cmbStoreList.SelectedValuePath = "StoreID";
                }
                Disconnect(false);
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                Errorlog.WriteError("InterStoreQOHLookUp", "fillCmbStoreList", ex.Message, ex.StackTrace);
            }
            finally
            {
                // Covers the exception path; after a normal run proxy is already null, so this
                // call only resets reconnectonclose.
                Disconnect(false);
            }
        }

        /// <summary>
        /// Closes the view by removing this control from its parent Grid.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            (this.Parent as Grid).Children.Remove(this);
        }

        /// <summary>
        /// WCF connect.
        /// </summary>
        /// <returns>True/False.</returns>
        private bool MyConnect()
        {
            try
            {
                // Refuses to connect while a Disconnect(false) call is in progress.
                if (!reconnectonclose) return false;
                if (proxy == null)
                {
                    // Builds this control's registration. For example, TempStoreID "12345" gives
                    // ID "InterStore12345" and NcpdpID "12345", which the store-list filter then
                    // excludes.
                    localClient = new Client();
                    localClient.IsJaltadexClient = true;
                    localClient.Name = GlobalVariables.ComputerName;

                    // With no computer name it returns false and leaves proxy null, so callers
                    // fall back to an unregistered proxy.
                    if (string.IsNullOrEmpty(localClient.Name))
                    {
                        return false;
                    }

                    localClient.PharmacyName = GlobalVariables.PhUnitLocation;
                    localClient.GroupName = GlobalVariables.PhGroupName;
                    localClient.NcpdpID = TempStoreID;
                    localClient.SecurityCode = ClsGeneral.EncodePassword("YOUR_SERVICE_SECURITY_CODE");
                    localClient.ID = "InterStore" + TempStoreID;
                    context = new InstanceContext(this);
                    proxy = new TORLETOR.ServiceReference1.GARLADORServiceClient(context);
                    string relativePath = proxy.Endpoint.ListenUri.AbsolutePath;
                    string currentPort = proxy.Endpoint.Address.Uri.Port.ToString();
                    proxy.Endpoint.Address = new EndpointAddress("net.tcp://" + GlobalVariables.WCFHOST + ":" + currentPort + relativePath);
                    proxy.Open();
                    // The handlers are attached after Open, so they react to later state changes
                    // of the channel.
                    proxy.InnerDuplexChannel.Faulted += new EventHandler(InnerDuplexChannel_Faulted);
                    proxy.InnerDuplexChannel.Opened += new EventHandler(InnerDuplexChannel_Opened);
                    proxy.InnerDuplexChannel.Closed += new EventHandler(InnerDuplexChannel_Closed);
                    proxy.Connect(localClient);
                }

                // Reports success only when the channel is Opened, including when an existing
                // proxy is reused.
                if (proxy != null)
                {
                    if (proxy.State == System.ServiceModel.CommunicationState.Opened)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any failure drops the proxy, so the next call starts from a fresh one.
                Errorlog.WriteError("InterStoreQOHLookUp", "MyConnect", ex.Message, ex.StackTrace);
                proxy = null;
                return false;
            }
        }

        /// <summary>
        /// Disconnect jaltadexconnect.
        /// </summary>
        /// <returns>True/False.</returns>
        private bool Disconnect(bool IsReconnect)
        {
            try
            {
                if (proxy != null)
                {
                    // Also blocks MyConnect while the service is told to unregister; the finally
                    // block sets the flag back to true.
                    reconnectonclose = IsReconnect;
                    proxy.Disconnect(localClient, IsReconnect);
                    // HandleProxy, which runs from channel events, can also set proxy to null, so
                    // the reference is checked again before Abort.
                    if (proxy != null)
                    {
                        proxy.Abort();
                    }
                    // Clearing the field makes the next MyConnect build and register a new proxy.
                    proxy = null;
                }
                return true;
            }
            catch (Exception ex)
            {
                // If the service call throws, proxy keeps its reference; the next MyConnect reuses
                // it and returns true only if it is still Opened.
                Errorlog.WriteError("InterStoreQOHLookUp", "Disconnect", ex.Message, ex.StackTrace);
                return false;
            }
            finally
            {
                reconnectonclose = true;
            }
        }

        /// <summary>
        /// All three channel events go through HandleProxy, which decides from the current proxy
        /// state.
        /// </summary>
        void InnerDuplexChannel_Closed(object sender, EventArgs e)
        {
            HandleProxy();
        }

        void InnerDuplexChannel_Opened(object sender, EventArgs e)
        {
            HandleProxy();
        }

        void InnerDuplexChannel_Faulted(object sender, EventArgs e)
        {
            HandleProxy();
        }

        /// <summary>
        /// Closed drops the reference. Faulted aborts first, because a faulted WCF channel cannot
        /// be used or closed gracefully. Every other state leaves the proxy as is.
        /// </summary>
        private void HandleProxy()
        {
            try
            {
                if (proxy != null)
                {
                    switch (proxy.State)
                    {
                        case System.ServiceModel.CommunicationState.Closed:
                            proxy = null;
                            break;
                        case System.ServiceModel.CommunicationState.Closing:
                            break;
                        case System.ServiceModel.CommunicationState.Created:
                            break;
                        case System.ServiceModel.CommunicationState.Faulted:
                            proxy.Abort();
                            proxy = null;
                            break;
                        case System.ServiceModel.CommunicationState.Opened:
                            break;
                        case System.ServiceModel.CommunicationState.Opening:
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InterStoreQOHLookUp", "HandleProxy", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// This callback and the ones below have empty bodies, so pushes from the service are
        /// ignored by this view.
        /// </summary>
        public void RefreshClients(Client[] clients)
        {

        }

        public void Receive(Message msg)
        {

        }

        public void ReceiveWhisper(Message msg, Client receiver)
        {

        }

        public void IsWritingCallback(Client client)
        {

        }

        public void ReceiverFile(FileMessage fileMsg, Client receiver)
        {

        }

        public void UserJoin(Client client)
        {

        }

        public void UserLeave(Client client)
        {

        }

        public void ReceiveAlert(string msg)
        {

        }

        public DataTable SetData(string query)
        {
            // Runs the given query through DB.GetData and returns its table unchanged.
            return DB.GetData(query);
        }

        /// <summary>
        /// Required for IHLSServiceCallback.
        /// </summary>
        public string GetInterStoreData(string MsgType, string TransferToNCPDP, string TransferUser, string RecordID)
        {
            // Always returns null.
            return null;
        }

        #endregion

        #region Events

        #region Button Events

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Cursor = Cursors.Wait;
                // The result is ignored; if no proxy exists afterwards, an unregistered one is
                // created just below.
                MyConnect();

                string sSQL = "select BillNo,Discount from POS_PosDetail where convert(datetime,convert(varchar(20),CreatedDate)) between " +
                    "convert(datetime,convert(varchar(30),'" + dtpFrom.SelectedDate.Value.ToString("MM/dd/yyyy") + "')) and " +
                    "convert(datetime,convert(varchar(30),'" + dtpTo.SelectedDate.Value.ToString("MM/dd/yyyy") + "')) group by BillNo,Discount";

                if (proxy == null)
                {
                    context = new InstanceContext(this);
                    proxy = new TORLETOR.ServiceReference1.GARLADORServiceClient(context);
                }

                // Clears the grid so the merge below starts from no rows.
                dgvRecords.ItemsSource = null;

                // Index 0 is the "All" row; -1 (nothing selected) also takes the all-stores
                // branch.
                if (cmbStoreList.SelectedIndex > 0)
                {
                    // SNo numbers rows by discount, highest first. The store ID and escaped name
                    // become literal columns. Grouping gives one row per BillNo/Discount pair.
                    // Style 101 cuts CreatedDate to midnight, so both end dates count as whole
                    // days.
                    sSQL = "select ROW_NUMBER() over (Order by Discount desc) as 'SNo'," + cmbStoreList.SelectedValue.ToString() + " as 'StoreID'," +
                        "'" + cmbStoreList.Text.ToString().Replace("'", "''") + "' as 'StoreName',* from (select BillNo,Discount from POS_PosDetail where " +
                        "convert(datetime,convert(varchar(30),CreatedDate,101)) between " +
                        "convert(datetime,convert(varchar(30),'" + dtpFrom.SelectedDate.Value.ToString("MM/dd/yyyy") + "',101)) and " +
                        "convert(datetime,convert(varchar(30),'" + dtpTo.SelectedDate.Value.ToString("MM/dd/yyyy") + "',101)) group by BillNo,Discount) abc";

                    // Sends the query with the selected store's ID to the service and binds
                    // whatever table comes back.
                    DataTable dt = proxy.GetClientData(sSQL, cmbStoreList.SelectedValue.ToString().Trim());
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        lblTotalBillCount.Visibility = Visibility.Visible;
                        LblAvgDiscount.Visibility = Visibility.Visible;

                        // Runs before binding so the labels match the rows shown.
                        calAvgDisc(dt);

                        dgvRecords.ItemsSource = dt.DefaultView;
                        dgvWidthSetting();
                    }
                    else
                    {
                        lblTotalBillCount.Visibility = Visibility.Hidden;
                        LblAvgDiscount.Visibility = Visibility.Hidden;
                    }
                }
                else
                {
                    // Reads the store rows back from the combo and skips blank IDs and the "All"
                    // row.
                    DataTable dtCmb = ClsGeneral.DataViewAsDataTableCombo(cmbStoreList);

                    foreach (DataRow item in dtCmb.Rows)
                    {
                        try
                        {
                            if (item["StoreID"].ToString().Trim() == "") continue;
                            if (item["StoreID"].ToString().Trim() == "0") continue;

                            sSQL = "select ROW_NUMBER() over (Order by Discount desc) as 'SNo'," + item["StoreID"] +
                                " as 'StoreID','" + item["Pharmacy"].ToString().Replace("'", "''") + "' as 'StoreName',* from (select BillNo,Discount from POS_PosDetail where " +
                                "convert(datetime,convert(varchar(30),CreatedDate,101)) between " +
                                "convert(datetime,convert(varchar(30),'" + dtpFrom.SelectedDate.Value.ToString("MM/dd/yyyy") +
                                "',101)) and " +
                                "convert(datetime,convert(varchar(30),'" + dtpTo.SelectedDate.Value.ToString("MM/dd/yyyy") +
                                "',101)) group by BillNo,Discount) abc";
                            DataTable dt;
                            // A store whose call fails is skipped, so one unreachable store does
                            // not stop the rest.
                            try
                            {
                                dt = proxy.GetClientData(sSQL, item["StoreID"].ToString().Trim());
                            }
                            catch
                            {
                                dt = null;
                                continue;
                            }

                            if (dt != null)
                            {
                                try
                                {
                                    // Copies the grid's current rows and merges in this store's
                                    // table. SNo restarts per store, so two stores with three and
                                    // two bills show 1–3 and then 1–2.
                                    if (dgvRecords.ItemsSource != null && dgvRecords.Items.Count > 0)
                                    {
                                        DataTable clone = ClsGeneral.DataViewAsDataTable(dgvRecords);
                                        if (clone == null) clone = new DataTable();
                                        if (clone.Rows.Count > 0)
                                        {
                                            clone.Merge(dt);
                                            dgvRecords.ItemsSource = clone.DefaultView;
                                            dgvWidthSetting();
                                        }
                                        else
                                        {
                                            dgvRecords.ItemsSource = dt.DefaultView;
                                            dgvWidthSetting();
                                        }
                                    }
                                    else
                                    {
                                        dgvRecords.ItemsSource = dt.DefaultView;
                                        dgvWidthSetting();
                                    }
                                }
                                catch
                                {
                                    // If merging fails, the grid shows only this store's rows.
                                    dgvRecords.ItemsSource = dt.DefaultView;
                                    dgvWidthSetting();
                                }
                            }
                        }
                        catch
                        {

                        }
                    }

                    // After the loop, the summary is computed from everything merged into the
                    // grid.
                    if (dgvRecords.ItemsSource != null && dgvRecords.Items.Count > 0)
                    {
                        DataTable clone = ClsGeneral.DataViewAsDataTable(dgvRecords);

                        if (clone != null && clone.Rows.Count > 0)
                        {
                            lblTotalBillCount.Visibility = Visibility.Visible;
                            LblAvgDiscount.Visibility = Visibility.Visible;

                            calAvgDisc(clone);
                        }
                        else
                        {
                            lblTotalBillCount.Visibility = Visibility.Hidden;
                            LblAvgDiscount.Visibility = Visibility.Hidden;
                        }
                    }
                }

                // Runs for both branches and reports when the grid ended up empty.
                if (dgvRecords == null || dgvRecords.Items.Count <= 0)
                {
                    v.MsgBox("No Record Found....");
                }
                else
                {
                    this.dgvWidthSetting();
                }
            }
            catch (Exception ex)
            {
                this.Cursor = Cursors.Arrow;
                v.MsgBox(ex.Message);
                Errorlog.WriteError("InterStoreQOHLookUp", "btnSearch_Click", ex.Message, ex.StackTrace);
            }
            finally
            {
                // Always unregisters and drops the proxy, whether the search succeeded or not.
                Disconnect(false);
                dtpFrom.Focus();
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Sums the Discount column as double, counts the rows and shows their mean rounded to two
        /// places. For example, 10, 5 and 0 give a sum of 15, a count of 3 and "Avg Disc : 5".
        /// </summary>
        private void calAvgDisc(DataTable dtChk)
        {
            LblAvgDiscount.Content = "0";
            lblTotalBillCount.Content = "0";
            int recCount = 0;
            double TotSum = 0;
            decimal AvgDis;

            // Callers only pass tables with at least one row, so recCount is never zero at the
            // division.
            for (int i = 0; i <= dtChk.Rows.Count - 1; i++)
            {
                string data = dtChk.Rows[i]["Discount"].ToString();
                TotSum = Convert.ToDouble(TotSum) + Convert.ToDouble(data);
                recCount = recCount + 1;
            }
            AvgDis = Convert.ToDecimal(TotSum / recCount);
            // Math.Round on a decimal rounds half to even, so 2.345 shows as 2.34.
            LblAvgDiscount.Content = "Avg Disc : " + Convert.ToString(Math.Round(AvgDis, 2));
            lblTotalBillCount.Content = "Total Bills : " + recCount.ToString();
        }

        /// <summary>
        /// Hides StoreID, blanks the SNo header and applies the shared grid layout; it does nothing
        /// when no data is bound.
        /// </summary>
        private void dgvWidthSetting()
        {
            try
            {
                if (dgvRecords.ItemsSource == null) return;
                this.dgvRecords.Columns["SNo"].Title = "";
                this.dgvRecords.Columns["StoreID"].Visible = false;
                ClsGeneral.gridsetting(dgvRecords, "", "SNo");
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                Errorlog.WriteError("InterstoreQOHLookup", "dgvWidthSetting", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Builds the report only when the grid has rows, so the label texts come from the last
        /// calAvgDisc.
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvRecords.Items.Count > 0)
                {
                    AvgDiscReport funcClass = new AvgDiscReport();
                    AvgDiscReportDS daStock = new AvgDiscReportDS();

                    Reportview orderReport = new TORLETOR.Reportview();
                    ReportDocument crptReport = new ReportDocument();
                    DataTable dt = ClsGeneral.DataViewAsDataTable(dgvRecords);

                    orderReport.Rpt.DataContext = funcClass;
                    // The .rpt path is resolved two folders above the application base directory.
                    crptReport.Load(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../AvgDiscReport.rpt"));
                    // The report data is the grid's current rows, which may be merged from several
                    // stores.
                    crptReport.SetDataSource(dt);
                    crptReport.SetParameterValue("PhName", GlobalVariables.PhStoreName);
                    // The label texts, such as "Total Bills : 3", are passed to the report as they
                    // are displayed.
                    crptReport.SetParameterValue("TotalBills", this.lblTotalBillCount.Content.ToString().Trim());
                    crptReport.SetParameterValue("AvgDisc", this.LblAvgDiscount.Content.ToString().Trim());

                    // Replaces the earlier DataContext, so the viewer ends up bound to the loaded
                    // report document.
                    orderReport.Rpt.DataContext = crptReport;

                    // The popup gets both the report and the grid, plus the base file name for the
                    // export.
                    ExportSelectPopUp xp = new ExportSelectPopUp();
                    xp.crReportDocument = crptReport;
                    xp.dgv = dgvRecords;
                    xp.FileName = "AvgDiscReport";
                    ClsGeneral.BackGroundPopup(xp);
                }
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                Errorlog.WriteError("InterStoreQOHLookUp", "btnExport_Click", ex.Message, ex.StackTrace);
            }
        }

        #endregion

        #endregion
    }
}
