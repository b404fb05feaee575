/*
 * Displays the bill number, the supplier and the item rows that the opener hands over, in a window
 * that Cancel closes.
 */
using System;
using System.Data;
using System.Windows;

namespace TORLETOR.InterStore
{
    /// <summary>
    /// Shows the items (dtBatch) of one inter-store transfer bill.
    /// </summary>
    public partial class InterStoreTransferItemDetails : Window
    {
        /// <summary>
        /// The opener sets these before the window loads; the Load handler only reads them, so
        /// later changes do not show.
        /// </summary>
        public string BillNo = "";
        public string Supplier = "";
        public DataTable dtBatch = new DataTable();

        public InterStoreTransferItemDetails()
        {
            InitializeComponent();
        }

        private void InterStoreTransferItemDetails_Load(object sender, RoutedEventArgs e)
        {
            try
            {
                lblBillNo.Content = "Bill No : " + BillNo;
                lblSupplier.Content = Supplier;
                dgvBatch.ItemsSource = GARLADOR.ClsGeneral.modifyTable(dtBatch, true).DefaultView;
                GARLADOR.ClsGeneral.gridsetting(dgvBatch);
                btnCancel.Focus();
            }
            catch (Exception ex)
            {
                // A failure while filling the grid is shown and logged, and the window stays open.
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("InterStoreTransferItemDetails", "InterStoreTransferItemDetails_Load", ex.Message, ex.StackTrace);
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
