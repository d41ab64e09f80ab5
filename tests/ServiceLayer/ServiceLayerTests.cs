/*
 * Sends each service name and request object through ServiceRequestHandler.ProcessRequest and
 * checks the response status, messages and result object. RPC replies come from the BackEnd
 * fixture and HTTP replies from the WebStandIn class fixture. Run wraps a call in a ServiceRequest
 * with an optional requesting user, and Ok asserts an OK status before casting the result.
 * Failures are checked through Messages: handler errors name the service, and gateway errors join
 * the server's Error list with ';' under a "Service Execution Error" heading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BELBERIA.Domain.Entities.Appointment;
using BELBERIA.Domain.Entities.Appointment.Requests;
using BELBERIA.Domain.Entities.Appointment.Responses;
using BELBERIA.Domain.Entities.AppointmentRequest;
using BELBERIA.Domain.Entities.AppointmentRequest.Requests;
using BELBERIA.Domain.Entities.AppointmentRequest.Responses;
using BELBERIA.Domain.Entities.AssignedUserRole;
using BELBERIA.Domain.Entities.AssignedUserRole.Requests;
using BELBERIA.Domain.Entities.ClinicAppointment.Requests;
using BELBERIA.Domain.Entities.ClinicAppointment.Responses;
using BELBERIA.Domain.Entities.Consult.Requests;
using BELBERIA.Domain.Entities.JWT;
using BELBERIA.Domain.Entities.JWT.Request;
using BELBERIA.Domain.Entities.Medication;
using BELBERIA.Domain.Entities.Medication.Requests;
using BELBERIA.Domain.Entities.Patient;
using BELBERIA.Domain.Entities.Patient.Requests;
using BELBERIA.Domain.Entities.Patient.Responses;
using BELBERIA.Domain.Entities.PrivilegedUser.Requests;
using BELBERIA.Domain.Entities.PrivilegedUser.Responses;
using BELBERIA.Domain.Entities.PtCSchAppointment;
using BELBERIA.Domain.Entities.PtCSchAppointment.Requests;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Entities.SSOiSecureToken;
using BELBERIA.Domain.Entities.SSOiSecureToken.Request;
using BELBERIA.Domain.Entities.UserRole;
using BELBERIA.Domain.Entities.UserRole.Requests;
using BELBERIA.Domain.Entities.Validation;
using BELBERIA.Domain.Entities.VideoVisit;
using BELBERIA.Domain.Entities.VideoVisit.Enums;
using BELBERIA.Domain.Entities.VideoVisit.Requests;
using BELBERIA.Domain.Interfaces;
using BELBERIA.Infrastructure;
using ClinSchd.Infrastructure;
using Xunit;

namespace ClinSchd.Tests.ServiceLayer
{
    /// <summary>
    /// Each service family through the real chain: ServiceRequestHandler, the injector, the
    /// factory, the service and its gateway, to the RPC server and web services stand-ins.
    /// </summary>
    [Collection("Back end")]
    public class ServiceLayerTests : IClassFixture<WebStandIn>
    {
        /// <summary>
        /// One patient ICN used across the video visit tests, both in request paths and inside the
        /// web replies.
        /// </summary>
        private const string Icn = "1012345678V123456";
        private readonly BackEnd _backEnd;
        private readonly WebStandIn _web;

        public ServiceLayerTests(BackEnd backEnd, WebStandIn web)
        {
            _backEnd = backEnd;
            _web = web;
            // Keys.LoggedInUserIen is static, so each test starts with the fixture's user.
            Keys.LoggedInUserIen = BackEnd.Duz;
        }

        private static IServiceResponse Run(string service, object requestData, string user = null)
        {
            // RequestingUsername stays null unless a user is given; the admin services below
            // behave differently with and without it.
            return new ServiceRequestHandler().ProcessRequest(new ServiceRequest(service, requestData) { RequestingUsername = user });
        }

        private static T Ok<T>(IServiceResponse response)
        {
            // The messages go into the assertion text so that a failing call shows why it failed.
            Assert.True(response.Status == ServiceRequestStatus.OK, string.Join("\n", response.Messages));
            return (T)response.ResponseObject;
        }

        [Fact]
        public void HandlerRefusesUnknownServiceAndReportsGatewayErrors()
        {
            var unknown = Run("NoSuchService", null);
            Assert.Equal(ServiceRequestStatus.Error, unknown.Status);
            // An unknown name gives an Error status with a single message that names the service
            // twice.
            Assert.Equal("Domain Service Request Handler Error for NoSuchService ^Error: The NoSuchService service was not found.", unknown.Messages.Single());

            _backEnd.Reply("SDEC RETURN MENTAL HEALTH JSON", "{\"Error\":[\"Specialty 999 unknown\",\"Inactive\"]}");
            var failed = Run("IsServiceSpecialtyMentalHealth", new IsServiceSpecialtyMentalHealthRequestData("999"));
            // The Error array is joined with ';' after the heading and a newline, and a second,
            // empty message follows.
            Assert.Equal(new[] { "IsServiceSpecialtyMentalHealth Service Execution Error:" + Environment.NewLine + "Specialty 999 unknown;Inactive", "" }, failed.Messages);
        }

        [Fact]
        public void AuthorizerRefusesAdminServicesWithoutAUserAndAllowsANamedOne()
        {
            var refused = Run("EditUserRole", new EditUserRoleRequestData(5, "Scheduler"));
            // With no requesting user, the admin service is refused with a permission message.
            Assert.Equal("The logged in user does not have adequate permission to perform this function.", refused.Messages.Single());

            // With a domain-qualified user name the same request succeeds and echoes the id and
            // name.
            var role = Ok<UserRole>(Run("EditUserRole", new EditUserRoleRequestData(5, "Scheduler"), @"EXAMPLEDOMAIN\CLERK1"));
            Assert.Equal(5, role.Id);
            Assert.Equal("Scheduler", role.Name);
            var assigned = Ok<AssignedUserRole>(Run("FindAssignedUserRole", new FindAssignedUserRoleRequestData(@"EXAMPLEDOMAIN\CLERK1", 3), @"EXAMPLEDOMAIN\CLERK1"));
            Assert.Equal(3, assigned.UserRoleId);
        }

        [Fact]
        public void PatientsAreSearchedAndTheLastOneRecalled()
        {
            _backEnd.Reply("SDEC GET PATIENT DEMOG", BackEnd.Table("T00030NAME^T00010DOB^T00009SSN^T00030ELIGIBILITY^T00001GENDER^T00010DFN^T00030LASTSUB",
                "DOE,JANE^01/01/1970^123456789^SC^F^7^", "DOE,JOHN^02/02/1960^987654321^NSC^M^8^DOE,JOHN"));
            // Arguments are the search text, rows per page and start key; the text goes out
            // upper-cased.
            var found = Ok<VistaPatientSelectionResponse>(Run("SearchVistaPatients", new SearchVistaPatientsRequestData("doe", 2, "")));
            Assert.Equal(new[] { "7", "8" }, found.VistaPatientSelections.Select(p => p.Ien));
            // AutomationIndex is the row's zero-based position, 1 for the second row.
            Assert.Equal(("DOE,JOHN", "M", 1), (found.VistaPatientSelections[1].Name, found.VistaPatientSelections[1].Gender, found.VistaPatientSelections[1].AutomationIndex));
            // The last row's LASTSUB is not empty, so more records remain and AllRecordsDisplayed
            // is false.
            Assert.False(found.AllRecordsDisplayed);
            Assert.Equal("SDEC GET PATIENT DEMOG^DOE^2^", _backEnd.LastCall);

            _backEnd.Reply("ORWPT TOP", "7^DOE,JANE");
            // ORWPT TOP replies with the last patient as IEN^name.
            var last = Ok<VistaPatientKeys>(Run("RecallVistaPatient", new RecallVistaPatientRequestData()));
            Assert.Equal(("7", "DOE,JANE"), (last.Ien, last.Name));

            _backEnd.Reply("SDES GET INSURANCE VERIFY REQ", "{\"NeedInsuranceVerification\":{\"YesNo\":\"YES\"}}");
            // The YesNo value is returned as text, not turned into a bool.
            Assert.Equal("YES", Ok<GetInsuranceValidationResponse>(Run("GetInsuranceValidation", new GetInsuranceValidationRequestData("7"))).IsValidated);
        }

        [Fact]
        public void PtCSchRecallsAreCountedAndRootErrorsKept()
        {
            _backEnd.Reply("SDEC GET RECALL BY IEN JSON", "{\"Recall\":[{},{}]}");
            var single = Ok<JsonParseResults<VistaPtCSchAppointmentInfo>>(Run("GetSinglePtCSchAppointmentByIEN", new GetPtCSchAppointmentsRequest("31")));
            // A single lookup that gets two records sets InvalidReturnCount and adds one parsing
            // error saying the first is used.
            Assert.True(single.InvalidReturnCount);
            Assert.Equal("More than one appointment request was returned.\nOnly the first record will be used.", single.ParsingErrors.Single());

            _backEnd.Reply("SDEC GET RECALLRMV BY DFN JSON", "{\"Error\":[\"Patient 7 unknown\"],\"Recall\":[]}");
            var removed = Ok<JsonParseResults<VistaPtCSchAppointmentInfo>>(Run("GetRemovedPtCSchAppointmentByDFN", new GetPtCSchAppointmentsRequest("7")));
            // An Error array at the root sets RootError and becomes the parsing error. The empty
            // Recall list here does not count as an invalid count.
            Assert.True(removed.RootError);
            Assert.False(removed.InvalidReturnCount);
            Assert.Equal("Patient 7 unknown", removed.ParsingErrors.Single());
        }

        [Fact]
        public void AppointmentServices()
        {
            _backEnd.Reply("SDEC EDIT PAT PRE-REGISTRATION", "1,Demographics verified");
            var verified = Ok<VerifyDemographicsResponse>(Run("VerifyDemographics", new VerifyDemographicsRequestData("7")));
            // The reply is a code and a message separated by a comma.
            Assert.Equal(new[] { "1", "Demographics verified" }, new[] { verified.Code, verified.Message });

            _backEnd.Reply("SDEC CONTACT DISPLAY SINGLE", "55^7^44^3240115^A^2");
            // Arguments are the request type and request IEN. The reply's caret fields fill the
            // contact in the order checked below.
            var contact = Ok<PatientContactAttemptsResponse>(Run("GetPatientContactAttempts", new GetPatientContactAttemptsRequest("A", "90"))).PatientContact;
            Assert.Equal(new[] { "55", "7", "44", "A" }, new[] { contact.PatientContactFileIen, contact.PatientIen, contact.ClinicIen, contact.RequestType });
            Assert.Equal((new DateTime(2024, 1, 15), 2), (contact.CidPreferredDate, contact.MainSequence));

            _backEnd.Reply("SDEC RETURN MENTAL HEALTH JSON", "{\"Flag\":\"1\"}");
            // A Flag of "1" reads as true.
            Assert.True(Ok<bool>(Run("IsServiceSpecialtyMentalHealth", new IsServiceSpecialtyMentalHealthRequestData("502"))));

            _backEnd.Reply("SDES PRINT PATIENT APPTS", "{\"APPTLIST\":[{\"AppointDateTime\":\"JAN 15, 2030@09:30\",\"Clinic\":\"VIDEO CLINIC\",\"TimeZone\":\"MST\"}]}");
            var print = Ok<JsonParseResults<PatientFriendlyAppointment>>(Run("GetPatientFriendlyPrint", new PatientFriendlyPrintRequestData { PatientIen = "7" }));
            // Each APPTLIST entry becomes one parsed object.
            Assert.Equal("VIDEO CLINIC", print.ParsedObjects.Single().Clinic);
        }

        [Fact]
        public void RemoteVisitsAreFetchedAndDemographicsOnlyFromListedHosts()
        {
            // GetRemoteVisits reads the user's profile first, which is why a profile error below
            // fails the whole call.
            _backEnd.Reply("SDES GET USER PROFILE BY DUZ", "{\"User\":{\"Division\":[{\"IEN\":\"600\",\"Name\":\"MAIN\"}]}}");
            _web.Reply("GET", "remotevisits/500/7", 200, "{\"isVideoVisitReady\":true}");
            Assert.True(Ok<GetRemoteVisitsResponse>(Run("GetRemoteVisits", new GetRemoteVisitsRequestData("500", "7", "abc.def"))).IsVideoVisitReady);
            var sent = _web.LastRequest("remotevisits/");
            // The site and patient IEN go into the path and numberOfDays=180 into the query; the
            // token is sent as a Bearer header.
            Assert.Equal("/remotevisits/500/7?numberOfDays=180", sent.GetProperty("Url").GetString());
            Assert.Equal("Bearer abc.def", sent.GetProperty("Headers").GetProperty("Authorization").GetString());

            // 127.0.0.1 is not on the demographics white-list: nothing is sent, nothing is read.
            Assert.Null(Ok<GetDemographicsResponse>(Run("GetDemographics", new GetDemographicsRequestData("500", "7", "abc.def"))));
            // LastRequest yields an Undefined element when no request matched the path.
            Assert.Equal(System.Text.Json.JsonValueKind.Undefined, _web.LastRequest("demographics/").ValueKind);

            // A profile error reaches the caller instead of an empty exception message.
            _backEnd.Reply("SDES GET USER PROFILE BY DUZ", "{\"Error\":[\"User 520 has no profile\"]}");
            var failed = Run("GetRemoteVisits", new GetRemoteVisitsRequestData("500", "7", "abc"));
            // The first message carries the heading, a newline and the profile's error text.
            Assert.Equal("GetRemoteVisits Service Execution Error:" + Environment.NewLine + "User 520 has no profile", failed.Messages[0]);
        }

        [Fact]
        public void VideoVisitAppointmentIdsAreSavedReadAndDeleted()
        {
            var when = new DateTime(2030, 1, 15, 9, 30, 0);
            _backEnd.Reply("SDEC VVS SAVE ID", "1");
            Assert.Equal("1", Ok<string>(Run("SaveVideoVisitAppointmentId", new SaveVideoVisitAppointmentIdRequestData("7", "44", when) { VideoVisitAppointmentId = "abc-1" })));
            // The date is written in the server's MON DD, YYYY@HH:MM form, and the video visit id
            // goes out upper-cased.
            Assert.Equal("SDEC VVS SAVE ID^7^44^JAN 15, 2030@09:30^ABC-1", _backEnd.LastCall);

            // A GUID may hold "-1" and is still an id.
            _backEnd.Reply("SDEC VVS GET ID", "0e984725-1c51-4e3d-9b2a-8f1d2c3b4a5e");
            // The id comes back exactly as the server sent it, lower case included.
            Assert.Equal("0e984725-1c51-4e3d-9b2a-8f1d2c3b4a5e", Ok<string>(Run("GetVideoVisitAppointmentId", new GetVideoVisitAppointmentIdRequestData("7", "12", when))));

            _backEnd.Reply("SDEC VVS DELETE ID", "-1^No video visit id stored");
            var deleted = Run("DeleteVideoVisitAppointmentId", new DeleteVideoVisitAppointmentIdRequestData("7", "12", when));
            // A reply starting with -1^ is an error, and the whole reply follows the heading.
            Assert.Equal("DeleteVideoVisitAppointmentId Service Execution Error:" + Environment.NewLine + "-1^No video visit id stored", deleted.Messages[0]);
        }

        [Fact]
        public void JsonWebTokenIsExchangedForTheSamlMessage()
        {
            _web.Reply("POST", "jwt/token", 200, "eyJhbGciOi.payload.sig");
            // The reply body is returned unchanged as the token string.
            Assert.Equal("eyJhbGciOi.payload.sig", Ok<JsonWebToken>(Run("GetJsonWebToken", new GetJsonWebTokenRequestData("<saml:Assertion/>"))).JsonWebTokenString);
            var sent = _web.LastRequest("jwt/token");
            // The SAML text is sent in the body as base64 of its UTF-8 bytes, along with a fixed
            // Referer header.
            Assert.Equal(Convert.ToBase64String(Encoding.UTF8.GetBytes("<saml:Assertion/>")), sent.GetProperty("Body").GetString());
            Assert.Equal("https://scheduling.example/", sent.GetProperty("Headers").GetProperty("Referer").GetString());
        }

        [Fact]
        public void SsoiTokenIsAskedOfTheTokenService()
        {
            Keys.AuthenticationCert = "00AB";
            _web.Reply("POST", "sts", 200, "<saml:Assertion>SECID</saml:Assertion>");
            Assert.Equal("<saml:Assertion>SECID</saml:Assertion>", Ok<SSOiSecureToken>(Run("GetSSOiSecureToken", new GetSSOiSecureTokenRequestData())).SSOiSecureTokenSoapMessage);
            // The SOAP body sent to sts contains a RequestSecurityToken element, and the reply is
            // returned whole as the SOAP message.
            Assert.Contains("RequestSecurityToken", _web.LastRequest("sts").GetProperty("Body").GetString());
        }

        /// <summary>
        /// Builds a new VistaVideoVisitInfo on each call, with patient, provider and system parts
        /// and an appointment time.
        /// </summary>
        private static VistaVideoVisitInfo MakeInfo()
        {
            return new VistaVideoVisitInfo
            {
                Patient = new VideoVisitPatient { Icn = Icn, FirstName = "JANE", LastName = "DOE", Email = "jane@example.com", CellPhone = "555-0100", TimeZone = "ARIZONA", PreferredContact = "Both" },
                Provider = new VideoVisitProvider { Ien = "901", Name = "SMITH,ANNA", Email = "anna@example.com", CellPhone = "555-0101", SecondaryEmail = "a2@example.com", TimeZone = "EASTERN", PreferredContact = "Phone" },
                SystemInfo = new VideoVisitSystemInfo { FacilitySiteCode = "500", FacilityName = "MAIN", Timezone = "ARGENTINA", ClinicIen = "44", ClinicName = "VIDEO CLINIC" },
                VistaVideoVisitAppointmentInfo = new VistaVideoVisitAppointmentInfo("2030-01-15T09:30:00Z", "30")
            };
        }

        /// <summary>
        /// The appointment JSON the web replies return. Its time zone ids and the provider's
        /// assigning authority are also what the create request is expected to send.
        /// </summary>
        private const string Appointment = "{\"id\":\"abc-1\",\"dateTime\":\"2030-01-15T09:30:00Z\"," +
            "\"patients\":{\"patient\":[{\"id\":{\"uniqueId\":\"" + Icn + "\"},\"name\":{\"firstName\":\"JANE\",\"lastName\":\"DOE\"},\"contactInformation\":{\"mobile\":\"555-0100\",\"preferredEmail\":\"jane@example.com\",\"timeZone\":\"America/Phoenix\"}}]}," +
            "\"providers\":{\"provider\":[{\"id\":{\"uniqueId\":\"901\",\"assigningAuthority\":\"DFN-500\"},\"name\":{\"firstName\":\"ANNA\",\"lastName\":\"SMITH\"},\"contactInformation\":{\"mobile\":\"555-0101\",\"timeZone\":\"America/Argentina/Buenos_Aires\"}}]}}";

        [Fact]
        public void VideoVisitsAreCreatedEditedCancelledAndNotified()
        {
            _web.Reply("POST", "vvs/patients/ICN/" + Icn + "/appointments", 200, Appointment);
            // The ICN goes in the POST path, and the reply is read back into a VideoVisit.
            var created = Ok<VideoVisit>(Run("CreateVideoVisit", new CreateVideoVisitRequestData(MakeInfo(), null, null, "jwt")));
            // ProviderName is formatted as LAST, FIRST with a space after the comma.
            Assert.Equal(("abc-1", "SMITH, ANNA", "500"), (created.Id, created.ProviderName, created.FacilitySiteCode));
            // The patient's ARIZONA is sent as America/Phoenix. The provider's zone read back is
            // ARGENTINA, matching the Buenos_Aires zone in the reply rather than the provider's
            // EASTERN.
            Assert.Equal((TimeZoneEnums.ARIZONA, TimeZoneEnums.ARGENTINA), (created.PatientTimeZone.Value, created.ProviderTimeZone.Value));
            Assert.Equal((ProviderPreferredContactMethodEnum.Phone, PatientPreferredContactMethodEnum.Both), (created.ProviderPreferredContact, created.PatientPreferredContact));
            var body = _web.LastRequest("/appointments").GetProperty("Body").GetString();
            Assert.Contains("\"timeZone\":\"America/Phoenix\"", body);
            Assert.Contains("\"timeZone\":\"America/Argentina/Buenos_Aires\"", body);
            // The assigning authority is DFN- followed by the facility site code.
            Assert.Contains("\"assigningAuthority\":\"DFN-500\"", body);

            _web.Reply("PUT", "vvs/appointments/abc-1", 200, Appointment);
            // The id is given upper-case while the PUT path uses it lower-case.
            Assert.Equal("abc-1", Ok<VideoVisit>(Run("EditVideoVisit", new EditVideoVisitRequestData("ABC-1", MakeInfo(), null, null, "jwt"))).Id);

            _web.Reply("POST", "vvs/patients/ICN/" + Icn + "/appointments/abc-1/cancel", 200, "{\"id\":\"abc-1\"}");
            Assert.Equal("abc-1", Ok<string>(Run("CancelVideoVisit", new CancelVideoVisitRequestData(Icn, "ABC-1", "jwt", false))));
            // Passing false as the last argument sends the PatientCancelled code.
            Assert.Contains("\"code\":\"PatientCancelled\"", _web.LastRequest("/cancel").GetProperty("Body").GetString());

            _web.Reply("POST", "vvs/appointments/abc-1/notifications", 200, "true");
            Assert.True(Ok<bool>(Run("ResendVideoVisitNotification", new ResendVideoVisitNotificationRequestData("ABC-1", Icn, "jane@example.com", null, TimeZoneEnums.HAWAII_ALEUTIAN, "901", "anna@example.com", null, null, "jwt"))));
            var contacts = _web.LastRequest("/notifications").GetProperty("Body").GetString();
            // Both zone ids are expected in the notifications body, with HAWAII_ALEUTIAN giving
            // Pacific/Honolulu.
            Assert.Contains("\"timeZone\":\"Pacific/Honolulu\"", contacts);
            Assert.Contains("\"timeZone\":\"America/Anchorage\"", contacts);

            _web.Reply("GET", "gfe/devices", 200, "{\"data\":[{\"attributes\":{\"deviceName\":\"Tablet Telehealth 10in\"}}]}");
            // A non-empty device list reads as true.
            Assert.True(Ok<bool>(Run("GetMobileGfeByPatientIcn", new GetMobileGfeByPatientIcnRequestData(Icn, "jwt"))));

            // A 403 reply is reported as the VVS_PIV_ERROR message rather than the reply body.
            _web.Reply("POST", "vvs/patients/ICN/" + Icn + "/appointments", 403, "{\"message\":\"forbidden\"}");
            Assert.Equal(BELBERIA.ServiceFactory.VideoVisitsServices.Services.CreateVideoVisit.VVS_PIV_ERROR,
                Run("CreateVideoVisit", new CreateVideoVisitRequestData(MakeInfo(), null, null, "jwt")).Messages[0]);
        }

        [Fact]
        public void AppointmentRequestsAreValidatedAndMissionActEligibilityRead()
        {
            _backEnd.Reply("SDEC GET APPT REQ BY IEN JSON", "{\"ApptReq\":[{\"ApptReqIEN\":\"77\"},{\"ApptReqIEN\":\"\"}]}");
            var requests = Ok<JsonParseResults<VistaAppointmentRequest>>(Run("GetAppointmentRequestByApptIen", new GetAppointmentRequestByApptIenRequestData("77")));
            // The entry with an empty ApptReqIEN is dropped with one parsing error, and
            // InvalidReturnCount stays false.
            Assert.Equal("77", requests.ParsedObjects.Single().ApptReqIen);
            Assert.False(requests.InvalidReturnCount);
            Assert.Single(requests.ParsingErrors);

            _backEnd.Reply("SDES GET MISSION ACT ELIG FEDT", "{\"MissionEligibility\":{\"Code\":1,\"Message\":\"Eligible\"},\"MissionActAvailability\":[{\"ClinicID\":44,\"AvailableSlots\":3}]}");
            var data = new DetermineMissionActEligibilityRequestData { EnteredDate = "2030-01-01", Pid = "2030-01-10", AppointmentDate = "2030-01-15", ClinicIen = "44" };
            // The service name comes from the ServiceRequestCommand enum rather than a literal
            // string.
            var eligibility = Ok<DetermineMissionActEligibilityResponse>(Run(ServiceRequestCommand.DetermineMissionActEligibility.ToString(), data));
            Assert.Equal((1, "Eligible", 3), (eligibility.MissionActEligibility.Code, eligibility.MissionActEligibility.Message, eligibility.MissionActAvailabilities.Single().AvailableSlots));
            // Fields go out as entered date, PID, appointment date and clinic, followed by a
            // trailing empty field.
            Assert.Equal("SDES GET MISSION ACT ELIG FEDT^2030-01-01^2030-01-10^2030-01-15^44^", _backEnd.LastCall);
        }

        [Fact]
        public void MedicationsAreReadOnePerLine()
        {
            // The reply is split on newlines and the blank line skipped. Each line is
            // caret-separated, with the name in the third field.
            _backEnd.Reply("ORQQPS LIST", "1;O^O^AMOXICILLIN 500MG CAP^3300301^PO^TID^2\n\n2;I^I^HEPARIN INJ^^IV");
            var data = new GetPatientMedicationRequestData { PatientDFN = "7", BeginDateTime = new DateTime(2030, 1, 1), EndDateTime = new DateTime(2030, 2, 1) };
            var medications = Ok<IEnumerable<VistaMedication>>(Run("GetPatientMedicationList", data)).ToList();
            Assert.Equal(new[] { "AMOXICILLIN 500MG CAP", "HEPARIN INJ" }, medications.Select(m => m.Name));
            // A missing refill field reads as an empty string.
            Assert.Equal(("2", "IV", ""), (medications[0].RefillsRemaining, medications[1].Route, medications[1].RefillsRemaining));
        }

        [Fact]
        public void PrivilegedUsersAreSortedAndChangesReported()
        {
            _backEnd.Reply("SDES READ PRIV USERS", "{\"PrivilegedUser\":[{\"Name\":\"ZED,ANN\"},{\"Name\":\"ADAMS,BOB\"}]}");
            var users = Ok<List<VistaGetPrivilegedUsersResponse>>(Run("GetPrivilegedUsers", new VistaGetPrivilegedUsersRequestData("44")));
            // Users come back sorted by name, not in reply order.
            Assert.Equal(new[] { "ADAMS,BOB", "ZED,ANN" }, users.Select(u => u.Name));

            _backEnd.Reply("SDES ADD PRIV USER", "{\"SuccessMessage\":\"User 901 added\"}");
            // The SuccessMessage text is returned as the result.
            Assert.Equal("User 901 added", Ok<string>(Run("AddPrivilegedUser", new VistaAddPrivilegedUserRequestData("44", "901"))));
            _backEnd.Reply("SDES DELETE PRIV USERS", "{\"Error\":[\"Clinic 45 unknown\",\"No users\"]}");
            // The errors are joined with ';' at the end of the first message.
            Assert.EndsWith("Clinic 45 unknown;No users", Run("DeletePrivilegedUsers", new VistaDeletePrivilegedUsersRequestData("45")).Messages[0]);
        }

        [Fact]
        public void VideoVisitInfoAndProviders()
        {
            _backEnd.Reply("SDEC GETVVSMAKEINFO JSON", "{\"VVSMakeInfo\":{\"Patient\":{\"Icn\":\"" + Icn + "\"},\"SystemInfo\":{\"StationID\":\"500\",\"TimeZone\":\"Arizona\",\"TimeZoneException\":\"1\"}}}");
            var info = Ok<VistaVideoVisitInfo>(Run("GetVistaVideoVisitInfo", new GetVistaVideoVisitInfoRequestData("7", "44", "JAN 15, 2030@09:30")));
            // A TimeZone of Arizona with TimeZoneException 1 is read as MOUNTAIN, and StationID
            // becomes FacilitySiteCode.
            Assert.Equal((Icn, "500", "MOUNTAIN"), (info.Patient.Icn, info.SystemInfo.FacilitySiteCode, info.SystemInfo.Timezone));

            _backEnd.Reply("SDEC SEARCH VVS PROVIDERS JSON", "{\"Provider\":[{\"IEN\":\"901\",\"Name\":\"SMITH,ANNA\"},{\"IEN\":\"902\",\"Name\":\"SMITH,BEN\"}]}");
            Assert.Equal(new[] { "901", "902" }, Ok<List<VideoVisitProvider>>(Run("SearchVistaVideoVisitProviders", new SearchVistaVideoVisitProvidersRequestData("SMITH"))).Select(p => p.Ien));

            _backEnd.Reply("SDEC SPACEBAR VVS PRO", "{\"Provider\":[{\"IEN\":\"902\",\"Name\":\"SMITH,BEN\"}]}");
            // The single provider in the reply list is returned as one object.
            Assert.Equal("SMITH,BEN", Ok<VideoVisitProvider>(Run("GetLastSearchedVideoVisitProvider", new GetLastSearchedVideoVisitProviderRequestData())).Name);

            _backEnd.Reply("SDEC SPACEBAR", "1");
            Ok<string>(Run("StoreLastSelectedProvider", new StoreLastSelectedProviderRequestData("902", "PRINENOR(200,")));
            // The call sends the key text before the provider IEN, the reverse of the order given
            // to the request.
            Assert.Equal("SDEC SPACEBAR^PRINENOR(200,^902", _backEnd.LastCall);
        }

        [Fact]
        public void ConsultRequestsAreCounted()
        {
            _backEnd.Reply("SDEC GET PATIENT CONSULTS JSON", "{\"Consult\":[{\"ConsultIEN\":\"300\"},{\"ConsultIEN\":\"301\"}]}");
            var all = Ok<JsonParseResults<VistaConsultRequest>>(Run("GetAllConsultAppointmentRequestsByPatientIen", new GetConsultAppointmentRequestData("7")));
            Assert.Equal(new[] { "300", "301" }, all.ParsedObjects.Select(c => c.ConsultIEN));

            _backEnd.Reply("SDEC GET PATIENT CONSULT JSON", "{\"Consult\":[]}");
            var single = Ok<JsonParseResults<VistaConsultRequest>>(Run("GetSingleConsultAppointmentReqByAppointmentReqIen", new GetConsultAppointmentRequestData("399")));
            // An empty Consult list for a single lookup sets InvalidReturnCount and gives a
            // not-found message.
            Assert.True(single.InvalidReturnCount);
            Assert.Equal("The consult request could not be found", single.ParsingErrors.Single());
        }
    }
}
