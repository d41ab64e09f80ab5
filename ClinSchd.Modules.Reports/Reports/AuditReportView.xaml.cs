/*
 * Defines the per-scheduler row type of an audit report and the code-behind of the WPF view that
 * shows it in a Telerik grid. The view creates its AuditReportViewModel, which loads the scheduler
 * choices on initialization and fills the grid when the view button is clicked. The view then
 * right-aligns columns, adds footer sums and a sort, and can export the grid's items to Excel.
 * Other handlers manage keyboard focus, Alt shortcuts and closing the host window.
 */
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Interfaces;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.ObjectModel;

namespace ClinSchd.Modules.Reports.Reports
{
    /// <summary>
    /// Holds one scheduler's counts of audited actions, identified by SchedulerIEN and Scheduler.
    /// </summary>
    public class AuditRecord
    {
        public string SchedulerIEN { get; set; }

        public string Scheduler { get; set; }
        public int PatientContacts { get; set; }
        public int APPTEntries { get; set; }
        public int APPTAppointmentsMade { get; set; }
        public int APPTClosed { get; set; }
        public int MRTCOpened { get; set; }
        public int MRTCClosed { get; set; }
        public int EWLEntries { get; set; }
        public int EWLAppointmentsMade { get; set; }
        public int EWLClosed { get; set; }

        public int PtCSchEntries { get; set; }
        public int PtCSchAppointmentsMade { get; set; }

        public int ConsultAppointmentsMade { get; set; }
        public int AppointmentsCancelled { get; set; }

        /// <summary>
        /// Sum of all thirteen counters, computed on each read and not stored; for example 2
        /// patient contacts and 3 EWL entries, with every other counter zero, give 5.
        /// </summary>
        public int TotalActions
        {
            get
            {
                return EWLEntries + PatientContacts + EWLAppointmentsMade + EWLClosed + PtCSchEntries + MRTCOpened + MRTCClosed + PtCSchAppointmentsMade + ConsultAppointmentsMade + AppointmentsCancelled + APPTEntries + APPTAppointmentsMade + APPTClosed;
            }
        }

        /// <summary>
        /// Sets the counters to zero so the record can be refilled; SchedulerIEN and Scheduler keep
        /// their values.
        /// </summary>
        public void Clear()
        {
            PatientContacts = 0;
            APPTEntries = 0;
            APPTAppointmentsMade = 0;
            APPTClosed = 0;
            MRTCOpened = 0;
            MRTCClosed = 0;
            EWLEntries = 0;
            EWLEntries = 0;
            EWLAppointmentsMade = 0;
            EWLClosed = 0;
            PtCSchEntries = 0;
            PtCSchAppointmentsMade = 0;
            ConsultAppointmentsMade = 0;
            AppointmentsCancelled = 0;
        }
    }
    /// <summary>
    /// Interaction logic for AuditReportView.xaml
    /// </summary>
    public partial class AuditReportView : UserControl
    {
        public AuditReportViewModel ViewModel { get; private set; }

        public AuditReportView(IDataAccessService dataAccessService)
        {
            // ViewModel and DataContext are set before InitializeComponent so the bindings and
            // handlers wired in the XAML find the view model as soon as it loads; the view model
            // also receives this view.
            ViewModel = new AuditReportViewModel(dataAccessService, this);
            this.DataContext = ViewModel;
            InitializeComponent();
        }

        #region IView Members

        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }



        private void CloseWindow()
        {
            // GetWindow returns null when the control is not hosted in a window, and then nothing
            // is closed.
            Window window = Window.GetWindow(this);
            if (window != null)
                window.Close();
        }

        /// <summary>
        /// Unloading the control also closes its host window, so removing the view tears down the
        /// window.
        /// </summary>
        private void AuditReportView_Unloaded(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

        #endregion

        private void ViewAuditReport_Click(object sender, RoutedEventArgs e)
        {
            // Loads the audit data first, so the column formatting and sort below act on the grid
            // after the view model has updated it.
            this.ViewModel.GetAuditData();

            foreach (var column in this.AuditReportGrid.Columns)
            {
                var dIndex = column.DisplayIndex;
                // Columns at display positions 0 and 1 keep their default alignment; every later
                // column is right-aligned in both its cells and its footer.
                switch (dIndex)
                {
                    case 0:
                        break;
                    case 1:
                        break;
                    default:
                        column.TextAlignment = System.Windows.TextAlignment.Right;
                        column.FooterTextAlignment = System.Windows.TextAlignment.Right;
                        break;
                }
            }
            
            // Sorts the rows by scheduler name, A to Z.
            this.AuditReportGrid.SortDescriptors.Add(new SortDescriptor { Member = "Scheduler", SortDirection = System.ComponentModel.ListSortDirection.Ascending });


        }

        private void ViewAuditGraph_Click(object sender, RoutedEventArgs e)
        {
        }

        private void ExportAuditReport_Click(object sender, RoutedEventArgs e)
        {
            RadGridView grid = this.AuditReportGrid;
            // Passes the grid's Items rather than the view model's own data to ExportRecords,
            // which returns the AuditRecord collection to export.
            ObservableCollection<AuditRecord> queryResults = ViewModel.ExportRecords(grid.Items);

            System.Collections.Generic.IEnumerable<AuditRecord> itemsSource = queryResults;

            // Exports the records under the title "Audit Report".
            ExportReportToExcel.ExportReport<AuditRecord>("Audit Report", itemsSource,true);
        }

        private void AuditReportGrid_Loaded(object sender, RoutedEventArgs e)
        {
            Keys.SetRenderingMode(this);

            // Labels the Scheduler column's footer and adds a SumFunction aggregate to every
            // column other than SchedulerIEN and Scheduler, so the footers show per-column totals;
            // headers are matched as exact strings.
            foreach (var column in this.AuditReportGrid.Columns)
            {
                var header = column.Header;
                switch (header)
                {
                    case "SchedulerIEN":
                        break;
                    case "Scheduler":
                        column.Footer = "Totals";
                        break;
                    default:
                        column.AggregateFunctions.Add(new SumFunction());
                        break;
                }
            }
            // Forces a layout pass so the new footers and aggregates show at once.
            this.AuditReportGrid.UpdateLayout();
        }

        private void UserControl_Initialized(object sender, EventArgs e)
        {
            // Fills the scheduler choices before the user can interact; the focus set here is
            // later moved by UserControl_Loaded, which runs after Initialized.
            ViewModel.LoadScheduleUsers();
            CloseBtn.Focus();
            Keyboard.Focus(CloseBtn);
        }

        private void UserControl_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            //ALT +S - Focus Scheduler Dropdown
            //ALT +V - Focus View Audit Report
            //ALT +E - Focus Export Audit Report
            //ALT +C - Focus Close Button
            //ALT +G - Focus Audit Report Grid

            if (Keyboard.Modifiers == ModifierKeys.Alt)
            {
                // While Alt is held, WPF reports Key.System and puts the actual key in SystemKey,
                // so both cases map to the letter pressed.
                Key key = e.Key == Key.System ? e.SystemKey : e.Key;

                switch (key)
                {
                    case Key.S:
                        Keyboard.Focus(this.CmbSchedulerComboBox);
                        break;
                    case Key.V:
                        Keyboard.Focus(this.BtnViewAuditReport);
                        break;
                    case Key.E:
                        Keyboard.Focus(this.BtnExportAuditReport);
                        break;
                    case Key.C:
                        Keyboard.Focus(this.CloseBtn);
                        break;
                    case Key.G:
                        // Alt+G does nothing on an empty grid; otherwise it selects the first row
                        // and scrolls to it before focusing the grid.
                        if (this.AuditReportGrid.Items.Count > 0)
                        {
                            this.AuditReportGrid.SelectedItem = this.AuditReportGrid.Items[0];
                            this.AuditReportGrid.ScrollIntoView(this.AuditReportGrid.SelectedItem);
                            this.AuditReportGrid.Focus();
                        }
                        break;
                }
            }
        }

        private void CloseBtn_LostFocus(object sender, RoutedEventArgs e)
        {
            // Restores a high tab index so the combo box is reached late in the normal tab order.
            this.CmbSchedulerComboBox.TabIndex = 100;
        }

        private void CloseBtn_GotFocus(object sender, RoutedEventArgs e)
        {
            // While Close has focus, the combo box gets the next tab index, so Tab from Close goes
            // to the scheduler combo box; for example Close at 7 puts the combo box at 8.
            this.CmbSchedulerComboBox.TabIndex = this.CloseBtn.TabIndex + 1;
        }

        private void AuditReportGrid_DataLoaded(object sender, EventArgs e)
        {
            // After each data load, the first row, if there is one, is selected, scrolled into
            // view and focused, the same as Alt+G.
            if (this.AuditReportGrid.Items.Count > 0)
            {
                this.AuditReportGrid.SelectedItem = this.AuditReportGrid.Items[0];
                this.AuditReportGrid.ScrollIntoView(this.AuditReportGrid.SelectedItem);
                this.AuditReportGrid.Focus();
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs after Initialized, so the view button, not Close, ends up with the initial
            // focus.
            this.BtnViewAuditReport.Focus();
            Keyboard.Focus(this.BtnViewAuditReport);
        }
    }
}
