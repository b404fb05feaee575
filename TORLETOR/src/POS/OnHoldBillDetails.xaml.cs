/*
 * A window that lists the rows the caller places in dtBatch before showing it. On load, a
 * non-empty table is bound to the Xceed grid, its columns are retitled or hidden, and each row is
 * queued on the dispatcher to round its numeric cells. An empty table closes the window
 * immediately. Cancel simply closes it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using GARLADOR.BLL;
using GARLADOR;
using static GARLADOR.Validation;

namespace TORLETOR.POS
{
    /// <summary>
    /// Interaction logic for OnHoldBillDetails.xaml
    /// </summary>
    public partial class OnHoldBillDetails : Window
    {
        public DataTable dtBatch = new DataTable();

        public OnHoldBillDetails()
        {
            InitializeComponent();
        }

        private void dgvWidthSetting(Xceed.Wpf.DataGrid.DataGridControl dgv)
        {
            try
            {

                dgv.Columns["Select"].Title = "";
                dgv.Columns["SNo"].Title = "";
                dgv.Columns["Discount"].Visible = false;
                dgv.Columns["VAT"].Visible = false;
               
                
                dgv.Columns["AmountToCollect"].Title = "Amount";
                ClsGeneral.gridsetting(dgvBatch);

                foreach (var item in dgvBatch.Items)
                {
                    // Row containers exist only after the grid has laid out, so formatting for
                    // each item is deferred to ApplicationIdle priority.
                    this.Dispatcher.BeginInvoke(new Action<object>(DoRow), System.Windows.Threading.DispatcherPriority.ApplicationIdle, item);
                }
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                Errorlog.WriteError("POSEdit", "dgvWidthSetting", ex.Message, ex.StackTrace);
            }
        }

        private void DoRow(object item)
        {
            // The result is null for an item that has no container, and such rows are skipped.
            Xceed.Wpf.DataGrid.DataRow dr = dgvBatch.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;

            if (dr != null)
            {
                foreach (var cell in dr.Cells)
                {
                    if (cell != null)
                    {
                        if (cell.FieldName == "Qty" || cell.FieldName == "Discount" || cell.FieldName == "VAT" || cell.FieldName == "AmountToCollect")
                        {
                            if (cell.Content != null)
                            {
                                if (ClsGeneral.IsNumeric(cell.Content.ToString()))
                                {
                                    // The "{0:0}" format rounds to a whole number with no
                                    // decimals, so 12.75 is shown as "13".
                                    cell.Content = string.Format("{0:0}", Convert.ToDouble(cell.Content.ToString().Trim()));
                                }
                            }
                        }

                    }
                }
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void OnHoldBillDetails_Load(object sender, RoutedEventArgs e)
        {
            if (dtBatch.Rows.Count > 0)
            {
                dgvBatch.ItemsSource = dtBatch.DefaultView;
                dgvWidthSetting(dgvBatch);
                // The first row is selected so the list opens with a highlighted bill.
                dgvBatch.SelectedIndex = 0;
            }
            else
            {
                // With no rows there is nothing to show, so the window closes during load.
                this.Close();
            }
            btnCancel.Focus();
        }
    }
}
