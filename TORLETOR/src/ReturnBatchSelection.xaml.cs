/*
 * A modal batch picker: the caller fills dtBatch before showing the window and reads ReturnBatch,
 * ReturnExpiry and ReturnQoh after it closes. On load, a non-empty table is bound, hidden and
 * renamed columns are set up, each QOH is turned into a whole count of packs, and the first row is
 * ticked; an empty table closes the window at once with empty results. Enter on the grid and the
 * OK button both copy the selected row's Batch, Expiry and QOH cells and close. Cancel clears the
 * three strings. Gaining focus ticks only the selected row and copies its values without closing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Data;
using Xceed.Wpf.DataGrid;
using static GARLADOR.Validation;
using GARLADOR.BLL;
using GARLADOR;

namespace TORLETOR
{
    /// <summary>
    /// Interaction logic for ReturnBatchSelection.xaml
    /// </summary>
    public partial class ReturnBatchSelection : Window
    {
        /// <summary>
        /// These three hold the chosen row's cell text; Cancel, an empty dtBatch and an invalid OK
        /// leave them empty.
        /// </summary>
        public string ReturnBatch = "";
        public string ReturnExpiry = "";
        public string ReturnQoh = "";
        /// <summary>
        /// Must be filled before the window loads, because Window_Loaded reads it only once.
        /// </summary>
        public DataTable dtBatch = new DataTable();

        public ReturnBatchSelection()
        {
            InitializeComponent();
        }

        private void dgvWidthSetting()
        {
            try
            {
                // DrugID, Barcode and Pack are hidden, and Mfg is headed "Company".
                dgvBatch.Columns["Select"].Title = "";
                dgvBatch.Columns["DrugID"].Visible = false;
                dgvBatch.Columns["Barcode"].Visible = false;
                dgvBatch.Columns["Mfg"].Title = "Company";
                dgvBatch.Columns["Pack"].Visible = false;

                DateTime dt = DateTime.Now;
                int cm = dt.Month;
                int cy = dt.Year;

                double Size = 0, QOH = 0;

                ClsGeneral.gridsetting(dgvBatch, "Qty,QOH,Size,MRP,Discount,VAT,NetAmt", "Select");

                foreach (var item in dgvBatch.Items)
                {
                    Size = 0; QOH = 0;
                    // The bound row is read and written, so rows whose container is not made yet
                    // or is out of view are converted too.
                    DataRowView row = item as DataRowView;
                    if (row == null) { continue; }

                    try
                    {
                        // A zero, blank or non-numeric Size becomes 1, so the division below never
                        // divides by zero.
                        if (ClsGeneral.IsNonZeroNumeric(row["Size"].ToString().Trim()))
                            Size = Convert.ToDouble(row["Size"].ToString().Trim());
                        else
                            Size = 1;

                        // A zero, blank or non-numeric QOH is taken as 1.
                        if (ClsGeneral.IsNonZeroNumeric(row["QOH"].ToString().Trim()))
                            QOH = Convert.ToDouble(row["QOH"].ToString().Trim());
                        else
                            QOH = 1;

                        // Converts units to packs, e.g. QOH 24 with Size 10 gives 2.4, written
                        // below as "2"; QOH 5 with Size 10 gives 0.5, raised to 1.
                        QOH = QOH / Size;
                        // Any stock below one pack shows as one pack.
                        if (QOH <= 1) QOH = 1;
                        if (QOH == 1) QOH = 1;
                    }
                    catch
                    {
                        // Any conversion failure falls back to a QOH of 1.
                        QOH = 1;
                    }

                    // Written into the bound row, so the QOH cell that the confirm handlers later
                    // copy into ReturnQoh holds this pack count.
                    row["QOH"] = string.Format("{0:0}", Convert.ToDouble(QOH));

                    if (ClsGeneral.IsNumeric(row["QOH"].ToString().Trim()))
                    {
                        if (Convert.ToDouble(row["QOH"].ToString().Trim()) <= 0)
                            row["QOH"] = "1";
                    }
                }
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                Errorlog.WriteError("InvBatchSelection", "dgvWidthSetting", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Any exception here is swallowed with no message and no log entry.
        /// </summary>
        private void dgvBatch_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvBatch.SelectedIndex > -1)
                {
                    if (dgvBatch.Items.Count > 0)
                    {
                        // Clears the tick on every row's container so that only the selected row
                        // ends up ticked.
                        foreach (var item in dgvBatch.Items)
                        {
                            Xceed.Wpf.DataGrid.DataRow dgip = dgvBatch.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;
                            dgip.Cells["Select"].Content = false;
                        }

                        // Making the selected item current lets the container lookup below find
                        // its row.
                        dgvBatch.CurrentItem = dgvBatch.Items[dgvBatch.SelectedIndex];
                        Xceed.Wpf.DataGrid.DataRow dgi = dgvBatch.GetContainerFromItem(dgvBatch.CurrentItem) as Xceed.Wpf.DataGrid.DataRow;
                        dgi.Cells["Select"].Content = true;

                        if (Convert.ToBoolean(dgi.Cells["Select"].Content))
                        {
                            if (checkExpired(dgi))
                            {
                                ReturnBatch = dgi.Cells["Batch"].Content.ToString().Trim();
                                ReturnExpiry = dgi.Cells["Expiry"].Content.ToString().Trim();
                                ReturnQoh = dgi.Cells["QOH"].Content.ToString().Trim();
                            }
                            else
                            {
                                v.MsgBox("Batch Expired...");
                                btnOk.Focus();
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Enter on the grid confirms the same way as OK.
        /// </summary>
        private void dgvBatch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Acts only while the grid is visible, has rows and has a selection; otherwise the
                // key does nothing.
                if (dgvBatch.Visibility == System.Windows.Visibility.Visible && dgvBatch.Items.Count > 0 && dgvBatch.SelectedIndex > -1)
                {
                    dgvBatch.CurrentItem = dgvBatch.Items[dgvBatch.SelectedIndex];
                    Xceed.Wpf.DataGrid.DataRow dgi = dgvBatch.GetContainerFromItem(dgvBatch.CurrentItem) as Xceed.Wpf.DataGrid.DataRow;
                    dgi.Cells["Select"].Content = true;

                    if (checkExpired(dgi))
                    {
                        ReturnQoh = dgi.Cells["QOH"].Content.ToString().Trim();
                        ReturnBatch = dgi.Cells["Batch"].Content.ToString().Trim();
                        ReturnExpiry = dgi.Cells["Expiry"].Content.ToString().Trim();
                        this.Close();
                    }
                    else
                    {
                        v.MsgBox("Batch Expired...");
                        btnOk.Focus();
                    }
                }
            }
        }

        /// <summary>
        /// On an invalid choice the window stays open: selection returns to the first row, the grid
        /// turns BlueViolet, results are cleared and focus goes back to the grid.
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            if (dgvBatch.Visibility == System.Windows.Visibility.Visible && dgvBatch.Items.Count > 0 && dgvBatch.SelectedIndex > -1)
            {
                dgvBatch.CurrentItem = dgvBatch.Items[dgvBatch.SelectedIndex];
                Xceed.Wpf.DataGrid.DataRow dgi = dgvBatch.GetContainerFromItem(dgvBatch.CurrentItem) as Xceed.Wpf.DataGrid.DataRow;
                dgi.Cells["Select"].Content = true;

                if (Convert.ToBoolean(dgi.Cells["Select"].Content))
                {
                    if (checkExpired(dgi))
                    {
                        ReturnQoh = dgi.Cells["QOH"].Content.ToString().Trim();
                        ReturnBatch = dgi.Cells["Batch"].Content.ToString().Trim();
                        ReturnExpiry = dgi.Cells["Expiry"].Content.ToString().Trim();
                        this.Close();
                    }
                    else
                    {
                        v.MsgBox("Batch Expired...");
                        btnOk.Focus();
                    }
                }
                else
                {
                    v.MsgBox("Invalid Batch Selected...");
                    dgvBatch.SelectedIndex = 0;
                    dgvBatch.Background = Brushes.BlueViolet;
                    ReturnQoh = "";
                    ReturnBatch = "";
                    ReturnExpiry = "";
                    dgvBatch.Focus();
                }
            }
            else
            {
                v.MsgBox("Invalid Batch Selected...");
                dgvBatch.SelectedIndex = 0;
                dgvBatch.Background = Brushes.BlueViolet;
                ReturnQoh = "";
                ReturnBatch = "";
                ReturnExpiry = "";
                dgvBatch.Focus();
            }
        }

        private bool checkExpired(Xceed.Wpf.DataGrid.DataRow dr)
        {
            try
            {
                return true;
            }
            catch
            {
                return true;
            }
        }

        /// <summary>
        /// Empty results tell the caller that no batch was chosen.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            ReturnQoh = "";
            ReturnBatch = "";
            ReturnExpiry = "";
            this.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dtBatch.Rows.Count > 0)
                {
                    // dgvWidthSetting must run after binding because it looks up columns and items
                    // on the bound grid.
                    dgvBatch.ItemsSource = ClsGeneral.modifyTable(dtBatch, false).DefaultView;
                    dgvWidthSetting();

                    dgvBatch.SelectedIndex = 0;
                    if (dgvBatch.SelectedIndex > -1)
                    {
                        // Failing to tick the first row is ignored so that loading still finishes
                        // and focus reaches OK.
                        try
                        {
                            dgvBatch.CurrentItem = dgvBatch.Items[0];
                            Xceed.Wpf.DataGrid.DataRow dgi = dgvBatch.GetContainerFromItem(dgvBatch.CurrentItem) as Xceed.Wpf.DataGrid.DataRow;
                            // The container may not exist yet during load; in that case the tick
                            // is skipped.
                            if (dgi != null) dgi.Cells["Select"].Content = true;
                        }
                        catch
                        {
                        }
                    }
                }
                else
                {
                    // With no batches the window closes immediately, leaving all three results
                    // empty.
                    ReturnBatch = "";
                    ReturnExpiry = "";
                    ReturnQoh = "";
                    this.Close();
                }
                // Focus ends on OK whether or not the grid was filled.
                btnOk.Focus();
            }
            catch (Exception ex)
            {
                btnOk.Focus();
                Errorlog.WriteError("InvBatchSelection", "InvBatchSelection_Load", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }
    }
}
