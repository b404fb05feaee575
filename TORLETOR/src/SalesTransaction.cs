/*
 * Adds a drug to the sales grid by batch. GetDrugFromBatch loads the candidate batches for the
 * drug and shows them in an InvBatchSelection popup. It then either reopens the grid row that
 * already holds the chosen batch or fills the entry fields and adds a new line. GetDrugInfo and
 * UpdateDrugInfo fill those fields from the drug master row, pick the MRP, work out margin and
 * discount, and show the amounts of the chosen grid row; SelectExistingBatchOfdrug jumps to a row
 * already holding the drug when no batch rows come back. The methods share the dtBatch, objBatch,
 * SalesDrugID, SalesBatch, SalesExpiry, SalesMRP and TotalSalesQty fields, and txtQty.Tag, which
 * holds the grid row index being edited or -1 for a new line.
 */
#pragma warning disable 1591

using System;
using System.Data;

namespace TORLETOR {
    
    
    /// <summary>
    /// SalesTransaction
    /// </summary>
    public partial class SalesTransaction : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {


        /// <summary>
        /// Returns true once a batch with a usable drug id, batch and expiry was chosen and the
        /// entry fields were filled, either for a grid row that already holds that drug and batch
        /// or for a new line. It returns false when the choice fails that check, when no batch rows
        /// come back, or when an exception is caught. Which query runs depends on the Exchange and
        /// Return check boxes.
        /// </summary>
        private bool GetDrugFromBatch(string DrugID, string ExistBatch)
        {
            try
            {
                // ExistBatch is cleared here and rebuilt below as a comma-separated list of quoted
                // batch numbers already in the grid for this drug.
                ExistBatch = "";
                // Exchange is tested first, so it wins when both Exchange and Return are checked.
                if (chkExchange.IsChecked == true)
                {
                    // DrugExchangeQuery is filtered by drug and sorted latest expiry first. STUFF
                    // puts '01/' in front of the Expiry text before it is converted to datetime
                    // for sorting.
                    dtBatch = GARLADOR.BLL.DB.GetData(GlobalData.GlobalVariables.DrugExchangeQuery + " where drugid='" + DrugID.Replace("'", "''") + "'" +" order by convert(datetime,STUFF(Expiry,1,0,'01/')) desc");
                }
                else if (chkReturnItem.IsChecked == true)
                {
                    // in sales return we are allowing to select expired item also for return so we are passing ExchangeQuery
                    dtBatch = GARLADOR.BLL.DB.GetData(GlobalData.GlobalVariables.DrugExchangeQuery + " where drugid='" + DrugID.Replace("'", "''") + "'" + " order by convert(datetime,STUFF(Expiry,1,0,'01/')) desc");
                }
                else
                {
                    // For a normal sale, batches of this drug already entered in the grid are
                    // built into a list and excluded from the query, so the popup does not offer
                    // them again.
                    if (IsItemExistInGrid(DrugID.Trim()))
                    {
                        foreach (object row in dgvRecords.Items)
                        {
                            // Items for which GetRowOf gives null are skipped.
                            Xceed.Wpf.DataGrid.DataRow r = GetRowOf(row);
                            if (r != null)
                            {
                                // The match ignores case and surrounding spaces.
                                if (r.Cells["DrugID"].Content.ToString().Trim().ToLower().Trim() == DrugID.ToLower().Trim())
                                {
                                    // Each batch is trimmed, quoted and has its single quotes
                                    // doubled; batches B1 and B2 build 'B1','B2', before the last
                                    // comma is cut.
                                    ExistBatch += "'" + r.Cells["Batch"].Content.ToString().Trim().Replace("'", "''") + "',";
                                }
                            }
                        }
                        // Cuts the trailing comma: one batch B1 builds 'B1', whose last comma sits
                        // at index 4, which is over 1, so the text becomes 'B1'.
                        if (ExistBatch.LastIndexOf(',') > 1)
                            ExistBatch = ExistBatch.Substring(0, (ExistBatch.Length - 1));
                    }
                    //To Get Inventory List
                    if (ExistBatch.Trim() != "")
                        dtBatch = GARLADOR.BLL.DB.GetData(GlobalData.GlobalVariables.DrugSalesQuery + " and Batch not in (" + ExistBatch.Trim() + ")" + " and drugid='" + DrugID.Replace("'", "''") + "'" + " order by convert(datetime,STUFF(Expiry,1,0,'01/'))");
                    else
                        dtBatch = GARLADOR.BLL.DB.GetData(GlobalData.GlobalVariables.DrugSalesQuery + " and drugid='" + DrugID.Replace("'", "''") + "'" + " order by convert(datetime,STUFF(Expiry,1,0,'01/'))");
                }
                 // With no batch rows returned, control goes to SelectExistingBatchOfdrug and the
                 // method returns false.
                 if(dtBatch.Rows.Count > 0)
                {
                    // A new popup is built on each call and given the exchange flag, the batch
                    // table and the trimmed drug id; its chosen values are read back right after
                    // BackGroundPopup returns.
                    objBatch = new TORLETOR.Inventory.InvBatchSelection();
                    objBatch.ExchangeItem = chkExchange.IsChecked.Value;
                    objBatch.dtBatch = dtBatch;
                    objBatch.DrugID = DrugID.Trim();
                    GARLADOR.ClsGeneral.BackGroundPopup(objBatch);
                    // The popup's ExchangeItem is copied back to the check box, so a change made
                    // in the popup carries into the form.
                    chkExchange.IsChecked = objBatch.ExchangeItem;
                    SalesDrugID = objBatch.SalesDrugID.Trim();
                    SalesBatch = objBatch.SalesBatch.Trim();
                    SalesExpiry = objBatch.SalesExpiry.Trim();
                    SalesMRP = objBatch.SalesMRP.Trim();
                    // rowIndex counts every item, including ones for which GetRowOf gives null, so
                    // it stays equal to the item's position in dgvRecords.Items.
                    int rowIndex = 0;

                    //To Show Detail of selected item
                    if (GARLADOR.ClsGeneral.IsNonZeroNumeric(SalesDrugID) && SalesBatch != "" && SalesExpiry != "")
                    {
                        int EditRowIndex = -1;
                        //row exist in grid
                        foreach (object row in dgvRecords.Items)
                        {
                            Xceed.Wpf.DataGrid.DataRow r = GetRowOf(row);
                            if (r != null)
                            {
                                // The row must match both the chosen batch and the drug id,
                                // compared without case or surrounding spaces; the first match
                                // wins.
                                if (r.Cells["Batch"].Content.ToString().ToLower().Trim() == SalesBatch.ToLower().Trim() && r.Cells["DrugID"].Content.ToString().ToLower().Trim() == SalesDrugID.ToLower().Trim())
                                {
                                    EditRowIndex = rowIndex;
                                    break;
                                }
                            }
                            rowIndex++;
                        }
                        if (EditRowIndex > -1)
                        {
                            // The row is made current before GetContainerFromItem is asked for its
                            // container, and its cells are read from that container.
                            dgvRecords.CurrentItem = dgvRecords.Items[EditRowIndex];
                            Xceed.Wpf.DataGrid.DataRow rEdit = dgvRecords.GetContainerFromItem(dgvRecords.CurrentItem) as Xceed.Wpf.DataGrid.DataRow;
                            if (GARLADOR.ClsGeneral.IsNonZeroNumeric(rEdit.Cells["DrugID"].Content.ToString().Trim()))
                            {
                                // The green Qty cell and the Select flag mark the row being
                                // edited.
                                rEdit.Cells["Qty"].Background = System.Windows.Media.Brushes.LightGreen;
                                rEdit.Cells["Select"].Content = true;
                                // Values are taken from the grid row rather than from the popup,
                                // so the quantity and MRP already on that line are what the form
                                // shows.
                                SalesDrugID = rEdit.Cells["DrugID"].Content.ToString().Trim();
                                SalesBatch = rEdit.Cells["Batch"].Content.ToString().Trim();
                                SalesExpiry = rEdit.Cells["Expiry"].Content.ToString().Trim();
                                SalesMRP = rEdit.Cells["MRP"].Content.ToString().Trim();
                                TotalSalesQty = rEdit.Cells["Qty"].Content.ToString().Trim();
                                // The row's own Total, Discount and NetAmt, and its index, go to
                                // GetDrugInfo so the info panel shows that line's amounts.
                                GetDrugInfo(SalesDrugID, SalesBatch, SalesExpiry, SalesMRP, TotalSalesQty, rEdit.Cells["Total"].Content.ToString().Trim(), rEdit.Cells["Discount"].Content.ToString().Trim(), rEdit.Cells["NetAmt"].Content.ToString().Trim(), EditRowIndex);
                                txtQty.Text = TotalSalesQty;
                                // txtQty.Tag keeps the row index being edited; -1 means a new
                                // line.
                                txtQty.Tag = EditRowIndex;
                                // Focus moves to the quantity only when ExpiryValidation returns
                                // true.
                                if(ExpiryValidation())
                                {
                                    
                                    txtQty.Focus();
                                    txtQty.SelectAll();
                                }
                            }
                        }
                        else
                        {
                            // A batch not yet in the grid is loaded with zero amounts and index
                            // -1, then added as a new line with quantity "0" and the item name in
                            // upper case.
                            GetDrugInfo(SalesDrugID, SalesBatch, SalesExpiry, SalesMRP, "0", "0", "0" ,"0", -1);
                            AddItemToList("0", SalesDrugID, txtItemSku.TextBox1.Text.ToString().Trim().ToUpper(), SalesBatch, SalesExpiry);
                        }

                        return true;
                    }
                    else
                    {
                        // A rejected choice sets the quantity to "0" and the tag to -1, and
                        // returns focus to the item box.
                        txtQty.Text = "0";
                        txtQty.Tag = -1;
                        GARLADOR.Validation.v.MsgBox("Invalid Batch Selected...");
                        txtItemSku.TextBox1.Focus();
                        txtItemSku.TextBox1.SelectAll();
                        return false;
                    }
                }
                else
                {
                    // The -1 is the starting not-found index; SelectExistingBatchOfdrug searches
                    // the grid itself for any row of this drug.
                    SelectExistingBatchOfdrug(DrugID, -1);
                    return false;
                }

            }
            catch (Exception ex)
            {
                // Any exception leaves the form as a rejected choice does: quantity "0", tag -1
                // and focus on the item box, with the error written through Errorlog.WriteError.
                txtQty.Text = "0";
                txtQty.Tag = -1;
                txtItemSku.TextBox1.Focus();
                txtItemSku.TextBox1.SelectAll();
                GARLADOR.BLL.Errorlog.WriteError("SalesTransaction", "GetDrugFromBatch", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Fills the entry and info fields for a drug as GetDrugInfo does, but keeps the passed
        /// SalesDiscount in txtDiscount and calls GetUpdateMargin instead of GetMargin. When
        /// IsNonZeroNumeric rejects DrugID or no drug row is found, nothing after ResetInfoField is
        /// filled.
        /// </summary>
        private void UpdateDrugInfo(string DrugID, string BatchNo, string Expiry, string SalesMRP, string SalesQty, string SalesAmount, string SalesDiscount, string SalesNetAmount, int EditRowIndex)
        {
            try
            {
                ResetInfoField();
                /*
                 To Update QOH of Item
                 */
                if (GARLADOR.ClsGeneral.IsNonZeroNumeric(DrugID))
                {
                    // RXP_UpdateQTYInHand runs for the drug before the select, so the QOH read
                    // below is taken after that procedure.
                    GARLADOR.BLL.DB.GetData("RXP_UpdateQTYInHand", "@DrugID", DrugID.Trim());
                    // rx_master is joined three times to supply the Unit, ItemType and Category
                    // descriptions; dr.* brings the rest of the drug row, such as ItemName, Pack,
                    // Size, MRP and VAT.
                    DataTable dt = GARLADOR.BLL.DB.GetData("select dr.recordid as 'DrugID',mu.Description as 'Unit',iTy.Description as 'ItemType', iCa.Description as 'Category',dr.* from rx_drug dr  " +
                                                                  "left outer join rx_master mu on mu.recordid=dr.unit " +
                                                                  "left outer join rx_master iTy on iTy.recordid=dr.itemtype " +
                                                                  "left outer join rx_master iCa on iCa.recordid=dr.itemcategory  " +
                                                                  "where dr.recordid='" + DrugID.Trim() + "'");
                    if (dt.Rows.Count > 0)
                    {
                        // The drug id is kept in the item box's Tag and the item name is shown in
                        // upper case.
                        txtItemSku.TextBox1.Tag = DrugID.Trim();
                        txtItemSku.TextBox1.Text = dt.Rows[0]["ItemName"].ToString().ToUpper().Trim();
                        // The batch shown comes from the SalesBatch field, not from the BatchNo
                        // parameter, so callers set that field first, as GetDrugFromBatch does.
                        txtBatch.Text = SalesBatch.Trim();
                        txtDiscount.Text = SalesDiscount.Trim();
                        txtNetAmt.Text = SalesNetAmount.Trim();
                        txtBoxNo.Text = dt.Rows[0]["BoxNo"].ToString().Trim();
                        txtExp.Text = Expiry;
                        SetEditExpiry(Expiry);
                        txtMfg.Text = dt.Rows[0]["Mfg"].ToString().Trim();
                        SalesItemNO = dt.Rows[0]["ItemNumber"].ToString().Trim();
                        txtQOHinfo.Text = dt.Rows[0]["QOH"].ToString().Trim();
                        txtItemType.Text = dt.Rows[0]["ItemType"].ToString().ToUpper().Trim();
                        txtUnit.Text = dt.Rows[0]["Unit"].ToString().ToUpper().Trim();
                        ItemPack = 0;
					    ItemSize = 0;
                        // Pack and Size fall back to 1 when IsNonZeroNumeric rejects them, so
                        // ItemPack and ItemSize are never 0 past this point; txtPack and txtSize
                        // still show the raw values.
                        if(GARLADOR.ClsGeneral.IsNonZeroNumeric( dt.Rows[0]["Pack"].ToString().Trim()))
                            ItemPack = Convert.ToDouble(dt.Rows[0]["Pack"].ToString().Trim());
                        else
                            ItemPack = 1;
                        if (GARLADOR.ClsGeneral.IsNonZeroNumeric(dt.Rows[0]["Size"].ToString().Trim()))
					        ItemSize = Convert.ToDouble(dt.Rows[0]["Size"].ToString().Trim());
                        else
                            ItemSize = 1;
                        txtPack.Text = dt.Rows[0]["Pack"].ToString().Trim();
                        txtSize.Text = dt.Rows[0]["Size"].ToString().Trim();
                        txtMRP.Text = dt.Rows[0]["MRP"].ToString().Trim();
                        txtVAT.Text = dt.Rows[0]["VAT"].ToString().Trim();
                        // DPC and ScheduleH show Y only for the value 1; any other value, empty
                        // included, shows N.
                        if (dt.Rows[0]["DPC"].ToString().Trim() == "1")
                            txtDPC.Text = "Y";
                        else
                            txtDPC.Text = "N";
                        if (dt.Rows[0]["ScheduleH"].ToString().Trim() == "1")
                            txtSchedule.Text = "Y";
                        else
                            txtSchedule.Text = "N";
                        // With no MRP passed in, the newest purchase entry (ttype PA, PB or PC,
                        // highest recordid first) for this batch and drug supplies it, the batch
                        // compared in lower case. If IsNonZeroNumeric rejects that value, the drug
                        // master's MRP stays. A passed MRP is used as it is.
                        if(SalesMRP.Trim() == "")
                        {
                            DataTable dtMRP = GARLADOR.BLL.DB.GetData("select isnull(MRP,'0.00') MRP from RX_InventoryMgmt where lower(Batch)='" + BatchNo.ToLower().Trim().Replace("'", "''") + "' and ttype in ('PA','PB','PC') and drugid='" + DrugID.Trim() + "'  order by recordid desc");
                            if (dtMRP.Rows.Count > 0)
                            {
                                if (GARLADOR.ClsGeneral.IsNonZeroNumeric(dtMRP.Rows[0]["MRP"].ToString().Trim()))
                                {
                                    txtMRP.Text = dtMRP.Rows[0]["MRP"].ToString().Trim();
                                }
                            }
                        }
                        else
                            txtMRP.Text = SalesMRP.Trim();
                        txtPurchaseRate.Text = dt.Rows[0]["PurchaseRate"].ToString().ToUpper().Trim();
                        txtQty.Text = SalesQty;
                        // GetUpdateMargin takes the quantity, MRP and purchase rate just placed in
                        // the text boxes, so it must run after them.
                        GetUpdateMargin(txtQty.Text.Trim(), txtMRP.Text.Trim(), txtPurchaseRate.Text.Trim(), dt.Rows[0]["ItemName"].ToString().Trim(), BatchNo,EditRowIndex,DrugID.Trim());
                        lblSalt.Text = GARLADOR.ClsGeneral.GetSaltCodeString(DrugID.Trim());
                        lblSalt.Background = System.Windows.Media.Brushes.White;
                        // A grid row index fills the info panel from that row; -1 treats the item
                        // as a new line with zero info amounts.
                        if (EditRowIndex > -1)
                        {
                            dgvRecords.CurrentItem = dgvRecords.Items[EditRowIndex];
                            Xceed.Wpf.DataGrid.DataRow r = dgvRecords.GetContainerFromItem(dgvRecords.CurrentItem) as Xceed.Wpf.DataGrid.DataRow;
                            // A present Exchange cell checks the box only for "1" and otherwise
                            // leaves it as it was; a missing cell unchecks it.
                            if((r.Cells["Exchange"] != null))
                            {
                                if (r.Cells["Exchange"].Content.ToString().Trim() == "1")
                                    chkExchange.IsChecked = true;
                            }
                            else
                            {
                                chkExchange.IsChecked = false;
                            }
                            if (validateDiscSettings())
                            {
                                if (txtDiscount.Text.Trim() != "" || txtDiscount.Text.Trim() == "0" || txtDiscount.Text.Trim() == "0.00")
                                {
                                    // PatientDiscount is worked out by CalculateDiscount from the
                                    // drug, the patient box's Tag and the row's SalesAmount, which
                                    // must convert to a double.
                                    PatientDiscount = CalculateDiscount(DrugID, txtPSearch.TextBox1.Tag.ToString().Trim(), Convert.ToDouble(SalesAmount));
                                }
                                // When IsNonZeroNumeric rejects txtDiscount, the row's Discount
                                // and DiscountAmt are used instead, so PatientDiscount becomes the
                                // row's stored amount.
                                if (!GARLADOR.ClsGeneral.IsNonZeroNumeric( txtDiscount.Text.Trim()))
                                {
                                    txtDiscount.Text = r.Cells["Discount"].Content.ToString().Trim();
                                    discountpat = r.Cells["DiscountAmt"].Content.ToString().Trim();
                                    PatientDiscount = Convert.ToDouble(discountpat);
                                }
                            }
                            // The info fields show the row's stored values, except the discount,
                            // which shows PatientDiscount as just worked out.
                            txtQtyInfo.Text = r.Cells["Qty"].Content.ToString().Trim();
                            txtMRPInfo.Text = r.Cells["MRP"].Content.ToString().Trim();
                            txtDiscountInfo.Text = PatientDiscount.ToString();
                            txtTotalInfo.Text = r.Cells["Total"].Content.ToString().Trim();
                            txtAddScInfo.Text = r.Cells["ScAmt"].Content.ToString().Trim();
                            txtVATInfo.Text = r.Cells["VATAmt"].Content.ToString().Trim();
                            txtNetAmtInfo.Text = r.Cells["NetAmt"].Content.ToString().Trim();
                            // Taxable amount is NetAmt minus (VATAmt minus ScAmt): NetAmt 112,
                            // VATAmt 12 and ScAmt 2 give 112 - 10 = 102.00.
                            txtTaxableAmountInfo.Text = string.Format("{0:0.00}",
                                Convert.ToDouble(r.Cells["NetAmt"].Content.ToString().Trim())
                                - (Convert.ToDouble(r.Cells["VATAmt"].Content.ToString().Trim())
                                - Convert.ToDouble(r.Cells["ScAmt"].Content.ToString().Trim())));
                        }
                        else
                        {
                            // For a new line, a blank or zero discount is filled by
                            // GetDiscountPercentage when validateDiscSettings allows it; otherwise
                            // it is set to 0.00 with PatientDiscount 0. A non-zero discount is
                            // kept.
                            if(txtDiscount.Text.Trim() =="" || txtDiscount.Text.Trim() =="0"|| txtDiscount.Text.Trim() == "0.00")
                            {
                                if (validateDiscSettings())
                                {
                                    GetDiscountPercentage(DrugID.Trim(), txtPSearch.TextBox1.Tag.ToString().Trim());
                                }
                                else
                                {
                                    txtDiscount.Text = "0.00";
                                    PatientDiscount = 0;
                                }
                            }
                            // The info amounts are zero because the line is not yet in the grid.
                            txtQtyInfo.Text = "0.00";
                            txtMRPInfo.Text = "0.00";
                            txtDiscountInfo.Text = "0.00";
                            txtTotalInfo.Text ="0.00";
                            txtAddScInfo.Text = "0.00";
                            txtVATInfo.Text = "0.00";
                            txtNetAmtInfo.Text = "0.00";
                            txtTaxableAmountInfo.Text = "0.00";
                        }
                        return;
                    }
                }
                
             }
            catch (Exception ex)
            {
                // Errors are written through Errorlog.WriteError; fields filled before the failure
                // keep their values.
                GARLADOR.BLL.Errorlog.WriteError("SalesTransaction", "GetDrugInfo", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
        }
        /// <summary>
        /// Loads the drug master row and fills the entry fields, MRP, margin, discount and info
        /// panel for the given batch. EditRowIndex -1 means a new line; any other value is the grid
        /// row whose amounts are shown. Unlike UpdateDrugInfo, the discount is reset to 0 and
        /// worked out again here rather than taken from the caller.
        /// </summary>
        private void GetDrugInfo(string DrugID, string BatchNo, string Expiry, string SalesMRP, string SalesQty, string SalesAmount, string SalesDiscount, string SalesNetAmount, int EditRowIndex)
        {
            try
            {
                ResetInfoField();
                /*
                 To Update QOH of Item
                 */

                if (GARLADOR.ClsGeneral.IsNonZeroNumeric(DrugID))
                {
                    // As in UpdateDrugInfo, RXP_UpdateQTYInHand runs before the select so the QOH
                    // read comes after it.
                    GARLADOR.BLL.DB.GetData("RXP_UpdateQTYInHand", "@DrugID", DrugID.Trim());
                    DataTable dt = GARLADOR.BLL.DB.GetData("select dr.recordid as 'DrugID',mu.Description as 'Unit',iTy.Description as 'ItemType', iCa.Description as 'Category',dr.* from rx_drug dr  " +
                                                                  "left outer join rx_master mu on mu.recordid=dr.unit " +
                                                                  "left outer join rx_master iTy on iTy.recordid=dr.itemtype " +
                                                                  "left outer join rx_master iCa on iCa.recordid=dr.itemcategory  " +
                                                                  "where dr.recordid='" + DrugID.Trim() + "'");
                    if (dt.Rows.Count > 0)
                    {
                        txtItemSku.TextBox1.Tag = DrugID.Trim();
                        txtItemSku.TextBox1.Text = dt.Rows[0]["ItemName"].ToString().ToUpper().Trim();
                        txtBatch.Text = SalesBatch.Trim();
                        txtNetAmt.Text = SalesNetAmount.Trim();
                        txtBoxNo.Text = dt.Rows[0]["BoxNo"].ToString().Trim();
                        txtExp.Text = Expiry;
                        SetEditExpiry(Expiry);
                        txtMfg.Text = dt.Rows[0]["Mfg"].ToString().Trim();
                        SalesItemNO = dt.Rows[0]["ItemNumber"].ToString().Trim();
                        txtQOHinfo.Text = dt.Rows[0]["QOH"].ToString().Trim();
                        txtItemType.Text = dt.Rows[0]["ItemType"].ToString().ToUpper().Trim();
                        txtUnit.Text = dt.Rows[0]["Unit"].ToString().ToUpper().Trim();
                        // Pack and Size fall back to 1 when IsNonZeroNumeric rejects them, so
                        // neither is 0 afterwards.
                        ItemPack = 0;
                        ItemSize = 0;
                        if (GARLADOR.ClsGeneral.IsNonZeroNumeric(dt.Rows[0]["Pack"].ToString().Trim()))
                            ItemPack = Convert.ToDouble(dt.Rows[0]["Pack"].ToString().Trim());
                        else
                            ItemPack = 1;
                        if (GARLADOR.ClsGeneral.IsNonZeroNumeric(dt.Rows[0]["Size"].ToString().Trim()))
                            ItemSize = Convert.ToDouble(dt.Rows[0]["Size"].ToString().Trim());
                        else
                            ItemSize = 1;
                        txtPack.Text = dt.Rows[0]["Pack"].ToString().Trim();
                        txtSize.Text = dt.Rows[0]["Size"].ToString().Trim();
                        txtMRP.Text = dt.Rows[0]["MRP"].ToString().Trim();
                        txtVAT.Text = dt.Rows[0]["VAT"].ToString().Trim();
                        if (dt.Rows[0]["DPC"].ToString().Trim() == "1")
                            txtDPC.Text = "Y";
                        else
                            txtDPC.Text = "N";
                        if (dt.Rows[0]["ScheduleH"].ToString().Trim() == "1")
                            txtSchedule.Text = "Y";
                        else
                            txtSchedule.Text = "N";
                        // The MRP is chosen as in UpdateDrugInfo: the passed value, else the
                        // newest purchase MRP for the batch if non-zero, else the drug master's.
                        if (SalesMRP.Trim() == "")
                        {
                            DataTable dtMRP = GARLADOR.BLL.DB.GetData("select isnull(MRP,'0.00') MRP from RX_InventoryMgmt where lower(Batch)='" + BatchNo.ToLower().Trim().Replace("'", "''") + "' and ttype in ('PA','PB','PC') and drugid='" + DrugID.Trim() + "'  order by recordid desc");
                            if (dtMRP.Rows.Count > 0)
                            {
                                if (GARLADOR.ClsGeneral.IsNonZeroNumeric(dtMRP.Rows[0]["MRP"].ToString().Trim()))
                                {
                                    txtMRP.Text = dtMRP.Rows[0]["MRP"].ToString().Trim();
                                }
                            }
                        }
                        else
                            txtMRP.Text = SalesMRP.Trim();
                        txtPurchaseRate.Text = dt.Rows[0]["PurchaseRate"].ToString().ToUpper().Trim();
                        txtQty.Text = SalesQty;
                        // The discount starts at "0" here, before GetMargin runs, and the
                        // blank-or-zero checks below start from that value.
                        txtDiscount.Text = "0";
                        // GetMargin reads the quantity, MRP and purchase rate from the boxes
                        // filled above and also gets the item name, batch, row index and drug id.
                        GetMargin(txtQty.Text.Trim(), txtMRP.Text.Trim(), txtPurchaseRate.Text.Trim(), dt.Rows[0]["ItemName"].ToString().Trim(), BatchNo,EditRowIndex,DrugID.Trim());
                        lblSalt.Text = GARLADOR.ClsGeneral.GetSaltCodeString(DrugID.Trim());
                        lblSalt.Background = System.Windows.Media.Brushes.White;
                        if (EditRowIndex > -1)
                        {
                            dgvRecords.CurrentItem = dgvRecords.Items[EditRowIndex];
                            Xceed.Wpf.DataGrid.DataRow r = dgvRecords.GetContainerFromItem(dgvRecords.CurrentItem) as Xceed.Wpf.DataGrid.DataRow;
                            if ((r.Cells["Exchange"] != null))
                            {
                                if (r.Cells["Exchange"].Content.ToString().Trim() == "1")
                                    chkExchange.IsChecked = true;
                            }
                            else
                            {
                                chkExchange.IsChecked = false;
                            }
                            // For a grid row, allowed discount settings fetch the percentage and
                            // recompute PatientDiscount from the row total. If IsNonZeroNumeric
                            // still rejects the discount text, the row's stored Discount and
                            // DiscountAmt are used. When the settings do not allow a discount, it
                            // is zeroed.
                            if (validateDiscSettings())
                            {
                                if (txtDiscount.Text.Trim() == "" || txtDiscount.Text.Trim() == "0" || txtDiscount.Text.Trim() == "0.00")
                                {
                                    GetDiscountPercentage(DrugID.Trim(), txtPSearch.TextBox1.Tag.ToString().Trim());
                                    PatientDiscount = CalculateDiscount(DrugID, txtPSearch.TextBox1.Tag.ToString().Trim(), Convert.ToDouble(SalesAmount));
                                }
                                if (!GARLADOR.ClsGeneral.IsNonZeroNumeric(txtDiscount.Text.Trim()))
                                {
                                    txtDiscount.Text = r.Cells["Discount"].Content.ToString().Trim();
                                    discountpat = r.Cells["DiscountAmt"].Content.ToString().Trim();
                                    PatientDiscount = Convert.ToDouble(discountpat);
                                }
                            }
                            else
                            {
                                txtDiscount.Text = "0.00";
                                PatientDiscount = 0;
                            }
                            txtQtyInfo.Text = r.Cells["Qty"].Content.ToString().Trim();
                            txtMRPInfo.Text = r.Cells["MRP"].Content.ToString().Trim();
                            // The discount info shows PatientDiscount as just worked out, while
                            // the other info fields come from the row.
                            txtDiscountInfo.Text = PatientDiscount.ToString();
                            txtTotalInfo.Text = r.Cells["Total"].Content.ToString().Trim();
                            txtAddScInfo.Text = r.Cells["ScAmt"].Content.ToString().Trim();
                            txtVATInfo.Text = r.Cells["VATAmt"].Content.ToString().Trim();
                            txtNetAmtInfo.Text = r.Cells["NetAmt"].Content.ToString().Trim();
                            // Same taxable formula as in UpdateDrugInfo: NetAmt - (VATAmt -
                            // ScAmt).
                            txtTaxableAmountInfo.Text = string.Format("{0:0.00}",
                                Convert.ToDouble(r.Cells["NetAmt"].Content.ToString().Trim())
                                - (Convert.ToDouble(r.Cells["VATAmt"].Content.ToString().Trim())
                                - Convert.ToDouble(r.Cells["ScAmt"].Content.ToString().Trim())));
                        }
                        else
                        {
                            // A new line with a blank or zero discount gets GetDiscountPercentage
                            // when allowed; otherwise it gets "0" and PatientDiscount 0.
                            if(txtDiscount.Text.Trim() == "" || txtDiscount.Text.Trim() == "0" || txtDiscount.Text.Trim() == "0.00")
                            {
                                if (validateDiscSettings())
                                {
                                    GetDiscountPercentage(DrugID.Trim(), txtPSearch.TextBox1.Tag.ToString().Trim());
                                }
                                else
                                {
                                    txtDiscount.Text = "0";
                                    PatientDiscount = 0;
                                }
                            }
                            txtQtyInfo.Text = "0.00";
                            txtMRPInfo.Text = "0.00";
                            txtDiscountInfo.Text = "0.00";
                            txtTotalInfo.Text = "0.00";
                            txtAddScInfo.Text = "0.00";
                            txtVATInfo.Text = "0.00";
                            txtNetAmtInfo.Text = "0.00";
                            txtTaxableAmountInfo.Text = "0.00";
                        }
                        return;
                    }
                }
                
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("SalesTransaction", "GetDrugInfo", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
        }
        /// <summary>
        /// Used when no batch rows come back. The first grid row holding the drug, in any batch, is
        /// made current and reopened for editing. With no such row, the quantity is reset to "0"
        /// and the tag to -1.
        /// </summary>
        private void SelectExistingBatchOfdrug(string DrugID, int ExistBatchRowIndex)
        {
            // rowIndex counts every item so it matches dgvRecords.Items even when GetRowOf gives
            // null.
            int rowIndex = 0;
            //row exist in grid
            foreach (object row in dgvRecords.Items)
            {
                Xceed.Wpf.DataGrid.DataRow r = GetRowOf(row);
                if (r != null)
                {
                    // Only the drug id is compared, so any batch of the drug matches; when none
                    // does, ExistBatchRowIndex keeps the caller's value, -1 from GetDrugFromBatch.
                    if (r.Cells["DrugID"].Content.ToString().ToLower().Trim() == DrugID.ToLower().Trim())
                    {
                        ExistBatchRowIndex = rowIndex;
                        break;
                    }
                }
                rowIndex++;
            }
            if (ExistBatchRowIndex > -1)
            {
                dgvRecords.CurrentItem = dgvRecords.Items[ExistBatchRowIndex];
                Xceed.Wpf.DataGrid.DataRow rEdit = dgvRecords.GetContainerFromItem(dgvRecords.CurrentItem) as Xceed.Wpf.DataGrid.DataRow;
                GARLADOR.Validation.v.MsgBox("Item already exist with batch - " + rEdit.Cells["Batch"].Content.ToString().Trim() + "...");
                // The row is reopened as in GetDrugFromBatch: Qty marked green, Select set, its
                // values copied into the Sales fields and passed to GetDrugInfo with this index,
                // and the index kept in txtQty.Tag.
                if (GARLADOR.ClsGeneral.IsNonZeroNumeric(rEdit.Cells["DrugID"].Content.ToString().Trim()))
                {
                    rEdit.Cells["Qty"].Background = System.Windows.Media.Brushes.LightGreen;
                    rEdit.Cells["Select"].Content = true;
                    SalesDrugID = rEdit.Cells["DrugID"].Content.ToString().Trim();
                    SalesBatch = rEdit.Cells["Batch"].Content.ToString().Trim();
                    SalesExpiry = rEdit.Cells["Expiry"].Content.ToString().Trim();
                    SalesMRP = rEdit.Cells["MRP"].Content.ToString().Trim();
                    TotalSalesQty = rEdit.Cells["Qty"].Content.ToString().Trim();
                    GetDrugInfo(SalesDrugID, SalesBatch, SalesExpiry, SalesMRP, TotalSalesQty, rEdit.Cells["Total"].Content.ToString().Trim(), rEdit.Cells["Discount"].Content.ToString().Trim(), rEdit.Cells["NetAmt"].Content.ToString().Trim(), ExistBatchRowIndex);
                    txtQty.Text = TotalSalesQty;
                    txtQty.Tag = ExistBatchRowIndex;
                    // Focus moves to the quantity only when ExpiryValidation returns true.
                    if (ExpiryValidation())
                    {

                        txtQty.Focus();
                        txtQty.SelectAll();
                    }
                }
            }
            else
            {
                // With no grid row for the drug, the quantity becomes "0", the tag -1, and focus
                // returns to the item box.
                txtQty.Text = "0";
                txtQty.Tag = -1;
                GARLADOR.Validation.v.MsgBox("Inventory Not Found...");
                txtItemSku.TextBox1.Focus();
                txtItemSku.TextBox1.SelectAll();
            }
        }

        /// <summary>
        /// Returns true when any grid row holds this drug id, compared without case or
        /// surrounding spaces.
        /// </summary>
        private bool IsItemExistInGrid(string DrugID)
        {
            try
            {
                // A drug id that IsNonZeroNumeric rejects gives false without searching the grid.
                if(!GARLADOR.ClsGeneral.IsNonZeroNumeric(DrugID.Trim()))
                    return false;
                foreach (object row in dgvRecords.Items)
                {
                    // Items for which GetRowOf gives null are skipped and cannot match.
                    Xceed.Wpf.DataGrid.DataRow r = GetRowOf(row);
                    if (r != null)
                    {
                        if (r.Cells["DrugID"].Content.ToString().Trim().ToLower() == DrugID.ToLower().Trim())
                        
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                // Errors are written through Errorlog.WriteError and the method returns false.
                GARLADOR.BLL.Errorlog.WriteError("SalesTransaction", "CalculateBatchQtyInGrid", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// The grid's row for the item. The grid makes rows only for what it shows, so a row
        /// scrolled out of view is brought into view first.
        /// </summary>
        private Xceed.Wpf.DataGrid.DataRow GetRowOf(object item)
        {
            // Callers in this class skip items for which this gives null, while still counting
            // them in their row index.
            return GARLADOR.ClsGeneral.GetRow(dgvRecords, item);
        }
    }
}
