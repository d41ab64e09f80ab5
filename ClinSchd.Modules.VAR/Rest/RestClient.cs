/*
 * Signs in to a scheduling REST service whose host and paths come from AppSettings, then calls its
 * JSON endpoints through one shared HttpClient. AuthenticateAsync fixes the order: LoginAsync
 * posts form credentials and copies the JSESSIONID cookie into the client's default headers,
 * MakeAuthAttemptAsync reads an authorization code from the redirect that is not followed, and
 * GetTokenAsync trades that code for a token kept in a static field. PostAsync, PutAsync,
 * DeleteAsync and a secured GetAsync put that token in a bearer header, prefix the scheduling
 * resource path, and pass replies to ParseJsonResponseAsync. That method turns listed error
 * statuses into null and other bodies into dynamic JSON. The client, the token and the cookie
 * header are static, so every instance shares one session.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Authentication;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using ClinSchd.Infrastructure;
using System.Web;

namespace ClinSchd.Modules.VAR.Rest
{
    public class RestClient : IRestClient
    {
        /// <summary>
        /// This client talks to the AppSync the first time with xWWW-form-urlencoded, but thereafter
        /// several REST API calls use json.  This would need further consideration if we needed
        /// to use two different clients.
        /// </summary>
        public static readonly Type[] ServiceExceptions = { typeof(HttpRequestException),
                                                            typeof(AuthenticationException),
                                                            typeof(JsonReaderException) };

        // Get a static HttpClient that does not manage its cookies.
        // This assumes all the API calls occur in serial so there is no conflict between
        // sessionids.
        private static readonly HttpClient _httpClient = new HttpClient(new HttpClientHandler() { AllowAutoRedirect = false, UseCookies = false });

        public const string SESSION_ID_COOKIE_NAME = "JSESSIONID";
        /// <summary>
        /// Static, so the token from one instance's AuthenticateAsync is used by every instance; it
        /// stays null until a sign-in runs, and the token-bearing calls read its accessToken.
        /// </summary>
        private static OAuthToken _token;
        private string _hostName;
        private string _clientResourcePath;
        private string _authServicesPath;
        private string _clientId;
        private string _redirectUri;
        /// <summary>
        /// Holds only the cookie value: for a header such as "JSESSIONID=abc123; Path=/",
        /// LoginAsync stores "abc123".
        /// </summary>
        private string _sessionID = String.Empty;
        private static object _httpClientlock = new object();

        public RestClient()
        {
            // With no host configured, the shared client keeps whatever base address and headers
            // it already had. BaseAddress and the default headers belong to the shared static
            // client and are set by the first instance only: setting BaseAddress after the client
            // has sent a request throws, and clearing the headers would drop the session.
            if (!String.IsNullOrEmpty(this.HostName) && _httpClient.BaseAddress == null)
            {
                _httpClient.BaseAddress = new Uri(this.HostName);
                _httpClient.DefaultRequestHeaders.Clear();
                _httpClient.DefaultRequestHeaders.ConnectionClose = false;
                _httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                // The lease makes pooled connections to this host close after 60 * 1000 ms (60
                // seconds). DNS results are cached for 300000 ms (5 minutes) process-wide.
                var sp = ServicePointManager.FindServicePoint(_httpClient.BaseAddress);
                sp.ConnectionLeaseTimeout = 60 * 1000;
                ServicePointManager.DnsRefreshTimeout = 300000;
            }

        }

        private async Task<HttpResponseMessage> doAuthServiceGetAsync(string path)
        {
            // AuthServicesPath is joined by plain concatenation with a relative path and resolved
            // against the shared BaseAddress, so the configured path needs its own trailing slash.
            return await _httpClient.GetAsync(this.AuthServicesPath + path);
        }

        private async Task<HttpResponseMessage> doAuthServicePostAsync(string path, dynamic data)
        {
            return await _httpClient.PostAsync(this.AuthServicesPath + path, data);
        }

        private string generateState()
        {
            // Seconds since 1970 measured from local time, with its fractional part, so two calls
            // rarely give the same state.
            return "scheduling-manager-" + DateTime.Now.Subtract(new DateTime(1970, 1, 1, 0, 0, 0)).TotalSeconds.ToString();
        }

        private async Task<string> generateAuthURLAsync()
        {
            string state = generateState();
            string clientId = await ClientIdAsync();
            string redirectUrl = await RedirectUriAsync();
            // Parameters are joined without URL-encoding, so the client id and redirect URI from
            // oauth/info go into the query exactly as the service returned them.
            var authorizeParams = new[] { "response_type=code", "state=" + state, "client_id=" + clientId, "redirect_uri=" + redirectUrl, "scope=read" };
            return "provider/authorize?" + string.Join("&", authorizeParams);
        }

        public string HostName
        {
            get
            {
                // A missing AppSettings key yields null, which stays empty, so the lookup is
                // repeated on every access until a value exists. The two properties below follow
                // the same rule.
                if (String.IsNullOrEmpty(_hostName))
                {
                    _hostName = ConfigurationManager.AppSettings["vaosRestHost"];
                }
                return _hostName;

            }
        }

        public string AuthServicesPath
        {
            get
            {
                if (String.IsNullOrEmpty(_authServicesPath))
                {
                    _authServicesPath = ConfigurationManager.AppSettings["vaosAuthResourcePath"];
                }
                return _authServicesPath;
            }
        }

        public string ClientResourcePath
        {
            get
            {
                if (String.IsNullOrEmpty(_clientResourcePath))
                {
                    _clientResourcePath = ConfigurationManager.AppSettings["vaosSchedulingResourcePath"];
                }
                return _clientResourcePath;
            }
        }

        public string AuthInfoPath
        {
            get { return "oauth/info"; }
        }

        public string AuthTokenPath
        {
            get { return "oauth/token"; }
        }

        public async Task<string> ClientIdAsync()
        {
            // One oauth/info reply fills both the client id and the redirect URI, so after either
            // method has run the other returns its cached field without a request. If the parse
            // gives null, the dynamic member access throws.
            if (string.IsNullOrEmpty(_clientId))
            {
                HttpResponseMessage response = await _httpClient.GetAsync(ClientResourcePath + AuthInfoPath);
                dynamic clientInfo = await ParseJsonResponseAsync(response);
                _clientId = clientInfo.clientId;
                _redirectUri = clientInfo.redirectUri;
            }
            return _clientId;

        }


        public async Task<string> RedirectUriAsync()
        {
            if (string.IsNullOrEmpty(_redirectUri))
            {
                HttpResponseMessage response = await _httpClient.GetAsync(ClientResourcePath + AuthInfoPath);
                dynamic clientInfo = await ParseJsonResponseAsync(response);
                _clientId = clientInfo.clientId;
                _redirectUri = clientInfo.redirectUri;
            }
            return _redirectUri;
        }

        public async Task<bool> AuthenticateAsync(string accessCode, string verifyCode, string facilityCode)
        {
            // LoginAsync must come first because the authorize and token calls rely on the session
            // cookie it puts in the default headers.
            bool loginPassed = await LoginAsync(accessCode, verifyCode, facilityCode);
            if (loginPassed)
            {
                string code = await MakeAuthAttemptAsync();
                // A token call that gets one of the null-returning statuses leaves _token null
                // while this method still returns true.
                _token = await GetTokenAsync(code);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Trades the authorization code for the access token at the scheduling path's
        /// oauth/token, within the signed-in session.
        /// </summary>
        public async Task<OAuthToken> GetTokenAsync(string code)
        {
            HttpResponseMessage response = await _httpClient.GetAsync(ClientResourcePath + AuthTokenPath + "?code=" + HttpUtility.UrlEncode(code));
            dynamic token = await ParseJsonResponseAsync(response);
            return token == null ? null : new OAuthToken { accessToken = (string)token.accessToken };
        }

        public async Task<bool> LoginAsync(string accessCode, string verifyCode, string facilityCode)
        {
            FormUrlEncodedContent content = null;
            // The form is built inside the innermost callback from the values passed to it; if
            // either callback is not run, content stays null and the post goes out with no body.
            accessCode.DecryptSecureString(ac =>
            {
                verifyCode.DecryptSecureString(vc =>
                {
                    content = new FormUrlEncodedContent(new[]
                    {
                            new KeyValuePair<string, string>("j_username", ac),
                            new KeyValuePair<string, string>("j_password", vc),
                            new KeyValuePair<string, string>("facilityCode", facilityCode)
                        });
                });
            });
            HttpResponseMessage pwSubmitAttempt = await doAuthServicePostAsync("provider/security_check", content);
            var headers = pwSubmitAttempt.Headers;
            // A refused sign-on answers without the session cookie.
            IEnumerable<string> setCookies;
            // The check runs before the Set-Cookie header is read again below, so the First call
            // there always finds a matching entry.
            if (!headers.TryGetValues("Set-Cookie", out setCookies) || !setCookies.Any(x => x.StartsWith(RestClient.SESSION_ID_COOKIE_NAME)))
                return false;
            var locationHeaderEnumerator = pwSubmitAttempt.Headers.GetValues("Location").GetEnumerator();
            locationHeaderEnumerator.MoveNext();
            var location = locationHeaderEnumerator.Current;
            string cookieString = pwSubmitAttempt.Headers.GetValues("Set-Cookie").First(x => x.StartsWith(RestClient.SESSION_ID_COOKIE_NAME));
            if (!string.IsNullOrEmpty(cookieString))
            {
                // The value is the text after the first '=' of the first ';' part. For
                // "JSESSIONID=abc123; Path=/; HttpOnly" that is "JSESSIONID=abc123" and then
                // "abc123".
                _sessionID = cookieString.Split(new char[] { ';' })[0].Split(new char[] { '=' })[1];
                // The handler has UseCookies off, so the session only reaches later requests
                // through this default Cookie header; a new login replaces the old one.
                _httpClient.DefaultRequestHeaders.Remove("Cookie");
                _httpClient.DefaultRequestHeaders.Add("Cookie", "JSESSIONID=" + _sessionID);
            }
            return true;
        }

        public async Task<string> MakeAuthAttemptAsync()
        {
            string authUrl = await generateAuthURLAsync();
            // With AllowAutoRedirect off, the authorize reply comes back as the redirect itself,
            // so the code is read from its Location header. A reply without Location makes
            // GetValues throw.
            HttpResponseMessage loginAttempt = await doAuthServiceGetAsync(authUrl);
            var headers = loginAttempt.Headers;
            var authorizedLocationEnumerator = loginAttempt.Headers.GetValues("Location").GetEnumerator();
            authorizedLocationEnumerator.MoveNext();
            string locationWithCode = authorizedLocationEnumerator.Current;
            // new Uri needs an absolute location here; a relative Location throws
            // UriFormatException.
            var authorizedLocation = new Uri(locationWithCode);
            var queryString = authorizedLocation.Query;
            // ParseQueryString accepts the leading '?', so a query of "?code=abc&state=s" yields
            // "abc". When no code parameter is present, Get returns null.
            var queryDictionary = HttpUtility.ParseQueryString(queryString);
            var code = queryDictionary.Get("code");
            return code;
        }


        public async Task<object> ParseJsonResponseAsync(HttpResponseMessage response)
        {
            if ((response == null) || (response.Content == null)) return null;
            // Only the listed statuses map to null. Others, such as 401 or a 302 redirect, fall to
            // the default and are parsed, and a body that is not JSON throws JsonReaderException,
            // one of the ServiceExceptions types.
            switch (response.StatusCode)
            {
                case System.Net.HttpStatusCode.NoContent:
                case System.Net.HttpStatusCode.BadRequest:
                case System.Net.HttpStatusCode.Forbidden:
                case System.Net.HttpStatusCode.NotFound:
                case System.Net.HttpStatusCode.InternalServerError:
                case System.Net.HttpStatusCode.BadGateway:
                    return null;
                default:
                    var httpResult = await response.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<dynamic>(httpResult);
            }
        }

        public async Task<object> GetAsync(string endpoint, string queryParams = "", bool secured = false)
        {
            if (secured)
            {
                // Without secured, whatever Authorization header an earlier call left on the
                // shared default headers is still sent. With secured, _token must already be set
                // by AuthenticateAsync.
                _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _token.accessToken);
            }
            if (!string.IsNullOrEmpty(queryParams))
            {
                // For example, endpoint "x" with queryParams "a=1&b=2" requests ClientResourcePath
                // + "x?a=1&b=2"; an empty queryParams adds nothing.
                queryParams = "?" + queryParams;
            }
            var response = await _httpClient.GetAsync(ClientResourcePath + endpoint + queryParams);
            return await this.ParseJsonResponseAsync(response);
        }

        public Task<object> GetAsyncMocked(string endpoint, string queryParams = "", bool secured = false)
        {
            HttpResponseMessage resp = null;
            // Only paths ending in "/messages" get a canned reply. Any other endpoint leaves resp
            // null, and ParseJsonResponseAsync then returns null without a request.
            if (endpoint.EndsWith("/messages"))
            {
                // The endpoint is split on '/' by index: index 2 is taken as the assigning
                // authority, 3 as the patient id, 6 as the system id and 8 as the request id. A
                // path with fewer than 9 segments throws IndexOutOfRangeException.
                var sections = endpoint.Split('/');
                var assigningAuthority = sections[2];
                var patientId = sections[3];
                var systemId = sections[6];
                var requestId = sections[8];

                //content
                var data = @"{
    'size': 1,
    'link': [
        {
            'rel': 'self',
            'href': 'http://scheduling-service.example/SchedulingManagerService/v2/m4/p0/rest/appointment-service/patient/#assiningAuthority#/#patientId#/appointment-requests/system/#systemId#/id/#requestId#/messages',
            'object-type': 'AtomLink'
        }
    ],
    'object-type': 'SMAppointmentRequestMessages',
    'appointmentRequestMessage': [
        {
            'link': [
                {
                    'rel': 'self',
                    'href': 'http://scheduling-service.example/SchedulingManagerService/v2/m4/p0/rest/appointment-service/patient/#assiningAuthority#/#patientId#/appointment-requests/system/#systemId#/id/#requestId#/messages',
                    'object-type': 'AtomLink'
                }
            ],
            'object-type': 'SMAppointmentRequestMessage',
            'dataIdentifier': {
                'uniqueId': '#requestId#',
                'systemId': '#systemId#'
            },
            'patientIdentifier': {
                'uniqueId': '#patientId#',
                'assigningAuthority': '#assigningAuthority#'
            },
            'messageText': 'BAZINGA! YOU HAVE BEEN TOTALLY MOCKED!',
            'messageDateTime': '#now#',
            'AppointmentRequestId': '#requestId#',
            'senderId': 'veteran1',
            'messageType': 'veteran'
        }, 
    ]
}";

                // Each token in the template is replaced wherever it appears. Both spellings of
                // the authority placeholder are replaced, and #now# becomes the local time in
                // MM/dd/yyyy HH:mm:ss form.
                data = data.Replace("#requestId#", requestId);
                data = data.Replace("#patientId#", patientId);
                data = data.Replace("#systemId#", systemId);
                data = data.Replace("#assiningAuthority#", assigningAuthority);
                data = data.Replace("#assigningAuthority#", assigningAuthority);
                data = data.Replace("#now#", DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss"));

                resp = new HttpResponseMessage(System.Net.HttpStatusCode.OK)
                {
                    Content = new StringContent(data)
                };
            }

            // The StringContent has an OK status, so ParseJsonResponseAsync takes its default
            // branch and deserializes the filled template.
            return this.ParseJsonResponseAsync(resp);
        }

        public async Task<object> PostAsync(string endpoint, dynamic postData)
        {
            // The bearer header is set on the shared default headers, so it stays in place for
            // later requests from any instance.
            _httpClient.DefaultRequestHeaders.Authorization =
                new AuthenticationHeaderValue("Bearer", _token.accessToken);

            StringContent content = null;
            if (postData != null)
            {
                // postData is passed to the StringContent constructor as the body text, so it must
                // be a JSON string at run time and not an object to be serialized.
                content = new StringContent(postData, Encoding.UTF8, "application/json");
            }
            var response = await _httpClient.PostAsync(ClientResourcePath + endpoint, content);
            return await this.ParseJsonResponseAsync(response);
        }

        public async Task DeleteAsync(string endpoint)
        {
            _httpClient.DefaultRequestHeaders.Authorization =
                new AuthenticationHeaderValue("Bearer", _token.accessToken);

            // The reply is not passed to ParseJsonResponseAsync, so callers get no result and no
            // null for error statuses.
            var response = await _httpClient.DeleteAsync(ClientResourcePath + endpoint);
        }

        public async Task<object> PutAsync(string endpoint, dynamic putData)
        {
            _httpClient.DefaultRequestHeaders.Authorization =
                new AuthenticationHeaderValue("Bearer", _token.accessToken);
            // Unlike PostAsync, there is no null check, so putData is always wrapped as a JSON
            // body.
            StringContent content = new StringContent(putData, Encoding.UTF8, "application/json");
            return await this.ParseJsonResponseAsync(
                await _httpClient.PutAsync(ClientResourcePath + endpoint, content));
        }

        public static void LogJsonResponse(string methodName, string json, string endPoint)
        {
            using (var stringWriter = new StringWriter())
            {
                using (var xmlTextWriter = XmlWriter.Create(stringWriter))
                {
                    // methodName becomes the root element name, because JSON with several
                    // top-level properties cannot be turned into XML without a single root.
                    XmlDocument doc = JsonConvert.DeserializeXmlNode(json, methodName);
                    doc.WriteTo(xmlTextWriter);
                    xmlTextWriter.Flush();
                    var builder = stringWriter.GetStringBuilder();
                    // The three inserts at index 0 run in reverse, so the text reads "End Point:
                    // e", a newline, two blank-line newlines, then the XML.
                    builder.Insert(0, "\n");
                    builder.Insert(0, "\n");
                    builder.Insert(0, "End Point: " + endPoint + "\n");

                    TraceLog.LogInfo("VAOS SERVICES CALL", methodName, builder.ToString());
                }
            }
        }

        public static void LogJsonResponse(string methodName, dynamic obj, string endPoint)
        {
            // A string is logged as is, and any other object is first serialized with Json.NET, so
            // both overloads end in the string version above.
            string json = obj as string ?? JsonConvert.SerializeObject(obj);
            RestClient.LogJsonResponse(methodName, json, endPoint);
        }
    }
}
