/*
 * Provides a WPF dialog for picking priority groups from a checkbox list bound to a view model
 * that the control creates itself. On load, each entry in the view model's list whose name matches
 * an entry in FilteredPriorityGroups is marked selected, so that field must be assigned before the
 * control loads. The select-all checkbox and Space/Enter on the grid change the IsSelected flags.
 * Keyboard handlers move Tab focus between the checkbox, the grid and the OK button, and Alt+O or
 * Alt+C focuses OK or Cancel. Both buttons just close the hosting window.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ClinSchd.Infrastructure.Models;
using ClinSchd.Modules.Ribbon.ViewModels;

namespace ClinSchd.Modules.Ribbon.Views
{
    /// <summary>Interaction logic for PriorityGroupListView.xaml</summary>
    public partial class PriorityGroupListView : UserControl
    {
        /// <summary>
        /// Must be non-null when Loaded fires, because the Loaded handler enumerates it.
        /// </summary>
        public IList<PriorityGroup> FilteredPriorityGroups;

        /// <summary>Gets / Sets the ViewModel</summary>
        public PriorityGroupListViewModel ViewModel { get; set; }

        /// <summary>constructor</summary>
        public PriorityGroupListView()
        {
            this.InitializeComponent();

            // Created before DataContext is assigned, so the bindings resolve against this
            // instance.
            ViewModel = new PriorityGroupListViewModel(); 

            // set the DataContext for this control
            this.DataContext = this.ViewModel;
        }

        /// <summary>Click event handler</summary>
        /// <param name="sender">Sending Object/Control</param>
        /// <param name="e">RoutedEventArgs</param>
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // Closing is the only action here, because the selections already live in the view
            // model's IsSelected flags.
            CloseWindow();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

        /// <summary>Closes the parent window</summary>
        private void CloseWindow()
        {
            Window parentWindow = Window.GetWindow(this);
            // GetWindow returns null when the control is not hosted in a window, and in that case
            // nothing happens.
            if (parentWindow != null)
            {
                parentWindow.Close();
            }
        }

        private void ChkSelectUnselectAll_Click(object sender, RoutedEventArgs e)
        {
            if (ChkSelectUnselectAll.IsChecked == true) { foreach (PriorityGroup pg in ViewModel.PriorityGroupSelectionList) { pg.IsSelected = true; } }
            else { foreach (PriorityGroup pg in ViewModel.PriorityGroupSelectionList) { pg.IsSelected = false; } }
            // Raised for the whole list so that the bound item checkboxes refresh.
            ViewModel.OnPropertyChanged("PriorityGroupSelectionList");
        }

        private void PriorityGroupListView_Loaded(object sender, RoutedEventArgs e)
        {
            Infrastructure.Keys.SetRenderingMode(this);

            // Matching is by PriorityGroupName. For example, if the filter holds only a group
            // named "A", only list entries named "A" become selected. Unmatched entries keep
            // whatever flag they already had and are never cleared.
            foreach (var PriorityGroupName in ViewModel.PriorityGroupSelectionList)
            {
                foreach (var PG in FilteredPriorityGroups)
                {
                    if (PG.PriorityGroupName == PriorityGroupName.PriorityGroupName)
                    {
                        PriorityGroupName.IsSelected = true;
                        break;
                    }
                }
            }
            ViewModel.OnPropertyChanged("PriorityGroupSelectionList");
        }

        private void HotkeyHandler(Key k)
        {
            if (Keyboard.Modifiers == ModifierKeys.Alt)
            {
                switch (k)
                {
                    case Key.O:
                        Keyboard.Focus(BtnOk);
                        break;
                    case Key.C:
                        Keyboard.Focus(BtnCancel);
                        break;
                    default:
                        break;
                }
            }
        }

        private void UserControl_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // While Alt is held, WPF reports Key.System and puts the real key in SystemKey, so it
            // is unwrapped here before the hotkey match.
            Key k = e.Key == Key.System ? e.SystemKey : e.Key;
            HotkeyHandler(k);
        }

        private void ChkSelectUnselectAll_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Tab moves into the grid, selecting and scrolling to the first row. When the grid is
            // empty, default Tab handling proceeds.
            if (e.Key == Key.Tab && PriorityListViewGrid.HasItems)
            {
                e.Handled = true;
                PriorityListViewGrid.SelectedItem = PriorityListViewGrid.Items[0];
                PriorityListViewGrid.ScrollIntoView(PriorityListViewGrid.SelectedItem);
                PriorityListViewGrid.Focus();
            }
        }

        private void PriorityListViewGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (PriorityListViewGrid.HasItems)
            {
                if (e.Key == Key.Space || e.Key == Key.Enter)
                {
                    // Only the entry that is the grid's current SelectedItem is toggled, compared
                    // by reference.
                    foreach (PriorityGroup PriorityGroup in ViewModel.PriorityGroupSelectionList)
                    {
                        if (PriorityGroup == PriorityListViewGrid.SelectedItem) { PriorityGroup.IsSelected = (!PriorityGroup.IsSelected); }
                    }
                }
            }

            // Tab and Shift+Tab are taken over here even when the grid is empty, which keeps focus
            // cycling among the checkbox, grid and OK button.
            if ((e.Key == Key.Tab) && (Keyboard.Modifiers == ModifierKeys.None))
            {
                e.Handled = true;
                Keyboard.Focus(BtnOk);
            }
            else if (e.Key == Key.Tab && Keyboard.Modifiers == ModifierKeys.Shift)
            {
                e.Handled = true;
                Keyboard.Focus(ChkSelectUnselectAll);
            }
        }

        private void RadButton_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // A plain Tab from this button sends focus back to the select-all checkbox, closing
            // the tab loop.
            if ((e.Key == Key.Tab) && (Keyboard.Modifiers == ModifierKeys.None)) Keyboard.Focus(ChkSelectUnselectAll);
        }
    }
}
