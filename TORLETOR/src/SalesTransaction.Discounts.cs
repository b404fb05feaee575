/*
 * Works out the discount for a sales line and keeps the bill's grid in step with it.
 * GetDiscountPercentage fills txtDiscount from one of three sources, chosen by GlobalVariables
 * settings: the drug's fixed discount, the amount tiers in DiscountAmountMaster, or the patient's
 * DiscountMaster category. UpdateItemToList checks a quantity edit against the row's exchange flag
 * and stock, then splits it over batches. It then recomputes totals and, when amount tiers are on,
 * reprices every grid row through UpdateQtyInGrid, CalculateDiscForAmtDiscSetting and
 * CalculateDiscForUpdate. validateDiscSettings decides whether the bill has reached the minimum
 * amount and latches IsDiscountApplied; txtDiscount, txtTotalAmount and txtTotalDiscount are the
 * shared state these methods read and write.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using GARLADOR;
using GARLADOR.BLL;
using System.Windows.Forms;
using GlobalData;
using System.Linq;


namespace TORLETOR
{
    public partial class SalesTransaction : System.Windows.Controls.UserControl
    {
        #region General

        /// <summary>
        /// Sets txtDiscount to the percentage for one drug and patient, or to "0" when the drug
        /// carries no discount. A fixed discount on the drug wins over every other source.
        /// Otherwise PatientID "-1" takes the counter-sale branches, and any other numeric id goes
        /// straight to the patient's category. Several paths write nothing and leave the box as it
        /// was: a fixed discount of zero, a DiscountType other than 1, a bill not below any tier,
        /// or a minimum amount not yet reached.
        /// </summary>
        private void GetDiscountPercentage(string DrugID, string PatientID)
        {
            try
            {
                // A drug id that is blank, zero or not a number means no lookup is made and the
                // discount is "0"; a null id throws in Trim and the catch also writes "0".
                if (ClsGeneral.IsNonZeroNumeric(DrugID.Trim()) == false)
                {
                    txtDiscount.Text = "0";
                    return;
                }
                // PatientID only has to be numeric here, so "-1" for a counter sale and "0" both
                // pass on to the lookups.
                if (ClsGeneral.IsNumeric(PatientID.Trim()) == false)
                {
                    txtDiscount.Text = "0";
                    return;
                }

                // Only drugs flagged with Discount=1 return a row. isnull turns missing flags and
                // fixed values into 0, so the string comparisons below see "0" rather than an
                // empty cell.
                System.Data.DataTable dt = DB.GetData("select isnull(Discount,0) as 'Discount',isnull(IsFixedDiscount,0) as 'IsFixedDiscount',isnull(FixedDiscount,'0') as 'FixedDiscount' from rx_drug where isnull(Discount,0)=1 and recordid=" + DrugID.Trim() + "");
                if (dt.Rows.Count > 0)
                {
                    // IsFixedDiscount "1" takes the drug's own FixedDiscount and skips the amount
                    // tiers and patient categories entirely.
                    if (dt.Rows[0]["IsFixedDiscount"].ToString().Trim() == "1")
                    {

                        // A fixed discount that is zero or not numeric writes nothing, so
                        // txtDiscount keeps whatever value it held before the call.
                        if (ClsGeneral.IsNonZeroNumeric(dt.Rows[0]["FixedDiscount"].ToString().Trim()) == true)
                        {
                            txtDiscount.Text = dt.Rows[0]["FixedDiscount"].ToString().Trim();
                        }
                    }
                    else
                    {
                        // PatientID "-1" marks a counter sale. The two settings then choose
                        // between amount tiers and category rules, and whether the minimum bill
                        // amount checked by validateDiscSettings must be reached first.
                        if (PatientID == "-1")
                        {
                            // Counter-sale minimum on and amount tiers on: the tiers apply only
                            // once validateDiscSettings reports that the bill has reached the
                            // minimum.
                            if (GlobalVariables.CounterSaleDiscSetting == "1" && GlobalVariables.AmountBasedDiscountStruc == "1")
                            {
                                // validateDiscSettings resets amtCheck and may set or clear
                                // IsDiscountApplied, so this call has side effects even when it
                                // returns false; a false result leaves txtDiscount unchanged.
                                if (validateDiscSettings() == true)
                                {
                                    if (txtTotalAmount.Text.Trim() != "")
                                    {
                                        // Rows are walked in the order the query returns them,
                                        // with no ORDER BY, so which tier matches first depends on
                                        // that order.
                                        DataTable dtDisc = DB.GetData("select * from DiscountAmountMaster");
                                        if (dtDisc.Rows.Count > 0)
                                        {
                                            double amt = 0.0;
                                            double salesamt = 0.0;

                                            // Picks the first tier whose Amount is above the bill.
                                            // Example: tiers (500, 5) and (1000, 10) in that
                                            // order, with total 400 and discount 20, give a bill
                                            // of 420, which is below 500, so txtDiscount becomes
                                            // "5". Rows whose Amount is not numeric are passed
                                            // over.
                                            foreach (DataRow dr in dtDisc.Rows)
                                            {
                                                if (ClsGeneral.IsNumeric(dr["Amount"].ToString().Trim()) == true)
                                                {
                                                    // The bill is the net total plus the discount
                                                    // already given, so the tier is judged on the amount
                                                    // before discount. It is read again from the boxes
                                                    // for every tier row.
                                                    salesamt = Convert.ToDouble(txtTotalAmount.Text.Trim());
                                                    salesamt = salesamt + Convert.ToDouble(txtTotalDiscount.Text.Trim());
                                                    amt = Convert.ToDouble(dr["Amount"].ToString().Trim());

                                                    // The test is strictly below, so a bill equal to a
                                                    // tier's Amount moves on to the next row. If no tier
                                                    // is above the bill, the loop ends without writing
                                                    // and txtDiscount is not touched.
                                                    if (salesamt < amt)
                                                    {
                                                        txtDiscount.Text = dr["DiscPercent"].ToString().Trim();
                                                        return;
                                                    }


                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else if (GlobalVariables.CounterSaleDiscSetting == "0" && GlobalVariables.AmountBasedDiscountStruc == "1")
                            {
                                // Counter-sale minimum off, tiers on: the same tier walk as the
                                // branch above runs without consulting validateDiscSettings, so
                                // even a small counter bill gets its tier.
                                if (txtTotalAmount.Text.Trim() != "")
                                {
                                    DataTable dtDisc = DB.GetData("select * from DiscountAmountMaster");
                                    if (dtDisc.Rows.Count > 0)
                                    {
                                        double amt = 0.0;
                                        double salesamt = 0.0;

                                        foreach (DataRow dr in dtDisc.Rows)
                                        {
                                            if (ClsGeneral.IsNumeric(dr["Amount"].ToString().Trim()) == true)
                                            {
                                                salesamt = Convert.ToDouble(txtTotalAmount.Text.Trim());
                                                salesamt = salesamt + Convert.ToDouble(txtTotalDiscount.Text.Trim());
                                                amt = Convert.ToDouble(dr["Amount"].ToString().Trim());

                                                if (salesamt < amt)
                                                {
                                                    txtDiscount.Text = dr["DiscPercent"].ToString().Trim();

                                                    return;
                                                }


                                            }
                                        }
                                    }
                                }
                            }
                            else if (GlobalVariables.CounterSaleDiscSetting == "1" && GlobalVariables.AmountBasedDiscountStruc == "0")
                            {
                                // Counter-sale minimum on, tiers off: the category rules apply
                                // only after the minimum is reached. Below it, nothing is written
                                // and txtDiscount keeps its earlier value.
                                if (validateDiscSettings() == true)
                                {
                                    // For a counter sale this looks up rx_patient with recordid
                                    // -1, so the category comes from the row stored under that id;
                                    // no such row gives "0".
                                    DataTable dtPatientInfo = DB.GetData("select isnull(DiscCategory,0) as 'DiscCategory' from rx_patient where recordid=" + PatientID.Trim() + "");
                                    if (dtPatientInfo.Rows.Count > 0)
                                    {
                                        // A category of 0, which is also the isnull default, or a
                                        // non-numeric one means the patient has no category, and
                                        // the discount is "0".
                                        if (ClsGeneral.IsNonZeroNumeric(dtPatientInfo.Rows[0]["DiscCategory"].ToString().Trim()) == true)
                                        {
                                            // All DiscountMaster rows for the category are loaded.
                                            // The first row's DiscountType and ApplyItemWise
                                            // decide the path, while the VAT match further down
                                            // may pick any of the rows.
                                            DataTable dtDisCat = DB.GetData("select * from DiscountMaster where DiscountMasterID='" + dtPatientInfo.Rows[0]["DiscCategory"].ToString().Trim() + "'");
                                            if (dtDisCat.Rows.Count > 0)
                                            {
                                                // Only DiscountType "1" is handled; any other type
                                                // writes nothing and leaves txtDiscount as it was.
                                                if (dtDisCat.Rows[0]["DiscountType"].ToString().Trim() == "1")
                                                {
                                                    if (dtDisCat.Rows[0]["ApplyItemWise"].ToString().Trim() == "1") //For Item Wise Discount
                                                    {
                                                        // Item-wise: the drug's own ItemDiscount applies
                                                        // when the drug has IsItemWiseDiscount=1. If that
                                                        // row exists but its ItemDiscount is zero, nothing
                                                        // is written and the VAT fallback does not run.
                                                        DataTable dtitemdisc = DB.GetData("select isnull(ItemDiscount,0) as 'ItemDiscount' from rx_drug where recordid='" + DrugID.Trim() + "' and isnull(IsItemWiseDiscount,0)=1");
                                                        if (dtitemdisc.Rows.Count > 0)
                                                        {
                                                            // Example: an ItemDiscount of 7 writes "7"; an
                                                            // ItemDiscount of 0 writes nothing.
                                                            if (ClsGeneral.IsNonZeroNumeric(dtitemdisc.Rows[0]["ItemDiscount"].ToString().Trim()) == true)
                                                            {
                                                                txtDiscount.Text = dtitemdisc.Rows[0]["ItemDiscount"].ToString().Trim();
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // The drug is not item-wise, so the discount falls
                                                            // back to the category row whose DiscountID equals
                                                            // the drug's VAT value.
                                                            DataTable dtVatPer = DB.GetData("select isnull(VAT,0) as 'VAT' from rx_drug where Recordid='" + DrugID.Trim() + "'");
                                                            if (dtVatPer.Rows.Count > 0)
                                                            {
                                                                // DataTable.Select filters the rows already loaded
                                                                // in dtDisCat, so no further query is made. Example:
                                                                // a drug with VAT 12 takes the Discount of the
                                                                // category row with DiscountID 12; with no such row
                                                                // nothing is written.
                                                                DataRow[] drVat = dtDisCat.Select("DiscountID='" + dtVatPer.Rows[0]["VAT"].ToString().Trim() + "'");
                                                                if (drVat.Length > 0)
                                                                {
                                                                    // Here Discount only has to be numeric, unlike the
                                                                    // item discount above, so a zero discount is written
                                                                    // as "0".
                                                                    if (ClsGeneral.IsNumeric(drVat[0]["Discount"].ToString().Trim()) == true)
                                                                    {
                                                                        txtDiscount.Text = drVat[0]["Discount"].ToString().Trim();

                                                                    }
                                                                }
                                                            }
                                                        }

                                                    }
                                                    else
                                                    {

                                                        // The category is not item-wise, so the VAT-matched
                                                        // category row gives the discount directly, by the
                                                        // same Select as in the fallback above.
                                                        DataTable dtVatPer = DB.GetData("select isnull(VAT,0) as 'VAT' from rx_drug where Recordid='" + DrugID.Trim() + "'");
                                                        if (dtVatPer.Rows.Count > 0)
                                                        {
                                                            DataRow[] drVat = dtDisCat.Select("DiscountID='" + dtVatPer.Rows[0]["VAT"].ToString().Trim() + "'");
                                                            if (drVat.Length > 0)
                                                            {
                                                                if (ClsGeneral.IsNumeric(drVat[0]["Discount"].ToString().Trim()) == true)
                                                                {
                                                                    txtDiscount.Text = drVat[0]["Discount"].ToString().Trim();

                                                                }
                                                            }
                                                        }


                                                    }

                                                }
                                            }
                                            else
                                            {
                                                // The category id has no DiscountMaster rows, so the
                                                // discount is "0".
                                                txtDiscount.Text = "0";
                                            }
                                        }
                                        else
                                        {
                                            // The patient has no usable category.
                                            txtDiscount.Text = "0";
                                        }
                                    }
                                    else
                                    {
                                        // No rx_patient row exists for this id.
                                        txtDiscount.Text = "0";
                                    }
                                }

                            }
                            else
                            {
                                // Any other pair of settings, including both off, applies the same
                                // category rules with no minimum-amount check.
                                DataTable dtPatientInfo = DB.GetData("select isnull(DiscCategory,0) as 'DiscCategory' from rx_patient where recordid=" + PatientID.Trim() + "");
                                if (dtPatientInfo.Rows.Count > 0)
                                {
                                    if (ClsGeneral.IsNonZeroNumeric(dtPatientInfo.Rows[0]["DiscCategory"].ToString().Trim()) == true)
                                    {
                                        DataTable dtDisCat = DB.GetData("select * from DiscountMaster where DiscountMasterID='" + dtPatientInfo.Rows[0]["DiscCategory"].ToString().Trim() + "'");
                                        if (dtDisCat.Rows.Count > 0)
                                        {
                                            if (dtDisCat.Rows[0]["DiscountType"].ToString().Trim() == "1")
                                            {
                                                if (dtDisCat.Rows[0]["ApplyItemWise"].ToString().Trim() == "1") //For Item Wise Discount
                                                {
                                                    DataTable dtitemdisc = DB.GetData("select isnull(ItemDiscount,0) as 'ItemDiscount' from rx_drug where recordid='" + DrugID.Trim() + "' and isnull(IsItemWiseDiscount,0)=1");
                                                    if (dtitemdisc.Rows.Count > 0)
                                                    {
                                                        if (ClsGeneral.IsNonZeroNumeric(dtitemdisc.Rows[0]["ItemDiscount"].ToString().Trim()) == true)
                                                        {
                                                            txtDiscount.Text = dtitemdisc.Rows[0]["ItemDiscount"].ToString().Trim();
                                                        }
                                                    }
                                                    else
                                                    {
                                                        DataTable dtVatPer = DB.GetData("select isnull(VAT,0) as 'VAT' from rx_drug where Recordid='" + DrugID.Trim() + "'");
                                                        if (dtVatPer.Rows.Count > 0)
                                                        {
                                                            DataRow[] drVat = dtDisCat.Select("DiscountID='" + dtVatPer.Rows[0]["VAT"].ToString().Trim() + "'");
                                                            if (drVat.Length > 0)
                                                            {
                                                                if (ClsGeneral.IsNumeric(drVat[0]["Discount"].ToString().Trim()) == true)
                                                                {
                                                                    txtDiscount.Text = drVat[0]["Discount"].ToString().Trim();

                                                                }
                                                            }
                                                        }
                                                    }

                                                }
                                                else
                                                {

                                                    DataTable dtVatPer = DB.GetData("select isnull(VAT,0) as 'VAT' from rx_drug where Recordid='" + DrugID.Trim() + "'");
                                                    if (dtVatPer.Rows.Count > 0)
                                                    {
                                                        DataRow[] drVat = dtDisCat.Select("DiscountID='" + dtVatPer.Rows[0]["VAT"].ToString().Trim() + "'");
                                                        if (drVat.Length > 0)
                                                        {
                                                            if (ClsGeneral.IsNumeric(drVat[0]["Discount"].ToString().Trim()) == true)
                                                            {
                                                                txtDiscount.Text = drVat[0]["Discount"].ToString().Trim();

                                                            }
                                                        }
                                                    }


                                                }

                                            }
                                        }
                                        else
                                        {
                                            txtDiscount.Text = "0";
                                        }
                                    }
                                    else
                                    {
                                        txtDiscount.Text = "0";
                                    }
                                }
                                else
                                {
                                    txtDiscount.Text = "0";
                                }

                            }

                        }
                        else
                        {
                            // A registered patient: the category rules are applied as in the
                            // counter-sale branches, and no minimum amount is checked in this
                            // method.
                            DataTable dtPatientInfo = DB.GetData("select isnull(DiscCategory,0) as 'DiscCategory' from rx_patient where recordid=" + PatientID.Trim() + "");
                            if (dtPatientInfo.Rows.Count > 0)
                            {
                                if (ClsGeneral.IsNonZeroNumeric(dtPatientInfo.Rows[0]["DiscCategory"].ToString().Trim()) == true)
                                {
                                    DataTable dtDisCat = DB.GetData("select * from DiscountMaster where DiscountMasterID='" + dtPatientInfo.Rows[0]["DiscCategory"].ToString().Trim() + "'");
                                    if (dtDisCat.Rows.Count > 0)
                                    {
                                        if (dtDisCat.Rows[0]["DiscountType"].ToString().Trim() == "1")
                                        {
                                            if (dtDisCat.Rows[0]["ApplyItemWise"].ToString().Trim() == "1") //For Item Wise Discount
                                            {
                                                DataTable dtitemdisc = DB.GetData("select isnull(ItemDiscount,0) as 'ItemDiscount' from rx_drug where recordid='" + DrugID.Trim() + "' and isnull(IsItemWiseDiscount,0)=1");
                                                if (dtitemdisc.Rows.Count > 0)
                                                {
                                                    if (ClsGeneral.IsNonZeroNumeric(dtitemdisc.Rows[0]["ItemDiscount"].ToString().Trim()) == true)
                                                    {
                                                        txtDiscount.Text = dtitemdisc.Rows[0]["ItemDiscount"].ToString().Trim();
                                                    }
                                                }
                                                else
                                                {
                                                    DataTable dtVatPer = DB.GetData("select isnull(VAT,0) as 'VAT' from rx_drug where Recordid='" + DrugID.Trim() + "'");
                                                    if (dtVatPer.Rows.Count > 0)
                                                    {
                                                        DataRow[] drVat = dtDisCat.Select("DiscountID='" + dtVatPer.Rows[0]["VAT"].ToString().Trim() + "'");
                                                        if (drVat.Length > 0)
                                                        {
                                                            if (ClsGeneral.IsNumeric(drVat[0]["Discount"].ToString().Trim()) == true)
                                                            {
                                                                txtDiscount.Text = drVat[0]["Discount"].ToString().Trim();

                                                            }
                                                        }
                                                    }
                                                }

                                            }
                                            else
                                            {

                                                DataTable dtVatPer = DB.GetData("select isnull(VAT,0) as 'VAT' from rx_drug where Recordid='" + DrugID.Trim() + "'");
                                                if (dtVatPer.Rows.Count > 0)
                                                {
                                                    DataRow[] drVat = dtDisCat.Select("DiscountID='" + dtVatPer.Rows[0]["VAT"].ToString().Trim() + "'");
                                                    if (drVat.Length > 0)
                                                    {
                                                        if (ClsGeneral.IsNumeric(drVat[0]["Discount"].ToString().Trim()) == true)
                                                        {
                                                            txtDiscount.Text = drVat[0]["Discount"].ToString().Trim();

                                                        }
                                                    }
                                                }


                                            }

                                        }
                                    }
                                    else
                                    {
                                        txtDiscount.Text = "0";
                                    }
                                }
                                else
                                {
                                    txtDiscount.Text = "0";
                                }
                            }
                            else
                            {
                                txtDiscount.Text = "0";
                            }

                        }
                    }

                }
                else
                {
                    // The drug is not flagged for discount, or no row has this id.
                    txtDiscount.Text = "0";
                }

            }
            catch (Exception Exp)
            {
                // Any failure, such as a non-numeric total or a lookup error, is logged and the
                // discount is left at "0".
                Errorlog.WriteError("SalesTransaction", "GetDiscountPercentage", Exp.Message, Exp.StackTrace);
                txtDiscount.Text = "0";
            }


        }

        #endregion

        /// <summary>
        /// Recomputes the amount tier and reapplies it across the grid. Any exception is dropped,
        /// so the rows updated before it keep their new values and the caller carries on.
        /// </summary>
        private void UpdateQtyInGrid(string discount)
        {
            try
            {
                CalculateDiscForAmtDiscSetting();

            }
            catch (Exception Exp)
            {
            }
        }

        /// <summary>
        /// Finds the first DiscountAmountMaster tier whose Amount is above the bill, meaning the
        /// net total plus the discount given, and writes its DiscPercent to both txtDiscount and
        /// disc. When no tier matches, or a value fails to convert, disc keeps the value passed in,
        /// which CalculateDiscForAmtDiscSetting sets to "0".
        /// </summary>
        private void CalculateDiscForUpdate(ref string disc)
        {
            try
            {
                // Same tier rule as in GetDiscountPercentage, but with no check on the settings or
                // on a blank total; a blank total throws in the conversion and the empty catch
                // leaves disc unchanged.
                DataTable dtDisc = DB.GetData("select * from DiscountAmountMaster");
                if (dtDisc.Rows.Count > 0)
                {
                    double amt = 0.0;
                    double salesamt = 0.0;

                    foreach (DataRow dr in dtDisc.Rows)
                    {
                        if (ClsGeneral.IsNumeric(dr["Amount"].ToString().Trim()) == true)
                        {
                            // Example: total 950 and discount 50 make a bill of 1000. Against
                            // tiers (1000, 5) and (2000, 8), 1000 is not below 1000 but is below
                            // 2000, so "8" is chosen.
                            salesamt = Convert.ToDouble(txtTotalAmount.Text.Trim());
                            salesamt = salesamt + Convert.ToDouble(txtTotalDiscount.Text.Trim());
                            amt = Convert.ToDouble(dr["Amount"].ToString().Trim());

                            // A bill equal to an Amount does not match that tier; the first tier
                            // strictly above the bill wins.
                            if (salesamt < amt)
                            {
                                txtDiscount.Text = dr["DiscPercent"].ToString().Trim();
                                disc = dr["DiscPercent"].ToString().Trim();
                                return;
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Re-applies the current tier discount to every grid row that has a non-zero quantity,
        /// keeping each row's sign for exchanges. It then refreshes the drug's quantity in hand.
        /// currInd is taken from each item's position in the grid, so it matches the grid index.
        /// </summary>
        private void CalculateDiscForAmtDiscSetting()
        {
            // Declared outside the try; each pass sets it from the item's position before the row
            // is touched.
            int currInd = 0;
            try
            {
                // An empty grid skips the tier lookup as well, so txtDiscount is not changed.
                if (dgvRecords.Items.Count > 0)
                {
                    string disc = "0";
                    // The tier is looked up once for the whole bill, before any row changes, so
                    // every row gets the same disc. The value stays "0" when no tier matches.
                    CalculateDiscForUpdate(ref disc);
                    bool isNegative = false;

                    foreach (var item in dgvRecords.Items)
                    {

                        currInd = dgvRecords.Items.IndexOf(item);
                        // Items for which GetRowOf returns no row are skipped, and their stock
                        // refresh is skipped too.
                        Xceed.Wpf.DataGrid.DataRow row1 = GetRowOf(item);
                        if (row1 != null)
                        {
                            try
                            {
                                // Reset for each row so that one exchange row does not mark the
                                // rows that follow it as negative.
                                isNegative = false;

                                // Rows with a zero, blank or non-numeric quantity keep their
                                // pricing but still reach the stock refresh below.
                                if (ClsGeneral.IsNonZeroNumeric(((ContentControl)row1.Cells["Qty"]).Content.ToString().Trim()) == true)
                                {
                                    // A negative quantity marks an exchange line; the flag goes to
                                    // SplitBatchWithQty along with the quantity text.
                                    if (Convert.ToDouble(((ContentControl)row1.Cells["Qty"]).Content.ToString().Trim()) < 0)
                                        isNegative = true;
                                    // Every other argument is the row's own cell text; only the
                                    // discount is replaced by the bill-wide tier value disc.
                                    UpdateDrugInfo(((ContentControl)row1.Cells["DrugID"]).Content.ToString().Trim(), ((ContentControl)row1.Cells["Batch"]).Content.ToString().Trim(), ((ContentControl)row1.Cells["Expiry"]).Content.ToString().Trim(), ((ContentControl)row1.Cells["MRP"]).Content.ToString().Trim(), ((ContentControl)row1.Cells["Qty"]).Content.ToString().Trim(), ((ContentControl)row1.Cells["Total"]).Content.ToString().Trim(), disc, ((ContentControl)row1.Cells["NetAmt"]).Content.ToString().Trim(), currInd);

                                    // SplitBatchWithQty receives currInd, so it works on the row
                                    // at this item's grid index.
                                    SplitBatchWithQty(((ContentControl)row1.Cells["Qty"]).Content.ToString().Trim(), currInd, isNegative);
                                }
                            }
                            catch
                            {
                                // A failure on this row also skips its stock refresh, and the loop
                                // moves on to the next item.
                                continue;
                            }


                            try
                            {
                                // For each row with a drug id, the RXP_UpdateQTYInHand procedure
                                // is run for that drug. Its result is not used and any error is
                                // ignored.
                                if (ClsGeneral.IsNonZeroNumeric(((ContentControl)row1.Cells["DrugID"]).Content.ToString().Trim()) == true)//to update the qty in hand column
                                {
                                    DB.GetData("RXP_UpdateQTYInHand", "@DrugID", ((ContentControl)row1.Cells["DrugID"]).Content.ToString().Trim());

                                }
                            }
                            catch
                            {

                            }

                        }

                    }
                }

            }
            catch
            {
            }
        }

        /// <summary>
        /// Applies a quantity edit to the grid row at EditRowIndex. The sign is checked against the
        /// row's Exchange flag, and an optional gross-profit warning may cancel the edit. The
        /// quantity is then split across batches within the stock available, totals are refreshed,
        /// discounts are reapplied, and the entry fields are cleared for the next item.
        /// </summary>
        private void UpdateItemToList(string SalesQty, int EditRowIndex)
        {
            try
            {
                // Any exception in this body lands in the empty catch below, after which the
                // quantity box is still cleared; the outer catch is reached only from those final
                // lines.
                try
                {
                    bool isNegative = false;
                    // A blank, zero or non-numeric quantity becomes "0", which passes both sign
                    // checks below.
                    if (ClsGeneral.IsNonZeroNumeric(SalesQty) == false)
                        SalesQty = "0";
                    // An index outside the grid does nothing beyond clearing the quantity box and
                    // refocusing the item search.
                    if (EditRowIndex > -1 && EditRowIndex < dgvRecords.Items.Count)
                    {
                        // The row is made current before its container is fetched; a row with no
                        // container is skipped.
                        dgvRecords.CurrentItem = dgvRecords.Items[EditRowIndex];
                        Xceed.Wpf.DataGrid.DataRow row1 = dgvRecords.GetContainerFromItem(dgvRecords.CurrentItem) as Xceed.Wpf.DataGrid.DataRow;
                        if (row1 != null)
                        {
                            // Exchange may hold "0"/"1" or "False"/"True", so both forms are
                            // compared. A negative quantity on a sale row is refused. The method
                            // returns before the final lines, so it resets txtQty itself.
                            if (Convert.ToDouble(SalesQty) < 0 && (((ContentControl)row1.Cells["Exchange"]).Content.ToString().Trim() == "0" || ((ContentControl)row1.Cells["Exchange"]).Content.ToString().ToLower().Trim() == "false"))
                            {
                                GARLADOR.Validation.v.MsgBox("Sale Item qty should always be in positive....");
                                txtQty.Text = "0";
                                txtQty.Focus();
                                txtQty.SelectAll();
                                return;
                            }
                            // Likewise, a positive quantity on an exchange row is refused with the
                            // same reset of the quantity box.
                            if (Convert.ToDouble(SalesQty) > 0 && (((ContentControl)row1.Cells["Exchange"]).Content.ToString().Trim() == "1" || ((ContentControl)row1.Cells["Exchange"]).Content.ToString().ToLower().Trim() == "true"))
                            {
                                GARLADOR.Validation.v.MsgBox("Exchange Item qty should always be in negative....");
                                txtQty.Text = "0";
                                txtQty.Focus();
                                txtQty.SelectAll();
                                return;
                            }

                            // The gross-profit check runs only when the row has a VAT value; any
                            // error inside it is ignored and the edit goes ahead.
                            if (((ContentControl)row1.Cells["VAT"]).Content.ToString().Trim() != "")
                            {
                                #region Gross profit warning
                                if (GlobalVariables.ShowGPMsg == "1")
                                {
                                    try
                                    {
                                        // GP comes from txtGPPercentage. A non-numeric GP counts
                                        // as 0, so it triggers the warning whenever a threshold
                                        // applies.
                                        double VatPer = Convert.ToDouble(((ContentControl)row1.Cells["VAT"]).Content.ToString().Trim());
                                        string GPPer = txtGPPercentage.Text.Trim();
                                        if (!ClsGeneral.IsNumeric(GPPer))
                                        {
                                            GPPer = "0";
                                        }
                                        string alertMsg = "";
                                        // VAT 0 or 5 needs a GP of at least 20, and VAT 12 or more
                                        // needs at least 10; any other VAT gets no warning.
                                        // Example: VAT 12 with GP 8 asks the question, while VAT 5
                                        // with GP 25 does not.
                                        if (VatPer == 5 || VatPer == 0)
                                        {

                                            if (Convert.ToDouble(GPPer) < 20)
                                                alertMsg = "GP is Less than 20% \r\n Would You like to Continue....";
                                        }
                                        else if (VatPer >= 12)
                                        {
                                            if (Convert.ToDouble(GPPer) < 10)
                                                alertMsg = "GP is Less than 10% \r\n Would You like to Continue....";
                                        }

                                        if (alertMsg.Trim() != "")
                                        {
                                            // Answering No clears the discount and returns with
                                            // focus on it. The quantity is not applied, and txtQty
                                            // keeps its value.
                                            if (GARLADOR.Validation.v.MsgBoxWarningYesNo(alertMsg) == System.Windows.Forms.DialogResult.No)
                                            {
                                                txtDiscount.Text = "0";
                                                txtDiscount.Focus();
                                                txtDiscount.SelectAll();
                                                return;
                                            }
                                        }

                                    }
                                    catch
                                    {
                                    }
                                }
                                #endregion
                            }

                            // The sign is saved before the quantity is turned into a whole,
                            // unsigned number.
                            if (Convert.ToDouble(SalesQty) < 0)
                            {
                                isNegative = true;
                            }
                            // The "0" format rounds to a whole number, and then the minus sign is
                            // removed. Example: "-2.6" becomes "-3" and then "3", with isNegative
                            // already true.
                            SalesQty = string.Format("{0:0}", Convert.ToDouble(SalesQty));
                            SalesQty = SalesQty.Replace("-", "");

                            // Both fields are cleared for each edit so that a quantity held by an
                            // earlier row is not carried into this one.
                            AlreadySalesBatchQty = 0;
                            AlreadySalesQty = 0;
                            string sqty = SalesQty.Replace("-", "");
                            if (isNegative == true)
                            {
                                // For an exchange, the limit is net sold minus returned for this
                                // drug and batch, counting only rows with BillNo '0' (a sale's and
                                // a return's rows, which keep the bill in RefRecordid; a held
                                // bill's rows carry its number). The outer filter QOH>0 returns no
                                // row when nothing is left to exchange, and then nothing is split.
                                DataTable dtqoh = DB.GetData("select * from (select Isnull(sum(convert(MONEY,isnull(QtyOut,0)))  - sum(convert(MONEY,isnull(QtyIn,0))),0) as 'QOH' "
                                        + " from RX_InventoryMgmt " + " where InventoryType in ('sold','return') and isnull(BillNo,'0')='0' and DrugID='" + ((ContentControl)row1.Cells["DrugID"]).Content.ToString().Trim().Replace("'", "''") + "'" +
                                        " and batch='" + ((ContentControl)row1.Cells["Batch"]).Content.ToString().Trim().Replace("'", "''") + "')abc where abc.QOH>0");
                                // With no row, nothing is split, but the totals and discounts
                                // below are still recomputed.
                                if (dtqoh.Rows.Count > 0)
                                {
                                    // An exchange within what was sold puts the full quantity on
                                    // the row. Otherwise the row is capped at the sold figure and
                                    // a message shows it. Example: exchanging 5 when QOH is 3
                                    // gives this row 3.
                                    if (Convert.ToDouble(dtqoh.Rows[0]["QOH"].ToString().Trim()) >= Convert.ToDouble(SalesQty))
                                    {
                                        SplitBatchWithQty(SalesQty, EditRowIndex, isNegative);
                                    }
                                    else if (Convert.ToDouble(dtqoh.Rows[0]["QOH"].ToString().Trim()) < Convert.ToDouble(SalesQty))
                                    {
                                        SplitBatchWithQty(dtqoh.Rows[0]["QOH"].ToString().Trim(), EditRowIndex, isNegative);
                                        GARLADOR.Validation.v.MsgBox("Allowed Exchange Qty - " + string.Format("{0:0.00}", Convert.ToDouble(dtqoh.Rows[0]["QOH"].ToString().Trim())) + " \r\n\r\nSince Total Sold Qty - " + string.Format("{0:0.00}", Convert.ToDouble(dtqoh.Rows[0]["QOH"].ToString().Trim())) + ".....");
                                    }
                                }

                                // Totals are refreshed before the discount steps, since the tier
                                // lookup reads the total boxes.
                                GetTotalField();

                                // With amount tiers on, every grid row is repriced at the tier
                                // that the new bill falls in.
                                if (GlobalVariables.AmountBasedDiscountStruc == "1")
                                {
                                    UpdateQtyInGrid(txtDiscount.Text.Trim());

                                }
                                // The first time the bill qualifies, the lines entered before are priced again with the discount.
                                if (!IsDiscountAdded && validateDiscSettings())
                                {
                                    CalculateDisc();
                                    IsDiscountAdded = true;
                                }

                                // Totals are refreshed again after the discount steps. Then the
                                // entry fields are cleared and focus returns to the item search
                                // for the next line.
                                GetTotalField();
                                ResetItemInsertField();
                                ResetInfoField();
                                txtItemSku.TextBox1.Focus();
                                txtItemSku.TextBox1.SelectAll();

                            }
                            else
                            {
                                // Total stock of the drug across all batches: each batch's
                                // quantity in minus quantity out, summed.
                                DataTable dtqoh = DB.GetData("select sum(isnull(QOH,'0')) QOH from "
                                              + "( select Isnull(sum(convert(MONEY,isnull(QtyIn,0))) - sum(convert(MONEY,isnull(QtyOut,0))),0) as 'QOH'"
                                   + "   from RX_InventoryMgmt where DrugID='" + ((ContentControl)row1.Cells["DrugID"]).Content.ToString().Trim().Replace("'", "''") + "' group by Batch,DrugID  )aaa ");
                                try
                                {
                                    // When PageOpenMode is 4, the quantity the row already holds
                                    // in its SalesQty cell is added to the stock figure. An error
                                    // here is ignored and the addition is skipped.
                                    if (PageOpenMode == 4)
                                    {
                                        if (ClsGeneral.IsNonZeroNumeric(((ContentControl)row1.Cells["SalesQty"]).Content.ToString().Trim()) == true)
                                        {
                                            AlreadySalesQty = Convert.ToDouble(((ContentControl)row1.Cells["SalesQty"]).Content.ToString().Trim());
                                        }
                                    }
                                }
                                catch
                                {
                                }

                                // Example: stock of 10 over all batches and a SalesQty of 4 give a
                                // tqoh of 14, which is passed to the split dialog as the drug's
                                // total.
                                double tqoh = Convert.ToDouble(dtqoh.Rows[0]["QOH"].ToString().Trim());
                                tqoh = tqoh + AlreadySalesQty;


                                double TotalItemQty = CalculateDrugQtyInGrid(((ContentControl)row1.Cells["DrugID"]).Content.ToString().Trim());
                                // Stock of this row's batch only. A negative balance filters the
                                // row out and sends the whole quantity to the split dialog.
                                DataTable dtqoh1 = DB.GetData("select * from (select Isnull(sum(convert(MONEY,isnull(QtyIn,0)))  - sum(convert(MONEY,isnull(QtyOut,0))),0) as 'QOH' "
                                                        + " from RX_InventoryMgmt where DrugID='" + ((ContentControl)row1.Cells["DrugID"]).Content.ToString().Trim().Replace("'", "''") + "'" +
                                                        " and batch='" + ((ContentControl)row1.Cells["Batch"]).Content.ToString().Trim().Replace("'", "''") + "')abc where abc.QOH>=0 ");
                                if (dtqoh1.Rows.Count > 0)
                                {
                                    try
                                    {
                                        // The same held quantity is added back for the batch
                                        // check, again only when PageOpenMode is 4.
                                        if (PageOpenMode == 4)
                                        {
                                            if (ClsGeneral.IsNonZeroNumeric(((ContentControl)row1.Cells["SalesQty"]).Content.ToString().Trim()) == true)
                                            {
                                                AlreadySalesBatchQty = Convert.ToDouble(((ContentControl)row1.Cells["SalesQty"]).Content.ToString().Trim());
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }
                                    // The batch covers the request when its stock plus what the
                                    // row held reaches it. Example: batch stock 3, held 4, request
                                    // 6: 7 is at least 6, so all 6 stay on this batch.
                                    if ((Convert.ToDouble(dtqoh1.Rows[0]["QOH"].ToString().Trim()) + AlreadySalesBatchQty) >= Convert.ToDouble(sqty))
                                    {
                                        // After the split, the steps match the exchange path:
                                        // totals, tier repricing, first-time discount, totals
                                        // again, then reset.
                                        SplitBatchWithQty(SalesQty, EditRowIndex, isNegative);
                                        GetTotalField();

                                        if (GlobalVariables.AmountBasedDiscountStruc == "1")
                                        {
                                            UpdateQtyInGrid(txtDiscount.Text.Trim());

                                        }
                                        // The first time the bill qualifies, the lines entered before are priced again with the discount.
                                        if (!IsDiscountAdded && validateDiscSettings())
                                        {
                                            CalculateDisc();
                                            IsDiscountAdded = true;
                                        }

                                        GetTotalField();
                                        ResetItemInsertField();
                                        ResetInfoField();
                                        txtItemSku.TextBox1.Focus();
                                        txtItemSku.TextBox1.SelectAll();
                                    }
                                    else
                                    {
                                        // The batch cannot cover the request, so this line is cut
                                        // down to the batch's remaining stock plus what it already
                                        // held, and the shortfall goes to the split dialog.
                                        // Example: request 8, batch stock 3, nothing held before:
                                        // this line gets 3.00 and the dialog is asked for 5.00.
                                        SplitBatchWithQty(string.Format("{0:0.00}", Convert.ToDouble(dtqoh1.Rows[0]["QOH"].ToString().Trim()) + AlreadySalesBatchQty), EditRowIndex, isNegative);
                                        // The dialog receives the drug, the shortfall, the drug's
                                        // total tqoh, the batch's own stock without the held
                                        // quantity, and the batch.
                                        OpenSplitBatch(((ContentControl)row1.Cells["DrugID"]).Content.ToString().Trim(), string.Format("{0:0.00}", Convert.ToDouble(sqty) - Convert.ToDouble(dtqoh1.Rows[0]["QOH"].ToString().Trim()) - AlreadySalesBatchQty),
                                                        string.Format("{0:0.00}", tqoh), string.Format("{0:0.00}", Convert.ToDouble(dtqoh1.Rows[0]["QOH"].ToString().Trim())), ((ContentControl)row1.Cells["Batch"]).Content.ToString().Trim());
                                    }

                                }
                                else
                                    OpenSplitBatch(((ContentControl)row1.Cells["DrugID"]).Content.ToString().Trim(), string.Format("{0:0.00}", Convert.ToDouble(sqty)),
                                                    string.Format("{0:0.00}", tqoh), "0.00", ((ContentControl)row1.Cells["Batch"]).Content.ToString().Trim());
                            }


                        }


                    }
                }
                catch
                {

                }

                // Reached after a split or after an error in the body; the early returns above
                // skip it.
                txtQty.Text = "0";
                txtItemSku.TextBox1.Focus();
                txtItemSku.TextBox1.SelectAll();

            }
            catch (Exception Exp)
            {
                txtItemSku.TextBox1.Focus();
                txtItemSku.TextBox1.SelectAll();
                // Logs the error and shows its message after returning focus to the item search.
                Errorlog.WriteError("InventoryPurchase", "AddItemToList", Exp.Message, Exp.StackTrace);
                GARLADOR.Validation.v.MsgBox(Exp.Message);
            }

        }



        /// <summary>
        /// Decides whether the bill may get a discount from the customer type in txtPSearch's Tag
        /// and the minimum amounts in GlobalVariables. Once it returns true through a minimum check
        /// or a disabled setting, IsDiscountApplied is set. The early return then answers true on
        /// every later call, without looking at amounts, until something else clears the flag.
        /// </summary>
        private bool validateDiscSettings()
        {
            try
            {
                // amtCheck is reset on each call and set to the amount to collect only when a
                // minimum is in force.
                amtCheck = 0;



                // Because this return comes first, nothing in this method can set the flag back to
                // false once it is true.
                if (IsDiscountApplied)
                    return true;

                // Tag "-1" is a counter sale. A Tag of "0" or empty matches neither branch and
                // returns false.
                if (txtPSearch.TextBox1.Tag.ToString() == "-1")
                {

                    // With the counter-sale setting off, every counter sale qualifies.
                    if (GlobalVariables.CounterSaleDiscSetting == "1")
                    {
                        // A blank minimum, or one of 0, leaves this branch without a return; the
                        // method ends in false below, and IsDiscountApplied is not changed.
                        if (GlobalVariables.MinimumAmtForCounterSale != "")
                        {
                            // The amount to collect is tested first, then SalesAmount, and either
                            // one reaching the minimum qualifies. Example: minimum 500, amount to
                            // collect 450, SalesAmount 520 gives true.
                            amtCheck = Convert.ToDouble(txtAmountToCollect.Text.Trim());
                            if (Convert.ToDouble(GlobalVariables.MinimumAmtForCounterSale) != 0)
                            {
                                if (amtCheck >= Convert.ToDouble(GlobalVariables.MinimumAmtForCounterSale))
                                {
                                    IsDiscountApplied = true;
                                    return true;
                                }
                                else if (SalesAmount >= Convert.ToDouble(GlobalVariables.MinimumAmtForCounterSale))
                                {
                                    IsDiscountApplied = true;
                                    return true;
                                }
                                else
                                {
                                    // Below the minimum the flag is cleared; this line is reached
                                    // only while the flag was already false.
                                    IsDiscountApplied = false;
                                    return false;
                                }
                            }
                        }
                    }
                    else
                    {
                        IsDiscountApplied = true;
                        return true;
                    }
                }
                else if (txtPSearch.TextBox1.Tag.ToString() != "-1" && txtPSearch.TextBox1.Tag.ToString() != "0" && txtPSearch.TextBox1.Tag.ToString() != "")
                {

                    // Registered customers follow the same rules, using the non-counter-sale
                    // setting and minimum instead.
                    if (GlobalVariables.NonCounterSaleDiscSetting == "1")
                    {
                        if (GlobalVariables.MinimumAmtForNonCounterSale != "")
                        {
                            amtCheck = Convert.ToDouble(txtAmountToCollect.Text.Trim());
                            if (Convert.ToDouble(GlobalVariables.MinimumAmtForNonCounterSale) != 0)
                            {
                                if (amtCheck >= Convert.ToDouble(GlobalVariables.MinimumAmtForNonCounterSale))
                                {
                                    IsDiscountApplied = true;
                                    return true;
                                }
                                else if (SalesAmount >= Convert.ToDouble(GlobalVariables.MinimumAmtForNonCounterSale))
                                {
                                    IsDiscountApplied = true;
                                    return true;
                                }
                                else
                                {
                                    IsDiscountApplied = false;
                                    return false;
                                }
                            }
                        }
                    }
                    else
                    {
                        IsDiscountApplied = true;
                        return true;
                    }

                }


                // Reached for a Tag of "0" or empty, and for a blank or zero minimum.
                return false;
            }
            catch 
            {
                // A null Tag, or a non-numeric amount or minimum, throws and counts as not
                // qualifying.
                return false;
            }
        }
    }
}
