/*
 * Lists how much is owed to each supplier up to a chosen date, and lets the user pay one supplier
 * or view that supplier's paid bills. Search calls GetAccountData, which fills the grid from
 * RXP_VendorAccountPayable. It then calls dgvWidthSetting, which reads the shown rows back to
 * format each TotalDue and total them into lblTotal. A cell click ticks a single row.
 * SelectedSupplier picks the ticked row, or else the supplier in the search box, for both the
 * payment and the paid-bills buttons.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using GARLADOR;
using GARLADOR.BLL;
using GlobalData;
using TORLETOR.PopUp;
using static GARLADOR.Validation;

namespace TORLETOR.VendorFile
{
    /// <summary>
    /// The suppliers with an amount due (their purchase bills less what they were paid), a
    /// payment for the ticked supplier and that supplier's paid bills.
    /// </summary>
    public partial class SupplierAccountManagement : UserControl
    {
        public SupplierAccountManagement()
        {
            InitializeComponent();
        }

        private void SupplierAccountManagement_Load(object sender, RoutedEventArgs e)
        {
            try
            {
                // GetAccountData and btnPayment_Click both format SelectedDate.Value, so a cleared
                // date ends in their catch blocks instead of a query.
                dtpTo.SelectedDate = GlobalVariables.CurrentDate;
                // The inner text box is given the whole width of the search control.
                txtSupplierName.TextBox1.Width = txtSupplierName.Width;
                // The total stays blank until a search returns rows.
                lblTotal.Content = "";
                txtSupplierName.TextBox1.Focus();
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("VendorAccountMgmt", "SupplierAccountManagement_Load", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            GetAccountData();
        }

        //Get the suppliers' amounts due; "0" lists every supplier
        private void GetAccountData()
        {
            try
            {
                string VendorID = "0";
                // Typed text alone is not enough: the box's Tag must also hold an ID, otherwise
                // the query runs with "0".
                if (txtSupplierName.TextBox1.Text.Trim() != "" && txtSupplierName.TextBox1.Tag.ToString().Trim() != "")
                {
                    VendorID = txtSupplierName.TextBox1.Tag.ToString().Trim();
                }
                // The To Date is sent as text in month/day/year order.
                DataTable dtable = DB.GetData("RXP_VendorAccountPayable", "@VendorID", VendorID,
                                              "@ToDate", dtpTo.SelectedDate.Value.ToString("MM/dd/yyyy"));

                if (dtable.Rows.Count > 0)
                {
                    // The grid must be bound before dgvWidthSetting runs, because that method
                    // works on the generated rows, not on dtable.
                    dgvRecords.ItemsSource = ClsGeneral.modifyTable(dtable, false).DefaultView;
                    dgvWidthSetting();
                }
                else
                {
                    // An empty result clears the grid and the total, so dues from an earlier
                    // search are not left on screen.
                    v.MsgBox("No Record Found...");
                    dgvRecords.ItemsSource = null;
                    lblTotal.Content = "";
                }
                dtpTo.Focus();
            }
            catch (Exception ex)
            {
                dtpTo.Focus();
                v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("VendorAccountMgmt", "GetAccountData", ex.Message, ex.StackTrace);
            }
        }

        //Column settings and total due
        private void dgvWidthSetting()
        {
            try
            {
                // The VendorID column is hidden but still read by SelectedSupplier.
                dgvRecords.Columns["VendorID"].Visible = false;
                dgvRecords.Columns["Select"].Title = "";
                dgvRecords.Columns["SNo"].Title = "";
                ClsGeneral.gridsetting(dgvRecords, "TotalDue", "SNo,Select");

                // Only rows with a generated container and a numeric TotalDue count. Each is
                // rewritten to two decimals and then added, so rows of 12.5 and 27.75 show "12.50"
                // and "27.75" and the label reads "Total Due - 40.25".
                double sum = 0;
                foreach (object item in dgvRecords.Items)
                {
                    Xceed.Wpf.DataGrid.DataRow DR = dgvRecords.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;
                    if (DR != null && ClsGeneral.IsNumeric(DR.Cells["TotalDue"].Content.ToString().Trim()))
                    {
                        DR.Cells["TotalDue"].Content = string.Format("{0:0.00}", Convert.ToDouble(DR.Cells["TotalDue"].Content.ToString().Trim()));
                        sum += Convert.ToDouble(DR.Cells["TotalDue"].Content.ToString().Trim());
                    }
                }
                lblTotal.Content = "Total Due - " + string.Format("{0:0.00}", sum);
                lblTotal.Foreground = System.Windows.Media.Brushes.Red;
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("VendorAccountMgmt", "dgvWidthSetting", ex.Message, ex.StackTrace);
            }
        }

        //Close The Current User Control
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            (this.Parent as Grid).Children.Remove(this);
        }

        //The clicked row becomes the only ticked one
        private void dgvRecords_CellClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // SelectedIndex is -1 when no row is selected, and then nothing is ticked or
                // unticked.
                if (dgvRecords.SelectedIndex > -1)
                {
                    // The selected item is made current, and its row container is fetched so it
                    // can be ticked after the loop below unticks every row.
                    dgvRecords.CurrentItem = dgvRecords.Items[dgvRecords.SelectedIndex];
                    Xceed.Wpf.DataGrid.DataRow DR = dgvRecords.GetContainerFromItem(dgvRecords.CurrentItem) as Xceed.Wpf.DataGrid.DataRow;
                    // Every generated row is unticked first, so after the click only the clicked
                    // row holds true in Select.
                    foreach (object item in dgvRecords.Items)
                    {
                        Xceed.Wpf.DataGrid.DataRow Row = dgvRecords.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;
                        if (Row != null)
                        {
                            Row.Cells["Select"].Content = false;
                        }
                    }
                    if (DR != null)
                    {
                        DR.Cells["Select"].Content = true;
                    }
                }
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("VendorAccountMgmt", "dgvRecords_CellClick", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// The ticked row's supplier; none ticked, the supplier picked in the search box (a
        /// supplier paid in full is no longer listed). False when there is neither.
        /// </summary>
        private bool SelectedSupplier(out string VendorID, out string Supplier, out string TotalDue)
        {
            // The search box gives the defaults. A ticked row replaces them, and if several rows
            // were ticked, the last one in grid order wins.
            VendorID = txtSupplierName.TextBox1.Tag.ToString().Trim();
            Supplier = txtSupplierName.TextBox1.Text.Trim();
            TotalDue = "";
            foreach (object item in dgvRecords.Items)
            {
                Xceed.Wpf.DataGrid.DataRow DR = dgvRecords.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;
                if (DR != null && Convert.ToBoolean(DR.Cells["Select"].Content))
                {
                    VendorID = DR.Cells["VendorID"].Content.ToString().Trim();
                    Supplier = DR.Cells["Supplier"].Content.ToString().Trim();
                    TotalDue = DR.Cells["TotalDue"].Content.ToString().Trim();
                }
            }
            // The result is true only when ClsGeneral.IsNonZeroNumeric accepts the ID and the
            // supplier name is not empty. TotalDue stays "" unless a ticked row set it.
            return ClsGeneral.IsNonZeroNumeric(VendorID) && Supplier != "";
        }

        //Pay the ticked supplier's due, then list the dues again
        private void btnPayment_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string VendorID, Supplier, TotalDue;
                // A supplier taken from the search box has an empty TotalDue, so a payment needs a
                // ticked row carrying a due that IsNonZeroNumeric accepts.
                if (!SelectedSupplier(out VendorID, out Supplier, out TotalDue) || !ClsGeneral.IsNonZeroNumeric(TotalDue))
                {
                    v.MsgBox("Select A Supplier With An Amount Due....");
                    return;
                }
                VendorChargeAccPayment objSave = new VendorChargeAccPayment();
                // The popup's own title gets the supplier's name, in upper case, appended to it.
                objSave.Title = objSave.Title + " - " + Supplier.ToUpper();
                objSave.VendorID = VendorID;
                objSave.DueAmount = TotalDue;
                // The payment goes to the bills up to the To Date, the bills that the due covers.
                objSave.BillDate = dtpTo.SelectedDate.Value.ToString("MM/dd/yyyy");
                // GetAccountData runs once BackGroundPopup returns, so the list and total are
                // fetched again with the same supplier filter and To Date.
                ClsGeneral.BackGroundPopup(objSave);
                GetAccountData();
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("VendorAccountMgmt", "btnPayment_Click", ex.Message, ex.StackTrace);
            }
        }

        //The supplier's payments; a double-click on one opens the bills it paid
        private void btnPaidBills_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string VendorID, Supplier, TotalDue;
                // Unlike a payment, this needs no amount due, so a supplier picked in the search
                // box can be used even when it is not listed.
                if (!SelectedSupplier(out VendorID, out Supplier, out TotalDue))
                {
                    v.MsgBox("Select A Supplier....");
                    return;
                }
                // Paid bills are fetched by VendorID only; the To Date does not limit them.
                DataTable dtBills = DB.GetData("RXP_VendorPaidBills", "@VendorID", VendorID);
                if (dtBills.Rows.Count > 0)
                {
                    VendorChargeAccBills wnd = new VendorChargeAccBills();
                    wnd.OpeningFrom = "PaidBill";
                    wnd.Supplier = Supplier;
                    wnd.dtBatch = dtBills;
                    ClsGeneral.BackGroundPopup(wnd);
                }
                else
                {
                    // When the supplier has no paid bills, no popup opens.
                    v.MsgBox("No Record Found...");
                }
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("VendorAccountMgmt", "btnPaidBills_Click", ex.Message, ex.StackTrace);
            }
        }
    }
}
