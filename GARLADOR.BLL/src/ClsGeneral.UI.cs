using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using Xceed.Wpf.DataGrid;

namespace GARLADOR
{
    /// <summary>
    /// The helpers that work on the screens' windows, grids and reports.
    /// </summary>
    public static partial class ClsGeneral
    {
        /// <summary>
        /// The theme that AdminSetup applies (a GARLADOR.CuurentTheme of the WPF program).
        /// </summary>
        public static object Theme;

        /// <summary>
        /// The serial number that Search_SNo accepted last, and the row count it is bounded by.
        /// </summary>
        public static string SearchSNo;
        public static int MaxRowCount;

        /// <summary>
        /// Background of the serial-number and select cells of a picked row, and of the others.
        /// </summary>
        public static Brush GridSNoColor
        {
            get { return Brushes.LightSkyBlue; }
        }

        public static Brush GridSNoEmptyColor
        {
            get { return Brushes.White; }
        }

        /// <summary>
        /// Fits every column to its content; the narrow columns (the select box and the serial
        /// number) are given a fixed small width, and the numeric columns are made wide enough for
        /// amounts with two decimals.
        /// </summary>
        public static void gridsetting(DataGridControl dgv, string NumericColumns = "", string NarrowColumns = "")
        {
            string[] numeric = NumericColumns.Split(',').Select(c => c.Trim()).ToArray();
            string[] narrow = NarrowColumns.Split(',').Select(c => c.Trim()).ToArray();
            foreach (ColumnBase column in dgv.Columns)
            {
                if (narrow.Contains(column.FieldName))
                    column.Width = 40;
                else if (numeric.Contains(column.FieldName))
                    column.Width = Math.Max(column.GetFittedWidth(), 70);
                else
                    column.Width = column.GetFittedWidth();
            }
        }

        /// <summary>
        /// The rows that the grid shows, as a table of their own.
        /// </summary>
        public static DataTable DataViewAsDataTable(DataGridControl dgv)
        {
            return ((DataView)dgv.ItemsSource).ToTable();
        }

        public static DataTable DataViewAsDataTableCombo(ComboBox cmb)
        {
            return ((DataView)cmb.ItemsSource).ToTable();
        }

        /// <summary>
        /// The grid's row of the item; a row out of view, which the grid has not made, is brought
        /// into view first. Null when the grid still makes none.
        /// </summary>
        public static Xceed.Wpf.DataGrid.DataRow GetRow(DataGridControl dgv, object item)
        {
            Xceed.Wpf.DataGrid.DataRow row = dgv.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;
            if (row == null)
            {
                dgv.BringItemIntoView(item);
                dgv.UpdateLayout();
                row = dgv.GetContainerFromItem(item) as Xceed.Wpf.DataGrid.DataRow;
            }
            return row;
        }

        /// <summary>
        /// The non-blank values of ValueColumn in the rows whose CheckColumn is ticked, joined by
        /// commas; "" when none is ticked.
        /// </summary>
        public static string GetCheckedDetail(DataGridControl dgv, string CheckColumn, string ValueColumn)
        {
            List<string> values = new List<string>();
            foreach (DataRowView row in dgv.Items.OfType<DataRowView>())
            {
                string check = Convert.ToString(row[CheckColumn]).Trim();
                string value = Convert.ToString(row[ValueColumn]).Trim();
                if ((check == "1" || check.Equals("true", StringComparison.OrdinalIgnoreCase)) && value != "")
                    values.Add(value);
            }
            return string.Join(",", values);
        }

        /// <summary>
        /// Shows the window as a dialog over the main window, which is dimmed until it closes.
        /// </summary>
        public static void BackGroundPopup(Window popup)
        {
            Window main = Application.Current.MainWindow;
            if (main == null || main == popup)
            {
                popup.ShowDialog();
                return;
            }
            double opacity = main.Opacity;
            main.Opacity = 0.5;
            try
            {
                popup.Owner = main;
                popup.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                popup.ShowDialog();
            }
            finally
            {
                main.Opacity = opacity;
            }
        }

        /// <summary>
        /// Accepts a serial number from 1 to MaxRowCount typed into the box and keeps it in
        /// SearchSNo.
        /// </summary>
        public static bool Search_SNo(TextBox txt)
        {
            int number;
            if (int.TryParse(txt.Text.Trim(), out number) && number >= 1 && number <= MaxRowCount)
            {
                SearchSNo = number.ToString();
                return true;
            }
            return false;
        }

        /// <summary>
        /// The rights of the logged-in user (GlobalData's RPHRecordID) on a screen of mModuleConfig:
        /// "FullAccess", "ReadOnly" or "" when the user has none.
        /// </summary>
        public static string GetUserRights(string AppID)
        {
            // GlobalData references this assembly, so the session's user is read by name.
            object user = Type.GetType("GlobalData.GlobalVariables, GlobalData").GetProperty("RPHRecordID").GetValue(null);
            DataTable dt;
            using (SqlConnection con = new DAL.ConnManager().OpenDBConnection)
            using (SqlCommand cmd = new SqlCommand("select FullAccess, IsReadOnly from UserRights where UserID = @UserID and AppID = @AppID", con))
            {
                cmd.Parameters.AddWithValue("@UserID", Convert.ToString(user));
                cmd.Parameters.AddWithValue("@AppID", AppID);
                dt = BLL.DB.GetData(cmd);
            }
            if (dt.Rows.Count == 0)
                return "";
            if (Convert.ToString(dt.Rows[0]["FullAccess"]).Trim() == "1")
                return "FullAccess";
            if (Convert.ToString(dt.Rows[0]["IsReadOnly"]).Trim() == "1")
                return "ReadOnly";
            return "";
        }

        /// <summary>
        /// Exports the report to the file in the given format.
        /// </summary>
        public static bool ExportReportToFile(ReportDocument report, string FileName, ExportFormatType format)
        {
            report.ExportToDisk(format, FileName);
            return true;
        }

        /// <summary>
        /// Writes the grid's visible columns that its rows hold, and its rows, as comma-separated
        /// text that Excel opens, to FileName with the extension .csv (beside the program when
        /// FileName is a bare name), and tells the user where the file is.
        /// </summary>
        public static bool ExportReport(DataGridControl dgv, string FileName, object Options)
        {
            List<string> lines = GridLines(dgv).Select(line => string.Join(",", line.Select(Csv))).ToList();
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Path.ChangeExtension(FileName, ".csv"));
            File.WriteAllLines(path, lines, System.Text.Encoding.UTF8);
            MessageBox.Show("Exported to " + path);
            return true;
        }

        /// <summary>
        /// The document that the list screens' print preview shows and prints: the grid's titles
        /// and rows as ExportReport writes them, a line each, the titles again on every page.
        /// </summary>
        public static System.Drawing.Printing.PrintDocument GridPrintDocument(DataGridControl dgv)
        {
            List<string[]> lines = GridLines(dgv);
            System.Drawing.Printing.PrintDocument document = new System.Drawing.Printing.PrintDocument();
            int next = 1;
            document.BeginPrint += (sender, e) => next = 1;
            document.PrintPage += (sender, e) =>
            {
                using (System.Drawing.Font font = new System.Drawing.Font("Arial", 8))
                {
                    float width = e.MarginBounds.Width / (float)Math.Max(1, lines[0].Length), height = font.GetHeight(e.Graphics) + 2, y = e.MarginBounds.Top;
                    Action<string[]> draw = cells =>
                    {
                        for (int i = 0; i < cells.Length; i++)
                            e.Graphics.DrawString(cells[i], font, System.Drawing.Brushes.Black, new System.Drawing.RectangleF(e.MarginBounds.Left + i * width, y, width, height));
                        y += height;
                    };
                    draw(lines[0]);
                    while (next < lines.Count && y + height <= e.MarginBounds.Bottom)
                        draw(lines[next++]);
                    e.HasMorePages = next < lines.Count;
                }
            };
            return document;
        }

        /// <summary>
        /// The titles of the grid's visible columns that its rows hold, then each row's values in
        /// those columns.
        /// </summary>
        private static List<string[]> GridLines(DataGridControl dgv)
        {
            DataRowView[] rows = dgv.Items.OfType<DataRowView>().ToArray();
            ColumnBase[] columns = dgv.Columns.Cast<ColumnBase>().Where(c => c.Visible && rows.All(r => r.Row.Table.Columns.Contains(c.FieldName))).ToArray();
            List<string[]> lines = new List<string[]> { columns.Select(c => Convert.ToString(c.Title)).ToArray() };
            foreach (DataRowView row in rows)
                lines.Add(columns.Select(c => Convert.ToString(row[c.FieldName])).ToArray());
            return lines;
        }

        private static string Csv(string value)
        {
            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }
    }
}
