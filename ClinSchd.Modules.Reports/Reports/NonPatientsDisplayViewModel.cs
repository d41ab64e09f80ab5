/*
 * View model for the non-display patients report, raising property notifications through
 * NotifyPropertyChanged inherited from AsyncValidatableModel. Disabled clinics are fetched once at
 * construction, and the request list is replaced as a whole on each load. Patient search results
 * arrive through SearchStringChanged, which empties the current list, ignores null or short
 * strings, and otherwise runs a patient lookup whose callback assigns PatientList.
 */
using System.Collections.Generic;
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Interfaces;
using ClinSchd.Infrastructure.Models;

namespace ClinSchd.Modules.Reports.Reports
{
    public class NonPatientsDisplayViewModel : AsyncValidatableModel
    {
        public IDataAccessService DataAccessService;
        private IList<Patient> _patientList;
        private IList<NonDisplayPatientRequest> _nonDisplayPatientRequests;

        public IList<NonDisplayPatientRequest> NonDisplayPatientRequests
        {
            get => _nonDisplayPatientRequests;
            set
            {
                _nonDisplayPatientRequests = value;
                NotifyPropertyChanged("NonDisplayPatientRequests");
            }
        }

        public IList<DisabledClinic> DisabledClinics { get; }

        public string SelectedPatient { get; set; }
        public NonPatientsDisplayViewModel(IDataAccessService dataAccessService)
        {
            DataAccessService = dataAccessService;
            // Read once here; the getter-only property keeps this list reference for the view
            // model's lifetime.
            DisabledClinics = DataAccessService.GetDisabledClinics();
        }

        public IList<string> PatientListStr { get; set; }

        /// <summary>
        /// The requests of the patient, of the clinic, or of both; an empty IEN leaves that filter
        /// out. Replacing the whole list raises the change notification that refreshes the grid.
        /// </summary>
        public void LoadNonDisplayPatientRequests(string patientIen, string clinicIen)
        {
            NonDisplayPatientRequests = DataAccessService.GetNonDisplayPatientRequests(patientIen, clinicIen);
        }

        public IList<Patient> PatientList
        {
            get => _patientList;
            set
            {
                // Assigning the same list reference raises no notification.
                if (_patientList != value)
                {
                    _patientList = value;
                    NotifyPropertyChanged("PatientList");
                }
            }
        }

        public bool GetHiddenRecords(string inputType, string input)
        {
            return true;
        }
        //-------------------------for PatientSearchString--------------------------------------
        public void SearchStringChanged(string newSearchString)
        {
            // The old results are emptied in place before the length checks, so a too-short string
            // still leaves an empty list.
            if (_patientList != null)
                _patientList.Clear();

            if (newSearchString == null) return;
            if (newSearchString.Length < Keys.PatientSearchCharMin) return;

            var tempPatient = new Patient(DataAccessService) { IsAsync = false };

            Dispatcher.Invoke(() =>
                tempPatient.GetPatients(newSearchString, (s, args) =>
                {
                    lock (args)
                    {
                        // The as cast yields null, and so a null PatientList, when the result is
                        // not an IList<Patient>.
                        PatientList = args.Result as IList<Patient>;
                    }
                }));
        }
    }
}
