/*
 * Shows a table of batches in a grid and hands the chosen row's MRP back to the caller through
 * SalesMRP. The caller fills dtBatch before the window loads. On load, a non-empty table is bound
 * to the grid and the columns are set up; an empty one closes the window at once with no MRP. A
 * row click or OK with a selected row stores the trimmed MRP and closes. Cancel, an empty table or
 * an invalid OK leaves SalesMRP empty.
 */
using GARLADOR.BLL;
using static GARLADOR.Validation;
using GARLADOR;
using System;
using System.Windows;

namespace TORLETOR
{
    /// <summary>
    /// Interaction logic for MRPSelectionPopup.xaml
    /// </summary>
    public partial class MRPSelectionPopup : Window
    {
        /// <summary>
        /// Result read by the caller after the window closes; it stays an empty string whenever no
        /// MRP was accepted.
        /// </summary>
        public string SalesMRP = "";
        /// <summary>
        /// Read only by the load handler, so it must be filled before the window loads.
        /// </summary>
        public System.Data.DataTable dtBatch = new System.Data.DataTable();

        public MRPSelectionPopup()
        {
            InitializeComponent();
        }

        private void MRPSelectionPopup_Load(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dtBatch.Rows.Count > 0)
                {
                    dgvBatch.ItemsSource = ClsGeneral.modifyTable(dtBatch, false).DefaultView;
                    dgvWidthSetting();
                }
                else
                {
                    SalesMRP = "";
                    // Close runs inside the handler, so the btnOk.Focus call below still executes.
                    this.Close();
                }
                btnOk.Focus();
            }
            catch (Exception ex)
            {
                btnOk.Focus();
                Errorlog.WriteError("InvBatchSelection", "InvBatchSelection_Load", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        private void dgvWidthSetting()
        {
            try
            {
                // Blanks the header of the checkbox column that marks the chosen row.
                dgvBatch.Columns["Select"].Title = "";
                ClsGeneral.gridsetting(dgvBatch, "Qty,QOH,Size,MRP,Discount,VAT,NetAmt", "Select");
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                Errorlog.WriteError("MRPSelectionPopup", "dgvWidthSetting", ex.Message, ex.StackTrace);
            }
        }

        private void dgvBatch_CellClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvBatch.SelectedIndex > -1)
                {
                    if (dgvBatch.Items.Count > 0)
                    {
                        // Syncs CurrentItem with SelectedIndex so the container lookup returns the
                        // clicked row.
                        dgvBatch.CurrentItem = dgvBatch.Items[dgvBatch.SelectedIndex];
                        var dr = dgvBatch.GetContainerFromItem(dgvBatch.CurrentItem) as Xceed.Wpf.DataGrid.DataRow;
                        // Clears Select on every row that has a container; the null check skips
                        // items with no DataRow container.
                        foreach (var item in dgvBatch.Items)
                        {
                            var dr1 = dgvBatch.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;
                            if (dr1 != null)
                            {
                                dr1.Cells["Select"].Content = Convert.ToBoolean("false");
                            }
                        }
                        if (dr != null)
                        {
                            // The loop above has already reset this row to false, so the toggle
                            // always sets it true, and a click on any row with a container selects
                            // it and closes the window.
                            dr.Cells["Select"].Content = !Convert.ToBoolean(dr.Cells["Select"].Content);
                            if (Convert.ToBoolean(dr.Cells["Select"].Content))
                            {
                                SalesMRP = dr.Cells["MRP"].Content.ToString().Trim();
                                this.Close();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                btnOk.Focus();
                Errorlog.WriteError("MRPSelectionPopup", "dgvBatch_CellClick", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Accepts only when the grid is shown, has rows and has a selected row; anything
                // else is rejected with a message.
                if (dgvBatch.IsVisible && dgvBatch.Items.Count > 0 && dgvBatch.SelectedIndex > -1)
                {
                    dgvBatch.CurrentItem = dgvBatch.Items[dgvBatch.SelectedIndex];
                    var dr = dgvBatch.GetContainerFromItem(dgvBatch.CurrentItem) as Xceed.Wpf.DataGrid.DataRow;
                    // The selected row must also have its Select cell set to true.
                    if (Convert.ToBoolean(dr.Cells["Select"].Content))
                    {
                        SalesMRP = dr.Cells["MRP"].Content.ToString().Trim();
                        this.Close();
                    }
                    else
                    {
                        v.MsgBox("Invalid Batch MRP Selected...");
                        SalesMRP = "";
                        dgvBatch.Focus();
                    }
                }
                else
                {
                    v.MsgBox("Invalid Batch MRP Selected...");
                    SalesMRP = "";
                    dgvBatch.Focus();
                }
            }
            catch (Exception ex)
            {
                // Unlike the other handlers, this one logs the exception but shows no message.
                Errorlog.WriteError("MRPSelectionPopup", "btnOk_Click", ex.Message, ex.StackTrace);
                btnOk.Focus();
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Clears the result so the caller sees that nothing was chosen.
            SalesMRP = "";
            this.Close();
        }
    }
}
