// Stand-in for Xceed DataGrid for WPF: the grid's columns, each bound to one field of the items.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Xceed.Wpf.DataGrid
{
    /// <summary>
    /// A column width in pixels.
    /// </summary>
    public struct ColumnWidth
    {
        private readonly double value;

        public ColumnWidth(double value)
        {
            this.value = value;
        }

        public double Value
        {
            get { return value; }
        }

        public static implicit operator ColumnWidth(double value)
        {
            return new ColumnWidth(value);
        }
    }

    /// <summary>
    /// A column of the grid: the field it shows, its header and how it is shown.
    /// </summary>
    public abstract class ColumnBase : DependencyObject
    {
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(object), typeof(ColumnBase));

        public static readonly DependencyProperty VisibleProperty =
            DependencyProperty.Register("Visible", typeof(bool), typeof(ColumnBase), new PropertyMetadata(true));

        public static readonly DependencyProperty WidthProperty =
            DependencyProperty.Register("Width", typeof(ColumnWidth), typeof(ColumnBase), new PropertyMetadata(new ColumnWidth(125)));

        internal DataGridControl Grid;
        internal bool AutoCreated;

        public string FieldName { get; set; }

        public bool ReadOnly { get; set; }

        public object Title
        {
            get { return GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public bool Visible
        {
            get { return (bool)GetValue(VisibleProperty); }
            set { SetValue(VisibleProperty, value); }
        }

        public ColumnWidth Width
        {
            get { return (ColumnWidth)GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }

        /// <summary>
        /// The width that fits the title and the values of the first rows, or -1 when the column
        /// is in no grid.
        /// </summary>
        public double GetFittedWidth()
        {
            if (Grid == null)
                return -1;
            Typeface typeface = new Typeface(Grid.FontFamily, Grid.FontStyle, Grid.FontWeight, Grid.FontStretch);
            double pixelsPerDip = VisualTreeHelper.GetDpi(Grid).PixelsPerDip;
            Func<object, double> measure = value => new FormattedText(Convert.ToString(value), CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight, typeface, Grid.FontSize, Brushes.Black, pixelsPerDip).WidthIncludingTrailingWhitespace;
            double width = measure(Title);
            foreach (object item in Grid.Items.Cast<object>().Take(50))
            {
                PropertyDescriptor field = TypeDescriptor.GetProperties(item).Find(FieldName, true);
                if (field != null)
                    width = Math.Max(width, measure(field.GetValue(item)));
            }
            return Math.Ceiling(width) + 8;
        }
    }

    public class Column : ColumnBase
    {
    }

    /// <summary>
    /// The grid's columns, also found by field name (null when no column shows that field).
    /// </summary>
    public class ColumnCollection : ObservableCollection<ColumnBase>
    {
        private readonly DataGridControl grid;

        internal ColumnCollection(DataGridControl grid)
        {
            this.grid = grid;
        }

        public ColumnBase this[string fieldName]
        {
            get { return this.FirstOrDefault(c => string.Equals(c.FieldName, fieldName, StringComparison.OrdinalIgnoreCase)); }
        }

        protected override void InsertItem(int index, ColumnBase item)
        {
            item.Grid = grid;
            base.InsertItem(index, item);
        }
    }
}
