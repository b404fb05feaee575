/*
 * Lets the user pick one batch of an item from a table the caller supplies, and hands the chosen
 * batch's values back through public string fields. The caller fills dtBatch before the window
 * loads. Loading either binds a reshaped view of that table to the grid and makes the first row
 * current, or closes at once with empty results when the table has no rows. Focusing the grid
 * ticks the Select cell of the current row only. OK reads that ticked row, warns when its expiry
 * check fails, then copies the row's values and closes.
 */
using System;
using System.Data;

using System.Windows;
using System.Windows.Controls;

using static GARLADOR.Validation;
using GARLADOR.BLL;
using Xceed.Wpf.DataGrid;
using System.Windows.Threading;
using DataRow = Xceed.Wpf.DataGrid.DataRow;

namespace TORLETOR.Inventory
{
    /// <summary>
    /// Interaction logic for AuditInventoryBatchSelection.xaml
    /// </summary>
    public partial class AuditInventoryBatchSelection : Window
    {
        /// <summary>
        /// Results that the caller reads after the window closes; they stay empty unless OK accepts
        /// a ticked row, and in that case ItemDiscount is set to "0".
        /// </summary>
        public string ItemBatch = "";
        public string ItemExpiry = "";
        public string ItemMRP = "";
        public string ItemPurchaseRate = "";
        public string ItemDiscount = "";

        /// <summary>
        /// Must be set before the window is shown; a null table makes Window_Loaded throw, and that
        /// exception is caught, logged and shown as a message.
        /// </summary>
        public DataTable dtBatch;
        bool isSomething = false;
        
        public AuditInventoryBatchSelection()
        {
            InitializeComponent();
        }       

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no rows there is nothing to choose, so the results are cleared and the
                // window closes without any user input.
                if (dtBatch.Rows.Count > 0)
                {
                    // The grid binds to the DefaultView of the table that modifyTable returns, so
                    // the column names used in dgvWidthSetting and the OK handler must exist in
                    // that returned table.
                    dgvBatch.ItemsSource = GARLADOR.ClsGeneral.modifyTable(dtBatch, false).DefaultView;
                    dgvWidthSetting();
                    // Making the first batch current gives the GotFocus handler a row to tick.
                    dgvBatch.CurrentItem = dgvBatch.Items[0];
                    dgvBatch.Focus();
                }
                else
                {
                    ItemBatch = "";
                    ItemExpiry = "";
                    ItemMRP = "";
                    ItemPurchaseRate = "";
                    ItemDiscount = "";
                    this.Close();
                }
                btnOk.Focus();
            }
            catch (Exception ex)
            {
                btnOk.Focus();
                Errorlog.WriteError("AuditInventoryBatchSelection", "InvBatchSelection_Load", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Keeps a single tick: each realized row's Select cell is set to false, then the current
        /// row's cell is flipped, which after that reset leaves it true.
        /// </summary>
        private void dgvBatch_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvBatch.SelectedIndex > -1)
                {
                    dgvBatch.CurrentItem = dgvBatch.Items[dgvBatch.SelectedIndex];

                    DataRow dataRow = dgvBatch.GetContainerFromItem(dgvBatch.CurrentItem) as DataRow;
                    
                    // Only rows with a realized container are reset; rows that are not built (for
                    // example scrolled out of view) return null and are skipped.
                    foreach (object item in dgvBatch.Items)
                    {
                        DataRow dataRowAll = dgvBatch.GetContainerFromItem(item) as DataRow;

                        if (dataRowAll != null)
                        {
                            dataRowAll.Cells["Select"].Content = Convert.ToBoolean("False");
                        }
                    }

                    if (dataRow != null)
                    {
                        dataRow.Cells["Select"].Content = !Convert.ToBoolean(dataRow.Cells["Select"].Content);
                    }
                    else
                    {
                        // When the selected row has no container yet, the first row is made
                        // current and its tick is deferred to DoRow at ApplicationIdle priority,
                        // which gives the grid time to build the row.
                        dgvBatch.CurrentItem = dgvBatch.Items[0];

                        this.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle,
                                            new Action<object>(DoRow), dgvBatch.CurrentItem);
                    }
                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InterTransferInQueue", "dgvRecords_CellClick", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Flips the Select cell of the given item's row and moves focus into it; nothing happens
        /// if the row is still not realized or the cell has no content.
        /// </summary>
        private void DoRow(object item)
        {
            DataRow dataRow = dgvBatch.GetContainerFromItem(item) as DataRow;

            if (dataRow != null)
            {
                foreach (DataCell dc in dataRow.Cells)
                {
                    if (dc != null)
                    {
                        if (dc.FieldName == "Select")
                        {
                            if (dc.Content != null)
                            {
                                dc.Content = !Convert.ToBoolean(dc.Content);
                                dc.Focus();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Renames two column titles and hides the identifier, barcode and pack columns before the
        /// shared grid formatting runs; a missing column name throws and is reported here rather
        /// than in Window_Loaded.
        /// </summary>
        private void dgvWidthSetting()
        {
            try
            {
                dgvBatch.Columns["DrugName"].Title = "ItemName";
                dgvBatch.Columns["DrugID"].Visible = false;
                dgvBatch.Columns["Barcode"].Visible = false;
                dgvBatch.Columns["Mfg"].Title = "Company";
                dgvBatch.Columns["Pack"].Visible = false;

                GARLADOR.ClsGeneral.gridsetting(dgvBatch);
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                Errorlog.WriteError("AuditInventoryBatchSelection", "dgvWidthSetting", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns true when the batch may be taken without a warning, and false when the expiry is
        /// malformed or falls inside the rules below; any exception while reading the cell counts
        /// as passing.
        /// </summary>
        private bool checkExpired(DataRow dr)
        {
            try
            {
                // Only a five-character MM/YY value is checked further; a value of any other
                // length fails.
                if (dr.Cells["Expiry"].Content.ToString().Trim().Length == 5)
                {
                    string[] strExpiry = dr.Cells["Expiry"].Content.ToString().Trim().Split('/');
                    if (strExpiry.Length < 2) return false;

                    string month = strExpiry[0].Trim();
                    string year = strExpiry[1].Trim();
                    
                    if (!GARLADOR.ClsGeneral.IsNonZeroNumeric(month.Trim()))
                    {
                        return false;
                    }
                    if (Convert.ToInt32(month.Trim()) > 12 || Convert.ToInt32(month.Trim()) < 1)
                    {
                        return false;
                    }

                    if (!GARLADOR.ClsGeneral.IsNonZeroNumeric(year.Trim()))
                    {
                        return false;
                    }
                    if (!(year.Trim().Length == 2))
                    {
                        return false;
                    }
                    // An expiry year before the current two-digit year fails.
                    if (Convert.ToInt32(year.Trim()) < Convert.ToInt32(DateTime.Now.ToString("yy").Trim()))
                    {
                        return false;
                    }
                    // Within the current year, a batch fails unless its month is at least two past
                    // the current month. With the current month at 5, an expiry month of 6 gives 6
                    // - 2 = 4 < 5 and fails, while month 7 gives 5 and passes; any later year
                    // passes.
                    if ((Convert.ToInt32(month.Trim()) - 2) < DateTime.Now.Month)
                    {
                        if (!(Convert.ToInt32(year.Trim()) > Convert.ToInt32(DateTime.Now.ToString("yy"))))
                        {
                            return false;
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

        public bool IsSomething
        {
            get { return isSomething; }
            set { isSomething = value; }
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Accepting needs a visible grid with rows and a selected index. Otherwise the
                // user is told, the selection returns to the first row, and the results are
                // cleared so an earlier choice is not returned.
                if (dgvBatch.IsVisible && (dgvBatch.Items.Count > 0))
                {
                    if (dgvBatch.SelectedIndex > -1)
                    {
                        dgvBatch.CurrentItem = dgvBatch.Items[dgvBatch.SelectedIndex];

                        DataRow dataRow = dgvBatch.GetContainerFromItem(dgvBatch.CurrentItem) as DataRow;

                        // If the row container is missing or its Select cell is not ticked, the
                        // click does nothing and the window stays open.
                        if (dataRow != null)
                        {
                            if (Convert.ToBoolean(dataRow.Cells["Select"].Content))
                            {
                                if (checkExpired(dataRow))
                                {
                                    ItemBatch = dataRow.Cells["Batch"].Content.ToString().Trim();
                                    ItemExpiry = dataRow.Cells["Expiry"].Content.ToString().Trim();
                                    ItemMRP = dataRow.Cells["MRP"].Content.ToString().Trim();
                                    ItemPurchaseRate = dataRow.Cells["MRP"].Content.ToString().Trim();
                                    ItemDiscount = "0";
                                    this.Close();
                                }
                                else
                                {
                                    // A failing expiry check does not block the choice: if the
                                    // user confirms, the same values are copied as in the passing
                                    // case; if not, focus returns to OK.
                                    if (v.MsgBoxWarningYesNo("Batch Expired...\r\n\r\nDo you want to continue ?") == System.Windows.Forms.DialogResult.Yes)
                                    {
                                        ItemBatch = dataRow.Cells["Batch"].Content.ToString().Trim();
                                        ItemExpiry = dataRow.Cells["Expiry"].Content.ToString().Trim();
                                        ItemMRP = dataRow.Cells["MRP"].Content.ToString().Trim();
                                        ItemPurchaseRate = dataRow.Cells["MRP"].Content.ToString().Trim();
                                        ItemDiscount = "0";
                                        this.Close();
                                    }
                                    else
                                    {
                                        btnOk.Focus();
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        v.MsgBox("Invalid Batch Selected...");
                        
                        dgvBatch.SelectedIndex = 0;
                        
                        ItemBatch = "";
                        ItemExpiry = "";
                        ItemMRP = "";
                        ItemPurchaseRate = "";
                        ItemDiscount = "";

                        dgvBatch.Focus();
                    }
                }
                else
                {
                    v.MsgBox("Invalid Batch Selected...");

                    dgvBatch.SelectedIndex = 0;
                    
                    ItemBatch = "";
                    ItemExpiry = "";
                    ItemMRP = "";
                    ItemPurchaseRate = "";
                    ItemDiscount = "";

                    dgvBatch.Focus();
                }
            }
            catch (Exception ex)
            {
                btnOk.Focus();
                Errorlog.WriteError("AuditInventoryBatchSelection", "btnOk_Click", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes with the result fields left as they are, which is empty because each path
            // that fills them also closes the window.
            this.Close();
        }
    }
}
