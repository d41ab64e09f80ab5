/*
 * Loads per-scheduler audit counts for a chosen date range and scheduler, and builds the rows for
 * an Excel export. LoadScheduleUsers fetches the schedulers. ShowScheduleUsers then builds the
 * picker list with a synthetic ALL entry first. Choosing a different scheduler through
 * SelectedScheduleUser calls GetAuditData. GetAuditData checks the dates, then passes
 * ReadAuditData and ShowAuditData to DoWorkAsync as its work and completion steps, and
 * ShowAuditData refills AuditRecords. _criteriaHasChanged and _lastAllRead together decide whether
 * a repeat request actually reads again. Changing StartDate also moves the allowed end-date window
 * and sets EndDate.
 */
using ClinSchd.Infrastructure.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Models;
using Telerik.Windows.Controls.Docking;
using Telerik.Windows.Controls.GridView;

namespace ClinSchd.Modules.Reports.Reports
{
    public class AuditReportViewModel : AsyncValidatableModel
    {
        private readonly IDataAccessService _dataAccessService;
        private AuditReportView _view;
        /// <summary>
        /// Rows bound for display; GetAuditData empties this before each read and ShowAuditData
        /// refills it, so the collection instance stays the same unless the AuditRecords setter
        /// replaces it.
        /// </summary>
        private ObservableCollection<AuditRecord> _auditRecords = new ObservableCollection<AuditRecord>();
        /// <summary>
        /// Keyed by scheduler Ien, or by "UNKNOWN" for an empty Ien; FindAuditRecord fills it from
        /// the scheduler list, and LoadScheduleUsers clears it, but its records are never added to
        /// AuditRecords.
        /// </summary>
        private Dictionary<string, AuditRecord> _auditRecordsByUser = new Dictionary<string, AuditRecord>();
        private bool _isFormEnabled = true;
        private bool _isLoadingData = false;
        private List<ScheduleUser> _scheduleUsers = null;
        /// <summary>
        /// The defaults give a seven-day inclusive range that ends yesterday.
        /// </summary>
        private DateTime? _startDate = DateTime.Today.AddDays(-7);
        private DateTime _auditReportEndDateSelectableDateStart = DateTime.Today.AddDays(-7);
        private DateTime _auditReportEndDateSelectableDateEnd = DateTime.Today.AddDays(-1);
        private DateTime? _endDate = DateTime.Today.AddDays(-1);
        /// <summary>
        /// Starts true so the first GetAuditData call always reads.
        /// </summary>
        private bool _criteriaHasChanged = true;
        /// <summary>
        /// MinValue makes the 30-minute reuse test fail until a read has returned a table.
        /// </summary>
        private DateTime _lastAllRead = DateTime.MinValue;
        private ScheduleUser _selectedScheduleUser = null;

        public AuditReportViewModel(IDataAccessService dataAccessService, AuditReportView view)
            : this(dataAccessService)
        {
            _view = view;
        }

        /// <summary>The model without its view: the data calls and the rows they give.</summary>
        public AuditReportViewModel(IDataAccessService dataAccessService)
        {
            _dataAccessService = dataAccessService;
        }

        public ObservableCollection<AuditRecord> AuditRecords { get => _auditRecords; set => _auditRecords = value; }

        public List<ScheduleUser> ScheduleUsers => _scheduleUsers;

        public DateTime? StartDate
        {
            get => _startDate;
            set
            {
                if (_startDate != value)
                {
                    _startDate = value;
                    _criteriaHasChanged = true;
                    if (_startDate != null)
                    {
                        // Clamps the end date to at most six days after the start, and never later
                        // than yesterday: a start of 10 days ago gives an end of 4 days ago, while
                        // a start of 3 days ago would give 3 days ahead, which is clamped to
                        // yesterday.
                        DateTime startPlus7Days = ((DateTime)_startDate).AddDays(6);
                        DateTime yesterday = DateTime.Today.AddDays(-1);
                        if (DateTime.Compare(startPlus7Days, yesterday) > 0)
                            startPlus7Days = yesterday;
                        AuditReportEndDateSelectableDateStart = (DateTime)_startDate;
                        AuditReportEndDateSelectableDateEnd = startPlus7Days;
                        // Goes through the EndDate setter, so the end date is also marked as
                        // changed and the change is announced.
                        EndDate = startPlus7Days;
                    }
                }
                // These notifications are raised even when the value did not change or is null.
                NotifyPropertyChanged("StartDate");
                NotifyPropertyChanged("AuditReportEndDateSelectableDateEnd");
                NotifyPropertyChanged("AuditReportEndDateSelectableDateStart");
            }
        }

        public DateTime EarliestReportDate => new DateTime(2012, 1, 1);

        public DateTime LatestReportDate => DateTime.Today.AddDays(-1);

        public DateTime AuditReportEndDateSelectableDateEnd
        {
            get => _auditReportEndDateSelectableDateEnd;
            set
            {
                _auditReportEndDateSelectableDateEnd = value;
                NotifyPropertyChanged("AuditReportEndDateSelectableDateEnd");
            }
        }
        public DateTime AuditReportEndDateSelectableDateStart
        {
            get => _auditReportEndDateSelectableDateStart;
            set
            {
                _auditReportEndDateSelectableDateStart = value;
                NotifyPropertyChanged("AuditReportEndDateSelectableDateStart");
            }
        }

        public DateTime? EndDate
        {
            get => _endDate;
            set
            {
                if (_endDate != value)
                {
                    _endDate = value;
                    _criteriaHasChanged = true;
                    NotifyPropertyChanged("EndDate");
                }
            }
        }

        public ScheduleUser SelectedScheduleUser
        {
            get => _selectedScheduleUser;
            set
            {
                // The comparison uses Ien, not the object, so a different object with the same Ien
                // counts as no change, and null to null counts as equal; any real change reloads
                // the data immediately.
                if (_selectedScheduleUser?.Ien != value?.Ien)
                {
                    _selectedScheduleUser = value;
                    _criteriaHasChanged = true;
                    NotifyPropertyChanged("SelectedScheduleUser");
                    GetAuditData();
                }
            }
        }
        /// <summary>
        /// Computed each time it is read; GetAuditData raises its change notice at the start and
        /// the end of a load so bindings read it again.
        /// </summary>
        public bool IsExportButtonEnabled => !_isLoadingData && AuditRecords.Count > 0;

        public void GetAuditData()
        {
            // Each failed date check alerts the user and returns before any records are cleared.
            if (!StartDate.HasValue)
            {
                Keys.AlertUser(_view, "A Start Date is required.", "Audit Report Date Error", MessageBoxImage.Asterisk);
                return;
            }

            if (!EndDate.HasValue)
            {
                Keys.AlertUser(_view, "An End Date is required.", "Audit Report Date Error", MessageBoxImage.Asterisk);
                return;
            }

            if (EndDate.Value < StartDate.Value)
            {
                Keys.AlertUser(_view, "The End Date must be the same as or after the Start Date.", "Audit Report Date Error", MessageBoxImage.Asterisk);
                return;
            }

            // Reuse test: with unchanged criteria and a last read at 10:00, a call at 10:20
            // returns here, and a call at 10:31 reads again.
            if (!_criteriaHasChanged && _lastAllRead.AddMinutes(30).CompareTo(DateTime.Now) >= 0)
                return;

            _isLoadingData = true;
            NotifyPropertyChanged("IsExportButtonEnabled");

            // Emptied before the read starts, so the grid shows nothing while data is loading; the
            // per-user records are reset as well.
            _auditRecords.Clear();
            foreach (KeyValuePair<string, AuditRecord> pair in _auditRecordsByUser)
            {
                pair.Value.Clear();
            }

            IsAsync = true;

            DoWorkAsync((s, args) =>
            {
                lock (args)
                {
                    // The tables read are handed to the completion step through args.Result.
                    args.Result = ReadAuditData();
                }
            },
            (s, args) =>
            {
                lock (args)
                {
                    try
                    {
                        ShowAuditData(args.Result);
                    }
                    finally
                    {
                        // This runs in finally, so the loading flag is reset and the no-data alert
                        // appears even if ShowAuditData throws part way through.
                        if (_auditRecords.Count == 0)
                            Keys.AlertUser(_view, "No audit data available.", "Audit Report", MessageBoxImage.Asterisk);
                        _isLoadingData = false;
                        NotifyPropertyChanged("IsExportButtonEnabled");
                    }
                }
            },
            true, false, "Loading Audit Data", string.Empty);
        }

        /// <summary>
        /// The report for the chosen dates and scheduler. An empty filter asks for every scheduler;
        /// the synthetic ALL entry is matched by name, ignoring case.
        /// </summary>
        public List<System.Data.DataTable> ReadAuditData()
        {
            // An empty filter is sent when no scheduler is chosen or when ALL is chosen; otherwise
            // the chosen scheduler's Ien is sent.
            string selectedFilter = string.Empty;
            if (SelectedScheduleUser != null)
                if (SelectedScheduleUser.Name.ToUpper() != "ALL")
                    selectedFilter = SelectedScheduleUser.Ien;

            return _dataAccessService.GetAuditReportData(StartDate, EndDate, selectedFilter, "");
        }

        /// <summary>One audit record per row of the first table read.</summary>
        public void ShowAuditData(object result)
        {
            if (result != null)
            {
                // The cast expects the List of DataTable returned by ReadAuditData; only the first
                // table is used.
                List<System.Data.DataTable> dataTable = (List<System.Data.DataTable>)result;
                // An empty list leaves _criteriaHasChanged and _lastAllRead untouched, so the next
                // request reads again.
                if (dataTable.Count >= 1)
                {
                    System.Data.DataTable table = dataTable[0];
                    // The read is marked fresh as soon as a table arrives, even one with no rows.
                    _lastAllRead = DateTime.Now;
                    _criteriaHasChanged = false;
                    _auditRecords.Clear();

                    // Each count is parsed with int.Parse, so an empty or non-numeric cell throws,
                    // and only the rows before it have been added.
                    foreach (System.Data.DataRow myRow in table.Rows)
                    {
                        AuditRecord auditRecord = new AuditRecord
                        {
                            SchedulerIEN = myRow["USERIEN"].ToString(),
                            Scheduler = myRow["USERNAME"].ToString(),
                            PatientContacts = int.Parse(myRow["CONTACTS"].ToString()),
                            APPTEntries = int.Parse(myRow["APPTOPEN"].ToString()),
                            APPTAppointmentsMade = int.Parse(myRow["APPTMADE"].ToString()),
                            APPTClosed = int.Parse(myRow["APPTCLSD"].ToString()),
                            MRTCOpened = int.Parse(myRow["MRTCOPEN"].ToString()),
                            MRTCClosed = int.Parse(myRow["MRTCCLSD"].ToString()),
                            EWLEntries = int.Parse(myRow["EWLOPEN"].ToString()),
                            EWLAppointmentsMade = int.Parse(myRow["EWLMADE"].ToString()),
                            EWLClosed = int.Parse(myRow["EWLCLSD"].ToString()),
                            PtCSchEntries = int.Parse(myRow["PTCSOPEN"].ToString()),
                            PtCSchAppointmentsMade = int.Parse(myRow["PTCSMADE"].ToString()),
                            ConsultAppointmentsMade = int.Parse(myRow["CNSLTMD"].ToString()),
                            AppointmentsCancelled = int.Parse(myRow["APPTCXLD"].ToString())
                        };
                        _auditRecords.Add(auditRecord);
                    }
                }
            }
        }

        private AuditRecord FindAuditRecord(string userIen, string userName)
        {
            // Every scheduler with a null or empty Ien shares one record, named UNKNOWN SCHEDULER,
            // that has an empty Ien.
            userIen = string.IsNullOrEmpty(userIen) ? "UNKNOWN" : userIen;

            AuditRecord result;

            // For a repeated Ien the first name seen is kept.
            if (_auditRecordsByUser.ContainsKey(userIen))
                result = _auditRecordsByUser[userIen];
            else
            {
                result = new AuditRecord();
                if (userIen == "UNKNOWN")
                {
                    result.Scheduler = "UNKNOWN SCHEDULER";
                    result.SchedulerIEN = string.Empty;
                }
                else
                {
                    result.Scheduler = userName;
                    result.SchedulerIEN = userIen;
                }
                _auditRecordsByUser.Add(userIen, result);
            }
            return result;
        }

        public void LoadScheduleUsers()
        {
            // Uses _view, so this needs the constructor that takes the view.
            IsFormEnabled = false;
            _view.asyncWrapper.ShowBusyIndicator("Loading Scheduler Users", string.Empty);
            // Cleared so the map is rebuilt only from the scheduler list about to be read.
            _auditRecordsByUser.Clear();
            IsAsync = true;

            DoWorkAsync((s, args) =>
            {
                lock (args)
                {
                    args.Result = _dataAccessService.GetSchedulers();
                }
            },
            (s, args) =>
            {
                lock (args)
                {
                    ShowScheduleUsers(args.Result);
                    IsFormEnabled = true;
                    _view.asyncWrapper.HideBusyIndicator();
                }
            }, false);
        }

        /// <summary>
        /// The scheduler list read: each scheduler gets its audit record, and the list shown starts
        /// with ALL.
        /// </summary>
        public void ShowScheduleUsers(object result)
        {
            if (result != null)
            {
                List<ScheduleUser> users = (List<ScheduleUser>)result;
                foreach (ScheduleUser user in users)
                {
                    // Called so that each scheduler gets an entry in _auditRecordsByUser.
                    AuditRecord record = FindAuditRecord(user.Ien, user.Name);
                }
                // ReadAuditData recognizes ALL by its name, not by this Ien, and sends an empty
                // filter for it.
                ScheduleUser all = new ScheduleUser() { Name = "ALL", Ien = "0" };
                List<ScheduleUser> declaredLists = new List<ScheduleUser>
                {
                    all
                };
                // Only the real schedulers are sorted by Name, so ALL stays first: B, A becomes
                // ALL, A, B.
                declaredLists.AddRange((users.OrderBy(c => c.Name)).ToList());

                _scheduleUsers = declaredLists;
                // The field is set directly, not through the property, so the setter's Ien
                // comparison and its immediate reload are skipped; the list then shows ALL.
                _selectedScheduleUser = all;
                NotifyPropertyChanged("ScheduleUsers");
                NotifyPropertyChanged("SelectedScheduleUser");
            }
        }

        /// <summary>
        /// The rows to export: the audit records among items, in their order, then one totals row.
        /// TotalActions on that row needs no summing of its own, because it is derived from the
        /// summed fields.
        /// </summary>
        public ObservableCollection<AuditRecord> ExportRecords(System.Collections.IEnumerable items)
        {
            // A new collection is built on each call, and it holds the same AuditRecord objects
            // found in items.
            ObservableCollection<AuditRecord> queryResults = new ObservableCollection<AuditRecord>();

            AuditRecord totalsRecord = new AuditRecord { Scheduler = "Totals" };

            foreach (var item in items)
            {
                // Items that are not AuditRecord are skipped and add nothing to the totals.
                AuditRecord ar = item as AuditRecord;

                if(ar!=null)
                {
                    queryResults.Add(ar);
                    totalsRecord.PatientContacts += ar.PatientContacts;
                    totalsRecord.APPTEntries += ar.APPTEntries;
                    totalsRecord.APPTAppointmentsMade += ar.APPTAppointmentsMade;
                    totalsRecord.APPTClosed += ar.APPTClosed;
                    totalsRecord.MRTCOpened += ar.MRTCOpened;
                    totalsRecord.MRTCClosed += ar.MRTCClosed;
                    totalsRecord.EWLEntries += ar.EWLEntries;
                    totalsRecord.EWLAppointmentsMade += ar.EWLAppointmentsMade;
                    totalsRecord.EWLClosed += ar.EWLClosed;
                    totalsRecord.PtCSchEntries += ar.PtCSchEntries;
                    totalsRecord.PtCSchAppointmentsMade += ar.PtCSchAppointmentsMade;
                    totalsRecord.ConsultAppointmentsMade += ar.ConsultAppointmentsMade;
                    totalsRecord.AppointmentsCancelled += ar.AppointmentsCancelled;
                }
            }
            // The totals row is always added, so empty items give a single all-zero Totals row.
            queryResults.Add(totalsRecord);
            return queryResults;
        }

        public bool IsFormEnabled
        {
            get => _isFormEnabled;
            set
            {
                // Notifies on every set, even when the value is unchanged.
                _isFormEnabled = value;
                NotifyPropertyChanged("IsFormEnabled");
            }
        }

        /// <summary>
        /// Always collapsed, so the import button stays hidden.
        /// </summary>
        public Visibility ImportButtonVisibility => Visibility.Collapsed;
    }
}
