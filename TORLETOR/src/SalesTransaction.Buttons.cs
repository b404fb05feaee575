/*
 * Handles the sales screen's item grid and its toolbar buttons. It recomputes each line's money
 * fields, totals a drug's quantity across lines, and responds to the reset, delete, substitute,
 * reprint, hold, calculator and payment clicks. Line amounts flow from grid cells into the shared
 * fields SalesAmount, PatientDiscount, SalesVAT, TaxableAmount and AdditionalTax, and then out to
 * both the info text boxes and the row's cells, so those fields hold only the last row processed.
 * Most buttons first require ClsGeneral.GetUserRights to return "FullAccess" or "ReadOnly".
 * PageOpenMode, HoldBillNo and EditBillNo decide whether a bill is new, on hold or already paid,
 * and focus nearly always returns to txtItemSku with its text selected.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using GARLADOR;
using GARLADOR.BLL;
using static GARLADOR.Validation;
using TORLETOR;
using GlobalData;
using System.Data;
using System.Linq;
using TORLETOR.Controls;

namespace TORLETOR
{
    /// <summary>
    /// Interaction logic for SalesTransaction.xaml
    /// </summary>
    public partial class SalesTransaction : UserControl
    {
        /// <summary>
        /// Recomputes every grid line in place. For each row whose Qty passes IsNonZeroNumeric, it
        /// reloads the drug through GetDrugInfo with that row's cell values and reprices the row
        /// with SplitBatchWithQty, passing the row index and the sign separately. Afterwards the
        /// row's DrugID is passed to DB.GetData with "RXP_UpdateQTYInHand". If the repricing step
        /// throws, the catch's continue also skips that row's RXP_UpdateQTYInHand call. Rows for
        /// which GetRowOf returns null are skipped entirely.
        /// </summary>
        private void CalculateDisc()
        {
            // i carries the current row's position into GetDrugInfo and SplitBatchWithQty, which
            // locate the row by index rather than by item.
            int i = 0;
            try
            {
                if (dgvRecords.Items.Count > 0)
                {
                    bool IsNegative = false;
                    foreach (object item in dgvRecords.Items)
                    {
                        i = dgvRecords.Items.IndexOf(item);
                        Xceed.Wpf.DataGrid.DataRow dr = GetRowOf(item);
                        if (dr == null)
                            continue;

                        try
                        {
                            // Reset for each row so that one negative line does not mark the lines
                            // after it as negative.
                            IsNegative = false;
                            if (ClsGeneral.IsNonZeroNumeric(dr.Cells["Qty"].Content.ToString().Trim()))
                            {
                                // A return line such as "-2" is flagged here. SplitBatchWithQty
                                // strips the minus for the arithmetic and puts it back on Qty,
                                // Total, TaxableAmt and NetAmt.
                                if (Convert.ToDouble(dr.Cells["Qty"].Content.ToString().Trim()) < 0)
                                    IsNegative = true;

                                GetDrugInfo(dr.Cells["DrugID"].Content.ToString().Trim(), dr.Cells["Batch"].Content.ToString().Trim(), dr.Cells["Expiry"].Content.ToString().Trim(), dr.Cells["MRP"].Content.ToString().Trim(), dr.Cells["Qty"].Content.ToString().Trim(), dr.Cells["Total"].Content.ToString().Trim(), dr.Cells["Discount"].Content.ToString().Trim(), dr.Cells["NetAmt"].Content.ToString().Trim(), i);

                                SplitBatchWithQty(dr.Cells["Qty"].Content.ToString().Trim(), i, IsNegative);
                            }
                        }
                        catch
                        {
                            continue;
                        }

                        try
                        {
                            if (ClsGeneral.IsNonZeroNumeric(dr.Cells["DrugID"].Content.ToString().Trim()))
                            {
                                DB.GetData("RXP_UpdateQTYInHand", "@DrugID", dr.Cells["DrugID"].Content.ToString().Trim());
                            }
                        }
                        catch { }
                    }
                }
            }
            catch
            {
            }
        }

        private void OpenSplitBatch(string DrugID, string QtyRemain, string CurrentQOH, string SelectedBatchQty, string SelectedBatch)
        {
            try
            {
                if (!ClsGeneral.IsNonZeroNumeric(DrugID)) return;

                double QtyInGrid = CalculateDrugQtyInGrid(DrugID);
                // This is an exact equality test on doubles. With CurrentQOH "5" and lines of 2
                // and 3 for this drug, 5 == 5 stops here, while lines totalling 4 carry on.
                if (QtyInGrid == Convert.ToDouble(CurrentQOH))
                {
                    v.MsgBox("Available Qty - " + CurrentQOH + " ...");

                    GetTotalField();
                    ResetItemInsertField();
                    ResetInfoField();
                    txtItemSku.TextBox1.Focus();
                    txtItemSku.TextBox1.SelectAll();
                    return;
                }

                // A QtyRemain that fails IsNonZeroNumeric adds nothing and only refocuses the item
                // box.
                if (ClsGeneral.IsNonZeroNumeric(QtyRemain))
                {
                    if (GetDrugFromBatch(DrugID, SelectedBatch))
                    {
                        UpdateItemToList(QtyRemain, 0);
                    }
                    else
                    {
                        GetTotalField();
                        ResetItemInsertField();
                        ResetInfoField();
                    }
                    txtItemSku.TextBox1.Focus();
                    txtItemSku.TextBox1.SelectAll();
                }
                else
                {
                    txtItemSku.TextBox1.Focus();
                    txtItemSku.TextBox1.SelectAll();
                }

            }
            catch (Exception ex)
            {
                txtItemSku.TextBox1.Focus();
                txtItemSku.TextBox1.SelectAll();
                Errorlog.WriteError("InventoryPurchase", "OpenSplitBatch", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Reprices the grid row at EditRowIndex for SalesQty and writes the results both to the
        /// info text boxes and to the row's cells. The row is made current and its container is
        /// fetched with GetContainerFromItem; a row without a container is left untouched. MRP
        /// comes from txtMRP when that holds a non-zero number, otherwise from the row's MRP cell.
        /// ItemPack, ItemSize and GetExpiryData supply the Unit and Expiry cells from shared state.
        /// </summary>
        private void SplitBatchWithQty(string SalesQty, int EditRowIndex, bool IsNegative)
        {
            try
            {
                // A blank or non-numeric quantity is priced as "0" rather than skipped.
                if (!ClsGeneral.IsNonZeroNumeric(SalesQty)) SalesQty = "0";

                if (EditRowIndex > -1 && EditRowIndex < dgvRecords.Items.Count)
                {
                    dgvRecords.CurrentItem = dgvRecords.Items[EditRowIndex];
                    var rowContainer = dgvRecords.GetContainerFromItem(dgvRecords.CurrentItem) as Xceed.Wpf.DataGrid.DataRow;
                    if (rowContainer != null)
                    {
                        if (IsNegative)
                        {
                            SalesQty = SalesQty.Replace("-", "");
                        }

                        // The "{0:0}" format rounds to a whole number, so "2.6" becomes "3" and
                        // "4.0" becomes "4" before it is priced and shown.
                        SalesQty = string.Format("{0:0}", Convert.ToDouble(SalesQty));
                        SalesDrugID = rowContainer.Cells["DrugID"].Content.ToString().Trim();

                        // These shared fields are cleared first because they may still hold the
                        // previous row's values.
                        SalesAmount = 0;
                        PatientDiscount = 0;
                        SalesVAT = 0;
                        TaxableAmount = 0;
                        AdditionalTax = 0;

                        if (!ClsGeneral.IsNonZeroNumeric(txtMRP.Text.Trim())) txtMRP.Text = rowContainer.Cells["MRP"].Content.ToString().Trim();

                        SalesAmount = CalculateSalesAmount(SalesQty, txtMRP.Text.Trim());

                        // validateDiscSettings is checked twice: here for the amount and again
                        // below for the Discount and DiscountAmt cells. When it fails, both cells
                        // read "0.00".
                        if (validateDiscSettings())
                        {
                            PatientDiscount = CalculateDiscount(SalesDrugID, txtPSearch.TextBox1.Tag.ToString().Trim(), SalesAmount);
                        }
                        else
                        {
                            PatientDiscount = 0;
                        }

                        // VAT and the additional tax are both based on the discounted amount, and
                        // CalculateAdditionalTax also takes the VAT as an input.
                        TaxableAmount = SalesAmount - PatientDiscount;
                        SalesVAT = CalculateSalesVAT(SalesDrugID.Trim(), TaxableAmount);
                        AdditionalTax = CalculateAdditionalTax(SalesVAT, TaxableAmount);

                        // Worked trace: SalesAmount 100 and PatientDiscount 10 give TaxableAmount
                        // 90. If VAT and the additional tax come to 9 and 1, TaxableAmount drops
                        // to 80, and NetAmt is 80 + (9 + 1) = 90. So NetAmt always equals
                        // SalesAmount minus the discount, with the taxes carved out of it.
                        TaxableAmount = TaxableAmount - (SalesVAT + AdditionalTax);


                        txtQtyInfo.Text = SalesQty.Trim();
                        txtMRPInfo.Text = rowContainer.Cells["MRP"].Content.ToString().Trim();
                        txtDiscountInfo.Text = string.Format("{0:0.00}", PatientDiscount);
                        txtTotalInfo.Text = string.Format("{0:0.00}", SalesAmount);
                        txtAddScInfo.Text = string.Format("{0:0.00}", AdditionalTax);
                        txtVATInfo.Text = string.Format("{0:0.00}", SalesVAT);
                        txtNetAmtInfo.Text = string.Format("{0:0.00}", TaxableAmount + (SalesVAT + AdditionalTax));
                        txtTaxableAmountInfo.Text = string.Format("{0:0.00}", TaxableAmount);


                        // The minus is reapplied only to Qty, Total, TaxableAmt and NetAmt; MRP,
                        // DiscountAmt, VATAmt and ScAmt have any "-" stripped.
                        rowContainer.Cells["Expiry"].Content = GetExpiryData();
                        rowContainer.Cells["Qty"].Content = IsNegative ? "-" + SalesQty : SalesQty;
                        rowContainer.Cells["Unit"].Content = string.Format("{0:0.00}", (ItemPack * ItemSize));
                        rowContainer.Cells["MRP"].Content = string.Format("{0:0.00}", Convert.ToDouble(txtMRP.Text.Trim())).Replace("-", "");

                        if (validateDiscSettings())
                        {
                            rowContainer.Cells["Discount"].Content = txtDiscount.Text.Trim();
                            rowContainer.Cells["DiscountAmt"].Content = string.Format("{0:0.00}", Convert.ToDouble(PatientDiscount)).Replace("-", "");
                        }
                        else
                        {
                            rowContainer.Cells["Discount"].Content = "0.00";
                            rowContainer.Cells["DiscountAmt"].Content = "0.00";
                        }
                        rowContainer.Cells["VATAmt"].Content = string.Format("{0:0.00}", Convert.ToDouble(SalesVAT)).Replace("-", "");
                        rowContainer.Cells["ScAmt"].Content = string.Format("{0:0.00}", Convert.ToDouble(AdditionalTax)).Replace("-", "");
                        rowContainer.Cells["Total"].Content = IsNegative ? "-" + string.Format("{0:0.00}", SalesAmount) : string.Format("{0:0.00}", SalesAmount);
                        rowContainer.Cells["TaxableAmt"].Content = IsNegative ? "-" + string.Format("{0:0.00}", TaxableAmount) : string.Format("{0:0.00}", TaxableAmount);
                        rowContainer.Cells["NetAmt"].Content = IsNegative ? "-" + string.Format("{0:0.00}", TaxableAmount + (SalesVAT + AdditionalTax)) : string.Format("{0:0.00}", TaxableAmount + (SalesVAT + AdditionalTax));

                        // txtPurchaseRate receives the taxable amount carrying the same sign as
                        // the line.
                        txtPurchaseRate.Text = IsNegative ? "-" + string.Format("{0:0.00}", TaxableAmount) : string.Format("{0:0.00}", TaxableAmount);

                        // Builds an insert into UserTrack with ActionType '48', the bill number
                        // from lblBillNo and the row's DrugID, doubling single quotes in the text
                        // values, and hands it to DB.GetData.
                        DB.GetData("insert into UserTrack(UserRecordID,ActionType,SalesBillNo,SalesDrugID,CreatedDate) values('" + GlobalVariables.RPHRecordID + "','48','" + Convert.ToString(lblBillNo.Content).Replace("'", "''") + "','" + rowContainer.Cells["DrugID"].Content.ToString().Trim().Replace("'", "''") + "',getdate())");

                    }
                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("SalesTransaction", "SplitBatchWithQty", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Totals the Qty cells of every grid row whose trimmed DrugID matches, compared without
        /// regard to case; OpenSplitBatch compares this sum with CurrentQOH. Rows whose Qty fails
        /// IsNonZeroNumeric add nothing, and rows that throw or have no row from GetRowOf are
        /// skipped. For example, lines of 2 and 3 for drug "15" give 5. A non-numeric DrugID
        /// returns 0 at once, and any outer error shows a message and also returns 0.
        /// </summary>
        private double CalculateDrugQtyInGrid(string DrugID)
        {
            try
            {
                double Qty = 0;
                if (!ClsGeneral.IsNonZeroNumeric(DrugID.Trim()))
                    return Qty;

                foreach (object item in dgvRecords.Items)
                {
                    Xceed.Wpf.DataGrid.DataRow dr = GetRowOf(item);
                    if (dr == null)
                        continue;

                    try
                    {
                        if (dr.Cells["DrugID"].Content.ToString().Trim().ToLower() == DrugID.ToLower())
                        {
                            if (ClsGeneral.IsNonZeroNumeric(dr.Cells["Qty"].Content.ToString().Trim()))
                            {
                                Qty = Qty + Convert.ToDouble(dr.Cells["Qty"].Content.ToString().Trim());
                            }
                        }
                    }
                    catch
                    {
                        continue;
                    }
                }

                return Qty;
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("SalesTransaction", "CalculateBatchQtyInGrid", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
                return Convert.ToDouble("0");
            }
        }

        #region ButtonEvents
        /// <summary>
        /// Resets the screen to a new bill through HomeScreenEnter(true) and PageOpenMode 1, after
        /// rights code "39" passes. When the grid has lines, the user must confirm first, and in
        /// that branch the two discount flags are cleared as well. An empty grid is reset without
        /// asking.
        /// </summary>
        private void btnResetAll_Click(object sender, RoutedEventArgs e)
        {
            string UserRights = ClsGeneral.GetUserRights("39");
            if (UserRights != "FullAccess" && UserRights != "ReadOnly")
            {
                v.MsgBox("You are not Authorized. \r\nPlease contact your Administrator...");
                txtItemSku.TextBox1.Focus();
                txtItemSku.TextBox1.SelectAll();
                return;
            }

            if (dgvRecords.Items.Count > 0)
            {
                if (v.MsgBoxWarningYesNo("Are You sure to clear details...?") == System.Windows.Forms.DialogResult.Yes)
                {
                    HomeScreenEnter(true);
                    IsDiscountApplied = false;
                    IsDiscountAdded = false;
                    PageOpenMode = 1;
                    txtItemSku.TextBox1.Focus();
                    txtItemSku.TextBox1.SelectAll();
                }
            }
            else
            {
                HomeScreenEnter(true);
                PageOpenMode = 1;
                txtItemSku.TextBox1.Focus();
                txtItemSku.TextBox1.SelectAll();
            }
        }

        /// <summary>
        /// Removes every row whose Select cell converts to true, after rights code "40" passes. For
        /// each selected row, a numeric DrugID is first passed to RXP_UpdateQTYInHand, then a
        /// UserTrack insert with ActionType '47' is built, and then the bound DataRowView's row is
        /// removed from dtSales. An exception on one row moves on to the next. Totals and entry
        /// fields are rebuilt afterwards.
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            string UserRights = ClsGeneral.GetUserRights("40");
            if (UserRights != "FullAccess" && UserRights != "ReadOnly")
            {
                v.MsgBox("You are not Authorized. \r\n Please contact your Administrator...");
                txtItemSku.TextBox1.Focus();
                txtItemSku.TextBox1.SelectAll();
                return;
            }
            try
            {
                // The loop walks a copied list, so removing rows from dtSales, which changes
                // dgvRecords.Items, does not disturb the enumeration.
                foreach (object item in dgvRecords.Items.Cast<object>().ToList())
                {
                    Xceed.Wpf.DataGrid.DataRow dr = GetRowOf(item);
                    if (dr == null)
                        continue;

                    try
                    {
                        // Convert.ToBoolean accepts "True" or "False" in any case; any other text
                        // throws, and the row is passed over.
                        if (Convert.ToBoolean(dr.Cells["Select"].Content.ToString()))
                        {

                            if (ClsGeneral.IsNonZeroNumeric(dr.Cells["DrugID"].Content.ToString().Trim()))
                            {
                                DB.GetData("RXP_UpdateQTYInHand", "@DrugID", dr.Cells["DrugID"].Content.ToString().Trim());
                            }

                            dgvRecords.BeginEdit(true);
                            DB.GetData("insert into UserTrack(UserRecordID,ActionType,SalesBillNo,SalesDrugID,CreatedDate) values('" + GlobalVariables.RPHRecordID + "','47','" + Convert.ToString(lblBillNo.Content).Replace("'", "''") + "','" + dr.Cells["DrugID"].Content.ToString().Trim().Replace("'", "''") + "',getdate())");
                            dtSales.Rows.Remove(((DataRowView)item).Row);
                            dgvRecords.BeginEdit(false);
                        }
                    }
                    catch
                    {
                    }
                }

                GetTotalField();
                ResetItemInsertField();
                ResetInfoField();
                txtItemSku.TextBox1.Focus();
                txtItemSku.TextBox1.SelectAll();
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("SalesTransaction", "btnDelete_Click", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Offers substitutes for the item in txtItemSku, but only when the box has text and a Tag
        /// other than "" or "0". It loads through GlobalVariables.DrugQuery the other items that
        /// share the item's non-zero SaltCode, largest absolute QOH first, and shows them in
        /// ItemSubstituteDetail. The choice is read after BackGroundPopup returns. A picked item
        /// replaces the box's text and Tag, and focus moves to btnSearch.
        /// </summary>
        private void btnOnDelivery_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (txtItemSku.TextBox1.Text.Trim() != "" && txtItemSku.TextBox1.Tag.ToString().Trim() != "" && txtItemSku.TextBox1.Tag.ToString().Trim() != "0")
                {
                    // Single quotes in the tag are doubled so the ID sits inside the SQL string
                    // literal. The isnull(SaltCode,'0') test keeps items without a salt code out
                    // of the match.
                    dtBatch = DB.GetData(GlobalVariables.DrugQuery + " where ItemNumber !='" + txtItemSku.TextBox1.Tag.ToString().Trim().Replace("'", "''") + "' and SaltCode in (select SaltCode from rx_drug where isnull(SaltCode,'0') !='0'  and ItemNumber='" + txtItemSku.TextBox1.Tag.ToString().Trim().Replace("'", "''") + "')  order by abs(Isnull(QOH,0)) desc ");

                    ItemSubstituteDetail popUp = new ItemSubstituteDetail();
                    popUp.lblItemName.Content = txtItemSku.TextBox1.Text.ToUpper().Trim();
                    popUp.dtBatch = dtBatch;
                    ClsGeneral.BackGroundPopup(popUp);

                    if (popUp.ItemName.Trim() != "" && ClsGeneral.IsNonZeroNumeric(popUp.ItemID.Trim()))
                    {
                        txtItemSku.TextBox1.Text = popUp.ItemName.ToUpper().Trim();
                        txtItemSku.TextBox1.Tag = popUp.ItemID.Trim();
                        btnSearch.Focus();
                    }
                }
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                Errorlog.WriteError("SalesTransaction", "btnReceiptReprint_Click", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// After rights code "42" passes, adds a Reciept_Reprint control to this control's parent
        /// Grid. If the parent is not a Grid, the as-cast yields null and the call throws into the
        /// catch.
        /// </summary>
        private void btnReceiptReprint_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string UserRights = ClsGeneral.GetUserRights("42");
                if (UserRights != "FullAccess" && UserRights != "ReadOnly")
                {
                    v.MsgBox("You are not Authorized. \r\nPlease contact your Administrator...");
                    txtItemSku.TextBox1.Focus();
                    txtItemSku.TextBox1.SelectAll();
                    return;
                }

                Reciept_Reprint popup = new Reciept_Reprint();
                (Parent as System.Windows.Controls.Grid).Children.Add(popup);
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                Errorlog.WriteError("SalesTransaction", "btnReceiptReprint_Click", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Parks the current bill. Each grid line is written to POS_OnHoldBillDetail and as an
        /// RX_InventoryMgmt row with IsOnHold '1', and the screen is then reset to a new bill in
        /// PageOpenMode 1. It needs rights code "43", at least one line, a mode other than 2 or 4
        /// (which the message treats as already paid) and a Yes on the confirmation. The finally
        /// block refocuses txtItemSku on every exit, early returns included.
        /// </summary>
        private void btnOnHold_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string UserRights = ClsGeneral.GetUserRights("43");
                if (UserRights != "FullAccess" && UserRights != "ReadOnly")
                {
                    v.MsgBox("You are not Authorized. \r\nPlease contact your Administrator...");
                    txtItemSku.TextBox1.Focus();
                    txtItemSku.TextBox1.SelectAll();
                    return;
                }

                if (!(dgvRecords.Items.Count > 0))
                {
                    v.MsgBox("No Item found....");
                    txtItemSku.TextBox1.Focus();
                    txtItemSku.TextBox1.SelectAll();
                    return;
                }

                if ((PageOpenMode == 2) || (PageOpenMode == 4))
                {
                    v.MsgBox("Bill# " + lblDisplayBillNo.Text.Trim() + " not allowed for hold.\r\n\r\n since it is already paid....");
                    txtItemSku.TextBox1.Focus();
                    txtItemSku.TextBox1.SelectAll();
                    return;
                }

                if (v.MsgBoxWarningYesNo("Are You sure you want to put this bill on hold...?") == System.Windows.Forms.DialogResult.No)
                {
                    txtItemSku.TextBox1.Focus();
                    txtItemSku.TextBox1.SelectAll();
                    return;
                }

                string BillNo = "";
                // Holding again a bill that was loaded from hold (mode 3) deletes its earlier hold
                // rows from both tables and reuses HoldBillNo, so the bill keeps a single set of
                // rows. Any other bill gets a fresh ID from GenerateUniqueIntegerID.
                if (PageOpenMode == 3 && HoldBillNo.Trim() != "")
                {
                    if (v.MsgBoxWarningYesNo("This bill# " + lblDisplayBillNo.Text.Trim() + " already on hold.\r\n\r\nDo you want to put this bill again on hold...?") == System.Windows.Forms.DialogResult.No)
                    {
                        txtItemSku.TextBox1.Focus();
                        txtItemSku.TextBox1.SelectAll();
                        return;
                    }

                    DB.GetData("delete from RX_InventoryMgmt where IsOnHold='1' and RefRecordid='" + HoldBillNo.Trim().Replace("'", "''") + "'");
                    DB.GetData("delete from POS_OnHoldBillDetail where BillNo='" + HoldBillNo.Trim().Replace("'", "''") + "'");

                    BillNo = HoldBillNo.Trim();
                }
                else
                {
                    BillNo = ClsGeneral.GenerateUniqueIntegerID().ToString().Trim();
                }

                foreach (object item in dgvRecords.Items)
                {
                    Xceed.Wpf.DataGrid.DataRow dr = GetRowOf(item);
                    if (dr == null)
                        continue;

                    // Each line is handled on its own: a failure is shown and logged, the loop
                    // continues, and the remaining lines are still written.
                    try
                    {

                        // Single quotes are removed from each cell value before it is placed
                        // inside the quoted SQL literals. Patient and prescriber IDs come from the
                        // Tag of their search boxes.
                        DB.GetData("insert into  POS_OnHoldBillDetail(BillNo,PatientID,PrescriberID,DrugID,ItemNumber,ItemName,BoxNo,Batch,Expiry," +
                          "Qty, Unit,MRP,Discount,DiscountAmt,VAT,VATAmt,SC,ScAmt,TaxableAmt,NetAmount,CreatedDate,CreatedBy,ComputerName) values('" +
                                    BillNo.Replace("'", "''") + "','" + txtPSearch.TextBox1.Tag.ToString().Replace("'", "").Trim() + "','" +
                                    txtPrescriberSearch.TextBox1.Tag.ToString().Replace("'", "").Trim() + "','" +
                                    dr.Cells["DrugID"].Content.ToString().Replace("'", "").Trim() + "','" +
                                    dr.Cells["ItemNumber"].Content.ToString().Replace("'", "").Trim() + "','" +
                                    dr.Cells["ItemName"].Content.ToString().Replace("'", "").Replace("'", "''").Trim() + "','" +
                                    dr.Cells["BoxNo"].Content.ToString().Replace("'", "").Trim() + "','" +
                                    dr.Cells["Batch"].Content.ToString().Replace("'", "").Replace("'", "''").Trim() + "','" +
                                    dr.Cells["Expiry"].Content.ToString().Replace("'", "").Replace("'", "").Trim() + "','" +
                                    dr.Cells["Qty"].Content.ToString().Replace("'", "").Trim() + "','" +
                                    dr.Cells["Unit"].Content.ToString().Replace("'", "").Trim() + "','" +
                                    dr.Cells["MRP"].Content.ToString().Replace("'", "").Trim() + "','" +
                                    dr.Cells["Discount"].Content.ToString().Replace("'", "").Trim() + "','" +
                                    dr.Cells["DiscountAmt"].Content.ToString().Replace("'", "").Trim() + "','" +
                                    dr.Cells["VAT"].Content.ToString().Replace("'", "").Trim() + "','" +
                                    dr.Cells["VATAmt"].Content.ToString().Replace("'", "").Trim() + "','" +
                                    dr.Cells["SC"].Content.ToString().Replace("'", "").Trim() + "','" +
                                    dr.Cells["ScAmt"].Content.ToString().Replace("'", "").Trim() + "','" +
                                    dr.Cells["TaxableAmt"].Content.ToString().Replace("'", "").Trim() + "','" +
                                    dr.Cells["NetAmt"].Content.ToString().Replace("'", "").Trim() + "',getdate(),'" +
                                    GlobalVariables.RPHRecordID + "','" +
                                    GlobalVariables.ComputerName + "')");

                        // The stock row records the line's quantity as QtyOut with QtyIn '0', and
                        // puts BillNo in RefRecordid, SoldBillNo and BillNo. MRP is copied into
                        // both Ptrate and MRP, and the row is tagged tType 'HO' and InventoryType
                        // 'Sold'. The delete in the hold-again branch finds these rows by IsOnHold
                        // '1' and RefRecordid.
                        DB.GetData("insert into RX_InventoryMgmt (Expiry,IsOnHold,RefRecordid,SoldBillNo,BillNo,VendorID,BillDate,ReceiveDate,DueDate," +
                             "  Remark,DrugID,Batch,QtyIn,QtyOut,FQty,Unit," +
                             " Ptrate,MRP,Discount,DiscountAmt,VAT,VATAmt,SC,ScAmt,TaxableAmt,NetAmt," +
                             "  tType,InventoryType,ReturnedQty,AuditQty,TransferQty,Status," +
                             " CreatedBy,ModifiedBy,CreatedDate,ModifiedDate) values('" +
                                dr.Cells["Expiry"].Content.ToString().Replace("'", "").Trim() + "','1','" +
                                BillNo.Replace("'", "''") + "','" + BillNo.Replace("'", "''") + "','" +
                                BillNo.Replace("'", "''") + "'," +
                                "0,getdate(),getdate(),getdate(), '" +
                                dr.Cells["ItemName"].Content.ToString().Replace("'", "''").Trim() + "','" +
                                dr.Cells["DrugID"].Content.ToString().Trim().Replace("'", "''") + "','" +
                                dr.Cells["Batch"].Content.ToString().Replace("'", "''").Trim() + "','0','" +
                                dr.Cells["Qty"].Content.ToString().Replace("'", "").Trim() + "','0','" +
                                dr.Cells["Unit"].Content.ToString().Replace("'", "").Trim() + "','" +
                                dr.Cells["MRP"].Content.ToString().Replace("'", "").Trim() + "','" +
                                dr.Cells["MRP"].Content.ToString().Replace("'", "").Trim() + "','" +
                                dr.Cells["Discount"].Content.ToString().Replace("'", "").Trim() + "','" +
                                dr.Cells["DiscountAmt"].Content.ToString().Replace("'", "").Trim() + "','" +
                                dr.Cells["VAT"].Content.ToString().Replace("'", "").Trim() + "','" +
                                dr.Cells["VATAmt"].Content.ToString().Replace("'", "").Trim() + "','" +
                                dr.Cells["SC"].Content.ToString().Replace("'", "").Trim() + "','" +
                                dr.Cells["ScAmt"].Content.ToString().Replace("'", "").Trim() + "','" +
                                dr.Cells["TaxableAmt"].Content.ToString().Replace("'", "").Trim() + "','" +
                                dr.Cells["NetAmt"].Content.ToString().Replace("'", "").Trim() + "','HO','Sold','0','0','0','1','" +
                                GlobalVariables.RPHRecordID + "','" +
                                GlobalVariables.RPHRecordID + "',getdate(),getdate())");

                        // Runs once per line after both inserts, so a drug that appears on several
                        // lines is passed each time.
                        DB.GetData("RXP_UpdateQTYInHand", "@DrugID", dr.Cells["DrugID"].Content.ToString().Trim());
                    }
                    catch (Exception ex)
                    {
                        v.MsgBox(ex.Message);
                        Errorlog.WriteError("SalesTransaction", "btnOnHold_Click - foreach (DataGridViewRow dr in dgvRecords.Rows)", ex.Message, ex.StackTrace);
                    }
                }
                // The reset runs even when some lines failed above.
                HomeScreenEnter(true);
                IsDiscountAdded = false;
                PageOpenMode = 1;
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                Errorlog.WriteError("SalesTransaction", "btnOnHold_Click", ex.Message, ex.StackTrace);
            }
            finally
            {
                txtItemSku.TextBox1.Focus();
                txtItemSku.TextBox1.SelectAll();
            }
        }

        /// <summary>
        /// After rights code "44" passes, starts the program named "calc" through Process.Start.
        /// </summary>
        private void btnCalculator_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string UserRights = ClsGeneral.GetUserRights("44");
                if (UserRights != "FullAccess" && UserRights != "ReadOnly")
                {
                    v.MsgBox("You are not Authorized. \r\nPlease contact your Administrator...");
                    txtItemSku.TextBox1.Focus();
                    txtItemSku.TextBox1.SelectAll();
                    return;
                }

                System.Diagnostics.Process.Start("calc");

            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                Errorlog.WriteError("SalesTransaction", "btnCalculator_Click", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Hands the bill to the payment popup. GetTotalField runs first so the total text boxes
        /// read below are current. Those totals, the patient and prescriber from the search boxes,
        /// and the current user and machine form a POSParent. Each grid line whose Qty passes
        /// IsNonZeroNumeric becomes a POSChild that shares the parent's header values and
        /// timestamps, with the SC and ScAmt cells carried as AdditionalTax and
        /// AdditionalTaxAmount.
        /// </summary>
        private void btnPayment_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                GetTotalField();

                objPOSParent = new POSParent();
                objPOSParent.TotalAmount = txtTotalNetAmt.Text.Trim();
                objPOSParent.TotalDiscount = txtTotalDiscount.Text.Trim();
                objPOSParent.TotalVAT = txtTotalVAT.Text.Trim();
                objPOSParent.TotalAdditionalTax = txtTotalSurCharge.Text.Trim();
                objPOSParent.TotalTaxableAmount = txtTotalTaxableAmount.Text.Trim();
                objPOSParent.AmountToCollect = txtAmountToCollect.Text.Trim();
                objPOSParent.PatientID = txtPSearch.TextBox1.Tag.ToString().Trim();
                objPOSParent.CustomerName = txtPSearch.TextBox1.Text.Trim().ToUpper();
                objPOSParent.PrescriberID = txtPrescriberSearch.TextBox1.Tag.ToString().Trim();
                objPOSParent.DoctorName = txtPrescriberSearch.TextBox1.Text.Trim().ToUpper();
                objPOSParent.ComputerName = GlobalVariables.ComputerName;
                objPOSParent.CreatedBy = GlobalVariables.RPHRecordID;
                objPOSParent.ModifiedBy = GlobalVariables.RPHRecordID;
                objPOSParent.CreatedDate = DateTime.Now;
                objPOSParent.ModifiedDate = DateTime.Now;
                objPOSParent.HoldBillNo = HoldBillNo.Trim();
                // In a store with charge accounts on, a customer whose file has Charge Acc = Yes may
                // leave the bill on account: SalesPayment then offers CHARGE ACC.
                DataTable dtCustomer = GlobalVariables.ChargeAccMgmt ? new GARLADOR.BLL.Patients().GetID(objPOSParent.PatientID) : new DataTable();
                // With ChargeAccMgmt off, the empty table gives "0" without any lookup. Otherwise
                // only a ChargeAcc value of "1" in the first customer row gives "1".
                objPOSParent.ChargeAcc = dtCustomer.Rows.Count > 0 && dtCustomer.Rows[0]["ChargeAcc"].ToString().Trim() == "1" ? "1" : "0";

                List<POSChild> lstChild = new List<POSChild>();
                foreach (object item in dgvRecords.Items)
                {
                    Xceed.Wpf.DataGrid.DataRow dr = GetRowOf(item);
                    if (dr == null || !ClsGeneral.IsNonZeroNumeric(dr.Cells["Qty"].Content.ToString().Trim()))
                        continue;

                    // A new POSChild is created for each line, so every list entry is a separate
                    // object even though objPOSChild is a shared field.
                    objPOSChild = new POSChild();
                    objPOSChild.PatientID = objPOSParent.PatientID;
                    objPOSChild.PrescriberID = objPOSParent.PrescriberID;
                    objPOSChild.CustomerName = objPOSParent.CustomerName;
                    objPOSChild.DoctorName = objPOSParent.DoctorName;
                    objPOSChild.ComputerName = objPOSParent.ComputerName;
                    objPOSChild.DrugID = dr.Cells["DrugID"].Content.ToString().Trim();
                    objPOSChild.ItemNumber = dr.Cells["ItemNumber"].Content.ToString().Trim();
                    objPOSChild.ItemName = dr.Cells["ItemName"].Content.ToString().Trim();
                    objPOSChild.BoxNo = dr.Cells["BoxNo"].Content.ToString().Trim();
                    objPOSChild.Batch = dr.Cells["Batch"].Content.ToString().Trim();
                    objPOSChild.Expiry = dr.Cells["Expiry"].Content.ToString().Trim();
                    objPOSChild.Qty = dr.Cells["Qty"].Content.ToString().Trim();
                    objPOSChild.Unit = dr.Cells["Unit"].Content.ToString().Trim();
                    objPOSChild.MRP = dr.Cells["MRP"].Content.ToString().Trim();
                    objPOSChild.Discount = dr.Cells["Discount"].Content.ToString().Trim();
                    objPOSChild.DiscountAmt = dr.Cells["DiscountAmt"].Content.ToString().Trim();
                    objPOSChild.VAT = dr.Cells["VAT"].Content.ToString().Trim();
                    objPOSChild.VATAmt = dr.Cells["VATAmt"].Content.ToString().Trim();
                    objPOSChild.AdditionalTax = dr.Cells["SC"].Content.ToString().Trim();
                    objPOSChild.AdditionalTaxAmount = dr.Cells["ScAmt"].Content.ToString().Trim();
                    objPOSChild.TaxableAmount = dr.Cells["TaxableAmt"].Content.ToString().Trim();
                    objPOSChild.NetAmt = dr.Cells["NetAmt"].Content.ToString().Trim();
                    objPOSChild.CreatedBy = objPOSParent.CreatedBy;
                    objPOSChild.ModifiedBy = objPOSParent.ModifiedBy;
                    objPOSChild.CreatedDate = objPOSParent.CreatedDate;
                    objPOSChild.ModifiedDate = objPOSParent.ModifiedDate;
                    lstChild.Add(objPOSChild);
                }
                // Returning here still runs the finally block, so focus goes back to txtItemSku.
                if (lstChild.Count == 0)
                {
                    v.MsgBox("No Item found....");
                    return;
                }
                objPOSParent.PosChilds = lstChild.ToArray();
                // TotalItem counts lines, not units: three lines of 2 each give "3".
                objPOSParent.TotalItem = objPOSParent.PosChilds.Length.ToString();

                objPayment = new POS.SalesPayment();
                objPayment.obj_Parent = objPOSParent;
                // EditBillNo is passed only when the bill was opened in mode 2 or 4; otherwise
                // SalesPayment receives none.
                if ((PageOpenMode == 2) || (PageOpenMode == 4))
                    objPayment.EditBillNo = EditBillNo.Trim();
                ClsGeneral.BackGroundPopup(objPayment);

                // IspaymentMaid is read after BackGroundPopup returns. Only the value 1 clears
                // HoldBillNo and EditBillNo, blanks the screen and prints; any other value leaves
                // the bill as it was.
                if (objPayment.IspaymentMaid == 1)
                {
                    HoldBillNo = "";
                    EditBillNo = "";
                    PageOpenMode = 1;
                    BlankControl();

                    Reciept_Reprint objReceipt = new Reciept_Reprint();
                    string strBill = objReceipt.GetBill(objPayment.BillNumber);
                    int copies;
                    // NoOfBillPrint sets the number of copies: "2" prints twice, while "abc", "0"
                    // or "-1" fall back to one copy. A null printer name is passed as "".
                    if (!int.TryParse(GlobalVariables.NoOfBillPrint, out copies) || copies < 1)
                        copies = 1;
                    for (int i = 0; i < copies; i++)
                        objReceipt.Print(strBill, GlobalVariables.BillReceiptPrinter ?? "", "Times New Roman", 10);
                }
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                Errorlog.WriteError("SalesTransaction", "btnPayment_Click", ex.Message, ex.StackTrace);
            }
            finally
            {
                txtItemSku.TextBox1.Focus();
                txtItemSku.TextBox1.SelectAll();
            }
        }
        #endregion
    }
}
