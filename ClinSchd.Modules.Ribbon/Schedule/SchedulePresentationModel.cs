using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BELBERIA.Domain.Entities.Appointment.Requests;
using BELBERIA.Domain.Entities.Appointment.Responses;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Infrastructure;
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Factories;
using ClinSchd.Infrastructure.Events;
using ClinSchd.Infrastructure.Interfaces;
using ClinSchd.Infrastructure.Models;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Unity;

namespace ClinSchd.Modules.Ribbon.Schedule
{
    /// <summary>
    /// The one model behind the ribbon (View) and the request queue (PatientQueueView): the
    /// queue's requests, the selected request and patient, and the data access service and event
    /// aggregator both views use. Registered as a single instance; the views are resolved on first
    /// use and get this instance as their model.
    /// </summary>
    public class SchedulePresentationModel : AsyncValidatableModel, ISchedulePresentationModel
    {
        private readonly IUnityContainer _container;
        private IScheduleView _view;
        private IPatientQueueView _patientQueueView;

        public SchedulePresentationModel(IUnityContainer container, IEventAggregator eventAggregator, IDataAccessService dataAccessService)
        {
            _container = container;
            EventAggregator = eventAggregator;
            DataAccessService = dataAccessService;

            // Published by the VAR module when a request or a patient is looked up.
            eventAggregator.GetEvent<VAR_RequestLookupEvent>().Subscribe(payload => PatientQueueView.HandleVAOSRequestFound(payload), ThreadOption.UIThread, true);
            eventAggregator.GetEvent<VAR_PatientLookupEvent>().Subscribe(payload => View.SelectPatient(payload.Patient, true, payload), ThreadOption.UIThread, true);
            // Published after a request is saved or an appointment booked: the queue shows that
            // patient's requests anew.
            eventAggregator.GetEvent<RefreshRMGridEvent>().Subscribe(patient => GetWaitListRecordsForSelectedPatient(patient.IEN, string.Empty, true, false, null, null, null), ThreadOption.UIThread, true);
        }

        public IDataAccessService DataAccessService { get; private set; }
        public IEventAggregator EventAggregator { get; private set; }

        public IScheduleView View
        {
            get { return _view ?? (_view = _container.Resolve<IScheduleView>()); }
        }

        /// <summary>The ribbon as its own class, for the members the interface lacks.</summary>
        public ScheduleView View2
        {
            get { return View as ScheduleView; }
        }

        public IPatientQueueView PatientQueueView
        {
            get { return _patientQueueView ?? (_patientQueueView = _container.Resolve<IPatientQueueView>()); }
        }

        public bool IsManagerUser { get; set; }
        public string Title { get; set; }

        private ObservableCollection<AppointmentRequest> _admittedPatients = new ObservableCollection<AppointmentRequest>();
        public ObservableCollection<AppointmentRequest> AdmittedPatients
        {
            get { return _admittedPatients; }
            set { _admittedPatients = value; NotifyPropertyChanged("AdmittedPatients"); }
        }

        private AppointmentRequest _selectedAppointmentRequest;
        public AppointmentRequest SelectedAppointmentRequest
        {
            get { return _selectedAppointmentRequest; }
            set { _selectedAppointmentRequest = value; NotifyPropertyChanged("SelectedAppointmentRequest"); }
        }

        private IList<Patient> _patientList = new List<Patient>();
        public IList<Patient> PatientList
        {
            get { return _patientList; }
            set { _patientList = value; NotifyPropertyChanged("PatientList"); }
        }

        private string _patientName;
        public string PatientName
        {
            get { return _patientName; }
            set { _patientName = value; NotifyPropertyChanged("PatientName"); }
        }

        /// <summary>The clinic resource whose schedule was last opened.</summary>
        public SchdResource Resource { get; set; }
        public bool IsRequestSelected { get; set; }
        public bool ArePendingAppointmentsVisible { get; set; }
        /// <summary>Set when the request type dialog was closed with no type checked.</summary>
        public bool AppointmetRequestTypeViewNoneChecked { get; set; }

        /// <summary>
        /// Makes the patient the selected one: the patient list holds only this patient.
        /// </summary>
        public void SelectPatient(Patient patient)
        {
            Keys.SelectedPatient = patient;
            PatientList = new List<Patient> { patient };
            PatientName = patient.Name;
        }

        public void AppointmentSelectedEvent(AppointmentRequest appointmentRequest)
        {
            Keys.SelectedAppointmentRequest = appointmentRequest;
            SelectedAppointmentRequest = appointmentRequest;
            IsRequestSelected = appointmentRequest != null;
        }

        /// <summary>Opens the resource's schedule.</summary>
        public void ExecuteSchedulerDisplayCommand(SchdResource resource)
        {
            Resource = resource;
            EventAggregator.GetEvent<SchedulerDisplayEvent>().Publish(resource);
        }

        /// <summary>
        /// Loads the request's patient contact record and its contact attempts.
        /// </summary>
        public void LoadContactAttempts(AppointmentRequest appointmentRequest)
        {
            var patientContactRequestParams = PatientContactRequestFactory.CreateReadRequestParams(appointmentRequest);
            var readReq = new GetPatientContactAttemptsRequest(patientContactRequestParams[0], patientContactRequestParams[1]);
            var rr = (new ServiceRequestHandler()).ProcessRequest(new ServiceRequest("GetPatientContactAttempts", readReq));

            if (rr.Status == ServiceRequestStatus.Success)
            {
                appointmentRequest.PatientContact = ((PatientContactAttemptsResponse)rr.ResponseObject).PatientContact;
            }

            if (appointmentRequest?.PatientContact != null)
                appointmentRequest.PatientContact.ContactAttempts = ContactAttemptFactory.CreateContactAttempts(
                appointmentRequest.PatientContact,
                DataAccessService.GetContactAttempts(
                    PatientContactRequestFactory.CreateReadMulipleRequestParams(
                        appointmentRequest.PatientContact)));
        }

        /// <summary>
        /// Saves the request grid's column settings the user preferences window hands over on
        /// the server, and keeps them for the window's next opening.
        /// </summary>
        public void SaveUserPreferences(List<string> lines)
        {
            Keys.UserPrefList = lines;
            var result = DataAccessService.SaveUserPreferences(lines);
            if (!string.IsNullOrEmpty(result))
                View.AlertUser(result, "User Preferences");
        }

        /// <summary>
        /// Reads the user's saved column settings; the ribbon's controller calls it once at start.
        /// </summary>
        public void LoadUserPreferences()
        {
            Keys.UserPrefList = DataAccessService.GetUserPreferences();
        }

        /// <summary>
        /// Fills the queue with the requests the last wait-list query loaded.
        /// </summary>
        public void LoadWaitList()
        {
            AdmittedPatients.Clear();
            foreach (var request in Keys.AppointmentRequestWaitListTables.AllAppointmentRequests)
                AdmittedPatients.Add(request);
        }

        /// <summary>
        /// Loads the next records of the current query, in its sort, when the pager moves past the
        /// loaded ones.
        /// </summary>
        public void WaitList_Changing()
        {
            var errorMessages = new List<string>();
            if (DataAccessService.GetFilteredWaitListRecords(Keys.WaitListCurrentFilter, Keys.WaitListQueryLastRec, false, Keys.WaitListCurrentSort, errorMessages))
                LoadWaitList();
            else
                View.AlertUser(string.Join("\n", errorMessages), "Request Query");
        }

        /// <summary>
        /// Queries the patient's requests and selects the one of the given type and IEN.
        /// </summary>
        public void GetWaitListRecordsForSelectedPatient(string patientIen, string lastRecord, bool newQuery, bool selectRequest,
            string requestType, string requestIen, AppointmentRequest appointmentRequest)
        {
            var errorMessages = new List<string>();
            if (!DataAccessService.GetFilteredWaitListRecords("PATIENTNAME^" + patientIen, lastRecord, newQuery, string.Empty, errorMessages))
            {
                View.AlertUser(string.Join("\n", errorMessages), "Request Query");
                return;
            }
            LoadWaitList();
            if (selectRequest)
                SelectedAppointmentRequest = AdmittedPatients.FirstOrDefault(r => r.AppointmentRequestType == requestType && r.RequestManagmentIen == requestIen)
                                             ?? appointmentRequest;
        }

        /// <summary>
        /// Closes the request on the server with the disposition (a wait-list entry through the
        /// wait-list close) and takes it off the queue.
        /// Returns false, after telling the user, when the server refuses.
        /// </summary>
        public bool RemoveAppointmentRequest(AppointmentRequest appointmentRequest, string disposition)
        {
            return CloseRequest(appointmentRequest, appointmentRequest.RequestManagmentIen, disposition);
        }

        public bool RemovePtCSchRequest(AppointmentRequest appointmentRequest, string disposition)
        {
            return CloseRequest(appointmentRequest, appointmentRequest.PtCSchRequestIen.ToString(), disposition);
        }

        private bool CloseRequest(AppointmentRequest appointmentRequest, string requestIen, string disposition)
        {
            var result = appointmentRequest.IsEwl
                ? DataAccessService.WLClose(requestIen, disposition)
                : DataAccessService.ARClose(requestIen, disposition);
            if (!string.IsNullOrEmpty(result))
            {
                View.AlertUser(result, "Request Disposition");
                return false;
            }
            AdmittedPatients.Remove(appointmentRequest);
            Keys.AppointmentRequestWaitListTables.AllAppointmentRequests.Remove(appointmentRequest);
            if (SelectedAppointmentRequest == appointmentRequest)
                SelectedAppointmentRequest = null;
            return true;
        }
    }
}
