/*
 * Imports supplier purchase invoices from text, CSV or Excel files into a matching queue, lets the
 * user map each supplier line to an RX_Drug item, then hands the invoice to PurchaseTransaction. A
 * browse click picks a reader by the chosen format name. The reader parses each line using column
 * positions from SupplierFileFormat and writes it to the staging table TempDel_RX_InventoryMgmt,
 * stamped with the file name as ComputerFileId and one generated UniqueFileID per file. The import
 * method then refuses a bill already in RX_InventoryMgmt this financial year or already queued,
 * and moves each row that passes the numeric checks into Temp_RX_InventoryMgmt with ItemNo
 * pre-filled from VendorItemMapping. The grid shows the queued rows that are still unmatched; the
 * update button stores the chosen item and records a mapping for later imports, and saving is
 * allowed only when no row of the selected invoice is unmatched.
 */
using GARLADOR;
using GARLADOR.BLL;
using static GARLADOR.Validation;
using GlobalData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using System.IO;
using Microsoft.Win32;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Windows.Threading;
using System.Configuration;
using System.Text.RegularExpressions;
using System.Diagnostics;

namespace TORLETOR
{
    public partial class Invoice_Import : UserControl
    {
        bool isClose = true;

        /// <summary>
        /// Per-line scratch values shared by the format readers: a reader fills them from one
        /// invoice line, and they are read back when that line is inserted into
        /// TempDel_RX_InventoryMgmt. The import methods and each reader reset them before a line is
        /// parsed, so a field the layout does not supply keeps its reset value rather than the
        /// previous line's.
        /// </summary>
        string BIllNo = "";
        string Pack = "";
        /// <summary>
        /// Reset to the current time on every line, so a format with no bill date field stores the
        /// import time. The MARG Excel reader never sets it.
        /// </summary>
        DateTime BILLDATE = DateTime.Now;
        string VendorITEMNo = "";
        string ITEMNAME = "";
        string BATCH = "";
        string EXPIRY = "";
        string QTY = "";
        string FQTY = "0";
        string HALFP = "0";
        string RATE = "0";
        string MRP = "0";
        string DIS = "0";
        string ItemNo = "0";

        /// <summary>
        /// Reader settings. SKIpRow is the count of leading lines to skip in CSV, or the skip span
        /// after a page break in MARG Excel. DELIMITER is the one-character CSV separator, '|' when
        /// blank. PREFIX, when not blank, is the character a CSV line's first column must begin
        /// with.
        /// </summary>
        string SKIpRow = "0";
        string DELIMITER = "|";
        string PREFIX = "";
        #region ExcelLayout

        /// <summary>
        /// MARG Excel layout values read from SupplierFileFormat by ReadMARG_ALRENORFile. PageRow
        /// is how many rows are counted before a page break. ItemRowNo is the row count before item
        /// lines begin. ItemFormat is a '|'-separated setting whose second part gives the width of
        /// the pack text at the end of the quantity cell.
        /// </summary>
        string PageRow = "0";
        string ItemRowNo = "0";
        string ItemFormat = "0";
        #endregion

        public Invoice_Import()
        {
            this.InitializeComponent();
        }

        #region Invoice File Loading User Defind

        /// <summary>
        /// Loads the invoice picker with one entry per distinct pair of "bill number - vendor name"
        /// and UniqueFileID, taken from the select given to DB.GetData, with UniqueFileID as the
        /// selected value. A "Select" placeholder with value "0" is put at index 0, so every caller
        /// treats SelectedIndex &lt;= 0 as no invoice chosen.
        /// </summary>
        private void FillAllInvoice()
        {
            try
            {
                DataTable dtStates = null;
                dtStates = new DataTable();
                dtStates = DB.GetData("select distinct PoBillNo + ' - ' + VendorName as 'PoBillNo',UniqueFileID from Temp_RX_InventoryMgmt");
                if (dtStates != null)
                {
                    DataRow drPName = dtStates.NewRow();
                    // Inserting at position 0 rather than appending keeps the placeholder first in
                    // DefaultView. AcceptChanges leaves the table with no pending row states
                    // before it is bound.
                    dtStates.Rows.InsertAt(drPName, 0);
                    dtStates.Rows[0]["PoBillNo"] = "Select";
                    dtStates.Rows[0]["UniqueFileID"] = "0";
                    dtStates.AcceptChanges();
                    cmbInvoices.ItemsSource = dtStates.DefaultView;
                    cmbInvoices.DisplayMemberPath = "PoBillNo";
                    cmbInvoices.SelectedValuePath = "UniqueFileID";
                    // Two rows means the placeholder plus exactly one queued invoice, so that
                    // invoice is preselected. Otherwise the placeholder stays selected.
                    if (dtStates.Rows.Count == 2)
                        cmbInvoices.SelectedIndex = 1;
                    else
                        cmbInvoices.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                // The exception message goes to v.MsgBox and to Errorlog.WriteError under the
                // labels "AdminSetup" and "fillCmbState". The picker keeps whatever it was bound
                // to before.
                v.MsgBox(ex.Message);
                Errorlog.WriteError("AdminSetup", "fillCmbState", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Fills the format picker from the names in SupplierFileFormat with status 1, plus a
        /// leading "Select" placeholder. Every entry gets the value '0', so the selected value
        /// carries no meaning. btnBrowse_Click and the import methods identify the format by the
        /// combo's Text instead. That text must equal mName for the layout lookup and must match,
        /// ignoring case, one of the names the dispatch code checks.
        /// </summary>
        private void FillInvoiceTypeCombo()
        {
            try
            {
                DataTable dtStates = null;
                dtStates = new DataTable();
                // distinct collapses layout rows that share one mName, because SupplierFileFormat
                // holds one row per field of a format.
                dtStates = DB.GetData("select distinct mName,'0' as Recordid from SupplierFileFormat where status = 1");
                if (dtStates != null)
                {
                    DataRow drPName = dtStates.NewRow();
                    dtStates.Rows.InsertAt(drPName, 0);
                    dtStates.Rows[0]["mName"] = "Select";
                    dtStates.Rows[0]["Recordid"] = "0";
                    dtStates.AcceptChanges();
                    cmbInvoiceType.ItemsSource = dtStates.DefaultView;
                    cmbInvoiceType.DisplayMemberPath = "mName";
                    cmbInvoiceType.SelectedValuePath = "Recordid";
                    if (dtStates.Rows.Count == 2)
                        cmbInvoiceType.SelectedIndex = 1;
                    else
                        cmbInvoiceType.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                // The error is logged with the same labels as FillAllInvoice.
                Errorlog.WriteError("AdminSetup", "fillCmbState", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Binds the grid to queue rows chosen in one of three ways. A non-empty filename selects
        /// by ComputerFileId, compared in upper case. Otherwise a non-empty FileUniqueID selects by
        /// UniqueFileID. With both empty, rows are loaded only when the invoice picker holds
        /// exactly one invoice. The first query returns only unmatched rows (ItemNo null or 0),
        /// with blank Match, ItemId and ItemName columns for the user to fill. Any exception is
        /// swallowed and leaves the grid unchanged.
        /// </summary>
        private void LoadPendingInvoic(string filename, string FileUniqueID)
        {
            try
            {
                DataTable dtRecords = new DataTable();
                if (filename != "")
                {
                    // filename is passed as @p0, upper-cased and trimmed, so both sides of the
                    // comparison are upper case.
                    dtRecords = QueryData("select Row_Number() over (Order by Recordid) as 'SNo',Recordid,ItemName as 'VendorItemName', VendorItemId,Unit,MRP,' ' as 'Match','' as 'ItemId','' as 'ItemName',VendorId,VendorName,BillDate,Batch,Expiry,QtyIn,Fqty,HalfQty,Rate,Disc,POBillNo from Temp_RX_InventoryMgmt where isnull(ItemNo,'0') = 0 and upper(ComputerFileId)=@p0", filename.ToUpper().Trim());
                }
                else if (FileUniqueID != "")
                {
                    dtRecords = DB.GetData("select Row_Number() over (Order by Recordid) as 'SNo',Recordid,ItemName as 'VendorItemName', VendorItemId,Unit,MRP,' ' as 'Match','' as 'ItemId','' as 'ItemName',VendorId,VendorName,BillDate,Batch,Expiry,QtyIn,Fqty,HalfQty,Rate,Disc,POBillNo from Temp_RX_InventoryMgmt where isnull(ItemNo,'0') = 0 and UniqueFileID='" + (FileUniqueID.Trim()) + "'");
                }
                else
                {
                    // ClsGeneral.DataViewAsDataTableCombo gives the picker's rows. A count of 2
                    // (placeholder plus one invoice) loads every unmatched queue row with no
                    // filter.
                    DataTable dtData = ClsGeneral.DataViewAsDataTableCombo(cmbInvoices);
                    if (dtData.Rows.Count == 2)
                    {
                        dtRecords = DB.GetData("select Row_Number() over (Order by Recordid) as 'SNo',Recordid,ItemName as 'VendorItemName', VendorItemId,Unit,MRP,' ' as 'Match','' as 'ItemId','' as 'ItemName',VendorId,VendorName,BillDate,Batch,Expiry,QtyIn,Fqty,HalfQty,Rate,Disc,POBillNo from Temp_RX_InventoryMgmt where isnull(ItemNo,'0') = 0");
                    }
                }

                #region Records Loading

                // When no unmatched row is found, the same selection is loaded again without the
                // ItemNo filter. It is joined to RX_Drug on ItemNo, so matched rows show their
                // item number, name and Size. A fully matched invoice therefore still appears,
                // ready for review or saving.
                if (dtRecords == null || dtRecords.Rows.Count <= 0)
                {
                    if (filename != "")
                    {
                        dtRecords = QueryData("select Row_Number() over (Order by iv.ItemName) as 'SNo',iv.Recordid,iv.ItemName as 'VendorItemName', VendorItemId,d.Size,iv.MRP,d.ItemNumber as 'ItemId',d.ItemName as 'ItemName',VendorId,VendorName,BillDate,Batch,Expiry,QtyIn,Fqty,HalfQty,Rate,Disc,POBillNo,UniqueFileID from Temp_RX_InventoryMgmt iv left join RX_Drug d on iv.ItemNo = d.ItemNumber where upper(ComputerFileId)=@p0 order by iv.ItemName", filename.ToUpper().Trim());
                    }
                    else if (FileUniqueID != "")
                    {
                        dtRecords = DB.GetData("select Row_Number() over (Order by iv.ItemName) as 'SNo',iv.Recordid,iv.ItemName as 'VendorItemName', VendorItemId,d.Size,iv.MRP,d.ItemNumber as 'ItemId',d.ItemName as 'ItemName',VendorId,VendorName,BillDate,Batch,Expiry,QtyIn,Fqty,HalfQty,Rate,Disc,POBillNo,UniqueFileID from Temp_RX_InventoryMgmt iv left join RX_Drug d on iv.ItemNo = d.ItemNumber where UniqueFileID='" + (FileUniqueID.Trim()) + "' order by iv.ItemName");
                    }
                    else
                    {
                        DataTable dtData = ClsGeneral.DataViewAsDataTableCombo(cmbInvoices);
                        if (dtData.Rows.Count == 2)
                        {
                            dtRecords = DB.GetData("select Row_Number() over (Order by iv.ItemName) as 'SNo',iv.Recordid,iv.ItemName as 'VendorItemName', VendorItemId,d.Size,d.ItemNumber as 'ItemId',d.ItemName as 'ItemName',VendorId,VendorName,BillDate,Batch,Expiry,QtyIn,Fqty,HalfQty,Rate,iv.MRP,Disc,POBillNo,UniqueFileID from Temp_RX_InventoryMgmt iv left join RX_Drug d on iv.ItemNo = d.ItemNumber order by iv.ItemName");
                        }
                    }
                }

                // The grid receives the table returned by ClsGeneral.modifyTable. dgvWidthSetting
                // then hides and retitles columns, and it expects every column it touches without
                // a null check to exist.
                if (dtRecords != null && dtRecords.Rows.Count > 0)
                {
                    dgvRecords.ItemsSource = ClsGeneral.modifyTable(dtRecords, false).DefaultView;
                    dgvWidthSetting();
                }
                else
                {
                    // With no rows the source is cleared, so lines from a previously shown invoice
                    // do not stay on screen.
                    dgvRecords.ItemsSource = null;
                }

                #endregion
            }
            catch (Exception)
            {
            }
        }
        #endregion

        /// <summary>
        /// Resets the header inputs: the file path, the item search box and the supplier box lose
        /// their text and Tag, and focus returns to the supplier box. btnBrowse_Click calls this
        /// after every attempt, so a supplier must be chosen again before each file.
        /// </summary>
        private void BlankDetails()
        {
            #region Header Detail

            txtFilePath.Text = "";
            txtItemSku.TextBox1.Text = "";
            txtItemSku.TextBox1.Tag = "";
            txtSupplier.TextBox1.Text = "";
            txtSupplier.TextBox1.Tag = "";
            txtSupplier.TextBox1.Focus();
            txtSupplier.TextBox1.SelectAll();

            #endregion
        }
 
        /// <summary>
        /// Sets a wait cursor while the grid and both pickers are filled, then clears the inputs.
        /// LoadPendingInvoic runs before FillAllInvoice, so its no-filter branch reads the invoice
        /// picker as it stands at that moment.
        /// </summary>
        private void EditPurchaseInventory_Load(object sender, RoutedEventArgs e)
        {
            this.Cursor = Cursors.Wait;
            LoadPendingInvoic("", ""); 
            FillAllInvoice();
            FillInvoiceTypeCombo();
            this.Cursor = Cursors.Arrow;

            BlankDetails();
        }

        #region Datagrid Setting

        /// <summary>
        /// Leaves only what matching needs visible: serial number, supplier item name, unit or
        /// size, MRP, the match marker and the matched item. The hidden columns still hold
        /// Recordid, VendorId, VendorItemId and UniqueFileID, which the click, update and delete
        /// handlers read through the row cells. UniqueFileID, Size, Unit and Match exist in only
        /// one of the two LoadPendingInvoic queries, so they are null-checked. A missing unchecked
        /// column throws, and the remaining setup is skipped.
        /// </summary>
        private void dgvWidthSetting()
        {
            try
            {
                dgvRecords.Columns["Recordid"].Visible = false;
                dgvRecords.Columns["VendorId"].Visible = false;

                // Select is not in either query, so it must come from ClsGeneral.modifyTable.
                // dgvRecords_CellClick and both action buttons depend on that cell.
                dgvRecords.Columns["Select"].Title = "";
                dgvRecords.Columns["SNo"].Title = "";
                dgvRecords.Columns["VendorItemName"].Title = "SupItemName";

                dgvRecords.Columns["VendorItemId"].Visible = false;
                dgvRecords.Columns["VendorItemId"].Title = "SupItemNo";

                if (dgvRecords.Columns["UniqueFileID"] != null)
                {
                    dgvRecords.Columns["UniqueFileID"].Visible = false;
                }

                if (dgvRecords.Columns["Size"] != null)
                {
                }

                if (dgvRecords.Columns["Unit"] != null)
                {
                }

                if (dgvRecords.Columns["Match"] != null)
                {
                    dgvRecords.Columns["Match"].Title = "";
                }

                dgvRecords.Columns["ItemId"].Title = "ItemNo";

                dgvRecords.Columns["VendorName"].Visible = false;
                dgvRecords.Columns["POBillNo"].Visible = false;
                dgvRecords.Columns["BillDate"].Visible = false;
                dgvRecords.Columns["Batch"].Visible = false;
                dgvRecords.Columns["Expiry"].Visible = false;
                dgvRecords.Columns["QtyIn"].Visible = false;
                dgvRecords.Columns["Fqty"].Visible = false;
                dgvRecords.Columns["HalfQty"].Visible = false;
                dgvRecords.Columns["Rate"].Visible = false;
                dgvRecords.Columns["Disc"].Visible = false;

                // ClsGeneral.gridsetting runs after the column changes. Selecting the first line
                // then gives the grid a current row.
                ClsGeneral.gridsetting(dgvRecords);
                dgvRecords.SelectedIndex = 0;

                if (dgvRecords.SelectedIndex > -1)
                {

                }
            }
            catch (Exception ex)
            {
                // Errors go to v.MsgBox and are logged with the labels "POSEdit" and
                // "dgvWidthSetting".
                v.MsgBox(ex.Message);
                Errorlog.WriteError("POSEdit", "dgvWidthSetting", ex.Message, ex.StackTrace);
            }
        }

        #endregion

        #region Clear & Close Form

        /// <summary>
        /// Removes this control from its parent. The cast assumes the parent is a Grid, which is
        /// also where btnSaveInvoice_Click adds PurchaseTransaction.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            (this.Parent as Grid).Children.Remove(this);
        }

        #endregion

        #region Invoice Browse

        /// <summary>
        /// Starts an import. The checks here gate everything downstream: the readers take VendorID
        /// and VendorName from the supplier box, and they look up the layout by the format combo's
        /// text. After a file passes the extension check, "MARG - EXCEL" goes to
        /// ReadAndImportExcelInvoice and every other format goes to the text reader. The invoice
        /// picker is then refreshed, and BlankDetails runs on every path that reaches the end of
        /// the try block, including a cancelled dialog.
        /// </summary>
        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A supplier counts as chosen only when its Text is neither blank nor "0" and its
                // Tag is not empty.
                if (txtSupplier.TextBox1.Text == "0" || txtSupplier.TextBox1.Tag.ToString() == "" || txtSupplier.TextBox1.Text.Trim() == "")
                {
                    v.MsgBox("Invalid Supplier....");
                    txtSupplier.Focus();
                    txtSupplier.TextBox1.SelectAll();
                    return;
                }

                // Index 0 is the "Select" placeholder added by FillInvoiceTypeCombo.
                if (cmbInvoiceType.SelectedIndex <= 0)
                {
                    v.MsgBox("Invalid software vendor....");
                    cmbInvoiceType.Focus();
                    return;
                }

                System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
                
                if (openFileDialog.ShowDialog().Equals(System.Windows.Forms.DialogResult.OK))
                {
                    txtFilePath.Text = openFileDialog.FileName;
                    string Ext = System.IO.Path.GetExtension(openFileDialog.FileName);
                    // A substring search in the comma-joined list after lower-casing the
                    // extension, so ".XLSX" is accepted as well as ".xlsx".
                    if (!(".txt,.csv,.xls,.xlsx,.xltx,.xlt,.xlw,.xlsm,.xltm".Contains(Ext.ToLower())))
                    {
                        v.MsgBox("Invalid File....");
                        btnBrowse.Focus();
                        return;
                    }

                    if (File.Exists(openFileDialog.FileName.ToString()))
                    {
                        // The format name is compared without case. This is the only name routed
                        // to the Excel path.
                        if (cmbInvoiceType.Text.ToLower().Trim() == "MARG - EXCEL".ToLower())
                        {
                            ReadAndImportExcelInvoice(openFileDialog.FileName.ToString());
                        }
                        else
                        {
                            ReadAndImportInvoice(openFileDialog.FileName.ToString());
                        }
                        // Refreshes the picker so a newly queued invoice appears. With a single
                        // queued invoice it is preselected.
                        FillAllInvoice();
                    }
                    else
                    {
                        v.MsgBox("No File Selected....");
                        btnBrowse.Focus();
                    }
                }
                else
                {
                    v.MsgBox("Invalid File Path....");
                    btnBrowse.Focus();
                }
                BlankDetails(); 
            }
            catch(Exception ex)
            {
                v.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Imports a text invoice. The whole file is read, the layout rows for the chosen format
        /// are loaded, and the file name without extension and spaces becomes ComputerFileId. The
        /// chosen reader stages lines into TempDel_RX_InventoryMgmt. The bill is checked against
        /// posted and queued bills, and each valid staged row is moved into Temp_RX_InventoryMgmt
        /// before the grid is reloaded for this file. Any exception ends the import silently, and
        /// the finally block restores the cursor.
        /// </summary>
        public void ReadAndImportInvoice(string selectedpath)
        {
            try
            {
                string UniqueId = "";
                string arrVendorData = File.ReadAllText(selectedpath);

                // An empty file stops here, before any database work.
                if (arrVendorData == "")
                {
                    v.MsgBox("Item Not found in File....");
                    cmbInvoiceType.Focus();
                    return;
                }

                // mName is matched against the combo text exactly. No active layout rows means the
                // format cannot be parsed.
                DataTable dtSupplierFormat = DB.GetData("select * from SupplierFileFormat where mName = '" + cmbInvoiceType.Text.ToString() + "' and Status = 1");
                if (dtSupplierFormat == null || dtSupplierFormat.Rows.Count <= 0)
                {
                    v.MsgBox("Invalid software vendor file setting....");
                    cmbInvoiceType.Focus();
                    return;
                }

                #region Check Computer file Name

                // Checks for a repeated file name. Staging rows with this ComputerFileId mean an
                // earlier import of the same name did not finish; queue rows mean it is already
                // waiting to be matched. When v.MsgBoxWarningYesNo returns Yes, the pending rows
                // for that ID are shown and the item box gets focus. Otherwise focus goes back to
                // browse. In both cases the file is not parsed again, and an error inside this
                // check is ignored so the import goes on.
                try
                {
                    // Spaces are removed, so "Bill 12.txt" and "Bill12.txt" produce the same ID
                    // and count as the same file.
                    UniqueId = System.IO.Path.GetFileNameWithoutExtension(selectedpath).Replace(" ", "").Trim();
                    DataTable dtList = QueryData("select * from TempDel_RX_InventoryMgmt where ComputerFileId = @p0", UniqueId.Trim());
                    if (dtList != null && dtList.Rows.Count > 0)
                    {
                        if (v.MsgBoxWarningYesNo("This file already in used at computer : " + dtList.Rows[0]["ComputerName"].ToString() + "  Do You want to continue....?") == System.Windows.Forms.DialogResult.Yes)
                        {
                            LoadPendingInvoic(UniqueId.Trim(), "");
                            txtItemSku.TextBox1.Focus();
                            txtItemSku.TextBox1.SelectAll();
                            return;
                        }

                        btnBrowse.Focus();
                        return;
                    }

                    DataTable dt = QueryData("select * from Temp_RX_InventoryMgmt where ComputerFileId = @p0", UniqueId.Trim());
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        if (v.MsgBoxWarningYesNo("This file already in used at computer \r\n\r\n " + dt.Rows[0]["ComputerName"].ToString() + "....\r\n\r\nDo You want to continue....?") == System.Windows.Forms.DialogResult.Yes)
                        {
                            LoadPendingInvoic(UniqueId.Trim(), "");
                            txtItemSku.TextBox1.Focus();
                            txtItemSku.TextBox1.SelectAll();
                            return;
                        }
                        btnBrowse.Focus();
                        return;
                    }
                }
                catch { }
                #endregion

                this.Cursor = Cursors.Wait;
                // Splits into lines on CRLF only. Any '~' in the text is removed first so it
                // cannot be mistaken for the marker, then each CRLF becomes '~'. A file with bare
                // LF line endings stays one entry.
                string[] arrEachRow = arrVendorData.Replace("~", "").Replace("\r\n", "~").Split('~');
                if (arrEachRow.Length == 0) return;

                // Resets the shared scratch fields. Each reader resets them again for every line.
                BIllNo = "";
                Pack = "";
                BILLDATE = DateTime.Now;
                VendorITEMNo = "";
                ITEMNAME = "";
                BATCH = "";
                EXPIRY = "";
                QTY = "";
                FQTY = "0";
                HALFP = "0";
                RATE = "";
                MRP = "";
                DIS = "0";
                ItemNo = "0";

                #region File Layout

                // Names are compared ignoring case. A format not listed here stages nothing, so
                // the read-back below finds no rows and only the browse button gets focus.
                if (cmbInvoiceType.Text.ToLower().Trim() == "EASYSOL".ToLower())
                {
                    ReadEasySolFile(arrEachRow, dtSupplierFormat, UniqueId);
                }
                else if (cmbInvoiceType.Text.ToLower().Trim() == "CSV - MARG_NEW".ToLower())
                {
                    ReadCSV_MARG_NEWFile(arrEachRow, dtSupplierFormat, UniqueId);
                }
                else if (cmbInvoiceType.Text.ToLower().Trim() == "CSV - MARG".ToLower())
                {
                    ReadCSV_MARGFile(arrEachRow, dtSupplierFormat, UniqueId);
                }
                #endregion

                // Reads back what the reader staged for this file, in insertion order. The Match,
                // ItemId and ItemName placeholders and the computer columns give each row the
                // shape the copy loop below reads.
                DataTable dtRecords = QueryData("select Row_Number() over (Order by Recordid) as 'SNo',Recordid,ltrim(rtrim(ItemName)) as 'VendorItemName', VendorItemId,Unit,' ' as 'Match','' as 'ItemId','' as 'ItemName',VendorId,VendorName,BillDate,Batch,Expiry,QtyIn,Fqty,HalfQty,Rate,MRP,Disc,POBillNo,UniqueFileID,ComputerFileId,ComputerName,ComputerUniqueID from TempDel_RX_InventoryMgmt where upper(ComputerFileId)=@p0", UniqueId.ToUpper().Trim());

                if (dtRecords != null && dtRecords.Rows.Count > 0)
                {
                    // Repeats the queue check now that rows are staged. On either answer the
                    // method returns before the staged rows for this file are moved, so they stay
                    // in TempDel_RX_InventoryMgmt.
                    DataTable dt = QueryData("select * from Temp_RX_InventoryMgmt where upper(ComputerFileId)=@p0", UniqueId.ToUpper().Trim());
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        if (v.MsgBoxWarningYesNo("This file already in used at computer \r\n\r\n " + dt.Rows[0]["ComputerName"].ToString() + "....\r\n\r\nDo You want to continue....?") == System.Windows.Forms.DialogResult.Yes)
                        {
                            LoadPendingInvoic(UniqueId.Trim(), "");
                            txtItemSku.TextBox1.Focus();
                            txtItemSku.TextBox1.SelectAll();
                            return;
                        }
                        btnBrowse.Focus();
                        return;
                    }

                    #region Before Save 
                    // Builds a financial-year window from 1 April to 31 March, starting in the
                    // current year and moved back one year when 1 April is still ahead. Example:
                    // in February of year Y, 1 April Y is after today, so the window becomes 1
                    // April Y-1 to 31 March Y. In May of year Y it stays 1 April Y to 31 March
                    // Y+1. Both strings are parsed by Convert.ToDateTime and also placed directly
                    // into the SQL text.
                    DateTime systemdate = DateTime.Now;
                    string year = ""; string FiincialYear01 = ""; string FiincialYear31 = "";
                    year = systemdate.Year.ToString();
                    FiincialYear01 = "04/01/" + year + "";
                    FiincialYear31 = "03/31/" + (Convert.ToInt32(year) + 1) + "";

                    if (Convert.ToDateTime(FiincialYear01) > Convert.ToDateTime(systemdate))
                    {
                        systemdate = Convert.ToDateTime(FiincialYear01);
                        systemdate = systemdate.AddYears(-1);
                        FiincialYear01 = systemdate.ToString();
                        systemdate = Convert.ToDateTime(FiincialYear31);
                        systemdate = systemdate.AddYears(-1);
                        FiincialYear31 = systemdate.ToString();
                    }

                    // If the first staged row's bill number is already in RX_InventoryMgmt for the
                    // same VendorId, with a BillDate inside the window, the import is refused.
                    // Every staged row with that bill number is deleted, whatever file it came
                    // from. An error in this check is ignored and the import continues.
                    try
                    {
                        DataTable dtBillCh1 = QueryData("select PObillNo from RX_InventoryMgmt where PObillNo = @p0 and (convert(datetime,BillDate) between convert(datetime,'" + FiincialYear01 + "') and convert(datetime,'" + FiincialYear31 + "')) and VendorId = " + dtRecords.Rows[0]["VendorId"].ToString() + "", dtRecords.Rows[0]["POBillNo"].ToString().Trim());
                        if (dtBillCh1 != null && dtBillCh1.Rows.Count > 0)
                        {
                            v.MsgBox("This Bill : " + dtRecords.Rows[0]["POBillNo"].ToString() + " Already Exist in Current fincial year....");
                            QueryData("delete from TempDel_RX_InventoryMgmt where PoBillNo = @p0", dtRecords.Rows[0]["POBillNo"].ToString());
                            btnBrowse.Focus();
                            return;
                        }
                    }
                    catch { }

                    // The same bill number and vendor already in the queue, at any date, is
                    // refused the same way. Only the first staged row is checked, so a file
                    // holding several bills is judged by its first one.
                    try
                    {
                        DataTable dtBillCh2 = QueryData("select PObillNo from Temp_RX_InventoryMgmt where PObillNo = @p0 and VendorId = " + dtRecords.Rows[0]["VendorId"].ToString() + "", dtRecords.Rows[0]["POBillNo"].ToString());
                        if (dtBillCh2 != null && dtBillCh2.Rows.Count > 0)
                        {
                            v.MsgBox("This Bill : " + dtRecords.Rows[0]["POBillNo"].ToString() + " Already Exist in Q....");
                            QueryData("delete from TempDel_RX_InventoryMgmt where PoBillNo = @p0", dtRecords.Rows[0]["POBillNo"].ToString());
                            btnBrowse.Focus();
                            return;
                        }
                    }
                    catch { }
                    #endregion

                    // The bill date of the previous row is never reused: each row either parses
                    // its own BillDate or falls back to GlobalVariables.CurrentDate.
                    DateTime dtBillDat = GlobalVariables.CurrentDate;
                    string itno = "0";

                    // Moves staged rows into the queue one at a time. A row is moved only when MRP
                    // and QtyIn pass ClsGeneral.IsNonZeroNumeric and FQty, Rate, HalfQty and Disc
                    // pass ClsGeneral.IsNumeric. The delete follows a successful insert, so rows
                    // that fail the checks or whose insert throws remain in
                    // TempDel_RX_InventoryMgmt.
                    foreach (DataRow dr in dtRecords.Rows)
                    {
                        #region Check & Add to Q
                        try
                        {
                            try
                            {
                                dtBillDat = Convert.ToDateTime(dr["BillDate"].ToString());
                            }
                            catch
                            {
                                dtBillDat = GlobalVariables.CurrentDate;
                            }
                            if (ClsGeneral.IsNonZeroNumeric(dr["MRP"].ToString()) && ClsGeneral.IsNonZeroNumeric(dr["QtyIn"].ToString()) && ClsGeneral.IsNumeric(dr["FQty"].ToString()) && ClsGeneral.IsNumeric(dr["Rate"].ToString()) && ClsGeneral.IsNumeric(dr["HalfQty"].ToString()) && ClsGeneral.IsNumeric(dr["Disc"].ToString()))
                            {
                                try
                                {

                                    // Looks up the item number. A supplier item code other than
                                    // blank or "0" is matched exactly against VendorItemCode.
                                    // Otherwise VendorItemCode is matched on the supplier item
                                    // name as a prefix, which is where btnUpdateToTemp_Click
                                    // stores the name when no code exists. The first mapping row's
                                    // ItemNumber is used; with none, "0" marks the row as
                                    // unmatched. Example: a line named "ABC" matches a stored code
                                    // "ABC 10 TAB".
                                    itno = "0";
                                    if (dr["VendorItemId"].ToString().Trim() != "" && dr["VendorItemId"].ToString().Trim() != "0")
                                    {
                                        DataTable dtVIT1 = QueryData("Select * from VendorItemMapping where VendorId = " + dr["VendorId"].ToString().Trim() + " and VendorItemCode = @p0", dr["VendorItemId"].ToString().Trim());
                                        if (dtVIT1 != null && dtVIT1.Rows.Count <= 0) itno = "0"; else itno = dtVIT1.Rows[0]["ItemNumber"].ToString().Trim();
                                    }
                                    else if (dr["VendorItemName"].ToString().Trim() != "" && dr["VendorItemName"].ToString().Trim() != "0")
                                    {
                                        DataTable dtVIT2 = QueryData("Select * from VendorItemMapping where VendorId = " + dr["VendorId"].ToString().Trim() + " and VendorItemCode Like @p0", dr["VendorItemName"].ToString().Trim() + "%");
                                        if (dtVIT2 != null && dtVIT2.Rows.Count <= 0) itno = "0"; else itno = dtVIT2.Rows[0]["ItemNumber"].ToString().Trim();
                                    }

                                    // Each column is copied from the staged row, except that
                                    // BillDate is the parsed date and ItemNo is the looked-up
                                    // number. UniqueFileID, ComputerFileId and the computer
                                    // columns keep the values the reader stamped, so the picker
                                    // groups these rows under the reader's UniqueFileID.
                                    DataTable dtBillSave = QueryData("Insert into Temp_RX_InventoryMgmt (VendorID,VendorName,PoBillNo,BillDate,ItemNo,VendorItemID,ItemName,Batch,Expiry,QtyIn,FQty,HalfQty,Rate,Unit,MRP,Disc,UniqueFileID,ComputerFileId,ComputerName,ComputerUniqueID) values (@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,@p8,@p9,@p10,@p11,@p12,@p13,@p14,@p15,@p16,@p17,@p18,@p19)",
                                        dr["VendorID"].ToString().Trim(), dr["VendorName"].ToString().Trim(), dr["PoBillNo"].ToString().Trim(), dtBillDat.ToString(), itno, dr["VendorItemID"].ToString().Trim(), dr["VendorItemName"].ToString().Trim(), dr["Batch"].ToString().Trim(), dr["expiry"].ToString().Trim(), dr["QtyIn"].ToString().Trim(), dr["FQty"].ToString().Trim(), dr["HalfQty"].ToString().Trim(), dr["Rate"].ToString().Trim(), dr["Unit"].ToString().Trim(), dr["MRP"].ToString().Trim(), dr["Disc"].ToString().Trim(), dr["UniqueFileID"].ToString().Trim(), dr["ComputerFileId"].ToString().Trim(), dr["ComputerName"].ToString().Trim(), dr["ComputerUniqueID"].ToString().Trim());
                                    // The delete by Recordid completes the move for this row only,
                                    // so a failure partway through leaves the rest staged.
                                    DB.GetData("Delete from TempDel_RX_InventoryMgmt where Recordid = " + dr["Recordid"].ToString() + "");
                                }
                                catch
                                {
                                    continue;
                                }
                            }
                        }
                        catch { }
                        #endregion
                    }

                    // Refreshes the picker so the new invoice is listed. LoadPendingInvoic then
                    // shows this file's unmatched rows, or all its rows when every line found a
                    // mapping.
                    FillAllInvoice();

                    #region Matching UI

                    LoadPendingInvoic(UniqueId, "");
                    txtSupplier.Focus();
                    txtSupplier.TextBox1.SelectAll();
                    #endregion
                }
                else
                {
                    btnBrowse.Focus();
                }

                this.Cursor = Cursors.Arrow;
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Bulk-loads the "MARG Excel Report" sheet into dbo.tempExcel_Rx_InventoryMgmt through the
        /// ACE OLE DB provider, using Excel 8.0 for .xls, .xlt and .xlw and Excel 12.0 otherwise.
        /// With no column mappings set, SqlBulkCopy maps source columns to destination columns by
        /// position, so the sheet's column order must line up with the table. Errors are logged and
        /// shown with MessageBox.Show but not rethrown, so the caller goes on to read whatever the
        /// table holds.
        /// </summary>
        public void ReadAndImportExcelDataDrugPrice(string file, string safeFileName)
        {
            try
            {
                var filename = string.Empty;

                string sheetName = "MARG Excel Report";
                string desTable = "dbo.tempExcel_Rx_InventoryMgmt";
                filename = safeFileName.Replace(".xlsx", "").Replace(".xls", "").Replace(".csv", "");

                string excelVersion = ".xls,.xlt,.xlw".Contains(System.IO.Path.GetExtension(file).ToLower()) ? "Excel 8.0" : "Excel 12.0";
                string connectionString = "provider=Microsoft.ACE.OLEDB.12.0;Data Source= " + file + ";Extended Properties=" + excelVersion + ";";

                OleDbConnection oleDbConnection = new OleDbConnection(connectionString);
                OleDbCommand sqlFetch = new OleDbCommand("SELECT * FROM [" + sheetName + "$]", oleDbConnection);
                oleDbConnection.Open();

                OleDbDataReader dataReader = sqlFetch.ExecuteReader();
                // SqlBulkCopy built from a connection string manages its own connection, separate
                // from the OLE DB one. WriteToServer streams every row the reader yields.
                SqlBulkCopy bulkInsert = new SqlBulkCopy(ClsGeneral.DecodePassword(ConfigurationManager.ConnectionStrings["DSN"].ConnectionString));
                bulkInsert.DestinationTableName = desTable;
                bulkInsert.WriteToServer(dataReader);
                bulkInsert.Close();


                dataReader.Close();
                oleDbConnection.Close();
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("ImportDrugPriceUpdate", "ReadAndImportExcelDataDrugPrice", ex.Message, ex.StackTrace);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Imports a MARG Excel workbook. A six-character ID from ClsGeneral.GenerateUniqueStringId
        /// marks the rows this computer just loaded into tempExcel_Rx_InventoryMgmt, and the file
        /// name without extension and spaces becomes ComputerFileId. After the same duplicate-file
        /// checks as the text path, ReadMARG_ALRENORFile stages the sheet rows, and the bill checks
        /// and the move into the queue follow exactly as in ReadAndImportInvoice. Any exception
        /// ends the import silently.
        /// </summary>
        public void ReadAndImportExcelInvoice(string selectedpath)
        {
            try
            {
                string UniqueId = ClsGeneral.GenerateUniqueStringId().ToString().Substring(0, 6); 
                string filename = ""; filename = System.IO.Path.GetFileNameWithoutExtension(selectedpath).Replace(" ", "").Trim();

                #region Import Data

                try
                {

                    // Clears rows left earlier by this computer; the ComputerName column holds
                    // GlobalVariables.ComputerID. The sheet is then bulk-loaded, and every row
                    // with an empty tempbillno gets the new ID, this computer and the file name.
                    // ReadMARG_ALRENORFile later deletes by that file name and computer. Errors in
                    // these steps are ignored.
                    DB.GetData("delete from tempExcel_Rx_InventoryMgmt where ComputerName = '" + GlobalVariables.ComputerID + "'");
                    ReadAndImportExcelDataDrugPrice(selectedpath, filename);
                    QueryData("update tempExcel_Rx_InventoryMgmt set tempbillNo = '" + UniqueId + "',ComputerName = '" + GlobalVariables.ComputerID + "',ComputerFileName = @p0 where isnull(tempbillno,'') = ''", filename);
                }
                catch
                { }
                #endregion

                // Reads every row of the table in recordid order, not only this computer's. An
                // empty result means the sheet loaded nothing.
                DataTable dtVendorData = DB.GetData("select * from tempExcel_Rx_InventoryMgmt order by recordid ");
                if (!(dtVendorData.Rows.Count > 0))
                {
                    v.MsgBox("Invalid File");
                    btnBrowse.Focus();
                    return;
                }

                // ReadMARG_ALRENORFile needs the 'SKIP ROW', 'PAGE ROW' and 'ITEM' entries in
                // these rows. If any is missing, nothing is staged.
                DataTable dtSupplierFormat = DB.GetData("select * from SupplierFileFormat where mName = '" + cmbInvoiceType.Text.ToString() + "' and Status = 1");
                if (dtSupplierFormat == null || dtSupplierFormat.Rows.Count <= 0)
                {
                    v.MsgBox("Invalid software vendor file setting....");
                    cmbInvoiceType.Focus();
                    return;
                }

                #region Check Computer file Name

                // The same duplicate-file check as the text path, keyed on the file name. It runs
                // after the bulk load, so on either answer the loaded sheet rows stay until this
                // computer's next Excel import clears them.
                try
                {

                    DataTable dtList = QueryData("select * from TempDel_RX_InventoryMgmt where ComputerFileId = @p0", filename.Trim());
                    if (dtList != null && dtList.Rows.Count > 0)
                    {
                        if (v.MsgBoxWarningYesNo("This file already in used at computer : " + dtList.Rows[0]["ComputerName"].ToString() + "  Do You want to continue....?") == System.Windows.Forms.DialogResult.Yes)
                        {
                            LoadPendingInvoic(filename.Trim(), "");
                            txtItemSku.TextBox1.Focus();
                            txtItemSku.TextBox1.SelectAll();
                            return;
                        }

                        btnBrowse.Focus();
                        return;
                    }

                    DataTable dt = QueryData("select * from Temp_RX_InventoryMgmt where ComputerFileId = @p0", filename.Trim());
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        if (v.MsgBoxWarningYesNo("This file already in used at computer \r\n\r\n " + dt.Rows[0]["ComputerName"].ToString() + "....\r\n\r\nDo You want to continue....?") == System.Windows.Forms.DialogResult.Yes)
                        {
                            LoadPendingInvoic(filename.Trim(), "");
                            txtItemSku.TextBox1.Focus();
                            txtItemSku.TextBox1.SelectAll();
                            return;
                        }
                        btnBrowse.Focus();
                        return;
                    }
                }
                catch { }
                #endregion

                this.Cursor = Cursors.Wait;

                // Resets the shared scratch fields before the sheet parser runs.
                BIllNo = "";
                Pack = "";
                BILLDATE = DateTime.Now;
                VendorITEMNo = "";
                ITEMNAME = "";
                BATCH = "";
                EXPIRY = "";
                QTY = "";
                FQTY = "0";
                HALFP = "0";
                RATE = "";
                MRP = "";
                DIS = "0";
                ItemNo = "0";

                #region File Layout

                // btnBrowse_Click sends only this name here, and the check is repeated before the
                // sheet parser is called.
                if (cmbInvoiceType.Text.ToLower().Trim() == "MARG - EXCEL".ToLower())
                {
                    ReadMARG_ALRENORFile(dtVendorData, dtSupplierFormat, filename);
                }
                #endregion

                // Reads back the rows staged for this file, with the same columns the copy loop
                // reads.
                DataTable dtRecords = QueryData("select Row_Number() over (Order by Recordid) as 'SNo',Recordid,ltrim(rtrim(ItemName)) as 'VendorItemName', VendorItemId,Unit,' ' as 'Match','' as 'ItemId','' as 'ItemName',VendorId,VendorName,BillDate,Batch,Expiry,QtyIn,Fqty,HalfQty,Rate,MRP,Disc,POBillNo,UniqueFileID,ComputerFileId,ComputerName,ComputerUniqueID from TempDel_RX_InventoryMgmt where upper(ComputerFileId)=@p0", filename.ToUpper().Trim());

                if (dtRecords != null && dtRecords.Rows.Count > 0)
                {
                    // Repeats the queue check now that rows are staged. Either answer returns and
                    // leaves them staged.
                    DataTable dt = QueryData("select * from Temp_RX_InventoryMgmt where upper(ComputerFileId)=@p0", filename.ToUpper().Trim());
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        if (v.MsgBoxWarningYesNo("This file already in used at computer \r\n\r\n " + dt.Rows[0]["ComputerName"].ToString() + "....\r\n\r\nDo You want to continue....?") == System.Windows.Forms.DialogResult.Yes)
                        {
                            LoadPendingInvoic(filename.Trim(), "");
                            txtItemSku.TextBox1.Focus();
                            txtItemSku.TextBox1.SelectAll();
                            return;
                        }
                        btnBrowse.Focus();
                        return;
                    }

                    #region Before Save 
                    // The same 1 April to 31 March window as in ReadAndImportInvoice, moved back a
                    // year while 1 April of the current year is still ahead.
                    DateTime systemdate = DateTime.Now;
                    string year = ""; string FiincialYear01 = ""; string FiincialYear31 = "";
                    year = systemdate.Year.ToString();
                    FiincialYear01 = "04/01/" + year + "";
                    FiincialYear31 = "03/31/" + (Convert.ToInt32(year) + 1) + "";

                    if (Convert.ToDateTime(FiincialYear01) > Convert.ToDateTime(systemdate))
                    {
                        systemdate = Convert.ToDateTime(FiincialYear01);
                        systemdate = systemdate.AddYears(-1);
                        FiincialYear01 = systemdate.ToString();
                        systemdate = Convert.ToDateTime(FiincialYear31);
                        systemdate = systemdate.AddYears(-1);
                        FiincialYear31 = systemdate.ToString();
                    }

                    try
                    {
                        // A bill number and vendor from the first staged row that already exist in
                        // RX_InventoryMgmt within the window stop the import. All staged rows with
                        // that bill number are cleared.
                        DataTable dtBillCh1 = QueryData("select PObillNo from RX_InventoryMgmt where PObillNo = @p0 and (convert(datetime,BillDate) between convert(datetime,'" + FiincialYear01 + "') and convert(datetime,'" + FiincialYear31 + "')) and VendorId = " + dtRecords.Rows[0]["VendorId"].ToString() + "", dtRecords.Rows[0]["POBillNo"].ToString().Trim());
                        if (dtBillCh1 != null && dtBillCh1.Rows.Count > 0)
                        {
                            v.MsgBox("This Bill : " + dtRecords.Rows[0]["POBillNo"].ToString() + " Already Exist in Current fincial year....");
                            QueryData("delete from TempDel_RX_InventoryMgmt where PoBillNo = @p0", dtRecords.Rows[0]["POBillNo"].ToString());
                            btnBrowse.Focus();
                            return;
                        }
                    }
                    catch { }

                    try
                    {
                        // A bill already waiting in the queue for this vendor is refused the same
                        // way, at any date.
                        DataTable dtBillCh2 = QueryData("select PObillNo from Temp_RX_InventoryMgmt where PObillNo = @p0 and VendorId = " + dtRecords.Rows[0]["VendorId"].ToString() + "", dtRecords.Rows[0]["POBillNo"].ToString());
                        if (dtBillCh2 != null && dtBillCh2.Rows.Count > 0)
                        {
                            v.MsgBox("This Bill : " + dtRecords.Rows[0]["POBillNo"].ToString() + " Already Exist in Q....");
                            QueryData("delete from TempDel_RX_InventoryMgmt where PoBillNo = @p0", dtRecords.Rows[0]["POBillNo"].ToString());
                            btnBrowse.Focus();
                            return;
                        }
                    }
                    catch { }
                    #endregion

                    DateTime dtBillDat = GlobalVariables.CurrentDate;
                    string itno = "0";
                    // The same move as in the text path: numeric checks, item lookup through
                    // VendorItemMapping, insert into the queue, then the staged row is deleted.
                    foreach (DataRow dr in dtRecords.Rows)
                    {
                        #region Check & Add to Q
                        try
                        {
                            try
                            {
                                dtBillDat = Convert.ToDateTime(dr["BillDate"].ToString());
                            }
                            catch
                            {
                                dtBillDat = GlobalVariables.CurrentDate;
                            }

                            if (ClsGeneral.IsNonZeroNumeric(dr["MRP"].ToString()) && ClsGeneral.IsNonZeroNumeric(dr["QtyIn"].ToString()) && ClsGeneral.IsNumeric(dr["FQty"].ToString()) && ClsGeneral.IsNumeric(dr["Rate"].ToString()) && ClsGeneral.IsNumeric(dr["HalfQty"].ToString()) && ClsGeneral.IsNumeric(dr["Disc"].ToString()))
                            {
                                try
                                {
                                    // An exact code match wins. Failing that, the name is matched
                                    // as a VendorItemCode prefix. For MARG Excel no supplier item
                                    // code is set, so the name lookup is the one that applies.
                                    itno = "0";
                                    if (dr["VendorItemId"].ToString().Trim() != "" && dr["VendorItemId"].ToString().Trim() != "0")
                                    {
                                        DataTable dtVIT1 = QueryData("Select * from VendorItemMapping where VendorId = " + dr["VendorId"].ToString().Trim() + " and VendorItemCode = @p0", dr["VendorItemId"].ToString().Trim());
                                        if (dtVIT1 != null && dtVIT1.Rows.Count <= 0) itno = "0"; else itno = dtVIT1.Rows[0]["ItemNumber"].ToString().Trim();
                                    }
                                    else if (dr["VendorItemName"].ToString().Trim() != "" && dr["VendorItemName"].ToString().Trim() != "0")
                                    {
                                        DataTable dtVIT2 = QueryData("Select * from VendorItemMapping where VendorId = " + dr["VendorId"].ToString().Trim() + " and VendorItemCode Like @p0", dr["VendorItemName"].ToString().Trim() + "%");
                                        if (dtVIT2 != null && dtVIT2.Rows.Count <= 0) itno = "0"; else itno = dtVIT2.Rows[0]["ItemNumber"].ToString().Trim();
                                    }
                                    DataTable dtBillSave = QueryData("Insert into Temp_RX_InventoryMgmt (VendorID,VendorName,PoBillNo,BillDate,ItemNo,VendorItemID,ItemName,Batch,Expiry,QtyIn,FQty,HalfQty,Rate,Unit,MRP,Disc,UniqueFileID,ComputerFileId,ComputerName,ComputerUniqueID) values (@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,@p8,@p9,@p10,@p11,@p12,@p13,@p14,@p15,@p16,@p17,@p18,@p19)",
                                        dr["VendorID"].ToString().Trim(), dr["VendorName"].ToString().Trim(), dr["PoBillNo"].ToString().Trim(), dtBillDat.ToString(), itno, dr["VendorItemID"].ToString().Trim(), dr["VendorItemName"].ToString().Trim(), dr["Batch"].ToString().Trim(), dr["expiry"].ToString().Trim(), dr["QtyIn"].ToString().Trim(), dr["FQty"].ToString().Trim(), dr["HalfQty"].ToString().Trim(), dr["Rate"].ToString().Trim(), dr["Unit"].ToString().Trim(), dr["MRP"].ToString().Trim(), dr["Disc"].ToString().Trim(), dr["UniqueFileID"].ToString().Trim(), dr["ComputerFileId"].ToString().Trim(), dr["ComputerName"].ToString().Trim(), dr["ComputerUniqueID"].ToString().Trim());



                                    DB.GetData("Delete from TempDel_RX_InventoryMgmt where Recordid = " + dr["Recordid"].ToString() + "");
                                }
                                catch
                                {
                                    continue;
                                }
                            }
                        }
                        catch { }
                        #endregion
                    }

                    // Refreshes the picker, then shows the unmatched rows of this file.
                    FillAllInvoice();

                    #region Matching UI

                    LoadPendingInvoic(filename, "");
                    txtSupplier.Focus();
                    txtSupplier.TextBox1.SelectAll();
                    #endregion
                }
                else
                {
                    btnBrowse.Focus();
                }
                this.Cursor = Cursors.Arrow;
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                this.Cursor = Cursors.Arrow;
            }
        }
        #endregion


        /// <summary>
        /// Parses EasySol lines. Each non-empty line is split on '|'. Each SupplierFileFormat row
        /// whose mField names a known field, ignoring case, copies the column at the zero-based
        /// index mCol into the matching scratch field; BILL DATE goes through Convert.ToDateTime. A
        /// layout row that fails (bad index, unreadable date) is skipped, and its field keeps the
        /// reset value. A line whose MRP, QTY, FQTY, HALFP, RATE and DIS all pass
        /// ClsGeneral.IsNumeric is inserted into TempDel_RX_InventoryMgmt, with VendorID from
        /// txtSupplier.Tag, VendorName from the supplier text, and the computer name and ID from
        /// GlobalVariables.
        /// </summary>
        private void ReadEasySolFile(string[] arrVendorData, DataTable dtSupplierFormat, string ComputerFileName)
        {
            try
            {
                // UniqueId is created at the first line that reaches the insert step and reused
                // afterwards. Every line of one file therefore shares one UniqueFileID, the value
                // the invoice picker groups by.
                string UniqueId = ""; string[] arrEachColumn;
                foreach (var vendorLine in arrVendorData)
                {
                    try
                    {
                        #region Check Row

                        if (vendorLine == "")
                        {
                            continue;
                        }

                        // Always splits on '|', whatever the layout's DELIMITER entry says.
                        arrEachColumn = vendorLine.Split('|');
                        if (arrEachColumn.Length == 0)
                        {
                            continue;
                        }

                        // Unlike the other readers, this one resets FQTY, HALFP and DIS to empty
                        // rather than "0". A layout without one of these fields leaves it empty
                        // when the numeric check runs.
                        BIllNo = "";
                        Pack = "";
                        BILLDATE = DateTime.Now;
                        VendorITEMNo = "";
                        ITEMNAME = "";
                        BATCH = "";
                        EXPIRY = "";
                        QTY = "";
                        FQTY = "";
                        HALFP = "";
                        RATE = "";
                        MRP = "";
                        DIS = "";
                        ItemNo = "0";
                        SKIpRow = "0";
                        DELIMITER = "|";
                        #endregion 

                        // When two layout rows name the same field, the later one overwrites the
                        // earlier.
                        foreach (DataRow di in dtSupplierFormat.Rows)
                        {
                            try
                            {
                                #region File Formet
                                if (di["mField"].ToString() != "" && di["mCol"].ToString() != "")
                                {
                                    if (di["mField"].ToString().ToLower() == "BILL NO".ToLower())
                                    {
                                        BIllNo = arrEachColumn[Convert.ToInt32(di["mCol"].ToString())].ToString().Trim();
                                    }

                                    if (di["mField"].ToString().ToLower() == "Pack".ToLower())
                                    {
                                        Pack = arrEachColumn[Convert.ToInt32(di["mCol"].ToString())].ToString();
                                    }

                                    if (di["mField"].ToString().ToLower() == "BILL DATE".ToLower())
                                    {
                                        BILLDATE = Convert.ToDateTime(arrEachColumn[Convert.ToInt32(di["mCol"].ToString())].ToString());
                                    }

                                    if (di["mField"].ToString().ToLower() == "ITEM".ToLower())
                                    {
                                        VendorITEMNo = arrEachColumn[Convert.ToInt32(di["mCol"].ToString())].ToString();
                                    }

                                    if (di["mField"].ToString().ToLower() == "ITEMNAME".ToLower())
                                    {
                                        ITEMNAME = arrEachColumn[Convert.ToInt32(di["mCol"].ToString())].ToString();
                                    }

                                    if (di["mField"].ToString().ToLower() == "BATCH".ToLower())
                                    {
                                        BATCH = arrEachColumn[Convert.ToInt32(di["mCol"].ToString())].ToString();
                                    }

                                    if (di["mField"].ToString().ToLower() == "EXPIRY".ToLower())
                                    {
                                        EXPIRY = arrEachColumn[Convert.ToInt32(di["mCol"].ToString())].ToString();
                                    }

                                    if (di["mField"].ToString().ToLower() == "QTY".ToLower())
                                    {
                                        QTY = arrEachColumn[Convert.ToInt32(di["mCol"].ToString())].ToString();
                                    }

                                    if (di["mField"].ToString().ToLower() == "FQTY".ToLower())
                                    {
                                        FQTY = arrEachColumn[Convert.ToInt32(di["mCol"].ToString())].ToString();
                                    }

                                    if (di["mField"].ToString().ToLower() == "HALFP".ToLower())
                                    {
                                        HALFP = arrEachColumn[Convert.ToInt32(di["mCol"].ToString())].ToString();
                                    }

                                    if (di["mField"].ToString().ToLower() == "RATE".ToLower())
                                    {
                                        RATE = arrEachColumn[Convert.ToInt32(di["mCol"].ToString())].ToString();
                                    }

                                    if (di["mField"].ToString().ToLower() == "MRP".ToLower())
                                    {
                                        MRP = arrEachColumn[Convert.ToInt32(di["mCol"].ToString())].ToString();
                                    }

                                    if (di["mField"].ToString().ToLower() == "DIS".ToLower())
                                    {
                                        DIS = arrEachColumn[Convert.ToInt32(di["mCol"].ToString())].ToString();
                                    }
                                }
                                #endregion
                            }
                            catch { }
                        }

                        try
                        {
                            if (UniqueId == "")
                            {
                                // The first five characters of
                                // ClsGeneral.GenerateUniqueIntegerID's text form the UniqueFileID.
                                UniqueId = ClsGeneral.GenerateUniqueIntegerID().ToString().Substring(0, 5);
                            }

                            if (ClsGeneral.IsNumeric(MRP) && ClsGeneral.IsNumeric(QTY) && ClsGeneral.IsNumeric(FQTY) && ClsGeneral.IsNumeric(HALFP) && ClsGeneral.IsNumeric(RATE) && ClsGeneral.IsNumeric(DIS))
                            {
                                DataTable dtBillSave = QueryData("Insert into TempDel_RX_InventoryMgmt (VendorID,VendorName,PoBillNo,BillDate,ItemNo,VendorItemID,ItemName,Batch,Expiry,QtyIn,FQty,HalfQty,Rate,Unit,MRP,Disc,UniqueFileID,ComputerFileId,ComputerName,ComputerUniqueID) values (@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,@p8,@p9,@p10,@p11,@p12,@p13,@p14,@p15,@p16,@p17,@p18,@p19)",
                                    txtSupplier.Tag.ToString(), txtSupplier.TextBox1.Text.ToString(), BIllNo.Trim(), BILLDATE.ToString(), ItemNo, VendorITEMNo.Trim(), ITEMNAME, BATCH.Trim(), EXPIRY, QTY, FQTY, HALFP, RATE, Pack.Trim(), MRP, DIS, UniqueId, ComputerFileName, Convert.ToString(GlobalVariables.ComputerName), Convert.ToString(GlobalVariables.ComputerID));
                            }
                            else
                            {
                                continue;
                            }
                        }
                        catch { }
                    }
                    catch { }
                }
            }
            catch { }
        }

        /// <summary>
        /// Parses CSV MARG lines. The layout entries give the number of leading lines to skip
        /// (SKIPROW, mRow), the separator (DELIMITER, mFormat) and an optional first-column prefix
        /// (PREFIX, mFormat). CopyToDataTable throws when Select finds no row, so a layout missing
        /// any of the three ends the method with nothing staged. Column numbers in mCol are
        /// one-based here, unlike in the EasySol reader. The field names are BILLNO, BILLDT and
        /// PRATE; HALFP is not read and stays "0".
        /// </summary>
        private void ReadCSV_MARG_NEWFile(string[] arrVendorData, DataTable dtSupplierFormat, string ComputerFileName)
        {
            try
            {
                string UniqueId = ""; string[] arrEachColumn;

                int k = 0;
                int l = 0;

                SKIpRow = dtSupplierFormat.Select("mField='SKIPROW'").CopyToDataTable().Rows[0]["mRow"].ToString();
                // A non-numeric or zero skip count becomes "0", so the Convert.ToInt32 below gets
                // a number.
                if (!ClsGeneral.IsNonZeroNumeric(SKIpRow))
                {
                    SKIpRow = "0";
                }
                DELIMITER = dtSupplierFormat.Select("mField='DELIMITER'").CopyToDataTable().Rows[0]["mFormat"].ToString();
                if (DELIMITER.Trim() == "")
                {
                    DELIMITER = "|";
                }

                PREFIX = dtSupplierFormat.Select("mField='PREFIX'").CopyToDataTable().Rows[0]["mFormat"].ToString();

                foreach (var vendorLine in arrVendorData)
                {
                    try
                    {
                        #region Check Row
                        k++;
                        if (!(k > Convert.ToInt32(SKIpRow)))
                        {
                            continue;
                        }

                        l++;
                        if (vendorLine.Trim() == "")
                        {
                            continue;
                        }

                        if (l % 2 == 0)
                        {
                            continue;
                        }

                        // Convert.ToChar needs DELIMITER to be exactly one character. A longer
                        // value throws, and the catch drops the line.
                        char chrDelimiter = Convert.ToChar(DELIMITER);
                        arrEachColumn = vendorLine.Split(chrDelimiter);
                        if (arrEachColumn.Length == 0)
                        {
                            continue;
                        }

                        BIllNo = "";
                        Pack = "";
                        BILLDATE = DateTime.Now;
                        VendorITEMNo = "";
                        ITEMNAME = "";
                        BATCH = "";
                        EXPIRY = "";
                        QTY = "";
                        FQTY = "0";
                        HALFP = "0";
                        RATE = "";
                        MRP = "";
                        DIS = "0";
                        ItemNo = "0";

                        // With PREFIX "T", only lines whose first column begins with "T" are
                        // parsed. The comparison is case-sensitive, and an empty first column
                        // throws on Substring, which drops the line.
                        if (PREFIX.Trim() != "")
                        {
                            if (PREFIX != arrEachColumn[0].ToString().Substring(0, 1))
                            {
                                continue;
                            }
                        }
                        #endregion

                        #region File Formet
                        foreach (DataRow di in dtSupplierFormat.Rows)
                        {
                            try
                            {
                                if (di["mField"].ToString() != "" && di["mCol"].ToString() != "")
                                {
                                    // mCol minus one turns the layout's one-based column number
                                    // into the array index, so mCol 1 reads arrEachColumn[0].
                                    if (di["mField"].ToString().ToLower() == "BILLNO".ToLower())
                                    {
                                        BIllNo = arrEachColumn[Convert.ToInt32(di["mCol"].ToString()) - 1].ToString().Trim();
                                    }

                                    if (di["mField"].ToString().ToLower() == "Pack".ToLower())
                                    {
                                        Pack = arrEachColumn[Convert.ToInt32(di["mCol"].ToString()) - 1].ToString();
                                    }

                                    if (di["mField"].ToString().ToLower() == "BILLDT".ToLower())
                                    {
                                        BILLDATE = Convert.ToDateTime(arrEachColumn[Convert.ToInt32(di["mCol"].ToString()) - 1].ToString());
                                    }

                                    if (di["mField"].ToString().ToLower() == "ITEM".ToLower())
                                    {
                                        VendorITEMNo = arrEachColumn[Convert.ToInt32(di["mCol"].ToString()) - 1].ToString();
                                    }

                                    if (di["mField"].ToString().ToLower() == "ITEMNAME".ToLower())
                                    {
                                        ITEMNAME = arrEachColumn[Convert.ToInt32(di["mCol"].ToString()) - 1].ToString();
                                    }

                                    if (di["mField"].ToString().ToLower() == "BATCH".ToLower())
                                    {
                                        BATCH = arrEachColumn[Convert.ToInt32(di["mCol"].ToString()) - 1].ToString();
                                    }

                                    // Normalises the expiry. A value with three parts split on '-'
                                    // or '/' becomes the second part, '/', and the third part's
                                    // characters at positions 2 and 3, so "1-2-3456" becomes
                                    // "2/56". Values with fewer parts stay as read. A third part
                                    // shorter than four characters throws after the raw value was
                                    // assigned, so the raw value is kept.
                                    if (di["mField"].ToString().ToLower() == "EXPIRY".ToLower())
                                    {
                                        EXPIRY = arrEachColumn[Convert.ToInt32(di["mCol"].ToString()) - 1].ToString();
                                        if (EXPIRY != "")
                                        {
                                            if (EXPIRY.Contains('-'))
                                            {
                                                if (!(EXPIRY.Split('-').Length < 3))
                                                {
                                                    EXPIRY = EXPIRY.Split('-')[1].ToString() + "/" + EXPIRY.Split('-')[2].ToString().Substring(2, 2);
                                                }
                                            }
                                            else if (EXPIRY.Contains('/'))
                                            {
                                                if (!(EXPIRY.Split('/').Length < 3))
                                                {
                                                    EXPIRY = EXPIRY.Split('/')[1].ToString() + "/" + EXPIRY.Split('/')[2].ToString().Substring(2, 2);
                                                }
                                            }
                                        }
                                    }

                                    if (di["mField"].ToString().ToLower() == "QTY".ToLower())
                                    {
                                        QTY = arrEachColumn[Convert.ToInt32(di["mCol"].ToString()) - 1].ToString();
                                    }

                                    // A blank free quantity or rate becomes "0", so a missing
                                    // optional value does not fail the numeric check. QTY and MRP
                                    // get no such default, so a line missing either is not staged.
                                    if (di["mField"].ToString().ToLower() == "FQTY".ToLower())
                                    {
                                        FQTY = arrEachColumn[Convert.ToInt32(di["mCol"].ToString()) - 1].ToString();
                                        if (FQTY.Trim() == "")
                                        {
                                            FQTY = "0";
                                        }
                                    }

                                    if (di["mField"].ToString().ToLower() == "PRATE".ToLower())
                                    {
                                        RATE = arrEachColumn[Convert.ToInt32(di["mCol"].ToString()) - 1].ToString();
                                        if (RATE.Trim() == "")
                                        {
                                            RATE = "0";
                                        }
                                    }

                                    if (di["mField"].ToString().ToLower() == "MRP".ToLower())
                                    {
                                        MRP = arrEachColumn[Convert.ToInt32(di["mCol"].ToString()) - 1].ToString();
                                    }

                                    if (di["mField"].ToString().ToLower() == "DIS".ToLower())
                                    {
                                        DIS = arrEachColumn[Convert.ToInt32(di["mCol"].ToString()) - 1].ToString();
                                    }
                                }

                            }
                            catch { }
                        }
                        #endregion

                        try
                        {
                            // A single UniqueId per call groups all staged lines of the file under
                            // one UniqueFileID.
                            if (UniqueId == "")
                            {
                                UniqueId = ClsGeneral.GenerateUniqueIntegerID().ToString().Substring(0, 5);
                            }

                            // Unlike EasySol, HALFP is not part of this check.
                            if (ClsGeneral.IsNumeric(MRP) && ClsGeneral.IsNumeric(QTY) && ClsGeneral.IsNumeric(FQTY) && ClsGeneral.IsNumeric(RATE.Trim()) && ClsGeneral.IsNumeric(DIS.Trim()))
                            {
                                DataTable dtBillSave = QueryData("Insert into TempDel_RX_InventoryMgmt (VendorID,VendorName,PoBillNo,BillDate,ItemNo,VendorItemID,ItemName,Batch,Expiry,QtyIn,FQty,HalfQty,Rate,Unit,MRP,Disc,UniqueFileID,ComputerFileId,ComputerName,ComputerUniqueID) values (@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,@p8,@p9,@p10,@p11,@p12,@p13,@p14,@p15,@p16,@p17,@p18,@p19)",
                                    txtSupplier.Tag.ToString(), txtSupplier.TextBox1.Text.ToString(), BIllNo.Trim(), BILLDATE.ToString(), ItemNo, VendorITEMNo.Trim(), ITEMNAME, BATCH.Trim(), EXPIRY, QTY, FQTY, HALFP, RATE, Pack.Trim(), MRP, DIS, UniqueId, ComputerFileName, Convert.ToString(GlobalVariables.ComputerName), Convert.ToString(GlobalVariables.ComputerID));
                            }
                            else
                            {
                                continue;
                            }
                        }
                        catch { }

                    }
                    catch { }
                }
            }
            catch { }
        }

        /// <summary>
        /// Forwards to ReadCSV_MARG_NEWFile, so "CSV - MARG" and "CSV - MARG_NEW" share one parser
        /// and differ only in their SupplierFileFormat rows.
        /// </summary>
        private void ReadCSV_MARGFile(string[] arrVendorData, DataTable dtSupplierFormat, string ComputerFileName)
        {
            ReadCSV_MARG_NEWFile(arrVendorData, dtSupplierFormat, ComputerFileName);
        }

        /// <summary>
        /// Parses the MARG sheet rows already loaded into tempExcel_Rx_InventoryMgmt, where each
        /// sheet column arrives as Column1, Column2 and so on. A row naming "Inv.No" sets the bill
        /// number for the item rows after it, and a row containing "qty" marks a column header
        /// after which items begin. Page breaks are tracked by counting rows. Each staged row is
        /// removed from tempExcel_Rx_InventoryMgmt, and a final delete clears the rest for this
        /// file and computer.
        /// </summary>
        private void ReadMARG_ALRENORFile(DataTable dtVendorData, DataTable dtSupplierFormat, string ComputerFileName)
        {
            try
            {
                string UniqueId = "";

                // k counts rows since the last header. Item parsing starts once k reaches
                // ItemRowNo. A first column containing "qty" sets k to ItemRowNo-1, so the header
                // row itself fails the check and the next row is the first item row. This
                // re-aligns after every header repeated on later pages.
                int k = 0;                             
                // pagerow counts rows after items begin, blank ones included. When it reaches
                // PageRow, the next row is skipped and starts a skip span that lasts while itemRow
                // < SKIpRow-1. Example with SKIpRow 4 and PageRow 30: row 31 sets itemRow to 1,
                // rows 32 and 33 raise it to 2 and 3 and are skipped, and row 34 is parsed with
                // pagerow counting again from 1. itemRow then stays 3 until the next break.
                int itemRow = 0;
                int pagerow = 0;
                string billNo = "";

                SKIpRow = dtSupplierFormat.Select("mField='SKIP ROW'").CopyToDataTable().Rows[0]["mRow"].ToString();
                PageRow = dtSupplierFormat.Select("mField='PAGE ROW'").CopyToDataTable().Rows[0]["mRow"].ToString();

                ItemRowNo = dtSupplierFormat.Select("mField='ITEM'").CopyToDataTable().Rows[0]["mRow"].ToString();
                ItemFormat = dtSupplierFormat.Select("mField='ITEM'").CopyToDataTable().Rows[0]["mFormat"].ToString();

                // A non-numeric or zero skip count becomes "0". SKIpRow-1 is then below 1, so the
                // skip span after a page break covers only the row that triggers it.
                if (!ClsGeneral.IsNonZeroNumeric(SKIpRow))
                {
                    SKIpRow = "0";
                }

                itemRow = 0;

                foreach (DataRow vendor in dtVendorData.Rows)
                {
                    try
                    {
                        k++;
                        #region Check Row
                       
                     
                        // The first column is split on ':'. Its third part, lower-cased with
                        // "date" removed, trimmed, upper-cased and stripped of ':', ',' and '.',
                        // becomes the bill number for every following item row. Example: " 1,234.
                        // Date " gives "1234". An empty result gets a generated six-character
                        // number.
                        if (vendor["Column1"].ToString().ToLower().Contains("Inv.No".ToLower()))
                        {
                            string[] invArr = vendor["Column1"].ToString().Split(':');
                            if (invArr.Length > 1)
                            {
                                billNo = invArr[2].ToString().ToLower().Replace("date".ToLower(), "").Trim().ToUpper().Replace(":","").Replace(",", "").Replace(".", "");
                                if (billNo == "")
                                {
                                    billNo = ClsGeneral.GenerateUniqueStringId().ToString().Substring(0, 6);
                                }
                            }                                
                        }

                        // The match ignores case, so any first-column text containing "qty" counts
                        // as a header.
                        if ( vendor["Column1"].ToString().ToLower().Contains("qty".ToLower()))
                        {
                            k = Convert.ToInt32(ItemRowNo) - 1;
                        }
                       

                        if (k < Convert.ToInt32(ItemRowNo))
                        {
                            continue;
                        }

                        if (itemRow != 0 && itemRow < Convert.ToInt32(SKIpRow) - 1)
                        {
                            itemRow++;
                            continue;
                        }

                        // Once pagerow reaches PageRow, this row is dropped and the skip span
                        // begins, as traced at itemRow's declaration.
                        if(pagerow == Convert.ToInt32(PageRow))
                        {
                            itemRow = 1;
                            pagerow = 0;
                            continue;
                        }

                        // Blank rows still advance pagerow, so they count toward the page length.
                        if (vendor["Column1"].ToString().Trim() == "")
                        {
                            pagerow++;
                            continue;
                        }

                        pagerow++;

                        BIllNo = "";
                        Pack = "";
                        BILLDATE = DateTime.Now;
                        VendorITEMNo = "";
                        ITEMNAME = "";
                        BATCH = "";
                        EXPIRY = "";
                        QTY = "";
                        FQTY = "0";
                        HALFP = "0";
                        RATE = "";
                        MRP = "";
                        DIS = "0";
                        ItemNo = "0";
                        #endregion

                        #region File Formet

                        try
                        {
                            // Parses the quantity cell. "a+b" or "a-b" gives the paid quantity a
                            // and a tail b. The last n characters of b are the pack, where n is
                            // the second '|' part of ItemFormat, and the rest of b is the free
                            // quantity. Example with n 3 and cell "12+1 10S": QTY "12", Pack
                            // "10S", FQTY "1". With no separator the whole cell is QTY and FQTY
                            // stays "0". A tail shorter than n leaves Pack empty.
                            string[] arrFQty = ItemFormat.Split('|');
                            BIllNo = billNo;

                            QTY = vendor["Column1"].ToString().Trim();
                            if (QTY != "")
                            {
                                if (QTY.Contains("+"))
                                {
                                    string[] arrPPQty = QTY.Split('+');
                                    if (arrPPQty.Length > 1)
                                    {
                                        QTY = arrPPQty[0];

                                        try
                                        {
                                            if (arrFQty[1] != "" && ClsGeneral.IsNonZeroNumeric(arrFQty[1]))
                                            {
                                                if (!(arrPPQty[1].Length < Convert.ToInt32(arrFQty[1])))
                                                {
                                                    Pack = arrPPQty[1].Substring(arrPPQty[1].Length - Convert.ToInt32(arrFQty[1]), Convert.ToInt32(arrFQty[1])).Trim();
                                                    FQTY = arrPPQty[1].Replace(Pack, "").Trim();
                                                }
                                            }
                                        }
                                        catch
                                        {
                                            FQTY = "0";
                                        }
                                    }
                                }
                                else
                                {
                                    string[] arrPPQty = QTY.Split('-');
                                    if (arrPPQty.Length > 1)
                                    {
                                        QTY = arrPPQty[0];

                                        try
                                        {
                                            if (arrFQty[1] != "" && ClsGeneral.IsNonZeroNumeric(arrFQty[1]))
                                            {
                                                if (!(arrPPQty[1].Length < Convert.ToInt32(arrFQty[1])))
                                                {
                                                    Pack = arrPPQty[1].Substring(arrPPQty[1].Length - Convert.ToInt32(arrFQty[1]), Convert.ToInt32(arrFQty[1])).Trim();
                                                    FQTY = arrPPQty[1].Replace(Pack, "").Trim();
                                                    if (FQTY == "")
                                                    {
                                                        FQTY = "0";
                                                    }
                                                }
                                            }
                                        }
                                        catch
                                        {
                                            FQTY = "0";
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {

                        }

                        // An empty free quantity left by the '+' branch becomes "0" here, as the
                        // '-' branch already does.
                        if (FQTY == "")
                        {
                            FQTY = "0";
                        }

                        #endregion

                        // Fixed sheet columns: Column2 item name, Column3 batch, Column4 MRP,
                        // Column5 expiry, Column6 rate and Column8 discount. No supplier item code
                        // is set, so the mapping lookup at import goes by item name.
                        ITEMNAME = vendor["Column2"].ToString().Trim();
                        BATCH = vendor["Column3"].ToString().Trim();
                        MRP = vendor["Column4"].ToString().Trim();
                        EXPIRY = vendor["Column5"].ToString().Trim();
                        // Normalises the expiry. Three parts become "month/yy" as in the CSV
                        // reader. Two parts with a one-digit first part get a leading zero and
                        // keep their separator, so "3-27" becomes "03-27". An empty cell becomes
                        // "01/" plus the last two digits of GlobalVariables.CurrentDate's year.
                        if (EXPIRY != "")
                        {
                            if (EXPIRY.Contains('-'))
                            {
                                if (!(EXPIRY.Split('-').Length < 3))
                                {
                                    EXPIRY = EXPIRY.Split('-')[1].ToString() + "/" + EXPIRY.Split('-')[2].ToString().Substring(2, 2);
                                }
                                else
                                {

                                    string[] arrExp = EXPIRY.Split('-');

                                    if (arrExp != null)
                                    {
                                        if (arrExp[0].Length == 1)
                                        {
                                            arrExp[0] = "0" + arrExp[0];
                                            EXPIRY = arrExp[0] + "-" + arrExp[1];
                                        }
                                    }
                                    else
                                    {
                                        EXPIRY = "01-" + GlobalVariables.CurrentDate.Year.ToString().Substring(2, 2);
                                    }
                                }
                            }
                            else if (EXPIRY.Contains('/'))
                            {
                                if (!(EXPIRY.Split('/').Length < 3))
                                {
                                    EXPIRY = EXPIRY.Split('/')[1].ToString() + "/" + EXPIRY.Split('/')[2].ToString().Substring(2, 2);
                                }
                                else
                                {
                                    string[] arrExp = EXPIRY.Split('/');

                                    if (arrExp != null)
                                    {
                                        if (arrExp[0].Length == 1)
                                        {
                                            arrExp[0] = "0" + arrExp[0];
                                            EXPIRY = arrExp[0] + "/" + arrExp[1];
                                        }
                                    }
                                    else
                                    {
                                        EXPIRY = "01/" + GlobalVariables.CurrentDate.Year.ToString().Substring(2, 2);
                                    }
                                }
                            }
                        }
                        else
                        {
                            EXPIRY = "01/" + GlobalVariables.CurrentDate.Year.ToString().Substring(2, 2);
                        }
                        // RATE and DIS are read straight from the cells. Blanks are not set to "0"
                        // here, so the numeric check below decides.
                        RATE = vendor["Column6"].ToString().Trim();
                        DIS = vendor["Column8"].ToString().Trim();

                        try
                        {
                            if (UniqueId == "")
                            {
                                UniqueId = ClsGeneral.GenerateUniqueIntegerID().ToString().Substring(0, 5);
                            }

                            // Single quotes are removed from the text fields before the insert.
                            // The source row is then deleted from tempExcel_Rx_InventoryMgmt, so
                            // only rows that were not staged remain for the cleanup below.
                            if (ClsGeneral.IsNumeric(MRP) && ClsGeneral.IsNumeric(QTY) && ClsGeneral.IsNumeric(FQTY) && ClsGeneral.IsNumeric(RATE.Trim()) && ClsGeneral.IsNumeric(DIS.Trim()))
                            {                               
                                DataTable dtBillSave = QueryData("Insert into TempDel_RX_InventoryMgmt (VendorID,VendorName,PoBillNo,BillDate,ItemNo,VendorItemID,ItemName,Batch,Expiry,QtyIn,FQty,HalfQty,Rate,Unit,MRP,Disc,UniqueFileID,ComputerFileId,ComputerName,ComputerUniqueID) values (@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,@p8,@p9,@p10,@p11,@p12,@p13,@p14,@p15,@p16,@p17,@p18,@p19)",
                                    txtSupplier.Tag.ToString(), txtSupplier.TextBox1.Text.ToString(), BIllNo.Replace("'", "").Trim(), BILLDATE.ToString(), ItemNo.Replace("'", ""), VendorITEMNo.Replace("'", "").Trim(), ITEMNAME.Replace("'", ""), BATCH.Replace("'", "").Trim(), EXPIRY, QTY, FQTY, HALFP, RATE, Pack.Replace("'", "").Trim(), MRP, DIS, UniqueId, ComputerFileName.Replace("'", ""), Convert.ToString(GlobalVariables.ComputerName), Convert.ToString(GlobalVariables.ComputerID));
                                DB.GetData("delete from tempExcel_Rx_InventoryMgmt where recordid = " + vendor["Recordid"].ToString().Trim() + "");
                            }
                            else
                            {
                                continue;
                            }
                        }
                        catch { }
                    }
                    catch { }
                }
            }
            catch { }

            // Removes this computer's remaining rows for the file, such as headers, page text and
            // rows that failed the checks. It runs even if parsing above threw.
            try
            {
                QueryData("delete from tempExcel_Rx_InventoryMgmt where ComputerFileName = @p0 and ComputerName = '" + GlobalVariables.ComputerID + "'", ComputerFileName);
            }
            catch { }

        }

        private static DataTable QueryData(string query, params object[] values)
        {
            using (SqlConnection connection = new SqlConnection(ClsGeneral.DecodePassword(ConfigurationManager.ConnectionStrings["DSN"].ConnectionString)))
            using (SqlCommand command = new SqlCommand(query, connection))
            using (SqlDataAdapter adapter = new SqlDataAdapter(command))
            {
                for (int i = 0; i < values.Length; i++)
                {
                    command.Parameters.AddWithValue("@p" + i, values[i] ?? string.Empty);
                }
                DataTable table = new DataTable();
                adapter.Fill(table);
                return table;
            }
        }

        #region Control Event

        /// <summary>
        /// Selects the clicked grid row. The Select cell is cleared on every row that has a
        /// container, then the clicked row is toggled; having just been cleared, it ends up
        /// checked, so at most one row is selected. An unmatched row puts its supplier item name in
        /// the item box as a search start. A matched row fills the name and puts its item number in
        /// Tag, ready for btnUpdateToTemp_Click.
        /// </summary>
        private void dgvRecords_CellClick(object sender, RoutedEventArgs e)
        {
            if (dgvRecords.SelectedIndex > -1)
            {
                if (dgvRecords.Items.Count > 0)
                {
                    dgvRecords.CurrentItem = dgvRecords.Items[dgvRecords.SelectedIndex];
                    // GetContainerFromItem returns null for rows with no generated container, so
                    // those rows are skipped below.
                    Xceed.Wpf.DataGrid.DataRow currentRow = dgvRecords.GetContainerFromItem(dgvRecords.CurrentItem) as Xceed.Wpf.DataGrid.DataRow;
                    foreach (var i in dgvRecords.Items)
                    {
                        Xceed.Wpf.DataGrid.DataRow rw = dgvRecords.GetContainerFromItem(i) as Xceed.Wpf.DataGrid.DataRow;
                        if (rw != null)
                        {
                            rw.Cells["Select"].Content = Convert.ToBoolean("False");
                        }
                    }
                    if (currentRow != null)
                    {
                        currentRow.Cells["Select"].Content = !Convert.ToBoolean(currentRow.Cells["Select"].Content);
                    }
                    if (currentRow != null && Convert.ToBoolean(currentRow.Cells["Select"].Content))
                    {
                        if (currentRow.Cells["ItemName"].Content.ToString() == "")
                        {
                            txtItemSku.TextBox1.Text = currentRow.Cells["VendorItemName"].Content.ToString();
                            txtItemSku.TextBox1.Focus();
                            txtItemSku.TextBox1.SelectAll();
                        }
                        else
                        {
                            txtItemSku.TextBox1.Text = currentRow.Cells["ItemName"].Content.ToString();
                            txtItemSku.TextBox1.Tag = currentRow.Cells["ItemId"].Content.ToString();
                            txtItemSku.TextBox1.Focus();
                            txtItemSku.TextBox1.SelectAll();                            
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Assigns the chosen item to each checked row. The item box must hold a name and a Tag
        /// other than "" or "0", otherwise the method stops there. The row's cells and its queue
        /// record (ItemNo and ItemName, by Recordid) are updated. A mapping is then stored, keyed
        /// on the supplier item code when present and not "0", else on the supplier item name,
        /// matched exactly: an existing entry gets the new ItemNumber, otherwise one is inserted.
        /// The grid is not reloaded, so the row stays in view with its new item.
        /// </summary>
        private void btnUpdateToTemp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DataTable dt = null;
                if (dgvRecords.Items.Count > 0)
                {
                    foreach (var i in dgvRecords.Items)
                    {
                        Xceed.Wpf.DataGrid.DataRow rw = dgvRecords.GetContainerFromItem(i) as Xceed.Wpf.DataGrid.DataRow;
                        if (rw != null)
                        {
                            if (Convert.ToBoolean(rw.Cells["Select"].Content))
                            {
                                if (txtItemSku.TextBox1.Text == "" || txtItemSku.TextBox1.Tag.ToString() == "" || txtItemSku.TextBox1.Tag.ToString() == "0")
                                {
                                    v.MsgBox("Invalid Item....");
                                    txtItemSku.TextBox1.Focus();
                                    txtItemSku.TextBox1.SelectAll();
                                    return;
                                }
                                else
                                {
                                    rw.Cells["ItemId"].Content = txtItemSku.TextBox1.Tag.ToString();
                                    rw.Cells["ItemName"].Content = txtItemSku.TextBox1.Text.ToString();

                                    try
                                    {
                                        QueryData("Update Temp_RX_InventoryMgmt set ItemNo = " + txtItemSku.TextBox1.Tag.ToString().Trim() + ",ItemName = @p0 where recordid = " + rw.Cells["Recordid"].Content + "", txtItemSku.TextBox1.Text.ToString());

                                        #region Add Matching Item

                                        // The saved mapping is what the import methods look up,
                                        // exactly by code or as a name prefix, so the next invoice
                                        // from this vendor arrives pre-matched.
                                        dt = null;
                                        if (rw.Cells["VendorItemID"].Content.ToString().Trim() != "" && rw.Cells["VendorItemID"].Content.ToString().Trim() != "0")
                                        {
                                            dt = QueryData("Select * from VendorItemMapping where VendorId = " + rw.Cells["VendorID"].Content.ToString().Trim() + " and VendorItemCode = @p0", rw.Cells["VendorItemID"].Content.ToString().Trim());
                                            if (dt != null && dt.Rows.Count > 0)
                                            {
                                                DB.GetData("Update VendorItemMapping set ItemNumber = " + txtItemSku.TextBox1.Tag.ToString().Trim() + " where recordid = " + dt.Rows[0]["Recordid"].ToString() + "");
                                            }
                                            else
                                            {
                                                QueryData("Insert into VendorItemMapping (VendorID,VendorItemCode,ItemNumber) values (" + rw.Cells["VendorID"].Content.ToString().Trim() + ",@p0," + txtItemSku.TextBox1.Tag.ToString().Trim() + ")", rw.Cells["VendorItemID"].Content.ToString().Trim());
                                            }
                                        }
                                        else if (rw.Cells["VendorItemName"].Content.ToString().Trim() != "" && rw.Cells["VendorItemName"].Content.ToString().Trim() != "0")
                                        {
                                            dt = QueryData("Select * from VendorItemMapping where VendorId = " + rw.Cells["VendorID"].Content.ToString().Trim() + " and VendorItemCode = @p0", rw.Cells["VendorItemName"].Content.ToString().Trim());
                                            if (dt != null && dt.Rows.Count > 0)
                                            {
                                                DB.GetData("Update VendorItemMapping set ItemNumber = " + txtItemSku.TextBox1.Tag.ToString().Trim() + " where recordid = " + dt.Rows[0]["Recordid"].ToString() + "");
                                            }
                                            else
                                            {
                                                QueryData("Insert into VendorItemMapping (VendorID,VendorItemCode,ItemNumber) values (" + rw.Cells["VendorID"].Content.ToString().Trim() + ",@p0," + txtItemSku.TextBox1.Tag.ToString().Trim() + ")", rw.Cells["VendorItemName"].Content.ToString().Trim());
                                            }
                                        }
                                        #endregion

                                    }
                                    catch { }
                                }
                            }
                        }
                    }
                    // Clears the item box so the next selection starts empty.
                    txtItemSku.TextBox1.Text = "";
                    txtItemSku.TextBox1.Tag = "";
                    txtItemSku.TextBox1.Focus();
                    txtItemSku.TextBox1.SelectAll();
                }
                else
                {
                    v.MsgBox("No record Found....");
                    txtSupplier.TextBox1.Focus();
                    txtSupplier.TextBox1.SelectAll();
                }
            }
            catch { }
        }

        /// <summary>
        /// For each checked row, confirms through v.MsgBoxWarningYesNo, deletes its queue record by
        /// Recordid, and reloads the grid for that row's UniqueFileID. A No answer skips only that
        /// row.
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvRecords.Items.Count > 0)
                {
                    foreach (var i in dgvRecords.Items)
                    {
                        Xceed.Wpf.DataGrid.DataRow rw = dgvRecords.GetContainerFromItem(i) as Xceed.Wpf.DataGrid.DataRow;
                        if (rw != null)
                        {
                            if (Convert.ToBoolean(rw.Cells["Select"].Content))
                            {
                                if (v.MsgBoxWarningYesNo("Are you sure you want to delete this item from po....?") == System.Windows.Forms.DialogResult.No)
                                {
                                    continue;
                                }
                                try
                                {
                                    DB.GetData("delete from Temp_RX_InventoryMgmt where recordid = " + rw.Cells["Recordid"].Content.ToString().Trim() + "");
                                    // The reload shows the invoice's remaining unmatched rows, or
                                    // all its rows with matches when none are unmatched.
                                    LoadPendingInvoic("", rw.Cells["UniqueFileID"].Content.ToString().Trim());
                                }
                                catch { }
                            }
                        }
                    }
                    txtItemSku.TextBox1.Text = "";
                    txtItemSku.TextBox1.Tag = "";
                    txtItemSku.TextBox1.Focus();
                    txtItemSku.TextBox1.SelectAll();
                }
                else
                {
                    v.MsgBox("No record Found....");
                    txtSupplier.Focus();
                    txtSupplier.TextBox1.SelectAll();
                }
            }
            catch { }
        }

        /// <summary>
        /// Opens the purchase screen for the selected invoice. It is refused while any row of the
        /// invoice has ItemNo null or 0. Otherwise the first matched row's BillDate and the
        /// invoice's UniqueFileID are passed to a new PurchaseTransaction, the picker and grid are
        /// refreshed, and the transaction control is added to the same parent Grid. The queue rows
        /// are left as they are.
        /// </summary>
        private void btnSaveInvoice_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (cmbInvoices.SelectedIndex <= 0)
                {
                    v.MsgBox("Invalid Invoice.. Select one..!!");
                    cmbInvoices.Focus();
                    return;
                }

                DataTable dt1 = DB.GetData("Select top 1 * from Temp_RX_InventoryMgmt where isnull(ItemNo,'0') = 0 and UniqueFileID = '" + cmbInvoices.SelectedValue.ToString() + "'");
                if (dt1 != null && dt1.Rows.Count > 0)
                {
                    v.MsgBox("You have pending invoice's....\r\n\r\nKindly match those items first....");
                    return;
                }

                // The bill date of any matched row is used, since one file's rows carry one
                // UniqueFileID.
                DataTable dt = DB.GetData("Select top 1 * from Temp_RX_InventoryMgmt where isnull(ItemNo,'0') != 0 and UniqueFileID = '" + cmbInvoices.SelectedValue.ToString() + "'");
                if (dt != null && dt.Rows.Count > 0)
                {
                    string BillDate = dt.Rows[0]["BillDate"].ToString();
                    string UniqueId = cmbInvoices.SelectedValue.ToString();

                    PurchaseTransaction pt = new PurchaseTransaction();
                    pt.ImportUniqueFileID = UniqueId.Trim();
                    pt.ImportBillDate = BillDate.Trim();

                    FillAllInvoice();
                    LoadPendingInvoic("", "");

                    (this.Parent as Grid).Children.Add(pt);
                }
                else
                {
                    v.MsgBox("No Record Found..!!");
                    dgvRecords.ItemsSource = null;
                    BlankDetails();
                }
            }
            catch { }
        }

        #endregion

        #region KeyDown Event

        /// <summary>
        /// Enter moves focus from the supplier box to the format picker.
        /// </summary>
        private void txtSupplier_KeyPress(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                cmbInvoiceType.Focus();
            }
        }

        /// <summary>
        /// Enter moves focus from the format picker to the browse button, completing the keyboard
        /// path into an import.
        /// </summary>
        private void cmbInvoiceType_KeyPress(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                btnBrowse.Focus();
            }
        }

        /// <summary>
        /// Choosing an invoice loads its rows by UniqueFileID. The placeholder at index 0 loads
        /// nothing.
        /// </summary>
        private void cmbInvoices_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (cmbInvoices.SelectedIndex <= 0) return;
                LoadPendingInvoic("", cmbInvoices.SelectedValue.ToString().Trim());
            }
            catch { }
        }

        #endregion


        /// <summary>
        /// After confirmation, deletes every queued row of the selected invoice and refreshes the
        /// picker and grid. Rows staged in TempDel_RX_InventoryMgmt and mappings in
        /// VendorItemMapping are not touched.
        /// </summary>
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (cmbInvoices.SelectedIndex <= 0)
                {
                    v.MsgBox("Invalid PO....");
                    cmbInvoices.Focus();
                    return;
                }

                if (v.MsgBoxWarningYesNo("Are You sure, you want to delete PO...?") == System.Windows.Forms.DialogResult.No)
                    return;


                // The selected value is the invoice's UniqueFileID, as bound in FillAllInvoice.
                DB.GetData("delete from Temp_RX_InventoryMgmt where UniqueFileID = '" + cmbInvoices.SelectedValue.ToString() + "'");
                FillAllInvoice();
                LoadPendingInvoic("", "");
            }
            catch { }
        }
    }
}
