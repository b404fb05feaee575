/*
 * A WPF window that searches RX_Drug rows as the user types and hands back one chosen item's
 * number and name through public fields. Window_Loaded restores the last filter checkbox and
 * search text from GlobalData.GlobalVariables and picks the sort order from OpenedFrom. Each text
 * change builds one SQL query, whose WHERE clause comes from the single checked filter box, and
 * binds the result to the Xceed grid. Arrow keys in the search box move a highlighted row tracked
 * by index, whose Select cell marks it. Enter, double-click or OK confirm only a row whose Select
 * cell is true, store the pick and the search text, and close the window.
 */
using GARLADOR;
using GARLADOR.BLL;
using static GARLADOR.Validation;
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Xceed.Wpf.DataGrid;
using DataRow = Xceed.Wpf.DataGrid.DataRow;

namespace TORLETOR.PopUp
{
    /// <summary>
    /// Interaction logic for AdvancedItemSearch.xaml
    /// </summary>
    public partial class AdvancedItemSearch : Window
    {
        /// <summary>
        /// Compared case-insensitively and ignoring spaces against "sale". A match sorts by stock
        /// in Window_Loaded and hides the PRate column after each search.
        /// </summary>
        public string OpenedFrom = "";
        /// <summary>
        /// Holds the confirmed row's ItemNo after a successful OK. It is reset to empty on Cancel
        /// or an invalid selection.
        /// </summary>
        public string SelectdDrugID = "";
        /// <summary>
        /// Holds the confirmed row's ItemName, trimmed and upper-cased. It is cleared in the same
        /// cases as SelectdDrugID.
        /// </summary>
        public string SelectdDrugName = "";

        /// <summary>
        /// Appended to every search query. Window_Loaded replaces it according to OpenedFrom.
        /// </summary>
        private string orderby = " order by ItemName";
        /// <summary>
        /// Position of the highlighted row, used by the arrow-key handling and returnselection. It
        /// is reset to 0 whenever a search rebinds or clears the grid, to match SelectedIndex 0.
        /// </summary>
        private int index = 0;

        public AdvancedItemSearch()
        {
            InitializeComponent();
        }

        private void txtItemSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Stays an empty table when the search box is blank, so the row-count check below
                // clears the grid instead of querying.
                DataTable dt = new DataTable();

                // Each column is null-guarded: rows whose ItemNumber is missing become '0' and are
                // excluded, a missing MRP or PRate shows as 1, and a missing QOH shows as 0. GP is
                // '0.00' when both prices are 0. Otherwise it is (A − B) / B × 100, where A is MRP
                // (PRate if MRP is 0, or 1 if both are 0) and B is PRate (MRP if PRate is 0).
                // Example: MRP 120 and PRate 100 give (120 − 100) / 100 × 100 = 20. MRP 0 and
                // PRate 50 give (50 − 50) / 50 × 100 = 0.
                string strSql = "select isnull(ItemNumber,'0') as 'ItemNo',ItemName,Size,PackSize as 'Packaging',convert(varchar(20),convert(money,isnull(MRP,'1'))) as 'MRP',convert(varchar(20),convert(money,isnull(PurchaseRate,'1'))) as 'PRate',convert(varchar(20),convert(money,isnull(QOH,'0.00'))) as 'QOH',case when convert(money,isnull(MRP,'1')) = '0' and convert(money,isnull(PurchaseRate,'1')) = '0' then '0.00' else convert(varchar(20),convert(money,isnull(((case convert(money,isnull(MRP,'1')) when '0' then case convert(money,isnull(PurchaseRate,'1')) when '0' then 1 else convert(money,isnull(PurchaseRate,'1')) end else convert(money,isnull(MRP,'1')) end) - (case convert(money,isnull(PurchaseRate,'1')) when '0' then case convert(money,isnull(MRP,'1')) when '0' then 1 else convert(money,isnull(MRP,'1')) end else convert(money,isnull(PurchaseRate,'1')) end)) / (case convert(money,isnull(PurchaseRate,'1')) when '0' then case convert(money,isnull(MRP,'1')) when '0' then 1 else convert(money,isnull(MRP,'1')) end else convert(money,isnull(PurchaseRate,'1')) end),'1')) * 100) end as 'GP'  from RX_Drug where isnull(ItemNumber,'0') !='0' ";

                string strWhr = "";

                if (txtItemSearch.Text.Trim() != "")
                {
                    // Single quotes are doubled so the text stays inside the SQL string literals
                    // built below. For example, Baby's becomes Baby''s.
                    string strSearch = txtItemSearch.Text.Trim().Replace("'", "''");

                    // MRP mode compares the exact money value, so the text must be numeric first.
                    // When it is not, the message is shown and the clause stays empty, so the
                    // item-name fallback further down applies.
                    if (chkMRPWise.IsChecked == true)
                    {
                        if (ClsGeneral.IsNumeric(txtItemSearch.Text.ToString().Trim()))
                        {
                            strWhr = strWhr = " and convert(money,isnull(MRP,'0')) = '" + strSearch + "' ";
                        }
                        else
                        {
                            v.MsgBox("MRP should be Numeric Only....");
                            txtItemSearch.Focus();
                            txtItemSearch.SelectAll();
                        }
                    }

                    // Each checked box overwrites the clause rather than adding to it, and
                    // CheckBoxChange keeps at most one box checked. Item number, barcode, item
                    // name and Mfg use a prefix match, while Size and MRP need equality. Example:
                    // "para" with the item-name box checked gives ItemName like 'para%'.
                    if (chkItemNumber.IsChecked == true)
                        strWhr = strWhr = " and isnull(ItemNumber,'0') like '" + strSearch + "%' ";

                    if (chkBarcode.IsChecked == true)
                        strWhr = strWhr = " and isnull(Barcode,'0') like '" + strSearch + "%' ";

                    if (chkPackSize.IsChecked == true)
                        strWhr = strWhr = " and isnull(Size,'0') = '" + strSearch + "' ";

                    if (chkItemName.IsChecked == true)
                        strWhr = strWhr = " and isnull(ItemName,'') like '" + strSearch + "%' ";

                    if (chkComany.IsChecked == true)
                        strWhr = strWhr = " and isnull(Mfg,'0') like '" + strSearch + "%' ";

                    // When no box is checked, the search falls back to an item-name prefix match.
                    if (strWhr == "")
                        strWhr = strWhr = " and isnull(ItemName,'') like '" + strSearch + "%' ";

                    dt = GARLADOR.BLL.DB.GetData(strSql + strWhr + " " + orderby ?? "");
                }

                // The grid is rebound on every keystroke. The bound view is expected to carry a
                // Select column, which the query itself does not return, and its header is
                // blanked.
                if (dt.Rows.Count > 0)
                {
                    dgvBatch.ItemsSource = ClsGeneral.modifyTable(dt, false).DefaultView;
                    dgvBatch.Columns["Select"].Title = "";
                    // When the window was opened from a sale, the purchase rate is kept out of
                    // view.
                    if (OpenedFrom.Trim().ToLower() == ("sale").Trim().ToLower())
                    {
                        dgvBatch.Columns["PRate"].Visible = false;
                    }
                    ClsGeneral.gridsetting(dgvBatch);
                    dgvBatch.Focus();

                    // The first row becomes both selected and current, and index is reset so that
                    // arrow keys start from row 0.
                    dgvBatch.SelectedIndex = 0;
                    index = 0;
                    dgvBatch.CurrentItem = dgvBatch.Items[dgvBatch.SelectedIndex];
                    DataRow myItemRow = dgvBatch.GetContainerFromItem(dgvBatch.CurrentItem) as DataRow;
                }
                else
                {
                    // An empty result or a blank search unbinds the grid, so the Items.Count
                    // checks elsewhere see 0.
                    dgvBatch.ItemsSource = null;
                    index = 0;
                }
                // Focus goes back to the search box so typing can continue after the grid took
                // focus above.
                txtItemSearch.Focus();
            }
            catch (Exception ex)
            {
                btnOk.Focus();
                Errorlog.WriteError("AdvancedItemSearch", "dgvBatch_CellClick", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Null values are normalised to empty strings so that the Trim and ToLower calls
                // below cannot fail on a first open.
                if (GlobalData.GlobalVariables.LastSearchDrugName == null)
                    GlobalData.GlobalVariables.LastSearchDrugName = "";

                if (GlobalData.GlobalVariables.LastSearchFilter == null)
                    GlobalData.GlobalVariables.LastSearchFilter = "";

                // LastSearchFilter holds the Name of the last chosen checkbox, as saved by
                // CheckBoxChange, and is matched case-insensitively. Checking a box here raises
                // its Checked handler, which unchecks the other boxes.
                if (GlobalData.GlobalVariables.LastSearchFilter.Trim() != "")
                {
                    if (GlobalData.GlobalVariables.LastSearchFilter.ToLower() == ("chkItemName").ToLower())
                    {
                        chkItemName.IsChecked = true;
                    }

                    if (GlobalData.GlobalVariables.LastSearchFilter.ToLower() == ("chkPackSize").ToLower())
                    {
                        chkPackSize.IsChecked = true;
                    }

                    if (GlobalData.GlobalVariables.LastSearchFilter.ToLower() == ("chkItemNumber").ToLower())
                    {
                        chkItemNumber.IsChecked = true;
                    }

                    if (GlobalData.GlobalVariables.LastSearchFilter.ToLower() == ("chkMRPWise").ToLower())
                    {
                        chkMRPWise.IsChecked = true;
                    }

                    if (GlobalData.GlobalVariables.LastSearchFilter.ToLower() == ("chkBarcode").ToLower())
                    {
                        chkBarcode.IsChecked = true;
                    }

                    if (GlobalData.GlobalVariables.LastSearchFilter.ToLower() == ("chkComany").ToLower())
                    {
                        chkComany.IsChecked = true;
                    }
                }


                // The previous successful search text is put back, which raises TextChanged and
                // runs the search.
                if (GlobalData.GlobalVariables.LastSearchDrugName.Trim() != "")
                {
                    txtItemSearch.Text = GlobalData.GlobalVariables.LastSearchDrugName.Trim();
                }

                // In a sale, items with the highest QOH come first; in any other case they are
                // sorted alphabetically by name.
                if (OpenedFrom.Trim().ToLower() == ("sale").Trim().ToLower())
                {
                    orderby = " order by convert(money,qoh) desc";
                }
                else
                {
                    orderby = " order by ItemName";
                }
                btnOk.Focus();
            }
            catch (Exception ex)
            {
                btnOk.Focus();
                Errorlog.WriteError("AdvancedItemSearch", "dgvBatch_CellClick", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
            finally
            {
                // Runs even after an error. Selecting all the text lets the next keystroke replace
                // the restored search.
                txtItemSearch.Focus();
                txtItemSearch.SelectAll();
            }
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A pick needs a visible grid with at least one row and a selected row.
                if (dgvBatch.Visibility == Visibility.Visible && dgvBatch.Items.Count > 0 && dgvBatch.SelectedIndex > -1)
                {
                    dgvBatch.CurrentItem = dgvBatch.Items[dgvBatch.SelectedIndex];
                    DataRow myItemRow = dgvBatch.GetContainerFromItem(dgvBatch.CurrentItem) as DataRow;
                    // The Select cell is set to true only by returnselection, dgvBatch_GotFocus,
                    // or the Enter and double-click handlers. A selected row whose cell is false
                    // is rejected.
                    if (Convert.ToBoolean(myItemRow.Cells["Select"].Content) == true)
                    {
                        SelectdDrugID = myItemRow.Cells["ItemNo"].Content.ToString().Trim();
                        SelectdDrugName = myItemRow.Cells["ItemName"].Content.ToString().ToUpper().Trim();

                        // The search text is remembered only after a successful pick, so
                        // Window_Loaded can restore it the next time the window opens.
                        GlobalData.GlobalVariables.LastSearchDrugName = txtItemSearch.Text.Trim();

                        this.Close();
                    }
                    else
                    {
                        // After a rejected pick, the outputs are cleared so that a stale value is
                        // not left behind, and the user returns to the search box.
                        v.MsgBox("Invalid Item Selected...");
                        SelectdDrugID = "";
                        SelectdDrugName = "";

                        txtItemSearch.Focus();
                        txtItemSearch.SelectAll();
                    }
                }
                else
                {
                    v.MsgBox("Invalid Item Selected...");
                    SelectdDrugID = "";
                    SelectdDrugName = "";

                    txtItemSearch.Focus();
                    txtItemSearch.SelectAll();
                }
            }
            catch (Exception ex)
            {
                btnOk.Focus();
                Errorlog.WriteError("AdvancedItemSearch", "btnOk_Click", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Makes the six filter boxes behave like radio buttons. The passed box is forced on and
        /// its Name is saved as LastSearchFilter, and every other box is forced off. Turning the
        /// others off raises Unchecked rather than Checked, so this does not re-enter itself. The
        /// search is not rerun here; the new filter takes effect on the next text change.
        /// </summary>
        private void CheckBoxChange(CheckBox chkbox)
        {
            try
            {
                if (chkbox.Name != chkItemName.Name)
                {
                    chkItemName.IsChecked = false;
                }
                else
                {
                    chkItemName.IsChecked = true;
                    GlobalData.GlobalVariables.LastSearchFilter = chkItemName.Name.ToString();
                }

                if (chkbox.Name != chkPackSize.Name)
                {
                    chkPackSize.IsChecked = false;
                }
                else
                {
                    chkPackSize.IsChecked = true;
                    GlobalData.GlobalVariables.LastSearchFilter = chkPackSize.Name.ToString();
                }

                if (chkbox.Name != chkItemNumber.Name)
                {
                    chkItemNumber.IsChecked = false;
                }
                else
                {
                    chkItemNumber.IsChecked = true;
                    GlobalData.GlobalVariables.LastSearchFilter = chkItemNumber.Name.ToString();
                }

                if (chkbox.Name != chkMRPWise.Name)
                {
                    chkMRPWise.IsChecked = false;
                }
                else
                {
                    chkMRPWise.IsChecked = true;
                    GlobalData.GlobalVariables.LastSearchFilter = chkMRPWise.Name.ToString();
                }

                if (chkbox.Name != chkBarcode.Name)
                {
                    chkBarcode.IsChecked = false;
                }
                else
                {
                    chkBarcode.IsChecked = true;
                    GlobalData.GlobalVariables.LastSearchFilter = chkBarcode.Name.ToString();
                }

                if (chkbox.Name != chkComany.Name)
                {
                    chkComany.IsChecked = false;
                }
                else
                {
                    chkComany.IsChecked = true;
                    GlobalData.GlobalVariables.LastSearchFilter = chkComany.Name.ToString();
                }

                txtItemSearch.Focus();
                txtItemSearch.SelectAll();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Each Checked handler just routes its own box to CheckBoxChange and ignores any
        /// exception.
        /// </summary>
        private void chkItemName_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                CheckBoxChange(chkItemName);
            }
            catch
            {
            }
        }

        private void chkPackSize_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                CheckBoxChange(chkPackSize);
            }
            catch
            {
            }
        }

        private void chkItemNumber_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                CheckBoxChange(chkItemNumber);
            }
            catch
            {
            }
        }

        private void chkMRPWise_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                CheckBoxChange(chkMRPWise);
            }
            catch
            {
            }
        }

        private void chkBarcode_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                CheckBoxChange(chkBarcode);
            }
            catch
            {
            }
        }

        private void chkComany_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                CheckBoxChange(chkComany);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Handles a key event and acts only on Enter. It marks the current selected row as chosen
        /// and then confirms through btnOk_Click.
        /// </summary>
        private void dgvBatch_PreviewMouseDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    if (dgvBatch.Items.Count > 0)
                    {
                        dgvBatch.CurrentItem = dgvBatch.Items[dgvBatch.SelectedIndex];
                        DataRow myItemRow = dgvBatch.GetContainerFromItem(dgvBatch.CurrentItem) as DataRow;
                        // The cell is set to false and then negated, so it always ends up true
                        // whatever its earlier state was.
                        myItemRow.Cells["Select"].Content = false;
                        myItemRow.Cells["Select"].Content = !Convert.ToBoolean(myItemRow.Cells["Select"].Content);
                        if (Convert.ToBoolean(myItemRow.Cells["Select"].Content) == true)
                        {
                            SelectdDrugID = myItemRow.Cells["ItemNo"].Content.ToString().Trim();
                            SelectdDrugName = myItemRow.Cells["ItemName"].Content.ToString().ToUpper().Trim();
                            // The label shows the value that ClsGeneral.GetSaltCode returns for
                            // the chosen item number.
                            lblSaltCode.Content = ClsGeneral.GetSaltCode(SelectdDrugID);
                            lblSaltCode.Background = Brushes.White;
                        }
                    }
                    // Called even when the grid is empty, in which case btnOk_Click reports an
                    // invalid selection.
                    btnOk_Click(sender, new RoutedEventArgs());
                }
            }
            catch (Exception ex)
            {
                btnOk.Focus();
                Errorlog.WriteError("AdvancedItemSearch", "dgvBatch_CellClick", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Clearing both outputs before closing means an empty SelectdDrugID marks a cancelled
        /// search.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            SelectdDrugID = "";
            SelectdDrugName = "";
            this.Close();
        }

        /// <summary>
        /// Lets the arrow keys in the search box move the grid highlight without moving focus away
        /// from the text. The handler does nothing while the search text is blank.
        /// </summary>
        private void TextBox1_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (dgvBatch == null)
                    return;

                if (!string.IsNullOrEmpty(txtItemSearch.Text.Trim()))
                {
                    // With exactly one row, that row becomes current and the arrow handling is
                    // skipped.
                    if (dgvBatch.Items.Count == 1)
                    {
                        dgvBatch.CurrentItem = dgvBatch.Items[0];

                        this.Dispatcher.BeginInvoke(new Action<object>(DoRow), System.Windows.Threading.DispatcherPriority.ApplicationIdle, dgvBatch.CurrentItem);
                        return;
                    }

                    // Up or PageUp moves the highlight back one row and stops at row 0. Example:
                    // index 3 moves to row 2, and index 0 stays at 0.
                    if (e.Key == Key.PageUp || e.Key == Key.Up)
                    {
                        try
                        {
                            if (dgvBatch.Visibility == Visibility.Hidden)
                                return;
                            else
                            {
                                if (dgvBatch.Items.Count > 0)
                                {
                                    if (index == 0)
                                    {
                                        dgvBatch.CurrentItem = dgvBatch.Items[0];
                                        dgvBatch.SelectedIndex = index;
                                    }
                                    else
                                    {
                                        dgvBatch.CurrentItem = dgvBatch.Items[index - 1];
                                        dgvBatch.SelectedIndex = index - 1;
                                        index = index - 1;
                                    }
                                    returnselection();
                                }
                            }
                        }
                        catch
                        {
                        }
                        finally
                        { }

                        return;
                    }
                    // Down or Next moves the highlight forward one row. Example: with 5 rows,
                    // index 0 moves to 1.
                    if (e.Key == Key.Next || e.Key == Key.Down)
                    {
                        try
                        {
                            if (dgvBatch.Visibility == Visibility.Hidden)
                                return;
                            else
                            {
                                if (dgvBatch.Items.Count > 0)
                                {
                                    if (index == dgvBatch.Items.Count - 1)
                                    {
                                        dgvBatch.CurrentItem = dgvBatch.Items[index - 1];
                                        dgvBatch.SelectedIndex = index - 1;
                                        index = index - 1;
                                    }
                                    else
                                    {
                                        dgvBatch.CurrentItem = dgvBatch.Items[index + 1];
                                        dgvBatch.SelectedIndex = index + 1;
                                        index = index + 1;
                                    }

                                    returnselection();
                                }
                            }
                        }
                        catch
                        {
                        }
                        finally
                        { }

                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("SearchCombo", "TextBox1_KeyUp", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Unmarks and whitens every row, then marks the row at index as chosen and paints it red.
        /// It relies on the caller having already set index and SelectedIndex to the same row.
        /// </summary>
        public void returnselection()
        {
            if (dgvBatch.SelectedIndex > -1)
            {
                // The row is taken from index rather than SelectedIndex, so the two must agree.
                dgvBatch.CurrentItem = dgvBatch.Items[index];
                DataRow myRow = dgvBatch.GetContainerFromItem(dgvBatch.CurrentItem) as DataRow;

                // Rows whose container lookup returns null are skipped. Only rows that have a
                // container are reset.
                foreach (object obj in dgvBatch.Items)
                {
                    DataRow myItemRow1 = dgvBatch.GetContainerFromItem(obj) as DataRow;
                    if (myItemRow1 != null)
                    {
                        myItemRow1.Cells["Select"].Content = Convert.ToBoolean("False");
                        myItemRow1.Background = Brushes.White;
                    }
                }

                if (myRow != null)
                {
                    // This row was just set to false in the loop, so negating it leaves it true.
                    myRow.Cells["Select"].Content = !Convert.ToBoolean(myRow.Cells["Select"].Content);
                    myRow.Background = Brushes.Red;
                }
            }
        }

        private void DoRow(object item)
        {
            DataRow myItemRow = dgvBatch.GetContainerFromItem(item) as DataRow;
            if (myItemRow != null)
            {
            }
        }

        /// <summary>
        /// When the grid gains focus, the selected row becomes the only one whose Select cell is
        /// true, and no colours are changed. If that row has no container, the first item is made
        /// current instead.
        /// </summary>
        private void dgvBatch_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvBatch.SelectedIndex > -1)
                {
                    dgvBatch.CurrentItem = dgvBatch.Items[dgvBatch.SelectedIndex];
                    DataRow myItemRow = dgvBatch.GetContainerFromItem(dgvBatch.CurrentItem) as DataRow;
                    foreach (object obj in dgvBatch.Items)
                    {
                        DataRow myItemRow1 = dgvBatch.GetContainerFromItem(obj) as DataRow;
                        if (myItemRow1 != null)
                        {
                            myItemRow1.Cells["Select"].Content = Convert.ToBoolean("False");
                        }
                    }

                    if (myItemRow != null)
                    {
                        myItemRow.Cells["Select"].Content = !Convert.ToBoolean(myItemRow.Cells["Select"].Content);
                    }
                    else
                    {
                        dgvBatch.CurrentItem = dgvBatch.Items[0];
                        this.Dispatcher.BeginInvoke(new Action<object>(DoRow), System.Windows.Threading.DispatcherPriority.ApplicationIdle, dgvBatch.CurrentItem);
                    }
                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("ComboSearch", "ctrl_GotFocus", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Marks the selected row as chosen in the same way as the Enter key, then confirms through
        /// btnOk_Click. Errors here are logged but not shown to the user.
        /// </summary>
        private void dgvBatch_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (dgvBatch.Items.Count > 0)
                {
                    dgvBatch.CurrentItem = dgvBatch.Items[dgvBatch.SelectedIndex];
                    DataRow myItemRow = dgvBatch.GetContainerFromItem(dgvBatch.CurrentItem) as DataRow;
                    myItemRow.Cells["Select"].Content = false;
                    myItemRow.Cells["Select"].Content = !Convert.ToBoolean(myItemRow.Cells["Select"].Content);
                    if (Convert.ToBoolean(myItemRow.Cells["Select"].Content) == true)
                    {
                        SelectdDrugID = myItemRow.Cells["ItemNo"].Content.ToString().Trim();
                        SelectdDrugName = myItemRow.Cells["ItemName"].Content.ToString().ToUpper().Trim();
                        lblSaltCode.Content = ClsGeneral.GetSaltCode(SelectdDrugID);
                        lblSaltCode.Background = Brushes.White;
                    }
                }
                btnOk_Click(sender, new RoutedEventArgs());
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("SearchCombo", "dgv_CellClick", ex.Message, ex.StackTrace);
            }
        }
    }
}
