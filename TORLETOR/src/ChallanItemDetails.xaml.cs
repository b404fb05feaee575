/*
 * Shows a table of challan item rows, handed in by the caller through dtBatch, in an Xceed
 * DataGrid. The rows are grouped under one header row per challan number, and the user ticks rows
 * to pick items. On Loaded, formatChallanDetail rebuilds the table into groups and dgvWidthSetting
 * hides or renames columns. Clicks, the Enter key and the select-all buttons write the Select cell
 * of realized row containers, which is why rows are brought into view before they are touched. OK
 * stores what ClsGeneral.GetCheckedDetail reads from the ticked rows in ChallanRecordID, and
 * Cancel, an invalid OK or an empty input leave it empty.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using GARLADOR;
using GARLADOR.BLL;

using System.Data.Sql;
using System.Data.SqlClient;

namespace TORLETOR
{
    public partial class ChallanItemDetails : Window
    {
        #region Declaration
        /// <summary>
        /// Result of the dialog; it is public, so the caller can still read it from the instance
        /// after the window closes.
        /// </summary>
        public string ChallanRecordID = "";
        /// <summary>
        /// Must already hold rows when Loaded fires, otherwise the window closes at once; Load
        /// replaces it with the grouped table.
        /// </summary>
        public DataTable dtBatch = new DataTable();
        #endregion 

        #region Constructor
        public ChallanItemDetails()
        {
            InitializeComponent();
        }
        #endregion

        #region Events
        private void ChallanItemDetails_Load(object sender, RoutedEventArgs e)
        {
            // With no rows there is nothing to pick, so the result is cleared and the window
            // closed before any grid setup.
            if (dtBatch.Rows.Count > 0)
            {
                // Column settings and the key handler below need the grouped table, so formatting
                // runs first.
                dtBatch = formatChallanDetail(dtBatch);
                dgvBatch.ItemsSource = ClsGeneral.modifyTable(dtBatch, false).DefaultView;
                dgvWidthSetting();
                // Enter handling is wired here in code and only when rows are shown.
                dgvBatch.KeyDown += dgvBatch_KeyPress;
            }
            else
            {
                ChallanRecordID = "";
                Close();
            }
            btnOk.Focus();
        }
        /// <summary>
        /// Builds a table with the same columns in which each challan number gets a header row
        /// followed by its item rows, numbered from 1 in SNo. For example, sorted rows A, B, A give
        /// header A, A rows SNo 1 and 2, header B, B row SNo 1; the second A row is skipped because
        /// A was already emitted.
        /// </summary>
        private DataTable formatChallanDetail(DataTable dtList)
        {
            try
            {
                // Clone copies only the columns, so the output starts empty.
                DataTable dt = dtList.Clone();
                String ChallanNo = "";
                System.Collections.Generic.HashSet<string> seenChallans = new System.Collections.Generic.HashSet<string>();
                DataRow[] drrow;
                DataRow drnew;
                int count = 1;
                // Setting Sort on the DefaultView also changes the sort of the caller's table
                // view; ToTable then gives a sorted copy to walk, so notes appear in order of
                // their first date.
                DataView dv = dtList.DefaultView;
                dv.Sort = "ChallanDate asc";
                dtList = dv.ToTable();
                foreach (DataRow dr in dtList.Rows)
                {
                    // An error while building one note is swallowed; any header or rows already
                    // added for it stay and the loop moves on to the next row.
                    try
                    {
                        // seenChallans holds every note number already emitted, so a row is skipped
                        // when its note number is in it. Rows of one note are already consumed by the
                        // Select below, so the skip stops a note being emitted twice.
                        if (seenChallans.Contains(dr["ChallanNo"].ToString().Trim().Replace("'", "")))
                            continue;
                        ChallanNo = dr["ChallanNo"].ToString().Trim().Replace("'", "");
                        seenChallans.Add(ChallanNo);

                        // Apostrophes were stripped from ChallanNo so the value cannot end the
                        // quoted literal in this filter expression.
                        drrow = dtList.Select("[ChallanNo]='" + ChallanNo + "'");

                        if (drrow.Length > 0)
                        {
                            // Only ItemName is set on the header row, so its SNo stays empty;
                            // dgvBatch_CellClick uses the empty SNo to tell header rows from item
                            // rows.
                            drnew = dt.NewRow();
                            drnew["ItemName"] = ("ChallanNo - " + drrow[0]["ChallanNo"].ToString()).ToUpper().Trim();
                            dt.Rows.Add(drnew);

                            // Numbering restarts for each note.
                            count = 1;
                            foreach (DataRow dr1 in drrow)
                            {
                                drnew = dt.NewRow();
                                foreach (DataColumn dc in dt.Columns)
                                {
                                    if (dc.ColumnName == "SNo")
                                    {
                                        drnew[dc.ColumnName] = count.ToString();
                                    }
                                    else
                                    {
                                        drnew[dc.ColumnName] = dr1[dc.ColumnName].ToString();
                                    }
                                }
                                dt.Rows.Add(drnew);
                                count += 1;
                            }
                        }

                    }
                    catch { }
                }
                return dt;
            }
            catch (Exception ex)
            {
                // Returns dtList, which is the sorted but ungrouped copy once the sort has run, so
                // the grid still gets rows after a failure.
                GARLADOR.Validation.v.MsgBox(ex.Message); Errorlog.WriteError("ChallanItemDetails", "formatChallanDetail", ex.Message, ex.StackTrace);
                return dtList;
            }
        }
        /// <summary>
        /// Hides key and total columns and blanks the titles of the tick and number columns.
        /// </summary>
        private void dgvWidthSetting()
        {
            try
            {
                // Columns are looked up by name, so a missing column throws and the remaining
                // settings are skipped after the error is logged.
                dgvBatch.Columns["RecordID"].Visible = false;
                dgvBatch.Columns["DrugID"].Visible = false;
                dgvBatch.Columns["Select"].Title = "";
                dgvBatch.Columns["SNo"].Title = "";
                dgvBatch.Columns["ChallanNo"].Visible = false;
                dgvBatch.Columns["ChallanDate"].Title = "Date";
                dgvBatch.Columns["TotalQty"].Visible = false;
                dgvBatch.Columns["MRP"].Visible = false;
                dgvBatch.Columns["PurchaseRate"].Visible = false;
                // Column names are passed to ClsGeneral.gridsetting as comma-separated lists.
                ClsGeneral.gridsetting(dgvBatch, "Qty,TotalQty,MRP,PurchaseRate,Discount,VAT,NetAmt", "Select,SNo");
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message); Errorlog.WriteError("ChallanItemDetails", "dgvWidthSetting", ex.Message, ex.StackTrace);
            }
        }
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // A row must be selected, but the result is built from the ticked rows, not from the
            // selected one.
            if (dgvBatch.IsVisible == true && dgvBatch.Items.Count > 0 && dgvBatch.SelectedIndex > -1)
            {
                // Reads RecordID from rows whose select cell is ticked, through
                // ClsGeneral.GetCheckedDetail.
                ChallanRecordID = ClsGeneral.GetCheckedDetail(dgvBatch, "select", "RecordID");
                this.Close();
            }
            else
            {
                GARLADOR.Validation.v.MsgBox("Invalid Challan Item Selected...");
                ChallanRecordID = "";
                btnOk.Focus();
            }
        }
        /// <summary>
        /// Cancel always leaves an empty result.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            ChallanRecordID = "";
            this.Close();
        }
        /// <summary>
        /// Toggles the tick of the selected row; if it is a header row, the new state is copied to
        /// every item row below it until the next header or the end of the grid, and each touched
        /// row is recoloured. For example, clicking an unticked header A in header A, row 1, row 2,
        /// header B ticks A, row 1 and row 2, then stops at B.
        /// </summary>
        private void dgvBatch_CellClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvBatch.SelectedIndex > -1)
                {
                    if (dgvBatch.Items.Count > 0)
                    {
                        dgvBatch.CurrentItem = dgvBatch.Items[dgvBatch.SelectedIndex];
                        object clickedItem = dgvBatch.CurrentItem;

                        Xceed.Wpf.DataGrid.DataRow dgvrowSNO = dgvBatch.GetContainerFromItem(dgvBatch.CurrentItem) as Xceed.Wpf.DataGrid.DataRow;
                        if (dgvrowSNO != null)
                        {
                            // Cell content is read through Convert.ToBoolean, so a null or false
                            // content counts as unticked and becomes ticked.
                            if (Convert.ToBoolean(dgvrowSNO.Cells["Select"].Content) == true)
                                dgvrowSNO.Cells["Select"].Content = false;
                            else
                                dgvrowSNO.Cells["Select"].Content = true;

                            // Header just unticked: clear its item rows.
                            if (dgvrowSNO.Cells["SNo"].Content.ToString() == "" && Convert.ToBoolean(dgvrowSNO.Cells["Select"].Content) == false)
                            {
                                // Walks forward from the clicked row, moving CurrentItem as it
                                // goes.
                                for (int i = dgvBatch.SelectedIndex + 1; i < dgvBatch.Items.Count; i++)
                                {
                                    dgvBatch.CurrentItem = dgvBatch.Items[i];
                                    // Rows scrolled out of view are brought into view first so
                                    // that their container is created.
                                    dgvBatch.BringItemIntoView(dgvBatch.CurrentItem);
                                    dgvBatch.UpdateLayout();
                                    Xceed.Wpf.DataGrid.DataRow dr = dgvBatch.GetContainerFromItem(dgvBatch.CurrentItem) as Xceed.Wpf.DataGrid.DataRow;

                                    if (dr != null)
                                    {
                                        // The next empty SNo marks the next note's header, which
                                        // ends this note's rows.
                                        if (dr.Cells["SNo"].Content.ToString() == "")
                                            break;
                                        dr.Cells["Select"].Content = false;
                                        // Colour follows the value just written, so here it is
                                        // always the empty colour.
                                        if (Convert.ToBoolean(dr.Cells["select"].Content))
                                        {
                                            dr.Cells["Select"].Background = ClsGeneral.GridSNoColor;
                                            dr.Cells["SNo"].Background = ClsGeneral.GridSNoColor;
                                        }
                                        else
                                        {
                                            dr.Cells["Select"].Background = ClsGeneral.GridSNoEmptyColor;
                                            dr.Cells["SNo"].Background = ClsGeneral.GridSNoEmptyColor;
                                        }

                                    }

                                }
                            }
                            else if (dgvrowSNO.Cells["SNo"].Content.ToString() == "" && Convert.ToBoolean(dgvrowSNO.Cells["Select"].Content) == true)
                            {
                                // Header just ticked: tick its item rows, same walk as above.
                                for (int i = dgvBatch.SelectedIndex + 1; i < dgvBatch.Items.Count; i++)
                                {
                                    dgvBatch.CurrentItem = dgvBatch.Items[i];
                                    dgvBatch.BringItemIntoView(dgvBatch.CurrentItem);
                                    dgvBatch.UpdateLayout();
                                    Xceed.Wpf.DataGrid.DataRow dr = dgvBatch.GetContainerFromItem(dgvBatch.CurrentItem) as Xceed.Wpf.DataGrid.DataRow;

                                    if (dr != null)
                                    {
                                        if (dr.Cells["SNo"].Content.ToString() == "")
                                            break;
                                        dr.Cells["Select"].Content = true;
                                        // The value was just set to true, so these rows get the
                                        // ticked colour.
                                        if (Convert.ToBoolean(dr.Cells["select"].Content))
                                        {
                                            dr.Cells["Select"].Background = ClsGeneral.GridSNoColor;
                                            dr.Cells["SNo"].Background = ClsGeneral.GridSNoColor;
                                        }
                                        else
                                        {
                                            dr.Cells["Select"].Background = ClsGeneral.GridSNoEmptyColor;
                                            dr.Cells["SNo"].Background = ClsGeneral.GridSNoEmptyColor;
                                        }
                                    }

                                }
                            }

                            // The loops above may scroll and move the current item, so the clicked
                            // row's container is fetched again.
                            dgvBatch.BringItemIntoView(clickedItem);
                            dgvBatch.UpdateLayout();
                            // Colours the clicked row by its final tick state.
                            dgvrowSNO = dgvBatch.GetContainerFromItem(clickedItem) as Xceed.Wpf.DataGrid.DataRow;
                            if (Convert.ToBoolean(dgvrowSNO.Cells["Select"].Content))
                            {
                                dgvrowSNO.Cells["Select"].Background = ClsGeneral.GridSNoColor;
                                dgvrowSNO.Cells["SNo"].Background = ClsGeneral.GridSNoColor;
                            }
                            else
                            {
                                dgvrowSNO.Cells["Select"].Background = ClsGeneral.GridSNoEmptyColor;
                                dgvrowSNO.Cells["SNo"].Background = ClsGeneral.GridSNoEmptyColor;
                            }
                        }

                    }
                    else
                        return;
                }
                // Focus returns to OK after a click, and also after an error; when the grid has no
                // items the method returns without moving focus.
                btnOk.Focus();
            }
            catch
            { btnOk.Focus(); }


        }
        /// <summary>
        /// Handles KeyDown; every key except Return is ignored.
        /// </summary>
        private void dgvBatch_KeyPress(Object o, KeyEventArgs e)
        {
            try
            {
                if (e.Key != Key.Return)
                    return;
                if (dgvBatch.IsVisible == true && dgvBatch.Items.Count > 0 && dgvBatch.SelectedIndex > -1)
                {
                    if (dgvBatch.Items.Count > 0)
                    {
                        // Enter toggles the tick of the selected row.
                        dgvBatch.CurrentItem = dgvBatch.Items[dgvBatch.SelectedIndex];
                        Xceed.Wpf.DataGrid.DataRow dgvrowSNO = dgvBatch.GetContainerFromItem(dgvBatch.CurrentItem) as Xceed.Wpf.DataGrid.DataRow;
                        // Unlike a click, Enter does not copy a header's state to its item rows or
                        // change cell colours.
                        if (dgvrowSNO != null)
                        {
                            if (Convert.ToBoolean(dgvrowSNO.Cells["Select"].Content) == true)
                                dgvrowSNO.Cells["Select"].Content = false;
                            else
                                dgvrowSNO.Cells["Select"].Content = true;
                        }
                    }
                }
                btnOk.Focus();
            }
            catch
            { btnOk.Focus(); }
        }
        /// <summary>
        /// Ticks every row, header rows included.
        /// </summary>
        private void btnSelectAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvBatch.Items.Count > 0)
                {
                    // Rows without a container are brought into view so that they are ticked
                    // too. The header rows are ticked too, and their cell colours are not
                    // refreshed here.
                    foreach (var item in dgvBatch.Items)
                    {
                        Xceed.Wpf.DataGrid.DataRow dr = dgvBatch.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;
                        if (dr == null)
                        {
                            dgvBatch.BringItemIntoView(item);
                            dgvBatch.UpdateLayout();
                            dr = dgvBatch.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;
                        }
                        if (dr != null)
                        {
                            // Convert.ToBoolean("True") parses to true, so the cell gets a bool
                            // value.
                            dr.Cells["Select"].Content = Convert.ToBoolean("True");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("ChallanItemDetails", "btnSelectAll_Click", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
        }
        /// <summary>
        /// Clears the tick of every row, bringing rows without a container into view first; cell
        /// colours are not refreshed here either.
        /// </summary>
        private void btnUnselectAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvBatch.Items.Count > 0)
                {
                    foreach (var item in dgvBatch.Items)
                    {
                        Xceed.Wpf.DataGrid.DataRow dr = dgvBatch.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;
                        if (dr == null)
                        {
                            dgvBatch.BringItemIntoView(item);
                            dgvBatch.UpdateLayout();
                            dr = dgvBatch.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;
                        }
                        if (dr != null)
                        {
                            // Convert.ToBoolean("False") parses to false.
                            dr.Cells["Select"].Content = Convert.ToBoolean("False");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("ChallanItemDetails", "btnUnselectAll_Click", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
        }
        #endregion
    }
}
