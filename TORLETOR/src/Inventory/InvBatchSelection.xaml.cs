/*
 * Lets the user pick one batch of an item from a grid. By default the grid lists batches available
 * for sale; with the exchange box ticked it lists previously sold batches. The caller fills
 * dtBatch, and DrugID for reloading, before showing the window; the Loaded handler binds that
 * table, and toggling the exchange box requeries through GetDrugBatch. Rows are styled one by one
 * at idle priority through DoRow, which rounds the QOH text and paints rejected expiries red. The
 * chosen row's DrugID, Batch, Expiry and MRP are copied into the public Sales fields, which the
 * caller reads once the window closes.
 */
using GARLADOR;
using GARLADOR.BLL;
using TORLETOR.PopUp;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Xceed.Wpf.DataGrid;
using DataRow = Xceed.Wpf.DataGrid.DataRow;

namespace TORLETOR.Inventory
{
    /// <summary>
    /// Interaction logic for InvBatchSelection.xaml
    /// </summary>
    public partial class InvBatchSelection : Window
    {
        /// <summary>
        /// Outputs holding trimmed cell text from the chosen row; they are reset to empty when a
        /// selection is rejected or the supplied table has no rows.
        /// </summary>
        public string SalesDrugID            = "";
        public string SalesBatch             = "";
        public string SalesExpiry            = "";
        public string SalesMRP               = "";
        /// <summary>
        /// Input item id used by GetDrugBatch; a requery happens only when it is a non-zero number.
        /// </summary>
        public string DrugID                 = "";
        /// <summary>
        /// Sets the exchange box on load, and receives the box's state whenever a batch is taken.
        /// </summary>
        public bool ExchangeItem             = false;
        /// <summary>
        /// Supplied by the caller; GetDrugBatch replaces it whenever the exchange box changes
        /// state.
        /// </summary>
        public DataTable dtBatch             = new DataTable();

        public InvBatchSelection()
        {
            InitializeComponent();
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // If this changes the box's state, the Checked or Unchecked handler runs
                // GetDrugBatch, which can replace dtBatch before the row check below.
                chkExchange.IsChecked = ExchangeItem;
                if (Convert.ToBoolean(chkExchange.IsChecked))
                    lblHeader.Content = "SOLD ITEMS BATCH DETAIL";
                else
                    lblHeader.Content = "ITEM BATCH DETAILS";
                if (dtBatch.Rows.Count > 0)
                {
                    // modifyTable runs before binding, as it also does in GetDrugBatch for
                    // requeried tables.
                    ClsGeneral.modifyTable(dtBatch, false);
                    dgvBatch.ItemsSource = dtBatch.DefaultView;
                    dgvWidthSetting();
                    dgvBatch.Focus();
                }
                else
                {
                    // With no rows there is nothing to pick, so any preset selection outputs are
                    // cleared.
                    SalesDrugID = "";
                    SalesBatch = "";
                    SalesExpiry = "";
                    SalesMRP = "";
                }
                // Focus ends on OK in both branches, even after the grid took it above.
                btnOk.Focus();
            }
            catch (Exception ex)
            {
                btnOk.Focus();
                Errorlog.WriteError("InvBatchSelection", "InvBatchSelection_Load", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
        }
        #region Grid Header Width Settings

        private void dgvWidthSetting()
        {
            try
            {
                // Shared grid formatting is applied to the listed numeric columns, with Select
                // named separately; the per-column widths and titles below are set after it.
                ClsGeneral.gridsetting(dgvBatch, "Qty,QOH,Size,MRP,Discount,VAT,NetAmt", "Select");
                dgvBatch.Columns["Select"].Title = "";
                dgvBatch.Columns["DrugName"].Width = 150;
                dgvBatch.Columns["DrugName"].Title = "ItemName";
                dgvBatch.Columns["ItemNo"].Width = 50;
                dgvBatch.Columns["DrugID"].Visible = false;
                dgvBatch.Columns["Mfg"].Width = 120;
                dgvBatch.Columns["Mfg"].Title = "Company";
                dgvBatch.Columns["Pack"].Visible = false;
                dgvBatch.Columns["Size"].Width = 60;
                dgvBatch.Columns["BoxNo"].Width = 70;
                dgvBatch.Columns["Batch"].Width = 90;
                dgvBatch.Columns["Expiry"].Width = 70;
                // Both branches use the same width. Exchange mode only retitles QOH to Qty Sold,
                // matching the sold-items header set on load.
                if (chkExchange.IsChecked == false)
                {
                    dgvBatch.Columns["QOH"].Width = 80;
                }
                else
                {
                    dgvBatch.Columns["QOH"].Width = 80;
                    dgvBatch.Columns["QOH"].Title = "Qty Sold"; 
                }
                dgvBatch.Columns["MRP"].Width = 70;
                int month = DateTime.Now.Month;
                int year  = DateTime.Now.Year;
                // Row containers may not exist yet while the grid is being built, so each item is
                // styled later at ApplicationIdle priority instead of here.
                foreach (var item in dgvBatch.Items)
                {
                    this.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle,
                    new Action<object>(DoRow), item);
                }
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("InvBatchSelection", "dgvWidthSetting", ex.Message, ex.StackTrace);
            }
        }
        private void DoRow(object item)
        {
            // GetContainerFromItem gives null for rows that are not realized, for example rows
            // scrolled out of view, and those rows stay unstyled.
            DataRow row = dgvBatch.GetContainerFromItem(item) as DataRow;
            if (row != null)
            {
                foreach (var cell in row.Cells)
                {
                    if (cell != null)
                    {
                        if (cell.FieldName == "QOH")
                        {
                            if ((cell as ContentControl).Content != null)
                            {
                                // Numeric QOH text is shown with no decimals: 12.0 becomes 12 and
                                // 7.6 rounds to 8.
                                if (ClsGeneral.IsNumeric((cell as ContentControl).Content.ToString()))
                                {
                                    (cell as ContentControl).Content = string.Format("{0:0}", Convert.ToDouble((cell as ContentControl).Content.ToString().Trim()));
                                }
                            }
                        }
                    }
                }     
                // Any expiry that checkExpired rejects, including malformed text, gets a red cell
                // background.
                if(checkExpired(row) == false)
                {
                    row.Cells["Expiry"].Background = System.Windows.Media.Brushes.Red;
                }
            }
        }
        #endregion
        /// <summary>
        /// Returns true only for an Expiry cell holding five-character MM/YY text with a month from
        /// 1 to 12, a non-zero two-digit year not below the current one, and, within the current
        /// year, a month at least two ahead. Any exception, such as null cell content, makes it
        /// return true.
        /// </summary>
        bool checkExpired(DataRow dr)
        {
            try
            {
                if (dr.Cells["Expiry"].Content.ToString().Trim().Length == 5)
                {
                    string[] Expirary = dr.Cells["Expiry"].Content.ToString().Trim().Split('/');
                    if (Expirary.Length < 2)
                        return false;

                    string Mnth = Expirary[0].Trim();
                    string Year = Expirary[1].Trim();
                    if (ClsGeneral.IsNonZeroNumeric(Mnth.Trim()) == false)
                    {
                        return false;
                    }
                    else
                    {
                        if (Convert.ToInt32(Mnth.Trim()) > 12 || Convert.ToInt32(Mnth.Trim()) < 1)
                        {
                            return false;
                        }
                    }
                    if (ClsGeneral.IsNonZeroNumeric(Year.Trim()) == false)
                    {
                        return false;
                    }
                    else
                    {
                        if (Year.Trim().Length != 2)
                        {
                            return false;
                        }
                        else
                        {
                            // The year is compared with the current two-digit year, so any lower
                            // year counts as expired.
                            if (Convert.ToInt32(Year.Trim()) < Convert.ToInt32(DateTime.Now.ToString("yy").Trim()))
                            {
                                return false;
                            }
                            else if ((Convert.ToInt32(Mnth.Trim()) - 2 < DateTime.Now.Month) && Convert.ToInt32(Year.Trim()) <= Convert.ToInt32(DateTime.Now.ToString("yy")))
                            {
                                // Worked case in current month 5 of the current year: expiry 06
                                // gives 6-2=4, which is below 5, so it fails; expiry 07 gives 5,
                                // which is not below 5, so it passes. Any later year skips this
                                // test.
                                return false; // expires on next month itself
                            }
                        }
                    }
                }
                else
                    return false;

                return true;
            }
            catch 
            {
                return true;
            }
        }

        /// <summary>
        /// Cancel leaves the Sales fields untouched, so values already set by dgvBatch_GotFocus
        /// remain for the caller.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            PopUp.BackGroundPopup obj = new BackGroundPopup();
            obj.Close();
            Close();    
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A pick needs a visible, non-empty grid with a selected row; otherwise the
                // outputs are cleared and focus returns to the grid.
                if (dgvBatch.IsVisible && dgvBatch.Items.Count > 0 && dgvBatch.SelectedIndex > -1)
                {
                    dgvBatch.CurrentItem = dgvBatch.Items[dgvBatch.SelectedIndex];
                    DataRow row = dgvBatch.GetContainerFromItem(dgvBatch.CurrentItem) as DataRow;
                    // The row's Select cell must be ticked, which dgvBatch_GotFocus does. If the
                    // row has no container, the resulting exception is caught below, logged, and
                    // focus moves to OK.
                    if (Convert.ToBoolean(row.Cells["Select"].Content))
                    {
                        if (checkExpired(row) == true)
                        {
                            SalesDrugID  = row.Cells["DrugID"].Content.ToString().Trim();
                            SalesBatch   = row.Cells["Batch"].Content.ToString().Trim();
                            SalesExpiry  = row.Cells["Expiry"].Content.ToString().Trim();
                            SalesMRP     = row.Cells["MRP"].Content.ToString().Trim();
                            ExchangeItem = chkExchange.IsChecked.Value;
                            Close();
                        }
                        else
                        {
                            // An expired batch can still be taken after Yes; No keeps the window
                            // open with focus on OK.
                            if (GARLADOR.Validation.v.MsgBoxWarningYesNo("Batch Expired...\r\n\r\nDo you want to continue ?") == System.Windows.Forms.DialogResult.Yes)
                            {
                                DataRow row1 = dgvBatch.GetContainerFromItem(dgvBatch.CurrentItem) as DataRow;
                                if (row1 != null)
                                {
                                    SalesDrugID = row1.Cells["DrugID"].Content.ToString().Trim();
                                    SalesBatch = row1.Cells["Batch"].Content.ToString().Trim();
                                    SalesExpiry = row1.Cells["Expiry"].Content.ToString().Trim();
                                    SalesMRP = row1.Cells["MRP"].Content.ToString().Trim();
                                    ExchangeItem = chkExchange.IsChecked.Value;
                                    Close();
                                }
                            }
                            else
                            {
                                btnOk.Focus();
                            }
                        }
                    }
                    else
                    {
                        // A selected but unticked row is rejected the same way as having no
                        // selection.
                        GARLADOR.Validation.v.MsgBox("Invalid Batch Selected...");
                        SalesDrugID = "";
                        SalesBatch = "";
                        SalesExpiry = "";
                        SalesMRP = "";
                        dgvBatch.Focus();
                        return;
                    }
                }
                else
                {
                    GARLADOR.Validation.v.MsgBox("Invalid Batch Selected...");
                    SalesDrugID = "";
                    SalesBatch = "";
                    SalesExpiry = "";
                    SalesMRP = "";
                    dgvBatch.Focus();
                    return;
                }
            }
            catch (Exception ex)
            {
                // Errors here are only logged, without the message box the other handlers show.
                Errorlog.WriteError("InvBatchSelection", "btnOk_Click", ex.Message, ex.StackTrace);
                btnOk.Focus();
            }
        }
        /// <summary>
        /// Requeries the list for DrugID. Sale batches are ordered by earliest expiry first; in
        /// exchange mode, sold batches are ordered latest expiry first. STUFF puts '01/' in front
        /// of the MM/YY text, so it converts to the first day of that month, as in 01/MM/YY.
        /// </summary>
        void GetDrugBatch()
        {
            try
            {
                // A non-numeric or zero id skips the query. An empty result replaces dtBatch but
                // leaves the previous rows bound to the grid.
                if (ClsGeneral.IsNonZeroNumeric(DrugID.Trim()))
                {
                    if (chkExchange.IsChecked == false)
                    {
                        // The sale query is extended with 'and', the exchange one with 'where', so
                        // each base query string must accept that continuation.
                        dtBatch = DB.GetData(GlobalData.GlobalVariables.DrugSalesQuery + " and drugid='"+DrugID+"' order by convert(datetime,STUFF(Expiry,1,0,'01/'))");
                        if (dtBatch.Rows.Count > 0)
                        {
                            dgvBatch.ItemsSource = ClsGeneral.modifyTable(dtBatch, false).DefaultView;
                            dgvWidthSetting();
                        }
                    }
                    else
                    {
                        dtBatch = DB.GetData(GlobalData.GlobalVariables.DrugExchangeQuery + " where drugid='"+DrugID+"' order by convert(datetime,STUFF(Expiry,1,0,'01/')) desc");
                        if (dtBatch.Rows.Count > 0)
                        {
                            dgvBatch.ItemsSource = ClsGeneral.modifyTable(dtBatch, false).DefaultView;
                            dgvWidthSetting();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                btnOk.Focus();
                Errorlog.WriteError("InvBatchSelection", "GetDrugBatch", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Both Checked and Unchecked reload through GetDrugBatch, which reads the box's new state.
        /// Exceptions are swallowed here, but GetDrugBatch reports its own.
        /// </summary>
        private void chkExchange_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                GetDrugBatch();
            }
            catch { }
        }

        private void chkExchange_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                GetDrugBatch();
            }
            catch { }
        }

        /// <summary>
        /// Works as the selection toggle. Whenever the grid gains focus with a selected row, every
        /// realized row's Select is cleared and the selected row's tick is then flipped, so it
        /// normally ends ticked. A non-expired row's values are copied into the Sales fields
        /// without closing the window.
        /// </summary>
        private void dgvBatch_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvBatch.SelectedIndex > -1)
                {
                    dgvBatch.CurrentItem = dgvBatch.Items[dgvBatch.SelectedIndex];
                    DataRow row = dgvBatch.GetContainerFromItem(dgvBatch.CurrentItem) as DataRow;
                    if (row == null)
                        return;
                    foreach (var item in dgvBatch.Items)
                    {
                        DataRow row1 = dgvBatch.GetContainerFromItem(item) as DataRow;
                        if (row1 != null)
                            row1.Cells["Select"].Content = false;
                    }
                    if (row != null)
                    {
                        row.Cells["Select"].Content = !Convert.ToBoolean(row.Cells["Select"].Content);
                        if (Convert.ToBoolean(row.Cells["Select"].Content))
                        {
                            if (checkExpired(row) == true)
                            {
                                SalesDrugID = row.Cells["DrugID"].Content.ToString().Trim();
                                SalesBatch = row.Cells["Batch"].Content.ToString().Trim();
                                SalesExpiry = row.Cells["Expiry"].Content.ToString().Trim();
                                SalesMRP = row.Cells["MRP"].Content.ToString().Trim();
                                ExchangeItem = chkExchange.IsChecked.Value;
                            }
                            else
                            {
                                // Unlike the non-expired path, confirming an expired batch here
                                // closes the window straight away.
                                if (GARLADOR.Validation.v.MsgBoxWarningYesNo("Batch Expired...\r\n\r\nDo you want to continue ?") == System.Windows.Forms.DialogResult.Yes)
                                {
                                    DataRow row1 = dgvBatch.GetContainerFromItem(dgvBatch.CurrentItem) as DataRow;
                                    if (row1 != null)
                                    {
                                        SalesDrugID = row1.Cells["DrugID"].Content.ToString().Trim();
                                        SalesBatch = row1.Cells["Batch"].Content.ToString().Trim();
                                        SalesExpiry = row1.Cells["Expiry"].Content.ToString().Trim();
                                        SalesMRP = row1.Cells["MRP"].Content.ToString().Trim();
                                        ExchangeItem = chkExchange.IsChecked.Value;
                                        Close();
                                    }
                                }
                                else
                                {
                                    btnOk.Focus(); 
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                btnOk.Focus();
                Errorlog.WriteError("InvBatchSelection", "dgvBatch_CellClick", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
        }
    }
}
