/*
 * Loads all veteran appointment requests in a single call and exposes them to a grid and to an
 * Excel export. GetVeteranData marks the load as running, shows the busy indicator and fetches the
 * requests in the work delegate. The completion delegate then replaces VeteranRecords with a new
 * collection and raises a change notification, so bindings pick up the new instance. No page key
 * or search string is passed to the service. ExportRecords flattens the current collection into
 * export rows.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Interfaces;
using ClinSchd.Infrastructure.Models;
using System.Collections.Generic;
using System.Linq;

namespace ClinSchd.Modules.Reports.Reports
{
    public class VeteranReportViewModel : AsyncValidatableModel
    {
        private readonly IDataAccessService _dataAccessService;
        private const int INITIAL_PAGE_SIZE = 100;
        public int PageSize = INITIAL_PAGE_SIZE;
        private bool _isLoadingData;
        private ObservableCollection<AppointmentRequest> _veteranRecords = new ObservableCollection<AppointmentRequest>();

        public VeteranReportViewModel(IDataAccessService dataAccessService, VeteranReportView view)
            : this(dataAccessService)
        {
            View = view;
        }

        /// <summary>The model without its view: the data call and the rows it gives.</summary>
        public VeteranReportViewModel(IDataAccessService dataAccessService)
        {
            _dataAccessService = dataAccessService;
        }

        public VeteranReportViewModel ViewModel { get; set; }

        public VeteranReportView View { get; }

        public ObservableCollection<AppointmentRequest> VeteranRecords
        {
            get => _veteranRecords;
            // The setter is private. Each assignment raises a change notification for
            // VeteranRecords, so the grid rebinds to the new collection.
            private set
            {
                _veteranRecords = value;
                NotifyPropertyChanged("VeteranRecords");
            }
        }

        public string LastSub { get; set; }

        public string SearchStr { get; set; }

        /// <summary>
        /// Checks whichever collection is current. It is re-read when GetVeteranData raises its
        /// change notification.
        /// </summary>
        public bool IsExportButtonEnabled => !_isLoadingData && VeteranRecords.Count > 0;

        public void GetVeteranData(string command)
        {
            _isLoadingData = true;
            NotifyPropertyChanged("IsExportButtonEnabled");
            var get_lastSub = LastSub;
            var get_searchStr = SearchStr;
            // This clears the old collection, which ShowVeteranData then replaces with a new one.
            if (string.IsNullOrEmpty(LastSub)) _veteranRecords.Clear();
            View.AsyncWrapper.ShowBusyIndicator(
                $"{command} Veteran Data",
                string.Empty);
            IsAsync = true;
            DoWorkAsync(
                (s, args) =>
                {
                    lock (args)
                    {
                        // The whole list is fetched at once, and the copied page key and search
                        // string are not sent.
                        args.Result = _dataAccessService.LoadAllVeteranAppointmentRequests();
                    }
                },
                (s, args) =>
                {
                    lock (args)
                    {
                        try
                        {
                            // The finally block runs even if building the collection throws.
                            ShowVeteranData(args.Result);
                        }
                        finally
                        {
                            try
                            {
                                // The alert needs PageSize to differ from 100, the record count to
                                // equal PageSize exactly, and a non-empty LastSub.
                                if (PageSize != INITIAL_PAGE_SIZE && _veteranRecords.Count == PageSize && !string.IsNullOrEmpty(LastSub))
                                {
                                    Keys.AlertUser(View, $"The current criteria returns more than {PageSize} records.\nPlease scroll to the bottom to review other veteran data.", "Veteran Requests", MessageBoxImage.Asterisk);
                                }
                            }
                            catch (Exception e)
                            {
                                // The cursor is reset and the error is shown, then the exception
                                // is rethrown past the reset lines below.
                                Mouse.OverrideCursor = null;
                                MessageBox.Show(e.Message, @"Veteran Data Processing Error");
                                throw;
                            }
                            _isLoadingData = false;
                            NotifyPropertyChanged("IsExportButtonEnabled");
                            View.AsyncWrapper.HideBusyIndicator();
                        }
                    }
                });
        }

        public void ShowVeteranData(object result)
        {
            // Any result that is not a List<AppointmentRequest>, including null, gives an empty
            // collection.
            VeteranRecords = new ObservableCollection<AppointmentRequest>(result as List<AppointmentRequest>??new List<AppointmentRequest>());
        }

        /// <summary>
        /// The export rows, built from the full VeteranRecords collection, not from the grid's view,
        /// so grid filters and sorting do not change what is exported.
        /// </summary>
        public List<VeteranRequestExport> ExportRecords()
        {
            // Every record needs a non-null Patient, because the name, priority group and
            // formatted SSN come from it. ClinicService takes the merged clinic and specialty
            // text, and Comment takes the truncated management comment.
            return VeteranRecords.Select(veteranRecord => new VeteranRequestExport
            {
                AppointmentRequestType = veteranRecord.AppointmentRequestType,
                ClinicService = veteranRecord.ClinicServiceSpecialtyMerge,
                Comment = veteranRecord.RequestManagementCommentTrunc,
                EmailContactAttempts = veteranRecord.EmailContactAttempts,
                EnteredDate = veteranRecord.OriginatingDateDisplay,
                Institution = veteranRecord.InstitutionE,
                LetterContactDate = veteranRecord.LetterContactDate,
                PatientComment = veteranRecord.PatientComment,
                PatientName = veteranRecord.Patient.Name,
                PhoneContactAttempts = veteranRecord.PhoneContactAttempts,
                PidDate = veteranRecord.DesiredPidDate,
                Priority = veteranRecord.Patient.PriorityGroup,
                RequestedBy = veteranRecord.RequestedByProviderMerge,
                Requestor = veteranRecord.RequestedByText,
                SSNFormatted = veteranRecord.Patient.SSNFormatted,
                SecureMessageContactAttempts = veteranRecord.SecureMessageContactAttempts,
                TextContactAttempts = veteranRecord.TextContactAttempts,
                WaitTime = veteranRecord.WaitTime
            }).ToList();
        }
    }
}
