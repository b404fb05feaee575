/*
 * Builds and sends an inter-store stock transfer-out from a WPF screen. Items are picked by ID, a
 * batch is chosen in a popup, and the item is checked against quantity on hand, priced, and staged
 * in the temp_InterStore_InventoryTransferOut table, which InitializeInv reloads into the grid. A
 * duplex service proxy, opened by MyConnect and released by Disconnect around each use, lists the
 * group's other stores and runs per-store quantity lookups. On transfer, each grid row is posted
 * to a remote table through a web service, then recorded locally as a TransferOut movement and a
 * transfer-out log row, and removed from staging. Shared fields hold the loaded item's pack and
 * size, the running grid totals and the proxy state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using System.Windows.Input;
using System.Windows.Controls;
using TORLETOR.Controls;
using System.Windows;
using Xceed.Wpf.DataGrid;
using System.Diagnostics;
using GARLADOR;
using GARLADOR.BLL;
using static GARLADOR.Validation;
using GlobalData;
using System.Windows.Automation.Peers;
using TORLETOR.ServiceReference1;
using System.Xml.Serialization;
using TORLETOR.InterStore;

namespace TORLETOR.InterStore
{
    /// <summary>
    /// Interaction logic for InterTransferOut.xaml
    /// </summary>
    
    public partial class InterTransferOut : UserControl,
       ServiceReference1.IHLSServiceCallback
    {
        #region Local Variables

        
        /// <summary>
        /// Index of the grid row being edited, or -1 when a new item is being entered.
        /// AddItemToList receives it as RowIndex, so a duplicate item and batch found at that very
        /// position is accepted rather than rejected. Drug_Press and AddItemToList both set it back
        /// to -1.
        /// </summary>
        int EditRowIndex = -1;
        /// <summary>
        /// Add or update mode handed to AddItemToList by txtNetAmt_KeyPress: true inserts a new
        /// staging row, false updates the staging row that holds the same item and batch.
        /// </summary>
        bool IsAdd = true;
        /// <summary>
        /// Last staging table loaded by InitializeInv; the grid is bound to the view of
        /// modifyTable's result, not to this table directly.
        /// </summary>
        DataTable dtInventory = new DataTable();
        /// <summary>
        /// Serial counter for the SNo cell. dgvWidthSetting resets it to 1, and each queued DoRow2
        /// call writes it into one row and then increments it, so the numbering follows the order
        /// in which those calls run.
        /// </summary>
        int count = 1;

        /// <summary>
        /// Running grid totals that DoRow2 builds up row by row after dgvWidthSetting zeroes them.
        /// They add up the per-row MRP, purchase rate and net amount cells as shown, without
        /// multiplying by quantity.
        /// </summary>
        double MrpTotal = 0;
        double PurchaseTotal = 0;
        double NetAmtTotal = 0;

        #region Calculation Local Variables

        /// <summary>
        /// Working values for CalculateNetAmount. Pack and ItemSize are set by getDrugDetails or
        /// getDgvDetails from the drug's Pack and Size columns and are kept between calls, so the
        /// net amount always uses the pack and size of the item loaded most recently.
        /// </summary>
        double TotalItemQty = 0;
        double NetAmount = 0;
        double Discount = 0;
        double VAT = 0;
        double Pack = 0;
        double ItemSize = 0;

        #endregion

        #endregion


        /// <summary>
        /// While false, MyConnect refuses to build or reuse a proxy. Disconnect sets it to its
        /// argument only for the length of the disconnect call, and its finally block puts it back
        /// to true.
        /// </summary>
        bool reconnectonclose = true;
        /// <summary>
        /// Registration record sent with Connect and Disconnect; MyConnect builds a new one each
        /// time it creates a proxy.
        /// </summary>
        Client localClient = null;
        /// <summary>
        /// Duplex service client. Null means there is no usable connection, and MyConnect,
        /// HandleProxy and Disconnect all test for null to decide whether to build, drop or abort
        /// it.
        /// </summary>
        GARLADORServiceClient proxy = null;
        InstanceContext context = null;

       

        /// <summary>
        /// Access needs GlobalVariables.CSMS and rights code 96 returning FullAccess or ReadOnly.
        /// When access is refused, the constructor returns before InitializeComponent, so the
        /// control has none of its XAML content. When access is granted, Tag is set to true before
        /// the content is built.
        /// </summary>
        public InterTransferOut()
        {
            #region User Rights

            if (GlobalVariables.CSMS)
            {
                string rights = ClsGeneral.GetUserRights("96");
                if (rights != "FullAccess" && rights != "ReadOnly")
                {
                    v.MsgBox("You are not Authorized. \n\r Please contact your Administrator...");
                    return;
                }
                else
                {
                    this.Tag = true;
                }
            }
            else
            {
                v.MsgBox("You are not Authorized. \n\r Please contact your Administrator...");                
                return;
            }
            #endregion

            InitializeComponent();       
            
        }

        #region Event Handler
                
        /// <summary>
        /// Startup order matters here. The bill number and TempStoreID are made first, and
        /// TempStoreID must exist before fillCmbStoreList because MyConnect registers under it.
        /// InitializeInv then loads the staging rows. The total labels are blanked after
        /// InitializeInv, but the DoRow2 calls it queued run later at idle priority and fill the
        /// labels again.
        /// </summary>
        private void InterTransferOut_Load(object sender, RoutedEventArgs e)
        {
            try
            {
                Cursor = Cursors.Wait;

                // The bill number is "TO_" plus the first five characters of a generated unique
                // integer. Substring throws if that integer has fewer than five digits, and the
                // catch below logs it. btnTransfer_Click makes a fresh bill number for each
                // transfer.
                txtBillNo.Text = "TO_" + ClsGeneral.GenerateUniqueIntegerID().ToString().Substring(0,5);

                // Enter in the inner text box of the item picker starts an item lookup through
                // Drug_Press.
                txtItemSku.TextBox1.KeyDown += new KeyEventHandler(Drug_Press);
                txtItemSku.TextBox1.Width = txtItemSku.Width;

                // A second unique ID, used as this screen's NcpdpID and as the suffix of its
                // "InterStore" client ID when MyConnect registers with the service.
                TempStoreID = ClsGeneral.GenerateUniqueIntegerID().ToString();

                defaultExpiry();
                fillCmbStoreList();
                InitializeInv();

                lblMRPTotal.Content = "";
                lblPurchaseTotal.Content = "";
                lblNetAmtTotal.Content ="";
            }
            catch (Exception ex)
            {
                Cursor = Cursors.Arrow;
                v.MsgBox(ex.Message);
                Errorlog.WriteError("InterStoreTransferOut", "InterStoreQOHLookUp_Load", ex.Message, ex.StackTrace);
            }
            finally
            {
                Cursor = Cursors.Arrow;
                txtItemSku.TextBox1.Focus();
                txtItemSku.TextBox1.SelectAll();
            }
        }

        /// <summary>
        /// On Enter, this switches to add mode with no edited row and loads the chosen item. It
        /// reads the Tag of the txtItemSku control itself, while the rest of the file reads and
        /// writes txtItemSku.TextBox1.Tag.
        /// </summary>
        private void Drug_Press(object o, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                #region Execute Enter

                EditRowIndex = -1;
                IsAdd = true;
                getDrugDetails(txtItemSku.Tag.ToString().Trim());

                #endregion
            }
        }       
        #endregion
                      

        #region Helper

        /// <summary>
        /// Reloads the grid from the staging table, newest RecordID first. ItemNumber is selected
        /// twice, once aliased as DrugID, because staging rows store the drug record ID in
        /// ItemNumber (AddItemToList writes the picker's Tag there). Delete and transfer read the
        /// DrugID column, while the duplicate check reads ItemNumber.
        /// </summary>
        private void InitializeInv()
        {
            try
            {
                // ROW_NUMBER numbers rows by RecordID descending, matching the ORDER BY. DoRow2
                // later overwrites the SNo cells with its own counter.
                dtInventory = DB.GetData("select ROW_NUMBER() over (order by recordid desc) as 'SNo',RecordID,ItemNumber DrugID, ItemNumber,Unit,ItemName ItemName," +
                    "QOH as 'QOH'," +
                    "Batch 'Batch'," +
                    "Expiry as 'Expiry', " +
                    "QTY as 'Qty'," +
                    "MRP as 'MRP'," +
                    "PurchaseRate as 'PurchaseRate'," +
                    "Discount as 'Discount'," +
                    "VAT as 'VAT'," +
                    "NetAmt as 'NetAmt' from temp_InterStore_InventoryTransferOut order by RecordID desc");
                // The grid shows modifyTable's result for the staging table; dgvWidthSetting then
                // styles the columns and queues the serial numbers and totals.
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
        /// Hides the helper columns and renames headers, then redoes serial numbers and totals. The
        /// per-row work is queued with Dispatcher.BeginInvoke at ApplicationIdle priority, so it
        /// runs after the current handler has finished and the grid has had a chance to create row
        /// containers. Any exception here is reported and logged.
        /// </summary>
        private void dgvWidthSetting()
        {
            try
            {
                dgvRecords.Columns["DrugID"].Visible = false;
                dgvRecords.Columns["QOH"].Visible = false;
                dgvRecords.Columns["Discount"].Visible = false;
                dgvRecords.Columns["VAT"].Visible = false;                    
                dgvRecords.Columns["Unit"].Visible = false;
                dgvRecords.Columns["RecordID"].Visible = false;
                dgvRecords.Columns["Select"].Title = "";
                dgvRecords.Columns["SNo"].Title = "";
                dgvRecords.Columns["ItemNumber"].Title = "ItemNo";  
                dgvRecords.Columns["PurchaseRate"].Title = "Pur.Rate";               
                
                // gridsetting receives two comma-separated lists: the numeric columns, and the
                // Select and SNo columns.
                ClsGeneral.gridsetting(dgvRecords, "Qty,QOH,MRP,PurchaseRate,NetAmt,Discount,VAT", "Select,SNo");     

                // Counters and totals are zeroed before the DoRow2 calls are queued, so those
                // calls start numbering from 1 and add onto zero totals.
                count = 1;
                MrpTotal = 0;
                PurchaseTotal = 0;
                NetAmtTotal = 0;

                foreach (object item in dgvRecords.Items)
                {
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle,
                                        new Action<object>(DoRow2), item);
                }

            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                Errorlog.WriteError("InventoryPurchase", "dgvWidthSetting", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Runs once per grid item at idle priority. Items that have no row container get no serial
        /// number and add nothing to the totals, but the labels still refresh with the totals so
        /// far. Example: two rows with MRP 10 and 12.5 leave "Total MRP : 22.50" after the second
        /// call.
        /// </summary>
        void DoRow2(object item)
        {
            var cell = dgvRecords.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;
            if (cell != null)
            {

                cell.Cells["SNo"].Content = count.ToString();
                // Non-numeric cells are left out of formatting and totals. A Qty of "5.0000" is
                // shown as "5.00".
                if (ClsGeneral.IsNumeric(cell.Cells["Qty"].Content.ToString().Trim()))
                {
                    cell.Cells["Qty"].Content = string.Format("{0:0.00}", Convert.ToDouble(cell.Cells["Qty"].Content.ToString().Trim()));
                }

                if (ClsGeneral.IsNumeric(cell.Cells["MRP"].Content.ToString().Trim()))
                {
                    MrpTotal += Convert.ToDouble(cell.Cells["MRP"].Content.ToString().Trim());
                }
                if (ClsGeneral.IsNumeric(cell.Cells["PurchaseRate"].Content.ToString().Trim()))
                {
                    PurchaseTotal += Convert.ToDouble(cell.Cells["PurchaseRate"].Content.ToString().Trim());
                }
                if (ClsGeneral.IsNumeric(cell.Cells["NetAmt"].Content.ToString().Trim()))
                {
                    NetAmtTotal += Convert.ToDouble(cell.Cells["NetAmt"].Content.ToString().Trim());
                }
                count++;
            }
            lblMRPTotal.Content = "Total MRP : " + string.Format("{0:0.00}",MrpTotal);
            lblPurchaseTotal.Content = "Total Prate : " + string.Format("{0:0.00}",PurchaseTotal);
            lblNetAmtTotal.Content = "Total NetAmt : " + string.Format("{0:0.00}",NetAmtTotal);
        }

       
        /// <summary>
        /// Load, Adding Item to Inventory Purchase List and Set values
        /// </summary>
        /// <param name="DrugID"></param>
        private void getDrugDetails(string DrugID)
        {
            // Loads an item for entry. It runs RXP_UpdateQTYInHand for the drug, reads its rx_drug
            // row, makes the user pick a batch, takes that batch's stock as QOH, fills prices from
            // the latest purchase or audit movement, and derives the unit from Pack and Size.
            // Every rejection returns focus to the item picker; success moves focus to the batch
            // box.
            try
            {
                if (ClsGeneral.IsNumeric(DrugID.Trim()) && DrugID.Trim() != "")
                {

                    //Update Drug Quantity In Hand
                    DB.GetData("RXP_UpdateQTYInHand", "@DrugID", DrugID);


                    DataTable dt = DB.GetData("select * from rx_drug where recordid='" + DrugID.Trim() + "'");
                    if (dt.Rows.Count > 0)
                    {

                        #region Batch Selection Area

                        // Candidate batches come from the shared sales query in GlobalVariables,
                        // narrowed to this drug and ordered by expiry. If there are none, the item
                        // is refused with the invalid-batch message and nothing else is loaded.
                        DataTable dtBatch = DB.GetData(GlobalData.GlobalVariables.DrugSalesQuery + " and drugid='" + DrugID + "' order by Expiry");

                        if (dtBatch.Rows.Count > 0)
                        {
                            // The popup's SalesBatch and SalesExpiry are read right after
                            // BackGroundPopup returns. Both must be non-empty; otherwise the
                            // selection counts as invalid and the method stops. ExchangeItem, the
                            // batch table and the drug ID are set on the popup before it is shown.
                            TORLETOR.Inventory.InvBatchSelection objBatch = new TORLETOR.Inventory.InvBatchSelection();
                            objBatch.ExchangeItem = false;
                            objBatch.dtBatch = dtBatch;
                            objBatch.DrugID = DrugID.Trim();
                            ClsGeneral.BackGroundPopup(objBatch);

                            if (objBatch.SalesBatch.Trim() != "" && objBatch.SalesExpiry.Trim() != "")
                            {
                                txtBatch.Text = objBatch.SalesBatch.Trim();
                                SetEditExpiry(objBatch.SalesExpiry.Trim());

                                if (txtBatch.Text.Trim() != "")
                                {
                                    // Batch stock is the total QtyIn minus the total QtyOut for
                                    // this drug and batch in RX_InventoryMgmt, returned only when
                                    // above zero. Example: movements in of 100 and 20 and out of
                                    // 30 give 90, shown as "90.00". A batch at zero or below
                                    // returns no row, and txtQOH keeps whatever it held.
                                    DataTable dtQoh = DB.GetData("select * from (select Isnull(sum(convert(MONEY,isnull(QtyIn,0)))" +
                                        " - sum(convert(MONEY,isnull(QtyOut,0))),0) as 'QOH' from RX_InventoryMgmt where DrugID='" + DrugID.Trim()
                                        + "' and batch='" + txtBatch.Text.Replace("'", "''").Trim() + "')abc where abc.QOH>0 ");
                                    if (dtQoh.Rows.Count > 0)
                                    {
                                        txtQOH.Text = string.Format("{0:0.00}", Convert.ToDouble(dtQoh.Rows[0]["QOH"].ToString().Trim()));
                                    }
                                }

                                // Batch and QOH come from the popup selection, so both boxes are
                                // locked against typing.
                                txtBatch.IsReadOnly = true;
                                txtQOH.IsReadOnly = true;
                            }
                            else
                            {
                                v.MsgBox("Invalid Batch Selected...");
                                txtItemSku.TextBox1.Focus();
                                txtItemSku.TextBox1.SelectAll();
                                return;
                            }
                        }
                        else
                        {
                            v.MsgBox("Invalid Batch Selected...");
                            txtItemSku.TextBox1.Focus();
                            txtItemSku.TextBox1.SelectAll();
                            return;                            
                        }

                        #endregion

                        GlobalVariables.DrugRID = DrugID.Trim();
                        GlobalVariables.DrugName = dt.Rows[0]["ItemName"].ToString().Trim();

                        // Falls back to the drug master QOH when txtQOH is empty, zero or
                        // non-numeric after the batch query.
                        if (!ClsGeneral.IsNonZeroNumeric(txtQOH.Text.Trim()))
                            txtQOH.Text = dt.Rows[0]["QOH"].ToString().Trim();

                        // Prices come from the newest Purchase or Audit movement for this drug
                        // (highest RecordID), whatever its batch. With no such movement, the drug
                        // master's VAT, purchase rate and MRP are used and the discount starts at
                        // 0.
                        DataTable dtPurchase = DB.GetData("select top 1 inv.Recordid,inv.DrugID,dr.ItemNumber,dr.ItemName,isnull(Batch,'0') as 'Batch',"
                    + " inv.Expiry as 'Expiry',isnull(inv.QtyIn,'0') as 'Qty', isnull(inv.FQty,'0') as 'FQty',"
                    + "isnull(inv.MRP,'0.00') as 'MRP', isnull(inv.PurchaseRate,'0.00') as 'PurchaseRate',isnull(inv.Discount,'0') as 'Discount',"
                    + " isnull(inv.VAT,'0.00') as 'VAT',isnull(inv.NetAmt,'0.00') as 'NetAmt' from RX_InventoryMgmt inv "
                    + " left join rx_drug dr on dr.recordid=inv.drugid where inv.InventoryType in ('Purchase','Audit') "
                    + " and inv.drugid='" + DrugID.Trim() + "'"
                    + " order by inv.recordid desc"
                    + "");

                        if (dtPurchase.Rows.Count > 0)
                        {
                            txtDiscount.Text = dtPurchase.Rows[0]["Discount"].ToString().Trim();
                            txtPurchaseRate.Text = dtPurchase.Rows[0]["PurchaseRate"].ToString().Trim();
                            txtMRP.Text = dtPurchase.Rows[0]["MRP"].ToString().Trim();
                            txtVat.Text = dtPurchase.Rows[0]["VAT"].ToString().Trim();
                        }
                        else
                        {

                            //1.Discount
                            txtDiscount.Text = "0";

                            //2.VAT
                            txtVat.Text = dt.Rows[0]["VAT"].ToString().Trim();
                            //3.Purchase Rate
                            txtPurchaseRate.Text = dt.Rows[0]["PurchaseRate"].ToString().Trim();
                            txtMRP.Text = dt.Rows[0]["MRP"].ToString().Trim();
                        }

                        // Pack and Size default to 1 when missing, zero or non-numeric, so the
                        // unit and the division in CalculateNetAmount get a non-zero factor.
                        // Example: Size 1 and Pack 10 give a unit of 10; Pack 0 and Size 5 give 5.
                        Pack = 0;
                        ItemSize = 0;

                        if (ClsGeneral.IsNonZeroNumeric(dt.Rows[0]["Pack"].ToString().Trim()))
                            Pack = Convert.ToDouble(dt.Rows[0]["Pack"].ToString().Trim());
                        else
                            Pack = 1;

                        if (ClsGeneral.IsNonZeroNumeric(dt.Rows[0]["Size"].ToString().Trim()))
                            ItemSize = Convert.ToDouble(dt.Rows[0]["Size"].ToString().Trim());
                        else
                            ItemSize = 1;

                        // The whole-number format rounds the product, for example Size 2.4 and
                        // Pack 3 give 7.2, shown as "7".
                        txtUnit.Text = string.Format("{0:0}", (ItemSize * Pack));    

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
        /// Datagrid Detalis
        /// </summary>
        /// <param name="DrugID"></param>
        /// <param name="RowIndex"></param>
        private void getDgvDetails(string DrugID,int RowIndex)
        {
            // Copies a staging grid row back into the entry boxes for editing, after running
            // RXP_UpdateQTYInHand and reading the drug's rx_drug row. With RowIndex -1, only the
            // drug globals, QOH, Pack, Size and unit are set. Whatever QOH the row held, the final
            // txtQOH is the drug master QOH written after the row values.
            try
            {
                if (ClsGeneral.IsNumeric(DrugID.Trim()) && DrugID.Trim() != "")
                {

                    //Update Drug Quantity In Hand
                    DB.GetData("RXP_UpdateQTYInHand", "@DrugID", DrugID);

                    //get Item Details
                    DataTable dt = DB.GetData("select * from rx_drug where recordid='" + DrugID.Trim() + "'");
                    if (dt.Rows.Count > 0)
                    {

                        if (RowIndex > -1)
                        {
                            // The row is made current so its container can be fetched. If the row
                            // has no container yet, the entry boxes stay unchanged.
                            dgvRecords.CurrentItem = dgvRecords.Items[RowIndex];
                            Xceed.Wpf.DataGrid.DataRow drv
                                            = dgvRecords.GetContainerFromItem(dgvRecords.CurrentItem) as Xceed.Wpf.DataGrid.DataRow;

                            if (drv != null)
                            {
                                txtItemSku.TextBox1.Text = drv.Cells["ItemName"].Content.ToString().Trim();
                                txtItemSku.TextBox1.Tag = drv.Cells["DrugID"].Content.ToString().Trim();
                                txtBatch.Text = drv.Cells["Batch"].Content.ToString().Trim();
                                // Stored quantities such as "5.0000" are shortened to "5.00" for
                                // display; QOH gets the same treatment below.
                                txtQty.Text = drv.Cells["Qty"].Content.ToString().Replace(".0000", ".00").Trim();
                                // If reading the Expiry cell throws, the current month and year
                                // are used instead; SetEditExpiry logs its own parsing errors.
                                try
                                {
                                    SetEditExpiry(drv.Cells["Expiry"].Content.ToString().Trim());
                                }
                                catch
                                {
                                    defaultExpiry();
                                }
                                txtQOH.Text = drv.Cells["QOH"].Content.ToString().Replace(".0000", ".00").Trim();
                                if (!ClsGeneral.IsNonZeroNumeric(txtQOH.Text.Trim()))
                                    txtQOH.Text = dt.Rows[0]["QOH"].ToString().Trim();
                                txtMRP.Text = drv.Cells["MRP"].Content.ToString().Trim();
                                txtPurchaseRate.Text = drv.Cells["PurchaseRate"].Content.ToString().Trim();
                                txtDiscount.Text = drv.Cells["Discount"].Content.ToString().Trim();
                                txtVat.Text = drv.Cells["VAT"].Content.ToString().Trim();
                                
                                txtNetAmt.Text = drv.Cells["NetAmt"].Content.ToString().Trim();
                                txtQty.Focus();

                                txtQty.SelectAll();
                            }
                        }

                        GlobalVariables.DrugRID = DrugID.Trim();
                        GlobalVariables.DrugName = dt.Rows[0]["ItemName"].ToString().Trim();

                        txtQOH.Text = dt.Rows[0]["QOH"].ToString().Trim();

                        Pack = 0;
                        ItemSize = 0;

                        if (ClsGeneral.IsNonZeroNumeric(dt.Rows[0]["Pack"].ToString().Trim()))
                            Pack = Convert.ToDouble(dt.Rows[0]["Pack"].ToString().Trim());
                        else
                            Pack = 1;

                        if (ClsGeneral.IsNonZeroNumeric(dt.Rows[0]["Size"].ToString().Trim()))
                            ItemSize = Convert.ToDouble(dt.Rows[0]["Size"].ToString().Trim());
                        else
                            ItemSize = 1;

                        txtUnit.Text = string.Format("{0:0}", (ItemSize * Pack));

                    }
                    else
                    {
                        v.MsgBox("Invalid Record...");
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
        /// Add to Q 
        /// </summary>
        /// <returns></returns>
        private bool AddItemToList(bool IsAdd, int RowIndex)
        {
            // Validates the entry and refuses an item and batch already staged in another row. It
            // then recomputes the net amount, inserts or updates the staging table, reloads the
            // grid and clears the entry boxes. It returns true only when the staging write ran
            // without an exception.
            try
            {
                if (!FieldValidation()) return false;

                int n = 0;

                // n counts every grid item, including those without a container, so it lines up
                // with an index into dgvRecords.Items. A match means the same ItemNumber as the
                // picker's Tag and the same batch, ignoring case and outer spaces; for example
                // "ab12 " equals "AB12".
                foreach (object item in dgvRecords.Items)
                {
                    var record = dgvRecords.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;

                    if (record != null)
                    {

                        if (record.Cells["ItemNumber"].Content.ToString().Trim() == txtItemSku.TextBox1.Tag.ToString().Trim()
                            && record.Cells["Batch"].Content.ToString().ToLower().Trim() == txtBatch.Text.ToLower().Trim())
                        {
                            // The row being edited may match itself. With RowIndex -1 (adding),
                            // any match is a duplicate.
                            if (RowIndex == n)
                            {
                            }
                            else
                            {
                                v.MsgBox("Item - " + txtItemSku.TextBox1.Text.Trim() + "\r\n\r\n" +
                                    "already exist with Batch - " + txtBatch.Text.Trim()  
                                    + "" );
                                txtItemSku.TextBox1.Focus();
                                txtItemSku.TextBox1.SelectAll();
                                return false;
                            }
                        }
                    }
                    n++;
                }


                // Refreshes txtNetAmt from the entry boxes, so the NetAmt written below matches
                // the current quantity and rates; the return value is not checked.
                CalculateNetAmount();

                #region Update List

                if (IsAdd)
                {
                    #region Insert

                    // New staging rows get InvRecordID and ServerRecordID "0" and an empty
                    // destination store; btnTransfer_Click fills in the real store and IDs when it
                    // writes the final records. Expiry is stored as month and year joined by "/".
                    // The remark is upper-cased with quotes removed, and CreatedBy is
                    // GlobalVariables.RPHRecordID.
                    DB.GetData("insert into temp_InterStore_InventoryTransferOut(InvRecordID,ServerRecordID,BillNo,ToStoreID,ToStore,ItemNumber,ItemName,"
                    + "QOH,Batch, Expiry,Unit,Qty,MRP,PurchaseRate,Discount,VAT,NetAmt,Remark,"
                    + "IsAck,IsUsed,CreatedBy,CreatedDate) "
                    + " values('" + "0"  + "','" + "0" + "',"
                    + "'" + txtBillNo.Text.Trim()  + "',"
                    + "'" + ""  + "','" + ""+ "',"
                    + "'" + txtItemSku.TextBox1.Tag.ToString().Replace("'", "''").Trim() + "',"
                    + "'" + txtItemSku.TextBox1.Text.Replace("'","''").Trim() + "',"
                    + "'" + txtQOH.Text.Replace("'", "''").Trim() + "',"
                    + "'" + txtBatch.Text.Replace("'", "''").Trim() + "',"
                    + "'" + txtExpMonth.Text.Trim() + "/" + txtExpYear.Text.Trim() + "',"
                    + "'" + txtUnit.Text.Replace("'", "''").Trim() + "',"
                    + "'" + txtQty.Text.Replace("'", "''").Trim() + "',"
                    + "'" + txtMRP.Text.Replace("'", "''").Trim() + "',"
                    + "'" + txtPurchaseRate.Text.Replace("'", "''").Trim() + "',"
                    + "'" + txtDiscount.Text.Replace("'", "''").Trim() + "',"
                    + "'" + txtVat.Text.Replace("'", "''").Trim() + "',"
                    + "'" + txtNetAmt.Text.Replace("'", "''").Trim() + "',"
                    + "'" + txtRemark.Text.ToUpper().Replace("'", "").Trim() + "',"
                    + "'" + "0" + "','" + "0" + "',"
                    + "'" + GlobalVariables.RPHRecordID + "',"
                    + "getdate())");

                    InitializeInv();

                    #endregion
                }
                else
                {
                    // The row to change is found by the ItemNumber and Batch in the entry boxes,
                    // not by RecordID, so the update lands on the staging row that already holds
                    // that item and batch.
                    DB.GetData("update temp_InterStore_InventoryTransferOut set ItemName='" + txtItemSku.TextBox1.Text.Replace("'", "''").Trim() 
                        + "',QOH='" + txtQOH.Text.Replace("'", "''").Trim() + "'"
                        + ",ItemNumber = '" + txtItemSku.TextBox1.Tag.ToString().Replace("'","''").Trim() + "'"
                        + ",Batch = '" + txtBatch.Text.Replace("'", "''").Trim() + "'"
                        + ",Expiry = '" + txtExpMonth.Text.Trim() + "/" + txtExpYear.Text.Trim() + "'"
                        + ",Unit = '" + txtUnit.Text.Replace("'", "''").Trim() + "'"
                        + ",Qty = '" + txtQty.Text.Replace("'", "''").Trim() + "'"
                        + ",MRP = '" + txtMRP.Text.Replace("'", "''").Trim() + "'"
                        + ",PurchaseRate = '" + txtPurchaseRate.Text.Replace("'", "''").Trim() + "'"
                        + ",Discount = '" + txtDiscount.Text.Replace("'", "''").Trim() + "'"
                        + ",VAT = '" + txtVat.Text.Replace("'", "''").Trim() + "'"
                        + ",NetAmt = '" + txtNetAmt.Text.Replace("'", "''").Trim() + "'"
                        + ",Remark ='" + txtRemark.Text.ToUpper().Replace("'", "").Trim() + "'"
                        + " where ItemNumber='" + txtItemSku.TextBox1.Tag.ToString().Replace("'", "''").Trim() + "'"
                        + " and Batch='" + txtBatch.Text.Replace("'", "''").Trim() + "'");

                    InitializeInv();
                }
                ResetItemInsertField();
                #endregion

                return true;
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InterTransferOut", "AddItemToList", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
                return false;
            }
            finally
            {
                // Every exit, whether success or failure, returns to having no edited row.
                EditRowIndex = -1;
                IsAdd = true;

            }

        }
        
        #region Calculation Helper

        /// <summary>
        /// Works out the line's net amount from the entry boxes and the loaded item's Pack and
        /// ItemSize. Quantity is scaled by Pack, and the rate is divided by Pack times ItemSize to
        /// get a per-unit rate. The product is reduced by the discount percent and then raised by
        /// the VAT percent. Example: Qty 2, Pack 10, Size 1, rate 50, discount 10, VAT 5 gives 20
        /// units at 5 = 100, then 90, then 94.50.
        /// </summary>
        private bool CalculateNetAmount()
        {
            try
            {
                if (!FieldValidation()) return false;

                TotalItemQty = 0;
                NetAmount = 0;
                Discount = 0;
                VAT = 0;


                // Protects the division below when no item has set Pack or ItemSize yet.
                if (Pack == 0) Pack = 1;
                if (ItemSize == 0) ItemSize = 1;

                // Empty or zero boxes leave the matching value at 0, and a zero discount or VAT
                // skips that step below.
                if (ClsGeneral.IsNonZeroNumeric(txtQty.Text.Trim()))
                    TotalItemQty += Convert.ToDouble(txtQty.Text.Trim());

                if (ClsGeneral.IsNonZeroNumeric(txtPurchaseRate.Text.Trim()))
                    NetAmount = Convert.ToDouble(txtPurchaseRate.Text.Trim());

                if (ClsGeneral.IsNonZeroNumeric(txtDiscount.Text.Trim()))
                    Discount = Convert.ToDouble(txtDiscount.Text.Trim());

                if (ClsGeneral.IsNonZeroNumeric(txtVat.Text.Trim()))
                    VAT = Convert.ToDouble(txtVat.Text.Trim());


                #region V1.1

                TotalItemQty *= Pack;
                NetAmount /= (Pack * ItemSize);
                NetAmount = TotalItemQty * NetAmount;

                // The discount is applied before VAT, so VAT is charged on the already discounted
                // amount.
                if (Discount != 0)
                {
                    //Discount Amout
                    NetAmount -= ((NetAmount * Discount) / 100);
                }

                if (VAT != 0)
                {
                    NetAmount += ((NetAmount * VAT) / 100);
                }

                #endregion

                txtNetAmt.Text = string.Format("{0:0.00}", Convert.ToDouble(NetAmount));

                return true;
            }
            catch (Exception ex)
            {
                // On any failure, the net amount box shows "0.00" and the error is logged.
                txtNetAmt.Text = "0.00";

                Errorlog.WriteError("PurchaseChalan", "CalculateNetAmount", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Checks the entry in a fixed order and stops at the first failure, focusing the box at
        /// fault. The order is item, batch, expiry, quantity, QOH, quantity not above QOH, MRP
        /// above zero, purchase rate above zero and not above MRP, and discount not negative. A
        /// non-numeric discount is replaced by "0", and VAT is not examined. An exception is logged
        /// and counts as a failure.
        /// </summary>
        private bool FieldValidation()
        {
            try
            {
                // The picker needs display text and a Tag other than empty or "0".
                // ResetItemInsertField sets the Tag to "0", which counts here as no item.
                if (txtItemSku.TextBox1.Text.Trim() == "" || txtItemSku.TextBox1.Tag.ToString().Trim() == ""
                    || txtItemSku.TextBox1.Tag.ToString().Trim() == "0")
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


                if (!ClsGeneral.IsNonZeroNumeric(txtQty.Text.Trim()))
                {
                    v.MsgBox("Invalid Qty...");
                    txtQty.Focus();
                    txtQty.SelectAll();
                    return false;
                }

                

                if (!ClsGeneral.IsNonZeroNumeric(txtQOH.Text.Trim()))
                {
                    v.MsgBox("Invalid QOH...");
                    txtItemSku.TextBox1.Focus();
                    txtItemSku.TextBox1.SelectAll();
                    return false;
                }

                if (Convert.ToDouble(txtQty.Text.Trim()) == 0)
                {
                    v.MsgBox("Invalid Qty...");
                    txtQty.Focus();
                    txtQty.SelectAll();
                    return false;
                }
                // Example: Qty 12 against QOH 10 is refused, while Qty 10 passes.
                if (Convert.ToDouble(txtQty.Text.Trim()) > Convert.ToDouble(txtQOH.Text.Trim()))
                {
                    v.MsgBox("Transfer Qty should be less or equl to QOH...");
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
                if (Convert.ToDouble(txtMRP.Text.Trim()) <= 0)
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

                // Example: a purchase rate of 55 with MRP 50 is refused; equal values pass.
                if (Convert.ToDouble(txtPurchaseRate.Text.Trim()) > Convert.ToDouble(txtMRP.Text.Trim()))
                {
                    v.MsgBox("Purchase Rate should be less or equal to MRP...");
                    txtPurchaseRate.Focus();
                    txtPurchaseRate.SelectAll();
                    return false;
                }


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

                return true;
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryPurchase", "FieldValidation", ex.Message, ex.StackTrace);
                return false;
            }
        }

        #region ExpiryValidation

        /// <summary>
        /// The month must be exactly two characters between 01 and 12, and the year exactly two
        /// characters, not earlier than the current two-digit year. Within the current year, the
        /// month may not be earlier than the current month: if the current month is 6, month 05 of
        /// this year fails and 06 passes. That last case reports an invalid year and focuses the
        /// year box.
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

                if (Convert.ToInt32(txtExpYear.Text.Trim()) < Convert.ToInt32(DateTime.Now.ToString("yy").Trim()))
                {
                    v.MsgBox("Invalid Expiry Year....");
                    txtExpYear.Focus();
                    txtExpYear.SelectAll();
                    return false;
                }

                // Years below the current one were already refused above, so this test only
                // affects expiries in the current year.
                if (Convert.ToInt32(txtExpMonth.Text.Trim()) < DateTime.Now.Month && Convert.ToInt32(txtExpYear.Text.Trim()) <= Convert.ToInt32(DateTime.Now.ToString("yy")))
                {
                    v.MsgBox("Invalid Expiry Year....");
                    txtExpYear.Focus();
                    txtExpYear.SelectAll();
                    return false;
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
        /// Fills the expiry boxes with the current month number, as ToString gives it, and the
        /// current two-digit year. It is used on load, after each reset, and when an item or row
        /// has no usable expiry.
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
        /// Builds the current month and year as one "month/yy" string; btnTransfer_Click uses it
        /// when a row's expiry cell cannot be read. If building it throws, a fixed fallback string
        /// is returned.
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
        /// Splits "month/year" text at the slash into the two boxes, and blank input falls back to
        /// defaultExpiry. Text without a slash sets the month box; reading arr[1] then throws,
        /// which is logged, and the year box keeps its old value.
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
                string[] arr = ExpDate.Split('/');
                txtExpMonth.Text = arr[0].Trim();
                txtExpYear.Text = arr[1].Trim();
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryPurchase", "ExpiryValidation", ex.Message, ex.StackTrace);
            }
        }     
        #endregion

        #endregion

        /// <summary>
        /// Clears the entry boxes to their defaults after an add, transfer, reset or delete. The
        /// picker's Tag becomes "0", which FieldValidation and btnSearch_Click treat as no item.
        /// Pack and ItemSize are not touched.
        /// </summary>
        private void ResetItemInsertField()
        {
            try
            {
                txtItemSku.TextBox1.Text = "";
                txtItemSku.TextBox1.Tag = "0";
                txtQOH.Text = "0.00";
                txtBatch.Text = "";
                defaultExpiry();
                txtQty.Text = "";
                txtMRP.Text = "0.00";
                txtPurchaseRate.Text = "0.00";
                txtDiscount.Text = "0";
                txtVat.Text = "0";
                txtNetAmt.Text = "0.00";
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryPurchase", "ResetItemInsertField", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        //---------------------------------------
        public void fillCmbStoreList()
        {
            // Fills the destination store box from the service's client list for this store's
            // group. A client is listed when it is in the same group, its ID contains a fixed
            // connection marker but not "interstore", and its NcpdpID differs from this store's
            // ID. MyConnect registers this screen as "InterStore" plus TempStoreID, so the
            // interstore filter also leaves out this screen's own entry.
            try
            {
                MyConnect();

                // If MyConnect left no proxy, a fresh client is built from the default endpoint
                // configuration without Connect. GetClients still gets one attempt, and if it
                // fails the catch handles it.
                if (proxy == null)
                {
                    context = new InstanceContext(this);
                    proxy = new GARLADORServiceClient(context);

                }
                ServiceReference1.Client[] clients = proxy.GetClients(true, GlobalVariables.PhGroupName);

                #region Datatable 


                DataTable dt = null;
                dt = new DataTable();

                DataColumn dtcNum = new DataColumn("StoreID");
                DataColumn dtcItem = new DataColumn("Pharmacy");

                dt.Columns.Add(dtcNum);
                dt.Columns.Add(dtcItem);



                foreach (ServiceReference1.Client client in clients)
                {


                    if (client.ID.ToLower().Trim().Contains("interstore"))
                        continue;
                    if (client.GroupName.ToLower().Trim() != GlobalVariables.PhGroupName.ToLower().Trim())
                        continue;
                    if (!client.ID.ToLower().Trim().Contains("jaltadexconnect"))
                        continue;
                    if (GlobalVariables.PhGroupName.ToLower().Trim() != client.GroupName.ToLower().Trim())
                        continue;
                    if (GlobalVariables.PhStoreID.ToLower().Trim() == client.NcpdpID.ToLower().Trim())
                        continue;

                    System.Data.DataRow row = dt.NewRow();
                    // A store with no pharmacy name is shown by its NcpdpID; the value and the
                    // text are both upper-cased.
                    if (client.PharmacyName.Trim() == "")
                    {
                        row["StoreID"] = client.NcpdpID.ToUpper();
                        row["Pharmacy"] = client.NcpdpID.ToUpper();
                    }
                    else
                    {
                        row["StoreID"] = client.NcpdpID.ToUpper();
                        row["Pharmacy"] = client.PharmacyName.ToUpper();
                    }


                    dt.Rows.Add(row);

                }


                #endregion Datatable

                #region bind Datatable


                if (dt != null)
                {

                    // Sorting through the view and copying with ToTable orders stores by name. A
                    // "Select" row with StoreID "0" is then put at position 0, so index 0 means no
                    // store. btnSearch_Click and btnTransfer_Click rely on that, and the search
                    // loop also skips StoreID "0".
                    DataView view = dt.DefaultView;
                    view.Sort = "Pharmacy ASC";
                    dt = view.ToTable();


                    System.Data.DataRow dr = dt.NewRow();
                    dt.Rows.InsertAt(dr, 0);
                    dt.Rows[0]["StoreID"] = "0";
                    dt.Rows[0]["Pharmacy"] = "Select";

                    dt.AcceptChanges();


                    cmbStoreList.ItemsSource = dt.DefaultView;
                    cmbStoreList.DisplayMemberPath = "Pharmacy";
                    cmbStoreList.SelectedValuePath = "StoreID";

                }

                #endregion bind Datatable
                // Disconnect runs here and again in finally. The second call finds proxy null and
                // only resets reconnectonclose.
                Disconnect(false);

                
                
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("InterStoreTransferOut", "fillCmbStoreList", ex.Message, ex.StackTrace);
            }
            finally
            {
                Disconnect(false);
            }
        }

        /// <summary>
        /// Makes sure a connected proxy exists and reports whether it is open; it refuses while
        /// reconnectonclose is false. With no proxy, it builds the registration record, points the
        /// endpoint at GlobalVariables.WCFHOST while keeping the configured port and listen path,
        /// opens the channel, hooks channel events to HandleProxy and registers with Connect. An
        /// existing proxy is reused as it is. Any exception is logged, the proxy is dropped and
        /// false is returned.
        /// </summary>
        private bool MyConnect()
        {
            try
            {
                if (!reconnectonclose)
                    return false;

                if (proxy == null)
                {
                    // The registration record names this screen by computer name, unit location,
                    // group and TempStoreID; the security code is passed through EncodePassword.
                    localClient = new Client();
                    localClient.IsJaltadexClient = true;
                    localClient.Name = GlobalVariables.ComputerName;
                    // Without a computer name, no proxy is built. The caller then falls back to
                    // creating its own unregistered client.
                    if (string.IsNullOrEmpty(localClient.Name))
                    {
                        return false;
                    }
                    localClient.PharmacyName = GlobalVariables.PhUnitLocation;
                    localClient.GroupName = GlobalVariables.PhGroupName;
                    localClient.NcpdpID = TempStoreID;
                    localClient.SecurityCode = ClsGeneral.EncodePassword("YOUR_SERVICE_SECURITY_CODE");
                    localClient.ID = "InterStore" + TempStoreID;


                    context = new InstanceContext(this);
                    proxy = new GARLADORServiceClient(context);

                    string listenPath = proxy.Endpoint.ListenUri.AbsolutePath;
                    string portNo = proxy.Endpoint.Address.Uri.Port.ToString();
                    proxy.Endpoint.Address = new EndpointAddress("net.tcp://" +
                                GlobalVariables.WCFHOST + ":" + portNo + listenPath);

                    proxy.Open();

                    // Handlers are attached after Open, so later Faulted and Closed transitions
                    // reach HandleProxy.
                    proxy.InnerDuplexChannel.Faulted += new EventHandler(InnerDuplexChannel_Faulted);
                    proxy.InnerDuplexChannel.Opened += new EventHandler(InnerDuplexChannel_Opened);
                    proxy.InnerDuplexChannel.Closed += new EventHandler(InnerDuplexChannel_Closed);
                    proxy.Connect(localClient);

                }


                if (proxy != null)
                {
                    // Only the Opened state counts as connected; every other state returns false.
                    if (proxy.State == CommunicationState.Opened)
                    {
                        return true;
                    }

                    return false;

                }

                return false;

            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InterStoreTransferOut", "MyConnect", ex.Message, ex.StackTrace);
                proxy = null;

                return false;

            }
        }

        /// <summary>
        /// Unregisters from the service, aborts the channel and drops the proxy. reconnectonclose
        /// holds IsReconnect only while this runs and is set back to true in finally, so a later
        /// MyConnect can connect again. If the service call throws, the error is logged, false is
        /// returned, and proxy is left as it was.
        /// </summary>
        private bool Disconnect(bool IsReconnect)
        {
            try
            {
                if (proxy != null)
                {
                    reconnectonclose = IsReconnect;
                    proxy.Disconnect(localClient, IsReconnect);

                    if (proxy != null)
                    {
                        proxy.Abort();

                    }
                    // Clearing the reference lets the next MyConnect build a new proxy.
                    proxy = null;
                }

                return true;
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InterStoreTransferOut", "Disconnect", ex.Message, ex.StackTrace);
                return false;
            }
            finally
            {
                reconnectonclose = true;
            }

        }

        private void InnerDuplexChannel_Closed(object sender, EventArgs e)
        {
            HandleProxy();
        }

        private void InnerDuplexChannel_Opened(object sender, EventArgs e)
        {
            HandleProxy();
        }

        private void InnerDuplexChannel_Faulted(object sender, EventArgs e)
        {
            HandleProxy();
        }

        /// <summary>
        /// Reacts to channel state changes. A closed proxy is dropped, and a faulted one is aborted
        /// first and then dropped, so the next MyConnect starts fresh. Other states leave the proxy
        /// alone.
        /// </summary>
        private void HandleProxy()
        {
            try
            {
                if (proxy != null)
                {
                    switch (proxy.State)
                    {
                        case CommunicationState.Closed:
                            proxy = null;
                            break;
                        case CommunicationState.Closing:
                            break;

                        case CommunicationState.Created:
                            break;

                        case CommunicationState.Faulted:
                            proxy.Abort();
                            proxy = null;
                            break;
                        case CommunicationState.Opened:
                            break;

                        case CommunicationState.Opening:
                            break;


                    }
                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InterStoreTransferOut", "HandleProxy", ex.Message, ex.StackTrace);
            }
        }

        //---------------------------------------

#region IHLSServiceCallback Implementation

        public void RefreshClients(ServiceReference1.Client[] clients)
        {
           
        }

        /// <summary>
        /// This screen takes no action on anything the service pushes. These handlers exist to
        /// satisfy IHLSServiceCallback, which the InstanceContext built on this control supplies to
        /// the duplex proxy.
        /// </summary>
        public void Receive(Message msg)
        {
           
        }
        public void ReceiveWhisper(Message msg, ServiceReference1.Client receiver)
        {
           
        }
        public void IsWritingCallback(ServiceReference1.Client client)
        {
           
        }

        public void ReceiverFile(ServiceReference1.FileMessage fileMsg, ServiceReference1.Client receiver)
        {
           
        }
        public void UserJoin(ServiceReference1.Client client)
        {
            
        }

        public void UserLeave(ServiceReference1.Client client)
        {
            
        }

        public void ReceiveAlert(string msg)
        {
           
        }

        /// <summary>
        /// Service requests for data or inter-store records get null back from this screen.
        /// </summary>
        public DataTable SetData(string query)
        {
            return null;
        }

        string IHLSServiceCallback.GetInterStoreData(string MsgType, string TransferToNCPDP, string TransferUser, string RecordID)
        {
            return null;
        }

        /// <summary>
        /// Set once in InterTransferOut_Load; it is empty until then.
        /// </summary>
        private string TempStoreID = "";

#endregion

        #region search button

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        
        {
            // Looks up the picked item's quantity on hand at other stores through the service.
            // Results appear in the same grid that lists staged items and replace them until
            // InitializeInv reloads the staging table. A selected store is queried on its own;
            // with "Select" chosen, every listed store is queried and the results are merged.
            try
            {
                if ((txtItemSku.TextBox1.Text.Trim() == "" || txtItemSku.TextBox1.Tag.ToString().Trim() == "0" 
                    || txtItemSku.TextBox1.Tag.ToString().Trim() == ""))
                {
                    v.MsgBox("Invalid item for Qoh lookup....");
                    txtItemSku.TextBox1.Focus();
                    txtItemSku.TextBox1.SelectAll();
                    return;
                }
                
                Cursor = Cursors.Wait;
                MyConnect();
                string query = "";

                // Same fallback as in fillCmbStoreList: an unregistered client from the default
                // configuration when MyConnect left no proxy.
                if (proxy == null)
                {
                    context = new InstanceContext(this);
                    proxy = new GARLADORServiceClient(context);
                }

                // Clearing the grid first means the first store that returns data in the loop
                // below becomes the grid's source directly instead of being merged.
                dgvRecords.ItemsSource = null;

                if (cmbStoreList.SelectedIndex > 0)
	            {
                    // The query selects RX_Drug rows for this item number with QOH above zero,
                    // tagged with the store's ID and name, so merged results show where the stock
                    // is.
                    query = "Select '' as 'SNo', ItemNumber as 'ItemNumber'," +
                        "upper(isnull(ItemName,'')) ItemName," +
                        "upper(isnull(Mfg,'')) Mfg," +
                        "[Size] as 'Size'," +
                        "isnull(QOH,'0.00') as 'QOH'," +
                        "'" + cmbStoreList.SelectedValue.ToString().Replace("'", "''").Trim() + "' as 'StoreID'," +
                        "'" + cmbStoreList.Text.ToString().ToUpper().Replace("'", "''").Trim() + "' as 'StoreName'" +
                        " FROM dbo.RX_Drug where convert(money,isnull(QOH,'0.00'))>0" +
                        " and ItemNumber='" + txtItemSku.TextBox1.Tag.ToString().Replace("'", "''").Trim() + "'";
                    // The query text and the chosen store ID go to GetClientData, and the returned
                    // table is shown after modifyTable.
                    DataTable dt = proxy.GetClientData(query, cmbStoreList.SelectedValue.ToString().Trim());

                    dgvRecords.ItemsSource = ClsGeneral.modifyTable(dt, false).DefaultView;
	                 
                    dgvWidthSetting();
	            }
                else
	            {
                    // The store list is read back from the combo box; blank IDs and the "0" Select
                    // row are skipped.
                    DataTable dtStoreId = ClsGeneral.DataViewAsDataTableCombo(cmbStoreList);
                    
                    foreach (System.Data.DataRow row in dtStoreId.Rows)
                    {
                        try
                        {
                            if (row["StoreID"].ToString().Trim() == "")
                            continue;
                            if (row["StoreID"].ToString().Trim() == "0")
                                continue;
                            
                            query = "Select '' as 'SNo', ItemNumber as 'ItemNumber'," +
                                "upper(isnull(ItemName,'')) ItemName," +
                                "upper(isnull(Mfg,'')) Mfg," +
                                "[Size] as 'Size'," +
                                "isnull(QOH,'0.00') as 'QOH'," +
                                "'" + row["StoreID"].ToString().Replace("'", "''").Trim() + "' as 'StoreID'," +
                                "'" + row["Pharmacy"].ToString().ToUpper().Replace("'", "''").Trim() + "' as 'StoreName'" +
                                " FROM dbo.RX_Drug where convert(money,isnull(QOH,'0.00'))>0" +
                                " and ItemNumber='" + txtItemSku.TextBox1.Tag.ToString().Replace("'", "''").Trim() + "'";
                            DataTable dt;
                            // A store whose GetClientData call throws is skipped, so the remaining
                            // stores are still queried.
                            try
                            {
                                dt =  proxy.GetClientData(query, row["StoreID"].ToString().Trim());
                            }
                            catch
                            {
                                dt = null;
                                continue;
                            }

                            
                            if (dt != null)
                            {
                                try
	                            {
		                            // Merge rules: if the grid already shows a table with rows,
		                            // the new store's rows are merged into it. An empty or missing
		                            // table is replaced by the new one. Any failure while merging
		                            // also falls back to showing only the new store's rows.
		                            if (dgvRecords.ItemsSource != null)
		                            {
			                            DataView dvTemp = dgvRecords.ItemsSource as DataView;
			                            DataTable dtTemp = dvTemp != null ? dvTemp.Table : null;
			                            if (dtTemp == null)
			                            dtTemp = new DataTable();

                                        if (dtTemp.Rows.Count > 0)
		                                {	
			                                dtTemp.Merge(dt);
			                                dgvRecords.ItemsSource = dtTemp.DefaultView;
			                                dgvWidthSetting(); 
		                                }
                                        else
                                        {
                                            dgvRecords.ItemsSource = dt.DefaultView;

                                            dgvWidthSetting(); 
                                        }
                                    }
		                            else
		                            {
			                            dgvRecords.ItemsSource = dt.DefaultView; 

                                        dgvWidthSetting(); 
		                            } 
	                            }
	                            catch
	                            {
                                    dgvRecords.ItemsSource = dt.DefaultView; 

                                    dgvWidthSetting(); 
	                            }
                            }
                            
                        }
                        catch
                        {                            
                        }
                    }
	             
	            }


                // Restyles and re-totals the grid after the lookup, whichever branch ran.
                dgvWidthSetting(); 

                
                
            }
            catch (Exception ex)
            {
                Cursor = Cursors.Arrow;
                v.MsgBox(ex.Message);
                Errorlog.WriteError("InterStoreTransferOut", "btnSearch_Click", ex.Message, ex.StackTrace);
            }
            finally
            {
                // The proxy is released after every lookup, and MyConnect opens a new one next
                // time.
                Disconnect(false);
                txtItemSku.TextBox1.Focus();
                txtItemSku.TextBox1.SelectAll();
                Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Gives single-choice ticking. Every row that has a container is unticked, then the
        /// current row's Select cell is toggled. Because of the clearing, this leaves exactly that
        /// row ticked, and delete acts on ticked rows.
        /// </summary>
        private void dgvRecords_CellClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvRecords.SelectedIndex > -1)
                {
                    dgvRecords.CurrentItem = dgvRecords.Items[dgvRecords.SelectedIndex];
                    var drv = dgvRecords.GetContainerFromItem(dgvRecords.CurrentItem) as Xceed.Wpf.DataGrid.DataRow;
                    foreach (object item in dgvRecords.Items)
                    {
                        var record = dgvRecords.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;

                        if (record != null)
                        {
                            record.Cells["Select"].Content = Convert.ToBoolean(false);
                        }
                    }
                    if (drv != null)
                    {
                        drv.Cells["Select"].Content = !Convert.ToBoolean(drv.Cells["Select"].Content);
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

        #endregion

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
        }


        /// <summary>
        /// Removes this control from its parent. The cast requires that parent to be a Grid.
        /// </summary>
        private void btnCancel_Click_1(object sender, RoutedEventArgs e)
        {
            ((Grid)this.Parent).Children.Remove(this);
        }

        #region transfer

        private void btnTransfer_Click(object sender, RoutedEventArgs e)
        {
            // Posts the grid's rows to the destination store. Checks run in order: rights code 97,
            // CSMS, a non-empty grid, a real store chosen, and a store other than this one. For
            // each row, it inserts a transfer record through the web service; then, with the
            // returned server ID, it writes a TransferOut movement to RX_InventoryMgmt, runs
            // RXP_UpdateQTYInHand, logs the row in InterStore_InventoryTransferOut and deletes it
            // from staging. A row that fails at any step is skipped and the loop goes on.
            try
            {
                #region User Rights
                string rights = ClsGeneral.GetUserRights("97");
                if (rights != "FullAccess" && rights != "ReadOnly")
                {
                    v.MsgBox("You are not Authorized. \n\r Please contact your Administrator...");
                    txtItemSku.TextBox1.Focus();
                    txtItemSku.TextBox1.SelectAll();
                    return;
                }

                #endregion User Rights

                #region Tab Configuration
                if (!GlobalVariables.CSMS)
                    return;

                if (dgvRecords.Items.Count <= 0)
                {
                    v.MsgBox("no record found....");
                    txtItemSku.TextBox1.Focus();
                    txtItemSku.TextBox1.SelectAll();
                    return;
                }


                // Index 0 is the "Select" placeholder row added by fillCmbStoreList.
                if (cmbStoreList.SelectedIndex <= 0)
                {
                    v.MsgBox("Invalid Store....");
                    cmbStoreList.Focus();
                    return;
                }

                // Refuses a transfer whose destination ID equals this store's PhStoreID.
                if (cmbStoreList.SelectedValue.ToString().ToLower().Trim() == GlobalVariables.PhStoreID)
                {
                    v.MsgBox("transfer out for same Store not allowed....");
                    cmbStoreList.Focus();
                    return;
                }
                #endregion Tab Configuration

                Cursor = Cursors.Wait;

                // Each transfer gets a fresh bill number, shared by every row in this run on both
                // the remote and the local records.
                txtBillNo.Text = "TO_" + ClsGeneral.GenerateUniqueIntegerID().ToString().Substring(0, 5);

                TORLETOR.JaltadexWebRef1.JaltadexWebService objWeb =
                    new TORLETOR.JaltadexWebRef1.JaltadexWebService();

                string ExpDate = GetdefaultExpiry();
                string PartnerRecordID = "";

                #region IntialStore RecordID

                // The destination is recorded as a vendor: its store ID is swapped for the
                // rx_vendor RecordID whose InterStoreID matches. When no vendor is linked, the
                // store ID itself is kept.
                PartnerRecordID = cmbStoreList.SelectedValue.ToString().Replace("'", "").Trim();
                DataTable dt = GARLADOR.BLL.DB.GetData("select RecordID from rx_vendor where InterStoreID='" + PartnerRecordID + "'");
                if (dt.Rows.Count > 0)
                {
                    PartnerRecordID = dt.Rows[0]["RecordID"].ToString().Trim();
                }

                #endregion

                #region tax
                // Per-row working values: x is the quantity, y the discount percent, ToPurchase
                // the rate later stored as Ptrate, and PAdditionalTax the additional tax percent
                // read once below.
                double y = 0;

                double x = 0;
                double PAdditionalTax = 0;
                double PscAmount = 0;
                double ToPurchase = 0;

                double vat = 0;
                double ItemUnit = 1;
                double TotalPurchaseAmount = 0;
                double DiscountAmount = 0;
                double VatAmount = 0;


                try
                {
                    // The newest additionaltax row supplies the additional tax percent. A missing,
                    // non-numeric or failing read leaves it at 0.
                    DataTable CurrentProperties = DB.GetData("select ISNULL(PAdditionalTax,'0') as 'Psc' from additionaltax order by recordid desc");
                    if (CurrentProperties.Rows.Count > 0)
                    {
                        if (ClsGeneral.IsNumeric(CurrentProperties.Rows[0]["Psc"].ToString()))
                        {
                            PAdditionalTax = Convert.ToDouble(CurrentProperties.Rows[0]["Psc"].ToString());
                        }
                        else
                        {
                            PAdditionalTax = 0;
                        }
                    }
                }
                catch
                {
                }

                #endregion

                #region ExecuteTransfer in Each Client
                foreach (object item in dgvRecords.Items)
                {
                    var row = dgvRecords.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;
                    if (row != null)
                    {
                        try
                        {

                            try
                            {
                                // Expiry is taken from the row as text with quotes removed; if the
                                // cell cannot be read, the current month and year are used.
                                ExpDate = row.Cells["Expiry"].Content.ToString().Replace("'", "").Trim();
                            }
                            catch
                            {
                                ExpDate = GetdefaultExpiry();
                            }
                            
                            // The remote insert is sent as query text passed through
                            // EncodePassword, together with the web service credentials. It ends
                            // with scope_identity, so the new server RecordID comes back in the
                            // first cell. It records both stores, the group, the row's values, the
                            // remark and GlobalVariables.CurrentDate, with IsAck and
                            // IsSentToClient set to 0.
                            DataTable InvRecordIDdata = objWeb.GetRetailData(ClsGeneral.EncodePassword("insert into InterStore_InventoryTransfer(BillNo,FromStateID,FromStoreID, "
                                + "FromStoreName,ToStoreID,ToStoreName,GroupName,ItemNumber,ItemName,Batch, Expiry,Unit,Qty,MRP,PurchaseRate,"
                                + "Discount,VAT,NetAmt,Remark,IsAck,IsSentToClient,CreatedDate) "
                                       + " values('" + txtBillNo.Text.Trim() + "','" + GlobalVariables.PhStateRID.Replace("'", "''").Trim() + "','"
                                       + GlobalVariables.PhStoreID.Replace("'", "''").Trim() + "','" + (GlobalVariables.PhStoreName + " - " + GlobalVariables.PhUnitLocation).ToUpper().Replace("'", "''").Trim() + "','"
                                       + cmbStoreList.SelectedValue.ToString().Replace("'", "''").Trim() + "','"
                                       + cmbStoreList.Text.ToString().ToUpper().Replace("'", "''").Trim() + "','" + GlobalVariables.PhGroupName.Replace("'", "''")
                                       + "','" + row.Cells["ItemNumber"].Content.ToString().Replace("'", "''").Trim() + "','" + row.Cells["ItemName"].Content.ToString().Replace("'", "''").Trim()
                                       + "','"
                                       + row.Cells["Batch"].Content.ToString().Replace("'", "''").Trim() + "','" + ExpDate + "','" + row.Cells["Unit"].Content.ToString().Replace("'", "''").Trim() + "','"
                                       + row.Cells["Qty"].Content.ToString().Replace("'", "''").Trim() + "','" + row.Cells["MRP"].Content.ToString().Replace("'", "''").Trim()
                                       + "','" + row.Cells["PurchaseRate"].Content.ToString().Replace("'", "''").Trim() + "','" + row.Cells["Discount"].Content.ToString().Replace("'", "''").Trim() + "','"
                                       + row.Cells["VAT"].Content.ToString().Replace("'", "''").Trim() + "','" + row.Cells["NetAmt"].Content.ToString().Replace("'", "''").Trim() + "','" + txtRemark.Text.ToUpper().Replace("'", "").Trim() + "',"
                                       + "'0','0','" + GlobalVariables.CurrentDate + "'); select scope_identity();"),
                                       GlobalVariables.WebServiceUsername, GlobalVariables.WebServicePassword);
                            // If the remote insert returns no ID, nothing is written locally and
                            // the row stays staged.
                            if (InvRecordIDdata.Rows.Count > 0)
                            {

                                #region PreCalulation exe
                                // Local records are written only when DrugID is numeric. Rows with
                                // a zero or non-numeric purchase rate, or a non-numeric quantity,
                                // are skipped below, after the remote insert has already been
                                // made.
                                if (ClsGeneral.IsNumeric(row.Cells["DrugID"].Content.ToString().Trim()))
                                {
                                    x = 0;
                                    y = 0;

                                    ToPurchase = 0;
                                    TotalPurchaseAmount = 0;
                                    DiscountAmount = 0;

                                    vat = 0;
                                    PscAmount = 0;

                                    #region Check PurchaseRate,DelItems,MRP,Qty are available

                                    #region Discount
                                    // Discount and VAT default to 0 when not numeric, and Unit
                                    // defaults to 1.
                                    if (!ClsGeneral.IsNumeric(row.Cells["Discount"].Content.ToString().Replace("'", "''").Trim()))
                                    {
                                        y = 0;
                                    }
                                    else
                                    {
                                        y = Convert.ToDouble(row.Cells["Discount"].Content.ToString().Replace("'", "''").Trim());
                                    }

                                    #endregion

                                    #region Purchase Rate

                                    if (!ClsGeneral.IsNonZeroNumeric(row.Cells["PurchaseRate"].Content.ToString().Replace("'", "''").Trim()))
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        ToPurchase = Convert.ToDouble(row.Cells["PurchaseRate"].Content.ToString().Replace("'", "''").Trim());
                                    }

                                    #endregion

                                    #region Vat

                                    if (!ClsGeneral.IsNumeric(row.Cells["VAT"].Content.ToString().Replace("'", "''").Trim()))
                                    {
                                        vat = 0;
                                    }
                                    else
                                    {
                                        vat = Convert.ToDouble(row.Cells["VAT"].Content.ToString().Replace("'", "''").Trim());
                                    }

                                    #endregion

                                    #region Quantity

                                    if (!ClsGeneral.IsNumeric(row.Cells["Qty"].Content.ToString().Replace("'", "''").Trim()))
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        x = Convert.ToDouble(row.Cells["Qty"].Content.ToString().Replace("'", "''").Trim());
                                    }

                                    #endregion

                                    #region Unit
                                    if (!ClsGeneral.IsNumeric(row.Cells["Unit"].Content.ToString().Replace("'", "''").Trim()))
                                    {
                                        ItemUnit = 1;
                                    }
                                    else
                                    {
                                        ItemUnit = Convert.ToDouble(row.Cells["Unit"].Content.ToString().Replace("'", "''").Trim());
                                    }
                                    #endregion


                                    #endregion

                                    #region Cal Excute


                                    try
                                    {
                                        // Example: rate 50, Unit 10, Qty 2, discount 10, VAT 5,
                                        // additional tax 2. This gives a per-unit rate of 5, an
                                        // amount of 10, a discount of 1 and a net of 9. Ptrate is
                                        // 9 / 10 * 2 = 1.80, the VAT amount is 0.45, and the
                                        // additional tax amount is 0.009, stored as "0.01".
                                        // Without a discount, Ptrate equals the amount, 10.
                                        // Additional tax is charged on the VAT amount.
                                        ToPurchase = (ToPurchase / ItemUnit);
                                        TotalPurchaseAmount = x * ToPurchase;
                                        ToPurchase = ToPurchase * x;

                                        if (y != 0)
                                        {
                                            //Discount
                                            DiscountAmount = (TotalPurchaseAmount * y) * 0.01;
                                            TotalPurchaseAmount -= DiscountAmount;
                                            ToPurchase = TotalPurchaseAmount / ItemUnit * x;

                                        }

                                        VatAmount = (TotalPurchaseAmount * vat) * 0.01;

                                        if (PAdditionalTax != 0)
                                        {
                                            PscAmount = (VatAmount * PAdditionalTax) * 0.01;
                                        }
                                    }
                                    catch
                                    {
                                        // If the arithmetic throws, the row's NetAmt cell is used
                                        // as the amount, with zero discount, VAT and additional
                                        // tax amounts.
                                        TotalPurchaseAmount = Convert.ToDouble(row.Cells["NetAmt"].Content.ToString().Replace("'", "''").Trim());
                                        DiscountAmount = 0;
                                        VatAmount = 0;
                                        PscAmount = 0;
                                    }
                                    #endregion

                                    #region CreateOne Data
                                    // Writes the outgoing movement. QtyIn is 0, QtyOut is the row
                                    // quantity with any minus sign removed, and TransferQty is the
                                    // raw quantity. InventoryType is TransferOut and tType is TO;
                                    // RefRecordid holds the server ID and VendorID the partner ID.
                                    // SC stores the additional tax percent and SCAmt its amount.
                                    // NetAmt is the recomputed amount, not the staged NetAmt.
                                    // scope_identity returns the new local RecordID.
                                    DataTable InvManagementdata = DB.GetData("insert into RX_InventoryMgmt (RefRecordid,VendorID,POBillNo,BillNo,BillDate, "
                                       + " Remark,DrugID,Batch,Expiry,QtyIn,QtyOut,"
                                       + " QtyPurchase,"
                                       + " FQty,"
                                       + " MRP,PurchaseRate,Unit,Ptrate,Discount,DiscountAmt,VAT,VATAmt,SC,SCAmt,NetAmt, InventoryType,tType,ReturnedQty,AuditQty,TransferQty,Status, CreatedBy,ModifiedBy,CreatedDate,ModifiedDate) "
                                       + " values(" + "'" + InvRecordIDdata.Rows[0][0].ToString().Trim() + "'," + "'" + PartnerRecordID + "',"
                                       + "'" + txtBillNo.Text.Replace("'", "''").Trim() + "',"
                                       + "'" + txtBillNo.Text.Replace("'", "''").Trim() + "',"
                                       + "'" + GlobalVariables.CurrentDate + "',"
                                       + "'Inventory Transfer Out To - " + cmbStoreList.Text.ToString().ToUpper().Replace("'", "''").Trim()
                                       + "',"
                                       + "'" + row.Cells["DrugID"].Content.ToString().Trim() + "','" + row.Cells["Batch"].Content.ToString().Replace("'", "''").Trim() + "',"
                                       + "'" + ExpDate + "','0','"

                                       + row.Cells["Qty"].Content.ToString().Replace("'", "''").Replace("-", "").Trim() + "',"
                                       + "'0',"
                                       + "'0',"
                                       + "'" + row.Cells["MRP"].Content.ToString().Replace("'", "''").Trim() + "',"
                                       + "'" + row.Cells["PurchaseRate"].Content.ToString().Replace("'", "''").Trim() + "',"

                                       + "'" + row.Cells["Unit"].Content.ToString().Replace("'", "''").Trim() + "',"
                                       + "'" + string.Format("{0:0.00}", ToPurchase) + "',"
                                       + "'" + row.Cells["Discount"].Content.ToString().Replace("'", "''").Trim() + "',"
                                       + "'" + string.Format("{0:0.00}", DiscountAmount) + "',"


                                       + "'" + row.Cells["VAT"].Content.ToString().Replace("'", "''").Trim() + "',"
                                       + "'" + string.Format("{0:0.00}", VatAmount) + "',"
                                       + "'" + string.Format("{0:0.00}", PAdditionalTax) + "'," //Psc
                                       + "'" + string.Format("{0:0.00}", PscAmount) + "',"

                                       + "'" + string.Format("{0:0.00}", TotalPurchaseAmount) + "',"
                                       + "'TransferOut','TO','0','0',"
                                       + "'" + row.Cells["Qty"].Content.ToString().Replace("'", "''").Trim() + "',"
                                       + "'1',"
                                       + "'" + GlobalVariables.RPHRecordID + "',"
                                       + "'" + GlobalVariables.RPHRecordID + "',"
                                       + "getdate(),getdate());select scope_identity()");

                                    // The log row and staging delete below need the new local
                                    // RecordID; without it, the row stays staged.
                                    if (InvManagementdata.Rows.Count > 0)
                                    {
                                        #region Update QOH in Hand
                                        // RXP_UpdateQTYInHand runs for the drug once its
                                        // TransferOut movement has been written.
                                        DB.GetData("RXP_UpdateQTYInHand", "@DrugID", row.Cells["DrugID"].Content.ToString().Trim());

                                        #endregion

                                        #region CreateOne Data
                                        // Links the local movement (InvRecordID) with the remote
                                        // transfer record (ServerRecordID); ItemNumber here
                                        // receives the DrugID cell.
                                        DB.GetData("insert into InterStore_InventoryTransferOut(InvRecordID,ServerRecordID,BillNo,ToStoreID,ToStore,ItemNumber,Batch, Expiry,"
                                            + "Unit,Qty,MRP,PurchaseRate,Discount,"
                                            + "VAT,NetAmt,Remark,IsAck,IsUsed,CreatedBy,CreatedDate) "
                                            + " values('" + InvManagementdata.Rows[0][0].ToString().Trim() + "','" + InvRecordIDdata.Rows[0][0].ToString().Trim() + "',"
                                            + "'" + txtBillNo.Text.Trim() + "',"
                                            + "'" + cmbStoreList.SelectedValue.ToString().Replace("'", "''").Trim() + "',"
                                            + "'" + cmbStoreList.Text.ToString().ToUpper().Replace("'", "''").Trim() + "',"
                                            + "'" + row.Cells["DrugID"].Content.ToString().Replace("'", "''").Trim() + "',"
                                            + "'" + row.Cells["Batch"].Content.ToString().Replace("'", "''").Trim() + "',"
                                            + "'" + ExpDate + "',"
                                            + "'" + row.Cells["Unit"].Content.ToString().Replace("'", "''").Trim() + "',"
                                            + "'" + row.Cells["Qty"].Content.ToString().Replace("'", "''").Trim() + "',"
                                            + "'" + row.Cells["MRP"].Content.ToString().Replace("'", "''").Trim() + "',"
                                            + "'" + row.Cells["PurchaseRate"].Content.ToString().Replace("'", "''").Trim() + "',"
                                            + "'" + row.Cells["Discount"].Content.ToString().Replace("'", "''").Trim() + "',"
                                            + "'" + row.Cells["VAT"].Content.ToString().Replace("'", "''").Trim() + "',"
                                            + "'" + row.Cells["NetAmt"].Content.ToString().Replace("'", "''").Trim() + "',"
                                            + "'" + txtRemark.Text.ToUpper().Replace("'", "").Trim() + "',"
                                            + "'" + "0" + "',"
                                            + "'" + "0" + "',"
                                            + "'" + GlobalVariables.RPHRecordID + "',"
                                            + "getdate())");

                                        #endregion

                                        try
                                        {
                                            // The staging row is removed by RecordID. If reading
                                            // that cell throws, every staging row for the same
                                            // item and batch is removed instead.
                                            DB.GetData("delete from temp_InterStore_InventoryTransferOut where RecordID='" + row.Cells["RecordID"].Content.ToString().Trim() + "'");
                                        }
                                        catch
                                        {
                                            DB.GetData("delete from temp_InterStore_InventoryTransferOut where ItemNumber='" + row.Cells["DrugID"].Content.ToString().Trim()
                                                + "' and Batch='" + row.Cells["Batch"].Content.ToString().Replace("'", "''").Trim() + "'");
                                        }

                                    }
                                    else
                                    {
                                        continue;
                                    }
                                    #endregion
                                }
                                #endregion
                            }
                        }
                        catch
                        {
                            continue;
                        }
                    }
                }

                #endregion
                #region Msg popup
                // This message follows the loop regardless of how many rows were skipped.
                GARLADOR.Validation.v.MsgBox("Inventory Transfered successfully....");

                #endregion

                // Rows that were not posted stay in staging and reappear in the reloaded grid.
                InitializeInv();
                ResetItemInsertField();
            }
            catch (Exception ex)
            {
                Cursor = Cursors.Arrow;
                v.MsgBox(ex.Message);
                Errorlog.WriteError("InterStoreTransferOut", "btnSearch_Click", ex.Message, ex.StackTrace);
            }
            finally
            {
                Cursor = Cursors.Arrow;
                txtItemSku.TextBox1.Focus();
                txtItemSku.TextBox1.SelectAll();
            }
        }

        #endregion
        #region reset

        private void btnResetAll_Click(object sender, RoutedEventArgs e)
        {
            // Empties the whole staging table, not only this bill's rows, then reloads the grid
            // and clears the entry.
            DB.GetData("delete from temp_InterStore_InventoryTransferOut");
            InitializeInv();
            ResetItemInsertField();
        }
        #endregion
        #region delete

        /// <summary>
        /// Deletes the ticked staging rows. For each ticked row with a non-zero numeric DrugID, it
        /// runs RXP_UpdateQTYInHand and deletes the row by RecordID. Errors on a single row are
        /// ignored, and the grid is then reloaded and the entry cleared.
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvRecords.Items.Count > 0)
                {
                    dgvRecords.BeginEdit(true);

                    foreach (object item in dgvRecords.Items)
                    {
                        var drv = dgvRecords.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;
                        if (drv != null)
                        {
                            try
                            {
                                // A row whose Select cell cannot be read as a boolean is passed
                                // over by the empty catch.
                                if (Convert.ToBoolean(drv.Cells["Select"].Content))
                                {
                                    if (ClsGeneral.IsNonZeroNumeric(drv.Cells["DrugID"].Content.ToString().Trim()))
                                    {
                                        DB.GetData("RXP_UpdateQTYInHand", "@DrugID", drv.Cells["DrugID"].Content.ToString().Trim());
                                        DB.GetData("delete from temp_InterStore_InventoryTransferOut where RecordID='" + drv.Cells["RecordID"].Content.ToString().Trim() + "'");
                                    }
                                }
                            }
                            catch
                            {

                            }
                        }
                    }
                    dgvRecords.EndEdit();
                    InitializeInv();
                    ResetItemInsertField();

                }
                txtItemSku.TextBox1.Focus();
                txtItemSku.TextBox1.SelectAll();
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("PurchaseChalan", "CalculateNetAmount", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }
        #endregion
        /// <summary>
        /// Enter in the net amount box commits the line. After rights code 98, it recalculates; if
        /// the entry is valid, it adds or updates the staging row and puts
        /// GlobalVariables.DrugSearchSuggestion into the picker for the next item. The wait cursor
        /// is set before the rights check and cleared in finally on every path.
        /// </summary>
        private void txtNetAmt_KeyPress(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key != Key.Return)
                    return;

                Cursor = Cursors.Wait;

                #region UserRights
                string rights = ClsGeneral.GetUserRights("98");
                if (rights != "FullAccess" && rights != "ReadOnly")
                {
                    v.MsgBox("You are not Authorized. \n\r Please contact your Administrator...");
                    txtItemSku.TextBox1.Focus();
                    txtItemSku.TextBox1.SelectAll();
                    return;
                }

                #endregion User Rights

                if (CalculateNetAmount())
                {
                    AddItemToList(IsAdd, EditRowIndex);
                    txtItemSku.TextBox1.Text = GlobalVariables.DrugSearchSuggestion; 
                    txtItemSku.TextBox1.Focus();
                    txtItemSku.TextBox1.SelectAll();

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
                Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Recomputes the net amount when this box is entered. When validation fails,
        /// FieldValidation has already moved focus to the failing box.
        /// </summary>
        private void txtNetAmt_Enter(object sender, RoutedEventArgs e)
        {
            try
            {
                Cursor = Cursors.Wait;
                if (CalculateNetAmount())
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
                Cursor = Cursors.Arrow;
            }
        }
       
        #endregion

        #region AdvancedSearhTab

        /// <summary>
        /// Advanced item search popup; loads the selected item's details
        /// </summary>
        private void chkAdvancedSearch_Click(object sender, RoutedEventArgs e)
        {
            // Opens the advanced item search with OpenedFrom "purchase". When it returns both an
            // ID and a name, they go into the picker and the item is loaded as if chosen with
            // Enter. Any exception is swallowed.
            try
            {
                TORLETOR.PopUp.AdvancedItemSearch popupWindow = new PopUp.AdvancedItemSearch();
                popupWindow.OpenedFrom = "purchase";
                ClsGeneral.BackGroundPopup(popupWindow);

                if (popupWindow.SelectdDrugID.Trim() != "" && popupWindow.SelectdDrugName.Trim() != "")
                {
                    txtItemSku.TextBox1.Tag = popupWindow.SelectdDrugID.Trim();
                    txtItemSku.TextBox1.Text = popupWindow.SelectdDrugName.Trim();

                    if (txtItemSku.TextBox1.Tag != "" && txtItemSku.TextBox1.Tag != "0")
                    {
                        getDrugDetails(txtItemSku.TextBox1.Tag.ToString().Trim());
                    }
                }
                else
                {
                    txtItemSku.TextBox1.Focus();
                    txtItemSku.TextBox1.SelectAll();
                }
            }
            catch { }
        }

        #endregion

        private void txtExpMonth_KeyPress(object sender, KeyEventArgs e)
        {
            try
            {
                // On Enter, non-empty month text is replaced by the result of validateExPMonth.
                if (e.Key == Key.Return)
                {
                    if (txtExpMonth.Text.Trim() != "")
                    {
                        txtExpMonth.Text = ClsGeneral.validateExPMonth(txtExpMonth.Text.Trim());
                    }
                }
            }
            catch
            {
            }
        }
    
    }

    
}
