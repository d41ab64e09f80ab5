using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Events;
using ClinSchd.Infrastructure.Models;
using ClinSchd.Modules.DataAccess.Services;
using ClinSchd.Modules.VAR.Models;
using ClinSchd.Modules.VAR.Rest;
using ClinSchd.Modules.VAR.Services;
using ClinSchd.Modules.VAR.VAR;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Newtonsoft.Json.Linq;
using TELDANO_VAR_Service;
using Unity;
using Xunit;

namespace ClinSchd.Tests.VAR
{
    /// <summary>
    /// The veteran requests module's client and services (RestClient, VaosRestApiClient,
    /// VARWebServiceAPIService, VARService) against the web services stand-in; the facility code
    /// comes from the RPC server stand-in.
    /// </summary>
    [Collection("Back end")]
    public class VarTests : IClassFixture<VaosStandIn>
    {
        /// <summary>
        /// The facility code: the RPC reply in the constructor, the site in the list URL and
        /// facilityCode in every request all use it.
        /// </summary>
        private const string Site = "500";
        /// <summary>
        /// Replies for request R1 are staged under this path; it matches the patientIdentifier
        /// (EDIPI 1234567890) and dataIdentifier (var, R1) that Request writes.
        /// </summary>
        private const string RequestPath = VaosStandIn.Scheduling + "appointment-service/patient/EDIPI/1234567890/appointment-requests/system/var/id/R1";

        private readonly BackEnd _backEnd;
        private readonly VaosStandIn _vaos;
        /// <summary>
        /// A real aggregator, so tests can subscribe and capture what the services publish.
        /// </summary>
        private readonly EventAggregator _eventAggregator = new EventAggregator();
        private readonly VARWebServiceAPIService _api;

        public VarTests(BackEnd backEnd, VaosStandIn vaos)
        {
            _backEnd = backEnd;
            _vaos = vaos;
            // Staged again for each test because the shared BackEnd may still hold another test's
            // reply for this RPC, such as the user name from the sign-on test.
            _backEnd.Reply("XWB GET VARIABLE VALUE", Site);
            // Keys is static; the message test expects this value as the sender id.
            Keys.LoggedInUserIen = BackEnd.Duz;
            _api = new VARWebServiceAPIService(new VaosRestApiClient(new RestClient()), _eventAggregator, new TELDANO_Information());
        }

        private static string Request(string id, string status, string lastName)
        {
            // Only id, status and last name vary; the fixed fields, such as option 1 on 01/05/2027
            // AM and birth date 03/04/1950, are what the mapping test reads back.
            return "{'object-type':'AppointmentRequest','dataIdentifier':{'uniqueId':'" + id + "','systemId':'var'}," +
                   "'patientIdentifier':{'uniqueId':'1234567890','assigningAuthority':'EDIPI'},'createdDate':'12/01/2026 08:00:00'," +
                   "'optionDate1':'01/05/2027','optionTime1':'AM','status':'" + status + "','appointmentType':'Primary Care'," +
                   "'facility':{'facilityCode':'" + Site + "','name':'MAIN CLINIC'}," +
                   "'patient':{'firstName':'ANN','lastName':'" + lastName + "','dateOfBirth':'03/04/1950'}}";
        }

        private void SignOnReplies(string token)
        {
            // Stages the four sign-on steps in order. The token is woven into each value, so a
            // test can see which sign-on produced what a later call sends. Example: "T-7" gives
            // cookie JSESSIONID=S-T-7, code C-T-7 and access token T-7.
            _vaos.Reply("POST", VaosStandIn.Auth + "provider/security_check", 302, "",
                "Location: http://127.0.0.1/signed-on", "Set-Cookie: JSESSIONID=S-" + token + "; Path=/");
            _vaos.Reply("GET", VaosStandIn.Scheduling + "oauth/info", 200, "{'clientId':'scheduling','redirectUri':'http://127.0.0.1/callback'}");
            _vaos.Reply("GET", VaosStandIn.Auth + "provider/authorize", 302, "", "Location: http://127.0.0.1/callback?code=C-" + token);
            _vaos.Reply("GET", VaosStandIn.Scheduling + "oauth/token", 200, "{'accessToken':'" + token + "'}");
        }

        private void SignOn()
        {
            SignOnReplies("T-1");
            Assert.True(_api.Login("AC", "VC").GetAwaiter().GetResult());
        }

        private void ListReply(params string[] requests)
        {
            // The size matches the item count; with no arguments the body is
            // {'size':0,'appointmentRequest':[]}.
            _vaos.Reply("GET", VaosStandIn.Scheduling + "appointment-service/site/" + Site + "/appointment-requests", 200,
                "{'size':" + requests.Length + ",'appointmentRequest':[" + string.Join(",", requests) + "]}");
        }

        private static string Header(JsonElement request, string name)
        {
            // Reads a logged header by name; a header that was not sent makes GetProperty throw.
            return request.GetProperty("Headers").GetProperty(name).GetString();
        }

        [Fact]
        public void SignOnSendsTheCodesAndFacilityAndUsesTheTokenOnDataCalls()
        {
            SignOnReplies("T-7");
            Assert.True(_api.Login("AC", "VC").GetAwaiter().GetResult());

            // The form body must carry both codes plus the facility code taken from the
            // constructor's RPC reply.
            Assert.Equal("j_username=AC&j_password=VC&facilityCode=" + Site,
                _vaos.Web.LastRequest("provider/security_check").GetProperty("Body").GetString());
            var authorize = _vaos.Web.LastRequest("provider/authorize").GetProperty("Url").GetString();
            Assert.Contains("client_id=scheduling", authorize);
            Assert.Contains("redirect_uri=http://127.0.0.1/callback", authorize);
            Assert.Contains("code=C-T-7", _vaos.Web.LastRequest("oauth/token").GetProperty("Url").GetString());

            // An empty list is enough here; this call is only made to check its headers.
            ListReply();
            _api.GetAppointmentRequestList();
            var listCall = _vaos.Web.LastRequest("appointment-requests");
            Assert.Equal("Bearer T-7", Header(listCall, "Authorization"));
            Assert.Equal("JSESSIONID=S-T-7", Header(listCall, "Cookie"));
        }

        [Fact]
        public void RefusedSignOnReturnsFalseWithAMessage()
        {
            // Only the first step is staged: a 401 there must make Login return false and leave
            // exactly one message under "Login".
            _vaos.Reply("POST", VaosStandIn.Auth + "provider/security_check", 401, "");

            Assert.False(_api.Login("AC", "WRONG").GetAwaiter().GetResult());
            Assert.Single(_api.MessagesPop("Login"));
        }

        [Fact]
        public void RequestListOfTheSiteIsMappedForTheList()
        {
            SignOn();
            ListReply(Request("R1", "Submitted", "SMITH"), Request("R2", "Submitted", "JONES"));

            var list = _api.GetAppointmentRequestList();

            Assert.Equal(new[] { "R1", "R2" }, list.Select(item => item.APPOINTMENT_REQUEST_ID));
            Assert.Equal("SMITH", list[0].LAST_NAME);
            Assert.Equal("01/05/2027", list[0].OPTION_DATE_1);
            // '03/04/1950' is read as month then day, so 4 March 1950.
            Assert.Equal(new System.DateTime(1950, 3, 4), list[0].DOB);
            var model = new AppointmentRequestItemPresentationModel(_eventAggregator, _api) { Model = list[0] };
            Assert.Equal("SMITH,ANN", model.PatientName);
            // The expected value starts with 20270105, which is option 1's date 01/05/2027
            // reordered as year, month, day.
            Assert.Equal("202701050", model.Option_1_DateTimeSortable);
        }

        [Fact]
        public void OneRequestIsLockedAndReadWithItsMessages()
        {
            SignOn();
            ListReply(Request("R1", "Submitted", "SMITH"));
            // The lock reply names user 520, ONE CLERK. The detail reply gets the same user as
            // beingProcessedBy, inserted just before 'status'.
            _vaos.Reply("POST", RequestPath + "/lock", 200, "{'appointmentRequestId':'R1','userId':520,'firstName':'ONE','lastName':'CLERK'}");
            _vaos.Reply("GET", RequestPath, 200, Request("R1", "Submitted", "SMITH").Replace("'status'", "'beingProcessedBy':{'userId':520,'firstName':'ONE','lastName':'CLERK'},'status'"));
            _vaos.Reply("GET", RequestPath + "/messages", 200,
                "{'size':2,'appointmentRequestMessage':[{'messageText':'First','AppointmentRequestId':'R1','senderId':'veteran1','messageType':'veteran'}," +
                "{'messageText':'Any time works','messageDateTime':'12/02/2026 09:00:00','AppointmentRequestId':'R1','senderId':'veteran1','messageType':'veteran'}]}");

            // The presentation model is built with this container, which holds the same aggregator
            // and API instance the test uses.
            var container = new UnityContainer();
            container.RegisterInstance<IEventAggregator>(_eventAggregator);
            container.RegisterInstance<IVARWebServiceAPIService>(_api);
            var model = _api.GetAppointmentRequestItemPresentationModel("Details", "R1", container).GetAwaiter().GetResult();

            // LastRequest matches on part of the URL: "/id/R1/lock" finds the lock call, while
            // "/id/R1?" finds the detail GET only because it carries a query string, here with
            // siteCode.
            Assert.Equal("POST", _vaos.Web.LastRequest("/id/R1/lock").GetProperty("Method").GetString());
            Assert.Contains("siteCode=" + Site, _vaos.Web.LastRequest("/id/R1?").GetProperty("Url").GetString());
            Assert.True(model.IsLocked);
            // Expected as last name, a comma, then first name.
            Assert.Equal("CLERK,ONE", model.LockedByUser);
            Assert.Equal("R1", model.Request.APPOINTMENT_REQUEST_ID);

            // The first message has no messageDateTime and must still be read, in order.
            var messages = _api.GetAppointmentRequestMessages("R1").GetAwaiter().GetResult();
            Assert.Equal(new[] { "First", "Any time works" }, messages.Select(m => m.MESSAGE_TEXT));
        }

        [Fact]
        public void SendingAMessagePostsItToTheRequest()
        {
            SignOn();
            ListReply(Request("R1", "Submitted", "SMITH"));
            _vaos.Reply("POST", RequestPath + "/messages", 200, "{}");

            _api.SendAppointmentRequestMessage(new APPOINTMENT_REQUEST_LIST_ITEM { APPOINTMENT_REQUEST_ID = "R1" },
                new APPOINTMENT_REQUEST_MESSAGE { MESSAGE_TEXT = "Please call us" }).GetAwaiter().GetResult();

            var body = JObject.Parse(_vaos.Web.LastRequest("/id/R1/messages").GetProperty("Body").GetString());
            Assert.Equal("Please call us", (string)body["messageText"]);
            Assert.Equal("R1", (string)body["AppointmentRequestId"]);
            // The sender is the DUZ the constructor put in Keys.
            Assert.Equal(BackEnd.Duz, (string)body["senderId"]);
        }

        [Fact]
        public void UnlockReleasesTheRequestsLock()
        {
            SignOn();
            ListReply(Request("R1", "Submitted", "SMITH"));
            _vaos.Reply("DELETE", RequestPath + "/lock", 200, "");

            // Nothing is returned to check, so the logged DELETE is the only evidence.
            new VARService(_eventAggregator, _api).UnlockVAOSRequest("R1");

            Assert.Equal("DELETE", _vaos.Web.LastRequest("/id/R1/lock").GetProperty("Method").GetString());
        }

        [Fact]
        public void MarkingBookedPutsTheRequestBackBookedWithItsDetailCode()
        {
            SignOn();
            ListReply(Request("R1", "Submitted", "SMITH"));
            _vaos.Reply("GET", RequestPath, 200, Request("R1", "Submitted", "SMITH"));
            _vaos.Reply("PUT", RequestPath, 200, Request("R1", "Booked", "SMITH"));
            // The unmapped request is fetched first, since BookAppointmentAsync takes it as input.
            var vaosRequest = _api.GetNonMappedAppointmentRequestAsync("Book", "R1").GetAwaiter().GetResult();

            Assert.True(_api.BookAppointmentAsync(vaosRequest, "01/05/2027 10:00:00", new NameValue("DR ONE", "DETCODE1")).GetAwaiter().GetResult());

            // "/id/R1" also matches the earlier GET, but the PUT is the last call made, so it is
            // the one found.
            var body = JObject.Parse(_vaos.Web.LastRequest("/id/R1").GetProperty("Body").GetString());
            Assert.Equal("Booked", (string)body["status"]);
            Assert.Equal("01/05/2027 10:00:00", (string)body["bookedApptDateTime"]);
            // The code passed as the NameValue's second argument must appear as the first detail
            // code.
            Assert.Equal("DETCODE1", (string)body["appointmentRequestDetailCode"][0]["detailCode"]["code"]);
        }

        [Fact]
        public void BookingTheServiceRefusesReportsFalse()
        {
            SignOn();
            ListReply(Request("R1", "Submitted", "SMITH"));
            _vaos.Reply("GET", RequestPath, 200, Request("R1", "Submitted", "SMITH"));
            // The PUT is refused with 400: booking must return false and leave one message under
            // "BookAppointmentAsync".
            _vaos.Reply("PUT", RequestPath, 400, "");
            var vaosRequest = _api.GetNonMappedAppointmentRequestAsync("Book", "R1").GetAwaiter().GetResult();

            Assert.False(_api.BookAppointmentAsync(vaosRequest, "01/05/2027 10:00:00", new NameValue("DR ONE", "DETCODE1")).GetAwaiter().GetResult());
            Assert.Single(_api.MessagesPop("BookAppointmentAsync"));
        }

        [Fact]
        public void DispositionPutsTheRequestBackNotBookedWithTheCode()
        {
            SignOn();
            ListReply(Request("R1", "Submitted", "SMITH"));
            _vaos.Reply("GET", RequestPath, 200, Request("R1", "Submitted", "SMITH"));
            _vaos.Reply("PUT", RequestPath, 200, Request("R1", "Not Booked", "SMITH"));

            // Both the GET and the PUT of R1 are staged, so the disposition can read the request
            // and write it back.
            Assert.True(new VARService(_eventAggregator, _api).DispositionRequest("R1", Keys.VaosDetCode.UnableToReachVeteran).GetAwaiter().GetResult());

            var put = _vaos.Web.LastRequest("/id/R1");
            Assert.Equal("PUT", put.GetProperty("Method").GetString());
            var body = JObject.Parse(put.GetProperty("Body").GetString());
            Assert.Equal(Keys.VaosAppointmentRequestStatus.NotBooked, (string)body["status"]);
            Assert.Equal(Keys.VaosDetCode.UnableToReachVeteran, (string)body["appointmentRequestDetailCode"][0]["detailCode"]["code"]);
        }

        [Fact]
        public void DetailCodesComeFromTheSoapService()
        {
            // SoapReply wraps this in the SOAP envelope and a GetDetailCodeListResponse element.
            _vaos.SoapReply("GetDetailCodeList",
                "<GetDetailCodeListResult><DETAIL_CODES><DETAIL_CODE><DETAIL_CODE_ID>DETCODE1</DETAIL_CODE_ID><DESCRIPTION>Booked on option 1</DESCRIPTION></DETAIL_CODE>" +
                "<DETAIL_CODE><DETAIL_CODE_ID>DETCODE3</DETAIL_CODE_ID><DESCRIPTION>Not booked</DESCRIPTION></DETAIL_CODE></DETAIL_CODES></GetDetailCodeListResult>");

            var codes = _api.GetDetailCodeList();

            Assert.Equal(new[] { "DETCODE1", "DETCODE3" }, codes.Select(code => code.DETAIL_CODE_ID));
            Assert.Equal("Not booked", codes[1].DESCRIPTION);
        }

        [Fact]
        public void HeartBeatPublishesTheServiceStatus()
        {
            var statuses = new List<VAR_StatusEnum>();
            // PublisherThread delivers events synchronously before the asserts run, and
            // keepSubscriberReferenceAlive true keeps the list's Add delegate from being held only
            // weakly.
            _eventAggregator.GetEvent<VAR_ServiceStatusEvent>().Subscribe(statuses.Add, ThreadOption.PublisherThread, true);

            _vaos.SoapReply("GetWebServiceTime", "<GetWebServiceTimeResult>2026-12-14T15:00:00</GetWebServiceTimeResult>");
            _api.HeartBeat_Elapsed(this, null);
            // Restaging without headers also deletes the first reply's Content-Type file, and this
            // 500 reply stays in the shared fixture for later tests.
            _vaos.Reply("GetWebServiceTime", VaosStandIn.Soap, 500, "");
            _api.HeartBeat_Elapsed(this, null);

            // Each heartbeat publishes one status, UP then DOWN, and only the failure leaves a
            // heartbeat message.
            Assert.Equal(new[] { VAR_StatusEnum.UP, VAR_StatusEnum.DOWN }, statuses);
            Assert.False(_api.ServiceIsAvailable);
            Assert.Single(_api.HeartBeat_Messages());
        }

        [Fact]
        public void SelectedVeteranRequestIsFoundByItsIdAndGoesBackToTheRibbonWithItsPatient()
        {
            // Two veteran requests are staged; R1 is the second one (request 902, patient 72), so
            // the lookup by VAOS id must skip R2.
            _backEnd.Reply("SDEC GET REQ BY TYPE VET JSON", "{\"ApptReq\":[{\"ApptReqIEN\":\"901\",\"RequestTypeI\":\"A\",\"PatientIEN\":\"71\",\"VAOSRequestID\":\"R2\"}," +
                "{\"ApptReqIEN\":\"902\",\"RequestTypeI\":\"A\",\"PatientIEN\":\"72\",\"VAOSRequestID\":\"R1\"}]}");
            _backEnd.Reply("SDEC GETREGA", BackEnd.Table("T00030IEN^T00030NAME"));
            _backEnd.Reply("DG SENSITIVE RECORD ACCESS", "0");
            SignOn();
            ListReply(Request("R1", "Submitted", "SMITH"));
            _vaos.Reply("GET", RequestPath, 200, Request("R1", "Submitted", "SMITH"));
            var patients = new List<VAR_PatientLookupEventPayload>();
            var requests = new List<VAR_RequestLookupEventPayload>();
            _eventAggregator.GetEvent<VAR_PatientLookupEvent>().Subscribe(patients.Add, ThreadOption.PublisherThread, true);
            _eventAggregator.GetEvent<VAR_RequestLookupEvent>().Subscribe(requests.Add, ThreadOption.PublisherThread, true);
            var found = new DataAccessService().LoadAllVeteranAppointmentRequests().FirstOrDefault(request => request.VAOSRequestID == "R1");
            // R9 is in neither the RPC list nor the staged replies; its lookup is expected to
            // publish an event with no request.
            var gone = new AppointmentRequest(null) { Patient = found.Patient, VAOSRequestID = "R9" };

            var service = new VARService(_eventAggregator, _api);
            service.NewVeteranRequestSelected(found);
            service.RequestLookup(gone);

            Assert.Equal("902", found.ApptRequestIen);
            Assert.Equal("72", patients.Single().Patient.IEN);
            Assert.Same(found, patients.Single().AppointmentRequest);
            // Both lookups publish with the same sender, but only the patient event for the found
            // request is published once.
            Assert.Equal(new[] { "VAOS_REQUEST_RETURN", "VAOS_REQUEST_RETURN" }, requests.Select(r => r.Sender));
            Assert.Same(found, requests[0].AppointmentRequest);
            Assert.Null(requests[1].AppointmentRequest);
        }
    }
}
