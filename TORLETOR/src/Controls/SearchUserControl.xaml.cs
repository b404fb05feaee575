using System;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GARLADOR.BLL;

namespace TORLETOR.Controls
{
    /// <summary>
    /// A text box that searches the rows of Query while the user types. The picked row's display
    /// text goes to TextBox1.Text and its id to TextBox1.Tag, which the control's own Tag mirrors
    /// both ways ("0" while nothing is picked). The id is the first column (an SNo column is skipped); the display
    /// column is the first later column whose name ends in "Name", else the column after the id.
    /// </summary>
    public partial class SearchUserControl : UserControl
    {
        /// <summary>
        /// The select whose rows are searched, read again when it is set and when a new search
        /// starts (the list is closed), so rows saved since show. When it is empty,
        /// the list comes from the session queries by the control's name: suppliers,
        /// manufacturers, doctors, customers (txtPSearch) or else drugs.
        /// </summary>
        public string Query
        {
            get { return query; }
            set { query = value; dtRows = null; }
        }

        private string query;

        /// <summary>
        /// Comma-separated columns matched against the typed text; empty means the display column.
        /// </summary>
        public string SearchingMember { get; set; }

        /// <summary>
        /// True matches the typed text at the start of a column, false anywhere in it.
        /// </summary>
        public bool DirectSearch { get; set; }

        /// <summary>
        /// The id of the picked row (TextBox1.Tag).
        /// </summary>
        public object GetID
        {
            get { return TextBox1.Tag; }
        }

        private DataTable dtRows;
        private string LoadedQuery;
        private string IdColumn;
        private string DisplayColumn;
        private bool Typing;

        public SearchUserControl()
        {
            InitializeComponent();
            Tag = "0";
            TextBox1.SetBinding(TagProperty, new System.Windows.Data.Binding("Tag") { Source = this, Mode = System.Windows.Data.BindingMode.TwoWay });
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            if (e.NewFocus == this)
                TextBox1.Focus();
        }

        private string DefaultQuery()
        {
            string name = Name.ToLower();
            if (name.Contains("supplier"))
                return GlobalData.GlobalVariables.SupplierQuery;
            if (name.Contains("mfg"))
                return GlobalData.GlobalVariables.ManufactureQuery;
            if (name.Contains("doctor") || name.Contains("pres"))
                return GlobalData.GlobalVariables.DoctorQuery;
            if (name.Contains("psearch"))
                return GlobalData.GlobalVariables.CustomerQuery;
            return GlobalData.GlobalVariables.DrugSearchQuery;
        }

        private void LoadRows()
        {
            string query = string.IsNullOrWhiteSpace(Query) ? DefaultQuery() : Query;
            if (dtRows != null && query == LoadedQuery)
                return;
            dtRows = DB.GetData(query);
            LoadedQuery = query;
            int id = (dtRows.Columns.Count > 1 && dtRows.Columns[0].ColumnName.ToLower() == "sno") ? 1 : 0;
            IdColumn = dtRows.Columns[id].ColumnName;
            DisplayColumn = dtRows.Columns[Math.Min(id + 1, dtRows.Columns.Count - 1)].ColumnName;
            for (int i = id + 1; i < dtRows.Columns.Count; i++)
            {
                if (dtRows.Columns[i].ColumnName.EndsWith("Name", StringComparison.OrdinalIgnoreCase))
                {
                    DisplayColumn = dtRows.Columns[i].ColumnName;
                    break;
                }
            }
        }

        /// <summary>
        /// The text as a RowFilter LIKE literal: quotes doubled, wildcard characters bracketed.
        /// </summary>
        private static string LikeText(string value)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in value)
            {
                if (c == '*' || c == '%' || c == '[' || c == ']')
                    sb.Append('[').Append(c).Append(']');
                else if (c == '\'')
                    sb.Append("''");
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }

        private void Search()
        {
            try
            {
                string text = TextBox1.Text.Trim();
                if (text == "")
                {
                    popList.IsOpen = false;
                    return;
                }
                if (!popList.IsOpen)
                    dtRows = null;
                LoadRows();
                string pattern = (DirectSearch ? "'" : "'*") + LikeText(text) + "*'";
                string members = string.IsNullOrWhiteSpace(SearchingMember) ? DisplayColumn : SearchingMember;
                string filter = "";
                foreach (string member in members.Split(','))
                {
                    if (!dtRows.Columns.Contains(member.Trim()))
                        continue;
                    filter = filter + (filter == "" ? "" : " or ") + "Convert([" + member.Trim().Replace("]", "\\]") + "], 'System.String') like " + pattern;
                }
                DataView dv = new DataView(dtRows);
                dv.RowFilter = filter == "" ? "1=0" : filter;
                dgvList.ItemsSource = dv;
                popList.IsOpen = dv.Count > 0;
                if (dv.Count > 0)
                    dgvList.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                popList.IsOpen = false;
                Errorlog.WriteError("SearchUserControl", "Search", ex.Message, ex.StackTrace);
            }
        }

        private void Pick()
        {
            DataRowView row = dgvList.SelectedItem as DataRowView;
            popList.IsOpen = false;
            if (row == null)
                return;
            TextBox1.Text = row[DisplayColumn].ToString().Trim();
            TextBox1.Tag = row[IdColumn].ToString().Trim();
            Tag = TextBox1.Tag;
            TextBox1.Select(TextBox1.Text.Length, 0);
        }

        private void TextBox1_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Typing = !TextBox1.IsReadOnly;
        }

        private void TextBox1_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!Typing)
                return;
            Typing = false;
            // Typed text no longer names the picked row.
            TextBox1.Tag = "0";
            Tag = "0";
            Search();
        }

        private void TextBox1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Back || e.Key == Key.Delete)
            {
                Typing = !TextBox1.IsReadOnly;
            }
            else if (popList.IsOpen && (e.Key == Key.Down || e.Key == Key.Up))
            {
                int index = dgvList.SelectedIndex + (e.Key == Key.Down ? 1 : -1);
                if (index >= 0 && index < dgvList.Items.Count)
                {
                    dgvList.SelectedIndex = index;
                    dgvList.ScrollIntoView(dgvList.SelectedItem);
                }
                e.Handled = true;
            }
            else if (popList.IsOpen && e.Key == Key.Return)
            {
                // Not handled, so the screen's own KeyDown handler sees the Enter with the Tag set.
                Pick();
            }
            else if (e.Key == Key.Escape)
            {
                popList.IsOpen = false;
            }
        }

        private void TextBox1_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            popList.IsOpen = false;
        }

        private void dgvList_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DataGridRow row = ItemsControl.ContainerFromElement(dgvList, e.OriginalSource as DependencyObject) as DataGridRow;
            if (row == null)
                return;
            dgvList.SelectedItem = row.Item;
            Pick();
            TextBox1.Focus();
            e.Handled = true;
        }
    }
}
