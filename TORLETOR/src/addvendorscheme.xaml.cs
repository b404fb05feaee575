/*
 * The window records a vendor scheme amount for a purchase bill. On load it reads stored scheme,
 * bill and adjustment amounts for BillNo from Rx_VendorScheme, and it builds a summary grid with
 * one row per VAT rate from the invoice rows in dtInv. When the user presses Enter in the scheme
 * box or moves into the adjustment box, the net total and the adjustment are worked out from the
 * bill amount, the scheme amount and lblNetAmt. The Add button checks the inputs, then updates the
 * stored row or inserts a new one, and sets the public isAdjustmentSuccess flag. The load handler
 * reads BillNo and dtInv, so both must be set before the window loads.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GARLADOR;
using GARLADOR.BLL;
using static GARLADOR.Validation;
using System.Windows.Forms;

namespace TORLETOR
{
    /// <summary>
    /// Interaction logic for AddVendorScheme.xaml
    /// </summary>
    public partial class AddVendorScheme : Window
    {

        /// <summary>
        /// Key into Rx_VendorScheme. At load it decides between editing a row and creating one.
        /// After an insert it is replaced by the identity value the insert returns.
        /// </summary>
        public string BillNo = "";
        /// <summary>
        /// Invoice rows for the VAT summary. Each row is read through its VAT, Amt, DiscountAmt,
        /// VATAmt, ScAmt and NetAmt columns.
        /// </summary>
        public DataTable dtInv = null;
        /// <summary>
        /// Set only when GetSchemeData finds a stored row for BillNo. btnAdd_Click then issues an
        /// update instead of an insert.
        /// </summary>
        bool IsEdit = false;
        /// <summary>
        /// Becomes true after an update or insert succeeds. It stays false when a check fails, an
        /// error occurs, or the window is cancelled before any save.
        /// </summary>
        public bool isAdjustmentSuccess = false;
        public AddVendorScheme()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, so O'Neil
        /// becomes O''Neil. Null becomes an empty string.
        /// </summary>
        private static string SqlValue(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Both amounts are set to 0.00 before stored data is read, so a new bill starts at zero.
        /// The finally block runs even after an error. It moves focus to the bill date and sets
        /// that date to the global current date, which takes focus away from the bill amount box
        /// that GetSchemeData focused.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                txtSchemeAmount.Text = "0.00";
                txtAdjustmentAmt.Text = "0.00";
                GetSchemeData();
                GetVATSummary(dtInv);
                GARLADOR.MemoryManagement.FlushMemory();
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("AddVendorScheme", "AddVendorScheme_Load", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
            finally
            {
                dtpBillDate.Focus();
                dtpBillDate.SelectedDate = GlobalData.GlobalVariables.CurrentDate;
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Arrow;
            }
        }
        /// <summary>
        /// Looks up only a BillNo that is a nonzero number. Any other BillNo, or no matching row,
        /// resets scheme and adjustment to 0.00 and leaves IsEdit false. The isnull calls in the
        /// query turn null columns into 0.00, and if several rows match only the first is used.
        /// </summary>
        private void GetSchemeData()
        {
            try
            {
                if (ClsGeneral.IsNonZeroNumeric(BillNo.Trim()))
                {
                    DataTable dtStock = DB.GetData("select isnull(SchemeAmt,'0.00') as 'SchemeAmt',isnull(BillAmt,'0.00') as 'BillAmt', isnull(AdjustmentAmt,'0.00') as 'AdjustmentAmt' from Rx_VendorScheme where billNo='" + SqlValue(BillNo.Trim()) + "'");
                    if (dtStock.Rows.Count > 0)
                    {

                        IsEdit = true;
                        txtSchemeAmount.Text = dtStock.Rows[0]["SchemeAmt"].ToString().Trim();
                        txtBillAmt.Text = dtStock.Rows[0]["BillAmt"].ToString().Trim();
                        txtAdjustmentAmt.Text = dtStock.Rows[0]["AdjustmentAmt"].ToString().Trim();
                    }
                    else
                    {
                        txtSchemeAmount.Text = "0.00";
                        txtAdjustmentAmt.Text = "0.00";
                    }
                }
                else
                {
                    txtSchemeAmount.Text = "0.00";
                    txtAdjustmentAmt.Text = "0.00";
                }

            }
            catch (Exception ex)
            {
                Errorlog.WriteError("AddVendorScheme", "GetSchemeData", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
            finally
            {
                // Runs whether the lookup succeeded or failed. It leaves the bill amount focused
                // with its text selected, so typing replaces it.
                txtBillAmt.Focus();
                txtBillAmt.SelectAll();
            }
        }
        /// <summary>
        /// Each numeric rate in VATMaster, sorted as money, yields exactly one display row. So
        /// rates with no matching invoice lines still appear, with 0.00 totals. The method returns
        /// early, without touching the grid, when the table is null or empty or VATMaster has no
        /// rows.
        /// </summary>
        private void GetVATSummary(DataTable dt)
        {
            try
            {
                MemoryManagement.FlushMemory();
                if (dt == null) return;
                if (dt.Rows.Count <= 0) return;
                DataTable dtVat = DB.GetData("select VAT from VATMaster  order by CONVERT(money, isnull(VAT,'0'))");
                if (dtVat.Rows.Count <= 0) return;
                // Every column is a string so each total can be stored already formatted to two
                // decimals.
                DataTable dtdisplay = new DataTable();
                DataColumn dc0 = new DataColumn("VAT", typeof(string));
                dtdisplay.Columns.Add(dc0);
                DataColumn dc1 = new DataColumn("GrossAmt", typeof(string));
                dtdisplay.Columns.Add(dc1);
                DataColumn dc2 = new DataColumn("DiscountAmt", typeof(string));
                dtdisplay.Columns.Add(dc2);
                DataColumn dc3 = new DataColumn("VATAmt", typeof(string));
                dtdisplay.Columns.Add(dc3);
                DataColumn dc7 = new DataColumn("ScAmt", typeof(string));
                dtdisplay.Columns.Add(dc7);
                DataColumn dc4 = new DataColumn("NetAmt", typeof(string));
                dtdisplay.Columns.Add(dc4);
                double TotalAmt = 0, TotalDiscountAmount = 0, TotalVATAmount = 0, TotalNetAmt = 0, vatvalue = 0, TotalScAmt = 0;
                string strvatAmount = "";
                foreach (DataRow dr in dtVat.Rows)
                {
                    strvatAmount = dr["VAT"].ToString().Trim();
                    // A non-numeric rate in VATMaster is skipped and produces no display row.
                    if (!ClsGeneral.IsNumeric(strvatAmount)) continue;
                    {
                        // The totals are reset for each rate so a display row holds only the lines
                        // at that rate.
                        TotalAmt = 0; TotalDiscountAmount = 0; TotalVATAmount = 0; TotalNetAmt = 0; vatvalue = 0; TotalScAmt = 0;
                        foreach (DataRow dr1 in dtInv.Rows)
                        {
                            if (!ClsGeneral.IsNumeric(dr1["VAT"].ToString().Trim())) continue;
                            // Rates are compared as doubles, so an invoice VAT of "5" matches a
                            // master rate of "5.00". Invoice rows with a non-numeric VAT are
                            // skipped.
                            if (Convert.ToDouble(dr1["VAT"].ToString()) != Convert.ToDouble(strvatAmount)) continue;
                            {
                                // Each amount is added only when numeric, so a blank or text cell
                                // counts as zero and does not throw. For example, two lines at 5%
                                // with Amt 100 and 50.5 give GrossAmt 150.50.
                                if (ClsGeneral.IsNumeric(dr1["Amt"].ToString().Trim()))
                                {
                                    TotalAmt = TotalAmt + Convert.ToDouble(dr1["Amt"].ToString());
                                }
                                if (ClsGeneral.IsNumeric(dr1["DiscountAmt"].ToString().Trim()))
                                {
                                    TotalDiscountAmount = TotalDiscountAmount + Convert.ToDouble(dr1["DiscountAmt"].ToString());
                                }
                                if (ClsGeneral.IsNumeric(dr1["VATAmt"].ToString().Trim()))
                                {
                                    TotalVATAmount = TotalVATAmount + Convert.ToDouble(dr1["VATAmt"].ToString());
                                }
                                if (ClsGeneral.IsNumeric(dr1["ScAmt"].ToString().Trim()))
                                {
                                    TotalScAmt = TotalScAmt + Convert.ToDouble(dr1["ScAmt"].ToString());
                                }
                                if (ClsGeneral.IsNumeric(dr1["NetAmt"].ToString().Trim()))
                                {
                                    TotalNetAmt = TotalNetAmt + Convert.ToDouble(dr1["NetAmt"].ToString());
                                }

                            }

                        }

                        DataRow drow = dtdisplay.NewRow();
                        // "{0:0.00}" rounds to two decimals, so 12.5 shows as "12.50" and 7.456 as
                        // "7.46".
                        drow["VAT"] = String.Format("{0:0.00}", Convert.ToDouble(strvatAmount));
                        drow["GrossAmt"] = String.Format("{0:0.00}", Convert.ToDouble(TotalAmt));
                        drow["DiscountAmt"] = String.Format("{0:0.00}", Convert.ToDouble(TotalDiscountAmount));
                        drow["VATAmt"] = String.Format("{0:0.00}", Convert.ToDouble(TotalVATAmount));
                        drow["ScAmt"] = String.Format("{0:0.00}", Convert.ToDouble(TotalScAmt));
                        drow["NetAmt"] = String.Format("{0:0.00}", Convert.ToDouble(TotalNetAmt));
                        dtdisplay.Rows.Add(drow);
                    }
                }
                // The grid is bound only when at least one rate produced a row. Otherwise it keeps
                // its previous contents.
                if (dtdisplay.Rows.Count > 0)
                {
                    dgvVATSummary.DataSource = dtdisplay;
                    // This second pass formats each bound cell to two decimals again, reading the
                    // cells by column name. Null cells and non-numeric text are left unchanged.
                    foreach (DataGridViewRow dr in dgvVATSummary.Rows)
                    {
                        if (dr == null) continue;
                        if (dr.Cells["VAT"].Value != null && ClsGeneral.IsNumeric(dr.Cells["VAT"].Value.ToString().Trim()))
                        {
                            dr.Cells["VAT"].Value = String.Format("{0:0.00}", Convert.ToDouble(dr.Cells["VAT"].Value.ToString().Trim()));
                        }
                        if (dr.Cells["GrossAmt"].Value != null && ClsGeneral.IsNumeric(dr.Cells["GrossAmt"].Value.ToString().Trim()))
                        {
                            dr.Cells["GrossAmt"].Value = String.Format("{0:0.00}", Convert.ToDouble(dr.Cells["GrossAmt"].Value.ToString().Trim()));
                        }
                        if (dr.Cells["DiscountAmt"].Value != null && ClsGeneral.IsNumeric(dr.Cells["DiscountAmt"].Value.ToString().Trim()))
                        {
                            dr.Cells["DiscountAmt"].Value = String.Format("{0:0.00}", Convert.ToDouble(dr.Cells["DiscountAmt"].Value.ToString().Trim()));
                        }
                        if (dr.Cells["VATAmt"].Value != null && ClsGeneral.IsNumeric(dr.Cells["VATAmt"].Value.ToString().Trim()))
                        {
                            dr.Cells["VATAmt"].Value = String.Format("{0:0.00}", Convert.ToDouble(dr.Cells["VATAmt"].Value.ToString().Trim()));
                        }
                        if (dr.Cells["ScAmt"].Value != null && ClsGeneral.IsNumeric(dr.Cells["ScAmt"].Value.ToString().Trim()))
                        {
                            dr.Cells["ScAmt"].Value = String.Format("{0:0.00}", Convert.ToDouble(dr.Cells["ScAmt"].Value.ToString().Trim()));
                        }
                        if (dr.Cells["NetAmt"].Value != null && ClsGeneral.IsNumeric(dr.Cells["NetAmt"].Value.ToString().Trim()))
                        {
                            dr.Cells["NetAmt"].Value = String.Format("{0:0.00}", Convert.ToDouble(dr.Cells["NetAmt"].Value.ToString().Trim()));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged with this method's name and shown to the user. The grid keeps
                // whatever was bound before the failure.
                Errorlog.WriteError("AddVendorScheme", "GetVATSummary", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }
        /// <summary>
        /// The fields are checked in a fixed order: the bill amount must be numeric and not
        /// negative, then the scheme must be numeric, then the adjustment must be numeric and
        /// within its limit. The first failure shows a message, focuses that field and stops. The
        /// totals saved come from the txtTotal boxes as they stand and are not recalculated here.
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                if (!ClsGeneral.IsNumeric(txtBillAmt.Text.Trim()))
                {
                    v.MsgBox("Invalid Bill Amount....");
                    txtBillAmt.Focus();
                    txtBillAmt.SelectAll();
                    return;
                }
                if (Convert.ToDouble(txtBillAmt.Text.Trim()) < 0)
                {
                    v.MsgBox("Invalid Bill Amount....");
                    txtBillAmt.Focus();
                    txtBillAmt.SelectAll();
                    return;
                }
                if (!ClsGeneral.IsNumeric(txtSchemeAmount.Text.Trim()))
                {
                    v.MsgBox("Invalid Display Amount....");
                    txtSchemeAmount.Focus();
                    txtSchemeAmount.SelectAll();
                    return;
                }
                if (!ClsGeneral.IsNumeric(txtAdjustmentAmt.Text.Trim()))
                {
                    v.MsgBox("Invalid adjustment Amount....");
                    txtAdjustmentAmt.Focus();
                    txtAdjustmentAmt.SelectAll();
                    return;
                }
                // When the global PurchaseBillAdjustment is numeric it is the ceiling for the
                // adjustment; otherwise 20 is. For example, a setting of "10" rejects an
                // adjustment of 12, and a blank setting accepts 15. Only the upper bound is
                // checked.
                if (!ClsGeneral.IsNumeric(GlobalData.GlobalVariables.PurchaseBillAdjustment))
                {
                    if (Convert.ToDouble(txtAdjustmentAmt.Text.Trim()) > 20)
                    {
                        v.MsgBox("Invalid adjustment Amount....");
                        txtAdjustmentAmt.Focus();
                        txtAdjustmentAmt.SelectAll();
                        return;
                    }
                }
                else
                {
                    if (Convert.ToDouble(txtAdjustmentAmt.Text.Trim()) > Convert.ToDouble(GlobalData.GlobalVariables.PurchaseBillAdjustment.Trim()))
                    {
                        v.MsgBox("Invalid adjustment Amount....");
                        txtAdjustmentAmt.Focus();
                        txtAdjustmentAmt.SelectAll();
                        return;
                    }
                }
                // The edit path updates the row with this BillNo and stamps ModifiedBy and
                // getdate(). It sets the success flag but leaves the window open.
                if (IsEdit)
                {
                    DB.GetData("update Rx_VendorScheme set NetAmount='" + SqlValue(txtTotalNetAmt.Text.Trim()) + "', Discount='" + SqlValue(txtTotalDiscountAmount.Text.Trim()) + "', VAT='" + SqlValue(txtTotalVATAmount.Text.Trim()) + "', ScAmount='" + SqlValue(txtTotalScAmount.Text.Trim()) + "', BillAmt='" + SqlValue(txtBillAmt.Text.Trim()) + "', AdjustmentAmt='" + SqlValue(txtAdjustmentAmt.Text.Trim()) + "', SchemeAmt='" + SqlValue(txtSchemeAmount.Text.Trim()) + "', ModifiedBy='" + GlobalData.GlobalVariables.RPHRecordID + "', ModifiedDate=getdate() where BillNo='" + SqlValue(BillNo.Trim()) + "'");

                    isAdjustmentSuccess = true;
                }
                else
                {
                    // Running scope_identity() in the same batch returns the identity value
                    // created by this insert. That value is read back as the first cell of the
                    // returned table.
                    DataTable inserted = DB.GetData("insert into Rx_VendorScheme(BillNo,Discount,VAT,ScAmount,NetAmount,BillAmt, AdjustmentAmt,SchemeAmt,CreatedBy,ModifiedBy,CreatedDate,ModifiedDate)  values('" + SqlValue(BillNo.Trim()) + "','" + SqlValue(txtTotalDiscountAmount.Text.Trim()) + "','" + SqlValue(txtTotalVATAmount.Text.Trim()) + "','" + SqlValue(txtTotalScAmount.Text.Trim()) + "','" + SqlValue(txtTotalNetAmt.Text.Trim()) + "','" + SqlValue(txtBillAmt.Text.Trim()) + "','" + SqlValue(txtAdjustmentAmt.Text.Trim()) + "','" + SqlValue(txtSchemeAmount.Text.Trim()) + "','" + GlobalData.GlobalVariables.RPHRecordID + "','" + GlobalData.GlobalVariables.RPHRecordID + "',getdate(),getdate()); select scope_identity();");
                    if (inserted.Rows.Count > 0)
                    {
                        // BillNo now holds the new identity value, replacing the number the window
                        // was opened with.
                        BillNo = inserted.Rows[0][0].ToString().Trim();
                        // Writes that identity value into the BillNo column of the row whose
                        // recordid equals it. The stored bill number then matches the value held
                        // in BillNo.
                        DB.GetData("update Rx_VendorScheme set BillNo='" + SqlValue(BillNo.Trim()) + "' where recordid='" + SqlValue(BillNo.Trim()) + "'");
                        isAdjustmentSuccess = true;
                        Close();
                    }
                    else
                    {
                        // If the insert returns no row, the user is asked to retry, focus returns
                        // to Add, and the window stays open.
                        v.MsgBox("Adjustment Failed\r\n\r\n Try Again....");
                        btnAdd.Focus();
                    }
                }
            }
            catch (Exception ex)
            {
                // On any error focus goes to the scheme amount, and the message is logged and
                // shown.
                txtSchemeAmount.Focus();
                txtSchemeAmount.SelectAll();
                Errorlog.WriteError("AddVendorScheme", "btnAdd_Click", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Closes without saving. isAdjustmentSuccess keeps its value, so it is still true if an
        /// earlier update from this window succeeded.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Repeats the Enter-key calculation whenever the adjustment box gains focus, so the
        /// adjustment is current even if the user tabs past the scheme box without pressing Enter.
        /// A non-numeric scheme is replaced by 0.00; a negative one is rejected.
        /// </summary>
        private void txtAdjustmentAmt_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!ClsGeneral.IsNumeric(txtBillAmt.Text.Trim()))
                {
                    v.MsgBox("Invalid Bill Amount....");
                    txtBillAmt.Focus();
                    txtBillAmt.SelectAll();
                    return;
                }
                if (Convert.ToDouble(txtBillAmt.Text.Trim()) < 0)
                {
                    v.MsgBox("Invalid Bill Amount....");
                    txtBillAmt.Focus();
                    txtBillAmt.SelectAll();
                    return;
                }
                if (!ClsGeneral.IsNumeric(txtSchemeAmount.Text.Trim()))
                {
                    txtSchemeAmount.Text = "0.00";
                }
                if (Convert.ToDouble(txtSchemeAmount.Text.Trim()) < 0)
                {
                    v.MsgBox("Invalid Display Amount....");
                    txtSchemeAmount.Focus();
                    txtSchemeAmount.SelectAll();
                    return;
                }
                // The net after scheme is lblNetAmt minus the scheme, and the adjustment is the
                // bill amount minus that net. For example, bill 1000, label 980 and scheme 30 give
                // a net of 950.00 and an adjustment of 50.00.
                double BillAmount = Convert.ToDouble(txtBillAmt.Text.Trim());
                double SchemeAmount = Convert.ToDouble(txtSchemeAmount.Text.Trim());
                double NetAmt = Convert.ToDouble(lblNetAmt.Content.ToString().Trim());
                txtTotalNetAmt.Text = string.Format("{0:0.00}", (NetAmt - SchemeAmount));
                txtAdjustmentAmt.Text = string.Format("{0:0.00}", (BillAmount - (NetAmt - SchemeAmount)));
                txtAdjustmentAmt.Focus();
                txtAdjustmentAmt.SelectAll();

            }
            catch (Exception ex)
            {
                Errorlog.WriteError("AddVendorScheme", "GetSchemeData", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
                txtAdjustmentAmt.Focus();
                txtAdjustmentAmt.SelectAll();
            }
        }

        /// <summary>
        /// Acts only on Return; other keys return before the wait cursor is set. It applies the
        /// same checks and formula as the adjustment GotFocus handler but does not move focus. The
        /// finally block restores the arrow cursor after early returns too.
        /// </summary>
        private void txtSchemeAmount_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                if (e.Key != System.Windows.Input.Key.Return) return;
                Cursor = System.Windows.Input.Cursors.Wait;
                if (!ClsGeneral.IsNumeric(txtBillAmt.Text.Trim()))
                {
                    v.MsgBox("Invalid Bill Amount....");
                    txtBillAmt.Focus();
                    txtBillAmt.SelectAll();
                    return;
                }
                if (Convert.ToDouble(txtBillAmt.Text.Trim()) < 0)
                {
                    v.MsgBox("Invalid Bill Amount....");
                    txtBillAmt.Focus();
                    txtBillAmt.SelectAll();
                    return;
                }
                if (!ClsGeneral.IsNumeric(txtSchemeAmount.Text.Trim()))
                {
                    // A blank or non-numeric scheme becomes 0.00, so the net total then equals
                    // lblNetAmt.
                    txtSchemeAmount.Text = "0.00";
                }
                if (Convert.ToDouble(txtSchemeAmount.Text.Trim()) < 0)
                {
                    v.MsgBox("Invalid Display Amount....");
                    txtSchemeAmount.Focus();
                    txtSchemeAmount.SelectAll();
                    return;
                }
                double BillAmount = Convert.ToDouble(txtBillAmt.Text.Trim());
                double SchemeAmount = Convert.ToDouble(txtSchemeAmount.Text.Trim());
                double NetAmt = Convert.ToDouble(lblNetAmt.Content.ToString().Trim());
                txtTotalNetAmt.Text = string.Format("{0:0.00}", (NetAmt - SchemeAmount));
                txtAdjustmentAmt.Text = string.Format("{0:0.00}", (BillAmount - (NetAmt - SchemeAmount)));
            }
            catch (Exception ex)
            {
                // On error focus returns to the bill amount, the first value the calculation
                // depends on.
                txtBillAmt.Focus();
                txtBillAmt.SelectAll();
                Errorlog.WriteError("AddVendorScheme", "txtSchemeAmount_KeyPress", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);

            }
            finally
            {
                Cursor = System.Windows.Input.Cursors.Arrow;
            }
        }
    }
}
