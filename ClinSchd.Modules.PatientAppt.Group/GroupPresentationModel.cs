using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Interfaces;
using ClinSchd.Infrastructure.Models;
using ClinSchd.Modules.PatientAppt.Group.BenefitEligibility;
using BELBERIA.Domain.Entities.Appointment.Requests;
using BELBERIA.Domain.Entities.JWT;
using BELBERIA.Domain.Entities.JWT.Request;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Entities.SSOiSecureToken;
using BELBERIA.Domain.Entities.SSOiSecureToken.Request;
using BELBERIA.Domain.Entities.VideoVisit;
using BELBERIA.Domain.Entities.VideoVisit.Requests;
using BELBERIA.Domain.Interfaces;
using BELBERIA.Infrastructure;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Commands;

namespace ClinSchd.Modules.PatientAppt.Group
{
    /// <summary>
    /// Behind the appointment dialog (GroupView): the appointment being made, edited, viewed,
    /// moved or walked in (Command), its patient, request, clinic and eligibility, and the saving.
    /// The view's OnModelPropertyChanged hears this model's and its AppointmentData's changes.
    /// </summary>
    public class GroupPresentationModel : BaseViewModel
    {
        private AppointmentData _appointmentData;
        private AppointmentRequest _appointmentRequest;
        private IList<AppointmentType> _appointmentTypes;
        private List<Eligibility> _patientEligibilitiesList;
        private Eligibility _selectedPatientEligibility;
        private bool _eligibilitySelectionEnabled = true;
        private List<NameValue> _veteranDetCodesList = new List<NameValue>();
        private NameValue _selectedVeteranDetCode;
        private NameValue _selectedResourceItem;

        public GroupPresentationModel(IGroupView view, IDataAccessService dataAccessService, IEventAggregator eventAggregator)
        {
            View = view;
            DataAccessService = dataAccessService;
            EventAggregator = eventAggregator;
            View.DataContext = this;
            PropertyChanged += View.OnModelPropertyChanged;
            PrintLetterCommand = new DelegateCommand<string>(PrintLetter);
        }

        public IGroupView View { get; }
        public IDataAccessService DataAccessService { get; }
        public IEventAggregator EventAggregator { get; }

        public string Command { get; set; }
        public SchdResource Resource { get; set; }
        public Patient PatientInformation { get; set; }
        public SchdAppointment SchdAppointment { get; set; }
        public string VVSAppointmentId { get; set; }
        public ValidationMessage ValidationMessage { get; private set; } = new ValidationMessage();
        public ICommand PrintLetterCommand { get; }

        /// <summary>A new value is heard by the view as well.</summary>
        public AppointmentData AppointmentData
        {
            get { return _appointmentData; }
            set
            {
                if (_appointmentData != null) _appointmentData.PropertyChanged -= View.OnModelPropertyChanged;
                _appointmentData = value;
                if (_appointmentData != null) _appointmentData.PropertyChanged += View.OnModelPropertyChanged;
                NotifyPropertyChanged(nameof(AppointmentData));
            }
        }

        /// <summary>Setting the request also lists its desired dates as the veteran DET codes.</summary>
        public AppointmentRequest AppointmentRequest
        {
            get { return _appointmentRequest; }
            set
            {
                _appointmentRequest = value;
                VeteranDetCodesList = value == null
                    ? new List<NameValue>()
                    : value.DesiredApptDates.Where(d => d.HasValue)
                        .Select(d => new NameValue(d.Value.ToShortDateString(), Keys.VaosDetCode.ScheduledAssigned)).ToList();
                NotifyPropertyChanged(nameof(AppointmentRequest));
                NotifyPropertyChanged(nameof(PidDatetime));
            }
        }

        /// <summary>The request's desired date (PID); today without a request.</summary>
        public DateTime PidDatetime
        {
            get { return AppointmentRequest?.DesiredApptDate ?? DateTime.Today; }
        }

        public bool IsVeteranRequest
        {
            get { return AppointmentRequest != null && AppointmentRequest.IsVeteran; }
        }

        public bool IsConsultOrPtCSch
        {
            get { return AppointmentRequest != null && (AppointmentRequest.IsConsult || AppointmentRequest.IsPtCSch); }
        }

        /// <summary>The types the patient may be booked under, read once.</summary>
        public IList<AppointmentType> AppointmentTypes
        {
            get
            {
                if (_appointmentTypes == null)
                    _appointmentTypes = DataAccessService.GetAppointmentTypes(PatientInformation?.IEN);
                return _appointmentTypes;
            }
        }

        public List<Eligibility> PatientEligibilitiesList
        {
            get { return _patientEligibilitiesList; }
            set
            {
                _patientEligibilitiesList = value;
                NotifyPropertyChanged(nameof(PatientEligibilitiesList));
            }
        }

        public Eligibility SelectedPatientEligibility
        {
            get { return _selectedPatientEligibility; }
            set
            {
                _selectedPatientEligibility = value;
                NotifyPropertyChanged(nameof(SelectedPatientEligibility));
            }
        }

        public bool EligibilitySelectionEnabled
        {
            get { return _eligibilitySelectionEnabled; }
            set
            {
                _eligibilitySelectionEnabled = value;
                NotifyPropertyChanged(nameof(EligibilitySelectionEnabled));
            }
        }

        public List<NameValue> VeteranDetCodesList
        {
            get { return _veteranDetCodesList; }
            set
            {
                _veteranDetCodesList = value;
                NotifyPropertyChanged(nameof(VeteranDetCodesList));
            }
        }

        public NameValue SelectedVeteranDetCode
        {
            get { return _selectedVeteranDetCode; }
            set
            {
                _selectedVeteranDetCode = value;
                NotifyPropertyChanged(nameof(SelectedVeteranDetCode));
            }
        }

        /// <summary>The clinic picked in the clinic search box (Value: its IEN).</summary>
        public NameValue SelectedResourceItem
        {
            get { return _selectedResourceItem; }
            set
            {
                _selectedResourceItem = value;
                NotifyPropertyChanged(nameof(SelectedResourceItem));
            }
        }

        /// <summary>
        /// Saves the appointment as the command says: new and walk-in appointments are booked,
        /// an edit saves the note and length, a move books the appointment in the picked clinic and
        /// date; viewing saves nothing. ValidationMessage tells the outcome, with the server's
        /// refusal as its message.
        /// </summary>
        public void ExecuteNewAppointmentCommand(string command)
        {
            ValidationMessage = new ValidationMessage { Title = command };
            string error;
            try
            {
                switch (command)
                {
                    case "New Appointment":
                    case "WalkIn Appointment":
                        AppointmentData.AppointmentID = DataAccessService.AddAppointment(AppointmentData, Resource?.RESOURCEID, RequestParameter(),
                            SelectedPatientEligibility?.EligibilityIen, out error);
                        break;
                    case "Edit Appointment":
                        error = DataAccessService.EditAppointment(AppointmentData);
                        break;
                    case "Block and Move":
                        error = BlockAndMove();
                        break;
                    default:
                        error = string.Empty;
                        break;
                }
            }
            catch (RPCException exception)
            {
                error = exception.Message;
            }

            ValidationMessage.IsValid = string.IsNullOrEmpty(error);
            ValidationMessage.Message = error;
            if (ValidationMessage.IsValid && command != "View Appointment" && command != "Edit Appointment")
            {
                SchdAppointment = new SchdAppointment
                {
                    APPOINTMENTID = AppointmentData.AppointmentID,
                    PATIENTID = AppointmentData.PatientId,
                    PATIENTNAME = PatientInformation?.Name,
                    Patient = PatientInformation,
                    ClinicIen = Resource?.HOSPITAL_LOCATION_ID,
                    ELIGIBILITY = SelectedPatientEligibility?.Name,
                    AppointmentRequest = AppointmentRequest
                };
            }
        }

        /// <summary>The request booked against, as "TYPE|IEN" with the type's letter; "" without one.</summary>
        private string RequestParameter()
        {
            if (AppointmentRequest == null) return string.Empty;
            string ien;
            if (AppointmentRequest.IsEwl) ien = AppointmentRequest.RequestManagmentIen;
            else if (AppointmentRequest.IsConsult) ien = AppointmentRequest.ConsultationRequestIen.ToString();
            else if (AppointmentRequest.IsPtCSch) ien = AppointmentRequest.PtCSchRequestIen.ToString();
            else ien = AppointmentRequest.ApptRequestIen;
            return Keys.AppointmentRequestTypeCode(AppointmentRequest.AppointmentRequestType) + "|" + ien;
        }

        /// <summary>Moves the appointment to the picked clinic (else its own) and the new start; the new IEN replaces the old.</summary>
        private string BlockAndMove()
        {
            var requestData = new BlockAndMoveRequestData
            {
                AppointmentId = AppointmentData.AppointmentID,
                ClinicId = SelectedResourceItem?.Value ?? Resource?.HOSPITAL_LOCATION_ID,
                NewAppointmentDate = AppointmentData.StartTime.ConvertToExternalDateTimeFormat(true, false)
            };
            var response = new ServiceRequestHandler().ProcessRequest(new ServiceRequest("SetBlockAndMove", requestData));
            if (response.Status == ServiceRequestStatus.Error) return string.Join("\n", response.Messages);
            var appointmentId = response.ResponseObject as string;
            if (string.IsNullOrEmpty(appointmentId)) return "The appointment was not moved.";
            AppointmentData.AppointmentID = appointmentId;
            return string.Empty;
        }

        /// <summary>
        /// Whether booking at the start and for the duration needs an overbook: not when every
        /// slot it falls in has room; else an overbook the user confirms, or one that cannot be
        /// made (the user is told).
        /// </summary>
        public Keys.OverbookingStatus CheckOverbook()
        {
            var start = AppointmentData.StartTime;
            var slots = DataAccessService.GetAppointmentSlots(Resource?.RESOURCEID, start.Date, start.Date.AddDays(1));
            var status = OverbookStatus(slots, start, AppointmentData.EndTime, Resource?.Clinic?.MaxOverBooks ?? 0);
            if (status == Keys.OverbookingStatus.Required &&
                !View.ConfirmUser("There is no open slot at " + start.ToString("g") + ". Book this appointment as an overbook?", "Overbook"))
                return Keys.OverbookingStatus.Cannot;
            if (status == Keys.OverbookingStatus.Cannot)
                View.AlertUser("There is no open slot at " + start.ToString("g") + " and you may not overbook it.", "Overbook");
            return status;
        }

        /// <summary>
        /// Holders of the master overbook key may overbook anything; holders of the regular key
        /// only within the clinic's hours and below its maximum of overbooks.
        /// </summary>
        private static Keys.OverbookingStatus OverbookStatus(IList<CSlot> slots, DateTime start, DateTime end, int maxOverBooks)
        {
            var inRange = slots.Where(slot => slot.IsInSlot(start, end)).ToList();
            if (inRange.Count > 0 && inRange.All(slot => slot.HasSlotsAvailable))
                return Keys.OverbookingStatus.NotRequired;
            if (Keys.LoggedInUserMasterOverbook)
                return Keys.OverbookingStatus.Required;
            if (!Keys.LoggedInUserRegularOverbook || inRange.Count == 0 || inRange.Any(OutOfHours))
                return Keys.OverbookingStatus.Cannot;
            return inRange.Max(slot => Math.Max(slot.OverbookedCount, 0)) < maxOverBooks
                ? Keys.OverbookingStatus.Required
                : Keys.OverbookingStatus.Cannot;
        }

        /// <summary>A code that is neither an availability nor an overbook code marks time outside the clinic's hours.</summary>
        private static bool OutOfHours(CSlot slot)
        {
            return CSlot.AvailabilityCodes.IndexOf(slot.SlotCount) < 0 && slot.OverbookedCount < 0;
        }

        /// <summary>
        /// The patient's stored video visit with this id, read through the service layer with the
        /// patient's ICN and a web token; null when any of them cannot be had.
        /// </summary>
        public VideoVisit LoadExistingVideoVisit(string patientId, string videoVisitId)
        {
            var handler = new ServiceRequestHandler();
            var icnResponse = handler.ProcessRequest(new ServiceRequest("GetPatientIcn", new GetPatientIcnRequestData(patientId)));
            var patientIcn = icnResponse.Status == ServiceRequestStatus.Error ? null : icnResponse.ResponseObject as string;
            if (string.IsNullOrEmpty(patientIcn)) return null;

            var secureToken = handler.ProcessRequest(new ServiceRequest("GetSSOiSecureToken", new GetSSOiSecureTokenRequestData())).ResponseObject as SSOiSecureToken;
            if (secureToken == null) return null;
            var tokenResponse = handler.ProcessRequest(new ServiceRequest("GetJsonWebToken", new GetJsonWebTokenRequestData(secureToken.SSOiSecureTokenSoapMessage)));
            var token = tokenResponse.Status == ServiceRequestStatus.Error ? null : (tokenResponse.ResponseObject as JsonWebToken)?.JsonWebTokenString;
            if (string.IsNullOrEmpty(token)) return null;

            var visitResponse = handler.ProcessRequest(new ServiceRequest("GetVideoVisitById", new GetVideoVisitByIdRequestData(videoVisitId.ToLower(), patientIcn, token)));
            return visitResponse.Status == ServiceRequestStatus.Error ? null : visitResponse.ResponseObject as VideoVisit;
        }

        /// <summary>Points the model at the clinic a moved appointment now belongs to.</summary>
        public void UpdateResource(string resourceName)
        {
            var clinic = DataAccessService.SearchPtCSchClinics(resourceName).FirstOrDefault(c => c.Name == resourceName || c.ClinicName == resourceName);
            if (clinic == null) return;
            Resource = new SchdResource
            {
                RESOURCEID = DataAccessService.GetResourceIdByClinicIdAndName(clinic.HOSPITAL_LOCATION_ID, clinic.ClinicName, false, false),
                RESOURCE_NAME = resourceName,
                HOSPITAL_LOCATION_ID = clinic.HOSPITAL_LOCATION_ID,
                ClinicName = clinic.ClinicName,
                Clinic = clinic
            };
        }

        /// <summary>
        /// request is "TYPE|IEN". Asks whether the scheduled request is to leave the list and, if
        /// so, closes it as scheduled: a wait-list entry (EWL) or an appointment request.
        /// </summary>
        public void PromptToRemoveRequest(string request)
        {
            var type = request.Piece("|", 1);
            var ien = request.Piece("|", 2);
            if (string.IsNullOrEmpty(ien)) return;
            if (!View.ConfirmUser("The appointment is booked. Remove the request from the list?", "Remove Request")) return;

            var message = type == Keys.AppointmentRequestTypes.Ewl
                ? DataAccessService.WLClose(ien, Keys.WaitListDispositions.RemovedScheduledAssigned)
                : DataAccessService.ARClose(ien, Keys.WaitListDispositions.RemovedScheduledAssigned);
            if (!string.IsNullOrEmpty(message))
                View.AlertUser(message, "Remove Request");
        }

        /// <summary>The patient letter for the appointment: address block, then clinic, date, time and length.</summary>
        public string LetterText(string appointmentId)
        {
            var address = PatientInformation?.PrimaryContactInfo;
            var lines = new List<string> { PatientInformation?.Name };
            if (address != null)
            {
                lines.Add(address.Street1);
                lines.Add(address.Street2);
                lines.Add((address.City + " " + address.State?.Abbreviation + " " + address.ZipPlus4).Trim());
            }
            lines.Add(string.Empty);
            lines.Add("Your appointment (" + appointmentId + ") at " + (Resource?.ClinicName ?? AppointmentData.ResourceName) + " is on " +
                      AppointmentData.StartTime.ToLongDateString() + " at " + AppointmentData.StartTime.ToShortTimeString() +
                      " for " + AppointmentData.Duration + " minutes.");
            return string.Join(Environment.NewLine, lines.Where(line => line != null));
        }

        private void PrintLetter(string appointmentId)
        {
            var printDialog = new PrintDialog();
            if (printDialog.ShowDialog() != true) return;
            var document = new FlowDocument(new Paragraph(new Run(LetterText(appointmentId))));
            printDialog.PrintDocument(((IDocumentPaginatorSource)document).DocumentPaginator, "Patient Letter");
        }
    }
}
