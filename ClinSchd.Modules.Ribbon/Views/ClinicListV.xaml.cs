/*
 * Code-behind for the clinic list dialog. It wires the injected ClinicListVM to the view and
 * manages keyboard behaviour: default buttons, Alt hotkeys, Tab jumps and Space toggling of clinic
 * selection.
 */
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Models;
using ClinSchd.Infrastructure.Interfaces;
using ClinSchd.Modules.Ribbon.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace ClinSchd.Modules.Ribbon.Views
{
    /// <summary>
    /// Interaction logic for ClinicListV.xaml
    /// </summary>
    public partial class ClinicListV : BaseDialogView
    {
        public ClinicListVM ViewModel { get; set; }

        
        public ClinicListV(IDataAccessService dataAccessService, ClinicListVM viewModel)
        {
            // The view model gets a reference back to this view, and it becomes the binding source
            // before InitializeComponent runs, so the XAML bindings find it when they are created.
            ViewModel = viewModel;
            ViewModel.View = this;
            DataContext = ViewModel;

            InitializeComponent();
        }

        private void CLinicListView_Loaded(object sender, RoutedEventArgs e)
        {
            // On load, the search box takes both logical and keyboard focus so the user can type
            // at once.
            this.SetRenderingMode();
            SearchTextBox.Focus();
            Keyboard.Focus(SearchTextBox);
        }

        private void SearchTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // While the search box has focus, Enter triggers Find instead of OK; losing focus
            // swaps the default button back to OK.
            BtnOk.IsDefault = false;
            BtnFind.IsDefault = true;
        }

        private void SearchTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            BtnOk.IsDefault = true;
            BtnFind.IsDefault = false;
        }

        /// <summary>
        /// Alt+O, Alt+C and Alt+F move keyboard focus to OK, Cancel and Find; any other key or
        /// modifier combination is ignored.
        /// </summary>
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
                    case Key.F:
                        Keyboard.Focus(BtnFind);
                        break;
                }
            }
        }

        private void UserControl_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // With Alt held, WPF reports Key.System and puts the actual letter in SystemKey, so
            // the real key is taken from there.
            var key = e.Key == Key.System ? e.SystemKey : e.Key;
            HotkeyHandler(key);
        }

        private void ClinicListGridView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab && Keyboard.Modifiers == ModifierKeys.None)
            {
                // Marking Tab as handled stops the grid from moving focus between its own cells
                // and sends focus straight to OK.
                e.Handled = true;
                Keyboard.Focus(BtnOk);
            }

            if (Keyboard.Modifiers == ModifierKeys.None && e.Key == Key.Space)
            {
                // Space flips IsSelected on the clinic entry that is the grid's selected item,
                // found by reference equality in the view model's list.
                foreach (ClinicServiceList cs in ViewModel.ClinicServices)
                {
                    if (this.ClinicListGridView.SelectedItem == cs)
                    {
                        cs.IsSelected = !cs.IsSelected;
                    }
                }
            }
        }

        private void ClinicListGridView_DataLoaded(object sender, EventArgs e)
        {
            // When data arrives, the first row is selected and scrolled into view; an empty grid
            // is left as it is.
            if (ClinicListGridView.HasItems)
            {
                ClinicListGridView.SelectedItem = ClinicListGridView.Items[0];
                ClinicListGridView.ScrollIntoView(ClinicListGridView.SelectedItem);
            }
        }

        private void radServices_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Tab from the services control moves into the clinic grid with its first row
            // selected, but only when the grid has rows.
            if (e.Key == Key.Tab && ClinicListGridView.HasItems)
            {
                e.Handled = true;
                ClinicListGridView.SelectedItem = ClinicListGridView.Items[0];
                ClinicListGridView.ScrollIntoView(ClinicListGridView.SelectedItem);
                ClinicListGridView.Focus();
            }
        }

        public void SetSearchTextFocus()
        {
            SearchTextBox.Focus();
            Keyboard.Focus(SearchTextBox);
        }
    }
}
