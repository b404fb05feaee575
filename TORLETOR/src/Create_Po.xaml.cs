/*
 * Lists, per drug, the summed QtyOut of RX_InventoryMgmt rows with tType 'SB' in a date range,
 * optionally narrowed to one drug and one manufacturer, and lets the user tick rows, set an order
 * quantity and add them to rx_suggestedorderlist. The load handler sets default dates and runs
 * GetReport when a drug was handed over in GlobalData, and GetReport rebuilds the grid on every
 * refresh. cmbSelect re-queries and then queues per-row callbacks on the Dispatcher at
 * ApplicationIdle to tick, filter and renumber rows, so those changes land after the handler
 * returns. Print and export both load the same Crystal Report fed from the grid's rows. State
 * shared across calls is the cached printer settings, the IsLoading flag and the count field used
 * for renumbering.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Linq;
using System.Management;
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.DataGrid;
using DataRow = Xceed.Wpf.DataGrid.DataRow;

namespace TORLETOR
{
    /// <summary>
    /// Interaction logic for Create_Po.xaml
    /// </summary>
    public partial class Create_Po : UserControl
    {
        DataTable dtNewDT;
        DataTable dtNewTemp;
        string selectedRecords = "";
        /// <summary>
        /// Printer chosen in the first print dialog; while empty, PrintReport shows the dialog
        /// again, and once set it and the three fields below are reused without asking.
        /// </summary>
        string PrinterName = "";
        int PrinterCopies = 0;
        int PrinterFromPage = 0;
        int PrinterToPage = 0;
        List<System.Data.DataRow> rowDel = new List<System.Data.DataRow>();
        /// <summary>
        /// Running serial number written into the SNo cells by DoRow2; cmbSelect resets it to 1
        /// before queuing the renumbering callbacks.
        /// </summary>
        int count = 1;
        /// <summary>
        /// While true, cmbSelect_SelectedIndexChanged does not call GetReport. It is set in the
        /// load handler and cleared only in that handler's branch where the grid ends up empty.
        /// </summary>
        bool IsLoading = false;
        public Create_Po()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' SQL literal, e.g. O'Neil
        /// becomes O''Neil; a null value becomes an empty string.
        /// </summary>
        private static string SqlText(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        #region grid_selection_checkboxes
        /// <summary>
        /// The Enter and Leave handlers only forward to the mouse handlers, which have empty
        /// bodies.
        /// </summary>
        private void btnDisplayAll_Enter(object sender, RoutedEventArgs e)
        {
            btnDisplayAll_MouseEnter(sender, e);
        }
        private void btnDisplayAll_Leave(object sender, RoutedEventArgs e)
        {
            btnDisplayAll_MouseLeave(sender, e);
        }
        private void btnDisplayAll_MouseEnter(object sender, RoutedEventArgs e)
        {
        }
        private void btnDisplayAll_MouseLeave(object sender, RoutedEventArgs e)
        {
        }
        #endregion


        /// <summary>
        /// Sets the default range from the first of the current month to the current date and
        /// pre-fills the drug box from GlobalData; any error is logged, shown and focus returns to
        /// dtpFrom.
        /// </summary>
        private void ItemHistoryReport_Load(object sender, RoutedEventArgs e)
        {
            try
            {
                IsLoading = true;
                // From date is day 1 of CurrentDate's month, e.g. a CurrentDate of 15 March gives
                // 1 March to 15 March.
                dtpFrom.SelectedDate = new DateTime(GlobalData.GlobalVariables.CurrentDate.Year,GlobalData.GlobalVariables.CurrentDate.Month,1);
                dtpTo.SelectedDate = GlobalData.GlobalVariables.CurrentDate;
                // IsLoading is set first so that, if this raises cmbSelect's selection change,
                // that handler does not query before the drug box is filled.
                cmbSelect.SelectedIndex = 0;
                txtItemSku.TextBox1.Text = GlobalData.GlobalVariables.DrugName;
                txtItemSku.TextBox1.Tag = GlobalData.GlobalVariables.DrugRID;
                // A drug counts as chosen only when the text is non-blank and its Tag holds a
                // RecordID other than blank or "0"; GetReport applies the same test.
                if (txtItemSku.TextBox1.Text.Trim() != "" && txtItemSku.TextBox1.Tag.ToString().Trim() != "" && txtItemSku.TextBox1.Tag.ToString().Trim() != "0")
                {
                    GetReport();
                }
                dtpFrom.Focus();
            }
            catch (Exception ex)
            {
                dtpFrom.Focus();
                GARLADOR.BLL.Errorlog.WriteError("InventoryPurchaseHistory", "InventoryPurchaseHistory_Load", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Builds one SQL query from the drug, date range and manufacturer inputs and binds its
        /// result to dgvRecords, or clears the grid and tells the user when no rows come back.
        /// </summary>
        private void GetReport()
        {
            try
            {
                string nQuery2 = "";
                string condition = "";
                string nCondition = "";
                if (txtItemSku.TextBox1.Text.Trim() != "" && txtItemSku.TextBox1.Tag.ToString().Trim() != "" && txtItemSku.TextBox1.Tag.ToString().Trim() != "0")
                {
                    // condition is appended to both the 'SB' sum subquery and the 'PB' expiry
                    // subquery, so the drug filter narrows both.
                    condition = condition + " and DrugID='" + SqlText(txtItemSku.TextBox1.Tag.ToString().Trim()) + "' ";
                }
                // CreatedDate is cut to its date via style 101 (mm/dd/yyyy) before the BETWEEN, so
                // rows at any time on the To day are included, e.g. To 15 March keeps a row
                // created 15 March at 17:00.
                condition = condition + " and (CONVERT(datetime,CONVERT(varchar(20),CreatedDate,101)) between CONVERT(datetime,'" + Convert.ToDateTime(dtpFrom.SelectedDate).ToString("MM/dd/yyyy") + "') and CONVERT(datetime,'" + Convert.ToDateTime(dtpTo.SelectedDate).ToString("MM/dd/yyyy") + "'))";
                if (txtMfg.TextBox1.Text.Trim() != "" && txtMfg.TextBox1.Tag.ToString().Trim() != "" && txtMfg.TextBox1.Tag.ToString().Trim() != "0")
                {
                    // The manufacturer filter goes only on the outer query against rx_drug, after
                    // the sales have been summed.
                    nCondition = " and dr.mfgid = '" + SqlText(txtMfg.TextBox1.Tag.ToString()) + "'";
                }
                else
                {
                    nCondition = "";
                }
                // The inner query sums QtyOut per DrugID for 'SB' rows, left-joins rx_drug and
                // keeps drugs whose sum is above zero. Expiry is the first 'PB' row matching the
                // same condition, with no ORDER BY and no tie to the outer row's drug. SNo numbers
                // rows by ItemName descending, and QtyOrdered starts as '' so later code treats an
                // empty value as not yet entered.
                nQuery2 = "select ROW_NUMBER() over (order by ItemName desc) as 'SNo',ItemNo,ItemName,Company,Size,QtySold,QOH,MRP,PurchaseRate,Expiry,'' as 'QtyOrdered' from (Select dr.ItemNumber as 'ItemNo',dr.ItemName,dr.Size,QOH,dr.Mfg as 'Company',QtySold,MRP,PurchaseRate,(select  top 1 Expiry from RX_InventoryMgmt where tType = 'PB'  " + condition + " ) as 'Expiry' from(select * from  (select DrugID,sum(convert(MONEY,isnull(QtyOut,0))) as 'QtySold' from RX_InventoryMgmt where tType = 'SB'  " + condition + " group by DrugID ) mno) aaa left join rx_drug dr on dr.recordid=aaa.drugid  where convert(money, isnull(aaa.QtySold,'0'))>0 " + nCondition + ") asd ";
                DataTable dt = GARLADOR.BLL.DB.GetData(nQuery2);

                if (dt.Rows.Count > 0)
                {
                    // dgvWidthSetting runs only when rows exist, because it indexes columns by
                    // name, including Select, which the bound view must contain.
                    dgvRecords.ItemsSource = GARLADOR.ClsGeneral.modifyTable(dt, false).DefaultView;
                    dgvWidthSetting();
                }
                else
                {
                    GARLADOR.Validation.v.MsgBox("No Record Found...");
                    dgvRecords.ItemsSource = null;
                }
                dtpFrom.Focus();
            }
            catch (Exception ex)
            {
                dtpFrom.Focus();
                GARLADOR.BLL.Errorlog.WriteError("InventoryPurchaseHistory", "btnGenerate_Click", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Blanks the Select header and hides Expiry, MRP and PurchaseRate. They stay in the view,
        /// so the insert and the report can still read them.
        /// </summary>
        private void dgvWidthSetting()
        {
            try
            {
                dgvRecords.Columns["Select"].Title = "";
                dgvRecords.Columns["Expiry"].Visible = false;
                dgvRecords.Columns["MRP"].Visible = false;
                dgvRecords.Columns["PurchaseRate"].Visible = false;
                dgvRecords.Columns["PurchaseRate"].Title = "Pur.Rate";
                GARLADOR.ClsGeneral.gridsetting(dgvRecords);
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("InventoryPurchaseHistory", "dgvWidthSetting", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Closes the screen by removing this control from its parent, which must be a Grid or the
        /// cast fails.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            ((this.Parent as Grid).Children as UIElementCollection).Remove(this);
        }

        private void btnGenerate_Click(object sender,RoutedEventArgs e)
        {
            GetReport();
        }

        /// <summary>
        /// Inserts each ticked row into rx_suggestedorderlist unless that DrugId is already there,
        /// then lists the added and the existing items in one message and reloads the grid.
        /// </summary>
        private void btnAddToPO_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvRecords.Items.Count <= 0)
                {
                    GARLADOR.Validation.v.MsgBox("No Record Found....");
                    dtpTo.Focus();
                    return;
                }
                // Only its emptiness is used here: an empty string from GetCheckedDetail is read
                // as no row ticked.
                selectedRecords = GARLADOR.ClsGeneral.GetCheckedDetail(dgvRecords, "Select","ItemNo");
                if (selectedRecords == "")
                {
                    GARLADOR.Validation.v.MsgBox("Invalid Record selected..!!");
                    txtItemSku.TextBox1.Focus();
                    txtItemSku.TextBox1.SelectAll();
                    return;
                }
                // This local count hides the field of the same name, so the SNo counter is
                // untouched.
                int count = 0;
                int count2 = 0;
                // Both lists start as "0", and the first item replaces it instead of appending. If
                // nothing falls into a list, the message shows "0" for it; e.g. A and B added and
                // none existing prints "A, B" and "0".
                string DRugs = "0";
                string Drug1 = "0";
                foreach (var item in dgvRecords.Items)
                {
                    // The container is used without a null check; any exception here ends the
                    // whole loop in the outer catch, which shows nothing.
                    DataRow dr = dgvRecords.GetContainerFromItem(item) as DataRow;
                    if (Convert.ToBoolean(dr.Cells["Select"].Content))
                    {
                        // Existing entries are matched by DrugId against the row's ItemNo; one
                        // match is enough to skip the insert.
                        DataTable dt = GARLADOR.BLL.DB.GetData("Select * from rx_suggestedorderlist where DrugId = '" + SqlText(dr.Cells["ItemNo"].Content) + "'");
                        if (dt.Rows.Count > 0)
                        {
                            if(Drug1 == "" || Drug1 == "0")
                            {
                                Drug1 = dr.Cells["ItemNo"].Content.ToString();
                            }else
                            {
                                Drug1 = Drug1+", "+dr.Cells["ItemNo"].Content.ToString();
                            }
                            count2 = count2 + 1;
                            continue;
                        }
                            try
                        {
                            // GetData is used here to run an insert statement. BillNo and Batch
                            // are stored as '0', and Qty takes the ordered quantity, or QtySold
                            // when none was added. A failed insert is skipped by the catch, and
                            // that item shows in neither list.
                            GARLADOR.BLL.DB.GetData("insert into rx_suggestedorderlist (BillNo,Batch,Expiry,MRP,PurchaseRate,DrugID,Qty,CreatedDate,CreatedBy) values ('0','0','" + SqlText(dr.Cells["Expiry"].Content) + "','" + SqlText(dr.Cells["MRP"].Content) + "','" + SqlText(dr.Cells["PurchaseRate"].Content) + "','" + SqlText(dr.Cells["ItemNo"].Content) + "','" + SqlText(dr.Cells["QtyOrdered"].Content.ToString() != "" ? dr.Cells["QtyOrdered"].Content : dr.Cells["QtySold"].Content) + "',getdate(),'" + GlobalData.GlobalVariables.RPHRecordID  + "')");
                            if (DRugs == "" || DRugs == "0")
                            {
                                DRugs = dr.Cells["ItemNo"].Content.ToString();
                            }
                            else
                            {
                                DRugs = DRugs + ", " + dr.Cells["ItemNo"].Content.ToString();
                            }
                            count = count + 1;
                        }
                        catch
                        {
                            continue;
                        }
                    }
                }
                // The message appears if at least one row was inserted or found existing.
                // GetReport then rebuilds the grid, so ticks and entered QtyOrdered values are
                // lost.
                if (count > 0 || count2 > 0)
                {
                    GARLADOR.Validation.v.MsgBox("Drug added Successfully are :- \r\n "+ DRugs+ "\r\n Drug Already Exist are :-  \r\n" + Drug1);
                    GetReport();
                    txtItemSku.TextBox1.Focus();
                    txtItemSku.TextBox1.SelectAll();
                }
            }
            catch
            {

            }
        }

        private void btnSelectAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (var item in dgvRecords.Items)
                {
                    DataRow dr = dgvRecords.GetContainerFromItem(item) as DataRow;
                    try
                    {

                    }
                    catch
                    {
                        continue;
                    }
                }
            }
            catch
            {

            }
        }

        private void button2_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (var item in dgvRecords.Items)
                {
                    DataRow dr = dgvRecords.GetContainerFromItem(item) as DataRow;
                    try
                    {

                    }
                    catch
                    {
                        continue;
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Despite its name it takes key events. It toggles the selected row's Select cell and
        /// loads its QtyOrdered, or QtySold when that is empty, into txtOrderedQty.
        /// </summary>
        private void dgvRecords_CellClick(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (dgvRecords.SelectedIndex > -1)
            {
                dgvRecords.CurrentItem = dgvRecords.Items[dgvRecords.SelectedIndex];
                DataRow dr = dgvRecords.GetContainerFromItem(dgvRecords.CurrentItem) as DataRow;
                dr.Cells["Select"].Content = !Convert.ToBoolean(dr.Cells["Select"].Content);
                if (dr.Cells["QtyOrdered"].Content.ToString() != "")
                {
                    txtOrderedQty.Text = dr.Cells["QtyOrdered"].Content.ToString();
                }
                else
                {
                    txtOrderedQty.Text = dr.Cells["QtySold"].Content.ToString();
                }
                // The row's SNo is kept in the Tag so btnAddQtyToGrid_Click can find this same row
                // again.
                txtOrderedQty.Tag = dr.Cells["SNo"].Content.ToString();
            }
        }
        /// <summary>
        /// An empty type prints straight to a printer; any other value opens the report viewer
        /// instead.
        /// </summary>
        private void PrintReport(string type)
        {
            try
            {
                if (dgvRecords.Items.Count <= 0) return;
                // crpt and dtpodsRpt are created, but the viewer's DataContext is replaced by oRpt
                // a few steps later.
                CreatePO crpt = new CreatePO();
                CreatePODS dtpodsRpt = new CreatePODS();
                TORLETOR.Reportview rptview = new TORLETOR.Reportview();
                CrystalDecisions.CrystalReports.Engine.ReportDocument oRpt = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
                DataTable dtPrint = new DataTable();
                // The report's data source is the grid's rows turned into a DataTable.
                dtPrint = GARLADOR.ClsGeneral.DataViewAsDataTable(dgvRecords);
                rptview.Rpt.DataContext = crpt;
                // The .rpt stands two folders above the program's own folder, wherever it starts from.
                oRpt.Load(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../CreatePO.rpt"));
                oRpt.SetDataSource(dtPrint);
                // PhName is the store name printed on the report; the parameter must exist in the
                // .rpt or the call throws into the outer catch.
                oRpt.SetParameterValue("PhName", GlobalData.GlobalVariables.PhStoreName);
                rptview.Rpt.DataContext = oRpt;
                if (type == "")
                {
                    int Copies = 0;
                    int FromPages = 0;
                    int ToPages = 0;
                    // The printer dialog appears only on the first print. Its printer, copies and
                    // page range are then kept in fields for later prints.
                    if (PrinterName == "")
                    {
                        System.Drawing.Printing.PrintDocument pd = new System.Drawing.Printing.PrintDocument();
                        System.Windows.Forms.PrintDialog aPrintDialog = new System.Windows.Forms.PrintDialog();
                        aPrintDialog.Document = pd;
                        System.Windows.Forms.DialogResult dr = aPrintDialog.ShowDialog();
                        if (dr == System.Windows.Forms.DialogResult.OK)
                        {
                            // The name is stored before printing, so it is kept even if the print
                            // below fails. A cancelled dialog leaves it empty, and the dialog
                            // appears again next time.
                            PrinterName = pd.PrinterSettings.PrinterName;
                            try
                            {
                                if (PrinterName != "")
                                {
                                    Copies = pd.PrinterSettings.Copies;
                                    FromPages = pd.PrinterSettings.FromPage;
                                    ToPages = pd.PrinterSettings.ToPage;
                                    PrinterCopies = Copies;
                                    PrinterFromPage = FromPages;
                                    PrinterToPage = ToPages;
                                    oRpt.PrintOptions.PrinterName = PrinterName;
                                    // Prints the chosen copies over the chosen page range, with
                                    // collation off.
                                    oRpt.PrintToPrinter(Copies, false, FromPages, ToPages);
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                    else
                    {
                        // Errors from a reused printer are swallowed, so a failed reprint gives no
                        // message.
                        try
                        {
                            if (PrinterName != "")
                            {
                                oRpt.PrintOptions.PrinterName = PrinterName;
                                oRpt.PrintToPrinter(PrinterCopies, false, PrinterFromPage, PrinterToPage);
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                else
                {
                    rptview.Show();
                }
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("ModifyExpiredItemReport", "PrintReport", ex.Message, ex.StackTrace);
            }
        }
        /// <summary>
        /// Always passes "", so this button always prints and never opens the viewer.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                PrintReport("");
            }
            catch
            {
            }
        }
        /// <summary>
        /// Enter only moves focus to the add button; the user still has to click it to apply the
        /// quantity.
        /// </summary>
        private void txtOrderedQty_KeyPress(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                if (e.Key == System.Windows.Input.Key.Enter)
                {
                    btnAddQtyToGrid.Focus();
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// With an empty grid it tells the user and moves focus to Generate; otherwise it writes
        /// txtOrderedQty into the matching row.
        /// </summary>
        private void btnAddQtyToGrid_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvRecords.Items.Count > 0)
                {
                    try
                    {
                        int editRow = -1;
                        // The row is found by matching SNo to the tag set from the grid. When
                        // there is no match, First throws and the error is only logged. The qty is
                        // written to the row's QtyOrdered, then the textbox is reset to "0".
                        DataRowView dr = dgvRecords.Items.Cast<DataRowView>().Where(r => r["SNo"].ToString().Equals(txtOrderedQty.Tag)).First();
                        // Writing to the underlying DataRow updates the bound view, and this value
                        // is later preferred over QtySold by the insert in btnAddToPO_Click.
                        dr.Row["QtyOrdered"] = txtOrderedQty.Text.Trim();
                        txtOrderedQty.Tag = "0";
                        txtOrderedQty.Text = "0";
                    }
                    catch (Exception ex)
                    {
                        GARLADOR.BLL.Errorlog.WriteError("CreatePO", "btnAddQtyToGrid_Click", ex.Message, ex.StackTrace);
                    }
                }
                else
                {
                    GARLADOR.Validation.v.MsgBox("No Record Found...");
                    btnGenerate.Focus();
                    return;
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Queued from dgvRecords_GotFocus. It rewrites a numeric QOH cell as a whole number with
        /// "{0:0}", e.g. "12.60" becomes "13"; null or non-numeric content is left as is.
        /// </summary>
        private void DoRow(Object item)
        {
            try
            {
                DataRow dr = dgvRecords.GetContainerFromItem(item) as DataRow;
                if (dr != null)
                {
                    foreach (Xceed.Wpf.DataGrid.DataCell cell in dr.Cells) if (cell != null)
                        {
                            if (((Xceed.Wpf.DataGrid.Cell)cell).FieldName == "QOH")
                            {
                                if (((Xceed.Wpf.DataGrid.Cell)cell).Content != null)
                                {
                                    if (GARLADOR.ClsGeneral.IsNumeric(((Xceed.Wpf.DataGrid.Cell)cell).Content.ToString()))
                                    {
                                        ((Xceed.Wpf.DataGrid.Cell)cell).Content = string.Format("{0:0}", Convert.ToDouble(((Xceed.Wpf.DataGrid.Cell)cell).Content.ToString().Trim()));
                                    }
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
        /// Ticks the Select cell of one row. Nothing happens when the row has no container or the
        /// cell content is null.
        /// </summary>
        private void SelectAll(Object item)
        {
            try
            {
                DataRow dr = dgvRecords.GetContainerFromItem(item) as DataRow;
                if (dr != null)
                {
                    foreach (Xceed.Wpf.DataGrid.DataCell cell in dr.Cells) if (cell != null)
                        {
                            if (((Xceed.Wpf.DataGrid.Cell)cell).FieldName == "Select")
                            {
                                if (((Xceed.Wpf.DataGrid.Cell)cell).Content != null)
                                {
                                    ((Xceed.Wpf.DataGrid.Cell)cell).Content = Convert.ToBoolean("True");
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
        /// Unticks the Select cell of one row, under the same conditions as SelectAll.
        /// </summary>
        private void UnSelectAll(Object item)
        {
            try
            {
                DataRow dr = dgvRecords.GetContainerFromItem(item) as DataRow;
                if (dr != null)
                {
                    foreach (Xceed.Wpf.DataGrid.DataCell cell in dr.Cells) if (cell != null)
                        {
                            if (((Xceed.Wpf.DataGrid.Cell)cell).FieldName == "Select")
                            {
                                if (((Xceed.Wpf.DataGrid.Cell)cell).Content != null)
                                {
                                    ((Xceed.Wpf.DataGrid.Cell)cell).Content = Convert.ToBoolean("False");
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
        /// Ticks the row when QOH parses to exactly zero and unticks it otherwise. A non-numeric
        /// QOH leaves the tick unchanged.
        /// </summary>
        private void DoZeroQOH(Object item)
        {
            try
            {
                DataRow dr = dgvRecords.GetContainerFromItem(item) as DataRow;
                if (dr != null)
                {
                    if (GARLADOR.ClsGeneral.IsNumeric(dr.Cells["QOH"].Content.ToString()))
                    {
                        if (Convert.ToDouble(dr.Cells["QOH"].Content.ToString()) == 0.00)
                        {
                            dr.Cells["Select"].Content = Convert.ToBoolean("True");
                        }else
                        {
                            dr.Cells["Select"].Content = Convert.ToBoolean("False");
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The reverse of DoZeroQOH: ticks rows whose QOH is non-zero, including negative values,
        /// and unticks rows at zero.
        /// </summary>
        private void DoNotZeroQOH(Object item)
        {
            try
            {
                DataRow dr = dgvRecords.GetContainerFromItem(item) as DataRow;
                if (dr != null)
                {
                    if (GARLADOR.ClsGeneral.IsNumeric(dr.Cells["QOH"].Content.ToString()))
                    {
                        if (!(Convert.ToDouble(dr.Cells["QOH"].Content.ToString()) == 0.00))
                        {
                            dr.Cells["Select"].Content = Convert.ToBoolean("True");
                        }
                        else
                        {
                            dr.Cells["Select"].Content = Convert.ToBoolean("False");
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Writes the field count into the row's SNo cell and advances it only when a container was
        /// found, so a row without one does not use up a number.
        /// </summary>
        private void DoRow2(Object item)
        {
            DataRow dr = dgvRecords.GetContainerFromItem(item) as DataRow;
            if (dr != null)
            {
                foreach (Xceed.Wpf.DataGrid.DataCell cell in dr.Cells) if (cell != null)
                    {
                        if (((Xceed.Wpf.DataGrid.Cell)cell).FieldName == "SNo")
                        {
                            ((Xceed.Wpf.DataGrid.Cell)cell).Content = count.ToString();
                        }
                    }
                count = count + 1;
            }
        }

        /// <summary>
        /// Index 0 unticks all rows, 1 ticks all, 2 keeps rows with QOH '0.00' and 3 keeps rows
        /// above '0.00'; rows are then renumbered from 1.
        /// </summary>
        private void cmbSelect_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {

            try
            {
                DataTable dt = null;
                if (!IsLoading)
                {
                    // A fresh GetReport runs first, so a filter always works on the full result
                    // and not on an earlier filtered one.
                    GetReport();
                }
                if (dgvRecords.ItemsSource != null && dgvRecords.Items.Count > 0)
                {
                    dgvWidthSetting();
                }else
                {
                    IsLoading = false;
                    return;
                }

                if (cmbSelect.SelectedIndex == 1)
                {
                    try
                    {
                        foreach (var item in dgvRecords.Items)
                        {
                            
                            // Queued at ApplicationIdle, so the handler returns before any row is
                            // ticked; each callback runs later, once per row.
                            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action<object>(SelectAll), item);
                            try
                            {

                            }
                            catch
                            {
                                continue;
                            }
                        }
                    }
                    catch
                    {

                    }
                }
                else if (cmbSelect.SelectedIndex == 2)
                {
                    try
                    {
                        dt = GARLADOR.ClsGeneral.DataViewAsDataTable(dgvRecords);
                        // CopyToDataTable throws when no row matches, and the catch then leaves
                        // the unfiltered grid in place with nothing ticked.
                        dt = dt.Select("QOH='0.00'").CopyToDataTable<System.Data.DataRow>();
                        if (dt.Rows.Count > 0)
                        {
                            // Rebinding to the filtered table replaces the grid's rows, and the
                            // loop below queues a tick for each new row.
                            dgvRecords.ItemsSource =dt.DefaultView;
                            dgvWidthSetting();
                        }
                        foreach (var item in dgvRecords.Items)
                        {
                            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action<object>(DoZeroQOH), item);
                            try
                            {

                            }
                            catch
                            {
                                continue;
                            }
                        }
                    }
                    catch
                    {

                    }
                }
                else if (cmbSelect.SelectedIndex == 3)
                {
                    try
                    {
                        dt = GARLADOR.ClsGeneral.DataViewAsDataTable(dgvRecords);
                        // Same pattern as the '0.00' branch, but keeps rows whose QOH is above
                        // '0.00'; when none match, the catch leaves the full list unticked.
                        dt = dt.Select("QOH >'0.00'").CopyToDataTable<System.Data.DataRow>();
                        if (dt.Rows.Count > 0)
                        {
                            dgvRecords.ItemsSource = dt.DefaultView;
                            dgvWidthSetting();
                        }
                        foreach (var item in dgvRecords.Items)
                        {
                            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action<object>(DoNotZeroQOH), item);
                            
                        }
                    }
                    catch
                    {

                    }
                }else
                {
                    try
                    {
                        foreach (var item in dgvRecords.Items)
                        {
                            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action<object>(UnSelectAll), item);
                        }
                    }
                    catch
                    {

                    }
                }
                // The counter is reset before queuing. Callbacks at the same priority run in the
                // order queued, so renumbering runs after the tick callbacks and gives 1, 2, 3 in
                // grid order.
                count = 1;
                foreach (var item in dgvRecords.Items)
                {
                    try
                    {
                        Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action<object>(DoRow2), item);
                    }
                    catch
                    {

                    }
                }
            }
            catch(Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("CreatePO", "cmbSelect_SelectedIndexChanged", ex.Message, ex.StackTrace);
            }
        }
        /// <summary>
        /// Builds the same report as PrintReport from the grid's rows and hands both the report and
        /// the grid to the export popup under the file name CreatePO.
        /// </summary>
        private void SendtoExport()
        {
            try
            {
                if (dgvRecords.Items.Count <= 0) return;
                // A new Create_Po instance is only set as the viewer's DataContext, which is then
                // replaced by oRpt a few lines below.
                Create_Po crpt = new Create_Po();
                CreatePODS dtpodsRpt = new CreatePODS();
                TORLETOR.Reportview rptview = new TORLETOR.Reportview();
                CrystalDecisions.CrystalReports.Engine.ReportDocument oRpt = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
                DataTable dtPrint = new DataTable();
                dtPrint = GARLADOR.ClsGeneral.DataViewAsDataTable(dgvRecords);
                rptview.Rpt.DataContext = crpt;
                oRpt.Load(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../CreatePO.rpt"));
                oRpt.SetDataSource(dtPrint);
                oRpt.SetParameterValue("PhName", GlobalData.GlobalVariables.PhStoreName);
                rptview.Rpt.DataContext = oRpt;
                TORLETOR.PopUp.ExportSelectPopUp frmReportViewer = new TORLETOR.PopUp.ExportSelectPopUp();
                frmReportViewer.crReportDocument = oRpt;
                frmReportViewer.dgv = dgvRecords;
                frmReportViewer.FileName = "CreatePO";
                GARLADOR.ClsGeneral.BackGroundPopup(frmReportViewer);
            }
            catch (Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvRecords.Items.Count > 0)
                {
                    // The wait cursor is set here, and this method does not set it back.
                    this.Cursor = System.Windows.Input.Cursors.Wait;
                    SendtoExport();
                }
                else
                {
                    GARLADOR.Validation.v.MsgBox("Record Not Found....");
                }
            }
            catch(Exception ex)
            {
                GARLADOR.Validation.v.MsgBox(ex.Message);
                GARLADOR.BLL.Errorlog.WriteError("CreatePO", "btnExport_Click", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Focusing the grid unticks every row that has a container, then toggles the current row,
        /// so only that row ends up ticked and earlier multi-row ticks are lost.
        /// </summary>
        private void dgvRecords_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvRecords.SelectedIndex > -1)
                {
                    dgvRecords.CurrentItem = dgvRecords.Items[dgvRecords.SelectedIndex];
                    DataRow dr = dgvRecords.GetContainerFromItem(dgvRecords.CurrentItem) as DataRow;
                    foreach (var item in dgvRecords.Items)
                    {
                        DataRow dr2 = dgvRecords.GetContainerFromItem(item) as DataRow;
                        if (dr2 != null)
                        {
                            dr2.Cells["Select"].Content = Convert.ToBoolean("False");
                        }
                    }
                    if (dr != null)
                    {
                        // The current row was just unticked by the loop, so toggling it here
                        // always ticks it.
                        dr.Cells["Select"].Content = !Convert.ToBoolean(dr.Cells["Select"].Content);
                    }
                    else
                    {
                        // With no container for the selected row, the first row becomes current
                        // and DoRow is queued to reformat its QOH cell.
                        dgvRecords.CurrentItem = dgvRecords.Items[0];
                        Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action<object>(DoRow), dgvRecords.CurrentItem);
                    }
                }
            }
            catch(Exception ex)
            {
                dtpFrom.Focus();
                GARLADOR.BLL.Errorlog.WriteError("InterTransferInQueue", "dgvRecords_CellClick", ex.Message, ex.StackTrace);
                GARLADOR.Validation.v.MsgBox(ex.Message);
            }
        }
    }
}
