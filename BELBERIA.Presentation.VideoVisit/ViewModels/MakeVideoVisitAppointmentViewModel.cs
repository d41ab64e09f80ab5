/*
 * Backs the window that creates, edits or views a video visit tied to one clinic appointment,
 * picking the mode from the edit flag and whether a visit id was given. Construction reads the
 * appointment's patient, provider and clinic details through ServiceRequestHandler requests named
 * by string. For View and Edit it then lays the stored visit over those details, fetched with a
 * JSON web token that is exchanged for a secure token. Contact preferences, time zones and the
 * mobile-device flag on VistaVideoVisitInfo drive the bound visibility and layout properties.
 * Guests and staff sit in observable collections whose add commands stop at five entries. Saving
 * validates the form, then on worker threads gets a fresh token, sends a create or edit request
 * and, for a new visit, attaches the visit id to the appointment before reporting and closing the
 * window.
 */
namespace BELBERIA.Presentation.VideoVisit.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using BELBERIA.Domain.Entities.JWT;
    using BELBERIA.Domain.Entities.JWT.Request;
    using BELBERIA.Domain.Entities.ServiceRequest;
    using BELBERIA.Domain.Entities.SSOiSecureToken;
    using BELBERIA.Domain.Entities.SSOiSecureToken.Request;
    using BELBERIA.Domain.Entities.VideoVisit;
    using BELBERIA.Domain.Entities.VideoVisit.Enums;
    using BELBERIA.Domain.Entities.VideoVisit.Requests;
    using BELBERIA.Domain.Interfaces;
    using BELBERIA.Infrastructure;
    using Prism.Commands;
    using BELBERIA.Presentation.Infrastructure.MVVM;
    using BELBERIA.Presentation.Infrastructure.Resources;
    using BELBERIA.Presentation.Infrastructure.Views;
    using BELBERIA.Presentation.VideoVisit.Views;
    using System.Windows;
    using System.Text.RegularExpressions;
    using System.Collections.ObjectModel;
    using System.Configuration;
    using DelegateCommand = Prism.Commands.DelegateCommand;
    using MvvmDelegateCommand = BELBERIA.Presentation.Infrastructure.MVVM.DelegateCommand;

    /// <summary>
    /// ViewModel for MakeVideoVisitAppointment page
    /// </summary>
    public class MakeVideoVisitAppointmentViewModel : ViewModelBase
    {
        /// <summary>
        /// Service message text that, when found inside a failed create or id-attachment response,
        /// makes the error dialog carry the configured help link.
        /// </summary>
        private const string VVS_PIV_ERROR = "Your PIV Card is not linked to your VistA instance.";
        /// <summary>
        /// Application-settings key read once in the constructor to get the help link used by the
        /// authentication and linking error dialogs.
        /// </summary>
        private const string PIV_LINK_VISTA_URL_SETTING = "pivInstructionsUrl";
        /// <summary>
        /// Caption passed alongside the help link to every error dialog that may show it.
        /// </summary>
        private const string PIV_LINK_VISTA_URL_TEXT = "For Help with linking your PIV, click here";

        // Recommended email regex from http://emailregex.com/
        const String emailpattern = @"^((?!.*?\.\.)([a-zA-Z0-9!#$%&'*+/=?_`{|}~-]|([a-zA-Z0-9!#$%&'*+/=?_`{|}~-](?:[a-zA-Z0-9.!#$%&'*+/=?_`{|}~-]{0,61}[a-zA-Z0-9!#$%&'*+/=?_`{|}~-])))+@([a-zA-Z0-9]|([a-zA-Z0-9](?:[a-zA-Z0-9.-]{0,61}[a-zA-Z0-9])))+\.[a-zA-Z0-9](?:[a-zA-Z0-9-]{0,61}[a-zA-Z0-9]))+$|^$";
        /// <summary>
        /// Worked cases: ten bare digits match, as do groups split by a space, dot or dash, an area
        /// code in parentheses, or a leading plus with one or two digits and whitespace; nine or
        /// eleven bare digits fail.
        /// </summary>
        const String phonepattern = @"^(\+\d{1,2}\s)?\(?\d{3}\)?[\s.-]?\d{3}[\s.-]?\d{4}$"; //accepts all 10-digit phone formats, and excludes any format not equivalent to that (doesn't take into account the number itself)

        /// <summary>
        /// Null when the setting is absent from the configuration file, since AppSettings returns
        /// null for a missing key; it is handed to dialogs unchanged.
        /// </summary>
        private string _pivLinkVistaUrl;

        #region Member Variables
        /// <summary>
        /// Starts true and is set false once a save begins; it is never set back, because every
        /// outcome after that point closes the window.
        /// </summary>
        private bool _isMakeVideoVisitAppointmentButtonEnabled = true;

        /// <summary>
        /// Dialog owner and source of the text boxes focused during validation; it stays null when
        /// only the window-free constructor has run.
        /// </summary>
        private MakeVideoVisitAppointment _makeVideoVisitAppointmentWindow;
        private VistaVideoVisitInfo _vistaVideoVisitInfo;
        /// <summary>
        /// Both contact lists start empty and are replaced with new collections when a stored visit
        /// is mapped in.
        /// </summary>
        private ObservableCollection<VideoVisitContact> _assignedGuests = new ObservableCollection<VideoVisitContact>();
        private ObservableCollection<VideoVisitContact> _assignedStaffMembers = new ObservableCollection<VideoVisitContact>();
        private bool _hasMobileGfe;
        private bool _isMobileGfeCheckboxEnabled;
        /// <summary>
        /// Built once in the constructor from the patient, clinic and the raw appointment DateTime;
        /// SaveVideoVisitAppointmentId fills in the visit id just before sending it.
        /// </summary>
        SaveVideoVisitAppointmentIdRequestData saveVideoVisitAppointmentId;
        private PatientPreferredContactMethodEnum _patientPreferredContactMethod;
        private ProviderPreferredContactMethodEnum _providerPreferredContactMethod;
        /// <summary>
        /// Sorted Description texts of the TimeZoneEnums members, filled by
        /// GetTimeZonesDescriptions for the dropdowns.
        /// </summary>
        private List<string> _timeZoneEnumDescriptions;
        private string _selectedPatientTimeZone;
        private string _selectedProviderTimeZone;

        #endregion Member Variables

        /// <summary>
        /// Gets the BELBERIA.Domain.Entities.VideoVisit.VistaVideoVisitInfo object
        /// </summary>
        public VistaVideoVisitInfo VistaVideoVisitInfo
        {
            get
            {
                return _vistaVideoVisitInfo;
            }
            set
            {
                // The comparison is by reference, so assigning the instance already held returns
                // here and raises no PropertyChanged; UpdateVistaVideoVisitInfo raises it directly
                // instead.
                if (value == _vistaVideoVisitInfo) return;
                _vistaVideoVisitInfo = value;
                OnPropertyChanged(nameof(VistaVideoVisitInfo));
            }
        }

        /// <summary>
        /// Gets or sets the HasMobileGfe member
        /// </summary>
        public bool HasMobileGfe
        {
            get
            {
                return _hasMobileGfe;
            }
            set
            {
                _hasMobileGfe = value;
                var hasMobileGfe = _hasMobileGfe;
                // Mirrors the checkbox into the patient record so that the create or edit request,
                // which is built from VistaVideoVisitInfo, carries the current value.
                if (VistaVideoVisitInfo?.Patient?.HasMobileGFE != null)
                    VistaVideoVisitInfo.Patient.HasMobileGFE = _hasMobileGfe;
                OnPropertyChanged(nameof(HasMobileGfe));
            }
        }

        /// <summary>
        /// Gets or sets if the Mobile Gfe checkbox is enabled
        /// </summary>
        public bool IsMobileGfeCheckboxEnabled
        {
            get
            {
                return _isMobileGfeCheckboxEnabled;
            }
            set
            {
                _isMobileGfeCheckboxEnabled = value;
                OnPropertyChanged(nameof(IsMobileGfeCheckboxEnabled));
            }
        }

        /// <summary>
        /// Gets the AppointmentDateTime from VistaVideoVisitInfo object
        /// </summary>
        public string AppointmentDateTime
        {
            get
            {
                // A null info object, null string or unparsable text makes TryParse fail, and the
                // property then yields an empty string instead of throwing.
                bool parsed = DateTimeOffset.TryParse(VistaVideoVisitInfo?.VistaVideoVisitAppointmentInfo?.AppointmentDateTime, out DateTimeOffset newStartDateTime);
                // Uses the parsed value's own clock time without converting the offset; a time of
                // 09:05 renders as the current-culture month, day and year followed by "@09:05".
                var appointmentDateTime = parsed ? newStartDateTime.DateTime.ToString("MMM dd, yyyy") + "@" + newStartDateTime.DateTime.ToString("HH:mm") : string.Empty;
                return appointmentDateTime;
            }
        }

        /// <summary>
        /// Gets the TimeZone strings to populate our dropdown
        /// </summary>
        public IEnumerable<string> TimeZoneEnumValues => Enum.GetNames(typeof(TimeZoneEnums)).Cast<string>();

        /// <summary>
        /// Gets and sets a value indicating whether MakeVideoVisitAppointment button is enabled
        /// </summary>
        public bool IsMakeVideoVisitAppointmentButtonEnabled
        {
            get
            {
                return _isMakeVideoVisitAppointmentButtonEnabled;
            }
            set
            {
                if (value == _isMakeVideoVisitAppointmentButtonEnabled) return;
                _isMakeVideoVisitAppointmentButtonEnabled = value;
                OnPropertyChanged(nameof(IsMakeVideoVisitAppointmentButtonEnabled));
            }
        }

        private PageModeEnum PageMode
        {
            get
            {
                // IsEdit takes precedence over the id, so an edit with an empty id is still Edit;
                // an id alone means View and neither means Create. The constructor sets IsEdit and
                // VideoVisitId partway through, so earlier reads see Create.
                if (IsEdit)
                    return PageModeEnum.Edit;
                else if (!string.IsNullOrEmpty(VideoVisitId))
                    return PageModeEnum.View;
                else
                    return PageModeEnum.Create;
            }
        }

        private string VideoVisitId { get; set; }

        private bool IsEdit { get; set; }

        /// <summary>
        /// Patient email taken from the appointment details before any stored visit is mapped; it
        /// is used only by the Create-mode confirmation prompt.
        /// </summary>
        private string PrePopulatedEmail { get; set; }

        /// <summary>
        /// Patient cell phone from the appointment details, recorded only when non-empty, for the
        /// same confirmation prompt.
        /// </summary>
        public string PrePopulatedCellPhone { get; set; }

        /// <summary>
        /// Stored visit fetched for View and Edit or handed in from a notification; null otherwise,
        /// and in Edit a null value makes the window close as soon as it loads.
        /// </summary>
        private VideoVisit VideoVisit { get; set; }

        /// <summary>
        /// Gets the text for SaveButton
        /// </summary>
        public string SaveButtonText
        {
            get
            {
                switch (PageMode)
                {
                    case PageModeEnum.Edit:
                        return "Update Video Visit Appointment";
                    case PageModeEnum.View:
                        return "Ok";
                    case PageModeEnum.Create:
                    default:
                        return "Make Video Visit Appointment";
                }
            }
        }

        private PatientPreferredContactMethodEnum PatientPreferredContactMethod
        {
            get
            {
                return _patientPreferredContactMethod;
            }
            // Setting this raises no notification for the visibility and layout properties derived
            // from it; SetContactPreferences raises those after assigning both methods.
            set { _patientPreferredContactMethod = value; OnPropertyChanged("patientPreferredContactMethod"); }
        }

        private ProviderPreferredContactMethodEnum ProviderPreferredContactMethod
        {
            get
            {
                return _providerPreferredContactMethod;
            }
            set { _providerPreferredContactMethod = value; OnPropertyChanged("providerPreferredContactMethod"); }
        }

        /// <summary>
        /// Worked cases: patient preference Email gives "4", Phone gives "3" because the email
        /// field is hidden, and Both gives "4".
        /// </summary>
        public string PatientVisibilityLayout4 => PatientEmailVisibility == Visibility.Hidden ? "3" : "4";

        /// <summary>
        /// Only preference Both shows both fields and gives "5"; Email, Phone or any other value
        /// gives "4".
        /// </summary>
        public string PatientVisibilityLayout5 => (PatientEmailVisibility != Visibility.Hidden && PatientPhoneVisibility != Visibility.Hidden) ? "5" : "4";

        /// <summary>
        /// Provider counterpart: "4" for SecondaryEmail or Both, "3" for Phone, None or any other
        /// value.
        /// </summary>
        public string ProviderVisibilityLayout4 => ProviderAlternateEmailVisibility == Visibility.Hidden ? "3" : "4";

        /// <summary>
        /// Gets the text for CancelButton
        /// </summary>
        public string CancelButtonText => PageMode == PageModeEnum.View ? "Close" : "Cancel";

        /// <summary>
        /// Gets the OkButtonVisibility
        /// </summary>
        public Visibility OkButtonVisibility => PageMode == PageModeEnum.View ? Visibility.Hidden : Visibility.Visible;

        /// <summary>
        /// Gets the ResendButtonVisibility.  Invievitation is only available on View.
        /// </summary>
        public Visibility ResendButtonVisibility => PageMode == PageModeEnum.View ? Visibility.Visible : Visibility.Hidden;

        /// <summary>
        /// Gets the LaunchButtonVisibility
        /// </summary>
        public Visibility LaunchButtonVisibility => PageMode == PageModeEnum.View && !string.IsNullOrEmpty(VideoVisit?.ProviderVisitUrl) ? Visibility.Visible : Visibility.Hidden;

        /// <summary>
        /// Gets the visibility indicator for the Patient's email
        /// </summary>
        public Visibility PatientEmailVisibility => (PatientPreferredContactMethod == PatientPreferredContactMethodEnum.Email || PatientPreferredContactMethod == PatientPreferredContactMethodEnum.Both) ? Visibility.Visible : Visibility.Hidden;

        /// <summary>
        /// Gets the visibility indicator for the Patient's phone
        /// </summary>
        public Visibility PatientPhoneVisibility => (PatientPreferredContactMethod == PatientPreferredContactMethodEnum.Phone || PatientPreferredContactMethod == PatientPreferredContactMethodEnum.Both) ? Visibility.Visible : Visibility.Hidden;

        /// <summary>
        /// Gets the visibility indicator for the Provider's alternate email
        /// </summary>
        public Visibility ProviderAlternateEmailVisibility => (ProviderPreferredContactMethod == ProviderPreferredContactMethodEnum.SecondaryEmail || ProviderPreferredContactMethod == ProviderPreferredContactMethodEnum.Both) ? Visibility.Visible : Visibility.Hidden;

        /// <summary>
        /// Gets the visibility indicator for the Provider's phone
        /// </summary>
        public Visibility ProviderPhoneVisibility => (ProviderPreferredContactMethod == ProviderPreferredContactMethodEnum.Phone || ProviderPreferredContactMethod == ProviderPreferredContactMethodEnum.Both) ? Visibility.Visible : Visibility.Hidden;

        /// <summary>
        /// Gets the contact enum values
        /// </summary>
        public IEnumerable<string> PatientContactEnumValues => Enum.GetNames(typeof(PatientPreferredContactMethodEnum)).Cast<string>();

        /// <summary>
        /// Gets the contact enum values
        /// </summary>
        public IEnumerable<string> ProviderContactEnumValues => Enum.GetNames(typeof(ProviderPreferredContactMethodEnum)).Cast<string>();

        public string WindowTitle
        {
            get
            {
                switch (PageMode)
                {
                    case PageModeEnum.Edit:
                        return "Edit Video Visit";
                    case PageModeEnum.View:
                        return "View Video Visit";
                    case PageModeEnum.Create:
                    default:
                        return "Create Video Visit";
                }
            }
        }

        /// <summary>
        /// Same mapping as WindowTitle except that Create reads "Make Video Visit".
        /// </summary>
        public string TabName
        {
            get
            {
                switch (PageMode)
                {
                    case PageModeEnum.Edit:
                        return "Edit Video Visit";
                    case PageModeEnum.View:
                        return "View Video Visit";
                    case PageModeEnum.Create:
                    default:
                        return "Make Video Visit";
                }
            }
        }

        /// <summary>
        /// True in Create and Edit alike, so editable controls bound to it stay active unless the
        /// visit is only being viewed.
        /// </summary>
        public bool EditCreateMode => !(PageMode == PageModeEnum.View);

        /// <summary>
        /// Edit and View both give false, so controls bound here are usable only while creating.
        /// </summary>
        public bool CreateOnlyMode => PageMode == PageModeEnum.Create;

        /// <summary>
        /// Gets or sets the collection of assigned guests
        /// </summary>
        public ObservableCollection<VideoVisitContact> AssignedGuests
        {
            get
            {
                return _assignedGuests;
            }
            // The add commands read Count from whichever collection is current, so replacing the
            // collection keeps their limit checks on the new list.
            set
            {
                if (value == _assignedGuests) return;
                _assignedGuests = value;
                OnPropertyChanged(nameof(AssignedGuests));
            }
        }

        /// <summary>
        /// Gets or sets the collection of assigned Staff Members
        /// </summary>
        public ObservableCollection<VideoVisitContact> AssignedStaffMembers
        {
            get
            {
                return _assignedStaffMembers;
            }
            set
            {
                if (value == _assignedStaffMembers) return;
                _assignedStaffMembers = value;
                OnPropertyChanged(nameof(AssignedStaffMembers));
            }
        }

        /// <summary>
        /// Builds the "MMM dd, yyyy@time" text sent with the appointment-details request, with the
        /// month upper-cased. TruncateSeconds chooses HH:mm over HH:mm:ss. FixZeroTime1 moves only
        /// exact midnight up one unit: 00:00 becomes 00:01, or 00:00:00 becomes 00:00:01, while
        /// 00:00:30 is left alone.
        /// </summary>
        public string ConvertToExternalDateTimeFormat(DateTime inputDate, bool TruncateSeconds, bool FixZeroTime1)
        {
            string TempS1 = string.Empty;
            string outputDate;
            if (TruncateSeconds)
            {
                outputDate = inputDate.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture);
                if (FixZeroTime1)
                    outputDate = outputDate.Replace("00:00", "00:01");
            }
            else
            {
                outputDate = inputDate.ToString("HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                if (FixZeroTime1)
                    outputDate = outputDate.Replace("00:00:00", "00:00:01");
            }
            // The month and day use the current culture and the time the invariant culture, and
            // the year is the plain number; an input at 14:30:45 with TruncateSeconds ends in
            // "@14:30".
            TempS1 = inputDate.ToString("MMM").ToUpper() + " " + inputDate.ToString("dd") + ", " + (inputDate.Year).ToString() + "@" + outputDate;
            return TempS1;
        }
        /// <summary>
        /// Initializes a new instance of the MakeVideoVisitAppointmentViewModel class
        /// </summary>
        public MakeVideoVisitAppointmentViewModel(string patientIen, string clinicIen, DateTime appointmentDateTime, string duration, MakeVideoVisitAppointment makeVideoVisitAppointmentWindow, bool isEdit, string visdeoVisitId, VideoVisit oldVideoVisit = null, string clinicName = "")
            : this(patientIen, clinicIen, appointmentDateTime, duration, isEdit, visdeoVisitId, oldVideoVisit, clinicName)
        {
            // Runs after the window-free constructor has loaded all data, so the window reference
            // and the commands below do not exist while loading takes place.
            _makeVideoVisitAppointmentWindow = makeVideoVisitAppointmentWindow;
            // Only the guest and staff add commands get can-execute checks, both tied to the
            // five-entry limit; the alert commands are always executable.
            AddNewGuestCommand = new DelegateCommand(ExecuteAddNewGuestCommand, CanExecuteAddNewGuestCommand);
            AddNewStaffMemberCommand = new Prism.Commands.DelegateCommand<Window>(ExecuteAddNewStaffMemberCommand, CanExecuteAddNewStaffMemberCommand);
            AlertUserOfMissingICNCommand = new Prism.Commands.DelegateCommand<Window>(ExecuteAlertUserOfMissingICNCommand);
            AlertUserOfMissingClinicTimeZoneCommand = new Prism.Commands.DelegateCommand<Window>(ExecuteAlertUserOfMissingClinicTimeZoneCommand);
            AlertUserOfPopulatedFieldsCommand = new Prism.Commands.DelegateCommand<Window>(ExecuteAlertUserOfPrePopulatedFieldsCommand);
            AlertIncorrectCertSelectedCommand = new Prism.Commands.DelegateCommand<Window>(ExecuteAlertIncorrectCertSelectedCommand);
            // Bound to the preference dropdowns; re-reads both preference strings from the model
            // and refreshes every dependent visibility and layout property.
            PreferredContactChanged = new Prism.Commands.DelegateCommand<Window>(setContactPreferences);

            // Edit is a special case
            if (PageMode == PageModeEnum.Edit && this.VideoVisit == null)
            {
                var errorMsgProblemLoadingVideoVisitDetail = "Unable to load Video Visit details. There was a problem with the selected authentication method. Please ensure you have selected the correct certificate.";
                // Shown with no owner because the window has not been displayed yet; the other
                // constructor returned early in this case, so the mobile-device flag and contact
                // preferences were never set.
                TELDANOMessageWindow.DisplayDialog(TELDANOMessageWindowSeverityEnum.ErrorSeverity.Error, "Video Visit Service Error", errorMsgProblemLoadingVideoVisitDetail, null, TELDANOMessageWindowDisplayEnum.TELDANOMessageType.Ok,
                    _pivLinkVistaUrl, PIV_LINK_VISTA_URL_TEXT);
                // The window closes as soon as it has loaded, before its alerts, so a visit that
                // could not be read is never edited.
                makeVideoVisitAppointmentWindow.Loaded += (sender, e) => makeVideoVisitAppointmentWindow.Close();
            }
        }

        /// <summary>
        /// Reads the appointment's video visit information and, for View and Edit, the stored
        /// visit; builds no command and names no window, so the form's values and requests can be
        /// had without one.
        /// </summary>
        public MakeVideoVisitAppointmentViewModel(string patientIen, string clinicIen, DateTime appointmentDateTime, string duration, bool isEdit, string visdeoVisitId, VideoVisit oldVideoVisit = null, string clinicName = "")
        {
            // Read before anything else so the help link is ready for any dialog; null when the
            // setting is missing.
            _pivLinkVistaUrl = ConfigurationManager.AppSettings[PIV_LINK_VISTA_URL_SETTING];

            // Seconds are dropped and an exact-midnight appointment is sent as 00:01, following
            // ConvertToExternalDateTimeFormat.
            var appointmentDateTimeExternal = ConvertToExternalDateTimeFormat(appointmentDateTime, true, true);

            // Get the VistaVideoVisitInfo object
            VistaVideoVisitInfo = getVistaVideoVisitInfo(patientIen, clinicIen, appointmentDateTimeExternal);
            // Propagates to the caller, so no view model is produced when the appointment details
            // cannot be read.
            if (VistaVideoVisitInfo == null) throw new Exception("There was a problem with GetVideoVisitInfo");

            // Reset VistaVideoVisitInfo SystemInfo
            SetClinicInfo(clinicIen, clinicName);

            // Create the VistaVideoVisitAppointmentInfo object
            string apptDate = VistaVideoVisitInfo.Appointment.ApptDtTm;
            // Seeds the appointment info from the appointment time returned by the details
            // request, not from the DateTime parameter, together with the given duration;
            // AppointmentDateTime formats this value.
            VistaVideoVisitInfo.VistaVideoVisitAppointmentInfo = new VistaVideoVisitAppointmentInfo(apptDate, duration);

            // The dropdown list is filled before the selections are set from the model.
            GetTimeZonesDescriptions();
            // First pass: empty patient and provider zones take the clinic's zone; for View and
            // Edit it runs again after the stored visit overwrites them.
            SetInitialTimeZones();

            // Keeps the raw DateTime rather than the formatted text sent earlier, for the later
            // attachment of the visit id.
            saveVideoVisitAppointmentId = new SaveVideoVisitAppointmentIdRequestData(patientIen, clinicIen, appointmentDateTime);
            // PageMode depends on this and VideoVisitId, so from here on it can report Edit or
            // View.
            IsEdit = isEdit;
            if (VistaVideoVisitInfo.Patient != null)
            {
                // Taken before any stored visit is mapped, so the confirmation prompt lists the
                // values from the appointment details.
                if (!string.IsNullOrEmpty(VistaVideoVisitInfo.Patient.Email))
                    PrePopulatedEmail = VistaVideoVisitInfo.Patient.Email;

                if (!String.IsNullOrEmpty(VistaVideoVisitInfo.Patient.CellPhone))
                    PrePopulatedCellPhone = VistaVideoVisitInfo.Patient.CellPhone;
            }
            VideoVisitId = visdeoVisitId;

            // Null when the look-up fails; LoadExistingVideoVisit and the mobile-device look-up
            // then do nothing.
            string patientIcn = getPatientIcn(patientIen);
            // One token serves both the stored visit and the HasMobileGfe look-up below, so the
            // certificate is asked for once.
            var jsonWebToken = getJsonWebToken();
            // getJsonWebToken returns null after a failed exchange and an empty token object when
            // no secure token came back; the null-conditional read covers the null case.
            var jsonWebTokenString = jsonWebToken?.JsonWebTokenString;
            if (PageMode == PageModeEnum.View || PageMode == PageModeEnum.Edit)
            {
                LoadExistingVideoVisit(patientIcn, jsonWebTokenString);
                // Runs again because mapping replaced both zones with the stored visit's values;
                // empty ones fall back to the clinic zone again and the exception mapping is
                // reapplied.
                SetInitialTimeZones();
            }

            // came from webvisit notification
            if (oldVideoVisit != null)
            {
                // A caller-supplied visit is laid over whatever was loaded, in any mode, without
                // fetching anything.
                this.VideoVisit = oldVideoVisit;
                MapVideoVisitToExistingInfo();
            }

            // Edit is a special case: the window's constructor reports it and closes the view
            if (PageMode == PageModeEnum.Edit && this.VideoVisit == null)
                return;

            // Get the HasMobileGfe indicator
            if (!string.IsNullOrEmpty(jsonWebTokenString))
            {
                // Skipped entirely when there is no token string, leaving the checkbox unchecked
                // and disabled at its defaults.
                bool hasGfe = getPatientHasMobileGfe(patientIcn, jsonWebTokenString);
                if (hasGfe)
                {
                    // A new visit starts checked; an existing one keeps its stored flag, or
                    // unchecked when that flag is null.
                    if (PageMode == PageModeEnum.Create) HasMobileGfe = true;
                    else SetMobileGfe();
                    // In View the checkbox stays read-only even when the patient has a device.
                    IsMobileGfeCheckboxEnabled = !(PageMode == PageModeEnum.View);
                }
                else
                {
                    // A missing ICN, a failed request or a negative answer all disable and clear
                    // the checkbox.
                    IsMobileGfeCheckboxEnabled = false;
                    HasMobileGfe = false;
                }
            }
            // Defaults empty preferences and parses both; Enum.Parse throws when a preference
            // string matches no member name exactly, since the parse is case-sensitive.
            SetContactPreferences();
        }

        public List<string> TimeZoneEnumDescriptions
        {
            get
            {
                return _timeZoneEnumDescriptions;
            }
            set
            {
                _timeZoneEnumDescriptions = value;
                OnPropertyChanged(nameof(TimeZoneEnumDescriptions));
            }
        }

        /// <summary>
        /// Bound to the patient dropdown; SendVideoVisit copies it into the patient's zone before
        /// sending, so this value, not the model's, is what is saved.
        /// </summary>
        public string SelectedPatientTimeZone
        {
            get
            {
                return _selectedPatientTimeZone;
            }
            set
            {
                _selectedPatientTimeZone = value;
                OnPropertyChanged(nameof(SelectedPatientTimeZone));
            }
        }

        /// <summary>
        /// SendVideoVisit writes this into both the provider's zone and the clinic zone of the
        /// request.
        /// </summary>
        public string SelectedProviderTimeZone
        {
            get
            {
                return _selectedProviderTimeZone;
            }
            set
            {
                _selectedProviderTimeZone = value;
                OnPropertyChanged(nameof(SelectedProviderTimeZone));
            }
        }

        /// <summary>
        /// Only members carrying a Description attribute contribute; the result is sorted with the
        /// default string comparison, so dropdown order does not follow enum order.
        /// </summary>
        private void GetTimeZonesDescriptions()
        {
            // The new list is filled through the property getter and then replaced by a sorted
            // copy, raising PropertyChanged twice.
            TimeZoneEnumDescriptions = new List<string>();
            string[] names = Enum.GetNames(typeof(TimeZoneEnums));
            foreach (string name in names)
            {
                System.Reflection.FieldInfo fieldInfo = typeof(TimeZoneEnums).GetField(name);
                object[] attrs =
                fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), true);
                foreach (DescriptionAttribute attr in attrs)
                {
                    TimeZoneEnumDescriptions.Add(attr.Description);
                }
            }
            TimeZoneEnumDescriptions = TimeZoneEnumDescriptions.OrderBy(q => q).ToList();
        }

        /// <summary>
        /// Used outside Create only; with no stored visit, or a null stored flag, the box ends up
        /// unchecked.
        /// </summary>
        private void SetMobileGfe()
        {
            if (this.VideoVisit != null && this.VideoVisit.HasMobileGfe != null) HasMobileGfe = this.VideoVisit.HasMobileGfe.Value;
            else HasMobileGfe = false;
        }

        /// <summary>
        /// Overwrites the clinic id and name from the details response with the caller's values,
        /// even an empty name; a stored visit may replace them again later.
        /// </summary>
        private void SetClinicInfo(string clinicIen, string clinicName)
        {
            VistaVideoVisitInfo.SystemInfo.ClinicIen = clinicIen;
            VistaVideoVisitInfo.SystemInfo.ClinicName = clinicName;
        }

        /// <summary>
        /// The defaults are written into the model, so a patient with no preference is saved as
        /// Both and a provider as None.
        /// </summary>
        private void SetContactPreferences()
        {
            if (String.IsNullOrEmpty(VistaVideoVisitInfo.Patient.PreferredContact))
                VistaVideoVisitInfo.Patient.PreferredContact = "Both";
            if (String.IsNullOrEmpty(VistaVideoVisitInfo.Provider.PreferredContact))
                VistaVideoVisitInfo.Provider.PreferredContact = "None";
            PatientPreferredContactMethod = (PatientPreferredContactMethodEnum)Enum.Parse(typeof(PatientPreferredContactMethodEnum), VistaVideoVisitInfo.Patient.PreferredContact);
            ProviderPreferredContactMethod = (ProviderPreferredContactMethodEnum)Enum.Parse(typeof(ProviderPreferredContactMethodEnum), VistaVideoVisitInfo.Provider.PreferredContact);
            // These properties are computed and raise nothing on their own, so each one is
            // announced here after both methods change.
            OnPropertyChanged(nameof(PatientEmailVisibility));
            OnPropertyChanged(nameof(PatientPhoneVisibility));
            OnPropertyChanged(nameof(ProviderPhoneVisibility));
            OnPropertyChanged(nameof(ProviderAlternateEmailVisibility));
            OnPropertyChanged(nameof(PatientVisibilityLayout4));
            OnPropertyChanged(nameof(PatientVisibilityLayout5));
            OnPropertyChanged(nameof(ProviderVisibilityLayout4));
        }

        /// <summary>
        /// Patient must already be present; only a missing Provider is created here.
        /// </summary>
        private void SetInitialTimeZones()
        {
            if (VistaVideoVisitInfo.Provider == null)
                VistaVideoVisitInfo.Provider = new VideoVisitProvider();
            if (String.IsNullOrEmpty(VistaVideoVisitInfo.Provider.TimeZone))
            {
                VistaVideoVisitInfo.Provider.TimeZone = VistaVideoVisitInfo.SystemInfo.Timezone;
            }

            if (String.IsNullOrEmpty(VistaVideoVisitInfo.Patient.TimeZone))
            {
                VistaVideoVisitInfo.Patient.TimeZone = VistaVideoVisitInfo.SystemInfo.Timezone;
            }
            // The exception mapping comes first, so the dropdown selections, which are written
            // back to the model on save, keep the mapped zone.
            SetArizonaTimeZone();

            // The selections mirror the model only at this moment; later edits flow back into the
            // model solely through SendVideoVisit.
            SelectedPatientTimeZone = VistaVideoVisitInfo.Patient.TimeZone;
            SelectedProviderTimeZone = VistaVideoVisitInfo.Provider.TimeZone;
        }

        /// <summary>
        /// Matches a member's Description text exactly and case-sensitively; members without a
        /// Description are matched by their name instead, so a described member cannot be found by
        /// its name. Throws ArgumentException when nothing matches.
        /// </summary>
        public static T GetTimeZoneEnumNameFromDescription<T>(string description)
        where T : Enum
        {
            foreach (var field in typeof(T).GetFields())
                if (Attribute.GetCustomAttribute(field,
                    typeof(DescriptionAttribute)) is DescriptionAttribute attribute)
                {
                    if (attribute.Description == description)
                        return (T)field.GetValue(null);
                }
                else
                {
                    if (field.Name == description)
                        return (T)field.GetValue(null);
                }
            throw new ArgumentException("Not found.", nameof(description));
        }

        /// <summary>
        /// Rewrites a patient or provider zone equal to the name of TimeZoneEnums value 12 into the
        /// name of value 29, but only when the clinic's TimeZoneException is the string "1".
        /// </summary>
        private void SetArizonaTimeZone()
        {
            // Both names are upper-cased and so is each zone before comparing, making the match
            // case-insensitive; the replacement is stored upper-cased.
            var vandenbergAFEnum = Enum.GetName(typeof(TimeZoneEnums), 12)?.ToUpper();
            var arizonaEnum = Enum.GetName(typeof(TimeZoneEnums), 29)?.ToUpper();

            // The exception flag is read through null-conditional access, so a missing SystemInfo
            // simply skips the rewrite.
            if (VistaVideoVisitInfo.Patient.TimeZone?.ToUpper() == vandenbergAFEnum && VistaVideoVisitInfo?.SystemInfo?.TimeZoneException == "1")
            {
                VistaVideoVisitInfo.Patient.TimeZone = arizonaEnum;
            }

            if (VistaVideoVisitInfo.Provider.TimeZone?.ToUpper() == vandenbergAFEnum && VistaVideoVisitInfo?.SystemInfo?.TimeZoneException == "1")
            {
                VistaVideoVisitInfo.Provider.TimeZone = arizonaEnum;
            }
        }

        /// <summary>
        /// Leaves the appointment-details values in place when the ICN, the token or the stored
        /// visit is missing; in Edit that null VideoVisit then makes the window close.
        /// </summary>
        private void LoadExistingVideoVisit(string patientIcn, string jsonWebTokenString)
        {
            if (string.IsNullOrEmpty(patientIcn)) return;
            if (string.IsNullOrEmpty(jsonWebTokenString)) return;
            VideoVisit videoVisit = getVideoVisitById(patientIcn, jsonWebTokenString);
            if (videoVisit == null)
                return;
            VideoVisit = videoVisit;
            MapVideoVisitToExistingInfo();
        }

        private VideoVisit getVideoVisitById(string patientIcn, string jsonWebTokenString)
        {
            // The id is lower-cased before sending; an Error status becomes null, and any other
            // status is cast directly from the response object.
            var requestData = new GetVideoVisitByIdRequestData(VideoVisitId.ToLower(), patientIcn, jsonWebTokenString);
            IServiceResponse serviceResponse = new ServiceRequestHandler().ProcessRequest(new ServiceRequest("GetVideoVisitById", requestData));
            if (serviceResponse.Status == ServiceRequestStatus.Error) return null;
            return (VideoVisit)serviceResponse.ResponseObject;
        }

        /// <summary>
        /// A missing ICN or token, or an Error status, all read as no device.
        /// </summary>
        private bool getPatientHasMobileGfe(string patientIcn, string jsonWebTokenString)
        {
            if (string.IsNullOrEmpty(patientIcn) || string.IsNullOrEmpty(jsonWebTokenString)) return false;
            var requestData = new GetMobileGfeByPatientIcnRequestData(patientIcn, jsonWebTokenString);
            IServiceResponse serviceResponse = new ServiceRequestHandler().ProcessRequest(new ServiceRequest("GetMobileGfeByPatientIcn", requestData));
            if (serviceResponse.Status == ServiceRequestStatus.Error) return false;
            return (bool)serviceResponse.ResponseObject;
        }

        /// <summary>
        /// Returns null on an Error status, and the callers treat a null ICN as nothing to look up.
        /// </summary>
        private string getPatientIcn(string patientIen)
        {
            var requestData = new GetPatientIcnRequestData(patientIen);
            IServiceResponse serviceResponse = new ServiceRequestHandler().ProcessRequest(new ServiceRequest("GetPatientIcn", requestData));
            if (serviceResponse.Status == ServiceRequestStatus.Error) return null;
            return (string)serviceResponse.ResponseObject;
        }

        /// <summary>
        /// Two-step exchange: a secure token from GetSSOiSecureToken, then a JSON web token built
        /// from its SOAP message. No secure token yields an empty JsonWebToken; an Error on the
        /// second step yields null.
        /// </summary>
        private JsonWebToken getJsonWebToken()
        {
            var getSsoiSecureTokenServiceResponse = getSSOiSecureTokenResponse();
            var ssoiSecureToken = (SSOiSecureToken)getSsoiSecureTokenServiceResponse.ResponseObject;

            if (ssoiSecureToken == null) return new JsonWebToken();

            var getJsonWebTokenServiceResponse = getJsonWebTokenResponse(ssoiSecureToken.SSOiSecureTokenSoapMessage);
            if (getJsonWebTokenServiceResponse?.Status == ServiceRequestStatus.Error) return null;
            return (JsonWebToken)getJsonWebTokenServiceResponse?.ResponseObject;
        }

        /// <summary>
        /// Copies the stored visit over the appointment-details values. Patient email, phones and
        /// alternate email are copied only when non-empty, but provider email, name, ProviderIen,
        /// both zones and both preferences are always copied, so an empty stored field clears them.
        /// </summary>
        private void MapVideoVisitToExistingInfo()
        {
            VistaVideoVisitInfo vistaInfo = VistaVideoVisitInfo;
            if (!string.IsNullOrEmpty(VideoVisit.PatientEmail))
                vistaInfo.Patient.Email = VideoVisit.PatientEmail;
            if (!string.IsNullOrEmpty(VideoVisit.PatientMobile))
                vistaInfo.Patient.CellPhone = VideoVisit.PatientMobile;
            if (VideoVisit.HasMobileGfe != null)
                vistaInfo.Patient.HasMobileGFE = VideoVisit.HasMobileGfe.Value;
            // Enum zones become text with underscores turned into spaces, so a member named A_B is
            // stored as "A B".
            vistaInfo.Patient.TimeZone = VideoVisit.PatientTimeZone.ToString().Replace("_", " ");
            vistaInfo.Provider.Email = VideoVisit.ProviderEmail;
            vistaInfo.Provider.Name = VideoVisit.ProviderName;
            if (!string.IsNullOrEmpty(VideoVisit.ProviderMobile))
                vistaInfo.Provider.CellPhone = VideoVisit.ProviderMobile;
            if (!string.IsNullOrEmpty(VideoVisit.ProviderAlternateEmail))
                vistaInfo.Provider.SecondaryEmail = VideoVisit.ProviderAlternateEmail;
            vistaInfo.Provider.Ien = VideoVisit.ProviderIen;
            vistaInfo.Provider.TimeZone = VideoVisit.ProviderTimeZone.ToString().Replace("_", " ");
            vistaInfo.SystemInfo.FacilitySiteCode = VideoVisit.FacilitySiteCode;
            // Preferences become member names, which SetContactPreferences later parses back with
            // Enum.Parse.
            vistaInfo.Patient.PreferredContact = VideoVisit.PatientPreferredContact.ToString();
            vistaInfo.Provider.PreferredContact = VideoVisit.ProviderPreferredContact.ToString();
            if (!string.IsNullOrEmpty(VideoVisit.ClinicIen))
                vistaInfo.SystemInfo.ClinicIen = VideoVisit.ClinicIen;
            if (!string.IsNullOrEmpty(VideoVisit.ClinicName))
                vistaInfo.SystemInfo.ClinicName = VideoVisit.ClinicName;

            // Map the vistaInfo object back to VistaVideoVisitInfo to fire the PropertyChanged event.
            VistaVideoVisitInfo = vistaInfo;

            // Populate the Guest and Staff member grids
            if (VideoVisit.Guests != null)
            {
                // Each grid gets a new collection copied from the stored list; a null list leaves
                // the current collection as it was.
                ObservableCollection<VideoVisitContact> guestContacts = new ObservableCollection<VideoVisitContact>();
                foreach (var guest in VideoVisit.Guests)
                {
                    guestContacts.Add(guest);
                }
                AssignedGuests = guestContacts;
            }
            if (VideoVisit.InvitedVaStaff != null)
            {
                ObservableCollection<VideoVisitContact> staffContacts = new ObservableCollection<VideoVisitContact>();
                foreach (var staff in VideoVisit.InvitedVaStaff)
                {
                    staffContacts.Add(staff);
                }
                AssignedStaffMembers = staffContacts;
            }
        }

        #region Commands

        /// <summary>
        /// The command properties below are assigned only in the window constructor and stay null
        /// when only the window-free constructor ran.
        /// </summary>
        public DelegateCommand AddNewGuestCommand
        {
            get;
        }

        public Prism.Commands.DelegateCommand<Window> AlertUserOfPopulatedFieldsCommand
        {
            get;
        }

        public Prism.Commands.DelegateCommand<Window> AlertUserOfMissingICNCommand
        {
            get;
        }

        public Prism.Commands.DelegateCommand<Window> AlertUserOfMissingClinicTimeZoneCommand
        {
            get;
        }

        public Prism.Commands.DelegateCommand<Window> AlertIncorrectCertSelectedCommand
        {
            get;
        }

        public Prism.Commands.DelegateCommand<Window> AddNewStaffMemberCommand
        {
            get;
        }

        public Prism.Commands.DelegateCommand<Window> PreferredContactChanged
        {
            get;
        }

        /// <summary>
        /// Opens a modal contact form. Its FinishedCallback keeps the form open with an error
        /// dialog when fields are missing or invalid, adds the contact and closes the form when
        /// valid, and just closes it on cancel.
        /// </summary>
        private void ExecuteAddNewGuestCommand()
        {
            var personContactView = new PersonContactView(_makeVideoVisitAppointmentWindow);
            var dataContext = ((PersonContactViewModel)personContactView.DataContext);
            dataContext.FinishedCallback = (bool wasSaved) =>
            {
                if (wasSaved)
                {
                    _HandlePersonContactSaved(dataContext, personContactView, () =>
                    {
                        AssignedGuests.Add(new VideoVisitContact()
                        {
                            FirstName = dataContext.FirstName,
                            LastName = dataContext.LastName,
                            EmailAddress = dataContext.EmailAddress
                        });
                        // Re-queries can-execute so the add button turns off once the fifth guest
                        // is added.
                        AddNewGuestCommand.RaiseCanExecuteChanged();
                    });
                }
                else
                    personContactView.Close();
            };

            // Blocks until the contact form closes.
            personContactView.ShowDialog();
        }

        /// <summary>
        /// Shell execution hands the URL to the system's default handler rather than starting it as
        /// a program.
        /// </summary>
        private void LaunchVVCBrowser(string url)
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(url) { UseShellExecute = true });
        }

        /// <summary>
        /// Caps additions through this command at five guests; collections loaded from a stored
        /// visit are not trimmed.
        /// </summary>
        private bool CanExecuteAddNewGuestCommand()
        {
            return AssignedGuests.Count < 5;
        }
        /// <summary>
        /// Gets the RemoveVideovisitGuestCommand
        /// </summary>
        public ICommand RemoveVideoVisitGuestCommand => new MvvmDelegateCommand((guest) => removeGuest(guest as VideoVisitContact));
        /// <summary>
        /// Gets the RemoveVideovisitStaffCommand
        /// </summary>
        public ICommand RemoveVideoVisitStaffCommand => new MvvmDelegateCommand((staff) => removeStaff(staff as VideoVisitContact));

        /// <summary>
        /// Gets the CancelCommand
        /// </summary>
        public ICommand CancelCommand => new MvvmDelegateCommand(obj => _makeVideoVisitAppointmentWindow.Close());

        /// <summary>
        /// Gets the ResendVideoVisitNotifcationCommand
        /// </summary>
        public Prism.Commands.DelegateCommand<Window> ResendVideoVisitNotifcationCommand => new Prism.Commands.DelegateCommand<Window>(resendVideoVisitNotifications);

        /// <summary>
        /// Gets the LaunchVideoVisitCommand
        /// </summary>
        public ICommand LaunchVideoVisitCommand => new MvvmDelegateCommand(obj =>
        {
            // The launch button is visible only in View with a non-empty ProviderVisitUrl; the
            // window closes right after the URL is handed off.
            LaunchVVCBrowser(VideoVisit.ProviderVisitUrl);
            _makeVideoVisitAppointmentWindow.Close();
        });

        /// <summary>
        /// Gets the OpenSelectProviderWindow command
        /// </summary>
        public Prism.Commands.DelegateCommand<Window> OpenSelectProviderWindow => new Prism.Commands.DelegateCommand<Window>(openSelectProviderWindow);

        /// <summary>
        /// Gets the MakeVideoVisitAppointmentCommand
        /// </summary>
        public Prism.Commands.DelegateCommand<Window> MakeVideoVisitAppointmentCommand => new Prism.Commands.DelegateCommand<Window>(makeVideoVisitAppointment);

        /// <summary>
        /// setContactPreferences
        /// </summary>
        private void setContactPreferences(Window makeVideoVisitAppointmentWindow)
        {
            // The window argument is not used; only the model's preference strings are re-read.
            SetContactPreferences();
        }
        /// <summary>
        /// _HandlePersonContactSaved
        /// </summary>
        private void _HandlePersonContactSaved(PersonContactViewModel dataContext, PersonContactView personContactView, Action validPersonContactCallback)
        {
            // The focus callback looks up the failing field by name in the contact form and moves
            // keyboard focus to it.
            var missingFields = GetPersonContactErrors(dataContext, field => Keyboard.Focus((IInputElement)personContactView.FindName(field)));

            // On errors the contact form stays open so the entries can be corrected.
            if (missingFields != string.Empty)
            {
                TELDANOMessageWindow.DisplayDialog(TELDANOMessageWindowSeverityEnum.ErrorSeverity.Error, "Add Person Contact Error", "Missing required fields:\n" + missingFields, _makeVideoVisitAppointmentWindow, TELDANOMessageWindowDisplayEnum.TELDANOMessageType.Ok, null, null);
            }
            else
            {
                // The entry is added before the form closes, so it is already in the grid when the
                // form disappears.
                validPersonContactCallback();
                personContactView.Close();
            }
        }

        /// <summary>
        /// The contact's missing or invalid fields, one "• " line each (empty when the contact is
        /// valid); focus is handed the name of the first field at fault.
        /// </summary>
        public static string GetPersonContactErrors(PersonContactViewModel dataContext, Action<string> focus)
        {
            // An empty email is reported only as missing, never also as invalid; for example a
            // filled first name with empty last name and email returns "• Last Name\n• Email
            // Address\n" and focuses LastName only.
            var missingFields = string.Empty;
            if (string.IsNullOrEmpty(dataContext.FirstName))
            {
                if (missingFields == String.Empty) focus(nameof(PersonContactView.FirstName));
                missingFields += "• First Name\n";
            }
            if (string.IsNullOrEmpty(dataContext.LastName))
            {
                if (missingFields == String.Empty) focus(nameof(PersonContactView.LastName));
                missingFields += "• Last Name\n";
            }
            if (string.IsNullOrEmpty(dataContext.EmailAddress))
            {
                if (missingFields == String.Empty) focus(nameof(PersonContactView.EmailAddress));
                missingFields += "• Email Address\n";
            }
            if (!string.IsNullOrEmpty(dataContext.EmailAddress) &&
                !Regex.IsMatch(dataContext.EmailAddress, emailpattern))
            {
                if (missingFields == String.Empty) focus(nameof(PersonContactView.EmailAddress));
                missingFields += "• Invalid Email Address\n";
            }
            return missingFields;
        }

        /// <summary>
        /// Triggers a view refresh on the MakeVideoVisitAppointment view.
        /// </summary>
        public void UpdateVistaVideoVisitInfo()
        {
            // Raises the change directly, which the setter's reference check would skip when the
            // same instance is reassigned.
            OnPropertyChanged(nameof(VistaVideoVisitInfo));
        }

        /// <summary>
        /// An Error status yields null, which the constructor turns into an exception.
        /// </summary>
        private VistaVideoVisitInfo getVistaVideoVisitInfo(string patientIen, string clinicIen, string appointmentDateTime)
        {
            var requestData = new GetVistaVideoVisitInfoRequestData(patientIen, clinicIen, appointmentDateTime);
            IServiceResponse serviceResponse = new ServiceRequestHandler().ProcessRequest(new ServiceRequest("GetVistaVideoVisitInfo", requestData));
            if (serviceResponse.Status == ServiceRequestStatus.Error) return null;
            return (VistaVideoVisitInfo)serviceResponse.ResponseObject;
        }

        /// <summary>
        /// Removing an item not in the list does nothing; the command casts its parameter with as,
        /// so a non-contact argument arrives here as null.
        /// </summary>
        private void removeGuest(VideoVisitContact guest)
        {
            AssignedGuests.Remove(guest);
            AddNewGuestCommand.RaiseCanExecuteChanged();
        }

        private void removeStaff(VideoVisitContact staff)
        {
            AssignedStaffMembers.Remove(staff);
            AddNewStaffMemberCommand.RaiseCanExecuteChanged();
        }

        private bool validateMakeVideoVisitAppointment(Window makeVideoVisitWindow)
        {
            // Gathers one "• " line per problem in a fixed order and focuses only the first
            // problem that has a control. A missing ICN or provider name has none, so when one of
            // those is first, no control receives focus.
            var missingFields = string.Empty;

            if (string.IsNullOrEmpty(VistaVideoVisitInfo.Patient.Icn))
            {
                missingFields += "• Patient ICN\n";
            }

            // Patient contact fields are required only when visible for the chosen preference and
            // the patient has no mobile device.
            if (PatientEmailVisibility == Visibility.Visible)
            {
                if (!HasMobileGfe)
                {
                    if (String.IsNullOrEmpty(VistaVideoVisitInfo.Patient.Email))
                    {
                        if (missingFields == String.Empty) Keyboard.Focus(_makeVideoVisitAppointmentWindow.EmailText);
                        missingFields += "• Patient Email\n";
                    }
                    // The patient email is trimmed before matching but phones are not, so a phone
                    // with surrounding spaces fails the phone pattern.
                    if (!String.IsNullOrEmpty(VistaVideoVisitInfo.Patient.Email) &&
                        !Regex.IsMatch(VistaVideoVisitInfo.Patient.Email.Trim(), emailpattern))
                    {
                        if (missingFields == String.Empty) Keyboard.Focus(_makeVideoVisitAppointmentWindow.EmailText);
                        missingFields += "• Invalid Patient Email Address\n";
                    }
                }
            }

            if (PatientPhoneVisibility == Visibility.Visible)
            {
                if (!HasMobileGfe)
                {
                    if (String.IsNullOrEmpty(VistaVideoVisitInfo.Patient.CellPhone))
                    {
                        if (missingFields == String.Empty) Keyboard.Focus(_makeVideoVisitAppointmentWindow.CellPhoneText);
                        missingFields += "• Patient Phone\n";
                    }
                    if (!String.IsNullOrEmpty(VistaVideoVisitInfo.Patient.CellPhone) &&
                        !Regex.IsMatch(VistaVideoVisitInfo.Patient.CellPhone, phonepattern))
                    {
                        if (missingFields == String.Empty) Keyboard.Focus(_makeVideoVisitAppointmentWindow.CellPhoneText);
                        missingFields += "• Invalid Patient Phone Number\n";
                    }
                }
            }

            // This reads the model's zone, not SelectedPatientTimeZone, which reaches the model
            // only in SendVideoVisit.
            if (string.IsNullOrEmpty(VistaVideoVisitInfo.Patient?.TimeZone))
            {
                if (missingFields == String.Empty) Keyboard.Focus(_makeVideoVisitAppointmentWindow.PatientTimezone);
                missingFields += "• Patient Timezone\n";
            }

            // No control is focused for a missing provider name.
            if (String.IsNullOrEmpty(VistaVideoVisitInfo.Provider?.Name))
            {
                missingFields += "• Provider\n";
            }

            if (string.IsNullOrEmpty(VistaVideoVisitInfo.Provider?.Email))
            {
                if (missingFields == String.Empty) Keyboard.Focus(_makeVideoVisitAppointmentWindow.ProviderEmailText);
                missingFields += "• Provider Email\n";
            }
            if (!String.IsNullOrEmpty(VistaVideoVisitInfo.Provider?.Email) &&
                !Regex.IsMatch(VistaVideoVisitInfo.Provider?.Email.Trim(), emailpattern))
            {
                if (missingFields == String.Empty) Keyboard.Focus(_makeVideoVisitAppointmentWindow.ProviderEmailText);
                missingFields += "• Invalid Provider Email Address\n";
            }

            if (string.IsNullOrEmpty(VistaVideoVisitInfo.Provider?.TimeZone))
            {
                if (missingFields == String.Empty) Keyboard.Focus(_makeVideoVisitAppointmentWindow.ProviderTimezone);
                missingFields += "• Provider Timezone\n";
            }

            // Provider phone and alternate email are optional: only a non-empty value in a visible
            // field is checked against its pattern.
            if (ProviderPhoneVisibility == Visibility.Visible)
            {
                if (!String.IsNullOrEmpty(VistaVideoVisitInfo.Provider?.CellPhone) &&
                    !Regex.IsMatch(VistaVideoVisitInfo.Provider?.CellPhone, phonepattern))
                {
                    if (missingFields == String.Empty) Keyboard.Focus(_makeVideoVisitAppointmentWindow.ProviderCellPhoneText);
                    missingFields += "• Invalid Provider Phone Number\n";
                }
            }

            if (ProviderAlternateEmailVisibility == Visibility.Visible)
            {
                if (!String.IsNullOrEmpty(VistaVideoVisitInfo.Provider?.SecondaryEmail) &&
                    !Regex.IsMatch(VistaVideoVisitInfo.Provider?.SecondaryEmail, emailpattern))
                {
                    if (missingFields == String.Empty) Keyboard.Focus(_makeVideoVisitAppointmentWindow.SecondaryEmailText);
                    missingFields += "• Invalid Provider Alternate Email Address\n";
                }
            }

            // Checks the clinic zone from the appointment details, before SendVideoVisit
            // overwrites it with the provider's selection.
            if (string.IsNullOrEmpty(VistaVideoVisitInfo.SystemInfo.Timezone))
            {
                missingFields += "• Clinic Timezone (Please go to the VCM website to make this VVC appointment)\n";
            }

            // A single dialog lists every problem at once, and the save stops here.
            if (missingFields != string.Empty)
            {
                TELDANOMessageWindow.DisplayDialog(TELDANOMessageWindowSeverityEnum.ErrorSeverity.Error, "Make Video Visit Error", "Missing required fields:\n" + missingFields, makeVideoVisitWindow, TELDANOMessageWindowDisplayEnum.TELDANOMessageType.Ok, null, null);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Resends notifications using the stored visit's own contacts and zones, not the form's
        /// values, so it depends on the stored VideoVisit; the Resend button is visible only in
        /// View.
        /// </summary>
        private async void resendVideoVisitNotifications(Window makeVideoVisitWindow)
        {

            // Get STS Service
            var getSTSServiceResponse = await Task.Run(() =>
            {
                // The secure-token request runs on a worker thread so the window keeps responding.
                var secureTokenResponse = getSSOiSecureTokenResponse();
                return secureTokenResponse;

            });

            // Notify user of processing...
            var pleaseWaitWindow = new TELDANOPleaseWaitWindow
            {
                Owner = makeVideoVisitWindow
            };

            // A null secure token is not stopped here; a null SOAP message is passed on to the
            // JSON web token request.
            var ssoiSecureToken = (SSOiSecureToken)getSTSServiceResponse.ResponseObject;
            pleaseWaitWindow.Show();
            // The token exchange and the resend request both run on a worker thread while the wait
            // window is showing.
            var serviceResponse = await Task.Run(() =>
            {
                var getJsonWebTokenServiceResponse = getJsonWebTokenResponse(ssoiSecureToken?.SSOiSecureTokenSoapMessage);
                // A failed exchange is returned as the overall response, so the error branch below
                // reports it.
                if (getJsonWebTokenServiceResponse.Status == ServiceRequestStatus.Error)
                    return getJsonWebTokenServiceResponse;

                var jsonWebTokenInfo = (JsonWebToken)getJsonWebTokenServiceResponse.ResponseObject;

                var requestData = new ResendVideoVisitNotificationRequestData(
                    VideoVisitId,
                    VideoVisit.PatientIcn,
                    VideoVisit.PatientEmail,
                    VideoVisit.PatientMobile,
                    VideoVisit.PatientTimeZone,
                    VideoVisit.ProviderIen,
                    VideoVisit.ProviderEmail,
                    VideoVisit.ProviderMobile,
                    VideoVisit.ProviderTimeZone,
                    jsonWebTokenInfo.JsonWebTokenString);

                return new ServiceRequestHandler().ProcessRequest(new ServiceRequest("ResendVideoVisitNotification", requestData));
            });

            // Unlike saving, the window stays open after either outcome.
            if (serviceResponse.Status == ServiceRequestStatus.Error)
            {
                pleaseWaitWindow.Close();
                string errorString = string.Empty;
                // Service messages, when there are any, are appended below the fixed text, one per
                // line.
                if (serviceResponse.Messages?.Any() ?? false)
                {
                    errorString = "  Problem details are below:\n\n" + string.Join("\n", serviceResponse.Messages);
                }
                TELDANOMessageWindow.DisplayDialog(TELDANOMessageWindowSeverityEnum.ErrorSeverity.Error, "Video Visit Service Error", "There was an issue resending the Video Visit Appointment Notifications.  Please go to the VCM website to send these notification." + errorString, makeVideoVisitWindow, TELDANOMessageWindowDisplayEnum.TELDANOMessageType.Ok, null, null);
            }
            else
            {
                pleaseWaitWindow.Close();
                TELDANOMessageWindow.DisplayDialog(TELDANOMessageWindowSeverityEnum.ErrorSeverity.Information, "Video Visit Service Appointment", "Video Visit Notifications have been resent", makeVideoVisitWindow, TELDANOMessageWindowDisplayEnum.TELDANOMessageType.Ok, null, null);
            }
        }

        /// <summary>
        /// Create mode only: lists the appointment-details email and cell phone that are visible
        /// under the current preference and returns the Yes/No answer; returns true when there is
        /// nothing to confirm.
        /// </summary>
        private bool AlertUserOfPrePopulatedFields(Window makeVideoVisitWindow)
        {
            var allowProceeding = true;
            string message = string.Empty;

            if (PageMode != PageModeEnum.Create)
                return true;

            // When values exist but their fields are hidden, the prompt still appears with only
            // its heading line.
            if (!string.IsNullOrEmpty(PrePopulatedEmail) || !string.IsNullOrEmpty(PrePopulatedCellPhone))
            {
                message = "Please confirm patient information is correct.\n";

                if (!string.IsNullOrEmpty(PrePopulatedEmail) && PatientEmailVisibility == Visibility.Visible)
                {
                    message += "•Email: " + PrePopulatedEmail + "\n";
                }

                if (!string.IsNullOrEmpty(PrePopulatedCellPhone) && PatientPhoneVisibility == Visibility.Visible)
                {
                    message += "•Preferred phone: " + PrePopulatedCellPhone + "\n";
                }
            }

            if (!string.IsNullOrEmpty(message))
            {
                allowProceeding = TELDANOMessageWindow.DisplayDialog(TELDANOMessageWindowSeverityEnum.ErrorSeverity.Information, "Confirm Patient Contact", message, makeVideoVisitWindow, TELDANOMessageWindowDisplayEnum.TELDANOMessageType.YesNo, null, null);
            }
            return allowProceeding;
        }

        /// <summary>
        /// Does nothing when an ICN exists; otherwise explains why and closes the window, so the
        /// form cannot be used.
        /// </summary>
        private void AlertUserOfMissingIcn(Window makeVideoVisitWindow)
        {
            string message;
            if (string.IsNullOrEmpty(VistaVideoVisitInfo.Patient.Icn))
            {
                message = "The selected patient is missing an ICN. Please go to the VCM website to make this VVC appointment.\n";
            }
            else
                return;

            if (!string.IsNullOrEmpty(message))
            {
                TELDANOMessageWindow.DisplayDialog(TELDANOMessageWindowSeverityEnum.ErrorSeverity.Error, "Patient ICN", message, makeVideoVisitWindow, TELDANOMessageWindowDisplayEnum.TELDANOMessageType.Ok, null, null);
            }

            makeVideoVisitWindow.Close();
        }

        /// <summary>
        /// Does nothing when the clinic zone exists; otherwise explains why and closes the window.
        /// </summary>
        private void AlertUserOfMissingClinicTimeZone(Window makeVideoVisitWindow)
        {
            string message;
            if (string.IsNullOrEmpty(VistaVideoVisitInfo.SystemInfo.Timezone))
            {
                message = "This clinic is missing Time Zone data in Vista. Please go to the VCM website to make this VVC appointment.\n" +
                  "To report this issue, submit a YourIT ticket or contact the Enterprise Service Desk at (555) 010-0199.";

            }
            else
                return;

            if (!string.IsNullOrEmpty(message))
            {
                TELDANOMessageWindow.DisplayDialog(TELDANOMessageWindowSeverityEnum.ErrorSeverity.Error, "Clinic Time Zone", message, makeVideoVisitWindow, TELDANOMessageWindowDisplayEnum.TELDANOMessageType.Ok, null, null);
            }

            makeVideoVisitWindow.Close();
        }

        /// <summary>
        /// Always shows the certificate error with the help link in an ownerless dialog, then
        /// closes the window.
        /// </summary>
        private void AlertUserIncorrectCertSelected(Window makeVideoVisitWindow)
        {
            string errorString = string.Empty;
            string urlString = string.Empty;
            errorString = "There was a problem with the selected authentication method. Please ensure you have selected the correct certificate.";
            urlString = _pivLinkVistaUrl;

            TELDANOMessageWindow.DisplayDialog(TELDANOMessageWindowSeverityEnum.ErrorSeverity.Error, "Video Visit Service Error", errorString, null, TELDANOMessageWindowDisplayEnum.TELDANOMessageType.Ok,
                                            urlString, PIV_LINK_VISTA_URL_TEXT);

            makeVideoVisitWindow.Close();
        }

        /// <summary>
        /// Save handler: View simply closes; otherwise validation, secure token, send and, for new
        /// visits, id attachment, then a result dialog. Every path after the button is disabled
        /// closes the window.
        /// </summary>
        private async void makeVideoVisitAppointment(Window makeVideoVisitWindow)
        {
            if (PageMode == PageModeEnum.View)
            {
                makeVideoVisitWindow.Close();
                return;
            }

            // Validate fields...
            if (!validateMakeVideoVisitAppointment(makeVideoVisitWindow)) return;

            // Disable MakeVideoVisitAppointment button...
            if (!string.IsNullOrEmpty(_makeVideoVisitAppointmentWindow.CellPhoneText.Text))
            {
                // After validation, a non-empty cell phone text box value replaces the model's
                // cell phone just before sending.
                VistaVideoVisitInfo.Patient.CellPhone = _makeVideoVisitAppointmentWindow.CellPhoneText.Text;
            }

            // Blocks a second save while the requests run; it is never re-enabled because each
            // outcome below closes the window.
            IsMakeVideoVisitAppointmentButtonEnabled = false;

            // Get STS Service
            var getSTSServiceResponse = await Task.Run(() =>
            {
                var secureTokenResponse = getSSOiSecureTokenResponse();
                return secureTokenResponse;

            });

            // Notify user of processing...
            var pleaseWaitWindow = new TELDANOPleaseWaitWindow
            {
                Owner = makeVideoVisitWindow
            };


            // A null secure token ends the save before the wait window is shown, with the help
            // link in the dialog.
            var ssoiSecureToken = (SSOiSecureToken)getSTSServiceResponse.ResponseObject;
            if (ssoiSecureToken == null)
            {
                pleaseWaitWindow.Close();
                string errorString = string.Empty;
                string urlString = string.Empty;
                errorString = "There was a problem with the selected authentication method. Please ensure you have selected the correct certificate.";
                urlString = _pivLinkVistaUrl;

                TELDANOMessageWindow.DisplayDialog(TELDANOMessageWindowSeverityEnum.ErrorSeverity.Error, "Video Visit Service Error", errorString, makeVideoVisitWindow, TELDANOMessageWindowDisplayEnum.TELDANOMessageType.Ok,
                                                urlString, PIV_LINK_VISTA_URL_TEXT);

                makeVideoVisitWindow.Close();
                return;
            }

            pleaseWaitWindow.Show();
            // Runs on a worker thread; SendVideoVisit also writes the dropdown zones into the
            // model.
            var serviceResponse = await Task.Run<IServiceResponse>(() => SendVideoVisit(ssoiSecureToken.SSOiSecureTokenSoapMessage));

            // Save the appointment ID
            if (serviceResponse.Status == ServiceRequestStatus.Success && !IsEdit)
            {
                // Only a newly created visit is attached to the appointment, using the VideoVisit
                // returned by the create response.
                var saveResponse = await Task.Run(() => SaveVideoVisitAppointmentId((VideoVisit)serviceResponse.ResponseObject));

                // The visit and the appointment both exist at this point, so the message asks the
                // user to verify them.
                if (saveResponse.Status == ServiceRequestStatus.Error)
                {
                    pleaseWaitWindow.Close();
                    string errorString = string.Empty;
                    string urlString = string.Empty;
                    if (saveResponse.Messages?.Any() ?? false)
                    {
                        errorString = "  Problem details are below:\n\n" + string.Join("\n", saveResponse.Messages);

                        // The help link is attached only when the service text contains
                        // VVS_PIV_ERROR.
                        if (errorString.Contains(VVS_PIV_ERROR))
                        {
                            urlString = _pivLinkVistaUrl;
                        }
                    }
                    TELDANOMessageWindow.DisplayDialog(TELDANOMessageWindowSeverityEnum.ErrorSeverity.Error, "Video Visit Service Error", "There was a problem attaching the Video Visit to the Appointment but both were created.  Please go to the VCM website to verify the appointment exists and if it needs to be deleted or edited." + errorString, makeVideoVisitWindow, TELDANOMessageWindowDisplayEnum.TELDANOMessageType.Ok,
                                                    urlString, PIV_LINK_VISTA_URL_TEXT);

                    makeVideoVisitWindow.Close();
                    return;
                }
            }

            // Inform user...
            if (serviceResponse.Status == ServiceRequestStatus.Error)
            {
                // A failed send, including a failed token exchange that SendVideoVisit returns as
                // its response, ends up here.
                pleaseWaitWindow.Close();
                string errorString = string.Empty;
                string urlString = string.Empty;
                if (serviceResponse.Messages?.Any() ?? false)
                {
                    errorString = "  Problem details are below:\n\n" + string.Join("\n", serviceResponse.Messages);

                    if (errorString.Contains(VVS_PIV_ERROR))
                    {
                        urlString = _pivLinkVistaUrl;
                    }
                }
                TELDANOMessageWindow.DisplayDialog(TELDANOMessageWindowSeverityEnum.ErrorSeverity.Error, "Video Visit Service Error", "There was a problem making the Video Visit Appointment.  Please go to the VCM website to make this VVC appointment." + errorString, makeVideoVisitWindow, TELDANOMessageWindowDisplayEnum.TELDANOMessageType.Ok,
                                                urlString, PIV_LINK_VISTA_URL_TEXT);

                makeVideoVisitWindow.Close();
            }
            else
            {
                pleaseWaitWindow.Close();
                // The wording follows IsEdit: "Updated" for edits, "Scheduled" for new visits.
                TELDANOMessageWindow.DisplayDialog(TELDANOMessageWindowSeverityEnum.ErrorSeverity.Information, "Video Visit Service Appointment", $"Video Visit Appointment has been {(IsEdit ? "Updated" : "Scheduled")}", makeVideoVisitWindow, TELDANOMessageWindowDisplayEnum.TELDANOMessageType.Ok, null, null);

                makeVideoVisitWindow.Close();
            }
        }

        /// <summary>
        /// Exchanges the secure token for a JSON web token, writes the chosen time zones into the
        /// visit information and sends the create (or, for IsEdit, the edit) request built from the
        /// form's values.
        /// </summary>
        public IServiceResponse SendVideoVisit(string ssoiSecureTokenSoapMessage)
        {
            // Get JSON Web Token
            var getJsonWebTokenServiceResponse = getJsonWebTokenResponse(ssoiSecureTokenSoapMessage);
            // A failed exchange is returned as is, so the caller reports it like a failed send.
            if (getJsonWebTokenServiceResponse.Status == ServiceRequestStatus.Error)
                return getJsonWebTokenServiceResponse;

            var jsonWebTokenInfo = (JsonWebToken)getJsonWebTokenServiceResponse.ResponseObject;

            // The dropdown choices overwrite both zones in the model, and the provider's choice
            // also becomes the clinic zone sent with the request.
            VistaVideoVisitInfo.Provider.TimeZone = SelectedProviderTimeZone;
            VistaVideoVisitInfo.Patient.TimeZone = SelectedPatientTimeZone;
            VistaVideoVisitInfo.SystemInfo.Timezone = SelectedProviderTimeZone;

            // Edit or Create...
            if (IsEdit)
            {
                // Edit sends VideoVisitId with the current guests and staff copied into plain
                // lists.
                var requestData = new EditVideoVisitRequestData(
                    VideoVisitId,
                    VistaVideoVisitInfo,
                    AssignedGuests.ToList(),
                    AssignedStaffMembers.ToList(),
                    jsonWebTokenInfo.JsonWebTokenString);

                return new ServiceRequestHandler().ProcessRequest(new ServiceRequest("EditVideoVisit", requestData));
            }
            else
            {
                var requestData = new CreateVideoVisitRequestData(
                    VistaVideoVisitInfo,
                    AssignedGuests.ToList(),
                    AssignedStaffMembers.ToList(),
                    jsonWebTokenInfo.JsonWebTokenString);

                return new ServiceRequestHandler().ProcessRequest(new ServiceRequest("CreateVideoVisit", requestData));
            }
        }

        /// <summary>
        /// Attaches the created video visit's id to the appointment.
        /// </summary>
        public IServiceResponse SaveVideoVisitAppointmentId(VideoVisit videoVisit)
        {
            // Writes into the request built in the constructor, so a later call reuses the same
            // object with the new id.
            saveVideoVisitAppointmentId.VideoVisitAppointmentId = videoVisit.Id;

            return new ServiceRequestHandler().ProcessRequest(new ServiceRequest("SaveVideoVisitAppointmentId", saveVideoVisitAppointmentId));
        }

        /// <summary>
        /// Each call builds a new handler and request keyed by name; checking the response status
        /// is left to the caller.
        /// </summary>
        private IServiceResponse getSSOiSecureTokenResponse()
        {
            var requestData = new GetSSOiSecureTokenRequestData();
            return new ServiceRequestHandler().ProcessRequest(new ServiceRequest("GetSSOiSecureToken", requestData));
        }

        private IServiceResponse getJsonWebTokenResponse(string ssoiSecureTokenSoapMessage)
        {
            var requestData = new GetJsonWebTokenRequestData(ssoiSecureTokenSoapMessage);
            return new ServiceRequestHandler().ProcessRequest(new ServiceRequest("GetJsonWebToken", requestData));
        }

        private void openSelectProviderWindow(Window makeVideoVisitAppointmentWindow)
        {
            // Receives this view model and is shown modally over the form.
            var selectVideoVisitProviderWindow = new SelectVideoVisitProviderWindow(this)
            {
                Owner = makeVideoVisitAppointmentWindow
            };

            selectVideoVisitProviderWindow.ShowDialog();
        }

        /// <summary>
        /// The window argument is unused; the limit of five matches the one for guests.
        /// </summary>
        private bool CanExecuteAddNewStaffMemberCommand(Window arg)
        {
            return AssignedStaffMembers.Count < 5;
        }

        private void ExecuteAlertUserOfPrePopulatedFieldsCommand(Window makeVideoVisitWindow)
        {
            // Skipped while the window is not visible; the Yes/No answer is not used here.
            if (makeVideoVisitWindow.IsVisible)
                AlertUserOfPrePopulatedFields(makeVideoVisitWindow);
        }

        private void ExecuteAlertUserOfMissingICNCommand(Window makeVideoVisitWindow)
        {
            AlertUserOfMissingIcn(makeVideoVisitWindow);
        }

        private void ExecuteAlertUserOfMissingClinicTimeZoneCommand(Window makeVideoVisitWindow)
        {
            AlertUserOfMissingClinicTimeZone(makeVideoVisitWindow);
        }

        private void ExecuteAlertIncorrectCertSelectedCommand(Window makeVideoVisitWindow)
        {
            AlertUserIncorrectCertSelected(makeVideoVisitWindow);
        }

        /// <summary>
        /// ExecuteAddNewStaffMemberCommand
        /// </summary>
        private void ExecuteAddNewStaffMemberCommand(Window makeVideoVisitWindow)
        {
            // Same flow as adding a guest: the form's owner is the stored window, not the
            // command's argument, and a valid contact joins the staff list.
            var personContactView = new PersonContactView(_makeVideoVisitAppointmentWindow);
            var dataContext = ((PersonContactViewModel)personContactView.DataContext);
            dataContext.FinishedCallback = (bool wasSaved) =>
            {
                if (wasSaved)
                {
                    _HandlePersonContactSaved(dataContext, personContactView, () =>
                    {
                        AssignedStaffMembers.Add(new VideoVisitContact()
                        {
                            FirstName = dataContext.FirstName,
                            LastName = dataContext.LastName,
                            EmailAddress = dataContext.EmailAddress
                        });
                        AddNewStaffMemberCommand.RaiseCanExecuteChanged();
                    });
                }
                else
                    personContactView.Close();
            };

            personContactView.ShowDialog();
        }

        #endregion Commands

        /// <summary>
        /// Modes derived by PageMode; Create is also the fallback in every text switch.
        /// </summary>
        private enum PageModeEnum
        {
            Create = 0,
            Edit = 1,
            View = 2,
        }
    }
}
