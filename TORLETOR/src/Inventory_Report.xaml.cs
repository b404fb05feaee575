/*
 * Builds an in-hand stock report from inventory movements. Generate runs one SQL query that nets
 * quantity in against quantity out for each drug and batch, keeps the positive balances and binds
 * them to an Xceed grid. After binding, the column titles are set and each row is queued at idle
 * priority to DoRow. DoRow rounds the numeric cells and adds the two per-row stock values into
 * fields shared across calls, then rewrites the two total labels. Export feeds the grid's data and
 * the label text into a Crystal report, so the totals are filled only after Generate has run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using GARLADOR.BLL;
using static GARLADOR.Validation;
using GARLADOR;
using TORLETOR.CrystalReports;
using CrystalDecisions.CrystalReports.Engine;


namespace TORLETOR
{
    public partial class Inventory_Report : UserControl
    {
        /// <summary>
        /// Running sum of the cost-based stock values, reset in dgvWidthSetting and increased by
        /// each queued DoRow call; TotalMrpWise below works the same way for the MRP-based values.
        /// </summary>
        double TotalCostWise = 0.0;
        double TotalMrpWise = 0.0;
        public Inventory_Report()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clears both total labels so that a newly shown control has no totals until a report is
        /// generated.
        /// </summary>
        private void InventoryInHandReport_Load(object sender, RoutedEventArgs e)
        {
            try
            {
                lblTotalMRPWise.Content = "";
                lblTotalCostWise.Content = "";
                txtItemSku.TextBox1.Focus();
                txtItemSku.TextBox1.SelectAll();
            }
            catch (Exception ex)
            {
                txtItemSku.TextBox1.Focus();
                txtItemSku.TextBox1.SelectAll();
                Errorlog.WriteError("InventoryInHandReport", "InventoryPurchaseHistory_Load", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        private void GetReport()
        {
            try
            {
                string flt = "";
                string flt1 = "";


                // The innermost query gives QOH = sum(QtyIn) - sum(QtyOut) for each DrugID and
                // Batch and keeps rows above zero. For each batch it takes the latest non-empty
                // Expiry, plus MRP and PurchaseRate from the highest recordid that is not 'Sold'
                // and not zero, then joins rx_drug for name, maker, Pack and Size. MRPWise is MRP
                // / (Pack*Size) * QOH: MRP 100, Pack 1, Size 10, QOH 25 gives 100/10*25 = 250.
                flt = flt + "select row_number() over(order by ItemName) as 'SNo',DrugID,ItemNo,ItemName,Mfg,Pack,Size,Batch,Expiry,MRP,PurchaseRate,QOH, "
                        + " ((convert(money,isnull(MRP,'0'))/(convert(money,isnull(Pack,'1'))*convert(money,isnull(Size,'0'))))*convert(money,isnull(QOH,'0'))) as 'MRPWise', "
                        + " ((convert(money,isnull(PurchaseRate,'0'))/(convert(money,isnull(Pack,'1'))*convert(money,isnull(Size,'0'))))*convert(money,isnull(QOH,'0'))) as 'PurchaseRateWise' "
                        + " from ( Select aaa.DrugID as 'DrugID',dr.ItemNumber as 'ItemNo',upper(dr.ItemName) ItemName, upper(dr.Mfg) as'Mfg', isnull(dr.Pack, '1') as 'Pack', isnull(dr.Size, '1') as 'Size', "
                        + " dr.BoxNo,aaa.Batch,aaa.Expiry Expiry ,aaa.MRP,aaa.PurchaseRate,aaa.QOH from  "
                        + " ( select (select top 1 Expiry from  RX_InventoryMgmt where Batch=aa.Batch and DrugId = aa.DrugID and inventorytype!='Sold' and isnull(Expiry,'') !='' "
                        + "  order by Expiry desc) as 'Expiry', (select top 1 isnull(MRP,'0.00') from  RX_InventoryMgmt where Batch=aa.Batch and DrugId = aa.DrugID and inventorytype!='Sold' "
                        + " and convert(money,isnull(MRP,'0.00')) !=0   order by recordid desc) as 'MRP', "
                        + " (select top 1 isnull(PurchaseRate,'0.00') from  RX_InventoryMgmt where Batch=aa.Batch and DrugId = aa.DrugID and inventorytype !='Sold' and "
                        + " convert(money,isnull(PurchaseRate,'0.00')) !=0  order by recordid desc) as 'PurchaseRate', *  from "
                        + " (select * from ( select DrugID,Batch,Isnull(sum(convert(MONEY,isnull(QtyIn,0))) - sum(convert(MONEY,isnull(QtyOut,0))),0) as 'QOH'  from RX_InventoryMgmt "
                        + "  group by Batch,DrugID )mno where convert(money,isnull(mno.QOH,0))>0 )aa  )aaa "
                        + " left join rx_drug dr on dr.recordid=aaa.drugid where convert(money,isnull(aaa.QOH,0))>0  )asd where convert(money, isnull(QOH,'0'))>0 ";




                // Filters by drug only when the box has text and its Tag holds an id other than
                // empty or "0"; otherwise every drug is listed. The fragment starts with "and"
                // because the base query already ends in a where clause, and single quotes in the
                // Tag are doubled.
                if (txtItemSku.TextBox1.Text.Trim() != "" && txtItemSku.TextBox1.Tag.ToString().Trim() != "" && txtItemSku.TextBox1.Tag.ToString().Trim() != "0")
                {
                    flt1 = flt1 + " and DrugID='" + txtItemSku.TextBox1.Tag.ToString().Trim().Replace("'", "''") + "' ";
                }

                // The order by is added last so that it follows the optional drug filter.
                DataTable dt = DB.GetData(flt + flt1 + " order by ItemName");

                if (dt.Rows.Count > 0)
                {
                    dgvRecords.ItemsSource = dt.DefaultView;
                    dgvWidthSetting();
                }
                else
                {
                    // On this path dgvWidthSetting is not called, so the total labels are left
                    // unchanged.
                    v.MsgBox("No Record Found...");
                    dgvRecords.ItemsSource = null;
                }

                txtItemSku.TextBox1.Focus();
                txtItemSku.TextBox1.SelectAll();
            }
            catch (Exception ex)
            {
                txtItemSku.TextBox1.Focus();
                txtItemSku.TextBox1.SelectAll();
                Errorlog.WriteError("InventoryInHandReport", "btnGenerate_Click", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }

        private void dgvWidthSetting()
        {
            try
            {
                // Columns are found by the aliases given in the query, so renaming an alias there
                // breaks these lookups.
                dgvRecords.Columns["DrugID"].Visible = false;
                dgvRecords.Columns["SNo"].Title = "";
                dgvRecords.Columns["Mfg"].Title = "Company";
                dgvRecords.Columns["PurchaseRate"].Title = "Pur.Rate";
                dgvRecords.Columns["MRPWise"].Title = "BasisOnMRP";
                dgvRecords.Columns["PurchaseRateWise"].Title = "BasisOnCost";
                ClsGeneral.gridsetting(dgvRecords);

                // Reset before rows are queued, because DoRow only adds to these totals.
                TotalMrpWise = 0.0;
                TotalCostWise = 0.0;

                foreach (var item in dgvRecords.Items)
                {
                    // Each row is queued at ApplicationIdle so that it runs after the grid has
                    // created its row containers. Items that still have no container are skipped
                    // by DoRow and add nothing to the totals.
                    this.Dispatcher.BeginInvoke(new Action<object>(DoRow), System.Windows.Threading.DispatcherPriority.ApplicationIdle, new[] { item });
                }


            }
            catch (Exception ex)
            {
                v.MsgBox(ex.Message);
                Errorlog.WriteError("InventoryInHandReport", "dgvWidthSetting", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Reads and rewrites the displayed cell content rather than the bound DataTable, so the
        /// totals come from what the grid shows.
        /// </summary>
        private void DoRow(object item)
        {
            Xceed.Wpf.DataGrid.DataRow rw = dgvRecords.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;
            if (rw != null)
            {
                foreach (Xceed.Wpf.DataGrid.DataCell cel in rw.Cells)
                {
                    if (cel != null)
                    {
                        if (cel.FieldName == "Pack" || cel.FieldName == "Size" || cel.FieldName == "PurchaseRate"
                            || cel.FieldName == "QOH" || cel.FieldName == "MRP" || cel.FieldName == "MRPWise" || cel.FieldName == "PurchaseRateWise")
                        {
                            if (cel.Content != null)
                            {
                                if (ClsGeneral.IsNumeric(cel.Content.ToString()))
                                {
                                    // "{0:0}" rounds to a whole number, and the totals below add
                                    // these rounded values: 249.6 and 100.4 show as 250 and 100
                                    // and add up to 350.
                                    cel.Content = string.Format("{0:0}", Convert.ToDouble(cel.Content.ToString().Trim()));
                                }

                                if (cel.FieldName == "MRPWise")
                                {
                                    TotalMrpWise = TotalMrpWise + Convert.ToDouble(cel.Content.ToString().Trim());
                                }
                                if (cel.FieldName == "PurchaseRateWise")
                                {
                                    TotalCostWise = TotalCostWise + Convert.ToDouble(cel.Content.ToString().Trim());
                                }
                            }
                        }
                    }
                }
            }
            // Rewritten after every row, so the labels hold the full sum only once the last queued
            // row has run.
            lblTotalCostWise.Content = "Total Stock ( Basis of Cost ) :  " + string.Format("{0:0.00}", TotalCostWise);
            lblTotalMRPWise.Content = "Total Stock ( Basis of MRP ) :  " + string.Format("{0:0.00}", TotalMrpWise);

        }

        /// <summary>
        /// Keyboard enter and leave are passed on to the mouse handlers, which are empty.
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

        /// <summary>
        /// Each click re-runs the query and rebuilds the totals from scratch.
        /// </summary>
        private void btnGenerate_Click(object sender, RoutedEventArgs e)
        {
            GetReport();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            (this.Parent as Grid).Children.Remove(this);
        }

        /// <summary>
        /// Does nothing when the grid has no rows.
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgvRecords.Items.Count > 0)
                {
                    InventoryinHand _rptobj = new InventoryinHand();
                    InventoryReportDS _rptDS = new InventoryReportDS();

                    Reportview window = new Reportview();
                    ReportDocument cReport = new ReportDocument();
                    DataTable dtt = new DataTable();

                    // The grid's data becomes the report's data source, with the cells as rounded
                    // by DoRow.
                    dtt = ClsGeneral.DataViewAsDataTable(dgvRecords);
                    window.Rpt.DataContext = _rptobj;

                    // The .rpt stands two folders above the program's own folder, wherever it starts from.
                    cReport.Load(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../InventoryinHand.rpt"));
                    cReport.SetDataSource(dtt);
                    // These parameter names must match the ones defined in the loaded report. The
                    // two total parameters receive the whole label text, caption included.
                    cReport.SetParameterValue("PhName", GlobalData.GlobalVariables.PhStoreName);
                    cReport.SetParameterValue("CostWise", lblTotalCostWise.Content);
                    cReport.SetParameterValue("MRPWise", lblTotalMRPWise.Content);

                    // The popup gets both the report document and the grid, so the export can be
                    // made from either of them.
                    PopUp.ExportSelectPopUp esl = new PopUp.ExportSelectPopUp();
                    esl.crReportDocument = cReport;
                    esl.dgv = dgvRecords;
                    esl.FileName = "InventoryReport";

                    ClsGeneral.BackGroundPopup(esl);
                }
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("InventoryInHandReport", "btnExport_Click", ex.Message, ex.StackTrace);
                v.MsgBox(ex.Message);
            }
        }
    }
}
