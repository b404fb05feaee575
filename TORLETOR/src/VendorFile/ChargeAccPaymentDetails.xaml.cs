/*
 * Two WPF windows show vendor payment rows from a DataTable that the caller assigns before the
 * window loads, and an empty class follows them. VendorChargeAccBills binds its table to a grid
 * and picks one of two column layouts from OpeningFrom. In paid-bill mode, double-clicking a row
 * reads that row's Recordid and VendorID cells, queries the vendor payment table for matching rows
 * and opens ChargeAccPaymentDetails on the result. Both windows close themselves on load when
 * their table is empty, and both can print the grid. In the bills window, focusing the grid checks
 * the Select cell of the selected row and clears it in the other rows.
 */
namespace TORLETOR.VendorFile
{
    using GARLADOR;
    using System;
    using System.Data;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Xceed.Wpf.DataGrid;

    #region USED FOR Charge Account Payment Details
    public partial class ChargeAccPaymentDetails : Window
    {
        public ChargeAccPaymentDetails()
        {
            InitializeComponent();
        }

        #region declaration
        /// <summary>
        /// The load handler binds this table to the grid. The caller must fill it before the window
        /// is shown, because a table with no rows makes the window close as soon as it loads.
        /// </summary>
        public DataTable dtBatch = new DataTable();
        /// <summary>
        /// Appended after the window title to form the print job description.
        /// </summary>
        public string Supplier = "";
        public string OpeningFrom = "";
        public string FormOpenFrom = "";
        private string PrinterName = "";
        #endregion

        #region AVAILABLE BILLS LOAD EVENT
        /// <summary>
        /// Binds the table's default view to the grid unchanged and hides columns, or closes the
        /// window when there are no rows. Cancel takes focus in both cases.
        /// </summary>
        private void BillItemDetail_Load(object sender, RoutedEventArgs e)
        {
            if (dtBatch.Rows.Count > 0)
            {
                dgvBatch.ItemsSource = dtBatch.DefaultView;
                dgvWidthSetting();
            }
            else
            {
                this.Close();
            }
            btnCancel.Focus();
        }
        #endregion

        #region DATATABLE WIDTH SET
        /// <summary>
        /// THIS IS USE TO SET DATATABLE VISIBLE COLUMN ALSO
        /// </summary> 
        private void dgvWidthSetting()
        {
            try
            {
                // These names must match columns in the bound table. A missing name makes the
                // lookup fail with an exception, which the catch below shows and logs.
                dgvBatch.Columns["VendorID"].Visible = false;
                dgvBatch.Columns["Recordid"].Visible = false;
                // SNo keeps its values but shows a blank header.
                dgvBatch.Columns["SNo"].Title = "";

                ClsGeneral.gridsetting(dgvBatch);
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("VendorAccountMgmt", "dgvWidthSetting", ex.Message, ex.StackTrace);
            }
        }
        private void dgvWidthHistorySetting()
        {
            try
            {
                dgvBatch.Columns["SNo"].Title = "";
                dgvBatch.Columns["VendorID"].Visible = false;
                dgvBatch.Columns["BillNo"].Visible = false;
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("InvBatchSelection", "dgvWidthSetting", ex.Message, ex.StackTrace);

            }

        }
        #endregion

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #region EXPORT BUTTON
        /// <summary>
        /// FOR EXPORT CLICK
        /// </summary>
        private void btnReadyToReturnExport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Cursor = Cursors.Wait;
                if (dgvBatch.Items.Count > 0)
                {

                }
                else
                {
                    GARLADOR.Validation.v.MsgBox("Record Not Found....");
                }
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("ModifyExpiredItemReport", "btnReadyToReturnExport_Click", ex.Message, ex.StackTrace);
            }
            finally
            {
                // Runs even after an error, so the wait cursor is never left in place.
                this.Cursor = Cursors.Arrow;
                btnReadyToReturnExport.Focus();
            }
        }
        #endregion

        #region PRINT BUTTON
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Prints the grid as the window shows it, on a printer picked in the print dialog.
                PrintDialog dialog = new PrintDialog();
                // The short-circuit skips the dialog when the grid is empty, and printing happens
                // only when the user confirms the dialog.
                if (dgvBatch.Items.Count > 0 && dialog.ShowDialog() == true)
                {
                    // Prints the grid visual with the description built from the window title, a
                    // space and Supplier.
                    dialog.PrintVisual(dgvBatch, Title + " " + Supplier);
                }
            }
            catch
            {
            }
        }
        #endregion

        
    }
    #endregion
}
namespace TORLETOR.VendorFile
{
    using GARLADOR;
    using GARLADOR.BLL;
    using System;
    using System.Data;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Xceed.Wpf.DataGrid;


    #region USED FOR Vendor Charge Account Bills
    public partial class VendorChargeAccBills : Window
    {
        public VendorChargeAccBills()
        {
            InitializeComponent();
        }

        #region declaration
        /// <summary>
        /// Filled by the caller before the window is shown. The load handler closes the window when
        /// this table has no rows.
        /// </summary>
        public DataTable dtBatch = new DataTable();
        public string Supplier = "";
        /// <summary>
        /// Compared case-insensitively with "paidbill". For example, "PaidBill" selects the
        /// paid-bill layout with a Select column and enables double-click details, and any other
        /// value selects the history layout.
        /// </summary>
        public string OpeningFrom = "";
        public string FormOpenFrom = "";
        private string PrinterName = "";
        #endregion

        #region AVAILABLE BILLS LOAD EVENT
        private void BillItemDetail_Load(object sender, RoutedEventArgs e)
        {
            if (dtBatch.Rows.Count > 0)
            {
                // The grid binds to the view of the table that ClsGeneral.modifyTable returns for
                // dtBatch, not to dtBatch itself.
                dgvBatch.ItemsSource = ClsGeneral.modifyTable(dtBatch, false).DefaultView;
                if (OpeningFrom.ToLower() == "paidbill")
                {
                    dgvWidthSetting();
                    dgvBatch.Focus();
                }
                else
                {
                    dgvWidthHistorySetting();
                }
            }
            else
            {
                this.Close();
            }
            // Runs after either branch, so even in paid-bill mode focus ends on Cancel after the
            // grid has had it.
            btnCancel.Focus();
        }
        #endregion

        #region DATATABLE WIDTH SET
        /// <summary>
        /// THIS IS USE TO SET DATATABLE VISIBLE COLUMN ALSO
        /// </summary> 
        private void dgvWidthSetting()
        {
            try
            {

                dgvBatch.Columns["VendorID"].Visible = false;
                dgvBatch.Columns["Recordid"].Visible = false;
                // Only the paid-bill layout touches Select, so only paid-bill data needs that
                // column.
                dgvBatch.Columns["Select"].Title = "";
                dgvBatch.Columns["SNo"].Title = "";

                ClsGeneral.gridsetting(dgvBatch);
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("VendorAccountMgmt", "dgvWidthSetting", ex.Message, ex.StackTrace);
            }
        }
        /// <summary>
        /// Unlike the paid-bill layout, this hides BillNo, leaves Recordid as it is and ignores
        /// Select, so history data needs no Select column.
        /// </summary>
        private void dgvWidthHistorySetting()
        {
            try
            {
                dgvBatch.Columns["SNo"].Title = "";
                dgvBatch.Columns["VendorID"].Visible = false;
                dgvBatch.Columns["BillNo"].Visible = false;
                ClsGeneral.gridsetting(dgvBatch);
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("InvBatchSelection", "dgvWidthSetting", ex.Message, ex.StackTrace);

            }

        }
        #endregion

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #region EXPORT BUTTON
        /// <summary>
        /// FOR EXPORT CLICK
        /// </summary>
        private void btnReadyToReturnExport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Cursor = Cursors.Wait;
                if (dgvBatch.Items.Count > 0)
                {

                }
                else
                {
                    GARLADOR.Validation.v.MsgBox("Record Not Found....");
                }
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("ModifyExpiredItemReport", "btnReadyToReturnExport_Click", ex.Message, ex.StackTrace);
            }
            finally
            {
                this.Cursor = Cursors.Arrow;
                btnReadyToReturnExport.Focus();
            }
        }
        #endregion

        #region PRINT BUTTON
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Prints the grid as the window shows it, on a printer picked in the print dialog.
                PrintDialog dialog = new PrintDialog();
                if (dgvBatch.Items.Count > 0 && dialog.ShowDialog() == true)
                {
                    dialog.PrintVisual(dgvBatch, Title + " " + Supplier);
                }
            }
            catch
            {
            }
        }
        #endregion

        /// <summary>
        /// Any exception in this handler is swallowed, and no message is shown.
        /// </summary>
        private void dgvBatch_CellDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {


                // A SelectedIndex of -1 means no row is selected, so nothing happens.
                if (dgvBatch.SelectedIndex > -1)
                {
                    // "PaidBill".ToString().Trim().ToLower() evaluates to "paidbill", so this is
                    // the same test the load handler uses.
                    if (OpeningFrom.ToLower() == "PaidBill".ToString().Trim().ToLower())
                    {
                        #region PAID BILLS
                        if ((dgvBatch.Items.Count > 0))
                        {
                            // The selected item becomes current so that its row container can be
                            // fetched. The container is null when the grid has not generated that
                            // row, and then nothing opens.
                            dgvBatch.CurrentItem = dgvBatch.Items[dgvBatch.SelectedIndex];
                            Xceed.Wpf.DataGrid.DataRow dgvrow = dgvBatch.GetContainerFromItem(dgvBatch.CurrentItem) as
                                Xceed.Wpf.DataGrid.DataRow;
                            if (dgvrow != null)
                            {
                                // A null cell content throws here, and the exception ends up in
                                // the silent catch.
                                string RefId = dgvrow.Cells["Recordid"].Content.ToString();
                                string VendorID = dgvrow.Cells["VendorID"].Content.ToString();
                                long refIdValue, vendorIdValue;

                                // Rejects empty or "0" ids and ids that are not numeric. The query
                                // is built from the parsed longs, not the raw strings. For
                                // example, RefId "15" and VendorID "3" give "where RefID = 15 and
                                // VendorID = 3".
                                if (RefId != "" && RefId != "0" && VendorID != "" && VendorID != "0"
                                    && long.TryParse(RefId, out refIdValue) && long.TryParse(VendorID, out vendorIdValue))
                                {
                                    // Returns one row per matching payment, with SNo numbered in
                                    // VendorName order. ContactNo joins the four phone fields with
                                    // " , ", and NULL fields become empty text. The date uses SQL
                                    // Server style 101. The left join keeps payments that have no
                                    // vendor row. The query supplies the Recordid, VendorID and
                                    // SNo columns that the details window's column settings
                                    // expect.
                                    DataTable dtBills = DB.GetData("select ROW_NUMBER() over (order by VendorName ) as 'SNo',p.Recordid,VendorID,VendorName as 'Supplier',Address,isnull(Telephone,'') + ' , '+isnull(OfficePhone,'') + ' , '+isnull(Mob1,'') + ' , '+isnull(Mob2,'') as 'ContactNo',PoBillNo as 'BillNo',Amount,PayMode,convert(varchar(30),p.CreatedDate,101) as 'PaymentDate'" +
                                    " from Rx_VendorPayment p left join RX_Vendor v on p.VendorID = v.RecordID" +
                                    " where RefID = " + refIdValue + " and VendorID = " + vendorIdValue + "");

                                    // When no payments match, no window opens.
                                    if (dtBills.Rows.Count > 0)
                                    {
                                        ChargeAccPaymentDetails wnd = new ChargeAccPaymentDetails();
                                        wnd.dtBatch = dtBills;
                                        ClsGeneral.BackGroundPopup(wnd);
                                    }
                                }
                            }
                        }
                        #endregion
                    }
                }
            }
            catch
            {

            }
        }

        private void dgvBatch_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvBatch.SelectedIndex > -1)
                {
                    // Makes the selected item current so that its generated row can be looked up.
                    dgvBatch.CurrentItem = dgvBatch.Items[dgvBatch.SelectedIndex];
                    Xceed.Wpf.DataGrid.DataRow dgvrow = dgvBatch.GetContainerFromItem(dgvBatch.CurrentItem) as
                                Xceed.Wpf.DataGrid.DataRow;
                    // Clears Select in every row the grid has generated. Rows without a container
                    // are skipped and keep their value.
                    foreach (var item in dgvBatch.Items)
                    {
                        Xceed.Wpf.DataGrid.DataRow dgvrow1 = dgvBatch.GetContainerFromItem(item) as
                                Xceed.Wpf.DataGrid.DataRow;
                        if (dgvrow1 != null)
                        {
                            dgvrow1.Cells["Select"].Content = Convert.ToBoolean("False");
                        }
                    }
                    if (dgvrow != null)
                    {
                        // The loop above has just set this cell to false when the row is
                        // generated, so the negation checks it. The selected row ends up as the
                        // one checked row among the generated rows.
                        dgvrow.Cells["Select"].Content = !(Convert.ToBoolean(dgvrow.Cells["Select"].Content));
                    }
                    else
                    {
                        // A selected row with no container falls back to the first item, which
                        // exists because SelectedIndex is not -1. DoRow is queued at
                        // ApplicationIdle so that it runs after the grid has had time to generate
                        // that row.
                        dgvBatch.CurrentItem = dgvBatch.Items[0];
                        this.Dispatcher.BeginInvoke(
                        System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action<object>(DoRow), dgvBatch.CurrentItem);
                    }
                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InterTransferInQueue", "dgvRecords_CellClick", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }

        }
        /// <summary>
        /// Checks the Select cell of the given item's row. It does nothing if the row has no
        /// container.
        /// </summary>
        private void DoRow(object item)
        {
            Xceed.Wpf.DataGrid.DataRow dgvrow = dgvBatch.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;
            if (dgvrow != null)
            {
                foreach (var c in dgvrow.Cells)
                {
                    if (c != null)
                    {
                        if (c.FieldName == "Select")
                        {
                            // A Select cell whose content is null is left unchanged.
                            if (c.Content != null)
                            {
                                c.Content = Convert.ToBoolean("True");
                            }
                        }
                    }
                }
            }
        }
    }
    #endregion
}
namespace TORLETOR.SupplierStatementDSTableAdapters {
    /// <summary>
    /// Has no fields or methods besides an empty parameterless constructor.
    /// </summary>
    public class SupplierStatementDS {
        
        public SupplierStatementDS() {
        }
        
    }
}
