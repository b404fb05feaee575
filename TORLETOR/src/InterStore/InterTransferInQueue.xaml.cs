/*
 * Pulls stock transfers addressed to this store from a central web service into a local table,
 * lists them per bill, and hands a chosen bill to MAPItems. Refresh runs GetTransferINData, which
 * copies new central rows and marks them sent, then GetTransferOutAcknowledgement, which copies
 * the central answers onto this store's transfers out. It finally runs GetData, which rebuilds the
 * list from the local table alone. Opening the screen reads only local rows; nothing is fetched
 * from the central service until Refresh.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GARLADOR;
using GARLADOR.BLL;
using GARLADOR.DAL;
using GlobalData;
using TORLETOR.JaltadexWebRef1;

namespace TORLETOR.InterStore
{
    /// <summary>
    /// The stock transferred in from other stores. The central InterStore_InventoryTransfer rows
    /// addressed to this store are copied into InterStore_InventoryTransferIn and listed per bill;
    /// a bill opens in MAPItems, where its items are matched to local items and taken into stock.
    /// </summary>
    public partial class InterTransferInQueue : UserControl
    {
        public InterTransferInQueue()
        {
            InitializeComponent();
        }

        private void InterTransferInQueue_Load(object sender, RoutedEventArgs e)
        {
            GetData();
        }

        private void GetData()
        {
            try
            {
                // One row per BillNo and sending store. Date is the earliest CreatedDate, and
                // NetAmt sums NetAmt as money with null as 0. Status is Used only when no row of
                // the bill has IsUsed 0 or null, so a bill of three items with one unused shows
                // Pending.
                DataTable dt = DB.GetData("select '0' as 'SNo',BillNo,FromStoreName as 'FromStore',convert(varchar(20),min(CreatedDate),101) as 'Date',count(*) as 'Items',"
                    + "convert(varchar(20),sum(convert(money,isnull(NetAmt,'0')))) as 'NetAmt',"
                    + "case when sum(case isnull(IsUsed,0) when 0 then 1 else 0 end)=0 then 'Used' else 'Pending' end as 'Status' "
                    + "from InterStore_InventoryTransferIn group by BillNo,FromStoreName order by min(CreatedDate) desc");
                dgvRecords.ItemsSource = ClsGeneral.modifyTable(dt, true).DefaultView;
                ClsGeneral.gridsetting(dgvRecords);
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("InterTransferInQueue", "GetData", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Copies the central transfer rows addressed to this store (PhStoreID) that were not yet
        /// sent here into InterStore_InventoryTransferIn (unused; mapped where MAPItems stored a
        /// mapping for the sending store and item name in VendorItemMapping) and marks them sent.
        /// </summary>
        public void GetTransferINData()
        {
            JaltadexWebService web = new JaltadexWebService();
            // The central query is built as text, with quotes in PhStoreID doubled, and goes
            // through EncodePassword together with the web service credentials.
            DataTable dt = web.GetRetailData(ClsGeneral.EncodePassword("select * from InterStore_InventoryTransfer where ToStoreID='"
                + (GlobalVariables.PhStoreID ?? "").Replace("'", "''").Trim() + "' and isnull(IsSentToClient,0)=0"),
                GlobalVariables.WebServiceUsername, GlobalVariables.WebServicePassword);
            foreach (DataRow dr in dt.Rows)
            {
                // Each row gets its own connection. The one-row derived table lets outer apply
                // pick the newest mapping (highest RecordID) for the sending store and item name;
                // without one, ItemNumber is '' and IsMapped is 0. The not exists check skips rows
                // whose ServerRecordID is already here.
                using (SqlConnection con = new SqlConnection(ConnManager.ConnectionString))
                using (SqlCommand cmd = new SqlCommand("insert into InterStore_InventoryTransferIn(ServerRecordID,BillNo,FromStoreID,FromStoreName,ItemName,ItemNumber,"
                    + "Batch,Expiry,Unit,Qty,MRP,PurchaseRate,Discount,VAT,NetAmt,Remark,IsMapped,IsUsed,CreatedDate) "
                    + "select @ServerRecordID,@BillNo,@FromStoreID,@FromStoreName,@ItemName,isnull(m.ItemNumber,''),@Batch,@Expiry,@Unit,@Qty,@MRP,@PurchaseRate,@Discount,@VAT,@NetAmt,@Remark,"
                    + "case when isnull(m.ItemNumber,'')='' then 0 else 1 end,0,getdate() "
                    + "from (select 1 as One) one outer apply (select top 1 ItemNumber from VendorItemMapping where VendorID=@FromStoreID and VendorItemCode=@ItemName order by RecordID desc) m "
                    + "where not exists (select 1 from InterStore_InventoryTransferIn where ServerRecordID=@ServerRecordID)", con))
                {
                    cmd.Parameters.AddWithValue("@ServerRecordID", dr["RecordID"].ToString().Trim());
                    // Every value is passed as trimmed text, so SQL Server converts it to each
                    // column's type on insert.
                    foreach (string column in new[] { "BillNo", "FromStoreID", "FromStoreName", "ItemName", "Batch", "Expiry", "Unit", "Qty", "MRP", "PurchaseRate", "Discount", "VAT", "NetAmt", "Remark" })
                        cmd.Parameters.AddWithValue("@" + column, dr[column].ToString().Trim());
                    con.Open();
                    cmd.ExecuteNonQuery();
                }
                // Marking the row sent comes after the local insert. If this call fails, the next
                // refresh fetches the row again, and the not exists check keeps it from being
                // inserted twice.
                web.GetRetailData(ClsGeneral.EncodePassword("update InterStore_InventoryTransfer set IsSentToClient=1 where RecordID='" + dr["RecordID"].ToString().Replace("'", "''").Trim() + "'"),
                    GlobalVariables.WebServiceUsername, GlobalVariables.WebServicePassword);
            }
        }

        /// <summary>
        /// Brings the receiving store's answer (central IsAck: 1 used, 2 canceled) to this store's
        /// transfers out that are still pending.
        /// </summary>
        public void GetTransferOutAcknowledgement()
        {
            DataTable dtOut = DB.GetData("select distinct ServerRecordID from InterStore_InventoryTransferOut where isnull(IsAck,0)=0 and isnull(ServerRecordID,'')!=''");
            // Returning here avoids sending an empty in () list, which is not valid SQL.
            if (dtOut.Rows.Count == 0)
                return;
            // Ids are quoted with inner quotes doubled, so ServerRecordIDs 15 and 22 become
            // '15','22'.
            string ids = string.Join(",", dtOut.Rows.Cast<DataRow>().Select(r => "'" + r["ServerRecordID"].ToString().Replace("'", "''").Trim() + "'"));
            JaltadexWebService web = new JaltadexWebService();
            DataTable dtAck = web.GetRetailData(ClsGeneral.EncodePassword("select RecordID,IsAck from InterStore_InventoryTransfer where isnull(IsAck,0)!=0 and RecordID in (" + ids + ")"),
                GlobalVariables.WebServiceUsername, GlobalVariables.WebServicePassword);
            // Only central rows with a nonzero IsAck come back, and each one sets IsAck on every
            // local row that shares its ServerRecordID.
            foreach (DataRow dr in dtAck.Rows)
            {
                using (SqlConnection con = new SqlConnection(ConnManager.ConnectionString))
                using (SqlCommand cmd = new SqlCommand("update InterStore_InventoryTransferOut set IsAck=@IsAck where ServerRecordID=@ServerRecordID", con))
                {
                    cmd.Parameters.AddWithValue("@IsAck", dr["IsAck"].ToString().Trim());
                    cmd.Parameters.AddWithValue("@ServerRecordID", dr["RecordID"].ToString().Trim());
                    con.Open();
                    cmd.ExecuteNonQuery();
                }
            }
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // An exception from GetTransferINData skips the acknowledgement step; the cursor
                // is restored either way.
                this.Cursor = Cursors.Wait;
                GetTransferINData();
                GetTransferOutAcknowledgement();
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("InterTransferInQueue", "btnRefresh_Click", ex.Message, ex.StackTrace);
            }
            finally
            {
                this.Cursor = Cursors.Arrow;
            }
            // The list is reloaded even after a failure, so rows copied before the error still
            // show.
            GetData();
        }

        /// <summary>
        /// Opens the bill's items in MAPItems (columns RecordID, BillNo, Status, ServerRecordID,
        /// FromStoreID, ImportItemName, MAP, LocalItemNo, LocalItemName and the stock values).
        /// </summary>
        private void dgvRecords_CellDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Nothing happens without a selected row or when the row's BillNo is empty.
                if (dgvRecords.SelectedIndex < 0)
                    return;
                DataRowView row = dgvRecords.Items[dgvRecords.SelectedIndex] as DataRowView;
                if (row == null || row["BillNo"].ToString().Trim() == "")
                    return;
                DataTable dtBatch;
                // LocalItemName comes from the first RX_Drug row with the stored ItemNumber and is
                // null when none has it. MAP is the same text in every row.
                using (SqlConnection con = new SqlConnection(ConnManager.ConnectionString))
                using (SqlCommand cmd = new SqlCommand("select t.RecordID,t.BillNo,case isnull(t.IsUsed,0) when 0 then 'Pending' else 'Used' end as 'Status',t.ServerRecordID,t.FromStoreID,"
                    + "t.ItemName as 'ImportItemName','MAP' as 'MAP',t.ItemNumber as 'LocalItemNo',(select top 1 ItemName from RX_Drug where ItemNumber=t.ItemNumber) as 'LocalItemName',"
                    + "t.Batch,t.Expiry,t.Qty,t.MRP,t.PurchaseRate,t.Discount,t.NetAmt from InterStore_InventoryTransferIn t where t.BillNo=@BillNo order by t.RecordID", con))
                {
                    cmd.Parameters.AddWithValue("@BillNo", row["BillNo"].ToString().Trim());
                    con.Open();
                    dtBatch = DB.GetData(cmd);
                }
                MAPItems map = new MAPItems();
                map.dtBatch = dtBatch;
                map.BillNo = row["BillNo"].ToString().Trim();
                ClsGeneral.BackGroundPopup(map);
                // The list is reloaded once BackGroundPopup returns, so it shows the current
                // IsUsed of the bill's rows.
                GetData();
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("InterTransferInQueue", "dgvRecords_CellDoubleClick", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Removing itself from the parent Grid closes the screen, so it needs a Grid as its direct
        /// parent.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            (this.Parent as Grid).Children.Remove(this);
        }
    }
}
