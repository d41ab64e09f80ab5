/*
 * Holds the state of the wait-list query form: lookup lists the form offers, and the user's
 * selections of patients, request types, priority groups and search bounds. BuildFilters turns
 * those selections and the values passed to it into one pipe-delimited filter string. SortField
 * maps the sort text shown in the form to a server field name. FilteredPriorityGroups is not
 * created here, so it must be assigned before BuildFilters runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Models;
using ClinSchd.Infrastructure.Interfaces;
using RmGridColumns = ClinSchd.Infrastructure.Keys.RmGridColumns;

namespace ClinSchd.Modules.Ribbon.ViewModels
{
    public class WaitListQueryFormViewModel : AsyncValidatableModel
    {
        public bool ConsultUrgencyActivated { get; set; }
        public bool IsPtCSchOnly { get; set; }
        private ObservableCollection<AppointmentRequest> _requestPreviewGrid;
        /// <summary>
        /// Built on the first read of WaitTimes and reused after that.
        /// </summary>
        private IList<string> _waitTimes;

        /// <summary>
        /// Set by the constructor and also used by ConsultUrgencyValues and by the
        /// AppointmentRequest built there.
        /// </summary>
        public IDataAccessService DataAccessService;
        private IList<Patient> _patientList;

        public List<ConsultUrgency> ConsultUrgencyValues
        {
            // Calls the data service on every read; nothing is cached here.
            get { return DataAccessService.GetConsultUrgencyValues(); }
        }
        public List<string> ServiceRelatedValues = new List<string>() { "YES", "NO", "BOTH" };
        public List<string> ScVisitValues = new List<string>() { "YES", "NO", "BOTH" }; //For CPRS SC Visit DG PTF-C - 629
        public AppointmentRequest AppointmentRequest;
        public ObservableCollection<AppointmentRequest> RequestPreviewGrid
        {
            get { return _requestPreviewGrid; }
            // Raises the change notice on every set, even when the same collection is assigned
            // again.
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
                if (_waitTimes != null) return _waitTimes;
                // The order here is the order in which the form lists the wait-time choices.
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
        /// Display texts for the sort choice; SortField maps each one to a server field name or to
        /// an empty string.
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
                // Notifies only when a different list instance is assigned; adding or removing
                // items in the same list raises nothing here.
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
            // A fixed lower bound, unlike LatestSearchDate, which is recomputed on every read.
            get { return new DateTime(2012, 1, 1); }
        }

        /// <summary>
        /// Latest date you can search by.
        /// </summary>
        public DateTime LatestSearchDate
        {
            // Four years past the current date, so this bound moves forward each day.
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
            // The selections below start empty so that BuildFilters can count them.
            // FilteredClinics and FilteredPriorityGroups are left null.
            DataAccessService = dataAccessService;
            AppointmentRequest = new AppointmentRequest(DataAccessService);
            SelectedPatients = new ObservableCollection<Patient>();
            FilteredRequestTypes = new ObservableCollection<RequestType>();
            if (RequestPreviewGrid == null)
                RequestPreviewGrid = new ObservableCollection<AppointmentRequest>();
        }


        /// <summary>
        /// The query form's filters as the server's query takes them; a null date or an empty
        /// text sends no segment.
        /// </summary>
        public string BuildFilters(string waitTimeFilter, IEnumerable<string> clinicIens,
            DateTime? originationDateBegin, DateTime? originationDateEnd, DateTime? desiredDateBegin, DateTime? desiredDateEnd,
            string scVisit, string serviceRelated, string urgencyIen, string sortText)
        {
            // Each segment has the form NAME^value, with several values joined by '~' and segments
            // joined by '|'. SORT always comes last, so at least "SORT^" is returned. For example,
            // wait time W, one patient with IEN 12, clinics 3 and 4, no dates and sort PATIENTNAME
            // give WAITTIME^W|PATIENTNAME^12|CLINICS^3~4|SORT^PATIENTNAME.
            string filters = "";
            if (!string.IsNullOrEmpty(waitTimeFilter))
                filters = "WAITTIME^" + waitTimeFilter + "|";
            if (SelectedPatients.Count > 0)
            {
                filters += "PATIENTNAME^";
                // Every IEN is followed by '~' and the last one is trimmed, so patients 5 and 9
                // give PATIENTNAME^5~9|.
                foreach (Patient pat in SelectedPatients)
                    filters += pat.IEN + "~";
                filters = filters.TrimEnd('~');
                filters += "|";
            }

            // The segment is sent only when one to six types are selected; none, or seven or more,
            // sends nothing.
            if (FilteredRequestTypes.Count > 0 && FilteredRequestTypes.Count < 7)
            {
                filters += "REQUESTTYPE^";
                foreach (RequestType request in FilteredRequestTypes)
                {
                    // PtCSch, in any letter case, is sent as R. Every other type is sent as its
                    // first letter, so APPT gives A, and RequestName must be non-null and
                    // non-empty.
                    if (request.RequestName.ToUpper() == "PTCSCH")
                        filters += "R~";
                    else
                        filters += request.RequestName.Substring(0, 1) + "~";
                }
                filters = filters.TrimEnd('~');
                filters += "|";
            }

            if (FilteredPriorityGroups.Count > 0)
            {
                filters += "PRIORITYGROUPS^";
                foreach (PriorityGroup priorityGrp in FilteredPriorityGroups)
                    filters += priorityGrp.PriorityGroupName + "~";
                filters = filters.TrimEnd('~');
                filters += "|";
            }

            // clinicIens must not be null, because ToList throws on null; an empty sequence sends
            // no segment.
            var clinicIenList = clinicIens.ToList();
            if (clinicIenList.Count > 0)
            {
                // IsServiceList changes only the segment's name; the values are the same IEN list
                // either way.
                if (IsServiceList)
                    filters += "SERVICES^";
                else
                    filters += "CLINICS^";

                foreach (var clinicIen in clinicIenList)
                    filters += clinicIen + "~";
                filters = filters.TrimEnd('~');
                filters += "|";
            }

            // Each bound is its own segment written as MM/dd/yyyy, so either end of a range can be
            // left open.
            if (originationDateBegin != null)
            {
                filters += "ORIGINATIONDATE^" + originationDateBegin.Value.ToString("MM/dd/yyyy");
                filters += "|";
            }
            if (originationDateEnd != null)
            {
                filters += "ORIGINATIONDATEEND^" + originationDateEnd.Value.ToString("MM/dd/yyyy");
                filters += "|";
            }
            if (desiredDateBegin != null)
            {
                filters += "DESIREDDATE^" + desiredDateBegin.Value.ToString("MM/dd/yyyy");
                filters += "|";
            }
            if (desiredDateEnd != null)
            {
                filters += "DESIREDDATEEND^" + desiredDateEnd.Value.ToString("MM/dd/yyyy");
                filters += "|";
            }
            // Any non-empty text is sent as given; for example, BOTH gives SCVISIT^BOTH.
            if (!string.IsNullOrEmpty(scVisit))
            {
                filters += "SCVISIT^" + scVisit;
                filters += "|";
            }
            if (!string.IsNullOrEmpty(serviceRelated))
            {
                filters += "SERVICERELATED^" + serviceRelated;
                filters += "|";
            }
            if (!string.IsNullOrEmpty(urgencyIen))
            {
                // The urgency's Ien (the combo's SelectedValue, because the XAML sets
                // SelectedValuePath). GetConsultUrgencyText turns it back into the display name on
                // reload.
                filters += "URGENCY^" + urgencyIen;
                filters += "|";
            }

            // The sort text is added as given, even when it is empty, with no separator after it.
            filters += "SORT^" + sortText;
            // This removes pipes only when the sort text itself ends with them.
            filters = filters.TrimEnd('|');
            return filters;
        }

        /// <summary>
        /// The server's sort field for the sort shown in the form.
        /// </summary>
        public string SortField(string sortText)
        {
            // sortText must not be null, because ToUpper is called on it. Default, in any letter
            // case, yields an empty string.
            string Sort = "";
            if (sortText.ToUpper() != "DEFAULT")
                Sort = sortText.ToUpper();
            if (!string.IsNullOrEmpty(Sort))
            {
                // Texts with no case below pass through uppercased, so SCVisit gives SCVISIT.
                // Patient Name gives PATIENTNAME, and PID gives DESIREDDATE.
                switch (Sort)
                {
                    case "PATIENT NAME":
                        Sort = "PATIENTNAME";
                        break;
                    case "REQUEST":
                        Sort = "REQUESTTYPE";
                        break;
                    case "ORIGINATION DATE":
                        Sort = "ORIGINATIONDATE";
                        break;
                    case "SERVICE RELATED":
                        Sort = "SCVISIT";
                        break;
                    case "PID":
                    case "PID DATE":
                        Sort = "DESIREDDATE";
                        break;
                    case "PRIORITY GROUP":
                        Sort = "PRIORITYGROUP";
                        break;
                    case "CLINIC":
                        Sort = "CLINICS";
                        break;
                    case "WAIT TIME":
                        Sort = "WAITTIME";
                        break;
                }
            }
            return Sort;
        }
    }
}
