/*
 * Finds purchase bills, purchase challans and returns by bill or challan number, by supplier and
 * dates, or by dates alone. It lists them in an Xceed grid with a running total and opens the
 * checked one for editing, for item detail, or as a Crystal Reports statement to preview or
 * export. Loading fills the type combo and runs GetInventoryData, which builds one SQL statement
 * from the filters, binds the result and calls dgvWidthSetting. That method queues DoRow2 once per
 * row at idle priority; each call formats its row and adds to the shared Total.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GARLADOR;
using GARLADOR.BLL;
using TORLETOR.PopUp;
using TORLETOR.POS.POSReports;
using Xceed.Wpf.DataGrid;
using CrystalDecisions.CrystalReports.Engine;

namespace TORLETOR
{
    /// <summary>
    /// Interaction logic for EditPurchaseTransaction.xaml
    /// </summary>
    public partial class EditPurchaseTransaction : UserControl
    {
        /// <summary>
        /// Running sum of the Bill Amount column for the current result. dgvWidthSetting resets it
        /// to zero and each queued DoRow2 call adds one row, so until the last queued call has run
        /// it holds only part of the sum.
        /// </summary>
        double Total = 0;
        public EditPurchaseTransaction()
        {
            // Rights are looked up under key "16". FullAccess and ReadOnly both open the screen,
            // so read-only users still reach the Edit button, which checks key "53" on its own.
            string rights = ClsGeneral.GetUserRights("16");
            if (rights == "FullAccess" || rights == "ReadOnly")
            {
                // Tag becomes true only on this path. When access is refused, Tag keeps its
                // default and InitializeComponent is skipped, so none of the controls declared in
                // XAML are created.
                this.Tag = true;
                InitializeComponent();
                
            }
            else
            {
                // After the message the constructor simply returns; the control is still
                // constructed, empty, and nothing here removes it from whatever hosts it.
                GARLADOR.Validation.v.MsgBox("You are not Authorized. \n\r Please contact your Administrator...");
                return;
            }
            
        }     

        /// <summary>
        /// Binds cmbtType to the distinct transaction codes found in RX_InventoryMgmt, limited to
        /// four codes, with a "Select" entry in front. The code column is selected twice, once as
        /// the value and once as the display text, so the list shows the raw codes.
        /// </summary>
        private void FillcmbtType()
        {
            try
            {
                DataTable dtData = null;
                dtData = new DataTable();
                // Only codes that actually occur in the table are listed, so a code in the IN list
                // with no stored rows does not appear in the combo.
                dtData = DB.GetData("Select distinct tType,tType as 'TransactionType' from RX_InventoryMgmt where tType in ('BER','PR','PB','PC')");
                // On an empty or null result the combo gets no items. Its Text is then empty
                // rather than "Select", so GetInventoryData takes the single-type branches with an
                // empty code, and the supplier and date searches match only rows whose tType is
                // empty.
                if (dtData != null && dtData.Rows.Count > 0)
                {
                    // The placeholder goes in at index 0 with value "0" and text "Select".
                    // GetInventoryData compares the combo's text with "Select" to mean every type,
                    // so this caption is what turns the type filter off.
                    System.Data.DataRow dr = dtData.NewRow();
                    dtData.Rows.InsertAt(dr, 0);
                    dtData.Rows[0]["tType"] = "0";
                    dtData.Rows[0]["TransactionType"] = "Select";
                    // AcceptChanges commits the inserted row so the bound table carries no pending
                    // changes.
                    dtData.AcceptChanges();
                    cmbtType.ItemsSource = dtData.DefaultView;
                    cmbtType.DisplayMemberPath = "TransactionType";
                    cmbtType.SelectedValuePath = "tType";
                    cmbtType.SelectedIndex = 0;
                }

            }
            catch (Exception ex)
            {
                // A failure is shown and logged; the combo keeps whatever it was bound to before.
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("EditPurchaseInventory", "FillcmbtType", ex.Message, ex.StackTrace);
            }
        }
        /// <summary>
        /// Printer chosen in the print dialog, kept for the life of this control so later direct
        /// prints skip the dialog. Empty means none has been chosen yet; a cancelled dialog leaves
        /// it empty.
        /// </summary>
        private string PrinterName = "";
        private void EditPurchaseInventory_Load(object sender, RoutedEventArgs e)
        {
            // Both pickers start on the application's current date, so the first search covers
            // that one day.
            dtpFrom.SelectedDate = GlobalData.GlobalVariables.CurrentDate;
            dtpTo.SelectedDate = GlobalData.GlobalVariables.CurrentDate;
            // The inner text box is widened to the lookup control's width. GetInventoryData later
            // reads the chosen supplier's id from TextBox1.Tag, not from the typed text.
            txtSupplier.TextBox1.Width = txtSupplier.Width;
            txtSupplier.Query = GlobalData.GlobalVariables.SupplierQuery;
            // Columns the supplier lookup searches as the user types.
            txtSupplier.SearchingMember = "VendorAccNo,VendorName,ContactPerson1,ContactPerson2,Address,Telephone";
            lblTotal.Content = "";
            // The combo must be filled before GetInventoryData runs, because that method reads the
            // combo's text to decide the type filter.
            FillcmbtType();
            // SelectedIndex is set again here because FillcmbtType sets it only when rows came
            // back; with the placeholder chosen the first search runs with no type filter.
            cmbtType.SelectedIndex = 0;
            // Runs the first search at once, so the grid opens listing the current day's
            // transactions.
            GetInventoryData();
            dtpFrom.Focus();
        }

        /// <summary>
        /// Reruns the search with whatever the filters now hold; no earlier result is kept.
        /// </summary>
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            GetInventoryData();

        }

        /// <summary>
        /// Builds one SQL statement from the filters and binds the result. A typed bill number wins
        /// over everything else; otherwise a chosen supplier is combined with the date range;
        /// otherwise the date range alone applies. Within each mode the combo picks challans only
        /// (PC), bills of one code only, or, on "Select", both halves joined by UNION ALL.
        /// </summary>
        private void GetInventoryData()
        {
            try
            {
                // Query ends up holding exactly one of nine statements; AddQUery holds an IN list
                // for the tType filter.
                string Query = "";
                string AddQUery = "";
                // Only the supplier and date-only "Select" branches read AddQUery, and those run
                // when the combo shows "Select", so there it is always the four-code list.
                if (cmbtType.Text.Trim().ToLower() != "Select".ToLower())
                {
                    // Single quotes are doubled before the text is placed in SQL, as is done with
                    // every typed or cell value in this file.
                    AddQUery = "('" + cmbtType.Text.Trim().Replace("'", "''") + "')";
                }
                else
                {
                    AddQUery = "('PB','PR','BER','PC')";
                }

                // A typed number overrides the supplier and date filters entirely. For example,
                // number 1234 with a supplier chosen and a one-day range still lists every challan
                // or bill numbered 1234, whatever its supplier or date.
                if (txtBillNo.Text.Trim() != "")
                {
                    // On "Select" both halves are searched: challans matched on ChallanNo and
                    // bills matched on POBillNo, so one number can bring back a challan and a bill
                    // together.
                    if (cmbtType.Text.Trim().ToLower() == "Select".Trim().ToLower())
                    {
                       

                        // Innermost, abc groups the movement rows of one bill and sums NetAmt,
                        // treating null as zero. aaa then takes the date of the first row with the
                        // same BillNo and adds the supplier name. The outer level numbers rows
                        // newest first as SNo and derives BillAmt: PB takes BillAmt from
                        // Rx_VendorScheme, PR and BER take NetAmt negated, anything else keeps
                        // NetAmt. Example: a PR summing 250 shows BillAmt -250.
                        Query = " Select row_number() over(order by convert(datetime,date) desc) as 'SNo',mno.*,case ISNULL(mno.tType,'') when 'PB' then vs.BillAmt "
                       + " when 'PR' then 0-convert(money,isnull(mno.NetAmt,'0'))  when 'BER' then 0-convert(money,isnull(mno.NetAmt,'0')) else mno.NetAmt end as 'BillAmt' from("
                       + " Select  ve.VendorName Supplier,aaa.* from(  Select  (Select top 1 ChallanDate from rx_inventorymgmt "
                       + " where BillNo=abc.BillNo) as 'Date',  VendorID,ChallanNo as 'Bill#', BillNo,'PC' tType,NetAmt,convert(varchar(20),ChallanUsed) ChallanUsed,isnull(POBillNo,'') as 'UsedBill' from ( "
                       + " Select tType,POBillNo,VendorID,ChallanType,BillNo,ChallanNo,ChallanUsed, sum(convert(money,isnull(NetAmt,'0.00'))) as 'NetAmt'  "
                       + " from rx_inventorymgmt  "
                       + " where ChallanNo='" + txtBillNo.Text.Trim().Replace("'", "''") + "' "
                       + " group by tType,ChallanNo,BillNo,ChallanUsed,ChallanType, VendorID,POBillNo )abc "
                       + " )aaa left outer join RX_Vendor ve on ve.RecordID=aaa.VendorID "
                       + " union all "
                       + " Select ve.VendorName Supplier,aaa.*,'0' as 'ChallanUsed', '' as 'UsedBill' "
                       + " from( "
                       + " Select  (Select top 1 BillDate  from rx_inventorymgmt "
                       + " where BillNo=abc.BillNo) as 'Date',VendorID,POBillNo as 'Bill#',BillNo,tType,NetAmt from "
                       + " ( "
                       + " Select InventoryType,tType, POBillNo,VendorID,BillNo,  sum(convert(money,isnull(NetAmt,'0.00'))) as 'NetAmt'  from rx_inventorymgmt  "
                       + " where POBillNo='" + txtBillNo.Text.Trim().Replace("'", "''") + "' "
                       + " group by BillNo,VendorID,POBillNo,InventoryType,tType  "
                       + " )abc   "
                       + " )aaa left outer join RX_Vendor ve on ve.RecordID=aaa.VendorID )mno left outer join Rx_VendorScheme vs on vs.BillNo = mno.BillNo order by convert(datetime,date) desc";
                    }
                    else if (cmbtType.Text.Trim().ToLower() == "PC".Trim().ToLower())
                    {
                        // Challan half only. Each row is labelled 'PC' whatever tType it was
                        // stored with, shows ChallanNo as Bill#, carries ChallanUsed as text for
                        // DoRow2 to turn into Y or N, and shows the bill it was used in (POBillNo)
                        // as UsedBill.
                        Query = "Select row_number() over(order by convert(datetime,date) desc) as 'SNo',mno.*,case ISNULL(mno.tType,'') when 'PB' then vs.BillAmt "
                        + " when 'PR' then 0-convert(money,isnull(mno.NetAmt,'0'))  when 'BER' then 0-convert(money,isnull(mno.NetAmt,'0')) else mno.NetAmt end as 'BillAmt' from ("
                        + " Select  ve.VendorName Supplier,aaa.* from(  Select  (Select top 1 ChallanDate from rx_inventorymgmt "
                        + " where BillNo=abc.BillNo) as 'Date',  VendorID,ChallanNo as 'Bill#', BillNo,'PC' tType,NetAmt,convert(varchar(20),ChallanUsed) ChallanUsed,isnull(POBillNo,'') as 'UsedBill' from ( "
                        + " Select tType,POBillNo,VendorID,ChallanType,BillNo,ChallanNo,ChallanUsed, sum(convert(money,isnull(NetAmt,'0.00'))) as 'NetAmt'  "
                        + " from rx_inventorymgmt where ChallanNo='" + txtBillNo.Text.Trim().Replace("'", "''") + "' "
                        + " group by tType,ChallanNo,BillNo,ChallanUsed,ChallanType, VendorID,POBillNo )abc "
                        + " )aaa left outer join RX_Vendor ve on ve.RecordID=aaa.VendorID ) mno left outer join Rx_VendorScheme vs on vs.BillNo = mno.BillNo order by convert(datetime,date) desc ";
                    }
                    else
                    {
                        // Bill half only, matched on POBillNo alone: the chosen type is not part
                        // of this statement, so any type stored under that number is listed. This
                        // is also how codes outside the combo's four, such as PA, can reach the
                        // grid.
                        Query = "Select row_number() over(order by convert(datetime,date) desc) as 'SNo',mno.*,case ISNULL(mno.tType,'') when 'PB' then vs.BillAmt "
                        + " when 'PR' then 0-convert(money,isnull(mno.NetAmt,'0'))  when 'BER' then 0-convert(money,isnull(mno.NetAmt,'0')) else mno.NetAmt end as 'BillAmt' from ("
                        + " Select ve.VendorName Supplier,aaa.*,'0' as 'ChallanUsed','' as 'UsedBill'  "
                        + " from(  Select  (Select top 1 BillDate from rx_inventorymgmt where BillNo=abc.BillNo) "
                        + " as 'Date',VendorID,POBillNo as 'Bill#',BillNo,tType,NetAmt from "
                        + " (Select InventoryType,tType, POBillNo,VendorID,BillNo,sum(convert(money,isnull(NetAmt,'0.00'))) as 'NetAmt' "
                        + " from rx_inventorymgmt "
                        + " where POBillNo='" + txtBillNo.Text.Trim().Replace("'", "''") + "' "
                        + " group by BillNo,VendorID,POBillNo,InventoryType,tType)abc  "
                        + " )aaa left outer join RX_Vendor ve on ve.RecordID=aaa.VendorID )mno left outer join Rx_VendorScheme vs on vs.BillNo = mno.BillNo order by convert(datetime,date) desc";
                    
                    }
                }
                else if (txtSupplier.TextBox1.Text.Trim() != "" && txtSupplier.TextBox1.Tag.ToString().Trim() != "" && txtSupplier.TextBox1.Tag.ToString().Trim() != "0")
                {

                    // Supplier mode needs typed text and a Tag that is neither blank nor "0". Tag
                    // is read with ToString, so typed text with a null Tag throws and the catch
                    // below handles it. Dates still apply here: challans by ChallanDate, bills by
                    // BillDate.
                    if (cmbtType.Text.Trim().ToLower() == "Select".ToLower())
                    {

                        // Each date column is cut to its day with style 101 (mm/dd/yyyy) before
                        // the BETWEEN, so both ends are whole days. Example: From and To on the
                        // same day still match a row stamped at 18:30 that day, because the time
                        // part is dropped first.
                        Query = "Select row_number() over(order by convert(datetime,date) desc) as 'SNo',mno.*,case ISNULL(mno.tType,'') when 'PB' then vs.BillAmt "
                       + " when 'PR' then 0-convert(money,isnull(mno.NetAmt,'0'))  when 'BER' then 0-convert(money,isnull(mno.NetAmt,'0')) else mno.NetAmt end as 'BillAmt' from("
                       + " Select  ve.VendorName Supplier,aaa.* from(  Select  (Select top 1 ChallanDate from rx_inventorymgmt "
                       + " where BillNo=abc.BillNo) as 'Date',  VendorID,ChallanNo as 'Bill#', BillNo,'PC' tType,NetAmt, ChallanUsed,isnull(POBillNo,'') as 'UsedBill' from ( "
                       + " Select tType,POBillNo,VendorID,ChallanType,BillNo,ChallanNo,convert(varchar(20),ChallanUsed) ChallanUsed, sum(convert(money,isnull(NetAmt,'0.00'))) as 'NetAmt'  "
                       + " from rx_inventorymgmt  "
                       + " where VendorID='" + txtSupplier.TextBox1.Tag.ToString().Trim().Replace("'", "''") + "' "
                       + " and (convert(datetime,convert(varchar(20),ChallanDate,101)) between convert(datetime,'" + dtpFrom.SelectedDate.Value.ToString("MM/dd/yyyy") + "') and convert(datetime,'" + dtpTo.SelectedDate.Value.ToString("MM/dd/yyyy") + "'))  "
                       + " group by tType,ChallanNo,BillNo,ChallanUsed,ChallanType,VendorID,POBillNo )abc "
                       + " )aaa left outer join RX_Vendor ve on ve.RecordID=aaa.VendorID "
                       + " union all "
                       + " Select ve.VendorName Supplier,aaa.*,'0' as 'ChallanUsed', '' as 'UsedBill' "
                       + " from( "
                       + " Select  (Select top 1 BillDate  from rx_inventorymgmt "
                       + " where BillNo=abc.BillNo) as 'Date',VendorID,POBillNo as 'Bill#',BillNo,tType,NetAmt from "
                       + " ( "
                       + " Select InventoryType,tType, POBillNo,VendorID,BillNo,  sum(convert(money,isnull(NetAmt,'0.00'))) as 'NetAmt'  from rx_inventorymgmt  "
                       + " where VendorID='" + txtSupplier.TextBox1.Tag.ToString().Trim().Replace("'", "''") + "' and tType in " + AddQUery + " "
                       + " and (convert(datetime,convert(varchar(20),BillDate,101))  between convert(datetime,'" + dtpFrom.SelectedDate.Value.ToString("MM/dd/yyyy") + "') and convert(datetime,'" + dtpTo.SelectedDate.Value.ToString("MM/dd/yyyy") + "'))  "
                       + " group by BillNo,VendorID,POBillNo,InventoryType,tType  "
                       + " )abc   "
                       + " )aaa left outer join RX_Vendor ve on ve.RecordID=aaa.VendorID )mno left outer join Rx_VendorScheme vs on vs.BillNo = mno.BillNo order by convert(datetime,date) desc";
                    }
                    else if (cmbtType.Text.Trim().ToLower() == "PC".ToLower())
                    {
                        // PC with a supplier: only that supplier's challans whose ChallanDate lies
                        // in the range.
                        Query = "Select row_number() over(order by convert(datetime,date) desc) as 'SNo',mno.*,case ISNULL(mno.tType,'') when 'PB' then vs.BillAmt "
                        + " when 'PR' then 0-convert(money,isnull(mno.NetAmt,'0'))  when 'BER' then 0-convert(money,isnull(mno.NetAmt,'0')) else mno.NetAmt end as 'BillAmt' from("
                        + " Select  ve.VendorName Supplier,aaa.* from( Select  (Select top 1 ChallanDate from rx_inventorymgmt "
                        + " where BillNo=abc.BillNo) as 'Date',  VendorID,ChallanNo as 'Bill#',BillNo,'PC' tType,NetAmt, ChallanUsed,isnull(POBillNo,'') as 'UsedBill' from ( "
                        + " Select tType,POBillNo,VendorID,ChallanType,BillNo,ChallanNo,convert(varchar(20),ChallanUsed) ChallanUsed, sum(convert(money,isnull(NetAmt,'0.00'))) as 'NetAmt'  "
                        + " from rx_inventorymgmt  "
                        + " where VendorID='" + txtSupplier.TextBox1.Tag.ToString().Replace("'", "''") + "' "
                        + " and convert(datetime,convert(varchar(20),ChallanDate,101)) between convert(datetime,'" + dtpFrom.SelectedDate.Value.ToString("MM/dd/yyyy") + "') and convert(datetime,'" + dtpTo.SelectedDate.Value.ToString("MM/dd/yyyy") + "')  "
                        + " group by tType,ChallanNo,BillNo,ChallanUsed,ChallanType,VendorID,POBillNo )abc "
                        + " )aaa left outer join RX_Vendor ve on ve.RecordID=aaa.VendorID )mno left outer join Rx_VendorScheme vs on vs.BillNo = mno.BillNo order by convert(datetime,date) desc";
                    }
                    else
                    {
                        // Any other single code with a supplier: bills of that code only, filtered
                        // on BillDate, with no challan half.
                        Query = "Select row_number() over(order by convert(datetime,date) desc) as 'SNo',mno.*,case ISNULL(mno.tType,'') when 'PB' then vs.BillAmt "
                        + " when 'PR' then 0-convert(money,isnull(mno.NetAmt,'0'))  when 'BER' then 0-convert(money,isnull(mno.NetAmt,'0')) else mno.NetAmt end as 'BillAmt' "
                        + " from( Select ve.VendorName Supplier,aaa.*,'0' as 'ChallanUsed','' as 'UsedBill'  "
                        + " from(  Select  (Select top 1 BillDate  from rx_inventorymgmt where BillNo=abc.BillNo) as 'Date',VendorID,POBillNo as 'Bill#',BillNo,tType,NetAmt from "
                        + " ( Select InventoryType,tType, POBillNo,VendorID,BillNo,  sum(convert(money,isnull(NetAmt,'0.00'))) as 'NetAmt'  from rx_inventorymgmt  "
                        + " where VendorID='" + txtSupplier.TextBox1.Tag.ToString().Replace("'", "''") + "' and tType in ('" + cmbtType.Text.Trim().Replace("'", "''") + "') and convert(datetime,convert(varchar(20),BillDate,101))  between convert(datetime,'" + dtpFrom.SelectedDate.Value.ToString("MM/dd/yyyy") + "') and convert(datetime,'" + dtpTo.SelectedDate.Value.ToString("MM/dd/yyyy") + "') group by BillNo,VendorID,POBillNo,InventoryType,tType  )abc  "
                        + " ) aaa left outer join RX_Vendor ve on ve.RecordID=aaa.VendorID )mno left outer join Rx_VendorScheme vs on vs.BillNo = mno.BillNo order by convert(datetime,date) desc ";
                    }
                }
                else
                {
                    // No bill number and no usable supplier: only the date range and the type
                    // narrow the list.
                    if (cmbtType.Text.Trim().ToLower() == "Select".ToLower())
                    {
                        // UNION ALL pairs columns by position, so both halves must produce the
                        // same columns in the same order. The bill half makes up for its missing
                        // challan columns with the constants '0' for ChallanUsed and '' for
                        // UsedBill; adding a column to one half means adding it to the other.
                        Query = "Select row_number() over(order by convert(datetime,date) desc) as 'SNo',mno.*,case ISNULL(mno.tType,'') when 'PB' then vs.BillAmt "
                       + " when 'PR' then 0-convert(money,isnull(mno.NetAmt,'0'))  when 'BER' then 0-convert(money,isnull(mno.NetAmt,'0')) else mno.NetAmt end as 'BillAmt' from("
                       + " Select  ve.VendorName Supplier,aaa.* from(  Select  (Select top 1 ChallanDate from rx_inventorymgmt "
                       + " where BillNo=abc.BillNo) as 'Date',  VendorID,ChallanNo as 'Bill#', BillNo,'PC' tType,NetAmt,convert(varchar(20),ChallanUsed) ChallanUsed,isnull(POBillNo,'') as 'UsedBill' from ( "
                       + " Select tType,POBillNo,VendorID,ChallanType,BillNo,ChallanNo,ChallanUsed, sum(convert(money,isnull(NetAmt,'0.00'))) as 'NetAmt'  "
                       + " from rx_inventorymgmt   "
                       + " where (convert(datetime,convert(varchar(20),ChallanDate,101)) between convert(datetime,'" + dtpFrom.SelectedDate.Value.ToString("MM/dd/yyyy") + "') and convert(datetime,'" + dtpTo.SelectedDate.Value.ToString("MM/dd/yyyy") + "'))  "
                       + " group by tType,ChallanNo,BillNo,ChallanUsed,ChallanType,VendorID,POBillNo )abc "
                       + " )aaa left outer join RX_Vendor ve on ve.RecordID=aaa.VendorID "
                       + " union all "
                       + " Select ve.VendorName Supplier,aaa.*,'0' as 'ChallanUsed', '' as 'UsedBill' "
                       + " from( "
                       + " Select  (Select top 1 BillDate  from rx_inventorymgmt "
                       + " where BillNo=abc.BillNo) as 'Date',VendorID,POBillNo as 'Bill#',BillNo,tType,NetAmt from "
                       + " ( "
                       + " Select InventoryType,tType, POBillNo,VendorID,BillNo,  sum(convert(money,isnull(NetAmt,'0.00'))) as 'NetAmt'  from rx_inventorymgmt  "
                       + " where  tType in " + AddQUery + " "
                       + " and (convert(datetime,convert(varchar(20),BillDate,101))  between convert(datetime,'" + dtpFrom.SelectedDate.Value.ToString("MM/dd/yyyy") + "') and convert(datetime,'" + dtpTo.SelectedDate.Value.ToString("MM/dd/yyyy") + "'))  "
                       + " group by BillNo,VendorID,POBillNo,InventoryType,tType  "
                       + " )abc   "
                       + " )aaa left outer join RX_Vendor ve on ve.RecordID=aaa.VendorID )mno left outer join Rx_VendorScheme vs on vs.BillNo = mno.BillNo order by convert(datetime,date) desc";
                    }
                    else if (cmbtType.Text.Trim().ToLower() == "PC".Trim().ToLower())
                    {
                        // All challans whose ChallanDate lies in the range, from every supplier.
                        Query = "Select row_number() over(order by convert(datetime,date) desc) as 'SNo',mno.*,case ISNULL(mno.tType,'') when 'PB' then vs.BillAmt "
                        + " when 'PR' then 0-convert(money,isnull(mno.NetAmt,'0'))  when 'BER' then 0-convert(money,isnull(mno.NetAmt,'0')) else mno.NetAmt end as 'BillAmt' from ("
                        + " Select  ve.VendorName Supplier,aaa.* from ( Select  (Select top 1 ChallanDate from rx_inventorymgmt where BillNo=abc.BillNo) as 'Date',  VendorID,ChallanNo as 'Bill#', BillNo,'PC' tType,NetAmt,convert(varchar(20),ChallanUsed) ChallanUsed,isnull(POBillNo,'') as 'UsedBill' from ( "
                        + " Select tType,POBillNo,VendorID,ChallanType,BillNo,ChallanNo,ChallanUsed, sum(convert(money,isnull(NetAmt,'0.00'))) as 'NetAmt'  from rx_inventorymgmt  where (convert(datetime,convert(varchar(20),ChallanDate,101)) between convert(datetime,'" + dtpFrom.SelectedDate.Value.ToString("MM/dd/yyyy") + "') and convert(datetime,'" + dtpTo.SelectedDate.Value.ToString("MM/dd/yyyy") + "')) group by tType,ChallanNo,BillNo,ChallanUsed,ChallanType,VendorID,POBillNo )abc )  "
                        + " aaa left outer join RX_Vendor ve on ve.RecordID=aaa.VendorID ) mno left outer join Rx_VendorScheme vs on vs.BillNo = mno.BillNo order by convert(datetime,date) desc ";
                    }
                    else
                    {
                        // Bills of the chosen code dated in the range, from every supplier.
                        Query = "Select row_number() over(order by convert(datetime,date) desc) as 'SNo',mno.*,case ISNULL(mno.tType,'') when 'PB' then vs.BillAmt "
                        + " when 'PR' then 0-convert(money,isnull(mno.NetAmt,'0'))  when 'BER' then 0-convert(money,isnull(mno.NetAmt,'0')) else mno.NetAmt end as 'BillAmt' "
                        + " from ( Select ve.VendorName Supplier,aaa.*,'0' as 'ChallanUsed','' as 'UsedBill'  "
                        + " from(  Select  (Select top 1 BillDate  from rx_inventorymgmt where BillNo=abc.BillNo) as 'Date',VendorID,POBillNo as 'Bill#',BillNo,tType,NetAmt from "
                        + "  ( Select InventoryType,tType, POBillNo,VendorID,BillNo, sum(convert(money,isnull(NetAmt,'0.00'))) as 'NetAmt'  from rx_inventorymgmt  "
                        + " where  tType in ('" + cmbtType.Text.Trim().Replace("'", "''") + "') "
                        + " and convert(datetime,convert(varchar(20),BillDate,101)) between convert(datetime,'" + dtpFrom.SelectedDate.Value.ToString("MM/dd/yyyy") + "') and convert(datetime,'" + dtpTo.SelectedDate.Value.ToString("MM/dd/yyyy") + "') group by BillNo,VendorID,POBillNo,InventoryType,tType )abc  "
                        + " ) aaa left outer join RX_Vendor ve on ve.RecordID=aaa.VendorID )mno left outer join Rx_VendorScheme vs on vs.BillNo = mno.BillNo order by convert(datetime,date) desc ";
                    }

                }               
               
                // If anything here throws, including SelectedDate.Value on a cleared date picker,
                // the catch logs it and focuses dtpFrom without showing a message, and the grid
                // keeps its earlier rows.
                DataTable dt = DB.GetData(Query);
                if (dt.Rows.Count > 0)
                {
                    // The grid's Select check column is not produced by any query above;
                    // dgvWidthSetting and the button handlers expect to find it on the view bound
                    // here.
                    dgvRecords.ItemsSource = ClsGeneral.modifyTable(dt, false).DefaultView;
                    dgvWidthSetting(dgvRecords);
                }
                else
                {
                    // On no rows the grid is emptied, but lblTotal is not touched, because
                    // dgvWidthSetting does not run; it keeps the previous search's total.
                    GARLADOR.Validation.v.MsgBox("No Record Found...");
                    dgvRecords.ItemsSource = null;
                }
                // Focus moves to Edit on both outcomes.
                btnEdit.Focus();
            }
            catch (Exception ex)
            {
                dtpFrom.Focus();
                Errorlog.WriteError("EditPurchaseInventory", "GetInventoryData", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Sets column titles and visibility, then recomputes Total. Titles apply to the grid
        /// passed in, but the row loop and DoRow2 always work on dgvRecords, whatever grid is
        /// passed.
        /// </summary>
        private void dgvWidthSetting(DataGridControl dgv)
        {
            try
            {
                dgv.Columns["Select"].Title = "";
                dgv.Columns["SNo"].Title = "";
                // VendorID and BillNo are hidden but left in each row; Edit, Print, Export and the
                // double-click read them from the row cells.
                dgv.Columns["VendorID"].Visible = false;
                dgv.Columns["BillNo"].Visible = false;
                dgv.Columns["tType"].Title = "Type";
                dgv.Columns["ChallanUsed"].Title = "Used";
                ClsGeneral.gridsetting(dgv,  "Qty,MRP,Discount,VAT,NetAmt,BillAmt","Select,SNo,tType,ChallanUsed");
                // Total is cleared before any row is queued, so every call in this batch adds to a
                // fresh sum.
                Total = 0;
                foreach (object item in dgvRecords.Items)
                {
                    // Each row is handled in its own call queued at ApplicationIdle, after
                    // higher-priority dispatcher work such as the layout pass that creates the
                    // grid's row containers after binding. The label is rewritten by every call,
                    // so it climbs until the last one runs.
                    this.Dispatcher.BeginInvoke(
                       System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action<object>(DoRow2), item
                   );

                }              
            }
            catch (Exception ex)
            {
                // Any failure is shown and logged, and rows not yet queued are then neither
                // formatted nor totalled.
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("POSEdit", "dgvWidthSetting", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Formats one grid row and adds its Bill Amount to Total. A row with no container at that
        /// moment is skipped entirely, yet the label is still rewritten, so the shown total covers
        /// only rows that had containers.
        /// </summary>
        private void DoRow2(object item)
        {
            var row = dgvRecords.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;
            if (row != null)
            {
                // Used stays blank for anything but a challan; bill rows arrive with the constant
                // '0' from the query and are blanked here.
                if (row.Cells["tType"].Content.ToString().ToLower().Trim() != "pc")
                {
                    row.Cells["ChallanUsed"].Content = "";
                }
                else
                {
                    // A challan's stored flag becomes N for "0" and Y for any other value. btnEdit
                    // later compares this cell with "y", so it relies on this step having run.
                    if (row.Cells["ChallanUsed"].Content.ToString().ToLower().Trim() == "0")
                    {
                        row.Cells["ChallanUsed"].Content = "N";
                    }
                    else
                        row.Cells["ChallanUsed"].Content = "Y";

                }
                // Net Amount is shown to two decimals with its sign stripped, then a minus is put
                // back only for PR and BER. Example: a PR row summing 120.5 shows -120.50, while a
                // PB row of -30 shows 30.00.
                if (ClsGeneral.IsNumeric(row.Cells["NetAmt"].Content.ToString().Trim()))
                {
                    row.Cells["NetAmt"].Content = String.Format("{0:0.00}", Convert.ToDouble(row.Cells["NetAmt"].Content.ToString().Trim())).Replace("-", "");
                    if (row.Cells["tType"].Content.ToString().ToLower().Trim() == "pr" || row.Cells["tType"].Content.ToString().ToLower().Trim() == "ber")
                    {
                        row.Cells["NetAmt"].Content = "-" + row.Cells["NetAmt"].Content.ToString().Replace("-", "").Trim();
                    }
                }
                // Only values ClsGeneral.IsNumeric accepts are formatted and counted; anything
                // else is left as it is and adds nothing to Total.
                if (ClsGeneral.IsNumeric(row.Cells["BillAmt"].Content.ToString().Trim()))
                {
                    row.Cells["BillAmt"].Content = String.Format("{0:0.00}", Convert.ToDouble(row.Cells["BillAmt"].Content.ToString().Trim())).Replace("-", "");
                    if (row.Cells["tType"].Content.ToString().ToLower().Trim() == "pr" || row.Cells["tType"].Content.ToString().ToLower().Trim() == "ber")
                    {
                        row.Cells["BillAmt"].Content = "-" + row.Cells["BillAmt"].Content.ToString().Replace("-", "").Trim();
                        // The cell now holds a negative string, so adding it deducts its
                        // magnitude. For example, Total 500.00 and a BER cell of "-120.00" gives
                        // 500 + (-120) = 380.00. Returns therefore lower the running total.
                        Total = Total + Convert.ToDouble(row.Cells["BillAmt"].Content.ToString().Trim());
                    }
                    else
                    {

                        // Total is fed from the formatted text, so each amount is rounded to two
                        // decimals before it is added. Example: 99.999 is shown as 100.00 and adds
                        // exactly 100.
                        Total = Total + Convert.ToDouble(row.Cells["BillAmt"].Content.ToString().Trim());
                    }
                }
            }
            // Rewritten on every call, including calls whose row had no container.
            lblTotal.Content = "Total : " + String.Format("{0:0.00}", Total);
        }

        /// <summary>
        /// Closes the screen by removing it from its parent, which must be a Grid; with any other
        /// parent the cast yields null and the call throws.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
           (this.Parent as Grid).Children.Remove(this);
        }

        /// <summary>
        /// Opens the edit screen that fits each checked row's tType, after checking rights, lock
        /// flags and, for bills, the month. Each screen is added to this control's parent Grid, so
        /// this list stays open beneath it.
        /// </summary>
        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Editing has its own right under key "53"; ReadOnly passes this check exactly as
                // FullAccess does.
                string rights = ClsGeneral.GetUserRights("53");
                if (rights == "FullAccess" || rights == "ReadOnly")
                {
                }
                else
                {
                    GARLADOR.Validation.v.MsgBox("You are not Authorized. \n\r Please contact your Administrator...");
                    txtBillNo.Focus();
                    txtBillNo.SelectAll();
                    return;
                }
                
                // The checked row's BillNo is fetched only to refuse a click with nothing usable
                // checked; the loop below reads each checked row again itself.
                string BillNo = ClsGeneral.GetCheckedDetail(dgvRecords, "Select", "BillNo");
                if (BillNo.Trim() == "")
                {
                    GARLADOR.Validation.v.MsgBox("Invalid Bill No...");
                    txtBillNo.Focus();
                    txtBillNo.SelectAll();
                    return;
                }
                // Every checked row is handled in turn, so if several are checked, several screens
                // open. CellClick normally keeps just one checked.
                foreach (object item in dgvRecords.Items)
                {
                    var row = dgvRecords.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;
                    if (row != null)
                    {
                        // Unchecked rows are skipped, and so are rows with no container, since row
                        // is then null.
                        if (!Convert.ToBoolean(row.Cells["Select"].Content))
                        {
                            continue;
                        }

                        if (row.Cells["tType"].Content.ToString().ToLower().Trim() == "pc")
                        {
                            // "y" is the text DoRow2 writes for a used challan, so such a challan
                            // is refused with a message.
                            if (row.Cells["ChallanUsed"].Content.ToString().ToLower().Trim() == "y")
                            {
                                GARLADOR.Validation.v.MsgBox("Invoiced challan can not edited...");
                                
                            }
                            else
                            {
                                // The InUse flag is read from the first movement row of the bill,
                                // with null as 0. "1" refuses the edit; an empty result opens
                                // nothing and shows no message.
                                DataTable dtInUse = DB.GetData("Select isnull(InUse,0) as 'InUse' from rx_inventorymgmt where billno='" + row.Cells["BillNo"].Content.ToString().Trim().Replace("'", "''") + "'");
                                if (dtInUse.Rows.Count > 0)
                                {
                                    if (dtInUse.Rows[0]["InUse"].ToString().Trim() == "1")
                                    {
                                        GARLADOR.Validation.v.MsgBox("Challan is in used....");
                                        btnEdit.Focus();
                                    }
                                    else
                                    {
                                        // Challan editor in mode 2 for this bill; focus and
                                        // select-all are requested on its item box before it is
                                        // added to the parent Grid.
                                        Purchase_Challan frm = new Purchase_Challan();
                                        frm.PageOpenMode = 2;
                                        frm.EditBillNo = row.Cells["BillNo"].Content.ToString().Trim();
                                        frm.txtItemSku.TextBox1.Focus();
                                        frm.txtItemSku.TextBox1.SelectAll();
                                        (this.Parent as Grid).Children.Add(frm);
                                    }

                                }
                            }
                        }
                        else if (row.Cells["tType"].Content.ToString().ToLower().Trim() == "pb")
                        {
                            // Bills also fetch BillDate, which decides below whether a password is
                            // needed.
                            DataTable dtInUse = DB.GetData("Select BillDate,isnull(InUse,0) as 'InUse' from rx_inventorymgmt where billno='" + row.Cells["BillNo"].Content.ToString().Trim().Replace("'", "''") + "'");
                            if (dtInUse.Rows.Count > 0)
                            {
                                if (dtInUse.Rows[0]["InUse"].ToString().Trim() == "1")
                                {
                                    GARLADOR.Validation.v.MsgBox("Bill is in used....");
                                    btnEdit.Focus();
                                }
                                else
                                {
                                    // When BillDate is not a valid date, nothing opens and no
                                    // message is shown.
                                    if (ClsGeneral.IsValidateDate(dtInUse.Rows[0]["BillDate"].ToString().Trim()))
                                    {
                                        string bDate = dtInUse.Rows[0]["BillDate"].ToString().Trim();
                                        // Year*12+Month gives each month one number, so an earlier
                                        // month of any year compares lower. Example: December of
                                        // year Y is 12Y+12 and January of Y+1 is 12Y+13, so a
                                        // December bill opened in January needs a password; a bill
                                        // of the current month does not.
                                        if (Convert.ToDateTime(bDate).Year * 12 + Convert.ToDateTime(bDate).Month < GlobalData.GlobalVariables.CurrentDate.Year * 12 + GlobalData.GlobalVariables.CurrentDate.Month)
                                        {
                                            TORLETOR.Inventory.VerifyCredential Verify = new TORLETOR.Inventory.VerifyCredential();
                                            // resp is reset before the popup and read after
                                            // ClsGeneral.BackGroundPopup returns, so only a popup
                                            // that sets it true lets the bill open.
                                            Verify.resp = false;
                                            Verify.txtPassword.Focus();
                                            Verify.txtPassword.SelectAll();
                                            (Verify.FindName("lblVerify") as Label).Content = "Verify Password....";
                                            (Verify.FindName("lblVerify") as Label).Foreground = Brushes.Blue;
                                            ClsGeneral.BackGroundPopup(Verify);
                                            if (!Verify.resp)
                                            {
                                                // Refused verification skips to the next checked row
                                                // without opening the bill.
                                                continue;
                                            }

                                        }

                                        // Purchase bill editor in mode 2; bills of the current
                                        // month or later reach it without a password.
                                        PurchaseTransaction frm = new PurchaseTransaction();
                                        frm.PageOpenMode = 2;
                                        frm.EditBillNo = row.Cells["BillNo"].Content.ToString().Trim();
                                        (this.Parent as Grid).Children.Add(frm);
                                    }
                                }

                            }
                        }
                        else if (row.Cells["tType"].Content.ToString().ToLower().Trim() == "pr")
                        {
                            // Purchase return: same lock check, and its editor also receives the
                            // row's VendorID.
                            DataTable dtInUse = DB.GetData("Select isnull(InUse,0) as 'InUse' from rx_inventorymgmt where billno='" + row.Cells["BillNo"].Content.ToString().Trim().Replace("'", "''") + "'");
                            if (dtInUse.Rows.Count > 0)
                            {
                                if (dtInUse.Rows[0]["InUse"].ToString().Trim() == "1")
                                {
                                    GARLADOR.Validation.v.MsgBox("Return Bill is in used....");
                                    btnEdit.Focus();
                                }
                                else
                                {
                                    InventoryReturn frm = new InventoryReturn();
                                    frm.PageOpenMode = 2;
                                    frm.EditBillNo = row.Cells["BillNo"].Content.ToString().Trim();
                                    frm.EditVendorID = row.Cells["VendorID"].Content.ToString().Trim();
                                    (this.Parent as Grid).Children.Add(frm);
                                }
                            }
                        }
                        else if (row.Cells["tType"].Content.ToString().ToLower().Trim() == "ber")
                        {
                            // Expired or breakage return: same lock check; this editor takes the
                            // bill in EditReturnBillID.
                            DataTable dtInUse = DB.GetData("Select isnull(InUse,0) as 'InUse' from rx_inventorymgmt where billno='" + row.Cells["BillNo"].Content.ToString().Trim().Replace("'", "''") + "'");
                            if (dtInUse.Rows.Count > 0)
                            {
                                if (dtInUse.Rows[0]["InUse"].ToString().Trim() == "1")
                                {
                                    GARLADOR.Validation.v.MsgBox("Return Bill is in used....");
                                    btnEdit.Focus();
                                }
                                else
                                {
                                    ExpiredItemReturn frm = new ExpiredItemReturn();
                                    frm.PageOpenMode = 2;
                                    frm.EditReturnBillID = row.Cells["BillNo"].Content.ToString().Trim();
                                    (this.Parent as Grid).Children.Add(frm);
                                }
                            }
                        }
                        else if (row.Cells["tType"].Content.ToString().ToLower().Trim() == "pa")
                        {
                            // PA rows can reach the grid only through a bill-number search, whose
                            // bill half has no type filter; Audit_Inventory gets the bill but no
                            // PageOpenMode.
                            DataTable dtInUse = DB.GetData("Select isnull(InUse,0) as 'InUse' from rx_inventorymgmt where billno='" + row.Cells["BillNo"].Content.ToString().Trim().Replace("'", "''") + "'");
                            if (dtInUse.Rows.Count > 0)
                            {
                                if (dtInUse.Rows[0]["InUse"].ToString().Trim() == "1")
                                {
                                    GARLADOR.Validation.v.MsgBox("Return Bill is in used....");
                                    btnEdit.Focus();
                                }
                                else
                                {
                                    Audit_Inventory frm = new Audit_Inventory();
                                    frm.EditBillNo = row.Cells["BillNo"].Content.ToString().Trim();
                                    (this.Parent as Grid).Children.Add(frm);
                                }
                            }
                        }
                    }
                }
               
            }
            catch (Exception ex)
            {
                // Errors move focus to Close, then are shown and logged.
                btnClose.Focus();
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("POSEdit", "dgvWidthSetting", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Makes the clicked row the only checked row by clearing every Select cell first.
        /// </summary>
        private void dgvRecords_CellClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvRecords.SelectedIndex > -1)
                {
                    // CurrentItem follows SelectedIndex, so the row toggled is the one the grid
                    // reports as selected.
                    dgvRecords.CurrentItem = dgvRecords.Items[dgvRecords.SelectedIndex];
                    var row = dgvRecords.GetContainerFromItem(dgvRecords.CurrentItem) as Xceed.Wpf.DataGrid.DataRow;

                    foreach (object item in dgvRecords.Items)
                    {
                        Xceed.Wpf.DataGrid.DataRow dr1 = dgvRecords.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;
                        if (dr1 != null)
                        {
                            dr1.Cells["Select"].Content = Convert.ToBoolean("False");
                        }
                    }
                    if (row != null)
                    {
                        // The loop above has just cleared this row as well, so the toggle
                        // always leaves the focused row checked.
                        row.Cells["Select"].Content = !Convert.ToBoolean(row.Cells["Select"].Content);
                    }
                }
            }
            catch (Exception ex)
            {
                dtpFrom.Focus();
                Errorlog.WriteError("InterTransferInQueue", "dgvRecords_CellClick", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
                return;
            }


        }

        /// <summary>
        /// Shows the item lines of the double-clicked bill in a BillItemDetail popup.
        /// </summary>
        private void dgvRecords_CellDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (dgvRecords.SelectedIndex > -1)
                {
                    dgvRecords.CurrentItem = dgvRecords.Items[dgvRecords.SelectedIndex];
                    var row = dgvRecords.GetContainerFromItem(dgvRecords.CurrentItem) as Xceed.Wpf.DataGrid.DataRow;
                    if (row != null)
                    {
                        if (row.Cells["BillNo"].Content.ToString().Trim() != "")
                        {
                            // Lines are read by internal BillNo; Qty is QtyIn minus QtyOut with
                            // nulls as 0, so a line with 10 in and 3 out shows 7. The left join
                            // keeps lines whose drug is missing from rx_drug, with blank item
                            // fields.
                            DataTable dtItemDetail = DB.GetData("Select DrugID,dr.ItemNumber,dr.ItemName,batch,dr.boxNo,Expiry Expiry, convert(money,isnull(RX_InventoryMgmt.QtyIn,'0'))-convert(money,isnull(RX_InventoryMgmt.Qtyout,'0')) Qty,RX_InventoryMgmt.MRP,RX_InventoryMgmt.DiscountAmt as 'Discount', RX_InventoryMgmt.VATAmt as 'VAT',RX_InventoryMgmt.NetAmt as 'NetAmt'   from RX_InventoryMgmt left join rx_drug dr on dr.recordid=RX_InventoryMgmt.drugid where billno='" + row.Cells["BillNo"].Content.ToString().Trim().Replace("'", "''") + "'");
                            if (dtItemDetail.Rows.Count > 0)
                            {
                                // The popup gets the visible Bill# and supplier name, not the
                                // internal BillNo; a bill with no lines opens nothing.
                                BillItemDetail frm = new BillItemDetail();
                                frm.BillNo = row.Cells["Bill#"].Content.ToString().Trim();
                                frm.Supplier = row.Cells["Supplier"].Content.ToString().Trim();
                                frm.dtBatch = dtItemDetail;
                                ClsGeneral.BackGroundPopup(frm);
                            }
                        }
                    }
                }
                
            }
            catch (Exception ex)
            {
                btnSearch.Focus();
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("EditPurchaseInventory", "dgvRecords_CellDoubleClick", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Builds the statement for each checked row.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            string BillNo = ClsGeneral.GetCheckedDetail(dgvRecords, "Select", "BillNo");
            if (BillNo.Trim() == "")
            {
                GARLADOR.Validation.v.MsgBox("Invalid Bill No...");
                txtBillNo.Focus();
                txtBillNo.SelectAll();
                return;
            }
            foreach (object item in dgvRecords.Items)
            {
                var row = dgvRecords.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;
                if (row != null)
                {
                    if (!Convert.ToBoolean(row.Cells["Select"].Content))
                    {
                        continue;
                    }

                    // Always passes "preview", so PrintReturnReport opens the viewer; its
                    // direct-to-printer branch runs only for an empty type.
                    PrintReturnReport("preview", row.Cells["BillNo"].Content.ToString().Trim(), row.Cells["VendorID"].Content.ToString().Trim(), row.Cells["tType"].Content.ToString().Trim());
                }
            }
           
        }

        /// <summary>
        /// Builds the Crystal statement for one bill and either shows it or prints it. It reads the
        /// bill's lines, the supplier, an MRP total, a VAT breakdown of up to three groups and a
        /// net total, then fills the report's parameters. Nothing is shown when the bill has no
        /// lines for that vendor or the vendor row is missing.
        /// </summary>
        private void PrintReturnReport(string type, string BillNO, string VendorID, string tType)
        {
            try
            {
                // POBillNo is renamed BillNo and QtyPurchase ReturnQty in the table handed to the
                // report; rows must match both the bill and the vendor.
                DataTable dt = DB.GetData(@"Select inv.POBillNo BillNo,ItemNumber,dr.ItemName,dr.Mfg,inv.Unit Size,inv.Batch,"
                                     + @"inv.Expiry,inv.PurchaseRate as 'PRate',convert(varchar(20),convert(money,isnull(inv.Discount,'0'))) Discount,inv.NetAmt,inv.QtyPurchase ReturnQty,"
                                     + @"inv.MRP,convert(float,inv.VAT) as 'VAT' from RX_InventoryMgmt inv left join RX_Drug dr on dr.RecordID =inv.DrugID where BillNo='" + BillNO.Replace("'", "''") + "' and vendorid='" + VendorID.Trim().Replace("'", "''") + "'");
                if (dt.Rows.Count > 0)
                {
                    // Supplier name, address and phone come from the first vendor row; without one
                    // nothing is printed and no message is shown.
                    DataTable dtBillVendor = DB.GetData("Select * from rx_vendor where recordid='" + VendorID.Trim().Replace("'", "''") + "'");
                    if (dtBillVendor.Rows.Count > 0)
                    {
                        // The three slots are filled by position from the VAT groups below, so a
                        // slot's name does not fix the rate it shows.
                        double TotalAmt0 = 0;
                        double TotalAmt5 = 0;
                        double TotalAmt12 = 0;
                        double VatPer0 = 0;
                        double VatAmt0 = 0;
                        double NetAmt0 = 0;
                        double body0 = 0;
                        double VatPer5 = 0;
                        double VatAmt5 = 0;
                        double NetAmt5 = 0;
                        double body5 = 0;
                        double VatPer12 = 0;
                        double VatAmt12 = 0;
                        double NetAmt12 = 0;
                        double body12 = 0;
                        double mtotal = 0;
                        double mrptot = 0;
                        double totalscAmt0 = 0;
                        double totalscAmt5 = 0;
                        double totalscAmt12 = 0;

                        double NetTotal = 0;

                        // Total MRP sums MRP times quantity over lines where both are numeric;
                        // lines failing either check or the conversion are skipped. Example: MRP
                        // 25 with quantity 4 adds 100.
                        foreach (System.Data.DataRow item in dt.Rows)
                        {
                            try
                            {
                                if (item["MRP"].ToString() != "" && ClsGeneral.IsNumeric(item["MRP"].ToString()) && item["ReturnQty"].ToString() != "" && ClsGeneral.IsNumeric(item["ReturnQty"].ToString()))
                                {
                                    double mrp = Convert.ToDouble(item["MRP"].ToString()) * Convert.ToDouble(item["ReturnQty"].ToString());
                                    mrptot = mrptot + mrp;
                                }
                            }
                            catch { }
                        }

                        // The breakdown is computed only when VATMaster has at least one row with
                        // Status 1; otherwise every slot stays zero and prints blank.
                        DataTable dtVAT = DB.GetData("Select * from VATMaster where isnull(Status,'0') = 1");
                        if (dtVAT.Rows.Count > 0)
                        {
                            // Lines are grouped by VAT rate and SC and ordered by VAT, matched on
                            // BillNo alone. Two SC values at one rate make two groups and take two
                            // slots.
                            DataTable dtVATRec = DB.GetData("Select SUM(CONVERT(money,PurchaseRate)) as 'PRate',SUM(CONVERT(money,MRP)) as 'MRP',SUM(CONVERT(money,vatamt)) as 'VATAmt', SUM(CONVERT(money,netamt)) as 'NetAmt',convert(float,VAT) as 'VAT',SC,SUM(CONVERT(money,SCAmt)) as 'SCAmt'from RX_InventoryMgmt where BillNo='" + BillNO.Trim().Replace("'", "''") + "' group by CONVERT(float,VAT),SC order by VAT");
                            if (dtVATRec.Rows.Count > 0)
                            {
                                // The first three groups fill slots 0, 1 and 2; a fourth or later
                                // group matches no branch and is left out.
                                for (int i = 0; i < dtVATRec.Rows.Count; i++)
                                {
                                    try
                                    {
                                        if (i == 0)
                                        {

                                            NetAmt0 = Convert.ToDouble(ClsGeneral.IsNumeric(dtVATRec.Rows[i]["NetAmt"].ToString()) ? dtVATRec.Rows[i]["NetAmt"].ToString() : "0"); ;
                                            VatAmt0 = Convert.ToDouble(ClsGeneral.IsNumeric(dtVATRec.Rows[i]["VATAmt"].ToString()) ? dtVATRec.Rows[i]["VATAmt"].ToString() : "0"); ;
                                            VatPer0 = Convert.ToDouble(ClsGeneral.IsNumeric(dtVATRec.Rows[i]["Vat"].ToString()) ? dtVATRec.Rows[i]["Vat"].ToString() : "0");
                                            totalscAmt0 = Convert.ToDouble(ClsGeneral.IsNumeric(dtVATRec.Rows[i]["SCAmt"].ToString()) ? dtVATRec.Rows[i]["SCAmt"].ToString() : "0");
                                            // The SC amount is folded into the slot's tax, and the
                                            // slot total is net plus that tax. Example: NetAmt
                                            // 1000, VATAmt 50 and SCAmt 10 give tax 60 and total
                                            // 1060.
                                            VatAmt0 = VatAmt0 + totalscAmt0;
                                            TotalAmt0 = NetAmt0 + VatAmt0;
                                        }

                                        if (i == 1)
                                        {
                                            NetAmt5 = Convert.ToDouble(ClsGeneral.IsNumeric(dtVATRec.Rows[i]["NetAmt"].ToString()) ? dtVATRec.Rows[i]["NetAmt"].ToString() : "0"); ;
                                            VatAmt5 = Convert.ToDouble(ClsGeneral.IsNumeric(dtVATRec.Rows[i]["VATAmt"].ToString()) ? dtVATRec.Rows[i]["VATAmt"].ToString() : "0"); ;
                                            VatPer5 = Convert.ToDouble(ClsGeneral.IsNumeric(dtVATRec.Rows[i]["Vat"].ToString()) ? dtVATRec.Rows[i]["Vat"].ToString() : "0");
                                            totalscAmt5 = Convert.ToDouble(ClsGeneral.IsNumeric(dtVATRec.Rows[i]["SCAmt"].ToString()) ? dtVATRec.Rows[i]["SCAmt"].ToString() : "0");
                                            VatAmt5 = VatAmt5 + totalscAmt5;
                                            TotalAmt5 = NetAmt5 + VatAmt5;
                                        }

                                        if (i == 2)
                                        {
                                            NetAmt12 = Convert.ToDouble(ClsGeneral.IsNumeric(dtVATRec.Rows[i]["NetAmt"].ToString()) ? dtVATRec.Rows[i]["NetAmt"].ToString() : "0"); ;
                                            VatAmt12 = Convert.ToDouble(ClsGeneral.IsNumeric(dtVATRec.Rows[i]["VATAmt"].ToString()) ? dtVATRec.Rows[i]["VATAmt"].ToString() : "0"); ;
                                            VatPer12 = Convert.ToDouble(ClsGeneral.IsNumeric(dtVATRec.Rows[i]["Vat"].ToString()) ? dtVATRec.Rows[i]["Vat"].ToString() : "0");
                                            totalscAmt12 = Convert.ToDouble(ClsGeneral.IsNumeric(dtVATRec.Rows[i]["SCAmt"].ToString()) ? dtVATRec.Rows[i]["SCAmt"].ToString() : "0");
                                            VatAmt12 = VatAmt12 + totalscAmt12;
                                            TotalAmt12 = NetAmt12 + VatAmt12;
                                        }
                                    }
                                    catch { }
                                }
                            }
                        }

                        // Net total adds every line NetAmt that IsNonZeroNumeric accepts. Example:
                        // lines of 200, 0 and 150.5 give 350.5, printed as 350.50.
                        foreach (System.Data.DataRow item in dt.Rows)
                        {
                            try
                            {
                                if (!ClsGeneral.IsNonZeroNumeric(item["NetAmt"].ToString().Trim()))
                                {
                                    continue;
                                }
                                NetTotal = NetTotal + Convert.ToDouble(item["NetAmt"].ToString().Trim());
                            }
                            catch { }
                        }
                        // rpt is the viewer's data context only until the loaded document replaces
                        // it further down.
                        ReturnBillStatement rpt = new ReturnBillStatement();
                        TORLETOR.POS.POSReports.ReturnStatementDS objrpt = new ReturnStatementDS();
                        Reportview reportview = new Reportview();
                        CrystalDecisions.CrystalReports.Engine.ReportDocument CrystalReportDocument = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
                        reportview.Rpt.DataContext = rpt;
                        // The .rpt stands two folders above the program's own folder, wherever it starts from.
                        CrystalReportDocument.Load(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../ReturnBillStatement.rpt"));
                        // The item table is the report's data source; the rest of the statement
                        // arrives as parameters.
                        CrystalReportDocument.SetDataSource(dt);
                        CrystalReportDocument.SetParameterValue("SupplierName", dtBillVendor.Rows[0]["VendorName"].ToString().Trim());
                        CrystalReportDocument.SetParameterValue("SupplierAddress", dtBillVendor.Rows[0]["Address"].ToString().Trim());
                        CrystalReportDocument.SetParameterValue("SupplierPhone", dtBillVendor.Rows[0]["Telephone"].ToString().Trim());
                        // Store name, unit, address, city and phone come from application-wide
                        // globals.
                        CrystalReportDocument.SetParameterValue("Phname", GlobalData.GlobalVariables.PhStoreName);
                        CrystalReportDocument.SetParameterValue("PhUnit", GlobalData.GlobalVariables.PhUnitLocation);
                        CrystalReportDocument.SetParameterValue("PhAddress", GlobalData.GlobalVariables.PhAddress);
                        CrystalReportDocument.SetParameterValue("PhCity", GlobalData.GlobalVariables.PhCity);
                        CrystalReportDocument.SetParameterValue("PhPhone", GlobalData.GlobalVariables.PhTelephone);
                        CrystalReportDocument.SetParameterValue("NetAmount", "Total Amount : " + String.Format("{0:0.00}", Convert.ToDouble(NetTotal)));
                        CrystalReportDocument.SetParameterValue("TotalMRP", "Total MRP : " + String.Format("{0:0.00}", Convert.ToDouble(mrptot)));

                        // The heading follows the row's tType, compared without case; any code
                        // other than BER, PR and PC, including PB, is titled Purchase Bill.
                        if (tType.ToLower().Trim() == "ber")
                        {
                            CrystalReportDocument.SetParameterValue("ReturnType", "Expired/Breakage Item Return Bill".ToUpper());
                        }
                        else if (tType.ToLower().Trim() == "pr")
                        {
                            CrystalReportDocument.SetParameterValue("ReturnType", "Purchase Return Bill".ToUpper());
                        }
                        else if (tType.ToLower().Trim() == "pc")
                        {
                            CrystalReportDocument.SetParameterValue("ReturnType", "Purchase Challan Bill".ToUpper());
                        }
                        else
                            CrystalReportDocument.SetParameterValue("ReturnType", "Purchase Bill".ToUpper());

                        // Slot 0 prints when its tax including SC is non-zero, while slots 1 and 2
                        // print when their rate is non-zero. Example: a first group at rate 0 with
                        // no SC prints blank; a second group at any non-zero rate prints even with
                        // zero tax.
                        if (VatAmt0 != 0)
                        {
                            CrystalReportDocument.SetParameterValue("TotalAmtZero", String.Format("{0:0.00}", Convert.ToDouble(TotalAmt0)));
                            CrystalReportDocument.SetParameterValue("VATTotal", String.Format("{0:0.00}", Convert.ToDouble(VatAmt0)));
                            CrystalReportDocument.SetParameterValue("VAT", String.Format("{0:0.00}", Convert.ToDouble(VatPer0)));
                            CrystalReportDocument.SetParameterValue("NetAmt", String.Format("{0:0.00}", Convert.ToDouble(NetAmt0)));
                        }
                        else
                        {
                            CrystalReportDocument.SetParameterValue("TotalAmtZero", "");
                            CrystalReportDocument.SetParameterValue("VATTotal", "");
                            CrystalReportDocument.SetParameterValue("VAT", "");
                            CrystalReportDocument.SetParameterValue("NetAmt", "");
                        }
                        if (VatPer5 != 0)
                        {
                            CrystalReportDocument.SetParameterValue("VAT5", String.Format("{0:0.00}", Convert.ToDouble(VatPer5)));
                            CrystalReportDocument.SetParameterValue("TotalAmt5P", String.Format("{0:0.00}", Convert.ToDouble(TotalAmt5)));
                            CrystalReportDocument.SetParameterValue("NetAmt5", String.Format("{0:0.00}", Convert.ToDouble(NetAmt5)));
                            CrystalReportDocument.SetParameterValue("VAatAmt5Total", String.Format("{0:0.00}", Convert.ToDouble(VatAmt5)));

                        }
                        else
                        {
                            CrystalReportDocument.SetParameterValue("VAT5", "");
                            CrystalReportDocument.SetParameterValue("TotalAmt5P", "");
                            CrystalReportDocument.SetParameterValue("NetAmt5", "");
                            CrystalReportDocument.SetParameterValue("VAatAmt5Total", "");

                        }
                        if (VatPer12 != 0)
                        {
                            CrystalReportDocument.SetParameterValue("Vat12", String.Format("{0:0.00}", Convert.ToDouble(VatPer12)));
                            CrystalReportDocument.SetParameterValue("TotalAmt12P", String.Format("{0:0.00}", Convert.ToDouble(TotalAmt12)));
                            CrystalReportDocument.SetParameterValue("NetAmt12", String.Format("{0:0.00}", Convert.ToDouble(NetAmt12)));
                            CrystalReportDocument.SetParameterValue("VatAmt12", String.Format("{0:0.00}", Convert.ToDouble(VatAmt12)));
                        }
                        else
                        {
                            CrystalReportDocument.SetParameterValue("Vat12", "");
                            CrystalReportDocument.SetParameterValue("TotalAmt12P", "");
                            CrystalReportDocument.SetParameterValue("NetAmt12", "");
                            CrystalReportDocument.SetParameterValue("VatAmt12", "");
                        }
                        // The viewer now holds the filled document.
                        reportview.Rpt.DataContext = CrystalReportDocument;
                        // An empty type sends the document straight to a printer; any other value
                        // opens the viewer.
                        if (type == "")
                        {
                            int Copies = 0;
                            int FromPage = 0;
                            int ToPage = 0;
                            // print dialog to Select printer

                            if (PrinterName == "")
                            {
                                // With no printer remembered, the Windows Forms print dialog is
                                // shown; on OK its printer becomes PrinterName, and a cancel
                                // leaves it empty so the dialog appears again next time.
                                System.Drawing.Printing.PrintDocument pd = new System.Drawing.Printing.PrintDocument();
                                System.Windows.Forms.PrintDialog dlg = new System.Windows.Forms.PrintDialog();
                                dlg.Document = pd;
                                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                                {
                                    PrinterName = pd.PrinterSettings.PrinterName;
                                    try
                                    {
                                        if (PrinterName != "")
                                        {
                                            // Copies and page range come from the dialog's
                                            // settings; printing errors are ignored by the empty
                                            // catch.
                                            Copies = pd.PrinterSettings.Copies;
                                            FromPage = pd.PrinterSettings.FromPage;
                                            ToPage = pd.PrinterSettings.ToPage;
                                            CrystalReportDocument.PrintOptions.PrinterName = PrinterName;
                                            CrystalReportDocument.PrintToPrinter(Copies, false, FromPage, ToPage);
                                        }
                                    }
                                    catch { }
                                }
                            }
                            else
                            {
                                try
                                {
                                    // pass the parameters to print

                                    if (PrinterName != "")
                                    {
                                        // A remembered printer is reused with no dialog; errors
                                        // here are ignored too.
                                        CrystalReportDocument.PrintOptions.PrinterName = PrinterName;
                                        CrystalReportDocument.PrintToPrinter(Copies, false, FromPage, ToPage);
                                    }
                                }
                                catch { }
                            }
                        }
                        else
                        {
                            // Preview: the viewer window shows the report and nothing is printed.
                            reportview.Show();

                        }
                        
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures outside the inner catches, such as loading the report file, are shown
                // and logged.
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("ModifyExpiredItemReport", "PrintReport", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Export builds the same statement as PrintReturnReport but hands it to the export popup.
        /// Item rows are matched on both BillNo and VendorID. The VAT breakdown matches on
        /// BillNo.
        /// </summary>
        private void SendToExport(string type, string BillNO, string VendorID, string tType)
        {
            try
            {
                // Same line query as for printing, so the exported table carries the same renamed
                // columns.
                DataTable dt = DB.GetData(@"Select inv.POBillNo BillNo,ItemNumber,dr.ItemName,dr.Mfg,inv.Unit Size,inv.Batch,"
                                                 + @"inv.Expiry,inv.PurchaseRate as 'PRate',convert(varchar(20),convert(money,isnull(inv.Discount,'0'))) Discount,inv.NetAmt,inv.QtyPurchase ReturnQty,"
                                                 + @"inv.MRP,convert(float,inv.VAT) as 'VAT' from RX_InventoryMgmt inv left join RX_Drug dr on dr.RecordID =inv.DrugID where BillNo='" + BillNO.Replace("'", "''") + "' and vendorid='" + VendorID.Trim().Replace("'", "''") + "'");
                if (dt.Rows.Count > 0)
                {
                    // No vendor row means no popup and no message.
                    DataTable dtBillVendor = DB.GetData("Select * from rx_vendor where recordid='" + VendorID.Trim().Replace("'", "''") + "'");
                    if (dtBillVendor.Rows.Count > 0)
                    {
                        double TotalAmt0 = 0;
                        double TotalAmt5 = 0;
                        double TotalAmt12 = 0;
                        double VatPer0 = 0;
                        double VatAmt0 = 0;
                        double NetAmt0 = 0;
                        double body0 = 0;
                        double VatPer5 = 0;
                        double VatAmt5 = 0;
                        double NetAmt5 = 0;
                        double body5 = 0;
                        double VatPer12 = 0;
                        double VatAmt12 = 0;
                        double NetAmt12 = 0;
                        double body12 = 0;
                        double mtotal = 0;
                        double mrptot = 0;
                        double totalscAmt0 = 0;
                        double totalscAmt5 = 0;
                        double totalscAmt12 = 0;

                        double NetTotal = 0;

                        // Same MRP total as the printed statement: MRP times quantity over lines
                        // where both are numeric.
                        foreach (System.Data.DataRow item in dt.Rows)
                        {
                            try
                            {
                                if (item["MRP"].ToString() != "" && ClsGeneral.IsNumeric(item["MRP"].ToString()) && item["ReturnQty"].ToString() != "" && ClsGeneral.IsNumeric(item["ReturnQty"].ToString()))
                                {
                                    double mrp = Convert.ToDouble(item["MRP"].ToString()) * Convert.ToDouble(item["ReturnQty"].ToString());
                                    mrptot = mrptot + mrp;
                                }
                            }
                            catch { }
                        }

                        DataTable dtVAT = DB.GetData("Select * from VATMaster where isnull(Status,'0') = 1");
                        if (dtVAT.Rows.Count > 0)
                        {
                            // Up to three VAT-and-SC groups fill the slots by position, exactly as
                            // for printing.
                            DataTable dtVATRec = DB.GetData("Select SUM(CONVERT(money,PurchaseRate)) as 'PRate',SUM(CONVERT(money,MRP)) as 'MRP',SUM(CONVERT(money,vatamt)) as 'VATAmt', SUM(CONVERT(money,netamt)) as 'NetAmt',convert(float,VAT) as 'VAT',SC,SUM(CONVERT(money,SCAmt)) as 'SCAmt'from RX_InventoryMgmt where BillNo='" + BillNO.Trim().Replace("'", "''") + "' group by CONVERT(float,VAT),SC order by VAT");
                            if (dtVATRec.Rows.Count > 0)
                            {
                                for (int i = 0; i < dtVATRec.Rows.Count; i++)
                                {
                                    try
                                    {
                                        if (i == 0)
                                        {

                                            NetAmt0 = Convert.ToDouble(ClsGeneral.IsNumeric(dtVATRec.Rows[i]["NetAmt"].ToString()) ? dtVATRec.Rows[i]["NetAmt"].ToString() : "0"); ;
                                            VatAmt0 = Convert.ToDouble(ClsGeneral.IsNumeric(dtVATRec.Rows[i]["VATAmt"].ToString()) ? dtVATRec.Rows[i]["VATAmt"].ToString() : "0"); ;
                                            VatPer0 = Convert.ToDouble(ClsGeneral.IsNumeric(dtVATRec.Rows[i]["Vat"].ToString()) ? dtVATRec.Rows[i]["Vat"].ToString() : "0");
                                            totalscAmt0 = Convert.ToDouble(ClsGeneral.IsNumeric(dtVATRec.Rows[i]["SCAmt"].ToString()) ? dtVATRec.Rows[i]["SCAmt"].ToString() : "0");
                                            VatAmt0 = VatAmt0 + totalscAmt0;
                                            TotalAmt0 = NetAmt0 + VatAmt0;
                                        }

                                        if (i == 1)
                                        {
                                            NetAmt5 = Convert.ToDouble(ClsGeneral.IsNumeric(dtVATRec.Rows[i]["NetAmt"].ToString()) ? dtVATRec.Rows[i]["NetAmt"].ToString() : "0"); ;
                                            VatAmt5 = Convert.ToDouble(ClsGeneral.IsNumeric(dtVATRec.Rows[i]["VATAmt"].ToString()) ? dtVATRec.Rows[i]["VATAmt"].ToString() : "0"); ;
                                            VatPer5 = Convert.ToDouble(ClsGeneral.IsNumeric(dtVATRec.Rows[i]["Vat"].ToString()) ? dtVATRec.Rows[i]["Vat"].ToString() : "0");
                                            totalscAmt5 = Convert.ToDouble(ClsGeneral.IsNumeric(dtVATRec.Rows[i]["SCAmt"].ToString()) ? dtVATRec.Rows[i]["SCAmt"].ToString() : "0");
                                            VatAmt5 = VatAmt5 + totalscAmt5;
                                            TotalAmt5 = NetAmt5 + VatAmt5;
                                        }

                                        if (i == 2)
                                        {
                                            NetAmt12 = Convert.ToDouble(ClsGeneral.IsNumeric(dtVATRec.Rows[i]["NetAmt"].ToString()) ? dtVATRec.Rows[i]["NetAmt"].ToString() : "0"); ;
                                            VatAmt12 = Convert.ToDouble(ClsGeneral.IsNumeric(dtVATRec.Rows[i]["VATAmt"].ToString()) ? dtVATRec.Rows[i]["VATAmt"].ToString() : "0"); ;
                                            VatPer12 = Convert.ToDouble(ClsGeneral.IsNumeric(dtVATRec.Rows[i]["Vat"].ToString()) ? dtVATRec.Rows[i]["Vat"].ToString() : "0");
                                            totalscAmt12 = Convert.ToDouble(ClsGeneral.IsNumeric(dtVATRec.Rows[i]["SCAmt"].ToString()) ? dtVATRec.Rows[i]["SCAmt"].ToString() : "0");
                                            VatAmt12 = VatAmt12 + totalscAmt12;
                                            TotalAmt12 = NetAmt12 + VatAmt12;
                                        }
                                    }
                                    catch { }
                                }
                            }
                        }

                        foreach (System.Data.DataRow item in dt.Rows)
                        {
                            try
                            {
                                if (!ClsGeneral.IsNonZeroNumeric(item["NetAmt"].ToString().Trim()))
                                {
                                    continue;
                                }
                                NetTotal = NetTotal + Convert.ToDouble(item["NetAmt"].ToString().Trim());
                            }
                            catch { }
                        }
                        ReturnBillStatement rpt = new ReturnBillStatement();
                        TORLETOR.POS.POSReports.ReturnStatementDS objrpt = new ReturnStatementDS();
                        Reportview reportview = new Reportview();
                        CrystalDecisions.CrystalReports.Engine.ReportDocument CrystalReportDocument = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
                        reportview.Rpt.DataContext = rpt;
                        // Loaded from the same relative path as the printed statement.
                        CrystalReportDocument.Load(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../ReturnBillStatement.rpt"));
                        CrystalReportDocument.SetDataSource(dt);
                        CrystalReportDocument.SetParameterValue("SupplierName", dtBillVendor.Rows[0]["VendorName"].ToString().Trim());
                        CrystalReportDocument.SetParameterValue("SupplierAddress", dtBillVendor.Rows[0]["Address"].ToString().Trim());
                        CrystalReportDocument.SetParameterValue("SupplierPhone", dtBillVendor.Rows[0]["Telephone"].ToString().Trim());
                        CrystalReportDocument.SetParameterValue("Phname", GlobalData.GlobalVariables.PhStoreName);
                        CrystalReportDocument.SetParameterValue("PhUnit", GlobalData.GlobalVariables.PhUnitLocation);
                        CrystalReportDocument.SetParameterValue("PhAddress", GlobalData.GlobalVariables.PhAddress);
                        CrystalReportDocument.SetParameterValue("PhCity", GlobalData.GlobalVariables.PhCity);
                        CrystalReportDocument.SetParameterValue("PhPhone", GlobalData.GlobalVariables.PhTelephone);
                        CrystalReportDocument.SetParameterValue("NetAmount", "Total Amount : " + String.Format("{0:0.00}", Convert.ToDouble(NetTotal)));
                        CrystalReportDocument.SetParameterValue("TotalMRP", "Total MRP : " + String.Format("{0:0.00}", Convert.ToDouble(mrptot)));

                        if (tType.ToLower().Trim() == "ber")
                        {
                            CrystalReportDocument.SetParameterValue("ReturnType", "Expired/Breakage Item Return Bill".ToUpper());
                        }
                        else if (tType.ToLower().Trim() == "pr")
                        {
                            CrystalReportDocument.SetParameterValue("ReturnType", "Purchase Return Bill".ToUpper());
                        }
                        else if (tType.ToLower().Trim() == "pc")
                        {
                            CrystalReportDocument.SetParameterValue("ReturnType", "Purchase Challan Bill".ToUpper());
                        }
                        else
                            CrystalReportDocument.SetParameterValue("ReturnType", "Purchase Bill".ToUpper());

                        // Slot visibility follows the printed statement: slot 0 on non-zero tax,
                        // the others on non-zero rate.
                        if (VatAmt0 != 0)
                        {
                            CrystalReportDocument.SetParameterValue("TotalAmtZero", String.Format("{0:0.00}", Convert.ToDouble(TotalAmt0)));
                            CrystalReportDocument.SetParameterValue("VATTotal", String.Format("{0:0.00}", Convert.ToDouble(VatAmt0)));
                            CrystalReportDocument.SetParameterValue("VAT", String.Format("{0:0.00}", Convert.ToDouble(VatPer0)));
                            CrystalReportDocument.SetParameterValue("NetAmt", String.Format("{0:0.00}", Convert.ToDouble(NetAmt0)));
                        }
                        else
                        {
                            CrystalReportDocument.SetParameterValue("TotalAmtZero", "");
                            CrystalReportDocument.SetParameterValue("VATTotal", "");
                            CrystalReportDocument.SetParameterValue("VAT", "");
                            CrystalReportDocument.SetParameterValue("NetAmt", "");
                        }
                        if (VatPer5 != 0)
                        {
                            CrystalReportDocument.SetParameterValue("VAT5", String.Format("{0:0.00}", Convert.ToDouble(VatPer5)));
                            CrystalReportDocument.SetParameterValue("TotalAmt5P", String.Format("{0:0.00}", Convert.ToDouble(TotalAmt5)));
                            CrystalReportDocument.SetParameterValue("NetAmt5", String.Format("{0:0.00}", Convert.ToDouble(NetAmt5)));
                            CrystalReportDocument.SetParameterValue("VAatAmt5Total", String.Format("{0:0.00}", Convert.ToDouble(VatAmt5)));

                        }
                        else
                        {
                            CrystalReportDocument.SetParameterValue("VAT5", "");
                            CrystalReportDocument.SetParameterValue("TotalAmt5P", "");
                            CrystalReportDocument.SetParameterValue("NetAmt5", "");
                            CrystalReportDocument.SetParameterValue("VAatAmt5Total", "");

                        }
                        if (VatPer12 != 0)
                        {
                            CrystalReportDocument.SetParameterValue("Vat12", String.Format("{0:0.00}", Convert.ToDouble(VatPer12)));
                            CrystalReportDocument.SetParameterValue("TotalAmt12P", String.Format("{0:0.00}", Convert.ToDouble(TotalAmt12)));
                            CrystalReportDocument.SetParameterValue("NetAmt12", String.Format("{0:0.00}", Convert.ToDouble(NetAmt12)));
                            CrystalReportDocument.SetParameterValue("VatAmt12", String.Format("{0:0.00}", Convert.ToDouble(VatAmt12)));
                        }
                        else
                        {
                            CrystalReportDocument.SetParameterValue("Vat12", "");
                            CrystalReportDocument.SetParameterValue("TotalAmt12P", "");
                            CrystalReportDocument.SetParameterValue("NetAmt12", "");
                            CrystalReportDocument.SetParameterValue("VatAmt12", "");
                        }
                        reportview.Rpt.DataContext = CrystalReportDocument;


                        // Instead of printing, the filled document goes to the export popup
                        // together with the grid and the base file name ReturnBillStatement; the
                        // popup does the rest.
                        ExportSelectPopUp ExportPopUp = new ExportSelectPopUp();
                        ExportPopUp.crReportDocument = CrystalReportDocument;
                        ExportPopUp.dgv = dgvRecords;
                        ExportPopUp.FileName = "ReturnBillStatement";
                        ClsGeneral.BackGroundPopup(ExportPopUp);

                    }
                }
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("ModifyExpiredItemReport", "PrintReport", ex.Message, ex.StackTrace);
            }
        }

        private void btnexport_Click(object sender, RoutedEventArgs e)
        {
            // Any exception in this handler is swallowed with no message or log; SendToExport
            // reports its own failures.
            try
            {
                // The Bill# column is used only to check that a row is checked; the number
                // passed on is the internal BillNo.
                string BillNo = ClsGeneral.GetCheckedDetail(dgvRecords, "Select", "Bill#");
                if (BillNo.Trim() == "")
                {
                    GARLADOR.Validation.v.MsgBox("Invalid Bill No...");
                    txtBillNo.Focus();
                    txtBillNo.SelectAll();
                    return;
                }
                // Each checked row opens its own export popup, one after another.
                foreach (object item in dgvRecords.Items)
                {
                    var row = dgvRecords.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;
                    if (row != null)
                    {
                        if (!Convert.ToBoolean(row.Cells["Select"].Content))
                        {
                            continue;
                        }

                        // The hidden BillNo and VendorID cells, not the visible Bill#, pick the
                        // bill to export.
                        SendToExport("preview", row.Cells["BillNo"].Content.ToString().Trim(), row.Cells["VendorID"].Content.ToString().Trim(), row.Cells["tType"].Content.ToString().Trim());
                    }
                }

            }
            catch { }
        }
    }
}
