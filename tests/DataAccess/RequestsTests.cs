/*
 * Tests DataAccessService request calls. Each test registers a canned reply per RPC name on the
 * shared BackEnd fixture, calls the service, and compares BackEnd.LastCall with the expected
 * caret-joined RPC line as well as checking what the call returns. Child builds one MRTC child
 * request, 126 under parent 123 for patient 7 with two appointments 14 days apart, used by the
 * orphan-linking and save tests. Several update RPCs answer with the two-column Set table: a row
 * holding an IEN and empty text counts as success, while text in the second column comes back to
 * the caller as the message. A -1 reply is returned as text by ARClose but thrown as RPCException
 * by GetApptRequestByRequestIEN.
 */
using System;
using System.Collections.Generic;
using ClinSchd.Infrastructure.Factories;
using ClinSchd.Infrastructure.Models;
using ClinSchd.Modules.DataAccess.Services;
using ClinSchd.Modules.DataAccess.Services.Mapper;
using Xunit;

namespace ClinSchd.Tests.DataAccess
{
    /// <summary>
    /// The data access service's request calls (requests, locks, MRTC series, contact attempts,
    /// conflicts) against the server stand-in.
    /// </summary>
    [Collection("Back end")]
    public class RequestsTests
    {
        private const string Set = "T00030ERRORID^T00250ERRORTEXT";
        private readonly BackEnd _backEnd;
        private readonly DataAccessService _service = new DataAccessService();

        public RequestsTests(BackEnd backEnd)
        {
            _backEnd = backEnd;
        }

        /// <summary>
        /// These values reappear in the expected ARSET line: request 126 and patient 7 at its
        /// start, and YES, 14, 2 and parent 123 at indices 14 to 17.
        /// </summary>
        private AppointmentRequest Child()
        {
            return new AppointmentRequest(_service)
            {
                AppointmentRequestType = "APPT", ApptRequestIen = "126", MRTCParentRequestIEN = "123",
                Patient = new Patient(_service) { IEN = "7" }, MultipleAppointmentsRequired = true,
                NumberOfAppointmentsRequired = 2, AppointmentIntervalInDays = 14
            };
        }

        [Fact]
        public void RequestsReadByIenCarryTheirRecord()
        {
            // MRTCLINKS holds pipe-separated entries, each an appointment IEN, a tilde and a
            // request IEN. "~125" has no appointment yet.
            _backEnd.Reply("SDEC ARGET", BackEnd.Table(
                "T00010REQUESTTYPE^T00010ARIEN^T00010PATIENTIEN^T00030PATIENTNAME^T00030CLINICNAME^T00010DESIREDDATE^T00010REQUESTEDBY^T00030PROVIDERNAME^T00003MRTC^T00050MRTCLINKS",
                "APPT^123^7^PATIENT,ONE^CARDIOLOGY^3/4/2025^PROVIDER^DOCTOR,A^YES^501~124|~125"));

            var request = _service.GetApptRequestByRequestIEN("123");

            // The IEN goes first, followed by fixed trailing parameters.
            Assert.Equal("SDEC ARGET^123^1^^^", _backEnd.LastCall);
            Assert.True(request.IsAppt && request.IsMRTCParent);
            // The file identifier is a type letter, a semicolon and the IEN: A;123 here, R;88 for
            // the PtCSch read below and E;45 for the EWL lock test.
            Assert.Equal("A;123", request.FileIdentifier);
            Assert.Equal("PATIENT,ONE", request.Patient.Name);
            Assert.Equal(new DateTime(2025, 3, 4), request.DesiredApptDate);
            // A REQUESTEDBY value of PROVIDER maps to "1".
            Assert.Equal("1", request.RequestedBy.Value);
            Assert.Equal("DOCTOR,A", request.RequestedByProviderMerge);
            Assert.Equal("CARDIOLOGY", request.ClinicServiceSpecialtyMerge);
            Assert.Equal(new[] { "124", "125" }, request.MRTCAppointmentRequestIENs);
            // Appointment IENs line up with the request IENs, with an empty string where a linked
            // request has no appointment.
            Assert.Equal(new[] { "501", "" }, request.MRTCAppointmentIENs);

            // The PtCSch read-back RequestManagement turns into a table row for the wait list.
            _backEnd.Reply("SDEC RECGET", BackEnd.Table("T00010REQUESTTYPE^T00010PTCSCHIEN^T00010PTCSCHDATE", "PtCSch^88^5/6/2025"));
            // DataTableMapper turns the mapped request into a one-row table, with PtCSchRequestIen
            // as an integer and PtCSchDate as a DateTime.
            var row = DataTableMapper.CreateDataTable(_service.GetPtCSchApptRequest("88")).Rows[0];

            Assert.Equal("SDEC RECGET^88", _backEnd.LastCall);
            Assert.Equal(88, row["PtCSchRequestIen"]);
            Assert.Equal("R;88", row["FileIdentifier"]);
            Assert.Equal(new DateTime(2025, 5, 6), row["PtCSchDate"]);
        }

        [Fact]
        public void LockAndUnlockReturnWhatTheServerSays()
        {
            var request = new AppointmentRequest(_service) { AppointmentRequestType = "EWL", RequestManagmentIen = "45" };
            string lockId = null, message = null, userName = null;

            _backEnd.Reply("SDECLK LOCK", "1");
            // A reply of "1" returns true and sets lockId to the identifier that was sent.
            Assert.True(_service.LockAppointmentRequest(request, ref lockId, ref message));
            Assert.Equal("SDECLK LOCK^E;45", _backEnd.LastCall);
            Assert.Equal("E;45", lockId);

            _backEnd.Reply("SDECLK LOCK", "0^In use by CLERK,TWO^Request Locked");
            Assert.False(_service.LockAppointmentRequest(request, ref lockId, ref message));
            // On a "0^" reply, the message is everything after the first caret, including its
            // inner caret.
            Assert.Equal("In use by CLERK,TWO^Request Locked", message);

            _backEnd.Reply("SDECLK UNLOCK", "0^CLERK,TWO");
            // The third argument goes out as "1". A "0^" reply returns false and puts the holding
            // user's name in userName.
            Assert.False(_service.UnlockAppointmentRequest(lockId, ref userName, true));
            Assert.Equal("SDECLK UNLOCK^E;45^1", _backEnd.LastCall);
            Assert.Equal("CLERK,TWO", userName);
        }

        [Fact]
        public void CloseAndReopenReturnTheServersMessage()
        {
            _backEnd.Reply("SDEC ARCLOSE", BackEnd.Table(Set, "124^"));
            // ERRORTEXT is empty, so the returned message is empty.
            Assert.Equal("", _service.ARClose("124", "REMOVED/NO LONGER NECESSARY"));
            Assert.Equal("SDEC ARCLOSE^124^REMOVED/NO LONGER NECESSARY", _backEnd.LastCall);

            _backEnd.Reply("SDEC WLOPEN", BackEnd.Table(Set, "0^Entry is already open"));
            Assert.Equal("Entry is already open",
                _service.ReopenWaitListRecordAfterCancelAppointment("E", "45", "900", "PATIENT,ONE", "7", "3/4/2025", false));
            // Only 45, 900, 7 and the date are sent. The "E", the patient name and the false flag
            // do not appear in the line.
            Assert.Equal("SDEC WLOPEN^45^900^7^3/4/2025", _backEnd.LastCall);
        }

        [Fact]
        public void OrphanedMrtcChildIsLinkedToItsParent()
        {
            _backEnd.Reply("SDEC ARGET", BackEnd.Table("T00010REQUESTTYPE^T00010ARIEN^T00003MRTC^T00050MRTCLINKS", "APPT^123^YES^501~124|~125"));
            _backEnd.Reply("SDECAR ARMULT", BackEnd.Table(Set, "123^"));

            Assert.True(_service.FindAndFixOrphanedMRTCChild(Child(), "502"));
            // The parent's existing links are sent back unchanged with 502~126 appended, pairing
            // the child's new appointment 502 with child request 126.
            Assert.Equal("SDECAR ARMULT^123^501~124|~125|502~126", _backEnd.LastCall);
        }

        [Fact]
        public void MrtcChildIsSavedWithItsSeriesAndTheSeriesIsRead()
        {
            _backEnd.Reply("SDEC ARSET", BackEnd.Table(Set, "126^"));
            Assert.Equal("", _service.SetMRTCChildRequest(Child(), "126"));
            var sent = _backEnd.LastCall.Split('^');
            // C# ranges: [..3] takes indices 0 to 2, and [14..18] takes indices 14 to 17.
            Assert.Equal(new[] { "SDEC ARSET", "126", "7" }, sent[..3]);
            Assert.Equal(new[] { "YES", "14", "2", "123" }, sent[14..18]);

            _backEnd.Reply("SDEC ARMRTGET", BackEnd.Table("T00010DESIREDDATE", "3/4/2025", "3/18/2025"));
            var dates = new List<string>();
            // Returns the row count and appends each DESIREDDATE to the supplied list.
            Assert.Equal(2, _service.GetMRTCChildPreferredDates("123", dates));
            Assert.Equal(new[] { "3/4/2025", "3/18/2025" }, dates);

            _backEnd.Reply("SDECAR ARMRTC", BackEnd.Table("T00005BOOKED", "1"));
            // The BOOKED column value is returned as a number.
            Assert.Equal(1, _service.GetMRTCParentBookedAppointmentsCount("123"));
            Assert.Equal("SDECAR ARMRTC^123", _backEnd.LastCall);
        }

        [Fact]
        public void ConflictCheckLeavesTheAppointmentItselfOut()
        {
            _backEnd.Reply("SDEC APBLKOV", BackEnd.Table(
                "T00010APPOINTMENTID^T00030RESOURCENAME^T00030PATIENTNAME^T00020STARTTIME^T00020ENDTIME",
                "900^CARDIOLOGY^PATIENT,ONE^3/4/2025@9:00^3/4/2025@9:30"));

            bool prompted;
            // The only overlapping appointment has ID 900, the same ID passed last, so it is left
            // out. The result is no conflict and no prompt.
            Assert.False(_service.CheckConflictAppointment("Save Appointment", "CARDIOLOGY", "7", "PATIENT,ONE",
                new DateTime(2025, 3, 4, 9, 0, 0), new DateTime(2025, 3, 4, 9, 30, 0), out prompted, "900"));
            Assert.False(prompted);
            // The line carries the patient IEN, start and end as M/d/yyyy@H:mm, then the resource
            // name.
            Assert.Equal("SDEC APBLKOV^7^3/4/2025@9:00^3/4/2025@9:30^CARDIOLOGY", _backEnd.LastCall);
        }

        [Fact]
        public void ContactAttemptsAreReadForThePatientContact()
        {
            // Two semicolon-separated records. The expected 9:30 time matches the last field,
            // 3250301.093, not the seventh.
            _backEnd.Reply("SDEC CONTACT DISPLAY MULTIPLE",
                "1^C^Left message^^2^520^3250301.1000^CLERK,ONE^3250301.093;2^L^Letter sent^^1^520^3250302^CLERK,ONE^3250302");
            // Only the contact file IEN goes into the request. The first record's fifth field, 2,
            // matches MainSequence, and only that attempt is expected to be valid for the current
            // request.
            var contact = new PatientContact { PatientContactFileIen = "77", MainSequence = 2 };

            var attempts = ContactAttemptFactory.CreateContactAttempts(contact,
                _service.GetContactAttempts(PatientContactRequestFactory.CreateReadMulipleRequestParams(contact)));

            Assert.Equal("SDEC CONTACT DISPLAY MULTIPLE^77", _backEnd.LastCall);
            // C maps to Call and L to Letter.
            Assert.Equal(new[] { ContactAttemptType.Call, ContactAttemptType.Letter }, attempts.ConvertAll(a => a.ContactAttemptType));
            Assert.Equal(new DateTime(2025, 3, 1, 9, 30, 0), attempts[0].ContactAttemptDateTime);
            Assert.Equal(new[] { true, false }, attempts.ConvertAll(a => a.ValidForCurrentRequest));
        }

        [Fact]
        public void ErrorReplyIsReturnedOrThrown()
        {
            _backEnd.Reply("SDEC ARCLOSE", "-1^Request is locked by another user");
            // ARClose hands back the error text rather than throwing.
            Assert.Equal("Request is locked by another user", _service.ARClose("124", "DEATH"));

            _backEnd.Reply("SDEC ARGET", "-1^No such request");
            // The same kind of error reply from ARGET throws instead.
            var error = Assert.Throws<RPCException>(() => _service.GetApptRequestByRequestIEN("999"));
            Assert.Contains("No such request", error.Message);
        }
    }
}
