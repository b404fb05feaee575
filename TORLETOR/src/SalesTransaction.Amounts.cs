/*
 * Computes the money figures for one sales line and for the whole bill on the sales form, and
 * records line additions and removals in UserTrack. CalculateAmount and AddItemToList run the same
 * pipeline: gross amount from MRP, pack, size and quantity, then the patient discount, then the
 * VAT held inside the discounted amount, then an additional tax taken as a percentage of that VAT,
 * leaving the taxable amount. The helpers return their result and also write shared fields such as
 * SalesAmount, PatientDiscount, SalesVAT and AdditionalTax. They read ItemPack, ItemSize,
 * txtDiscount and txtScInfo, so those must already describe the current item. After a line is
 * added, GetTotalField sums the grid cells into the bill totals.
 */
using System;
using System.Data;

namespace TORLETOR
{
    public partial class SalesTransaction
    {
        /// <summary>
        /// Returns the gross value of the entered quantity and also leaves it, with the parsed MRP
        /// and quantity, in the shared fields. Example: MRP 120, pack 10, size 1, quantity 5 gives
        /// 120 / 10 * 5 = 60.
        /// </summary>
        private double CalculateSalesAmount(string Qty, string MRP)
        {
            try
            {
                // The fields are reset first so a parse failure or exception never leaves the
                // previous item's figures behind.
                SalesAmount = 0d;
                ItemMRP = 0d;
                SalesQty = 0d;

                // A zero pack or size is replaced by 1 so the division below never divides by
                // zero; the fields themselves are changed, which later also affects the Unit
                // column and the margin.
                if (ItemPack == 0d) ItemPack = 1d;
                if (ItemSize == 0d) ItemSize = 1d;

                // Text that is not numeric counts as zero, which makes the amount zero rather than
                // failing.
                ItemMRP = GARLADOR.ClsGeneral.IsNumeric(MRP) ? Convert.ToDouble(MRP) : 0d;
                SalesQty = GARLADOR.ClsGeneral.IsNumeric(Qty) ? Convert.ToDouble(Qty) : 0d;

                // Price is per pack; the quantity is counted in single units.
                SalesAmount = ItemMRP / (ItemPack * ItemSize) * SalesQty;
                return SalesAmount;
            }
            catch (Exception ex)
            {
                // Any failure is logged, shown to the user, and turned into a zero amount.
                GARLADOR.BLL.Errorlog.WriteError("SalesTransaction", "GetDrug", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
                return 0d;
            }
        }

        /// <summary>
        /// Returns the VAT contained in a VAT-inclusive amount, using the drug's VAT percent from
        /// rx_drug, and stores it in SalesVAT. Example: amount 112 at 12% gives 112 - 112 / 1.12 =
        /// 12.
        /// </summary>
        private double CalculateSalesVAT(string DrugID, double NetAmount)
        {
            try
            {
                SalesVAT = 0d;
                // A drug id that is not a nonzero number yields zero VAT without touching the
                // database.
                if (!GARLADOR.ClsGeneral.IsNonZeroNumeric(DrugID)) return SalesVAT;

                DataTable dt = GARLADOR.BLL.DB.GetData("select isnull(VAT,0) as 'VAT' from rx_drug where recordid='" + DrugID.Trim() + "'");
                // If the drug has no row, or its VAT is zero or not numeric, the VAT stays zero.
                if (dt.Rows.Count > 0)
                {
                    string vatPercent = dt.Rows[0]["VAT"].ToString().Trim();
                    if (GARLADOR.ClsGeneral.IsNonZeroNumeric(vatPercent))
                    {
                        // The amount already includes VAT; extract the VAT part.
                        double vatFactor = 1d + Convert.ToDouble(vatPercent) / 100d;
                        SalesVAT = NetAmount - NetAmount / vatFactor;
                    }
                }
                return SalesVAT;
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("SalesTransaction", "GetDrug", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
                return 0d;
            }
        }

        /// <summary>
        /// Returns the additional tax as a percentage of the VAT, not of the amount, taking the
        /// rate from txtScInfo. Example: VAT 12 with a rate of 10 gives 12 * 10 / 100 = 1.2.
        /// </summary>
        private double CalculateAdditionalTax(double SalesVAT, double NetAmount)
        {
            try
            {
                AdditionalTax = GARLADOR.ClsGeneral.IsNonZeroNumeric(txtScInfo.Text.Trim()) ? Convert.ToDouble(txtScInfo.Text.Trim()) : 0d;

                // Each of these checks forces the rate to zero, so no additional tax is charged
                // when there is no amount, no VAT, or a rate that is negative.
                if (NetAmount <= 0d) AdditionalTax = 0d;
                if (SalesVAT <= 0d) AdditionalTax = 0d;
                if (AdditionalTax <= 0d) AdditionalTax = 0d;

                AdditionalTax = SalesVAT * AdditionalTax / 100d;
                return AdditionalTax;
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("SalesTransaction", "GetDrug", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
                return 0d;
            }
        }

        /// <summary>
        /// Returns the patient discount on NetAmount and stores it in PatientDiscount. A
        /// non-numeric drug id or a non-positive amount gives zero.
        /// </summary>
        private double CalculateDiscount(string DrugID, string PatientID, double NetAmount)
        {
            try
            {
                PatientDiscount = 0d;
                if (GARLADOR.ClsGeneral.IsNumeric(DrugID.Trim()) && NetAmount > 0d)
                {
                    // Only drugs flagged with Discount = 1 come back from this query.
                    DataTable dt = GARLADOR.BLL.DB.GetData("select isnull(Discount,0) as 'Discount',isnull(IsFixedDiscount,0) as 'IsFixedDiscount',isnull(FixedDiscount,'0') as 'FixedDiscount' from rx_drug where isnull(Discount,0)=1 and recordid=" + DrugID.Trim());
                    if (dt.Rows.Count > 0)
                    {
                        // A flagged drug with a fixed discount uses its own percentage. Example:
                        // amount 200 with FixedDiscount 5 gives 10. A zero fixed percentage leaves
                        // the discount at zero.
                        if (dt.Rows[0]["IsFixedDiscount"].ToString().Trim() == "1")
                        {
                            string fixedDiscount = dt.Rows[0]["FixedDiscount"].ToString().Trim();
                            if (GARLADOR.ClsGeneral.IsNonZeroNumeric(fixedDiscount))
                            {
                                PatientDiscount = NetAmount * (Convert.ToDouble(fixedDiscount) / 100d);
                            }
                        }
                        else
                        {
                            PatientDiscount = CalculateDiscountByDiscStructure(NetAmount);
                        }
                    }
                    else
                    {
                        // The return value is not assigned here, but
                        // CalculateDiscountByDiscStructure sets PatientDiscount itself. The
                        // txtDiscount percentage is therefore still what this method returns for
                        // drugs without the flag.
                        CalculateDiscountByDiscStructure(NetAmount);
                    }
                }
                return PatientDiscount;
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("SalesTransaction", "GetDrug", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
                return 0d;
            }
        }

        /// <summary>
        /// Recomputes the line being entered from txtQty and txtMRP, fills the info boxes, and then
        /// updates the margin. Nothing happens unless both are nonzero numbers.
        /// </summary>
        private void CalculateAmount()
        {
            try
            {
                if (!GARLADOR.ClsGeneral.IsNonZeroNumeric(txtQty.Text.Trim()) || !GARLADOR.ClsGeneral.IsNonZeroNumeric(txtMRP.Text.Trim()))
                    return;

                SalesAmount = CalculateSalesAmount(txtQty.Text, txtMRP.Text.Trim());
                // The discount is applied only when validateDiscSettings allows it; otherwise it
                // is zero.
                PatientDiscount = validateDiscSettings()
                    ? CalculateDiscount(SalesDrugID, txtPSearch.TextBox1.Tag.ToString().Trim(), SalesAmount)
                    : 0d;

                // VAT is extracted from the discounted amount, so the discount lowers the VAT as
                // well. The order matters because the additional tax depends on the VAT.
                TaxableAmount = SalesAmount - PatientDiscount;
                SalesVAT = CalculateSalesVAT(SalesDrugID.Trim(), TaxableAmount);
                AdditionalTax = CalculateAdditionalTax(SalesVAT, TaxableAmount);
                // Example: gross 120, no discount, VAT 12%, rate 10. VAT is 12.86 and the
                // additional tax is 1.29, leaving a taxable amount of 105.86, and the net amount
                // shown below returns to 120.00.
                TaxableAmount -= SalesVAT + AdditionalTax;

                txtQtyInfo.Text = txtQty.Text.Trim();
                txtMRPInfo.Text = txtMRP.Text.Trim();
                txtDiscountInfo.Text = string.Format("{0:0.00}", PatientDiscount);
                txtTotalInfo.Text = string.Format("{0:0.00}", SalesAmount);
                txtAddScInfo.Text = string.Format("{0:0.00}", AdditionalTax);
                txtVATInfo.Text = string.Format("{0:0.00}", SalesVAT);
                txtNetAmtInfo.Text = string.Format("{0:0.00}", TaxableAmount);
                txtTaxableAmountInfo.Text = string.Format("{0:0.00}", TaxableAmount);
                // The net amount is the taxable amount with both taxes added back, which equals
                // the gross amount less the discount.
                txtNetAmt.Text = string.Format("{0:0.00}", TaxableAmount + (SalesVAT + AdditionalTax));

                // txtQty.Tag is passed as the edit row index, which decides whether GetMargin may
                // offer to remove a loss-making row.
                GetMargin(txtQty.Text.Trim(), txtMRP.Text.Trim(), txtPurchaseRate.Text.Trim(), txtItemSku.TextBox1.Text.Trim(), txtBatch.Text.Trim(), Convert.ToInt32(txtQty.Tag), txtItemSku.TextBox1.Tag.ToString().Trim());
            }
            catch (Exception ex)
            {
                // Failures here are only logged; no message is shown.
                GARLADOR.BLL.Errorlog.WriteError("SalesTransation", "CalculateAmount", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Adds a line to the top of the sales grid, recomputing its amounts from the given
        /// quantity and the current item fields. It then refreshes the totals, logs action 46 to
        /// UserTrack, and resets the quantity entry.
        /// </summary>
        private void AddItemToList(string SalesQty, string SalesDrugID, string SalesDrugName, string SalesBatch, string SalesExpiry)
        {
            try
            {
                try
                {
                    // When the grid already shows rows, dtSales is rebuilt from the grid view so
                    // the new row joins what the grid currently holds.
                    if (dgvRecords.ItemsSource != null && dgvRecords.Items.Count > 0)
                    {
                        dtSales = GARLADOR.ClsGeneral.DataViewAsDataTable(dgvRecords);
                    }

                    txtQty.Text = SalesQty;
                    SalesAmount = CalculateSalesAmount(SalesQty, txtMRP.Text.Trim());
                    PatientDiscount = validateDiscSettings()
                        ? CalculateDiscount(SalesDrugID, txtPSearch.TextBox1.Tag.ToString().Trim(), SalesAmount)
                        : 0d;

                    TaxableAmount = SalesAmount - PatientDiscount;
                    SalesVAT = CalculateSalesVAT(SalesDrugID.Trim(), TaxableAmount);
                    AdditionalTax = CalculateAdditionalTax(SalesVAT, TaxableAmount);
                    TaxableAmount -= SalesVAT + AdditionalTax;
                }
                catch
                {
                }

                DataRow newRow = dtSales.NewRow();
                // A checked return box is stored as the Exchange value; otherwise the exchange
                // checkbox state is stored.
                if (chkReturnItem.IsChecked == true)
                    newRow["Exchange"] = chkReturnItem.IsChecked;
                else
                    newRow["Exchange"] = chkExchange.IsChecked;

                newRow["DrugID"] = SalesDrugID;
                newRow["ItemNumber"] = SalesItemNO.Trim();
                newRow["ItemName"] = SalesDrugName.ToUpper().Trim();
                newRow["Batch"] = SalesBatch.Trim();
                newRow["BoxNo"] = txtBoxNo.Text.Trim();
                newRow["Expiry"] = GetExpiryData();
                newRow["MRP"] = txtMRP.Text.Trim();
                newRow["Qty"] = SalesQty;
                // Unit records the units per pack used to price this line, for example 10.00 for
                // pack 10 and size 1.
                newRow["Unit"] = string.Format("{0:0.00}", ItemPack * ItemSize);

                // Without valid discount settings the row records a zero discount, matching the
                // zero PatientDiscount computed above.
                if (validateDiscSettings())
                {
                    newRow["Discount"] = txtDiscount.Text.Trim();
                    newRow["DiscountAmt"] = string.Format("{0:0.00}", PatientDiscount);
                }
                else
                {
                    newRow["Discount"] = "0.00";
                    newRow["DiscountAmt"] = "0.00";
                }

                newRow["VAT"] = txtVAT.Text.Trim();
                newRow["VATAmt"] = string.Format("{0:0.00}", SalesVAT);
                newRow["SC"] = txtScInfo.Text.Trim();
                newRow["ScAmt"] = string.Format("{0:0.00}", AdditionalTax);
                newRow["Total"] = string.Format("{0:0.00}", SalesAmount);
                newRow["TaxableAmt"] = string.Format("{0:0.00}", TaxableAmount);
                newRow["NetAmt"] = string.Format("{0:0.00}", TaxableAmount + (SalesVAT + AdditionalTax));

                // Inserting at index 0 keeps the newest line first. AcceptChanges marks every row
                // unchanged before the view is bound to the grid again.
                dtSales.Rows.InsertAt(newRow, 0);
                dtSales.AcceptChanges();
                dgvRecords.ItemsSource = dtSales.DefaultView;

                dgvWidthSetting();
                // Totals are read from the grid, so they must be recomputed after the rebinding.
                GetTotalField();

                // SqlText doubles single quotes in each value so they stay inside the quoted SQL
                // literals.
                GARLADOR.BLL.DB.GetData("insert into UserTrack(UserRecordID,ActionType,SalesBillNo,SalesDrugID,CreatedDate) values('"
                    + SqlText(GlobalData.GlobalVariables.RPHRecordID) + "','46','"
                    + SqlText(lblBillNo.Content) + "','"
                    + SqlText(newRow["DrugID"].ToString().Trim()) + "',getdate())");

                // Clearing the quantity and its tag readies the form for the next item. The
                // quantity box is focused only when ExpiryValidation passes.
                txtQty.Text = "0";
                txtQty.Tag = 0;
                if (ExpiryValidation())
                {
                    txtQty.Focus();
                    txtQty.SelectAll();
                }
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("InventoryPurchase", "AddItemToList", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Sums the grid's discount, total, net, VAT and surcharge cells into the bill totals and
        /// shows them. Rows that GetRowOf cannot resolve are skipped.
        /// </summary>
        private void GetTotalField()
        {
            try
            {
                SubTotal = 0d;
                Total = 0d;
                TotalDiscount = 0d;
                TotalNetAmt = 0d;
                TotalVatAmount = 0d;
                TotalScAmount = 0d;

                foreach (object item in dgvRecords.Items)
                {
                    Xceed.Wpf.DataGrid.DataRow row = GetRowOf(item);
                    if (row == null) continue;

                    // GetCellAmount counts blank or non-numeric cells as zero, so one bad cell
                    // does not stop the sum.
                    TotalDiscount += GetCellAmount(row, "DiscountAmt");
                    Total += GetCellAmount(row, "Total");
                    TotalNetAmt += GetCellAmount(row, "NetAmt");
                    TotalVatAmount += GetCellAmount(row, "VATAmt");
                    TotalScAmount += GetCellAmount(row, "ScAmt");
                }

                txtTotalVAT.Text = string.Format("{0:0.00}", TotalVatAmount);
                txtTotalSurCharge.Text = string.Format("{0:0.00}", TotalScAmount);
                txtTotalDiscount.Text = string.Format("{0:0.00}", TotalDiscount);
                txtTotalAmount.Text = string.Format("{0:0.00}", Total);
                // The taxable total is derived as net minus VAT minus surcharge, not summed from
                // the TaxableAmt column.
                txtTotalTaxableAmount.Text = string.Format("{0:0.00}", TotalNetAmt - TotalVatAmount - TotalScAmount);

                // The net total is rounded to a whole amount, with halves going away from zero.
                // Example: 105.5 becomes 106 and -2.5 becomes -3. The rounded value is both shown
                // and used as the amount to collect.
                TotalNetAmt = Math.Round(TotalNetAmt, MidpointRounding.AwayFromZero);
                txtTotalNetAmt.Text = string.Format("{0:0.00}", TotalNetAmt);
                // This shows the number of grid rows, not the sum of quantities.
                btnQtyCount.Content = dgvRecords.Items.Count.ToString().Trim();
                txtAmountToCollect.Text = string.Format("{0:0.00}", TotalNetAmt);

                IsDiscountApplied = validateDiscSettings();
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("InventoryPurchase", "GetTotalField", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Shows the gross profit and GP% for a line and may remove a loss-making row. The checks
        /// use the parameters, while the arithmetic reads txtMRP and txtPurchaseRate directly.
        /// </summary>
        private void GetMargin(string SalesQty, string MRP, string PurchaseRate, string DrugName, string batch, int editRowIndex, string DrugID)
        {
            try
            {
                // Removing minus signs makes return lines with negative quantities get a margin on
                // the absolute quantity.
                SalesQty = SalesQty.Replace("-", "");
                if (!GARLADOR.ClsGeneral.IsNonZeroNumeric(SalesQty) || !GARLADOR.ClsGeneral.IsNonZeroNumeric(MRP) || !GARLADOR.ClsGeneral.IsNonZeroNumeric(PurchaseRate))
                {
                    txtMargin.Text = "0.00";
                    txtGPPercentage.Text = "0.00";
                    return;
                }

                // A blank or invalid discount, or discount settings that do not apply, is shown as
                // 0.00 and so takes no part in the margin.
                if (!GARLADOR.ClsGeneral.IsNonZeroNumeric(txtDiscount.Text.Trim()))
                    txtDiscount.Text = "0.00";
                if (!validateDiscSettings())
                    txtDiscount.Text = "0.00";

                double units = ItemPack * ItemSize;
                double quantity = Convert.ToDouble(SalesQty);
                double saleValue = Convert.ToDouble(txtMRP.Text.Trim()) / units * quantity;
                double costValue = Convert.ToDouble(txtPurchaseRate.Text.Trim()) / units * quantity;

                // Example: MRP 120, purchase rate 90, 10 units per pack, quantity 5 and discount
                // 10. Sale is 60 and cost is 45, so the margin is 60 - 6 - 45 = 9.
                txtMargin.Text = string.Format("{0:0.00}", saleValue - saleValue * Convert.ToDouble(txtDiscount.Text.Trim()) * 0.01 - costValue);

                // The loss prompt appears only in page mode 1 for an existing row index. Answering
                // No removes that row, calls RXP_UpdateQTYInHand for the drug, logs the removal,
                // and then, as Delete does, updates the totals and clears the item fields.
                if (PageOpenMode == 1 && editRowIndex > -1 && Convert.ToDouble(txtMargin.Text.Trim()) < 0d)
                {
                    if (GARLADOR.Validation.v.MsgBoxWarningYesNo("Gross Profit for Item ( " + DrugName.Trim() + " ) is less than zero.\r\n\r\nAre You sure, you want to continue...?") == System.Windows.Forms.DialogResult.No)
                    {
                        if (GARLADOR.ClsGeneral.IsNonZeroNumeric(DrugID.Trim()))
                        {
                            GARLADOR.BLL.DB.GetData("RXP_UpdateQTYInHand", "@DrugID", DrugID.Trim());
                        }

                        dgvRecords.BeginEdit(true);
                        dtSales.Rows.Remove(((DataRowView)dgvRecords.Items[editRowIndex]).Row);
                        GARLADOR.BLL.DB.GetData("insert into UserTrack(UserRecordID,ActionType,SalesBillNo,SalesDrugID,CreatedDate) values('"
                            + SqlText(GlobalData.GlobalVariables.RPHRecordID) + "','47','"
                            + SqlText(lblBillNo.Content) + "','"
                            + SqlText(DrugID.Trim()) + "',getdate())");
                        dgvRecords.BeginEdit(false);
                        GetTotalField();
                        ResetItemInsertField();
                    }
                }

                // GP% is the margin relative to cost, read back from its two-decimal text, so 9 on
                // a cost of 45 shows 20.00. It is also computed when the row has just been
                // removed.
                txtGPPercentage.Text = string.Format("{0:0.00}", Convert.ToDouble(txtMargin.Text.Trim()) / costValue * 100d);
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("SalesTransaction", "GetMargin", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Computes the same margin and GP% as GetMargin, without the loss prompt or any row
        /// removal or logging.
        /// </summary>
        private void GetUpdateMargin(string SalesQty, string MRP, string PurchaseRate, string DrugName, string batch, int editRowIndex, string DrugID)
        {
            try
            {
                SalesQty = SalesQty.Replace("-", "");
                if (!GARLADOR.ClsGeneral.IsNonZeroNumeric(SalesQty) || !GARLADOR.ClsGeneral.IsNonZeroNumeric(MRP) || !GARLADOR.ClsGeneral.IsNonZeroNumeric(PurchaseRate))
                {
                    txtMargin.Text = "0.00";
                    txtGPPercentage.Text = "0.00";
                    return;
                }

                if (!GARLADOR.ClsGeneral.IsNonZeroNumeric(txtDiscount.Text.Trim()))
                    txtDiscount.Text = "0.00";
                if (!validateDiscSettings())
                    txtDiscount.Text = "0.00";

                double units = ItemPack * ItemSize;
                double quantity = Convert.ToDouble(SalesQty);
                double saleValue = Convert.ToDouble(txtMRP.Text.Trim()) / units * quantity;
                double costValue = Convert.ToDouble(txtPurchaseRate.Text.Trim()) / units * quantity;

                txtMargin.Text = string.Format("{0:0.00}", saleValue - saleValue * Convert.ToDouble(txtDiscount.Text.Trim()) * 0.01 - costValue);
                txtGPPercentage.Text = string.Format("{0:0.00}", Convert.ToDouble(txtMargin.Text.Trim()) / costValue * 100d);
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("SalesTransaction", "GetMargin", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Recomputes every grid line after a discount change. For each row it fetches the drug's
        /// discount, rebuilds the line through GetDrugInfo and SplitBatchWithQty, and then
        /// refreshes the totals once at the end.
        /// </summary>
        private void ResetGridDiscount()
        {
            int rowIndex = 0;
            try
            {
                bool isReturn = false;
                foreach (object item in dgvRecords.Items)
                {
                    rowIndex = dgvRecords.Items.IndexOf(item);
                    Xceed.Wpf.DataGrid.DataRow row = GetRowOf(item);
                    if (row == null) continue;

                    try
                    {
                        isReturn = false;
                        // Rows whose quantity is zero or not numeric are skipped.
                        if (!GARLADOR.ClsGeneral.IsNonZeroNumeric(GetCellText(row, "Qty"))) continue;

                        // A negative quantity marks the row as a return for SplitBatchWithQty.
                        if (Convert.ToDouble(GetCellText(row, "Qty")) < 0d) isReturn = true;

                        GetDiscountPercentage(GetCellText(row, "DrugID"), txtPSearch.TextBox1.Tag.ToString().Trim());

                        // After GetDiscountPercentage runs for this drug and patient, a nonzero
                        // txtDiscount wins. Otherwise the row keeps its stored Discount value.
                        string discount = GARLADOR.ClsGeneral.IsNonZeroNumeric(txtDiscount.Text.Trim())
                            ? txtDiscount.Text.Trim()
                            : GetCellText(row, "Discount");

                        GetDrugInfo(GetCellText(row, "DrugID"), GetCellText(row, "Batch"), GetCellText(row, "Expiry"), GetCellText(row, "MRP"), GetCellText(row, "Qty"), GetCellText(row, "Total"), discount, GetCellText(row, "NetAmt"), rowIndex);
                        SplitBatchWithQty(GetCellText(row, "Qty"), rowIndex, isReturn);
                    }
                    catch
                    {
                        // A failure on one row skips only that row, so the remaining rows and the
                        // totals are still processed.
                        continue;
                    }
                }
                GetTotalField();
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("SalesTransaction", "CalculateDiscount", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Applies the percentage in txtDiscount to NetAmount, storing it in PatientDiscount and
        /// returning it. Example: 7.5 on 200 gives 15.
        /// </summary>
        private double CalculateDiscountByDiscStructure(double NetAmount)
        {
            try
            {
                PatientDiscount = 0d;
                if (GARLADOR.ClsGeneral.IsNonZeroNumeric(txtDiscount.Text.Trim()) && NetAmount > 0d)
                {
                    // The percentage text is normalized to two decimals, and the discount is
                    // computed from that normalized text.
                    txtDiscount.Text = string.Format("{0:0.00}", Convert.ToDouble(txtDiscount.Text.Trim()));
                    PatientDiscount = NetAmount * (Convert.ToDouble(txtDiscount.Text.Trim()) / 100d);
                    return PatientDiscount;
                }

                // A zero or invalid percentage, or a non-positive amount, resets the box to 0.00
                // and returns zero.
                txtDiscount.Text = "0.00";
                return PatientDiscount;
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("SalesTransaction", "CalculateDiscountByDiscStructure", ex.Message, ex.StackTrace);
                return 0d;
            }
        }

        private static string GetCellText(Xceed.Wpf.DataGrid.DataRow row, string fieldName)
        {
            return row.Cells[fieldName].Content.ToString().Trim();
        }

        /// <summary>
        /// Returns zero for cell text that is not numeric, so totals treat blank cells as zero.
        /// </summary>
        private static double GetCellAmount(Xceed.Wpf.DataGrid.DataRow row, string fieldName)
        {
            string text = GetCellText(row, fieldName);
            return GARLADOR.ClsGeneral.IsNumeric(text) ? Convert.ToDouble(text) : 0d;
        }

        private static string SqlText(object value)
        {
            // Convert.ToString turns null into an empty string, and each single quote is doubled
            // so the value cannot end the SQL literal it is placed in.
            return Convert.ToString(value).Replace("'", "''");
        }
    }
}
