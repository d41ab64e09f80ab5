using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Models;
using ClinSchd.Infrastructure.Interfaces;
using RmGridColumns = ClinSchd.Infrastructure.Keys.RmGridColumns;

namespace ClinSchd.Modules.Ribbon.ViewModels
{
    /// <summary>
    /// Form model for the wait-list query; holds filter choices, sort fields and date bounds, and
    /// builds its collections in the constructor so bindings never see them null.
    /// </summary>
    public class WaitListQueryFormViewModel : AsyncValidatableModel
    {
        public bool ConsultUrgencyActivated { get; set; }
        public bool IsPtCSchOnly { get; set; }
        private ObservableCollection<AppointmentRequest> _requestPreviewGrid;
        private IList<string> _waitTimes;

        public IDataAccessService DataAccessService;
        private IList<Patient> _patientList;

        public List<ConsultUrgency> ConsultUrgencyValues
        {
            // Not cached, so every read calls the data access service again.
            get { return DataAccessService.GetConsultUrgencyValues(); }
        }
        public List<string> ServiceRelatedValues = new List<string>() { "YES", "NO", "BOTH" };
        public List<string> ScVisitValues = new List<string>() { "YES", "NO", "BOTH" }; //For CPRS SC Visit DG PTF-C - 629
        public AppointmentRequest AppointmentRequest;
        public ObservableCollection<AppointmentRequest> RequestPreviewGrid
        {
            get { return _requestPreviewGrid; }
            set
            {
                _requestPreviewGrid = value;
                NotifyPropertyChanged("RequestPreviewGrid");
            }
        }
        private ObservableCollection<Patient> _selectedPatients;
        public IList<string> WaitTimes
        {
            get
            {
                // Built once on first read and then reused, so the order below is the order shown
                // in the dropdown.
                if (_waitTimes != null) return _waitTimes;
                _waitTimes = new List<string>
                                     {
                                         RmGridColumns.WaitTimeNull,
                                         RmGridColumns.WaitTimeAll,
                                         RmGridColumns.WaitTimeLessThan30,
                                         RmGridColumns.WaitTimeBetween30And60,
                                         RmGridColumns.WaitTimeBetween60And90,
                                         RmGridColumns.WaitTimeGreaterThanEqualTo90
                                     };
                return _waitTimes;
            }
        }
        public ObservableCollection<ClinicServiceList> FilteredClinics { get; set; }
        public ObservableCollection<RequestType> FilteredRequestTypes { get; set; }
        public ObservableCollection<PriorityGroup> FilteredPriorityGroups { get; set; }

        /// <summary>
        /// The first entry, "Default", is a plain choice in the list, not an empty value.
        /// </summary>
        public List<string> SortFields = new List<string>() { "Default", "Patient Name", "Clinic", 
                                                                "Request", "Wait Time", "Priority Group", 
                                                                "Origination Date", "PID", "Service Related", "SCVisit"};

        ///<summary>
        ///Property that hold a dynamic list of patients, for modifying.
        ///</summary>
        public IList<string> PatientListStr { get; set; }

        /// <summary>
        /// Property that hold a dynamic list of patient.
        /// </summary>
        public IList<Patient> PatientList
        {
            get { return _patientList; }
            set
            {
                // Raises the change only when a different list instance is assigned; changing
                // items inside the same list raises nothing here.
                if (_patientList != value)
                {
                    _patientList = value;
                    NotifyPropertyChanged("PatientList");
                }
            }
        }

        /// <summary>
        /// Earliest date you can search by.
        /// </summary>
        public DateTime EarliestSearchDate
        {
            // Fixed lower bound, the same on every run.
            get { return new DateTime(2012, 1, 1); }
        }

        /// <summary>
        /// Latest date you can search by.
        /// </summary>
        public DateTime LatestSearchDate
        {
            // Moves with the clock: today plus four years, so a form left open past midnight
            // shifts the bound by a day.
            get { return DateTime.Today.AddYears(4); }
        }

        public ObservableCollection<Patient> SelectedPatients
        {
            get
            {
                return _selectedPatients;
            }
            set
            {
                if (_selectedPatients != value)
                {
                    _selectedPatients = value;
                    NotifyPropertyChanged("SelectedPatients");
                }
            }
        }

        public bool IsServiceList { get; set; }

        public WaitListQueryFormViewModel(IDataAccessService dataAccessService)
        {
            DataAccessService = dataAccessService;
            // The request shares this model's data access service, so it must be assigned first.
            AppointmentRequest = new AppointmentRequest(DataAccessService);
            SelectedPatients = new ObservableCollection<Patient>();
            FilteredRequestTypes = new ObservableCollection<RequestType>();
            // Always true inside the constructor, so the grid always starts as an empty
            // collection.
            if (RequestPreviewGrid == null)
                RequestPreviewGrid = new ObservableCollection<AppointmentRequest>();
        }

    }
}
