/*
 * Hosts a checklist of request types in a grid, where the user ticks all or some of them and then
 * closes the hosting window with OK or Cancel. On load, each entry of the view model's
 * RequestSelectionList whose RequestName matches one in FilteredRequestTypes is pre-ticked, so the
 * caller must assign that list before the control loads. Keyboard handlers keep a fixed Tab cycle
 * of select-all checkbox, grid, OK button and back to the checkbox, and Alt+O or Alt+C moves focus
 * to a button.
 */
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Models;
using ClinSchd.Modules.Ribbon.ViewModels;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace ClinSchd.Modules.Ribbon.Views
{
    /// <summary>
    /// Interaction logic for RequestTypeListView.xaml
    /// </summary>
    public partial class RequestTypeListView : UserControl
    {
        /// <summary>
        /// Only RequestName is compared when pre-ticking rows, and the load handler enumerates this
        /// list, so it has to be non-null by then.
        /// </summary>
        public IList<RequestType> FilteredRequestTypes;

        public RequestTypeListViewModel ViewModel { get; set; }
        public RequestTypeListView()
        {
            InitializeComponent();
            ViewModel = new RequestTypeListViewModel();
            // The view model is created here, so bindings in the XAML resolve against this
            // instance.
            this.DataContext = ViewModel;
        }
        /// <summary>
        /// Both buttons only close the window, and the ticks stay in ViewModel.RequestSelectionList
        /// either way.
        /// </summary>
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }
        private void CloseWindow()
        {
            // GetWindow returns null when the control is not hosted in a window, and then nothing
            // is closed.
            Window window = Window.GetWindow(this);
            window?.Close();
        }

        private void ChkSelectUnselectAll_Click(object sender, RoutedEventArgs e)
        {
            if (ChkSelectUnselectAll.IsChecked == true)
            {
                foreach (var _selected in ViewModel.RequestSelectionList)
                    _selected.IsSelected = true;
            }
            else
            {
                foreach (var _selected in ViewModel.RequestSelectionList)
                    _selected.IsSelected = false;
            }
            // Raising the change for the whole list lets bound views refresh after the bulk
            // update.
            ViewModel.OnPropertyChanged("RequestSelectionList");
        }

        private void RequestTypeListView_Loaded(object sender, RoutedEventArgs e)
        {
            Keys.SetRenderingMode(this);
            #region Set Selected Request Types
            // Ticks are only added, never cleared, so rows already selected stay selected. The
            // nested scan means 10 rows against 3 filters costs up to 30 comparisons.
            foreach (var _request in ViewModel.RequestSelectionList)
            {
                foreach (var _filtered in FilteredRequestTypes)
                {
                    if (_filtered.RequestName == _request.RequestName)
                    {
                        _request.IsSelected = true;
                        break;
                    }
                }
            }
            ViewModel.OnPropertyChanged("RequestSelectionList");
            #endregion
            // Focus lands on the select-all checkbox, which starts the Tab cycle.
            SetTabIndices();
            ChkSelectUnselectAll.Focus();
            Keyboard.Focus(ChkSelectUnselectAll);
        }
        private void HotkeyHandler(Key k)
        {
            // The exact comparison ignores Alt combined with Ctrl or Shift, and the hotkeys only
            // move focus without clicking.
            if (Keyboard.Modifiers == (ModifierKeys.Alt)) //Alt+_
            {
                switch (k)
                {
                    case Key.O:
                        Keyboard.Focus(BtnOk);
                        break;
                    case Key.C:
                        Keyboard.Focus(BtnCancel);
                        break;
                }
            }
        }

        private void UserControl_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // While Alt is held, WPF reports Key.System and puts the real key in SystemKey, so
            // Alt+O arrives here as Key.O.
            Key _key = (e.Key == Key.System ? e.SystemKey : e.Key);
            HotkeyHandler(_key);
        }

        private void RadButton_KeyDown(object sender, KeyEventArgs e)
        {
            // A plain Tab from a button wired to this handler wraps focus back to the checkbox,
            // while Shift+Tab keeps the default behavior.
            if (e.Key == Key.Tab && Keyboard.Modifiers == ModifierKeys.None)
            {
                e.Handled = true;
                Keyboard.Focus(ChkSelectUnselectAll);
            }
        }
        private void SetTabIndices()
        {
            ChkSelectUnselectAll.TabIndex = 0;
            BtnOk.TabIndex = 20;
            BtnCancel.TabIndex = 30;
        }

        private void RequestTypeListViewGrid_DataLoaded(object sender, System.EventArgs e)
        {
            if (RequestTypeListViewGrid.HasItems)
            {
                // Preselecting the first row gives keyboard users a current row for Space or Enter
                // toggling.
                RequestTypeListViewGrid.SelectedItem = RequestTypeListViewGrid.Items[0];
                RequestTypeListViewGrid.ScrollIntoView(RequestTypeListViewGrid.SelectedItem);
            }
        }

        private void ChkSelectUnselectAll_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Tab, with or without Shift, is taken over only when the grid has rows. With an empty
            // grid, default focus movement applies.
            if(e.Key==Key.Tab && RequestTypeListViewGrid.HasItems)
            {
                e.Handled = true;
                RequestTypeListViewGrid.SelectedItem = RequestTypeListViewGrid.Items[0];
                RequestTypeListViewGrid.ScrollIntoView(RequestTypeListViewGrid.SelectedItem);
                RequestTypeListViewGrid.Focus();
            }
        }

        private void RequestTypeListViewGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Any Tab not held with Shift alone, Ctrl+Tab included, goes to OK, and Shift+Tab
            // returns to the checkbox.
            if (e.Key == Key.Tab && Keyboard.Modifiers != ModifierKeys.Shift)
            {
                e.Handled = true;
                Keyboard.Focus(BtnOk);
            }
            else if(Keyboard.Modifiers==ModifierKeys.Shift && e.Key==Key.Tab)
            {
                e.Handled = true;
                Keyboard.Focus(ChkSelectUnselectAll);
            }
            // Space or Enter flips IsSelected on the list entry that is the grid's current row,
            // matched by reference.
            if (RequestTypeListViewGrid.HasItems && (e.Key == Key.Space || e.Key == Key.Return))
            {
                foreach (RequestType _selected in ViewModel.RequestSelectionList)
                    if (_selected == RequestTypeListViewGrid.SelectedItem)
                        _selected.IsSelected = !_selected.IsSelected;
            }
        }
    }
}
