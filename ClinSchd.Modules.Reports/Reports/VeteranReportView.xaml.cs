/*
 * Code-behind for the veteran report window. The constructor creates the view model, handing it
 * this view, and sets it as the DataContext before the XAML is built. The Initialized handler
 * starts the data load and puts focus on the exit button. Loaded then moves focus to the export
 * button. Export sends the view model's records to the Excel helper, and Exit or unloading closes
 * the window that hosts the control.
 */
using ClinSchd.Modules.Reports.Reports;
using Telerik.Windows.Controls;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls.GridView;
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Interfaces;
using System;
using ClinSchd.Infrastructure.Models;

namespace ClinSchd.Modules.Reports.Reports
{
    public partial class VeteranReportView : UserControl
    {
        public VeteranReportView(IDataAccessService dataAccessService)
        {
            ViewModel = new VeteranReportViewModel(dataAccessService, this);
            // Set before InitializeComponent, so bindings created from the XAML already find the
            // view model.
            this.DataContext = ViewModel;
            InitializeComponent();
        }

        public VeteranReportViewModel ViewModel { get; }

        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            this.CloseWindow();
        }

        private void CloseWindow()
        {
            Window parentWindow = Window.GetWindow(this);
            // GetWindow gives null when the control is not hosted in a Window, and then nothing is
            // closed.
            if (!(parentWindow is null))
                parentWindow.Close();
        }

        private void VeteranReportView_Unloaded(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

        private void ExportVeteranReport_Click(object sender, RoutedEventArgs e)
        {
            RadGridView gridView = this.VeteranReportGrid;

            var exportData = ViewModel.ExportRecords();

            ExportReportToExcel.ExportReport("Veteran Report", exportData, false);
        }

        private void VeteranReport_DistinctValuesLoading(object sender, GridViewDistinctValuesLoadingEventArgs e)
        {
            var gridView = (RadGridView)sender;
            // Supplies the column filter's distinct values, at most 700 of them.
            e.ItemsSource = gridView.GetDistinctValues(e.Column, true, 700);
        }

        private void VeteranReport_ScrollChanged(object sender, RoutedEventArgs e)
        {
        }

        private void VeteranReportView_Loaded(object sender, RoutedEventArgs e)
        {
            Keys.SetRenderingMode(this);

            // Must set focus and no UI elements have focus
            BtnExportVeteranReport.Focus();
            Keyboard.Focus(BtnExportVeteranReport);
        }

        private void UserControl_Initialized(object sender, EventArgs e)
        {
            // The load starts on Initialized, which comes before Loaded.
            ViewModel.GetVeteranData("Loading");

            // Must set focus and no UI elements have focus
            Btn_Exit.Focus();
            Keyboard.Focus(Btn_Exit);
        }
        private void UserControl_PreviewKeyUp(object sender, KeyEventArgs e)
        {
        }
        private void VeteranReportGrid_DataLoaded(object sender, EventArgs e)
        {
            // If there is data in the view, select the first row.
            if (this.VeteranReportGrid.Items.Count > 0)
            {
                // Selecting, scrolling to and focusing the first row gives keyboard navigation a
                // starting row.
                this.VeteranReportGrid.SelectedItem = this.VeteranReportGrid.Items[0];
                this.VeteranReportGrid.ScrollIntoView(this.VeteranReportGrid.SelectedItem);
                this.VeteranReportGrid.Focus();
            }
        }
    }
}
