// Stand-in for Xceed DataGrid for WPF: a small grid on WPF's ItemsControl that shows the rows of
// its ItemsSource in the declared or auto-created columns, with selection, a current item and
// column, and editing of a cell in a text box (a tick box for true/false values).
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace Xceed.Wpf.DataGrid
{
    public class DataGridControl : ItemsControl
    {
        private static readonly DataTemplate EditTemplate = CreateEditTemplate();

        private readonly ColumnCollection columns;
        private readonly List<object> selectedItems = new List<object>();
        private readonly HashSet<Row> rows = new HashSet<Row>();
        private object currentItem;
        private ColumnBase currentColumn;
        private Cell editedCell;
        private bool creatingColumns;

        static DataGridControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DataGridControl), new FrameworkPropertyMetadata(typeof(DataGridControl)));
        }

        public DataGridControl()
        {
            AutoCreateColumns = true;
            SelectionMode = SelectionMode.Extended;
            columns = new ColumnCollection(this);
            columns.CollectionChanged += (sender, e) => RefreshRows();
        }

        public ColumnCollection Columns
        {
            get { return columns; }
        }

        public bool AutoCreateColumns { get; set; }

        public bool ReadOnly { get; set; }

        public SelectionMode SelectionMode { get; set; }

        /// <summary>
        /// The current item; setting it also selects it, as a click on its row does.
        /// </summary>
        public object CurrentItem
        {
            get { return currentItem; }
            set { currentItem = value; Select(value, false); }
        }

        public ColumnBase CurrentColumn
        {
            get { return currentColumn; }
        }

        public IList SelectedItems
        {
            get { return selectedItems; }
        }

        public object SelectedItem
        {
            get { return selectedItems.Count > 0 ? selectedItems[0] : null; }
        }

        public int SelectedIndex
        {
            get { return selectedItems.Count > 0 ? Items.IndexOf(selectedItems[0]) : -1; }
            set { Select(value >= 0 && value < Items.Count ? Items[value] : null, false); }
        }

        /// <summary>
        /// The row shown for the item; rows not made yet (just after ItemsSource is set or an item
        /// is added) are made by a layout pass first. Null when the grid shows no row for it.
        /// </summary>
        public DependencyObject GetContainerFromItem(object item)
        {
            DependencyObject row = ItemContainerGenerator.ContainerFromItem(item);
            if (row == null && item != null)
            {
                UpdateLayout();
                row = ItemContainerGenerator.ContainerFromItem(item);
            }
            return row;
        }

        /// <summary>
        /// Scrolls the item's row into view.
        /// </summary>
        public void BringItemIntoView(object item)
        {
            FrameworkElement row = GetContainerFromItem(item) as FrameworkElement;
            if (row != null)
                row.BringIntoView();
        }

        /// <summary>
        /// Opens the current cell of the current item (or its first editable cell) for editing.
        /// </summary>
        public void BeginEdit()
        {
            EndEdit();
            Row row = GetContainerFromItem(currentItem) as Row;
            if (ReadOnly || row == null)
                return;
            Cell cell = row.Cells.FirstOrDefault(c => c.Column == currentColumn && CanEdit(c))
                ?? row.Cells.FirstOrDefault(c => c.Column.Visible && CanEdit(c));
            if (cell == null || cell.Content is bool)
                return;
            currentColumn = cell.Column;
            editedCell = cell;
            cell.ContentTemplate = EditTemplate;
        }

        /// <summary>
        /// Makes the item current, when it is one of the grid's items, and opens it for editing.
        /// </summary>
        public void BeginEdit(object item)
        {
            if (Items.Contains(item))
                currentItem = item;
            BeginEdit();
        }

        /// <summary>
        /// Closes the cell being edited; its value is already written to the item.
        /// </summary>
        public void EndEdit()
        {
            Cell cell = editedCell;
            if (cell == null)
                return;
            editedCell = null;
            bool hadFocus = cell.IsKeyboardFocusWithin;
            cell.ClearValue(ContentControl.ContentTemplateProperty);
            if (hadFocus)
                Focus();
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new DataRow();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is Row;
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            Row row = (Row)element;
            rows.Add(row);
            row.Build(this, item);
            row.Highlight(selectedItems.Contains(item));
        }

        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            base.ClearContainerForItemOverride(element, item);
            rows.Remove((Row)element);
        }

        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            EndEdit();
            selectedItems.Clear();
            currentItem = null;
            if (!AutoCreateColumns)
                return;
            PropertyDescriptorCollection fields = PropertyDescriptorCollection.Empty;
            if (newValue is ITypedList)
                fields = ((ITypedList)newValue).GetItemProperties(null);
            else if (newValue != null)
                foreach (object item in newValue)
                {
                    fields = TypeDescriptor.GetProperties(item);
                    break;
                }
            creatingColumns = true;
            foreach (ColumnBase column in columns.Where(c => c.AutoCreated && fields.Find(c.FieldName, true) == null).ToList())
                columns.Remove(column);
            foreach (PropertyDescriptor field in fields)
                if (columns[field.Name] == null)
                    columns.Add(new Column { FieldName = field.Name, Title = field.Name, AutoCreated = true });
            creatingColumns = false;
            RefreshRows();
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            selectedItems.RemoveAll(item => !Items.Contains(item));
            if (currentItem != null && !Items.Contains(currentItem))
                currentItem = null;
        }

        /// <summary>
        /// A click selects the row and makes it and the cell current; then the cell takes focus,
        /// so GotFocus rises from it to the grid with that row current. A true/false cell is
        /// flipped once: by the click when the grid's focus handler left it as it was. A click on
        /// the current cell opens it for editing.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            DependencyObject source = e.OriginalSource as DependencyObject;
            Row row = ContainerFromElement(this, source) as Row;
            if (row == null)
                return;
            while (source != null && !(source is Cell))
                source = source is Visual ? VisualTreeHelper.GetParent(source) : LogicalTreeHelper.GetParent(source);
            Cell cell = (Cell)source;
            if (cell != null && cell == editedCell)
                return;
            bool again = cell != null && row.Item == currentItem && cell.Column == currentColumn;
            Select(row.Item, SelectionMode == SelectionMode.Multiple
                || (SelectionMode == SelectionMode.Extended && (Keyboard.Modifiers & ModifierKeys.Control) != 0));
            currentItem = row.Item;
            if (cell != null)
                currentColumn = cell.Column;
            bool flip = cell != null && cell.Content is bool && CanEdit(cell);
            object before = flip ? cell.Content : null;
            ((UIElement)cell ?? row).Focus();
            if (flip && Equals(cell.Content, before))
                cell.Content = !(bool)cell.Content;
            else if (!flip && again && e.ClickCount == 1)
                BeginEdit();
        }

        /// <summary>
        /// Up and Down move the selection and the current item; Enter and Escape close the cell
        /// being edited.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Key == Key.Enter || e.Key == Key.Escape)
                EndEdit();
            if (editedCell != null || (e.Key != Key.Up && e.Key != Key.Down))
                return;
            int index = Items.IndexOf(currentItem ?? SelectedItem) + (e.Key == Key.Down ? 1 : -1);
            if (index < 0 || index >= Items.Count)
                return;
            Select(Items[index], false);
            currentItem = Items[index];
            FrameworkElement row = GetContainerFromItem(currentItem) as FrameworkElement;
            if (row != null)
                row.BringIntoView();
            e.Handled = true;
        }

        private bool CanEdit(Cell cell)
        {
            return !ReadOnly && !cell.Column.ReadOnly && cell.Writable;
        }

        private void Select(object item, bool add)
        {
            List<object> changed = new List<object>(selectedItems);
            if (!add)
                selectedItems.Clear();
            if (item != null && !selectedItems.Remove(item))
                selectedItems.Insert(0, item);
            changed.Add(item);
            foreach (object each in changed)
            {
                Row row = GetContainerFromItem(each) as Row;
                if (row != null)
                    row.Highlight(selectedItems.Contains(each));
            }
        }

        private void RefreshRows()
        {
            if (creatingColumns)
                return;
            EndEdit();
            foreach (Row row in rows)
                row.Build(this, row.Item);
        }

        private static DataTemplate CreateEditTemplate()
        {
            FrameworkElementFactory box = new FrameworkElementFactory(typeof(TextBox));
            box.SetBinding(TextBox.TextProperty, new Binding("Content")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(Cell), 1),
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            box.AddHandler(LoadedEvent, new RoutedEventHandler((sender, e) =>
            {
                ((TextBox)sender).Focus();
                ((TextBox)sender).SelectAll();
            }));
            box.AddHandler(LostKeyboardFocusEvent, new KeyboardFocusChangedEventHandler((sender, e) =>
            {
                DependencyObject grid = (DependencyObject)sender;
                while (grid != null && !(grid is DataGridControl))
                    grid = VisualTreeHelper.GetParent(grid);
                if (grid != null)
                    ((DataGridControl)grid).EndEdit();
            }));
            DataTemplate template = new DataTemplate { VisualTree = box };
            template.Seal();
            return template;
        }
    }
}
