/*
 * Wraps one service request for binding: Model holds the list item and Request the full request,
 * and every display property reads through Model with null-tolerant fallbacks, formatting dates
 * once for showing and once for string sorting. While the details are open, HeartBeat_Initialize
 * starts a 30-second timer that reads the messages, marks them read and announces LastMessage. A
 * VAR_Refresh event carrying this request's id triggers the same read once
 * EnableEventHandlers(true) has subscribed. OnClose stops the timer, drops the subscription and,
 * when IsLocked, asks the service to unlock.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using ClinSchd.Infrastructure.Models;
using ClinSchd.Modules.VAR.Events;
using ClinSchd.Modules.VAR.Services;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Commands;
using Microsoft.Practices.Composite.Presentation.Events;
using TELDANO_VAR_Service;
using AppointmentRequest = ClinSchd.Infrastructure.Models.AppointmentRequest;

namespace ClinSchd.Modules.VAR.VAR
{
    /// <summary>
    /// One veteran request in the list and in the details dialog. While the details are open its
    /// heartbeat reads the request's messages again; closing it stops that and unlocks the request.
    /// </summary>
    public class AppointmentRequestItemPresentationModel : IAppointmentRequestItemPresentationModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Milliseconds: the message heartbeat reads again every 30 seconds.
        /// </summary>
        private const double HeartBeatInterval = 30000;

        private readonly IEventAggregator _eventAggregator;
        private readonly IVARWebServiceAPIService _webServiceAPI;
        private APPOINTMENT_REQUEST_LIST_ITEM _model;
        private APPOINTMENT_REQUEST _request;
        /// <summary>
        /// Each refresh replaces this list rather than editing it; Clone hands the same list object
        /// to its copy.
        /// </summary>
        private List<APPOINTMENT_REQUEST_MESSAGE> _messages = new List<APPOINTMENT_REQUEST_MESSAGE>();
        private string _messageToVeteran;
        private bool _isLocked;
        private Timer _heartBeatTimer;

        public AppointmentRequestItemPresentationModel(IEventAggregator eventAggregator, IVARWebServiceAPIService webServiceAPI)
        {
            _eventAggregator = eventAggregator;
            _webServiceAPI = webServiceAPI;
            ValidationMessage = new ValidationMessage { IsValid = true, Title = string.Empty, Message = string.Empty };
            // Always enabled; does nothing while View is unset.
            CloseCommand = new DelegateCommand<string>(command => View?.Close(), command => true);
        }

        public DelegateCommand<string> CloseCommand { get; }

        public IVARDetailView View { get; set; }

        public object Parent { get; set; }

        public ValidationMessage ValidationMessage { get; set; }

        public AppointmentData AppointmentData { get; private set; }

        public AppointmentRequest Veteran_Request { get; set; }

        /// <summary>The list item; setting Request replaces it with the full request.</summary>
        public APPOINTMENT_REQUEST_LIST_ITEM Model
        {
            get => _model;
            set
            {
                _model = value;
                // An empty property name tells WPF bindings that every property changed, so all
                // the getters that read through Model are re-read at once.
                OnPropertyChanged(string.Empty);
            }
        }

        /// <summary>The request as read for processing (null while only the list item is known).</summary>
        public APPOINTMENT_REQUEST Request
        {
            get => _request;
            set
            {
                _request = value;
                // Setting Model as well points the display properties at the full request, which
                // carries every list-item field.
                Model = value;
            }
        }

        public string APPOINTMENT_REQUEST_ID => Model?.APPOINTMENT_REQUEST_ID;
        public string APPOINTMENT_TYPE => Model?.APPOINTMENT_TYPE;
        /// <summary>
        /// Falls back to a fresh empty list, so BestTimesFormatted gives an empty string rather
        /// than failing when Model is null.
        /// </summary>
        public IList<string> BEST_TIME => Model?.BEST_TIME ?? new List<string>();
        public string BestTimesFormatted => string.Join(", ", BEST_TIME);
        public DateTime CREATED_DATE => Model?.CREATED_DATE ?? DateTime.MinValue;
        /// <summary>
        /// MM/dd/yyyy for display; the Sortable twin uses yyyyMMdd, whose text order matches date
        /// order, and both give an empty string for DateTime.MinValue.
        /// </summary>
        public string CREATED_DATEFormatted => FormatDate(CREATED_DATE);
        public string CREATED_DATEShortStringSortable => SortableDate(CREATED_DATE);
        public DateTime DOB => Model?.DOB ?? DateTime.MinValue;
        public string DOBFormatted => FormatDate(DOB);
        public string DOBShortStringSortable => SortableDate(DOB);
        public string FACILITY_CODE => Model?.FACILITY_CODE;
        public string FACILITY_NAME => Model?.FACILITY_NAME;
        public string FIRST_NAME => Model?.FIRST_NAME;
        public string LAST_NAME => Model?.LAST_NAME;
        public string OPTION_DATE_1 => Model?.OPTION_DATE_1;
        public string OPTION_DATE_2 => Model?.OPTION_DATE_2;
        public string OPTION_DATE_3 => Model?.OPTION_DATE_3;
        public string OPTION_TIME_1 => Model?.OPTION_TIME_1;
        public string OPTION_TIME_2 => Model?.OPTION_TIME_2;
        public string OPTION_TIME_3 => Model?.OPTION_TIME_3;
        /// <summary>
        /// Joined then trimmed, so a date without a time, or neither, leaves no stray space.
        /// </summary>
        public string Option_1_DateTime => (OPTION_DATE_1 + " " + OPTION_TIME_1).Trim();
        public string Option_2_DateTime => (OPTION_DATE_2 + " " + OPTION_TIME_2).Trim();
        public string Option_3_DateTime => (OPTION_DATE_3 + " " + OPTION_TIME_3).Trim();
        public string Option_1_DateTimeSortable => SortableOption(OPTION_DATE_1, OPTION_TIME_1);
        public string Option_2_DateTimeSortable => SortableOption(OPTION_DATE_2, OPTION_TIME_2);
        public string Option_3_DateTimeSortable => SortableOption(OPTION_DATE_3, OPTION_TIME_3);
        public string OTHER_PURPOSE_OF_VISIT => Model?.OTHER_PURPOSE_OF_VISIT;
        public string PATIENT_ID => Model?.PATIENT_ID;
        public string PatientName => LAST_NAME + "," + FIRST_NAME;
        public string PHONE_NUMBER => Model?.PHONE_NUMBER;
        public string PROVIDER_ID => Model?.PROVIDER_ID;
        public string PROVIDER_NAME => Model?.PROVIDER_NAME;
        public string ProviderFormatted => string.IsNullOrEmpty(PROVIDER_NAME) ? string.Empty : PROVIDER_NAME;
        public string PURPOSE_OF_VISIT => Model?.PURPOSE_OF_VISIT;
        /// <summary>
        /// Purpose P with other text O gives "P: O"; without other text it is P alone.
        /// </summary>
        public string PurposeOfVisitFormatted => string.IsNullOrEmpty(OTHER_PURPOSE_OF_VISIT)
            ? PURPOSE_OF_VISIT
            : PURPOSE_OF_VISIT + ": " + OTHER_PURPOSE_OF_VISIT;
        public bool REQUESTED_PHONE_CALL => Model?.REQUESTED_PHONE_CALL ?? false;
        public string SSN => Model?.SSN;
        public string VISIT_TYPE => Model?.VISIT_TYPE;
        public string Title => "Veteran Request: " + PatientName;
        public string LockedByUser => Model?.BEING_PROCESSED_BY;
        public bool HasVeteranNewMessage => Model?.HAS_VETERAN_NEW_MESSAGE ?? false;
        public bool HasProviderNewMessage => Model?.HAS_PROVIDER_NEW_MESSAGE ?? false;
        public bool HasProviderReadMessage => Model?.HAS_PROVIDER_READ_MESSAGE ?? false;

        /// <summary>Days since the request was made; null when its date is unknown.</summary>
        public int? WaitTime => CREATED_DATE == DateTime.MinValue ? (int?)null : (int)(DateTime.Today - CREATED_DATE.Date).TotalDays;
        /// <summary>
        /// WaitTime counts calendar days: .Date drops the request's time of day, so a request made
        /// late yesterday gives 1 and shows as "1 days".
        /// </summary>
        public string WaitTimeFormatted => WaitTime.HasValue ? WaitTime.Value + " days" : string.Empty;

        public string LastMessage
        {
            get
            {
                // The last message in the order the service returned them; an empty list gives an
                // empty string.
                var last = _messages.LastOrDefault();
                return last == null ? string.Empty : last.MESSAGE_DATE_TIME + " " + last.SENDER_ID + ": " + last.MESSAGE_TEXT;
            }
        }

        public string MessageToVeteran
        {
            get => _messageToVeteran;
            set
            {
                _messageToVeteran = value;
                OnPropertyChanged("MessageToVeteran");
            }
        }

        public bool IsLocked
        {
            get => _isLocked;
            set
            {
                _isLocked = value;
                OnPropertyChanged("IsLocked");
            }
        }

        public string Status
        {
            get => Model?.STATUS;
            set
            {
                // Ignored without a model; otherwise it writes into the model object itself, so a
                // clone holding the same object sees the new status.
                if (Model == null) return;
                Model.STATUS = value;
                OnPropertyChanged("Status");
            }
        }

        private static string FormatDate(DateTime date)
        {
            return date == DateTime.MinValue ? string.Empty : date.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
        }

        private static string SortableDate(DateTime date)
        {
            return date == DateTime.MinValue ? string.Empty : date.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
        }

        /// <summary>The option's date as yyyyMMdd, then AM before PM.</summary>
        private static string SortableOption(string date, string time)
        {
            DateTime parsed;
            // A date that won't parse with the invariant culture makes the whole key empty,
            // whatever the time.
            if (!DateTime.TryParse(date, CultureInfo.InvariantCulture, DateTimeStyles.None, out parsed)) return string.Empty;
            // PM appends 1 and AM 0, so morning sorts before afternoon on the same day; any other
            // time text appends nothing, leaving the date alone.
            return SortableDate(parsed) + (time == "AM" ? "0" : time == "PM" ? "1" : string.Empty);
        }

        /// <summary>
        /// Copies references, not objects: the clone shares the model, request and message list,
        /// takes the lock flag, and starts with no timer and no event subscription.
        /// </summary>
        public IAppointmentRequestItemPresentationModel Clone()
        {
            var clone = new AppointmentRequestItemPresentationModel(_eventAggregator, _webServiceAPI)
            {
                Parent = Parent,
                Veteran_Request = Veteran_Request,
                MessageToVeteran = MessageToVeteran
            };
            // Request is set when present because its setter also fills Model; setting Model alone
            // would leave the clone's Request null.
            if (Request != null) clone.Request = Request;
            else clone.Model = Model;
            clone.IsLocked = IsLocked;
            clone._messages = _messages;
            return clone;
        }

        /// <summary>The request's messages read anew; the provider has then read them.</summary>
        private async Task RefreshMessages()
        {
            if (string.IsNullOrEmpty(APPOINTMENT_REQUEST_ID)) return;
            _messages = await _webServiceAPI.GetAppointmentRequestMessages(APPOINTMENT_REQUEST_ID);
            // Marking read follows the read, so a failed read leaves the messages unmarked.
            await _webServiceAPI.MarkAppointmentRequestMessagesRead(APPOINTMENT_REQUEST_ID);
            // Only LastMessage is announced, since it is the one property built from the messages.
            OnPropertyChanged("LastMessage");
        }

        private void HeartBeat_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Not awaited: the handler returns at once while the read runs on; the continuation
            // runs only for a faulted task and does nothing.
            RefreshMessages().ContinueWith(t => { }, TaskContinuationOptions.OnlyOnFaulted);
        }

        public void HeartBeat_Initialize()
        {
            // Disposing first means a second call replaces the timer instead of adding one.
            HeartBeat_Dispose();
            _heartBeatTimer = new Timer(HeartBeatInterval);
            _heartBeatTimer.Elapsed += HeartBeat_Elapsed;
            _heartBeatTimer.Start();
            // Reads once now rather than waiting for the first 30-second tick.
            HeartBeat_Elapsed(this, null);
        }

        public void HeartBeat_Dispose()
        {
            if (_heartBeatTimer == null) return;
            _heartBeatTimer.Stop();
            _heartBeatTimer.Elapsed -= HeartBeat_Elapsed;
            _heartBeatTimer.Dispose();
            _heartBeatTimer = null;
        }

        private void VAR_RefreshHandler(string appointmentRequestId)
        {
            // Events for other requests are ignored; a match reads the messages as a heartbeat
            // tick would.
            if (appointmentRequestId == APPOINTMENT_REQUEST_ID)
                HeartBeat_Elapsed(this, null);
        }

        /// <summary>A VAR_Refresh naming this request reads its messages anew.</summary>
        public void EnableEventHandlers(bool enable)
        {
            // Unsubscribing first keeps repeated enables from subscribing twice; with
            // BackgroundThread the handler runs off the UI thread.
            _eventAggregator.GetEvent<VAR_Refresh>().Unsubscribe(VAR_RefreshHandler);
            if (enable)
                _eventAggregator.GetEvent<VAR_Refresh>().Subscribe(VAR_RefreshHandler, ThreadOption.BackgroundThread);
        }

        /// <summary>The details closed: the heartbeat stops and the request is unlocked.</summary>
        public void OnClose()
        {
            // Timer and subscription stop before the unlock, so closing triggers no new refresh.
            HeartBeat_Dispose();
            EnableEventHandlers(false);
            if (IsLocked && !string.IsNullOrEmpty(APPOINTMENT_REQUEST_ID))
            {
                // The flag clears before the service call, so a second OnClose doesn't unlock
                // again.
                IsLocked = false;
                _webServiceAPI.UnlockAppointmentRequest(nameof(OnClose), APPOINTMENT_REQUEST_ID);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
