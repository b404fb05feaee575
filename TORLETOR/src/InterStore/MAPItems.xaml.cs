/*
 * Lets the user match the items on inter-store transfer bills to local items, then post the
 * matched rows into local inventory. The caller fills dtBatch, and the load handler binds it to
 * the grid. Focusing the grid ticks only the selected row. The update button writes the item
 * chosen in txtItemSku (its Tag holds the item number) to the ticked row and to VendorItemMapping.
 * The save button checks the bill held in BillNo and then runs SaveInvoice, which walks the ticked
 * pending rows, prices each matched and unused transfer row, and acknowledges it on the server. It
 * then inserts an inventory record, refreshes stock on hand and marks the row used.
 */
using GARLADOR;
using GARLADOR.BLL;
using static GARLADOR.Validation;
using TORLETOR.Controls;
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace TORLETOR.InterStore
{
    /// <summary>
    /// Interaction logic for MAPItems.xaml
    /// </summary>
    public partial class MAPItems : Window
    {
        /// <summary>
        /// Rows shown in the grid. The load handler binds it only when it is non-null and has rows;
        /// otherwise the grid stays empty.
        /// </summary>
        public DataTable dtBatch = new DataTable();
        /// <summary>
        /// Bill the save button checks. While it is empty the save button does nothing. SaveInvoice
        /// overwrites it with the bill number of each ticked pending row it processes.
        /// </summary>
        public String BillNo = "";
        

        public MAPItems()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Clears the item picker. An empty Tag is what btnUpdateToTemp_Click treats as "no item
        /// chosen", so the text and the Tag must be cleared together.
        /// </summary>
        private void BlankDetails()
        {
            txtItemSku.TextBox1.Text = "";
            txtItemSku.TextBox1.Tag = "";
        }

        /// <summary>
        /// Resets the picker, binds the grid only when dtBatch has rows, and leaves the cursor in
        /// the item box so an item can be searched at once.
        /// </summary>
        private void EditPurchaseInventory_Load(object sender, RoutedEventArgs e)
        {
            BlankDetails();
            if (dtBatch != null && dtBatch.Rows.Count > 0)
            {

                dgvRecords.ItemsSource = ClsGeneral.modifyTable(dtBatch, false).DefaultView;
                dgvWidthSetting();

            }
            txtItemSku.TextBox1.Focus();
            txtItemSku.TextBox1.SelectAll();
        }
        /// <summary>
        /// Hides the bookkeeping columns by field name and relabels the two item-name columns. The
        /// columns are looked up by name, so the bound table must contain every name used here. An
        /// exception on any line is shown and logged, and the settings after that line, including
        /// ClsGeneral.gridsetting, are skipped.
        /// </summary>
        private void dgvWidthSetting()
        {
            try
            {
                dgvRecords.Columns["Select"].Title = "";
                dgvRecords.Columns["RecordID"].Visible = false;
                dgvRecords.Columns["BillNo"].Visible = false;
                dgvRecords.Columns["Status"].Visible = false;
                dgvRecords.Columns["ServerRecordID"].Visible = false;
                dgvRecords.Columns["FromStoreID"].Visible = false;
                dgvRecords.Columns["ImportItemName"].Title = "TransferFrom";
                dgvRecords.Columns["MAP"].Title = "";
                dgvRecords.Columns["LocalItemName"].Title = "TransferTo";


                ClsGeneral.gridsetting(dgvRecords);


            }
            catch (Exception EX)
            {
                GARLADOR.Validation.v.MsgBox(EX.Message);
                Errorlog.WriteError("POSEdit", "dgvWidthSetting", EX.Message, EX.StackTrace);
            }
        }
        /// <summary>
        /// Builds an expiry of month, slash and two-digit year, with no leading zero on the month;
        /// month 3 gives "3/" followed by the year's last two digits. If that throws, it logs the
        /// error and returns a fixed fallback string.
        /// </summary>
        private String GetdefaultExpiry()
        {
            try
            {
                return DateTime.Now.Month.ToString() + "/" + DateTime.Now.ToString("yy").Trim();
            }
            catch (Exception exp)
            {
                Errorlog.WriteError("InventoryPurchase", "ExpiryValidation", exp.Message, exp.StackTrace);
                return "12/20";
            }
        }
        /// <summary>
        /// Posts the matched, unused transfer rows of each ticked pending bill into
        /// RX_InventoryMgmt. Every failure is swallowed: the per-row catch shows a connection
        /// message, while the per-grid-row and outer catches stay silent.
        /// </summary>
        private void SaveInvoice()
        {
            try
            {
                String M_Expiry = "";
                Boolean Status = false;
                Double GrossAmt = 0;
                Double DiscAmt = 0;
                Double VATAmt = 0;
                Double VAT = 0;
                Double Qty = 0;
                Double ASC = 0;
                Double ASCAmt = 0;
                Double Size = 0;


                // Reads the additional-tax percentage from the newest additionaltax row. A missing
                // row, a non-numeric value or a query error leaves ASC at 0, and then no
                // additional-tax amount is worked out below.
                try
                {
                    DataTable dt = DB.GetData("select ISNULL(PAdditionalTax,'0') as 'Psc' from additionaltax order by recordid desc");

                    if (dt.Rows.Count > 0)
                    {
                        ASC = ClsGeneral.IsNumeric(dt.Rows[0]["Psc"].ToString()) ? Convert.ToDouble(dt.Rows[0]["Psc"].ToString()) : 0;

                    }
                }
                catch
                {

                }
                String FromStore = "";

                // Rows that have no row container from GetContainerFromItem fail the null check
                // and are skipped, so only rows that have a container can be posted.
                foreach (object item in dgvRecords.Items)
                {
                    try
                    {
                        Xceed.Wpf.DataGrid.DataRow drDr = dgvRecords.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;

                        if (drDr != null && Convert.ToBoolean(drDr.Cells["Select"].Content) == true)
                        {
                            // A ticked row with an empty bill number is skipped without a message.
                            // A status other than "pending" gets a message and is skipped too.
                            if (drDr.Cells["BillNo"].Content.ToString().Trim() == "")
                            {
                                continue;
                            }
                            if (drDr.Cells["Status"].Content.ToString().ToLower().Trim() != "pending")
                            {
                                v.MsgBox("Save Inventory for status ( " + drDr.Cells["Status"].Content.ToString().ToLower().Trim() + " ) not allowed....");
                                continue;
                            }
                            FromStore = "1";
                            // BillNo is reassigned here, so after the loop it holds the last bill
                            // that was processed.
                            BillNo = drDr.Cells["BillNo"].Content.ToString().Trim();


                            // Only rows that are already mapped (IsMapped=1) and not yet posted
                            // (IsUsed=0) are loaded, so a bill that was already posted adds
                            // nothing again.
                            DataTable dtdrug = DB.GetData("select * from InterStore_InventoryTransferIn where BillNo='" + drDr.Cells["BillNo"].Content.ToString().Trim().Replace("'", "''") + "' and isnull(IsUsed,0) =0 and isnull(IsMapped,0) =1");
                            if (dtdrug.Rows.Count > 0)
                            {
                                // The vendor starts as the raw source-store id. It is swapped for
                                // the local rx_vendor RecordID when a vendor's InterStoreID
                                // matches; if none matches, the raw id is stored as VendorID.
                                FromStore = dtdrug.Rows[0]["FromStoreID"].ToString().Replace("'", "").Trim();

                                DataTable dtVendor = DB.GetData("select RecordID from rx_vendor where InterStoreID='" + FromStore + "'");
                                if(dtVendor.Rows.Count>0)
                                {
                                    FromStore = dtVendor.Rows[0]["RecordID"].ToString().Trim();
                                }
                                // One web-service client serves every row of this bill.
                                TORLETOR.JaltadexWebRef1.JaltadexWebService m = new TORLETOR.JaltadexWebRef1.JaltadexWebService();

                                foreach (DataRow dr in dtdrug.Rows)
                                {
                                    try
                                    {

                                        // If reading the Expiry column throws, the default
                                        // month/year expiry is used instead.
                                        try
                                        {
                                            M_Expiry = dr["Expiry"].ToString().Replace("'", "").Trim();
                                        }
                                        catch
                                        {
                                            M_Expiry = GetdefaultExpiry();
                                        }
                                        // A row whose ItemNumber is not numeric, or has no RX_drug
                                        // record, is skipped without any message or status change.
                                        if (ClsGeneral.IsNumeric(dr["ItemNumber"].ToString().Trim()))
                                        {

                                            DataTable dt = DB.GetData("select top 1 * from RX_drug where ItemNumber='" + dr["ItemNumber"].ToString().Trim().Replace("'", "''") + "' order by recordid desc");
                                            

                                            if (dt.Rows.Count > 0)
                                            {
                                                    // Discount is a percentage here. Further down,
                                                    // DiscAmt is overwritten with the money amount of
                                                    // that discount.
                                                    if (ClsGeneral.IsNumeric(dr["Discount"].ToString().Replace("'", "").Trim()) == false)
                                                        DiscAmt = 0;
                                                    else
                                                        DiscAmt = Convert.ToDouble(dr["Discount"].ToString().Replace("'", "").Trim());

                                                    // A zero or non-numeric purchase rate, or a
                                                    // non-numeric quantity, skips the row. It stays
                                                    // unused and will be offered again on the next save.
                                                    if (ClsGeneral.IsNonZeroNumeric(dr["PurchaseRate"].ToString().Replace("'", "").Trim()) == false) { continue; }
                                                    GrossAmt = Convert.ToDouble(dr["PurchaseRate"].ToString().Replace("'", "").Trim());

                                                    if (ClsGeneral.IsNumeric(dt.Rows[0]["VAT"].ToString().Replace("'", "").Trim()) == false)
                                                        VAT = 0;
                                                    else
                                                        VAT = Convert.ToDouble(dt.Rows[0]["VAT"].ToString().Replace("'", "").Trim());

                                                    if (ClsGeneral.IsNumeric(dr["Qty"].ToString().Replace("'", "''").Trim()) == false) { continue; }
                                                    Qty = Convert.ToDouble(dr["Qty"].ToString().Replace("'", "''").Trim());

                                                    // Size is the pack size taken from the drug record;
                                                    // when it is not numeric it defaults to 1, so the
                                                    // rate is treated as per unit.
                                                    if (ClsGeneral.IsNumeric(dt.Rows[0]["Size"].ToString().Replace("'", "").Trim()) == false)
                                                        Size = 1;
                                                    else
                                                        Size = Convert.ToDouble(dt.Rows[0]["Size"].ToString().Replace("'", "").Trim());




                                                    // Worked example: rate 100, Size 10, Qty 5, Discount
                                                    // 10, VAT 5, ASC 20. Unit price 10, gross 50,
                                                    // discount 5, net 45, VATAmt 2.25, ASCAmt 0.45 (20%
                                                    // of the VAT amount, not of the net). If any of this
                                                    // throws, NetAmt from the transfer row is used and
                                                    // all the other amounts are zeroed.
                                                    try
                                                    {
                                                        GrossAmt = GrossAmt / Size;
                                                        GrossAmt = Qty * GrossAmt;
                                                        if (DiscAmt != 0)
                                                        {
                                                            DiscAmt = ((GrossAmt * DiscAmt) / 100);
                                                            GrossAmt -= DiscAmt;
                                                        }

                                                        VATAmt = ((GrossAmt * VAT) * .01);


                                                        if (ASC != 0)
                                                        {
                                                            ASCAmt = ((VATAmt * ASC) * 0.01);
                                                        }
                                                    }
                                                    catch
                                                    {
                                                        GrossAmt = Convert.ToDouble(dr["NetAmt"].ToString().Replace("'", "").Trim());
                                                        DiscAmt = 0; ;
                                                        VATAmt = 0; ;
                                                        ASCAmt = 0;
                                                    }




                                                    // The server row is acknowledged before anything is
                                                    // written locally. If this call throws, the per-row
                                                    // catch reports that the store is not connected, and
                                                    // the row is neither inserted nor marked used, so it
                                                    // can be retried.
                                                    m.GetRetailData(ClsGeneral.EncodePassword("update InterStore_InventoryTransfer set IsAck=1 where Recordid='" + dr["ServerRecordID"].ToString().Trim().Replace("'", "''") + "'"), GlobalData.GlobalVariables.WebServiceUsername, GlobalData.GlobalVariables.WebServicePassword);

                                                    // QtyIn is the quantity with minus signs removed,
                                                    // while TransferQty keeps the raw value. The
                                                    // discount, additional-tax and net amounts are
                                                    // formatted to two decimals; VATAmt is written
                                                    // unformatted. Both bill-number columns take the
                                                    // transfer bill number.
                                                    DB.GetData("insert into RX_InventoryMgmt (RefRecordid,VendorID,POBillNo,BillNo,BillDate, Remark,DrugID,Batch,Expiry,QtyIn, QtyOut,QtyPurchase,FQty,MRP,Unit,Ptrate,PurchaseRate,Discount,DiscountAmt,VAT,VATAmt,SC,SCAmt,NetAmt, InventoryType,tType,ReturnedQty,AuditQty,TransferQty,Status, CreatedBy,ModifiedBy,CreatedDate,ModifiedDate) " +
                                                        "values('" + dr["ServerRecordID"].ToString().Trim().Replace("'", "''") + "', '" + FromStore.Replace("'", "''") + "','" + dr["BillNo"].ToString().Replace("'", "''").Trim() + "','" + dr["BillNo"].ToString().Replace("'", "''").Trim() +
                                                        "','" + GlobalData.GlobalVariables.CurrentDate + "','Inventory Transfer In From - " + dr["ServerRecordID"].ToString().ToUpper().Replace("'", "''").Trim() + "','" + dr["ItemNumber"].ToString().Trim().Replace("'", "''") + "','" +
                                                            dr["Batch"].ToString().Replace("'", "''").Trim() + "','" + M_Expiry + "','" + dr["Qty"].ToString().Replace("'", "''").Replace("-", "").Trim() + "','0','0','0','" + dr["MRP"].ToString().Replace("'", "''").Trim() + "','" + dr["Unit"].ToString().Replace("'", "").Trim() + "','" + dr["PurchaseRate"].ToString().Replace("'", "").Trim() + "','" + dr["PurchaseRate"].ToString().Replace("'", "").Trim() + "','" +
                                                            dr["Discount"].ToString().Replace("'", "").Trim() + "','" + String.Format("{0:0.00}", DiscAmt) + "','" + dt.Rows[0]["VAT"].ToString().Replace("'", "").Trim() + "','" + VATAmt + "','" + ASC + "','" + String.Format("{0:0.00}", ASCAmt) + "','" +
                                                            String.Format("{0:0.00}", GrossAmt) + "','TransferIn','TI','0','0','" + dr["Qty"].ToString().Replace("'", "''").Trim() +
                                                            "','1','" + GlobalData.GlobalVariables.RPHRecordID + "','" + GlobalData.GlobalVariables.RPHRecordID + "','" + GlobalData.GlobalVariables.CurrentDate + "','" + GlobalData.GlobalVariables.CurrentDate + "')");

                                                    // Stock on hand for the drug is recomputed by the
                                                    // stored procedure only after the new inventory row
                                                    // exists, so it includes this transfer.
                                                    DB.GetData("RXP_UpdateQTYInHand", "@DrugID", dr["ItemNumber"].ToString().Trim());



                                                    // Marking the row used removes it from the IsUsed=0
                                                    // queries above and in the save button, which
                                                    // prevents double posting.
                                                    DB.GetData("update InterStore_InventoryTransferIn set IsUsed=1 where recordid='" + dr["RecordID"].ToString().Trim().Replace("'", "''") + "'");


                                                    // Status is declared once for the whole method and
                                                    // is never reset, so it stays true after the first
                                                    // posted row.
                                                    Status = true;

                                            }

                                        }
                                    }
                                    catch
                                    {
                                        v.MsgBox("Store NOt connected try again later....");
                                    }
                                }

                                // Success is reported, and the window closed, only when at least
                                // one row has been posted.
                                if (Status == true)
                                {
                                    GARLADOR.Validation.v.MsgBox("Saved Successfully....");
                                    Close();

                                }
                            }
                        }
                    }
                    catch { }
                }
            }
            catch
            {

            }
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Maps every ticked grid row to the item chosen in txtItemSku, both on screen and in the
        /// database. The item check runs only when a ticked row is reached; if it fails, the
        /// handler returns and leaves the picker text in place for correction.
        /// </summary>
        private void btnUpdateToTemp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
            if (dgvRecords.Items.Count > 0)
            {
                    foreach (object item in dgvRecords.Items)
                    {
                        Xceed.Wpf.DataGrid.DataRow drDr = dgvRecords.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;

                        if (drDr != null && Convert.ToBoolean(drDr.Cells["Select"].Content) == true)
                        {
                            if (txtItemSku.TextBox1.Text == "" || txtItemSku.TextBox1.Tag.ToString()=="" || txtItemSku.TextBox1.Tag.ToString() == "0")
                            {
                                v.MsgBox("Invalid Item....");
                                txtItemSku.TextBox1.Focus();
                                txtItemSku.TextBox1.SelectAll();
                                return;
                            }
                            // These grid cells change only the display; the database updates below
                            // are what the save step reads.
                            drDr.Cells["LocalItemNo"].Content =  txtItemSku.TextBox1.Tag.ToString();
                            drDr.Cells["LocalItemName"].Content =  txtItemSku.TextBox1.Text .ToString();


                                try
                                {
                                    // Sets the local item and IsMapped only on rows that are not
                                    // yet posted, so a row that is already used keeps its original
                                    // mapping.
                                    DB.GetData("Update InterStore_InventoryTransferIn set ItemNumber = '"+ txtItemSku.TextBox1.Tag.ToString().Trim().Replace("'", "''")  + "',IsMapped = '1' where recordid = '"+ Convert.ToString(drDr.Cells["RecordID"].Content).Trim().Replace("'", "''")  +"' and isnull(IsUsed,0) =0" ) ;

                                    DataTable dt = null ;
                                    // The vendor mapping is saved only for a real source store
                                    // (not empty and not "0"). It is keyed on VendorId plus the
                                    // imported item name: the first match is updated, otherwise a
                                    // new row is inserted.
                                    if (drDr.Cells["FromStoreID"].Content.ToString().Trim()!="" &&  drDr.Cells["FromStoreID"].Content.ToString().Trim() != "0")
                                    {
                                         dt = DB.GetData("Select * from VendorItemMapping where VendorId = '" + drDr.Cells["FromStoreID"].Content.ToString().Trim().Replace("'", "''") + "' and VendorItemCode = '" + drDr.Cells["ImportItemName"].Content.ToString().Trim().Replace("'", "''") + "'" );
                                        if (dt != null && dt.Rows.Count > 0)
                                        {
                                            DB.GetData("Update VendorItemMapping set ItemNumber = '" + txtItemSku.TextBox1.Tag.ToString().Trim().Replace("'", "''") + "' where recordid = '" + dt.Rows[0]["RecordID"].ToString().Replace("'", "''") + "'" );

                                        }
                                        else
                                        {
                                            DB.GetData("Insert into VendorItemMapping (VendorID,VendorItemCode,ItemNumber) values ('" + drDr.Cells["FromStoreID"].Content.ToString().Trim().Replace("'", "''") + "','" + drDr.Cells["ImportItemName"].Content.ToString().Trim().Replace("'", "''") + "','" + txtItemSku.TextBox1.Tag.ToString().Trim().Replace("'", "''") + "')");

                                        }
                                    }

                                    
                                }
                                catch
                                {

                                }


                        }
                    }
                // The picker is cleared after all ticked rows are done, ready for the next item to
                // map.
                txtItemSku.TextBox1.Text = "";
                txtItemSku.TextBox1.Tag = "";
                txtItemSku.TextBox1.Focus();
                txtItemSku.TextBox1.SelectAll();

                }

            else
                {
                    // Reached only when the grid has no rows at all. Having rows but none ticked
                    // does nothing and shows no message.
                    v.MsgBox("No record Found....");
                    txtItemSku.TextBox1.Focus();
                    txtItemSku.TextBox1.SelectAll();
                }

            }
            catch
            {

            }
        }

        /// <summary>
        /// Blocks saving while any unused row of BillNo is still unmatched. It calls SaveInvoice
        /// only when at least one matched, unused row exists, and SaveInvoice then posts according
        /// to the ticked grid rows.
        /// </summary>
        private void btnSaveInvoice_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (BillNo != "")
                {
                    DataTable dt = DB.GetData("select * from InterStore_InventoryTransferIn  where BillNo='" + BillNo.Replace("'", "''") + "' and isnull(IsUsed,0) =0 and isnull(IsMapped,0) = 0 ");
                    if (dt.Rows.Count > 0)
                    {
                        v.MsgBox("Kindly match all items First....");
                        txtItemSku.TextBox1.Focus();
                        txtItemSku.TextBox1.SelectAll();
                        return;
                    }
                    dt = DB.GetData("select * from InterStore_InventoryTransferIn  where BillNo='" + BillNo.Replace("'", "''") + "' and isnull(IsUsed,0) =0 and isnull(IsMapped,0) = 1");
                    if (dt.Rows.Count > 0)
                    {
                        SaveInvoice();
                    }
                }
            }
            catch
            {

            }
            
        }

       

        /// <summary>
        /// Keeps exactly one row ticked: the selected one. The current row's container is read
        /// first, then every row is set to false, then that row is flipped. It was just set to
        /// false, so it always ends up true.
        /// </summary>
        private void dgvRecords_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvRecords.SelectedIndex > -1)
                {
                    dgvRecords.CurrentItem = dgvRecords.Items[dgvRecords.SelectedIndex];

                    Xceed.Wpf.DataGrid.DataRow dr = dgvRecords.GetContainerFromItem(dgvRecords.CurrentItem) as Xceed.Wpf.DataGrid.DataRow;

                    foreach (object item in dgvRecords.Items)
                    {
                        Xceed.Wpf.DataGrid.DataRow drDr2 = dgvRecords.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;
                        if (drDr2 != null)
                        {
                            drDr2.Cells["Select"].Content = Convert.ToBoolean("False");

                        }
                    }

                    if (dr != null)
                    {
                        dr.Cells["Select"].Content = !Convert.ToBoolean(dr.Cells["Select"].Content);

                    }
                }



            }
            catch (Exception exp)
            {
                // Any error is logged and also shown to the user.
                Errorlog.WriteError("InterTransferInQueue", "dgvRecords_CellClick", exp.Message, exp.StackTrace);
                v.MsgBox(exp.Message);
            }
        }
    }
}
