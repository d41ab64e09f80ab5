/*
 * Shows the clinic report grid and loads its rows from the view model one page at a time. The
 * constructor builds the view model and makes it the DataContext, the Initialized handler asks for
 * the first page, and reaching the bottom of the grid asks for the next page. Search and Clear
 * empty the view model's page key (LastSub) and set its search string before reloading, so the
 * view model clears its rows and starts again. Two flags record whether a search just ran and
 * whether the end-of-records message has been shown. Export sends the grid's rows to Excel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Controls;
using ClinSchd.Infrastructure.Interfaces;
using System.Collections.Generic;
using Telerik.Windows.Controls;
using MessageBox = System.Windows.Forms.MessageBox;
using Telerik.Windows.Controls.GridView;

namespace ClinSchd.Modules.Reports.Reports
{
    /// <summary>
    /// Interaction logic for ClinicReportView.xaml
    /// </summary>
    public partial class ClinicReportView : UserControl
    {
        /// <summary>
        /// Set by a search. It is cleared by Clear and by the next load that scrolling starts.
        /// While it is set, reaching the bottom with no next page key reloads the first page
        /// instead of showing the end message.
        /// </summary>
        private bool _isClinicSearch = false;
        /// <summary>
        /// Set once the "All records have been displayed." message has been shown, so it appears
        /// only once. It is reset by the constructor and by a search with empty text, but not by
        /// Clear.
        /// </summary>
        private bool _allRecordsDisplayed = false;
        public ClinicReportViewModel ViewModel { get; }

        public ClinicReportView(IDataAccessService dataAccessService)
        {
            // The view model is created before InitializeComponent, so DataContext and the
            // handlers that use ViewModel have it while the markup loads. The view model keeps
            // this view so it can reach the busy indicator and the search box.
            ViewModel = new ClinicReportViewModel(dataAccessService, this);
            this.DataContext = ViewModel;

            InitializeComponent();

            _allRecordsDisplayed = false;
        }

        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

        private void CloseWindow()
        {
            Window parentWindow = Window.GetWindow(this);
            if (parentWindow != null)
                parentWindow.Close();
        }

        /// <summary>
        /// Unloading the control also closes its host window, so the window does not outlive the
        /// report.
        /// </summary>
        private void ClinicReportView_Unloaded(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

        private void ExportClinicReport_Click(object sender, RoutedEventArgs e)
        {
            // clinic report export items
            var grid = ClinicReportGrid;
            // Rows are copied from the grid's items, not from the view model's collection.
            IList<ClinicRecord> items = new List<ClinicRecord>();
            foreach (var item in grid.Items)
            {
                var record = item as ClinicRecord;
                items.Add(record);
            }
            foreach (var dataRow in items)
            {
                // 32767 is the most characters an Excel cell holds. A longer list is cut to 32763
                // characters, and adding "..." gives 32766, which fits.
                dataRow.AdditionalProvs = (dataRow.AdditionalProvs.Length > 32767)
                    ? dataRow.AdditionalProvs.Substring(0, 32763) + "..."
                    : dataRow.AdditionalProvs;
            }
            ExportReportToExcel.ExportReport("Clinic Report", items, false);
        }

        private void ClinicReport_DistinctValuesLoading(object sender, GridViewDistinctValuesLoadingEventArgs e)
        {
            e.ItemsSource = ((RadGridView)sender).GetDistinctValues(e.Column, forceReload: true, maxLoadedItems: 700); // maxLoadedItems is used to stop generating of distinct values when the number of Items is too big
        }

        private void SearchClinic_Click(object sender, RoutedEventArgs e)
        {
            // Text shorter than the minimum is rejected before anything changes, so LastSub,
            // SearchStr and the rows stay as they were.
            if (TxtClinicSearch.Text.Length < Keys.ClinicResourceSearchCharMin)
            {
                MessageBox.Show($"Please provide at least {Keys.ClinicResourceSearchCharMin} characters to search for Clinics.");
                return;
            }
            if (ViewModel != null)
            {
                // The empty branch can be reached only when the minimum is zero. It lets the
                // end-of-records message show again.
                if(string.IsNullOrEmpty(TxtClinicSearch.Text)) _allRecordsDisplayed = false;
                else _isClinicSearch = true;
                ViewModel.SearchStr = TxtClinicSearch.Text;
                // Emptying LastSub makes GetClinicData clear the rows and fetch the first page for
                // the new search string.
                ViewModel.LastSub = string.Empty;
                ViewModel.GetClinicData("Searching");
                TxtClinicSearch.Focus();
                Keyboard.Focus(TxtClinicSearch);
            }
        }

        private void ClinicReport_ScrollChanged(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is ScrollViewer scroll)
            {
                // Load more records if the user scrolls to the bottom and we also haven't yet loaded everything.
                if (scroll.VerticalOffset == scroll.ScrollableHeight)
                {
                    if (ViewModel != null)
                    {
                        // There is nothing more to fetch when there is no next page key and either
                        // the end was already announced or the grid holds no more than one page.
                        // For example, 40 rows with PageSize 100 end quietly here.
                        if (string.IsNullOrEmpty(ViewModel.LastSub) &&
                            (_allRecordsDisplayed || ((RadGridView) sender).Items.Count <= ViewModel.PageSize))
                        {
                            Mouse.OverrideCursor = null;
                            return;
                        }
                        // With no next key after browsing, the end message is shown. After a
                        // search, control falls through and reloads the first page of that search.
                        if (string.IsNullOrEmpty(ViewModel.LastSub))
                        {
                            if (!_isClinicSearch)
                            {
                                MessageBox.Show("All records have been displayed.");
                                _allRecordsDisplayed = true;
                                Mouse.OverrideCursor = null;
                                return;
                            }
                        }
                        // The search flag applies only to the first time the bottom is reached
                        // after a search.
                        _isClinicSearch = false;
                        // With LastSub set, this appends the next page after the current rows.
                        ViewModel.GetClinicData("Loading");
                    }
                }

            }
            // The wait cursor is cleared on every scroll event, including those that do not reach
            // the bottom.
            Mouse.OverrideCursor = null;
        }

        private void Clear_Click(object sender, RoutedEventArgs e)
        {
            // Emptying both strings returns the report to unfiltered browsing from the first page.
            TxtClinicSearch.Text = string.Empty;
            ViewModel.SearchStr = string.Empty;
            ViewModel.LastSub = string.Empty;
            _isClinicSearch = false;
            ViewModel.GetClinicData("Loading");
        }

        private void ClinicReportView_Loaded(object sender, RoutedEventArgs e)
        {
            Keys.SetRenderingMode(this);
            // Loaded is raised after Initialized, so the search box ends up with the focus that
            // Initialized gave to the Exit button.
            TxtClinicSearch.Focus();
            Keyboard.Focus(TxtClinicSearch);
        }

        private void UserControl_Initialized(object sender, EventArgs e)
        {
            // The first page is requested as soon as the control is initialized, before it is
            // shown.
            ViewModel.GetClinicData("Loading");
            Btn_Exit.Focus();
            Keyboard.Focus(Btn_Exit);
        }

        private void UserControl_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Only Alt combinations act as shortcuts. While Alt is held, WPF reports Key.System
            // and puts the real key in SystemKey.
            if (Keyboard.Modifiers != ModifierKeys.Alt)
                return;
            var key = e.Key == Key.System ? e.SystemKey : e.Key;

            switch (key)
            {
                case Key.A:
                    Keyboard.Focus(TxtClinicSearch);
                    break;
                case Key.S:
                    Keyboard.Focus(BtnClinicSearch);
                    break;
                case Key.C:
                    Keyboard.Focus(BtnClearReport);
                    break;
                case Key.E:
                    Keyboard.Focus(BtnExportClinicReport);
                    break;
                case Key.X:
                    Keyboard.Focus(Btn_Exit);
                    break;
                // Alt+G selects the first row, scrolls it into view and moves focus to the grid,
                // as DataLoaded does.
                case Key.G:
                    if (ClinicReportGrid.Items.Count > 0)
                    {
                        ClinicReportGrid.SelectedItem = ClinicReportGrid.Items[0];
                        ClinicReportGrid.ScrollIntoView(ClinicReportGrid.SelectedItem);
                        ClinicReportGrid.Focus();
                    }
                    break;
                // B, D and F are accepted but do nothing.
                case Key.B:
                    break;
                case Key.D:
                    break;
                case Key.F:
                    break;
                default:
                    break;
            }
        }

        private void ClinicReportGrid_DataLoaded(object sender, EventArgs e)
        {
            // Each time the grid raises DataLoaded, the selection returns to the first row and the
            // grid takes focus.
            if (ClinicReportGrid.Items.Count > 0)
            {
                ClinicReportGrid.SelectedItem = ClinicReportGrid.Items[0];
                ClinicReportGrid.ScrollIntoView(ClinicReportGrid.SelectedItem);
                ClinicReportGrid.Focus();
            }
        }
    }
}
