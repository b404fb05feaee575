// Stand-in for Xceed DataGrid for WPF: the row shown for one item, and its cells, each showing
// and writing one field of that item.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Xceed.Wpf.DataGrid
{
    public abstract class Row : Control
    {
        private static readonly BooleanToVisibilityConverter VisibleConverter = new BooleanToVisibilityConverter();

        private readonly CellCollection cells = new CellCollection();

        internal object Item;

        public CellCollection Cells
        {
            get { return cells; }
        }

        /// <summary>
        /// Makes one cell per column of the grid, its Content bound both ways to the item's field.
        /// </summary>
        internal void Build(DataGridControl grid, object item)
        {
            Item = item;
            cells.Clear();
            PropertyDescriptorCollection fields = TypeDescriptor.GetProperties(item);
            foreach (ColumnBase column in grid.Columns)
            {
                DataCell cell = new DataCell();
                cell.Column = column;
                cell.SetBinding(WidthProperty, new Binding("Width.Value") { Source = column });
                cell.SetBinding(VisibilityProperty, new Binding("Visible") { Source = column, Converter = VisibleConverter });
                PropertyDescriptor field = column.FieldName == null ? null : fields.Find(column.FieldName, true);
                if (field != null)
                {
                    cell.Writable = !field.IsReadOnly;
                    cell.SetBinding(ContentControl.ContentProperty, new Binding
                    {
                        Path = new PropertyPath("(0)", field),
                        Source = item,
                        Mode = cell.Writable ? BindingMode.TwoWay : BindingMode.OneWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    });
                }
                cells.Add(cell);
            }
        }

        internal void Highlight(bool selected)
        {
            if (selected)
            {
                Background = SystemColors.HighlightBrush;
                Foreground = SystemColors.HighlightTextBrush;
            }
            else
            {
                ClearValue(BackgroundProperty);
                ClearValue(ForegroundProperty);
            }
        }
    }

    public class DataRow : Row
    {
        static DataRow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DataRow), new FrameworkPropertyMetadata(typeof(DataRow)));
        }
    }

    /// <summary>
    /// The cells of a row, also found by field name (null when no cell shows that field).
    /// </summary>
    public class CellCollection : ObservableCollection<Cell>
    {
        public Cell this[string fieldName]
        {
            get { return this.FirstOrDefault(c => string.Equals(c.FieldName, fieldName, StringComparison.OrdinalIgnoreCase)); }
        }
    }

    /// <summary>
    /// One field of a row's item: reading Content gives the field's value, writing it writes the
    /// field.
    /// </summary>
    public abstract class Cell : ContentControl
    {
        internal ColumnBase Column;
        internal bool Writable;

        public string FieldName
        {
            get { return Column.FieldName; }
        }
    }

    public class DataCell : Cell
    {
        static DataCell()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DataCell), new FrameworkPropertyMetadata(typeof(DataCell)));
        }
    }
}
