// Stand-in for Telerik's RadGridView (Telerik.Windows.Controls) and its base GridViewDataControl
// with GridViewRow, IKeyboardCommandProvider and DefaultKeyboardCommandProvider
// (Telerik.Windows.Controls.GridView). The project's own code, written from the callers.
//
// The grid is an ItemsControl (Items, ItemsSource, HasItems, AlternationCount) that shows its items
// in a WPF DataGrid it hosts as its only visual child, one GridViewColumn per DataGrid column and
// a GridViewRow per row. It keeps its own selection (SelectedItem, SelectedItems, SelectionChanged
// with SelectionChangeEventArgs), styles rows by RowStyleSelector, sorts by SortDescriptors, filters by FilterDescriptors (the
// header filter drop-downs add to them), can generate a column per property of the items
// (AutoGenerateColumns), shows column footers (ShowColumnFooters), raises DataLoaded after its data
// changed, and runs the commands its KeyboardCommandProvider gives for Up, Down, Enter, Home and
// End. Export, grouping and the group panel are not provided (ShowGroupPanel is kept but shows
// nothing, ElementExporting is never raised).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

namespace Telerik.Windows.Controls
{
    /// <summary>The data grid.</summary>
    public class RadGridView : GridViewDataControl
    {
    }
}

namespace Telerik.Windows.Controls.GridView
{
    /// <summary>Gives the commands a grid runs for a key.</summary>
    public interface IKeyboardCommandProvider
    {
        IEnumerable<ICommand> ProvideCommandsForKey(Key key);
    }

    /// <summary>
    /// The grid's own key commands: Up selects the previous row, Down and Enter the next, Home the
    /// first and End the last.
    /// </summary>
    public class DefaultKeyboardCommandProvider : IKeyboardCommandProvider
    {
        private readonly GridViewDataControl _grid;

        public DefaultKeyboardCommandProvider(GridViewDataControl grid)
        {
            _grid = grid ?? throw new ArgumentNullException(nameof(grid));
        }

        public virtual IEnumerable<ICommand> ProvideCommandsForKey(Key key)
        {
            var commands = new List<ICommand>();
            switch (key)
            {
                case Key.Up:
                    commands.Add(new GridCommand(() => _grid.MoveSelection(-1)));
                    break;
                case Key.Down:
                case Key.Enter:
                    commands.Add(new GridCommand(() => _grid.MoveSelection(1)));
                    break;
                case Key.Home:
                    commands.Add(new GridCommand(() => _grid.MoveSelection(int.MinValue)));
                    break;
                case Key.End:
                    commands.Add(new GridCommand(() => _grid.MoveSelection(int.MaxValue)));
                    break;
            }
            return commands;
        }

        private sealed class GridCommand : ICommand
        {
            private readonly Action _action;

            public GridCommand(Action action)
            {
                _action = action;
            }

            public event EventHandler CanExecuteChanged
            {
                add { }
                remove { }
            }

            public bool CanExecute(object parameter) => true;

            public void Execute(object parameter) => _action();
        }
    }

    /// <summary>The container of one row of the grid; Item is the row's item.</summary>
    public class GridViewRow : DataGridRow
    {
    }

    /// <summary>Base of RadGridView (see the file header).</summary>
    public class GridViewDataControl : ItemsControl
    {
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(object), typeof(GridViewDataControl),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedItemChanged));

        public static readonly DependencyProperty IsReadOnlyProperty = Register("IsReadOnly", typeof(bool), false);
        public static readonly DependencyProperty AutoGenerateColumnsProperty = Register("AutoGenerateColumns", typeof(bool), true);
        public static readonly DependencyProperty ShowGroupPanelProperty = Register("ShowGroupPanel", typeof(bool), true);
        public static readonly DependencyProperty ShowColumnFootersProperty = Register("ShowColumnFooters", typeof(bool), false);
        public static readonly DependencyProperty RowIndicatorVisibilityProperty = Register("RowIndicatorVisibility", typeof(Visibility), Visibility.Visible);
        public static readonly DependencyProperty SelectionModeProperty = Register("SelectionMode", typeof(SelectionMode), SelectionMode.Single);

        private readonly InnerGrid _grid;
        private readonly Grid _footer;
        private readonly DockPanel _root;
        private bool _syncingSelection;
        private bool _refreshPending;
        private bool _dataChanged;
        private bool _rebuildingColumns;
        private string _autoColumnsSignature;

        public GridViewDataControl()
        {
            Columns = new GridViewColumnCollection(this);
            SelectedItems = new ObservableCollection<object>();
            FilterDescriptors = new ObservableCollection<IFilterDescriptor>();
            FilterDescriptors.CollectionChanged += (s, e) => ApplyFilter();
            SortDescriptors = new ObservableCollection<SortDescriptor>();
            SortDescriptors.CollectionChanged += (s, e) => ApplySort();
            KeyboardCommandProvider = new DefaultKeyboardCommandProvider(this);

            _grid = new InnerGrid(this)
            {
                AutoGenerateColumns = false,
                CanUserAddRows = false,
                CanUserDeleteRows = false,
                CanUserReorderColumns = false,
                SelectionUnit = DataGridSelectionUnit.FullRow,
                AlternatingRowBackground = new SolidColorBrush(Color.FromRgb(0xF0, 0xF0, 0xF0))
            };
            _grid.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(OnInnerSelectionChanged));
            _footer = new Grid { Visibility = Visibility.Collapsed };
            DockPanel.SetDock(_footer, Dock.Bottom);
            _root = new DockPanel();
            _root.Children.Add(_footer);
            _root.Children.Add(_grid);

            // The DataGrid is this control's only visual child (no template).
            Template = null;
            AddVisualChild(_root);
            PushSettings();
        }

        public event EventHandler DataLoaded;

        public event EventHandler<GridViewDistinctValuesLoadingEventArgs> DistinctValuesLoading;

        public event EventHandler<GridViewElementExportingEventArgs> ElementExporting;

        public event EventHandler<SelectionChangeEventArgs> SelectionChanged;

        public GridViewColumnCollection Columns { get; }

        /// <summary>The selected items, in selection order.</summary>
        public ObservableCollection<object> SelectedItems { get; }

        /// <summary>Conditions every shown item must meet.</summary>
        public ObservableCollection<IFilterDescriptor> FilterDescriptors { get; }

        /// <summary>Sort order of the items, first descriptor first.</summary>
        public ObservableCollection<SortDescriptor> SortDescriptors { get; }

        /// <summary>Gives the commands run for Up, Down, Enter, Home and End; null leaves those keys to the DataGrid.</summary>
        public IKeyboardCommandProvider KeyboardCommandProvider { get; set; }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public bool IsReadOnly
        {
            get => (bool)GetValue(IsReadOnlyProperty);
            set => SetValue(IsReadOnlyProperty, value);
        }

        public bool AutoGenerateColumns
        {
            get => (bool)GetValue(AutoGenerateColumnsProperty);
            set => SetValue(AutoGenerateColumnsProperty, value);
        }

        public bool ShowGroupPanel
        {
            get => (bool)GetValue(ShowGroupPanelProperty);
            set => SetValue(ShowGroupPanelProperty, value);
        }

        public bool ShowColumnFooters
        {
            get => (bool)GetValue(ShowColumnFootersProperty);
            set => SetValue(ShowColumnFootersProperty, value);
        }

        public Visibility RowIndicatorVisibility
        {
            get => (Visibility)GetValue(RowIndicatorVisibilityProperty);
            set => SetValue(RowIndicatorVisibilityProperty, value);
        }

        public SelectionMode SelectionMode
        {
            get => (SelectionMode)GetValue(SelectionModeProperty);
            set => SetValue(SelectionModeProperty, value);
        }

        /// <summary>Scrolls the item's row into view.</summary>
        public void ScrollIntoView(object item)
        {
            if (item != null)
                _grid.ScrollIntoView(item);
        }

        public void ScrollIntoViewAsync(object item, GridViewColumn column, Action<FrameworkElement> scrollFinishedCallback)
        {
            ScrollIntoViewAsync(item, column, scrollFinishedCallback, null);
        }

        /// <summary>
        /// Scrolls the item's row (and the column, if given) into view, then, once laid out, calls
        /// scrollFinishedCallback with the row, or scrollFailedCallback when there is no such row.
        /// </summary>
        public void ScrollIntoViewAsync(object item, GridViewColumn column, Action<FrameworkElement> scrollFinishedCallback, Action scrollFailedCallback)
        {
            if (item != null)
            {
                if (column != null && _grid.Columns.Contains(column.InnerColumn))
                    _grid.ScrollIntoView(item, column.InnerColumn);
                else
                    _grid.ScrollIntoView(item);
            }
            Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
            {
                if (item != null && _grid.ItemContainerGenerator.ContainerFromItem(item) is FrameworkElement row)
                    scrollFinishedCallback?.Invoke(row);
                else
                    scrollFailedCallback?.Invoke();
            }));
        }

        /// <summary>Applies sorting and filtering again and raises DataLoaded.</summary>
        public void Rebind()
        {
            Items.Refresh();
            ScheduleDataRefresh(true);
        }

        /// <summary>
        /// The distinct values of the column over the grid's data, counting only items that pass the
        /// filters of the other columns; at most maxLoadedItems values (all when not positive).
        /// </summary>
        public IEnumerable GetDistinctValues(GridViewColumn column, bool forceReload, int maxLoadedItems)
        {
            var values = new List<object>();
            if (!(column is GridViewBoundColumnBase bound))
                return values;
            var seen = new HashSet<object>();
            foreach (object item in ItemsSource ?? Items)
            {
                if (!PassesFilters(item, bound))
                    continue;
                object value = bound.ValueFor(item);
                if (seen.Add(value))
                {
                    values.Add(value);
                    if (maxLoadedItems > 0 && values.Count >= maxLoadedItems)
                        break;
                }
            }
            return values;
        }

        // ----- hosting the DataGrid -----

        protected override int VisualChildrenCount => 1;

        protected override Visual GetVisualChild(int index)
        {
            if (index != 0)
                throw new ArgumentOutOfRangeException(nameof(index));
            return _root;
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            if (ReferenceEquals(e.NewFocus, this))
            {
                if (SelectedItem != null && _grid.ItemContainerGenerator.ContainerFromItem(SelectedItem) is GridViewRow row)
                    row.Focus();
                else
                    _grid.Focus();
            }
        }

        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            _grid.ItemsSource = newValue;
            ApplySort();
            ApplyFilter();
            AutoGenerateIfNeeded();
            ScheduleDataRefresh(true);
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            AutoGenerateIfNeeded();
            ScheduleDataRefresh(true);
        }

        /// <summary>Chooses each row's style (handed to the DataGrid that shows the rows).</summary>
        public StyleSelector RowStyleSelector
        {
            get { return _grid.RowStyleSelector; }
            set { _grid.RowStyleSelector = value; }
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == AlternationCountProperty)
                _grid.AlternationCount = AlternationCount;
        }

        // ----- settings, columns, footers -----

        private static DependencyProperty Register(string name, Type type, object defaultValue)
        {
            return DependencyProperty.Register(name, type, typeof(GridViewDataControl),
                new PropertyMetadata(defaultValue, (d, e) => ((GridViewDataControl)d).PushSettings()));
        }

        private void PushSettings()
        {
            _grid.IsReadOnly = IsReadOnly;
            _grid.SelectionMode = SelectionMode == SelectionMode.Single ? DataGridSelectionMode.Single : DataGridSelectionMode.Extended;
            _grid.HeadersVisibility = RowIndicatorVisibility == Visibility.Visible ? DataGridHeadersVisibility.All : DataGridHeadersVisibility.Column;
            AutoGenerateIfNeeded();
            ScheduleDataRefresh();
        }

        internal void OnColumnsChanged()
        {
            if (_rebuildingColumns)
                return;
            _rebuildingColumns = true;
            try
            {
                // Declared columns replace generated ones.
                if (Columns.Any(c => !c.IsAutoGenerated))
                    RemoveAutoGeneratedColumns();
                _grid.Columns.Clear();
                foreach (GridViewColumn column in Columns)
                {
                    column.Owner = this;
                    _grid.Columns.Add(column.InnerColumn);
                }
            }
            finally
            {
                _rebuildingColumns = false;
            }
            ScheduleDataRefresh();
        }

        /// <summary>Adds a column per property of the items, when AutoGenerateColumns is on and no column was declared.</summary>
        private void AutoGenerateIfNeeded()
        {
            if (!AutoGenerateColumns || Columns.Any(c => !c.IsAutoGenerated))
            {
                RemoveAutoGeneratedColumns();
                return;
            }
            PropertyDescriptorCollection properties = PropertiesOfItems();
            if (properties == null)
                return;
            List<PropertyDescriptor> shown = properties.Cast<PropertyDescriptor>().Where(p => p.IsBrowsable).ToList();
            string signature = string.Join("|", shown.Select(p => p.Name));
            if (signature == _autoColumnsSignature)
                return;
            RemoveAutoGeneratedColumns();
            _autoColumnsSignature = signature;
            foreach (PropertyDescriptor property in shown)
            {
                Columns.Add(new GridViewDataColumn
                {
                    Header = property.DisplayName,
                    DataMemberBinding = new Binding(property.Name),
                    IsAutoGenerated = true
                });
            }
        }

        private void RemoveAutoGeneratedColumns()
        {
            _autoColumnsSignature = null;
            foreach (GridViewColumn column in Columns.Where(c => c.IsAutoGenerated).ToList())
                Columns.Remove(column);
        }

        private PropertyDescriptorCollection PropertiesOfItems()
        {
            if (ItemsSource is ITypedList typed)
                return typed.GetItemProperties(null);
            foreach (object item in Items)
                if (item != null)
                    return TypeDescriptor.GetProperties(item);
            Type listType = ItemsSource?.GetType().GetInterfaces()
                .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            return listType == null ? null : TypeDescriptor.GetProperties(listType.GetGenericArguments()[0]);
        }

        /// <summary>
        /// Refreshes the footers once the current changes are done, and then raises DataLoaded when
        /// the data changed.
        /// </summary>
        internal void ScheduleDataRefresh(bool dataChanged = false)
        {
            _dataChanged |= dataChanged;
            if (_refreshPending)
                return;
            _refreshPending = true;
            Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
            {
                _refreshPending = false;
                RefreshFooters();
                if (_dataChanged)
                {
                    _dataChanged = false;
                    DataLoaded?.Invoke(this, EventArgs.Empty);
                }
            }));
        }

        private void RefreshFooters()
        {
            _footer.Children.Clear();
            _footer.ColumnDefinitions.Clear();
            _footer.Visibility = ShowColumnFooters ? Visibility.Visible : Visibility.Collapsed;
            if (!ShowColumnFooters)
                return;

            var rowHeader = new ColumnDefinition();
            rowHeader.SetBinding(ColumnDefinition.WidthProperty, new Binding("RowHeaderActualWidth") { Source = _grid, Converter = PixelWidth.Instance });
            _footer.ColumnDefinitions.Add(rowHeader);

            foreach (GridViewColumn column in Columns.OrderBy(c => c.DisplayIndex))
            {
                var definition = new ColumnDefinition();
                definition.SetBinding(ColumnDefinition.WidthProperty, new Binding("ActualWidth") { Source = column.InnerColumn, Converter = PixelWidth.Instance });
                _footer.ColumnDefinitions.Add(definition);

                var cell = new ContentPresenter
                {
                    Content = column.Footer ?? AggregateText(column),
                    Margin = new Thickness(4, 2, 4, 2),
                    HorizontalAlignment = column.FooterTextAlignment == TextAlignment.Right ? HorizontalAlignment.Right
                        : column.FooterTextAlignment == TextAlignment.Center ? HorizontalAlignment.Center : HorizontalAlignment.Left
                };
                Grid.SetColumn(cell, _footer.ColumnDefinitions.Count - 1);
                _footer.Children.Add(cell);
            }
        }

        private string AggregateText(GridViewColumn column)
        {
            if (column.AggregateFunctions.Count == 0 || !(column is GridViewBoundColumnBase bound))
                return null;
            List<object> values = Items.Cast<object>().Select(bound.ValueFor).ToList();
            return string.Join("  ", column.AggregateFunctions.Select(f => f.Describe(values)));
        }

        private sealed class PixelWidth : IValueConverter
        {
            public static readonly PixelWidth Instance = new PixelWidth();

            public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
                new GridLength(value is double width && !double.IsNaN(width) ? width : 0);

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
                throw new NotSupportedException();
        }

        // ----- sorting and filtering -----

        private void ApplySort()
        {
            if (!Items.CanSort)
                return;
            using (Items.DeferRefresh())
            {
                Items.SortDescriptions.Clear();
                foreach (SortDescriptor descriptor in SortDescriptors)
                    if (!string.IsNullOrEmpty(descriptor.Member))
                        Items.SortDescriptions.Add(new SortDescription(descriptor.Member, descriptor.SortDirection));
            }
        }

        private void ApplyFilter()
        {
            if (!Items.CanFilter)
                return;
            Items.Filter = FilterDescriptors.Count == 0 ? null : (Predicate<object>)(item => PassesFilters(item, null));
            ScheduleDataRefresh(true);
        }

        /// <summary>True when the item meets every filter, leaving out the column filter of the given column.</summary>
        private bool PassesFilters(object item, GridViewBoundColumnBase except)
        {
            foreach (IFilterDescriptor filter in FilterDescriptors)
            {
                if (except != null && filter is ColumnValueFilter columnFilter && columnFilter.Column == except)
                    continue;
                if (!filter.SatisfiesFilter(item))
                    return false;
            }
            return true;
        }

        /// <summary>The values offered by the column's filter drop-down (DistinctValuesLoading may replace them).</summary>
        internal IEnumerable LoadDistinctValues(GridViewBoundColumnBase column)
        {
            var args = new GridViewDistinctValuesLoadingEventArgs(column, GetDistinctValues(column, false, 1000));
            DistinctValuesLoading?.Invoke(this, args);
            return args.ItemsSource ?? new object[0];
        }

        /// <summary>The values the column is filtered to (empty when it is not filtered).</summary>
        internal ICollection<object> ColumnFilterValues(GridViewBoundColumnBase column)
        {
            ColumnValueFilter filter = FilterDescriptors.OfType<ColumnValueFilter>().FirstOrDefault(f => f.Column == column);
            return filter == null ? (ICollection<object>)new object[0] : filter.Values;
        }

        /// <summary>Shows only items whose value in the column is one of the values; null or empty removes the column's filter.</summary>
        internal void SetColumnFilter(GridViewBoundColumnBase column, IEnumerable<object> values)
        {
            foreach (ColumnValueFilter old in FilterDescriptors.OfType<ColumnValueFilter>().Where(f => f.Column == column).ToList())
                FilterDescriptors.Remove(old);
            var set = values == null ? null : new HashSet<object>(values);
            if (set != null && set.Count > 0)
                FilterDescriptors.Add(new ColumnValueFilter(column, set));
        }

        private sealed class ColumnValueFilter : IFilterDescriptor
        {
            public ColumnValueFilter(GridViewBoundColumnBase column, HashSet<object> values)
            {
                Column = column;
                Values = values;
            }

            public GridViewBoundColumnBase Column { get; }

            public HashSet<object> Values { get; }

            public bool SatisfiesFilter(object item) => Values.Contains(Column.ValueFor(item));
        }

        // ----- selection and keys -----

        private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = (GridViewDataControl)d;
            if (!grid._syncingSelection)
                grid._grid.SelectedItem = e.NewValue;
        }

        private void OnInnerSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!ReferenceEquals(e.OriginalSource, _grid))
                return;
            e.Handled = true;

            _syncingSelection = true;
            try
            {
                SelectedItems.Clear();
                foreach (object item in _grid.SelectedItems)
                    SelectedItems.Add(item);
                SelectedItem = _grid.SelectedItem;
            }
            finally
            {
                _syncingSelection = false;
            }
            SelectionChanged?.Invoke(this, new SelectionChangeEventArgs(e.AddedItems, e.RemovedItems));
        }

        /// <summary>Selects the row delta rows away from the selected one (int.MinValue: first, int.MaxValue: last).</summary>
        internal void MoveSelection(int delta)
        {
            int count = Items.Count;
            if (count == 0)
                return;
            int current = SelectedItem == null ? -1 : Items.IndexOf(SelectedItem);
            long target = delta == int.MinValue ? 0 : delta == int.MaxValue ? count - 1 : (long)current + delta;
            int index = (int)Math.Max(0, Math.Min(count - 1, target));
            object item = Items[index];
            SelectedItem = item;
            _grid.ScrollIntoView(item);
            Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
            {
                if (_grid.ItemContainerGenerator.ContainerFromItem(item) is GridViewRow row && IsKeyboardFocusWithin)
                    row.Focus();
            }));
        }

        /// <summary>Runs the keyboard command provider's commands for the key; false when it does not handle the key.</summary>
        private bool RunKeyCommands(Key key)
        {
            if (KeyboardCommandProvider == null || Keyboard.Modifiers != ModifierKeys.None)
                return false;
            if (key != Key.Up && key != Key.Down && key != Key.Enter && key != Key.Home && key != Key.End)
                return false;
            foreach (ICommand command in KeyboardCommandProvider.ProvideCommandsForKey(key).ToList())
                if (command.CanExecute(null))
                    command.Execute(null);
            return true;
        }

        /// <summary>The DataGrid that shows the rows: GridViewRow containers, keys through the provider.</summary>
        private sealed class InnerGrid : DataGrid
        {
            private readonly GridViewDataControl _owner;

            public InnerGrid(GridViewDataControl owner)
            {
                _owner = owner;
            }

            protected override DependencyObject GetContainerForItemOverride() => new GridViewRow();

            protected override bool IsItemItsOwnContainerOverride(object item) => item is GridViewRow;

            protected override void OnKeyDown(KeyEventArgs e)
            {
                if (_owner.RunKeyCommands(e.Key))
                    e.Handled = true;
                else
                    base.OnKeyDown(e);
            }
        }
    }
}
