// Stand-in for Telerik's RadDataPager. The project's own code, written from the callers: the pager
// takes a Source collection and exposes the items of the current page as PagedSource (a grid binds
// its ItemsSource to it); PageSize items make a page (0, the default: everything is one page).
// Moving to a page (its buttons, or setting PageIndex) raises PageIndexChanging, which a handler can
// cancel and which may load more data, then PageIndexChanged. "Next" is offered on the last page
// too, so a handler can load the next batch; the page index never goes past the last page.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class RadDataPager : ContentControl
    {
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register("Source", typeof(IEnumerable), typeof(RadDataPager),
                new PropertyMetadata(null, OnSourceChanged));

        public static readonly DependencyProperty PageSizeProperty =
            DependencyProperty.Register("PageSize", typeof(int), typeof(RadDataPager),
                new PropertyMetadata(0, (d, e) => ((RadDataPager)d).Rebuild()));

        public static readonly DependencyProperty PageIndexProperty =
            DependencyProperty.Register("PageIndex", typeof(int), typeof(RadDataPager),
                new PropertyMetadata(0, OnPageIndexChanged));

        private static readonly DependencyPropertyKey PageCountKey =
            DependencyProperty.RegisterReadOnly("PageCount", typeof(int), typeof(RadDataPager), new PropertyMetadata(0));

        public static readonly DependencyProperty PageCountProperty = PageCountKey.DependencyProperty;

        private static readonly DependencyPropertyKey PagedSourceKey =
            DependencyProperty.RegisterReadOnly("PagedSource", typeof(IEnumerable), typeof(RadDataPager), new PropertyMetadata(null));

        public static readonly DependencyProperty PagedSourceProperty = PagedSourceKey.DependencyProperty;

        private readonly ObservableCollection<object> _page = new ObservableCollection<object>();
        private readonly TextBlock _position = new TextBlock { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(6, 0, 6, 0) };

        public RadDataPager()
        {
            SetValue(PagedSourceKey, _page);

            var bar = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(2) };
            bar.Children.Add(NavButton("|\u25C0", () => 0));
            bar.Children.Add(NavButton("\u25C0", () => PageIndex - 1));
            bar.Children.Add(_position);
            bar.Children.Add(NavButton("\u25B6", () => PageIndex + 1));
            bar.Children.Add(NavButton("\u25B6|", () => Math.Max(PageCount - 1, 0)));
            Content = bar;
            Rebuild();
        }

        public event EventHandler<PageIndexChangingEventArgs> PageIndexChanging;

        public event EventHandler<PageIndexChangedEventArgs> PageIndexChanged;

        /// <summary>All items to page through.</summary>
        public IEnumerable Source
        {
            get => (IEnumerable)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public int PageSize
        {
            get => (int)GetValue(PageSizeProperty);
            set => SetValue(PageSizeProperty, value);
        }

        /// <summary>The current page (0-based); setting it moves to that page.</summary>
        public int PageIndex
        {
            get => (int)GetValue(PageIndexProperty);
            set => MoveToPage(value);
        }

        public int PageCount => (int)GetValue(PageCountProperty);

        /// <summary>The items of the current page.</summary>
        public IEnumerable PagedSource => (IEnumerable)GetValue(PagedSourceProperty);

        /// <summary>Moves to the page, raising PageIndexChanging (cancellable) first.</summary>
        public bool MoveToPage(int pageIndex)
        {
            if (pageIndex < 0 || pageIndex == PageIndex)
                return false;
            var changing = new PageIndexChangingEventArgs(PageIndex, pageIndex);
            PageIndexChanging?.Invoke(this, changing);
            if (changing.Cancel)
                return false;
            int target = Math.Min(pageIndex, Math.Max(PageCount - 1, 0));
            if (target == PageIndex)
                return false;
            SetValue(PageIndexProperty, target);
            return true;
        }

        private Button NavButton(string text, Func<int> page)
        {
            var button = new Button { Content = text, MinWidth = 28, Margin = new Thickness(1, 0, 1, 0) };
            button.Click += (s, e) => MoveToPage(page());
            return button;
        }

        private static void OnSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var pager = (RadDataPager)d;
            if (e.OldValue is INotifyCollectionChanged oldSource)
                oldSource.CollectionChanged -= pager.OnSourceCollectionChanged;
            if (e.NewValue is INotifyCollectionChanged newSource)
                newSource.CollectionChanged += pager.OnSourceCollectionChanged;
            pager.Rebuild();
        }

        private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Rebuild();

        private static void OnPageIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var pager = (RadDataPager)d;
            pager.Rebuild();
            pager.PageIndexChanged?.Invoke(pager, new PageIndexChangedEventArgs((int)e.OldValue, (int)e.NewValue));
        }

        /// <summary>Recounts the pages and refills PagedSource with the current page's items.</summary>
        private void Rebuild()
        {
            object[] all = Source == null ? new object[0] : Source.Cast<object>().ToArray();
            int size = PageSize;
            int count = all.Length == 0 ? 0 : size <= 0 ? 1 : (all.Length + size - 1) / size;
            SetValue(PageCountKey, count);

            int index = Math.Min(PageIndex, Math.Max(count - 1, 0));
            if (index != PageIndex)
            {
                SetValue(PageIndexProperty, index);
                return;
            }

            _page.Clear();
            foreach (object item in size <= 0 ? all : all.Skip(index * size).Take(size))
                _page.Add(item);
            _position.Text = count == 0 ? "Page 0 of 0" : "Page " + (index + 1) + " of " + count;
        }
    }
}
