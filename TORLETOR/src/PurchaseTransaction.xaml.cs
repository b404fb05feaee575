/*
 * Runs a purchase-entry screen whose lines live in the dgvRecords grid. For each line, the item
 * lookup fills the entry fields, CalculateNetAmount checks and costs them, and AddItemToList
 * appends the line or overwrites the selected one. GetTotalField then rebuilds the bill totals,
 * and btnSave_Click turns every line into INSERT or UPDATE statements on RX_InventoryMgmt. On load
 * the grid starts empty, or is filled from an existing bill (PageOpenMode 2 with EditBillNo) or
 * from imported lines (PageOpenMode 1 with ImportUniqueFileID), so those public fields must be set
 * before the Loaded event. Per-line working values (Pack, ItemSize, Unit, Prate, DiscountAmount,
 * VATAmount, AdditionalTaxAmt, TotalItemQty) are shared fields that CalculateNetAmount fills and
 * AddItemToList copies, so the calculation must run just before each add. EditRowIndex and IsAdd
 * choose between append and overwrite, and most grid loops work only on Xceed row containers that
 * are currently drawn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using GARLADOR.BLL;
using GARLADOR;
using Xceed.Wpf.DataGrid;
using static GARLADOR.Validation;
using TORLETOR.Inventory;
using DataRow = Xceed.Wpf.DataGrid.DataRow;

namespace TORLETOR
{
    /// <summary>
    /// Interaction logic for PurchaseTransaction.xaml
    /// </summary>
    public partial class PurchaseTransaction : UserControl
    {
        /// <summary>
        /// Bill number of an existing bill. GetEditInventory loads its rows only when PageOpenMode
        /// is also 2, and ResetHeaderField and btnCancel_Click put it into an UPDATE that sets
        /// inuse=0. getDgvDetails locks challan lines only while this is empty. btnDelete_Click
        /// releases a stored challan line only while this is set.
        /// </summary>
        public string EditBillNo = "";
        /// <summary>
        /// Import key matched against Temp_RX_InventoryMgmt.UniqueFileID. GetImportInventory reads
        /// it only in add mode, so in edit mode a value here has no effect.
        /// </summary>
        public string ImportUniqueFileID = "";
        /// <summary>
        /// Bill date text for an import. It replaces dtpBillDate only when
        /// ClsGeneral.IsValidateDate accepts it; otherwise the CurrentDate set on load stays.
        /// </summary>
        public string ImportBillDate = "";
        /// <summary>
        /// btnSave_Click sets this back to 1 once a bill has no lines left after saving, so the
        /// control carries on as an empty add-mode bill. Mode 2 also skips the purchase history
        /// panel in getDgvDetails and clears the grid after every save pass.
        /// </summary>
        public int PageOpenMode = 1; //Add Mode = 1 // Edit Mode = 2

        /// <summary>
        /// Backing table for dgvRecords. Its columns come from the empty-result query in
        /// InitializeInv. GetEditInventory, Supplier_Press and GetImportInventory replace it.
        /// AddItemToList first copies the grid back into it, so values changed in grid cells
        /// survive an append.
        /// </summary>
        DataTable dtInventory = new DataTable();
        /// <summary>
        /// Quantity in hand read from rx_drug.QOH. It is shared by CheckQtyAlreadySale,
        /// CalculateNetAmount and btnDelete_Click, and each reads it again before testing it.
        /// </summary>
        double QOH = 0;
        /// <summary>
        /// Pack and ItemSize come from the drug master's Pack and Size in getDrugDetails or
        /// getDgvDetails. Each falls back to 1 when the value is not a non-zero number, and
        /// together they scale line quantities into base units.
        /// </summary>
        double Pack = 0;
        double ItemSize = 0;
        /// <summary>
        /// Working quantity with two meanings. CalculateNetAmount leaves Qty × Pack here, with free
        /// quantity excluded. AddItemToList and CheckQtyAlreadySale store (Qty + FQty) × Pack ×
        /// ItemSize. Example: Qty 10, FQty 2, Pack 10, Size 1 gives 100 after CalculateNetAmount
        /// and 120 after AddItemToList.
        /// </summary>
        double TotalItemQty = 0;
        /// <summary>
        /// Inside CalculateNetAmount this first holds the purchase rate, then the running line
        /// amount as discount, VAT and additional tax are applied.
        /// </summary>
        double NetAmount = 0;
        /// <summary>
        /// Qty minus FQty, set by CalculateNetAmount. It is the divisor that turns the discounted
        /// Prate total into a per-unit figure.
        /// </summary>
        double TotalItemQtyWithFQty = 0;
        double Discount = 0;
        double VAT = 0;
        /// <summary>
        /// Pack × ItemSize from the last CalculateNetAmount call. AddItemToList copies it into the
        /// hidden Unit column, and the save writes it to the Unit field.
        /// </summary>
        double Unit = 0;
        /// <summary>
        /// Discounted cost per paid unit from CalculateNetAmount. AddItemToList stores it in the
        /// hidden Ptrate column.
        /// </summary>
        double Prate = 0;
        /// <summary>
        /// Created anew each time AddItemToList meets an expiry less than six months away. Only its
        /// resp flag is read afterwards.
        /// </summary>
        VerifyCredential objVerifyCredential;

        /// <summary>
        /// Bill totals, rebuilt from zero on each GetTotalField call. TotalNetAmt is the sum of the
        /// NetAmt cells and is what btnSave_Click tests for a positive bill amount. The net total
        /// shown on screen is instead computed from the other four sums.
        /// </summary>
        double TotalDiscount = 0;
        double TotalVAT = 0;
        double TotalNetAmt = 0;
        double TotalGrossAmt = 0;
        /// <summary>
        /// Per-line results of CalculateNetAmount, which AddItemToList copies into DiscountAmt and
        /// VATAmt. Without a fresh calculation, a line carries the amounts left from the previous
        /// one.
        /// </summary>
        double DiscountAmount = 0;
        double VATAmount = 0;
        /// <summary>
        /// Enters CalculateNetAmount as the percentage read from txtScInfo. It leaves as an amount:
        /// that percentage of VATAmount, or 0 when there is no VAT.
        /// </summary>
        double AdditionalTaxAmt = 0;
        double TotalScAmt = 0;

        //Modify Insert Details
        int EditRowIndex = -1;
        /// <summary>
        /// EditRowIndex (-1 when no grid row is open) and IsAdd together tell txtNetAmt_KeyDown and
        /// AddItemToList whether to append a new line or overwrite the selected one. The grid click
        /// and Enter handlers set them to the row index and false. Drug_Press puts them back, and
        /// AddItemToList resets both in its finally block.
        /// </summary>
        bool IsAdd = true;

        public PurchaseTransaction()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setup order matters. InitializeInv first gives the grid its empty column set, then the
        /// reset methods clear the entry areas; ResetHeaderField also passes an inuse=0 UPDATE for
        /// EditBillNo. Only then do the edit and import loaders fill the grid, so the edit loader's
        /// inuse=1 statement comes after the reset's inuse=0 for the same bill.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                dtpBillDate.SelectedDate = GlobalData.GlobalVariables.CurrentDate;
                dtpReceiveDate.SelectedDate = GlobalData.GlobalVariables.CurrentDate;
                defaultExpiry();
                //Initialize Grids
                InitializeInv();
                ResetHeaderField();
                ResetItemInsertField();
                ResetInfoField();
                ResetSumInfoField(); //Reset Summary Field
                // Each loader tests its own fields and mode, so at most one of them fills the
                // grid: edit needs PageOpenMode 2 with EditBillNo, import needs PageOpenMode 1
                // with ImportUniqueFileID.
                GetEditInventory();
                GetImportInventory();
                GetTotalField();
                // In add mode entry starts at the bill date. In edit mode the header is already
                // filled, so focus goes straight to the item field.
                if (PageOpenMode == 1)
                {
                    dtpBillDate.Focus();
                }
                else
                {
                    txtItemSku.TextBox1.Focus();
                    txtItemSku.TextBox1.SelectAll();
                }
            }
            catch (Exception ex)
            {
                dtpBillDate.Focus();
                Errorlog.WriteError("InventoryPurchase", "InventoryPurchase_Load", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Get Edit Inventory List
        /// </summary>
        private void GetEditInventory()
        {
            // Does nothing unless EditBillNo holds text and the control is in edit mode.
            if (EditBillNo.Trim() != "" && PageOpenMode == 2)
            {
                string Strsql = "";
                // RecordID is kept so btnSave_Click updates these rows instead of inserting them,
                // and Updated starts as '0' on every row. TotalQty is QtyIn minus QtyOut as text.
                // Amt is QtyPurchase × PurchaseRate, so 10 at rate 50 gives Amt 500.
                Strsql = "select '' as 'SNo'," +
                    "inv.RecordID," +
                    "'0' as 'Updated'," +
                    "isnull(inv.ChallanNo,'') as 'Challan'," +
                    "inv.DrugID," +
                    "dr.ItemNumber," +
                    "dr.ItemName," +
                    "isnull(Batch,'0') as 'Batch', " +
                    "inv.Expiry as 'Expiry'," +
                    "inv.Unit as 'Unit'," +
                    "inv.Ptrate as 'Ptrate'," +
                    "convert(money,isnull(inv.QtyPurchase,'0')) as 'Qty'," +
                    "isnull(inv.FQty,'0') as 'FQty'," +
                    "convert(varchar(20),convert(money,isnull(QtyIn,'0.00'))-convert(money,isnull(QtyOut,'0.00'))) as 'TotalQty'," +
                    "isnull(inv.MRP,'0.00') as 'MRP', " +
                    "isnull(inv.PurchaseRate,'0.00') as 'PurchaseRate'," +
                    "convert(money,convert(varchar(20),convert(money,isnull(inv.QtyPurchase,'0.00'))*" +
                    "convert(money,isnull(inv.PurchaseRate,'0.00')))) as 'Amt', " +
                    "isnull(inv.Discount,'0') as 'Discount'," +
                    "convert(money,isnull(inv.DiscountAmt,'0')) as 'DiscountAmt', " +
                    "isnull(inv.VAT,'0.00') as 'VAT'," +
                    "convert(money,isnull(inv.VATAmt,'0')) as 'VATAmt', " +
                    "isnull(inv.SC,'0.00') as 'SC'," +
                    "isnull(inv.SCAmt,'0.00') as 'ScAmt'," +
                    "convert(money,isnull(inv.NetAmt,'0.00')) as 'NetAmt' " +
                    " from RX_InventoryMgmt inv " +
                    " left outer join rx_drug dr on dr.ItemNumber=inv.drugid ";

                // Rows are ordered by recordid, so the grid keeps the stored line order. SqlText
                // doubles any single quote in the bill number before it goes inside the quoted
                // literal.
                dtInventory = DB.GetData(Strsql + " where billno='" + SqlText(EditBillNo) + "' order by inv.recordid asc");
                // Header values come from the first row of the bill only. When POBillNo is empty,
                // the CASE falls back to BillNo for the supplier bill field.
                DataTable dtBillInfo = DB.GetData("select top 1 Vendorid,case isnull(POBillNo,'') when '' " +
                                                    "then BillNo else POBillNo end as 'POBillNo', BillDate,ReceiveDate,DueDate,ve.VendorName,RX_InventoryMgmt.Remark from RX_InventoryMgmt " + 
                                                    " left outer join rx_vendor ve on ve.Recordid= RX_InventoryMgmt.vendorid where billno='" + SqlText(EditBillNo) + "'");
                if (dtBillInfo.Rows.Count > 0)
                {
                    txtPOBillNo.Text = dtBillInfo.Rows[0]["POBillNo"].ToString().Trim();
                    txtRemark.Text = dtBillInfo.Rows[0]["Remark"].ToString().Trim();
                    txtSupplierName.TextBox1.Text = dtBillInfo.Rows[0]["VendorName"].ToString().Trim();
                    txtSupplierName.TextBox1.Tag = dtBillInfo.Rows[0]["Vendorid"].ToString().Trim();
                    // The date is formatted to MM/dd/yyyy and parsed again, which keeps only the
                    // day. A value that IsValidateDate rejects falls back to CurrentDate.
                    dtpBillDate.SelectedDate = ClsGeneral.IsValidateDate(dtBillInfo.Rows[0]["BillDate"].ToString().Trim()) ?
                                                Convert.ToDateTime(Convert.ToDateTime(dtBillInfo.Rows[0]["BillDate"].ToString().Trim()).ToString("MM/dd/yyyy")) : GlobalData.GlobalVariables.CurrentDate;
                    dtpReceiveDate.SelectedDate = ClsGeneral.IsValidateDate(dtBillInfo.Rows[0]["ReceiveDate"].ToString().Trim()) ? 
                                                Convert.ToDateTime(Convert.ToDateTime(dtBillInfo.Rows[0]["ReceiveDate"].ToString().Trim()).ToString("MM/dd/yyyy")) : GlobalData.GlobalVariables.CurrentDate;
                    // The UPDATE text marks every row of this bill inuse=1. It is passed only when
                    // a header row was found; ResetHeaderField and btnCancel_Click pass the
                    // matching inuse=0 statement.
                    DB.GetData("update rx_inventorymgmt set inuse=1 where billno='" + SqlText(EditBillNo) + "'");
                }
                // The bill number field is set even when no header row came back. In that case the
                // grid query, filtered on the same bill number, has no rows either.
                txtBillNo.Text = EditBillNo.Trim();
                // dgvWidthSetting must follow the rebinding because it numbers and formats the new
                // rows and recomputes the totals.
                dgvRecords.ItemsSource = ClsGeneral.modifyTable(dtInventory, false).DefaultView;
                dgvWidthSetting();
                ResetItemInsertField();
                ResetInfoField();
                GetTotalField();
            }
        }

        /// <summary>
        /// Add the matched lines of the invoice opened from Invoice_Import (Save Invoice) to the bill
        /// </summary>
        private void GetImportInventory()
        {
            // Runs only in add mode with an import key; edit mode never pulls import lines.
            if (ImportUniqueFileID.Trim() != "" && PageOpenMode == 1)
            {
                DataTable dtImport;
                // The inner join keeps only temp lines whose ItemNo equals an rx_drug ItemNumber.
                // DrugID and DrugName are taken from that rx_drug row, not from the temp table.
                using (System.Data.SqlClient.SqlConnection con = new GARLADOR.DAL.ConnManager().OpenDBConnection)
                using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("select iv.*,dr.RecordID as 'DrugID',dr.ItemName as 'DrugName' from Temp_RX_InventoryMgmt iv " +
                    " inner join rx_drug dr on dr.ItemNumber=iv.ItemNo where iv.UniqueFileID=@UniqueFileID order by iv.RecordID asc", con))
                {
                    cmd.Parameters.AddWithValue("@UniqueFileID", ImportUniqueFileID.Trim());
                    dtImport = DB.GetData(cmd);
                }
                // With no matching lines, the header and grid stay as the load sequence left them.
                if (dtImport.Rows.Count <= 0) return;
                // Supplier and supplier bill number are read from the first line only, so one
                // import fills one bill header.
                txtSupplierName.TextBox1.Text = dtImport.Rows[0]["VendorName"].ToString().Trim();
                txtSupplierName.TextBox1.Tag = dtImport.Rows[0]["VendorID"].ToString().Trim();
                txtPOBillNo.Text = dtImport.Rows[0]["POBillNo"].ToString().Trim();
                if (ClsGeneral.IsValidateDate(ImportBillDate.Trim()))
                    dtpBillDate.SelectedDate = Convert.ToDateTime(Convert.ToDateTime(ImportBillDate.Trim()).ToString("MM/dd/yyyy"));
                // Each line is replayed through the manual entry path. getDrugDetails runs first
                // because it fills Pack, ItemSize and the VAT field and also writes its own batch,
                // expiry and price defaults; the imported values set after it overwrite those
                // defaults. If chkReturnItem is checked, getDrugDetails takes its return branch
                // for every line.
                foreach (System.Data.DataRow dr in dtImport.Rows)
                {
                    txtItemSku.TextBox1.Text = dr["DrugName"].ToString().Trim();
                    txtItemSku.TextBox1.Tag = dr["DrugID"].ToString().Trim();
                    getDrugDetails(dr["DrugID"].ToString().Trim());
                    txtBatch.Text = dr["Batch"].ToString().Trim();
                    // Dashes become slashes so SetEditExpiry can split the value; "05-27" becomes
                    // month "05" and year "27".
                    SetEditExpiry(dr["Expiry"].ToString().Replace("-", "/").Trim());
                    txtExpMonth.Text = ClsGeneral.validateExPMonth(txtExpMonth.Text.Trim());
                    // The temp column QtyIn feeds the purchased quantity, and the temp column Rate
                    // feeds the purchase rate.
                    txtQty.Text = dr["QtyIn"].ToString().Trim();
                    txtFqty.Text = dr["FQty"].ToString().Trim();
                    txtMRP.Text = dr["MRP"].ToString().Trim();
                    txtPurchaseRate.Text = dr["Rate"].ToString().Trim();
                    txtDiscount.Text = dr["Disc"].ToString().Trim();
                    //rows not yet drawn have no container for AddItemToList's batch check, so the list is rebuilt from dtInventory
                    dgvRecords.ItemsSource = null;
                    // A line that fails CalculateNetAmount's checks is skipped and the loop goes
                    // on to the next line. Lines that pass are appended with IsAdd true and no row
                    // index.
                    if (CalculateNetAmount("0")) AddItemToList(true, -1);
                }
                // The grid is bound once after the loop. dgvWidthSetting then numbers the rows,
                // recomputes the totals and clears the entry fields still holding the last
                // imported line.
                dgvRecords.ItemsSource = ClsGeneral.modifyTable(dtInventory, false).DefaultView;
                dgvWidthSetting();
            }
        }

        /// <summary>
        /// Initialize Inventory
        /// </summary>
        private void InitializeInv()
        {
            // The where 1=2 filter returns no rows, so the query only defines the column names and
            // types, SNo through NetAmt, that the rest of the class reads by name. Constant
            // columns such as RecordID '0', Updated '0' and Challan '' come back as text columns,
            // which matches how grid cells are read through ToString.
            try
            {
                //Prepare Inventory Management Table Structure
                dtInventory = DB.GetData("select '' as 'SNo'," +
                    "'0' as 'RecordID'," +
                    "'0' as 'Updated'," +
                    "'' as 'Challan'," +
                    "inv.DrugID," +
                    "dr.ItemNumber," +
                    "dr.ItemName," +
                    "isnull(Batch,'0') as 'Batch', " +
                    "inv.Expiry as 'Expiry'," +
                    "inv.Unit as 'Unit'," +
                    "inv.Ptrate as 'Ptrate'," +
                    "isnull(inv.QtyIn,'0') as 'Qty'," +
                    "isnull(inv.FQty,'0') as 'FQty'," +
                    "'0' as 'TotalQty'," +
                    "isnull(inv.MRP,'0.00') as 'MRP', " +
                    "isnull(inv.PurchaseRate,'0.00') as 'PurchaseRate'," +
                    "convert(money,'0.00') as 'Amt', " +
                    "isnull(inv.Discount,'0') as 'Discount'," +
                    "convert(money,isnull(inv.DiscountAmt,'0')) as 'DiscountAmt', " +
                    "isnull(inv.VAT,'0.00') as 'VAT'," +
                    "convert(money,isnull(inv.VATAmt,'0')) as 'VATAmt', " +
                    "'' as 'SC'," +
                    "'' as 'ScAmt'," +
                    "convert(money,isnull(inv.NetAmt,'0.00')) as 'NetAmt' " +
                    "from RX_InventoryMgmt inv  " +
                    " left join rx_drug dr on dr.recordid=inv.drugid where 1=2");
                // Replacing ItemsSource drops any lines the grid held; btnResetAll_Click and
                // btnSave_Click rely on this to empty the bill.
                dgvRecords.ItemsSource = ClsGeneral.modifyTable(dtInventory, false).DefaultView;
                dgvWidthSetting();
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryPurchase", "InitializeInv", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Besides layout, this renumbers rows and formats numeric cells to two decimals. It also
        /// recomputes the totals and clears the item entry and info fields, so every caller that
        /// rebinds the grid resets the entry area through it as well.
        /// </summary>
        public void dgvWidthSetting()
        {
            try
            {
                ClsGeneral.gridsetting(dgvRecords, "TotalQty,Qty,FQty,MRP,DiscountAmt,VATAmt,SchemeAmt,PurchaseRate,Discount,VAT,NetAmt", "Select,SNo");
                // Hidden columns still carry data read later. RecordID and Updated drive
                // btnSave_Click, DrugID is the item key, and Unit and Ptrate are written to the
                // inventory row on save.
                dgvRecords.Columns["RecordID"].Visible = false;
                dgvRecords.Columns["Updated"].Visible = false;
                dgvRecords.Columns["DrugID"].Visible = false;
                dgvRecords.Columns["Unit"].Visible = false;
                dgvRecords.Columns["Ptrate"].Visible = false;
                dgvRecords.Columns["Select"].Title = "";
                dgvRecords.Columns["SNo"].Title = "";
                dgvRecords.Columns["ItemNumber"].Visible = false;
                dgvRecords.Columns["ItemNumber"].Title = "ItemNo";
                dgvRecords.Columns["TotalQty"].Visible = false;
                dgvRecords.Columns["TotalQty"].Title = "T.Qty";
                dgvRecords.Columns["PurchaseRate"].Title = "Pur.Rate";
                dgvRecords.Columns["Amt"].Title = "Gr.Amt";
                dgvRecords.Columns["Discount"].Title = "Dis%";
                dgvRecords.Columns["DiscountAmt"].Visible = false;
                dgvRecords.Columns["DiscountAmt"].Title = "DisAmt";
                dgvRecords.Columns["VAT"].Title = "VAT%";
                dgvRecords.Columns["VATAmt"].Visible = false;
                dgvRecords.Columns["SC"].Visible = false;
                dgvRecords.Columns["ScAmt"].Visible = false;
                

                //Number Count
                int SkNo = 1;
                // Numbering and formatting work on the drawn row containers. Any cell value that
                // passes ClsGeneral.IsNumeric is rewritten with two decimals, so "5" shows as
                // "5.00"; other text is left as it is.
                foreach (var items in dgvRecords.Items)
                {
                    var currentRow = dgvRecords.GetContainerFromItem(items) as DataRow;
                    // A row without a container ends the whole method here, so the totals and
                    // field resets after the loop do not run on that call.
                    if (currentRow == null) return;
                    currentRow.Cells["SNo"].Content = SkNo.ToString();

                    if (ClsGeneral.IsNumeric(currentRow.Cells["Qty"].Content.ToString().Trim())) currentRow.Cells["Qty"].Content = string.Format("{0:0.00}", Convert.ToDouble(currentRow.Cells["Qty"].Content.ToString().Trim()));
                    if (ClsGeneral.IsNumeric(currentRow.Cells["FQty"].Content.ToString().Trim())) currentRow.Cells["FQty"].Content = string.Format("{0:0.00}", Convert.ToDouble(currentRow.Cells["FQty"].Content.ToString().Trim()));
                    if (ClsGeneral.IsNumeric(currentRow.Cells["TotalQty"].Content.ToString().Trim())) currentRow.Cells["TotalQty"].Content = string.Format("{0:0.00}", Convert.ToDouble(currentRow.Cells["TotalQty"].Content.ToString().Trim()));
                    if (ClsGeneral.IsNumeric(currentRow.Cells["MRP"].Content.ToString().Trim())) currentRow.Cells["MRP"].Content = string.Format("{0:0.00}", Convert.ToDouble(currentRow.Cells["MRP"].Content.ToString().Trim()));
                    if (ClsGeneral.IsNumeric(currentRow.Cells["PurchaseRate"].Content.ToString().Trim())) currentRow.Cells["PurchaseRate"].Content = string.Format("{0:0.00}", Convert.ToDouble(currentRow.Cells["PurchaseRate"].Content.ToString().Trim()));
                    if (ClsGeneral.IsNumeric(currentRow.Cells["Discount"].Content.ToString().Trim())) currentRow.Cells["Discount"].Content = string.Format("{0:0.00}", Convert.ToDouble(currentRow.Cells["Discount"].Content.ToString().Trim()));
                    if (ClsGeneral.IsNumeric(currentRow.Cells["VAT"].Content.ToString().Trim())) currentRow.Cells["VAT"].Content = string.Format("{0:0.00}", Convert.ToDouble(currentRow.Cells["VAT"].Content.ToString().Trim()));
                    if (ClsGeneral.IsNumeric(currentRow.Cells["Amt"].Content.ToString().Trim())) currentRow.Cells["Amt"].Content = string.Format("{0:0.00}", Convert.ToDouble(currentRow.Cells["Amt"].Content.ToString().Trim()));
                    if (ClsGeneral.IsNumeric(currentRow.Cells["DiscountAmt"].Content.ToString().Trim())) currentRow.Cells["DiscountAmt"].Content = string.Format("{0:0.00}", Convert.ToDouble(currentRow.Cells["DiscountAmt"].Content.ToString().Trim()));
                    if (ClsGeneral.IsNumeric(currentRow.Cells["VATAmt"].Content.ToString().Trim())) currentRow.Cells["VATAmt"].Content = string.Format("{0:0.00}", Convert.ToDouble(currentRow.Cells["VATAmt"].Content.ToString().Trim()));
                    if (ClsGeneral.IsNumeric(currentRow.Cells["NetAmt"].Content.ToString().Trim())) currentRow.Cells["NetAmt"].Content = string.Format("{0:0.00}", Convert.ToDouble(currentRow.Cells["NetAmt"].Content.ToString().Trim()));

                    SkNo++;
                }
                dgvRecords.Columns["NetAmt"].Width = 70;
                
                // Totals are taken after the loop so they add up the freshly formatted cells.
                GetTotalField();
                ResetItemInsertField();
                ResetInfoField();
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                Errorlog.WriteError("InventoryPurchase", "dgvWidthSetting", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Gate for changing the quantity of a line already stored in RX_InventoryMgmt.
        /// txtNetAmt_KeyDown calls it after CalculateNetAmount and before AddItemToList, and a
        /// false result stops the change. It returns true without any query when no row is being
        /// edited, when the row has no stored RecordID, or when the new quantity equals the stored
        /// one.
        /// </summary>
        private bool CheckQtyAlreadySale(int EditRowIndex)
        {
            try
            {
                if (EditRowIndex > -1)
                {
                    dgvRecords.CurrentItem = dgvRecords.Items[EditRowIndex];
                    var currentRow1 = dgvRecords.GetContainerFromItem(dgvRecords.CurrentItem) as DataRow;
                    
                    TotalItemQty = 0;
                    if (ClsGeneral.IsNonZeroNumeric(txtQty.Text.Trim())) TotalItemQty += Convert.ToDouble(txtQty.Text.Trim());
                    if (ClsGeneral.IsNonZeroNumeric(txtFqty.Text.Trim())) TotalItemQty += Convert.ToDouble(txtFqty.Text.Trim());
                    // New line total in base units with free goods included: Qty 10 and FQty 2
                    // with Pack 10 and Size 1 give 120. This matches how AddItemToList fills
                    // TotalQty.
                    TotalItemQty = TotalItemQty * Pack * ItemSize;

                    double QI = 0;
                    // A non-zero RecordID marks a stored line; new lines skip every check below.
                    if (currentRow1.Cells["RecordID"].Content != null && ClsGeneral.IsNonZeroNumeric(currentRow1.Cells["RecordID"].Content.ToString().Trim()))
                    {
                        // QI is the stored QtyIn of that record. If no record comes back, the
                        // grid's TotalQty is used instead.
                        DataTable dt = DB.GetData("select isnull(QtyIn,'0') as 'QtyIn' from RX_InventoryMgmt where Recordid='" + currentRow1.Cells["Recordid"].Content.ToString().Trim() + "'");
                        if (dt.Rows.Count > 0)
                        {
                            QI = Convert.ToDouble(dt.Rows[0]["QtyIn"].ToString().Trim());
                        }
                        else
                        {
                            if (ClsGeneral.IsNonZeroNumeric(currentRow1.Cells["TotalQty"].Content.ToString().Trim()))
                                QI = Convert.ToDouble(currentRow1.Cells["TotalQty"].Content.ToString().Trim());
                        }

                        // An unchanged quantity needs no stock check.
                        if (TotalItemQty == QI) return true;

                        // Only lines with a drug id and a positive TotalQty are checked, so return
                        // lines with negative totals pass through.
                        if (ClsGeneral.IsNonZeroNumeric(currentRow1.Cells["DrugID"].Content.ToString().Trim()) && Convert.ToDouble(currentRow1.Cells["TotalQty"].Content.ToString().Trim()) > 0)
                        {
                            QOH = 0;
                            // The RXP_UpdateQTYInHand call for the drug is placed before
                            // rx_drug.QOH is read. The same pairing appears everywhere QOH is read
                            // in this class.
                            DB.GetData("RXP_UpdateQTYInHand", "@DrugID", currentRow1.Cells["DrugID"].Content.ToString().Trim());
                            DataTable dtqoh = DB.GetData("select isnull(QOH,'0') as 'QOH' from rx_drug where recordid='" + currentRow1.Cells["DrugID"].Content.ToString().Trim() + "'");
                            if (dtqoh.Rows.Count > 0)
                            {
                                if (ClsGeneral.IsNumeric(dtqoh.Rows[0]["QOH"].ToString().Trim()))
                                {
                                    QOH = Convert.ToDouble(dtqoh.Rows[0]["QOH"].ToString().Trim());
                                    // With nothing in hand, a stored line may not be changed at
                                    // all.
                                    if (QOH <= 0)
                                    {
                                        v.MsgBox("Edit for this Item Not allowed.\r\n\r\nSince Qty In Hand  is ( " + dtqoh.Rows[0]["QOH"].ToString().Replace(".0000", "").Trim() + " )...");
                                        txtQty.Focus();
                                        txtQty.SelectAll();
                                        return false;
                                    }

                                    // Batch balance is sum(QtyIn) minus sum(QtyOut) over every row
                                    // with this drug and batch. The outer filter keeps the result
                                    // only when it is zero or more, so a negative balance returns
                                    // no row and is reported as already sold.
                                    DataTable dtsoldqty = DB.GetData("select * from (select Isnull(sum(convert(MONEY,isnull(QtyIn,0)))  " +
                                                    "- sum(convert(MONEY,isnull(QtyOut,0))),0) as 'QOH' from RX_InventoryMgmt where DrugID='" +
                                                    currentRow1.Cells["DrugID"].Content.ToString().Trim() + "' and batch='" + currentRow1.Cells["Batch"].Content.ToString().Replace("'", "''").Trim() + "')abc where abc.QOH>=0 ");
                                    if (dtsoldqty.Rows.Count <= 0)
                                    {
                                        v.MsgBox("Edit for this Item Not allowed.\r\n\r\nSince Qty from this batch already sold...");
                                        txtQty.Focus();
                                        txtQty.SelectAll();
                                        return false;
                                    }
                                    // The batch must still hold the amount being taken back. QI
                                    // 120 edited to 100 takes back 20, so a balance of 15 blocks
                                    // the edit and 25 allows it. Raising the quantity makes QI −
                                    // TotalItemQty negative, which any non-negative balance
                                    // passes.
                                    if (Convert.ToDouble(dtsoldqty.Rows[0]["QOH"].ToString().Trim()) < (QI - TotalItemQty))
                                    {
                                        v.MsgBox("Edit for this Item Not allowed.\r\n\r\nSince Qty In Hand  is ( " + dtsoldqty.Rows[0]["QOH"].ToString().Replace(".0000", "").Trim() + " )...");
                                        txtQty.Focus();
                                        txtQty.SelectAll();
                                        return false;
                                    }
                                }
                                else
                                {
                                    // When QOH is not numeric, the in-hand test is skipped and
                                    // only the batch balance checks run.
                                    DataTable dtsoldqty = DB.GetData("select * from (select Isnull(sum(convert(MONEY,isnull(QtyIn,0)))  " +
                                                    "- sum(convert(MONEY,isnull(QtyOut,0))),0) as 'QOH' from RX_InventoryMgmt where DrugID='" +
                                                    currentRow1.Cells["DrugID"].Content.ToString().Trim() + "' and batch='" + currentRow1.Cells["Batch"].Content.ToString().Replace("'", "''").Trim() + "')abc where abc.QOH>=0 ");
                                    if (dtsoldqty.Rows.Count <= 0)
                                    {
                                        v.MsgBox("Edit for this Item Not allowed.\r\n\r\nSince Qty from this batch already sold...");
                                        txtQty.Focus();
                                        txtQty.SelectAll();
                                        return false;
                                    }
                                    if (Convert.ToDouble(dtsoldqty.Rows[0]["QOH"].ToString().Trim()) < (QI - TotalItemQty))
                                    {
                                        v.MsgBox("Edit for this Item Not allowed.\r\n\r\nSince Qty In Hand  is ( " + dtsoldqty.Rows[0]["QOH"].ToString().Replace(".0000", "").Trim() + " )...");
                                        txtQty.Focus();
                                        txtQty.SelectAll();
                                        return false;
                                    }
                                }

                            }
                        }
                    }
                }
                // Reached when no edit index is set, when the row is new, or when every check
                // passed.
                return true;
            }
            catch (Exception ex)
            {
                // Any exception blocks the change by returning false. That includes a missing
                // container at the edit index.
                Errorlog.WriteError("PurchaseChalan", "CheckQtyAlreadySale", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
                return false;
            }
        }

        #region User Events

        /// <summary>
        /// Starting a lookup cancels any pending row edit, so the next commit from
        /// txtNetAmt_KeyDown appends a new line.
        /// </summary>
        private void Drug_Press(object sender, RoutedEventArgs e)
        {
            EditRowIndex = -1;
            IsAdd = true;
            getDrugDetails(txtItemSku.TextBox1.Tag.ToString().Trim());
        }

        /// <summary>
        /// Runs only for a chosen supplier (Tag neither empty nor "0"). When that supplier has
        /// unused challan rows, the grid is replaced with them; otherwise the grid is left as it
        /// is.
        /// </summary>
        private void Supplier_Press(object sender, RoutedEventArgs e)
        {
            try
            {
                if (txtSupplierName.TextBox1.Text.Trim() != "" && txtSupplierName.TextBox1.Tag.ToString().Trim() != "" && txtSupplierName.TextBox1.Tag.ToString().Trim() != "0")
                {
                    DataTable dt1;
                    // dt1 lists the supplier's distinct unused challans, newest first. Here it
                    // only decides whether any exist.
                    using (System.Data.SqlClient.SqlConnection con = new GARLADOR.DAL.ConnManager().OpenDBConnection)
                    using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("select ROW_NUMBER() over (order by CONVERT(datetime,CONVERT(varchar(20),ChallanDate,101)) desc) as 'SNo', ChallanNo,ChallanDate,Type from ( select distinct ChallanNo,CONVERT(varchar(20),ChallanDate,101) ChallanDate,upper(ChallanType) as 'Type' from rx_inventorymgmt inv  left join rx_drug dr on dr.recordid=inv.drugid where vendorid=@VendorID"
                        + " and isnull(ChallanUsed,0)=0 and isnull(inv.ChallanNo,'')!='' )aaa order by CONVERT(datetime,CONVERT(varchar(20),ChallanDate,101)) desc", con))
                    {
                        cmd.Parameters.AddWithValue("@VendorID", txtSupplierName.TextBox1.Tag.ToString().Trim());
                        dt1 = DB.GetData(cmd);
                    }
                    if (dt1.Rows.Count > 0)
                    {
                        // Challan is SQL text, not a list of numbers. It is pasted into the IN
                        // (...) clause as a subquery and shares the @VendorID parameter, so the IN
                        // set is every unused, non-empty ChallanNo of that supplier.
                        string Challan = "select ChallanNo from rx_inventorymgmt where vendorid=@VendorID and isnull(ChallanUsed,0)=0 and isnull(ChallanNo,'')!=''";
                        if (Challan.Trim() != "")
                        {
                            string strSql = "";
                            // Challan rows keep their RecordID and ChallanNo, take TotalQty
                            // straight from QtyIn, and compute Amt as QtyPurchase × PurchaseRate.
                            // Saving them therefore takes the update path in btnSave_Click rather
                            // than an insert.
                            strSql = "select '' as 'SNo'," +
                                "inv.recordid RecordID," +
                                "'0' as 'Updated'," +
                                "inv.ChallanNo as 'Challan'," +
                                "inv.DrugID," +
                                "dr.ItemNumber," +
                                "dr.ItemName," +
                                "isnull(Batch,'0') as 'Batch', " +
                                "inv.Expiry  as 'Expiry'," +
                                "inv.Unit as 'Unit'," +
                                "inv.Ptrate as 'Ptrate'," +
                                "isnull(inv.QtyPurchase,'0') as 'Qty'," +
                                "isnull(inv.FQty,'0') as 'FQty'," +
                                "isnull(inv.QtyIn,'0') as 'TotalQty'," +
                                "isnull(inv.MRP,'0.00') as 'MRP', " +
                                "isnull(inv.PurchaseRate,'0.00') as 'PurchaseRate'," +
                                "convert(money,isnull(inv.QtyPurchase,'0.00'))* convert(money,isnull(inv.PurchaseRate,'0.00')) as 'Amt', " +
                                "isnull(inv.Discount,'0') as 'Discount'," +
                                "convert(money,isnull(inv.DiscountAmt,'0')) as 'DiscountAmt', " +
                                "isnull(inv.VAT,'0.00') as 'VAT'," +
                                "convert(money,isnull(inv.VATAmt,'0')) as 'VATAmt', " +
                                "isnull(inv.SC,'0.00') as 'SC'," +
                                "isnull(inv.SCAmt,'0.00') as 'ScAmt'," +
                                "convert(money,isnull(inv.NetAmt,'0.00')) as 'NetAmt' " +
                                "from rx_inventorymgmt inv  left join rx_drug dr on dr.recordid=inv.drugid";
                            using (System.Data.SqlClient.SqlConnection con = new GARLADOR.DAL.ConnManager().OpenDBConnection)
                            using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(strSql + " where inv.vendorid=@VendorID and inv.ChallanNo in (" + Challan.Trim() + ") and isnull(ChallanUsed,0)=0 and isnull(inv.ChallanNo,'')!='' order by inv.recordid asc", con))
                            {
                                cmd.Parameters.AddWithValue("@VendorID", txtSupplierName.TextBox1.Tag.ToString().Trim());
                                // dtInventory is replaced, so any lines entered before the
                                // supplier was picked leave the grid.
                                dtInventory = DB.GetData(cmd);
                            }
                            dgvRecords.ItemsSource = ClsGeneral.modifyTable(dtInventory, false).DefaultView;
                            dgvWidthSetting();
                        }
                    }
                    // Focus moves on to the bill number whether or not challans were found.
                    txtBillNo.Focus();
                    txtBillNo.SelectAll();
                }

            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                Errorlog.WriteError("PurchaseChalan", "Supplier_Press", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Fills the entry and info fields for one drug id. With chkReturnItem checked, it lets the
        /// user pick an unadjusted return row and appends it to the grid at once. Otherwise it
        /// takes defaults from the drug master and the latest purchase row and leaves the rest of
        /// the entry to the user.
        /// </summary>
        private void getDrugDetails(string DrugID)
        {
            try
            {
                grpHistory.Visibility = Visibility.Hidden;
                // The id must pass ClsGeneral.IsNumeric and be non-empty before either branch
                // builds a query with it.
                if (ClsGeneral.IsNumeric(DrugID.Trim()) && DrugID.Trim() != "")
                {
                    if (chkReturnItem.IsChecked == true)
                    {
                        try
                        {
                            this.Cursor = Cursors.Wait;
                            DataTable dt2;
                            // Lists open returns of this drug from any supplier: InventoryType
                            // 'return', ReturnAdjustment unset, VendorID not 0, newest first, with
                            // the quantity shown negated.
                            dt2 = DB.GetData("select ROW_NUMBER() over(order by RX_InventoryMgmt.createdDate desc) as 'SNo',RX_InventoryMgmt.RecordID,RX_InventoryMgmt.BillNo,RX_InventoryMgmt.POBillNo,RX_InventoryMgmt.tType, RX_InventoryMgmt.CreatedDate as 'Date',RX_InventoryMgmt.VendorID,dr.ItemNumber,dr.ItemName,batch,Expiry Expiry, 0- convert(money,isnull(QtyPurchase,'0')) Qty, RX_InventoryMgmt.MRP,RX_InventoryMgmt.PurchaseRate,RX_InventoryMgmt.NetAmt as 'NetAmt'   from RX_InventoryMgmt left join rx_drug dr on dr.recordid=RX_InventoryMgmt.drugid  where RX_InventoryMgmt.VendorID!=0 and InventoryType='return'  and isnull(ReturnAdjustment,0)=0 and RX_InventoryMgmt.DrugID='" + DrugID.Trim() + "' order by RX_InventoryMgmt.createdDate desc");
                            if(dt2.Rows.Count > 0)
                            {
                                // The ReturnItemAdjustment control gets the current supplier and
                                // the candidate rows. InvRecordID is read right after
                                // BackGroundPopup returns, and a non-zero value is the chosen
                                // return row.
                                ReturnItemAdjustment objReturnItemAdjustment = new ReturnItemAdjustment();
                                objReturnItemAdjustment.VendorID = txtSupplierName.TextBox1.Tag.ToString().Trim();
                                objReturnItemAdjustment.dtReturn = dt2;
                                ClsGeneral.BackGroundPopup(objReturnItemAdjustment);
                                if (ClsGeneral.IsNonZeroNumeric(objReturnItemAdjustment.InvRecordID.Trim()))
                                {
                                    dt2 = DB.GetData("select dr.recordid as 'DrugID',mu.Description as 'Unit',iTy.Description as 'ItemType', iCa.Description as 'Category',dr.* from rx_drug dr " +
                                                        " left outer join rx_master mu on mu.recordid=dr.unit " +
                                                        " left outer join rx_master iTy on iTy.recordid=dr.itemtype " +
                                                        " left outer join rx_master iCa on iCa.recordid=dr.itemcategory " +
                                                        " where dr.recordid='" + DrugID.Trim() + "'");
                                    if (dt2.Rows.Count > 0)
                                    {
                                        // Reads the chosen return row for batch, expiry, prices
                                        // and quantity; the row must match both the drug id and
                                        // the record id.
                                        DataTable dt1 = DB.GetData("select top 1 inv.Recordid,inv.DrugID,dr.ItemNumber,dr.ItemName,isnull(Batch,'0') as 'Batch', inv.Expiry as 'Expiry',0- convert(money,isnull(inv.QtyPurchase,'0')) as 'Qty', isnull(inv.FQty,'0') as 'FQty',isnull(inv.MRP,'0.00') as 'MRP', isnull(inv.PurchaseRate,'0.00') as 'PurchaseRate',isnull(inv.Discount,'0') as 'Discount', isnull(inv.VAT,'0.00') as 'VAT',isnull(inv.NetAmt,'0.00') as 'NetAmt' from RX_InventoryMgmt inv  left join rx_drug dr on dr.recordid=inv.drugid where inv.drugid='" + DrugID.Trim() + "' and inv.Recordid='"+ objReturnItemAdjustment.InvRecordID.Trim() +"'");
                                        if (dt1.Rows.Count > 0)
                                        {
                                            txtBatch.Text = dt1.Rows[0]["Batch"].ToString().Trim();
                                            try
                                            {
                                                SetEditExpiry(dt1.Rows[0]["Expiry"].ToString().Trim());
                                            }
                                            catch
                                            {
                                                defaultExpiry();
                                            }
                                            txtDiscount.Text = dt1.Rows[0]["Discount"].ToString().Trim();
                                            txtPurchaseRate.Text = dt1.Rows[0]["PurchaseRate"].ToString().Trim();
                                            txtMRP.Text = dt1.Rows[0]["MRP"].ToString().Trim();
                                            txtQty.Text = dt1.Rows[0]["Qty"].ToString().Trim();
                                            // Any quantity that passes IsNonZeroNumeric becomes
                                            // -1, so the added line returns one unit. A stored
                                            // QtyPurchase of 5 reads as -5 and is entered as -1.
                                            if (ClsGeneral.IsNonZeroNumeric(txtQty.Text.Trim()))
                                            {
                                                txtQty.Text = "-1";
                                            }
                                        }
                                        else
                                        {
                                            defaultExpiry();
                                            txtPurchaseRate.Text = dt2.Rows[0]["PurchaseRate"].ToString().Trim();
                                            txtMRP.Text = dt2.Rows[0]["MRP"].ToString().Trim();
                                        }

                                        // A numeric master VAT is copied in and locked read-only;
                                        // otherwise VAT starts at 0 and stays editable.
                                        if (ClsGeneral.IsNumeric(dt2.Rows[0]["VAT"].ToString().Trim()))
                                        {
                                            txtVAT.Text = dt2.Rows[0]["VAT"].ToString().Trim();
                                            txtVAT.IsReadOnly = true;
                                        }
                                        else
                                        {
                                            txtVAT.Text = "0";
                                            txtVAT.IsReadOnly = false;
                                        }

                                        // The current drug id and name go into
                                        // GlobalData.GlobalVariables; btnDelete_Click clears both
                                        // again.
                                        GlobalData.GlobalVariables.DrugRID = DrugID.Trim();
                                        GlobalData.GlobalVariables.DrugName = dt2.Rows[0]["ItemName"].ToString().Trim();
                                        txtItemNoInfo.Text = DrugID.Trim();
                                        txtQOH.Text = dt2.Rows[0]["QOH"].ToString().Trim();
                                        txtMfgInfo.Text = dt2.Rows[0]["Mfg"].ToString().Trim();
                                        txtTypeInfo.Text = dt2.Rows[0]["ItemType"].ToString().ToUpper().Trim();
                                        txtUnitInfo.Text = dt2.Rows[0]["Unit"].ToString().ToUpper().Trim();
                                        Pack = 0;
                                        ItemSize = 0;
                                        // A Pack or Size that is not a non-zero number counts as 1
                                        // so quantities still scale. The info boxes still show the
                                        // raw master text.
                                        if (ClsGeneral.IsNonZeroNumeric(dt2.Rows[0]["Pack"].ToString().Trim())) Pack = Convert.ToDouble(dt2.Rows[0]["Pack"].ToString().Trim()); else Pack = 1;
                                        if (ClsGeneral.IsNonZeroNumeric(dt2.Rows[0]["Size"].ToString().Trim())) ItemSize = Convert.ToDouble(dt2.Rows[0]["Size"].ToString().Trim()); else ItemSize = 1;
                                        txtPackInfo.Text = dt2.Rows[0]["Pack"].ToString().Trim();
                                        txtSizeInfo.Text = dt2.Rows[0]["Size"].ToString().Trim();
                                        txtCategoryInfo.Text = dt2.Rows[0]["Category"].ToString().ToUpper().Trim();

                                        // The return line is calculated and appended with no
                                        // further input. Because chkReturnItem is checked,
                                        // CalculateNetAmount skips its stock check for the
                                        // negative quantity.
                                        if (CalculateNetAmount("0"))
                                        {
                                            if (AddItemToList(true, -1))
                                            {
                                                // The appended line is the last grid item. Its
                                                // RecordID cell is set to the chosen return row, so
                                                // btnSave_Click updates that stored row instead of
                                                // inserting a new one. If the new row has no
                                                // container yet, the method returns without setting
                                                // RecordID.
                                                dgvRecords.CurrentItem = dgvRecords.Items[dgvRecords.Items.Count - 1];
                                                var currentRow1 = dgvRecords.GetContainerFromItem(dgvRecords.CurrentItem) as DataRow;
                                                if (currentRow1 == null) return;
                                                dgvRecords.BeginEdit();
                                                currentRow1.Cells["RecordID"].Content = objReturnItemAdjustment.InvRecordID.Trim();
                                                dgvRecords.EndEdit();
                                            }
                                            txtItemSku.TextBox1.Focus();
                                            txtItemSku.TextBox1.SelectAll();
                                        }
                                    }

                                }
                                else
                                {
                                    // Closing the picker without a choice ends here, with the item
                                    // field focused again.
                                    v.MsgBox("Invalid Item....");
                                    txtItemSku.TextBox1.Focus();
                                    txtItemSku.TextBox1.SelectAll();
                                    return;
                                }
                            }
                            else
                            {
                                v.MsgBox("Item Not found as Return in Inventory....");
                                txtItemSku.TextBox1.Focus();
                                txtItemSku.TextBox1.SelectAll();
                                return;
                            }
                        }
                        catch (Exception ex)
                        {
                            txtItemSku.TextBox1.Focus();
                            txtItemSku.TextBox1.SelectAll();
                            Errorlog.WriteError("InventoryPurchase", "btnCheckRetun_Click", ex.Message, ex.StackTrace);
                            v.MsgBox(ex.Message);
                        }
                    }
                    else
                    {
                        // Normal purchase entry. The drug must exist in rx_drug, and the most
                        // recent purchase row of the drug (highest recordid) supplies the batch,
                        // expiry, discount, rate and MRP defaults.
                        DB.GetData("RXP_UpdateQTYInHand", "@DrugID", DrugID);
                        DataTable dt2 = DB.GetData("select dr.recordid as 'DrugID',mu.Description as 'Unit',iTy.Description as 'ItemType', iCa.Description as 'Category',dr.* from rx_drug dr " +
                                                    " left outer join rx_master mu on mu.recordid=dr.unit " +
                                                    " left outer join rx_master iTy on iTy.recordid=dr.itemtype " +
                                                    " left outer join rx_master iCa on iCa.recordid=dr.itemcategory " +
                                                    " where dr.recordid='" + DrugID.Trim() + "'");
                        if (dt2.Rows.Count > 0)
                        {
                            DataTable dt1 = DB.GetData("select top 1 inv.Recordid,inv.DrugID,dr.ItemNumber,dr.ItemName,isnull(Batch,'0') as 'Batch', " +
                                                           "inv.Expiry as 'Expiry',isnull(inv.QtyIn,'0') as 'Qty', isnull(inv.FQty,'0') as 'FQty',isnull(inv.MRP,'0.00') as 'MRP', " +
                                                           "isnull(inv.PurchaseRate,'0.00') as 'PurchaseRate',isnull(inv.Discount,'0') as 'Discount', isnull(inv.VAT,'0.00') as 'VAT',isnull(inv.NetAmt,'0.00') as 'NetAmt' " +
                                                           "from RX_InventoryMgmt inv  left join rx_drug dr on dr.recordid=inv.drugid " +
                                                           "where lower(isnull(inv.InventoryType,''))='purchase'  and inv.drugid='" + DrugID.Trim() + "' order by inv.recordid desc");
                            if (dt1.Rows.Count > 0)
                            {
                                txtBatch.Text = dt1.Rows[0]["Batch"].ToString().Trim();
                                try
                                {
                                    SetEditExpiry(dt1.Rows[0]["Expiry"].ToString().Trim());
                                }
                                catch
                                {
                                    defaultExpiry();
                                }
                                txtDiscount.Text = dt1.Rows[0]["Discount"].ToString().Trim();
                                txtPurchaseRate.Text = dt1.Rows[0]["PurchaseRate"].ToString().Trim();
                                txtMRP.Text = dt1.Rows[0]["MRP"].ToString().Trim();
                            }
                            else
                            {
                                // With no earlier purchase, the expiry defaults to the current
                                // month and year, and rate and MRP come from the drug master.
                                defaultExpiry();
                                txtPurchaseRate.Text = dt2.Rows[0]["PurchaseRate"].ToString().Trim();
                                txtMRP.Text = dt2.Rows[0]["MRP"].ToString().Trim();
                            }

                            if (ClsGeneral.IsNumeric(dt2.Rows[0]["VAT"].ToString().Trim()))
                            {
                                txtVAT.Text = dt2.Rows[0]["VAT"].ToString().Trim();
                                txtVAT.IsReadOnly = true;
                            }
                            else
                            {
                                txtVAT.Text = "0";
                                txtVAT.IsReadOnly = false;
                            }

                            GlobalData.GlobalVariables.DrugRID = DrugID.Trim();
                            GlobalData.GlobalVariables.DrugName = dt2.Rows[0]["ItemName"].ToString().Trim();
                            txtItemNoInfo.Text = DrugID.Trim();
                            txtQOH.Text = dt2.Rows[0]["QOH"].ToString().Trim();
                            txtMfgInfo.Text = dt2.Rows[0]["Mfg"].ToString().Trim();
                            txtTypeInfo.Text = dt2.Rows[0]["ItemType"].ToString().ToUpper().Trim();
                            txtUnitInfo.Text = dt2.Rows[0]["Unit"].ToString().ToUpper().Trim();
                            Pack = 0;
                            ItemSize = 0;
                            if (ClsGeneral.IsNonZeroNumeric(dt2.Rows[0]["Pack"].ToString().Trim())) Pack = Convert.ToDouble(dt2.Rows[0]["Pack"].ToString().Trim()); else Pack = 1;
                            if (ClsGeneral.IsNonZeroNumeric(dt2.Rows[0]["Size"].ToString().Trim())) ItemSize = Convert.ToDouble(dt2.Rows[0]["Size"].ToString().Trim()); else ItemSize = 1;
                            txtPackInfo.Text = dt2.Rows[0]["Pack"].ToString().Trim();
                            txtSizeInfo.Text = dt2.Rows[0]["Size"].ToString().Trim();
                            txtCategoryInfo.Text = dt2.Rows[0]["Category"].ToString().ToUpper().Trim();

                            // The amount info fields stay at zero until CalculateNetAmount fills
                            // them for this item.
                            txtDisAmtInfo.Text = "0.00";
                            txtVATAmtInfo.Text = "0.00";
                            txtTotalQtyInfo.Text = "0.00";
                            txtScAmtInfo.Text = "0.00";

                            // Shows the drug's purchases from the last 90 days, or the grpHistory
                            // group when there are none.
                            ItemPurchaseHistory(DrugID.Trim());

                            // Focus lands on the batch field, whose TextChanged handler offers
                            // existing batches while the field is empty.
                            txtBatch.Focus();
                            txtBatch.SelectAll();
                        }
                        else
                        {
                            v.MsgBox("Drug Not Found...");
                            txtItemSku.TextBox1.Focus();
                            txtItemSku.TextBox1.SelectAll();
                        }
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
                Errorlog.WriteError("InventoryPurchase", "getDrugDetails", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
                txtItemSku.TextBox1.Focus();
                txtItemSku.TextBox1.SelectAll();
            }
        }

        /// <summary>
        /// Loads a grid row back into the entry fields so it can be changed and committed again
        /// through txtNetAmt_KeyDown. The three grid handlers call it after setting EditRowIndex
        /// and IsAdd = false, so that commit overwrites this row.
        /// </summary>
        private void getDgvDetails(string DrugID, int RowIndex)
        {
            try
            {
                grpHistory.Visibility = Visibility.Hidden;
                // The row must have a container; otherwise the method returns with the edit state
                // the caller already set.
                dgvRecords.CurrentItem = dgvRecords.Items[RowIndex];
                var currentRow1 = dgvRecords.GetContainerFromItem(dgvRecords.CurrentItem) as DataRow;
                if (currentRow1 == null) return;

                if (ClsGeneral.IsNumeric(DrugID.Trim()) && DrugID.Trim() != "")
                {
                    DB.GetData("RXP_UpdateQTYInHand", "@DrugID", DrugID);
                    DataTable dt2 = DB.GetData("select dr.recordid as 'DrugID',mu.Description as 'Unit',iTy.Description as 'ItemType', iCa.Description as 'Category',dr.* from rx_drug dr " +
                                                " left outer join rx_master mu on mu.recordid=dr.unit " +
                                                " left outer join rx_master iTy on iTy.recordid=dr.itemtype " +
                                                " left outer join rx_master iCa on iCa.recordid=dr.itemcategory " +
                                                " where dr.recordid='" + DrugID.Trim() + "'");
                    if (dt2.Rows.Count > 0)
                    {
                        // Row values take precedence over master data: quantities, prices, VAT and
                        // the info amounts all come from the grid cells.
                        if (RowIndex > -1)
                        {
                            txtItemSku.TextBox1.Text = currentRow1.Cells["ItemName"].Content.ToString().Trim();
                            txtItemSku.TextBox1.Tag = currentRow1.Cells["DrugID"].Content.ToString().Trim();
                            txtBatch.Text = currentRow1.Cells["Batch"].Content.ToString().Trim();
                            SetEditExpiry(currentRow1.Cells["Expiry"].Content.ToString().Trim());
                            txtQty.Text = currentRow1.Cells["Qty"].Content.ToString().Trim();
                            txtFqty.Text = currentRow1.Cells["FQty"].Content.ToString().Trim();
                            txtMRP.Text = currentRow1.Cells["MRP"].Content.ToString().Trim();
                            txtPurchaseRate.Text = currentRow1.Cells["PurchaseRate"].Content.ToString().Trim();
                            txtDiscount.Text = currentRow1.Cells["Discount"].Content.ToString().Trim();
                            // A VAT cell that passes IsNumeric is locked read-only; any other text
                            // becomes an editable 0.
                            if (ClsGeneral.IsNumeric(currentRow1.Cells["VAT"].Content.ToString().Trim()))
                            {
                                txtVAT.Text = currentRow1.Cells["VAT"].Content.ToString().Trim();
                                txtVAT.IsReadOnly = true;
                            }
                            else
                            {
                                txtVAT.Text = "0";
                                txtVAT.IsReadOnly = false;
                            }
                            txtNetAmt.Text = currentRow1.Cells["NetAmt"].Content.ToString().Trim();
                            txtDisAmtInfo.Text = currentRow1.Cells["DiscountAmt"].Content.ToString().Trim();
                            txtVATAmtInfo.Text = currentRow1.Cells["VATAmt"].Content.ToString().Trim();
                            txtTotalQtyInfo.Text = currentRow1.Cells["TotalQty"].Content.ToString().Trim();
                            txtScAmtInfo.Text = currentRow1.Cells["ScAmt"].Content.ToString().Trim();

                            // A plain line opens at the quantity. A challan line opens at MRP,
                            // since its item and quantities may be locked below.
                            if (currentRow1.Cells["Challan"].Content == null || currentRow1.Cells["Challan"].Content.ToString().Trim() == "")
                            {
                                txtQty.Focus();
                                txtQty.SelectAll();
                            }
                            else
                            {
                                txtMRP.Focus();
                                txtMRP.SelectAll();
                            }
                        }
                        else
                        {
                            // Master defaults. Here VAT must be non-zero to be locked, while the
                            // row branch above locks any numeric VAT.
                            txtDiscount.Text = dt2.Rows[0]["Discount"].ToString().Trim();
                            if (ClsGeneral.IsNonZeroNumeric(dt2.Rows[0]["VAT"].ToString().Trim()))
                            {
                                txtVAT.Text = dt2.Rows[0]["VAT"].ToString().Trim();
                                txtVAT.IsReadOnly = true;
                            }
                            else
                            {
                                txtVAT.Text = "0";
                                txtVAT.IsReadOnly = false;
                            }
                            txtPurchaseRate.Text = dt2.Rows[0]["PurchaseRate"].ToString().Trim();
                            txtMRP.Text = dt2.Rows[0]["MRP"].ToString().Trim();
                            txtBatch.Focus();
                            txtBatch.SelectAll();
                        }
                        GlobalData.GlobalVariables.DrugRID = DrugID.Trim();
                        GlobalData.GlobalVariables.DrugName = dt2.Rows[0]["ItemName"].ToString().Trim();
                        txtItemNoInfo.Text = DrugID.Trim();
                        txtQOH.Text = dt2.Rows[0]["QOH"].ToString().Trim();
                        txtMfgInfo.Text = dt2.Rows[0]["Mfg"].ToString().Trim();
                        txtTypeInfo.Text = dt2.Rows[0]["ItemType"].ToString().ToUpper().Trim();
                        txtUnitInfo.Text = dt2.Rows[0]["Unit"].ToString().ToUpper().Trim();
                        Pack = 0;
                        ItemSize = 0;
                        if (ClsGeneral.IsNonZeroNumeric(dt2.Rows[0]["Pack"].ToString().Trim())) Pack = Convert.ToDouble(dt2.Rows[0]["Pack"].ToString().Trim()); else Pack = 1;
                        if (ClsGeneral.IsNonZeroNumeric(dt2.Rows[0]["Size"].ToString().Trim())) ItemSize = Convert.ToDouble(dt2.Rows[0]["Size"].ToString().Trim()); else ItemSize = 1;
                        txtPackInfo.Text = dt2.Rows[0]["Pack"].ToString().Trim();
                        txtSizeInfo.Text = dt2.Rows[0]["Size"].ToString().Trim();
                        txtCategoryInfo.Text = dt2.Rows[0]["Category"].ToString().ToUpper().Trim();
                    }
                    else
                    {
                        v.MsgBox("Invalid Record...");
                    }
                    // Purchase history is not shown in edit mode.
                    if (!(PageOpenMode == 2))
                    {
                        ItemPurchaseHistory(DrugID.Trim());
                    }
                    
                    if (RowIndex > -1)
                    {
                        // In a new bill (EditBillNo empty), a challan line keeps its item and
                        // quantities fixed, so only the price fields can change.
                        // ResetItemInsertField enables these fields again.
                        if (EditBillNo.Trim() == "")
                        {
                            if(currentRow1.Cells["Challan"].Content != null && currentRow1.Cells["Challan"].Content.ToString().Trim() != "")
                            {
                                txtItemSku.TextBox1.IsEnabled = false;
                                txtQty.IsEnabled = false;
                                txtFqty.IsEnabled = false;
                            }
                        }
                    }
                    else
                    {
                        txtItemSku.TextBox1.IsEnabled = true;
                    }
                }
                else
                {
                    v.MsgBox("Invalid Record...");
                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryPurchase", "getDrugDetails", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Shows up to four purchase rows of the drug created within the last 90 days, newest
        /// record first. The style-101 conversions drop the time of day on both sides, so the first
        /// and last days count in full.
        /// </summary>
        private void ItemPurchaseHistory(string DrugID)
        {
            try
            {
                DataTable dt1 = DB.GetData("select top 4 row_number() over(order by inv.recordid desc) as 'SNo',convert(varchar(20),inv.createddate,103) as 'Date', isnull(rx_vendor.VendorName,'') as 'Vendor',isnull(Batch,'0') as 'Batch',  Expiry as 'Expiry',convert(varchar(20),convert(money,isnull(inv.QtyPurchase,'0'))) as 'Qty', convert(varchar(20),convert(money,isnull(inv.FQty,'0'))) as 'FQty',isnull(inv.MRP,'0.00') as 'MRP', isnull(inv.PurchaseRate,'0.00') as 'PurchaseRate' " +
                                                "from RX_InventoryMgmt inv left join rx_vendor on rx_vendor.recordid=inv.vendorid  where drugid='" + DrugID + "' and inventorytype='purchase' and convert(datetime,convert(varchar(20),inv.createddate,101))  " +
                                                "between convert(datetime,convert(varchar(20),DATEADD(DAY, -90,getdate()),101))  " +
                                                "and convert(datetime,convert(varchar(20),getdate(),101)) order by inv.recordid desc");
                if (dt1.Rows.Count > 0)
                {
                    // When rows are found, the grid is shown and grpHistory hidden. With none, the
                    // grid is emptied and grpHistory is shown instead.
                    grpHistory.Visibility = Visibility.Hidden;
                    dgvPurchaseHistory.Visibility = Visibility.Visible;
                    dgvPurchaseHistory.ItemsSource = dt1.DefaultView;
                    PurchaseHistorydgvWidthSetting();
                }
                else
                {
                    dgvPurchaseHistory.ItemsSource = null;
                    grpHistory.Visibility = Visibility.Visible;
                    dgvPurchaseHistory.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("Drug", "InitializeInv", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Formats the history grid: SNo is hidden even though the query numbers the rows, and two
        /// titles are shortened.
        /// </summary>
        private void PurchaseHistorydgvWidthSetting()
        {
            try
            {
                ClsGeneral.gridsetting(dgvPurchaseHistory, "Qty,FQty,MRP,PurchaseRate", "");
                dgvPurchaseHistory.Columns["SNo"].Visible = false;
                dgvPurchaseHistory.Columns["Vendor"].Title = "Supplier";
                dgvPurchaseHistory.Columns["PurchaseRate"].Title = "Pur.Rate";
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                Errorlog.WriteError("Drug", "dgvWidthSetting", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Looks for up to four 'sold' rows of the drug from the last 15 days and shows grpHistory
        /// only when at least one exists. The rows themselves are not bound to any grid.
        /// </summary>
        private void ItemSalesHistory(string DrugID)
        {
            try
            {
                DataTable dt1 = DB.GetData("select  top 4  row_number() over(order by inv.recordid desc) as 'SNo',inv.RefRecordid BillNo,isnull(Batch,'0') as 'Batch',isnull(inv.QtyOut,'0') as 'Qty', isnull(inv.MRP,'0.00') as 'MRP',isnull(inv.Discount,'0') as 'Discount', isnull(inv.VAT,'0.00') as 'VAT',isnull(inv.NetAmt,'0.00') as 'NetAmt' " +
                                                "from RX_InventoryMgmt inv  where drugid='" + DrugID + "' and inventorytype='sold' and convert(datetime,convert(varchar(20),createddate,101))  " +
                                                "between convert(datetime,convert(varchar(20),DATEADD(DAY, -15,getdate()),101))  " +
                                                "and convert(datetime,convert(varchar(20),getdate(),101)) order by inv.recordid desc");
                if (dt1.Rows.Count > 0)
                {
                    grpHistory.Visibility = Visibility.Visible;
                }
                else
                {
                    grpHistory.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("Drug", "InitializeInv", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        //Calculate Details

        private bool CalculateNetAmount(string InvRecordid)
        {
            // Checks the entry fields, then computes the line amounts into the shared fields and
            // the info boxes; AddItemToList later copies those fields into the grid row. It
            // returns false on a failed check or an exception, and every caller stops there.
            try
            {
                if (!FieldValidation()) return false;
                // A negative quantity outside return mode takes stock out, so the drug must have
                // quantity in hand.
                if (Convert.ToDouble(txtQty.Text.Trim()) < 0 && ClsGeneral.IsNonZeroNumeric(txtItemSku.TextBox1.Tag.ToString().Trim())
                    && chkReturnItem.IsChecked == false)
                {
                    DB.GetData("RXP_UpdateQTYInHand", "@DrugID", txtItemSku.TextBox1.Tag.ToString().Trim());
                    DataTable dtqoh = DB.GetData("select isnull(QOH,'0') as 'QOH' from rx_drug where recordid='" + txtItemSku.TextBox1.Tag.ToString().Trim() + "'");
                    if (dtqoh.Rows.Count > 0)
                    {
                        if (ClsGeneral.IsNumeric(dtqoh.Rows[0]["QOH"].ToString().Trim()))
                        {
                            QOH = Convert.ToDouble(dtqoh.Rows[0]["QOH"].ToString().Trim());
                            if (QOH <= 0)
                            {
                                v.MsgBox("Return for this Drug Not allowed.\r\n\r\nSince Qty In Hand  is ( " + dtqoh.Rows[0]["QOH"].ToString().Trim() + " )...");
                                txtItemSku.TextBox1.Focus();
                                txtItemSku.TextBox1.SelectAll();
                                return false;
                            }
                        }
                        else
                        {
                            if (QOH < Convert.ToDouble(txtQty.Text.Trim()))
                            {
                                v.MsgBox("Return for this Drug Not allowed.\r\n\r\nSince Qty In Hand  is ( " + dtqoh.Rows[0]["QOH"].ToString().Trim() + " )...");
                                txtItemSku.TextBox1.Focus();
                                txtItemSku.TextBox1.SelectAll();
                                return false;
                            }
                        }

                    }
                }

                // All working values are cleared first so nothing from the previous item carries
                // into this line.
                DiscountAmount = 0;
                VATAmount = 0;
                TotalItemQty = 0;
                NetAmount = 0;
                Discount = 0;
                VAT = 0;
                Unit = 0;
                Prate = 0;
                AdditionalTaxAmt = 0;

                //calculate Unit Info
                if (Pack == 0) Pack = 1;
                // Pack and ItemSize fall back to 1 so an item without unit data still multiplies
                // through.
                if (ItemSize == 0) ItemSize = 1;

                //calculate TotalQty 
                if (ClsGeneral.IsNonZeroNumeric(txtQty.Text.Trim())) TotalItemQty += Convert.ToDouble(txtQty.Text.Trim());
                // TotalItemQty here is the paid quantity only, and TotalItemQtyWithFQty subtracts
                // the free quantity from it: Qty 10 and FQty 2 give 10 and 8.
                if (ClsGeneral.IsNonZeroNumeric(txtFqty.Text.Trim())) TotalItemQtyWithFQty = TotalItemQty - Convert.ToDouble(txtFqty.Text.Trim()); else TotalItemQtyWithFQty = TotalItemQty;

                //calcualde Netamount
                if (ClsGeneral.IsNonZeroNumeric(txtPurchaseRate.Text.Trim())) NetAmount = Convert.ToDouble(txtPurchaseRate.Text.Trim());
                if (ClsGeneral.IsNonZeroNumeric(txtDiscount.Text.Trim())) Discount = Convert.ToDouble(txtDiscount.Text.Trim());
                if (ClsGeneral.IsNonZeroNumeric(txtVAT.Text.ToString().Trim())) VAT = Convert.ToDouble(txtVAT.Text.ToString().Trim());
                // Text that fails IsNonZeroNumeric leaves the rate, discount, VAT or additional
                // tax at 0, and a zero discount or VAT skips its step below.
                if (ClsGeneral.IsNonZeroNumeric(txtScInfo.Text.ToString().Trim())) AdditionalTaxAmt = Convert.ToDouble(txtScInfo.Text.ToString().Trim());

                //Calculate Unit Info
                Unit = Pack * ItemSize;

                // Worked example with Qty 10, FQty 2, Pack 1 and rate 50: TotalItemQty is 10,
                // Prate is 8 × 1 × 50 = 400, and NetAmount is 10 × 50 = 500.
                TotalItemQty = TotalItemQty * Pack;
                Prate = TotalItemQtyWithFQty * Pack * NetAmount;
                NetAmount = TotalItemQty * NetAmount;

                // Discount is a percentage of the gross: 10% of 500 gives DiscountAmount 50, so
                // NetAmount becomes 450 and Prate 350.
                if (Discount != 0)
                {
                    DiscountAmount = (NetAmount * Discount / 100);
                    NetAmount = NetAmount - DiscountAmount;
                    Prate = Prate - DiscountAmount;
                }

                // VAT applies to the discounted amount: 5% of 450 adds 22.50, so NetAmount becomes
                // 472.50.
                if (VAT != 0)
                {
                    VATAmount = (NetAmount * VAT / 100);
                    NetAmount = NetAmount + VATAmount;
                }
                // The additional tax is a percentage of the VAT amount, not of the line: 2% of
                // 22.50 adds 0.45, giving 472.95. Without VAT or without a rate it is reset to 0,
                // so the percentage never ends up stored as an amount.
                if (VATAmount != 0 && AdditionalTaxAmt != 0)
                {
                    AdditionalTaxAmt = (VATAmount * AdditionalTaxAmt / 100);
                    NetAmount = NetAmount + AdditionalTaxAmt;
                }
                else AdditionalTaxAmt = 0;

                // Prate becomes the discounted cost per paid unit: 350 / 8 = 43.75.
                if (Prate != 0)
                {
                    Prate = Prate / TotalItemQtyWithFQty;
                }

                //Show Value
                txtNetAmt.Text = string.Format("{0:0.00}", Convert.ToDouble(NetAmount));
                txtDisAmtInfo.Text = string.Format("{0:0.00}", Convert.ToDouble(DiscountAmount));
                txtVATAmtInfo.Text = string.Format("{0:0.00}", Convert.ToDouble(VATAmount));
                txtTotalQtyInfo.Text = string.Format("{0:0.00}", Convert.ToDouble(TotalItemQty));
                txtScAmtInfo.Text = string.Format("{0:0.00}", Convert.ToDouble(AdditionalTaxAmt));

                return true;
            }
            catch (Exception ex)
            {
                // On an exception the net amount shows 0.00 and the caller gets false.
                txtNetAmt.Text = "0.00";
                Errorlog.WriteError("InventoryPurchase", "CalculateNetAmount", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Checks run in field order and stop at the first failure, which focuses and selects the
        /// offending field. Negative quantities pass, which is how returns are entered; zero does
        /// not.
        /// </summary>
        private bool FieldValidation()
        {
            try
            {
                // An item needs a name and a Tag that is neither empty nor "0".
                // ResetItemInsertField sets the Tag to "0", so no item counts as chosen until a
                // lookup sets it.
                if (txtItemSku.TextBox1.Text.Trim() == "" || txtItemSku.TextBox1.Tag.ToString().Trim() == "" || txtItemSku.TextBox1.Tag.ToString().Trim() == "0")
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

                if (!ClsGeneral.IsNonZeroNumeric( txtQty.Text.Trim()))
                {
                    v.MsgBox("Invalid Qty...");
                    txtQty.Focus();
                    txtQty.SelectAll();
                    return false;
                }

                if (Convert.ToDouble(txtQty.Text.Trim()) == 0)
                {
                    v.MsgBox("Invalid Qty...");
                    txtQty.Focus();
                    txtQty.SelectAll();
                    return false;
                }

                if (!ClsGeneral.IsNonZeroNumeric(txtMRP.Text.Trim()))
                {
                    v.MsgBox("Invalid MRP...");
                    txtMRP.Focus();
                    txtMRP.SelectAll();
                    return false;
                }

                if(Convert.ToDouble(txtMRP.Text.Trim()) <= 0)
                {
                    v.MsgBox("Invalid MRP...");
                    txtMRP.Focus();
                    txtMRP.SelectAll();
                    return false;
                }

                if (!ClsGeneral.IsNonZeroNumeric(txtPurchaseRate.Text.Trim()))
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

                // The rate may equal MRP but not exceed it: MRP 40 with rate 45 is rejected.
                if (Convert.ToDouble(txtPurchaseRate.Text.Trim()) > Convert.ToDouble(txtMRP.Text.Trim()))
                {
                    v.MsgBox("Purchase Rate should be less or equal to MRP...");
                    txtPurchaseRate.Focus();
                    txtPurchaseRate.SelectAll();
                    return false;
                }

                // A discount that is not numeric is replaced by 0 rather than rejected; a negative
                // discount is rejected.
                if (!ClsGeneral.IsNumeric(txtDiscount.Text.Trim()))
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

                // VAT must be numeric and not negative, and unlike discount it is never filled in
                // automatically here.
                if (!ClsGeneral.IsNumeric(txtVAT.Text.ToString().Trim()))
                {
                    v.MsgBox("Invalid VAT...");
                    txtVAT.Focus();
                    txtVAT.SelectAll();
                    return false;
                }

                if (Convert.ToDouble(txtVAT.Text.ToString().Trim()) < 0)
                {
                    v.MsgBox("Invalid VAT...");
                    txtVAT.Focus();
                    txtVAT.SelectAll();
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any exception counts as a failed check and is only logged, with no message to
                // the user.
                Errorlog.WriteError("InventoryPurchase", "FieldValidation", ex.Message, ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Month and year must each be exactly two characters: "05" passes, while "5" fails the
        /// length test even though it is a valid month.
        /// </summary>
        private bool ExpiryValidation()
        {
            try
            {
                if (!ClsGeneral.IsNonZeroNumeric(txtExpMonth.Text.Trim()))
                {
                    v.MsgBox("Invalid Expiry Month....");
                    txtExpMonth.Focus();
                    txtExpMonth.SelectAll();
                    return false;
                }

                if (txtExpMonth.Text.Trim().Length != 2)
                {
                    v.MsgBox("Invalid Expiry Month....");
                    txtExpMonth.Focus();
                    txtExpMonth.SelectAll();
                    return false;
                }

                // The month must lie between 01 and 12.
                if (Convert.ToInt32(txtExpMonth.Text.Trim()) > 12 || Convert.ToInt32(txtExpMonth.Text.Trim()) < 1)
                {
                    v.MsgBox("Invalid Expiry Month....");
                    txtExpMonth.Focus();
                    txtExpMonth.SelectAll();
                    return false;
                }

                if (!ClsGeneral.IsNonZeroNumeric(txtExpYear.Text.Trim()))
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

                // The past-date tests run only when txtQty does not hold a non-zero number. With a
                // quantity entered, a past expiry is left to AddItemToList's six-month check.
                if (!ClsGeneral.IsNonZeroNumeric(txtQty.Text.Trim()))
                {
                    // A year below the current two-digit year is rejected. In the current year or
                    // earlier, a month before the current month is rejected too, for example month
                    // 02 when the current month is 5.
                    if (Convert.ToInt32(txtExpYear.Text.Trim()) < Convert.ToInt32(DateTime.Now.ToString("yy").Trim()))
                    {
                        v.MsgBox("Invalid Expiry Year....");
                        txtExpYear.Focus();
                        txtExpYear.SelectAll();
                        return false;
                    }
                    if (Convert.ToInt32(txtExpMonth.Text.Trim()) < DateTime.Now.Month && Convert.ToInt32(txtExpYear.Text.Trim()) <= Convert.ToInt32(DateTime.Now.ToString("yy")))
                    {
                        v.MsgBox("Invalid Expiry Year....");
                        txtExpYear.Focus();
                        txtExpYear.SelectAll();
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryPurchase", "ExpiryValidation", ex.Message, ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Sets the expiry to the current month and two-digit year. The month has no leading zero,
        /// so months 1 to 9 are written as one digit.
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
        /// Gives the same value as defaultExpiry as one "M/yy" string, or the fixed text "12/20" on
        /// an exception. btnSave_Click replaces this default with each row's own Expiry before use.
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
        /// Splits "MM/YY" text on '/' into the month and year fields; empty text gives the current
        /// month. Text with no slash sets the month, then fails on the year index and is only
        /// logged, so the year keeps its previous value.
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
                var explist = ExpDate.Split('/');
                txtExpMonth.Text = explist[0].Trim();
                txtExpYear.Text = explist[1].Trim();
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryPurchase", "ExpiryValidation", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a single-quoted SQL literal, so
        /// a'b becomes a''b. Null becomes empty text.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }
        #endregion


        #region Reset Fields

        /// <summary>
        /// Reset Header Fields
        /// </summary>
        private void ResetHeaderField()
        {
            try
            {
                // Supplier Tag "0" means no supplier is chosen, which btnSave_Click and
                // txtPOBillNo_KeyDown test for.
                txtSupplierName.TextBox1.Text = "";
                txtSupplierName.TextBox1.Tag = "0";
                txtBillNo.Text = "";
                txtRemark.Text = "";
                txtPOBillNo.Text = "";
                dtpBillDate.SelectedDate = GlobalData.GlobalVariables.CurrentDate;
                dtpReceiveDate.SelectedDate = GlobalData.GlobalVariables.CurrentDate;
                // Whenever the header is reset while EditBillNo is set, the inuse=0 UPDATE for
                // that bill is passed. This also happens on load, before GetEditInventory marks
                // the bill inuse=1 again.
                if (EditBillNo.Trim() != "")
                {
                    DB.GetData("update rx_inventorymgmt set inuse=0 where billno='" + SqlText(EditBillNo.Trim()) + "'");
                }
                defaultExpiry();
                // The additional tax percentage comes from the last additionaltax row by recordid.
                // It stays "0" when that value is not numeric (the conversion then throws into the
                // inner catch) or when it is negative.
                txtScInfo.Text = "0";
                try
                {
                    DataTable dtsc = DB.GetData("select ISNULL(PAdditionalTax,'0') as 'Psc' from additionaltax order by recordid desc");
                    if (dtsc.Rows.Count > 0)
                    {
                        if (ClsGeneral.IsNumeric(dtsc.Rows[0]["Psc"].ToString().Trim()))
                        {
                            txtScInfo.Text = dtsc.Rows[0]["Psc"].ToString().Trim();
                        }
                        if (Convert.ToDouble(dtsc.Rows[0]["Psc"].ToString().Trim()) < 0) txtScInfo.Text = "0";
                    }
                }
                catch
                {
                    txtScInfo.Text = "0";
                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryPurchase", "ResetHeaderField", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Reset Insert Item Feilds
        /// </summary>
        private void ResetItemInsertField()
        {
            try
            {
                // Clears the item entry area and re-enables the item and quantity fields that
                // getDgvDetails disables for challan lines; VAT goes back to 0.
                txtItemSku.TextBox1.Text = "";
                txtItemSku.TextBox1.Tag = "0";
                txtBatch.Text = "";
                defaultExpiry();
                txtQty.Text = "";
                txtFqty.Text = "";
                
                txtMRP.Text = "";
                txtPurchaseRate.Text = "";
                txtDiscount.Text = "";
                txtVAT.Text = "0";
                txtNetAmt.Text = "";
                txtItemSku.TextBox1.IsEnabled = true;
                txtQty.IsEnabled = true;
                txtFqty.IsEnabled = true;
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryPurchase", "ResetItemInsertField", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Reset Information Fields
        /// </summary>
        private void ResetInfoField()
        {
            try
            {
                // Clears the info panel; amount fields show 0.00 rather than empty text.
                txtScAmtInfo.Text = "0.00";
                txtTypeInfo.Text = "";
                txtQOH.Text = "0.00";
                txtMfgInfo.Text = "";
                txtUnitInfo.Text = "";
                txtCategoryInfo.Text = "";
                txtPackInfo.Text = "";
                txtSizeInfo.Text = "";
                txtItemNoInfo.Text = "";
                txtDisAmtInfo.Text = "0.00";
                txtVATAmtInfo.Text = "0.00";
                txtTotalQtyInfo.Text = "0.00";
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryPurchase", "ResetInfoField", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        private void ResetSumInfoField()  //Reset Summary Field
        {
            try
            {
                // All bill totals show 0.00; called on load, on reset and after a bill is fully
                // saved.
                txtTotalGrossAmount.Text = "0.00";
                txtTotalDiscountAmount.Text = "0.00";
                txtTotalVATAmount.Text = "0.00";
                txtTotalNetAmt.Text = "0.00";
                txtTotalScAmount.Text = "0.00";
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryPurchase", "ResetInfoField", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }
        #endregion

        #region TotalFields
        /// <summary>
        /// Calculate Grid Details
        /// </summary>
        private void GetTotalField()
        {
            try
            {
                // With no ItemsSource the totals are zeroed; otherwise all five sums restart from
                // zero and are rebuilt from the rows.
                if (dgvRecords.ItemsSource == null)
                {
                    ResetSumInfoField();
                }
                else
                {
                    TotalGrossAmt = 0;
                    TotalDiscount = 0;
                    TotalVAT = 0;
                    TotalNetAmt = 0;
                    TotalScAmt = 0;

                    foreach (var items in dgvRecords.Items)
                    {
                        var currentRow = dgvRecords.GetContainerFromItem(items) as DataRow;
                        // Rows without a container are skipped, so only drawn rows are counted.
                        if (currentRow == null) continue;

                        // A cell that fails IsNumeric adds nothing to its sum.
                        if (ClsGeneral.IsNumeric(currentRow.Cells["Amt"].Content.ToString().Trim()))
                        {
                            TotalGrossAmt = TotalGrossAmt + Convert.ToDouble(currentRow.Cells["Amt"].Content.ToString());
                        }
                        if (ClsGeneral.IsNumeric(currentRow.Cells["DiscountAmt"].Content.ToString().Trim()))
                        {
                            TotalDiscount = TotalDiscount + Convert.ToDouble(currentRow.Cells["DiscountAmt"].Content.ToString());
                        }
                        if (ClsGeneral.IsNumeric(currentRow.Cells["VATAmt"].Content.ToString().Trim()))
                        {
                            TotalVAT = TotalVAT + Convert.ToDouble(currentRow.Cells["VATAmt"].Content.ToString());
                        }
                        if (ClsGeneral.IsNumeric(currentRow.Cells["ScAmt"].Content.ToString().Trim()))
                        {
                            TotalScAmt = TotalScAmt + Convert.ToDouble(currentRow.Cells["ScAmt"].Content.ToString());
                        }
                        if (ClsGeneral.IsNumeric(currentRow.Cells["NetAmt"].Content.ToString().Trim()))
                        {
                            TotalNetAmt = TotalNetAmt + Convert.ToDouble(currentRow.Cells["NetAmt"].Content.ToString());
                        }

                    }
                    // The net shown is gross − discount + VAT + additional tax. Rows with
                    // Amt/Disc/VAT/SC of 500/50/22.50/0.45 and 100/0/5/0.10 give 600, 50, 27.50
                    // and 0.55, so 578.05 is shown. TotalNetAmt, which btnSave_Click tests, is the
                    // sum of the NetAmt cells instead.
                    txtTotalGrossAmount.Text = string.Format("{0:0.00}", TotalGrossAmt);
                    txtTotalDiscountAmount.Text = string.Format("{0:0.00}", TotalDiscount);
                    txtTotalVATAmount.Text = string.Format("{0:0.00}", TotalVAT);
                    txtTotalScAmount.Text = string.Format("{0:0.00}", TotalScAmt);
                    txtTotalNetAmt.Text = string.Format("{0:0.00}", (TotalGrossAmt - TotalDiscount + TotalVAT + TotalScAmt));
                }
                MemoryManagement.FlushMemory();
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryPurchase", "GetTotalField", ex.Message, ex.StackTrace);
            }
        }
        /// <summary>
        /// Builds a summary table with one row per distinct value of groupByColumnNames, sorted
        /// descending. It adds one column per other name in columnNamesInDt, holding
        /// typeOfCalculation applied through DataTable.Compute over the rows with that value. Empty
        /// column arguments give null, and so does any exception.
        /// </summary>
        private DataTable GetGroupedBy(DataTable dt, string columnNamesInDt, string groupByColumnNames, string typeOfCalculation)
        {
            try
            {
                if (columnNamesInDt == string.Empty || groupByColumnNames == string.Empty)
                {
                    return null;
                }
                DataTable dtDistinctRecord = dt.DefaultView.ToTable(true, new string[] { groupByColumnNames });
                dtDistinctRecord.DefaultView.Sort = groupByColumnNames.Trim() + " desc";
                dtDistinctRecord = dtDistinctRecord.DefaultView.ToTable();

                string[] columnNames = columnNamesInDt.Split(',');

                // Aggregate columns are appended after the group column, so cell index n + 1 lines
                // up with columnNames[n] only when the group column is first in the list. For
                // "Batch,Qty" grouped by Batch with "Sum", batch B1 gets Compute("Sum(Qty)",
                // "Batch = 'B1'").
                for (int i = 0; i < columnNames.Length; i++)
                {
                    if (columnNames[i] != groupByColumnNames)
                    {
                        dtDistinctRecord.Columns.Add(columnNames[i]);
                    }
                }
                for (int m = 0; m < dtDistinctRecord.Rows.Count; m++)
                {
                    for (int n = 0; n < columnNames.Length; n++)
                    {
                        if (columnNames[n] != groupByColumnNames)
                        {
                            string type = typeOfCalculation + "(" + columnNames[n] + ")";
                            string coditionRow = groupByColumnNames + " = '" + dtDistinctRecord.Rows[m][groupByColumnNames].ToString() + "'";
                            dtDistinctRecord.Rows[m][n + 1] = dt.Compute(type, coditionRow);

                        }
                    }
                }
                return dtDistinctRecord;
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryPurchase", "GetTotalField", ex.Message, ex.StackTrace);
                return null;
            }
        }

        #endregion

        #region  Insert Item into Inventory
        //Insert Function

        private bool AddItemToList(bool IsAdd, int RowIndex)
        {
            // Writes the current entry into the grid: a new row when IsAdd is true, otherwise the
            // row at EditRowIndex. It depends on CalculateNetAmount having just run, since Unit,
            // Prate, DiscountAmount, VATAmount and AdditionalTaxAmt are copied from the shared
            // fields. The IsAdd parameter hides the field of the same name.
            try
            {
                if (!FieldValidation()) return false;

                // DataRow here is the Xceed grid row from the alias among the usings, while
                // System.Data.DataRow is written out in full. This empty row is only a placeholder
                // until an edit index supplies the real container.
                DataRow currentRow1 = new DataRow();
                if (dgvRecords.Items.Count > 0 && EditRowIndex > -1)
                {
                    dgvRecords.CurrentItem = dgvRecords.Items[EditRowIndex];
                    currentRow1 = dgvRecords.GetContainerFromItem(dgvRecords.CurrentItem) as DataRow;
                }

                dgvRecords.BeginEdit();

                // Duplicate check: the same drug id with a batch equal ignoring case counts as a
                // clash only against rows whose Challan is non-empty, and not when RowIndex equals
                // the grid's SelectedIndex. A row without a container throws here, and the outer
                // catch handles it.
                foreach (var items in dgvRecords.Items)
                {
                    var currentRow = dgvRecords.GetContainerFromItem(items) as DataRow;
                    if ((currentRow.Cells["DrugID"].Content.ToString().Trim() == txtItemSku.TextBox1.Tag.ToString().Trim())
                        && (currentRow.Cells["Batch"].Content.ToString().ToLower().Trim() == txtBatch.Text.ToLower().Trim())
                        && (RowIndex != dgvRecords.SelectedIndex) && currentRow.Cells["Challan"].Content.ToString().Trim() != "")
                    {
                        v.MsgBox("Item - " + txtItemSku.TextBox1.Text.Trim() + "\r\n\r\nalready exist with Batch - " + txtBatch.Text.Trim());
                        txtItemSku.TextBox1.Focus();
                        txtItemSku.TextBox1.SelectAll();
                        return false;
                    }
                }

                // Months from now to expiry on two-digit years. Expiry month 03 of year 26 against
                // month 11 of year 25 gives 26×12+3 − (25×12+11) = 4. Anything under 6, including
                // an expiry already passed, needs the credential check before the line is
                // accepted.
                int Months = Convert.ToInt32(txtExpYear.Text.Trim()) * 12 + Convert.ToInt32(txtExpMonth.Text.Trim()) - (Convert.ToInt32(DateTime.Now.ToString("yy").Trim()) * 12 + DateTime.Now.Month);
                if (Months < 6)
                {
                    objVerifyCredential = new VerifyCredential();
                    objVerifyCredential.txtPassword.Focus();
                    objVerifyCredential.txtPassword.SelectAll();
                    ((Label)objVerifyCredential.FindName("lblVerify")).Content = "Verify Password for Expiry Less than 6 Month ....";
                    ((Label)objVerifyCredential.FindName("lblVerify")).Foreground = Brushes.Blue;
                    ClsGeneral.BackGroundPopup(objVerifyCredential);
                    // A failed or cancelled credential check stops the add, with the expiry year
                    // focused.
                    if (objVerifyCredential.resp == false)
                    {
                        v.MsgBox("Invalid Expiry Year....");
                        txtExpYear.Focus();
                        txtExpYear.SelectAll();
                        return false;
                    }

                }

                //Calculate Total Item
                //calculate Unit Info
                if (Pack == 0) Pack = 1;
                if (ItemSize == 0) ItemSize = 1;

                TotalItemQty = 0;
                if (ClsGeneral.IsNonZeroNumeric(txtQty.Text.Trim())) TotalItemQty += Convert.ToDouble(txtQty.Text.Trim());
                if (ClsGeneral.IsNonZeroNumeric(txtFqty.Text.Trim())) TotalItemQty += Convert.ToDouble(txtFqty.Text.Trim());
                // The TotalQty stored on the line includes free goods and both unit factors: Qty
                // 10, FQty 2, Pack 10, Size 1 gives 120. btnSave_Click writes this figure to QtyIn
                // for purchases and, without its minus sign, to QtyOut for returns.
                TotalItemQty = TotalItemQty * Pack * ItemSize;

                if (IsAdd)
                {
                    try
                    {
                        // The grid's current contents are copied back into dtInventory before the
                        // new row is added, so values set directly in cells, such as a RecordID
                        // from the return flow, are kept. A failure here keeps the old
                        // dtInventory.
                        if(dgvRecords.ItemsSource != null)
                        {
                            if (dgvRecords.Items.Count > 0)
                            {
                                dtInventory = ClsGeneral.DataViewAsDataTable(dgvRecords);
                            }
                        }
                    }
                    catch { }
                    // Columns not set below (SNo, RecordID, Updated, Challan) stay DBNull and read
                    // as empty text, so btnSave_Click treats the line as new and inserts it.
                    System.Data.DataRow drNew = dtInventory.NewRow();

                    drNew["DrugID"] = txtItemSku.TextBox1.Tag.ToString().Trim();
                    drNew["ItemName"] = txtItemSku.TextBox1.Text.ToUpper();
                    drNew["Batch"] = txtBatch.Text.Trim();
                    // Expiry is stored as month/year text, for example 05/27.
                    drNew["Expiry"] = txtExpMonth.Text.Trim() + "/" + txtExpYear.Text.Trim();

                    drNew["Unit"] = string.Format("{0:0.00}", Unit);
                    drNew["Ptrate"] = string.Format("{0:0.00}", Prate);
                    drNew["Qty"] = txtQty.Text.Trim() == "" ? "0.00" : string.Format("{0:0.00}", Convert.ToDouble(txtQty.Text.Trim()));
                    drNew["FQty"] = txtFqty.Text.Trim() == "" ? "0.00" : string.Format("{0:0.00}", Convert.ToDouble(txtFqty.Text.Trim()));
                    drNew["TotalQty"] = string.Format("{0:0.00}", Convert.ToDouble(TotalItemQty));
                    drNew["MRP"] = txtMRP.Text.Trim() == "" ? "0.00" : string.Format("{0:0.00}", Convert.ToDouble(txtMRP.Text.Trim()));
                    drNew["PurchaseRate"] = txtPurchaseRate.Text.Trim() == "" ? "0.00" : string.Format("{0:0.00}", Convert.ToDouble(txtPurchaseRate.Text.Trim()));
                    // Gross is Qty × purchase rate, without Pack, free quantity or taxes;
                    // GetTotalField sums it as the bill's gross amount.
                    drNew["Amt"] = string.Format("{0:0.00}", (Convert.ToDouble(txtQty.Text.Trim()) * Convert.ToDouble(txtPurchaseRate.Text.Trim())));
                    drNew["Discount"] = txtDiscount.Text.Trim() == "" ? "0.00" : string.Format("{0:0.00}", Convert.ToDouble(txtDiscount.Text.Trim()));
                    drNew["DiscountAmt"] = string.Format("{0:0.00}", DiscountAmount);
                    drNew["VAT"] = string.Format("{0:0.00}", Convert.ToDouble(txtVAT.Text.ToString().Trim()));
                    drNew["VATAmt"] = string.Format("{0:0.00}", VATAmount);
                    // SC keeps the percentage text from txtScInfo, while ScAmt holds the computed
                    // amount.
                    drNew["SC"] = txtScInfo.Text.Trim();
                    drNew["ScAmt"] = string.Format("{0:0.00}", AdditionalTaxAmt);
                    drNew["NetAmt"] = txtNetAmt.Text.Trim();

                    // The row goes at the end and changes are accepted before rebinding, so the
                    // new line shows as the last grid item.
                    dtInventory.Rows.InsertAt(drNew, dtInventory.Rows.Count);
                    dtInventory.AcceptChanges();
                    dgvRecords.ItemsSource = dtInventory.DefaultView;
                    dgvRecords.EndEdit();
                    GetTotalField();
                    ResetItemInsertField();
                    ResetInfoField();
                    dgvWidthSetting();
                }
                else
                {

                    // Overwrite path. RecordID, Challan and Updated are left untouched, so an
                    // edited stored line keeps its RecordID and is updated rather than inserted on
                    // save.
                    currentRow1.Cells["DrugID"].Content = txtItemSku.TextBox1.Tag.ToString().Trim();
                    currentRow1.Cells["ItemName"].Content = txtItemSku.TextBox1.Text.ToUpper();
                    currentRow1.Cells["Batch"].Content = txtBatch.Text.Trim();
                    currentRow1.Cells["Expiry"].Content = txtExpMonth.Text.Trim() + "/" + txtExpYear.Text.Trim();

                    currentRow1.Cells["Unit"].Content = string.Format("{0:0.00}", Unit);
                    currentRow1.Cells["Ptrate"].Content = string.Format("{0:0.00}", Prate);
                    currentRow1.Cells["Qty"].Content = txtQty.Text.Trim() == "" ? "0.00" : string.Format("{0:0.00}", Convert.ToDouble(txtQty.Text.Trim()));
                    currentRow1.Cells["FQty"].Content = txtFqty.Text.Trim() == "" ? "0.00" : string.Format("{0:0.00}", Convert.ToDouble(txtFqty.Text.Trim()));
                    currentRow1.Cells["TotalQty"].Content = string.Format("{0:0.00}", Convert.ToDouble(TotalItemQty));
                    currentRow1.Cells["MRP"].Content = txtMRP.Text.Trim() == "" ? "0.00" : string.Format("{0:0.00}", Convert.ToDouble(txtMRP.Text.Trim()));
                    currentRow1.Cells["PurchaseRate"].Content = txtPurchaseRate.Text.Trim() == "" ? "0.00" : string.Format("{0:0.00}", Convert.ToDouble(txtPurchaseRate.Text.Trim()));
                    currentRow1.Cells["Amt"].Content = string.Format("{0:0.00}", (Convert.ToDouble(txtQty.Text.Trim()) * Convert.ToDouble(txtPurchaseRate.Text.Trim())));
                    currentRow1.Cells["Discount"].Content = txtDiscount.Text.Trim() == "" ? "0.00" : string.Format("{0:0.00}", Convert.ToDouble(txtDiscount.Text.Trim()));
                    currentRow1.Cells["DiscountAmt"].Content = string.Format("{0:0.00}", DiscountAmount);
                    currentRow1.Cells["VAT"].Content = string.Format("{0:0.00}", Convert.ToDouble(txtVAT.Text.ToString().Trim()));
                    currentRow1.Cells["VATAmt"].Content = string.Format("{0:0.00}", VATAmount);
                    currentRow1.Cells["SC"].Content = txtScInfo.Text.Trim();
                    currentRow1.Cells["ScAmt"].Content = string.Format("{0:0.00}", AdditionalTaxAmt);
                    currentRow1.Cells["NetAmt"].Content = txtNetAmt.Text.Trim();
                    // Clearing Select keeps the edited row out of a following btnDelete_Click.
                    currentRow1.Cells["Select"].Content = false;

                    dgvRecords.EndEdit();
                    GetTotalField();
                    ResetItemInsertField();
                    ResetInfoField();
                    txtItemSku.TextBox1.IsEnabled = true;
                    txtQty.IsEnabled = true;
                    txtFqty.IsEnabled = true;
                    MemoryManagement.FlushMemory();
                }

                return true;
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryPurchase", "AddItemToList", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
                return false;
            }
            finally
            {
                // Edit state is dropped on every exit, including a failed check, so after a
                // rejected edit the next commit appends unless a row is selected again.
                EditRowIndex = -1;
                IsAdd = true;
            }
        }

        #endregion

        #region Control Events

        /// <summary>
        /// The wait cursor set here goes back to Arrow in finally within the same call; nothing
        /// else happens when the VAT field loses focus.
        /// </summary>
        private void txtVAT_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (ClsGeneral.IsNonZeroNumeric(txtItemSku.TextBox1.Tag.ToString().Trim()) && txtItemSku.TextBox1.Text.Trim() != "")
                {
                    this.Cursor = Cursors.Wait;
                }
            }
            catch (Exception ex)
            {
                txtNetAmt.Focus();
                txtNetAmt.SelectAll();
                Errorlog.WriteError("InventoryPurchase", "GetTotalField", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
            finally
            {
                this.Cursor = Cursors.Arrow;
            }
        }

        private void txtVAT_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Enter on VAT calculates the line and, on success, moves to the net amount, whose
                // GotFocus handler calculates once more.
                if (e.Key == Key.Return)
                {
                    this.Cursor = Cursors.Wait;
                    if (CalculateNetAmount(""))
                    {
                        txtNetAmt.Focus();
                        txtNetAmt.SelectAll();
                    }
                }
            }
            catch (Exception ex)
            {
                txtNetAmt.Focus();
                txtNetAmt.SelectAll();
                Errorlog.WriteError("InventoryPurchase", "GetTotalField", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
            finally
            {
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Commit step for a line. Enter runs CalculateNetAmount, then CheckQtyAlreadySale for a
        /// stored line being edited, and only then AddItemToList, which clears the entry fields on
        /// success.
        /// </summary>
        private void txtNetAmt_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    this.Cursor = Cursors.Wait;
                    if (CalculateNetAmount(""))
                    {
                        if (CheckQtyAlreadySale(EditRowIndex))
                        {
                            // With no row open for editing, the index becomes 0 before the call.
                            // AddItemToList still appends because IsAdd is true, but its duplicate
                            // check compares this index with the grid's SelectedIndex. Its finally
                            // block sets the index back to -1.
                            if (EditRowIndex == -1)
                            {
                                EditRowIndex = 0;
                                AddItemToList(IsAdd, EditRowIndex);
                            }
                            else
                            {
                                AddItemToList(IsAdd, EditRowIndex);
                            }
                            txtItemSku.TextBox1.Focus();
                            txtItemSku.TextBox1.SelectAll();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                txtItemSku.TextBox1.Focus();
                txtItemSku.TextBox1.SelectAll();
                Errorlog.WriteError("InventoryPurchase", "GetTotalField", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
            finally
            {
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// After confirmation, only the inuse=0 UPDATE for EditBillNo is passed; the grid and
        /// fields keep their contents.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (dgvRecords.Items.Count > 0)
            {
                if (v.MsgBoxWarningYesNo("Are You sure to clear details...?") == System.Windows.Forms.DialogResult.Yes)
                {
                    DB.GetData("update rx_inventorymgmt set inuse=0 where billno='" + SqlText(EditBillNo) + "'");
                }
            }
        }

        #region Grid Control Operation

        /// <summary>
        /// Marks every drawn row selected for btnDelete_Click. A row without a container throws,
        /// and the catch ends the loop.
        /// </summary>
        private void btnSelectAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvRecords.Items.Count > 0)
                {
                    foreach (var items in dgvRecords.Items)
                    {
                        var currentRow = dgvRecords.GetContainerFromItem(items) as DataRow;
                        currentRow.Cells["Select"].Content = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryPurchase", "CalculateNetAmount", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        private void btnUnselectAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvRecords.Items.Count > 0)
                {
                    foreach (var items in dgvRecords.Items)
                    {
                        var currentRow = dgvRecords.GetContainerFromItem(items) as DataRow;
                        currentRow.Cells["Select"].Content = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryPurchase", "btnUnselectAll_Click", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Deletes the selected lines after a rights check on code "50", which accepts FullAccess
        /// or ReadOnly. A stored line gets a DELETE only when the stock checks pass, while an
        /// unstored line is just taken out of the grid's table.
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            string Verify = ClsGeneral.GetUserRights("50");
            if (Verify != "FullAccess" && Verify != "ReadOnly")
            {
                v.MsgBox("You are not Authorized. \n\r Please contact your Administrator...");
                txtBillNo.Focus();
                txtBillNo.SelectAll();
                return;
            }
            try
            {
                if (dgvRecords.Items.Count > 0)
                {
                    bool selectcount = false;
                    dgvRecords.BeginEdit(true);
                    double QI = 0;
                    // The items are copied to a list first because rows are removed from the
                    // underlying table inside the loop.
                    foreach (var items in dgvRecords.Items.Cast<object>().ToList())
                    {
                        var currentRow = dgvRecords.GetContainerFromItem(items) as DataRow;
                        // A row without a container ends the whole method and skips the refresh
                        // below.
                        if (currentRow == null) return;
                        try
                        {
                            QI = 0;
                            if (Convert.ToBoolean(currentRow.Cells["Select"].Content))
                            {
                                if (ClsGeneral.IsNonZeroNumeric(currentRow.Cells["Recordid"].Content.ToString().Trim()))
                                {
                                    // Stored challan line. While editing a bill, an UPDATE returns
                                    // it to an unused challan (ChallanUsed 0, tType 'PC', POBillNo
                                    // cleared, BillNo set to its own recordid) instead of deleting
                                    // it. In a new bill no statement is passed, and the line only
                                    // leaves the grid.
                                    if (currentRow.Cells["Challan"].Content.ToString().Trim() != "")
                                    {
                                        if (EditBillNo.Trim() != "")
                                        {
                                            DB.GetData("update RX_InventoryMgmt set ChallanUsed=0 , tType='PC', POBillNo='', " +
                                                "BillNo='" + currentRow.Cells["Recordid"].Content.ToString().Trim() + "' where recordid='" + currentRow.Cells["Recordid"].Content.ToString().Trim() + "'");
                                        }
                                    }
                                    else if (Convert.ToDouble(currentRow.Cells["Qty"].Content.ToString().Trim()) > 0)
                                    {
                                        // Stored purchase line with positive quantities. QI is its
                                        // stored QtyIn, falling back to the TotalQty cell.
                                        if (ClsGeneral.IsNonZeroNumeric(currentRow.Cells["DrugID"].Content.ToString().Trim()) && Convert.ToDouble(currentRow.Cells["TotalQty"].Content.ToString().Trim()) > 0)
                                        {
                                            DataTable dt = DB.GetData("select isnull(QtyIn,'0') as 'QtyIn' from RX_InventoryMgmt where Recordid='" + currentRow.Cells["Recordid"].Content.ToString().Trim() + "'");
                                            if (dt.Rows.Count > 0)
                                            {
                                                QI = Convert.ToDouble(dt.Rows[0]["QtyIn"].ToString().Trim());
                                            }
                                            else
                                            {
                                                if (ClsGeneral.IsNonZeroNumeric(currentRow.Cells["TotalQty"].Content.ToString().Trim()))
                                                    QI = Convert.ToDouble(currentRow.Cells["TotalQty"].Content.ToString().Trim());
                                            }

                                            DB.GetData("RXP_UpdateQTYInHand", "@DrugID", currentRow.Cells["DrugID"].Content.ToString().Trim());
                                            DataTable dtqoh = DB.GetData("select isnull(QOH,'0') as 'QOH' from rx_drug where recordid='" + currentRow.Cells["DrugID"].Content.ToString().Trim() + "'");
                                            if (dtqoh.Rows.Count > 0)
                                            {
                                                if (ClsGeneral.IsNumeric(dtqoh.Rows[0]["QOH"].ToString().Trim()))
                                                {
                                                    QOH = Convert.ToDouble(dtqoh.Rows[0]["QOH"].ToString().Trim());
                                                    // Each failed check continues with the next selected
                                                    // row, so this line stays in the grid and no DELETE
                                                    // is passed for it.
                                                    if (QOH <= 0)
                                                    {
                                                        v.MsgBox("Delete for this Item Not allowed.\r\n\r\nSince Qty In Hand  is ( " + dtqoh.Rows[0]["QOH"].ToString().Trim() + " )...");
                                                        txtItemSku.TextBox1.Focus();
                                                        txtItemSku.TextBox1.SelectAll();
                                                        continue;
                                                    }
                                                    // Quantity in hand must cover the whole line: QOH
                                                    // 100 with TotalQty 120 blocks the delete.
                                                    if (QOH < Convert.ToDouble(currentRow.Cells["TotalQty"].Content.ToString().Trim()))
                                                    {
                                                        v.MsgBox("Delete for this Item Not allowed.\r\n\r\nSince Qty In Hand  is ( " + dtqoh.Rows[0]["QOH"].ToString().Trim() + " )...");
                                                        txtItemSku.TextBox1.Focus();
                                                        txtItemSku.TextBox1.SelectAll();
                                                        continue;
                                                    }

                                                    DataTable dtsoldqty = DB.GetData("select * from (select Isnull(sum(convert(MONEY,isnull(QtyIn,0)))  " +
                                                        "- sum(convert(MONEY,isnull(QtyOut,0))),0) as 'QOH' from RX_InventoryMgmt where DrugID='" +
                                                        currentRow.Cells["DrugID"].Content.ToString().Trim() + "' and batch='" + currentRow.Cells["Batch"].Content.ToString().Replace("'", "''").Trim() + "')abc where abc.QOH>=0 ");
                                                    if (dtsoldqty.Rows.Count <= 0)
                                                    {
                                                        v.MsgBox("Delete for this Item Not allowed.\r\n\r\nSince Qty from this batch already sold...");
                                                        txtQty.Focus();
                                                        txtQty.SelectAll();
                                                        continue;
                                                    }
                                                    // The batch balance is compared with QI minus the
                                                    // current value of the shared TotalItemQty field,
                                                    // which holds the last quantity computed on this
                                                    // screen.
                                                    if (Convert.ToDouble(dtsoldqty.Rows[0]["QOH"].ToString().Trim()) < (QI - TotalItemQty))
                                                    {
                                                        v.MsgBox("Delete for this Item Not allowed.\r\n\r\nSince Qty from this batch already sold...");
                                                        txtItemSku.TextBox1.Focus();
                                                        txtItemSku.TextBox1.SelectAll();
                                                        continue;
                                                    }
                                                }
                                                else
                                                {
                                                    DataTable dtsoldqty = DB.GetData("select * from (select Isnull(sum(convert(MONEY,isnull(QtyIn,0)))  " +
                                                        "- sum(convert(MONEY,isnull(QtyOut,0))),0) as 'QOH' from RX_InventoryMgmt where DrugID='" +
                                                        currentRow.Cells["DrugID"].Content.ToString().Trim() + "' and batch='" + currentRow.Cells["Batch"].Content.ToString().Replace("'", "''").Trim() + "')abc where abc.QOH>=0 ");
                                                    if (dtsoldqty.Rows.Count <= 0)
                                                    {
                                                        v.MsgBox("Delete for this Item Not allowed.\r\n\r\nSince Qty from this batch already sold...");
                                                        txtQty.Focus();
                                                        txtQty.SelectAll();
                                                        continue;
                                                    }
                                                    if (Convert.ToDouble(dtsoldqty.Rows[0]["QOH"].ToString().Trim()) < (QI - TotalItemQty))
                                                    {
                                                        v.MsgBox("Delete for this Item Not allowed.\r\n\r\nSince Qty from this batch already sold...");
                                                        txtItemSku.TextBox1.Focus();
                                                        txtItemSku.TextBox1.SelectAll();
                                                        continue;
                                                    }
                                                }
                                                // A UserTrack row with the bill number and drug id
                                                // is inserted ahead of the DELETE for the record.
                                                DB.GetData("insert into UserTrack(UserRecordID,ActionType,PurchaseBillNo,PurchaseDrugID,CreatedDate) values('" + GlobalData.GlobalVariables.RPHRecordID + "','49','" + SqlText(txtBillNo.Text.Trim()) + "','" + SqlText(currentRow.Cells["DrugID"].Content.ToString().Trim()) + "',getdate())");
                                                DB.GetData("delete from RX_InventoryMgmt where recordid='" + currentRow.Cells["Recordid"].Content.ToString().Trim() + "'");
                                            }
                                        }
                                    }

                                    // Reached by every stored line not stopped above: deleted,
                                    // released challan, or a line with zero or negative Qty. The
                                    // row is then removed from the grid's table.
                                    DB.GetData("RXP_UpdateQTYInHand", "@DrugID", currentRow.Cells["DrugID"].Content.ToString().Trim());
                                    ((DataRowView)items).Row.Table.Rows.Remove(((DataRowView)items).Row);
                                    selectcount = true;

                                }
                                else
                                {
                                    DB.GetData("RXP_UpdateQTYInHand", "@DrugID", currentRow.Cells["DrugID"].Content.ToString().Trim());
                                    ((DataRowView)items).Row.Table.Rows.Remove(((DataRowView)items).Row);
                                    selectcount = true;
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                    // Removals are committed with AcceptChanges. The grid is rebound only when
                    // rows remain, and then renumbered and totalled, with the entry fields
                    // cleared.
                    dgvRecords.EndEdit();
                    if (selectcount)
                    {
                        try
                        {
                            DataTable dtInv = ((DataView)dgvRecords.ItemsSource).Table;
                            dtInv.AcceptChanges();
                            if (dtInv.Rows.Count > 0)
                            {
                                dgvRecords.ItemsSource = dtInv.DefaultView;
                            }
                        }
                        catch
                        {
                        }
                    }
                    GetTotalField();
                    ResetItemInsertField();
                    ResetInfoField();
                    dgvWidthSetting();
                    GlobalData.GlobalVariables.DrugRID = "";
                    GlobalData.GlobalVariables.DrugName = "";
                }

            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryPurchase", "CalculateNetAmount", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Same reset sequence as load, without reloading an edit or import, behind rights code
        /// "51". EditBillNo and PageOpenMode keep their values, so ResetHeaderField still passes
        /// the inuse=0 UPDATE for a bill being edited.
        /// </summary>
        private void btnResetAll_Click(object sender, RoutedEventArgs e)
        {
            string Verify = ClsGeneral.GetUserRights("51");
            if (Verify != "FullAccess" && Verify != "ReadOnly")
            {
                v.MsgBox("You are not Authorized. \n\r Please contact your Administrator...");
                txtBillNo.Focus();
                txtBillNo.SelectAll();
                return;
            }
            try
            {
                InitializeInv();
                ResetHeaderField();
                ResetItemInsertField();
                ResetInfoField();
                ResetSumInfoField(); //Reset Summary Field
                GetTotalField();
                dtpBillDate.Focus();
            }
            catch (Exception ex)
            {
                dtpBillDate.Focus();
                Errorlog.WriteError("InventoryPurchase", "CalculateNetAmount", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        #endregion

        #region Dgv Event

        /// <summary>
        /// Clicking a grid row opens it for editing. All Select marks are cleared and the clicked
        /// row is marked, then EditRowIndex and IsAdd are set before getDgvDetails loads the row.
        /// The Convert.ToBoolean test reads back the value just set, and a row without a container
        /// throws into the catch.
        /// </summary>
        private void dgvRecords_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (dgvRecords.SelectedIndex > -1)
                {
                    foreach (var items in dgvRecords.Items)
                    {
                        var currentRow = dgvRecords.GetContainerFromItem(items) as DataRow;
                        currentRow.Cells["Select"].Content = false;
                    }
                    dgvRecords.CurrentItem = dgvRecords.Items[dgvRecords.SelectedIndex];
                    var currentRow1 = dgvRecords.GetContainerFromItem(dgvRecords.CurrentItem) as DataRow;
                    currentRow1.Cells["Select"].Content = true;
                    if (Convert.ToBoolean(currentRow1.Cells["Select"].Content))
                    {
                        EditRowIndex = dgvRecords.SelectedIndex;
                        IsAdd = false;
                        getDgvDetails(currentRow1.Cells["DrugID"].Content.ToString().Trim(), dgvRecords.SelectedIndex);
                    }
                }
            }
            catch (Exception ex)
            {
                txtItemSku.TextBox1.Focus();
                txtItemSku.TextBox1.SelectAll();
                Errorlog.WriteError("InventoryPurchase", "dgvRecords_CellClick", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Saves the grid after header checks and the AddVendorScheme step. Each line gets its own
        /// statements, and a line that fails stays on the grid marked Updated "0". The bill is
        /// reset only when no line is left.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvRecords.Items.Count <= 0)
                {
                    v.MsgBox("Invalid Bill NO...");
                    txtItemSku.TextBox1.Focus();
                    txtItemSku.TextBox1.SelectAll();
                    return;
                }
                // Header rules: the bill date may not be after CurrentDate, the receive date may
                // not be before the bill date, and a supplier, a supplier bill number and a
                // positive TotalNetAmt from the last GetTotalField are all required.
                if (dtpBillDate.SelectedDate > GlobalData.GlobalVariables.CurrentDate)
                {
                    v.MsgBox("Invalid Bill Date....");
                    dtpBillDate.Focus();
                    return;
                }
                if (dtpReceiveDate.SelectedDate < dtpBillDate.SelectedDate)
                {
                    v.MsgBox("Receive Date should be greater or equal to bill date....");
                    dtpReceiveDate.Focus();
                    return;
                }
                if (txtSupplierName.TextBox1.Text.Trim() == "" || txtSupplierName.TextBox1.Tag.ToString().Trim() == "" || txtSupplierName.TextBox1.Tag.ToString().Trim() == "0")
                {
                    v.MsgBox("Invalid Supplier...");
                    txtSupplierName.TextBox1.Focus();
                    txtSupplierName.TextBox1.SelectAll();
                    return;
                }
                if (txtPOBillNo.Text.Trim() == "")
                {
                    v.MsgBox("Invalid Bill NO...");
                    txtPOBillNo.Focus();
                    txtPOBillNo.SelectAll();
                    return;
                }
                if (TotalNetAmt <= 0)
                {
                    v.MsgBox("Invalid Bill Amount...");
                    txtBillNo.Focus();
                    txtBillNo.SelectAll();
                    return;
                }

                // In add mode, a supplier bill number already stored as a Purchase for the same
                // supplier stops the save.
                if (txtPOBillNo.Text.Trim() != "" && PageOpenMode == 1)
                {
                    DataTable dtrxInv = DB.GetData("select * from rx_inventorymgmt where POBillNo='" + txtPOBillNo.Text.Replace("'", "''").Trim() + "' and vendorid='" + SqlText(txtSupplierName.TextBox1.Tag.ToString().Trim()) + "' and inventorytype ='Purchase'");
                    if (dtrxInv.Rows.Count > 0)
                    {
                        v.MsgBox("Bill No : " + txtPOBillNo.Text.Trim() + " already exist with same Supplier....");
                        txtPOBillNo.Focus();
                        txtPOBillNo.SelectAll();
                        return;
                    }
                }

                // AddVendorScheme gets a copy of the grid data and the totals. When it reports
                // isAdjustmentSuccess false nothing is written. A non-empty BillNo from it becomes
                // the bill number for every line.
                AddVendorScheme objAVS = new AddVendorScheme();
                objAVS.dtInv = ClsGeneral.DataViewAsDataTable(dgvRecords);
                objAVS.BillNo = txtBillNo.Text.Trim();
                objAVS.txtPOBillNo.Text = txtPOBillNo.Text.Trim();
                objAVS.dtpBillDate.SelectedDate = dtpBillDate.SelectedDate;
                objAVS.txtTotalGrossAmount.Text = txtTotalGrossAmount.Text.Trim();
                objAVS.txtTotalDiscountAmount.Text = txtTotalDiscountAmount.Text.Trim();
                objAVS.txtTotalVATAmount.Text = txtTotalVATAmount.Text.Trim();
                objAVS.txtTotalScAmount.Text = txtTotalScAmount.Text.Trim();
                objAVS.lblNetAmt.Content = txtTotalNetAmt.Text.Trim();
                objAVS.txtTotalNetAmt.Text = txtTotalNetAmt.Text.Trim();
                objAVS.txtBillAmt.Text = txtTotalNetAmt.Text.Trim();

                ClsGeneral.BackGroundPopup(objAVS);
                if (objAVS.isAdjustmentSuccess == false)
                {
                    v.MsgBox("invalid bill adjustment...");
                    btnSave.Focus();
                    return;
                }
                if (objAVS.BillNo.Trim() != "") txtBillNo.Text = objAVS.BillNo.Trim();
                string strSql = "";
                string Expiry = GetdefaultExpiry();
                string ttype = "";
                bool IsReturn = false;
                string RBillNo = "";
                string RId = "";
                // RBillNo is shared by all return lines of one save, while the other per-line
                // variables are reset at the top of each pass.
                foreach (var items in dgvRecords.Items)
                {
                    try
                    {
                        var currentRow = dgvRecords.GetContainerFromItem(items) as DataRow;
                        // A line without a container ends the whole save at that point; later
                        // lines are not written and the post-save refresh does not run.
                        if (currentRow == null) return;
                        strSql = "";
                        RId = "";
                        Expiry = GetdefaultExpiry();
                        ttype = "Purchase";
                        IsReturn = false;

                        Expiry = currentRow.Cells["Expiry"].Content.ToString().Replace("'", "").Trim();
                        // Lines whose TotalQty is not a non-zero number, or equals 0, are skipped
                        // and keep their Updated value.
                        if (!ClsGeneral.IsNonZeroNumeric(currentRow.Cells["TotalQty"].Content.ToString().Replace("'", "''").Trim()))
                        {
                            continue;
                        }
                        if (Convert.ToDouble(currentRow.Cells["TotalQty"].Content.ToString().Replace("'", "''").Trim()) == 0)
                        {
                            continue;
                        }

                        // A negative TotalQty marks a return line. The return bill number is built
                        // once from the first return line's Recordid text followed by the first
                        // three characters of ClsGeneral.GenerateUniqueIntegerID(); record id 57
                        // with generated text starting 123 gives 57123.
                        if (Convert.ToDouble(currentRow.Cells["TotalQty"].Content.ToString().Replace("'", "''").Trim()) < 0)
                        {
                            if (RBillNo.Trim() == "")
                            {
                                RBillNo = currentRow.Cells["Recordid"].Content.ToString().Trim() + ClsGeneral.GenerateUniqueIntegerID().ToString().Substring(0, 3);
                            }
                            ttype = "Return";
                            IsReturn = true;
                            // Each return line is logged to UserTrack before its own statements.
                            DB.GetData("insert into UserTrack(UserRecordID,ActionType,PurchaseBillNo,PurchaseDrugID,CreatedDate) values('" + GlobalData.GlobalVariables.RPHRecordID + "','13','" + SqlText(txtBillNo.Text.Trim()) + "','" + SqlText(currentRow.Cells["DrugID"].Content.ToString().Trim()) + "',getdate())");
                            // A return line with a RecordID points at the stored return row chosen
                            // in getDrugDetails, which is updated rather than duplicated.
                            if (ClsGeneral.IsNonZeroNumeric(currentRow.Cells["Recordid"].Content.ToString().Trim()))
                            {
                                DataTable dtQ = DB.GetData("select isnull(QtyPurchase,'0') as 'QtyPurchase' from rx_inventorymgmt where recordid='" + currentRow.Cells["RecordID"].Content.ToString().Trim() + "'");
                                if (dtInventory.Rows.Count > 0)
                                {
                                    // When the stored QtyPurchase is below the grid quantity, only
                                    // the bill fields, ReturnAdjustment and the type fields are
                                    // set, and Updated is not changed. Otherwise the full row is
                                    // rewritten.
                                    if (Convert.ToDouble(dtQ.Rows[0]["QtyPurchase"].ToString().Trim()) < Convert.ToDouble(currentRow.Cells["Qty"].Content.ToString().Replace("'", "''").Trim()))
                                    {
                                        strSql = "update RX_InventoryMgmt set POBillNo='" + txtPOBillNo.Text.Replace("'", "''").Trim() + "',BillNo='" + RBillNo.Replace("'", "''").Trim() + "', " +
                                            "ttype='PR',InventoryType='" + ttype + "', " +
                                            "BillDate='" + dtpBillDate.SelectedDate.Value.ToString("MM/dd/yyyy") + "', " +
                                        "ReceiveDate='" + dtpReceiveDate.SelectedDate.Value.ToString("MM/dd/yyyy") + "'," +
                                        "DueDate='" + dtpReceiveDate.SelectedDate.Value.ToString("MM/dd/yyyy") + "'," +
                                        "ReturnAdjustment=1, " +
                                        "ModifiedBy='" + GlobalData.GlobalVariables.RPHRecordID + "'," +
                                        "ModifiedDate=getdate() " +
                                        "where RecordID='" + currentRow.Cells["RecordID"].Content.ToString().Trim() + "'";
                                        DB.GetData(strSql);
                                    }
                                    else
                                    {
                                        // Full rewrite. QtyOut takes TotalQty with the minus sign
                                        // removed and QtyIn becomes 0, so TotalQty -1.00 is stored
                                        // as QtyOut 1.00, while ReturnedQty and QtyPurchase keep
                                        // the signed Qty. The trailing SELECT returns DrugID, and
                                        // a returned row marks the line saved.
                                        strSql = "update RX_InventoryMgmt set ReturnAdjustment=1," +
                                           "BillDate='" + dtpBillDate.SelectedDate.Value.ToString("MM/dd/yyyy") + "', " +
                                        "ReceiveDate='" + dtpReceiveDate.SelectedDate.Value.ToString("MM/dd/yyyy") + "'," +
                                        "DueDate='" + dtpReceiveDate.SelectedDate.Value.ToString("MM/dd/yyyy") + "'," +
                                            "ReturnedQty='" + currentRow.Cells["Qty"].Content.ToString().Replace("'", "''").Trim() + "', " +
                                            "QtyOut='" + currentRow.Cells["TotalQty"].Content.ToString().Replace("-", "").Replace("'", "''").Trim() + "'," +
                                            "QtyPurchase='" + currentRow.Cells["Qty"].Content.ToString().Replace("'", "''").Trim() + "'," +
                                            "QtyIn='0'," +
                                            "FQty='" + currentRow.Cells["FQty"].Content.ToString().Replace("'", "''").Trim() + "'," +
                                            "BillNo='" + RBillNo.Replace("'", "''").Trim() + "'," +
                                             "POBillNo='" + txtPOBillNo.Text.Replace("'", "''").Trim() + "'," +
                                            "DiscountAmt='" + SqlText(currentRow.Cells["DiscountAmt"].Content.ToString().Trim()) + "'," +
                                            "VATAmt='" + SqlText(currentRow.Cells["VATAmt"].Content.ToString().Trim()) + "'," +
                                            "SC='" + SqlText(currentRow.Cells["SC"].Content.ToString().Trim()) + "'," +
                                            "SCAmt='" + SqlText(currentRow.Cells["ScAmt"].Content.ToString().Trim()) + "'," +
                                            "SchemeAmt='0.00'," +
                                            "DrugID='" + SqlText(currentRow.Cells["DrugID"].Content.ToString().Trim()) + "'," +
                                            "Batch='" + currentRow.Cells["Batch"].Content.ToString().Replace("'", "''").Trim() + "'," +
                                            "Expiry='" + Expiry + "'," +
                                            "MRP='" + currentRow.Cells["MRP"].Content.ToString().Replace("'", "''").Trim() + "'," +
                                            "Unit='" + currentRow.Cells["Unit"].Content.ToString().Replace("'", "''").Trim() + "'," +
                                            "Ptrate='" + currentRow.Cells["Ptrate"].Content.ToString().Replace("'", "''").Trim() + "'," +
                                            "PurchaseRate='" + currentRow.Cells["PurchaseRate"].Content.ToString().Replace("'", "''").Trim() + "'," +
                                            "Discount='" + currentRow.Cells["Discount"].Content.ToString().Replace("'", "''").Trim() + "'," +
                                            "VAT='" + currentRow.Cells["VAT"].Content.ToString().Replace("'", "''").Trim() + "'," +
                                            "NetAmt='" + currentRow.Cells["NetAmt"].Content.ToString().Replace("'", "''").Trim() + "'," +
                                            "ModifiedBy='" + GlobalData.GlobalVariables.RPHRecordID + "',ttype='PR',InventoryType='" + ttype + "',ModifiedDate=getdate() " +
                                            "where recordid='" + currentRow.Cells["Recordid"].Content.ToString().Trim() + "'; select DrugID from RX_InventoryMgmt where recordid='" + currentRow.Cells["Recordid"].Content.ToString().Trim() + "'";
                                        DataTable dt2 = DB.GetData(strSql);
                                        if (dt2.Rows.Count > 0)
                                        {
                                            DB.GetData("RXP_UpdateQTYInHand", "@DrugID", dt2.Rows[0]["DrugID"].ToString().Trim());
                                            currentRow.Cells["Updated"].Content = "1";
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // A return line without a RecordID is only marked saved; no
                                // statement is built for it.
                                currentRow.Cells["Updated"].Content = "1";
                            }
                        }
                        else
                        {
                            // Stored purchase line, either an edited bill line or a challan line.
                            // RId is the SET tail of the UPDATE, carrying the bill numbers,
                            // amounts, drug, batch, expiry, prices and InventoryType, and it ends
                            // with a SELECT of the DrugID.
                            if (ClsGeneral.IsNonZeroNumeric(currentRow.Cells["Recordid"].Content.ToString().Trim()))
                            {
                                RId = ",BillNo='" + txtBillNo.Text.Replace("'", "''").Trim() + "',POBillNo='" + txtPOBillNo.Text.Replace("'", "''").Trim() + "'," +
                                        "DiscountAmt='" + SqlText(currentRow.Cells["DiscountAmt"].Content.ToString().Trim()) + "'," +
                                        "VATAmt='" + SqlText(currentRow.Cells["VATAmt"].Content.ToString().Trim()) + "'," +
                                        "SC='" + SqlText(currentRow.Cells["SC"].Content.ToString().Trim()) + "'," +
                                        "SCAmt='" + SqlText(currentRow.Cells["ScAmt"].Content.ToString().Trim()) + "'," +
                                        "SchemeAmt='0.00'," +
                                        "DrugID='" + SqlText(currentRow.Cells["DrugID"].Content.ToString().Trim()) + "'," +
                                        "Batch='" + currentRow.Cells["Batch"].Content.ToString().Replace("'", "''").Trim() + "'," +
                                        "Expiry='" + Expiry + "'," +
                                        "MRP='" + currentRow.Cells["MRP"].Content.ToString().Replace("'", "''").Trim() + "'," +
                                        "Unit='" + currentRow.Cells["Unit"].Content.ToString().Replace("'", "''").Trim() + "'," +
                                        "Ptrate='" + currentRow.Cells["Ptrate"].Content.ToString().Replace("'", "''").Trim() + "'," +
                                        "PurchaseRate='" + currentRow.Cells["PurchaseRate"].Content.ToString().Replace("'", "''").Trim() + "'," +
                                        "Discount='" + currentRow.Cells["Discount"].Content.ToString().Replace("'", "''").Trim() + "'," +
                                        "VAT='" + currentRow.Cells["VAT"].Content.ToString().Replace("'", "''").Trim() + "'," +
                                        "NetAmt='" + currentRow.Cells["NetAmt"].Content.ToString().Replace("'", "''").Trim() + "'," +
                                        "InventoryType='" + ttype + "',ModifiedBy='" + GlobalData.GlobalVariables.RPHRecordID + "',ModifiedDate=getdate() " +
                                        "where recordid='" + currentRow.Cells["Recordid"].Content.ToString().Trim() + "'; select DrugID from RX_InventoryMgmt where recordid='" + currentRow.Cells["Recordid"].Content.ToString().Trim() + "'";

                                if (IsReturn)
                                {
                                    strSql = "update RX_InventoryMgmt set tType='PR',ReturnedQty='" + currentRow.Cells["Qty"].Content.ToString().Replace("'", "''").Trim() + "', " +
                                        "QtyOut='" + currentRow.Cells["TotalQty"].Content.ToString().Replace("-", "").Replace("'", "''").Trim() + "'," +
                                                "QtyPurchase='" + currentRow.Cells["Qty"].Content.ToString().Replace("'", "''").Trim() + "'," +
                                                "QtyIn='0'," +
                                                "FQty='" + currentRow.Cells["FQty"].Content.ToString().Replace("'", "''").Trim() + "'" + RId;
                                }
                                else
                                {
                                    // Purchase form: tType 'PB', QtyIn from TotalQty and QtyOut 0.
                                    // With Qty 10, FQty 2 and Pack 10, that is QtyIn 120,
                                    // QtyPurchase 10 and FQty 2.
                                    strSql = "update RX_InventoryMgmt set tType='PB',ReturnedQty='0', " +
                                                "QtyOut='0'," +
                                                "QtyPurchase='" + currentRow.Cells["Qty"].Content.ToString().Replace("'", "''").Trim() + "'," +
                                                "QtyIn='" + currentRow.Cells["TotalQty"].Content.ToString().Replace("-", "").Replace("'", "''").Trim() + "'," +
                                                "FQty='" + currentRow.Cells["FQty"].Content.ToString().Replace("'", "''").Trim() + "'" + RId;
                                }

                                // When the DrugID comes back, the drug master's MRP and
                                // PurchaseRate are set to this line's values.
                                DataTable dt2 = DB.GetData(strSql);
                                if (dt2.Rows.Count > 0)
                                {
                                    DB.GetData("RXP_UpdateQTYInHand", "@DrugID", dt2.Rows[0]["DrugID"].ToString().Trim());
                                    DB.GetData("update rx_drug set MRP='" + SqlText(currentRow.Cells["MRP"].Content.ToString().Trim()) + "', " +
                                                    "PurchaseRate='" + SqlText(currentRow.Cells["PurchaseRate"].Content.ToString().Trim()) + "' " +
                                                    "where recordid='" + SqlText(dt2.Rows[0]["DrugID"].ToString().Trim()) + "'");
                                }

                                if (ClsGeneral.IsNonZeroNumeric(currentRow.Cells["Recordid"].Content.ToString().Trim()))
                                {
                                    // The stored line is marked ChallanUsed=1 whether or not it
                                    // came from a challan, which keeps it out of Supplier_Press's
                                    // unused-challan lists.
                                    DB.GetData("update rx_inventorymgmt set ChallanUsed=1 where recordid='" + currentRow.Cells["Recordid"].Content.ToString().Trim() + "'");
                                }

                                currentRow.Cells["Updated"].Content = "1";
                            }
                            else
                            {
                                if (ClsGeneral.IsNumeric(currentRow.Cells["DrugID"].Content.ToString().Trim()))
                                {
                                    // New line: an INSERT whose values start with the quantities
                                    // in column order ReturnedQty, QtyIn, QtyOut, QtyPurchase,
                                    // FQty, followed by the RId tail. It ends with SELECT
                                    // scope_identity() to return the new record id. DueDate takes
                                    // the receive date, RefRecordid is 0 and Status is '1'.
                                    strSql = "insert into RX_InventoryMgmt (ReturnedQty,QtyIn,QtyOut,QtyPurchase,FQty, " +
                                                      "DiscountAmt,VATAmt,SC,SCAmt,SchemeAmt,RefRecordid,VendorID,POBillNo,BillNo,BillDate, " +
                                                      "ReceiveDate,DueDate,Remark,DrugID,Batch,Expiry,MRP,Unit,Ptrate,PurchaseRate,Discount,VAT,NetAmt, " + 
                                                      "tType,InventoryType,AuditQty,TransferQty,Status, CreatedBy,ModifiedBy,CreatedDate,ModifiedDate) " +
                                        "values(";
                                    // In this tail, quotes are stripped from the amount cells and
                                    // doubled in the text values.
                                    RId = "','" + currentRow.Cells["DiscountAmt"].Content.ToString().Replace("'", "").Trim() + "','" +
                                                currentRow.Cells["VATAmt"].Content.ToString().Replace("'", "").Trim() + "','" +
                                                currentRow.Cells["SC"].Content.ToString().Replace("'", "").Trim() + "','" +
                                                currentRow.Cells["ScAmt"].Content.ToString().Replace("'", "").Trim() + "','0.00','0', '" +
                                                txtSupplierName.TextBox1.Tag.ToString().Replace("'", "''").Trim() + "','" +
                                                txtPOBillNo.Text.Replace("'", "''").Trim() + "','" +
                                                 txtBillNo.Text.Replace("'", "''").Trim() + "','" +
                                                  dtpBillDate.SelectedDate.Value.ToString("MM/dd/yyyy") + "','" +
                                                dtpReceiveDate.SelectedDate.Value.ToString("MM/dd/yyyy") + "','" +
                                                dtpReceiveDate.SelectedDate.Value.ToString("MM/dd/yyyy") + "','" +
                                                txtRemark.Text.Replace("'", "''").Trim() + "', '" +
                                                currentRow.Cells["DrugID"].Content.ToString().Trim() + "','" + 
                                                currentRow.Cells["Batch"].Content.ToString().Replace("'", "''").Trim() + "','" + 
                                                Expiry + "','" +
                                                currentRow.Cells["MRP"].Content.ToString().Replace("'", "''").Trim() + "','" +
                                                currentRow.Cells["Unit"].Content.ToString().Replace("'", "''").Trim() + "','" +
                                                currentRow.Cells["Ptrate"].Content.ToString().Replace("'", "''").Trim() + "','" +
                                                currentRow.Cells["PurchaseRate"].Content.ToString().Replace("'", "''").Trim() + "','" +
                                                currentRow.Cells["Discount"].Content.ToString().Replace("'", "''").Trim() + "','" +
                                                currentRow.Cells["VAT"].Content.ToString().Replace("'", "''").Trim() + "','" +
                                                currentRow.Cells["NetAmt"].Content.ToString().Replace("'", "''").Trim() + "','PB','" +
                                                ttype + "', '0','0','1','" +
                                                GlobalData.GlobalVariables.RPHRecordID + "','" + GlobalData.GlobalVariables.RPHRecordID + "',getdate(),getdate());select scope_identity()"; 
                                    if (IsReturn)
                                    {
                                        strSql = strSql + "'" + currentRow.Cells["TotalQty"].Content.ToString().Replace("-", "").Replace("'", "''").Trim() + "','0','" +
                                                currentRow.Cells["TotalQty"].Content.ToString().Replace("-", "").Replace("'", "''").Trim() + "','" +
                                                currentRow.Cells["Qty"].Content.ToString().Replace("'", "''").Replace("-", "").Trim() + "','" +
                                                currentRow.Cells["FQty"].Content.ToString().Replace("'", "''").Replace("-", "").Trim() + RId;
                                    }
                                    else
                                    {
                                        // Purchase values: ReturnedQty 0, QtyIn = TotalQty, QtyOut
                                        // 0, then QtyPurchase = Qty and FQty, each with any minus
                                        // sign removed.
                                        strSql = strSql + "'0','" +
                                                currentRow.Cells["TotalQty"].Content.ToString().Replace("-", "").Replace("'", "''").Trim() + "','0','" +
                                                currentRow.Cells["Qty"].Content.ToString().Replace("'", "''").Replace("-", "").Trim() + "','" +
                                                currentRow.Cells["FQty"].Content.ToString().Replace("'", "''").Replace("-", "").Trim() + RId;
                                    }
                                    DataTable dt = DB.GetData(strSql);
                                    if (dt.Rows.Count > 0 && !IsReturn)
                                    {
                                        // For a bill with no number yet, the first inserted record
                                        // id becomes the bill number. Id 4821 is written back as
                                        // that row's BillNo, and later lines in the same save
                                        // insert with BillNo 4821.
                                        if (txtBillNo.Text.Trim() == "")
                                        {
                                            txtBillNo.Text = dt.Rows[0][0].ToString().Trim();
                                            DB.GetData("update RX_InventoryMgmt set BillNo='" + txtBillNo.Text + "' where recordid='" + txtBillNo.Text + "'");
                                        }
                                        DB.GetData("RXP_UpdateQTYInHand", "@DrugID", currentRow.Cells["DrugID"].Content.ToString().Trim());
                                        DB.GetData("update rx_drug set MRP='" + SqlText(currentRow.Cells["MRP"].Content.ToString().Trim()) + "', " +
                                                "PurchaseRate='" + SqlText(currentRow.Cells["PurchaseRate"].Content.ToString().Trim()) + "' " +
                                                "where recordid='" + SqlText(currentRow.Cells["DrugID"].Content.ToString().Trim()) + "'");
                                    }
                                    currentRow.Cells["Updated"].Content = "1";
                                }
                                if (ClsGeneral.IsNonZeroNumeric(currentRow.Cells["recordid"].Content.ToString().Trim()))
                                {
                                    DB.GetData("update rx_inventorymgmt set ChallanUsed=1 where recordid='" + currentRow.Cells["recordid"].Content.ToString().Trim() + "'");
                                }
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        var currentRow = dgvRecords.GetContainerFromItem(items) as DataRow;
                        currentRow.Cells["Updated"].Content = "0";
                        Errorlog.WriteError("InventoryPurchase", "btnSave_Click - " + currentRow.Cells["ItemName"].Content.ToString().Trim(), ex.Message, ex.StackTrace);
                        v.MsgBox(ex.Message);
                    }
                }

                try
                {
                    // RemainInvFound is true when any drawn line is still marked Updated "0".
                    bool RemainInvFound = false;
                    foreach (var items in dgvRecords.Items)
                    {
                        var currentRow = dgvRecords.GetContainerFromItem(items) as DataRow;
                        if (currentRow.Cells["Updated"].Content.ToString().Trim() == "0")
                        {
                            RemainInvFound = true;
                            break;
                        }
                    }
                    if (PageOpenMode == 1)
                    {
                        if (dgvRecords.ItemsSource != null)
                        {
                            if (dgvRecords.Items.Count > 0)
                            {
                                dtInventory = ClsGeneral.DataViewAsDataTable(dgvRecords);
                                if (dtInventory.Rows.Count > 0)
                                {
                                    // In add mode only lines with Updated = 0 stay on the grid.
                                    // CopyToDataTable throws when no row matches, and the catch
                                    // below then empties the grid through InitializeInv.
                                    dtInventory = dtInventory.Select("Updated=0").CopyToDataTable();
                                    if (dtInventory.Rows.Count > 0)
                                    {
                                        if (RemainInvFound)
                                        {
                                            dgvRecords.ItemsSource = dtInventory.DefaultView;
                                            dgvWidthSetting();
                                        }
                                        else
                                        {
                                            InitializeInv();
                                        }
                                    }
                                    else
                                    {
                                        InitializeInv();
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // In edit mode the grid is emptied after the save pass whatever the
                        // outcome of each line.
                        InitializeInv();
                    }
                }
                catch
                {
                    InitializeInv();
                }

                // An empty grid means the bill is done: a UserTrack row whose action code depends
                // on the mode is written, every area is reset, and the control returns to add
                // mode. Otherwise focus goes to the select button with the remaining lines shown.
                if (dgvRecords.Items.Count <= 0)
                {
                    if(PageOpenMode == 1) DB.GetData("insert into UserTrack(UserRecordID,ActionType,PurchaseBillNo,PurchaseDrugID,CreatedDate) values('" + GlobalData.GlobalVariables.RPHRecordID + "','12','" + SqlText(txtBillNo.Text.Trim()) + "','',getdate())");
                    if(PageOpenMode == 2) DB.GetData("insert into UserTrack(UserRecordID,ActionType,PurchaseBillNo,PurchaseDrugID,CreatedDate) values('" + GlobalData.GlobalVariables.RPHRecordID + "','14','" + SqlText(txtBillNo.Text.Trim()) + "','',getdate())");
                    if (PageOpenMode == 1) v.MsgBox("Inventory Addedd successfully...");
                    if (PageOpenMode == 2) v.MsgBox("Inventory Edited successfully...");
                    InitializeInv();
                    ResetHeaderField();
                    ResetItemInsertField();
                    ResetInfoField();
                    ResetSumInfoField(); //Reset Summary Field
                    GetTotalField();
                    PageOpenMode = 1;
                    dtpBillDate.Focus();
                }
                else
                {
                    btnSelectAll.Focus();
                }
                MemoryManagement.FlushMemory();
            }
            catch (Exception ex)
            {
                dtpBillDate.Focus();
                Errorlog.WriteError("InventoryPurchase", "btnSave_Click", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }

        }

        /// <summary>
        /// Runs the same save; nothing in this handler closes the view.
        /// </summary>
        private void btnSaveExit_Click(object sender, RoutedEventArgs e)
        {
            btnSave_Click(sender, e);
        }

        /// <summary>
        /// When an item is chosen and the batch field is empty, this offers the item's known
        /// batches from purchase rows. Typing any batch text hides the list.
        /// </summary>
        private void txtBatch_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (txtItemSku.TextBox1.Text.Trim() != "" && txtItemSku.TextBox1.Tag.ToString().Trim() != "" && txtItemSku.TextBox1.Tag.ToString().Trim() != "0")
                {
                    if (txtBatch.Text.Trim() == "")
                    {
                        // Batches are limited to names whose QtyIn minus QtyOut, summed over all
                        // rows with that batch name whatever the drug, is zero or more.
                        DataTable dt1 = DB.GetData("select distinct DrugID,Batch,Expiry as 'Expiry',MRP,PurchaseRate,Discount,VAT from rx_inventoryMgmt " +
                                                            "where inventorytype='Purchase' and batch in " +
                                                            "( select Batch from (select Batch,Isnull(sum(convert(MONEY,isnull(QtyIn,0))) - sum(convert(MONEY,isnull(QtyOut,0))),0) as 'QOH' " +
                                                            " from RX_InventoryMgmt   group by Batch )mno where convert(money,isnull(mno.QOH,0))>=0) and drugid='" + SqlText(txtItemSku.TextBox1.Tag.ToString().Trim()) + "'");
                        if (dt1.Rows.Count > 0)
                        {
                            dgvBatch.Visibility = Visibility.Visible;
                            dgvBatch.ItemsSource = dt1.DefaultView;
                            dgvBatch.Visibility = Visibility.Visible;
                            dgvBatch.Columns["DrugID"].Visible = false;
                            dgvBatch.Columns["Batch"].Width = 120;
                            dgvBatch.Columns["Expiry"].Width = 50;
                            dgvBatch.Columns["MRP"].Width = 50;
                            dgvBatch.Columns["PurchaseRate"].Width = 50;
                            dgvBatch.Columns["PurchaseRate"].Title = "Pur.Rate";
                            dgvBatch.Columns["Discount"].Width = 50;
                            dgvBatch.Columns["Discount"].Title = "Dis.";
                            dgvBatch.Columns["VAT"].Width = 50;

                        }
                    }
                    else
                    {
                        dgvBatch.Visibility = Visibility.Hidden;
                        return;
                    }
                    txtBatch.Focus();
                    txtBatch.SelectAll();
                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryPurchase", "dgvBatch_CellDoubleClick", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
                txtBatch.Focus();
                txtBatch.SelectAll();
            }

        }

        /// <summary>
        /// Same as dgvRecords_MouseDown on a double click: opens the selected row for editing.
        /// </summary>
        private void dgvRecords_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (dgvRecords.SelectedIndex > -1)
                {
                    foreach (var items in dgvRecords.Items)
                    {
                        var currentRow = dgvRecords.GetContainerFromItem(items) as DataRow;
                        currentRow.Cells["Select"].Content = false;
                    }
                    dgvRecords.CurrentItem = dgvRecords.Items[dgvRecords.SelectedIndex];
                    var currentRow1 = dgvRecords.GetContainerFromItem(dgvRecords.CurrentItem) as DataRow;
                    currentRow1.Cells["Select"].Content = true;
                    if (Convert.ToBoolean(currentRow1.Cells["Select"].Content))
                    {
                        EditRowIndex = dgvRecords.SelectedIndex;
                        IsAdd = false;
                        getDgvDetails(currentRow1.Cells["DrugID"].Content.ToString().Trim(), dgvRecords.SelectedIndex);
                    }
                }
            }
            catch (Exception ex)
            {
                txtItemSku.TextBox1.Focus();
                txtItemSku.TextBox1.SelectAll();
                Errorlog.WriteError("InventoryPurchase", "dgvRecords_CellClick", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Reaching the net amount field recalculates the line. When a check fails, FieldValidation
        /// has already moved focus to the offending field.
        /// </summary>
        private void txtNetAmt_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Cursor = Cursors.Wait;
                if (CalculateNetAmount(""))
                {
                    txtNetAmt.Focus();
                    txtNetAmt.SelectAll();
                }

            }
            catch (Exception ex)
            {
                txtItemSku.TextBox1.Focus();
                txtItemSku.TextBox1.SelectAll();
                Errorlog.WriteError("InventoryPurchase", "txtNetAmt_Enter", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
            finally
            {
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Enter checks the supplier and warns about a repeated supplier bill number but does not
        /// stop entry; btnSave_Click repeats the add-mode check.
        /// </summary>
        private void txtPOBillNo_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    this.Cursor = Cursors.Wait;
                    if (txtSupplierName.TextBox1.Text.Trim() == "" || txtSupplierName.TextBox1.Tag.ToString().Trim() == "" || txtSupplierName.TextBox1.Tag.ToString().Trim() == "0")
                    {
                        v.MsgBox("Invalid Supplier...");
                        txtSupplierName.TextBox1.Focus();
                        txtSupplierName.TextBox1.SelectAll();
                        return;
                    }
                    else if (txtPOBillNo.Text.Trim() != "" && PageOpenMode == 1)
                    {
                        // In add mode, any stored row with this POBillNo and supplier counts,
                        // whatever its InventoryType.
                        DataTable dtrxInv = DB.GetData("select * from rx_inventorymgmt where POBillNo='" + txtPOBillNo.Text.Replace("'", "''").Trim() + "' and vendorid='" + SqlText(txtSupplierName.TextBox1.Tag.ToString().Trim()) + "'");
                        if (dtrxInv.Rows.Count > 0)
                        {
                            v.MsgBox("Bill No : " + txtPOBillNo.Text.Trim() + " already exist with same Supplier....");
                            txtPOBillNo.Focus();
                            txtPOBillNo.SelectAll();
                        }
                    }
                    else if (txtPOBillNo.Text.Trim() != "" && PageOpenMode == 2)
                    {
                        // In edit mode the bill's own rows are excluded by BillNo, and only
                        // Purchase rows count.
                        DataTable dtrxInv = DB.GetData("select * from rx_inventorymgmt where BillNo !='" + txtBillNo.Text.Replace("'", "''").Trim() + "' and POBillNo='" + txtPOBillNo.Text.Replace("'", "''").Trim() + "' and vendorid='" + SqlText(txtSupplierName.TextBox1.Tag.ToString().Trim()) + "' and inventorytype ='Purchase'");
                        if (dtrxInv.Rows.Count > 0)
                        {
                            v.MsgBox("Bill No : " + txtPOBillNo.Text.Trim() + " already exist with same Supplier....");
                            txtPOBillNo.Focus();
                            txtPOBillNo.SelectAll();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                txtPOBillNo.Focus();
                txtPOBillNo.SelectAll();
                Errorlog.WriteError("InventoryPurchase", "txtPOBillNo_KeyPress", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
            finally
            {
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Opens ReturnItemAdjustment with the supplier's open returns. Unlike the return branch of
        /// getDrugDetails, nothing from it is read back here.
        /// </summary>
        private void btnCheckRetun_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Cursor = Cursors.Wait;
                if (txtSupplierName.TextBox1.Text.Trim() != "" && txtSupplierName.TextBox1.Tag.ToString().Trim() != "" && txtSupplierName.TextBox1.Tag.ToString().Trim() != "0")
                {
                    DataTable dt2;
                    dt2 = DB.GetData("select ROW_NUMBER() over(order by RX_InventoryMgmt.createdDate desc) as 'SNo',RX_InventoryMgmt.RecordID,RX_InventoryMgmt.BillNo,RX_InventoryMgmt.POBillNo,RX_InventoryMgmt.tType, RX_InventoryMgmt.CreatedDate as 'Date',RX_InventoryMgmt.VendorID,dr.ItemNumber,dr.ItemName,batch,Expiry Expiry, 0- convert(money,isnull(QtyPurchase,'0')) Qty, RX_InventoryMgmt.MRP,RX_InventoryMgmt.PurchaseRate,RX_InventoryMgmt.NetAmt as 'NetAmt'   from RX_InventoryMgmt left join rx_drug dr on dr.recordid=RX_InventoryMgmt.drugid  where RX_InventoryMgmt.VendorID!=0 and InventoryType='return'  and isnull(ReturnAdjustment,0)=0 and RX_InventoryMgmt.VendorID='" + SqlText(txtSupplierName.TextBox1.Tag.ToString().Trim()) + "' order by RX_InventoryMgmt.createdDate desc");
                    if (dt2.Rows.Count > 0)
                    {
                        ReturnItemAdjustment objReturnItemAdjustment = new ReturnItemAdjustment();
                        objReturnItemAdjustment.VendorID = txtSupplierName.TextBox1.Tag.ToString().Trim();
                        objReturnItemAdjustment.dtReturn = dt2;
                        ClsGeneral.BackGroundPopup(objReturnItemAdjustment);
                    }
                }
            }
            catch (Exception ex)
            {
                btnCheckRetun.Focus();
                Errorlog.WriteError("InventoryPurchase", "btnCheckRetun_Click", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
            finally
            {
                this.Cursor = Cursors.Arrow;
                btnCheckRetun.Focus();
            }
        }

        private void chkReturnItem_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Return mode needs rights code "41" (FullAccess or ReadOnly). Without it the box
                // is unchecked again, which raises Unchecked and repeats the same check.
                string Verify = ClsGeneral.GetUserRights("41");
                if (Verify != "FullAccess" && Verify != "ReadOnly")
                {
                    v.MsgBox("You are not Authorized. \r\nPlease contact your Administrator...");
                    chkReturnItem.IsChecked = false;
                }
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                Errorlog.WriteError("InventoryPurchase", "chkReturnItem_CheckedChanged", ex.Message, ex.StackTrace);
            }

        }

        private void chkReturnItem_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Setting IsChecked to false when it is already false raises no further event, so
                // the check ends here.
                string Verify = ClsGeneral.GetUserRights("41");
                if (Verify != "FullAccess" && Verify != "ReadOnly")
                {
                    v.MsgBox("You are not Authorized. \r\nPlease contact your Administrator...");
                    chkReturnItem.IsChecked = false;
                }
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                Errorlog.WriteError("InventoryPurchase", "chkReturnItem_CheckedChanged", ex.Message, ex.StackTrace);
            }
        }

        private void txtItemSku_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Enter on the item field runs the drug lookup, and any exception from it, such as
                // a missing Tag, is dropped.
                if (e.Key == Key.Return)
                {
                    Drug_Press(sender, e);
                }
            }
            catch
            { }
        }

        private void dgvBatch_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Copies the chosen batch row into the entry fields. Setting a non-empty batch
                // text raises txtBatch_TextChanged, which hides the batch list. VAT is locked only
                // when it is non-zero.
                if (dgvBatch.SelectedIndex > -1)
                {
                    dgvBatch.CurrentItem = dgvBatch.Items[dgvBatch.SelectedIndex];
                    var currentRow1 =dgvBatch.GetContainerFromItem(dgvBatch.CurrentItem) as DataRow;
                    SetEditExpiry(currentRow1.Cells["Expiry"].Content.ToString().Trim());
                    txtBatch.Text = currentRow1.Cells["Batch"].Content.ToString().Trim();
                    txtDiscount.Text = currentRow1.Cells["Discount"].Content.ToString().Trim();
                    if (ClsGeneral.IsNonZeroNumeric(currentRow1.Cells["VAT"].Content.ToString().Trim()))
                    {
                        txtVAT.Text = currentRow1.Cells["VAT"].Content.ToString().Trim();
                        txtVAT.IsReadOnly = true;
                    }
                    else
                    {
                        txtVAT.Text = "0";
                        txtVAT.IsReadOnly = false;
                    }
                    txtPurchaseRate.Text = currentRow1.Cells["PurchaseRate"].Content.ToString().Trim();
                    txtMRP.Text = currentRow1.Cells["MRP"].Content.ToString().Trim();
                }
                txtBatch.Focus();
                txtBatch.SelectAll();
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryPurchase", "dgvBatch_CellDoubleClick", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
                txtBatch.Focus();
                txtBatch.SelectAll();
            }
        }

        /// <summary>
        /// Same copy as dgvBatch_PreviewMouseDown, on a double click.
        /// </summary>
        private void dgvBatch_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (dgvBatch.SelectedIndex > -1)
                {
                    dgvBatch.CurrentItem = dgvBatch.Items[dgvBatch.SelectedIndex];
                    var currentRow1 = dgvBatch.GetContainerFromItem(dgvBatch.CurrentItem) as DataRow;
                    SetEditExpiry(currentRow1.Cells["Expiry"].Content.ToString().Trim());
                    txtBatch.Text = currentRow1.Cells["Batch"].Content.ToString().Trim();
                    txtDiscount.Text = currentRow1.Cells["Discount"].Content.ToString().Trim();
                    if (ClsGeneral.IsNonZeroNumeric(currentRow1.Cells["VAT"].Content.ToString().Trim()))
                    {
                        txtVAT.Text = currentRow1.Cells["VAT"].Content.ToString().Trim();
                        txtVAT.IsReadOnly = true;
                    }
                    else
                    {
                        txtVAT.Text = "0";
                        txtVAT.IsReadOnly = false;
                    }
                    txtPurchaseRate.Text = currentRow1.Cells["PurchaseRate"].Content.ToString().Trim();
                    txtMRP.Text = currentRow1.Cells["MRP"].Content.ToString().Trim();
                }
                txtBatch.Focus();
                txtBatch.SelectAll();
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryPurchase", "dgvBatch_CellDoubleClick", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
                txtBatch.Focus();
                txtBatch.SelectAll();
            }
        }

        /// <summary>
        /// Enter steps through the fields in this order: batch, expiry month, expiry year,
        /// quantity, free quantity, MRP, purchase rate, discount, VAT. The VAT handler then
        /// calculates and moves on to the net amount.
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
            catch { }
        }

        private void txtExpMonth_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    txtExpYear.Focus();
                    txtExpYear.SelectAll();
                }
            }
            catch { }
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
            { }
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
            { }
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
            catch { }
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
            catch { }
        }

        private void txtDiscount_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    txtVAT.Focus();
                    txtVAT.SelectAll();
                }
            }
            catch { }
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
            catch { }
        }

        /// <summary>
        /// Enter on the grid opens the selected row for editing, as a click does.
        /// </summary>
        private void dgvRecords_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    if (dgvRecords.SelectedIndex > -1)
                    {
                        foreach (var items in dgvRecords.Items)
                        {
                            var currentRow = dgvRecords.GetContainerFromItem(items) as DataRow;
                            currentRow.Cells["Select"].Content = false;
                        }
                        dgvRecords.CurrentItem = dgvRecords.Items[dgvRecords.SelectedIndex];
                        var currentRow1 = dgvRecords.GetContainerFromItem(dgvRecords.CurrentItem) as DataRow;
                        currentRow1.Cells["Select"].Content = true;
                        if (Convert.ToBoolean(currentRow1.Cells["Select"].Content))
                        {
                            EditRowIndex = dgvRecords.SelectedIndex;
                            IsAdd = false;
                            getDgvDetails(currentRow1.Cells["DrugID"].Content.ToString().Trim(), dgvRecords.SelectedIndex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                txtItemSku.TextBox1.Focus();
                txtItemSku.TextBox1.SelectAll();
                Errorlog.WriteError("InventoryPurchase", "dgvRecords_CellClick", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Supplier_Press moves focus to the bill number, and this handler then moves it on to the
        /// supplier bill number.
        /// </summary>
        private void txtSupplierName_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    Supplier_Press(sender, e);
                    txtPOBillNo.Focus();
                    txtPOBillNo.SelectAll();
                }
            }
            catch
            { }
        }
        #endregion
        #endregion

    }
}
