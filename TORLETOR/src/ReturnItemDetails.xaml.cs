/*
 * Shows a vendor's queued stock-return lines from ExpiriedItemQ in an Xceed grid and lets the user
 * select or delete lines, print or export an item list, and post the returns into
 * RX_InventoryMgmt. Rows arrive either from dtBatch, which the caller fills before the window
 * loads, or from GetData, which requeries the queue by VendorId and BillNo and closes the window
 * when nothing is left. Each load runs dgvReadyToReturnWidthSetting, which sets up the columns,
 * resets the shared totals and queues DoRow2 for every row to format prices and sum the MRP and
 * net-amount labels. btnReadyToReturn_Click writes one inventory row per valid line under a shared
 * return number, removes the queue line, previews the return statement through PrintReturnReport
 * and then reloads through GetData. The printer chosen in the first print dialog is kept in fields
 * and reused for later prints from this window.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Data;
using TORLETOR.POS.POSReports;


namespace TORLETOR
{
    public partial class ReturnItemDetails : Window
    {
        /// <summary>
        /// Rows to show when the window loads, filled by the caller beforehand; if it is null or
        /// has no rows, the grid stays empty until GetData runs.
        /// </summary>
        public DataTable dtBatch = new DataTable();
        /// <summary>
        /// Filters GetData and picks the supplier in PrintReturnReport; btnReadyToReturn_Click
        /// overwrites it with each processed row's VendorId, so the last posted row decides the
        /// supplier on the statement.
        /// </summary>
        public string VendorId = "";
        /// <summary>
        /// Matched as a substring (LIKE '%value%') in GetData; GetData does nothing while this or
        /// VendorId is empty.
        /// </summary>
        public string BillNo = "";
        /// <summary>
        /// Running sum of ReturnQty × MRP built by the queued DoRow2 calls and reset in
        /// dgvReadyToReturnWidthSetting before they are queued.
        /// </summary>
        double MRPtotal = 0;
        /// <summary>
        /// Running sum of the NetAmt cells, reset and accumulated the same way as MRPtotal.
        /// </summary>
        double Netamttotal = 0;
        /// <summary>
        /// Despite its name, DoRow2 stores the current row's ReturnQty here, not its quantity on
        /// hand.
        /// </summary>
        double QOH = 0;
        double mrp = 0;
        double PRate = 0;
        /// <summary>
        /// Empty until the first print dialog is confirmed; once set, later prints skip the dialog
        /// and go straight to this printer.
        /// </summary>
        string PrinterName = "";
        /// <summary>
        /// Copies and page range saved by PrintReport from the first confirmed dialog and reused
        /// for later direct prints.
        /// </summary>
        int PrinterCopies = 1;
        int PrinterFromPage = 0;
        int PrinterToPage = 0;

        public ReturnItemDetails()
        {
            InitializeComponent();
        }

        private void btnSelectAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Rows whose container comes back null are skipped, so only rows that currently
                // have a container get ticked.
                foreach (object itm in dgvReadyToReturn.Items)
                {
                    Xceed.Wpf.DataGrid.DataRow dataItem = dgvReadyToReturn.GetContainerFromItem(itm) as Xceed.Wpf.DataGrid.DataRow;
                    if (dataItem != null)
                    {
                        // Convert.ToBoolean("True") yields true, so every reached row's Select
                        // cell is ticked.
                        dataItem.Cells["Select"].Content = Convert.ToBoolean("True");
                    }
                }
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("ModifyExpiredItemReport", "btnSelectAll_Click", ex.Message, ex.StackTrace);
            }
        }

        private void btnUnselectAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (object itm in dgvReadyToReturn.Items)
                {
                    Xceed.Wpf.DataGrid.DataRow dataItem = dgvReadyToReturn.GetContainerFromItem(itm) as Xceed.Wpf.DataGrid.DataRow;
                    if (dataItem != null)
                    {
                        // Convert.ToBoolean("False") yields false, clearing the Select cell on
                        // every row that has a container.
                        dataItem.Cells["Select"].Content = Convert.ToBoolean("False");
                    }
                }
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("ModifyExpiredItemReport", "btnUnselect_Click", ex.Message, ex.StackTrace);
            }
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With an empty grid only the focus moves to Cancel; nothing is deleted.
                if (!(dgvReadyToReturn.Items.Count <= 0))
                {
                    // Set once any queue row is deleted, so the grid is requeried only when
                    // something changed.
                    bool bStatus = false;
                    foreach (object itm in dgvReadyToReturn.Items)
                    {
                        // Each row has its own try, so a failing row is silently skipped and the
                        // remaining selected rows are still deleted.
                        try
                        {
                            Xceed.Wpf.DataGrid.DataRow dataItem = dgvReadyToReturn.GetContainerFromItem(itm) as Xceed.Wpf.DataGrid.DataRow;
                            if (dataItem != null)
                            {
                                if (Convert.ToBoolean(dataItem.Cells["Select"].Content) == true)
                                {
                                    // Only a Recordid that passes IsNonZeroNumeric is used in the
                                    // delete, so rows with a blank or zero id are left alone.
                                    if (GARLADOR.ClsGeneral.IsNonZeroNumeric(dataItem.Cells["Recordid"].Content.ToString().Trim()))
                                    {
                                        // The delete is sent through the same GetData helper used
                                        // for queries; the returned table is ignored.
                                        GARLADOR.BLL.DB.GetData("delete from ExpiriedItemQ where recordid='" + dataItem.Cells["Recordid"].Content.ToString().Trim() + "'");
                                        bStatus = true;
                                    }
                                }
                            }
                        }
                        catch { }
                    }
                    // GetData either rebinds the grid with the remaining queue rows or closes the
                    // window if none remain; it returns without touching the grid when VendorId or
                    // BillNo is empty.
                    if (bStatus)
                        GetData();
                }
                else
                {
                    btnCancel.Focus();
                    return;
                }
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("ModifyExpiredItemReport", "btnDelete_Click", ex.Message, ex.StackTrace);
            }
            finally
            {
                // Runs on every path, including the early return and after an error, so focus
                // always ends on Cancel.
                btnCancel.Focus();
            }
        }

        private void GetData()
        {
            try
            {
                // Both filters must be set; otherwise the method returns and the current grid
                // contents stay as they are.
                if (!(VendorId != "" && BillNo != ""))
                    return;
                // SNo is numbered in ItemName order; ReturnQty is selected twice, as the hidden
                // ReQty and the editable ReturnQty, both defaulting to '0'. MRP and PurchaseRate
                // come from the first RX_InventoryMgmt row for the same drug and batch. Only queue
                // rows with QOH above zero for this vendor, whose BillNo contains BillNo, are
                // listed. Single quotes in both filters are doubled before they are placed in the
                // SQL text.
                string sQry = @"select ROW_NUMBER() over (order by dr.ItemName ) as 'SNo', ei.Recordid,ei.BillNo,dr.ItemNumber,dr.ItemName,ve.VendorName as 'Supplier',
dr.Mfg,dr.Size,ei.Batch,ei.Expiry,ei.QOH,isnull(ei.ReturnQty,'0') as 'ReQty',isnull(ei.ReturnQty,'0') as 'ReturnQty',
(select top 1 mrp from RX_InventoryMgmt where DrugID = ei.ItemNo and Batch = ei.Batch)  as 'MRP',
(select top 1 PurchaseRate from RX_InventoryMgmt where DrugID = ei.ItemNo and Batch = ei.Batch) as 'PurchaseRate',
isnull(ei.NetAmt,'0') as 'NetAmt',isnull(ei.IsManual,0) as 'IsManual',VendorId from ExpiriedItemQ ei left outer join RX_Drug dr on dr.ItemNumber=ei.ItemNo
left outer join RX_vendor ve on ve.Recordid=ei.vendorid 
where convert(money,isnull(ei.QOH,'0'))>0 and ei.Vendorid = '" + VendorId.Replace("'", "''") + "' and BillNo like '%" + BillNo.Replace("'", "''") + "%' order by dr.ItemName";
                DataTable dt = GARLADOR.BLL.DB.GetData(sQry);
                // An empty result closes the window, so after the last line is returned or deleted
                // the dialog goes away by itself.
                if (dt.Rows.Count > 0)
                {
                    dgvReadyToReturn.ItemsSource = GARLADOR.ClsGeneral.modifyTable(dt, false).DefaultView;
                    dgvReadyToReturnWidthSetting();
                }
                else
                {
                    // Reached after a delete or a return empties the queue for this vendor and
                    // bill.
                    Close();
                }
            }
            catch {}
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void dgvReadyToReturnWidthSetting()
        {
            try
            {

                // The hidden columns (RecordID, ReQty, VendorID, Supplier, NetAmt, IsManual,
                // BillNo) stay in the row, so the delete, return and DoRow2 code can still read
                // their cells by name.
                dgvReadyToReturn.Columns["RecordID"].Visible = false;
                dgvReadyToReturn.Columns["Select"].Title = "";
                dgvReadyToReturn.Columns["SNo"].Title = "";
                dgvReadyToReturn.Columns["PurchaseRate"].Title = "PRate";
                dgvReadyToReturn.Columns["ReQty"].Visible = false;
                dgvReadyToReturn.Columns["VendorID"].Visible = false;
                dgvReadyToReturn.Columns["Supplier"].Visible = false;
                dgvReadyToReturn.Columns["NetAmt"].Visible = false;
                dgvReadyToReturn.Columns["IsManual"].Visible = false;
                dgvReadyToReturn.Columns["BillNo"].Visible = false;
                dgvReadyToReturn.Columns["ItemNumber"].Title = "ItemNo";
                dgvReadyToReturn.Columns["Supplier"].Title = "Supplier";
                dgvReadyToReturn.Columns["Mfg"].Title = "Company";

                // Every listed column is locked except ReturnQty, MRP and PurchaseRate, so
                // ReturnQty is the field the user edits before posting returns.
                dgvReadyToReturn.Columns["BillNo"].ReadOnly = true;
                dgvReadyToReturn.Columns["Select"].ReadOnly = true;
                dgvReadyToReturn.Columns["SNo"].ReadOnly = true;
                dgvReadyToReturn.Columns["ItemNumber"].ReadOnly = true;
                dgvReadyToReturn.Columns["ItemName"].ReadOnly = true;
                dgvReadyToReturn.Columns["Supplier"].ReadOnly = true;
                dgvReadyToReturn.Columns["Mfg"].ReadOnly = true;
                dgvReadyToReturn.Columns["Size"].ReadOnly = true;
                dgvReadyToReturn.Columns["Batch"].ReadOnly = true;
                dgvReadyToReturn.Columns["Expiry"].ReadOnly = true;
                dgvReadyToReturn.Columns["QOH"].ReadOnly = true;                
                // The column lists passed here are handed to a shared grid helper; the column
                // names must match the grid's columns exactly.
                GARLADOR.ClsGeneral.gridsetting(dgvReadyToReturn, "QOH,Size,Expiry,ReturnQty,Total,PRate,MRP", "SNo,Select");

                // Totals are cleared before the per-row calls are queued, so each load starts from
                // zero instead of adding to the last load's sums.
                MRPtotal = 0;
                Netamttotal = 0;
                QOH = 0;
                mrp = 0;
                PRate = 0;

                // Each row is queued at ApplicationIdle rather than handled here, so DoRow2 runs
                // after layout, when row containers can exist; rows still without a container add
                // nothing to the totals.
                foreach (object itm in dgvReadyToReturn.Items)
                {
                    this.Dispatcher.BeginInvoke(new Action<object>(DoRow2), System.Windows.Threading.DispatcherPriority.ApplicationIdle, new object[] { itm });
                    
                }
            }
            catch(Exception ce) {
                // Errors are only logged here; no message is shown to the user.
                GARLADOR.BLL.Errorlog.WriteError("ModifyExpiredItemReport", "dgvWidthSetting", ce.Message, ce.StackTrace);
            }
        }

        /// <summary>
        /// Formats one grid row and adds it to the shared totals, then rewrites both total labels,
        /// so the labels show the full sums after the last queued call. Example: ReturnQty 3 and
        /// MRP 12.5 add 37.50 to MRPtotal, and NetAmt 30 adds 30 to Netamttotal.
        /// </summary>
        private void DoRow2(object item)
        {
            Xceed.Wpf.DataGrid.DataRow dataItem = dgvReadyToReturn.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;
            if (dataItem != null)
            {
                // Nothing is formatted or added for a row whose ReturnQty is not numeric, but its
                // ReturnQty cell is still colored below.
                if (GARLADOR.ClsGeneral.IsNumeric(dataItem.Cells["ReturnQty"].Content.ToString().Trim()))
                {
                    // ReturnQty is reformatted and counted in MRPtotal only when MRP is numeric; a
                    // row with a blank MRP adds nothing to the MRP total.
                    if (GARLADOR.ClsGeneral.IsNumeric(dataItem.Cells["MRP"].Content.ToString().Trim()))
                    {
                        // ReturnQty is rewritten with two decimals, so a value of 2 shows as 2.00.
                        dataItem.Cells["ReturnQty"].Content = string.Format("{0:0.00}", Convert.ToDouble(dataItem.Cells["ReturnQty"].Content.ToString().Trim()));
                        QOH = Convert.ToDouble(dataItem.Cells["ReturnQty"].Content.ToString().Trim());
                        mrp = Convert.ToDouble(dataItem.Cells["MRP"].Content.ToString().Trim());
                        MRPtotal = MRPtotal + QOH * mrp;
                    }
                    // NetAmt is summed whether or not MRP was numeric; it is read without Trim,
                    // unlike the other cells.
                    if (GARLADOR.ClsGeneral.IsNumeric(dataItem.Cells["NetAmt"].Content.ToString().Trim()))
                    {
                        Netamttotal = Netamttotal + Convert.ToDouble(dataItem.Cells["NetAmt"].Content.ToString());
                    }
                    if (GARLADOR.ClsGeneral.IsNumeric(dataItem.Cells["PurchaseRate"].Content.ToString().Trim()))
                    {
                        dataItem.Cells["PurchaseRate"].Content = string.Format("{0:0.00}", Convert.ToDouble(dataItem.Cells["PurchaseRate"].Content.ToString().Trim()));
                    }
                    if (GARLADOR.ClsGeneral.IsNumeric(dataItem.Cells["MRP"].Content.ToString().Trim()))
                    {
                        dataItem.Cells["MRP"].Content = string.Format("{0:0.00}", Convert.ToDouble(dataItem.Cells["MRP"].Content.ToString().Trim()));
                    }
                }
                // White background with crimson text marks ReturnQty as the cell the user should
                // edit.
                dataItem.Cells["ReturnQty"].Background = Brushes.White;
                dataItem.Cells["ReturnQty"].Foreground = Brushes.Crimson;
            }
            // The labels are updated even when this row had no container, so they always show the
            // sums gathered so far.
            lblamount.Content = string.Format("{0:0.00}", Convert.ToDouble(MRPtotal));
            lblTotalNetAMt.Content = string.Format("{0:0.00}", Netamttotal);
        }

        private void ReturnItemDetails_Load(object sender, RoutedEventArgs e)
        {
            try
            {
                // Runs only when the caller supplied rows; otherwise the window opens empty and
                // both labels keep their designer values.
                if (dtBatch != null && dtBatch.Rows.Count > 0)
                {
                    // The labels are reset before binding because DoRow2 adds to them only after
                    // the queued calls run.
                    lblamount.Content = "0";
                    lblTotalNetAMt.Content = "0";
                    dgvReadyToReturn.ItemsSource = GARLADOR.ClsGeneral.modifyTable(dtBatch, false).DefaultView;
                    dgvReadyToReturnWidthSetting();
                }
            }
            catch { }
        }

        /// <summary>
        /// Builds ExpiredItemReport from the grid's current rows and the store name. An empty type
        /// prints it; any other value opens the viewer instead. The report file is loaded from two
        /// folders above the application's base directory, so that layout must exist at run time.
        /// </summary>
        private void PrintReport(string type)
        {
            try
            {
                CreatePO ob = new CreatePO();
                ExpiredItemDS datewiseDS = new ExpiredItemDS();
                Reportview frmreport = new Reportview();
                CrystalDecisions.CrystalReports.Engine.ReportDocument objrpt = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
                // The report is filled from the grid's current rows, so edited ReturnQty values
                // are included in what is printed.
                DataTable dt = GARLADOR.ClsGeneral.DataViewAsDataTable(dgvReadyToReturn);
                frmreport.Rpt.DataContext = ob;
                objrpt.Load(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../ExpiredItemReport.rpt"));
                objrpt.SetDataSource(dt);
                objrpt.SetParameterValue("PhName", GlobalData.GlobalVariables.PhStoreName);
                frmreport.Rpt.DataContext = objrpt;
                // Empty type means print directly; btnReadyToReturnPrint_Click always passes it.
                if (type == "")
                {
                    int Copy = 0;
                    int f = 0;
                    int t = 0;
                    // First print from this window: the dialog chooses the printer, and its name,
                    // copies and page range are saved in fields so later prints need no dialog.
                    if (PrinterName == "")
                    {
                        System.Drawing.Printing.PrintDocument pd = new System.Drawing.Printing.PrintDocument();
                        System.Windows.Forms.PrintDialog p = new System.Windows.Forms.PrintDialog();
                        p.Document = pd;
                        System.Windows.Forms.DialogResult result = p.ShowDialog();
                        // Cancelling the dialog prints nothing and leaves PrinterName empty, so
                        // the dialog appears again next time.
                        if (result == System.Windows.Forms.DialogResult.OK)
                        {
                            PrinterName = pd.PrinterSettings.PrinterName;
                            try
                            {
                                if (PrinterName != "")
                                {
                                    Copy = pd.PrinterSettings.Copies;
                                    f = pd.PrinterSettings.FromPage;
                                    t = pd.PrinterSettings.ToPage;
                                    PrinterCopies = Copy;
                                    PrinterFromPage = f;
                                    PrinterToPage = t;
                                    objrpt.PrintOptions.PrinterName = PrinterName;
                                    objrpt.PrintToPrinter(Copy, false, f, t);
                                }
                            }
                            catch { }
                        }
                    }
                    else
                    {
                        try
                        {
                            // Reuses the saved printer, copies and page range without any user
                            // prompt.
                            if (PrinterName != "")
                            {
                                objrpt.PrintOptions.PrinterName = PrinterName;
                                objrpt.PrintToPrinter(PrinterCopies, false, PrinterFromPage, PrinterToPage);
                            }
                        }
                        catch { }
                    }                    
                }
                else
                {
                    // Shows the viewer window bound to the report.
                    frmreport.Show();
                }
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("ModifyExpiredItemReport", "PrintReport", ex.Message, ex.StackTrace);
            }
        }

        private void btnReadyToReturnPrint_Click(object sender, RoutedEventArgs e)
        {
            // A hidden grid makes the button do nothing.
            if (dgvReadyToReturn.IsVisible == false) return;
            PrintReport("");

        }

        /// <summary>
        /// Builds the same ExpiredItemReport as PrintReport and passes it, together with the grid
        /// and a default file name, to the export-choice popup. An empty grid returns without
        /// showing anything.
        /// </summary>
        private void SendtoExport()
        {
            try
            {
                if (dgvReadyToReturn.Items.Count <= 0) return;
                CreatePO ob = new CreatePO();
                ExpiredItemDS datewiseDS = new ExpiredItemDS();
                Reportview frmreport = new Reportview();
                CrystalDecisions.CrystalReports.Engine.ReportDocument objrpt = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
                DataTable dt = GARLADOR.ClsGeneral.DataViewAsDataTable(dgvReadyToReturn);
                frmreport.Rpt.DataContext = ob;
                objrpt.Load(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../ExpiredItemReport.rpt"));
                objrpt.SetDataSource(dt);
                objrpt.SetParameterValue("PhName", GlobalData.GlobalVariables.PhStoreName);
                frmreport.Rpt.DataContext = objrpt;
                TORLETOR.PopUp.ExportSelectPopUp frmexportinput = new TORLETOR.PopUp.ExportSelectPopUp();
                frmexportinput.crReportDocument = objrpt;
                frmexportinput.dgv = dgvReadyToReturn;
                frmexportinput.FileName = "Expired_breakage_Item_Return";
                GARLADOR.ClsGeneral.BackGroundPopup(frmexportinput);
            }
            catch
            {
                // Rethrows so btnReadyToReturnExport_Click shows and logs the error.
                throw;
            }
        }

        private void btnReadyToReturnExport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Export needs either FullAccess or ReadOnly for user right "76"; any other value
                // blocks it with a message.
                string urstatus = GARLADOR.ClsGeneral.GetUserRights("76");
                if (urstatus != "FullAccess" && urstatus != "ReadOnly")
                {
                    GARLADOR.Validation.v.MsgBox("You are not Authorized. \n\r Please contact your Administrator...");
                    btnCancel.Focus();
                    return;
                }
                // The grid is checked here, before calling SendtoExport, so the user gets a
                // message instead of a silent return.
                if (dgvReadyToReturn.Items.Count > 0)
                {
                    SendtoExport();
                }
                else
                {
                    GARLADOR.Validation.v.MsgBox("Record Not Found....");
                }
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("ModifyExpiredItemReport", "btnExport_Click", ex.Message, ex.StackTrace);
            }
            finally
            {
                btnCancel.Focus();
            }
        }

        /// <summary>
        /// Builds the return statement for the inventory rows written under BillNO, which
        /// btnReadyToReturn_Click sets to the first inserted record id. Both the bill rows and the
        /// vendor row from VendorId must exist, or nothing happens. The method adds up the totals,
        /// splits VAT by rate group into three report sections, fills the report parameters, and
        /// then either prints or shows the viewer.
        /// </summary>
        private void PrintReturnReport(string type,string BillNO)
        {
            try
            {   
                // QtyPurchase is read as ReturnQty and POBillNo as BillNo, so the report's BillNo
                // column holds the return number (such as BER_xxxxx or PR_xxxxx) and not the
                // shared record id.
                DataTable dt = GARLADOR.BLL.DB.GetData("select inv.POBillNo BillNo,ItemNumber,dr.ItemName,dr.Mfg,inv.Unit Size,inv.Batch,inv.Expiry,inv.PurchaseRate as 'PRate',convert(varchar(20),convert(money,isnull(inv.Discount,'0'))) Discount,inv.NetAmt,inv.QtyPurchase ReturnQty,inv.MRP,convert(float,inv.VAT) as 'VAT' from RX_InventoryMgmt inv left join RX_Drug dr on dr.RecordID =inv.DrugID where BillNo='" + BillNO.Replace("'", "''") + "'");
                if (dt.Rows.Count > 0)
                {
                    DataTable dt2 = GARLADOR.BLL.DB.GetData("select * from rx_vendor where recordid='" + VendorId.Replace("'", "''") + "'");
                    if (dt2.Rows.Count > 0)
                    {
                        double dTotalAmount = 0, VATAMt = 0, VAT = 0, NetAmt = 0, vat5 = 0, vat12 = 0, g3 = 0, g2 = 0, g1 = 0, C = 0, C2 = 0, C3 = 0, nA = 0, nB = 0, nC = 0, tA = 0, tB = 0, tC = 0, totalMRP = 0, ReturnQty = 0, MRP = 0;
                        #region Get Total MRP
                        // Total MRP adds MRP × ReturnQty for each row where both are numeric.
                        // Example: rows (MRP 10, qty 2) and (MRP 5, qty 4) give 40.00.
                        foreach (DataRow dr in dt.Rows)
                        {
                            try
                            {
                                if (dr["MRP"].ToString() != "" && GARLADOR.ClsGeneral.IsNumeric(dr["MRP"].ToString()) && dr["ReturnQty"].ToString() != "" && GARLADOR.ClsGeneral.IsNumeric(dr["ReturnQty"].ToString()))
                                {
                                    totalMRP = totalMRP + Convert.ToDouble(dr["MRP"].ToString()) * Convert.ToDouble(dr["ReturnQty"].ToString());
                                }
                            }
                            catch { }
                        }
                        #endregion
                        // The VAT breakdown is computed only when VATMaster has at least one row
                        // with Status 1; otherwise every VAT value stays 0 and all three sections
                        // are blank.
                        DataTable dTTax = GARLADOR.BLL.DB.GetData("select * from VATMaster where isnull(Status,'0') = 1");
                        if (dTTax.Rows.Count > 0)
                        {
                            #region Formula For Calculation
                            // The bill's rows are grouped by VAT rate and SC and ordered by VAT,
                            // so the lowest rate is row 0. Only rows 0, 1 and 2 are read; any
                            // further group is left out of the breakdown.
                            DataTable dt1 = GARLADOR.BLL.DB.GetData("select SUM(CONVERT(money,PurchaseRate)) as 'PRate',SUM(CONVERT(money,MRP)) as 'MRP',SUM(CONVERT(money,vatamt)) as 'VATAmt', SUM(CONVERT(money,netamt)) as 'NetAmt',convert(float,VAT) as 'VAT',SC,SUM(CONVERT(money,SCAmt)) as 'SCAmt'from RX_InventoryMgmt where BillNo='" + BillNO.Trim().Replace("'", "''") + "' group by CONVERT(float,VAT),SC order by VAT");
                            if (dt1.Rows.Count > 0)
                            {
                                for (int i = 0; i < dt1.Rows.Count; i++)
                                {
                                    try
                                    {
                                        // First group: VATAMt is its VAT amount plus its SC
                                        // amount, and tA adds the net amount. Example: NetAmt 100,
                                        // VATAmt 5, SCAmt 0.5 give VATAMt 5.5 and tA 105.5.
                                        if (i == 0)
                                        {
                                            NetAmt = Convert.ToDouble(GARLADOR.ClsGeneral.IsNumeric(dt1.Rows[i]["NetAmt"].ToString()) ? dt1.Rows[i]["NetAmt"].ToString() : "0");
                                            VATAMt = Convert.ToDouble(GARLADOR.ClsGeneral.IsNumeric(dt1.Rows[i]["VATAmt"].ToString()) ? dt1.Rows[i]["VATAmt"].ToString() : "0");
                                            VAT = Convert.ToDouble(GARLADOR.ClsGeneral.IsNumeric(dt1.Rows[i]["Vat"].ToString()) ? dt1.Rows[i]["Vat"].ToString() : "0");
                                            C = Convert.ToDouble(GARLADOR.ClsGeneral.IsNumeric(dt1.Rows[i]["SCAmt"].ToString()) ? dt1.Rows[i]["SCAmt"].ToString() : "0");
                                            VATAMt = VATAMt + C;
                                            tA = NetAmt + VATAMt;
                                        }
                                        // Second group uses the same formula: g2 holds its rate,
                                        // g3 its VAT plus SC amount, and g1 the net amount plus
                                        // g3.
                                        if (i == 1)
                                        {
                                            nA = Convert.ToDouble(GARLADOR.ClsGeneral.IsNumeric(dt1.Rows[i]["NetAmt"].ToString()) ? dt1.Rows[i]["NetAmt"].ToString() : "0");
                                            g3 = Convert.ToDouble(GARLADOR.ClsGeneral.IsNumeric(dt1.Rows[i]["VATAmt"].ToString()) ? dt1.Rows[i]["VATAmt"].ToString() : "0");
                                            g2 = Convert.ToDouble(GARLADOR.ClsGeneral.IsNumeric(dt1.Rows[i]["Vat"].ToString()) ? dt1.Rows[i]["Vat"].ToString() : "0");
                                            C3 = Convert.ToDouble(GARLADOR.ClsGeneral.IsNumeric(dt1.Rows[i]["SCAmt"].ToString()) ? dt1.Rows[i]["SCAmt"].ToString() : "0");
                                            g3 = g3 + C3;
                                            g1 = nA + g3;
                                        }
                                        // Third group: vat5 holds its rate, vat12 its VAT plus SC
                                        // amount, and tB the net amount plus vat12; the variable
                                        // names do not reflect the actual rates.
                                        if (i == 2)
                                        {
                                            nB = Convert.ToDouble(GARLADOR.ClsGeneral.IsNumeric(dt1.Rows[i]["NetAmt"].ToString()) ? dt1.Rows[i]["NetAmt"].ToString() : "0");
                                            vat12 = Convert.ToDouble(GARLADOR.ClsGeneral.IsNumeric(dt1.Rows[i]["VATAmt"].ToString()) ? dt1.Rows[i]["VATAmt"].ToString() : "0");
                                            vat5 = Convert.ToDouble(GARLADOR.ClsGeneral.IsNumeric(dt1.Rows[i]["Vat"].ToString()) ? dt1.Rows[i]["Vat"].ToString() : "0");
                                            C2 = Convert.ToDouble(GARLADOR.ClsGeneral.IsNumeric(dt1.Rows[i]["SCAmt"].ToString()) ? dt1.Rows[i]["SCAmt"].ToString() : "0");
                                            vat12 = vat12 + C2;
                                            tB = nB + vat12;
                                        }
                                    }
                                    catch { }
                                }
                            }
                            #endregion
                        }

                        #region Get Total Amount
                        // Only non-zero numeric NetAmt values are added; blank or zero rows are
                        // skipped.
                        foreach (DataRow dr in dt.Rows)
                        {
                            try
                            {
                                if (!GARLADOR.ClsGeneral.IsNonZeroNumeric(dr["NetAmt"].ToString().Trim())) { continue; }
                                dTotalAmount = dTotalAmount + Convert.ToDouble(dr["NetAmt"].ToString().Trim());
                            }
                            catch { }
                        }
                        #endregion
                        ReturnBillStatement ob = new ReturnBillStatement();
                        ReturnStatementDS returnstatementdatasets = new ReturnStatementDS();
                        Reportview frmreport = new Reportview();
                        CrystalDecisions.CrystalReports.Engine.ReportDocument objrpt = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
                        frmreport.Rpt.DataContext = ob;
                        objrpt.Load(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../ReturnBillStatement.rpt"));
                        objrpt.SetDataSource(dt);
                        objrpt.SetParameterValue("SupplierName", dt2.Rows[0]["VendorName"].ToString().Trim());
                        objrpt.SetParameterValue("SupplierAddress", dt2.Rows[0]["Address"].ToString().Trim());
                        objrpt.SetParameterValue("SupplierPhone", dt2.Rows[0]["Telephone"].ToString().Trim());
                        objrpt.SetParameterValue("Phname", GlobalData.GlobalVariables.PhStoreName);
                        objrpt.SetParameterValue("PhUnit", GlobalData.GlobalVariables.PhUnitLocation);
                        objrpt.SetParameterValue("PhAddress", GlobalData.GlobalVariables.PhAddress);
                        objrpt.SetParameterValue("PhCity", GlobalData.GlobalVariables.PhCity);
                        objrpt.SetParameterValue("PhPhone", GlobalData.GlobalVariables.PhTelephone);
                        objrpt.SetParameterValue("NetAmount", "Total Amount : " + string.Format("{0:0.00}", Convert.ToDouble(dTotalAmount)));
                        objrpt.SetParameterValue("TotalMRP", "Total MRP : " + string.Format("{0:0.00}", Convert.ToDouble(totalMRP)));                        
                        // A return number containing "BER" gets the expired/breakage heading;
                        // every other number gets the purchase-return heading.
                        if (dt.Rows[0]["BillNo"].ToString().Trim().Contains("BER"))
                            objrpt.SetParameterValue("ReturnType", "Expired/Breakage Item Return".ToUpper());
                        else
                            objrpt.SetParameterValue("ReturnType", "Purchase Item Return".ToUpper());

                        // A first group with zero VAT-plus-SC amount leaves its four report fields
                        // blank instead of printing 0.00.
                        if (VATAMt == 0)
                        {
                            objrpt.SetParameterValue("TotalAmtZero", "");
                            objrpt.SetParameterValue("VATTotal", "");
                            objrpt.SetParameterValue("VAT", "");
                            objrpt.SetParameterValue("NetAmt", "");
                        }
                        else
                        {
                            objrpt.SetParameterValue("TotalAmtZero", string.Format("{0:0.00}", Convert.ToDouble(tA)));
                            objrpt.SetParameterValue("VATTotal", string.Format("{0:0.00}", Convert.ToDouble(VATAMt)));
                            objrpt.SetParameterValue("VAT", string.Format("{0:0.00}", Convert.ToDouble(VAT)));
                            objrpt.SetParameterValue("NetAmt", string.Format("{0:0.00}", Convert.ToDouble(NetAmt)));
                        }

                        // The second section is blanked when the second group's rate (g2) is zero,
                        // which also covers bills with fewer than two groups.
                        if (g2 == 0)
                        {
                            objrpt.SetParameterValue("VAT5", "");
                            objrpt.SetParameterValue("TotalAmt5P", "");
                            objrpt.SetParameterValue("NetAmt5", "");
                            objrpt.SetParameterValue("VAatAmt5Total", "");
                        }
                        else
                        {
                            objrpt.SetParameterValue("VAT5", string.Format("{0:0.00}", Convert.ToDouble(g2)));
                            objrpt.SetParameterValue("TotalAmt5P", string.Format("{0:0.00}", Convert.ToDouble(g1)));
                            objrpt.SetParameterValue("NetAmt5", string.Format("{0:0.00}", Convert.ToDouble(nA)));
                            objrpt.SetParameterValue("VAatAmt5Total", string.Format("{0:0.00}", Convert.ToDouble(g3)));
                        }

                        // The third section is blanked when the third group's rate is zero or
                        // there is no third group; it fills the parameters named 12.
                        if (vat5 == 0)
                        {
                            objrpt.SetParameterValue("Vat12", "");
                            objrpt.SetParameterValue("TotalAmt12P", "");
                            objrpt.SetParameterValue("NetAmt12", "");
                            objrpt.SetParameterValue("VatAmt12", "");
                        }
                        else
                        {
                            objrpt.SetParameterValue("Vat12", string.Format("{0:0.00}", Convert.ToDouble(vat5)));
                            objrpt.SetParameterValue("TotalAmt12P", string.Format("{0:0.00}", Convert.ToDouble(tB)));
                            objrpt.SetParameterValue("NetAmt12", string.Format("{0:0.00}", Convert.ToDouble(nB)));
                            objrpt.SetParameterValue("VatAmt12", string.Format("{0:0.00}", Convert.ToDouble(vat12)));
                        }
                        
                        frmreport.Rpt.DataContext = objrpt;
                        // btnReadyToReturn_Click passes "preview", so after posting returns the
                        // statement opens in the viewer instead of printing.
                        if (type == "")
                        {
                            int Copy = 0;
                            int f = 0;
                            int t = 0;
                            // Only the printer name is saved here; copies and page range from this
                            // dialog are not stored in the fields.
                            if (PrinterName == "")
                            {
                                System.Drawing.Printing.PrintDocument pd = new System.Drawing.Printing.PrintDocument();
                                System.Windows.Forms.PrintDialog p = new System.Windows.Forms.PrintDialog();
                                p.Document = pd;
                                System.Windows.Forms.DialogResult result = p.ShowDialog();
                                if (result == System.Windows.Forms.DialogResult.OK)
                                {
                                    PrinterName = pd.PrinterSettings.PrinterName;
                                    try
                                    {
                                        if (PrinterName != "")
                                        {
                                            Copy = pd.PrinterSettings.Copies;
                                            f = pd.PrinterSettings.FromPage;
                                            t = pd.PrinterSettings.ToPage;
                                            objrpt.PrintOptions.PrinterName = PrinterName;
                                            objrpt.PrintToPrinter(Copy, false, f, t);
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
                                        objrpt.PrintOptions.PrinterName = PrinterName;
                                        objrpt.PrintToPrinter(Copy, false, f, t);
                                    }
                                }
                                catch { }
                            }
                        }
                        else
                        {
                            frmreport.Show();
                        }                        
                    }
                }
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("ModifyExpiredItemReport", "PrintReport", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Posts every grid row with a usable ReturnQty as a return: it validates the row, takes
        /// rate, discount and VAT from the newest matching inventory row, inserts an
        /// RX_InventoryMgmt row, refreshes stock on hand and removes the queue row. All rows posted
        /// in one click share a return number and a BillNo, and the statement for that BillNo is
        /// previewed at the end.
        /// </summary>
        private void btnReadyToReturn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvReadyToReturn.Items.Count <= 0)
                {
                    GARLADOR.Validation.v.MsgBox("No Record Found...");
                    btnCancel.Focus();
                    return;
                }
                string query = ""; string statement = ""; string RecptNo = "";
                double pqty = 0, pdiscper = 0, prate = 0, totalamt = 0, qty = 0,vat=0,psc=0,PscAmt=0,vatamt=0;
                DataTable dt; string Inv = "";
                // Rows without a container are skipped, so only rows that currently have a
                // container are posted.
                foreach (object itm in dgvReadyToReturn.Items)
                {
                    Xceed.Wpf.DataGrid.DataRow dataItem = dgvReadyToReturn.GetContainerFromItem(itm) as Xceed.Wpf.DataGrid.DataRow;
                    if (dataItem != null)
                    {
                        try
                        {
                            if (dataItem.Cells["ReturnQty"].Content.ToString() == "" || dataItem.Cells["ReturnQty"].Content.ToString() == "0") { continue; }

                            if (dataItem.Cells["ReturnQty"].Content.ToString() == "" || dataItem.Cells["ReturnQty"].Content.ToString() == "0") { continue; }
                            
                            // Per-row values are cleared so one row's amounts cannot carry into
                            // the next row.
                            totalamt = 0; pdiscper = 0; prate = 0; qty = 0;vatamt=0;PscAmt=0;
                            #region checking high conditions
                            // ReturnQty, QOH and Size (units per pack) must all be non-zero
                            // numbers, or the row is skipped without a message.
                            if (!GARLADOR.ClsGeneral.IsNonZeroNumeric(dataItem.Cells["ReturnQty"].Content.ToString().Replace("'", "").Trim())) { continue; }

                            if (!GARLADOR.ClsGeneral.IsNonZeroNumeric(dataItem.Cells["QOH"].Content.ToString().Replace("'", "").Trim())) { continue; }

                            if (!GARLADOR.ClsGeneral.IsNonZeroNumeric(dataItem.Cells["Size"].Content.ToString().Replace("'", "").Trim())) { continue; }
                            
                            // The field is overwritten for every posted row, and PrintReturnReport
                            // later uses the last value to fetch the supplier.
                            VendorId = dataItem.Cells["VendorId"].Content.ToString().Replace("'", "''").Trim();

                            // The queued bill number decides the return type: a number containing
                            // "BER" gives tType BER, any other gives PR.
                            if (dataItem.Cells["BillNo"].Content.ToString().Contains("BER"))
                            {
                                statement = "BER";
                            }
                            else
                            {
                                statement = "PR";
                            }
                            
                            // The return number is created once, from the first row that gets this
                            // far, so every row in the click shares it and its prefix. Example: a
                            // BER row with id 1234567890 gives BER_12345.
                            if (RecptNo.Trim() == "")
                            {
                                RecptNo = statement + "_" + GARLADOR.ClsGeneral.GenerateUniqueIntegerID().ToString().Substring(0, 5);
                            }

                            // A return larger than the quantity on hand is skipped silently.
                            if (Convert.ToDouble(dataItem.Cells["ReturnQty"].Content.ToString().Replace("'", "").Trim()) > Convert.ToDouble(dataItem.Cells["QOH"].Content.ToString().Replace("'", "").Trim()))
                            {
                                continue;
                            }
                            // The newest RX_InventoryMgmt row of type PC, PB, PA, SR or SE for
                            // this batch and drug supplies the rate, discount, VAT and MRP; if
                            // there is none, the row is skipped.
                            dt = GARLADOR.BLL.DB.GetData("select top 1 * from RX_InventoryMgmt where tType in ('PC','PB','PA','SR','SE') and batch='" + dataItem.Cells["Batch"].Content.ToString().Replace("'", "''").Trim() + "' and DrugID='" + dataItem.Cells["ItemNumber"].Content.ToString().Replace("'", "''").Trim() + "' order by recordid desc");
                            if (!(dt.Rows.Count > 0))
                            {
                                continue;
                            }

                            // A non-numeric discount or a zero or non-numeric purchase rate skips
                            // the row; a non-numeric VAT is treated as 0 below.
                            if (!GARLADOR.ClsGeneral.IsNumeric(dt.Rows[0]["Discount"].ToString().Replace("'", "").Trim())) { continue; }
                            if (!GARLADOR.ClsGeneral.IsNonZeroNumeric(dt.Rows[0]["PurchaseRate"].ToString().Replace("'", "").Trim())) { continue; }
                            if (!GARLADOR.ClsGeneral.IsNumeric(dt.Rows[0]["VAT"].ToString().Replace("'", "").Trim())) vat = 0;

                            #endregion
                            qty = Convert.ToDouble(dataItem.Cells["ReturnQty"].Content.ToString().Replace("'", "").Trim());
                            pdiscper = Convert.ToDouble(dt.Rows[0]["Discount"].ToString().Replace("'", "").Trim());
                            prate = Convert.ToDouble(dt.Rows[0]["PurchaseRate"].ToString().Replace("'", "").Trim());
                            vat = GARLADOR.ClsGeneral.IsNumeric(dt.Rows[0]["VAT"].ToString().Replace("'", "").Trim()) ? Convert.ToDouble(dt.Rows[0]["VAT"].ToString().Replace("'", "").Trim()) : 0;
                            
                            pqty = Convert.ToDouble(dataItem.Cells["Size"].Content.ToString().Replace("'", "").Trim());

                            try
                            {
                                // The newest additionaltax row gives the surcharge percentage,
                                // which is applied to the VAT amount and not to the line total.
                                DataTable SC = GARLADOR.BLL.DB.GetData("select ISNULL(PAdditionalTax,'0') as 'Psc' from additionaltax order by recordid desc");
                                if (SC.Rows.Count > 0)
                                {
                                    psc = (GARLADOR.ClsGeneral.IsNumeric(SC.Rows[0]["Psc"].ToString()) ? Convert.ToDouble(SC.Rows[0]["Psc"].ToString()) : 0);
                                }
                            }
                            catch { }

                            query = "";
                            try
                            {
                                // Example: ReturnQty 2 at rate 50 with VAT 12 and surcharge 10 and
                                // Size 10 gives totalamt 100, vatamt 12, PscAmt 1.2, and qty
                                // becomes 20 units.
                                totalamt = qty * prate;
                                if (vat != 0)
                                {
                                    vatamt = totalamt * vat / 100;
                                    if (psc != 0)
                                    {
                                        PscAmt = (vatamt * psc / 100);
                                    }
                                }
                                // From here on qty is in units (packs × Size); this value goes to
                                // QtyOut and ReturnedQty, while QtyPurchase keeps the pack count
                                // from the cell.
                                qty = qty * pqty;
                            }
                            catch { totalamt = 0; pdiscper = 0; }

                            // Only numeric item numbers are posted; any other row gets no insert
                            // and stays in the queue.
                            if (GARLADOR.ClsGeneral.IsNumeric(dataItem.Cells["ItemNumber"].Content.ToString().Trim()))
                            {

                                // Inserts the return row with BillNo set to Inv (empty on the
                                // first insert), POBillNo set to the return number, tType set to
                                // BER or PR, and VendorID taken from the grid row. The discount
                                // columns are written as 0.00 whatever the source discount was.
                                // The appended SELECT returns the new record id.
                                query = "insert into RX_InventoryMgmt (RefRecordid,VendorID,BillNo,POBillNo,BillDate, Remark,DrugID,Batch,Expiry,QtyIn, QtyOut,QtyPurchase,FQty,MRP,Unit,Ptrate,PurchaseRate,Discount,DiscountAmt,VAT,VATAmt,NetAmt, tType,InventoryType,ReturnedQty,AuditQty,TransferQty,Status, CreatedBy,ModifiedBy,CreatedDate,ModifiedDate,SC,SCAmt) values('', '" + dataItem.Cells["VendorId"].Content.ToString().Replace("'", "''").Trim() + "','" + Inv.Replace("'", "").Trim() + "','" + RecptNo.ToString().Replace("'", "''").Trim() + "',getdate(),'Return','" + dataItem.Cells["ItemNumber"].Content.ToString().Trim() + "','" + dataItem.Cells["Batch"].Content.ToString().Replace("'", "''").Trim() + "','" + dataItem.Cells["Expiry"].Content.ToString().Replace("'", "").Trim() + "','0','" + string.Format("{0:0.00}", Convert.ToDouble(qty)).Replace("'", "''").Trim() + "','" + dataItem.Cells["ReturnQty"].Content.ToString().Replace("'", "").Trim() + "','0','" + dt.Rows[0]["MRP"].ToString().Replace("'", "''").Trim() + "','" + string.Format("{0:0.00}", Convert.ToDouble(pqty)).Replace("'", "''").Trim() + "','" + dt.Rows[0]["PurchaseRate"].ToString().Replace("'", "''").Trim() + "','" + dt.Rows[0]["PurchaseRate"].ToString().Replace("'", "''").Trim() + "','0.00','0.00','" + dt.Rows[0]["VAT"].ToString().Replace("'", "''").Trim() + "','" + string.Format("{0:0.00}", vatamt).Replace("'", "").Trim() + "','" + string.Format("{0:0.00}", Convert.ToDouble(totalamt)).Replace("'", "").Trim() + "','" + statement.Trim() + "','Return','" + string.Format("{0:0.00}", Convert.ToDouble(qty)).Replace("'", "''").Trim() + "','0','0','1','" + GlobalData.GlobalVariables.RPHRecordID + "','" + GlobalData.GlobalVariables.RPHRecordID + "',getdate(),getdate(),'" + psc + "','" + PscAmt + "');select scope_identity()";
                                DataTable dt1 = GARLADOR.BLL.DB.GetData(query);
                                if (dt1.Rows.Count > 0)
                                {
                                    // The first inserted row's id becomes Inv and is written back
                                    // as that row's own BillNo; later rows are inserted with that
                                    // BillNo, so the whole batch shares one BillNo for
                                    // PrintReturnReport.
                                    if (Inv.Trim() == "")
                                    {
                                        Inv = dt1.Rows[0][0].ToString().Trim();
                                        GARLADOR.BLL.DB.GetData("update RX_InventoryMgmt set BillNo='" + Inv + "' where recordid='" + Inv + "'");                                        
                                    }
                                    // Stock on hand is refreshed for the drug before its queue
                                    // line is removed.
                                    GARLADOR.BLL.DB.GetData("RXP_UpdateQTYInHand", "@DrugID", dataItem.Cells["ItemNumber"].Content.ToString().Trim());
                                    GARLADOR.BLL.DB.GetData("delete from ExpiriedItemQ where Recordid='" + dataItem.Cells["Recordid"].Content.ToString().Replace("'", "''").Trim() + "'");
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            GARLADOR.BLL.Errorlog.WriteError("ModifyExpiredItemReport", "btnReturn_Click - " + dataItem.Cells["ItemName"].Content.ToString().Trim(), ex.Message, ex.StackTrace);
                            GARLADOR.Validation.v.MsgBox(ex.Message);
                            // A failing row is logged and shown, and posting goes on with the next
                            // row, so a click can post only some of its rows.
                            continue;
                        }
                    }
                }                
                // The statement is previewed and the grid requeried only if at least one row was
                // inserted.
                if (Inv.Trim() != "")
                {
                    PrintReturnReport("preview", Inv.Trim());
                    GetData();
                }
                btnCancel.Focus();
            }
            catch (Exception ex)
            {
                btnCancel.Focus();
                GARLADOR.BLL.Errorlog.WriteError("ModifyExpiredItemReport", "btnReturn_Click", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Clicking a row clears Select on every row that has a container and then flips the
        /// clicked row's Select. Because the loop has just cleared it, the flip sets it to true,
        /// leaving only the clicked row ticked.
        /// </summary>
        private void dgvReadyToReturn_CellClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvReadyToReturn.SelectedIndex > -1)
                {
                    // Makes the selected row current so its container can be fetched and toggled
                    // below.
                    dgvReadyToReturn.CurrentItem = dgvReadyToReturn.Items[dgvReadyToReturn.SelectedIndex];
                    Xceed.Wpf.DataGrid.DataRow dataItem = dgvReadyToReturn.GetContainerFromItem(dgvReadyToReturn.CurrentItem) as Xceed.Wpf.DataGrid.DataRow;

                    foreach (object itm in dgvReadyToReturn.Items)
                    {
                        Xceed.Wpf.DataGrid.DataRow drrow = dgvReadyToReturn.GetContainerFromItem(itm) as Xceed.Wpf.DataGrid.DataRow;
                        if (drrow != null)
                        {
                            drrow.Cells["Select"].Content = Convert.ToBoolean("False");
                        }
                    }

                    if (dataItem != null)
                    {
                        dataItem.Cells["Select"].Content = !Convert.ToBoolean(dataItem.Cells["Select"].Content);
                    }
                }
            }
            catch { }
        }
    }
}
