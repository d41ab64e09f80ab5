/*
 * Hosts the dialog body for creating, editing, viewing and transferring appointment, EWL, veteran
 * and PtCSch requests, all bound through an AppointmentRequest data context. The constructor
 * reloads the full request from the data service and wires the search, paste and key handlers. The
 * Loaded handler then fills the controls and enables or locks them by mode and request type.
 * OK_Click validates the form, builds a positional string list with one of three parameter
 * builders, sends it through OVIDDataTableRepository.callOVIDRPC and reads the result row,
 * re-reading the saved record into UpdatedAppointmentRequest when editing. The clinic, service and
 * provider combos are refilled by search methods, the provider ones debounced by timers that
 * marshal back to the dispatcher. SetAppointmentType, the service-related checkbox handlers and
 * CmbAppointmentTypes_Changed share _lastApptType and _svcRelatedChanged to choose the displayed
 * appointment type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Controls;
using ClinSchd.Infrastructure.Events;
using ClinSchd.Infrastructure.Models;
using ClinSchd.Infrastructure.Interfaces;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using BELBERIA.Presentation.Infrastructure.Resources;
using BELBERIA.Presentation.Infrastructure.Views;
using ClinSchd.Modules.DataAccess.Services.Mapper;
using Timer = System.Timers.Timer;

namespace ClinSchd.Modules.Ribbon.Schedule
{
    [Guid("06EEEA9F-DAD7-4539-8110-87CF2C45D92D")]
    public partial class RequestManagement : UserControl
    {
        /// <summary>
        /// Appointment type name that SetAppointmentType picks for a checked service-related box;
        /// the name is compared exactly against AppointmentTypes, so case matters.
        /// </summary>
        public const string SERVICE_CONNECTED = "SERVICE CONNECTED";
        /// <summary>
        /// Fallback appointment type when no other default is found and the service-related box is
        /// unchecked; call center users are forced to it.
        /// </summary>
        public const string REGULAR = "REGULAR";
        /// <summary>
        /// Set true by OK_Click after a successful save or when a view is acknowledged, and false
        /// by Cancel_Click, just before the parent window is closed.
        /// </summary>
        public bool DialogResult { get; set; }
        /// <summary>
        /// Reads and writes the DataContext, so every binding in the view follows whichever request
        /// object is stored here; a context that is not an AppointmentRequest reads back as null.
        /// </summary>
        public AppointmentRequest AppointmentRequest
        {
            get { return DataContext as AppointmentRequest; }
            set { DataContext = value; }
        }


        /// <summary>
        /// Repository used for RPC calls; it is taken from the shared Instance at the start of a
        /// save, so it stays null until OK is pressed outside view mode.
        /// </summary>
        private OVIDDataTableRepository _adt;

        private readonly IDataAccessService _dataAccessService;
        private readonly IEventAggregator _eventAggregator;
        
        /// <summary>
        /// Desired date last written by one of the parameter builders, kept next to the request's
        /// own DesiredApptDate.
        /// </summary>
        public DateTime? OriginalDesiredDate { get; set; }

        /// <summary>
        /// Opens the dialog on a blank new request.
        /// </summary>
        public RequestManagement(IDataAccessService dataAccessService, IEventAggregator eventAggregator)
            : this(dataAccessService, eventAggregator, null, Mode.NewRequest)
        {
        }

        /// <summary>
        /// Each read calls the data service for the patient's appointment types, so
        /// SetAppointmentType and the builders query again on every access;
        /// AppointmentRequest.Patient must already be set.
        /// </summary>
        public IList<AppointmentType> AppointmentTypes
        {
            get { return _dataAccessService.GetAppointmentTypes(AppointmentRequest.Patient.IEN); }
        }

        /// <summary>
        /// Drives the whole dialog: the constructor picks the load path from it, Loaded enables or
        /// locks controls by it, and the builders decide from it whether to send the existing
        /// request IEN.
        /// </summary>
        public enum Mode
        {
            NewRequest,
            EditRequest,
            ViewRequest,
            EwlTransfer,
            PtCSchTransfer
        }

        /// <summary>
        /// Fixed at construction; the two transfer flags below are cached comparisons against it,
        /// and the PtCSch one also makes the constructor keep the passed-in request instead of
        /// reloading it.
        /// </summary>
        private readonly Mode _mode;
        private readonly bool _isTransferToEwl;
        private readonly bool _isTransferToPtCSch;
        /// <summary>
        /// Set at the end of the Loaded handler; until then SetAppointmentType keeps a transferred
        /// EWL request's own appointment type instead of the clinic default.
        /// </summary>
        private bool _isLoaded;

        /// <summary>
        /// Last appointment type the user picked that differs from the automatic default;
        /// SetAppointmentType restores it when a service-connected patient's service-related box is
        /// unchecked, and a clinic change clears it.
        /// </summary>
        private AppointmentType _lastApptType;
        /// <summary>
        /// True between a service-related checkbox toggle and the next SetAppointmentType call,
        /// which resets it; while it is true, choosing the automatic default type does not clear
        /// _lastApptType.
        /// </summary>
        private bool _svcRelatedChanged;

        /// <summary>
        /// Debounce timer for the provider search: KeyUp restarts it, and on Elapsed the search
        /// runs on the UI thread with the text held in _providersSearchString.
        /// </summary>
        readonly Timer _providersSearchTimer;
        string _providersSearchString;

        //Clinics
        readonly Timer _cmbPtCSchProvidersSearchTimer;
        /// <summary>
        /// Text captured by CmbPtCSchProvider_TextChanged and read when
        /// _cmbPtCSchProvidersSearchTimer elapses.
        /// </summary>
        string _cmbPtCSchProvidersSearchString;

        /// <summary>
        /// Builds the dialog for a given mode. A null request creates a new one; otherwise the full
        /// record is reloaded through the data service, with the type flags checked in order:
        /// appointment or veteran, EWL, PtCSch (when not transferring), PtCSch transfer, consult.
        /// </summary>
        public RequestManagement(IDataAccessService dataAccessService, IEventAggregator eventAggregator,
            AppointmentRequest appointmentRequest, Mode mode)
        {
            // Both appointment-type tracking fields start clear, so the first SetAppointmentType
            // uses only the defaults.
            _lastApptType = null;
            _svcRelatedChanged = false;


            _dataAccessService = dataAccessService;

            // Required to initialize variables
            InitializeComponent();

            // The search combo raises its own events for lost focus, typed search text, Enter and
            // selection; each one is routed to a handler for the service/clinic combo.
            CmbServiceClinic.DoLostFocusProcess += CmbServiceClinic_OnLostFocus;
            CmbServiceClinic.DoSearchProcess += CmbServiceClinic_DoSearchProcess;
            CmbServiceClinic.DoEnterKeyUpProcess += CmbServiceClinic_DoEnterKeyUpProcess;
            CmbServiceClinic.DoSelectionChangedProcess += CmbServiceClinic_Changed;

            //Clinics
            CmbPtCSchClinic.DoLostFocusProcess += CmbPtCSchClinic_OnLostFocus;
            // Same wiring for the PtCSch clinic combo; its typed search passes false, so the
            // exact-name match used while loading is skipped.
            CmbPtCSchClinic.DoSearchProcess += CmbPtCSchClinic_DoSearchProcess;
            CmbPtCSchClinic.DoEnterKeyUpProcess += CmbPtCSchClinic_DoEnterKeyUpProcess;
            CmbPtCSchClinic.DoSelectionChangedProcess += CmbPtCSchClinic_SelectionChanged;

            // Registered with handledEventsToo set to true, so RequestManagement_KeyDown still
            // sees Tab after these controls have marked the key handled, and can redirect focus.
            ExpSpecialNeeds.AddHandler(KeyDownEvent, new KeyEventHandler(RequestManagement_KeyDown), true);
            RbService.AddHandler(KeyDownEvent, new KeyEventHandler(RequestManagement_KeyDown), true);
            CalDesiredApptDate.AddHandler(KeyDownEvent, new KeyEventHandler(RequestManagement_KeyDown), true);
            ChkIsMultipleAppt.AddHandler(KeyDownEvent, new KeyEventHandler(RequestManagement_KeyDown), true);

            // System.Timers.Timer raises Elapsed on a thread-pool thread and auto-resets, which is
            // why both Elapsed handlers stop the timer and hand the work to the Dispatcher.
            _providersSearchTimer = new Timer(Keys.SearchTimerInterval);
            _providersSearchTimer.Elapsed += providersSearchTimer_Elapsed;

            //Clinic
            _cmbPtCSchProvidersSearchTimer = new Timer(Keys.SearchTimerInterval);
            _cmbPtCSchProvidersSearchTimer.Elapsed += cmbPtCSchProvidersSearchTimer_Elapsed;

            _mode = mode;
            _isTransferToEwl = mode == Mode.EwlTransfer;
            _isTransferToPtCSch = mode == Mode.PtCSchTransfer;

            _eventAggregator = eventAggregator;

            // If no appointment request was passed in, it's a new appointment request
            if (appointmentRequest == null)
				AppointmentRequest = new AppointmentRequest(_dataAccessService);
			else
            {
             	// Get the full AppointmentRequest from the database rather than what is passed in from the Aggregator Event
             	if (appointmentRequest.IsAppt || appointmentRequest.IsVeteran)
                 	AppointmentRequest = _dataAccessService.GetApptRequestByRequestIEN(appointmentRequest.ApptRequestIen);
             	else if (appointmentRequest.IsEwl)
                 	AppointmentRequest = _dataAccessService.GetEwlApptRequest(appointmentRequest.RequestManagmentIen);
             	else if (appointmentRequest.IsPtCSch && !_isTransferToPtCSch )
               		AppointmentRequest = _dataAccessService.GetPtCSchApptRequest(appointmentRequest.PtCSchRequestIen.ToString());
             	else if (_isTransferToPtCSch)
                 	AppointmentRequest = appointmentRequest;
             	else if (appointmentRequest.IsConsult)
             	{
                 	// Consult requests are reloaded through the appointment request lookup, keyed
                 	// by the consultation IEN converted to text.
                 	AppointmentRequest = _dataAccessService.GetApptRequestByRequestIEN(appointmentRequest.ConsultationRequestIen.ToString());
             	}

             	// The patient is taken from the passed-in request and replaces whatever the reload
             	// returned.
             	AppointmentRequest.Patient = appointmentRequest.Patient;
            }

            // The count choices run from 2 to 60 and the interval choices from 1 to 30 days; the
            // request's values stay 0 until chosen, which OK_Click rejects when multiple
            // appointments are requested.
            for (var i = 2; i <= 60; i++)
                NumberOfAppointmentsRequired.Items.Add(i);

            for (var i = 1; i <= 30; i++)
                IntervalBetweenAppointments.Items.Add(i);

            // For MRTC child requests the interval label reads as a sequence number instead.
            if (AppointmentRequest.IsMRTCChild)
                MRTCIntervalLabel.Content = "MRTC Sequence Number";

            // A new request is stamped with the logged-in user, unless the loaded record already
            // names an originating user.
            if (_mode == Mode.NewRequest && string.IsNullOrEmpty(AppointmentRequest.OriginatingUserName))
            {
                AppointmentRequest.OriginatingUserName = Keys.LoggedInUser;
            }

            // The request's PatientUpdate handler runs on the UI thread for every
            // PatientUpdatedEvent; the true argument keeps a strong reference to the subscriber.
            eventAggregator.GetEvent<PatientUpdatedEvent>().Subscribe(AppointmentRequest.PatientUpdate, ThreadOption.UIThread, true);

            // Pasted text does not raise PreviewTextInput, so pasting into either comment box is
            // checked separately through OnCommentPasted.
            DataObject.AddPastingHandler(TxtComment, OnCommentPasted);
            DataObject.AddPastingHandler(TxtPtCSchComment, OnCommentPasted);
        }

        /// <summary>
        /// Only allow certain characters to be entered in the comment textbox
        /// </summary>
        private void TxtComment_OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Marking the event handled drops the typed text before it reaches the box; the helper
            // then reports the rejected character in an error dialog with a Close button.
            e.Handled = !CommentInputHelper.IsTextAllowed(e.Text);

            if (e.Handled)
            {
                CommentInputHelper.HandleInvalidTypedCharacter(e.Text, ((message, header) => TELDANOMessageWindow.DisplayDialog(
                    TELDANOMessageWindowSeverityEnum.ErrorSeverity.Error,
                    header,
                    message,
                    null,
                    TELDANOMessageWindowDisplayEnum.TELDANOMessageType.Close)));
            }
        }

        /// <summary>
        /// Same character filter and error dialog as TxtComment_OnPreviewTextInput, applied to the
        /// PtCSch comment box.
        /// </summary>
        private void TxtPtCSchComment_OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !CommentInputHelper.IsTextAllowed(e.Text);

            if (e.Handled)
            {
                CommentInputHelper.HandleInvalidTypedCharacter(e.Text, ((message, header) => TELDANOMessageWindow.DisplayDialog(
                    TELDANOMessageWindowSeverityEnum.ErrorSeverity.Error,
                    header,
                    message,
                    null,
                    TELDANOMessageWindowDisplayEnum.TELDANOMessageType.Close)));
            }
        }

        /// <summary>
        /// Only allows paste in the comment box if could be all allowed characters
        /// If user pastes and there is a not allowed character, it shows an error dialog
        /// </summary>
        private void OnCommentPasted(object sender, DataObjectPastingEventArgs e)
        {
            // The helper gets two callbacks: an error dialog with a Close button, and an
            // information dialog whose text is built by BuildPasteErrorString; the helper decides
            // which one is shown.
            CommentInputHelper.OnTextPasted(sender, e, (
                (message, header) => TELDANOMessageWindow.DisplayDialog(
                    TELDANOMessageWindowSeverityEnum.ErrorSeverity.Error,
                    header,
                    message,
                    null,
                    TELDANOMessageWindowDisplayEnum.TELDANOMessageType.Close)),
                ((message, header) => TELDANOMessageWindow.DisplayDialog(
                    TELDANOMessageWindowSeverityEnum.ErrorSeverity.Information,
                    header,
                    CommentInputHelper.BuildPasteErrorString(message),
                    null,
                    TELDANOMessageWindowDisplayEnum.TELDANOMessageType.OKOnly)));
        }

        /// <summary>
        /// Redirects a plain Tab by sender type: date picker to appointment types, radio button to
        /// the service/clinic combo, check box to the multiple-appointments expander, expander to
        /// the clinic radio. A Tab with any modifier, or from any other control type, keeps the
        /// default navigation.
        /// </summary>
        private void RequestManagement_KeyDown(object sender, KeyEventArgs e)
        {
            if ((Key.Tab == e.Key) && (ModifierKeys.None == Keyboard.Modifiers))
            {
                switch (sender)
                {
                    case DateTimePicker _:
                        e.Handled = true;
                	    CmbAppointmentTypes.Focus();
                        break;
                    case RadioButton _:
                        e.Handled = true;
                	    CmbServiceClinic.Focus();
                        break;
                    case CheckBox _:
                        e.Handled = true;
                        MultipleExpander.Focus();
                        break;
                    case Expander _:
                        e.Handled = true;
                	    RbClinic.Focus();
                        break;
                }
            }
        }

        /// <summary>
        /// Alt shortcuts move focus to OK (O), Cancel (C) or the clinic radio (R). While Alt is
        /// held, WPF reports Key.System and puts the real key in SystemKey, so that key is
        /// unwrapped first.
        /// </summary>
        private void HotKeyHandler(object sender, KeyEventArgs e)
        {
            if (ModifierKeys.Alt == Keyboard.Modifiers)
            {
                var key = e.Key == Key.System ? e.SystemKey : e.Key;
                switch (key)
                {
                    case Key.O:
                        Keyboard.Focus(BtnOk);
                        break;
                    case Key.C:
                        Keyboard.Focus(BtnCancel);
                        break;
                    case Key.R:
                        Keyboard.Focus(RbClinic);
                        break;
                }
            }
        }

        /// <summary>
        /// Keeps a running count of binding validation errors on the request: each added error
        /// raises it by one and each removed error lowers it by one.
        /// </summary>
        private void Validation_Error(object sender, ValidationErrorEventArgs e)
        {
            if (e.Action == ValidationErrorEventAction.Added)
                AppointmentRequest.Errors++;
            if (e.Action == ValidationErrorEventAction.Removed)
                AppointmentRequest.Errors--;
        }

        /// <summary>
        /// Filled after a successful save in edit mode, and in EWL transfer, with the record read
        /// back from the server.
        /// </summary>
        public AppointmentRequest UpdatedAppointmentRequest { get; set; }

        /// <summary>
        /// Saves the request. View mode just closes with a true result. Otherwise the checks run in
        /// order, and the first failure shows a message, focuses the control at fault and returns
        /// with the dialog still open. The save then takes the PtCSch path or the path for all
        /// other types.
        /// </summary>
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            if (_mode == Mode.ViewRequest)
            {
                DialogResult = true;
                CloseThisWindow();
                return;
            }
            
            // Fetched here so that both save paths share one repository instance.
            _adt = OVIDDataTableRepository.Instance;

            // Multiple appointments need both a count and an interval; either one left at 0 stops
            // the save.
            if (AppointmentRequest.MultipleAppointmentsRequired && (AppointmentRequest.NumberOfAppointmentsRequired == 0 || AppointmentRequest.AppointmentIntervalInDays == 0))
            {
                MessageBox.Show("If this request requires multiple appointments, please supply the number of appointments required, and the interval between appointments (in days).");
                return;
            }

            // Once the previous check has passed, this branch runs only when the multiple flag is
            // already off, and it also unchecks the box so the box matches the flag.
            if (!(AppointmentRequest.MultipleAppointmentsRequired && AppointmentRequest.NumberOfAppointmentsRequired != 0) || AppointmentRequest.AppointmentIntervalInDays == 0)
            {
                AppointmentRequest.MultipleAppointmentsRequired = false;
                ChkIsMultipleAppt.IsChecked = false;
            }

            // PtCSch requests need an appointment type, a provider, a clinic and a PID date. The
            // provider text must match a listed provider by name, ignoring case, so text for which
            // no search result was found is rejected.
            if (AppointmentRequest.AppointmentRequestType == "PtCSch")
            {
                if (string.IsNullOrEmpty(CmbPtCSchApptTypes.Text))
                {
                    MessageBox.Show("Please provide a PtCSch Appointment Type for this appointment request.");
                    CmbPtCSchApptTypes.Focus();
                    return;
                }

                var providerExists = false;
                if (!string.IsNullOrEmpty(CmbPtCSchProvider.Text))
                    providerExists = CmbPtCSchProvider.Items.Cast<Provider>().Any(prov => prov.Name.ToUpper() == CmbPtCSchProvider.Text.ToUpper());

                if (providerExists == false)
                {
                    MessageBox.Show("Please provide a PtCSch Provider for this appointment request.");
                    CmbPtCSchProvider.Focus();
                    return;
                }

                if (CmbPtCSchClinic.SelectedItem == null)
                {
                    MessageBox.Show("Please provide a PtCSch Clinic or Service for this appointment request.");
                    CmbPtCSchClinic.Focus();
                    return;
                }

                if (!(AppointmentRequest.PtCSchDate.HasValue))
                {
                    MessageBox.Show("Please provide a PID Date for this appointment request.");
                    PtCSchDatePicker.Focus();
                    return;
                }

                // Duration is optional. When given it must pass IsNumeric, parse under
                // NumberStyles.None (digits only) and lie between 10 and 120 inclusive: 45 passes,
                // while 5 and 150 fail.
                if ((txtAppointmentDuration.Text.Length > 0))
                {
                    if (!Keys.Methods.IsNumeric(txtAppointmentDuration.Text))
                    {
                        MessageBox.Show(Keys.AppointmentLengthValidationErrorMsg);
                        txtAppointmentDuration.Focus();
                        return;
                    }
                    
                    if (!long.TryParse(txtAppointmentDuration.Text, NumberStyles.None, null, out long duration))
                    {
                        MessageBox.Show(Keys.AppointmentLengthValidationErrorMsg);
                        txtAppointmentDuration.Focus();
                        return;
                    }
                    if (duration < 10 || duration > 120)
                    {
                        MessageBox.Show(Keys.AppointmentLengthValidationErrorMsg);
                        txtAppointmentDuration.Focus();
                        return;
                    }
                }
            }
            else
            {
                // All other types need a clinic or service selection, a requester, a desired date
                // (except for EWL), and an enrollee status.
                if (CmbServiceClinic.SelectedItem == null)
                {
                    MessageBox.Show("Please provide a clinic, service or specialty clinic for the appointment request.");
                    CmbServiceClinic.Focus();
                    return;
                }

                if (AppointmentRequest.RequestedBy == null)
                {
                    MessageBox.Show("Please provide who requested the appointment request.");
                    CmbRequestedBy.Focus();
                    return;
                }

                if(!CalDesiredApptDate.SelectedDate.HasValue && AppointmentRequest.AppointmentRequestType != "EWL")
                {
                    MessageBox.Show("Please select a PID Date for the appointment request.");
                    CalDesiredApptDate.Focus();
                    return;
                }

                if (string.IsNullOrEmpty(CmbEnrolleeStatus.Text))
                {
                    MessageBox.Show("Please provide a status for this appointment request.");
                    CmbEnrolleeStatus.Focus();
                    return;
                }

                // A provider is required only when the requester text is PROVIDER, and it must
                // match a listed provider by name, ignoring case.
                if(CmbRequestedBy.Text.ToUpper() == "PROVIDER")
                {
                    var providerExists = false;
                    if (!string.IsNullOrEmpty(CmbProviders.Text) )
                        providerExists = CmbProviders.Items.Cast<Provider>().Any(prov => prov.Name.ToUpper() == CmbProviders.Text.ToUpper());

                    if (!providerExists)
                    {
                        MessageBox.Show("Please select a Provider.");
                        CmbProviders.Focus();
                        return;
                    }
                }

                if(string.IsNullOrEmpty(CmbAppointmentTypes.Text))
                {
                    MessageBox.Show("Please select an Appointment Type.");
                    CmbAppointmentTypes.Focus();
                    return;
                }
            }

            // The span is count times interval days from the desired date, measured in calendar
            // months from the month and year difference alone. For example, 60 appointments 14
            // days apart add 840 days; starting on the first of a January, that ends in April two
            // years later, giving 3 + 12 * 2 = 27 months, which is over 24 and stops the save.
            if (AppointmentRequest.MultipleAppointmentsRequired)
            {
                var firstApptDate = AppointmentRequest.DesiredApptDate.Value.Date;
                var lastApptDate = firstApptDate.AddDays(AppointmentRequest.NumberOfAppointmentsRequired*
                                                         AppointmentRequest.AppointmentIntervalInDays);

                int intervalInMonths = (lastApptDate.Month - firstApptDate.Month) + 12 * (lastApptDate.Year - firstApptDate.Year);

                if (intervalInMonths > 24)
                {
                    MessageBox.Show(
                        "The combination of requested appointments and the interval between appointments exceeds 24 months.  Please adjust the number of requested appointmentst and\\or the interval between appointments so that the combined duration is less than 24 months.",
                        "MRTC Interval/Appt. #");
                    NumberOfAppointmentsRequired.Focus();
                    return;
                }
            }

            // The service-related box is copied to the patient. Here SCVisit is only raised to
            // YES; the builders later write it as YES or NO.
            AppointmentRequest.Patient.ServiceRelated = ChkSvcRelated.IsChecked == true;
			if (AppointmentRequest.Patient.ServiceRelated)
				AppointmentRequest.Patient.SCVisit = "YES";

			// The originating date is stamped with today's date only for new requests; edits keep
			// the stored value, which the non-PtCSch path then uses to derive DateEntered.
			if (_mode == Mode.NewRequest)
                AppointmentRequest.OriginatingDate = DateTime.Now.Date;

			// PtCSch save: every returned row is checked. An ERRORID other than 0 with text shows
			// that text and stops the save. An ERRORID of 0 with numeric ERRORTEXT carries the
			// request IEN, and the record is re-read to fill the edit result or, for a new
			// request, appended to the shared wait list table and list.
			if (AppointmentRequest.IsPtCSch)
            {
                try
                {
					var rpcParams = GetPtCSchRequestTypeParams();
                    var dtRpc = _adt.callOVIDRPC(Keys.RpcCalls.PtCSchSet, rpcParams);

                    foreach (DataRow dr in dtRpc.Rows)
                    {
                        var errorId = dr["ERRORID"].ToString();
                        var errorText = dr["ERRORTEXT"].ToString();
                        if (errorId != "0")
                        {
                            if (!string.IsNullOrEmpty(errorText))
                            {
                                MessageBox.Show(errorText);
                                return;
                            }
                        }
                        else
                        {
                            if (Keys.Methods.IsNumeric(errorText))
                            {
                                AppointmentRequest.PtCSchRequestIen = Convert.ToInt32(errorText);

                                AppointmentRequest.RequestManagmentIen = errorText;
                                // Re-reads the saved request and maps it to a DataTable, so its
                                // first row can be imported into the wait list table.
                                var apprequest = _dataAccessService.GetPtCSchApptRequest(AppointmentRequest.PtCSchRequestIen.ToString(CultureInfo.InvariantCulture));
                                var dtNewWlEntry = DataTableMapper.CreateDataTable<AppointmentRequest>(apprequest);
                                
                                if (dtNewWlEntry.Rows.Count > 0)
                                {
                                    var drPtCSchWlEntry = dtNewWlEntry.Rows[0];
                                    IList<AppointmentRequest> apptRequests = new List<AppointmentRequest> { apprequest };
                                    var appointmentRequest = apptRequests[0];
                                    if (_mode == Mode.EditRequest)
                                    {
                                        UpdatedAppointmentRequest = appointmentRequest;
                                    }
                                    else if (_mode == Mode.NewRequest)
                                    {
                                        // ImportRow copies the row with its values into the shared
                                        // PtCSch wait list table, and the same request object is
                                        // added to the shared request list.
                                        Keys.AppointmentRequestWaitListTables.PtCSchWaitList.ImportRow(drPtCSchWlEntry);
                                        Keys.AppointmentRequestWaitListTables.AllAppointmentRequests.Add(appointmentRequest);
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failed save is reported and the dialog stays open.
                    MessageBox.Show(ex.Message, "Request Save Error");
                    return;
                }

                // Reached when no error row stopped the save; a row with an ERRORID other than 0
                // and empty ERRORTEXT does not stop it.
                DialogResult = true;
                CloseThisWindow();
            }
            else
            {
                // DateEntered is the current time for new requests and one minute after the
                // originating date otherwise; GetApptRequestTypeParams recomputes it with the same
                // rule.
                if (_mode == Mode.NewRequest)
                    AppointmentRequest.DateEntered = DateTime.Now;
                else 
                    AppointmentRequest.DateEntered = AppointmentRequest.OriginatingDate.Value.AddMinutes(1);


                // Ethnicity is matched by exact name against the patient's list, and text that
                // matches nothing sets it to null; the address and phone fields are copied
                // straight from the text boxes.
                AppointmentRequest.Patient.Ethnicity =
                    AppointmentRequest.Patient.Ethnicities.FirstOrDefault(eth => eth.Name == CmbEthnicities.Text);
                AppointmentRequest.Patient.PrimaryContactInfo.ZipPlus4 = TxtZipCode.Text;
                AppointmentRequest.Patient.PrimaryContactInfo.Street1 = TxtAddress.Text;
                AppointmentRequest.Patient.PrimaryContactInfo.PhoneResidence = TxtPhoneResidence.Text;
                AppointmentRequest.Patient.PrimaryContactInfo.PhoneWork = TxtPhoneWork.Text;
                AppointmentRequest.MultipleAppointmentsRequired = ChkIsMultipleAppt.IsChecked == true;

                AppointmentRequest.ClinicServiceSpecialtyMerge = CmbServiceClinic.Text;

                Clinic clinic = null;

                // For a clinic selection, the first clinic that GetPtCSchClinics returns for the
                // selected value becomes the request's clinic, or null when none comes back.
                if (RbService.IsChecked != true && CmbServiceClinic.SelectedItem != null)
                {
                    var clinicsWithDefaultProviders = _dataAccessService.GetPtCSchClinics(
                                                                                         ((NameValue)CmbServiceClinic.SelectedItem).Value,
                                                                                         null);

                    if (clinicsWithDefaultProviders.Count > 0)
                        clinic = clinicsWithDefaultProviders[0];

                    AppointmentRequest.Clinic = clinic;
                }

                var selectedNameValue = (NameValue)CmbServiceClinic.SelectedItem;

                // A null selection stops the save with the invalid clinic message.
                if (selectedNameValue == null)
                {
                    MessageBox.Show(Keys.InvalidClinicRequestMessage);
                    return;
                }

                // When the typed text differs from the selected item's CombinedName, ignoring
                // case, the text itself must name an existing clinic (clinic radio) or service
                // (otherwise).
                if (!string.Equals(selectedNameValue.CombinedName, CmbServiceClinic.Text, StringComparison.CurrentCultureIgnoreCase))
                {
                    if (RbClinic.IsChecked == true)
                    {
                        if (!_dataAccessService.ClinicExists(CmbServiceClinic.Text))
                        {
                            MessageBox.Show(Keys.InvalidClinicRequestMessage);
                            return;
                        }
                    }
                    else
                    {
                        if (!_dataAccessService.ServiceExists(CmbServiceClinic.Text))
                        {
                            MessageBox.Show(Keys.InvalidClinicRequestMessage);
                            return;
                        }
                    }
                }


                // The RPC is chosen by request type: APPT, W2VA, VETERAN and RTC go through
                // AppointmentRequestSet, and EWL through WaitListSet. Any other type makes no call
                // and ends at the failure message.
                var saved = false;
                try
				{
					DataTable dt;
                    if (AppointmentRequest.AppointmentRequestType == "APPT" ||
                        AppointmentRequest.AppointmentRequestType == "W2VA" ||
                        AppointmentRequest.AppointmentRequestType == "VETERAN" ||
                        AppointmentRequest.AppointmentRequestType == "RTC")
                    {
                        var rpcParams = GetApptRequestTypeParams();

                        dt = _adt.callOVIDRPC(Keys.RpcCalls.AppointmentRequestSet, rpcParams);
                    }
                    else if (AppointmentRequest.AppointmentRequestType == "EWL")
                    {
                        var rpcParams = GetEwlRequestTypeParms(selectedNameValue);

                        dt = _adt.callOVIDRPC(Keys.RpcCalls.WaitListSet, rpcParams);
                    }
                    else
                        dt = null;
					
                    // Success needs exactly one row. A non-empty ERRORTEXT is a server error;
                    // otherwise ERRORID holds the saved request IEN.
                    if (dt != null && dt.Rows.Count == 1)
                        {
                            DataRow dr = dt.Rows[0];
                            if (dr["ERRORTEXT"].ToString() != string.Empty)
                            {
                                string errorDescription = dr["ERRORTEXT"].ToString();
                                MessageBox.Show("Unable to Create Appointment Request.  " + errorDescription);
                            }
                            else
                            {
                                // Matches GetApptRequestTypeParams, which sent VETERAN when the
                                // box was checked, so the local type agrees with what was stored.
                                if (AppointmentRequest.AppointmentRequestType == "APPT" && ChkIsVeteran.IsChecked == true)
                                    AppointmentRequest.AppointmentRequestType = "VETERAN";

                                saved = true;
                                AppointmentRequest.RequestManagmentIen = dr["ERRORID"].ToString();

                                if (AppointmentRequest.AppointmentRequestType == "APPT" || AppointmentRequest.AppointmentRequestType == "VETERAN")
                                    AppointmentRequest.ApptRequestIen = dr["ERRORID"].ToString();

                                // The saved record is read back so that edits see server values:
                                // EWL through WaitListGet, APPT and VETERAN through the file
                                // request RPC, and PtCSch through GetPtCSchApptRequest. EWL
                                // transfer also sets UpdatedAppointmentRequest; new requests leave
                                // it unset.
                                if (AppointmentRequest.AppointmentRequestType == "EWL")
                                {
                                    var rpcParams = new List<string> { AppointmentRequest.RequestManagmentIen };

                                    var dtNewWlEntry = _adt.callOVIDRPC(Keys.RpcCalls.WaitListGet, rpcParams);

                                    if (dtNewWlEntry.Rows.Count > 0)
                                    {
                                        var drEwlWlEntry = dtNewWlEntry.Rows[0];
                                        var appointmentRequests = _dataAccessService.GetEwlAppointmentRequests(dtNewWlEntry, false);
                                        var appointmentRequest = appointmentRequests[0];
                                        if (_mode == Mode.EditRequest || _mode == Mode.EwlTransfer)
                                        {
                                            UpdatedAppointmentRequest = appointmentRequest;

                                        }
                                    }
                                }
                                else if (AppointmentRequest.IsAppt || AppointmentRequest.IsVeteran)
                                {
                                    var rpcParams = new List<string> { AppointmentRequest.ApptRequestIen, "1", string.Empty, string.Empty, string.Empty };

                                    var apptRequestFiles = _adt.callOVIDRPC(Keys.RpcCalls.GetAppointmentRequestFileRequests, rpcParams);

                                    if (apptRequestFiles.Rows.Count > 0)
                                    {
                                        var drWlEntry = apptRequestFiles.Rows[0];
                                        var apptRequests = _dataAccessService.GetApptAppointmentRequests(apptRequestFiles);
                                        var appointmentRequest = apptRequests[0];
                                        if (_mode == Mode.EditRequest)
                                        {
                                            UpdatedAppointmentRequest = appointmentRequest;
                                        }
                                    }
                                }
                                else if (AppointmentRequest.IsPtCSch)
                                {
                                    var apprequest = _dataAccessService.GetPtCSchApptRequest(AppointmentRequest.PtCSchRequestIen.ToString(CultureInfo.InvariantCulture));
                                    var dtNewWlEntry = DataTableMapper.CreateDataTable<AppointmentRequest>(apprequest);
                                    if (dtNewWlEntry.Rows.Count > 0)
                                    {
                                        var drPtCSchWlEntry = dtNewWlEntry.Rows[0];
                                        IList<AppointmentRequest> apptRequests = new List<AppointmentRequest> { apprequest };
                                        var appointmentRequest = apptRequests[0];
                                        if (_mode == Mode.EditRequest)
                                        {
                                            UpdatedAppointmentRequest = appointmentRequest;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            MessageBox.Show("Unable to Create\\Update Appointment Request.");
                        }
                }
                catch (Exception ex)
                {
                    // Exceptions are shown in a message but not rethrown, and saved stays false.
                    MessageBox.Show(ex.Message, "Appointment Request Save Error");
                }

                // The grid refresh is published for the patient whether or not the save succeeded.
                _eventAggregator.GetEvent<RefreshRMGridEvent>().Publish(AppointmentRequest.Patient);

                // A failed save leaves the dialog open.
                if (!saved)
                    return;
                DialogResult = true;
                CloseThisWindow();
            }
        }

        /// <summary>
        /// Builds the positional list for WaitListSet and writes the sent values back onto the
        /// request. The order is: edit IEN, patient, entry date, institution, request type, two
        /// nulls, specialty, clinic, user, priority, requester, provider, desired date, comment,
        /// status, phone, priority group, null, multiple flag, interval, count, null, service
        /// connection, percentage, desired dates, appointment type IEN.
        /// </summary>
        private List<string> GetEwlRequestTypeParms(NameValue serviceClinic)
        {
            // EWL sends SPECIFIC CLINIC or SERVICE/SPECIALITY according to the radio. Types
            // accepted by IsApptOrVet send APPOINTMENT and resolve the stop IEN by service name,
            // ignoring case. Any other type sends an empty string.
            var requestType = "";

            if (AppointmentRequest.AppointmentRequestType == "EWL")
            {
                requestType = RbClinic.IsChecked == true ? "SPECIFIC CLINIC" : "SERVICE/SPECIALITY";
            }
            else if (Keys.Methods.IsApptOrVet(AppointmentRequest.AppointmentRequestType))
            {
                requestType = "APPOINTMENT";

                if (RbService.IsChecked == true)
                {
                    AppointmentRequest.ClinicStopName = CmbServiceClinic.Text;

                    foreach (var service in AppointmentRequest.GetApptServiceSpecialties(AppointmentRequest.ClinicStopName))
                        if (service.Name.ToUpper() == AppointmentRequest.ClinicStopName.ToUpper())
                            AppointmentRequest.ClinicStopIen = service.Ien;
                }
            }

            // Now create our Request (Waiting List entry)
            var rpcParams = new List<string>
                                                        {
                                                            _mode == Mode.EditRequest ? AppointmentRequest.RequestManagmentIen : null,
                                                            AppointmentRequest.Patient.IEN,
                                                            AppointmentRequest.DateEntered.Value.ToString("M/d/yyyy@H:mm"),
                                                            AppointmentRequest.Patient.Institution,
                                                            requestType,
                                                            null,
                                                            null
                                                        };

            // For a clinic selection the specialty slot is null; the clinic name and IEN come from
            // the selected item, or from the raw text when nothing is selected, and a new Clinic
            // is built from the selection.
            if (RbClinic.IsChecked == true)
            {
                AppointmentRequest.Specialty = null;
                rpcParams.Add(null);

                if (serviceClinic == null)
                {
                    AppointmentRequest.ClinName = CmbServiceClinic.Text;
                    AppointmentRequest.ClinicIen = CmbServiceClinic.Text;
                } 
                else
                {
                    AppointmentRequest.ClinName = serviceClinic.Name;
                    AppointmentRequest.ClinicIen = serviceClinic.Value;
                }
                AppointmentRequest.Clinic = new Clinic(_dataAccessService)
                {
                    ClinicIen = serviceClinic.Value,
                    ClinicName = serviceClinic.Name
                };

                // EWL clinics send the item's AlternateValue when it is set. Otherwise the EWL
                // clinic IEN is looked up by AlternateName (or by Name when AlternateName is
                // empty), and the item's own Value is sent when the lookup returns nothing.
                if (AppointmentRequest.AppointmentRequestType == "EWL")
                {
                    if (string.IsNullOrEmpty(serviceClinic.AlternateValue))
                    {
                        var alternateIen = string.IsNullOrEmpty(serviceClinic.AlternateName) ? _dataAccessService.GetEwlClinicIen(serviceClinic.Name) : _dataAccessService.GetEwlClinicIen(serviceClinic.AlternateName);
                        rpcParams.Add(!string.IsNullOrEmpty(alternateIen) ? alternateIen : serviceClinic.Value);
                    }
                    else
                        rpcParams.Add(serviceClinic.AlternateValue);
                }
                else
                {
                    rpcParams.Add(serviceClinic.Value);
                }
            }
            else
            {
                // Service
                if (serviceClinic == null)
                {
                    // With no selection, the typed text becomes both the specialty name and its
                    // IEN and is sent as typed.
                    AppointmentRequest.Specialty = CmbServiceClinic.Text;
                    AppointmentRequest.SpecialtyIen = CmbServiceClinic.Text;
                    rpcParams.Add(CmbServiceClinic.Text);
                }
                else
                {
                    AppointmentRequest.Specialty = serviceClinic.Name;
                    AppointmentRequest.SpecialtyIen = serviceClinic.Value;
                    rpcParams.Add(serviceClinic.Value);
                }
                // A service request clears every clinic field and sends null in the clinic slot.
                AppointmentRequest.ClinName = null;
                AppointmentRequest.ClinicIen = null;
                AppointmentRequest.Clinic = null;
                rpcParams.Add(null);
            }

            rpcParams.Add(AppointmentRequest.OriginatingUserName);
            rpcParams.Add(AppointmentRequest.Priority);
            rpcParams.Add(AppointmentRequest.RequestedByText);

            // The provider name comes from the selected value, or is empty, and replaces the
            // request's provider with a name-only object.
            var provider = CmbProviders.SelectedValue == null ? "" : ((Provider)CmbProviders.SelectedValue).Name;
            rpcParams.Add(provider);
            AppointmentRequest.Provider = new Provider
            {
                Name = provider
            };

            // The picker's DateTime is formatted with the current culture and the text before the
            // first space is kept, so the time part is dropped. No selection yields an empty
            // string and a null DesiredApptDate.
            var requestDate = (CalDesiredApptDate.SelectedDate == null) ? "" : CalDesiredApptDate.SelectedDate.ToString();
            var requestTimeParse = requestDate.Split(' ');
            var requestLocalDate = requestTimeParse[0];
            AppointmentRequest.DesiredApptDate = string.IsNullOrEmpty(requestLocalDate) ? (DateTime?)null : Convert.ToDateTime(requestLocalDate);
            OriginalDesiredDate = AppointmentRequest.DesiredApptDate;
            rpcParams.Add(requestLocalDate);

            // Non-printable characters are stripped, keeping line ends, before the comment is
            // stored and sent.
            var newline = TxtComment.Text.RemoveNonPrintableCharactersKeepEndOfLine();
            AppointmentRequest.RequestManagmentComment = newline;
            rpcParams.Add(newline);                         //Patient Comment

            rpcParams.Add(AppointmentRequest.EnrolleeStatus);

            rpcParams.Add(AppointmentRequest.Patient.PrimaryContactInfo.Phone);

            AppointmentRequest.Patient.PriorityGroup = CmbPriorityGroup.Text;

            rpcParams.Add(AppointmentRequest.Patient.PriorityGroup);

            rpcParams.Add(null);

            // If any of the above fields isn't defined, the entire request should just consider itself "not a multiple appointment request"
            if (AppointmentRequest.MultipleAppointmentsRequired && AppointmentRequest.NumberOfAppointmentsRequired > 0 && AppointmentRequest.AppointmentIntervalInDays > 0)
                rpcParams.Add("YES");
            else
            {
                // For example, a checked box with 5 appointments but an interval of 0 sends NO and
                // clears the flag, and both numbers then go out as "0".
                rpcParams.Add("NO");
                AppointmentRequest.MultipleAppointmentsRequired = false;
            }

            if (!AppointmentRequest.MultipleAppointmentsRequired)
            {
                AppointmentRequest.NumberOfAppointmentsRequired = 0;
                AppointmentRequest.AppointmentIntervalInDays = 0;
            }

            // Both numbers are formatted with the invariant culture, so the digits are not
            // localized.
            rpcParams.Add(AppointmentRequest.AppointmentIntervalInDays.ToString(CultureInfo.InvariantCulture));             //Appointment Interval
            rpcParams.Add(AppointmentRequest.NumberOfAppointmentsRequired.ToString(CultureInfo.InvariantCulture));          //# of Appointments

            rpcParams.Add(null);

            // ServiceConnection and SCVisit both follow the checkbox here, so unchecking it sends
            // NO even for a patient previously marked YES.
            AppointmentRequest.Patient.ServiceConnection = ChkSvcRelated.IsChecked == true ? "YES" : "NO";
            AppointmentRequest.Patient.SCVisit = ChkSvcRelated.IsChecked == true ? "YES" : "NO";

            rpcParams.Add(AppointmentRequest.Patient.ServiceConnection);
            rpcParams.Add(AppointmentRequest.Patient.ServiceConnectionPercentage);

            // Joins the desired dates with "|" and drops the trailing separator. For example, two
            // dates become "3/4/2025|3/18/2025"; an entry without a date sends them empty.
            var desiredApptDates = "";
            foreach (var desiredApptDate in AppointmentRequest.DesiredApptDates)
                desiredApptDates += desiredApptDate?.ToShortDateString() + "|";
            desiredApptDates = desiredApptDates.Substring(0, desiredApptDates.Length - 1);

            // An EWL transfer of a multiple request keeps only the first desired date; when that
            // first piece is empty, the whole joined string is kept.
            if ((_isTransferToEwl) && AppointmentRequest.MultipleAppointmentsRequired)
            {
                var tempApptDates = desiredApptDates.Split('|')[0];

                if (tempApptDates.Length > 0)
                    desiredApptDates = tempApptDates;
            }

            // EWL entries send no desired dates list; their single desired date was sent earlier
            // in the list.
            if (AppointmentRequest.AppointmentRequestType == "EWL")
                rpcParams.Add(null);
            else
                rpcParams.Add(desiredApptDates);

            // The type IEN is found by case-insensitive name among a fresh AppointmentTypes query;
            // text that matches nothing sends null.
            AppointmentRequest.AppointmentType = CmbAppointmentTypes.Text;
            var apptType = AppointmentTypes.FirstOrDefault(at => at.Name.ToUpper() == AppointmentRequest.AppointmentType.ToUpper());
            if (apptType != null)
                rpcParams.Add(apptType.Ien);
            else
                rpcParams.Add(null);

            return rpcParams;
        }

        /// <summary>
        /// Builds the positional list for AppointmentRequestSet and writes the sent values back
        /// onto the request. The order is: edit IEN, patient, entry date, institution, type
        /// (VETERAN when checked), clinic IEN, user, priority, requester, provider, desired date,
        /// comment, priority group, multiple flag, interval, count, null, service connection,
        /// percentage, desired date again, stop IEN, type IEN, status, five nulls, VAOS request id.
        /// </summary>
        private List<string> GetApptRequestTypeParams()
        {
            var requestType = AppointmentRequest.AppointmentRequestType;

            if(ChkIsVeteran.IsChecked == true)
                requestType = "VETERAN";

            // Now create our Request (Appointment Request entry)
            if (_mode == Mode.NewRequest)
                AppointmentRequest.DateEntered = DateTime.Now;
            else
                AppointmentRequest.DateEntered = AppointmentRequest.OriginatingDate.Value.AddMinutes(1);

            var rpcParams = new List<string>
                                                        {
                                                            _mode == Mode.EditRequest ? AppointmentRequest.ApptRequestIen : null,
                                                            AppointmentRequest.Patient.IEN,
                                                            AppointmentRequest.DateEntered.Value.ToString("M/d/yyyy@H:mm"),
                                                            AppointmentRequest.Patient.Institution,
                                                            requestType
                                                        };

            // The clinic IEN is sent only for a clinic selection with an item selected; otherwise
            // the slot is null.
            if (RbClinic.IsChecked == true)
            {
                var item = (NameValue)CmbServiceClinic.SelectedItem;
                rpcParams.Add(item == null ? null : item.Value);
            }
            else
                rpcParams.Add(null);

            rpcParams.Add(AppointmentRequest.OriginatingUserName);
            rpcParams.Add(AppointmentRequest.Priority);

            rpcParams.Add(AppointmentRequest.RequestedByText);

            var provider = CmbProviders.SelectedValue == null ? "" : ((Provider)CmbProviders.SelectedValue).Name;

            rpcParams.Add(provider);

            // The text returned by Piece is parsed back into DesiredApptDate and sent twice: once
            // as the desired date and later in the desired dates slot.
            var requestDate = CalDesiredApptDate.SelectedDate == null ? "" : CalDesiredApptDate.SelectedDate.ToString();
            var requestLocalDate = requestDate.Piece(" ", 1);
            AppointmentRequest.DesiredApptDate = Convert.ToDateTime(requestLocalDate);
            OriginalDesiredDate = AppointmentRequest.DesiredApptDate;
            rpcParams.Add(requestLocalDate);
            
            var newline = TxtComment.Text.RemoveNonPrintableCharactersKeepEndOfLine();
            AppointmentRequest.RequestManagmentComment = newline;
            rpcParams.Add(newline);                         //Patient Comment

            AppointmentRequest.Patient.PriorityGroup = CmbPriorityGroup.Text;

            rpcParams.Add(AppointmentRequest.Patient.PriorityGroup);

            // Unlike the EWL builder, this sends the flag as stored without checking the count and
            // interval; OK_Click has already required both whenever the flag is set.
            rpcParams.Add(AppointmentRequest.MultipleAppointmentsRequired ? "YES" : "NO");

            if (!AppointmentRequest.MultipleAppointmentsRequired)
            {
                AppointmentRequest.NumberOfAppointmentsRequired = 0;
                AppointmentRequest.AppointmentIntervalInDays = 0;
            }

            rpcParams.Add(AppointmentRequest.AppointmentIntervalInDays.ToString(CultureInfo.InvariantCulture));             //Appointment Interval
            rpcParams.Add(AppointmentRequest.NumberOfAppointmentsRequired.ToString(CultureInfo.InvariantCulture));          //# of Appointments
            rpcParams.Add(null);

            AppointmentRequest.Patient.ServiceConnection = ChkSvcRelated.IsChecked == true ? "YES" : "NO";
            AppointmentRequest.Patient.ServiceRelated = ChkSvcRelated.IsChecked == true;
            AppointmentRequest.Patient.SCVisit = ChkSvcRelated.IsChecked == true ? "YES" : "NO";

            rpcParams.Add(AppointmentRequest.Patient.ServiceConnection);
            rpcParams.Add(AppointmentRequest.Patient.ServiceConnectionPercentage);

            rpcParams.Add(requestLocalDate);                //Desired Appointment Dates

            // For a service selection, the stop IEN comes from the first service whose name equals
            // the text, ignoring case; it is sent only when a stop name is present.
            if (RbService.IsChecked == true)
            {
                AppointmentRequest.ClinicStopName = CmbServiceClinic.Text;

                foreach (var service in AppointmentRequest.GetApptServiceSpecialties(AppointmentRequest.ClinicStopName))
                    if (service.Name.ToUpper() == AppointmentRequest.ClinicStopName.ToUpper())
                    {
                        AppointmentRequest.ClinicStopIen = service.Ien;
                        break;
                    }
            }

            if (RbService.IsChecked == true && !string.IsNullOrEmpty(AppointmentRequest.ClinicStopName))
                rpcParams.Add(AppointmentRequest.ClinicStopIen);
            else
                rpcParams.Add(null);

            AppointmentRequest.AppointmentType = CmbAppointmentTypes.Text;
            var apptType = AppointmentTypes.FirstOrDefault(at => at.Name.ToUpper() == AppointmentRequest.AppointmentType.ToUpper());
            if (apptType != null)
                rpcParams.Add(apptType.Ien);
            else
                rpcParams.Add(null);

            // The status follows the type IEN, and then five empty slots and the VAOS request id
            // (or null) close the list.
            rpcParams.Add(AppointmentRequest.EnrolleeStatus);
            rpcParams.Add(null);
            rpcParams.Add(null);
            rpcParams.Add(null);
            rpcParams.Add(null);
            rpcParams.Add(null);
            
            if (!string.IsNullOrEmpty(AppointmentRequest.VAOSRequestID))
                rpcParams.Add(AppointmentRequest.VAOSRequestID);
            else
                rpcParams.Add(null);

            return rpcParams;
        }

        /// <summary>
        /// Builds the list for PtCSchSet in this order: request IEN (null when new or
        /// transferring), patient, accession, comment, fasting, PtCSch type IEN, provider IEN,
        /// clinic IEN, duration text, PID date, the patient's date, null, originating user, null,
        /// today's date. The matched provider and clinic are also written back onto the request.
        /// </summary>
        private List<string> GetPtCSchRequestTypeParams()
        {
            // Sent in the fasting slot whenever the fasting value is blank or whitespace.
            const string clearValueIen = "@";
            bool foundClinic = false;

            // Now create our Request (PtCSch Request entry)
            var rpcParams = new List<string>
                                {
                                    _mode == Mode.NewRequest || _mode == Mode.PtCSchTransfer ? null : AppointmentRequest.PtCSchRequestIen.ToString(),
                                    AppointmentRequest.Patient.IEN,       
                                    AppointmentRequest.Accession
                                };

            AppointmentRequest.PtCSchComment = TxtPtCSchComment.Text.RemoveNonPrintableCharactersKeepEndOfLine();
            // PtCSch requests are recorded as requested by a provider. The desired date starts
            // from the PID picker, and the PtCSch date replaces it further down when one is set.
            AppointmentRequest.RequestedByText = "PROVIDER";
            AppointmentRequest.DesiredApptDate = PtCSchDatePicker.SelectedDate;

            rpcParams.Add(TxtPtCSchComment.Text.RemoveNonPrintableCharactersKeepEndOfLine());         // PtCSch Comment

            rpcParams.Add(!string.IsNullOrWhiteSpace(AppointmentRequest.Fasting) ? AppointmentRequest.Fasting : clearValueIen);         // Fasting

            if (AppointmentRequest.SelectedPtCSchAppointmentType != null && !string.IsNullOrEmpty(AppointmentRequest.SelectedPtCSchAppointmentType.Ien))
                rpcParams.Add(AppointmentRequest.SelectedPtCSchAppointmentType.Ien);    // PtCSch Appt Type
            else
                rpcParams.Add(null);

            // add Provider Ien
            var selectedProvider = AppointmentRequest.PtCSchProviders.FirstOrDefault(pr => pr.Name.ToUpper() == CmbPtCSchProvider.Text.ToUpper());
            // The provider is matched by name, ignoring case, against the PtCSch provider list; a
            // match copies only the IEN and name into a new Provider.
            if (selectedProvider != null)
            {
                AppointmentRequest.Provider = new Provider {IEN = selectedProvider.IEN, Name = selectedProvider.Name};
                AppointmentRequest.RequestedByProviderMerge = selectedProvider.Name;
                rpcParams.Add(selectedProvider.IEN);       // Provider Ien
            }
            else
                rpcParams.Add(null);                       // Provider Ien

            // The clinic is matched by Name, ignoring case, and the first match has its IEN, name
            // and hospital location copied and its IEN sent; with no match, null is sent. Every
            // combo item must be a Clinic for the cast to succeed.
            foreach (var item in CmbPtCSchClinic.Items)
            {
                var clinic = (Clinic) item;
                if (clinic.Name.ToUpper() == CmbPtCSchClinic.Text.ToUpper())
                {
                    AppointmentRequest.Clinic = new Clinic(_dataAccessService)
                                                    {
                                                        ClinicIen = clinic.ClinicIen,
                                                        ClinicName = clinic.ClinicName,
                                                        HospitalLocationId = clinic.HospitalLocationId
                                                    };
                    AppointmentRequest.ClinicServiceSpecialtyMerge = clinic.ClinicName;
                    rpcParams.Add(clinic.ClinicIen);           // Clinic Ien
                    foundClinic = true;
                    break;
                }
            }

            if (!foundClinic)
                rpcParams.Add(null);

            // The duration is sent as typed; OK_Click has already checked that it is empty or a
            // number from 10 to 120.
            rpcParams.Add(txtAppointmentDuration.Text);    // Appointment Duration

            if(!AppointmentRequest.PtCSchDate.HasValue)
                rpcParams.Add(null);
            else
            {
                // The PtCSch date also becomes the desired date and OriginalDesiredDate, and is
                // sent as a short date in the current culture.
                var desiredPtCSchDeadLineDate = Convert.ToDateTime(AppointmentRequest.PtCSchDate);

                AppointmentRequest.DesiredApptDate = desiredPtCSchDeadLineDate;
				OriginalDesiredDate = AppointmentRequest.DesiredApptDate;
                rpcParams.Add(desiredPtCSchDeadLineDate.ToShortDateString());	// PtCSch Date
            }

            if (!AppointmentRequest.PtCSchDatePerPatient.HasValue)
                rpcParams.Add(null);
            else
            {
                var desiredPtCSchDate = Convert.ToDateTime(AppointmentRequest.PtCSchDatePerPatient);

                // PtCSch Date
                rpcParams.Add(desiredPtCSchDate.ToShortDateString());
            }

            rpcParams.Add(null);

			rpcParams.Add( AppointmentRequest.OriginatingUser ); // Originating User

            rpcParams.Add(null);
            // The creation date is today's short date in the current culture.
            rpcParams.Add(DateTime.Now.ToShortDateString()); // created On

            return rpcParams;
        }

        /// <summary>
        /// Closes the window that hosts this control, if there is one, and then blocks the calling
        /// thread for 200 ms.
        /// </summary>
        private void CloseThisWindow()
        {
            var parentWindow = ParentWindow;
            parentWindow?.Close();
            Thread.Sleep(200);
        }



        /// <summary>
        /// Window.GetWindow returns the containing Window, or null when the control is not inside
        /// one.
        /// </summary>
        private Window ParentWindow
        {
            get { return Window.GetWindow(this); }
        }

        /// <summary>
        /// Closes with a false result without sending anything.
        /// </summary>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            CloseThisWindow();
        }

        /// <summary>
        /// The provider combo is usable only when the selected requester's value is "1". Otherwise
        /// its selection and text are cleared, so the builders find no provider to send.
        /// </summary>
        private void RequestBy_Change(object sender, SelectionChangedEventArgs e)
        {
            CmbProviders.IsEnabled = AppointmentRequest.RequestedBy != null && AppointmentRequest.RequestedBy.Value == "1";

            if (!CmbProviders.IsEnabled)
            {
                CmbProviders.SelectedIndex = -1;
                CmbProviders.SelectedValue = null;
                CmbProviders.Text = string.Empty;
            }
        }

        private void IsMultipleAppt_Click(object sender, RoutedEventArgs e)
        {
            MultipleExpander.IsExpanded = ChkIsMultipleAppt.IsChecked == true;
        }

        /// <summary>
        /// Fills and locks the controls once the view is loaded, in this order: service-related
        /// enablement, multiple fields, stored values (non-new modes) or defaults (new), mode
        /// locks, type-specific enablement, call center overrides, focus, and the PID re-enable
        /// check. Any exception is reported through AlertUserError instead of being thrown.
        /// </summary>
        private void RequestManagementDialog_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                Keys.SetRenderingMode(this);

                // The service-related box is editable only for service-connected patients outside
                // view mode; PtCSch requests leave its enablement unchanged.
                if (!AppointmentRequest.IsPtCSch)
                    AppointmentRequest.ChkSvcRelatedEnabled = AppointmentRequest.Patient.ServiceConnectionBool &&
                                                              _mode != Mode.ViewRequest;

                if (AppointmentRequest.IsAppt)
                    CmbProviders.IsDropDownOpen = false;

                // A stored multiple request opens its expander and shows the count fields.
                if (AppointmentRequest.MultipleAppointmentsRequired)
                {
                    MultipleExpander.IsExpanded = true;
                    MultipleApptFields.Visibility = Visibility.Visible;
                    NumberOfAppointmentsRequired.Visibility = Visibility.Visible;
                }

                if (_mode != Mode.NewRequest)
                {
                    var selectedLocationId = string.Empty;

                    // Existing requests show the stored SC visit flag as the service-related
                    // state.
                    AppointmentRequest.Patient.ServiceRelated = AppointmentRequest.Patient.SCVisitBool;

                    NameValue selectedClinicService = null;


                    // The selection is rebuilt from stored fields, preferring the clinic name and
                    // IEN, then the clinic stop, then the specialty; the radios are set to match
                    // the choice.
                    if (!string.IsNullOrEmpty(AppointmentRequest.ClinName) && !string.IsNullOrEmpty(AppointmentRequest.ClinicIen))
                    {
                        RbService.IsChecked = false;
                        RbClinic.IsChecked = true;
                        selectedClinicService = new NameValue(AppointmentRequest.ClinName, AppointmentRequest.ClinicIen);
                    }
                    else if (!string.IsNullOrEmpty(AppointmentRequest.ClinicStopIen) && !string.IsNullOrEmpty(AppointmentRequest.ClinicStopName))
                    {
                        RbService.IsChecked = true;
                        RbClinic.IsChecked = false;
                        selectedClinicService = new NameValue(AppointmentRequest.ClinicStopName, AppointmentRequest.ClinicStopIen);
                    }
                    else if (!string.IsNullOrEmpty(AppointmentRequest.SpecialtyIen) && !string.IsNullOrEmpty(AppointmentRequest.Specialty))
                    {
                        RbService.IsChecked = true;
                        RbClinic.IsChecked = false;
                        selectedClinicService = new NameValue(AppointmentRequest.Specialty, AppointmentRequest.SpecialtyIen);
                    }

                    // An EWL transfer drops a clinic that has no EWL clinic IEN, and a service
                    // missing from ServiceSpecialties; a matched service takes the IEN from that
                    // list.
                    if (_mode == Mode.EwlTransfer)
                    {
                        if (RbClinic.IsChecked == true && selectedClinicService != null)
                            if (string.IsNullOrEmpty(_dataAccessService.GetEwlClinicIen(selectedClinicService.Name)))
                                selectedClinicService = null;
                    }

                    if (selectedClinicService != null)
                    {
                        if (RbService.IsChecked == true && _mode == Mode.EwlTransfer)
                        {
                            var service = AppointmentRequest.ServiceSpecialties.FirstOrDefault(i => i.Name.ToUpper() == selectedClinicService.Name.ToUpper());

                            if (service == null)
                                selectedClinicService = null;
                            else
                                selectedClinicService.Value = service.Ien;
                        }

                        // The rebuilt item is added to the combo so it can be shown without a
                        // search.
                        if (selectedClinicService != null)
                        {
                            CmbServiceClinic.Items.Add(selectedClinicService);
                            CmbServiceClinic.SelectedItem = selectedClinicService;
                            CmbServiceClinic.Text = selectedClinicService.Name;
                        }
                    }

                    // SetAppointmentType reads the clinic default from the combo selection set
                    // just above.
                    SetAppointmentType();
                    CmbRequestedBy.Text = AppointmentRequest.RequestedByText;
                    // Existing requests lock the desired date, the requester and special needs;
                    // _EnablePidForCancelledAndNoShow can later reopen the date.
                    CalDesiredApptDate.IsEnabled = false;
                    CmbRequestedBy.IsEnabled = false;
                    CmbServiceClinic.IsEnabled = true;
                    GrpSpecialNeeds.IsEnabled = false;

                    if (AppointmentRequest.IsPtCSch)
                    {
                        //  Load the clinics
                        PtCSchClinicSearchChanged(AppointmentRequest.ClinName, true);
                    }
                    else
                    {
                        //  Load the clinics
                        if (!string.IsNullOrEmpty(selectedLocationId))
                            ServiceClinicSearchChanged(selectedLocationId);
                    }

                    // The patient's provider is copied as name and IEN only, then shown and
                    // checked for activity.
                    if (AppointmentRequest?.Patient?.Provider != null)
                    {
                        var providerWithoutStatus = new Provider
                        {
                            Name = AppointmentRequest.Patient.Provider.Name,
                            IEN = AppointmentRequest.Patient.Provider.IEN
                        };
                        //set drop down provider
                        SetDefaultProviderViewEditWindow(providerWithoutStatus);
                    }
                }
                else
                {
                    // For a new request, a clinic resource id takes priority and shows its SDEC
                    // resource; otherwise the clinic name from patient selection is searched and a
                    // single hit is selected.
                    var hasClinicLocationIdBeenSet = false;

                    SetAppointmentType();

                    if (!string.IsNullOrEmpty(AppointmentRequest.ClinicResourceId))
                    {
                        // Want to check for SDEC if it exists.
                        var resource = _dataAccessService.GetSdecResource(AppointmentRequest.ClinicResourceId);

                        if (resource != null)
                        {
                            // Want to set these to show SDEC Resource
                            var selectedItem = new NameValue(resource.RESOURCE_NAME, resource.HOSPITAL_LOCATION_ID);
                            CmbServiceClinic.Items.Add(selectedItem);
                            CmbServiceClinic.SelectedItem = selectedItem;
                            CmbServiceClinic.Text = selectedItem.Name;
                            CmbServiceClinic.IsDropDownOpen = false;
                            hasClinicLocationIdBeenSet = true;
                        }
                    }

                    // if we do not have a service related item selected, then we want to set it to 
                    // the clinic selected in the patient selection view, just like from other screens.
                    if (!hasClinicLocationIdBeenSet && !string.IsNullOrEmpty(AppointmentRequest.ClinName))
                    {
                        // Change the items per the selected search text
                        ServiceClinicSearchChanged(AppointmentRequest.ClinName);

                        // If only one item was found in the search, select it
                        if (CmbServiceClinic.Items.Count == 1)
                        {
                            CmbServiceClinic.SelectedItem = CmbServiceClinic.Items[0];
                            CmbServiceClinic.Text = ((NameValue)CmbServiceClinic.Items[0]).Name;
                            CmbServiceClinic.IsDropDownOpen = false;
                        }
                    }

                    // Veteran requests start with PATIENT as the requester.
                    if (AppointmentRequest.IsVeteran)
                        CmbRequestedBy.Text = "PATIENT";
                }

                // Edit and view lock the demographics, address, comment and multiple-appointment
                // controls; the type-specific blocks that follow reopen some of them.
                if (_mode == Mode.ViewRequest || _mode == Mode.EditRequest )
                {
                    CmbPriorityGroup.IsEnabled = false;
                    CmbEthnicities.IsEnabled = false;
                    CmbRace.IsEnabled = false;
                    TxtAddress.IsEnabled = false;
                    TxtCity.IsEnabled = false;
                    CmbState.IsEnabled = false;
                    TxtZipCode.IsEnabled = false;
                    TxtPhoneResidence.IsEnabled = false;
                    TxtPhoneWork.IsEnabled = false;
                    TxtCountry.IsEnabled = false;
                    TxtComment.IsEnabled = false;
                    ChkBadAddress.IsEnabled = false;
                    CmbBadAddress.IsEnabled = false;
                    MultipleExpander.IsEnabled = false;
                    GrpSpecialNeeds.IsEnabled = false;
                }

                // Appointment and veteran requests reopen the selection controls, and veterans
                // cannot change the requester. An appointment type whose selected item prints as
                // empty text is shown as REGULAR.
                if (AppointmentRequest.IsAppt || AppointmentRequest.IsVeteran)
                {
                    RbClinic.IsEnabled = true;
                    RbService.IsEnabled = true;
                    CmbAppointmentTypes.IsEnabled = true;
                    CmbRequestedBy.IsEnabled = !AppointmentRequest.IsVeteran;
                    CmbRequestedBy.IsEditable = !AppointmentRequest.IsVeteran;

                    if (CmbAppointmentTypes.SelectedItem?.ToString() == "")
                        CmbAppointmentTypes.Text = REGULAR;

                    CmbProviders.IsEditable = true;
                    CmbEnrolleeStatus.IsEditable = false;
                    MultipleExpander.IsEnabled = true;
                    TxtComment.IsEnabled = true;
                }
                else if (AppointmentRequest.IsEwl)
                {
                    // EWL requests allow the clinic or service to change only when the request is
                    // new or being transferred.
                    RbClinic.IsEnabled = _mode == Mode.NewRequest || _mode == Mode.EwlTransfer;
                    RbService.IsEnabled = _mode == Mode.NewRequest || _mode == Mode.EwlTransfer;
                    CmbServiceClinic.IsEnabled = _mode == Mode.NewRequest || _mode == Mode.EwlTransfer;
                    CmbAppointmentTypes.IsEnabled = true;
                    CmbRequestedBy.IsEnabled = true;
                    CmbRequestedBy.IsEditable = true;
                    CmbProviders.IsEditable = true;
                    CmbEnrolleeStatus.IsEditable = false;
                    TxtComment.IsEnabled = true;
                }
                else if (AppointmentRequest.IsPtCSch )
                {
                    // The PtCSch date can be edited only for new requests.
                    PtCSchDatePicker.IsEnabled = _mode == Mode.NewRequest;

                    CmbPtCSchApptTypes.IsEnabled = true;
                    txtAppointmentDuration.IsEnabled = true;
                    CmbPtCSchClinic.IsEnabled = true;
                    CmbPtCSchProvider.IsEnabled = true;
                    TxtComment.IsEnabled = true;
                }

                // Non-PtCSch requests publish the patient's disabilities together with the host
                // window; Unloaded publishes null to clear them.
                if (!AppointmentRequest.IsPtCSch)
                    _eventAggregator.GetEvent<PatientDisabilitiesEvent>().Publish(new PatientDisabilitiesArgs(
                                                                                                              System.Windows.Window.GetWindow(this),
                                                                                                              AppointmentRequest.Patient,
                                                                                                              false));

                // Call center users get a fixed W2VA request: service PRIMARY CARE, REGULAR type,
                // PATIENT requester and NEW status, all locked, with the service-related and
                // multiple-appointment controls hidden. This runs after the type-specific blocks,
                // so it overrides them.
                if (Keys.IsCallCenterUser)
                {
                    AppointmentRequest.AppointmentRequestType = "W2VA";
                    RbService.IsChecked = true;
                    RbService.IsEnabled = false;
                    RbClinic.IsChecked = false;
                    RbClinic.IsEnabled = false;
                    CmbServiceClinic.Text = "PRIMARY CARE";
                    CmbServiceClinic.IsEnabled = false;
                    CmbAppointmentTypes.Text = REGULAR;
                    CmbAppointmentTypes.IsEnabled = false;
                    CmbRequestedBy.Text = "PATIENT";
                    CmbRequestedBy.IsEnabled = false;
                    CmbEnrolleeStatus.Text = "NEW";
                    CmbEnrolleeStatus.IsEnabled = false;
                    ChkSvcRelated.Visibility = Visibility.Hidden;
                    ChkIsMultipleAppt.Visibility = Visibility.Hidden;
                    MultipleExpander.Visibility = Visibility.Hidden;
                }
				
                // Recomputed once the mode and radio settings above are final.
                SetIsMultipleAppointmentEnabled();

                // From here on, SetAppointmentType stops keeping a transferred EWL request's own
                // appointment type.
                _isLoaded = true;

                if (AppointmentRequest.IsPtCSch)
                {
                    PtCSchDatePicker.Focus();
                    Keyboard.Focus(PtCSchDatePicker);

                }
                else
                {
                    CmbServiceClinic.Focus();
                    Keyboard.Focus(CmbServiceClinic);
                }
					
				// Edit and transfer modes check whether the request's latest appointment was
				// cancelled by the patient or was a no-show.
				if (_mode != Mode.ViewRequest && _mode != Mode.NewRequest)
				{
	                _EnablePidForCancelledAndNoShow();
				}

                if (_mode == Mode.ViewRequest )
                {
                    // Viewing a veteran request locks special needs, the EWL info and the comment,
                    // but leaves the patient comment enabled and read-only so it can still be
                    // scrolled and copied.
                    if (AppointmentRequest.IsVeteran)
                    {
                        ExpSpecialNeeds.IsEnabled = false;
                        GrpEWLRequestInfo.IsEnabled = false;
                        TxtComment.IsEnabled = false;
                        TxtPatientComment.IsEnabled = true;
                        TxtPatientComment.IsReadOnly = true;
                    }

                }
            }
            catch (Exception ex)
            {
                Keys.AlertUserError(this, ex, "Request Management Load Error");
            }
        }
		
		/// <summary>
		/// Gets the patient's appointments from 365 days back, keeps those tied to this request and
		/// takes the one with the latest cancellation time. If it was cancelled by the patient or
		/// was a no-show, both date pickers reopen; for a multiple request the count, clinic,
		/// radios, type, requester, status and comment are then locked, so only the date can
		/// change.
		/// </summary>
		private void _EnablePidForCancelledAndNoShow()
		{
			var futureAppointments = _dataAccessService.GetFutureAppointments( AppointmentRequest.Patient.IEN , DateTime.Now.AddDays(-365)); 
			
			var firstOrDefault = ( from x in futureAppointments where x.RequestID == AppointmentRequest.RequestManagmentIen
				                       orderby x.CancellationDateTime descending
				               select x ).FirstOrDefault();
			
			if (firstOrDefault != null)
			{
				if (firstOrDefault.Status == "CANCELLED BY PATIENT" || firstOrDefault.Status == "NO-SHOW")
				{
					CalDesiredApptDate.IsEnabled  = true;
					PtCSchDatePicker.IsEnabled = true;
					if (AppointmentRequest.MultipleAppointmentsRequired)
					{
						NumberOfAppointmentsGrid.IsEnabled = false;
						CmbServiceClinic.IsEnabled = false;
						RbClinic.IsEnabled = false;
						RbService.IsEnabled = false;
						CmbAppointmentTypes.IsEnabled = false;
						CmbRequestedBy.IsEnabled = false;
						CmbEnrolleeStatus.IsEnabled = false;
						TxtComment.IsEnabled = false;
					}
				}
			}
		}

        private void RequestManagementDialog_Unloaded(object sender, RoutedEventArgs e)
        {
            // Clear the disabilities being sent to the Patient Details
            _eventAggregator.GetEvent<PatientDisabilitiesEvent>().Publish(null);
        }

        /// <summary>
        /// Switching between clinic and service clears the combo, because its items belong to one
        /// kind, then updates the multiple-appointment box and the prompt text; it returns early
        /// while the combo is null.
        /// </summary>
        private void radServiceClinic_Click(object sender, RoutedEventArgs e)
        {
            if (CmbServiceClinic == null)
                return;

            ClearServiceClinicComboItems();

            SetIsMultipleAppointmentEnabled();

            if (!RbClinic.IsChecked.HasValue || RbClinic.IsChecked.Value)
                CmbServiceClinic.EmptyText = "(Select a Clinic)";
            else
                CmbServiceClinic.EmptyText = "(Select a Servic/Specialty)";
        }

        /// <summary>
        /// Clears the items, the selection and the typed text together, so no stale item stays
        /// selected for OK_Click to check.
        /// </summary>
        private void ClearServiceClinicComboItems()
        {
            CmbServiceClinic.Items.Clear();
            CmbServiceClinic.SelectedItem = null;
            CmbServiceClinic.Text = string.Empty;
        }

        /// <summary>
        /// The bad-address reason can be edited only while the box is checked, and its text is
        /// cleared when the box is unchecked.
        /// </summary>
        private void chkBadAddress_Click(object sender, RoutedEventArgs e)
        {
            CmbBadAddress.IsEnabled = ChkBadAddress.IsChecked == true;

            if (ChkBadAddress.IsChecked == false)
                CmbBadAddress.Text = string.Empty;
        }

        /// <summary>
        /// Veteran requests cannot need multiple appointments, so checking veteran clears the flag,
        /// count, interval and the texts of both combos.
        /// </summary>
        private void Veteran_Click(object sender, RoutedEventArgs e)
        {
            if (AppointmentRequest.IsVeteran)
            {
                CmbRequestedBy.Text = "PATIENT";

                AppointmentRequest.MultipleAppointmentsRequired = false;
                AppointmentRequest.NumberOfAppointmentsRequired = 0;
                AppointmentRequest.AppointmentIntervalInDays = 0;
                NumberOfAppointmentsRequired.Text = "";
                IntervalBetweenAppointments.Text = "";
            }

            SetIsMultipleAppointmentEnabled();
        }

        /// <summary>
        /// Default appointment type name for the selected clinic, or empty when nothing is selected
        /// or no default exists. The third argument is "1" for PtCSch requests and empty otherwise,
        /// and each read calls the data service.
        /// </summary>
        private string ClinicDefaultApptType
        {
            get
            {
                var clinic = string.Empty;
                if (CmbServiceClinic.SelectedValue?.GetType() == typeof(NameValue))
                    clinic = ((NameValue)CmbServiceClinic.SelectedValue)?.Name ?? string.Empty;

                if (!string.IsNullOrEmpty(clinic))
                {
                    var at = AppointmentRequest.IsPtCSch ? 
                        _dataAccessService.GetDefaultClinicAppointmentType(null, clinic, "1") : 
                        _dataAccessService.GetDefaultClinicAppointmentType(null, clinic, "");

                    return at == null ? string.Empty : at.Name;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Tracks the user's manual type choice. Choosing SERVICE CONNECTED while the box is
        /// checked, or the clinic default while it is unchecked, counts as the automatic default
        /// and clears _lastApptType, unless the change came from toggling the box. Any other choice
        /// is remembered, including null when no item was added.
        /// </summary>
        private void CmbAppointmentTypes_Changed(object sender, SelectionChangedEventArgs e)
        {
            AppointmentType at = null;
            if (e.AddedItems.Count > 0)
                at = e.AddedItems[0] as AppointmentType;

            if (at != null && at.Name == SERVICE_CONNECTED)
            {
                if (ChkSvcRelated.IsChecked == true && !_svcRelatedChanged)
                    _lastApptType = null;
            }
            else
            {
                var clinicApptType = ClinicDefaultApptType;
                if (!string.IsNullOrEmpty(clinicApptType) && at != null && at.Name == clinicApptType)
                {
                    if (ChkSvcRelated.IsChecked != true && !_svcRelatedChanged)
                        _lastApptType = null;
                }
                else
                {
                    _lastApptType = at;
                }
            }
        }

        /// <summary>
        /// Chooses the type to show, each later rule overriding the earlier: clinic default (or the
        /// stored type during an EWL transfer before load); the stored type in edit, transfer or
        /// view unless it is SERVICE CONNECTED; for service-connected patients, SERVICE CONNECTED
        /// when checked and listed, or the remembered manual type when unchecked; REGULAR or
        /// SERVICE CONNECTED if still empty; WORLD WAR II whenever it is listed.
        /// </summary>
        public void SetAppointmentType()
        {
            var apptType = "";
            var clinicApptType = ClinicDefaultApptType;

            if (_isTransferToEwl && !_isLoaded && !string.IsNullOrEmpty(AppointmentRequest.AppointmentType))
            {
                apptType = AppointmentRequest.AppointmentType;
            }
            else
            {
                apptType = clinicApptType;

				if ((_mode == Mode.EditRequest || _mode == Mode.EwlTransfer)  ||  _mode == Mode.ViewRequest)
                    if (!string.IsNullOrEmpty(AppointmentRequest.AppointmentType) && AppointmentRequest.AppointmentType != SERVICE_CONNECTED)
                        apptType = AppointmentRequest.AppointmentType;
            }

            // For example, a service-connected patient with the box unchecked, no remembered
            // choice, a clinic without a default and no WORLD WAR II type ends at REGULAR.
            if (AppointmentRequest.Patient.ServiceConnection == "YES")
            {
                if (ChkSvcRelated.IsChecked == true )
                {
                    if (AppointmentTypes.Any(at => at.Name == SERVICE_CONNECTED))
                        apptType = SERVICE_CONNECTED;

                    if ((string.IsNullOrEmpty(apptType) || apptType == REGULAR) && AppointmentTypes.Any(at => at.Name == SERVICE_CONNECTED))
                        apptType = SERVICE_CONNECTED;
                }
                else
                {
                    if (_lastApptType != null)
                        apptType = _lastApptType.Name;
                }
            }

            if (string.IsNullOrEmpty(apptType))
                if (ChkSvcRelated.IsChecked == true)
                    apptType = SERVICE_CONNECTED;
                else
                    apptType = REGULAR;

            if (AppointmentTypes.Any(at => at.Name == "WORLD WAR II"))
            {
                apptType = "WORLD WAR II";
            }

            // The index is counted over a fresh AppointmentTypes query, so it points at the right
            // item only if the combo holds the same types in the same order; the text is set
            // afterwards either way.
            var i = 0;
            foreach (var item in AppointmentTypes )
            {
                if (item.Name == apptType)
                {
                    CmbAppointmentTypes.SelectedIndex = i;
                    break;
                }
                i++;
            }

            CmbAppointmentTypes.Text = apptType;

            // Ends the checkbox-toggle window that CmbAppointmentTypes_Changed checks.
            _svcRelatedChanged = false;
        }

        /// <summary>
        /// Marks the change as coming from the checkbox before recomputing, so a selection change
        /// raised during the recompute does not clear the remembered manual type.
        /// </summary>
        private void ChkSvcRelated_Checked(object sender, RoutedEventArgs e)
        {
            _svcRelatedChanged = true;

            SetAppointmentType();
        }

        private void ChkSvcRelated_Unchecked(object sender, RoutedEventArgs e)
        {
            _svcRelatedChanged = true;

            SetAppointmentType();

        }

        private void CmbPtCSchClinic_SelectionChanged(object sender, RoutedEventArgs e)
        {
    
        }

        private void CmbPtCSchClinic_OnLostFocus(object sender, RoutedEventArgs e)
        {
            CmbPtCSchClinic.IsDropDownOpen = false;
        }

        private void CmbPtCSchClinic_DoSearchProcess(string searchText)
        {
            PtCSchClinicSearchChanged(searchText, false);
        }

        private void CmbPtCSchClinic_DoEnterKeyUpProcess(string searchText)
        {
        }

        /// <summary>
        /// Refills the PtCSch clinic combo from SearchPtCSchClinics once the text reaches the
        /// minimum length; shorter or empty text leaves the items unchanged. A single result is
        /// selected. With several, a load-time search selects the exact ClinicName match, while a
        /// typed search opens the dropdown.
        /// </summary>
        private void PtCSchClinicSearchChanged(string newSearchString, bool isViewSearch)
        {
            if (string.IsNullOrEmpty(newSearchString)) return;
            if (newSearchString.Length < Keys.ClinSetSearchCharMin) return;
            CmbPtCSchClinic.Items.Clear();

            var clinics = _dataAccessService.SearchPtCSchClinics(newSearchString, "1");

            foreach (var clinic in clinics)
                CmbPtCSchClinic.Items.Add(clinic);

            // DoEvents processes pending messages on this thread before the selection is set.
            System.Windows.Forms.Application.DoEvents();

            if (CmbPtCSchClinic.Items.Count == 1)
            {
                CmbPtCSchClinic.SelectedItem = CmbPtCSchClinic.Items[0];
                CmbPtCSchClinic.Text = ((Clinic)CmbPtCSchClinic.Items[0]).Name;
                CmbPtCSchClinic.IsDropDownOpen = false;
            }
            else
            {
                if (isViewSearch)
                {
                    foreach (var item in CmbPtCSchClinic.Items)
                    {
                        if (((Clinic)item).ClinicName == newSearchString)
                        {
                            CmbPtCSchClinic.SelectedItem = item;
                            CmbPtCSchClinic.Text = ((Clinic) item).Name;
                            CmbPtCSchClinic.IsDropDownOpen = false;
                            break;
                        }
                    }
                }
                else
                {
                    CmbPtCSchClinic.IsDropDownOpen = CmbPtCSchClinic.Items.Count > 1;
                }
            }

        }

        private void CmbServiceClinic_OnLostFocus(object sender, RoutedEventArgs e)
        {
            CmbServiceClinic.IsDropDownOpen = false;
        }

        private void CmbServiceClinic_DoSearchProcess(string searchText)
        {
            ServiceClinicSearchChanged(searchText);
        }

        private void CmbServiceClinic_DoEnterKeyUpProcess(string searchText)
        {

        }

        /// <summary>
        /// When a clinic or service is selected, the manual appointment type is forgotten and the
        /// default reapplied. The enrollee status is then set from stop history: NEW when the
        /// lookup returns true, ESTABLISHED when it returns false, blank when it returns null or no
        /// radio is checked.
        /// </summary>
        private void CmbServiceClinic_Changed(object sender, RoutedEventArgs e)
        {
            var eArgs = (SelectionChangedEventArgs) e;

            if (eArgs.AddedItems.Count == 0) 
                return;

            _lastApptType = null;

            var nameValue = (NameValue) eArgs.AddedItems[0];

            SetAppointmentType();

            bool? newToClinic = null;

            AppointmentRequest.EnrolleeStatus = "";
            CmbEnrolleeStatus.Text = "";

            // EWL service lookups pass the service name; all other lookups pass the item value.
            if (RbClinic.IsChecked == true)
                newToClinic = _dataAccessService.GetClinicStopInfo(AppointmentRequest.Patient.IEN, nameValue.Value);
            else if (RbService.IsChecked == true)
                newToClinic = _dataAccessService.GetServiceStopInfo(AppointmentRequest.Patient.IEN, AppointmentRequest.AppointmentRequestType == "EWL" ? nameValue.Name : nameValue.Value);

            if(newToClinic.HasValue)
            {
                if(newToClinic.Value)
                {
                    AppointmentRequest.EnrolleeStatus = "NEW";
                    CmbEnrolleeStatus.Text = "NEW";
                }
                else
                {
                    AppointmentRequest.EnrolleeStatus = "ESTABLISHED";
                    CmbEnrolleeStatus.Text = "ESTABLISHED";
                }
            }

            // Re-enables an empty, disabled type combo so that a type can still be chosen.
            if (string.IsNullOrEmpty(CmbAppointmentTypes.Text) && !CmbAppointmentTypes.IsEnabled)
                CmbAppointmentTypes.IsEnabled = true;
        }

        /// <summary>
        /// Refills the service/clinic combo for the current radio and request type once the text
        /// reaches the minimum length. Services are kept by case-insensitive prefix, and clinics
        /// are added as the search returns them. One result is selected, several open the dropdown,
        /// and none closes it.
        /// </summary>
        private void ServiceClinicSearchChanged(string newSearchString)
        {
            if (string.IsNullOrEmpty(newSearchString))  return;
            if (newSearchString.Length < Keys.ClinStopSearchCharMin)    return;
            CmbServiceClinic.Items.Clear();

            //  hack to correct the type passed-in to SearchClinicServices
            if (Keys.SelectedAppointmentRequest != null)
            {
                // The shared selected request takes this dialog's type before the search runs.
                Keys.SelectedAppointmentRequest.AppointmentRequestType = AppointmentRequest.AppointmentRequestType; 

            }

            if (RbService.IsChecked == true)
            {
                if (AppointmentRequest.AppointmentRequestType == "EWL")
                {
                    foreach (var service in AppointmentRequest.ServiceSpecialties)
                    {
                        if (service.Name.ToUpper().StartsWith(newSearchString.ToUpper()))
                            CmbServiceClinic.Items.Add(new NameValue(service.Name, service.Ien));
                    }
                }
                else if (Keys.Methods.IsApptOrVet(AppointmentRequest.AppointmentRequestType))
                {
                    // APPT and VETERAN service lookups query by the text, then keep only the names
                    // that start with it, ignoring case.
                    foreach (var service in AppointmentRequest.GetApptServiceSpecialties(newSearchString))
                    {
                        if (service.Name.ToUpper().StartsWith(newSearchString.ToUpper()))
                            CmbServiceClinic.Items.Add(new NameValue(service.Name, service.Ien));
                    }
                }
                System.Windows.Forms.Application.DoEvents();
                
                //  Making the UI show-up 
                Thread.Sleep(100);
            }

            if (RbClinic.IsChecked == true)
            {
                if (AppointmentRequest.AppointmentRequestType == "EWL")
                {
                    var clinics = _dataAccessService.GetEwlClinics(newSearchString);

                    foreach (var clinic in clinics)
                        CmbServiceClinic.Items.Add(clinic);
                }
                else if (Keys.Methods.IsApptOrVet(AppointmentRequest.AppointmentRequestType))
                {
                    var clinics = _dataAccessService.SearchPtCSchClinics(newSearchString, "");

                    foreach (var clinic in clinics)
                    {
                        // CombinedName joins the abbreviation and the unabbreviated location: ABBR
                        // CARD with location CARDIOLOGY CLINIC gives "CARD CARDIOLOGY CLINIC", and
                        // an empty abbreviation leaves just the location. OK_Click compares it
                        // with the typed text.
                        var nv = new NameValue
                                     {
                                         Value = clinic.ClinicIen,
                                         Name = clinic.Name,
                                         AlternateName = clinic.ABBR,
                                         ClinicName = clinic.ClinicName,
                                         CombinedName = (clinic.ABBR != string.Empty ? clinic.ABBR + " " : string.Empty) + clinic.UnAbbreviatedHospitalLocation
                                     };
                        CmbServiceClinic.Items.Add(nv);
                    }
                }
                else if (AppointmentRequest.AppointmentRequestType  == "PtCSch" )
                    return;
            }

            System.Windows.Forms.Application.DoEvents();

            // A single result is selected and its name copied into the text, so the user need not
            // open the list.
            if (CmbServiceClinic.Items.Count == 1)
            {
                CmbServiceClinic.SelectedItem = CmbServiceClinic.Items[0];
                if (((NameValue)CmbServiceClinic.Items[0]).Name != null)
                {
                    CmbServiceClinic.Text = ((NameValue)CmbServiceClinic.Items[0]).Name;
                }
                else
                {
                    CmbServiceClinic.Text = ((NameValue)CmbServiceClinic.Items[0]).Name;
                }
                    CmbServiceClinic.IsDropDownOpen = false;
            }
            else
            {
                CmbServiceClinic.IsDropDownOpen = CmbServiceClinic.Items.Count > 1;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread: it stops the auto-resetting timer so the search fires once
        /// per pause, then queues the search on the UI thread with the latest captured text.
        /// </summary>
        private void providersSearchTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            _providersSearchTimer.Stop();

            Dispatcher.BeginInvoke(new Action(() => ProvidersSearchChanged(_providersSearchString)));
        }

        /// <summary>
        /// Every key release stops the timer and only lookup keys start it again, so the search
        /// runs one interval after the last qualifying key.
        /// </summary>
        private void CmbProviders_KeyUp(object sender, KeyEventArgs e)
        {
            _providersSearchTimer.Stop();

            if (Keys.Methods.ComboBoxStartDataLookupKey(e.Key))
                _providersSearchTimer.Start();
        }

        /// <summary>
        /// Left, right or Enter checks the radio that has keyboard focus and unchecks the rest;
        /// every child of the panel is cast to RadioButton.
        /// </summary>
        private void RdoRequestInfo_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Right || e.Key == Key.Left || e.Key == Key.Return)
            // Same behavior for right and left keys
            {
                foreach (RadioButton child in RdoRequestInfo.Children)
                {
                    if (child.IsKeyboardFocused)
                    {
                        child.IsChecked = true;
                    }
                    else
                    {
                        child.IsChecked = false;
                    }
                };
            }
        }

        private void Provider_LostFocus(object sender, RoutedEventArgs e)
        {       
            SetComboBoxDropDownOpen(CmbProviders, false);
        }

        /// <summary>
        /// Only records the text; the search itself waits for the timer.
        /// </summary>
        private void CmbProviders_TextChanged(object sender, RoutedEventArgs e)
        {
            var cmb = (ComboBox)sender;
            _providersSearchString = cmb.Text; 
        }

        /// <summary>
        /// Replaces the provider items with the GetProviders results once the text reaches
        /// PatientSearchCharMin. The caret is moved to the end so the typed text is not left
        /// selected, and a single match is selected outright.
        /// </summary>
        private void ProvidersSearchChanged(string newSearchString)
        {
            if (string.IsNullOrEmpty(newSearchString))   return;
            if (newSearchString.Length < Keys.PatientSearchCharMin)    return;

            CmbProviders.Items.Clear();

            var providers = _dataAccessService.GetProviders(newSearchString);
            
            foreach (var provider in providers)
                CmbProviders.Items.Add(provider);

			System.Windows.Forms.Application.DoEvents();
			Thread.Sleep(75);

            DeselectComboBoxText(CmbProviders);

            if (CmbProviders.Items.Count == 1)
            {
                CmbProviders.SelectedItem = CmbProviders.Items[0];
                CmbProviders.Text = ((Provider)CmbProviders.Items[0]).Name;
                CmbProviders.IsDropDownOpen = false;
            }
            else
            {
                SetComboBoxDropDownOpen(CmbProviders, (CmbProviders.Items.Count > 1));
            }
        }

        /// <summary>
        /// Shows a stored provider as the only choice in the matching combo, skipping blank names
        /// and PATIENT, then searches by that name; in edit mode an empty result warns that the
        /// provider is no longer active. For PtCSch, Items[0] is read right after PtCSchProviders
        /// is changed, so the combo must reflect that collection.
        /// </summary>
        private void SetDefaultProviderViewEditWindow(Provider provider)
        {

            if (string.IsNullOrWhiteSpace(provider?.Name) || provider?.Name == "PATIENT") return;
            if (AppointmentRequest.IsPtCSch)
            {
                AppointmentRequest.PtCSchProviders.Clear();
                AppointmentRequest.PtCSchProviders.Add(provider);
                CmbPtCSchProvider.SelectedItem = CmbPtCSchProvider.Items[0];
                CmbPtCSchProvider.Text = ((Provider)CmbPtCSchProvider.Items[0]).Name;
                CmbPtCSchProvider.IsDropDownOpen = false;
            }
            else
            {
                CmbProviders.Items.Clear();
                CmbProviders.Items.Add(provider);
                CmbProviders.SelectedItem = CmbProviders.Items[0];
                CmbProviders.Text = ((Provider)CmbProviders.Items[0]).Name;
                CmbProviders.IsDropDownOpen = false;
            }

            IList<Provider> providerListWithStatus;
            if (AppointmentRequest.IsPtCSch)
            {
                providerListWithStatus = _dataAccessService.GetPtCSchProviders(provider.Name);
            }
            else
            {
                providerListWithStatus = _dataAccessService.GetProviders(provider.Name);
            }
            if (providerListWithStatus.Count == 0 && _mode == Mode.EditRequest)
            {
                TELDANOMessageWindow.DisplayDialog(
                                               TELDANOMessageWindowSeverityEnum.ErrorSeverity.Warning,
                                               "Provider Is No Longer Active",
                                               "The provider assigned to this appointment request is no longer active.\nSelect a new provider.",
                                               ParentWindow,
                                               TELDANOMessageWindowDisplayEnum.TELDANOMessageType.OKOnly);
            }
        }

        /// <summary>
        /// Same debounce as providersSearchTimer_Elapsed, for the PtCSch provider search.
        /// </summary>
        private void cmbPtCSchProvidersSearchTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            _cmbPtCSchProvidersSearchTimer.Stop();

            Dispatcher.BeginInvoke(new Action(() => PtCSchProvidersSearchChanged(_cmbPtCSchProvidersSearchString)));
        }

        private void CmbPtCSchProvider_OnLostFocus(object sender, RoutedEventArgs e)
        {
            SetComboBoxDropDownOpen(CmbPtCSchProvider, false);
        }

        /// <summary>
        /// Restarts the PtCSch provider debounce only for lookup keys, as CmbProviders_KeyUp does.
        /// </summary>
        private void CmbPtCSchProvider_KeyUp(object sender, KeyEventArgs e)
        {
            _cmbPtCSchProvidersSearchTimer.Stop();

            if (Keys.Methods.ComboBoxStartDataLookupKey(e.Key))
                _cmbPtCSchProvidersSearchTimer.Start();
        }

        private void CmbPtCSchProvider_TextChanged(object sender, RoutedEventArgs e)
        {
            var cmb = (ComboBox)sender;
            _cmbPtCSchProvidersSearchString = cmb.Text;
        }

        /// <summary>
        /// A PtCSch provider selection is copied as text into the general provider combo.
        /// </summary>
        private void CmbPtCSchProvider_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var cmb = (ComboBox)sender;
            if (cmb.SelectedValue != null) 
                CmbProviders.Text = cmb.SelectedValue.ToString();
        }

        /// <summary>
        /// Same flow as ProvidersSearchChanged, but it fills the request's PtCSchProviders
        /// collection, uses ProviderSearchCharMin as the minimum length, and opens the dropdown
        /// based on that collection's count.
        /// </summary>
        private void PtCSchProvidersSearchChanged(string newSearchString)
        {
            if (string.IsNullOrEmpty(newSearchString)) return;
            if (newSearchString.Length < Keys.ProviderSearchCharMin) return;

            AppointmentRequest.PtCSchProviders.Clear();

            var providers = _dataAccessService.GetPtCSchProviders(newSearchString);

            foreach (var provider in providers)
                AppointmentRequest.PtCSchProviders.Add(provider);

            System.Windows.Forms.Application.DoEvents();
            Thread.Sleep(75);

            DeselectComboBoxText(CmbPtCSchProvider);

            if (CmbPtCSchProvider.Items.Count == 1)
            {
                CmbPtCSchProvider.SelectedItem = CmbPtCSchProvider.Items[0];
                CmbPtCSchProvider.Text = ((Provider)CmbPtCSchProvider.Items[0]).Name;
                CmbPtCSchProvider.IsDropDownOpen = false;
            }
            else
            {
                SetComboBoxDropDownOpen(CmbPtCSchProvider, (AppointmentRequest.PtCSchProviders.Count > 1));
            }
        }

        public void SetComboBoxDropDownOpen(ComboBox cbx, bool openDropDown)
        {
                cbx.IsDropDownOpen = openDropDown;
        }

        /// <summary>
        /// Finds the editable text box in the combo's template and puts the caret at the end with
        /// nothing selected, so the next keystroke adds to the search text instead of replacing it;
        /// a template without that part is skipped.
        /// </summary>
        private void DeselectComboBoxText(ComboBox cbx)
        {
            TextBox textbox = (TextBox)cbx.Template.FindName("PART_EditableTextBox", cbx);
            if (textbox != null)
            {
                textbox.SelectionStart = textbox.Text.Length == 0 ? 0 : textbox.Text.Length;
                textbox.SelectionLength = 0;
            }
        }

        private void CalDesiredApptDate_SelectionChanged(object sender, SelectionChangedEventArgs e) { }

		private void CmbServiceClinic_OnKeyDown(object sender, KeyEventArgs e)
		{
		}

        /// <summary>
        /// Enter opens the date dropdown.
        /// </summary>
        private void RadDatePicker_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Return)
            {
                ((DateTimePicker)sender).IsDateDropDownOpen = true;
            }
        }

        /// <summary>
        /// OK stops being the default button while a date picker has focus, so Enter there opens
        /// the picker instead of submitting; LostFocus makes it the default again.
        /// </summary>
        private void RadDatePicker_GotFocus(object sender, RoutedEventArgs e)
        {
            this.BtnOk.IsDefault = false;
        }

        private void RadDatePicker_LostFocus(object sender, RoutedEventArgs e)
        {
            this.BtnOk.IsDefault = true;
        }

        /// <summary>
        /// The conditional operator binds loosest, so the box is enabled only for a new,
        /// non-veteran, non-EWL, non-transfer request with the clinic radio checked; a radio with
        /// no value counts as unchecked.
        /// </summary>
        private void SetIsMultipleAppointmentEnabled()
        {
            ChkIsMultipleAppt.IsEnabled = _mode == Mode.NewRequest && AppointmentRequest.IsVeteran == false &&
                                          AppointmentRequest.IsEwl == false &&
                                          _isTransferToEwl == false &&
                                          RbClinic.IsChecked.HasValue
                                              ? RbClinic.IsChecked.Value
                                              : false;
        }

        /// <summary>
        /// Dialog title by request type. EWL, APPT, PtCSch, VETERAN and RTC read Edit in edit mode
        /// and View in every other mode, including new; the other listed types use a fixed prefix,
        /// and any unknown type gets a fallback text. The patient name follows after an extra
        /// space.
        /// </summary>
        public string Title
        {
            get
            {
                string title;
                switch (AppointmentRequest.AppointmentRequestType)
                {
                    case "EWL":
                        title = _mode == Mode.EditRequest ? "Edit EWL Request for " : "View EWL Request for ";
                        break;
                    case "APPT":
                        title = _mode == Mode.EditRequest ? "Edit Appointment Request for " : "View Appointment Request for ";
                        break;
                    case "PtCSch":
                        title = _mode == Mode.EditRequest ? "Edit PtCSch Request for " : "View PtCSch Request for ";
                        break;
                    case "CONSULT":
                        title = "Consult Request for ";
                        break;
                    case "VETERAN":
                        title = _mode == Mode.EditRequest ? "Edit Veteran Request for " : "View Veteran Request for ";
                        break;
                    case "PROCEDURE":
                        title = "Procedure Request for ";
                        break;
                    case "MOBILE":
                        title = "Mobile Request for ";
                        break;
                    case "W2VA":
                        title = "WelcomeToVA Request for ";
                        break;
                    case "RTC":
                        title = _mode == Mode.EditRequest ? "Edit RTC Request for " : "View RTC Request for ";
                        break;
                    default:
                        title = "Undefined type in EditViewRequest ";
                        break;
                }
                return title + " " + AppointmentRequest.Patient.Name;
            }
        }
    }
}
