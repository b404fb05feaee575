using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Controls;
using GARLADOR.BLL;
using GARLADOR.DAL;

namespace TORLETOR.Controls
{
    /// <summary>
    /// Finds the rows of the CtrlType list whose SearchingMember columns contain the typed text.
    /// CtrlType "drug" lists each drug batch with the columns DrugID, DrugName, ItemNo, BarCode,
    /// BoxNo, Pack, Size, Manuf, VAT, Batch, ExpireDate, MRP and QOH. DisplayMember orders the
    /// rows; HidenMember names the id column the caller reads.
    /// </summary>
    public class ComboSearchControl : UserControl
    {
        public string CtrlType = "";
        public string DisplayMember = "";
        public string HidenMember = "";
        public string SearchingMember = "";

        private const string DrugList = "select dr.RecordID as 'DrugID',upper(dr.ItemName) as 'DrugName',dr.ItemNumber as 'ItemNo',dr.Barcode as 'BarCode',"
            + "dr.BoxNo,dr.Pack,dr.[Size] as 'Size',upper(dr.Mfg) as 'Manuf',dr.VAT,inv.Batch,inv.Expiry as 'ExpireDate',inv.MRP,dr.QOH from RX_Drug dr "
            + "left join (select DrugID,Batch,max(Expiry) as 'Expiry',max(MRP) as 'MRP' from RX_InventoryMgmt group by DrugID,Batch) inv on inv.DrugID=dr.RecordID";

        public DataTable Txt_TextChanged(string Text)
        {
            if (CtrlType.ToLower().Trim() != "drug")
                return new DataTable();
            string where = "";
            foreach (string member in SearchingMember.Split(','))
            {
                if (member.Trim() == "")
                    continue;
                where = where + (where == "" ? "" : " or ") + "convert(varchar(200),[" + member.Trim().Replace("]", "]]") + "]) like @Text";
            }
            string sql = "select top 100 * from (" + DrugList + ") lst" + (where == "" ? "" : " where " + where)
                + (DisplayMember.Trim() == "" ? "" : " order by [" + DisplayMember.Trim().Replace("]", "]]") + "]");
            using (SqlConnection con = new SqlConnection(ConnManager.ConnectionString))
            using (SqlCommand cmd = new SqlCommand(sql, con))
            {
                // The typed text is matched literally: LIKE wildcards in it are bracketed.
                cmd.Parameters.AddWithValue("@Text", "%" + (Text ?? "").Trim().Replace("[", "[[]").Replace("%", "[%]").Replace("_", "[_]") + "%");
                con.Open();
                return DB.GetData(cmd);
            }
        }
    }
}
