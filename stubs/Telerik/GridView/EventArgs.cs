// Stand-in for the argument types of RadGridView's and RadDataPager's events
// (SelectionChangeEventArgs, GridViewDistinctValuesLoadingEventArgs,
// GridViewElementExportingEventArgs, PageIndexChangingEventArgs, PageIndexChangedEventArgs). The
// project's own code, written from the callers.
using System;
using System.Collections;
using System.ComponentModel;

namespace Telerik.Windows.Controls
{
    /// <summary>Arguments of RadGridView.SelectionChanged: the items that became selected and unselected.</summary>
    public class SelectionChangeEventArgs : EventArgs
    {
        public SelectionChangeEventArgs(IList addedItems, IList removedItems)
        {
            AddedItems = addedItems;
            RemovedItems = removedItems;
        }

        public IList AddedItems { get; }

        public IList RemovedItems { get; }
    }

    /// <summary>
    /// Arguments of RadGridView.DistinctValuesLoading, raised when a column's filter list is filled;
    /// a handler may replace ItemsSource with the values to offer.
    /// </summary>
    public class GridViewDistinctValuesLoadingEventArgs : EventArgs
    {
        public GridViewDistinctValuesLoadingEventArgs(GridViewColumn column, IEnumerable itemsSource)
        {
            Column = column;
            ItemsSource = itemsSource;
        }

        public GridViewColumn Column { get; }

        public IEnumerable ItemsSource { get; set; }
    }

    /// <summary>Arguments of RadGridView.ElementExporting: the exported element's context and value.</summary>
    public class GridViewElementExportingEventArgs : EventArgs
    {
        public GridViewElementExportingEventArgs(object context, object value)
        {
            Context = context;
            Value = value;
        }

        public object Context { get; }

        public object Value { get; set; }
    }

    /// <summary>Arguments of RadDataPager.PageIndexChanging; setting Cancel keeps the current page.</summary>
    public class PageIndexChangingEventArgs : CancelEventArgs
    {
        public PageIndexChangingEventArgs(int oldPageIndex, int newPageIndex)
        {
            OldPageIndex = oldPageIndex;
            NewPageIndex = newPageIndex;
        }

        public int OldPageIndex { get; }

        public int NewPageIndex { get; }
    }

    /// <summary>Arguments of RadDataPager.PageIndexChanged.</summary>
    public class PageIndexChangedEventArgs : EventArgs
    {
        public PageIndexChangedEventArgs(int oldPageIndex, int newPageIndex)
        {
            OldPageIndex = oldPageIndex;
            NewPageIndex = newPageIndex;
        }

        public int OldPageIndex { get; }

        public int NewPageIndex { get; }
    }
}
