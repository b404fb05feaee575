/*
 * Loads a sales bill into the sales screen and handles item lookup, expiry entry and grid layout
 * for it. LoadDataInEditMode picks its path from PageOpenMode: a stored bill being edited (modes 2
 * and 4), a bill put on hold (mode 3), or a new sale otherwise, filling dtSales and binding it to
 * dgvRecords. In modes 3 and 4 each loaded line is then replayed through GetDrugInfo and
 * SplitBatchWithQty, with values read back from the grid's row containers, and stock on hand is
 * refreshed for that line's drug by a stored procedure. Every grid binding here is followed by
 * dgvWidthSetting, which hides and retitles columns and recomputes totals. Item search goes
 * through GetDrug, reached from the Search button, Enter in the SKU box and the advanced search
 * popup, and it needs the SKU box's Tag to hold a nonzero numeric drug ID.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TORLETOR.Controls;
using GARLADOR;
using GARLADOR.BLL;
using GlobalData;
using System.Xml.Serialization;
using System.Web.Services.Description;
using static GARLADOR.Validation;
using Xceed.Wpf.DataGrid;
namespace TORLETOR
{
    /// <summary>
    /// Interaction logic for SalesTransaction.xaml
    /// </summary>
    public partial class SalesTransaction : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Prepares a value to sit between single quotes in the SQL text built below by doubling
        /// each single quote, so O'NEIL becomes O''NEIL. A null value yields an empty string, so
        /// the query then compares against ''.
        /// </summary>
        private static string SqlText(string value)
        {
            if (value == null)
                return "";
            return value.Replace("'", "''");
        }

        /// <summary>
        /// Fills the screen for the mode set in PageOpenMode before the call. EditBillNo is read in
        /// modes 2 and 4 and HoldBillNo in mode 3, and nothing is loaded when that number is not a
        /// nonzero number. Any exception outside the per-row loops ends the method early after
        /// being logged and shown, so the resets and focus at the end are then skipped.
        /// </summary>
        void LoadDataInEditMode()
        {
            try
            {
                // Mode 2 shows a stored bill with delete, header and patient groups disabled.
                // Unlike modes 3 and 4, its lines are only displayed and not replayed through
                // GetDrugInfo and SplitBatchWithQty.
                if (PageOpenMode == 2)
                {
                    HomeScreenEnter(true);
            

                    if (GARLADOR.ClsGeneral.IsNonZeroNumeric(EditBillNo))
                    {
                        lblHeader.Content = "Edit Sales Payment Transaction".ToUpper();

                        btnDelete.IsEnabled = false;
                        grpHeaderInfo.IsEnabled = false;
                        grpPatientInfo.IsEnabled = false;

                        lblBillNo.Content = EditBillNo;
                        // Exchange is '1' for a line with negative Qty, marking it as a return.
                        // Total is Qty times MRP divided by Unit, with a null Unit counted as 1:
                        // Qty 10, MRP 50, Unit 10 gives 50. TaxableAmt is NetAmount less VATAmt
                        // and SCAmt: 112 less 10 less 2 gives 100. Deleted lines are left out, and
                        // RecordId keeps the entry order.
                        dtSales = DB.GetData("select case when convert(money,isnull(Qty,'0'))< 0 then '1' else 0 end as 'Exchange',DrugID,ItemNumber,ItemName,batch,boxNo,Expiry, Qty,isnull(Unit,'0') Unit,Qty SalesQty,MRP,convert(varchar(50),(convert(money,isnull(Qty,0))*convert(money,isnull(MRP,0)))/convert(money,isnull(unit,1))) as 'Total', Discount,ISNULL(DiscountAmt,'0') DiscountAmt, VAT,isnull(VATAmt,'0') VATAmt,isnull(SC,'0') SC,isnull(SCAmt,'0') ScAmt, convert(varchar(50),convert(money,isnull(NetAmount,0))) as 'NetAmt', convert(varchar(50),convert(money,isnull(NetAmount,0))-convert(money,isnull(VATAmt,0))-convert(money,isnull(ScAmt,0))) as 'TaxableAmt' from pos_posdetail where billno='" + SqlText(EditBillNo) + "' and isnull(isdeleted,0)=0 order by RecordId asc");
                        if (dtSales.Rows.Count > 0)
                        {
                            // The header row is looked up by recordid using the same number the
                            // lines were matched on by billno. The bill number shown to the user
                            // comes from this row's BillNo column, not from EditBillNo.
                            System.Data.DataTable dt = GARLADOR.BLL.DB.GetData("select CONVERT(varchar(20),CreatedDate,103) as 'Date',PatientID,PrescriberID,CustomerName,DoctorName,BillNo from pos_pos where recordid='" + SqlText(EditBillNo) + "'");
                            if (dt.Rows.Count > 0)
                            {
                                lblBillDate.Content = "Bill Date  :  " + dt.Rows[0]["Date"].ToString().Trim();
                                lblDisplayBillNo.Text = dt.Rows[0]["BillNo"].ToString().Trim();
                                txtPSearch.TextBox1.Text = dt.Rows[0]["CustomerName"].ToString().Trim().ToUpper();
                                // The patient ID goes into the search box's Tag, where later code
                                // reads the selected patient, and GetPatient runs only then. A
                                // name stored with a blank or zero ID is shown as text only.
                                if (GARLADOR.ClsGeneral.IsNonZeroNumeric( dt.Rows[0]["PatientID"].ToString().Trim()))
                                {
                                    txtPSearch.TextBox1.Tag = dt.Rows[0]["PatientID"].ToString().Trim();
                                    GetPatient();
                                }
                                txtPrescriberSearch.TextBox1.Text = dt.Rows[0]["DoctorName"].ToString().Trim().ToUpper();
                                if (GARLADOR.ClsGeneral.IsNonZeroNumeric( dt.Rows[0]["PrescriberID"].ToString().Trim()))
                                {
                                    txtPrescriberSearch.TextBox1.Tag = dt.Rows[0]["PrescriberID"].ToString().Trim();
                                }
                                // Marks the stored bill as in use. This runs only when the header
                                // row was found, and GetData is used to run the update with its
                                // result unread.
                                GARLADOR.BLL.DB.GetData("update POS_Pos set InUse=1 where recordid='" + SqlText(EditBillNo.Trim()) + "'");
                            }
                            // dgvWidthSetting follows every binding in this file, so column layout
                            // and totals match the rows just bound.
                            dgvRecords.ItemsSource = GARLADOR.ClsGeneral.modifyTable(dtSales, false).DefaultView; dgvWidthSetting();

    
                        }
                    }
                }
                else if (PageOpenMode == 3)
                {
                    HomeScreenEnter(true);
             
                    // Mode 3 restores a held bill with editing enabled. Its lines come from the
                    // on-hold detail table, and once they are shown the stored on-hold rows are
                    // deleted, so after loading the lines exist only in the grid and dtSales.
                    if (GARLADOR.ClsGeneral.IsNonZeroNumeric(HoldBillNo))
                    {
                        #region Sales On Hold Mode
                        lblHeader.Content = "Sales Transaction".ToUpper();

                        btnDelete.IsEnabled = true;
                        grpHeaderInfo.IsEnabled = true;
                        grpPatientInfo.IsEnabled = true;
                        lblBillNo.Content = HoldBillNo;
                        lblDisplayBillNo.Text =HoldBillNo;

                        // Same columns and arithmetic as the stored-bill query, but read from the
                        // on-hold detail table, which has no isdeleted filter.
                        dtSales = DB.GetData("select case when convert(money,isnull(Qty,'0'))< 0 then '1' else 0 end as 'Exchange',DrugID,ItemNumber,ItemName,batch,boxNo,Expiry, Qty,isnull(Unit,'0') Unit,Qty SalesQty,MRP,convert(varchar(50),(convert(money,isnull(Qty,0))*convert(money,isnull(MRP,0)))/convert(money,isnull(unit,1))) as 'Total', Discount,ISNULL(DiscountAmt,'0') DiscountAmt, VAT,isnull(VATAmt,'0') VATAmt,isnull(SC,'0') SC,isnull(SCAmt,'0') ScAmt, convert(varchar(50),convert(money,isnull(NetAmount,0))) as 'NetAmt', convert(varchar(50),convert(money,isnull(NetAmount,0))-convert(money,isnull(VATAmt,0))-convert(money,isnull(ScAmt,0))) as 'TaxableAmt' from POS_OnHoldBillDetail where billno='" + SqlText(HoldBillNo) + "' order by RecordId asc");
                        if (dtSales.Rows.Count > 0)
                        {
                            // Patient and prescriber are stored on every held line, so distinct
                            // collapses them to one row when all lines agree. Names come from left
                            // joins and are blank when there is no match. Only the first row is
                            // used.
                            System.Data.DataTable dt = GARLADOR.BLL.DB.GetData("select distinct PatientID,PrescriberID,isnull(pt.PName,'') CustomerName,isnull(pr.DoctorName,'') DoctorName from POS_OnHoldBillDetail  left outer join rx_patient pt on pt.recordid=POS_OnHoldBillDetail.PatientID left outer join rx_prescriber pr on pr.recordid=POS_OnHoldBillDetail.PrescriberID where billno='" + SqlText(HoldBillNo) + "'");
                            if (dt.Rows.Count > 0)
                            {
                                txtPSearch.TextBox1.Text = dt.Rows[0]["CustomerName"].ToString().Trim().ToUpper();
                                if (GARLADOR.ClsGeneral.IsNonZeroNumeric( dt.Rows[0]["PatientID"].ToString().Trim()))
                                {
                                    txtPSearch.TextBox1.Tag =  dt.Rows[0]["PatientID"].ToString().Trim().ToUpper();
                                    GetPatient();
                                }
                                txtPrescriberSearch.TextBox1.Text = dt.Rows[0]["DoctorName"].ToString().Trim().ToUpper();
                                if (GARLADOR.ClsGeneral.IsNonZeroNumeric( dt.Rows[0]["PrescriberID"].ToString().Trim()))
                                {
                                    txtPrescriberSearch.TextBox1.Tag = dt.Rows[0]["PrescriberID"].ToString().Trim().ToUpper();
                                }
                            }
                            dgvRecords.ItemsSource = GARLADOR.ClsGeneral.modifyTable(dtSales, false).DefaultView; dgvWidthSetting();

                            // The held inventory movements and held lines are deleted only after
                            // the grid is bound, so the lines the loop below replays are already
                            // on screen.
                            GARLADOR.BLL.DB.GetData("delete from RX_InventoryMgmt where IsOnHold='1' and RefRecordid='" + SqlText(HoldBillNo.Trim()) + "'");
                            GARLADOR.BLL.DB.GetData("delete from POS_OnHoldBillDetail where BillNo='" + SqlText(HoldBillNo.Trim()) + "'");
                            bool IsReturn = false;
                            int InvIndex = 0;
                            // Rows are read back through their grid containers, so each row is
                            // brought into view first to get one. InvIndex is the row's position
                            // in the grid, the index GetDrugInfo and SplitBatchWithQty take.
                            foreach (object item in dgvRecords.Items)
                            {
                                // BringItemIntoView followed by UpdateLayout forces the row to be
                                // realized so GetContainerFromItem can return it. A row that still
                                // has no container is skipped, and so is its stock refresh.
                                dgvRecords.BringItemIntoView(item);
                                dgvRecords.UpdateLayout();
                                InvIndex = dgvRecords.Items.IndexOf(item);
                                Xceed.Wpf.DataGrid.DataRow dr = dgvRecords.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;
                                try
                                {
                                    if (dr != null)
                                    {
                                        IsReturn = false;
                                        // Lines whose Qty is blank, zero or not numeric are not
                                        // replayed. A negative Qty flags the line as a return for
                                        // SplitBatchWithQty: -2 sets IsReturn, while 3 leaves it
                                        // false. IsReturn is reset on each row so a return does
                                        // not carry over to the next line.
                                        if (GARLADOR.ClsGeneral.IsNonZeroNumeric(dr.Cells["Qty"].Content.ToString().Trim()))
                                        {
                                            if (Convert.ToDouble(dr.Cells["Qty"].Content.ToString().Trim()) < 0)
                                                IsReturn = true;
                     
                                            // Only the held-bill path runs the discount lookup,
                                            // for this drug and the patient ID in txtPSearch's
                                            // Tag, and it runs before GetDrugInfo for the same
                                            // line.
                                            GetDiscountPercentage(dr.Cells["DrugID"].Content.ToString().Trim(), txtPSearch.TextBox1.Tag.ToString().Trim());
                                            GetDrugInfo(dr.Cells["DrugID"].Content.ToString().Trim(), dr.Cells["Batch"].Content.ToString().Trim(), dr.Cells["Expiry"].Content.ToString().Trim(), dr.Cells["MRP"].Content.ToString().Trim(), dr.Cells["Qty"].Content.ToString().Trim(), dr.Cells["Total"].Content.ToString().Trim(), dr.Cells["Discount"].Content.ToString().Trim(), dr.Cells["NetAmt"].Content.ToString().Trim(), InvIndex);
                                    
                                            // SplitBatchWithQty gets the same InvIndex as
                                            // GetDrugInfo, so both act on the same grid line.
                                            SplitBatchWithQty(dr.Cells["Qty"].Content.ToString().Trim(), InvIndex, IsReturn);
                                    
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A failure on one line is logged and shown. continue then
                                    // moves to the next line without the stock refresh for this
                                    // one, and the remaining lines are still processed.
                                    GARLADOR.BLL.Errorlog.WriteError("SalesTransaction", "LoadDataInEditMode", ex.Message, ex.StackTrace);
                                    GARLADOR.Validation.v.MsgBox(ex.Message);
                                    continue;
                                }

                                //update qty in hands
                                try
                                {
                                    // Runs the RXP_UpdateQTYInHand procedure with the line's
                                    // DrugID once per line, so a drug on several lines is
                                    // refreshed several times. Any error in this step is ignored
                                    // silently.
                                    if (dr != null && GARLADOR.ClsGeneral.IsNonZeroNumeric(dr.Cells["DrugID"].Content.ToString().Trim()))
                                    {
                                        GARLADOR.BLL.DB.GetData("RXP_UpdateQTYInHand", "@DrugID", dr.Cells["DrugID"].Content.ToString().Trim());
                                    }
                                }
                                catch { }
                                
                            }
                        }
                        
                        #endregion
                    }
                    
                }
                else if (PageOpenMode == 4)
                {
                    HomeScreenEnter(true);
             
                    // Mode 4 loads a stored bill as mode 2 does but with editing enabled. It then
                    // replays the lines as the held-bill path does, without the discount lookup
                    // and without deleting any stored rows.
                    if (GARLADOR.ClsGeneral.IsNonZeroNumeric(EditBillNo))
                    {
                        lblHeader.Content = "Edit Sales Transaction".ToUpper();

                        btnDelete.IsEnabled = true;
                        grpHeaderInfo.IsEnabled = true;
                        grpPatientInfo.IsEnabled = true;
                        lblBillNo.Content = EditBillNo;
                        dtSales = DB.GetData("select case when convert(money,isnull(Qty,'0'))< 0 then '1' else 0 end as 'Exchange',DrugID,ItemNumber,ItemName,batch,boxNo,Expiry, Qty,isnull(Unit,'0') Unit,Qty SalesQty,MRP,convert(varchar(50),(convert(money,isnull(Qty,0))*convert(money,isnull(MRP,0)))/convert(money,isnull(unit,1))) as 'Total', Discount,ISNULL(DiscountAmt,'0') DiscountAmt, VAT,isnull(VATAmt,'0') VATAmt,isnull(SC,'0') SC,isnull(SCAmt,'0') ScAmt, convert(varchar(50),convert(money,isnull(NetAmount,0))) as 'NetAmt', convert(varchar(50),convert(money,isnull(NetAmount,0))-convert(money,isnull(VATAmt,0))-convert(money,isnull(SCAmt,0))) as 'TaxableAmt' from pos_posdetail where billno='" + SqlText(EditBillNo) + "' and isnull(isdeleted,0)=0 order by RecordId asc");
                        if (dtSales.Rows.Count > 0)
                        {
                            System.Data.DataTable dt = GARLADOR.BLL.DB.GetData("select CONVERT(varchar(20),CreatedDate,103) as 'Date',PatientID,PrescriberID,CustomerName,DoctorName,BillNo from pos_pos where recordid='" + SqlText(EditBillNo) + "'");
                            if (dt.Rows.Count > 0)
                            {
                                lblBillDate.Content = "Bill Date  :  " + dt.Rows[0]["Date"].ToString().Trim();
                                lblDisplayBillNo.Text = dt.Rows[0]["BillNo"].ToString().Trim();
                                txtPSearch.TextBox1.Text = dt.Rows[0]["CustomerName"].ToString().Trim().ToUpper();
                                if (GARLADOR.ClsGeneral.IsNonZeroNumeric( dt.Rows[0]["PatientID"].ToString().Trim()))
                                {
                                    txtPSearch.TextBox1.Tag = dt.Rows[0]["PatientID"].ToString().Trim().ToUpper();
                                    GetPatient();
                                }
                                txtPrescriberSearch.TextBox1.Text = dt.Rows[0]["DoctorName"].ToString().Trim().ToUpper();
                                if (GARLADOR.ClsGeneral.IsNonZeroNumeric(dt.Rows[0]["PrescriberID"].ToString().Trim()))
                                {
                                    txtPrescriberSearch.TextBox1.Tag = dt.Rows[0]["PrescriberID"].ToString().Trim().ToUpper();
                                }
                                GARLADOR.BLL.DB.GetData("update POS_Pos set InUse=1 where recordid='" + SqlText(EditBillNo.Trim()) + "'");
                            }
                            dgvRecords.ItemsSource = GARLADOR.ClsGeneral.modifyTable(dtSales, false).DefaultView; dgvWidthSetting();

                            bool IsReturn = false;
                            int InvIndex = 0;
                            // Same replay as the held-bill loop: realize each row, skip blank,
                            // zero or non-numeric quantities, flag negative ones as returns, and
                            // refresh stock for each line's drug.
                            foreach (object item in dgvRecords.Items)
                            {
                                dgvRecords.BringItemIntoView(item);
                                dgvRecords.UpdateLayout();
                                InvIndex = dgvRecords.Items.IndexOf(item);
                                Xceed.Wpf.DataGrid.DataRow dr = dgvRecords.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;
                                try
                                {
                                    if (dr != null)
                                    {
                                        IsReturn = false;
                                        if (GARLADOR.ClsGeneral.IsNonZeroNumeric(dr.Cells["Qty"].Content.ToString().Trim()))
                                        {
                                            if (Convert.ToDouble(dr.Cells["Qty"].Content.ToString().Trim()) < 0)
                                                IsReturn = true;

                                            GetDrugInfo(dr.Cells["DrugID"].Content.ToString().Trim(), dr.Cells["Batch"].Content.ToString().Trim(), dr.Cells["Expiry"].Content.ToString().Trim(), dr.Cells["MRP"].Content.ToString().Trim(), dr.Cells["Qty"].Content.ToString().Trim(), dr.Cells["Total"].Content.ToString().Trim(), dr.Cells["Discount"].Content.ToString().Trim(), dr.Cells["NetAmt"].Content.ToString().Trim(), InvIndex);
                                    
                                            SplitBatchWithQty(dr.Cells["Qty"].Content.ToString().Trim(), InvIndex, IsReturn);
                                    
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    GARLADOR.BLL.Errorlog.WriteError("SalesTransaction", "LoadDataInEditMode", ex.Message, ex.StackTrace);
                                    GARLADOR.Validation.v.MsgBox(ex.Message);
                                    continue;
                                }

                                //update qty in hands
                                try
                                {
                                    if (dr != null && GARLADOR.ClsGeneral.IsNonZeroNumeric(dr.Cells["DrugID"].Content.ToString().Trim()))
                                    {
                                        GARLADOR.BLL.DB.GetData("RXP_UpdateQTYInHand", "@DrugID", dr.Cells["DrugID"].Content.ToString().Trim());
                                    }
                                }
                                catch { }
   
                            }
                        }
                    }
                }
                else
                {
                    // Any other mode is a new sale. Nothing is loaded and all groups are enabled.
                    lblHeader.Content = "Sales Transaction".ToUpper();

                    btnDelete.IsEnabled = true;
                    grpHeaderInfo.IsEnabled = true;
                    grpPatientInfo.IsEnabled = true;
         
                    HomeScreenEnter(true);
                }

                // These steps run for every mode after loading. They clear the entry fields and
                // recompute totals from whatever the grid now holds.
                ResetInfoField();
                ResetItemInsertField();
                GetTotalField();
                // Mode 4 is the only mode in which the return checkbox is locked.
                if (PageOpenMode == 4)
                {
                    chkReturnItem.IsEnabled = false;
                }
                else
                {
                    chkReturnItem.IsEnabled = true;
                }

                // Leaves focus in the SKU box with its text selected, so the next typed or scanned
                // code replaces it.
                txtItemSku.TextBox1.Focus();
                txtItemSku.TextBox1.SelectAll();
            }
            catch (Exception ex)
            {
                // The error is logged under this method's name and shown. The screen stays in
                // whatever state the failing step reached.
                GARLADOR.BLL.Errorlog.WriteError("SalesTransaction", "LoadDataInEditMode", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
        }


        /*Code for page Fuctions*/


        #region Validation
        #region Expiry 
        bool ExpiryValidation()
        {
            // Checks the two expiry boxes in order and stops at the first failure, showing a
            // message and selecting the bad box. The month must be a nonzero two-digit number from
            // 01 to 12. The year must be a nonzero two-digit number not before the current
            // two-digit year. A month before the current month needs a later year: if the current
            // month is 6, 04 with the current year fails and 04 with the next year passes. Any
            // exception is logged and counts as invalid.
            try
        {
            if (!GARLADOR.ClsGeneral.IsNonZeroNumeric(txtExpMonth.Text.Trim()))
            {
                GARLADOR.Validation.v.MsgBox("Invalid Expiry Month....");
                txtExpMonth.Focus();
                txtExpMonth.SelectAll();
                return false;
            }

            if (!(txtExpMonth.Text.Trim().Length == 2))
            {
                GARLADOR.Validation.v.MsgBox("Invalid Expiry Month....");
                txtExpMonth.Focus();
                txtExpMonth.SelectAll();
                return false;
            }
            if (Convert.ToInt32(txtExpMonth.Text.Trim()) > 12 || Convert.ToInt32(txtExpMonth.Text.Trim()) < 1)
            {
                GARLADOR.Validation.v.MsgBox("Invalid Expiry Month....");
                txtExpMonth.Focus();
                txtExpMonth.SelectAll();
                return false;
            }
            if (!GARLADOR.ClsGeneral.IsNonZeroNumeric(txtExpYear.Text.Trim()))
            {
                GARLADOR.Validation.v.MsgBox("Invalid Expiry Year....");
                txtExpYear.Focus();
                txtExpYear.SelectAll();
                return false;
            }

            if (!(txtExpYear.Text.Trim().Length == 2))
            {
                GARLADOR.Validation.v.MsgBox("Invalid Expiry Year....");
                txtExpYear.Focus();
                txtExpYear.SelectAll();
                return false;
            }

            // Years are compared as two-digit numbers, so only the last two digits of the current
            // year matter.
            if (Convert.ToInt32(txtExpYear.Text.Trim()) < Convert.ToInt32(DateTime.Now.ToString("yy").Trim()))
            {
                GARLADOR.Validation.v.MsgBox("Invalid Expiry Year....");
                txtExpYear.Focus();
                txtExpYear.SelectAll();
                return false;
            }
            if (Convert.ToInt32(txtExpMonth.Text.Trim()) < DateTime.Now.Month)
            {
                if (!(Convert.ToInt32(txtExpYear.Text.Trim()) > Convert.ToInt32(DateTime.Now.ToString("yy"))))
                {
                    GARLADOR.Validation.v.MsgBox("Invalid Expiry Year....");
                    txtExpYear.Focus();
                    txtExpYear.SelectAll();
                    return false;
                }
            }
            return true;
        }
        catch (Exception ex)
        {
            GARLADOR.BLL.Errorlog.WriteError("SalesTransation", "ExpiryValidation", ex.Message, ex.StackTrace);
            return false;
        }
        }
        /// <summary>
        /// Fills the boxes with the current month and two-digit year. The month is written without
        /// padding, so months 1 to 9 come out as one digit.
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
                GARLADOR.BLL.Errorlog.WriteError("SalesTransation", "ExpiryValidation", ex.Message, ex.StackTrace);
            }
        }
        /// <summary>
        /// Joins month and year as MM/YY, the form SetEditExpiry splits apart.
        /// </summary>
        private string GetExpiryData()
        {
            try
            {
                return txtExpMonth.Text.Trim() + "/" + txtExpYear.Text.Trim();
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("SalesTransation", "ExpiryValidation", ex.Message, ex.StackTrace);
            return "12/20";
            }
        }
        /// <summary>
        /// Splits a stored MM/YY expiry back into the two boxes, and blank text falls back to
        /// defaultExpiry. Text without a slash first puts the whole text in the month box, then
        /// fails on the year and leaves the year box unchanged. A null argument fails on Trim. Both
        /// failures are only logged.
        /// </summary>
        private void SetEditExpiry(string ExpDate)
        {
            try
            {
                ExpDate = ExpDate.Trim();
                if (ExpDate == "")
                {
                    defaultExpiry();
                    return;
                }
                string[] ExpArray = ExpDate.Split('/');
                txtExpMonth.Text = ExpArray[0].Trim();
                txtExpYear.Text = ExpArray[1].Trim();
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("SalesTransation", "ExpiryValidation", ex.Message, ex.StackTrace);
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Binds an empty grid with the full column set. The where 1=2 filter returns no rows but
        /// keeps the named columns, all blank strings except Exchange, which starts as '0', so
        /// dgvWidthSetting finds the columns it sets.
        /// </summary>
        void InitializeInv()
        {
            try
            {
                dtSales = DB.GetData("select '0' Exchange,'' DrugID,''  ItemNumber,'' ItemName,'' as 'Batch','' as 'BoxNo', '' as 'Expiry','' as 'Qty','' as 'Unit','' as 'SalesQty','' as 'MRP', '' as 'Total','' as 'Discount','' as 'DiscountAmt','' as 'VAT','' as 'VATAmt', '' as 'SC','' as 'ScAmt','' as 'TaxableAmt','' as 'NetAmt' from RX_InventoryMgmt  where 1=2");
                dgvRecords.ItemsSource = GARLADOR.ClsGeneral.modifyTable(dtSales, false).DefaultView; dgvWidthSetting();
            }
            catch(Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("SalesTransaction", "InitializeInv", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
        }
        /*Code for dgv Fuctions*/


        void dgvWidthSetting()
        {
            // Hides DrugID, Unit, BoxNo, VAT, VATAmt, SC, ScAmt and TaxableAmt, and retitles
            // ItemNumber, Discount, DiscountAmt, Total and Select. Exchange and SalesQty are
            // checked for null first, while every other name is assumed present. A missing one
            // throws, which skips the remaining settings and the totals, and the error is only
            // logged.
            try
            {

                if (dgvRecords.Columns["Exchange"]!=null)
                    dgvRecords.Columns["Exchange"].Visible = false;
                dgvRecords.Columns["DrugID"].Visible = false;
                dgvRecords.Columns["Select"].Title = "";
                dgvRecords.Columns["ItemNumber"].Title = "ItemNo";
                dgvRecords.Columns["Unit"].Visible = false;
                dgvRecords.Columns["SC"].Visible = false;
                dgvRecords.Columns["BoxNo"].Visible = false;
                if (dgvRecords.Columns["SalesQty"] != null) dgvRecords.Columns["SalesQty"].Visible = false;
                dgvRecords.Columns["Discount"].Title = "Dis %";
                dgvRecords.Columns["DiscountAmt"].Title = "DisAmt";
                dgvRecords.Columns["VAT"].Visible = false;
                dgvRecords.Columns["VATAmt"].Visible = false;
                dgvRecords.Columns["SC"].Visible = false;
                dgvRecords.Columns["ScAmt"].Visible = false;
                dgvRecords.Columns["Total"].Title = "TotalAmt";
                dgvRecords.Columns["TaxableAmt"].Visible = false;
                // gridsetting receives the numeric column names and the Select column name.
                // GetTotalField follows, so totals are recomputed after every binding.
                GARLADOR.ClsGeneral.gridsetting(dgvRecords, "Qty,MRP,Discount,VAT,NetAmt,Total,DiscountAmt,TaxableAmt", "Select");
                GetTotalField();
            }
            catch (Exception exp)
            {
                GARLADOR.BLL.Errorlog.WriteError("SalesTransaction", "dgvWidthSetting", exp.Message, exp.StackTrace);
            }
        }
  
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            GetDrug();
        }
        /// <summary>
        /// Searches batches only when the SKU box holds both a nonzero numeric drug ID in its Tag
        /// and non-blank text. The ID and upper-cased name are copied to GlobalVariables before
        /// GetDrugFromBatch is called with an empty second argument. Otherwise focus returns to the
        /// SKU box. A null Tag throws, which lands in the catch and shows a generic invalid-input
        /// message.
        /// </summary>
        private void GetDrug()
        {
            try
            {
                if (GARLADOR.ClsGeneral.IsNonZeroNumeric(txtItemSku.TextBox1.Tag.ToString().Trim())
                    && txtItemSku.TextBox1.Text.Trim()!="")
                {
                    GlobalVariables.DrugRID = txtItemSku.TextBox1.Tag.ToString().Trim();
                    GlobalVariables.DrugName = txtItemSku.TextBox1.Text.ToUpper().Trim();
                    GetDrugFromBatch(txtItemSku.TextBox1.Tag.ToString().Trim(), "");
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

                GARLADOR.BLL.Errorlog.WriteError("SalesTransaction", "GetDrug", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox("Invalid Input..!!");
            }
        }

        // Enter picks the item as the Search button does; the search box leaves Enter to the screen.
        private void txtItemSku_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
                GetDrug();
        }

        // Enter in quantity, MRP or discount applies all three to the line in txtQty.Tag.
        private void txtQty_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key != System.Windows.Input.Key.Return)
                return;
            CalculateAmount();
            // Amounts are recalculated before the line is updated. Convert.ToInt32 turns a null
            // Tag into 0 and throws on text that is not a whole number.
            UpdateItemToList(txtQty.Text.Trim(), Convert.ToInt32(txtQty.Tag));
        }

        /// <summary>
        /// Opens the advanced item search marked as opened from a sale and reads its selection once
        /// BackGroundPopup returns. The drug ID and name are copied into the SKU box and GetDrug
        /// runs only when both are non-blank. Otherwise the SKU box regains focus.
        /// </summary>
        private void chkAdvancedSearch_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                TORLETOR.PopUp.AdvancedItemSearch popUp = new TORLETOR.PopUp.AdvancedItemSearch();
                popUp.OpenedFrom = "sale";
                GARLADOR.ClsGeneral.BackGroundPopup(popUp);
                if (popUp.SelectdDrugID.Trim() != "" && popUp.SelectdDrugName.Trim() != "")
                {
                    txtItemSku.TextBox1.Tag = popUp.SelectdDrugID.Trim();
                    txtItemSku.TextBox1.Text = popUp.SelectdDrugName.Trim();
                    GetDrug();
                }
                else
                {
                    txtItemSku.TextBox1.Focus();
                    txtItemSku.TextBox1.SelectAll();
                }
            }
            catch (Exception ex)
            {
                GARLADOR.BLL.Errorlog.WriteError("SalesTransaction", "chkAdvancedSearch_Click", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
        }
    }
}
