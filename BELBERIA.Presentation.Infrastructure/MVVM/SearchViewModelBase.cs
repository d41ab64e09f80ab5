using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace BELBERIA.Presentation.Infrastructure.MVVM
{
    /// <summary>
    /// A search window's view model: typing a search string of at least TriggerSearchLength
    /// characters filters the items, the last searched item is recalled when the window is first
    /// shown, and Enter picks the item when exactly one matches.
    /// </summary>
    public abstract class SearchViewModelBase<T> : ViewModelBase
    {
        private string _searchString = string.Empty;
        private List<T> _filteredItems = new List<T>();
        private T _selectedItem;

        protected SearchViewModelBase(Window window)
        {
            window.Loaded += (sender, e) => SearchLastItem();
            window.PreviewKeyDown += (sender, e) =>
            {
                if (e.Key == Key.Enter && FilteredItems?.Count == 1)
                    SelectOnlyFilteredItem(window);
            };
        }

        public string SearchString
        {
            get { return _searchString; }
            set
            {
                _searchString = value ?? string.Empty;
                OnPropertyChanged(nameof(SearchString));
                if (_searchString.Length >= TriggerSearchLength)
                    FilterItems();
            }
        }

        public List<T> FilteredItems
        {
            get { return _filteredItems; }
            set
            {
                _filteredItems = value;
                OnPropertyChanged(nameof(FilteredItems));
            }
        }

        public T SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                _selectedItem = value;
                OnPropertyChanged(nameof(SelectedItem));
            }
        }

        public abstract void SelectItemMethod(object selectItemWindow);

        protected abstract void FilterItems();

        protected abstract int TriggerSearchLength { get; }

        protected abstract void SearchLastItem();

        protected abstract void SelectOnlyFilteredItem(Window selectItemWindow);
    }
}
