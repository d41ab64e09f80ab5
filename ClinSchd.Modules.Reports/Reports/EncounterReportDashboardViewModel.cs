/*
 * Drives the encounter report dashboard. It loads filter XML through the data access service and
 * exposes it as three cascading selections: report type, date aggregate and date filter. On submit
 * it fetches report data and hands it to a Java report console. Both service calls report back
 * through callbacks, ProcessFilters and ProcessReportData, which show any error and end with
 * WaitHide, pairing with the WaitShow made before each call. Choosing a parent selection clears
 * its children and reloads the child list, and a list with exactly one entry selects that entry
 * automatically.
 */
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Interfaces;
using ClinSchd.Infrastructure.Models;
using Microsoft.Practices.Composite.Logging;
using Microsoft.Practices.Composite.Presentation.Commands;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Xml;

namespace ClinSchd.Modules.Reports.Reports
{
    public class EncounterReportDashboardViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Holds the cursor that was in Mouse.OverrideCursor when WaitShow ran; WaitHide restores
        /// it.
        /// </summary>
        private Cursor _oldCursor;
        private readonly IDataAccessService _dataAccessService;

        private IList<DateAggregateFilter> _dateAgregatesList;
        private IList<DateFilter> _dateFilterList;
        private IList<ReportTypeFilter> _reportTypesList;

        private DateAggregateFilter _selectedDateAgregate;
        private ReportTypeFilter _selectedReportType;
        private DateFilter _selectedDateFilter;

        /// <summary>
        /// Filters start hidden and the wait panel shown, matching the WaitShow made in the
        /// constructor, until the filter data arrives.
        /// </summary>
        private Visibility _filtersVisibility = Visibility.Collapsed;
        private Visibility _waitVisibility = Visibility.Visible;
        private string _waitText = string.Empty;

        private readonly EncounterReportDashboardView _view;

        /// <summary>
        /// Parsed filter tree set by ProcessFilters; it stays null until then, and also stays null
        /// if parsing fails.
        /// </summary>
        private FilterRoot _filterRoot;

        public EncounterReportDashboardViewModel(IDataAccessService dataAccessService, EncounterReportDashboardView view)
        {
            _view = view;

            _dataAccessService = dataAccessService;
            SubmitCommand = new DelegateCommand<string>(ExecuteSubmitCommand, CanExecuteSubmitCommand);
            CloseCommand = new DelegateCommand<string>(ExecuteCloseCommand, CanExecuteCloseCommand);

            // The wait indicator goes up before the asynchronous load, and ProcessFilters takes it
            // down when the result arrives.
            WaitShow("Loading Filter Data, Please Wait");
            LoadFilters();
        }

        #region Filters
        public FilterRoot Filter
        {
            get { return _filterRoot; }
        }
        #endregion

        #region Close Button
        public DelegateCommand<string> CloseCommand { get; private set; }
        public bool CanExecuteCloseCommand(string title)
        {
            return true;
        }
        public void ExecuteCloseCommand(string title)
        {
            _view.CloseWindow();
        }
        #endregion


        #region CMB Box Properties
        public IList<DateFilter> DateFilterList
        {
            get { return _dateFilterList; }
            set
            {
                _dateFilterList = value;
                NotifyPropertyChanged("DateFilterList");
                // A single-entry list selects its only entry, so a chain of one-option lists fills
                // in down to the date filter without user input.
                if (_dateFilterList != null && _dateFilterList.Count == 1)
                    SelectedDateFilter = _dateFilterList[0];
            }
        }
        public IList<DateAggregateFilter> DateAgregatesList
        {
            get { return _dateAgregatesList; }
            set
            {
                _dateAgregatesList = value;
                NotifyPropertyChanged("DateAgregatesList");
                if (_dateAgregatesList != null && _dateAgregatesList.Count == 1)
                    SelectedDateAgregate = _dateAgregatesList[0];
            }
        }
        public IList<ReportTypeFilter> ReportTypesList
        {
            get { return _reportTypesList; }
            set
            {
                _reportTypesList = value;
                NotifyPropertyChanged("ReportTypesList");
                if (_reportTypesList != null && _reportTypesList.Count == 1)
                    SelectedReportType = _reportTypesList[0];
            }
        }

        public DateFilter SelectedDateFilter
        {
            get { return _selectedDateFilter; }
            set
            {
                // The equality check skips redundant notifications. CanExecuteChanged is raised
                // because Submit is enabled only while a date filter is selected.
                if (value != this._selectedDateFilter)
                {
                    _selectedDateFilter = value;
                    NotifyPropertyChanged("SelectedDateFilter");
                    SubmitCommand.RaiseCanExecuteChanged();
                }
            }
        }
        public DateAggregateFilter SelectedDateAgregate
        {
            get { return _selectedDateAgregate; }
            set
            {
                // The date filter is cleared first, so Submit disables before the date filter list
                // is swapped. Example: picking an aggregate whose SubFilterList has one entry sets
                // the list, which then selects that entry and enables Submit again.
                SelectedDateFilter = null;
                _selectedDateAgregate = value;
                NotifyPropertyChanged("SelectedDateAgregate");
                DateFilterList = _selectedDateAgregate == null ? null : _selectedDateAgregate.SubFilterList;
            }
        }
        public ReportTypeFilter SelectedReportType
        {
            get { return _selectedReportType; }
            set
            {
                // Setting the aggregate to null cascades: it clears the date filter and sets
                // DateFilterList to null, so no selection from the previous report type survives.
                SelectedDateAgregate = null;
                _selectedReportType = value;
                NotifyPropertyChanged("SelectedReportType");
                DateAgregatesList = _selectedReportType == null ? null : _selectedReportType.SubFilterList;
            }
        }
        #endregion

        #region Wait Indicator

        /// <summary>
        /// Get-only, so it is assigned once in the constructor, before LoadFilters can trigger any
        /// selection setter that calls RaiseCanExecuteChanged on it.
        /// </summary>
        public DelegateCommand<string> SubmitCommand { get; }
        public bool CanExecuteSubmitCommand(string title)
        {
            return SelectedDateFilter != null;
        }
        public void ExecuteSubmitCommand(string title)
        {
            // Only errors thrown while starting the request land in this catch. Results and
            // failures that come back through the callback are handled by ProcessReportData.
            try
            {
                WaitShow("Opening Report Console");
                LoadReportData();
            }
            catch (Exception e)
            {
                string msg = e.Message;
                if (e.InnerException != null)
                {
                    // Walks the inner exception chain. A message containing "ADTDataRepository."
                    // that has an inner exception yields that inner message and ends the walk;
                    // otherwise msg ends as the deepest message. Example: outer → A("...
                    // ADTDataRepository. ...") → B("timeout") shows "timeout".
                    for (Exception aex = e.InnerException; aex != null; aex = aex.InnerException)
                    {
                        if (aex.Message.Contains("ADTDataRepository."))
                            if (aex.InnerException != null)
                            {
                                msg = aex.InnerException.Message;
                                break;
                            }
                        msg = aex.Message;
                    }
                }

                MessageBox.Show("A problem was encountered while loading the Management Report data.\r\n" + msg, "Management Report Error");
                WaitHide();
            }
        }
        #region Filters Visibility
        public Visibility FiltersVisibility
        {
            get { return _filtersVisibility; }
            set
            {
                _filtersVisibility = value;
                NotifyPropertyChanged("FiltersVisibility");
            }
        }
        #endregion

        #region Wait Visibility
        public Visibility WaitVisibility
        {
            get { return _waitVisibility; }
            set
            {
                _waitVisibility = value;
                NotifyPropertyChanged("WaitVisibility");
            }
        }
        #endregion

        #region Wait Message

        public string WaitText
        {
            get { return _waitText; }
            set
            {
                _waitText = value;
                NotifyPropertyChanged("WaitText");
            }
        }
        #endregion
        /// <summary>
        /// Brings the filters panel back and restores the cursor saved by WaitShow, or clears the
        /// override when none was saved.
        /// </summary>
        public void WaitHide()
        {
            FiltersVisibility = Visibility.Visible;
            WaitVisibility = Visibility.Collapsed;
            WaitText = string.Empty;
            _view.Refresh();
            if (_oldCursor != null)
            {
                Mouse.OverrideCursor = _oldCursor;
                _oldCursor = null;
            }
            else
                Mouse.OverrideCursor = null;
        }
        /// <summary>
        /// Always switches to the wait cursor, but swaps the filters for the wait panel only when
        /// text is given.
        /// </summary>
        void WaitShow(string waitText)
        {
            _oldCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;

            if (!string.IsNullOrEmpty(waitText))
            {
                FiltersVisibility = Visibility.Collapsed;
                WaitVisibility = Visibility.Visible;
                WaitText = waitText;
                _view.Refresh();
            }
        }
        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        private const string REPORT_FILE_NAME = "SDEC_TELDANO.XML";
        private const string JAVA_FILE_NAME = "SDEC_TELDANO_ReportConsole.jar";
        /// <summary>
        /// Requires a selected date filter, which through the cascade also means a report type and
        /// an aggregate are selected; CanExecuteSubmitCommand keeps Submit disabled otherwise.
        /// </summary>
        private void LoadReportData()
        {
            string reportTypeFilter;
            string beginDate;
            string endDate;
            // The date filter's Version says where the date range comes from. Version 1 takes the
            // begin from the aggregate's Value and the end from the filter's Value. Version 2
            // takes both from the filter's BeginDate and EndDate. Any other version throws into
            // ExecuteSubmitCommand's catch.
            switch (SelectedDateFilter.Version)
            {
                case 1:
                    reportTypeFilter = SelectedReportType.Value;
                    beginDate = SelectedDateAgregate.Value;
                    endDate = SelectedDateFilter.Value;
                    break;
                case 2:
                    reportTypeFilter = SelectedReportType.Value;
                    beginDate = SelectedDateFilter.BeginDate;
                    endDate = SelectedDateFilter.EndDate;
                    break;
                default:
                    throw new Exception(SelectedDateFilter.Version.ToString() + " is an unknown xml version");
            };

            _dataAccessService.GetEncounterDataReportData(reportTypeFilter, beginDate, endDate, (s, args) =>
            {
                // The callback's result is either an exception object or the report text; it is
                // processed while holding a lock on args.
                lock (args)
                {
                    ProcessReportData(args.Result);
                }
            });
        }
        private void ProcessReportData(object results)
        {
            // Names the phase for the error message: "reading" while the result is checked for
            // exceptions, and "processing" once the file work starts.
            string what = "reading";
            try
            {
                // These are exact type comparisons. The service result carries failures as
                // RPCException or Exception instances, which are rethrown here so the catch below
                // reports them.
                if (results.GetType() == typeof(RPCException)) throw (RPCException)results;
                else
                if (results.GetType() == typeof(Exception)) throw (Exception)results;

                what = "processing";
                string folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
                // The data file and the jar share a folder under local application data. The jar
                // must already be in that folder; only the XML is written here.
                folder = folder + "\\" + Keys.UsersTempFolder;
                if (!Directory.Exists(folder)) throw new Exception("The user's VistA Scheduler temporary folder does not exist");
                string dataFileName = Path.Combine(folder, REPORT_FILE_NAME);
                string javaFileName = Path.Combine(folder, JAVA_FILE_NAME);
                // WriteAllText overwrites any earlier report data at the same path.
                File.WriteAllText(dataFileName, (string)results);
                if (!File.Exists(dataFileName)) throw new Exception("The data file \"" + dataFileName + "\" was not created.");
                if (!File.Exists(javaFileName)) throw new Exception("The report file  \"" + javaFileName + "\" does not exist.");
                // The folder is quoted so a path containing spaces reaches the console as a single
                // argument.
                string parm = "\"" + folder + "\"";

                // Shell execute starts the .jar through the file association for .jar.
                Process.Start(new ProcessStartInfo(javaFileName, parm) { UseShellExecute = true });
            }
            catch (Exception e)
            {
                string msg = e.Message;
                if (e.InnerException != null)
                {
                    for (Exception aex = e.InnerException; aex != null; aex = aex.InnerException)
                    {
                        if (aex.Message.Contains("ADTDataRepository."))
                            if (aex.InnerException != null)
                            {
                                msg = aex.InnerException.Message;
                                break;
                            }
                        msg = aex.Message;
                    }
                }
                MessageBox.Show(string.Format("A problem was encountered while {0} the Management Report data.\r\n{1}", what, msg), "Management Report Error");
            }
            finally
            {
                // Runs on success and on failure alike: the wait indicator stays up for two more
                // seconds before the filters come back.
                System.Threading.Thread.Sleep(2000);
                WaitHide();
            }
        }
        private void LoadFilters()
        {
            _dataAccessService.GetEncounterDataFilterData((s, args) =>
            {
                lock (args)
                {
                    ProcessFilters(args.Result);
                }
            });
        }
        private void ProcessFilters(object results)
        {
            try
            {
                // The inner try/finally takes the wait indicator down before the outer catch shows
                // any error dialog.
                try
                {
                    if (results.GetType() == typeof(Exception)) throw (Exception)results;
                    string xmlVal = (string)results;

                    XmlDocument doc = new XmlDocument();
                    //Disable the External DTD here.
                    doc.XmlResolver = null;
                    doc.LoadXml(xmlVal);
                    XmlNode root = doc.DocumentElement;
                    // DocumentElement is null when the document has no root element.
                    if (root == null) throw new Exception("The VAFacility root node was not found in the filter xml string.");
                    _filterRoot = new FilterRoot(root);

                    // Setting the list may auto-select a single report type, which cascades down
                    // the chain.
                    ReportTypesList = _filterRoot == null ? null : _filterRoot.SubFilterList;
                }
                finally
                {
                    WaitHide();
                }
            }
            catch (Exception e)
            {
                string msg = e.Message;
                if (e.InnerException != null)
                {
                    for (Exception aex = e.InnerException; aex != null; aex = aex.InnerException)
                    {
                        if (aex.Message.Contains("ADTDataRepository."))
                            if (aex.InnerException != null)
                            {
                                msg = aex.InnerException.Message;
                                break;
                            }
                        msg = aex.Message;
                    }
                }
                MessageBox.Show("A problem was encountered while loading the Management Report filters.\r\n" + msg, "Management Report Error");
                // Without filters the dashboard cannot be used, so a failed load closes its
                // window.
                ExecuteCloseCommand(string.Empty);
            }
        }

    }
}
