using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ClinSchd.Infrastructure.Factories;
using ClinSchd.Infrastructure.Interfaces;

namespace ClinSchd.Infrastructure.Models
{
    /// <summary>
    /// A request for an appointment (wait list, recall, consult or appointment request).
    /// </summary>
    public class AppointmentRequest : AsyncValidatableModel
    {
        protected readonly IDataAccessService DataAccessService;

        public AppointmentRequest(IDataAccessService dataAccessService)
        {
            DataAccessService = dataAccessService;
        }

        public string AppointmentRequestType { get; set; }
        public string ApptRequestIen { get; set; }
        public string RequestManagmentIen { get; set; }
        public int PtCSchRequestIen { get; set; }
        public int ConsultationRequestIen { get; set; }
        public string ClinicIen { get; set; }
        public Patient Patient { get; set; }
        public DateTime? DesiredApptDate { get; set; }
        public ServiceSpecialty ServiceSpecialty { get; set; }
        public PatientContact PatientContact { get; set; }

        /// <summary>
        /// The request's type code and IEN, e.g. "A;123"; it names the record the lock calls hold.
        /// </summary>
        public string FileIdentifier => string.Join(";", PatientContactRequestFactory.CreateReadRequestParams(this));
        public string UniqueID => FileIdentifier;

        public bool IsAppt => AppointmentRequestType == Keys.AppointmentRequestTypes.Appt;
        public bool IsEwl => AppointmentRequestType == Keys.AppointmentRequestTypes.Ewl;
        public bool IsPtCSch => AppointmentRequestType == Keys.AppointmentRequestTypes.PtCSch;
        public bool IsConsult => AppointmentRequestType == Keys.AppointmentRequestTypes.Consult;

        private bool? _isVeteran;
        /// <summary>
        /// Follows the request type until the Veteran box sets it; the type itself changes only
        /// when the request is saved.
        /// </summary>
        public bool IsVeteran
        {
            get { return _isVeteran ?? AppointmentRequestType == Keys.AppointmentRequestTypes.Veteran; }
            set { _isVeteran = value; }
        }

        public string ClinName { get; set; }
        public Clinic Clinic { get; set; }
        public string ClinicResourceId { get; set; }
        public string ClinicStopIen { get; set; }
        public string ClinicStopName { get; set; }
        public string Specialty { get; set; }
        public string SpecialtyIen { get; set; }
        public string InstitutionE { get; set; }

        private string _clinicServiceSpecialtyMerge;
        /// <summary>
        /// The clinic, else the clinic stop, else the specialty, unless a name was set.
        /// </summary>
        public string ClinicServiceSpecialtyMerge
        {
            get
            {
                return _clinicServiceSpecialtyMerge ?? (!string.IsNullOrEmpty(ClinName) ? ClinName
                           : !string.IsNullOrEmpty(ClinicStopName) ? ClinicStopName : Specialty);
            }
            set { _clinicServiceSpecialtyMerge = value; }
        }

        private IList<ServiceSpecialty> _serviceSpecialties;
        /// <summary>
        /// The wait-list services and specialties, read once per request.
        /// </summary>
        public IEnumerable<ServiceSpecialty> ServiceSpecialties
        {
            get { return _serviceSpecialties ?? (_serviceSpecialties = DataAccessService.GetEwlServiceSpecialties()); }
        }

        /// <summary>
        /// The services an appointment request can name, found by the search text.
        /// </summary>
        public IList<ServiceSpecialty> GetApptServiceSpecialties(string searchString)
        {
            return DataAccessService.GetApptServiceSpecialties(searchString);
        }

        public string DesiredApptDateShortString => DesiredApptDate.HasValue ? DesiredApptDate.Value.ToShortDateString() : string.Empty;
        public string DesiredPidDate => DesiredApptDateShortString;

        private IEnumerable<DateTime?> _desiredApptDates;
        /// <summary>
        /// The dates of a multiple-appointment series; a single request has just its desired date.
        /// </summary>
        public IEnumerable<DateTime?> DesiredApptDates
        {
            get { return _desiredApptDates ?? new List<DateTime?> { DesiredApptDate }; }
            set { _desiredApptDates = value; }
        }

        public DateTime? OriginatingDate { get; set; }
        public string OriginatingDateDisplay => OriginatingDate.HasValue ? OriginatingDate.Value.ToShortDateString() : string.Empty;
        public DateTime? DateEntered { get; set; }
        public int WaitTime { get; set; }
        public string OriginatingUser { get; set; }
        public string OriginatingUserName { get; set; }
        public string Priority { get; set; }

        private NameValue _requestedBy;
        /// <summary>
        /// Picking who asked for the request (Keys.RequestedByOptions) also sets RequestedByText.
        /// </summary>
        public NameValue RequestedBy
        {
            get { return _requestedBy; }
            set
            {
                _requestedBy = value;
                RequestedByText = value?.Name;
            }
        }
        public string RequestedByText { get; set; }
        public Provider Provider { get; set; }

        private string _requestedByProviderMerge;
        /// <summary>
        /// The provider's name when there is one, else who asked (PATIENT or PROVIDER), unless a
        /// name was set.
        /// </summary>
        public string RequestedByProviderMerge
        {
            get { return _requestedByProviderMerge ?? (!string.IsNullOrEmpty(Provider?.Name) ? Provider.Name : RequestedByText); }
            set { _requestedByProviderMerge = value; }
        }

        public string EnrolleeStatus { get; set; }
        public string RequestManagmentComment { get; set; }
        /// <summary>
        /// The first line of the comment.
        /// </summary>
        public string RequestManagementCommentTrunc => RequestManagmentComment?.Split('\r', '\n')[0];
        public string PatientComment { get; set; }

        public bool MultipleAppointmentsRequired { get; set; }
        public int NumberOfAppointmentsRequired { get; set; }
        public int AppointmentIntervalInDays { get; set; }
        public string MRTCParentRequestIEN { get; set; }
        /// <summary>
        /// The children of an MRTC parent, index for index with MRTCAppointmentIENs (an empty ID
        /// where the child has no appointment).
        /// </summary>
        public List<string> MRTCAppointmentRequestIENs { get; } = new List<string>();
        public List<string> MRTCAppointmentIENs { get; } = new List<string>();
        public bool IsMRTCChild => !string.IsNullOrEmpty(MRTCParentRequestIEN);
        public bool IsMRTCParent => MultipleAppointmentsRequired && !IsMRTCChild;

        public string AppointmentType { get; set; }
        public int Errors { get; set; }

        private bool _chkSvcRelatedEnabled;
        public bool ChkSvcRelatedEnabled
        {
            get { return _chkSvcRelatedEnabled; }
            set
            {
                _chkSvcRelatedEnabled = value;
                NotifyPropertyChanged("ChkSvcRelatedEnabled");
            }
        }

        public DateTime? PtCSchDate { get; set; }
        public DateTime? PtCSchDatePerPatient { get; set; }
        public string PtCSchComment { get; set; }
        public ObservableCollection<Provider> PtCSchProviders { get; } = new ObservableCollection<Provider>();

        private IList<AppointmentType> _ptCSchAppointmentTypes;
        public IList<AppointmentType> PtCSchAppointmentTypes
        {
            get { return _ptCSchAppointmentTypes ?? (_ptCSchAppointmentTypes = DataAccessService.GetPtCSchAppointmentTypes()); }
        }
        public AppointmentType SelectedPtCSchAppointmentType { get; set; }
        public string Fasting { get; set; }
        public string Accession { get; set; }

        public string PhoneContactAttempts { get; set; }
        public string TextContactAttempts { get; set; }
        public string EmailContactAttempts { get; set; }
        public string SecureMessageContactAttempts { get; set; }
        public string LetterContactDate { get; set; }
        public string VAOSRequestID { get; set; }

        /// <summary>
        /// Handler of PatientUpdatedEvent: a saved edit of this request's patient replaces it.
        /// </summary>
        public void PatientUpdate(Patient patient)
        {
            if (patient == null || Patient == null || patient.IEN != Patient.IEN)
                return;

            Patient = patient;
            NotifyPropertyChanged("Patient");
        }
    }
}
