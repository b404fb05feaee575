/*
 * Runs a WPF screen that returns stock to suppliers through a queue table, ExpiriedItemQ, which
 * its tabs fill and drain. The auto-create tab lists batches that still hold stock and queues the
 * ticked ones with IsManual 2. The expired-queue tab shows those rows, takes return quantities and
 * a supplier, and rewrites them with IsManual 0, while the manual tab builds a grid of drug, batch
 * and quantity entries and saves them with IsManual 1. The ready-to-return tab groups IsManual 0
 * and 1 rows by vendor and bill type, and its return button turns each ticked group into
 * RX_InventoryMgmt return rows, deletes the queue rows and previews a return statement. Item-entry
 * state (Pack, ItemSize, IsAdd, EditRowIndex) and the chosen printer live in fields shared by the
 * event handlers, so the order of Enter presses and grid clicks decides what gets added, merged or
 * overwritten.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.DataGrid;
using GARLADOR;
using TORLETOR;
using Validation = GARLADOR.Validation;
using DataRow = Xceed.Wpf.DataGrid.DataRow;
using GARLADOR.BLL;
using CrystalDecisions.CrystalReports.Engine;
using GlobalData;
using TORLETOR.POS.POSReports;
using System.Windows.Input;
using TORLETOR.Controls;
using System.Drawing.Printing;
using System.Windows.Media.Animation;

namespace TORLETOR
{
    public partial class ExpiredItemReturn : UserControl
    {
        /// <summary>
        /// Rights code "73" must come back as FullAccess or ReadOnly. Otherwise a message is shown
        /// and the constructor returns before InitializeComponent, so the control has no XAML
        /// content and Tag stays unset. Tag is set to true only on the allowed path.
        /// </summary>
        public ExpiredItemReturn()
        {
            string AccessChecking = ClsGeneral.GetUserRights("73");
            if (AccessChecking != "FullAccess" && AccessChecking != "ReadOnly")
            {
                Validation.v.MsgBox("You are not Authorized. \n\r Please contact your Administrator...");
                return;
            }
            Tag = true;
            InitializeComponent();
        }

        /// <summary>
        /// Batch-picker popup from the last getDrugDetails call; its ReturnBatch, ReturnExpiry and
        /// ReturnQoh are read right after it is shown.
        /// </summary>
        private ReturnBatchSelection objBatch;
        /// <summary>
        /// Batch rows for the current drug, loaded through GlobalVariables.DrugSalesQuery and
        /// handed to objBatch.
        /// </summary>
        DataTable dtBatch;
        /// <summary>
        /// Running totals of the NetAmt and Total cells of dgvGroupByVendor. They are cleared in
        /// dgvGroupByVendorWidthSetting and added to by each queued DoRow2 call.
        /// </summary>
        double totalNetAMt = 0;
        double totalMRP = 0;
        /// <summary>
        /// Printer chosen in the first print dialog of PrintReport or PrintReturnReport. Once it is
        /// non-empty, later prints skip the dialog and reuse it for the life of the control.
        /// </summary>
        string PrinterName = "";
        /// <summary>
        /// Copies and page range that PrintReport saves with PrinterName and reuses on its
        /// dialog-less path.
        /// </summary>
        int PrinterCopies = 0;
        int PrinterFromPage = 0;
        int PrinterToPage = 0;
        public string VendorId="";
        #region "VARIABLES"
        /// <summary>
        /// Backing table for dgvRecords, the manual-entry grid. InitializeInv, LoadEditModeData,
        /// AddItemToList and btnManualSave_Click each replace it, so code should reread the field
        /// rather than keep an old reference.
        /// </summary>
        DataTable dtInventory = new DataTable();
        /// <summary>
        /// Set by CalculateNetAmount when the entered drug and batch already have a grid row.
        /// txtNetAmt_KeyPress then merges into row EditIndex instead of adding a new row.
        /// </summary>
        bool AddSameItermToList = false;
        int EditIndex = 0;

        /// <summary>
        /// Batch, expiry and stock chosen in the batch popup; getDrugDetails accepts the pick only
        /// when all three are non-empty.
        /// </summary>
        string ReturnBatch = "";
        string ReturnExpiry = "";
        string ReturnQoh = "";

        /// <summary>
        /// Scratch values: DoRow3 uses unit, QOH and count to rewrite auto-create rows, and
        /// btnReadyToReturn_Click reuses unit for each queue row's item size.
        /// </summary>
        double unit = 0;
        double QOH = 0;
        int count = 0;

        /// <summary>
        /// Return bill number to edit. When it is non-empty, LoadEditModeData fills dgvRecords from
        /// that bill's RX_InventoryMgmt rows, and getDgvDetails treats the screen as editing a bill
        /// when it is a non-zero number.
        /// </summary>
        public string EditReturnBillID = "";
        /// <summary>
        /// Row being edited in dgvRecords, and whether the next commit adds a new row.
        /// dgvRecords_CellClick sets them to the clicked row and false; AddItemToList's finally
        /// block and Drug_Press put them back to -1 and true.
        /// </summary>
        int EditRowIndex = -1;
        bool IsAdd = true;

        /// <summary>
        /// Pack count and item size of the current drug from rx_drug, falling back to 1 when
        /// missing or zero, so the quantity multiplications in CalculateNetAmount and AddItemToList
        /// do not collapse to zero.
        /// </summary>
        double Pack = 0;
        double ItemSize = 0;

        /// <summary>
        /// Chooses the stock-check branch of CalculateNetAmount. Mode 1 merges against the row's
        /// Qty cell and checks stock first; mode 2 merges against QtyAdded before any check. Other
        /// values skip both branches.
        /// </summary>
        public int PageOpenMode = 1;

        #region "ITEM FIELDS"

        /// <summary>
        /// Working values of the item being entered. CalculateNetAmount or AddSameItemToList
        /// computes them, and AddItemToList or AddSameItemToList writes them into a grid row.
        /// </summary>
        double TotalItemQty = 0;
        double NetAmount = 0;
        double Unit = 0;
        double Prate = 0;
        double DiscountAmount = 0;
        double MRP = 0;

        #endregion "ITEM FIELDS"

        #endregion

        #region "LOADED EVENT"

        /// <summary>
        /// Prepares the screen on load. It fills the ready-to-return supplier filter, hides the
        /// totals labels until a grouped list is shown, hooks Enter on the drug search box to
        /// Drug_Press, and points the manual supplier search at rx_vendor by VendorName.
        /// InitializeInv builds the empty entry grid before LoadEditModeData, which replaces it
        /// only when the caller set EditReturnBillID.
        /// </summary>
        private void BreakedgeExpiryInventoryReturn_Load(object sender, RoutedEventArgs e)
        {
            fillCmbSupplier();
            cmbReturnType.SelectedIndex = 0;
            lblNetAmtTotal.Visibility = Visibility.Hidden;
            lblamount.Visibility = Visibility.Hidden;
            lblmrpamount.Visibility = Visibility.Hidden;
            lblTotalMRP.Visibility = Visibility.Hidden;

            // Enter in the drug search box loads the drug and opens the batch picker through
            // Drug_Press.
            txtItemSku.TextBox1.KeyDown += new KeyEventHandler(Drug_Press);
            txtItemSku.TextBox1.Width = txtItemSku.Width;

            txtManualSupplier.TextBox1.Width = txtManualSupplier.Width;

            // The text search starts visible; fillCmbManualSupplier swaps in the combo when the
            // chosen drug's manufacturer has linked vendors.
            txtManualSupplier.Visibility = Visibility.Visible;
            cmbManualSupplier.Visibility = Visibility.Hidden;

            txtManualSupplier.SearchingMember = "VendorName";
            txtManualSupplier.Query = "select Recordid,VendorName from rx_vendor";
            txtManualSupplier.DirectSearch = true;

            txtAutoSupplier.TextBox1.Width = txtAutoSupplier.Width;
            txtAutoMfg.TextBox1.Width = txtAutoMfg.Width;

            // Order matters: LoadEditModeData runs after the empty grid is built, so an edit
            // bill's rows replace it rather than being wiped.
            InitializeInv();
            dgvWidthSetting();
            LoadEditModeData();

            txtItemSku.TextBox1.Focus();
            txtItemSku.TextBox1.SelectAll();
        }
        #endregion
        #region New StockTaking

        /// <summary>
        /// Removes the control from its parent. The parent must be a Grid; otherwise the cast
        /// yields null and Remove throws NullReferenceException.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            var panels = (Parent as Grid);
            panels.Children.Remove(this);
        }

        /// <summary>
        /// Fills the ready-to-return supplier filter with each distinct vendor in the queue, plus
        /// an "All" row at index 0 with VendorID "0"; getDataGroupByVendor treats index 0 as no
        /// filter. Because of the left join, queue rows whose vendor is missing from RX_Vendor
        /// appear with an empty name.
        /// </summary>
        private void fillCmbSupplier()
        {
            try
            {
                DataTable dtFill = null;
                dtFill = new DataTable();
                dtFill = DB.GetData("select distinct VendorID,ve.VendorName from ExpiriedItemQ eq left join RX_Vendor ve on ve.RecordID=eq.VendorID ");
                if (dtFill != null)
                {
                    //ALL ROW
                    System.Data.DataRow dr = dtFill.NewRow();
                    // The blank row is inserted first and filled afterwards. AcceptChanges leaves
                    // the table with no pending changes before it is bound.
                    dtFill.Rows.InsertAt(dr, 0);
                    dtFill.Rows[0]["VendorID"] = "0";
                    dtFill.Rows[0]["VendorName"] = "All";
                    dtFill.AcceptChanges();
                    cmbSuggestedSupplier.ItemsSource = dtFill.DefaultView;
                    cmbSuggestedSupplier.DisplayMemberPath = "VendorName";
                    cmbSuggestedSupplier.SelectedValuePath = "VendorID";
                    cmbSuggestedSupplier.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("ModifyExpiredItemReport", "fillCmbSupplier", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Looks up active vendors (Status 1 in Rx_VendorMfg) linked to the drug's manufacturer.
        /// When any exist, the combo lists them under a "Select" row with VendorID "0" and replaces
        /// the text search; when none exist, the text search is shown instead. FieldValidation and
        /// AddItemToList read the supplier from whichever control is visible.
        /// </summary>
        private void fillCmbManualSupplier(string DrugId)
        {
            try
            {
                DataTable dtFill = null;
                dtFill = new DataTable();
                dtFill = DB.GetData("select ve.RecordID as 'VendorID',ve.VendorName from Rx_VendorMfg vm left join RX_Vendor ve on ve.RecordID=vm.VendorID left join Rx_Manufacture mf on mf.RecordID=vm.MfgID where ISNULL(vm.Status,0)=1 and  vm.MfgID in (select MfgID from RX_Drug where ItemNumber = '" + DrugId + "') order by ve.VendorName");
                if (dtFill != null && dtFill.Rows.Count > 0)
                {
                    //ALL ROW
                    System.Data.DataRow dr = dtFill.NewRow();
                    dtFill.Rows.InsertAt(dr, 0);
                    dtFill.Rows[0]["VendorID"] = "0";
                    dtFill.Rows[0]["VendorName"] = "Select";
                    dtFill.AcceptChanges();
                    cmbManualSupplier.ItemsSource = dtFill.DefaultView;
                    cmbManualSupplier.DisplayMemberPath = "VendorName";
                    cmbManualSupplier.SelectedValuePath = "VendorID";
                    cmbManualSupplier.SelectedIndex = 0;
                    cmbManualSupplier.Visibility = Visibility.Visible;
                    txtManualSupplier.Visibility = Visibility.Hidden;
                }
                else
                {

                    cmbManualSupplier.Visibility = Visibility.Hidden;
                    txtManualSupplier.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("ModifyExpiredItemReport", "fillCmbSupplier", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Reloads the vendor-grouped ready-to-return list.
        /// </summary>
        private void btnGenerateReadyToReturn_Click(object sender, RoutedEventArgs e)
        {
            getDataGroupByVendor();
        }

        /// <summary>
        /// Loads the queue rows created by the auto-create tab (IsManual 2) that still have stock.
        /// MRP and purchase rate come from the first RX_InventoryMgmt row of the same drug and
        /// batch. ReturnQty is selected as an empty string, so each row starts blank until
        /// btnAdd_Click fills it. Requires rights code "74".
        /// </summary>
        private void getDataFromExpiredQ()
        {
            try
            {
                string AccessChecking = ClsGeneral.GetUserRights("74");

                if (AccessChecking != "FullAccess" && AccessChecking != "ReadOnly")
                {
                    Validation.v.MsgBox("You are not Authorized. \n\r Please contact your Administrator...");
        
                    cmbSuggestedSupplier.Focus();
                    return;
                }

                string str = "";
                string Subquery = "";
                if (txtExpiredQSupplier.TextBox1.Text != "" && txtExpiredQSupplier.TextBox1.Tag.ToString() != "" && txtExpiredQSupplier.TextBox1.Tag.ToString() != "0")
                {
                    Subquery += " where vendorId='" + txtExpiredQSupplier.TextBox1.Tag.ToString() + "'";
                }

                // IsManual 2 marks rows queued by btnSendToReturnQ_Click. Once
                // btnSendToReturnQFromExpired rewrites them to 0, they drop out of this list and
                // into the grouped view.
                str = "select ROW_NUMBER() over (order by dr.ItemName ) as 'SNo', ei.Recordid,ei.BillNo,dr.ItemNumber,dr.ItemName,ve.VendorName as 'Supplier', dr.Mfg,dr.Size,ei.Batch,ei.Expiry,ei.QOH,isnull(ei.ReturnQty,'0') as 'ReQty','' as 'ReturnQty',(select top 1 mrp from RX_InventoryMgmt where DrugID = ei.ItemNo and Batch = ei.Batch)  as 'MRP',(select top 1 PurchaseRate from RX_InventoryMgmt where DrugID = ei.ItemNo and Batch = ei.Batch) as 'PurchaseRate', isnull(ei.NetAmt,'0') as 'NetAmt',isnull(ei.IsManual,0) as 'IsManual',VendorId from ExpiriedItemQ ei left outer join RX_Drug dr on dr.ItemNumber=ei.ItemNo left outer join RX_vendor ve on ve.Recordid=ei.vendorId where convert(money,isnull(ei.QOH,'0'))>0 and ISNULL(IsManual,'0') = 2 ";
                DataTable dtReadyToReturnData = DB.GetData(str);
                if (dtReadyToReturnData.Rows.Count > 0)
                {
                    dgvExpiredQ.Visibility = Visibility.Visible;
                    dgvExpiredQ.ItemsSource = ClsGeneral.modifyTable(dtReadyToReturnData, false).DefaultView;

                    dgvReadyToReturnWidthSetting(dgvExpiredQ);
                    lblNetAmtTotal.Visibility = Visibility.Hidden;
                    lblamount.Visibility = Visibility.Hidden;
                }
                else
                {
                    Validation.v.MsgBox("No Record Found...");
                    lblNetAmtTotal.Visibility = Visibility.Hidden;
                    lblamount.Visibility = Visibility.Hidden;
                    lblamount.Content = "0";
                    dgvExpiredQ.ItemsSource = null;
                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("ModifyExpiredItemReport", "GetReadyToReturnData", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
            finally
            {
                // Resets the cursor on every exit path, including the early return on missing
                // rights.
                Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Builds the ready-to-return summary. Queue rows with IsManual 0, 1 or null are reduced to
        /// a bill type (BER when BillNo contains "BER", else PR) and summed per vendor and type.
        /// NetAmt adds each row's NetAmt with null as 0, and Total adds MRP times ReturnQty with
        /// nulls as 1. For example, rows with NetAmt 40 and 60, one at MRP 12 × qty 2 and one at
        /// null MRP × qty 3, give NetAmt 100 and Total 27. DoRow2 fills the totals labels later.
        /// </summary>
        private void getDataGroupByVendor()
        {
            try
            {
                string AccessChecking = ClsGeneral.GetUserRights("74");

                if (AccessChecking != "FullAccess" && AccessChecking != "ReadOnly")
                {
                    Validation.v.MsgBox("You are not Authorized. \n\r Please contact your Administrator...");

                    cmbSuggestedSupplier.Focus();
                    return;
                }

                string str = "";
                string Subquery = "";
                // Index 0 is the "All" row added by fillCmbSupplier, so only a real vendor adds
                // the where clause.
                if (cmbSuggestedSupplier.SelectedIndex > 0)
                {
                    Subquery += " where vendorId='" + cmbSuggestedSupplier.SelectedValue.ToString().Trim() + "'";
                }
                // The vendor filter is appended after the join, so it applies to the grouped rows;
                // the vendor's Address is carried along for display.
                str = "select ROW_NUMBER() over (order by VendorName) as 'SNo',VendorId,VendorName,Address,BillNo,NetAmt,Total from (select VendorID,BillNo,SUM(CONVERT(money,ISNULL(NetAmt,'0'))) as 'NetAmt',sum(CONVERT(money,MRP) * CONVERT(money,Qty)) as 'Total' from (select VendorID,case when BillNo like '%BER%' then 'BER' else 'PR' end as 'BillNo',ISNULL(NetAmt,'0') NetAmt,ISNULL(MRP,'1') MRP,ISNULL(ReturnQty,'1') Qty from ExpiriedItemQ where isnull(IsManual,'0') in (1,0))abc group by VendorID,BillNo) abc left join RX_Vendor v on abc.VendorID = v.RecordID " + Subquery;
                DataTable dtReadyToReturnData = DB.GetData(str);
                if (dtReadyToReturnData.Rows.Count > 0)
                {
                    // The detail grid is hidden and the grouped grid shown; details open in a
                    // popup from a double-click instead.
                    dgvReadyToReturn.Visibility = Visibility.Hidden;
                    dgvGroupByVendor.Visibility = Visibility.Visible;
                    dgvGroupByVendor.ItemsSource = ClsGeneral.modifyTable(dtReadyToReturnData, false).DefaultView;

                    dgvGroupByVendorWidthSetting();
                    lblNetAmtTotal.Visibility = Visibility.Visible;
                    lblamount.Visibility = Visibility.Visible;
                    lblTotalMRP.Visibility = Visibility.Visible;
                    lblmrpamount.Visibility = Visibility.Visible;
                }
                else
                {
                    Validation.v.MsgBox("No Record Found...");
                    lblNetAmtTotal.Visibility = Visibility.Hidden;
                    lblamount.Visibility = Visibility.Hidden;
                    lblmrpamount.Visibility = Visibility.Hidden;
                    lblTotalMRP.Visibility = Visibility.Hidden;
                    lblamount.Content = "0";
                    dgvGroupByVendor.ItemsSource = null;
                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("ModifyExpiredItemReport", "GetReadyToReturnData", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
            finally
            {
                Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Opens the ReturnItemDetails popup for one vendor and bill type from the grouped grid.
        /// VendorId and BillNo must be non-empty and not "0". Items are matched by exact vendor and
        /// by BillNo containing the type text, so "BER" also matches numbered bills that start with
        /// "BER_". After the popup, the grouped list is reloaded.
        /// </summary>
        private void GetReadyToReturnData(string VendorId,string BillNo)
        {
            try
            {
                string AccessChecking = ClsGeneral.GetUserRights("74");

                if (AccessChecking != "FullAccess" && AccessChecking != "ReadOnly")
                {
                    Validation.v.MsgBox("You are not Authorized. \n\r Please contact your Administrator...");

                    cmbSuggestedSupplier.Focus();
                    return;
                }
                
                string str = "";
                string Subquery = "";
                if (VendorId == "" || VendorId == "0")
                {
                    Validation.v.MsgBox("Invalid Vendor....");
                    return;
                }
                if (BillNo == "" || BillNo == "0")
                {
                    Validation.v.MsgBox("Invalid ReturnType....");
                    return;
                }
                
                // The query keeps only rows with stock left (QOH above 0) and orders them by item
                // name for the popup.
                str = "select ROW_NUMBER() over (order by dr.ItemName ) as 'SNo', ei.RecordID,ei.BillNo,dr.ItemNumber,dr.ItemName,ve.VendorName as 'Supplier', dr.Mfg,dr.Size,ei.Batch,ei.Expiry,ei.QOH,isnull(ei.ReturnQty,'0') as 'ReQty',isnull(ei.ReturnQty,'0') as 'ReturnQty',(select top 1 mrp from RX_InventoryMgmt where DrugID = ei.ItemNo and Batch = ei.Batch)  as 'MRP',(select top 1 PurchaseRate from RX_InventoryMgmt where DrugID = ei.ItemNo and Batch = ei.Batch) as 'PurchaseRate', isnull(ei.NetAmt,'0') as 'NetAmt',isnull(ei.IsManual,0) as 'IsManual',VendorID from ExpiriedItemQ ei left outer join RX_Drug dr on dr.ItemNumber=ei.ItemNo left outer join RX_vendor ve on ve.Recordid=ei.vendorId   where convert(money,isnull(ei.QOH,'0'))>0 and ei.Vendorid = " + VendorId + " and BillNo like '%" + BillNo + "%' order by dr.ItemName";
                DataTable dtReadyToReturnData = DB.GetData(str);
                if (dtReadyToReturnData.Rows.Count > 0)
                {
                    ReturnItemDetails dtlpop = new ReturnItemDetails();
                    dtlpop.VendorId = VendorId;
                    dtlpop.BillNo = BillNo;
                    dtlpop.dtBatch = dtReadyToReturnData;
                    ClsGeneral.BackGroundPopup(dtlpop);

                    // Reloading after the popup makes the grouped totals reflect the queue as it
                    // now stands.
                    getDataGroupByVendor();
                }
                else
                {
                    Validation.v.MsgBox("No Record Found...");
                    lblNetAmtTotal.Visibility = Visibility.Hidden;
                    lblamount.Visibility = Visibility.Hidden;
                    lblamount.Content = "0";
                    dgvReadyToReturn.ItemsSource = null;
                }
            }
            catch (Exception ex)
            {
                cmbSuggestedSupplier.Focus();
                Errorlog.WriteError("ModifyExpiredItemReport", "GetReadyToReturnData", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
            finally
            {
                Cursor = Cursors.Arrow;
                // Focus returns to the supplier filter on every path, including the validation
                // returns above.
                cmbSuggestedSupplier.Focus();
            }
        }
        /// <summary>
        /// Hides VendorId and labels the type and MRP columns. It then resets the running totals
        /// and queues one DoRow2 call per item at ApplicationIdle priority. Row containers only
        /// exist after layout, so the totals are summed once the dispatcher is idle rather than
        /// here.
        /// </summary>
        private void dgvGroupByVendorWidthSetting()
        {
            try
            {
                dgvGroupByVendor.Columns["VendorId"].Visible = false;
           
                try
                {
                    dgvGroupByVendor.Columns["SNo"].Title = "";
                }
                catch { dgvGroupByVendor.Columns["SNo"].Title = ""; }

                dgvGroupByVendor.Columns["Select"].Title = "";
                
                dgvGroupByVendor.Columns["BillNo"].Title = "BillType";
                dgvGroupByVendor.Columns["Total"].Title = "Total(MRP)";
                ClsGeneral.gridsetting(dgvGroupByVendor, "NetAmt,Total", "SNo,Select");
                totalNetAMt = 0;
                totalMRP = 0;

                // Each queued call adds into totalNetAMt and totalMRP, which is why the totals are
                // cleared just before queuing.
                foreach (object item in dgvGroupByVendor.Items)
                {
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action<object>(DoRow2), item);
                }
            }
            catch { }
        }
        /// <summary>
        /// Runs once per grouped row after layout. It reformats NetAmt and Total to two decimals,
        /// adds the formatted values to the running totals, and rewrites both labels, so the labels
        /// show the full sum after the last queued call. Items whose container was not generated
        /// are skipped and add nothing. For example, NetAmt cells 100 and 45.5 end as "100.00" and
        /// "45.50", with a label of "145.50".
        /// </summary>
        private void DoRow2(object item)
        {
            DataRow row = dgvGroupByVendor.GetContainerFromItem(item) as DataRow;
            if (row != null)
            {
                if (ClsGeneral.IsNumeric((row.Cells["NetAmt"].Content).ToString().Trim()))
                {
                    row.Cells["NetAmt"].Content = string.Format("{0:0.00}", Convert.ToDouble((row.Cells["NetAmt"].Content).ToString().Trim()));
                    // The sum uses the value already rounded to two decimals, so the label matches
                    // the shown cells.
                    totalNetAMt += Convert.ToDouble((row.Cells["NetAmt"].Content).ToString().Trim());
                };


                if (ClsGeneral.IsNumeric((row.Cells["Total"].Content).ToString().Trim()))
                {
                    row.Cells["Total"].Content = string.Format("{0:0.00}", Convert.ToDouble((row.Cells["Total"].Content).ToString().Trim()));
                    totalMRP += Convert.ToDouble((row.Cells["Total"].Content).ToString().Trim());
                };
            }
            lblamount.Content = string.Format("{0:0.00}", totalNetAMt);
            lblmrpamount.Content = string.Format("{0:0.00}", totalMRP);

        }
        /// <summary>
        /// Configures an ExpiredQ-style grid. Internal columns (Recordid, ReQty, NetAmt, IsManual,
        /// BillNo, VendorId, Supplier) are hidden and the descriptive columns made read-only,
        /// leaving ReturnQty, MRP and PurchaseRate without a read-only flag. Errors are logged
        /// only.
        /// </summary>
        private void dgvReadyToReturnWidthSetting(DataGridControl dgv)
        {
            try
            {
                dgv.Columns["Recordid"].Visible = false;
                dgv.Columns["Select"].Title = "";
                dgv.Columns["SNo"].Title = "";
                dgv.Columns["PurchaseRate"].Title = "PRate";
                dgv.Columns["ReQty"].Visible = false;
                dgv.Columns["NetAmt"].Visible = false;
                dgv.Columns["IsManual"].Visible = false;
                dgv.Columns["BillNo"].Visible = false;
                dgv.Columns["VendorId"].Visible = false;
                dgv.Columns["ItemNumber"].Title = "ItemNo";
                if (cmbSuggestedSupplier.SelectedIndex > 0)
                {
                    dgv.Columns["Supplier"].Visible = false;
                }
                else
                {
                    dgv.Columns["Supplier"].Visible = false;
                }
                dgv.Columns["Mfg"].Title = "Company";

                dgv.Columns["BillNo"].ReadOnly = true;
                dgv.Columns["Select"].ReadOnly = true;
                dgv.Columns["SNo"].ReadOnly = true;
                dgv.Columns["ItemNumber"].ReadOnly = true;
                dgv.Columns["ItemName"].ReadOnly = true;
                dgv.Columns["Supplier"].ReadOnly = true;
                dgv.Columns["Mfg"].ReadOnly = true;
                dgv.Columns["Size"].ReadOnly = true;
                dgv.Columns["Batch"].ReadOnly = true;
                dgv.Columns["Expiry"].ReadOnly = true;
                dgv.Columns["QOH"].ReadOnly = true;
                // gridsetting receives the numeric columns and the SNo and Select columns as two
                // comma lists; the helper decides their layout.
                ClsGeneral.gridsetting(dgv, "QOH,Size,Expiry,ReturnQty,Total,MRP,Prate", "SNo,Select");
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("ModifyExpiredItemReport", "dgvWidthSetting", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Ticks Select on every grouped row that has a generated container; rows that are not
        /// realized keep their value.
        /// </summary>
        private void btnReadyToReturnSelectAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (object item in dgvGroupByVendor.Items)
                {
                    DataRow row = dgvGroupByVendor.GetContainerFromItem(item) as DataRow;
                    if (row != null)
                    {
                        row.Cells["Select"].Content = Convert.ToBoolean("True");
                    }
                }
            }
            catch (Exception ex)
            {
                Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("ModifyExpiredItemReport", "btnSelectAll_Click", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Clears Select on every realized grouped row, the same way the select-all handler sets
        /// it.
        /// </summary>
        private void btnReadyToReturnUnselectAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (object item in dgvGroupByVendor.Items)
                {
                    DataRow row = dgvGroupByVendor.GetContainerFromItem(item) as DataRow;
                    if (row != null)
                    {
                        row.Cells["Select"].Content = Convert.ToBoolean("False");
                    }
                }
            }
            catch (Exception ex)
            {
                Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("ModifyExpiredItemReport", "btnUnselect_Click", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Renders ExpiredItemReport.rpt from the rows of the given grid and either prints it (type
        /// "") or shows a preview window (any other type). The .rpt path is resolved two folders
        /// above the application base directory. The first print asks for a printer through the
        /// Windows Forms dialog and stores name, copies and page range in fields; later calls print
        /// straight to that printer with the stored settings.
        /// </summary>
        private void PrintReport(string type, DataGridControl dgv)
        {
            try
            {
                CreatePO objCreatePO = new CreatePO();
                ExpiredItemDS objExpiredItemDS = new ExpiredItemDS();

                Reportview rd = new Reportview();
                ReportDocument doc = new ReportDocument();

                DataTable dtBill = ClsGeneral.DataViewAsDataTable(dgv);

                rd.Rpt.DataContext = objCreatePO;
                doc.Load(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../ExpiredItemReport.rpt"));
                doc.SetDataSource(dtBill);
                // PhName carries the store name from GlobalData into the report.
                doc.SetParameterValue("PhName", GlobalData.GlobalVariables.PhStoreName);
                rd.Rpt.DataContext = doc;

                if (type == "")
                {
                    int Copies = 0;
                    int FromPageNo = 0;
                    int ToPageNo = 0;
                    // An empty PrinterName means no printer has been chosen yet in this control.
                    // Cancelling the dialog leaves it empty, so the next print asks again.
                    if (PrinterName == "")
                    {
                        PrintDocument pd = new PrintDocument();
                   
                        System.Windows.Forms.PrintDialog printDlg = new System.Windows.Forms.PrintDialog();
                        printDlg.Document = pd;

                        System.Windows.Forms.DialogResult result = printDlg.ShowDialog();
                        if (result == System.Windows.Forms.DialogResult.OK)
                        {
                            // The chosen printer is cached even if printing below fails, because
                            // the try block starts after this assignment.
                            PrinterName = pd.PrinterSettings.PrinterName;
                            try
                            {
                                if (PrinterName != "")
                                {
                                    Copies = pd.PrinterSettings.Copies;
                                    FromPageNo = pd.PrinterSettings.FromPage;
                                    ToPageNo = pd.PrinterSettings.ToPage;
                                    PrinterCopies = Copies;
                                    PrinterFromPage = FromPageNo;
                                    PrinterToPage = ToPageNo;
                                    doc.PrintOptions.PrinterName = PrinterName;
                                    // Collation is off (false), and the page range comes straight
                                    // from the dialog settings.
                                    doc.PrintToPrinter(Copies, false, FromPageNo, ToPageNo);
                                }
                            }
                            catch { }
                        }
                    }
                    else
                    {
                        // Print errors are swallowed here, so a failed print shows no message.
                        try
                        {
                            if (PrinterName != "")
                            {
                                doc.PrintOptions.PrinterName = PrinterName;
                                doc.PrintToPrinter(PrinterCopies, false, PrinterFromPage, PrinterToPage);
                            }
                        }
                        catch { }
                       
                    } 
                }
                else
                {
                    rd.Show();
                }
            }
            catch (Exception ex)
            {
                Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("ModifyExpiredItemReport", "PrintReport", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Builds the same expired-item report from dgvReadyToReturn and hands the report, the grid
        /// and a fixed file name to the export popup. Nothing happens when the grid has no rows,
        /// and any error is ignored.
        /// </summary>
        private void SendtoExport()
        {
            try
            {
                if (dgvReadyToReturn.Items.Count > 0)
                {
                    CreatePO objCreatePO = new CreatePO();
                    ExpiredItemDS objExpiredItemDS = new ExpiredItemDS();
                    
                    Reportview rd = new Reportview();
                    ReportDocument doc = new ReportDocument();

                    DataTable dtBill = ClsGeneral.DataViewAsDataTable(dgvReadyToReturn);

                    rd.Rpt.DataContext = objCreatePO;
                    doc.Load(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../ExpiredItemReport.rpt"));
                    doc.SetDataSource(dtBill);
                    doc.SetParameterValue("PhName", GlobalData.GlobalVariables.PhStoreName);
                    rd.Rpt.DataContext = doc;

                    TORLETOR.PopUp.ExportSelectPopUp frmPopup = new PopUp.ExportSelectPopUp();
                    frmPopup.crReportDocument = doc;
                    frmPopup.dgv = dgvReadyToReturn;
                    frmPopup.FileName = "Expired_breakage_Item_Return";
                    ClsGeneral.BackGroundPopup(frmPopup);
                }
            }
            catch { }
        }

        /// <summary>
        /// Turns each ticked vendor group into a return bill. For the group's vendor, every queue
        /// row is loaded; the query filters by vendor only. A row is skipped when it lacks a
        /// non-zero ReturnQty, QOH or Size, has no matching purchase-side inventory row, has a zero
        /// purchase rate, or asks for more than the drug's stock. The rest are written as
        /// RX_InventoryMgmt rows and removed from the queue. The first insert of a group gets its
        /// own id as BillNo, and that id becomes the bill number for the group's later rows.
        /// Requires rights code "78".
        /// </summary>
        private void btnReadyToReturn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string AccessChecking = ClsGeneral.GetUserRights("78");

                if (AccessChecking != "FullAccess" && AccessChecking != "ReadOnly")
                {
                    Validation.v.MsgBox("You are not Authorized. \n\r Please contact your Administrator...");
                
                    cmbSuggestedSupplier.Focus();
                    return;
                }

                // The grid must already hold the grouped rows from getDataGroupByVendor; an empty
                // grid has nothing to tick.
                if (dgvGroupByVendor.Items.Count <= 0)
                {
                    Validation.v.MsgBox("No Record Found...");
                    btnGenerateReadyToReturn.Focus();
                    return;
                }
                // ReturnBillNo and NewBillNo are cleared at the start of each ticked group, and
                // Supp is overwritten per item. After the loop they hold the last group's values,
                // which choose the bill that is printed.
                string ReturnBillNo = "";
                double MRP = 0;
                double PRate = 0;
                double Qty = 0;
                double TotalAmt = 0;
                double Vat = 0;
                double Psc=0;
                double PscAmt = 0;
                string NewBillNo = "";
                string InventoryType = "";
                string Supp="";
                foreach (object item in dgvGroupByVendor.Items)
                {
                    DataRow row = dgvGroupByVendor.GetContainerFromItem(item) as DataRow;
                    if (row != null)
                    {
                        try
                        {
                            // Only ticked groups are processed; Select is set by the select-all
                            // buttons or the single-row click handler.
                            if (!Convert.ToBoolean(row.Cells["Select"].Content))
                            {
                                continue;
                            }
                            // Clearing both per group gives each ticked vendor its own generated
                            // POBillNo and its own inventory bill id.
                            NewBillNo = "";
                            ReturnBillNo = "";
                            // Loads all queue rows of this vendor, with MRP and purchase rate from
                            // the first RX_InventoryMgmt row of the same drug and batch.
                            String query = "select ROW_NUMBER() over (order by dr.ItemName ) as 'SNo', ei.RecordID,ei.BillNo,dr.ItemNumber,dr.ItemName,ve.VendorName as 'Supplier', dr.Mfg,dr.Size,ei.Batch,ei.Expiry,ei.QOH,isnull(ei.ReturnQty,'0') as 'ReQty',isnull(ei.ReturnQty,'0') as 'ReturnQty',(select top 1 mrp from RX_InventoryMgmt where DrugID = ei.ItemNo and Batch = ei.Batch)  as 'MRP',(select top 1 PurchaseRate from RX_InventoryMgmt where DrugID = ei.ItemNo and Batch = ei.Batch) as 'PurchaseRate', isnull(ei.NetAmt,'0') as 'NetAmt',isnull(ei.IsManual,0) as 'IsManual',VendorID from ExpiriedItemQ ei left outer join RX_Drug dr on dr.ItemNumber=ei.ItemNo left outer join RX_vendor ve on ve.Recordid=ei.vendorId where VendorId = " + row.Cells["VendorId"].Content + "";
                            DataTable dtPurchase = DB.GetData(query);
                            if (dtPurchase.Rows.Count > 0)
                            {
                                foreach (System.Data.DataRow rwRow in dtPurchase.Rows)
                                {
                                    PRate = 0;
                                    MRP = 0;
                                    Qty = 0;
                                    TotalAmt = 0;

                                    // ReturnQty, QOH and Size must each be a non-zero number after
                                    // quotes are stripped; otherwise the queue row stays in place
                                    // for a later run.
                                    if (!ClsGeneral.IsNonZeroNumeric(rwRow["ReturNQty"].ToString().Replace("'", "").Trim()))
                                    {
                                        continue;
                                    }

                                    if (!ClsGeneral.IsNonZeroNumeric(rwRow["QOH"].ToString().Replace("'", "").Trim()))
                                    {
                                        continue;
                                    }

                                    if (!ClsGeneral.IsNonZeroNumeric(rwRow["Size"].ToString().Replace("'", "").Trim()))
                                    {
                                        continue;
                                    }
                                    // The row's BillNo decides the inventory tType: any value
                                    // containing "BER" gives BER, and everything else gives PR.
                                    if (rwRow["BillNo"].ToString().Contains("BER"))
                                    {
                                        InventoryType = "BER";
                                    }
                                    else
                                    {
                                        InventoryType = "PR";
                                    }
                                    // NewBillNo is generated once per group from the first usable
                                    // row: the type prefix plus the first five characters of
                                    // GenerateUniqueIntegerID. For example, an id string starting
                                    // "48213" under BER gives "BER_48213". Later rows of the group
                                    // share it even when their own type differs.
                                    if (NewBillNo.Trim() == "")
                                    {
                                        if (rwRow["BillNo"].ToString().Contains("BER"))
                                        {
                                            NewBillNo = "BER_" + GARLADOR.ClsGeneral.GenerateUniqueIntegerID().ToString().Substring(0, 5);
                                        }
                                        else
                                        {
                                            NewBillNo = "PR_" + GARLADOR.ClsGeneral.GenerateUniqueIntegerID().ToString().Substring(0, 5);
                                        }
                                    }

                                    // The latest inventory row of this drug and batch among tTypes
                                    // PC, PB, PA, SR and SE supplies the rates and VAT; with no
                                    // such row the item is skipped.
                                    DataTable dtInventory = DB.GetData("select top 1 * from RX_InventoryMgmt where tType in ('PC','PB','PA','SR','SE') and batch='" + rwRow["Batch"].ToString().Replace("'", "''").Trim() + "' and DrugID='" + rwRow["ItemNumber"].ToString().Trim() + "' order by recordid desc");
                                    if (dtInventory.Rows.Count <= 0)
                                    {
                                        continue;
                                    }


                                    if (!ClsGeneral.IsNumeric(dtInventory.Rows[0]["Discount"].ToString().Replace("'", "").Trim()))
                                    {
                                        continue;
                                    }


                                    if (!ClsGeneral.IsNonZeroNumeric(dtInventory.Rows[0]["PurchaseRate"].ToString().Replace("'", "").Trim()))
                                    {
                                        continue;
                                    }

                                    if (!ClsGeneral.IsNumeric(dtInventory.Rows[0]["VAT"].ToString().Replace("'", "").Trim()))
                                        Vat = 0;

                                   // Supp keeps the vendor of the last processed item and is used
                                   // for the printout after the loop.
                                   Supp= rwRow["VendorId"].ToString().Replace("'", "").Trim();
                                    // At this point Qty is the ReturnQty in packs; it is
                                    // multiplied by the item size further down.
                                    Qty = Convert.ToDouble(rwRow["ReturNQty"].ToString().Replace("'", "").Trim());
                                    MRP = Convert.ToDouble(dtInventory.Rows[0]["Discount"].ToString().Replace("'", "").Trim());
                                    PRate = Convert.ToDouble(dtInventory.Rows[0]["PurchaseRate"].ToString().Replace("'", "").Trim());
                                    Vat = Convert.ToDouble(dtInventory.Rows[0]["VAT"].ToString().Replace("'", "").Trim());
                                    // unit takes the queue row's Size and later converts the pack
                                    // quantity into units.
                                    unit = Convert.ToDouble(rwRow["Size"].ToString().Replace("'", "").Trim());

                                    try
                                    {
                                        // The additional-tax percentage comes from the newest
                                        // additionaltax row. A missing row or a read error leaves
                                        // Psc unchanged.
                                        DataTable dtPs = DB.GetData("select ISNULL(PAdditionalTax,'0') as 'Psc' from additionaltax order by recordid desc");
                                        if (dtPs.Rows.Count > 0)
                                        {
                                            Psc = ClsGeneral.IsNumeric(dtPs.Rows[0]["Psc"].ToString()) ? Convert.ToDouble(dtPs.Rows[0]["Psc"].ToString()) : 0;
                                        }
                                    }
                                    catch
                                    {

                                    }
                                    String P_Query = ""; 
                                    try
                                    {
                                        // TotalAmt is packs × purchase rate. The VAT percentage is
                                        // then turned into an amount on TotalAmt, PscAmt becomes
                                        // Psc percent of that VAT amount, and Qty becomes units.
                                        // For example, 2 packs at 50 with VAT 5, Psc 10 and Size
                                        // 10 give TotalAmt 100, Vat 5, PscAmt 0.5 and Qty 20.
                                        TotalAmt = Qty * PRate;
                                        if (Vat != 0)
                                        {
                                            Vat = (TotalAmt * Vat) / 100;
                                            
                                            if (Psc != 0)
                                            {
                                                PscAmt = (Vat * Psc) / 100;
                                            }

                                        }

                                        Qty = Qty * unit;
                                    }
                                    catch
                                    {
                                        TotalAmt = 0;
                                        MRP = 0;
                                    }

                                    // RXP_UpdateQTYInHand recomputes the drug's stored stock
                                    // before it is read, so the check below uses current figures.
                                    DB.GetData("RXP_UpdateQTYInHand", "@DrugID", rwRow["ItemNumber"].ToString().Trim());
                                    DataTable dtQoh;
                                    // The item number goes in as a SqlCommand parameter. The
                                    // command runs through DB.GetData inside the using blocks,
                                    // while the connection is still open.
                                    using (System.Data.SqlClient.SqlConnection con = new GARLADOR.DAL.ConnManager().OpenDBConnection)
                                    using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("Select QOH from rx_drug where ItemNumber = @ItemNumber", con))
                                    {
                                        cmd.Parameters.AddWithValue("@ItemNumber", rwRow["ItemNumber"].ToString().Trim());
                                        dtQoh = DB.GetData(cmd);
                                    }
                                    if (dtQoh.Rows.Count > 0)
                                    {
                                        string qoh = dtQoh.Rows[0]["QOH"].ToString();
                                        if (GARLADOR.ClsGeneral.IsNumeric(qoh))
                                        {
                                            // Items whose unit quantity exceeds the drug's stock
                                            // are skipped without a message and stay queued. For
                                            // example, 20 units against a QOH of 15 is skipped.
                                            if (Qty > Convert.ToDouble(qoh))
                                            {
                                                continue;
                                            }
                                        }
                                    }


                                    // Only numeric item numbers are written to inventory; other
                                    // rows stay queued.
                                    if (GARLADOR.ClsGeneral.IsNumeric(rwRow["ItemNumber"].ToString().Trim()))
                                    {
                                        // Writes one outgoing row: QtyIn 0; QtyOut and ReturnedQty
                                        // as the unit quantity with any minus sign removed;
                                        // QtyPurchase as the pack ReturnQty; Unit as the size;
                                        // tType BER or PR; InventoryType 'Return'; Status 1; and
                                        // SC/SCAmt as the additional tax. BillNo is the group's
                                        // bill id (empty for the first row) and POBillNo is the
                                        // generated NewBillNo. The trailing select scope_identity
                                        // returns the new RecordID.
                                        P_Query = "insert into RX_InventoryMgmt (RefRecordid,VendorID,BillNo,POBillNo,BillDate, Remark,DrugID,Batch,Expiry,QtyIn, QtyOut," +
                                           "QtyPurchase,FQty,MRP,Unit,Ptrate,PurchaseRate,Discount,DiscountAmt,VAT,VATAmt,NetAmt, tType,InventoryType,ReturnedQty,AuditQty,TransferQty,Status, CreatedBy,ModifiedBy,CreatedDate,ModifiedDate,SC,SCAmt) "
                                           + "values('', '" + rwRow["VendorId"].ToString().Replace("'", "''").Trim()
                                           + "','" + ReturnBillNo.Replace("'", "").Trim()
                                           + "','" + NewBillNo.Replace("'", "''").Trim() + "',getdate(),'Return'" + ",'" + rwRow["ItemNumber"].ToString().Trim()
                                           + "','" + rwRow["Batch"].ToString().Replace("'", "''").Trim() + "','"
                                           + rwRow["Expiry"].ToString().Replace("'", "").Trim() + "','0'"
                                            + ",'" + string.Format("{0:0.00}", Convert.ToDouble(Qty)).Replace("'", "''").Replace("-", "").Trim()
                                           + "','" + rwRow["ReturNQty"].ToString().Replace("'", "").Trim() + "','0','" + dtInventory.Rows[0]["MRP"].ToString().Replace("'", "''").Trim()
                                            + "'" + ",'" + string.Format("{0:0.00}", Convert.ToDouble(unit)).Replace("'", "''").Trim()
                                           + "','" + dtInventory.Rows[0]["PurchaseRate"].ToString().Replace("'", "''").Trim()
                                           + "','" + dtInventory.Rows[0]["PurchaseRate"].ToString().Replace("'", "''").Trim()
                                           + "','0.00','0.00','"
                                          + dtInventory.Rows[0]["VAT"].ToString().Replace("'", "''").Trim()
                                           + "','" + string.Format("{0:0.00}", Vat).Replace("'", "").Trim()
                                           + "','" + string.Format("{0:0.00}", Convert.ToDouble(TotalAmt)).Replace("'", "").Trim()
                                           + "','" + InventoryType.Trim()
                                           + "','Return'"
                                           + ",'" + string.Format("{0:0.00}", Convert.ToDouble(Qty)).Replace("'", "''").Trim()
                                           + "','0','0','1','" + GlobalData.GlobalVariables.RPHRecordID
                                           + "','" + GlobalData.GlobalVariables.RPHRecordID + "',getdate(),getdate(),'" + Psc + "','" + PscAmt + "')" +
                                            ";select scope_identity()";

                                        DataTable dtNewReturnId = DB.GetData(P_Query);
                                        if (dtNewReturnId.Rows.Count > 0)
                                        {
                                            // The first inserted row of a group has an empty
                                            // BillNo. Its new RecordID becomes the group's bill
                                            // number and is written back into that row, so every
                                            // row of the bill shares it.
                                            if (ReturnBillNo.Trim() == "")
                                            {
                                                ReturnBillNo = dtNewReturnId.Rows[0][0].ToString().Trim();
                                                DB.GetData("update RX_InventoryMgmt set BillNo='" + ReturnBillNo + "' where recordid='" + ReturnBillNo + "'");
                                            }
                                            // Stock is recomputed and the queue row deleted only
                                            // after the insert returned an id, so a row whose
                                            // insert returns nothing stays queued.
                                            DB.GetData("RXP_UpdateQTYInHand", "@DrugID", rwRow["ItemNumber"].ToString().Trim());
                                            DB.GetData("delete from ExpiriedItemQ where Recordid='" + rwRow["Recordid"].ToString().Trim() + "'");
                                        
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // A vendor with no queue rows ends the whole handler at once:
                                // later ticked groups are not processed and no statement is
                                // printed.
                                return;
                            }
                        }

                        catch (Exception ex)
                        {
                            // A failure in one group is logged and shown, and the loop then moves
                            // on to the next group.
                            Errorlog.WriteError("ModifyExpiredItemReport", "btnReturn_Click - " + row.Cells["ItemName"].Content.ToString().Trim(), ex.Message, ex.StackTrace);
                            Validation.v.MsgBox(ex.Message);
                            continue;
                        }
                    }
                }
                // Only the last group's bill is previewed, using the vendor of its last processed
                // item, and the grouped list is then reloaded without the deleted queue rows.
                if (ReturnBillNo.Trim() != "")
                {
                    PrintReturnReport("preview", ReturnBillNo.Trim(),Supp);
                    getDataGroupByVendor();
                }
                btnAutoGenerate.Focus();

            }

            catch (Exception ex)
            {
                btnAutoGenerate.Focus();
                Errorlog.WriteError("ModifyExpiredItemReport", "btnReturn_Click", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
 
            }
        }

        /// <summary>
        /// Builds the return statement for one inventory bill and prints or previews it. The bill's
        /// rows form the report body, and the vendor's name, address and phone plus the store
        /// details from GlobalData go in as parameters. The MRP total is the sum of MRP × ReturnQty
        /// per row, and the net total is the sum of the non-zero NetAmt values. Tax summaries come
        /// from the bill grouped by VAT and SC and ordered by VAT, and the first three groups fill
        /// three parameter sets in turn. The method returns quietly when the bill has no rows or
        /// the vendor is not found.
        /// </summary>
        private void PrintReturnReport(string type, string BillNO,string VendorID)
        {
            try
            {
                // Each row is joined to RX_Drug by RecordID, and POBillNo is shown as BillNo, so
                // the report's BillNo holds the generated BER_ or PR_ number.
                DataTable dtReport = DB.GetData("select inv.POBillNo BillNo,ItemNumber,dr.ItemName,dr.Mfg,inv.Unit Size,inv.Batch,inv.Expiry,inv.PurchaseRate as 'PRate',convert(varchar(20),convert(money,isnull(inv.Discount,'0'))) Discount,inv.NetAmt,inv.QtyPurchase ReturnQty,inv.MRP,convert(float,inv.VAT) as 'VAT' from RX_InventoryMgmt inv left join RX_Drug dr on dr.RecordID =inv.DrugID where BillNo='" + BillNO + "'");
              
                if (dtReport.Rows.Count <= 0)
                {
                    return;
                }
                DataTable dtSupplier = DB.GetData("select * from rx_vendor where recordid='" + VendorID + "'");
                if (dtSupplier.Rows.Count <= 0)
                {
                    return;
                }
                double totalMRP = 0;
                double TotalNetAmt = 0;
                double NetAmt = 0;
                double TotalAmtZero = 0;
                double VatAmt = 0;
                double Vat = 0;

                double TotalAmt5P = 0;
                double VatAmt5 = 0;
                double Vat5 = 0;
                double NetAmt5 = 0;

                double TotalAmt12P = 0;
                double VatAmt12 = 0;
                double Vat12 = 0;
                double NetAmt12 = 0;

                //VAT 0% 5% 12.5%
                double ScAmt = 0;
                double Sc5 = 0;
                double ScAmt12 = 0;
               
                foreach (System.Data.DataRow rwRow in dtReport.Rows)
                {
                    try
                    {
                        if (rwRow["MRP"].ToString() != "" && ClsGeneral.IsNumeric(rwRow["MRP"].ToString()) && rwRow["ReturnQty"].ToString() != "" && ClsGeneral.IsNumeric(rwRow["ReturnQty"].ToString()))
                        {
                            // For example, MRP 12 and ReturnQty 2 add 24 to the MRP total; rows
                            // with a non-numeric MRP or quantity add nothing.
                            double iAmt = Convert.ToDouble(rwRow["MRP"].ToString()) * Convert.ToDouble(rwRow["ReturnQty"].ToString());
                            totalMRP += iAmt;
                        }
                    }
                    catch
                    {
                    }
                }

                // The tax split is computed only when VATMaster has at least one active row;
                // otherwise every tax parameter below is set blank.
                DataTable dtCountReport = DB.GetData("select * from VATMaster where isnull(Status,'0') = 1");
                if (dtCountReport.Rows.Count > 0)
                {
                    // Gives one row per VAT rate and SC pair, sorted by VAT, with summed purchase
                    // rate, MRP, VAT amount, net amount and SC amount.
                    DataTable dtPurchaseReport = DB.GetData("select SUM(CONVERT(money,PurchaseRate)) as 'PRate',SUM(CONVERT(money,MRP)) as 'MRP',SUM(CONVERT(money,vatamt)) as 'VATAmt', SUM(CONVERT(money,netamt)) as 'NetAmt',convert(float,VAT) as 'VAT',SC,SUM(CONVERT(money,SCAmt)) as 'SCAmt'from RX_InventoryMgmt where BillNo='" + BillNO.Trim() + "' group by CONVERT(float,VAT),SC order by VAT");
                    if (dtPurchaseReport.Rows.Count > 0)
                    {
                        for (int i = 0; i < dtPurchaseReport.Rows.Count; i++)
                        {
                            try
                            {
                                // Row 0 fills the first set: the VAT amount includes SCAmt, and
                                // the total is net plus that amount. For example, NetAmt 100,
                                // VATAmt 5 and SCAmt 0.5 give VatAmt 5.5 and TotalAmtZero 105.5.
                                if (i == 0)
                                {
                                    NetAmt = Convert.ToDouble(ClsGeneral.IsNumeric(dtPurchaseReport.Rows[i]["NetAmt"].ToString()) ? dtPurchaseReport.Rows[i]["NetAmt"].ToString() : "0");
                                    VatAmt = Convert.ToDouble(ClsGeneral.IsNumeric(dtPurchaseReport.Rows[i]["VATAmt"].ToString()) ? dtPurchaseReport.Rows[i]["VATAmt"].ToString() : "0");
                                    Vat = Convert.ToDouble(ClsGeneral.IsNumeric(dtPurchaseReport.Rows[i]["Vat"].ToString()) ? dtPurchaseReport.Rows[i]["Vat"].ToString() : "0");
                                    ScAmt = Convert.ToDouble(ClsGeneral.IsNumeric(dtPurchaseReport.Rows[i]["SCAmt"].ToString()) ? dtPurchaseReport.Rows[i]["SCAmt"].ToString() : "0");
                                    VatAmt = VatAmt + ScAmt;
                                    TotalAmtZero = NetAmt + VatAmt;
                                }

                                // Row 1 fills the second set the same way. With VAT rates 0 and 5
                                // in the bill, the 0 group lands in the first set and the 5 group
                                // here.
                                if (i == 1)
                                {
                                    NetAmt5 = Convert.ToDouble(ClsGeneral.IsNumeric(dtPurchaseReport.Rows[i]["NetAmt"].ToString()) ? dtPurchaseReport.Rows[i]["NetAmt"].ToString() : "0");
                                    VatAmt5 = Convert.ToDouble(ClsGeneral.IsNumeric(dtPurchaseReport.Rows[i]["VATAmt"].ToString()) ? dtPurchaseReport.Rows[i]["VATAmt"].ToString() : "0");
                                    Vat5 = Convert.ToDouble(ClsGeneral.IsNumeric(dtPurchaseReport.Rows[i]["Vat"].ToString()) ? dtPurchaseReport.Rows[i]["Vat"].ToString() : "0");
                                    Sc5 = Convert.ToDouble(ClsGeneral.IsNumeric(dtPurchaseReport.Rows[i]["SCAmt"].ToString()) ? dtPurchaseReport.Rows[i]["SCAmt"].ToString() : "0");
                                    VatAmt5 = VatAmt5 + Sc5;
                                    TotalAmt5P = NetAmt5 + VatAmt5;
                                }

                                // Row 2 fills the third set; groups after the third are not shown.
                                if (i == 2)
                                {
                                    NetAmt12 = Convert.ToDouble(ClsGeneral.IsNumeric(dtPurchaseReport.Rows[i]["NetAmt"].ToString()) ? dtPurchaseReport.Rows[i]["NetAmt"].ToString() : "0");
                                    VatAmt12 = Convert.ToDouble(ClsGeneral.IsNumeric(dtPurchaseReport.Rows[i]["VATAmt"].ToString()) ? dtPurchaseReport.Rows[i]["VATAmt"].ToString() : "0");
                                    Vat12 = Convert.ToDouble(ClsGeneral.IsNumeric(dtPurchaseReport.Rows[i]["Vat"].ToString()) ? dtPurchaseReport.Rows[i]["Vat"].ToString() : "0");
                                    ScAmt12 = Convert.ToDouble(ClsGeneral.IsNumeric(dtPurchaseReport.Rows[i]["SCAmt"].ToString()) ? dtPurchaseReport.Rows[i]["SCAmt"].ToString() : "0");
                                    VatAmt12 = VatAmt12 + ScAmt12;
                                    TotalAmt12P = NetAmt12 + VatAmt12;
                                }
                            }
                            catch
                            { }
                        }
                    }
                }

                foreach (System.Data.DataRow rwRow in dtReport.Rows)
                {
                   try
                    {
                        // Rows with a zero or non-numeric NetAmt are left out of the net total.
                        if (!ClsGeneral.IsNonZeroNumeric(rwRow["NetAmt"].ToString().Trim()))
                        {
                            continue;
                        }
                        TotalNetAmt += Convert.ToDouble(rwRow["NetAmt"].ToString().Trim());
                    }
                    catch { }
                }

                ReturnBillStatement objStatement = new ReturnBillStatement();
                ReturnStatementDS objStatementDS = new ReturnStatementDS();

                Reportview rd = new Reportview();
                ReportDocument doc = new ReportDocument();


                rd.Rpt.DataContext = objStatement;
                // The statement layout is loaded from two folders above the application base
                // directory, like the expired-item report.
                doc.Load(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../ReturnBillStatement.rpt"));
                doc.SetDataSource(dtReport);
                doc.SetParameterValue("SupplierName", dtSupplier.Rows[0]["VendorName"].ToString().Trim());
                doc.SetParameterValue("SupplierAddress", dtSupplier.Rows[0]["Address"].ToString().Trim());
                doc.SetParameterValue("SupplierPhone", dtSupplier.Rows[0]["Telephone"].ToString().Trim());
                doc.SetParameterValue("Phname", GlobalData.GlobalVariables.PhStoreName);
                doc.SetParameterValue("PhUnit", GlobalData.GlobalVariables.PhUnitLocation);
                doc.SetParameterValue("PhAddress", GlobalData.GlobalVariables.PhAddress);
                doc.SetParameterValue("PhCity", GlobalData.GlobalVariables.PhCity);
                doc.SetParameterValue("PhPhone", GlobalData.GlobalVariables.PhTelephone);
                doc.SetParameterValue("NetAmount", "Total Amount : " + string.Format("{0:0.00}", Convert.ToDouble(TotalNetAmt)));
                doc.SetParameterValue("TotalMRP", "Total MRP : " + string.Format("{0:0.00}", Convert.ToDouble(totalMRP)));
                


                // The title depends on the first row's BillNo, which is the POBillNo: containing
                // "BER" gives the expired/breakage title, and anything else gives the purchase
                // return title.
                if (dtReport.Rows[0]["BillNo"].ToString().Trim().Contains("BER"))
                    doc.SetParameterValue("ReturnType", "Expired/Breakage Item Return".ToUpper());
                else
                    doc.SetParameterValue("ReturnType", "Purchase Item Return".ToUpper());


                // A set is filled only when its amount is non-zero. The first set keys on VatAmt
                // (VAT plus SC), the others on their VAT rate, so a first group with no VAT and no
                // SC is left blank.
                if (VatAmt != 0)
                {
                    doc.SetParameterValue("TotalAmtZero", string.Format("{0:0.00}", Convert.ToDouble(TotalAmtZero)));
                    doc.SetParameterValue("VATTotal", string.Format("{0:0.00}", Convert.ToDouble(VatAmt)));
                    doc.SetParameterValue("VAT", string.Format("{0:0.00}", Convert.ToDouble(Vat)));
                    doc.SetParameterValue("NetAmt", string.Format("{0:0.00}", Convert.ToDouble(NetAmt)));
                }
                else
                {
                    doc.SetParameterValue("TotalAmtZero", "");
                    doc.SetParameterValue("VATTotal", "");
                    doc.SetParameterValue("VAT", "");
                    doc.SetParameterValue("NetAmt", "");
                }

                if (Vat5 != 0)
                {
                    doc.SetParameterValue("VAT5", string.Format("{0:0.00}", Convert.ToDouble(Vat5)));
                    doc.SetParameterValue("TotalAmt5P", string.Format("{0:0.00}", Convert.ToDouble(TotalAmt5P)));
                    doc.SetParameterValue("NetAmt5", string.Format("{0:0.00}", Convert.ToDouble(NetAmt5)));
                    doc.SetParameterValue("VAatAmt5Total", string.Format("{0:0.00}", Convert.ToDouble(VatAmt5)));
                }
                else
                {
                    doc.SetParameterValue("VAT5", "");
                    doc.SetParameterValue("TotalAmt5P", "");
                    doc.SetParameterValue("NetAmt5", "");
                    doc.SetParameterValue("VAatAmt5Total", "");
                }

                if (Vat12 != 0)
                {
                    doc.SetParameterValue("Vat12", string.Format("{0:0.00}", Convert.ToDouble(Vat12)));
                    doc.SetParameterValue("TotalAmt12P", string.Format("{0:0.00}", Convert.ToDouble(TotalAmt12P)));
                    doc.SetParameterValue("NetAmt12", string.Format("{0:0.00}", Convert.ToDouble(NetAmt12)));
                    doc.SetParameterValue("VatAmt12", string.Format("{0:0.00}", Convert.ToDouble(VatAmt12)));

                }
                else
                {
                    doc.SetParameterValue("Vat12", "");
                    doc.SetParameterValue("TotalAmt12P", "");
                    doc.SetParameterValue("NetAmt12", "");
                    doc.SetParameterValue("VatAmt12", "");
                }

                rd.Rpt.DataContext = doc;
                // Printing follows PrintReport: an empty type prints and any other type shows the
                // preview. PrinterName is shared, so a printer chosen in either method is reused
                // here without a dialog.
                if (type == "")
                {
                    int Copies = 0;
                    int FromPageNo = 0;
                    int ToPageNo = 0;
                    if (PrinterName == "")
                    {
                        PrintDocument pd = new PrintDocument();

                        System.Windows.Forms.PrintDialog printDlg = new System.Windows.Forms.PrintDialog();
                        printDlg.Document = pd;

                        System.Windows.Forms.DialogResult result = printDlg.ShowDialog();
                        if (result == System.Windows.Forms.DialogResult.OK)
                        {
                            PrinterName = pd.PrinterSettings.PrinterName;
                            try
                            {
                                if (PrinterName != "")
                                {
                                    Copies = pd.PrinterSettings.Copies;
                                    FromPageNo = pd.PrinterSettings.FromPage;
                                    ToPageNo = pd.PrinterSettings.ToPage;
                                    doc.PrintOptions.PrinterName = PrinterName;
                                    doc.PrintToPrinter(Copies, false, FromPageNo, ToPageNo);
                                }
                            }
                            catch { }
                        }
                    }
                    else
                    {
                        try
                        {
                            if (PrinterName != "")
                            {
                                doc.PrintOptions.PrinterName = PrinterName;
                                doc.PrintToPrinter(Copies, false, FromPageNo, ToPageNo);
                            }
                        }
                        catch { }

                    } 
                }
                else
                {
                    rd.Show();
                }
            }
            catch (Exception ex)
            {
                Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("ModifyExpiredItemReport", "PrintReport", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Enter while the ReturnQty column is current puts the selected row into edit mode so the
        /// quantity can be typed.
        /// </summary>
        private void dgvReadyToReturn_KeyPress(object sender, KeyEventArgs e)
        {
            try
            {

                if (e.Key == Key.Return)
                {
                    if (dgvReadyToReturn.SelectedIndex > -1)
                    {
                        if (dgvReadyToReturn.CurrentColumn.FieldName.ToLower().Trim() == "ReturnQty".ToLower())
                        {
                            dgvReadyToReturn.CurrentItem = dgvReadyToReturn.Items[dgvReadyToReturn.SelectedIndex];
                            DataRow dr = dgvReadyToReturn.GetContainerFromItem(dgvReadyToReturn.CurrentItem) as DataRow;
                            if (dr != null)
                            {
                                if (dr.Cells["ReturnQty"].Content != null)
                                {
                                    if (!ClsGeneral.IsNumeric(dr.Cells["ReturnQty"].Content.ToString().Trim()) && dr.Cells["ReturnQty"].Content.ToString().Trim() != "0")
                                    {
                                        Validation.v.MsgBox("Invalid Qty....");
                                        dgvReadyToReturn.BeginEdit(true);
                                    }
                                }
                                dgvReadyToReturn.BeginEdit(true);
                            }
                        }
                    }
                }
            }
            catch { }
        }
        #endregion
        /// <summary>
        /// Loads the candidate batch list for the auto-create tab.
        /// </summary>
        private void btnAutoGenerate_Click(object sender, RoutedEventArgs e)
        {
            GetAutoCreateData();
        }

        /// <summary>
        /// Lists drug batches that still hold at least one full pack and are not already queued,
        /// for the auto-create tab. Stock per batch is total QtyIn minus QtyOut over rows whose
        /// Expiry has five characters (MM/YY), and each batch's expiry is the latest one recorded
        /// outside PR and SR rows. With return type index 0, only batches expiring on or before the
        /// first day of the chosen month are kept; other indexes list every batch. Optional
        /// supplier and manufacturer filters narrow the drugs.
        /// </summary>
        private void GetAutoCreateData()
        {
            try
            {
                string AccessChecking = ClsGeneral.GetUserRights("74");

                if (AccessChecking != "FullAccess" && AccessChecking != "ReadOnly")
                {
                    Validation.v.MsgBox("You are not Authorized. \n\r Please contact your Administrator...");
                    txtAutoSupplier.TextBox1.Focus();
                    txtAutoSupplier.TextBox1.SelectAll();
                    return;
                }
                string str = "";
                string Dateval = "";
                string Subquery = "";

                // The cutoff is the first of the month picked in dtpTo; for example, any day in
                // month 3 gives "01/3/" followed by the year. dtpTo must hold a date, or .Value
                // throws.
                Dateval = "01/" + dtpTo.SelectedDate.Value.Month + "/" + dtpTo.SelectedDate.Value.Year;
                if (txtAutoSupplier.TextBox1.Text.Trim() != "" && txtAutoSupplier.TextBox1.Tag.ToString().Trim() != "" && txtAutoSupplier.TextBox1.Tag.ToString().Trim() !="0")
                {
                    // The supplier filter keeps drugs whose manufacturer is linked to the vendor
                    // in Rx_VendorMfg.
                    Subquery += " and drugid in (select ItemNumber from RX_Drug where mfgid in ( select MfgID from Rx_VendorMfg where vendorId='"+txtAutoSupplier.TextBox1.Tag.ToString().Trim()+"' )) ";
                }
                if (txtAutoMfg.TextBox1.Text.Trim() != "" && txtAutoMfg.TextBox1.Tag.ToString().Trim() != "" && txtAutoMfg.TextBox1.Tag.ToString().Trim() !="0")
                {
                    // The manufacturer filter is added with "and", so both filters can apply
                    // together.
                    Subquery += " and drugid in (select ItemNumber from rx_drug where MfgID='"+txtAutoMfg.TextBox1.Tag.ToString().Trim()+"') ";
                }

                // Index 1 also disables dtpTo in cmbReturnType_SelectedIndexChanged, which matches
                // the branch below that ignores the date.
                if (cmbReturnType.SelectedIndex == 0)
                {
                    if (Dateval != "")
                    {
                        // STUFF(Expiry,1,0,'01/') puts "01/" in front so an MM/YY expiry converts
                        // as a date. The ratio QOH / Size ≥ 1 requires at least one whole pack;
                        // for example, 25 units of size 10 qualify and 5 do not.
                        str = "select * from (select ROW_NUMBER() over (order by dr.ItemName) as 'SNo',dr.ItemNumber,dr.ItemName,dr.Mfg,dr.Size,expGroup.Batch,(select top 1 Expiry from RX_InventoryMgmt where Batch=expGroup.Batch and DrugID=expGroup.DrugID and tType not in ('PR','SR') and isnull(Expiry,'')!='' order by convert(datetime,STUFF(Expiry,1,0,'01/')) desc) as 'Expiry',expGroup.QOH from ( select DrugID,Batch,Isnull(sum(convert(MONEY,isnull(QtyIn,0)))-sum(convert(MONEY,isnull(QtyOut,0))),0) as 'QOH' from RX_InventoryMgmt   where LEN(expiry)=5 " + Subquery + " group by DrugID,Batch)expGroup left join RX_Drug dr on dr.ItemNumber=expGroup.DrugID where CONVERT(money,ISNULL(expgroup.QOH,'0'))>0  and (CONVERT(money,ISNULL(expgroup.QOH,'0'))/CONVERT(money,ISNULL(dr.Size,'0')))>=1   and dr.ItemNumber not in (select ItemNo from ExpiriedItemQ) )aaaa  where (convert(varchar(20),convert(datetime,STUFF(aaaa.Expiry,1,0,'01/')),101) <= CONVERT(datetime,'" + Dateval + "')) order by ItemName";
                    }
                }
                else
                {
                    str = "select ROW_NUMBER() over (order by dr.ItemName) as 'SNo',dr.ItemNumber,dr.ItemName,dr.Mfg,dr.Size,expGroup.Batch,(select top 1 Expiry from RX_InventoryMgmt where Batch=expGroup.Batch and DrugID=expGroup.DrugID and tType not in ('PR','SR') and isnull(Expiry,'')!='' order by convert(datetime,STUFF(Expiry,1,0,'01/')) desc) as 'Expiry',expGroup.QOH from ( select DrugID,Batch,Isnull(sum(convert(MONEY,isnull(QtyIn,0)))-sum(convert(MONEY,isnull(QtyOut,0))),0) as 'QOH' from RX_InventoryMgmt   where LEN(expiry)=5 " + Subquery + " group by DrugID,Batch)expGroup left join RX_Drug dr on dr.ItemNumber=expGroup.DrugID where CONVERT(money,ISNULL(expgroup.QOH,'0'))>0  and (CONVERT(money,ISNULL(expgroup.QOH,'0'))/CONVERT(money,ISNULL(dr.Size,'0')))>=1   and dr.ItemNumber not in (select ItemNo from ExpiriedItemQ) order by dr.ItemName";
                }

                DataTable dtExpiredQReport = DB.GetData(str);
                if (dtExpiredQReport.Rows.Count > 0)
                {
                    dgvAutoCreate.ItemsSource = ClsGeneral.modifyTable(dtExpiredQReport, false).DefaultView;
                    dgvAutoCreateWidthSetting();
                }
                else
                {
                    Validation.v.MsgBox("No Record Found...");
                    dgvAutoCreate.ItemsSource = "";
                }
                dtpTo.Focus();
            }
            catch (Exception ex)
            {
                dtpTo.Focus();
                Errorlog.WriteError("ExpiredItemReport", "btnGenerate_Click", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
            finally
            {
                dtpTo.Focus();
            }

        }
        /// <summary>
        /// Labels the auto-create grid, resets DoRow3's counters, and queues one DoRow3 call per
        /// item at ApplicationIdle priority, once the rows have containers.
        /// </summary>
        private void dgvAutoCreateWidthSetting()
        {
            try
            {
                dgvAutoCreate.Columns["Select"].Title = "";
                dgvAutoCreate.Columns["SNo"].Title = "";
                dgvAutoCreate.Columns["ItemNumber"].Title = "ItemNo";
                dgvAutoCreate.Columns["Mfg"].Title = "Company";
                ClsGeneral.gridsetting(dgvAutoCreate, "QOH,Size,Expiry", "SNo,Select");
                unit = 0;
                QOH = 0;
                count = 0;
                foreach (object item in dgvAutoCreate.Items)
                {
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action<object>(DoRow3), item);
                }

            }
            catch (Exception ex)
            {
                Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("ExpiredItemReport", "dgvWidthSetting", ex.Message, ex.StackTrace);
            }
        }
        /// <summary>
        /// Converts a row's QOH from units to whole packs and renumbers SNo in processing order.
        /// Size and QOH fall back to 1 when missing or zero, and the result is clamped to at least
        /// 1 and formatted with no decimals. For example, QOH 27 and Size 10 give 2.7, shown as
        /// "3", while 5 units of size 10 give 0.5, shown as "1". Rows without a container are
        /// skipped and do not advance the count.
        /// </summary>
        private void DoRow3(object item)
        {
            DataRow row = dgvAutoCreate.GetContainerFromItem(item) as DataRow;
            if (row != null)
            {
                count++;
                unit = 0;
                QOH = 0;
                try
                {
                    if (ClsGeneral.IsNonZeroNumeric(row.Cells["Size"].Content.ToString().Trim()))
                        unit = Convert.ToDouble(row.Cells["Size"].Content.ToString().Trim());
                    else
                        unit = 1;

                    if (ClsGeneral.IsNonZeroNumeric(row.Cells["QOH"].Content.ToString().Trim()))
                        QOH = Convert.ToDouble(row.Cells["QOH"].Content.ToString().Trim());
                    else
                        QOH = 1;

                    QOH = QOH / unit;
                    if (QOH <= 1)
                        QOH = 1;

                    if (QOH == 1)
                        QOH = 1;
                }
                catch
                {
                    QOH = 1;
                }
                row.Cells["QOH"].Content = string.Format("{0:0}", Convert.ToDouble(QOH));

                // A second guard keeps the shown QOH at 1 or more after formatting.
                if (ClsGeneral.IsNumeric(row.Cells["QOH"].Content.ToString().Trim()))
                {
                    if (Convert.ToDouble(row.Cells["QOH"].Content.ToString().Trim()) <= 0)
                        row.Cells["QOH"].Content = "1";
                }

                // SNo follows the order the dispatcher ran the calls, not the query's numbering.
                row.Cells["SNo"].Content = count.ToString().Trim();
            }
        }

        /// <summary>
        /// Ticks Select on every realized auto-create row.
        /// </summary>
        private void btnAutoGenerateSelectAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (object item in dgvAutoCreate.Items)
                {
                    DataRow row = dgvAutoCreate.GetContainerFromItem(item) as DataRow;
                    if (row != null)
                    {
                        row.Cells["Select"].Content = Convert.ToBoolean("True");
                    }
                }
            }
            catch (Exception ex)
            {
                Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("ExpiredItemReport", "btnSelectAll_Click", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Clears Select on every realized auto-create row.
        /// </summary>
        private void btnAutoGenerateUnselectAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (object item in dgvAutoCreate.Items)
                {
                    DataRow row = dgvAutoCreate.GetContainerFromItem(item) as DataRow;
                    if (row != null)
                    {
                        row.Cells["Select"].Content = Convert.ToBoolean("False");
                    }
                }
            }
            catch (Exception ex)
            {
                Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("ExpiredItemReport", "btnUnselect_Click", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Moves quantities entered in the expired-queue grid back into the queue with a supplier.
        /// Each row with a numeric ReturnQty is processed, whatever its Select cell holds. Rates
        /// come from the row and default to 1, NetAmt is ReturnQty × purchase rate, and the item's
        /// IsManual 2 queue row is updated, or a new row inserted, with IsManual 0, which moves it
        /// to the ready-to-return view. Requires rights code "74" and a supplier chosen in
        /// txtExpiredQSupplier.
        /// </summary>
        private void btnSendToReturnQFromExpired()
        {
            try
            {
                string AccessChecking = ClsGeneral.GetUserRights("74");

                if (AccessChecking != "FullAccess" && AccessChecking != "ReadOnly")
                {
                    Validation.v.MsgBox("You are not Authorized. \n\r Please contact your Administrator...");
                    txtExpiredQSupplier.TextBox1.Focus();
                    txtExpiredQSupplier.TextBox1.SelectAll();
                    return;
                }

                if (dgvExpiredQ.Items.Count <= 0)
                {
                    Validation.v.MsgBox("No Record Found....");
                    txtExpiredQSupplier.TextBox1.Focus();
                    txtExpiredQSupplier.TextBox1.SelectAll();
                    return;
                }

                if (txtExpiredQSupplier.TextBox1.Text.Trim() == "" || txtExpiredQSupplier.TextBox1.Tag.ToString().Trim() == "" || txtExpiredQSupplier.TextBox1.Tag.ToString().Trim() == "0")
                {
                    Validation.v.MsgBox("Invalid supplier....");
                    txtExpiredQSupplier.TextBox1.Focus();
                    txtExpiredQSupplier.TextBox1.SelectAll(); 
                    return;
                }
                int count = 0;
                DataTable dtExpiredQ;
                string iSupplierID = "0";
                string iBillNo = "";
                // The bill type comes from the return type combo text: exactly "Purchase Item"
                // gives PR, and anything else gives BER.
                if (iBillNo.Trim() == "")
                {
                    if (cmbReturnType.Text.Trim() == "Purchase Item".Trim())
                    {
                        iBillNo = "PR";
                    }
                    else
                    {
                        iBillNo = "BER";
                    }
                }
                // The supplier was already checked above; quotes are stripped before it goes into
                // the SQL text.
                if (txtExpiredQSupplier.TextBox1.Text.Trim() != "" && txtExpiredQSupplier.TextBox1.Tag.ToString().Trim() != "" && txtExpiredQSupplier.TextBox1.Tag.ToString().Trim() != "0")
                    iSupplierID = txtExpiredQSupplier.TextBox1.Tag.ToString().Replace("'", "").Trim();
                double TotalAmt = 0;
                double TotalQty = 0;

                double VatPer = 0;
                double TotalAmtZRP = 0;
                double ScAmt = 0;
                foreach (object item in dgvExpiredQ.Items)
                {
                    DataRow row = dgvExpiredQ.GetContainerFromItem(item) as DataRow;
                    if (row != null)
                    {
                        try
                        {
                            // Rows with an empty or non-numeric ReturnQty are skipped;
                            // btnAdd_Click is what fills this cell.
                            if (row.Cells["ReturnQty"].Content.ToString() == "" || !ClsGeneral.IsNumeric(row.Cells["ReturnQty"].Content.ToString()))
                            {
                                continue;
                            }

                            // Looks up the drug by RecordID using the row's ItemNumber; Pack,
                            // Size, VAT and discount come from here.
                            DataTable dtGetData = DB.GetData(@"select dr.recordid as 'DrugID',mu.Description as 'Unit',iTy.Description as 'ItemType', iCa.Description as 'Category',dr.* from rx_drug dr 
            left outer join rx_master mu on mu.recordid=dr.unit 
            left outer join rx_master iTy on iTy.recordid=dr.itemtype 
            left outer join rx_master iCa on iCa.recordid=dr.itemcategory 
            where dr.recordid='" + row.Cells["ItemNumber"].Content.ToString().Trim() + "'");


                            Pack = 0;
                            ItemSize = 0;

                            // Each value falls back to 1 when missing or zero, so an item with no
                            // purchase rate is valued at 1 per pack.
                            if (ClsGeneral.IsNonZeroNumeric(dtGetData.Rows[0]["Pack"].ToString().Trim()))
                                Pack = Convert.ToDouble(dtGetData.Rows[0]["Pack"].ToString().Trim());
                            else
                                Pack = 1;

                            if (ClsGeneral.IsNonZeroNumeric(dtGetData.Rows[0]["Size"].ToString().Trim()))
                                ItemSize = Convert.ToDouble(dtGetData.Rows[0]["Size"].ToString().Trim());
                            else
                                ItemSize = 1;

                            if (ClsGeneral.IsNonZeroNumeric(row.Cells["PurchaseRate"].Content.ToString().Trim()))
                                Prate = Convert.ToDouble(row.Cells["PurchaseRate"].Content.ToString().Trim());
                            else
                                Prate = 1;

                            if (ClsGeneral.IsNonZeroNumeric(row.Cells["MRP"].Content.ToString().Trim()))
                                MRP = Convert.ToDouble(row.Cells["MRP"].Content.ToString().Trim());
                            else
                                MRP = 1;
                            if (ClsGeneral.IsNonZeroNumeric(dtGetData.Rows[0]["VAT"].ToString().Trim()))
                                VatPer = Convert.ToDouble(dtGetData.Rows[0]["VAT"].ToString().Trim());
                            else
                                VatPer = 1;

                            if (ClsGeneral.IsNonZeroNumeric(dtGetData.Rows[0]["discount"].ToString().Trim()))
                                TotalAmtZRP = Convert.ToDouble(dtGetData.Rows[0]["discount"].ToString().Trim());
                            else
                                TotalAmtZRP = 1;


                            // ReturnQty is the pack count entered for the row; quotes are removed
                            // before conversion.
                            TotalQty = Convert.ToDouble(row.Cells["ReturnQty"].Content.ToString().Replace("'", "").Trim());

                            try
                            {
                                DataTable dtPs = DB.GetData("select ISNULL(PAdditionalTax,'0') as 'Psc' from additionaltax order by recordid desc");
                                if (dtPs.Rows.Count > 0)
                                {
                                    ScAmt = ClsGeneral.IsNumeric(dtPs.Rows[0]["Psc"].ToString()) ? Convert.ToDouble(dtPs.Rows[0]["Psc"].ToString()) : 0;
                                }
                            }
                            catch 
                            {

                            }

                            
                            try
                            {
                                // NetAmt is packs × purchase rate; for example, 4 packs at 25
                                // store NetAmt 100. Of the values computed in this block, the
                                // statements below write only TotalAmt, as NetAmt.
                                TotalAmt = TotalQty * Prate;
                                if (VatPer != 0)
                                {
                                    VatPer = (TotalAmt * VatPer) / 100;

                                    if (ScAmt != 0)
                                    {
                                        TotalAmtZRP = (VatPer * ScAmt) / 100;
                                    }
                                }

                                TotalQty = TotalQty * ItemSize;

                            }
                            catch
                            {
                                TotalAmt = 0;
                                TotalAmtZRP = 0;
                            }

                   
         
                            // An existing IsManual 2 row for the item is reused, so the item is
                            // not queued twice; only the first match is updated.
                            dtExpiredQ = DB.GetData("select RecordID from ExpiriedItemQ where ItemNo='" + row.Cells["ItemNumber"].Content.ToString().Replace("'", "").Trim() + "' and isnull(IsManual,'0') = 2");
                            if (dtExpiredQ.Rows.Count > 0)
                            {
                                // The update sets IsManual to 0, the chosen vendor, and the row's
                                // batch, expiry, QOH, rates and quantity.
                                DB.GetData("update ExpiriedItemQ set MRP = " + MRP + ",Unit = " + ItemSize + ",PurchaseRate = " + Prate + ",NetAmt = " + TotalAmt + ",VendorID='" + iSupplierID + "',Batch='" + row.Cells["Batch"].Content.ToString().Replace("'", "").Trim() + "', Expiry='" + row.Cells["Expiry"].Content.ToString().Replace("'", "").Trim() + "', QOH='" + row.Cells["QOH"].Content.ToString().Replace("'", "").Trim() + "', CreatedDate=getdate(),IsManual= '0',ReturnQty = '" + row.Cells["ReturnQty"].Content.ToString().Replace("'", "").Trim() + "',CreatedBy='" + GlobalData.GlobalVariables.RPHRecordID.Replace("'", "").Trim() + "' where RecordID='" + dtExpiredQ.Rows[0]["RecordID"].ToString().Replace("'", "").Trim() + "'");
                            }
                            else
                            {
                                // Without an auto-created row, a new IsManual 0 queue row is
                                // inserted with the same values and the bill type.
                                DB.GetData("insert into ExpiriedItemQ(BillNo,VendorID,ItemNo,Batch,Expiry,QOH,CreatedDate,CreatedBy,IsManual,ReturnQty,NetAmt,PurchaseRate,MRP,Unit) values('" + iBillNo + "','" + iSupplierID + "','" + row.Cells["ItemNumber"].Content.ToString().Replace("'", "").Trim() + "','" + row.Cells["Batch"].Content.ToString().Replace("'", "").Trim() + "','" + row.Cells["Expiry"].Content.ToString().Replace("'", "").Trim() + "','" + row.Cells["QOH"].Content.ToString().Replace("'", "").Trim() + "',getdate(),'" + GlobalData.GlobalVariables.RPHRecordID.Replace("'", "").Trim() + "','0','" + row.Cells["ReturnQty"].Content.ToString().Replace("'", "").Trim() + "'," + TotalAmt + "," + Prate + ",'" + MRP + "','" + ItemSize + "')");
                            }

                            // count includes only rows written without an exception; failed rows
                            // are skipped silently.
                            count++;
                        }
                        catch
                        {
                            continue;
                        }

                    }
                }


             
                // When at least one row was written, the expired-queue list is reloaded; the
                // updated rows no longer have IsManual 2, so they leave it.
                if (count != 0)
                {
                    Validation.v.MsgBox(count.ToString().Trim() + " Items sent to Ready To Return Q successfully....");
                    iBillNo = "";
                    getDataFromExpiredQ();
                }
                else
                {
                    Validation.v.MsgBox("No Record Selected....");
                }
            }
            catch (Exception ex)
            {
                Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("ExpiredItemReport", "btnSend_Click", ex.Message, ex.StackTrace);
            }
            finally
            {
                txtExpiredQSupplier.TextBox1.Focus();
                txtExpiredQSupplier.TextBox1.SelectAll();
            }
        }
        /// <summary>
        /// Queues the ticked auto-create rows. Each becomes an ExpiriedItemQ row with vendor "0",
        /// IsManual 2 and the bill type from the return type combo, carrying the batch, expiry and
        /// the pack QOH shown by DoRow3. When at least one row was written, the auto-create grid is
        /// printed through PrintReport. Requires rights code "75".
        /// </summary>
        private void btnSendToReturnQ_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string AccessChecking = ClsGeneral.GetUserRights("75");

                if (AccessChecking != "FullAccess" && AccessChecking != "ReadOnly")
                {
                    Validation.v.MsgBox("You are not Authorized. \n\r Please contact your Administrator...");
                    txtAutoSupplier.TextBox1.Focus();
                    txtAutoSupplier.TextBox1.SelectAll();
                    return;
                }

                if (dgvAutoCreate.Items.Count <= 0)
                {
                    Validation.v.MsgBox("No Record Found....");
                    dtpTo.Focus();
                    return;
                }
                int count = 0;
                string iSupplierID = "0";
                string iBillNo = "";
                if (iBillNo.Trim() == "")
                {
                    if (cmbReturnType.Text.Trim() == "Purchase Item".Trim())
                    {
                        iBillNo = "PR";
                    }
                    else
                    {
                        iBillNo = "BER";
                    }
                }
                
                    // Auto-queued rows get no supplier here; the expired-queue tab assigns one
                    // later.
                    iSupplierID = "0";

                foreach (object item in dgvAutoCreate.Items)
                {
                    DataRow row = dgvAutoCreate.GetContainerFromItem(item) as DataRow;
                    if (row != null)
                    {
                        try
                        {
                            // Insert errors for a row are swallowed, and the row is not counted.
                            if (Convert.ToBoolean(row.Cells["Select"].Content))
                            {
                                    DB.GetData("insert into ExpiriedItemQ(BillNo,VendorID,ItemNo,Batch,Expiry,QOH,CreatedDate,CreatedBy,IsManual) values('" + iBillNo + "','" + iSupplierID + "','" + row.Cells["ItemNumber"].Content.ToString().Replace("'", "").Trim() + "','" + row.Cells["Batch"].Content.ToString().Replace("'", "").Trim() + "','" + row.Cells["Expiry"].Content.ToString().Replace("'", "").Trim() + "','" + row.Cells["QOH"].Content.ToString().Replace("'", "").Trim() + "',getdate(),'" + GlobalData.GlobalVariables.RPHRecordID.Replace("'", "").Trim() + "','2')");
                                count++;
                            }
                        }
                        catch
                        {
                            continue;
                        }

                    }
                }
                if (count != 0)
                {
                    PrintReport("", dgvAutoCreate);
                }
                else
                {
                    Validation.v.MsgBox("No Record Selected....");
                }
            }
            catch (Exception ex)
            {
                Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("ExpiredItemReport", "btnSend_Click", ex.Message, ex.StackTrace);
            }
            finally
            {
                dtpTo.Focus();
            }
        }

        /// <summary>
        /// Clicking a row flips its Select tick while other rows keep theirs, unlike the manual and
        /// expired-queue grids.
        /// </summary>
        private void dgvAutoCreate_CellClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvAutoCreate.SelectedIndex > -1)
                {
                    dgvAutoCreate.CurrentItem = dgvAutoCreate.Items[dgvAutoCreate.SelectedIndex];
                    DataRow row = dgvAutoCreate.GetContainerFromItem(dgvAutoCreate.CurrentItem) as DataRow;
                    if (row != null)
                    {
                        row.Cells["Select"].Content = !Convert.ToBoolean(row.Cells["Select"].Content);
                    }
                }
            }
            catch
            { 
                btnAutoGenerate.Focus();
            }
        }

        #region "INITIALIZE"

        /// <summary>
        /// Resets the manual-entry grid to an empty table that keeps its columns. The where 1=2
        /// condition returns no rows but keeps the select list's schema, including the constant
        /// Recordid, Updated and QtyAdded columns that the save and edit logic uses.
        /// </summary>
        private void InitializeInv()
        {
            try
            {
                dtInventory = new DataTable();
                dtInventory = DB.GetData("select '0' as 'Recordid','0' as 'Updated',inv.DrugID,dr.ItemName,isnull(Batch,'0') as 'Batch', inv.Expiry as 'Expiry',inv.Unit as 'Unit',inv.Ptrate as 'Ptrate',isnull(inv.QtyIn,'0') as 'Qty', isnull(inv.QtyOut,'0') as 'TotalQty',isnull(inv.MRP,'0.00') as 'MRP', isnull(inv.PurchaseRate,'0.00') as 'PurchaseRate', isnull(inv.VAT,'0.00') as 'VAT',isnull(inv.NetAmt,'0.00') as 'NetAmt',VendorId,'' as 'Supplier','0' as 'QtyAdded' from RX_InventoryMgmt inv  left join rx_drug dr on dr.recordid=inv.drugid where 1=2");
                dgvRecords.ItemsSource = ClsGeneral.modifyTable(dtInventory, false).DefaultView;
                dgvWidthSetting();
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryReturn", "InitializeInv", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        #endregion

        #region "ADD ITEM TO DATAGRID"

        /// <summary>
        /// Hides the internal columns of the manual grid and sets titles. It also calls
        /// ResetItemInsertField, so every rebinding of dgvRecords clears the entry fields and
        /// supplier.
        /// </summary>
        private void dgvWidthSetting()
        {
            try
            {
                dgvRecords.Columns["Recordid"].Visible = false;
                dgvRecords.Columns["Updated"].Visible = false;
                dgvRecords.Columns["DrugID"].Visible = false;
                dgvRecords.Columns["Unit"].Visible = false;
                dgvRecords.Columns["Ptrate"].Visible = false;
                dgvRecords.Columns["TotalQty"].Visible = false;
                dgvRecords.Columns["VAT"].Visible = false;
                dgvRecords.Columns["MRP"].Visible = false;
                // QtyAdded and VendorId are checked for null before hiding, unlike the columns
                // above.
                if (dgvRecords.Columns["QtyAdded"] != null)
                    dgvRecords.Columns["QtyAdded"].Visible = false;

                if (dgvRecords.Columns["VendorId"] != null)
                    dgvRecords.Columns["VendorId"].Visible = false;
                dgvRecords.Columns["Select"].Title = "";
                dgvRecords.Columns["PurchaseRate"].Title = "Pur.Rate";
                ClsGeneral.gridsetting(dgvRecords, "Qty,FQty,MRP,PurchaseRate,Discount,VAT,NetAmt,DiscountAmt", "Select");
                ResetItemInsertField();
            }
            catch (Exception ex)
            {
                Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("InventoryReturn", "dgvWidthSetting", ex.Message, ex.StackTrace);
            }
        }
        /// <summary>
        /// When EditReturnBillID is set, loads that bill's inventory rows into the manual grid with
        /// their real RecordIDs, so saving updates those rows instead of queueing new ones. The
        /// supplier box is filled from the first row of the bill.
        /// </summary>
        private void LoadEditModeData()
        {
            try
            {
                if (EditReturnBillID.Trim() != "")
                {
                    dtInventory = DB.GetData("select inv.Recordid as 'RecordID','0' as 'Updated',inv.DrugID,dr.ItemName,isnull(Batch,'0') as 'Batch', inv.Expiry as 'Expiry',inv.Unit as 'Unit',inv.Ptrate as 'Ptrate',isnull(inv.QtyPurchase,'0') as 'Qty', isnull(inv.QtyOut,'0') as 'TotalQty',isnull(inv.MRP,'0.00') as 'MRP', isnull(inv.PurchaseRate,'0.00') as 'PurchaseRate', isnull(inv.VAT,'0.00') as 'VAT',isnull(inv.NetAmt,'0.00') as 'NetAmt',VendorID,v.VendorName as 'Supplier','0' as 'QtyAdded' from RX_InventoryMgmt inv  left join rx_drug dr on dr.recordid=inv.drugid left join RX_Vendor v on inv.VendorID = v.RecordID where inv.billno='" + EditReturnBillID + "'");
                    dgvRecords.ItemsSource = ClsGeneral.modifyTable(dtInventory, false).DefaultView;
                    if (dtInventory.Rows.Count > 0)
                    {
                        DataTable dtTotal = DB.GetData("select top 1 Vendorid,POBillNo,ve.VendorName from rx_inventorymgmt left outer join rx_vendor ve on ve.Recordid= rx_inventorymgmt.vendorId where rx_inventorymgmt.BillNo='" + EditReturnBillID + "'");
                        if (dtTotal.Rows.Count > 0)
                        {
                            txtManualSupplier.TextBox1.Text = dtTotal.Rows[0]["VendorName"].ToString().Trim();
                            txtManualSupplier.TextBox1.Tag = dtTotal.Rows[0]["VendorID"].ToString().Trim();
                        }
                    } 
                    dgvWidthSetting();
                    lblNetAmtTotal.Visibility = Visibility.Visible;
                    lblamount.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("InventoryReturn", "dgvWidthSetting", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Clears the manual supplier search; Tag "0" marks no supplier, which FieldValidation
        /// rejects.
        /// </summary>
        private void ResetHeaderField()
        {
            try
            {
                txtManualSupplier.TextBox1.Text = "";
                txtManualSupplier.TextBox1.Tag = "0";
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryReturn", "ResetHeaderField", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Returns the item entry fields to their empty state: the quantity becomes editable again,
        /// expiry goes to the current month, the supplier search and combo are cleared, and the
        /// global current drug is cleared.
        /// </summary>
        private void ResetItemInsertField()
        {
            try
            {
                txtQty.IsReadOnly = false;
                
                txtItemSku.TextBox1.Text = "";
                txtItemSku.TextBox1.Tag = "0";
                txtBatch.Text = "";
                defaultExpiry();
                txtQty.Text = "";
                txtMRP.Text = "";
                txtQOH.Text = "";
                txtPurchaseRate.Text = "";
                txtVat.Text = "";
                txtNetAmt.Text = "";
                txtManualSupplier.TextBox1.Text = "";
                txtManualSupplier.TextBox1.Tag = "";
                // The combo is reset to its "Select" row only when it has a selection, that is,
                // after fillCmbManualSupplier bound it.
                if (cmbManualSupplier.SelectedIndex >= 0)
                        cmbManualSupplier.SelectedIndex = 0;
                GlobalData.GlobalVariables.DrugRID = "";
                GlobalData.GlobalVariables.DrugName = "";
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryReturn", "ResetItemInsertField", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Adds a new row to the top of the manual grid (IsAdd true) or overwrites the row at
        /// RowIndex. TotalItemQty is quantity × Pack, and the row's TotalQty is that times
        /// ItemSize; for example, 3 packs with Pack 1 and Size 10 give TotalQty "30.00". The IsAdd
        /// parameter shadows the field, and the finally block sets the field and EditRowIndex back
        /// to true and -1, ending edit mode even on failure.
        /// </summary>
        private bool AddItemToList(bool IsAdd, int RowIndex)
        {
            try
            {
                if (!FieldValidation())  //FOR item & Batch
                    return false;

                // Pack and ItemSize stay 0 until a drug is loaded; forcing 1 keeps the quantities
                // from becoming zero.
                if (Pack == 0)
                    Pack = 1;

                if (ItemSize == 0)
                    ItemSize = 1;
                
                TotalItemQty = 0;
                if (ClsGeneral.IsNonZeroNumeric(txtQty.Text.Trim()))
                    TotalItemQty += Convert.ToDouble(txtQty.Text.Trim());
                TotalItemQty *= Pack;

                if (IsAdd)
                {
                    try
                    {
                        // The table is rebuilt from the grid first, so values edited in grid cells
                        // are kept when the new row is added.
                        if (dgvRecords.ItemsSource != null)
                        {
                            if (dgvRecords.Items.Count > 0)
                            {
                                dtInventory = ClsGeneral.DataViewAsDataTable(dgvRecords);
                            }
                        }
                    }
                    catch
                    {
                    }

                    System.Data.DataRow dr = dtInventory.NewRow();
                    // An empty RecordID marks the row as new, so btnManualSave_Click queues it in
                    // ExpiriedItemQ instead of updating inventory.
                    dr["RecordID"] = "";
                    dr["Updated"] = "";
                    dr["DrugID"] = txtItemSku.TextBox1.Tag.ToString().Trim();
                    dr["ItemName"] = txtItemSku.TextBox1.Text.ToUpper();
                    dr["Batch"] = txtBatch.Text.Trim();
                    // Expiry is stored as the month and year boxes joined with a slash, the same
                    // shape SetEditExpiry splits.
                    dr["Expiry"] = txtExpMonth.Text.Trim() + "/" + txtExpYear.Text.Trim();
                    dr["Unit"] = string.Format("{0:0.00}", Unit);
                    dr["Ptrate"] = string.Format("{0:0.00}", Prate);
                    dr["Qty"] = txtQty.Text.Trim();
                    dr["TotalQty"] = string.Format("{0:0.00}", TotalItemQty * ItemSize);
                    dr["PurchaseRate"] = txtPurchaseRate.Text.Trim();
                    dr["MRP"] = txtMRP.Text.Trim();
                    dr["VAT"] = txtVat.Text.Trim();
                    dr["NetAmt"] = txtNetAmt.Text.Trim();
                    // QtyAdded starts equal to Qty; in PageOpenMode 2, CalculateNetAmount adds
                    // later entries of the same batch into it.
                    dr["QtyAdded"] = txtQty.Text.Trim();
                    // The supplier comes from whichever supplier control is visible;
                    // fillCmbManualSupplier decides which one that is.
                    if (txtManualSupplier.IsVisible)
                    {
                        dr["VendorId"] = txtManualSupplier.TextBox1.Tag.ToString().Trim();
                        dr["Supplier"] = txtManualSupplier.TextBox1.Text.ToString().Trim();
                    }
                    else if (cmbManualSupplier.IsVisible)
                    {
                        dr["VendorId"] = cmbManualSupplier.SelectedValue.ToString().Trim();
                        dr["Supplier"] = cmbManualSupplier.Text.ToString().Trim();
                    }
                    // New rows go to index 0, so the latest entry appears first.
                    dtInventory.Rows.InsertAt(dr, 0);
                    dtInventory.AcceptChanges();
                    dgvRecords.ItemsSource = dtInventory.DefaultView;
                    // dgvWidthSetting also clears the entry fields through ResetItemInsertField.
                    dgvWidthSetting();
                }
                else
                {
                    // Edit path: RowIndex must be a valid item index. The existing row's cells are
                    // rewritten in place, and its Select tick is cleared.
                    dgvRecords.CurrentItem = dgvRecords.Items[RowIndex];
                    DataRow KeyboardNext = dgvRecords.GetContainerFromItem(dgvRecords.CurrentItem) as DataRow;
                    if (KeyboardNext != null)
                    {
                        KeyboardNext.Cells["DrugID"].Content = txtItemSku.TextBox1.Tag.ToString().Trim();
                        KeyboardNext.Cells["ItemName"].Content = txtItemSku.TextBox1.Text.ToUpper();
                        KeyboardNext.Cells["Batch"].Content = txtBatch.Text.Trim();
                        KeyboardNext.Cells["Expiry"].Content = txtExpMonth.Text.Trim() + "/" + txtExpYear.Text.Trim();
                        KeyboardNext.Cells["Unit"].Content = string.Format("{0:0.00}", Unit);
                        KeyboardNext.Cells["Ptrate"].Content = string.Format("{0:0.00}", Prate);
                        KeyboardNext.Cells["Qty"].Content = txtQty.Text.Trim();
                        KeyboardNext.Cells["TotalQty"].Content = string.Format("{0:0.00}", (TotalItemQty * ItemSize));
                        KeyboardNext.Cells["PurchaseRate"].Content = txtPurchaseRate.Text.Trim();
                        KeyboardNext.Cells["MRP"].Content = txtMRP.Text.Trim();
                        KeyboardNext.Cells["VAT"].Content = txtVat.Text.Trim();
                        KeyboardNext.Cells["NetAmt"].Content = txtNetAmt.Text.Trim();
                        KeyboardNext.Cells["QtyAdded"].Content = txtQty.Text.Trim();
                        if (txtManualSupplier.IsVisible)
                        {
                            KeyboardNext.Cells["VendorId"].Content = txtManualSupplier.TextBox1.Tag.ToString().Trim();
                            KeyboardNext.Cells["Supplier"].Content = txtManualSupplier.TextBox1.Text.ToString().Trim();
                        }
                        else if (cmbManualSupplier.IsVisible)
                        {
                            KeyboardNext.Cells["VendorId"].Content = cmbManualSupplier.SelectedValue.ToString().Trim();
                            KeyboardNext.Cells["Supplier"].Content = cmbManualSupplier.Text.ToString().Trim();
                        }
                        KeyboardNext.Cells["Select"].Content = false;
                        ResetItemInsertField();
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryReturn", "AddItemToList", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
                return false;
            }
            finally
            {
                EditRowIndex = -1;
                IsAdd = true;
            }
        }

        /// <summary>
        /// Validates the entry and checks that the requested quantity fits the stock before the net
        /// amount is computed; false means a message was shown. In add mode, if the same drug and
        /// batch are already in the grid, the quantities are combined, AddSameItermToList and
        /// EditIndex are set, and it returns true at once, leaving the amount to AddSameItemToList.
        /// Otherwise NetAmount = quantity × Pack × purchase rate is written to txtNetAmt.
        /// </summary>
        private bool CalculateNetAmount()
        {
            try
            {
                if (!FieldValidation())
                    return false;
                AddSameItermToList = false;
                if (Pack == 0)
                    Pack = 1;

                if (ItemSize == 0)
                    ItemSize = 1;
                // PageOpenMode 1 runs the stock checks only for a positive quantity and a non-zero
                // drug id.
                if (PageOpenMode == 1)
                {
                    if (Convert.ToDouble(txtQty.Text.Trim()) > 0 && ClsGeneral.IsNonZeroNumeric(txtItemSku.TextBox1.Tag.ToString().Trim()))
                    {
                        // The drug's stored QOH is recomputed before it is read.
                        DB.GetData("RXP_UpdateQTYInHand", "@DrugID", txtItemSku.TextBox1.Tag.ToString().Trim());
                        DataTable dtQicklist = DB.GetData("select isnull(QOH,'0') as 'QOH' from rx_drug where recordid='" + txtItemSku.TextBox1.Tag.ToString().Trim() + "'");
                        int editIndex = 0;
                        
                        if (dtQicklist.Rows.Count > 0)
                        {
                            if (IsAdd)
                            {
                                foreach (object item in dgvRecords.Items)
                                {
                                    DataRow row = dgvRecords.GetContainerFromItem(item) as DataRow;
                                    if (row != null)
                                    {
                                        try
                                        {
                                            if (row.Cells["DrugID"].Content.ToString() != "" && row.Cells["Batch"].Content.ToString() != "")
                                            {
                                                string DrugID = row.Cells["DrugID"].Content.ToString();
                                                string Batch = row.Cells["Batch"].Content.ToString();
                                                // A grid row with the same drug and batch triggers a
                                                // merge instead of a new row.
                                                if (DrugID == txtItemSku.TextBox1.Tag.ToString() && Batch == txtBatch.Text.Trim())
                                                {


                                                    // Batch stock is total QtyIn minus QtyOut for that
                                                    // drug and batch across RX_InventoryMgmt.
                                                    DataTable dtInvBatch = DB.GetData("select * from (select Isnull(sum(convert(MONEY,isnull(QtyIn,0)))  - sum(convert(MONEY,isnull(QtyOut,0))),0) as 'QOH' from RX_InventoryMgmt where DrugID='" + txtItemSku.TextBox1.Tag.ToString() + "' and batch='" + Batch.Replace("'", "''") + "')abc ");
                                                    if (dtInvBatch.Rows.Count > 0)
                                                    {
                                                        // The merge applies only when the batch picker gave
                                                        // a QOH; otherwise the entry goes on to the checks
                                                        // below.
                                                        if (txtQOH.Text != "0" && txtQOH.Text.Trim() != "")
                                                        {
                                                            string Qty = row.Cells["QTy"].Content.ToString();
                                                            double RetQty = 0;
                                                            double NewQty = 0;
                                                            if (ClsGeneral.IsNumeric(Qty))
                                                            {
                                                                // The combined quantity is converted to units. For
                                                                // example, 2 packs already in the row plus 3 entered
                                                                // with ItemSize 10 make 50 units, which are checked
                                                                // against the batch stock.
                                                                NewQty = Convert.ToDouble(txtQty.Text.Trim()) + Convert.ToDouble(Qty);
                                                                RetQty = ItemSize * NewQty;
                                                            }
                                                            if (Convert.ToDouble(dtInvBatch.Rows[0]["QOH"].ToString().Trim()) < RetQty)
                                                            {
                                                                Validation.v.MsgBox("Return for this Drug Not allowed.\r\n\r\nSince Qty In Hand  is ( " + dtInvBatch.Rows[0]["QOH"].ToString().Trim() + " )...");
                                                                txtItemSku.TextBox1.Focus();
                                                                txtItemSku.TextBox1.SelectAll();
                                                                return false;
                                                            }
                                                            // txtQty now holds the combined pack count, which
                                                            // AddSameItemToList writes into the row.
                                                            txtQty.Text = NewQty.ToString();
                                                            AddSameItermToList = true;
                                                            EditIndex = editIndex;
                                                            return true;
                                                        }
                                                    }
                                                }

                                            }
                                            // editIndex counts the rows visited so far and becomes
                                            // EditIndex when a merge is found.
                                            editIndex++;
                                        }
                                        catch { }
                                    }
                                }
                            }
                            // Drug-level check: with a picked QOH, the unit quantity (packs ×
                            // ItemSize) must not exceed the drug's total stock. For example, 3
                            // packs of size 10 fail against a stock of 25.
                            if (txtQOH.Text != "0" && txtQOH.Text.Trim() != "")
                            {
                                double RetQty = ItemSize * Convert.ToDouble(txtQty.Text.Trim());
                                if (Convert.ToDouble(dtQicklist.Rows[0]["QOH"].ToString().Trim()) < RetQty)
                                {
                                    Validation.v.MsgBox("Return for this Drug Not allowed.\r\n\r\nSince Qty In Hand  is ( " + dtQicklist.Rows[0]["QOH"].ToString().Trim() + " )...");
                                    txtItemSku.TextBox1.Focus();
                                    txtItemSku.TextBox1.SelectAll();
                                    return false;
                                }
                            }
                            // Also rejects when the drug stock is not numeric, when txtQOH is
                            // empty, or when txtQOH is "0".
                            if (!(ClsGeneral.IsNumeric(dtQicklist.Rows[0]["QOH"].ToString().Trim()) && txtQOH.Text != "") || txtQOH.Text == "0")
                            {
                                Validation.v.MsgBox("Return for this Drug Not allowed.\r\n\r\nSince Qty In Hand  is ( " + dtQicklist.Rows[0]["QOH"].ToString().Trim() + " )...");
                                txtItemSku.TextBox1.Focus();
                                txtItemSku.TextBox1.SelectAll();
                                return false;
                            }

                            if (Convert.ToDouble(dtQicklist.Rows[0]["QOH"].ToString().Trim()) < Convert.ToDouble(txtQty.Text.Replace("-", "").Trim()) && txtQOH.Text == "")
                            {
                                Validation.v.MsgBox("Return for this Drug Not allowed.\r\n\r\nSince Qty In Hand  is ( " + dtQicklist.Rows[0]["QOH"].ToString().Trim() + " )...");
                                txtItemSku.TextBox1.Focus();
                                txtItemSku.TextBox1.SelectAll();
                                return false;
                            }
                            if (Convert.ToDouble(dtQicklist.Rows[0]["QOH"].ToString().Trim()) < Convert.ToDouble(txtQty.Text.Replace("-", "").Trim()) && Convert.ToDouble(txtQOH.Text.Trim()) < Convert.ToDouble(txtQty.Text.Replace("-", "").Trim()))
                            {
                                Validation.v.MsgBox("Return for this Drug Not allowed.\r\n\r\nSince Qty In Hand  is ( " + txtQOH.Text.Trim() + " )...");
                                txtItemSku.TextBox1.Focus();
                                txtItemSku.TextBox1.SelectAll();
                                return false;
                            }

                            // The last check compares the typed pack quantity with the batch stock
                            // shown in txtQOH.
                            if (Convert.ToDouble(txtQOH.Text.Trim()) < Convert.ToDouble(txtQty.Text.Replace("-", "").Trim()))
                            {
                                Validation.v.MsgBox("Return for this Drug Not allowed.\r\n\r\nSince Qty In Hand  is ( " + txtQOH.Text.Trim() + " )...");
                                txtItemSku.TextBox1.Focus();
                                txtItemSku.TextBox1.SelectAll();
                                return false;
                            }
                        }

                        // Batch stock for the entered drug and batch, computed the same way as in
                        // the merge check.
                        DataTable dtQOHReq = DB.GetData("select * from (select Isnull(sum(convert(MONEY,isnull(QtyIn,0)))  - sum(convert(MONEY,isnull(QtyOut,0))),0) as 'QOH' from RX_InventoryMgmt where DrugID='" + txtItemSku.TextBox1.Tag.ToString().Trim() + "' and batch='" + txtBatch.Text.ToString().Trim().Replace("'", "''") + "')abc ");
                        if (!(dtQOHReq.Rows.Count > 0))
                        {
                            Validation.v.MsgBox("Return for this Drug Not allowed.\r\n\r\nSince Batch Not Found...");
                            txtBatch.Focus();
                            txtBatch.SelectAll();
                            return false;
                        }
                        // Rejects when the typed quantity exceeds ItemSize times the batch stock.
                        if (Convert.ToDouble(txtQty.Text.Trim()) > (ItemSize * Convert.ToDouble(dtQOHReq.Rows[0]["QOH"].ToString().Trim())))
                        {
                            Validation.v.MsgBox("Return for this Drug Not allowed.\r\n\r\nSince Qty In Hand for this batch is ( " + dtQOHReq.Rows[0]["QOH"].ToString().Trim() + " )...");
                            txtBatch.Focus();
                            txtBatch.SelectAll();
                            return false;
                        }
                    }
                }
                else if (PageOpenMode == 2)
                {
                    // In PageOpenMode 2 the merge runs before any quantity check. It compares
                    // against the row's QtyAdded, with blank treated as 0, and stores the new
                    // total back into QtyAdded.
                    int editIndex = 0;
                    bool CheckAdd = true;
                    if (IsAdd)
                    {
                        foreach (object item in dgvRecords.Items)
                        {
                            DataRow row = dgvRecords.GetContainerFromItem(item) as DataRow;
                            if (row != null)
                            {
                                try
                                {
                                    if (row.Cells["DrugID"].Content.ToString() != "" && row.Cells["Batch"].Content.ToString() != "")
                                    {
                                        string DrugID = row.Cells["DrugID"].Content.ToString();
                                        string Batch = row.Cells["Batch"].Content.ToString();
                                        if (DrugID == txtItemSku.TextBox1.Tag.ToString() && Batch == txtBatch.Text.Trim())
                                        {


                                            DataTable dtInvBatch = DB.GetData("select * from (select Isnull(sum(convert(MONEY,isnull(QtyIn,0)))  - sum(convert(MONEY,isnull(QtyOut,0))),0) as 'QOH' from RX_InventoryMgmt where DrugID='" + txtItemSku.TextBox1.Tag.ToString() + "' and batch='" + Batch.Replace("'", "''") + "')abc ");
                                            if (dtInvBatch.Rows.Count > 0)
                                            {
                                                if (txtQOH.Text != "0" && txtQOH.Text.Trim() != "")
                                                {
                                                    string Qty = row.Cells["QTyAdded"].Content.ToString();
                                                    if (Qty =="")
                                                        Qty="0";
                                                    string ReturnQty = row.Cells["QTy"].Content.ToString();
                                                    double RetQty = 0;
                                                    double NewQty = 0;
                                                    if (ClsGeneral.IsNumeric(Qty))
                                                    {
                                                        NewQty = Convert.ToDouble(txtQty.Text.Trim()) + Convert.ToDouble(Qty);
                                                        RetQty = ItemSize * NewQty;
                                                    }
                                                    if (Convert.ToDouble(dtInvBatch.Rows[0]["QOH"].ToString().Trim()) < RetQty)
                                                    {
                                                        Validation.v.MsgBox("Return for this Drug Not allowed.\r\n\r\nSince Qty In Hand  is ( " + dtInvBatch.Rows[0]["QOH"].ToString().Trim() + " )...");
                                                        txtItemSku.TextBox1.Focus();
                                                        txtItemSku.TextBox1.SelectAll();
                                                        return false;
                                                    }
                                                    txtQty.Text = NewQty.ToString();
                                                    // QtyAdded is updated here, before AddSameItemToList
                                                    // rewrites the rest of the row.
                                                    row.Cells["QtyAdded"].Content = NewQty;
                                                    AddSameItermToList = true;
                                                    EditIndex = editIndex;
                                                    return true;
                                                }
                                            }
                                        }

                                    }
                                    editIndex++;
                                }
                                catch { }
                            }
                        }
                    }
                
                    if (CheckAdd)
                    {
                        // These are the same drug and batch stock checks as mode 1, reached only
                        // when no merge happened.
                        if (Convert.ToDouble(txtQty.Text.Trim()) > 0 && ClsGeneral.IsNonZeroNumeric(txtItemSku.TextBox1.Tag.ToString().Trim()))
                        {
                            DB.GetData("RXP_UpdateQTYInHand", "@DrugID", txtItemSku.TextBox1.Tag.ToString().Trim());
                            DataTable dtQicklist = DB.GetData("select isnull(QOH,'0') as 'QOH' from rx_drug where recordid='" + txtItemSku.TextBox1.Tag.ToString().Trim() + "'");
                            if (dtQicklist.Rows.Count > 0)
                            {
                                if (txtQOH.Text != "0" && txtQOH.Text.Trim() != "")
                                {
                                    double RetQty = ItemSize * Convert.ToDouble(txtQty.Text.Trim());
                                    if (Convert.ToDouble(dtQicklist.Rows[0]["QOH"].ToString().Trim()) < RetQty)
                                    {
                                        Validation.v.MsgBox("Return for this Drug Not allowed.\r\n\r\nSince Qty In Hand  is ( " + dtQicklist.Rows[0]["QOH"].ToString().Trim() + " )...");
                                        txtItemSku.TextBox1.Focus();
                                        txtItemSku.TextBox1.SelectAll();
                                        return false;
                                    }
                                }
                                if (!(ClsGeneral.IsNumeric(dtQicklist.Rows[0]["QOH"].ToString().Trim()) && txtQOH.Text != ""))
                                {
                                    Validation.v.MsgBox("Return for this Drug Not allowed.\r\n\r\nSince Qty In Hand  is ( " + dtQicklist.Rows[0]["QOH"].ToString().Trim() + " )...");
                                    txtItemSku.TextBox1.Focus();
                                    txtItemSku.TextBox1.SelectAll();
                                    return false;
                                }

                                if (Convert.ToDouble(dtQicklist.Rows[0]["QOH"].ToString().Trim()) < Convert.ToDouble(txtQty.Text.Replace("-", "").Trim()) && txtQOH.Text == "")
                                {
                                    Validation.v.MsgBox("Return for this Drug Not allowed.\r\n\r\nSince Qty In Hand  is ( " + dtQicklist.Rows[0]["QOH"].ToString().Trim() + " )...");
                                    txtItemSku.TextBox1.Focus();
                                    txtItemSku.TextBox1.SelectAll();
                                    return false;
                                }
                                if (Convert.ToDouble(dtQicklist.Rows[0]["QOH"].ToString().Trim()) < Convert.ToDouble(txtQty.Text.Replace("-", "").Trim()) && Convert.ToDouble(txtQOH.Text.Trim()) < Convert.ToDouble(txtQty.Text.Replace("-", "").Trim()))
                                {
                                    Validation.v.MsgBox("Return for this Drug Not allowed.\r\n\r\nSince Qty In Hand  is ( " + txtQOH.Text.Trim() + " )...");
                                    txtItemSku.TextBox1.Focus();
                                    txtItemSku.TextBox1.SelectAll();
                                    return false;
                                }

                                if (Convert.ToDouble(txtQOH.Text.Trim()) < Convert.ToDouble(txtQty.Text.Replace("-", "").Trim()))
                                {
                                    Validation.v.MsgBox("Return for this Drug Not allowed.\r\n\r\nSince Qty In Hand  is ( " + txtQOH.Text.Trim() + " )...");
                                    txtItemSku.TextBox1.Focus();
                                    txtItemSku.TextBox1.SelectAll();
                                    return false;
                                }
                            }

                            DataTable dtQOHReq = DB.GetData("select * from (select Isnull(sum(convert(MONEY,isnull(QtyIn,0)))  - sum(convert(MONEY,isnull(QtyOut,0))),0) as 'QOH' from RX_InventoryMgmt where DrugID='" + txtItemSku.TextBox1.Tag.ToString().Trim() + "' and batch='" + txtBatch.Text.ToString().Trim().Replace("'", "''") + "')abc ");
                            if (!(dtQOHReq.Rows.Count > 0))
                            {
                                Validation.v.MsgBox("Return for this Drug Not allowed.\r\n\r\nSince Batch Not Found...");
                                txtBatch.Focus();
                                txtBatch.SelectAll();
                                return false;
                            }
                            if (Convert.ToDouble(txtQty.Text.Trim()) > (ItemSize * Convert.ToDouble(dtQOHReq.Rows[0]["QOH"].ToString().Trim())))
                            {
                                Validation.v.MsgBox("Return for this Drug Not allowed.\r\n\r\nSince Qty In Hand for this batch is ( " + dtQOHReq.Rows[0]["QOH"].ToString().Trim() + " )...");
                                txtBatch.Focus();
                                txtBatch.SelectAll();
                                return false;
                            }
                        }
                    }
                }
                // TotalItemQty is packs × Pack, and NetAmount is TotalItemQty × purchase rate; for
                // example, 3 packs with Pack 1 at rate 12.5 give 37.50. Prate ends as NetAmount /
                // TotalItemQty, which is the purchase rate again, and Unit as Pack × ItemSize.
                TotalItemQty = 0;
                NetAmount = 0;
                if (ClsGeneral.IsNonZeroNumeric(txtQty.Text.Trim()))
                    TotalItemQty += Convert.ToDouble(txtQty.Text.Trim());

                if (ClsGeneral.IsNonZeroNumeric(txtPurchaseRate.Text.Trim()))
                    NetAmount = Convert.ToDouble(txtPurchaseRate.Text.Trim());
                
                    Unit = Pack * ItemSize;
                Prate = NetAmount;


                TotalItemQty *= Pack;

                NetAmount = TotalItemQty * NetAmount;

                if (NetAmount != 0)
                {
                    // The division only runs when NetAmount is non-zero, which also means
                    // TotalItemQty is non-zero.
                    Prate = NetAmount / TotalItemQty;

                }

                txtNetAmt.Text = string.Format("{0:0.00}", Convert.ToDouble(NetAmount));
                return true;
            }
            catch (Exception ex)
            {
                // On error the net amount box shows 0.00 and the caller gets false, so no row is
                // added.
                txtNetAmt.Text = "0.00";
                Errorlog.WriteError("InventoryReturn", "CalculateNetAmount", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
                return false;
            }
        }
        #endregion

        #region "VALIDATION"

        #region "ITEM VALIDATION"

        /// <summary>
        /// Checks the item entry. A drug must be chosen (Tag not empty and not "0"), the batch must
        /// be non-empty, quantity and purchase rate must be positive numbers, and a supplier must
        /// come from either the search box or a combo selection past the "Select" row. Focus moves
        /// to the first bad field; exceptions are logged and count as failure without a message.
        /// </summary>
        private bool FieldValidation()
        {
            try
            {
                if (txtItemSku.TextBox1.Text.Trim() == "" || txtItemSku.TextBox1.Tag.ToString().Trim() == "" || txtItemSku.TextBox1.Tag.ToString().Trim()=="0")
                {
                    Validation.v.MsgBox("Invalid Item...");
                    txtItemSku.TextBox1.Focus();
                    txtItemSku.TextBox1.SelectAll();
                    return false;
                }
                if (txtBatch.Text.Trim() == "")
                {
                    Validation.v.MsgBox("Invalid Batch...");
                    txtBatch.Focus();
                    txtBatch.SelectAll();
                    return false;
                }
                if (!ClsGeneral.IsNonZeroNumeric(txtQty.Text.Trim()))
                {
                    Validation.v.MsgBox("Invalid Qty...");
                    txtQty.Focus();
                    txtQty.SelectAll();
                    return false;
                }
                if (Convert.ToDouble(txtQty.Text.Trim()) <= 0)
                {
                    Validation.v.MsgBox("Invalid Qty...");
                    txtQty.Focus();
                    txtQty.SelectAll();
                    return false;
                }

                if (!ClsGeneral.IsNonZeroNumeric(txtPurchaseRate.Text.Trim()))
                {
                    Validation.v.MsgBox("Invalid Purchase Rate...");
                    txtPurchaseRate.Focus();
                    txtPurchaseRate.SelectAll();
                    return false;
                }
                if (Convert.ToDouble(txtPurchaseRate.Text.Trim()) <= 0)
                {
                    Validation.v.MsgBox("Invalid Purchase Rate...");
                    txtPurchaseRate.Focus();
                    txtPurchaseRate.SelectAll();
                    return false;
                }
                // The supplier check fails only when both sources are missing: the text search has
                // no valid Tag, and the combo sits on the "Select" row or has no selection.
                if (txtManualSupplier.TextBox1.Text.Trim() == "" || txtManualSupplier.TextBox1.Tag.ToString().Trim() == "" || txtManualSupplier.TextBox1.Tag.ToString().Trim() =="0")
                {
                    if (cmbManualSupplier != null && cmbManualSupplier.SelectedIndex <= 0)
                    {
                        Validation.v.MsgBox("Invalid Supplier...");
                        if (cmbManualSupplier.IsVisible)
                        {
                            cmbManualSupplier.Focus();
                        }
                        else
                        {
                            txtManualSupplier.TextBox1.Focus();
                            txtManualSupplier.TextBox1.SelectAll();                         
                        }
                        return false;
                    }                   
                }
                return true;
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryPurchase", "FieldValidation", ex.Message, ex.StackTrace);
                return false;
            }
        }
        /// <summary>
        /// Accepts a two-digit month from 01 to 12 and a two-digit, non-zero year. For example, "3"
        /// fails on length and "13" fails on range.
        /// </summary>
        private bool ExpiryValidation()
        {
            try
            {
                if (!ClsGeneral.IsNonZeroNumeric(txtExpMonth.Text.Trim()))
                {
                    Validation.v.MsgBox("Invalid Expiry Month....");
                    txtExpMonth.Focus();
                    txtExpMonth.SelectAll();
                    return false;
                }

                if (txtExpMonth.Text.Trim().Length != 2)
                {
                    Validation.v.MsgBox("Invalid Expiry Month....");
                    txtExpMonth.Focus();
                    txtExpMonth.SelectAll();
                    return false;
                }
                if (Convert.ToInt32(txtExpMonth.Text.Trim()) > 12 || Convert.ToInt32(txtExpMonth.Text.Trim()) < 1)
                {
                    Validation.v.MsgBox("Invalid Expiry Month....");
                    txtExpMonth.Focus();
                    txtExpMonth.SelectAll();
                    return false;
                }
                if (!ClsGeneral.IsNonZeroNumeric(txtExpYear.Text.Trim()))
                {
                    Validation.v.MsgBox("Invalid Expiry Year....");
                    txtExpYear.Focus();
                    txtExpYear.SelectAll();
                    return false;
                }
                if (txtExpYear.Text.Trim().Length != 2)
                {
                    Validation.v.MsgBox("Invalid Expiry Year....");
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
        /// Fills the expiry boxes with the current month and two-digit year. The month is not
        /// zero-padded, so month 3 gives "3".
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
        /// Returns the same value as defaultExpiry as one "M/yy" string, with a fixed fallback
        /// string on error.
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
        /// Splits a month/year expiry at the slash into the month and year boxes; errors are logged
        /// only.
        /// </summary>
        private void SetEditExpiry(string ExpDate)
        {
            try
            {
                ExpDate = ExpDate.Trim();
                if (ExpDate.Trim() == "")
                {
                    defaultExpiry();
                }
                string[] getExpiry = ExpDate.Split('/');
                txtExpMonth.Text = getExpiry[0].Trim();
                txtExpYear.Text = getExpiry[1].Trim();
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryPurchase", "ExpiryValidation", ex.Message, ex.StackTrace);
            }
        }

        #endregion
        #endregion

        #region "EVENTS"
        #region "COMMON EVENTS"
        /// <summary>
        /// Enter in the drug search box loads that drug by the search box's Tag.
        /// </summary>
        private void Drug_Press(object o, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
            getDrugDetails(txtItemSku.TextBox1.Tag.ToString().Trim());

                // Resetting to add mode makes the next commit add or merge rather than overwrite
                // the previously clicked grid row.
                EditRowIndex = -1;
                IsAdd = true;
            }
        }

        #endregion

        /// <summary>
        /// Loads a drug for manual entry. It refreshes the drug's supplier choices and stock, reads
        /// it from rx_drug, lists its batches through the global sales query, and lets the user
        /// pick one in ReturnBatchSelection. The picked batch, expiry and stock fill locked entry
        /// fields; MRP and purchase rate come from the newest Purchase or Audit inventory row of
        /// that batch; Pack and ItemSize are read with 1 as the fallback. A missing drug, batch
        /// list or pick ends with a message and focus back on the search box.
        /// </summary>
        private void getDrugDetails(string DrugID)
        {
            try
            {

                if (ClsGeneral.IsNonZeroNumeric(DrugID.Trim()))
                {
                    fillCmbManualSupplier(DrugID.Trim());
                    DB.GetData("RXP_UpdateQTYInHand", "@DrugID", DrugID.Trim());
                    // txtQOH is reset before the pick, so a failed pick leaves it at 0.00.
                    txtQOH.Text = "0.00";
                    DataTable dt = DB.GetData(@"select dr.recordid as 'DrugID',mu.Description as 'Unit',iTy.Description as 'ItemType', iCa.Description as 'Category',dr.* from rx_drug dr 
            left outer join rx_master mu on mu.recordid=dr.unit 
            left outer join rx_master iTy on iTy.recordid=dr.itemtype 
            left outer join rx_master iCa on iCa.recordid=dr.itemcategory 
            where dr.recordid='" + DrugID.Trim() + "'");

                    if (dt.Rows.Count > 0)
                    {
                        // GlobalVariables.DrugSalesQuery has to accept an appended "and" condition
                        // and an order by, since both are added here.
                        dtBatch = DB.GetData(GlobalData.GlobalVariables.DrugSalesQuery + " and drugid='" + DrugID + "' order by Expiry");
                        if (dtBatch.Rows.Count > 0)
                        {
                            objBatch = new ReturnBatchSelection();
                            objBatch.dtBatch = dtBatch;
                            ClsGeneral.BackGroundPopup(objBatch);
                            ReturnBatch = objBatch.ReturnBatch.Trim();
                            ReturnExpiry = objBatch.ReturnExpiry.Trim();
                            ReturnQoh = objBatch.ReturnQoh.Trim();
                        

                            // All three values must come back from the popup; if any is empty, the
                            // pick is rejected.
                            if (ReturnBatch != "" && ReturnExpiry != "" && ReturnQoh != "")
                            {
                                txtQOH.Text = ReturnQoh;
                                txtBatch.Text = ReturnBatch;
                                SetEditExpiry(ReturnExpiry);
                                // Batch, stock and expiry are locked to the picked batch, so the
                                // quantity checks use the same batch.
                                txtBatch.IsReadOnly = true;
                                txtQOH.IsReadOnly = true;
                                txtExpMonth.IsReadOnly = true;
                                txtExpYear.IsReadOnly = true;
                                // Rates come from the latest Purchase or Audit row of the batch;
                                // without one, the MRP and purchase rate boxes keep their previous
                                // text.
                                DataTable dtInvBatch = DB.GetData("select top 1 * from RX_InventoryMgmt where InventoryType in ('Purchase','Audit') and batch='" + txtBatch.Text.Replace("'", "''").Trim() + "' and DrugID='" + DrugID.Trim() + "' order by recordid desc");
                                if (dtInvBatch.Rows.Count > 0)
                                {
                                    txtMRP.Text = dtInvBatch.Rows[0]["MRP"].ToString().Trim();
                                    txtPurchaseRate.Text = dtInvBatch.Rows[0]["PurchaseRate"].ToString().Trim();
                                }
                            }
                            else
                            {
                                Validation.v.MsgBox("Invalid Batch....");
                                txtItemSku.TextBox1.Focus();
                                txtItemSku.TextBox1.SelectAll();
                                return;
                            }

                            // The current drug is published in GlobalData, and
                            // ResetItemInsertField clears it again.
                            GlobalData.GlobalVariables.DrugRID = DrugID.Trim();
                            GlobalData.GlobalVariables.DrugName = dt.Rows[0]["ItemName"].ToString().Trim();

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

                            txtQty.Focus();
                            txtQty.SelectAll();
                        }
                        else
                        {
                            Validation.v.MsgBox("Inventory Not Found...");
                            txtItemSku.TextBox1.Focus();
                            txtItemSku.TextBox1.SelectAll();
                        }
                    }
                    else
                    {
                        Validation.v.MsgBox("Drug Not Found...");
                        txtItemSku.TextBox1.Focus();
                        txtItemSku.TextBox1.SelectAll();
                    }
                }
                else
                {
                    Validation.v.MsgBox("Invalid Drug...");
                    txtItemSku.TextBox1.Focus();
                    txtItemSku.TextBox1.SelectAll();
                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryReturn", "getDrugDetails", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
                txtItemSku.TextBox1.Focus();
                txtItemSku.TextBox1.SelectAll();
            }
        }

    /// <summary>
    /// With RowIndex ≥ 0, loads a manual-grid row back into the entry fields for editing; with
    /// RowIndex -1, pre-fills VAT, rate and MRP from the drug master instead. For a row, the
    /// quantity box becomes read-only and txtQOH is set to the batch stock in packs. In edit-bill
    /// mode with IsAdd true, the row's own quantity is added to that figure; otherwise the stock
    /// divided by ItemSize is rounded, so 47 units of size 10 show 5.
    /// </summary>
    private void getDgvDetails(string DrugID, int RowIndex)
    {
        try
        {
                if (ClsGeneral.IsNumeric(DrugID.Trim()) && DrugID.Trim() != "")
                {
                    DataTable dt = DB.GetData(@"select dr.recordid as 'DrugID',mu.Description as 'Unit',iTy.Description as 'ItemType', iCa.Description as 'Category',dr.* from rx_drug dr 
                    left outer join rx_master mu on mu.recordid=dr.unit 
                    left outer join rx_master iTy on iTy.recordid=dr.itemtype 
                    left outer join rx_master iCa on iCa.recordid=dr.itemcategory 
                    where dr.recordid='" + DrugID.Trim() + "'");
                    if (dt.Rows.Count > 0)
                    {
                        if (RowIndex > -1)
                        {
                            dgvRecords.CurrentItem = dgvRecords.Items[RowIndex];
                            DataRow row = dgvRecords.GetContainerFromItem(dgvRecords.CurrentItem) as DataRow;
                            if (row != null)
                            {
                                    txtItemSku.TextBox1.Text = row.Cells["ItemName"].Content.ToString().Trim();
                                    txtItemSku.TextBox1.Tag = row.Cells["DrugID"].Content.ToString().Trim();
                                    txtBatch.Text = row.Cells["Batch"].Content.ToString().Trim();
                                    // The row's expiry is used only if ClsGeneral.IsValidateDate
                                    // accepts it; otherwise the current month and year are shown.
                                    if (ClsGeneral.IsValidateDate(row.Cells["Expiry"].Content.ToString().Trim()))
                                    {
                                        SetEditExpiry(row.Cells["Expiry"].Content.ToString().Trim());
                                    }
                                    else
                                    {
                                        defaultExpiry();
                                    }
                                    txtQty.Text = row.Cells["Qty"].Content.ToString().Trim();
                                    txtQty.IsReadOnly = true;
                                    txtMRP.Text = row.Cells["MRP"].Content.ToString().Trim();
                                    txtPurchaseRate.Text = row.Cells["PurchaseRate"].Content.ToString().Trim();
                                    txtVat.Text = row.Cells["VAT"].Content.ToString().Trim();
                                    txtNetAmt.Text = row.Cells["NetAmt"].Content.ToString().Trim();
                                if (txtBatch.Text.Trim() != "")
                                {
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


                                    DataTable dtStock = DB.GetData("select * from (select Isnull(sum(convert(MONEY,isnull(QtyIn,0)))  - sum(convert(MONEY,isnull(QtyOut,0))),0) as 'QOH' from RX_InventoryMgmt  where DrugID='" + DrugID.Trim() + "' and batch='" + txtBatch.Text.Trim().Replace("'", "''") + "')abc ");
                                    if (dtStock.Rows.Count > 0)
                                    {
                                        // Edit-bill mode applies when EditReturnBillID is a
                                        // non-zero number.
                                        if (ClsGeneral.IsNonZeroNumeric(EditReturnBillID))
                                        {
                                            if (IsAdd)
                                            {
                                                // Shows the stock in packs plus the row's quantity;
                                                // for example, 40 units of size 10 with a row Qty of
                                                // 2 show 6.
                                                txtQOH.Text = string.Format("{0:0}", (Convert.ToDouble(dtStock.Rows[0]["QOH"].ToString().Trim()) / ItemSize) + Convert.ToDouble(row.Cells["Qty"].Content.ToString().Trim()));
                                            }
                                            else
                                            {
                                                double SomeValue = Convert.ToDouble(dtStock.Rows[0]["QOH"].ToString().Trim()) / ItemSize;
                                                int SomeValue1 = 0;
                                                // Convert.ToInt32 rounds to the nearest integer,
                                                // sending exact halves to the even number.
                                                SomeValue1 = Convert.ToInt32(SomeValue);
                                                txtQOH.Text = SomeValue1.ToString();
                                            }
                                        }
                                        else
                                        {
                                            txtQOH.Text = string.Format("{0:0}", Convert.ToDouble(dtStock.Rows[0]["QOH"].ToString().Trim()) / ItemSize);
                                        }
                                    }
                                }
                                txtQty.Focus();
                                txtQty.SelectAll();
                            }
                        }
                        else
                        {
                            defaultExpiry();
                            txtVat.Text = dt.Rows[0]["VAT"].ToString().Trim();
                            txtPurchaseRate.Text = dt.Rows[0]["PurchaseRate"].ToString().Trim();
                            txtMRP.Text = dt.Rows[0]["MRP"].ToString().Trim();
                            txtBatch.Focus();
                            txtBatch.SelectAll();
                        }
                        GlobalData.GlobalVariables.DrugRID = DrugID.Trim();
                        GlobalData.GlobalVariables.DrugName = dt.Rows[0]["ItemName"].ToString().Trim();
                    }
                    else
                    {
                        Validation.v.MsgBox("Invalid Record...");
                    }
                }
                else
                {
                    Validation.v.MsgBox("Invalid Record...");
                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryReturn", "getDrugDetails", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Writes a merged entry into the grid row at EditRowIndex after CalculateNetAmount has
        /// combined the quantities. The net amount is recomputed from the combined pack count as in
        /// CalculateNetAmount, the row's cells are overwritten, its Recordid is cleared, and the
        /// entry fields are reset. Errors are swallowed.
        /// </summary>
        private void AddSameItemToList(int EditRowIndex)
        {
            try
            {
                TotalItemQty = 0;
                NetAmount = 0;
                if (ClsGeneral.IsNonZeroNumeric(txtQty.Text.Trim()))
                    TotalItemQty += Convert.ToDouble(txtQty.Text.Trim());

                if (ClsGeneral.IsNonZeroNumeric(txtPurchaseRate.Text.Trim()))
                    NetAmount = Convert.ToDouble(txtPurchaseRate.Text.Trim());

                Unit = Pack * ItemSize;
                Prate = NetAmount;
                TotalItemQty *= Pack;

                NetAmount = TotalItemQty * NetAmount;

                if (NetAmount != 0)
                {
                    Prate = NetAmount / TotalItemQty;
                }

                txtNetAmt.Text = string.Format("{0:0.00}", Convert.ToDouble(NetAmount));

                dgvRecords.CurrentItem = dgvRecords.Items[EditRowIndex];
                DataRow KeyboardNext = dgvRecords.GetContainerFromItem(dgvRecords.CurrentItem) as DataRow;
                if (KeyboardNext != null)
                {
                    // Clearing Recordid makes btnManualSave_Click treat the merged row as new and
                    // queue it, rather than update an inventory row.
                    KeyboardNext.Cells["Recordid"].Content = "";
                    KeyboardNext.Cells["Recordid"].Content = "";
                    KeyboardNext.Cells["DrugID"].Content = txtItemSku.TextBox1.Tag.ToString().Trim();
                    KeyboardNext.Cells["ItemName"].Content = txtItemSku.TextBox1.Text.ToUpper();
                    KeyboardNext.Cells["Batch"].Content = txtBatch.Text.Trim();
                    KeyboardNext.Cells["Expiry"].Content = txtExpMonth.Text.Trim() + "/" + txtExpYear.Text.Trim();
                    KeyboardNext.Cells["Unit"].Content = string.Format("{0:0.00}", Unit);
                    KeyboardNext.Cells["Ptrate"].Content = string.Format("{0:0.00}", Prate);
                    KeyboardNext.Cells["Qty"].Content = txtQty.Text.Trim();
                    KeyboardNext.Cells["TotalQty"].Content = string.Format("{0:0.00}", (TotalItemQty * ItemSize));
                    KeyboardNext.Cells["PurchaseRate"].Content = txtPurchaseRate.Text.Trim();
                    KeyboardNext.Cells["MRP"].Content = txtMRP.Text.Trim();
                    KeyboardNext.Cells["VAT"].Content = txtVat.Text.Trim();
                    KeyboardNext.Cells["NetAmt"].Content = txtNetAmt.Text.Trim();
                    if (txtManualSupplier.IsVisible)
                    {
                        KeyboardNext.Cells["VendorId"].Content = txtManualSupplier.TextBox1.Tag.ToString().Trim();
                        KeyboardNext.Cells["Supplier"].Content = txtManualSupplier.TextBox1.Text.ToString().Trim();
                    }
                    else if (cmbManualSupplier.IsVisible)
                    {
                        KeyboardNext.Cells["VendorId"].Content = cmbManualSupplier.SelectedValue.ToString().Trim();
                        KeyboardNext.Cells["Supplier"].Content = cmbManualSupplier.Text.ToString().Trim();
                    }
                    KeyboardNext.Cells["Select"].Content = false;
                    ResetItemInsertField();
                }
            }
            catch { }
        }
        /// <summary>
        /// Enter in the net amount box commits the entry. CalculateNetAmount validates it and
        /// either flags a merge, which AddSameItemToList applies at EditIndex, or lets
        /// AddItemToList add or overwrite a row depending on IsAdd and EditRowIndex. Afterwards
        /// focus returns to the drug search, prefilled with the global search suggestion.
        /// </summary>
        private void txtNetAmt_KeyPress(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    if (CalculateNetAmount())
                    {
                        if (AddSameItermToList)
                        {
                            if (dgvRecords.Items.Count > 0)
                            {
                                if (EditIndex != -1)
                                {
                                    AddSameItemToList(EditIndex);
                                }
                            }
                        }
                        else
                        {
                            AddItemToList(IsAdd, EditRowIndex);
                        }
                            // This runs only when CalculateNetAmount succeeded; on failure its own
                            // message has already moved focus.
                            txtItemSku.TextBox1.Text = GlobalData.GlobalVariables.DrugSearchSuggestion;
                            txtItemSku.TextBox1.Focus();
                            txtItemSku.TextBox1.SelectAll();
                    }
                    Cursor = Cursors.Arrow;
                }
            }
            catch (Exception ex)
            {
                txtItemSku.TextBox1.Focus();
                txtItemSku.TextBox1.SelectAll();
                Errorlog.WriteError("InventoryReturn", "txtNetAmt_KeyPress", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }
        /// <summary>
        /// Enter in the quantity box checks that the quantity and txtQOH are numeric and that the
        /// quantity does not exceed txtQOH. It only validates and adds nothing to the grid.
        /// </summary>
        private void txtQty_KeyPress(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    if (!ClsGeneral.IsNumeric(txtQty.Text.Trim()))
                    {
                        Validation.v.MsgBox("Invalid Qty....");
                        txtQty.Focus();
                        txtQty.SelectAll();
                        return;
                    }
                    if (!ClsGeneral.IsNumeric(txtQOH.Text.Trim()))
                    {
                        Validation.v.MsgBox("Invalid QOH....");
                        txtItemSku.TextBox1.Focus();
                        txtItemSku.TextBox1.SelectAll();
                        return;
                    }
                    if (Convert.ToDouble(txtQOH.Text.Trim()) < Convert.ToDouble(txtQty.Text.Trim()))
                    {
                        Validation.v.MsgBox("Return Qty should be less or equal to QOH....");
                        txtQty.Focus();
                        txtQty.SelectAll();
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                txtItemSku.TextBox1.Focus();
                txtItemSku.TextBox1.SelectAll();
                Errorlog.WriteError("InventoryReturn", "txtNetAmt_KeyPress", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
            finally
            {
                Cursor = Cursors.Arrow;
            }
        }
        /// <summary>
        /// Clicking a manual-grid row clears every Select tick, flips the clicked row's tick, and
        /// loads that row into the entry fields in edit mode (IsAdd false, EditRowIndex set), so
        /// the next commit overwrites it.
        /// </summary>
        private void dgvRecords_CellClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvRecords.SelectedIndex > -1)
                {
                    dgvRecords.CurrentItem = dgvRecords.Items[dgvRecords.SelectedIndex];
                    DataRow row = dgvRecords.GetContainerFromItem(dgvRecords.CurrentItem) as DataRow;

                    foreach (object  item in dgvRecords.Items)
                    {
                        DataRow row1 = dgvRecords.GetContainerFromItem(item) as DataRow;
                        if (row1 != null)
                        {
                            row1.Cells["Select"].Content = Convert.ToBoolean("False");
                        }
                    }
                    if (row != null)
                    {
                        row.Cells["Select"].Content = !Convert.ToBoolean(row.Cells["Select"].Content);
                        EditRowIndex = dgvRecords.SelectedIndex;
                        IsAdd = false;
                        getDgvDetails(row.Cells["DrugID"].Content.ToString().Trim(), dgvRecords.SelectedIndex);
                    }
                }
            }
            catch (Exception ex)
            {
                txtItemSku.TextBox1.Focus();
                txtItemSku.TextBox1.SelectAll();
                Errorlog.WriteError("InventoryReturn", "dgvRecords_CellClick", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }
        /// <summary>
        /// Ticks every realized manual-grid row, ready for delete.
        /// </summary>
        private void btnManualSelectAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (object item in dgvRecords.Items)
                {
                    DataRow row = dgvRecords.GetContainerFromItem(item) as DataRow;
                    if (row != null)
                    {
                        row.Cells["Select"].Content = Convert.ToBoolean("True");
                    }
                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryReturn", "CalculateNetAmount", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Clears the tick on every realized manual-grid row.
        /// </summary>
        private void btnManualUnselectAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (object item in dgvRecords.Items)
                {
                    DataRow row = dgvRecords.GetContainerFromItem(item) as DataRow;
                    if (row != null)
                    {
                        row.Cells["Select"].Content = Convert.ToBoolean("False");
                    }
                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryReturn", "CalculateNetAmount", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Deletes the ticked manual-grid rows. A row with a real Recordid is deleted from
        /// RX_InventoryMgmt, its id is recorded in Deleted_Inventory, and the drug's stock is
        /// recomputed; every ticked row is then removed from the bound table. Requires rights code
        /// "77".
        /// </summary>
        private void btnManualDelete_Click(object sender, RoutedEventArgs e)
        {
            string AccessChecking = ClsGeneral.GetUserRights("77");

            if (AccessChecking != "FullAccess" && AccessChecking != "ReadOnly")
            {
                Validation.v.MsgBox("You are not Authorized. \n\r Please contact your Administrator...");
                txtManualSupplier.TextBox1.Focus();
                txtManualSupplier.TextBox1.SelectAll();
                return;
            }
            try
            {
                if (dgvRecords.Items.Count > 0)
                {
                    dgvRecords.BeginEdit(true);
                    // The loop runs over a copied list because rows are removed from the
                    // underlying table inside it.
                    foreach (object item in dgvRecords.Items.Cast<object>().ToList())
                    {
                        DataRow row = dgvRecords.GetContainerFromItem(item) as DataRow;
                        if (row != null)
                        {
                            try
                            {
                                if (Convert.ToBoolean(row.Cells["Select"].Content))
                                {
                                    if (ClsGeneral.IsNonZeroNumeric(row.Cells["Recordid"].Content.ToString().Trim()))
                                    {
                                        // Only rows loaded from an existing bill carry a non-zero
                                        // Recordid; new rows are simply dropped from the grid.
                                        DB.GetData("delete from rx_inventorymgmt where recordid='" + row.Cells["Recordid"].Content.ToString().Trim() + "'");
                                        try
                                        {
                                            // A failure to record the deletion is ignored; the
                                            // delete itself has already run.
                                            DB.GetData("insert into Deleted_Inventory(DeletedInvRecordid) values('" + row.Cells["Recordid"].Content.ToString().Trim() + "')");
                                        }
                                        catch { }
                                        DB.GetData("RXP_UpdateQTYInHand", "@DrugID", row.Cells["DrugID"].Content.ToString().Trim());
                                    }

                                    if (ClsGeneral.IsNonZeroNumeric(row.Cells["DrugID"].Content.ToString().Trim()))
                                    {
                                        DB.GetData("RXP_UpdateQTYInHand", "@DrugID", row.Cells["DrugID"].Content.ToString().Trim());
                                    }
                                    ((DataRowView)item).Row.Table.Rows.Remove(((DataRowView)item).Row);
                                }
                            }
                            catch { }
                        }
                    }
                    dgvRecords.EndEdit();
                    ResetItemInsertField();
                }
                GlobalData.GlobalVariables.DrugRID = "";
                GlobalData.GlobalVariables.DrugName = "";
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryReturn", "CalculateNetAmount", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Empties the grid and all entry and supplier fields, and clears the global current drug.
        /// </summary>
        private void btnManualResetAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                InitializeInv();
                ResetHeaderField();
                ResetItemInsertField();
                GlobalData.GlobalVariables.DrugRID = "";
                GlobalData.GlobalVariables.DrugName = "";
                txtManualSupplier.TextBox1.Focus();
                txtManualSupplier.TextBox1.SelectAll();
            }
            catch (Exception ex)
            {
                txtManualSupplier.TextBox1.Focus();
                txtManualSupplier.TextBox1.SelectAll();
                Errorlog.WriteError("InventoryReturn", "CalculateNetAmount", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Saves the manual grid. A row with a real Recordid (edit-bill mode) updates its
        /// RX_InventoryMgmt row and recomputes stock. A new row is written to ExpiriedItemQ with
        /// IsManual 1 and bill type BER, updating the first existing queue row of that drug if
        /// there is one. Each row is marked Updated "1" on success or "0" on error, and only failed
        /// rows stay in the grid. When none remain, a UserTrack entry is written and the screen is
        /// reset. Requires rights code "74".
        /// </summary>
        private void btnManualSave_Click(object sender, RoutedEventArgs e)
        {
            string AccessChecking = ClsGeneral.GetUserRights("74");

            if (AccessChecking != "FullAccess" && AccessChecking != "ReadOnly")
            {
                Validation.v.MsgBox("You are not Authorized. \n\r Please contact your Administrator...");
                txtManualSupplier.TextBox1.Focus();
                txtManualSupplier.TextBox1.SelectAll();
                return;
            }
            try
            {
                if (dgvRecords.Items.Count <= 0)
                {
                    Validation.v.MsgBox("Invalid Bill NO...");
                    txtItemSku.TextBox1.Focus();
                    txtItemSku.TextBox1.SelectAll();
                    return;
                }
                string iBillNo = "";
                // The generated BER_ number is used only in the UserTrack record; the queue rows
                // get BillNo "BER".
                if (iBillNo.Trim() == "")
                    iBillNo = "BER_" + GARLADOR.ClsGeneral.GenerateUniqueIntegerID().ToString().Substring(0, 5);
                DataTable dtExpiredQ;

                foreach (object item in dgvRecords.Items)
                {
                    DataRow row = dgvRecords.GetContainerFromItem(item) as DataRow;
                    if (row != null)
                    {
                        try
                        {
                            string Subquery = "";
                            string iDate = GetdefaultExpiry();
                            // The row's own expiry replaces the default straight away.
                            iDate=row.Cells["Expiry"].Content.ToString().Replace("'","").Trim();
                            if (ClsGeneral.IsNonZeroNumeric(row.Cells["Recordid"].Content.ToString().Trim()))
                            {
                                // The update writes QtyOut as the unit quantity without a minus
                                // sign and QtyPurchase as the pack quantity, then selects the
                                // row's DrugID so stock can be recomputed for it.
                                Subquery = "update RX_InventoryMgmt set VendorID='" + row.Cells["VendorId"].Content.ToString().Trim() + "',DrugID='" + row.Cells["DrugID"].Content.ToString().Trim() + "',Batch='" + row.Cells["Batch"].Content.ToString().Replace("'", "''").Trim() + "',Expiry='" + iDate + "',QtyOut='" + row.Cells["TotalQty"].Content.ToString().Replace("'", "''").Replace("-","").Trim() + "',ReturnedQty='" + row.Cells["TotalQty"].Content.ToString().Replace("'", "''").Trim() + "',QtyPurchase='" + row.Cells["Qty"].Content.ToString().Replace("'", "''").Trim() + "',QtyIn='0',FQty='0',MRP='" + row.Cells["MRP"].Content.ToString().Replace("'", "''").Trim() + "',Unit='" + row.Cells["Unit"].Content.ToString().Replace("'", "''").Trim() + "',Ptrate='" + row.Cells["Ptrate"].Content.ToString().Replace("'", "''").Trim() + "',PurchaseRate='" + row.Cells["PurchaseRate"].Content.ToString().Replace("'", "''").Trim() + "',VAT='" + row.Cells["VAT"].Content.ToString().Replace("'", "''").Trim() + "',NetAmt='" + row.Cells["NetAmt"].Content.ToString().Replace("'", "''").Trim()+ "',ModifiedBy='" + GlobalData.GlobalVariables.RPHRecordID + "',ModifiedDate=getdate() where recordid='" + row.Cells["Recordid"].Content.ToString().Trim() + "'; select DrugID from RX_InventoryMgmt where recordid='" + row.Cells["Recordid"].Content.ToString().Trim() + "'";
                                DataTable dtInventory = DB.GetData(Subquery);
                                if (dtInventory.Rows.Count > 0)
                                {
                                    DB.GetData("RXP_UpdateQTYInHand", "@DrugID", dtInventory.Rows[0]["DrugID"].ToString().Trim());
                                }
                                row.Cells["Updated"].Content = "1";
                            }
                            else
                            {
                                if (ClsGeneral.IsNumeric(row.Cells["DrugID"].Content.ToString().Trim()))
                                {
                                    // Any existing queue row of the drug matches, whatever its
                                    // IsManual value, and only the first match is updated.
                                    dtExpiredQ = DB.GetData("select RecordID from ExpiriedItemQ where ItemNo='" + row.Cells["DrugID"].Content.ToString().Replace("'", "").Trim() + "'");
                                    if (dtExpiredQ.Rows.Count > 0)
                                    {
                                        // The queue row takes the pack quantity as both ReturnQty
                                        // and QOH, with IsManual 1, which puts it straight into
                                        // the ready-to-return grouping.
                                        DB.GetData("update ExpiriedItemQ set MRP ='"+row.Cells["MRP"].Content.ToString().Replace("'","''").Trim()+"',Unit = '"+row.Cells["Unit"].Content.ToString().Replace("'","''").Trim()+"',ReturnQty='"+row.Cells["Qty"].Content.ToString().Replace("'","''").Trim()+"',PurchaseRate='"+row.Cells["PurchaseRate"].Content.ToString().Replace("'","''").Trim()+"',NetAmt='" + row.Cells["NetAmt"].Content.ToString().Replace("'","''").Trim() + "',IsManual='1',VendorID='" + row.Cells["VendorId"].Content.ToString().Trim() + "',Batch='" + row.Cells["Batch"].Content.ToString().Replace("'", "").Trim() + "', Expiry='" + row.Cells["Expiry"].Content.ToString().Replace("'", "").Trim() + "', QOH='" + row.Cells["Qty"].Content.ToString().Replace("'", "").Trim() + "', CreatedDate=getdate(), CreatedBy='" + GlobalData.GlobalVariables.RPHRecordID.Replace("'", "").Trim() + "' where RecordID='" + dtExpiredQ.Rows[0]["RecordID"].ToString().Replace("'", "").Trim() + "'");
                                    }
                                    else
                                    {
                                        DB.GetData("insert into ExpiriedItemQ(ReturnQty,PurchaseRate,NetAmt,IsManual, BillNo,VendorID,ItemNo,Batch,Expiry,QOH,CreatedDate,CreatedBy,MRP,Unit) values('" + row.Cells["Qty"].Content.ToString().Replace("'", "''").Trim() + "','" + row.Cells["PurchaseRate"].Content.ToString().Replace("'", "''").Trim() + "','" + row.Cells["NetAmt"].Content.ToString().Replace("'", "''").Trim() + "','1','BER','" + row.Cells["VendorId"].Content.ToString().Trim() + "','" + row.Cells["DrugID"].Content.ToString().Replace("'", "").Trim() + "','" + row.Cells["Batch"].Content.ToString().Replace("'", "").Trim() + "','" + row.Cells["Expiry"].Content.ToString().Replace("'", "").Trim() + "','" + row.Cells["Qty"].Content.ToString().Replace("'", "").Trim() + "',getdate(),'" + GlobalData.GlobalVariables.RPHRecordID.Replace("'", "").Trim() + "','" + row.Cells["MRP"].Content.ToString().Replace("'", "''").Trim() + "','" + row.Cells["Unit"].Content.ToString().Replace("'", "''").Trim() + "')");
                                    }
                                }
                                // The row is marked as updated whether or not its DrugID was
                                // numeric.
                                row.Cells["Updated"].Content = "1";
                            }
                        }
                        catch (Exception ex)
                        {
                            // Failed rows are marked "0" so the filter below keeps them for
                            // another try.
                            row.Cells["Updated"].Content = "0";
                            Errorlog.WriteError("InventoryReturn", "btnSave_Click - " + row.Cells["ItemName"].Content.ToString().Trim(), ex.Message, ex.StackTrace);
                            Validation.v.MsgBox(ex.Message);
                        }
                    }
                }
                try
                {
                    if (dgvRecords.ItemsSource != null)
                    {
                        if (dgvRecords.Items.Count > 0)
                        {
                            dtInventory = ClsGeneral.DataViewAsDataTable(dgvRecords);
                            if (dtInventory.Rows.Count > 0)
                            {
                                // Keeps only rows marked "0". CopyToDataTable throws when no row
                                // matches, and the catch below then resets the grid to empty,
                                // which is the path taken when everything saved.
                                dtInventory = dtInventory.Select("Updated=0").CopyToDataTable();
                                if (dtInventory.Rows.Count > 0)
                                {
                                    dgvRecords.ItemsSource = dtInventory.DefaultView;
                                    dgvWidthSetting();
                                }
                                else
                                {
                                    InitializeInv();
                                }
                            }
                        }
                    }
                }
                catch {
                    InitializeInv();
                }
                // An empty grid here means every row was saved.
                if (dgvRecords.Items.Count <= 0)
                {
                    Validation.v.MsgBox("Items added to ready to return Q successfully...");
                    // The UserTrack row records action type '28' with the generated bill number
                    // and no drug.
                    DB.GetData("insert into UserTrack(UserRecordID,ActionType,PurchaseBillNo,PurchaseDrugID,CreatedDate) values('" + GlobalData.GlobalVariables.RPHRecordID + "','28','" + iBillNo.Trim() + "','',getdate())");
                    InitializeInv();
                    ResetHeaderField();
                    ResetItemInsertField();
                    GlobalData.GlobalVariables.DrugRID = "";
                    GlobalData.GlobalVariables.DrugName = "";
                    txtManualSupplier.TextBox1.Focus();
                    txtManualSupplier.TextBox1.SelectAll();
                }
                else
                {
                    GlobalData.GlobalVariables.DrugRID = "";
                    GlobalData.GlobalVariables.DrugName = "";
                    txtManualSupplier.TextBox1.Focus();
                    txtManualSupplier.TextBox1.SelectAll();
                }
                Cursor = Cursors.Arrow;
            }
            catch (Exception ex)
            {
                Cursor = Cursors.Arrow;
                txtManualSupplier.TextBox1.Focus();
                txtManualSupplier.TextBox1.SelectAll();
                Errorlog.WriteError("InventoryReturn", "btnSave_Click", ex.Message, ex.StackTrace);
                Validation.v.MsgBox(ex.Message);
            }
        }
    #endregion

        #region "TABCONTROL EVENTS"

        /// <summary>
        /// Moves focus to the first field of the newly selected tab; selecting the ready-to-return
        /// tab also refills the supplier filter and reloads the grouped list. Selection events
        /// whose source is not a TabItem are ignored.
        /// </summary>
        private void tabControl1_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.Source is TabItem)
            {
                if (tbccreatemanually.IsSelected)
                {
                    txtItemSku.TextBox1.Focus();
                    txtItemSku.TextBox1.SelectAll();
                }
                else if (tbcautocreate.IsSelected)
                {
                    txtAutoSupplier.TextBox1.Focus();
                    txtAutoSupplier.TextBox1.SelectAll();
                }
                else if(tbcGENERATEEXPIREDQ.IsSelected)
                {
                    txtExpiredQSupplier.TextBox1.Focus();
                    txtExpiredQSupplier.TextBox1.SelectAll();
                }
                else if (tbcREADYTORETURN.IsSelected)
                {
                    fillCmbSupplier();
                    btnGenerateReadyToReturn.Focus();
                    getDataGroupByVendor();
                }
                else
                {
                    btnClose.Focus();
                }
            }
        }
        #endregion

        /// <summary>
        /// Return type index 1 disables the date picker, matching GetAutoCreateData, which applies
        /// the expiry cutoff only for index 0.
        /// </summary>
        private void cmbReturnType_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbReturnType.SelectedIndex == 1)
                dtpTo.IsEnabled = false;
            else
                dtpTo.IsEnabled = true;
        }
     
        /// <summary>
        /// Multiplies ReturnQty by MRP for each row whose container is found, writes the product
        /// into the row's Total cell, and puts the sum in lblamount. For example, quantities 2 and
        /// 3 at MRP 10 give 50.
        /// </summary>
        private void CalCulateAmount()
        {
            double Amt = 0;
            try
            {
                if (dgvExpiredQ != null && dgvExpiredQ.Items.Count >0)
                {
                    foreach (object item in dgvExpiredQ.Items)
                    {
                        DataRow row = dgvRecords.GetContainerFromItem(item) as DataRow;
                        if (row != null)
                        {
                            if (row.Cells["ReturnQty"].Content.ToString() != "" && row.Cells["MRP"].Content.ToString() != "")
                            {
                                if (ClsGeneral.IsNumeric(row.Cells["ReturnQty"].Content.ToString()) && ClsGeneral.IsNumeric(row.Cells["MRP"].Content.ToString()))
                                {
                                    double QTY = Convert.ToDouble(row.Cells["ReturnQty"].Content.ToString());
                                    double MRP = Convert.ToDouble(row.Cells["MRP"].Content.ToString());
                                    row.Cells["Total"].Content = QTY * MRP;
                                    Amt += QTY * MRP;
                                }
                            }
                        }
                    }
                    lblamount.Content = string.Format("{0:0}", Amt.ToString().Trim());
                }
            }
            catch { }
        }
        /// <summary>
        /// Writes the typed return quantity into the selected expired-queue row when it does not
        /// exceed that row's QOH, with a non-numeric QOH counting as 0. It then resets the box to
        /// "0" and recomputes the amount. For example, QOH 5 accepts 5 but rejects 6.
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                

                if (txtReturnQty.Text.Trim() =="" || !ClsGeneral.IsNumeric(txtReturnQty.Text.Trim()))
                {
                    Validation.v.MsgBox("Invalid Qty....");
                    txtReturnQty.Focus();
                    txtReturnQty.SelectAll();
                    return;
                }
                if (dgvExpiredQ.Items.Count >0)
                {
                    try
                    {
                        dgvExpiredQ.CurrentItem = dgvExpiredQ.Items[dgvExpiredQ.SelectedIndex];
                        DataRow dr = dgvExpiredQ.GetContainerFromItem(dgvExpiredQ.CurrentItem) as DataRow;
                        if (dr != null)
                        {
                            double dQOH = 0;
                            if(ClsGeneral.IsNumeric(dr.Cells["QOH"].Content.ToString()))
                            {
                                dQOH = Convert.ToDouble(dr.Cells["QOH"].Content.ToString());
                            }
                            if (dQOH >= Convert.ToDouble(txtReturnQty.Text.Trim()))
                            {
                                dr.Cells["ReturnQty"].Content = txtReturnQty.Text.Trim().ToString();
                                txtReturnQty.Tag = "0";
                                txtReturnQty.Text = "0";
                            }
                            else
                            {
                                Validation.v.MsgBox("Qty Return can not be larger then QOh....");
                                txtReturnQty.Focus();
                                txtReturnQty.SelectAll();
                                return;
                            }
                        }
                    }
                    catch (Exception ex)
                    {

                        Errorlog.WriteError("CreatePO", "btnAdd_Click", ex.Message, ex.StackTrace);
                    }
                    CalCulateAmount();
                }
                else
                {
                    Validation.v.MsgBox("No Record Found...");
                    btnGenerateReadyToReturn.Focus();
                    return;
                }
            }
            catch { }
        }
        /// <summary>
        /// Changing the supplier filter reloads the grouped list.
        /// </summary>
        private void cmbSuggestedSupplier_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            getDataGroupByVendor();
        }

        /// <summary>
        /// Double-clicking a grouped row opens the item popup for its vendor and bill type through
        /// GetReadyToReturnData.
        /// </summary>
        private void dgvGroupByVendor_CellDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (dgvGroupByVendor.SelectedIndex > -1)
                    {
                        dgvGroupByVendor.CurrentItem = dgvGroupByVendor.Items[dgvGroupByVendor.SelectedIndex];
                        DataRow row = dgvGroupByVendor.GetContainerFromItem(dgvGroupByVendor.CurrentItem) as DataRow;
                        if (row != null)
                        {
                            if (row.Cells["VendorId"].Content.ToString().Trim() != "" && row.Cells["BillNo"].Content.ToString().Trim() != "")
                            {
                                string Vendor = row.Cells["VendorId"].Content.ToString().Trim();
                                string bill = row.Cells["BillNo"].Content.ToString().Trim();
                                GetReadyToReturnData(Vendor, bill);
                            }
                        }
                    }
            
        }
            catch { }
        }
        /// <summary>
        /// Enter in the return quantity box moves focus to btnAdd.
        /// </summary>
        private void txtReturnQty_KeyPress_1(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    btnAdd.Focus();
                }
            }
            catch { }
        }
        /// <summary>
        /// Prints the auto-create grid through PrintReport; requires rights code "75".
        /// </summary>
        private void btnAutoCreatePrint_Click(object sender, RoutedEventArgs e)
        {
            string AccessChecking = ClsGeneral.GetUserRights("75");

            if (AccessChecking != "FullAccess" && AccessChecking != "ReadOnly")
            {
                Validation.v.MsgBox("You are not Authorized. \n\r Please contact your Administrator...");
                txtAutoSupplier.TextBox1.Focus();
                txtAutoSupplier.TextBox1.SelectAll();
                return;
            }
            else
                PrintReport("", dgvAutoCreate);   
        }
        /// <summary>
        /// Prints dgvReadyToReturn through PrintReport; requires rights code "75", and errors are
        /// ignored.
        /// </summary>
        private void btnReadyToReturnPrint_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                string AccessChecking = ClsGeneral.GetUserRights("75");

                if (AccessChecking != "FullAccess" && AccessChecking != "ReadOnly")
                {
                    Validation.v.MsgBox("You are not Authorized. \n\r Please contact your Administrator...");
                    txtAutoSupplier.TextBox1.Focus();
                    txtAutoSupplier.TextBox1.SelectAll();
                    return;
                }
                PrintReport("", dgvReadyToReturn);
            }
            catch { }
        }
        /// <summary>
        /// Loads the expired-queue list; anything thrown is ignored here.
        /// </summary>
        private void btnGenExpiredQ_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                getDataFromExpiredQ();
            }
            catch { }
        }
        /// <summary>
        /// Ticks Select on every realized expired-queue row.
        /// </summary>
        private void btnSelAllExpiredQ_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (object item in dgvExpiredQ.Items)
                {
                    DataRow row = dgvExpiredQ.GetContainerFromItem(item) as DataRow;
                    if (row != null)
                    {
                        row.Cells["Select"].Content = Convert.ToBoolean("True");
                    }
                }
            }
            catch (Exception ex)
            {
                Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("ExpiredItemReport", "btnSelectAll_Click", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Clears Select on every realized expired-queue row.
        /// </summary>
        private void btnUnSelectAllExQ_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (object item in dgvExpiredQ.Items)
                {
                    DataRow row = dgvExpiredQ.GetContainerFromItem(item) as DataRow;
                    if (row != null)
                    {
                        row.Cells["Select"].Content = Convert.ToBoolean("False");
                    }
                }
            }
            catch (Exception ex)
            {
                Validation.v.MsgBox(ex.Message);
                Errorlog.WriteError("ExpiredItemReport", "btnSelectAll_Click", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Runs the expired-queue send; anything thrown is ignored here.
        /// </summary>
        private void btnSendToReturnQ_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                btnSendToReturnQFromExpired();
            }
            catch { }
        }

        /// <summary>
        /// Clicking an expired-queue row makes it the only ticked row and prefills the return
        /// quantity with its QOH, or with its current ReturnQty when QOH is not numeric. SNo is
        /// kept in the box's Tag, and focus moves there for btnAdd_Click.
        /// </summary>
        private void dgvExpiredQ_CellClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvExpiredQ.SelectedIndex > -1)
                {
                    dgvExpiredQ.CurrentItem = dgvExpiredQ.Items[dgvExpiredQ.SelectedIndex];
                    DataRow row = dgvExpiredQ.GetContainerFromItem(dgvExpiredQ.CurrentItem) as DataRow;

                    foreach (object item in dgvExpiredQ.Items)
                    {
                        DataRow row1 = dgvExpiredQ.GetContainerFromItem(item) as DataRow;
                        if (row1 != null)
                        {
                            row1.Cells["Select"].Content = Convert.ToBoolean("False");
                        }
                    }

                    if (row != null)
                    {
                        row.Cells["Select"].Content = !Convert.ToBoolean(row.Cells["Select"].Content);
                        if (row.Cells["QOH"].Content.ToString() != "" && ClsGeneral.IsNumeric(row.Cells["QOH"].Content.ToString()))
                        {
                            txtReturnQty.Text = row.Cells["QOH"].Content.ToString();
                        }
                        else
                        {
                            txtReturnQty.Text = row.Cells["ReturnQty"].Content.ToString();
                        }
                        txtReturnQty.Tag = row.Cells["SNo"].Content.ToString();
                        txtReturnQty.Focus();
                        txtReturnQty.SelectAll();
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Enter in this return quantity box also moves focus to btnAdd.
        /// </summary>
        private void txtReturnQty_KeyPress_2(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    btnAdd.Focus();
                }
            }
            catch { }
        }

        /// <summary>
        /// Makes the clicked grouped row the only ticked one, or unticks it if it was already
        /// ticked.
        /// </summary>
        private void dgvGroupByVendor_CellClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvGroupByVendor.SelectedIndex > -1)
                {
                    dgvGroupByVendor.CurrentItem = dgvGroupByVendor.Items[dgvGroupByVendor.SelectedIndex];
                    DataRow row = dgvGroupByVendor.GetContainerFromItem(dgvGroupByVendor.CurrentItem) as DataRow;
                    foreach (object item in dgvGroupByVendor.Items)
                    {
                        DataRow row1 = dgvGroupByVendor.GetContainerFromItem(item) as DataRow;
                        if (row1 != null)
                        {
                            row1.Cells["Select"].Content = Convert.ToBoolean("False");
                        }
                    }
                    if (row != null)
                    {
                        row.Cells["Select"].Content = !Convert.ToBoolean(row.Cells["Select"].Content);
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Enter in the expired-queue supplier search moves focus to the send button.
        /// </summary>
        private void txtExpiredQSupplier_KeyPress(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {                    
                    btnSendToReturnQ.Focus();
                }
            }
            catch { }
        }
        /// <summary>
        /// Opens the supplier drop-down when the combo is entered.
        /// </summary>
        private void cmbManualSupplier_Enter(object sender, RoutedEventArgs e)
        {
            try
            {
                cmbManualSupplier.IsDropDownOpen = true;
            }
            catch { }
        }

        /// <summary>
        /// Enter normalizes the typed month through ClsGeneral.validateExPMonth; errors are
        /// ignored.
        /// </summary>
        private void txtExpMonth_KeyPress(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    if (txtExpMonth.Text.Trim() != "")
                    {
                        txtExpMonth.Text = ClsGeneral.validateExPMonth(txtExpMonth.Text.Trim());
                    }
                }
            }
            catch
            { }

        }

        /// <summary>
        /// Enter on the supplier combo moves on to the net amount box, where the next Enter commits
        /// the entry.
        /// </summary>
        private void cmbManualSupplier_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                txtNetAmt.Focus();
                txtNetAmt.SelectAll();
            }
        }
    }
}
