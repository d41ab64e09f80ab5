/*
 * Drives the find-appointment module's controller and presentation models against the shared back
 * end. Each test first registers canned replies with _backEnd.Reply, keyed by call text, then acts
 * on a model or publishes an event. It then checks the calls the back end logged to calls.log in
 * its DataFolder, or its LastCall. The Bootstrapper's container supplies the event aggregator and
 * data access service that the tests, the controller and the models share. Taking CallCount before
 * the action and CallsSince afterwards keeps setup calls out of the checks, and ConfirmModel and
 * FindView let dialogs and alerts run without windows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BELBERIA.Presentation.Infrastructure.Resources;
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Events;
using ClinSchd.Infrastructure.Interfaces;
using ClinSchd.Infrastructure.Models;
using ClinSchd.Modules.FindAppt.CancelAppt;
using ClinSchd.Modules.FindAppt.CancelMRTC;
using ClinSchd.Modules.FindAppt.Controllers;
using ClinSchd.Modules.FindAppt.FindAppt;
using ClinSchd.Modules.FindAppt.Services;
using ClinSchd.Shell;
using ClinSchd.Tests.FindAppt.Views;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Unity;
using Xunit;

namespace ClinSchd.Tests.FindAppt
{
    /// <summary>
    /// The find-appointment module with the start's services against the server stand-in; its
    /// windows are left out (plain views, and the confirmation's window hooks overridden).
    /// </summary>
    [Collection("Back end")]
    public class FindApptTests
    {
        /// <summary>
        /// Reply header for the close, set and multi-link calls, and for the cancel's refusal. The
        /// first column of each row holds 1, and the cancel test expects Cancel to return the text
        /// in the second column.
        /// </summary>
        private const string Set = "T00030ERRORID^T00250ERRORTEXT";
        /// <summary>
        /// Column order of an appointment request row, which ReplySeries fills field by field. The
        /// parent's row leaves MRTCPARENTIEN empty and lists its children in MRTCLINKS. Each
        /// child's row has 9100 in MRTCPARENTIEN and leaves MRTCLINKS empty.
        /// </summary>
        private const string RequestHeader = "T00010REQUESTTYPE^T00010ARIEN^T00010PATIENTIEN^T00030PATIENTNAME^T00010DESIREDDATE^T00003MRTC^T00010MRTCPARENTIEN^T00050MRTCLINKS";
        /// <summary>
        /// Disposition handed to the close dialog, which the tests expect appended unchanged to
        /// every SDEC ARCLOSE call.
        /// </summary>
        private const string Clause = "REMOVED/NO LONGER NECESSARY";

        private readonly BackEnd _backEnd;
        /// <summary>
        /// xUnit makes a new test class instance for each test, so every test gets its own
        /// container and the registrations of one test don't reach another.
        /// </summary>
        private readonly Bootstrapper _bootstrapper = new Bootstrapper();

        /// <summary>
        /// The "Back end" collection fixture is shared by every class in that collection, and xUnit
        /// runs those classes one after another, so their replies and logs don't interleave.
        /// </summary>
        public FindApptTests(BackEnd backEnd)
        {
            _backEnd = backEnd;
            // Registers the start's services before any test resolves them.
            _bootstrapper.ConfigureContainer();
        }

        private IEventAggregator EventAggregator => _bootstrapper.Container.Resolve<IEventAggregator>();

        private IDataAccessService DataAccess => _bootstrapper.Container.Resolve<IDataAccessService>();

        /// <summary>Parent 9100 with children 9101 (3/4/2025) and 9102 (3/18/2025, appointment 9501 booked).</summary>
        private void ReplySeries()
        {
            // Replies are keyed with the request IEN, so each of the three ARGET calls gets only
            // its own row.
            _backEnd.Reply("SDEC ARGET^9100", BackEnd.Table(RequestHeader, "APPT^9100^7^PATIENT,ONE^3/4/2025^YES^^~9101|9501~9102"));
            _backEnd.Reply("SDEC ARGET^9101", BackEnd.Table(RequestHeader, "APPT^9101^7^PATIENT,ONE^3/4/2025^YES^9100^"));
            _backEnd.Reply("SDEC ARGET^9102", BackEnd.Table(RequestHeader, "APPT^9102^7^PATIENT,ONE^3/18/2025^YES^9100^"));
            // The series' desired dates. Once child 9101 is closed, the first test expects the
            // parent's date set to 3/18/2025, the date left by child 9102.
            _backEnd.Reply("SDEC ARMRTGET", BackEnd.Table("T00010DESIREDDATE", "3/4/2025", "3/18/2025"));
            // One appointment, 9501, of patient 7, tied to request 9102 and neither no-show nor
            // cancelled. It is the appointment the cancel test expects the close to offer for
            // cancelling.
            _backEnd.Reply("SDEC APPSDGET", BackEnd.Table(
                "T00010APPOINTMENTID^T00010PATIENTID^T00030PATIENTNAME^T00010APPTREQTYPE_REQTYPE^T00010APPTREQTYPE_REQIEN^T00010CHECKOUT^T00001NOSHOW^T00001CANCELLED",
                "9501^7^PATIENT,ONE^A^9102^^0^0"));
            // Each update call answers with a one-row Set table holding 1 and no error text.
            _backEnd.Reply("SDEC ARCLOSE", BackEnd.Table(Set, "1^"));
            _backEnd.Reply("SDEC ARSET", BackEnd.Table(Set, "1^"));
            _backEnd.Reply("SDECAR ARMULT", BackEnd.Table(Set, "1^"));
            _backEnd.Reply("SDEC ARMRTSET", BackEnd.Table(Set, "1^"));
        }

        /// <summary>
        /// Rereads the whole log and drops the first count lines. ReadAllLines throws if calls.log
        /// doesn't exist yet.
        /// </summary>
        private string[] CallsSince(int count)
        {
            return File.ReadAllLines(Path.Combine(_backEnd.DataFolder, "calls.log")).Skip(count).ToArray();
        }

        /// <summary>
        /// Gives 0 when no call has been logged yet, so a start mark can be taken before the first
        /// call.
        /// </summary>
        private int CallCount => File.Exists(Path.Combine(_backEnd.DataFolder, "calls.log")) ? File.ReadAllLines(Path.Combine(_backEnd.DataFolder, "calls.log")).Length : 0;

        [Fact]
        public void QueuesMrtcCloseOfAChildClosesItAndRelinksTheParent()
        {
            ReplySeries();
            // The booked count the close checks for the parent. With 1 here, the test expects the
            // parent closed last.
            _backEnd.Reply("SDECAR ARMRTC", BackEnd.Table("T00005BOOKED", "1"));
            // The module's registrations, with the windowless view and model.
            _bootstrapper.Container.RegisterType<IFindApptService, FindApptService>();
            _bootstrapper.Container.RegisterType<IConfirmCloseMRTCRequestView, ConfirmView>();
            _bootstrapper.Container.RegisterType<IConfirmCloseMRTCRequestPresentationModel, ConfirmModel>();
            // Run comes before the publish below, because the test expects the controller to act
            // on that event.
            _bootstrapper.Container.Resolve<FindApptController>().Run();
            string closedFindAppointment = null;
            // PublisherThread runs the handler inside Publish, so the value is set before the
            // asserts. Passing true keeps a strong reference to the closure, which could otherwise
            // be collected before the event fires.
            EventAggregator.GetEvent<CloseFindAppointmentEvent>().Subscribe(ien => closedFindAppointment = ien, ThreadOption.PublisherThread, true);
            // Fetching the child makes its own ARGET call, so start is taken after it to keep that
            // call out of the checks.
            var child = DataAccess.GetApptRequestByRequestIEN("9101");
            var start = CallCount;

            // As the request queue publishes it for the selected child and the chosen disposition.
            EventAggregator.GetEvent<LaunchMRTCCancelDialog>().Publish(QueueArgs.For(child, Clause));

            var calls = CallsSince(start);
            // Only the chosen child is closed, with the clause appended; its sibling 9102 stays
            // open.
            Assert.Contains("SDEC ARCLOSE^9101^" + Clause, calls);
            Assert.DoesNotContain(calls, call => call.StartsWith("SDEC ARCLOSE^9102"));
            // The parent is relinked without 9101, leaving 9501~9102.
            Assert.Contains("SDECAR ARMULT^9100^9501~9102", calls);
            // The parent's desired date becomes the remaining child's 3/18/2025. It is written
            // with the current culture's short date pattern, as ToShortDateString gives it.
            Assert.Contains("SDEC ARMRTSET^9100^" + new DateTime(2025, 3, 18).ToShortDateString(), calls);
            Assert.Contains("SDECAR ARMRTC^9100", calls);
            // One booked of the one still required: the parent is closed.
            Assert.Equal("SDEC ARCLOSE^9100^" + Clause, calls.Last(call => call.StartsWith("SDEC ARCLOSE")));
            Assert.Equal("9100", closedFindAppointment);
        }

        /// <summary>
        /// The close has to cancel appointment 9501 first, and the server's refusal must end the
        /// run before any request is closed.
        /// </summary>
        [Fact]
        public void CancelRefusedByTheServerStopsTheMrtcClose()
        {
            ReplySeries();
            // The refusal text rides in the second column of the Set reply.
            _backEnd.Reply("SDEC APPDEL", BackEnd.Table(Set, "1^Appointment has been checked in"));
            // Built directly over a ConfirmView rather than resolved, so the view's Close calls
            // can be counted.
            var model = new ConfirmModel(EventAggregator, DataAccess, new ConfirmView());
            string refusal = null;
            SchdAppointment appointment = null;
            // Plays the cancel dialog. It runs on the publishing thread, so appointment and
            // refusal are set before ExecuteCloseRequestsCommand returns.
            EventAggregator.GetEvent<LaunchCancelApptDialogEvent>().Subscribe(payload =>
            {
                // The dialog's answer: cancelled by the clinic, with a reason and remarks.
                var cancel = new CancelApptPresentationModel(EventAggregator, DataAccess, payload) { Reason = "11", Remarks = "CLINIC CLOSED" };
                appointment = payload.ApptToCancel;
                refusal = cancel.Cancel();
            }, ThreadOption.PublisherThread, true);
            // Initializing with parent 9100 must succeed. Start is taken after it, so its lookups
            // aren't counted.
            Assert.True(model.Initialize(QueueArgs.For(DataAccess.GetApptRequestByRequestIEN("9100"), Clause)));
            var start = CallCount;

            model.ExecuteCloseRequestsCommand(null);

            Assert.Equal("9501", appointment.APPOINTMENTID);
            Assert.Equal("Appointment has been checked in", refusal);
            // After a refusal, the appointment's CANCELLED flag stays "0".
            Assert.Equal("0", appointment.CANCELLED);
            var calls = CallsSince(start);
            // The cancel call carries the appointment, the reason code 11 and the remarks, as set
            // on the dialog's model.
            Assert.Contains(calls, call => call.StartsWith("SDEC APPDEL^9501^1^11^CLINIC CLOSED^"));
            Assert.DoesNotContain(calls, call => call.StartsWith("SDEC ARCLOSE"));
            // The view is expected to be closed twice during this run, and the dialog result to be
            // false.
            Assert.Equal(2, ((ConfirmView)model.View).Closes);
            Assert.False(model.DialogResult);
        }

        [Fact]
        public void SearchListsTheOpenSlotsOfBothChosenClinics()
        {
            // Keyed without arguments, so both clinics are reported as not prohibited and
            // AddClinic accepts each one.
            _backEnd.Reply("SDECLOC PRIVLOC", BackEnd.Table("T00001PROHIBITED", "0"));
            // Each clinic's name resolves to a resource ID, 9801 and 9802, which the slot replies
            // are keyed by.
            _backEnd.Reply("SDEC HOSPLOC^FA CARDIOLOGY", BackEnd.Table("T00010RESOURCEID^T00030RESOURCE_NAME", "9801^FA CARDIOLOGY"));
            _backEnd.Reply("SDEC HOSPLOC^FA DERMATOLOGY", BackEnd.Table("T00010RESOURCEID^T00030RESOURCE_NAME", "9802^FA DERMATOLOGY"));
            const string slots = "T00020START_TIME^T00020END_TIME^T00001SLOTS";
            // Builds one slot row on 3/4/2025: start at hour, end 30 minutes later, both in
            // FileMan form, then the open count. For example, slot(9, 2) is 9:00 to 9:30 with 2
            // open.
            Func<int, int, string> slot = (hour, count) => new DateTime(2025, 3, 4, hour, 0, 0).ConvertToFilemanDateTime() + "^"
                + new DateTime(2025, 3, 4, hour, 30, 0).ConvertToFilemanDateTime() + "^" + count;
            _backEnd.Reply("SDEC APPSLOTS^9801", BackEnd.Table(slots, slot(9, 2), slot(14, 1)));
            // With IsAMChecked set, the test expects 14:00 dropped as afternoon and 10:00 dropped
            // as full, leaving 9:00 at cardiology and 11:00 at dermatology.
            _backEnd.Reply("SDEC APPSLOTS^9802", BackEnd.Table(slots, slot(10, 0), slot(11, 3)));
            var view = new FindView();
            var model = new FindApptPresentationModel(DataAccess, EventAggregator) { View = view, IsAMChecked = true };
            model.AppointmentRequest = new AppointmentRequest(DataAccess) { DesiredApptDate = new DateTime(2025, 3, 4) };

            Assert.True(model.AddClinic(new Clinic(DataAccess) { HospitalLocationId = "9701", HospitalLocation = "FA CARDIOLOGY", ClinicName = "FA CARDIOLOGY" }));
            Assert.True(model.AddClinic(new Clinic(DataAccess) { HospitalLocationId = "9702", HospitalLocation = "FA DERMATOLOGY", ClinicName = "FA DERMATOLOGY" }));
            model.Search();

            // Morning slots with room left, from both clinics.
            Assert.Equal(new[] { "FA CARDIOLOGY 9:00", "FA DERMATOLOGY 11:00" },
                model.FindAppointmentResult.Select(r => r.ResourceName + " " + r.StartTime.ToString("H:mm")));
            var date = new DateTime(2025, 3, 4).ConvertToFilemanDateTime();
            // The clinics are searched in the order added, so dermatology's call comes last. It
            // carries the desired date as both its start and end argument.
            Assert.Equal("SDEC APPSLOTS^9802^" + date + "^" + date, _backEnd.LastCall);
            Assert.Empty(view.Alerts);
        }

        [Fact]
        public void PickedSlotIsBookedIntoTheBookingGrid()
        {
            // The booking reply gives the new appointment ID 9601 and an empty error.
            _backEnd.Reply("SDEC APPADD", BackEnd.Table("T00010APPOINTMENTID^T00250ERRORID", "9601^"));
            _backEnd.Reply("SDEC APPSDGET^9601", BackEnd.Table("T00010APPOINTMENTID^T00010APPTREQTYPE_REQIEN", "9601^9103"));
            var model = new FindApptPresentationModel(DataAccess, EventAggregator) { View = new FindView() };
            model.AppointmentRequest = new AppointmentRequest(DataAccess)
            {
                AppointmentRequestType = "APPT", ApptRequestIen = "9103", DesiredApptDate = new DateTime(2025, 3, 4),
                Patient = new Patient(DataAccess) { IEN = "7" }
            };
            var start = new DateTime(2025, 3, 4, 9, 0, 0);
            // The same 30-minute slot backs both results, but only the first is marked Book.
            var slot = new CSlot { StartTime = start, EndTime = start.AddMinutes(30), SlotCount = "2" };
            model.FindAppointmentResult.Add(new FindAppointmentResult(new SchdResource { RESOURCEID = "9801" }, slot) { Book = true });
            model.FindAppointmentResult.Add(new FindAppointmentResult(new SchdResource { RESOURCEID = "9802" }, slot));

            model.Book();

            var calls = CallsSince(0);
            // Expected booking arguments: start and end in M/d/yyyy@H:mm, patient 7, resource 9801
            // from the booked row, 30 minutes between start and end, and the request tagged
            // A|9103.
            Assert.Contains("SDEC APPADD^" + start.ToString("M/d/yyyy@H:mm") + "^" + start.AddMinutes(30).ToString("M/d/yyyy@H:mm")
                + "^7^9801^30^^0^A|9103^^^0", calls);
            var booking = model.BookedAppointments.Single();
            Assert.Equal("9601", booking.Appointment.APPOINTMENTID);
            Assert.Same(model.AppointmentRequest, booking.Request);
            // The booked row is taken out of the results, leaving only the unbooked 9802 row.
            Assert.Equal("9802", model.FindAppointmentResult.Single().Resource.RESOURCEID);
        }

        [Fact]
        public void ProhibitedClinicIsRefused()
        {
            // A PROHIBITED value of 1 makes AddClinic refuse the clinic and leave
            // SelectedResourceList empty.
            _backEnd.Reply("SDECLOC PRIVLOC", BackEnd.Table("T00001PROHIBITED", "1"));
            var view = new FindView();
            var model = new FindApptPresentationModel(DataAccess, EventAggregator) { View = view };

            Assert.False(model.AddClinic(new Clinic(DataAccess) { HospitalLocationId = "9703", HospitalLocation = "FA EYE", ClinicName = "FA EYE" }));

            Assert.Empty(model.SelectedResourceList);
            // The privilege check sends the hospital location ID and then its name.
            Assert.Equal("SDECLOC PRIVLOC^9703^FA EYE", _backEnd.LastCall);
            // FindView records the caption, a colon and the message, so this is the refusal
            // alert's caption and text together.
            Assert.Equal("Prohibited Clinic: You are not allowed to schedule in the prohibited clinic FA EYE.", view.Alerts.Single());
        }

        /// <summary>The confirmation without its windows; ShowDialog answers with Close.</summary>
        private class ConfirmModel : ConfirmCloseMRTCRequestPresentationModel
        {
            public ConfirmModel(IEventAggregator eventAggregator, IDataAccessService dataAccessService, IConfirmCloseMRTCRequestView view)
                : base(eventAggregator, dataAccessService, view)
            {
            }

            /// <summary>
            /// The status view, the message dialogs and DoEvents are emptied, so the confirmation's
            /// whole close runs on the test thread without windows.
            /// </summary>
            protected override void ShowBookingStatusView() { }
            public override void CloseBookingStatusView() { }
            protected override void DisplayDialog(TELDANOMessageWindowSeverityEnum.ErrorSeverity severity, string title, string message) { }
            protected override void DoEvents() { }
        }

        /// <summary>
        /// IFindApptView without a window. ShowDialog raises Closed and then returns whatever
        /// DialogResult holds, ConfirmUser always declines, and AlertUser records each alert for
        /// the asserts.
        /// </summary>
        private class FindView : IFindApptView
        {
            public List<string> Alerts { get; } = new List<string>();
            public FindApptPresentationModel Model { get; set; }
            public bool? DialogResult { get; set; }
            public event EventHandler Closed;
            public bool? ShowDialog() { Closed?.Invoke(this, EventArgs.Empty); return DialogResult; }
            public object DataContext { get; set; }
            public bool ConfirmUser(string message, string caption) { return false; }
            public void AlertUser(string message, string caption) { Alerts.Add(caption + ": " + message); }
            public bool IsMrtc { get; set; }
            /// <summary>
            /// Always reports the desired-date list as updated.
            /// </summary>
            public bool UpdateDesiredDateComboBox(List<DateTime?> desiredDates) { return true; }
            public void SetCmbClinicsComboBoxOpen(bool openDropDown) { }
        }
    }
}
