using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GARLADOR;
using GARLADOR.BLL;
using GARLADOR.DAL;

namespace TORLETOR.POS
{
    /// <summary>
    /// The bills that the sales screen's Hold put in POS_OnHoldBillDetail, one row a bill (bill
    /// number, items, amount). Details (or a double-click) shows a bill's lines in
    /// OnHoldBillDetails; Resume opens the bill on a sales screen (PageOpenMode 3), which takes the
    /// held lines and their stock back and is paid as a new sale.
    /// </summary>
    public partial class On_Hold_Bill : UserControl
    {
        public On_Hold_Bill()
        {
            InitializeComponent();
        }

        private void On_Hold_Bill_Load(object sender, RoutedEventArgs e)
        {
            GetData();
        }

        private void GetData()
        {
            try
            {
                DataTable dt = DB.GetData("select row_number() over(order by min(RecordID)) as 'SNo',BillNo,count(*) as 'Items',"
                    + "convert(varchar(20),sum(convert(money,isnull(NetAmount,'0')))) as 'Amount' "
                    + "from POS_OnHoldBillDetail group by BillNo order by min(RecordID)");
                dgvRecords.ItemsSource = dt.DefaultView;
                ClsGeneral.gridsetting(dgvRecords, "Items,Amount", "SNo");
                dgvRecords.SelectedIndex = 0;
                dgvRecords.Focus();
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("On_Hold_Bill", "GetData", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// The chosen bill's number; "" when no row is chosen.
        /// </summary>
        private string SelectedBillNo()
        {
            DataRowView row = dgvRecords.SelectedItem as DataRowView;
            return row == null ? "" : row["BillNo"].ToString().Trim();
        }

        /// <summary>
        /// Shows the chosen bill's lines in OnHoldBillDetails (columns Select, SNo, the item,
        /// Qty, Discount, VAT and the line's amount as AmountToCollect).
        /// </summary>
        private void btnDetails_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (SelectedBillNo() == "")
                    return;
                DataTable dtBatch;
                using (SqlConnection con = new SqlConnection(ConnManager.ConnectionString))
                using (SqlCommand cmd = new SqlCommand("select row_number() over(order by RecordID) as 'SNo',ItemName,Batch,Expiry,Qty,MRP,Discount,VAT,"
                    + "NetAmount as 'AmountToCollect' from POS_OnHoldBillDetail where BillNo=@BillNo order by RecordID", con))
                {
                    cmd.Parameters.AddWithValue("@BillNo", SelectedBillNo());
                    con.Open();
                    dtBatch = DB.GetData(cmd);
                }
                OnHoldBillDetails view = new OnHoldBillDetails();
                view.dtBatch = ClsGeneral.modifyTable(dtBatch, false);
                ClsGeneral.BackGroundPopup(view);
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("On_Hold_Bill", "btnDetails_Click", ex.Message, ex.StackTrace);
            }
        }

        private void dgvRecords_CellDoubleClick(object sender, MouseButtonEventArgs e)
        {
            btnDetails_Click(sender, e);
        }

        /// <summary>
        /// Opens the chosen bill on a sales screen in the main window in place of this list, since
        /// the sales screen takes the bill off hold as it loads.
        /// </summary>
        private void btnResume_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (SelectedBillNo() == "")
                    return;
                SalesTransaction frm = new SalesTransaction();
                frm.PageOpenMode = 3;
                frm.HoldBillNo = SelectedBillNo();
                Grid parent = this.Parent as Grid;
                parent.Children.Remove(this);
                parent.Children.Add(frm);
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("On_Hold_Bill", "btnResume_Click", ex.Message, ex.StackTrace);
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            (this.Parent as Grid).Children.Remove(this);
        }
    }
}
