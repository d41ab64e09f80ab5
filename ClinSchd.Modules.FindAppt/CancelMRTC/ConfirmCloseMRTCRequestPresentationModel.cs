/*
 * Drives a dialog that closes MRTC appointment requests and cancels their booked appointments
 * under one MRTC parent request. Initialize resolves the parent from the selected request or
 * appointment and sets the default options. ExecuteCloseRequestsCommand then closes the dialog,
 * reloads the parent's child bookings into BookedAppointments, and marks each booking for closing
 * and/or cancelling from the checked options. If a booking needs its appointment cancelled, the
 * first one goes through the cancel-appointment dialog by events, and the result handler cancels
 * the other marked appointments directly. CloseRequests then closes requests, rewrites the
 * parent's child links, counts and preferred dates, may close the parent, and publishes refresh
 * events. _parentRequest and BookedAppointments carry state along this path, so Initialize must
 * run before the close command.
 */
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Events;
using ClinSchd.Infrastructure.Interfaces;
using ClinSchd.Infrastructure.Models;
using ClinSchd.Modules.FindAppt.FindAppt;
using ClinSchd.Modules.FindAppt.Services;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Commands;
using Microsoft.Practices.Composite.Presentation.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using BELBERIA.Presentation.Infrastructure.Resources;
using BELBERIA.Presentation.Infrastructure.Views;

namespace ClinSchd.Modules.FindAppt.CancelMRTC
{
    /// <summary>
    /// Serves as DataContext both for the confirm view, set in the constructor, and for the
    /// BookingStatusView, so a property change raised here updates both windows.
    /// </summary>
    public class ConfirmCloseMRTCRequestPresentationModel : IConfirmCloseMRTCRequestPresentationModel, INotifyPropertyChanged
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IDataAccessService _dataAccessService;
        private bool _isRemoveAllChecked;
        /// <summary>
        /// "Only this" is the default option; Initialize switches to the "all" options when the
        /// selected request is itself an MRTC parent.
        /// </summary>
        private bool _isRemoveOnlyThisChecked = true;
        private bool _isRemoveParentChecked;
        private bool _isRemoveAllAssociationsChecked;
        private bool _isRemoveAppointmentRequestChecked;
        /// <summary>
        /// Parent MRTC request, resolved in Initialize and fetched again after an orphan fix. Its
        /// MRTCAppointmentIENs and MRTCAppointmentRequestIENs lists are edited in place as
        /// appointments are cancelled and requests closed. CloseRequests later reads
        /// MRTCAppointmentRequestIENs to decide which children remain.
        /// </summary>
        private AppointmentRequest _parentRequest;
        /// <summary>
        /// Booking whose appointment is handed to the cancel dialog. The result handler compares
        /// the payload id against it and sets it back to null once the batch is done.
        /// </summary>
        private BookApptPresentationModel _firstCancelAppt;
        private BookApptPresentationModel _selectedBookingRecord;
        /// <summary>
        /// Created lazily by ShowBookingStatusView and set back to null by CloseBookingStatusView,
        /// so a later run opens a new window.
        /// </summary>
        private BookingStatusView _bookingStatusView;
        private readonly IConfirmCloseMRTCRequestView _view;

        /// <summary>
        /// Rebuilt by LoadRequestData on each close command. The CloseTheRequest and
        /// CancelTheAppointment flags on each entry decide what the cancel and close steps do to
        /// it.
        /// </summary>
        public ObservableCollection<BookApptPresentationModel> BookedAppointments { get; } = new ObservableCollection<BookApptPresentationModel>();

        public ConfirmCloseMRTCRequestPresentationModel(IEventAggregator eventAggregator, IDataAccessService dataAccessService, IConfirmCloseMRTCRequestView view)
        {
            IsCancelStatusVisible = true;

            Title = "MRTC Cancel Status";
            // Default disposition passed to ARClose; Initialize replaces it only when the launch
            // args carry a non-empty clause.
            SelectedClause = Keys.WaitListDispositions.RemovedNoLongerNecessary;
            
            _eventAggregator = eventAggregator;
            _dataAccessService = dataAccessService;
            
            CancelCommand = new DelegateCommand<string>(ExecuteCancelCommand, CanExecuteCancelCommand);
            CloseRequestsCommand = new DelegateCommand<string>(ExecuteCloseRequestsCommand, CanExecuteCloseRequestsCommand);

            _view = view;
            // Setting Model assigns the view's DataContext, so the view's bindings and commands
            // resolve against this instance.
            _view.Model = this;
        }

        public Visibility AppointmentOptionVisibility => Appointment != null ? Visibility.Visible : Visibility.Collapsed;

        public bool IsCancelStatusVisible { get; private set; }

        /// <summary>
        /// Collapsed when the selected request is an MRTC parent, because Initialize has then
        /// already checked every remove option.
        /// </summary>
        public Visibility OptionsVisibility => Request?.IsMRTCParent == true ? Visibility.Collapsed : Visibility.Visible;

        public bool IsRemoveAllAssociationsChecked
        {
            get { return _isRemoveAllAssociationsChecked; }
            set { _isRemoveAllAssociationsChecked = value; OnPropertyChanged(nameof(IsRemoveAllAssociationsChecked)); }
        }

        public bool IsRemoveOnlyThisChecked
        {
            get { return _isRemoveOnlyThisChecked; }
            set { _isRemoveOnlyThisChecked = value; OnPropertyChanged(nameof(IsRemoveOnlyThisChecked)); }
        }

        public bool IsRemoveAllChecked
        {
            get { return _isRemoveAllChecked; }
            // Checking or unchecking "all" sets the parent option to the same value. A caller that
            // wants a different parent value must set IsRemoveParentChecked after this property,
            // as Initialize does.
            set { _isRemoveAllChecked = value; OnPropertyChanged(nameof(IsRemoveAllChecked)); IsRemoveParentChecked = _isRemoveAllChecked; }
        }

        public bool IsRemoveParentChecked
        {
            get { return _isRemoveParentChecked; }
            set { _isRemoveParentChecked = value; OnPropertyChanged(nameof(IsRemoveParentChecked)); }
        }

        public bool IsRemoveAppointmentRequestChecked
        {
            get { return _isRemoveAppointmentRequestChecked; }
            set { _isRemoveAppointmentRequestChecked = value; OnPropertyChanged(nameof(IsRemoveAppointmentRequestChecked)); }
        }

        public AppointmentRequest ParentRequest => _parentRequest;

        public AppointmentRequest Request { get; private set; }

        public SchdAppointment Appointment { get; private set; }

        /// <summary>
        /// These three texts depend on whether a request or an appointment was selected. A request
        /// takes precedence when both are set, and each text is empty when neither is. They are
        /// computed, so Initialize raises their change notifications after setting Request and
        /// Appointment.
        /// </summary>
        public string RemoveOnlyThisText => Request != null ? "Close the selected appointment request only" : Appointment != null ? "Cancel the selected appointment only" : string.Empty;

        public string RemoveAllAssociationsText => Request != null ? "Cancel all pending appointments in the series." : Appointment != null ? "Close all associated appointment requests in the series." : string.Empty;

        public string RemoveAllText => Request != null ? "Close all appointment requests in the series." : Appointment != null ? "Cancel all pending appointments in the series." : string.Empty;

        public BookApptPresentationModel SelectedBookingRecord
        {
            get { return _selectedBookingRecord; }
            set { _selectedBookingRecord = value; OnPropertyChanged(nameof(SelectedBookingRecord)); }
        }

        #region Implementation of IConfirmCloseMRTCRequestPresentationModel

        public DelegateCommand<string> CancelCommand { get; }

        public DelegateCommand<string> CloseRequestsCommand { get; }

        /// <summary>
        /// Both commands are always enabled.
        /// </summary>
        public bool CanExecuteCancelCommand(string command) => true;

        public bool CanExecuteCloseRequestsCommand(string command) => true;

        /// <summary>
        /// Abandons the dialog: closes any status window and leaves DialogResult false.
        /// </summary>
        public void ExecuteCancelCommand(string command)
        {
            CloseBookingStatusView();

            DialogResult = false;
            _view.Close();
        }

        /// <summary>
        /// The close path needs _parentRequest from Initialize. Bookings are reloaded, flagged by
        /// option, and then routed either through the cancel dialog or straight to CloseRequests.
        /// </summary>
        public void ExecuteCloseRequestsCommand(string command)
        {
            // close the view
            _view.Close();

            // FindAndFixOrphanedMRTCChild returns true when it changed something. The parent is
            // then read again by its IEN, so the reload below sees the repaired links.
            if (Request != null && _dataAccessService.FindAndFixOrphanedMRTCChild(Request))
            {
                var id = ParentRequest.ApptRequestIen;
                _parentRequest = _dataAccessService.GetApptRequestByRequestIEN(id);
            }

            // An appointment selected without a request is checked through the appointment's own
            // request and appointment id.
            if (Appointment != null && Request == null)
            {
                if (_dataAccessService.FindAndFixOrphanedMRTCChild(Appointment.AppointmentRequest, Appointment.APPOINTMENTID))
                {
                    var id = ParentRequest.ApptRequestIen;
                    _parentRequest = _dataAccessService.GetApptRequestByRequestIEN(id);
                }
            }

            // Runs after any parent refresh, so the bookings come from the current parent.
            LoadRequestData();

            // show the view
            ShowBookingStatusView();


            // "Only this" flags a single booking. A selected request is matched by request IEN,
            // and its request is closed while its appointment is kept. A selected appointment is
            // matched by APPOINTMENTID; it is cancelled, and its request is closed only when
            // IsRemoveAppointmentRequestChecked is set.
            if (IsRemoveOnlyThisChecked)
            {
                BookApptPresentationModel removeSingleAppt = null;
                // IsCloseRequest is tested first, so the request path wins when both a request and
                // an appointment are set.
                if (IsCloseRequest)
                {
                    removeSingleAppt = BookedAppointments.FirstOrDefault(br => br.Request != null && br.Request.ApptRequestIen == Request.ApptRequestIen);
                    if (removeSingleAppt != null)
                    {
                        removeSingleAppt.CloseTheRequest = true;
                        removeSingleAppt.CancelTheAppointment = false;
                    }
                }
                else if (IsCloseAppointment)
                {
                    // Bookings without an appointment are filtered out before their APPOINTMENTID
                    // is compared.
                    BookApptPresentationModel bookApptPresentationModel = BookedAppointments.ToList().Where(br => br.Appointment != null).ToList().FirstOrDefault(br => br.Appointment.APPOINTMENTID == Appointment.APPOINTMENTID);
                    if (bookApptPresentationModel != null)
                    {
                        bookApptPresentationModel.CancelTheAppointment = true;
                        bookApptPresentationModel.CloseTheRequest = IsRemoveAppointmentRequestChecked;
                    }
                }
            }
            else if (IsRemoveAllChecked)
            {
                // "All" closes every request and cancels appointments only with "all associations"
                // checked. For a selected appointment, it cancels every appointment and closes
                // requests only with that option checked. When neither "only this" nor "all" is
                // checked, no flags are changed here.
                if (IsCloseRequest)
                {
                    foreach (var booking in BookedAppointments)
                    {
                        booking.CloseTheRequest = true;
                        booking.CancelTheAppointment = IsRemoveAllAssociationsChecked;
                    }
                }
                else if (IsCloseAppointment)
                {
                    foreach (var booking in BookedAppointments)
                    {
                        booking.CloseTheRequest = IsRemoveAllAssociationsChecked;
                        booking.CancelTheAppointment = true;
                    }
                }
            }

            // Only one appointment goes through the interactive cancel dialog. Its reason, notes
            // and comments are reused for the rest in the handler. With nothing to cancel, the
            // flow goes straight to closing requests.
            _firstCancelAppt = BookedAppointments.FirstOrDefault(br => br.CanCancelAppointment && br.CancelTheAppointment);

            if (_firstCancelAppt != null)
            {
                _firstCancelAppt.CancelStatus = "Canceling the Appointment";
                // The subscription is made before the launch is published, so the result is not
                // missed, and it is handled as it is published, so the close has finished when the
                // dialog's result is read.
                _eventAggregator.GetEvent<AppointmentCancelledEvent>().Subscribe(CancelAppointmentEventHandler, ThreadOption.PublisherThread);
                _eventAggregator.GetEvent<LaunchCancelApptDialogEvent>().Publish(new CancelApptDialogEventPayload(_firstCancelAppt.Appointment, null, false));
            }
            else
            {
                CloseRequests();
            }
        }

        /// <summary>
        /// Receives every AppointmentCancelledEvent while subscribed, including cancellations
        /// unrelated to this dialog, so it acts only on the id of _firstCancelAppt.
        /// </summary>
        private void CancelAppointmentEventHandler(string payload)
        {
            // payload is null if cancel dialog is cancelled
            if (payload == null)
            {
                // The user backed out of the cancel dialog, so nothing is closed and DialogResult
                // stays false.
                CloseBookingStatusView();
                _view.Close();
            }
            else
            {
                // package contains APPOINTMENTID^CanceledByClinic^Reason^Notes^CannedComments
                var appointmentId = payload;
                // A bare id keeps these defaults: cancelled by clinic, reason "10", and empty
                // notes and canned comments.
                var clinicCancelled = true;
                var reason = "10";
                var notes = string.Empty;
                var cannedComments = string.Empty;

                // verify that this payload contains the additional data
                if (payload.Contains('^'))
                {
                    // A payload containing '^' must carry all five fields, because segs[4] is read
                    // without a length check. For example, "123^1^5^note^a*b" gives id 123, clinic
                    // true, reason 5, notes "note" and canned comments "a^b".
                    var segs = payload.Split('^');
                    appointmentId = segs[0];
                    clinicCancelled = segs[1] == "1";
                    reason = segs[2];
                    notes = segs[3];
                    cannedComments = segs[4]; // our caller will convert * into ^
                    cannedComments = cannedComments.Replace('*', '^');
                }

                // is this the appointment we wanted to cancel?
                if (appointmentId == _firstCancelAppt.Appointment.APPOINTMENTID)
                {
                    // Unsubscribing before the loop means the events published below for the other
                    // cancellations do not re-enter this handler.
                    _eventAggregator.GetEvent<AppointmentCancelledEvent>().Unsubscribe(CancelAppointmentEventHandler);
                    _firstCancelAppt.CancelStatus = "Appointment Cancelled";

                    // remove the appointment id from list before updating the link values
                    _parentRequest.MRTCAppointmentIENs.Remove(_firstCancelAppt.Appointment.APPOINTMENTID);
                    _firstCancelAppt.Appointment = null;

                    // update the request and open the request if requested
                    _firstCancelAppt.Request = _dataAccessService.GetApptRequestByRequestIEN(_firstCancelAppt.Request.ApptRequestIen);
                    // The first request stays open unless the user asked to remove the
                    // appointment's request as well.
                    _firstCancelAppt.RequestIsOpen = !IsRemoveAppointmentRequestChecked;

                    // cancel any other appointments marked for cancelation
                    foreach (var booking in BookedAppointments.ToList().Where(br => br.Appointment != null))
                    {
                        // Skips bookings not marked for cancelling and appointments whose own
                        // CanCancel is false.
                        if (!(booking.CanCancelAppointment && booking.CancelTheAppointment) || !booking.Appointment.CanCancel)
                            continue;

                        booking.CancelStatus = "Canceling the Appointment";
                        // Only bookings whose request has a desired date are cancelled here. That
                        // date fills both the original and the patient desired date.
                        if (booking.Request.DesiredApptDate.HasValue)
                        {
                            // Reuses the clinic flag, reason, notes and canned comments the user
                            // gave for the first appointment.
                            var cancelAppt = new CancelAppointment
                            {
                                ApptID = booking.Appointment.APPOINTMENTID,
                                CancelledByClinic = clinicCancelled,
                                ReasonIEN = reason,
                                OriginalDesiredDate = booking.Request.DesiredApptDate.Value,
                                PatientDesiredDate = booking.Request.DesiredApptDate.Value,
                                Notes = notes,
                                CannedComments = cannedComments
                            };

                            var result = _dataAccessService.CancelAppointment(cancelAppt, booking.Appointment);
                            // An empty result means success. With any other result, the booking
                            // keeps its appointment and status.
                            if (String.IsNullOrEmpty(result))
                            {
                                // Tells other listeners about this cancellation with four fields;
                                // the canned comments are not included.
                                _eventAggregator.GetEvent<AppointmentCancelledEvent>()
                                    .Publish($"{booking.Appointment.APPOINTMENTID}^{(clinicCancelled ? "1" : "0")}^{reason}^{notes}");
                                booking.CancelStatus = "Appointment Canceled";

                                // recreate entry in wait list
                                var patientName = booking.Appointment.PATIENTNAME;
                                var patientID = booking.Appointment.PATIENTID;
                                var result1 = _dataAccessService.ReopenWaitListRecordAfterCancelAppointment(booking.Appointment.APPTREQTYPE_REQTYPE, booking.Appointment.APPTREQTYPE_REQIEN, booking.Appointment.APPOINTMENTID, patientName, patientID, cancelAppt.PatientDesiredDate.ToShortDateString(), false);

                                // update the link record
                                _dataAccessService.SetMRTCChildRequest(booking.Request, booking.Request.ApptRequestIen);
                                // Refreshes the request and clears the appointment, so
                                // CloseRequests treats this booking as an open request with no
                                // appointment.
                                booking.Request = _dataAccessService.GetApptRequestByRequestIEN(booking.Request.ApptRequestIen);
                                booking.RequestIsOpen = true;
                                booking.Appointment = null;
                            }
                        }

                        // Pumps pending window messages so the status window repaints between the
                        // synchronous server calls.
                        DoEvents();
                    }

                    _firstCancelAppt = null;
                    CloseRequests();
                }
            }
        }

        /// <summary>
        /// Final step of both paths. It closes the flagged requests, rewrites the parent's child
        /// links, required count and preferred dates, closes or reopens the parent, and publishes
        /// refresh events. DialogResult becomes true only when the whole method runs through.
        /// </summary>
        private void CloseRequests()
        {
            // Rebuild the MRTCChildRequestCollection that comprises the parent request
            var mrtcChildRequestCollection = new List<string>();
            foreach (var bookedAppointment in BookedAppointments)
            {
                // Only requests that are both closable and flagged are closed.
                if (bookedAppointment.CanCloseRequest && bookedAppointment.CloseTheRequest)
                {
                    bookedAppointment.CancelStatus = "Closing the Request";
                    // A request with a kept appointment is not closed on the server. It is only
                    // detached from the parent below and shown as "Appointment Kept".
                    if (bookedAppointment.Appointment == null)
                    {
                        var result = _dataAccessService.ARClose(bookedAppointment.Request.ApptRequestIen, SelectedClause);
                        // A non-empty ARClose result is an error. The method shows it and returns
                        // before the parent is updated or any event is published, so requests
                        // closed earlier in the loop stay closed and DialogResult stays false.
                        if (!String.IsNullOrEmpty(result))
                        {
                            DisplayDialog(TELDANOMessageWindowSeverityEnum.ErrorSeverity.Error, "RPC Message", result);
                            CloseBookingStatusView();
                            return;
                        }
                    }

                    DoEvents();
                    // Dropping the IEN from the parent's list excludes this child from the
                    // remaining dates and remaining children computed below.
                    _parentRequest.MRTCAppointmentRequestIENs.Remove(bookedAppointment.Request.ApptRequestIen);
                    bookedAppointment.Request = null;
                    bookedAppointment.CancelStatus = bookedAppointment.Appointment == null ? "Request Closed" : "Appointment Kept";
                    DoEvents();
                }

                // A closed booking has a null Request and is left out of the rebuilt link list.
                if (bookedAppointment.Request == null)
                    continue;

                // Each link is "appointmentId~requestIen", with the appointment part empty when
                // there is none. For example, appointment A1 with request R7 gives "A1~R7", and
                // request R7 alone gives "~R7".
                mrtcChildRequestCollection.Add($"{(bookedAppointment.Appointment == null ? string.Empty : bookedAppointment.Appointment.APPOINTMENTID)}~{(bookedAppointment.Request == null ? string.Empty : bookedAppointment.Request.ApptRequestIen)}");
            }

            // Takes one date per booking whose request IEN is still in the parent's list, using
            // today for a missing DesiredDate. For example, three children with one closed leave
            // two dates, so actualAppointmentsRequired is 2.
            var remainingPreferredDatesList = BookedAppointments.Where(appointment => _parentRequest.MRTCAppointmentRequestIENs?.Contains( appointment.Request?.ApptRequestIen)==true).Select(bModel => bModel.DesiredDate ?? DateTime.Today).ToList();

            // count remaining child MRTC requests and open children
            var actualAppointmentsRequired = remainingPreferredDatesList.Count;

            // update the number of requests needed/requested and update the child requests based upon the new number of requests
            _UpdateParentMRTCCounts(_parentRequest.ApptRequestIen, actualAppointmentsRequired);
            _dataAccessService.UpdateMRTCChildLinks(_parentRequest.ApptRequestIen, mrtcChildRequestCollection);
            _dataAccessService.UpdateMRTCChildPreferredDates(_parentRequest.ApptRequestIen, remainingPreferredDatesList);

            // the closed, but empty requests are no longer children of the parent
            var remainingChildren = BookedAppointments.ToList().Where(bookedAppointment => _parentRequest.MRTCAppointmentRequestIENs.Contains(bookedAppointment.Request?.ApptRequestIen)).ToList();
            foreach (var remainingChild in remainingChildren)
            {
                // Each remaining child is saved with the new required count, so the children and
                // the parent agree.
                remainingChild.Request.NumberOfAppointmentsRequired = actualAppointmentsRequired;
                _dataAccessService.SetMRTCChildRequest(remainingChild.Request, remainingChild.Request.ApptRequestIen);
            }

            // close the parent request when the user asked for it or all required appointments are booked
            var bookedMRTCChildAppointmentsCount = _dataAccessService.GetMRTCParentBookedAppointmentsCount(_parentRequest.ApptRequestIen);
            // With 2 required and 2 booked, the parent closes even though the parent option is
            // unchecked. When every child was closed, the required count is 0, so any non-negative
            // booked count closes the parent.
            if ((IsRemoveParentChecked || bookedMRTCChildAppointmentsCount >= actualAppointmentsRequired))
            {
                DisplayDialog(TELDANOMessageWindowSeverityEnum.ErrorSeverity.Information, "Closing Request", "The parent MRTC request will be closed.");
                // Records the closed parent IEN in shared static state before the close call.
                Keys.MrtcCloseRequestIen = _parentRequest.ApptRequestIen;
                _dataAccessService.ARClose(_parentRequest.ApptRequestIen, SelectedClause);
                DoEvents();
            }
            else
            {
                // When no close is due and some booking is still marked open, the parent's wait
                // list record is reopened. This path uses the first character of the request type
                // and reads DesiredApptDate.Value, which must be set.
                var bModels = BookedAppointments.Count(bModel => bModel.RequestIsOpen);
                if (bModels > 0)
                    _dataAccessService.ReopenWaitListRecordAfterCancelAppointment(_parentRequest.AppointmentRequestType.Substring(0, 1), _parentRequest.ApptRequestIen, string.Empty, _parentRequest.Patient.Name, _parentRequest.Patient.IEN, _parentRequest.DesiredApptDate.Value.ToShortDateString(), false);
            }

            // notify other's of this change
            _eventAggregator.GetEvent<CloseFindAppointmentEvent>().Publish(_parentRequest.ApptRequestIen);

            _eventAggregator.GetEvent<RefreshCurrentScheduleEvent>().Publish(string.Empty);
            _eventAggregator.GetEvent<UpdateFutureAppointmentsEvent>().Publish(null);

            CloseBookingStatusView();
            // Set last, so true means every step above completed.
            DialogResult = true;
        }

        /// <summary>
        /// On the parent entry update the NumberOfAppointmentsRequired and update the set
        /// </summary>
        private void _UpdateParentMRTCCounts(string parentRequestId, int numberOfAppointmentsRequired)
        {
            // Works on a freshly read copy of the parent and saves it through SetMRTCChildRequest.
            // Nothing is written when the read returns null.
            var parentRequest = _dataAccessService.GetApptRequestByRequestIEN(parentRequestId);
            if (parentRequest != null)
            {
                parentRequest.NumberOfAppointmentsRequired = numberOfAppointmentsRequired;
                _dataAccessService.SetMRTCChildRequest(parentRequest, parentRequestId);
            }
        }
        #endregion Implementation of IConfirmCloseMRTCRequestPresentationModel

        private void LoadRequestData()
        {
            // Cleared first, so running the close command again does not duplicate entries.
            BookedAppointments.Clear();
            var childRequestBookings = FindApptService.LoadMRTCChildRequests(_dataAccessService, ParentRequest);
            if (childRequestBookings.Count > 0)
            {
                foreach (var item in childRequestBookings)
                    BookedAppointments.Add(item);
            }
        }

        /// <summary>
        /// Returns false after alerting the user when there is neither a request nor an appointment
        /// with a parent IEN; otherwise it returns true with _parentRequest set. Must be called
        /// before the close command, which reads the parent.
        /// </summary>
        public bool Initialize(LaunchMRTCCancelDialogArgs args)
        {
            Request = args.Request;
            Appointment = args.Appointment;
            if (!String.IsNullOrEmpty(args.SelectedClause))
                SelectedClause = args.SelectedClause;

            if (Request != null)
            {
                // A selected parent gets every remove option checked. IsRemoveAllChecked already
                // sets the parent option, and the next line sets it again explicitly.
                if (Request.IsMRTCParent)
                {
                    _parentRequest = Request;
                    IsRemoveOnlyThisChecked = false;
                    IsRemoveAllChecked = true;
                    IsRemoveAllAssociationsChecked = true;
                    IsRemoveParentChecked = true;
                }
                else
                    _parentRequest = _dataAccessService.GetApptRequestByRequestIEN(Request.MRTCParentRequestIEN);
            }
            else if (Appointment != null && string.IsNullOrEmpty(Appointment.MRTCParentRequestIEN) == false)
                _parentRequest = _dataAccessService.GetApptRequestByRequestIEN(Appointment.MRTCParentRequestIEN);
            else
            {
                Keys.AlertUser(this, "Canceling/Closing MRTC records requires either a MRTC Appointment Request or MRTC Appointment be selected.", "MRTC Cancel", MessageBoxImage.Asterisk);
                return false;
            }

            // Request and Appointment have private setters that raise no notifications, so the
            // dependent computed properties are announced here.
            OnPropertyChanged("AppointmentOptionVisibility");
            OnPropertyChanged("OptionsVisibility");
            OnPropertyChanged("RemoveOnlyThisText");
            OnPropertyChanged("RemoveAllAssociationsText");
            OnPropertyChanged("RemoveAllText");

            return true;
        }

        /// <summary>
        /// Stays false on cancel, on a backed-out cancel dialog and on a close error; becomes true
        /// at the end of CloseRequests.
        /// </summary>
        public bool DialogResult { get; set; }

        /// <summary>
        /// Both flags can be true at once; the close command checks IsCloseRequest first.
        /// </summary>
        public bool IsCloseAppointment => Appointment != null;

        public bool IsCloseRequest => Request != null;

        /// <summary>
        /// Disposition passed to ARClose for each closed child and for the parent.
        /// </summary>
        public string SelectedClause { get; private set; }

        public string Title { get; set; }

        public IConfirmCloseMRTCRequestView View => _view;

        #region Implementing INotifyPropertyChanged interface
        public event PropertyChangedEventHandler PropertyChanged;
        
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Implementation of IConfirmCloseMRTCRequestPresentationModel

        /// <summary>
        /// Can be called any number of times. It runs from the cancel command, the error paths, the
        /// end of CloseRequests and the view's Closing handler.
        /// </summary>
        public virtual void CloseBookingStatusView()
        {
            if (_bookingStatusView != null)
            {
                _bookingStatusView.Close();
                _bookingStatusView = null;
            }
        }
        #endregion

        // The windows and message pumping of the flow, kept apart from its work.
        protected virtual void ShowBookingStatusView()
        {
            // Reuses a window that is still open instead of creating a second one.
            if (_bookingStatusView == null)
            {
                // Owned by the main window and bound to this model, so the CancelStatus updates on
                // the bookings show here.
                _bookingStatusView = new BookingStatusView
                {
                    Owner = Keys.MainWindow,
                    DataContext = this,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                };
            }

            _bookingStatusView.Show();
        }

        /// <summary>
        /// Shows a modal message owned by the main window; it is virtual like the other window
        /// helpers.
        /// </summary>
        protected virtual void DisplayDialog(TELDANOMessageWindowSeverityEnum.ErrorSeverity severity, string title, string message)
        {
            TELDANOMessageWindow.DisplayDialog(severity, title, message, Keys.MainWindow);
        }

        /// <summary>
        /// Runs the Windows Forms message pump from WPF code, so status text set between blocking
        /// calls is drawn before the next call.
        /// </summary>
        protected virtual void DoEvents()
        {
            System.Windows.Forms.Application.DoEvents();
        }
    }
}
