using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Entities.VideoVisit;
using BELBERIA.Presentation.VideoVisit.ViewModels;
using ClinSchd.Infrastructure;
using ClinSchd.Tests.ServiceLayer;
using Xunit;

namespace ClinSchd.Tests.VideoVisitWindows
{
    /// <summary>
    /// The video visit window's view-model rules without a window: the form's values read from the
    /// back end, the create and edit requests built from them and the contact check,
    /// through the service factories to the RPC server and web services stand-ins.
    /// </summary>
    [Collection("Back end")]
    public class VideoVisitWindowTests : IClassFixture<WebStandIn>
    {
        private const string Icn = "1012345678V123456";
        private const string Saml = "<saml:Assertion>SECID</saml:Assertion>";
        private readonly BackEnd _backEnd;
        private readonly WebStandIn _web;

        public VideoVisitWindowTests(BackEnd backEnd, WebStandIn web)
        {
            _backEnd = backEnd;
            _web = web;
            // The view model's service calls read these static keys, so they are set before any
            // form is built.
            Keys.LoggedInUserIen = BackEnd.Duz;
            Keys.AuthenticationCert = "00AB";

            // An Arizona clinic that keeps standard time; the patient has no zone of its own.
            _backEnd.Reply("SDEC GETVVSMAKEINFO JSON", MakeInfo("\"TimeZone\":\"Arizona\","));
            _backEnd.Reply("SDEC GET ICN", Icn);
            _web.Reply("POST", "sts", 200, Saml);
            _web.Reply("POST", "jwt/token", 200, "eyJhbGciOi.payload.sig");
            _web.Reply("GET", "gfe/devices", 200, "{\"data\":[]}");
        }

        /// <summary>The appointment's video visit information; the clinic's zone field, if any, leads its exception flag.</summary>
        private static string MakeInfo(string clinicZoneField)
        {
            // The JSON nests Appointment, Patient and SystemInfo under VVSMakeInfo. Passing ""
            // drops the TimeZone field but keeps TimeZoneException "1".
            return "{\"VVSMakeInfo\":{\"Appointment\":{\"ApptDtTm\":\"2030-01-15T09:30:00-07:00\"}," +
                "\"Patient\":{\"Icn\":\"" + Icn + "\",\"FirstName\":\"JANE\",\"LastName\":\"DOE\",\"PreferredContact\":\"Email\"}," +
                "\"SystemInfo\":{\"StationID\":\"500\",\"FacilityName\":\"MAIN\"," + clinicZoneField + "\"TimeZoneException\":\"1\"}}}";
        }

        /// <summary>
        /// A stored visit as the web service returns it, with one invitee whose email is given. The
        /// patient zone is America/Phoenix and the provider zone America/Los_Angeles, so reading it
        /// back fills the form's ARIZONA and PACIFIC selections.
        /// </summary>
        private static string Appointment(string guestEmail)
        {
            return "{\"id\":\"abc-1\",\"dateTime\":\"2030-01-15T16:30:00Z\"," +
                "\"patients\":{\"patient\":[{\"id\":{\"uniqueId\":\"" + Icn + "\"},\"name\":{\"firstName\":\"JANE\",\"lastName\":\"DOE\"}," +
                "\"contactInformation\":{\"preferredEmail\":\"jane@example.com\",\"timeZone\":\"America/Phoenix\"}," +
                "\"invities\":[{\"name\":{\"firstName\":\"JOHN\",\"lastName\":\"DOE\"},\"email\":\"" + guestEmail + "\"}]}]}," +
                "\"providers\":{\"provider\":[{\"id\":{\"uniqueId\":\"901\",\"assigningAuthority\":\"DFN-500\"},\"name\":{\"firstName\":\"ANNA\",\"lastName\":\"SMITH\"}," +
                "\"contactInformation\":{\"preferredEmail\":\"anna@example.com\",\"timeZone\":\"America/Los_Angeles\"}}]}}";
        }

        private int TokenRequests()
        {
            string log = Path.Combine(_web.DataFolder, "requests.log");
            // Counts log lines whose Url, the path with its query, is exactly "/sts". The log
            // grows across the class's tests, so callers compare a count taken before and after.
            // There is no log yet before the first request, which gives 0.
            return File.Exists(log) ? File.ReadAllLines(log).Count(line => JsonDocument.Parse(line).RootElement.GetProperty("Url").GetString() == "/sts") : 0;
        }

        /// <summary>The new visit's form as the user fills it in: email, provider, provider zone and a guest.</summary>
        private static MakeVideoVisitAppointmentViewModel NewVisitForm()
        {
            // The arguments are clinic "7", appointment "44", 09:30 on 15 January 2030, "30", not
            // an edit, and no stored id.
            var form = new MakeVideoVisitAppointmentViewModel("7", "44", new DateTime(2030, 1, 15, 9, 30, 0), "30", false, "", clinicName: "VIDEO CLINIC");
            form.VistaVideoVisitInfo.Patient.Email = "jane@example.com";
            form.VistaVideoVisitInfo.Provider.Ien = "901";
            form.VistaVideoVisitInfo.Provider.Name = "SMITH,ANNA";
            form.VistaVideoVisitInfo.Provider.Email = "anna@example.com";
            form.SelectedProviderTimeZone = "PACIFIC";
            form.AssignedGuests.Add(new VideoVisitContact { FirstName = "JOHN", LastName = "DOE", EmailAddress = "john@example.com" });
            return form;
        }

        [Fact]
        public void NewVisitIsCreatedFromTheFormAndItsIdSavedOnTheAppointment()
        {
            var form = NewVisitForm();
            // The clinic's Arizona exception stays in the patient's zone selection, which the save writes back.
            Assert.Equal("ARIZONA", form.SelectedPatientTimeZone);

            _web.Reply("POST", "vvs/patients/ICN/" + Icn + "/appointments", 200, Appointment("john@example.com"));
            var created = form.SendVideoVisit(Saml);
            Assert.True(created.Status == ServiceRequestStatus.OK, string.Join("\n", created.Messages));
            var body = _web.LastRequest("/appointments").GetProperty("Body").GetString();
            // ARIZONA must map to America/Phoenix and not to America/Denver, although the
            // appointment time carries a -07:00 offset.
            Assert.Contains("\"timeZone\":\"America/Phoenix\"", body);
            Assert.Contains("\"timeZone\":\"America/Los_Angeles\"", body);
            Assert.DoesNotContain("America/Denver", body);
            Assert.Contains("\"email\":\"john@example.com\"", body);
            Assert.Contains("\"preferredEmail\":\"jane@example.com\"", body);
            Assert.Contains("\"firstName\":\"ANNA\"", body);
            // The JSON web token, fetched from jwt/token, travels in the X-VAMF-JWT header.
            Assert.Equal("eyJhbGciOi.payload.sig", _web.LastRequest("/appointments").GetProperty("Headers").GetProperty("X-VAMF-JWT").GetString());

            _backEnd.Reply("SDEC VVS SAVE ID", "1");
            var saved = form.SaveVideoVisitAppointmentId((BELBERIA.Domain.Entities.VideoVisit.VideoVisit)created.ResponseObject);
            Assert.Equal(ServiceRequestStatus.OK, saved.Status);
            // The expected call is traced as clinic 7, appointment 44, the date 2030-01-15 09:30
            // written "JAN 15, 2030@09:30", and the visit id "abc-1" upper-cased to "ABC-1".
            Assert.Equal("SDEC VVS SAVE ID^7^44^JAN 15, 2030@09:30^ABC-1", _backEnd.LastCall);
        }

        [Fact]
        public void ClinicWithoutTimeZoneStillBuildsTheFormForItsAlert()
        {
            _backEnd.Reply("SDEC GETVVSMAKEINFO JSON", MakeInfo(""));
            var form = new MakeVideoVisitAppointmentViewModel("7", "44", new DateTime(2030, 1, 15, 9, 30, 0), "30", false, "", clinicName: "VIDEO CLINIC");
            // With no TimeZone field the patient selection stays null. The exception flag alone
            // does not pick ARIZONA.
            Assert.Null(form.SelectedPatientTimeZone);
        }

        [Fact]
        public void RefusedCreateReportsThePivError()
        {
            var form = NewVisitForm();
            _web.Reply("POST", "vvs/patients/ICN/" + Icn + "/appointments", 403, "{\"message\":\"forbidden\"}");
            var refused = form.SendVideoVisit(Saml);
            Assert.Equal(ServiceRequestStatus.Error, refused.Status);
            // A 403 from the create service is reported with the service's own PIV error text, not
            // the reply's message.
            Assert.Equal(BELBERIA.ServiceFactory.VideoVisitsServices.Services.CreateVideoVisit.VVS_PIV_ERROR, refused.Messages[0]);
        }

        [Fact]
        public void StoredVisitIsReadWithOneTokenAndEditedFromTheForm()
        {
            _web.Reply("GET", "vvs/patients/ICN/" + Icn + "/appointments/abc-1", 200, Appointment("john@example.com"));
            int before = TokenRequests();
            // Building the form in edit mode reads the stored visit at once. The reply is filed
            // under the lowercase id, so the stored id "ABC-1" must reach the request path as
            // "abc-1".
            var form = new MakeVideoVisitAppointmentViewModel("7", "44", new DateTime(2030, 1, 15, 9, 30, 0), "30", true, "ABC-1");
            // The stored visit and the device look-up share one secure token (one certificate prompt).
            Assert.Equal(before + 1, TokenRequests());
            Assert.Equal("john@example.com", form.AssignedGuests.Single().EmailAddress);
            Assert.Equal(("ARIZONA", "PACIFIC"), (form.SelectedPatientTimeZone, form.SelectedProviderTimeZone));

            // Clearing the guests and adding a staff member checks that the PUT body comes from
            // the edited form, not from the stored visit.
            form.AssignedGuests.Clear();
            form.AssignedStaffMembers.Add(new VideoVisitContact { FirstName = "AMY", LastName = "NURSE", EmailAddress = "amy@example.com" });
            _web.Reply("PUT", "vvs/appointments/abc-1", 200, Appointment("none@example.com"));
            var edited = form.SendVideoVisit(Saml);
            Assert.True(edited.Status == ServiceRequestStatus.OK, string.Join("\n", edited.Messages));
            var body = _web.LastRequest("vvs/appointments/abc-1").GetProperty("Body").GetString();
            Assert.Contains("\"email\":\"amy@example.com\"", body);
            Assert.DoesNotContain("john@example.com", body);
        }

        [Fact]
        public void ContactWithoutLastNameAndWithABadEmailIsRejected()
        {
            var focused = new List<string>();
            // A first name alone, with an email that has no dot after the @, should yield two
            // bulleted errors. Each error ends with "\n", and only the last-name field is passed
            // to the focus callback.
            var errors = MakeVideoVisitAppointmentViewModel.GetPersonContactErrors(
                new PersonContactViewModel { FirstName = "JOHN", EmailAddress = "john@example" }, focused.Add);
            Assert.Equal("• Last Name\n• Invalid Email Address\n", errors);
            Assert.Equal(new[] { "LastName" }, focused);
        }
    }
}
