/*
 * Reads clinic report rows from the data access service one page at a time and turns each
 * DataTable row into a ClinicRecord for the grid. GetClinicData copies the page key (LastSub) and
 * the search string, then has ReadClinicPage fetch a page in the work delegate. The completion
 * delegate stores the new page key, appends the rows and resets the busy state. An empty LastSub
 * means a fresh start, so the collection is cleared first. The view supplies the busy indicator
 * and the search box, and reads PageSize and LastSub to decide when to ask for more.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Windows;
using System.Windows.Input;
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Interfaces;
using ClinSchd.Infrastructure.Models;


namespace ClinSchd.Modules.Reports.Reports
{
    public class ClinicReportViewModel : AsyncValidatableModel
    {
        private readonly IDataAccessService _dataAccessService;
        private const int INITIAL_PAGE_SIZE = 100;
        /// <summary>
        /// Rewritten on every read: 100 when browsing, or Keys.ClinicResourceSearchMaxRecords when
        /// searching. The view compares grid row counts against it.
        /// </summary>
        public int PageSize = INITIAL_PAGE_SIZE;
        private bool _isLoadingData;
        /// <summary>
        /// Pages are appended to this one instance, and it is cleared rather than replaced when a
        /// fresh load starts.
        /// </summary>
        private ObservableCollection<ClinicRecord> _clinicRecords = new ObservableCollection<ClinicRecord>();

        public ClinicReportViewModel(IDataAccessService dataAccessService, ClinicReportView view)
            : this(dataAccessService)
        {
            View = view;
        }

        /// <summary>The model without its view: the data calls and the rows they give.</summary>
        public ClinicReportViewModel(IDataAccessService dataAccessService)
        {
            _dataAccessService = dataAccessService;
        }

        public ClinicReportViewModel ViewModel { get; set; }

        public ClinicReportView View { get; }

        public ObservableCollection<ClinicRecord> ClinicRecords
        {
            get => _clinicRecords;
            set => _clinicRecords = value;
        }
        
        public string LastSub { get; set; }

        public string SearchStr { get; set; }

        /// <summary>
        /// Re-read whenever GetClinicData raises its change notification. It is false while a load
        /// runs and when there are no rows.
        /// </summary>
        public bool IsExportButtonEnabled => !_isLoadingData && ClinicRecords.Count > 0;

        public void GetClinicData(string command)
        {
            _isLoadingData = true;
            NotifyPropertyChanged("IsExportButtonEnabled");
            // These locals are passed by ref to the service. The lastSub it returns is copied back
            // to LastSub in the completion delegate.
            var lastSub = LastSub;
            var searchStr = SearchStr;
            // An empty key means the first page, so old rows are removed. Otherwise the new page
            // is appended.
            if (string.IsNullOrEmpty(LastSub)) _clinicRecords.Clear();
            View.AsyncWrapper.ShowBusyIndicator(
                $"{command} Clinic Data",
                string.Empty);
            IsAsync = true;
            DoWorkAsync(
                (s, args) =>
                {
                    lock (args)
                    {
                        // ReadClinicPage also resets PageSize from the search string before the
                        // service call.
                        args.Result = ReadClinicPage(ref lastSub, ref searchStr);
                    }
                },
                (s, args) =>
                {
                    lock (args)
                    {
                        try
                        {
                            if (args.Result != null)
                            {
                                
                            }
                        }
                        finally
                        {
                            var dataTable = (DataTable)args.Result;
                            // LastSub is updated before the rows are added, so it holds the new
                            // key even if adding them throws.
                            LastSub = lastSub;
                            try
                            {

                                AddClinicRecords(dataTable);
                                // Suppose Keys.ClinicResourceSearchMaxRecords is 200. A search
                                // whose first page fills 200 rows and returns a next key gets the
                                // alert. Once the next page is appended the count is 400, so the
                                // alert is not repeated. Browsing pages of 100 never alert.
                                if (PageSize != INITIAL_PAGE_SIZE && _clinicRecords.Count == PageSize &&
                                    !string.IsNullOrEmpty(LastSub))
                                {
                                    Keys.AlertUser(View, $"The current search criteria returns more than {PageSize} records.\nPlease refine your search or scroll to the bottom to review other clinic data.", "Clinic Search Criteria", MessageBoxImage.Asterisk);
                                    View.TxtClinicSearch.Focus();
                                    Keyboard.Focus(View.TxtClinicSearch);
                                }
                            }
                            catch (Exception e)
                            {
                                // The cursor, busy and export state are reset before the error box.
                                Mouse.OverrideCursor = null;
                                _isLoadingData = false;
                                NotifyPropertyChanged("IsExportButtonEnabled");
                                View.AsyncWrapper.HideBusyIndicator();
                                MessageBox.Show(e.Message, @"Clinic Data Processing Error");
                                // After the state is reset and the error is shown, the exception
                                // is rethrown out of the completion delegate.
                                throw;
                            }
                            _isLoadingData = false;
                            NotifyPropertyChanged("IsExportButtonEnabled");
                            View.AsyncWrapper.HideBusyIndicator();
                        }
                    }
                });
        }

        /// <summary>
        /// One page of clinics from lastSub on; lastSub becomes the key of the next page. A search
        /// uses Keys.ClinicResourceSearchMaxRecords as its page size; browsing uses 100. The view's
        /// scroll logic compares against this value.
        /// </summary>
        public DataTable ReadClinicPage(ref string lastSub, ref string searchStr)
        {
            PageSize = string.IsNullOrEmpty(searchStr) ? INITIAL_PAGE_SIZE : Keys.ClinicResourceSearchMaxRecords;
            // The service gets the page size and both strings by ref, and the lastSub it leaves
            // becomes the key for the following page.
            return _dataAccessService.GetClinicData(PageSize, ref lastSub, ref searchStr);
        }

        /// <summary>Adds one clinic record per row after the records already shown.</summary>
        public void AddClinicRecords(DataTable dataTable)
        {
            foreach (DataRow row in dataTable.Rows)
            {
                ClinicRecord record = new ClinicRecord()
                {
                    Clinic = row["CLINNAME"].ToString(),
                    Division = row["DIVNAME"].ToString(),
                    StopCode = row["STOP_CODE_ID"].ToString(),
                    Service = row["SERVICE"].ToString()
                };
                // Only the text before the first '@' is parsed, so "X@Y" parses X. DateTime.Parse
                // throws on text it cannot read, which reaches the catch in GetClinicData.
                if (!string.IsNullOrEmpty(row["DATE"].ToString()))
                {
                    char[] delim = new char[] { '@' };
                    string[] ay = row["DATE"].ToString().Split(delim);
                    record.CreateDT = DateTime.Parse(ay[0]);
                }
                // Empty or unparseable dates leave InactiveDT, and below ReactiveDT, null.
                if (DateTime.TryParse(row["INACTIVATE_DT"].ToString(), out var invalidDt))
                {
                    record.InactiveDT = invalidDt;
                }
                if (DateTime.TryParse(row["REACTIVATE_DT"].ToString(), out invalidDt))
                {
                    record.ReactiveDT = invalidDt;
                }
                record.AppType = row["DEF-APPT-TYPE_NAME"].ToString();
                record.DefaultProv = "";
                record.AdditionalProvs = "";
                // Segments are split on '|', and the fields in each segment on ";;". Field 1 is
                // the name and field 2 is the flag. For example, "x;;A;;YES|y;;B;;NO|z;;C;;" gives
                // DefaultProv "A" and AdditionalProvs "B;C".
                string provider_data = row["PROVIDERS"].ToString();
                if (!string.IsNullOrEmpty(provider_data))
                {
                    char[] delim = new char[] { '|' };
                    string[] segments = provider_data.Split(delim);
                    string[] fields_delim = new string[]{";;"};
                    string non_def = "";
                    string def = "";
                    foreach (string item in segments)
                    {
                        // Each segment must hold at least three fields. Only a field 2 of exactly
                        // "YES" marks a default provider.
                        string[] item_fields = item.Split(fields_delim,StringSplitOptions.None);
                        if (item_fields[2] == "YES")
                            def += (string.IsNullOrEmpty(def) ? "" : ";") + item_fields[1];
                        else
                            non_def += (string.IsNullOrEmpty(non_def) ? "" : ";") + item_fields[1];
                    }
                    record.DefaultProv = def;
                    record.AdditionalProvs = non_def;
                }
                string appt_length = row["APPTLEN"].ToString();
                // An empty length counts as 0. Any other text goes to int.Parse, which throws if
                // it is not an integer.
                if (string.IsNullOrEmpty(appt_length)) appt_length = "0";
                record.ApptLength = int.Parse(appt_length);
                // "V" becomes "YES"; any other value becomes an empty string.
                record.Variable = (row["VAPPTLEN"].ToString() == "V")? "YES" : "";
                // MaxDays stays null when the value is not an integer.
                if (int.TryParse(row["MAXDAYS"].ToString(), out int invalidInt))
                {
                    record.MaxDays = invalidInt;
                }
                _clinicRecords.Add(record);
            }
        }
    }
    /// <summary>
    /// Holds one grid and export row. The nullable members stay null when the source value is empty
    /// or unparseable.
    /// </summary>
    public class ClinicRecord
    {
        public string Clinic { get; set; }
        public string Division { get; set; }
        public string StopCode { get; set; }
        public string Service { get; set; }
        public DateTime? CreateDT { get; set; }
        public DateTime? InactiveDT { get; set; }
        public DateTime? ReactiveDT { get; set; }
        public string AppType { get; set; }
        public string DefaultProv { get; set; }
        public string AdditionalProvs { get; set; }
        public int ApptLength { get; set; }
        public string Variable { get; set; }
        public int? MaxDays { get; set; }
    }
}
