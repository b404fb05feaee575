/*
 * Drives the point-of-sale sales entry screen. It loads the form and resets its header, item, info
 * and total panels. It resolves the patient and prescriber picked in the search boxes, and it
 * writes text to an optional serial pole display. On load it starts a one-second clock for the
 * bill date, creates the serial port when one is configured, and runs BlankControl, which calls
 * HomeScreenEnter(true) to reset every panel to a counter sale before the edit-mode data is
 * loaded. Patient and prescriber lookups publish their results into GlobalData.GlobalVariables,
 * which the reset routines also clear, so the order of reset and lookup calls decides what those
 * globals hold at any moment.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Data;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Win32;
using GARLADOR;
using GARLADOR.BLL;
using static GARLADOR.Validation;
using TORLETOR;
using System.Windows.Markup;
using System.Diagnostics;
using TORLETOR.Inventory;
using System.Data.SqlClient;
using System.Windows.Interop;
using Xceed.Wpf.DataGrid.Export;
using Xceed.Wpf.DataGrid.Print;
using Xceed.Wpf.DataGrid.Views;
using Xceed.Wpf.DataGrid.ValidationRules;
using Xceed.Wpf.DataGrid;
using TORLETOR.POS;
using TORLETOR.Reports;
using System.Drawing.Imaging;

namespace TORLETOR
{
    /// <summary>
    /// Interaction logic for SalesTransation.xaml
    /// </summary>
    public partial class SalesTransaction : UserControl
    {
        #region Declaration
        //Declaration Of Serial Port For LINE Display
        SerialPort port;
        byte[] buffer;

        char[] c = null;

        public MDIParent mdiform;
        /// <summary>
        /// Identifies this terminal: the configured computer ID, or the computer name when no ID is
        /// set.
        /// </summary>
        string machineid = GlobalData.GlobalVariables.ComputerID == "" ? GlobalData.GlobalVariables.ComputerName : GlobalData.GlobalVariables.ComputerID;
        /// <summary>
        /// Holds the answer of the most recent rights check; ResetHeaderField overwrites it five
        /// times, so after a reset it holds the result for rights code 115.
        /// </summary>
        public string Flag = "";
        string ActiveCtrlName = "";
       
        POSParent objPOSParent;
        POSChild objPOSChild;
        SalesPayment objPayment;

        //This variable is used to store existing order of Sales Detail Page in case of editing
        public int orderedqty = 0;

        //This declaration is used to declare the variable for editing mode
        public int PageOpenMode = 1;
        public string HoldBillNo = "";
        /// <summary>
        /// Record id of a saved POS_Pos bill; when it is a non-zero number, a fresh reset sets that
        /// bill's InUse to 0, and in mode 2 the header and patient groups are locked.
        /// </summary>
        public string EditBillNo = "";
        string SalesDrugID = "";
        string SalesBatch = "";
        string SalesExpiry = "";
        string SalesMRP = "";
        string SalesItemNO = "";
        string TotalSalesQty = "";
        double PatientDiscount = 0;
        double SalesAmount = 0;
        double TaxableAmount = 0;
        double SalesQty = 0;
        double SalesVAT = 0;
        double AdditionalTax = 0;
        double AlreadySalesQty = 0;
        double AlreadySalesBatchQty = 0;
        double ItemPack = 0;
        double ItemSize = 0;
        double SubTotal = 0, Total = 0, TotalDiscount = 0, TotalNetAmt = 0;
        /// <summary>
        /// Delivery column of the patient last found by GetPatient; it is not cleared when the
        /// lookup finds no row.
        /// </summary>
        string IsPatientDelivery = "";
        string discountpat = "0";
        DataTable dtSales = new DataTable();
        //For allowing to change discount amount
        double ItemMRP = 0;
        /// <summary>
        /// Both discount flags are cleared together by BlankControl whenever the form is fully
        /// reset.
        /// </summary>
        bool IsDiscountApplied = false;

        //For fixing discount amount for OTC
        bool IsDiscountAdded = false;

        double TotalVatAmount = 0, TotalScAmount = 0;

        DataTable dtBatch;
        Inventory.InvBatchSelection objBatch;

        double amtCheck = 0;
        #endregion

        #region Controls
        // The named controls are declared by SalesTransaction.xaml.
        #endregion

        public SalesTransaction()
        {
            InitializeComponent();
        }

        #region User Defined Functions

        /*
        <summary>
        setdata produces required length string by filling blank space on left and right sides equally
        </summary>
        */
        private string setdata(string str, int size)
        {
            int len, leftlen = 0, rightlen = 0;
            string outstr = "", spaces = "";
            // A string whose trimmed length already reaches size skips both branches and comes
            // back as the initial empty outstr.
            if (str.Trim().Length < size)
            {
                // One character short gets a single trailing space added to the untrimmed input.
                if (str.Trim().Length == size - 1)
                {
                    return str + " ";
                }
                else
                {
                    // The padding adds 2 and puts any odd space on the right; for "ABC" and size
                    // 20, len is 19, giving 9 spaces, "ABC", then 10 spaces, 22 characters in all.
                    len = size - str.Trim().Length + 2;
                    leftlen = len / 2;
                    rightlen = leftlen;
                    if (len % 2 > 0)
                    {
                        rightlen++;
                    }
                    for (int i = 1; i <= leftlen; i++)
                    {
                        spaces += " ";
                    }
                    outstr = spaces + str.Trim();
                    spaces = "";
                    for (int i = 1; i <= rightlen; i++)
                    {
                        spaces += " ";
                    }
                    outstr += spaces;
                }
            }
            return outstr;
    
        }

        /// <summary>
        /// Sends Data to the pole display, first clearing it when IsnewLine is true. The port is
        /// created at load with 9600 baud, no parity, 8 data bits and 1 stop bit, and is opened
        /// here on first write. Any failure is only logged, never shown, so the sale carries on.
        /// </summary>
        private void LineDisplay(string Data, bool IsnewLine)
        {
            try
            {
                // The pole display is on the serial port opened at load; none is set up when it is null.
                if (port == null) return;
                if (!port.IsOpen) port.Open();
                // A form feed clears the display before the new text.
                if (IsnewLine) port.Write("\f");
                port.Write(Data);
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("SalesTransaction", "LineDisplay", ex.Message, ex.StackTrace);
            }
        }

        /*
        <Summary>
        using Flag function is used to check actions can be performed or not on that Screen.
        </Summary>
        */
        private bool CheckUserRights()
        {
            try
            {
                // Rights code "1" is checked for this screen; only FullAccess and ReadOnly pass,
                // and any other answer shows the message and returns false.
                Flag = ClsGeneral.GetUserRights("1");
                if (Flag != "FullAccess" && Flag != "ReadOnly")
                {
                    v.MsgBox("You are not Authorized. \n\r Please contact your Administrator");
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                // An exception also returns false, after it is logged and its message shown.
                Errorlog.WriteError("ProcessRx", "CheckUserRights", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
                return false;
            }
        }

        #endregion

        #region Sales Functions

        /// <summary>
        /// Runs once a second from the timer started in SalesTransation_Load, for as long as that
        /// timer runs.
        /// </summary>
        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            // A saved bill opened for editing (modes 2 and 4) keeps the bill date that
            // LoadDataInEditMode shows. Any other bill shows the running date and time.
            if ((PageOpenMode == 2) || (PageOpenMode == 4))
                return;
            lblBillDate.Content = "Bill Date  :  " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");
        }

        private void SalesTransation_Load(object sender, RoutedEventArgs e)
        {
            try
            {
                //initializes SalesTransation form controls       

                txtPSearch.TextBox1.Width = txtPSearch.Width;
                // The inner text boxes of the search controls are sized to match their host
                // controls.
                txtPrescriberSearch.TextBox1.Width = txtPrescriberSearch.Width;
                txtItemSku.TextBox1.Width = txtItemSku.Width;

                // The timer is a local, not a field, so nothing in this class stops it once
                // started.
                DispatcherTimer DateTimertimer = new DispatcherTimer();
                DateTimertimer.Tick += new EventHandler(dispatcherTimer_Tick);
                DateTimertimer.Interval = new TimeSpan(0, 0, 1);
                DateTimertimer.Start();

                //line display
                if (GlobalData.GlobalVariables.LineDisplayPort != "")
                    port = new SerialPort(GlobalData.GlobalVariables.LineDisplayPort, 9600, Parity.None, 8, StopBits.One);

                txtItemSku.TextBox1.Tag = "";
                txtItemSku.TextBox1.Text = "";
                txtTotalDiscount.Text = "0.00";
                txtMargin.Text = "0.00";
                txtGPPercentage.Text = "0.00";
                txtAmountToCollect.Text = "0";
                txtTotalNetAmt.Text = "0.00";

                // These starting values are set again by ResetSumInfoField and ResetHeaderField
                // when BlankControl runs below.
                btnQtyCount.Content = "0";
                lblHoldBills.Content = "";
                lblTotalSales.Content = "";

                // BlankControl runs before LoadDataInEditMode so an edited bill is loaded onto a
                // fully reset form rather than over leftover values.
                BlankControl();
                LoadDataInEditMode();
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("SalesTransation", "SalesTransation_Load", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
            finally
            {
                // Whether load succeeds or throws, the cursor ends in the item SKU box with its
                // text selected.
                txtItemSku.TextBox1.Focus();
                txtItemSku.TextBox1.SelectAll();
            }
        }

        /// <summary>
        /// Leaving the patient box resolves the chosen patient and sends focus back to the item SKU
        /// box.
        /// </summary>
        private void patient_leave(object o, RoutedEventArgs e)
        {
            GetPatient();
            txtItemSku.TextBox1.Focus();
            txtItemSku.TextBox1.SelectAll();
        }

        private void prescriber_leave(object o, RoutedEventArgs e)
        {
            GetPrescriber();
            txtItemSku.TextBox1.Focus();
            txtItemSku.TextBox1.SelectAll();
        }

        /// <summary>
        /// Only the Enter key moves on; other keys leave focus in the prescriber box.
        /// </summary>
        private void prescriber_Press(object o, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
                return;
            txtItemSku.TextBox1.Focus();
            txtItemSku.TextBox1.SelectAll();
        }

        /// <summary>
        /// Resolves the patient whose record id is in the search box Tag. It shows account,
        /// address, phones and discount group in lblPatientInfo, stores name, id and discount code
        /// in the globals, then recalculates grid discounts.
        /// </summary>
        private void GetPatient()
        {
            lblPatientInfo.Content = "";
            try
            {
                // An empty, "0" or "-1" Tag falls back to the counter-sale record -1, so the check
                // below then passes on the Tag and depends only on the text.
                if (txtPSearch.TextBox1.Tag.ToString().Trim() == "" || txtPSearch.TextBox1.Tag.ToString().Trim() == "0" || txtPSearch.TextBox1.Tag.ToString().Trim() == "-1")
                {
                    txtPSearch.TextBox1.Tag = "-1";
                    txtPSearch.TextBox1.Text = "COUNTER SALE";
                }
                // A blank text box skips the lookup entirely, leaving the info label empty and the
                // globals unchanged.
                if (txtPSearch.TextBox1.Tag.ToString().Trim() != "" && txtPSearch.TextBox1.Tag.ToString().Trim() != "0" && txtPSearch.TextBox1.Text.Trim() != "")
                {
                    // Only active patients (Status 1) match; single quotes in the id are doubled
                    // before it is placed in the SQL text.
                    DataTable dt = DB.GetData("select cast(P.RecordId as varchar(50)) as RecordId,p.CustAccNo,p.PName,dbo.FormatPhoneNumber(p.TelePhone) Phone,dbo.FormatPhoneNumber(p.Mob1) as Cell_Phone, p.Delivery,(p.Address) as Address,isnull(m1.Description,'') as DiscCategory,  P.DiscCategory as 'DiscGroup'  from rx_patient p left outer join Rx_master r on P.State = r.Recordid left outer join Rx_master m1 on P.DiscCategory = m1.Recordid where isnull(p.Status,'0') = '1' and p.Recordid = '" + txtPSearch.TextBox1.Tag.ToString().Trim().Replace("'", "''") + "'");
                    if (dt.Rows.Count > 0)
                    {
                        IsPatientDelivery = dt.Rows[0]["Delivery"].ToString();
                        // The patient's discount group row in rx_master supplies the code stored
                        // as ItemDiscount; when no row matches, the previous code stays.
                        DataTable dt1 = DB.GetData("Select * from rx_master where recordid = '" + dt.Rows[0]["DiscGroup"].ToString().Replace("'", "''") + "'");
                        if (dt1.Rows.Count > 0)
                        {
                            GlobalData.GlobalVariables.ItemDiscount = dt1.Rows[0]["code"].ToString();
                        }
                        string strPatient = "";
                        // The counter sale shows no account, address or phone lines, only a
                        // discount group if it has one.
                        if (txtPSearch.TextBox1.Tag.ToString().Trim() != "-1")
                        {
                            strPatient += "AccNo        :  " + dt.Rows[0]["CustAccNo"].ToString() + "\r\n";
                            strPatient += "Address       :  " + dt.Rows[0]["Address"].ToString() + "\r\n";
                            if (dt.Rows[0]["Phone"].ToString() != "")
                            {
                                strPatient += "Phone       :  " + dt.Rows[0]["Phone"].ToString();
                            }
                            // When both numbers exist the cell phone follows the phone after " ,
                            // "; when only the cell phone exists it takes the Phone label itself.
                            if (dt.Rows[0]["Cell_Phone"].ToString() != "")
                            {
                                if (dt.Rows[0]["Phone"].ToString() != "")
                                {
                                    strPatient += " , " + dt.Rows[0]["Cell_Phone"].ToString();
                                }
                                else
                                {
                                    strPatient += "Phone       :  " + dt.Rows[0]["Cell_Phone"].ToString();
                                }
                            }
                        }
                        if (dt.Rows[0]["DiscCategory"].ToString() != "")
                            strPatient += "Dis Group   :  " + dt.Rows[0]["DiscCategory"].ToString();
                        // The counter sale is never left marked for delivery.
                        if (txtPSearch.TextBox1.Tag.ToString().Trim() == "-1")
                        {
                            chkDelivery.IsChecked = false;
                        }
                        lblPatientInfo.Visibility = Visibility.Visible;
                        lblPatientInfo.Content = strPatient;
                        GlobalData.GlobalVariables.PatientName = txtPSearch.TextBox1.Text.Trim().ToUpper();
                        GlobalData.GlobalVariables.PatientRID = txtPSearch.TextBox1.Tag.ToString().Trim();
                        // Grid discounts are recalculated only when a patient row was found.
                        ResetGridDiscount();
                    }
                }
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                Errorlog.WriteError("GARLADOR.Patient", "btnSearchPatinet_Click", ex.Message, ex.StackTrace);
            }
            finally
            {
                txtItemSku.TextBox1.Focus();
                txtItemSku.TextBox1.SelectAll();
            }
        }

        /// <summary>
        /// Sets the global doctor name from the prescriber chosen in the search box.
        /// </summary>
        private void GetPrescriber()
        {
            try
            {
                string PresriberID = "0";
                // An empty Tag means a name typed without a record: the prescriber id global is
                // cleared and the typed text becomes the doctor name.
                if (txtPrescriberSearch.TextBox1.Tag.ToString() == "" || txtPrescriberSearch.TextBox1.Tag.ToString() == null)
                {
                    GlobalData.GlobalVariables.PrescriberRID = "";
                    GlobalData.GlobalVariables.DoctorName = txtPrescriberSearch.TextBox1.Text;
                    return;
                }

                PresriberID = txtPrescriberSearch.TextBox1.Tag.ToString();

                // A Tag of "0", as ResetHeaderField leaves it, takes this path and finds no row,
                // so DoctorName keeps its previous value.
                DataTable dt = DB.GetData("select DoctorName from rx_prescriber where Recordid = '" + PresriberID.Replace("'", "''") + "'");

                if (dt.Rows.Count > 0)
                {
                    GlobalData.GlobalVariables.DoctorName = dt.Rows[0]["DoctorName"].ToString();
                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("SalesTransation", "GetPrescriber", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
            finally
            {
                txtItemSku.TextBox1.Focus();
                txtItemSku.TextBox1.SelectAll();
            }
        }

        /// <summary>
        /// With IsFresh true the whole bill is reset to a counter sale; with false only the item
        /// entry and info panels are cleared. Both paths re-enable the header and patient groups
        /// first, and mode 2 may lock them again at the end.
        /// </summary>
        private void HomeScreenEnter(bool IsFresh)
        {
            try
            {
                grpHeaderInfo.IsEnabled = true;
                grpPatientInfo.IsEnabled = true;

                SalesBatch = "";
                SalesExpiry = "";
                if (IsFresh)
                {
                    // These globals are cleared by ResetHeaderField below and then set to the
                    // counter sale by GetPatient.
                    GlobalData.GlobalVariables.PatientName = txtPSearch.TextBox1.Text.Trim().ToUpper();
                    GlobalData.GlobalVariables.PatientRID = txtPSearch.TextBox1.Tag.ToString().Trim();
                    //This if condition is user for Page mode - in Editing modet it will be 2
                    if (PageOpenMode == 2)
                        lblHeader.Content = "Edit Sales Transaction".ToUpper();
                    else
                        lblHeader.Content = "Sales Transaction".ToUpper();
                    InitializeInv();
                    dgvWidthSetting();
                    ResetItemInsertField();
                    ResetHeaderField();
                    ResetSumInfoField();
                    // ResetHeaderField leaves the patient box blank with Tag "0", so the counter
                    // sale is set again here before GetPatient loads it.
                    txtPSearch.TextBox1.Tag = "-1";
                    txtPSearch.TextBox1.Text = "COUNTER SALE";

                    GetPatient();
                    ResetGridDiscount();

                    // A numeric, non-zero EditBillNo names a bill opened for editing; its InUse
                    // flag in POS_Pos is set to 0.
                    if (ClsGeneral.IsNonZeroNumeric(EditBillNo.Trim()))
                    {
                        DB.GetData("update POS_Pos set InUse=0 where recordid='" + EditBillNo.Trim() + "'");
                    }
                }

                // Everything from here runs for both fresh and partial resets.
                txtQty.Text = "0";
                ResetInfoField();
                ResetItemInsertField();

                //This is used in Edit mode to restrict some conditons
                if (PageOpenMode == 2)
                {
                    // With a saved bill in edit mode, delete is disabled and the header and
                    // patient groups are locked, so they cannot be changed.
                    if (ClsGeneral.IsNonZeroNumeric(EditBillNo))
                    {
                        lblHeader.Content = "Edit Sales Payment Transaction".ToUpper();
                        btnDelete.IsEnabled = false;
                        grpHeaderInfo.IsEnabled = false;
                        grpPatientInfo.IsEnabled = false;
                    }
                }
                MemoryManagement.FlushMemory();
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("SalesTransaction", "HomeScreenEnter", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
            finally
            {
                txtItemSku.TextBox1.Focus();
                txtItemSku.TextBox1.SelectAll();
            }
        }

        /// <summary>
        /// Full reset: runs HomeScreenEnter(true), shows the greeting on the pole display, then
        /// blanks the patient and prescriber boxes that HomeScreenEnter left on the counter sale.
        /// </summary>
        private void BlankControl()
        {
            //this function is use to set blank value to all controls
            HomeScreenEnter(true);

            // The second display line is the pharmacy name centred by setdata, so a name of 20 or
            // more characters shows as blank.
            LineDisplay("    Welcome to    \r\n" + setdata(GlobalData.GlobalVariables.PharmacyName, 20), true);
            // An empty Tag lets a later GetPatient fall back to the counter sale again.
            txtPSearch.TextBox1.Tag = "";
            txtPSearch.TextBox1.Text = "";
            txtPrescriberSearch.TextBox1.Tag = "";
            txtPrescriberSearch.TextBox1.Text = "";
            // Drops the discount group code that GetPatient stored for the counter sale.
            GlobalData.GlobalVariables.ItemDiscount = "0";
            txtItemSku.TextBox1.Focus();
            txtItemSku.TextBox1.SelectAll();

            IsDiscountAdded = false; IsDiscountApplied = false;
        }

        /// <summary>
        /// Clears the read-only batch, stock, item and transaction info panels: DPC and schedule
        /// show "N", amounts show "0.00", and text fields are emptied.
        /// </summary>
        private void ResetInfoField()
        {
            try
            {
                defaultExpiry();

                //BatchControl
                txtDPC.Text = "N";
                txtBoxNo.Text = "";
                txtExp.Text = "";
                txtMfg.Text = "";

                //StockControl
                txtQOHinfo.Text = "0.00";

                //ItemControl
                txtItemType.Text = "";
                txtUnit.Text = "";
                txtPack.Text = "";
                txtSize.Text = "";
                txtSchedule.Text = "N";
                txtMRP.Text = "0.00";
                txtPurchaseRate.Text = "0.00";
                txtMargin.Text = "0.00";
                txtGPPercentage.Text = "0.00";
                txtVAT.Text = "0";

                //transactionControl

                txtQtyInfo.Text = "0.00";
                txtMRPInfo.Text = "0.00";           
                txtDiscountInfo.Text = "0.00";
                txtTotalInfo.Text = "0.00";
                txtAddScInfo.Text = "0.00";
                txtVATInfo.Text = "0.00";
                lblSalt.Text = "";
                txtTaxableAmountInfo.Text = "0.00";
                txtNetAmtInfo.Text = "0.00";
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("SalesTransaction", "ResetInfoField", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Clears the bill totals, the quantity counter button and the salt label.
        /// </summary>
        private void ResetSumInfoField()
        {
            try
            {
                btnQtyCount.Content = "0";
                txtAmountToCollect.Text = "0";

                txtTotalVAT.Text = "0.00";
                txtTotalSurCharge.Text = "0.00";
                txtTotalDiscount.Text = "0.00";
                txtTotalNetAmt.Text = "0.00";
                lblSalt.Text = "";
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("SalesTransaction", "ResetSumInfoField", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Prepares a new bill header: applies rights, clears globals, loads the counter sale's
        /// discount code, computes the next bill numbers, loads the surcharge rate and offers to
        /// clear the grid.
        /// </summary>
        private void ResetHeaderField()
        {
            try
            {
                #region Rights
                try
                {
                    // Rights codes 111 to 115 each enable one field: batch, return item, expiry
                    // month and year, MRP, and discount; only FullAccess or ReadOnly enables. An
                    // exception is swallowed, leaving the fields not yet reached as they were.
                    Flag = ClsGeneral.GetUserRights("111");
                    if (Flag != "FullAccess" && Flag != "ReadOnly")
                        txtBatch.IsEnabled = false;
                    else
                        txtBatch.IsEnabled = true;

                    Flag = ClsGeneral.GetUserRights("112");
                    if (Flag != "FullAccess" && Flag != "ReadOnly")
                        chkReturnItem.IsEnabled = false;
                    else
                        chkReturnItem.IsEnabled = true;

                    Flag = ClsGeneral.GetUserRights("113");
                    if (Flag != "FullAccess" && Flag != "ReadOnly")
                    {
                        txtExpMonth.IsEnabled = false;
                        txtExpYear.IsEnabled = false;
                    }
                    else
                    {
                        txtExpMonth.IsEnabled = true;
                        txtExpYear.IsEnabled = true;
                    }

                    Flag = ClsGeneral.GetUserRights("114");
                    if (Flag != "FullAccess" && Flag != "ReadOnly")
                        txtMRP.IsEnabled = false;
                    else
                        txtMRP.IsEnabled = true;

                    Flag = ClsGeneral.GetUserRights("115");
                    if (Flag != "FullAccess" && Flag != "ReadOnly")
                        txtDiscount.IsEnabled = false;
                    else
                        txtDiscount.IsEnabled = true;
                }
                catch { }
                #endregion

                btnQtyCount.Content = "0";
                txtAmountToCollect.Text = "0";

                chkDelivery.IsChecked = false;

                // Prescriber, patient and drug globals are cleared before GetPatient below refills
                // the patient ones.
                GlobalData.GlobalVariables.PrescriberRID = "";
                GlobalData.GlobalVariables.DoctorName = "";
                GlobalData.GlobalVariables.PatientRID = "";
                GlobalData.GlobalVariables.PatientName = "";
                GlobalData.GlobalVariables.DrugRID = "";
                GlobalData.GlobalVariables.DrugName = "";

                lblBillDate.Content = "";
                txtPSearch.TextBox1.Tag = "-1";
                txtPSearch.TextBox1.Text = "COUNTER SALE";
                // GetPatient runs against the counter sale so ItemDiscount gets its group code,
                // then the box is blanked with Tag "0" and the info label hidden.
                chkReturnItem.IsChecked = false;
                GetPatient();
                txtPSearch.TextBox1.Text = "";
                txtPSearch.TextBox1.Tag = "0";
                lblPatientInfo.Content = "";
                lblPatientInfo.Visibility = Visibility.Hidden;
                txtPrescriberSearch.TextBox1.Text = "";
                txtPrescriberSearch.TextBox1.Tag = "0";

                txtScInfo.Text = "0";
                try
                {
                    // The latest POS_Pos row by Recordid gives both numbers, each incremented:
                    // BillNo 1500 and Recordid 1620 yield 1501 and 1621. No rows or any error
                    // gives 1 for both.
                    DataTable dt = DB.GetData("select top 1 isnull(BillNo,1) as 'BillNo',isnull(Recordid,1) as 'Recordid' from POS_Pos order by recordid desc");
                    if (dt.Rows.Count > 0)
                    {
                        // A null BillNo reads as 1 through isnull, so the display number becomes
                        // 2.
                        lblDisplayBillNo.Text = (Convert.ToInt64(dt.Rows[0]["BillNo"].ToString().Trim()) + 1).ToString();
                        lblBillNo.Content = (Convert.ToInt64(dt.Rows[0]["Recordid"].ToString().Trim()) + 1).ToString();
                    }
                    else
                    {
                        lblBillNo.Content = "1";
                        lblDisplayBillNo.Text = "1";
                    }
                }
                catch
                {
                    lblBillNo.Content = "1";
                    lblDisplayBillNo.Text = "1";
                }
                try
                {
                    // The surcharge rate comes from the newest additionaltax row; a negative value
                    // becomes 0, and a non-numeric one fails the conversion and lands in the
                    // catch, which also sets 0.
                    DataTable dt = DB.GetData("select ISNULL(SAdditionalTax,'0') as 'Ssc' from additionaltax order by recordid desc");
                    if (dt.Rows.Count > 0)
                    {
                        if (ClsGeneral.IsNumeric(dt.Rows[0]["Ssc"].ToString().Trim()))
                        {
                            txtScInfo.Text = dt.Rows[0]["Ssc"].ToString().Trim();
                        }
                        if (Convert.ToDouble(dt.Rows[0]["Ssc"].ToString().Trim()) < 0)
                            txtScInfo.Text = "0";
                    }
                }
                catch
                {
                    txtScInfo.Text = "0";
                }
                // Existing grid rows are removed only after a Yes; answering No keeps them under
                // the new header.
                if (dgvRecords.ItemsSource != null)
                {
                    if (dgvRecords.Items.Count > 0)
                    {
                        if (v.MsgBoxWarningYesNo("Are You sure to clear details...?") == System.Windows.Forms.DialogResult.Yes)
                        {
                            dgvRecords.ItemsSource = null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("SalesTransaction", "ResetHeaderField", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Clears the item entry row, sets the item Tag to "0" and txtQty.Tag to the integer -1,
        /// and resets the expiry fields.
        /// </summary>
        private void ResetItemInsertField()
        {
            try
            {
                txtItemSku.TextBox1.Text = "";
                txtItemSku.TextBox1.Tag = "0";
                chkExchange.IsChecked = false;

                txtQty.Text = "";
                txtQty.Tag = -1;
                txtBatch.Text = "";
                txtMRP.Text = "";
                txtDiscount.Text = "";
                txtNetAmt.Text = "";

                // The drug globals are cleared together with the entry fields.
                GlobalData.GlobalVariables.DrugName = "";
                GlobalData.GlobalVariables.DrugRID = "";

                defaultExpiry();
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("SalesTransaction", "ResetItemInsertField", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }

        }

        #endregion
    }
}
