/*
 * Turns calls from the scheduling screens into calls on the REST client and the SOAP client, and
 * maps the REST models onto the list-item and full-request types. A list read fills the id-keyed
 * cache. Every call about one request first looks up its cached copy through KnownRequest, because
 * the REST calls also need the patient's assigning authority, the patient id and the system id.
 * Failures that IsServiceException recognises become text under a caller-chosen key in Messages,
 * which callers drain with MessagesPop; other exceptions reach the caller. A timer-driven
 * heartbeat keeps ServiceIsAvailable current and publishes it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Events;
using ClinSchd.Infrastructure.Models;
using ClinSchd.Modules.VAR.Models;
using ClinSchd.Modules.VAR.Rest;
using ClinSchd.Modules.VAR.Rest.Models;
using ClinSchd.Modules.VAR.VAR;
using Microsoft.Practices.Composite.Events;
using TELDANO_VAR_Service;
using Unity;
using AppointmentRequest = ClinSchd.Modules.VAR.Rest.Models.AppointmentRequest;

namespace ClinSchd.Modules.VAR.Services
{
    /// <summary>
    /// The requests, messages, locks and dispositions go to the request service (REST) for the
    /// signed-on user's facility; the detail codes and the heartbeat's service time come from the
    /// TELDANO SOAP service. The requests last read are kept by id, since the service addresses a
    /// request by its patient and system as well.
    /// </summary>
    public class VARWebServiceAPIService : IVARWebServiceAPIService
    {
        /// <summary>
        /// Key in Messages under which heartbeat failures pile up; HeartBeat_Messages drains it.
        /// </summary>
        public const string HeartBeatKey = "HeartBeat";
        /// <summary>
        /// In milliseconds, as System.Timers.Timer takes it, so one check a minute.
        /// </summary>
        private const double HeartBeatInterval = 60000;

        private readonly IVaosRestApiClient _restApi;
        private readonly IEventAggregator _eventAggregator;
        private readonly IVSE_Information _information;
        /// <summary>
        /// Keyed by DataIdentifier.UniqueId. List reads and single reads add or overwrite entries,
        /// and nothing here removes them. Every access locks the dictionary, since calls arrive
        /// from pool threads through Task.Run as well as from the caller's thread.
        /// </summary>
        private readonly Dictionary<string, AppointmentRequest> _requests = new Dictionary<string, AppointmentRequest>();
        /// <summary>
        /// Null before HeartBeat_Initialize and after HeartBeat_Dispose; while it is null, Pause
        /// and Resume do nothing.
        /// </summary>
        private Timer _heartBeatTimer;

        public VARWebServiceAPIService(IVaosRestApiClient restApi, IEventAggregator eventAggregator, IVSE_Information information)
        {
            _restApi = restApi;
            _eventAggregator = eventAggregator;
            _information = information;
        }

        /// <summary>Made anew for each call, since a failed call faults its channel.</summary>
        private static IVSE_VAR_Service CreateSoapClient() => new VSE_VAR_ServiceClient();

        /// <summary>
        /// Each key, usually a method name or a caller's message key, maps to its texts in the
        /// order they were added. The dictionary is also the lock object for AddMessage and
        /// MessagesPop.
        /// </summary>
        public Dictionary<string, List<string>> Messages { get; } = new Dictionary<string, List<string>>();

        /// <summary>
        /// Set true whenever Login gets an answer or a heartbeat succeeds, and false when either
        /// fails with a service exception.
        /// </summary>
        public bool ServiceIsAvailable { get; set; }

        /// <summary>
        /// Creates the key's list on first use, so two AddMessage("Login", …) calls leave one list
        /// holding two texts.
        /// </summary>
        private void AddMessage(string messageKey, string message)
        {
            lock (Messages)
            {
                if (!Messages.ContainsKey(messageKey))
                    Messages[messageKey] = new List<string>();
                Messages[messageKey].Add(message);
            }
        }

        /// <summary>
        /// Hands the whole list over and removes the key, so each message is returned once. An
        /// unknown key yields a new empty list, never null.
        /// </summary>
        public List<string> MessagesPop(string messageKey)
        {
            lock (Messages)
            {
                List<string> messages;
                if (!Messages.TryGetValue(messageKey, out messages))
                    return new List<string>();
                Messages.Remove(messageKey);
                return messages;
            }
        }

        public List<string> HeartBeat_Messages()
        {
            return MessagesPop(HeartBeatKey);
        }

        /// <summary>
        /// Type matches in RestClient.ServiceExceptions are exact, so a subclass counts only if it
        /// is listed there. CommunicationException and TimeoutException match with their
        /// subclasses. Every other exception is left to propagate.
        /// </summary>
        private static bool IsServiceException(Exception e)
        {
            return RestClient.ServiceExceptions.Contains(e.GetType()) || e is System.ServiceModel.CommunicationException || e is TimeoutException;
        }

        /// <summary>The facility is the signed-on server's station number.</summary>
        private string FacilityCode
        {
            get
            {
                // The value is kept on the shared information object, so only the first read costs
                // a VistA RPC. If the RPC returns an empty string, the next read asks again.
                if (string.IsNullOrEmpty(_information.FACILITY_CODE))
                    _information.FACILITY_CODE = OVIDDataTableRepository.Instance.CallVistaRpcString(
                        Keys.RpcCalls.GetVariableValue, new List<string> { "$P($$SITE^VASITE,U,3)" });
                return _information.FACILITY_CODE;
            }
        }

        public async Task<bool> Login(string accessCode, string verifyCode)
        {
            try
            {
                // Any answer, even a rejection, proves the service is reachable, so availability
                // is set before looking at the result. The user's IEN is stored only on success.
                bool loggedIn = await _restApi.AuthenticateAsync(accessCode, verifyCode, FacilityCode);
                ServiceIsAvailable = true;
                if (loggedIn)
                    _information.VistAUserIEN = Keys.LoggedInUserIen;
                else
                    AddMessage(nameof(Login), "The request service did not accept the access and verify codes.");
                return loggedIn;
            }
            catch (Exception e) when (IsServiceException(e))
            {
                ServiceIsAvailable = false;
                AddMessage(nameof(Login), e.Message);
                return false;
            }
        }

        #region Requests

        /// <summary>
        /// Blocks the caller until the list arrives, and has no catch, so a service failure
        /// propagates from here. Every request returned refreshes its cache entry, and the mapped
        /// list keeps the service's order.
        /// </summary>
        public IList<APPOINTMENT_REQUEST_LIST_ITEM> GetAppointmentRequestList()
        {
            // Run off the calling (UI) thread: the client's awaits would otherwise wait for it.
            var requests = Task.Run(() => _restApi.GetAppointmentRequestsAsync(FacilityCode)).GetAwaiter().GetResult();
            lock (_requests)
                foreach (var request in requests)
                    _requests[request.DataIdentifier.UniqueId] = request;
            return requests.Select(MapListItem).ToList();
        }

        /// <summary>
        /// Performs a full list read, which also refreshes the cache, just to count the requests.
        /// </summary>
        public int GetAppointmentRequestCount()
        {
            return GetAppointmentRequestList().Count;
        }

        /// <summary>A request not read before is looked for in the facility's list first.</summary>
        private AppointmentRequest KnownRequest(string appointment_request_id)
        {
            // A cache hit costs nothing. A miss costs a full list read before the second lookup,
            // and an id absent from the facility's list still yields null, so each call about an
            // unknown id repeats that read.
            AppointmentRequest request;
            lock (_requests)
                if (_requests.TryGetValue(appointment_request_id, out request))
                    return request;
            GetAppointmentRequestList();
            lock (_requests)
                return _requests.TryGetValue(appointment_request_id, out request) ? request : null;
        }

        public async Task<AppointmentRequest> GetNonMappedAppointmentRequestAsync(string messageKey, string appointment_request_id)
        {
            try
            {
                // KnownRequest sits inside the try, so a failed list read is caught here too. An
                // unknown id leads to the same "not found" message as a request the service no
                // longer returns.
                var known = KnownRequest(appointment_request_id);
                var request = known == null ? null : await _restApi.GetAppointmentRequestAsync(
                    known.PatientIdentifier.AssigningAuthority, known.PatientIdentifier.UniqueId,
                    known.DataIdentifier.SystemId, appointment_request_id, FacilityCode);
                if (request == null)
                {
                    AddMessage(messageKey, "Veteran request " + appointment_request_id + " was not found.");
                    return null;
                }
                // The fresh copy replaces the cached one, so later calls use the service's current
                // identifiers and fields.
                lock (_requests)
                    _requests[appointment_request_id] = request;
                return request;
            }
            catch (Exception e) when (IsServiceException(e))
            {
                AddMessage(messageKey, e.Message);
                return null;
            }
        }

        public async Task<APPOINTMENT_REQUEST_LIST_ITEM> GetAppointmentRequestListItemAsync(string messageKey, string appointment_request_id)
        {
            // Messages from the read go under messageKey; the caller gets null when there is
            // nothing to map.
            var request = await GetNonMappedAppointmentRequestAsync(messageKey, appointment_request_id);
            return request == null ? null : MapListItem(request);
        }

        /// <summary>
        /// The request taken in process: locked for this user, then read; a request locked by
        /// another user is read all the same, and BEING_PROCESSED_BY names who holds it.
        /// </summary>
        public async Task<APPOINTMENT_REQUEST> GetAppointmentRequestAsync(string messageKey, string appointment_request_id)
        {
            // The lock's result is ignored, so the read goes ahead even when another user holds
            // the request. Messages from both steps go under messageKey.
            await LockAppointmentRequest(messageKey, appointment_request_id);
            return await ReadAppointmentRequest(messageKey, appointment_request_id);
        }

        private async Task<APPOINTMENT_REQUEST> ReadAppointmentRequest(string messageKey, string appointment_request_id)
        {
            var request = await GetNonMappedAppointmentRequestAsync(messageKey, appointment_request_id);
            // Passing an APPOINTMENT_REQUEST lets the shared mapping also fill
            // BOOKED_APPT_DATETIME; the cast returns the same object that was passed in.
            return request == null ? null : (APPOINTMENT_REQUEST)MapListItem(request, new APPOINTMENT_REQUEST());
        }

        /// <summary>Whether the service locked the request for this user.</summary>
        private async Task<bool> LockAppointmentRequest(string messageKey, string appointment_request_id)
        {
            // KnownRequest is outside the try, so a failed list read propagates from here. An
            // unknown id returns false and adds no message.
            var known = KnownRequest(appointment_request_id);
            if (known == null) return false;
            try
            {
                var locked = await _restApi.LockAppointmentRequestAsync(known.PatientIdentifier.AssigningAuthority,
                    known.PatientIdentifier.UniqueId, known.DataIdentifier.SystemId, appointment_request_id);
                // Any non-null reply from the service counts as the lock being held by this user.
                if (locked != null) return true;
                AddMessage(messageKey, "Veteran request " + appointment_request_id + " could not be locked.");
            }
            catch (Exception e) when (IsServiceException(e))
            {
                AddMessage(messageKey, e.Message);
            }
            return false;
        }

        public async Task<bool> UnlockAppointmentRequest(string messageKey, string appointment_request_id)
        {
            // As with the lock, a failed list read inside KnownRequest propagates rather than
            // becoming a message.
            var known = KnownRequest(appointment_request_id);
            if (known == null)
            {
                AddMessage(messageKey, "Veteran request " + appointment_request_id + " was not found.");
                return false;
            }
            try
            {
                // The reply is not examined; completing without a service exception is reported as
                // true.
                await _restApi.UnLockAppointmentRequestAsync(known.PatientIdentifier.AssigningAuthority,
                    known.PatientIdentifier.UniqueId, known.DataIdentifier.SystemId, appointment_request_id);
                return true;
            }
            catch (Exception e) when (IsServiceException(e))
            {
                AddMessage(messageKey, e.Message);
                return false;
            }
        }

        public async Task<string> GetPatientIENByEDIPI(string messageKey, string assigning_authority, string patient_id)
        {
            try
            {
                // An empty DFN is returned as it came, with a message, while a service exception
                // returns null, so callers may get either value for "not found".
                string dfn = await _restApi.GetPatientDFN(assigning_authority, patient_id, FacilityCode);
                if (string.IsNullOrEmpty(dfn))
                    AddMessage(messageKey, "The veteran was not found at this facility.");
                return dfn;
            }
            catch (Exception e) when (IsServiceException(e))
            {
                AddMessage(messageKey, e.Message);
                return null;
            }
        }

        public async Task<AppointmentRequestItemPresentationModel> GetAppointmentRequestItemPresentationModel(
            string messageKey, string appointment_request_id, IUnityContainer container)
        {
            // The read runs whether or not the lock was taken, and IsLocked records the lock's
            // outcome for the details view. If the read fails, null is returned, and this method
            // does not release a lock it took.
            bool locked = await LockAppointmentRequest(messageKey, appointment_request_id);
            var request = await ReadAppointmentRequest(messageKey, appointment_request_id);
            if (request == null) return null;
            // The model is resolved from the container passed in, so its own dependencies come
            // from there.
            var model = container.Resolve<AppointmentRequestItemPresentationModel>();
            model.Request = request;
            model.IsLocked = locked;
            return model;
        }

        public async Task<bool> BookAppointmentAsync(AppointmentRequest vaosRequest, string apptDateTime, NameValue detCode)
        {
            try
            {
                // Takes the REST model directly, so unlike the other request calls it needs no
                // cache lookup.
                bool booked = await _restApi.MarkVaosRequestBookedAsync(vaosRequest, apptDateTime, detCode);
                if (!booked)
                    AddMessage(nameof(BookAppointmentAsync), "The request service did not record the booking.");
                return booked;
            }
            catch (Exception e) when (IsServiceException(e))
            {
                AddMessage(nameof(BookAppointmentAsync), e.Message);
                return false;
            }
        }

        public async Task<bool> DispositionRequest(APPOINTMENT_REQUEST_LIST_ITEM appointmentRequest, NameValue detCode)
        {
            // Only APPOINTMENT_REQUEST_ID is read from the item; every message goes under this
            // method's name.
            var known = KnownRequest(appointmentRequest.APPOINTMENT_REQUEST_ID);
            if (known == null)
            {
                AddMessage(nameof(DispositionRequest), "Veteran request " + appointmentRequest.APPOINTMENT_REQUEST_ID + " was not found.");
                return false;
            }
            try
            {
                bool done = await _restApi.DispositionRequestAsync(known.PatientIdentifier.AssigningAuthority, known.PatientIdentifier.UniqueId,
                    known.DataIdentifier.SystemId, appointmentRequest.APPOINTMENT_REQUEST_ID, FacilityCode, detCode);
                if (!done)
                    AddMessage(nameof(DispositionRequest), "The request service did not record the disposition.");
                return done;
            }
            catch (Exception e) when (IsServiceException(e))
            {
                AddMessage(nameof(DispositionRequest), e.Message);
                return false;
            }
        }

        public async Task<bool> DispositionRequest(string messageKey, string vaosRequestId, string detCode)
        {
            // Builds an item carrying only the id and a NameValue with the code as both name and
            // value. It then moves the messages left under "DispositionRequest" to messageKey, so
            // the caller finds them under its own key.
            bool done = await DispositionRequest(new APPOINTMENT_REQUEST_LIST_ITEM { APPOINTMENT_REQUEST_ID = vaosRequestId }, new NameValue(detCode, detCode));
            foreach (var message in MessagesPop(nameof(DispositionRequest)))
                AddMessage(messageKey, message);
            return done;
        }

        #endregion

        #region Messages

        public async Task<List<APPOINTMENT_REQUEST_MESSAGE>> GetAppointmentRequestMessages(string appointment_request_id)
        {
            // Unknown ids give an empty list. There is no catch, so service failures propagate to
            // the caller.
            var known = KnownRequest(appointment_request_id);
            if (known == null) return new List<APPOINTMENT_REQUEST_MESSAGE>();
            var messages = await _restApi.GetAppointmentRequestMessages(known.PatientIdentifier.AssigningAuthority,
                known.PatientIdentifier.UniqueId, known.DataIdentifier.SystemId, appointment_request_id, FacilityCode);
            return messages.Select(m => new APPOINTMENT_REQUEST_MESSAGE
            {
                APPOINTMENT_REQUEST_ID = m.AppointmentRequestId,
                MESSAGE_TEXT = m.MessageText,
                MESSAGE_DATE_TIME = m.MessageDateTime,
                SENDER_ID = m.SenderId,
                MESSAGE_TYPE = m.MessageType
            }).ToList();
        }

        public async Task SendAppointmentRequestMessage(APPOINTMENT_REQUEST_LIST_ITEM appointmentRequest, APPOINTMENT_REQUEST_MESSAGE message)
        {
            // An unknown id returns quietly without sending anything.
            var known = KnownRequest(appointmentRequest.APPOINTMENT_REQUEST_ID);
            if (known == null) return;
            await _restApi.SendAppointmentRequestMessage(known.PatientIdentifier.AssigningAuthority, known.PatientIdentifier.UniqueId,
                known.DataIdentifier.SystemId, appointmentRequest.APPOINTMENT_REQUEST_ID, new SendAppointmentRequestMessage
                {
                    AppointmentRequestId = appointmentRequest.APPOINTMENT_REQUEST_ID,
                    MessageText = message.MESSAGE_TEXT,
                    MessageDateTime = message.MESSAGE_DATE_TIME ?? DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture),
                    SenderId = message.SENDER_ID ?? Keys.LoggedInUserIen,
                    MessageType = message.MESSAGE_TYPE ?? "provider"
                });
        }

        public async Task MarkAppointmentRequestMessagesRead(string appointment_request_id)
        {
            // An unknown id makes this a no-op.
            var known = KnownRequest(appointment_request_id);
            if (known == null) return;
            await _restApi.MarkAppointmentRequestMessagesRead(known.PatientIdentifier.AssigningAuthority,
                known.PatientIdentifier.UniqueId, known.DataIdentifier.SystemId, appointment_request_id);
        }

        #endregion

        #region SOAP service

        public IList<DETAIL_CODE> GetDetailCodeList()
        {
            // A fresh client each call, disposed in finally whatever happens; a null reply or null
            // code array yields an empty list, and exceptions reach the caller.
            var client = CreateSoapClient();
            try
            {
                var reply = client.GetDetailCodeList();
                return reply?.DETAIL_CODES == null ? new List<DETAIL_CODE>() : reply.DETAIL_CODES.ToList();
            }
            finally
            {
                (client as IDisposable)?.Dispose();
            }
        }

        public void HeartBeat_Initialize()
        {
            // Disposing any earlier timer first means repeated initialisation still leaves a
            // single timer running.
            HeartBeat_Dispose();
            _heartBeatTimer = new Timer(HeartBeatInterval);
            _heartBeatTimer.Elapsed += HeartBeat_Elapsed;
            _heartBeatTimer.Start();
            // Runs one check at once on the caller's thread, with null event args, so the status
            // is known before the first tick; later checks run on pool threads.
            HeartBeat_Elapsed(this, null);
        }

        public void HeartBeat_Pause()
        {
            // Stops ticks but keeps the timer, so Resume can restart it.
            _heartBeatTimer?.Stop();
        }

        public void HeartBeat_Resume()
        {
            _heartBeatTimer?.Start();
        }

        public void HeartBeat_Dispose()
        {
            // Unsubscribing and nulling make Pause and Resume no-ops and let Initialize start
            // fresh. A tick already under way may still finish.
            if (_heartBeatTimer == null) return;
            _heartBeatTimer.Stop();
            _heartBeatTimer.Elapsed -= HeartBeat_Elapsed;
            _heartBeatTimer.Dispose();
            _heartBeatTimer = null;
        }

        /// <summary>
        /// Asks the SOAP service for its time: an answer means the service is up; a failure means
        /// down and leaves its message under HeartBeatKey. The status goes out on
        /// VAR_ServiceStatusEvent.
        /// </summary>
        public void HeartBeat_Elapsed(object source, ElapsedEventArgs e)
        {
            var client = CreateSoapClient();
            try
            {
                // Only the call's success matters; the returned time is not used.
                client.GetWebServiceTime();
                ServiceIsAvailable = true;
            }
            catch (Exception ex) when (IsServiceException(ex) || ex is InvalidOperationException)
            {
                ServiceIsAvailable = false;
                AddMessage(HeartBeatKey, ex.Message);
            }
            finally
            {
                // Disposing a WCF client can throw after a failed call; in that case Abort
                // releases the channel instead.
                try { (client as IDisposable)?.Dispose(); }
                catch (Exception ex) when (IsServiceException(ex)) { (client as System.ServiceModel.ICommunicationObject)?.Abort(); }
            }
            // The status is published after every check, up or down, on whichever thread ran it.
            _eventAggregator.GetEvent<VAR_ServiceStatusEvent>().Publish(ServiceIsAvailable ? VAR_StatusEnum.UP : VAR_StatusEnum.DOWN);
        }

        #endregion

        #region Mapping

        /// <summary>
        /// Parses with the invariant culture; null or unparsable text gives DateTime.MinValue,
        /// which the mapping treats as "no date".
        /// </summary>
        private static DateTime ParseDate(string text)
        {
            DateTime date;
            return DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? date : DateTime.MinValue;
        }

        private static APPOINTMENT_REQUEST_LIST_ITEM MapListItem(AppointmentRequest request)
        {
            return MapListItem(request, new APPOINTMENT_REQUEST_LIST_ITEM());
        }

        /// <summary>
        /// Fills the given item in place and returns it, so a caller can pass a subclass. Missing
        /// nested parts leave their fields null, and missing best times give an empty list.
        /// </summary>
        private static APPOINTMENT_REQUEST_LIST_ITEM MapListItem(AppointmentRequest request, APPOINTMENT_REQUEST_LIST_ITEM item)
        {
            item.APPOINTMENT_REQUEST_ID = request.DataIdentifier?.UniqueId;
            item.APPOINTMENT_TYPE = request.AppointmentType;
            item.BEST_TIME = (request.BestTimetoCall ?? new string[0]).ToList();
            item.CREATED_DATE = ParseDate(request.CreatedDate);
            item.DOB = ParseDate(request.Patient?.DateOfBirth);
            item.FACILITY_CODE = request.Facility?.FacilityCode;
            item.FACILITY_NAME = request.Facility?.Name;
            item.FIRST_NAME = request.Patient?.FirstName;
            item.LAST_NAME = request.Patient?.LastName;
            item.OPTION_DATE_1 = request.OptionDate1;
            item.OPTION_DATE_2 = request.OptionDate2;
            item.OPTION_DATE_3 = request.OptionDate3;
            item.OPTION_TIME_1 = request.OptionTime1;
            item.OPTION_TIME_2 = request.OptionTime2;
            item.OPTION_TIME_3 = request.OptionTime3;
            item.PATIENT_ID = request.PatientIdentifier?.UniqueId;
            item.PHONE_NUMBER = request.PhoneNumber;
            item.PROVIDER_ID = request.ProviderId;
            item.PROVIDER_NAME = request.ProviderName;
            item.PURPOSE_OF_VISIT = request.PurposeOfVisit;
            item.REQUESTED_PHONE_CALL = request.RequestedPhoneCall;
            item.SSN = request.Patient?.Ssn;
            item.STATUS = request.Status;
            item.VISIT_TYPE = request.VisitType;
            // Written as "Last,First" with no space; null when nobody holds the request.
            item.BEING_PROCESSED_BY = request.BeingProcessedBy == null ? null
                : request.BeingProcessedBy.LastName + "," + request.BeingProcessedBy.FirstName;
            item.HAS_VETERAN_NEW_MESSAGE = request.HasVeteranNewMessage;
            item.HAS_PROVIDER_NEW_MESSAGE = request.HasProviderNewMessage;
            // The flag is true only when the service sent true; null maps to false.
            item.HAS_PROVIDER_READ_MESSAGE = request.HasProviderReadMessage == true;
            // A null booked time stays null and is written as null. Unparsable text becomes
            // MinValue and leaves the field untouched. List items never receive the field.
            var booked = request.BookedApptDateTime == null ? (DateTime?)null : ParseDate(request.BookedApptDateTime);
            if (item is APPOINTMENT_REQUEST full && booked != DateTime.MinValue)
                full.BOOKED_APPT_DATETIME = booked;
            return item;
        }

        #endregion
    }
}
