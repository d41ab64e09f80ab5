/*
 * Turns each request-service operation into a path and a JSON body on the IRestClient: reads use
 * GET, locking uses POST and DELETE on /lock, and updates PUT the whole request. Replies are
 * parsed with the model types' FromJson. List reads return empty collections rather than null, so
 * callers can enumerate the result directly. Booking and disposition both change a request object,
 * append a detail code and PUT the full request back.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Models;
using ClinSchd.Modules.VAR.Rest.Models;
using AppointmentRequest = ClinSchd.Modules.VAR.Rest.Models.AppointmentRequest;

namespace ClinSchd.Modules.VAR.Rest
{
    /// <summary>
    /// The request service's calls, under the scheduling resource path:
    /// appointment-service/site/{site}/appointment-requests for a site's requests, and
    /// appointment-service/patient/{aa}/{patient}/appointment-requests/system/{system}/id/{id} for
    /// one request (its /lock, /messages and /messages/read below it). A reply the client maps to
    /// null (no content, refused, not found, server error) gives null or false.
    /// </summary>
    public class VaosRestApiClient : IVaosRestApiClient
    {
        private readonly IRestClient _restClient;

        public VaosRestApiClient(IRestClient restClient)
        {
            _restClient = restClient;
        }

        private static string RequestPath(string assigningAuthority, string patientId, string systemId, string requestId)
        {
            // E.g. ("AA","100","SYS","7") gives
            // "appointment-service/patient/AA/100/appointment-requests/system/SYS/id/7".
            return "appointment-service/patient/" + assigningAuthority + "/" + patientId +
                   "/appointment-requests/system/" + systemId + "/id/" + requestId;
        }

        private static string RequestPath(AppointmentRequest request)
        {
            // The four parts come from the request's own identifiers, so a request read from the
            // service is written back to the same path.
            return RequestPath(request.PatientIdentifier.AssigningAuthority, request.PatientIdentifier.UniqueId,
                request.DataIdentifier.SystemId, request.DataIdentifier.UniqueId);
        }

        public Task<bool> AuthenticateAsync(string accessCode, string verifyCode, string facilityCode)
        {
            return _restClient.AuthenticateAsync(accessCode, verifyCode, facilityCode);
        }

        public async Task<AppointmentRequest[]> GetAppointmentRequestsAsync(string siteCode)
        {
            object reply = await _restClient.GetAsync("appointment-service/site/" + siteCode + "/appointment-requests", "", true);
            // A null reply and a reply without an AppointmentRequest array both give an empty
            // array.
            return reply == null ? new AppointmentRequest[0] : AppointmentRequests.FromJson(reply).AppointmentRequest ?? new AppointmentRequest[0];
        }

        public async Task<AppointmentRequest> GetAppointmentRequestAsync(string assigningAuthority, string patientId, string systemId,
            string requestId, string siteCode)
        {
            // The site is passed as the query string "siteCode=...".
            object reply = await _restClient.GetAsync(RequestPath(assigningAuthority, patientId, systemId, requestId), "siteCode=" + siteCode, true);
            return reply == null ? null : AppointmentRequest.FromJson(reply);
        }

        public async Task<LockedAppointmentRequest> LockAppointmentRequestAsync(string assigningAuthority, string patientId,
            string systemId, string requestId)
        {
            // The POST has no body; a null reply gives null.
            object reply = await _restClient.PostAsync(RequestPath(assigningAuthority, patientId, systemId, requestId) + "/lock", null);
            return reply == null ? null : LockedAppointmentRequest.FromJson(reply);
        }

        public Task UnLockAppointmentRequestAsync(string assigningAuthority, string patientId, string systemId, string requestId)
        {
            // The client's task is returned as it is, and no reply is read.
            return _restClient.DeleteAsync(RequestPath(assigningAuthority, patientId, systemId, requestId) + "/lock");
        }

        /// <summary>The patient's IEN at the site, from the reply's "dfn".</summary>
        public async Task<string> GetPatientDFN(string assigningAuthority, string patientId, string siteCode)
        {
            dynamic reply = await _restClient.GetAsync("appointment-service/patient/" + assigningAuthority + "/" + patientId + "/site/" + siteCode + "/dfn", "", true);
            return reply == null ? null : (string)reply.dfn;
        }

        /// <summary>The request goes back with the status Booked, the appointment and the detail code (detCode.Value).</summary>
        public async Task<bool> MarkVaosRequestBookedAsync(AppointmentRequest vaosRequest, string apptDateTime, NameValue detCode)
        {
            // Changes the caller's object: the status, booked time and detail codes stay changed
            // even if the PUT fails.
            vaosRequest.Status = Keys.VaosAppointmentRequestStatus.Booked;
            vaosRequest.BookedApptDateTime = apptDateTime;
            AddDetailCode(vaosRequest, detCode);
            // True only when the PUT returns a non-null reply.
            return await _restClient.PutAsync(RequestPath(vaosRequest), vaosRequest.ToJson()) != null;
        }

        private static void AddDetailCode(AppointmentRequest vaosRequest, NameValue detCode)
        {
            // Appends to the existing codes, treating a null array as empty; e.g. a request with 2
            // codes goes back with 3. The new entry stores detCode.Name as its ProviderMessage and
            // the signed-in user's IEN as its UserId.
            var codes = (vaosRequest.AppointmentRequestDetailCode ?? new AppointmentRequestDetailCode[0]).ToList();
            codes.Add(new AppointmentRequestDetailCode
            {
                DetailCode = new DetailCode { Code = detCode.Value, ProviderMessage = detCode.Name },
                UserId = Keys.LoggedInUserIen
            });
            vaosRequest.AppointmentRequestDetailCode = codes.ToArray();
        }

        public async Task<List<AppointmentRequestMessage>> GetAppointmentRequestMessages(string assigningAuthority, string patientId,
            string systemId, string requestId, string siteCode)
        {
            object reply = await _restClient.GetAsync(RequestPath(assigningAuthority, patientId, systemId, requestId) + "/messages", "siteCode=" + siteCode, true);
            // A null reply or a missing message array gives an empty list.
            return reply == null
                ? new List<AppointmentRequestMessage>()
                : (AppointmentRequestMessages.FromJson(reply).AppointmentRequestMessage ?? new AppointmentRequestMessage[0]).ToList();
        }

        public Task SendAppointmentRequestMessage(string assigningAuthority, string patientId, string systemId, string requestId,
            SendAppointmentRequestMessage message)
        {
            // The message is sent as its ToJson text; the reply is not read.
            return _restClient.PostAsync(RequestPath(assigningAuthority, patientId, systemId, requestId) + "/messages", message.ToJson());
        }

        public Task MarkAppointmentRequestMessagesRead(string assigningAuthority, string patientId, string systemId, string requestId)
        {
            // The body is an empty JSON object.
            return _restClient.PutAsync(RequestPath(assigningAuthority, patientId, systemId, requestId) + "/messages/read", "{}");
        }

        /// <summary>The request goes back with the status Not Booked and the detail code (detCode.Value).</summary>
        public async Task<bool> DispositionRequestAsync(string assigningAuthority, string patientId, string systemId, string requestId,
            string siteCode, NameValue detCode)
        {
            // Unlike booking, disposition reads the current request from the service first; a
            // request not found returns false without a PUT.
            var vaosRequest = await GetAppointmentRequestAsync(assigningAuthority, patientId, systemId, requestId, siteCode);
            if (vaosRequest == null) return false;
            vaosRequest.Status = Keys.VaosAppointmentRequestStatus.NotBooked;
            AddDetailCode(vaosRequest, detCode);
            return await _restClient.PutAsync(RequestPath(vaosRequest), vaosRequest.ToJson()) != null;
        }
    }
}
