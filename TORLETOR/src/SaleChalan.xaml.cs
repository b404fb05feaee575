/*
 * Runs a WPF entry form that records one drug line at a time as a stock row in RX_InventoryMgmt,
 * under a generated chalan number and the chosen supplier. Choosing a drug runs getDrugDetails,
 * which fills batch, expiry, rates, discount, VAT, Pack, ItemSize and ScInfo from the newest
 * purchase row or from the drug master. Enter then moves focus field by field, and Enter in the
 * VAT box runs CalculateNetAmount, which validates the form and stores the discount, VAT, extra
 * tax and per-unit rate in fields. SaveInventory validates again and inserts the row using those
 * stored amounts, so the calculation must run before saving for them to match the form.
 */
using TORLETOR.Inventory;
using TORLETOR.Reports;
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO.Compression;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GARLADOR;
using TORLETOR.Controls;
using GARLADOR.BLL;
using static GARLADOR.Validation;
using GlobalData;

namespace TORLETOR
{
    /// <summary>
    /// Interaction logic for SaleChalan.xaml
    /// </summary>
    public partial class SaleChalan : Window
    {
        public int PageOpenMode = 1;
        public string EditBillNo = "";
        /// <summary>
        /// Chalan number of the form S_ plus the first five characters of a generated ID. It is set
        /// on load, may be regenerated in SaveInventory, and is written to the ChallanNo column.
        /// </summary>
        string ChalanNo = "";
        string UniqueID = "";
        /// <summary>
        /// Last markup percent from getDiffPercent, kept as text. getDiffPercent returns it again
        /// when a new calculation fails.
        /// </summary>
        string DifferncePercent = "";
        string LastSavedPRate = "";
        /// <summary>
        /// Pack and ItemSize come from the selected drug row in getDrugDetails, and are 1 when the
        /// column fails IsNonZeroNumeric. They scale quantities in CalculateNetAmount and
        /// SaveInventory.
        /// </summary>
        double Pack = 0;
        double ItemSize = 0;
        /// <summary>
        /// Percentage read from the newest additionaltax row and applied to the VAT amount. It is
        /// kept as text and written to the SC column.
        /// </summary>
        string ScInfo = "0";
        System.Data.DataTable dtInventory = new System.Data.DataTable();

        /// <summary>
        /// Results of CalculateNetAmount are held in fields because SaveInventory writes
        /// DiscountAmount, VATAmount, AdditionalTaxAmt, Unit and Prate without recomputing them.
        /// SaveInventory reuses TotalItemQty and overwrites it with its own stock quantity.
        /// </summary>
        double TotalItemQty = 0;
        double NetAmount = 0, AdditionalTaxAmt = 0, Discount = 0, VAT = 0, DiscountAmount = 0, VATAmount = 0, Unit = 0, Prate = 0;
        double TotalDiscount = 0;
        double TotalVAT = 0;
        double TotalNetAmt = 0;
        double TotalScAmt = 0;

        /// <summary>
        /// Password popup that SaveInventory shows when the expiry is less than six months ahead.
        /// </summary>
        VerifyCredential objVerifyCredential;
       
        int EditRowIndex = -1;
        bool IsAdd = true;
        double QOH = 0;
        public SaleChalan()
        {
            InitializeComponent();
        }
        #region "Events"

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch
            {

            }
        }
        /// <summary>
        /// Sets up the supplier search over rx_vendor (Recordid, VendorName), creates the chalan
        /// number and prefills the item from the drug kept in GlobalVariables by an earlier
        /// getDrugDetails call.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                txtItemSku.TextBox1.Focus();
                txtItemSku.TextBox1.SelectAll();
                // Load Vendor Name on application loaded
                txtSupplierName.Query = GlobalVariables.SupplierQuery;
                txtSupplierName.SearchingMember = "VendorName";
                txtSupplierName.Query = "select Recordid,VendorName from rx_vendor";
                txtSupplierName.DirectSearch = true;
                txtBillNo.Text = "";
                // Substring(0, 5) throws if the generated ID has fewer than five characters; that
                // exception lands in the catch below and no chalan number is set here.
                UniqueID = ClsGeneral.GenerateUniqueIntegerID().ToString().Substring(0, 5);
                ChalanNo = "S_" + UniqueID;
                txtItemSku.TextBox1.Text = GlobalVariables.DrugName;
                txtItemSku.Tag = GlobalVariables.DrugRID;
                txtItemSku.TextBox1.Focus();
                txtItemSku.TextBox1.SelectAll();
                // An empty or "0" DrugRID means no drug was loaded before, so nothing is fetched
                // and focus stays on the item box.
                if (GlobalVariables.DrugRID != null && GlobalVariables.DrugRID != "" && GlobalVariables.DrugRID != "0")
                {
                    getDrugDetails(GlobalVariables.DrugRID);
                    txtBatch.Focus();
                    txtBatch.SelectAll();
                }
                else
                {
                    txtItemSku.TextBox1.Focus();
                    txtItemSku.TextBox1.SelectAll();
                }
            }
            catch(Exception ex)
            {
                txtItemSku.TextBox1.Focus();
                txtItemSku.TextBox1.SelectAll();

                v.MsgBox(ex.Message);
                Errorlog.WriteError("PurchaseChalan", "PurchaseChalan_Load", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns the markup of MRP over purchase rate in percent and also stores it in
        /// DifferncePercent. For example, rate 80 and MRP 100 give (100 - 80) / 80 * 100 = 25.
        /// LastSavedPRate is set before the try, so it changes even when the conversion fails.
        /// </summary>
        private double getDiffPercent(string PurchaseRate, string mrp)
        {
            double perctng = 0;
            LastSavedPRate = PurchaseRate;
            try
            {
                perctng = Convert.ToDouble(mrp) - Convert.ToDouble(PurchaseRate);
                perctng = perctng / Convert.ToDouble(PurchaseRate);
                perctng = perctng * 100;
                DifferncePercent = perctng.ToString();
                return Convert.ToDouble(DifferncePercent);
            }
            catch
            {
                // On a conversion failure the previous percentage is returned. This conversion
                // sits inside the catch, so it throws to the caller if DifferncePercent does not
                // parse.
                return Convert.ToDouble(DifferncePercent);
            }
        }
        /// <summary>
        /// Reverse of getDiffPercent: rebuilds MRP from the purchase rate box and a markup percent.
        /// For example, rate 80 at 25 percent adds 20 and shows 100.00. It does nothing when the
        /// percent is 0 or the rate is blank, "0" or fails IsNumeric, and any exception is
        /// swallowed.
        /// </summary>
        private void IncreaseInPercent(double DiffPercent)
        {
            try
            {
                if (DiffPercent != 0)
                {
                    if (txtPurchaseRate.Text.Trim().IsNumeric() && txtPurchaseRate.Text.Trim() != "" && txtPurchaseRate.Text.Trim() != "0")
                    {
                        double Add = 0;
                        Add = Convert.ToDouble(txtPurchaseRate.Text.Trim()) * DiffPercent / 100;
                        txtMRP.Text = (Convert.ToDouble(txtPurchaseRate.Text.Trim()) + Add).ToString();
                        txtMRP.Text = txtMRP.Text.Trim() == "" ? "0.00" : string.Format("{0:0.00}", Convert.ToDouble(txtMRP.Text.Trim()));
                        txtMRP.Focus();
                        txtMRP.SelectAll();
               
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Clears only the per-item boxes and sets the item tag to "0", which the item checks here
        /// treat as no selection. Supplier and bill number are kept, so several items can be saved
        /// one after another under them. Expiry goes back to the current month and year.
        /// </summary>
        private void ResetItemInsertField()
        {
            try
            {
                txtItemSku.TextBox1.Text = "";
                txtItemSku.Tag = "0";
                txtBatch.Text = "";
                defaultExpiry();
                txtQty.Text = "";
                txtMRP.Text = "";
                txtFqty.Text = "";
                txtPurchaseRate.Text = "";
                txtDiscount.Text = "";
                txtVat.Text = "";
                txtNetAmt.Text = "";
                txtItemSku.TextBox1.IsEnabled = true;
                txtQty.IsEnabled = true;
            }
            catch (Exception ex )
            {
                Errorlog.WriteError("PurchaseChalan", "ResetItemInsertField", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }
        /// <summary>
        /// Enter loads the picked drug by its tag. With no tag it falls back to the drug last
        /// loaded, kept in GlobalVariables.DrugRID.
        /// </summary>
        private void txtItemSku_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    EditRowIndex = -1;
                    IsAdd = true;
                    // The picked drug comes first; DrugRID still holds the drug loaded before.
                    if (Convert.ToString(txtItemSku.Tag) != "" && Convert.ToString(txtItemSku.Tag) != "0")
                    {
                        getDrugDetails(txtItemSku.Tag.ToString().Trim());
                    }
                    else if (GlobalVariables.DrugRID != null && GlobalVariables.DrugRID != "" && GlobalVariables.DrugRID != "0")
                    {
                        getDrugDetails(GlobalVariables.DrugRID);
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Loads one drug into the entry boxes. A row for the drug must exist in rx_drug; if it
        /// does not, or the id fails IsNumeric, nothing is filled. Prices, batch and expiry come
        /// from the newest purchase row when there is one, otherwise from the drug master. Pack,
        /// ItemSize, VAT and ScInfo are refreshed every time.
        /// </summary>
        private void getDrugDetails(string DrugID)
        {
            try
            {
                try
                {
                    if (DrugID.Trim().IsNumeric() && DrugID.Trim() != "")
                    {  
                        // Passes the procedure name RXP_UpdateQTYInHand with @DrugID before the
                        // detail query. SaveInventory makes the same call after inserting a row.
                        DB.GetData("RXP_UpdateQTYInHand", "@DrugID", DrugID);
                        // Joins rx_master three times to turn the unit, item type and category ids
                        // into their Description texts. The rx_drug columns follow through dr.*.
                        DataTable dtIteminfo = DB.GetData("select dr.recordid as 'DrugID',mu.Description as 'Unit',iTy.Description as 'ItemType', iCa.Description as 'Category',dr.* from rx_drug dr  left outer join rx_master mu on mu.recordid=dr.unit  left outer join rx_master iTy on iTy.recordid=dr.itemtype  left outer join rx_master iCa on iCa.recordid=dr.itemcategory  where dr.recordid='" + DrugID.Trim() + "'");
                        if (dtIteminfo.Rows.Count > 0)
                        {
                            // Reads only the newest row (highest recordid) whose InventoryType is
                            // purchase, ignoring case. Rows inserted by SaveInventory use the type
                            // 'Purchase', so the last saved line for a drug becomes the next
                            // prefill.
                            DataTable dt = DB.GetData("select top 1 inv.Recordid,inv.DrugID,dr.ItemNumber,dr.ItemName,isnull(Batch,'0') as 'Batch', inv.Expiry as 'Expiry',isnull(inv.QtyIn,'0') as 'Qty', isnull(inv.FQty,'0') as 'FQty',isnull(inv.MRP,'0.00') as 'MRP', isnull(inv.PurchaseRate,'0.00') as 'PurchaseRate',isnull(inv.Discount,'0') as 'Discount', isnull(inv.VAT,'0.00') as 'VAT',isnull(inv.NetAmt,'0.00') as 'NetAmt' from RX_InventoryMgmt inv  left join rx_drug dr on dr.recordid=inv.drugid where lower(isnull(inv.InventoryType,''))='purchase'  and inv.drugid='" + DrugID.Trim() + "' order by inv.recordid desc");
                            if (dt.Rows.Count > 0)
                            {
                                txtBatch.Text = dt.Rows[0]["Batch"].ToString().Trim();
                                try
                                {
                                    SetEditExpiry(dt.Rows[0]["Expiry"].ToString().Trim());
                                }
                                catch
                                {
                                    defaultExpiry();
                                }
                                txtDiscount.Text = dt.Rows[0]["Discount"].ToString().Trim();
                                txtPurchaseRate.Text = dt.Rows[0]["PurchaseRate"].ToString().Trim();
                                txtMRP.Text = dt.Rows[0]["MRP"].ToString().Trim();
                                DifferncePercent = getDiffPercent(txtPurchaseRate.Text.Trim(), txtMRP.Text.Trim()).ToString(); 
                            }
                            else
                            {
                                txtBatch.Text = "";
                                defaultExpiry();
                                // With no earlier purchase, the drug's Discount column acts as a
                                // switch: only "1" copies FixedDiscount into the box, and any
                                // other value gives 0.
                                if (dtIteminfo.Rows[0]["Discount"].ToString().Trim() == "1")
                                {
                                    txtDiscount.Text = dtIteminfo.Rows[0]["FixedDiscount"].ToString().Trim();
                                }
                                else
                                {
                                    txtDiscount.Text = "0";

                                }
                                txtPurchaseRate.Text = dtIteminfo.Rows[0]["PurchaseRate"].ToString().Trim();
                                txtMRP.Text = dtIteminfo.Rows[0]["MRP"].ToString().Trim();
                                DifferncePercent = getDiffPercent(txtPurchaseRate.Text.Trim(), txtMRP.Text.Trim()).ToString(); 
                            }
                            // Stored globally so that reopening this window, or pressing Enter on
                            // an empty item box, loads this drug again.
                            GlobalVariables.DrugRID = DrugID.Trim();
                            GlobalVariables.DrugName = dtIteminfo.Rows[0]["ItemName"].ToString().Trim();
                            txtVat.Text = dtIteminfo.Rows[0]["VAT"].ToString().Trim();

                            // Reset before reading so values from the previous drug never carry
                            // over. Any value failing IsNonZeroNumeric becomes 1, which leaves
                            // quantities unscaled.
                            Pack = 0;
                            ItemSize = 0;
                            if (dtIteminfo.Rows[0]["Pack"].ToString().Trim().IsNonZeroNumeric()) Pack = Convert.ToDouble(dtIteminfo.Rows[0]["Pack"].ToString().Trim());
                            else Pack = 1;
                            if (dtIteminfo.Rows[0]["Size"].ToString().Trim().IsNonZeroNumeric()) ItemSize = Convert.ToDouble(dtIteminfo.Rows[0]["Size"].ToString().Trim());
                            else ItemSize = 1;

                            txtBatch.Focus();
                            txtBatch.SelectAll();

                            // ScInfo is replaced only when the newest additionaltax row gives a
                            // numeric value. A negative value is forced to "0". With no row, the
                            // previous ScInfo stays.
                            DataTable dtAddiTax = DB.GetData("select ISNULL(PAdditionalTax,'0') as 'Psc' from additionaltax order by recordid desc");
                            if (dtAddiTax.Rows.Count > 0)
                            {
                                if (dtAddiTax.Rows[0]["Psc"].ToString().Trim().IsNumeric())
                                {
                                    ScInfo = dtAddiTax.Rows[0]["Psc"].ToString().Trim();
                                }
                                if (Convert.ToDouble(dtAddiTax.Rows[0]["Psc"].ToString().Trim()) < 0) ScInfo = "0";
                            }

                        }
                        else
                        {
                            v.MsgBox("Drug Not Found...");
                            txtItemSku.TextBox1.Focus();
                            txtItemSku.TextBox1.SelectAll();
                        }
                    }
                    else
                    {
                        v.MsgBox("Invalid Input...");
                        txtItemSku.TextBox1.Focus();
                        txtItemSku.TextBox1.SelectAll();
                    }

                }
                catch (Exception ex)
                {
                    Errorlog.WriteError("PurchaseChalan", "getDrugDetails", ex.Message, ex.StackTrace);
                    v.MsgBox(ex.Message);
                    txtItemSku.TextBox1.Focus();
                    txtItemSku.TextBox1.SelectAll();
                }
            }
            finally
            {
                // The finally block runs last, so focus ends on the batch box even after a branch
                // above focused the item box.
                txtBatch.Focus();
                txtBatch.SelectAll();
            }
        }
        /// <summary>
        /// Checks, in order: item, batch, expiry, quantity, free quantity, MRP, purchase rate,
        /// discount and net amount. It stops at the first bad field, focuses it and returns false.
        /// Optional boxes with bad values are rewritten to zero instead of being rejected. Any
        /// exception is logged and counts as a failure.
        /// </summary>
        private bool FieldValidation()
        {
            try
            {
                if (txtItemSku.TextBox1.Text.Trim() == "" || txtItemSku.Tag.ToString().Trim() == "" || txtItemSku.Tag.ToString().Trim() == "0")
                {   
                    v.MsgBox("Invalid Item...");
                    txtItemSku.TextBox1.Focus();
                    txtItemSku.TextBox1.SelectAll();
                    return false;
                }
                if (txtBatch.Text.Trim() == "")
                {
                    v.MsgBox("Invalid Batch...");
                    txtBatch.Focus();
                    txtBatch.SelectAll();
                    return false;
                }
                if (!ExpiryValidation()) return false;
                if (!txtQty.Text.Trim().IsNonZeroNumeric())
                {
                    v.MsgBox("Invalid Qty...");
                    txtQty.Focus();
                    txtQty.SelectAll();
                    return false;
                }
                if (Convert.ToDouble(txtQty.Text.Trim()) <= 0)
                {
                    v.MsgBox("Invalid Qty...");
                    txtQty.Focus();
                    txtQty.SelectAll();
                    return false;
                }
                // Free quantity is optional: a value failing either check becomes 0.00, and zero
                // is also rewritten to 0.00.
                if (!txtFqty.Text.Trim().IsNumeric())
                {
                    txtFqty.Text = "0.00";
                }
                if (!txtFqty.Text.Trim().IsNonZeroNumeric())
                {
                    txtFqty.Text = "0.00";
                }
                if (Convert.ToDouble(txtQty.Text.Trim()) < 0)
                {
                    v.MsgBox("Invalid Qty...");
                    txtFqty.Focus();
                    txtFqty.SelectAll();
                    return false;
                }
                if (!txtMRP.Text.Trim().IsNonZeroNumeric())
                {
                    v.MsgBox("Invalid MRP...");
                    txtMRP.Focus();
                    txtMRP.SelectAll();
                    return false;
                }
                if (Convert.ToDouble(txtMRP.Text.Trim()) <= 0)
                {
                    v.MsgBox("Invalid MRP...");
                    txtMRP.Focus();
                    txtMRP.SelectAll();
                    return false;
                }

                if (!txtPurchaseRate.Text.Trim().IsNonZeroNumeric())
                {
                    v.MsgBox("Invalid Purchase Rate...");
                    txtPurchaseRate.Focus();
                    txtPurchaseRate.SelectAll();
                    return false;
                }
                if (Convert.ToDouble(txtPurchaseRate.Text.Trim()) <= 0)
                {
                    v.MsgBox("Invalid Purchase Rate...");
                    txtPurchaseRate.Focus();
                    txtPurchaseRate.SelectAll();
                    return false;
                }

                // A rate equal to MRP passes. For example, rate 100 with MRP 99 is rejected.
                if (Convert.ToDouble(txtPurchaseRate.Text.Trim()) > Convert.ToDouble(txtMRP.Text.Trim()))
                {
                    v.MsgBox("Purchase Rate should be less or equal to MRP...");
                    txtPurchaseRate.Focus();
                    txtPurchaseRate.SelectAll();
                    return false;
                }

                // A non-numeric discount becomes 0, and a negative discount is rejected.
                if (!txtDiscount.Text.Trim().IsNumeric())
                {
                    txtDiscount.Text = "0";   
                }
                if (Convert.ToDouble(txtDiscount.Text.Trim()) < 0)
                {
                    v.MsgBox("Invalid Discount...");
                    txtDiscount.Focus();
                    txtDiscount.SelectAll();
                    return false;
                }

                // Net amount is checked as the box stands, that is, the last CalculateNetAmount
                // result or a hand-typed value.
                if (!txtNetAmt.Text.Trim().IsNumeric())
                {
                    txtNetAmt.Text = "0";
                }
                if (Convert.ToDouble(txtNetAmt.Text.Trim()) < 0)
                {
                    v.MsgBox("Invalid Net Amount...");
                    txtNetAmt.Focus();
                    txtNetAmt.SelectAll();
                    return false;
                }
                
                return true;
            }
            catch(Exception ex)
            {
                Errorlog.WriteError("InventoryPurchase", "FieldValidation", ex.Message, ex.StackTrace);
                return false;
            }
        }
        /// <summary>
        /// Expiry must be a two-character month from 01 to 12 and a two-character year. It must not
        /// fall before the current month of the current two-digit year. Each failure focuses the
        /// offending box and returns false.
        /// </summary>
        private bool ExpiryValidation()
        {
            try
            {
                if (!txtExpMonth.Text.Trim().IsNonZeroNumeric())
                {
                    v.MsgBox("Invalid Expiry Month....");
                    txtExpMonth.Focus();
                    txtExpMonth.SelectAll();
                    return false;
                }
                // The length check means 03 passes while 3 is rejected, even though both are in
                // range.
                if (txtExpMonth.Text.Trim().Length != 2)
                {
                    v.MsgBox("Invalid Expiry Month....");
                    txtExpMonth.Focus();
                    txtExpMonth.SelectAll();
                    return false;
                }
                if (Convert.ToInt32(txtExpMonth.Text.Trim()) > 12 || Convert.ToInt32(txtExpMonth.Text.Trim()) < 1)
                {
                    v.MsgBox("Invalid Expiry Month....");
                    txtExpMonth.Focus();
                    txtExpMonth.SelectAll();
                    return false;
                }
                if (!txtExpYear.Text.Trim().IsNonZeroNumeric())
                {
                    v.MsgBox("Invalid Expiry Year....");
                    txtExpYear.Focus();
                    txtExpYear.SelectAll();
                    return false;
                }
                if (txtExpYear.Text.Trim().Length != 2)
                {
                    v.MsgBox("Invalid Expiry Year....");
                    txtExpYear.Focus();
                    txtExpYear.SelectAll();
                    return false;
                }

                // Compares two-digit numbers with the current two-digit year, so an earlier year
                // is rejected here.
                if (Convert.ToInt32(txtExpYear.Text.Trim()) < Convert.ToInt32(DateTime.Now.ToString("yy").Trim()))
                {
                    v.MsgBox("Invalid Expiry Year....");
                    txtExpYear.Focus();
                    txtExpYear.SelectAll();
                    return false;
                }
                // Only the current year reaches this test, since earlier years already failed
                // above. A month before the current month fails and the current month itself
                // passes. For example, in month 5, 04 fails and 05 passes.
                if (Convert.ToInt32(txtExpMonth.Text.Trim()) < DateTime.Now.Month && Convert.ToInt32(txtExpYear.Text.Trim()) <= Convert.ToInt32(DateTime.Now.ToString("yy")))
                {
                    v.MsgBox("Invalid Expiry Year....");
                    txtExpYear.Focus();
                    txtExpYear.SelectAll();
                    return false;
                }
                return true;
            }
            catch(Exception ex)
            {
                Errorlog.WriteError("InventoryPurchase", "ExpiryValidation", ex.Message, ex.StackTrace);
                return false;
            }
        }
        /// <summary>
        /// Fills the expiry boxes with the current month as Month.ToString gives it (no leading
        /// zero) and the two-digit current year.
        /// </summary>
        private void defaultExpiry()
        {
            try
            {
                txtExpMonth.Text = DateTime.Now.Month.ToString();
                txtExpYear.Text = DateTime.Now.ToString("yy").Trim();
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryPurchase", "ExpiryValidation", ex.Message, ex.StackTrace);
            }
        }
        /// <summary>
        /// Gives the same default as a month/yy string. On an exception it logs and returns a fixed
        /// fallback string.
        /// </summary>
        private string GetdefaultExpiry()
        {
            try
            {
                return DateTime.Now.Month.ToString() + "/" + DateTime.Now.ToString("yy").Trim();
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryPurchase", "ExpiryValidation", ex.Message, ex.StackTrace);
                return "12/20";
            }
        }
        /// <summary>
        /// Expects the stored month/year form that SaveInventory writes. Text before the first '/'
        /// goes to the month box and text after it to the year box.
        /// </summary>
        private void SetEditExpiry(string ExpDate)
        {
            try
            {
                ExpDate = ExpDate.Trim();
                if (ExpDate == "")
                {
                    defaultExpiry();
                }
                // A value without '/' throws on arValue[1]. The exception is caught and logged
                // after the month box has already been set.
                string[] arValue = ExpDate.Split('/');
                txtExpMonth.Text = arValue[0].Trim();
                txtExpYear.Text = arValue[1].Trim();
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryPurchase", "ExpiryValidation", ex.Message, ex.StackTrace);
            }
        }
        /// <summary>
        /// Enter in the VAT box is the step that computes the net amount and the amount fields
        /// SaveInventory later writes. The wait cursor shows during the calculation.
        /// </summary>
        private void txtVat_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key != Key.Return) return;

                this.Cursor = Cursors.Wait;
                if ( CalculateNetAmount())
                {
                    txtNetAmt.Focus(); 
                    txtNetAmt.SelectAll(); 
                }
            }
            catch (Exception ex)
            {
                txtNetAmt.Focus();
                txtNetAmt.SelectAll(); 
                Errorlog.WriteError("PurchaseChalan", "GetTotalField", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
            finally
            {
                // Runs even when CalculateNetAmount returned false, so focus ends on the net
                // amount box rather than the field FieldValidation chose.
                this.Cursor = Cursors.Arrow;
                txtNetAmt.Focus();
                txtNetAmt.SelectAll();
            }
        }

        /// <summary>
        /// Clears the item boxes only; supplier and bill number stay.
        /// </summary>
        private void btnResetAll_Click(object sender, RoutedEventArgs e)
        {
            // Only FullAccess or ReadOnly rights for "55" may reset. The check runs before the
            // try, so an exception from it is not caught here.
            string strUserType = ClsGeneral.GetUserRights("55");
            if (strUserType != "FullAccess" && strUserType != "ReadOnly")
            {
                v.MsgBox("You are not Authorized. \n\r Please contact your Administrator...");
                txtItemSku.TextBox1.Focus();
                txtItemSku.TextBox1.SelectAll();
                return;
            }
            try
            {
                ResetItemInsertField();
                txtItemSku.TextBox1.Focus();
                txtItemSku.TextBox1.SelectAll();
            }
            catch (Exception ex)
            {
                txtItemSku.TextBox1.Focus();
                txtItemSku.TextBox1.SelectAll();
                Errorlog.WriteError("PurchaseChalan", "CalculateNetAmount", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Same save path as btnSave_Click; true closes the window after a successful save.
        /// </summary>
        private void btnSaveExit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SaveInventory(true);
            }
            catch
            {
            }
        }
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SaveInventory(false);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Validates the form, then computes the line total. Quantity is scaled by Pack, the total
        /// is priced at the purchase rate, the discount percent is taken off, then the VAT percent
        /// is added. Discount and VAT amounts, the extra tax on VAT and the per-unit rate are
        /// stored in fields for SaveInventory, and the total goes to the net amount box. On an
        /// exception the box shows 0.00 and false is returned.
        /// </summary>
        private bool CalculateNetAmount()
        {
            try
            {
                if (!FieldValidation()) return false;
                // All amounts are cleared first, so a value from a previous item never survives
                // when its box is now blank or zero.
                TotalItemQty = 0;
                NetAmount = 0;
                Discount = 0;
                VAT = 0;
                DiscountAmount = 0;
                VATAmount = 0;
                AdditionalTaxAmt = 0;
                if (Pack == 0) Pack = 1;
                if (ItemSize == 0) ItemSize = 1;
                if(txtQty.Text.Trim().IsNonZeroNumeric()) TotalItemQty += Convert.ToDouble(txtQty.Text.Trim());
                if (txtPurchaseRate.Text.Trim().IsNonZeroNumeric()) NetAmount = Convert.ToDouble(txtPurchaseRate.Text.Trim());
                if (txtDiscount.Text.Trim().IsNonZeroNumeric()) Discount = Convert.ToDouble(txtDiscount.Text.Trim());
                if (txtVat.Text.Trim().IsNonZeroNumeric()) VAT = Convert.ToDouble(txtVat.Text.Trim());
                if (ScInfo.ToString().IsNonZeroNumeric()) AdditionalTaxAmt = Convert.ToDouble(ScInfo);
                // Unit is Pack times ItemSize and is written to the Unit column on save.
                Unit = Pack * ItemSize;
                // Here only Pack scales the quantity; ItemSize does not, unlike the stock quantity
                // in SaveInventory.
                TotalItemQty = TotalItemQty * Pack;   // Update Qty as per pack default 1
                Prate = NetAmount;
                NetAmount = TotalItemQty * NetAmount;
                if (Discount != 0)
                {
                    // The discount is applied before VAT, so VAT is charged on the discounted
                    // amount. For example, qty 10, Pack 1, rate 80, discount 5, VAT 12: 800 minus
                    // 40 is 760, plus VAT 91.2 gives 851.2, shown as 851.20.
                    DiscountAmount = NetAmount * Discount / 100;
                    NetAmount = NetAmount - DiscountAmount;
                }
                if (VAT != 0)            // ADD VAT
                {
                    VATAmount = NetAmount * VAT / 100;
                    NetAmount = NetAmount + VATAmount;
                }
                // The extra tax is a percentage of the VAT amount, kept separately and not added
                // to NetAmount. For example, VAT amount 91.2 with ScInfo 10 gives 9.12, and with
                // no VAT it is 0.
                if (VATAmount != 0 && AdditionalTaxAmt != 0)
                {
                    AdditionalTaxAmt = VATAmount * AdditionalTaxAmt / 100;
                }
                else AdditionalTaxAmt = 0;

                if (NetAmount != 0)
                {
                    // Prate becomes the per-unit cost after discount and VAT, for example 851.2 /
                    // 10 = 85.12. Otherwise it stays at the plain purchase rate.
                    Prate = NetAmount / TotalItemQty;
                }

                txtNetAmt.Text = string.Format("{0:0.00}", Convert.ToDouble(NetAmount));
                return true;
            }
            catch (Exception ex)
            {
                txtNetAmt.Text = "0.00";
                Errorlog.WriteError("PurchaseChalan", "CalculateNetAmount", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Checks rights and supplier, validates the item and asks for a password when the expiry
        /// is under six months away. It then inserts one RX_InventoryMgmt row, fills the bill
        /// number if empty and clears the item boxes. Amount fields come from the last
        /// CalculateNetAmount run, not from this call.
        /// </summary>
        void SaveInventory(bool IsExit)
        {
            try
            {
                // Only FullAccess or ReadOnly rights for "56" may save.
                string strUserType = ClsGeneral.GetUserRights("56");
                if (strUserType != "FullAccess" && strUserType != "ReadOnly")
                {
                    v.MsgBox("You are not Authorized. \n\r Please contact your Administrator...");
                    txtSupplierName.TextBox1.Focus();
                    txtSupplierName.TextBox1.SelectAll();
                    return;
                }



                // A supplier must be picked from the search, which leaves a non-empty, non-"0"
                // tag; typed text alone is not enough.
                if (txtSupplierName.TextBox1.Text.Trim() == "" || txtSupplierName.Tag.ToString().Trim() == "" || txtSupplierName.Tag.ToString().Trim() == "0")
                {
                    v.MsgBox("Invalid Supplier....");
                    txtSupplierName.TextBox1.Focus();
                    txtSupplierName.TextBox1.SelectAll();
                    return;
                }
                if (!FieldValidation()) return;

                // Months from now to expiry on a year*12+month scale with two-digit years. For
                // example, month 3 to month 7 of the same year is 4, below 6, so the password
                // popup opens.
                int checkMonthLess6 = Convert.ToInt32(txtExpYear.Text.Trim()) * 12 + Convert.ToInt32(txtExpMonth.Text.Trim()) - ((Convert.ToInt32(DateTime.Now.ToString("yy").Trim()) * 12 + DateTime.Now.Month));
                if (checkMonthLess6 < 6)
                {
                    objVerifyCredential = new VerifyCredential();
                    objVerifyCredential.txtPassword.Focus();
                    objVerifyCredential.txtPassword.SelectAll();
                    ((Label)objVerifyCredential.FindName("lblVerify")).Content = "Verify Password for Expiry Less than 6 Month ....";
                    ((Label)objVerifyCredential.FindName("lblVerify")).Foreground = System.Windows.Media.Brushes.Blue;
                    ClsGeneral.BackGroundPopup(objVerifyCredential);
                    // resp is read after ClsGeneral.BackGroundPopup returns. When it is false the
                    // save stops with focus on the expiry year.
                    if (!objVerifyCredential.resp)
                    {
                        v.MsgBox("Invalid Expiry Year....");
                        txtExpYear.Focus();
                        txtExpYear.SelectAll();
                        return;
                    }
                }

                if (Pack == 0) Pack = 1;
                if (ItemSize == 0) ItemSize = 1;
                TotalItemQty = 0;
                if (txtQty.Text.Trim().IsNonZeroNumeric()) TotalItemQty += Convert.ToDouble(txtQty.Text.Trim());  // Update Qty as per pack default 1
                if (txtFqty.Text.Trim().IsNonZeroNumeric()) TotalItemQty += Convert.ToDouble(txtFqty.Text.Trim());  // Update Qty as per pack default 1
                // Stock quantity adds free quantity to the billed quantity and scales by both Pack
                // and ItemSize. For example, qty 10, free 2, Pack 1, size 10 gives 120 for QtyIn,
                // while QtyPurchase gets the typed quantity alone.
                TotalItemQty = TotalItemQty * Pack * ItemSize;   // Update Qty as per pack default 1

                string sExp = "";
                sExp = GetdefaultExpiry();
                // Expiry is stored as the two boxes joined by '/', the form SetEditExpiry splits
                // when the drug is loaded again.
                sExp = txtExpMonth.Text.Trim() + "/" + txtExpYear.Text.Trim();
                string sqlQuery = "";
                string sRecordType = "";
                // The UserTrack row is written before the inventory insert and separately from it,
                // so it is recorded even if the insert then fails.
                DB.GetData("insert into UserTrack(UserRecordID,ActionType,PurchaseBillNo,PurchaseDrugID,CreatedDate) values('" + GlobalVariables.RPHRecordID + "','20','" + txtBillNo.Text.Replace("'", "''").Trim() + "','" + txtItemSku.Tag.ToString().Replace("'", "''").Trim() + "',getdate())");
                sRecordType = "Sales";
                string sBillDate = "";
                    // ChallanType is 'Sales' and ChallanDate is SQL Server's current date
                    // converted with style 101, a month/day/year text.
                    sBillDate = " convert(varchar(20),getdate(),101) ";
                if (ChalanNo.Trim() != "")
                {
                    // If a purchase row for this vendor already carries this number in POBillNo, a
                    // new number is generated. The new number is used as is, without checking it
                    // again.
                    DataTable dtcheckbill = DB.GetData("select * from rx_inventorymgmt where POBillNo='" + ChalanNo + "' and vendorid='" + txtSupplierName.Tag.ToString().Replace("'", "''").Trim() + "' and inventorytype ='Purchase'");
                    if (dtcheckbill.Rows.Count > 0)
                    {
                        UniqueID = ClsGeneral.GenerateUniqueIntegerID().ToString().Substring(0, 5);
                        ChalanNo = "S_" + UniqueID;
                    }
                }
                else
                {
                    UniqueID = ClsGeneral.GenerateUniqueIntegerID().ToString().Substring(0, 5);
                    ChalanNo = "S_" + UniqueID;
                }
                try
                {
                    // Text from the boxes has single quotes doubled so they stay inside the SQL
                    // literals; ChalanNo and ScInfo have quotes removed instead. Fixed values
                    // include ChallanUsed 0, QtyOut 0, Remark 'Purchase Challan', tType 'PC',
                    // InventoryType 'Purchase' and Status 1. The trailing select scope_identity
                    // returns the new recordid.
                    sqlQuery = "insert into RX_InventoryMgmt (" +
                        "ChallanUsed,ChallanNo,ChallanType,ChallanDate,ReturnedQty,FQty,QtyIn,QtyOut,QtyPurchase, " +                                               // 9
                        "DiscountAmt,VATAmt,SC,SCAmt,SchemeAmt,RefRecordid,VendorID,BillNo,BillDate, ReceiveDate,DueDate,Remark,DrugID,Batch,Expiry,MRP,Unit,Ptrate,PurchaseRate,Discount,VAT,NetAmt, " +
                        "tType,InventoryType,AuditQty,TransferQty,Status," +
                        "CreatedBy,ModifiedBy,CreatedDate,ModifiedDate" +
                    ")" +
                    "values(" +
                    "'0','" + ChalanNo.Replace("'", "").Trim() + "','" + sRecordType + "'," + sBillDate + ",'0'," +
                    "'" + txtFqty.Text.ToString().Replace("'", "''").Trim() + "'," +  // FQty
                    "'" + string.Format("{0:0.00}", Convert.ToDouble(TotalItemQty)) + " ','0','" + txtQty.Text.ToString().Replace("'", "''").Trim() + "'," + // Qty
                    "'" + DiscountAmount + "','" + VATAmount + "','" + ScInfo.ToString().Replace("'", "").Trim() + "','" + AdditionalTaxAmt + "','0.00','0'," +
                    "'" + txtSupplierName.Tag.ToString().Replace("'", "''").Trim() + "','" + txtBillNo.Text.Replace("'", "''").Trim() + "'," +
                    "getdate(),getdate(),getdate(),'Purchase Challan'," +
                    "'" + txtItemSku.Tag.ToString().Replace("'", "''").Trim() + "','" + txtBatch.Text.ToString().Replace("'", "''").Trim() + "','" + sExp + "'," +
                    "'" + txtMRP.Text.ToString().Replace("'", "''").Trim() + "','" + Unit.ToString().Replace("'", "''").Trim() + "'," +
                    "'" + Prate + "','" + txtPurchaseRate.Text.ToString().Replace("'", "''").Trim() + "'," +
                    "'" + txtDiscount.Text.ToString().Replace("'", "''").Trim() + "','" + txtVat.Text.ToString().Replace("'", "''").Trim() + "'," +
                    "'" + txtNetAmt.Text.ToString().Replace("'", "''").Trim() + "'," +
                    "'PC','Purchase', '0','0','1'," +
                    "'" + GlobalVariables.RPHRecordID + "','" + GlobalVariables.RPHRecordID + "','" + GlobalVariables.CurrentDate + "','" + GlobalVariables.CurrentDate + "');" +
                    "select scope_identity()";
                    DataTable dtaddcomp = DB.GetData(sqlQuery);
                    if (dtaddcomp.Rows.Count > 0)
                    {
                        // An empty bill number becomes the new row's recordid and is written back
                        // to that row. The box is not cleared by ResetItemInsertField, so later
                        // saves in this window reuse that number.
                        if (txtBillNo.Text.Trim() == "")
                        {
                            txtBillNo.Text = dtaddcomp.Rows[0][0].ToString().Trim();
                            DB.GetData("update RX_InventoryMgmt set BillNo='" + txtBillNo.Text + "' where recordid='" + txtBillNo.Text.Trim() + "'");
                        }
                        // The quantity-in-hand procedure is passed the drug id again now that the
                        // new row exists.
                        DB.GetData("RXP_UpdateQTYInHand", "@DrugID", txtItemSku.Tag.ToString().Trim());
                    }
                    v.MsgBox("Saved Successfully....");
                    ResetItemInsertField();
                    // Item boxes are cleared before the exit flag is checked, whether or not the
                    // window then closes.
                    if (IsExit)
                    {
                        this.Close();
                    }
                    txtItemSku.TextBox1.Focus();
                    txtItemSku.TextBox1.SelectAll();
                }
                catch
                {
                }
            }
            finally
            {
            }
        }
        #endregion

        /// <summary>
        /// Enter replaces a non-empty month with the result of ClsGeneral.validateExPMonth before
        /// moving to the year. An empty month keeps focus.
        /// </summary>
        private void txtExpMonth_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    if (txtExpMonth.Text.Trim() != "")
                    {
                        txtExpMonth.Text = ClsGeneral.validateExPMonth(txtExpMonth.Text.Trim());
                        txtExpYear.Focus();
                        txtExpYear.SelectAll();
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Enter moves focus through the entry order: batch, expiry month, expiry year, quantity,
        /// free quantity, MRP, purchase rate, discount, then VAT, where the net amount is computed.
        /// </summary>
        private void txtBatch_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    txtExpMonth.Focus();
                    txtExpMonth.SelectAll();
                }
            }
            catch
            {
            }
        }

        private void txtExpYear_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    txtQty.Focus();
                    txtQty.SelectAll();
                }
            }
            catch
            {
            }
        }

        private void txtQty_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    txtFqty.Focus();
                    txtFqty.SelectAll();
                }
            }
            catch
            {
            }
        }

        private void txtFqty_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    txtMRP.Focus();
                    txtMRP.SelectAll();
                }
            }
            catch
            {
            }
        }

        private void txtMRP_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    txtPurchaseRate.Focus();
                    txtPurchaseRate.SelectAll();
                }
            }
            catch
            {
            }
        }
        private void txtPurchaseRate_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {

                    txtDiscount.Focus();
                    txtDiscount.SelectAll();
                }
            }
            catch
            {
            }
        }

        private void txtDiscount_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    txtVat.Focus();
                    txtVat.SelectAll();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// From the net amount, Enter goes to the supplier search and from there to the Save
        /// button, so the keyboard path ends on saving.
        /// </summary>
        private void txtNetAmt_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    txtSupplierName.Focus();
                    txtSupplierName.TextBox1.SelectAll();
                }
            }
            catch
            {
            }
        }

        private void txtSupplierName_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    btnSave.Focus();
                }
            }
            catch
            {
            }
        }
    }
}
