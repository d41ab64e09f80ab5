// Stand-in for WPF.JoshSmith.ServiceProviders.UI.ListViewDragDropManager<T>. The project's own code,
// written from the callers: `new ListViewDragDropManager<T>(listView)` must let the user reorder the
// rows of the ListView by dragging them with the left mouse button. The rows are the items of an
// ObservableCollection<T> given as the ListView's ItemsSource; a drop moves the dragged item to the
// row it is dropped on (or to the end when dropped below the last row).
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WPF.JoshSmith.ServiceProviders.UI
{
    /// <summary>
    /// Reorders a ListView's items by drag and drop. The manager hooks the ListView's mouse and
    /// drag events, so the ListView keeps it alive; the caller need not hold a reference.
    /// </summary>
    public class ListViewDragDropManager<T> where T : class
    {
        private readonly ListView _listView;
        private Point _pressPoint;
        private int _pressIndex = -1;
        private bool _dragging;

        public ListViewDragDropManager(ListView listView)
        {
            _listView = listView ?? throw new ArgumentNullException(nameof(listView));
            _listView.AllowDrop = true;
            _listView.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
            _listView.PreviewMouseMove += OnPreviewMouseMove;
            _listView.DragOver += OnDragOver;
            _listView.Drop += OnDrop;
        }

        private ObservableCollection<T> Items => _listView.ItemsSource as ObservableCollection<T>;

        /// <summary>Index of the row that holds the element, or -1 when the element is not in a row.</summary>
        private int RowIndexOf(object element)
        {
            if (!(element is DependencyObject d))
                return -1;
            if (!(ItemsControl.ContainerFromElement(_listView, d) is ListViewItem row))
                return -1;
            return _listView.ItemContainerGenerator.IndexFromContainer(row);
        }

        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _pressPoint = e.GetPosition(_listView);
            _pressIndex = RowIndexOf(e.OriginalSource);
        }

        private void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (_dragging || _pressIndex < 0 || e.LeftButton != MouseButtonState.Pressed)
                return;

            Vector moved = e.GetPosition(_listView) - _pressPoint;
            if (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance &&
                Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance)
                return;

            ObservableCollection<T> items = Items;
            if (items == null || _pressIndex >= items.Count)
                return;

            T item = items[_pressIndex];
            _pressIndex = -1;
            _dragging = true;
            try
            {
                _listView.SelectedItem = item;
                DragDrop.DoDragDrop(_listView, new DataObject(typeof(T), item), DragDropEffects.Move);
            }
            finally
            {
                _dragging = false;
            }
        }

        private void OnDragOver(object sender, DragEventArgs e)
        {
            e.Effects = _dragging && e.Data.GetDataPresent(typeof(T)) ? DragDropEffects.Move : DragDropEffects.None;
            e.Handled = true;
        }

        private void OnDrop(object sender, DragEventArgs e)
        {
            ObservableCollection<T> items = Items;
            if (!_dragging || items == null || !(e.Data.GetData(typeof(T)) is T item))
                return;

            int from = items.IndexOf(item);
            if (from < 0)
                return;

            int to = RowIndexOf(e.OriginalSource);
            if (to < 0 || to >= items.Count)
                to = items.Count - 1;

            if (to != from)
                items.Move(from, to);

            _listView.SelectedItem = item;
            e.Effects = DragDropEffects.Move;
            e.Handled = true;
        }
    }
}
