/*
 * Shows a caller-supplied table of items in a dialog, lets the user tick one row, and returns that
 * row's name and ID through the public fields. The caller fills dtBatch before the window loads.
 * The load handler binds the table returned by ClsGeneral.modifyTable and relabels its columns, or
 * closes at once if dtBatch is empty. A cell click resets every realized row's Select cell and
 * ticks the clicked one, and OK re-reads the selected row before closing. The caller reads
 * ItemName and ItemID once the window has closed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using GARLADOR;
using static GARLADOR.Validation;
using Xceed.Wpf.DataGrid;
using GARLADOR.BLL;

namespace TORLETOR
{
    /// <summary>
    /// Interaction logic for ItemSubstituteDetail.xaml
    /// </summary>
    public partial class ItemSubstituteDetail : Window
    {
        /// <summary>
        /// The caller must fill this before the window loads; row 0's ItemNo feeds the salt label.
        /// </summary>
        public System.Data.DataTable dtBatch = new System.Data.DataTable();
        /// <summary>
        /// Together with ItemID, this is set by cell clicks and by OK, and cleared by
        /// btnCancel_Click or by OK when the choice is invalid.
        /// </summary>
        public string ItemName = "";
        public string ItemID = "";
        public ItemSubstituteDetail()
        {
            InitializeComponent();
        }

        private void ItemSubstituteDetail_Load(object sender, RoutedEventArgs e)
        {
            lblSaltName.Content = "";
            // With no rows, the window closes straight away, although the focus call after the
            // branch still runs.
            if (dtBatch.Rows.Count > 0)
            {
                lblSaltName.Content = ClsGeneral.GetSaltCode(dtBatch.Rows[0]["ItemNo"].ToString().Trim());
                dgvBatch.ItemsSource = ClsGeneral.modifyTable(dtBatch,false).DefaultView;
                
                // These lookups need the bound table to contain these column names.
                dgvBatch.Columns["Select"].Title = "";
                dgvBatch.Columns["DrugID"].Visible = false;
                dgvBatch.Columns["DrugName"].Title = "ItemName";
                dgvBatch.Columns["BoxNo"].Title = "Location";
                dgvBatch.Columns["Vat%"].Visible=false;
                dgvBatch.Columns["MRP"].Visible = false;
                dgvBatch.Columns["Mfg"].Title = "Company";
                // Unlike the columns above, Salt is checked for null before it is removed.
                if (dgvBatch.Columns["Salt"] != null)
                {
                    dgvBatch.Columns.Remove(dgvBatch.Columns["Salt"]);
                }
                ClsGeneral.gridsetting(dgvBatch, "Size,BoxNo,MRP,QOH,Vat%", "QOH,Select");
            }
            else
            {
                Close();
            }
            btnCancel.Focus();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            ItemName = "";
            ItemID = "";
            Close();
        }

        private void dgvBatch_CellClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvBatch.SelectedIndex > -1)
                {
                    dgvBatch.CurrentItem = dgvBatch.Items[dgvBatch.SelectedIndex];
                    var myDataRow = dgvBatch.GetContainerFromItem(dgvBatch.CurrentItem) as Xceed.Wpf.DataGrid.DataRow;
                    // Rows whose GetContainerFromItem result is null are skipped and keep their
                    // Select value.
                    foreach (var item in dgvBatch.Items)
                    {
                        Xceed.Wpf.DataGrid.DataRow dr = dgvBatch.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;
                        if (dr != null)
                        {
                            dr.Cells["Select"].Content = Convert.ToBoolean("False");
                        }
                    }
                    if (myDataRow != null)
                    {
                        // The loop above has just reset this row to false, so the toggle always
                        // sets it to true. For example, clicking a row that is already ticked
                        // leaves it ticked.
                        myDataRow.Cells["Select"].Content = !Convert.ToBoolean(myDataRow.Cells["Select"].Content);

                        if (Convert.ToBoolean(myDataRow.Cells["Select"].Content))
                        {
                            // These values are uppercased here, but btnOk_Click reads them again
                            // without uppercasing, so after OK they keep the grid's casing.
                            ItemName = myDataRow.Cells["DrugName"].Content.ToString().ToUpper().Trim();
                            ItemID = myDataRow.Cells["DrugID"].Content.ToString().ToUpper().Trim();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                btnCancel.Focus();
                Errorlog.WriteError("ItemSubstituteDetail", "dgvBatch_CellClick",ex.Message,ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // OK needs the grid to be visible, to hold at least one row, and to have a
                // selection.
                if (dgvBatch.IsVisible && dgvBatch.Items.Count > 0 && dgvBatch.SelectedIndex > -1)
                {
                    dgvBatch.CurrentItem = dgvBatch.Items[dgvBatch.SelectedIndex];
                    var myDataRow = dgvBatch.GetContainerFromItem(dgvBatch.CurrentItem) as Xceed.Wpf.DataGrid.DataRow;
                    // Select is only set to true by dgvBatch_CellClick, so a row that is
                    // highlighted but never clicked counts as invalid.
                    if (Convert.ToBoolean(myDataRow.Cells["Select"].Content))
                    {
                        ItemName = myDataRow.Cells["DrugName"].Content.ToString().Trim();
                        ItemID = myDataRow.Cells["DrugID"].Content.ToString().Trim();
                        Close();
                    }
                    else
                    {
                        v.MsgBox("Invalid Item Selected....");
                        // Both results are cleared so that the caller sees empty strings for an
                        // invalid choice.
                        ItemName = "";
                        ItemID = "";
                        btnCancel.Focus();
                    }
                }
                else
                {
                    v.MsgBox("Invalid Item Selected....");
                    ItemName = "";
                    ItemID = "";
                    btnCancel.Focus();
                }
            }
            catch (Exception ex)
            {
                btnOk.Focus();
                Errorlog.WriteError("ItemSubstituteDetail", "btnOk_Click", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// This handler closes without clearing, so the ItemName and ItemID from the last cell
        /// click stay set for the caller.
        /// </summary>
        private void btnCancel_Click_1(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
