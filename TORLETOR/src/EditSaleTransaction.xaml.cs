using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows;
using System.Windows.Controls;
using GARLADOR;
using GARLADOR.BLL;

namespace TORLETOR
{
    /// <summary>
    /// Modify Sales Transaction: the saved bills that are neither returned (the bill or a line of
    /// it) nor open on a sales screen (POS_Pos.InUse), of the dates picked or of the bill number
    /// typed. Edit Bill opens the chosen bill in a sales screen in PageOpenMode 4 (its lines
    /// change), Edit Payment in PageOpenMode 2 (only its payment changes); paying it there saves it
    /// again under its own number.
    /// </summary>
    public partial class EditSaleTransaction : UserControl
    {
        public EditSaleTransaction()
        {
            InitializeComponent();
        }

        private void EditSaleTransaction_Load(object sender, RoutedEventArgs e)
        {
            dtpFrom.SelectedDate = GlobalData.GlobalVariables.CurrentDate;
            dtpTo.SelectedDate = GlobalData.GlobalVariables.CurrentDate;
            GetBills("");
            txtBillNo.Focus();
        }

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            GetBills(txtBillNo.Text.Trim());
        }

        /// <summary>
        /// The editable bills of the bill number BillNo, or of the picked dates when it is "".
        /// </summary>
        private DataTable Bills(string BillNo)
        {
            using (SqlConnection con = new GARLADOR.DAL.ConnManager().OpenDBConnection)
            using (SqlCommand cmd = new SqlCommand("select row_number() over(order by po.CreatedDate desc) as 'SNo',po.BillNo as 'Bill#',po.RecordID as 'BillNo', "
                + "convert(varchar(20),po.CreatedDate,101) as 'Date',upper(isnull(po.CustomerName,'')) as 'Customer',po.AmountToCollect as 'Amount' from POS_Pos po "
                + "where isnull(po.IsReturn,'0')<>'1' and isnull(po.InUse,'0')<>'1' "
                + "and not exists(select 1 from POS_PosDetail d where d.BillNo=cast(po.RecordID as varchar(50)) and isnull(d.IsReturn,'0')='1') "
                + "and ((@BillNo='' and po.CreatedDate>=@FromDate and po.CreatedDate<dateadd(day,1,@ToDate)) or cast(po.RecordID as varchar(50))=@BillNo) "
                + "order by po.CreatedDate desc", con))
            {
                cmd.Parameters.AddWithValue("@BillNo", BillNo);
                cmd.Parameters.AddWithValue("@FromDate", dtpFrom.SelectedDate.Value.Date);
                cmd.Parameters.AddWithValue("@ToDate", dtpTo.SelectedDate.Value.Date);
                return DB.GetData(cmd);
            }
        }

        private void GetBills(string BillNo)
        {
            try
            {
                DataTable dt = Bills(BillNo);
                if (dt.Rows.Count > 0)
                {
                    dgvRecords.ItemsSource = dt.DefaultView;
                    dgvRecords.Columns["SNo"].Title = "";
                    dgvRecords.Columns["BillNo"].Visible = false;
                    ClsGeneral.gridsetting(dgvRecords, "Amount", "SNo");
                }
                else
                {
                    GARLADOR.Validation.v.MsgBox("No Record Found...");
                    dgvRecords.ItemsSource = null;
                }
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("EditSaleTransaction", "GetBills", ex.Message, ex.StackTrace);
            }
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            OpenBill(4);
        }

        private void btnEditPayment_Click(object sender, RoutedEventArgs e)
        {
            OpenBill(2);
        }

        /// <summary>
        /// Opens the chosen bill in a new sales screen in the given PageOpenMode, beside this screen
        /// in the main window, once it is still editable (not opened elsewhere since the search).
        /// </summary>
        private void OpenBill(int PageOpenMode)
        {
            try
            {
                DataRowView row = dgvRecords.SelectedItem as DataRowView;
                if (row == null)
                {
                    GARLADOR.Validation.v.MsgBox("Select a bill...");
                    return;
                }
                string BillNo = row["BillNo"].ToString().Trim();
                if (Bills(BillNo).Rows.Count == 0)
                {
                    GARLADOR.Validation.v.MsgBox("Bill is in used....");
                    return;
                }
                SalesTransaction frm = new SalesTransaction();
                frm.PageOpenMode = PageOpenMode;
                frm.EditBillNo = BillNo;
                (this.Parent as Grid).Children.Add(frm);
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("EditSaleTransaction", "OpenBill", ex.Message, ex.StackTrace);
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            (this.Parent as Grid).Children.Remove(this);
        }
    }
}
