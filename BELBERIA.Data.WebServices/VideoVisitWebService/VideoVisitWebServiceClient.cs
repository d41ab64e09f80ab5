/*
 * Sends the video visit service's calls over the given HttpClient. Each public method picks an
 * HTTP verb and a path built from escaped segments, then hands off to one shared sender. The
 * sender writes any body as JSON with the shared settings and adds the request id header when one
 * is given. It reads the reply body, throws SwaggerException on a non-success status, and
 * otherwise reads the body as the expected type. SwaggerException keeps the status and body for
 * callers.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace BELBERIA.Data.WebServices.VideoVisitWebService
{
    /// <summary>
    /// HTTP + JSON client of the video visit scheduling service. Every call goes to a path under
    /// the base address, with the headers the given HttpClient carries; a reply that is not a
    /// success status throws SwaggerException with the status code and the body.
    /// </summary>
    public class VideoVisitWebServiceClient
    {
        /// <summary>
        /// Also used by the loaned device client, so both read replies the same way; changing these
        /// settings changes both services' JSON.
        /// </summary>
        internal static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver(),
            Converters = { new StringEnumConverter() },
            NullValueHandling = NullValueHandling.Ignore
        };

        private readonly string _baseUrl;
        private readonly HttpClient _httpClient;

        public VideoVisitWebServiceClient(string baseUrl, HttpClient httpClient)
        {
            _baseUrl = baseUrl;
            _httpClient = httpClient;
        }

        public Task<Appointment> GetAppointmentByIdAsync(string id, string assigningAuthority, string patientId)
        {
            return SendAsync<Appointment>(HttpMethod.Get, Path("patients", assigningAuthority, patientId, "appointments", id), null, null);
        }

        public Task<ICollection<Appointment>> GetAppointmentsAsync(string assigningAuthority, string patientId)
        {
            return SendAsync<ICollection<Appointment>>(HttpMethod.Get, Path("patients", assigningAuthority, patientId, "appointments"), null, null);
        }

        public Task<Appointment> CreateAppointmentAsync(Appointment body, string assigningAuthority, string patientId, string requestId)
        {
            return SendAsync<Appointment>(HttpMethod.Post, Path("patients", assigningAuthority, patientId, "appointments"), body, requestId);
        }

        public Task<Appointment> UpdateAppointmentAsync(string id, string requestId, Appointment body)
        {
            // Update and notification paths go by appointment id alone, with no patient segments.
            return SendAsync<Appointment>(HttpMethod.Put, Path("appointments", id), body, requestId);
        }

        public Task<Appointment> CancelAppointmentAsync(string id, string assigningAuthority, string patientId, string requestId, CancelAppointmentRequest body)
        {
            return SendAsync<Appointment>(HttpMethod.Post, Path("patients", assigningAuthority, patientId, "appointments", id, "cancel"), body, requestId);
        }

        public Task<bool> ReSendNotificationsAsync(NotificationContactSendRequest body, string id)
        {
            // The reply body itself is read as a JSON boolean.
            return SendAsync<bool>(HttpMethod.Post, Path("appointments", id, "notifications"), body, null);
        }

        /// <summary>
        /// Each segment is escaped before joining, and a trailing slash on the base is dropped. So
        /// base "base/" with ("appointments", "a b") gives "base/appointments/a%20b". A null
        /// segment makes Uri.EscapeDataString throw.
        /// </summary>
        private string Path(params string[] segments)
        {
            return _baseUrl.TrimEnd('/') + "/" + string.Join("/", Array.ConvertAll(segments, Uri.EscapeDataString));
        }

        private async Task<T> SendAsync<T>(HttpMethod method, string url, object body, string requestId)
        {
            using (var request = new HttpRequestMessage(method, url))
            {
                // GET calls pass a null body, so they send no content and no content type.
                if (body != null)
                    request.Content = new StringContent(JsonConvert.SerializeObject(body, JsonSettings), Encoding.UTF8, "application/json");
                // An empty request id is not sent.
                if (!string.IsNullOrEmpty(requestId))
                    request.Headers.Add("X-Request-Id", requestId);

                using (var response = await _httpClient.SendAsync(request).ConfigureAwait(false))
                {
                    // The body is read before the status check so that a failure can carry it in
                    // the exception.
                    var responseText = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                        throw new SwaggerException("The HTTP status code of the response was not expected (" + (int)response.StatusCode + ").", (int)response.StatusCode, responseText, null);
                    return JsonConvert.DeserializeObject<T>(responseText, JsonSettings);
                }
            }
        }
    }

    /// <summary>
    /// A reply from a web service that was not a success; ToString includes the reply body.
    /// </summary>
    public class SwaggerException : Exception
    {
        /// <summary>
        /// The HTTP status as a number, e.g. 404.
        /// </summary>
        public int StatusCode { get; private set; }

        public string Response { get; private set; }

        public SwaggerException(string message, int statusCode, string response, Exception innerException)
            : base(message, innerException)
        {
            StatusCode = statusCode;
            Response = response;
        }

        public override string ToString()
        {
            // Puts the reply body ahead of the usual message and stack trace, so logs show what
            // the service sent.
            return "HTTP Response: \n\n" + Response + "\n\n" + base.ToString();
        }
    }
}
