/*
 * Exercises the appointment dialog's GroupPresentationModel, EligibilityFactory and
 * MissionActHelpers against the shared back end. NewAppointment builds a model with a fixed
 * resource, patient, request, eligibility and a 30-minute appointment at Start, so each test
 * changes only what it checks. The view records the model's questions and alerts, and it answers
 * every question with Answer, which a test sets before the call it should affect. Most tests
 * compare the back end's LastCall with the argument string the model should send, then read what
 * the model made of the reply.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BELBERIA.Domain.Entities.AppointmentRequest.Requests;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Infrastructure;
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Models;
using ClinSchd.Modules.DataAccess.Services;
using ClinSchd.Modules.PatientAppt.Group;
using ClinSchd.Modules.PatientAppt.Group.BenefitEligibility;
using ClinSchd.Modules.PatientAppt.Group.Factories;
using ClinSchd.Modules.PatientAppt.Helpers;
using Microsoft.Practices.Composite.Events;
using Xunit;

namespace ClinSchd.Tests.PatientAppt
{
    /// <summary>
    /// The appointment dialog's presentation model against the server stand-in, with a view that
    /// answers the model's questions as the test says.
    /// </summary>
    [Collection("Back end")]
    public class GroupPresentationModelTests
    {
        /// <summary>
        /// The format the booking call is expected to use for its start and end times.
        /// </summary>
        private const string TimeFormat = "M/d/yyyy@H:mm";
        private static readonly DateTime Start = new DateTime(2030, 1, 15, 9, 0, 0);

        private readonly BackEnd _backEnd;
        private readonly DataAccessService _service = new DataAccessService();
        /// <summary>
        /// Created per test instance, so Answer starts false and the recorded questions and alerts
        /// start empty.
        /// </summary>
        private readonly View _view = new View();

        public GroupPresentationModelTests(BackEnd backEnd)
        {
            _backEnd = backEnd;
        }

        private class View : IGroupView
        {
            public object DataContext { get; set; }
            public bool Answer { get; set; }
            public List<string> Questions { get; } = new List<string>();
            public List<string> Alerts { get; } = new List<string>();

            /// <summary>
            /// Records the question and answers with Answer, which is false unless the test has set
            /// it.
            /// </summary>
            public bool ConfirmUser(string message, string caption)
            {
                Questions.Add(message);
                return Answer;
            }

            public void AlertUser(string message, string caption)
            {
                Alerts.Add(message);
            }

            public void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
            {
            }
        }

        /// <summary>
        /// maxOverbooks becomes the clinic's MaxOverBooksRaw text, so 1 allows one overbook and the
        /// default 0 allows none.
        /// </summary>
        private GroupPresentationModel NewAppointment(int maxOverbooks = 0)
        {
            return new GroupPresentationModel(_view, _service, new EventAggregator())
            {
                Command = "New Appointment",
                Resource = new SchdResource { RESOURCEID = "12", HOSPITAL_LOCATION_ID = "44", Clinic = new Clinic(_service) { MaxOverBooksRaw = maxOverbooks.ToString() } },
                PatientInformation = new Patient(_service) { IEN = "7", Name = "SMITH,ANN" },
                AppointmentRequest = new AppointmentRequest(_service) { AppointmentRequestType = "APPT", ApptRequestIen = "88" },
                AppointmentData = new AppointmentData
                {
                    AppointmentCommand = "New Appointment", PatientId = "7", Duration = "30", StartTime = Start, Note = "BRING LIST", AppointmentTypeIen = "9"
                },
                SelectedPatientEligibility = new Eligibility { EligibilityIen = "3", Name = "SC LESS THAN 50%" }
            };
        }

        [Fact]
        public void NewAppointmentIsBookedWithItsParameters()
        {
            _backEnd.Reply("SDEC APPADD", BackEnd.Table("T00020APPOINTMENTID^T00100ERRORID", "345^"));
            var model = NewAppointment();

            model.ExecuteNewAppointmentCommand("New Appointment");

            // Expected arguments: start and end 30 minutes apart, patient 7, resource 12, duration
            // 30, the note, 0, the request tagged A|88, appointment type 9, eligibility 3, and a
            // last 0 that overbooking turns to 1.
            Assert.Equal(string.Join("^", "SDEC APPADD", Start.ToString(TimeFormat), Start.AddMinutes(30).ToString(TimeFormat),
                "7", "12", "30", "BRING LIST", "0", "A|88", "9", "3", "0"), _backEnd.LastCall);
            Assert.True(model.ValidationMessage.IsValid);
            Assert.Equal("345", model.AppointmentData.AppointmentID);
            // The booked appointment takes its clinic IEN from the resource's
            // HOSPITAL_LOCATION_ID, 44.
            Assert.Equal(("345", "SC LESS THAN 50%", "44"), (model.SchdAppointment.APPOINTMENTID, model.SchdAppointment.ELIGIBILITY, model.SchdAppointment.ClinicIen));
        }

        [Fact]
        public void RefusedBookingCarriesTheServersReason()
        {
            // An empty appointment ID with the server's reason in the error column.
            _backEnd.Reply("SDEC APPADD", BackEnd.Table("T00020APPOINTMENTID^T00100ERRORID", "^Patient already has an appointment then"));
            var model = NewAppointment();
            model.AppointmentData.IsOverbook = true;

            model.ExecuteNewAppointmentCommand("New Appointment");

            // With IsOverbook set, the booking's last argument becomes 1.
            Assert.EndsWith("^1", _backEnd.LastCall);
            Assert.False(model.ValidationMessage.IsValid);
            Assert.Equal(("New Appointment", "Patient already has an appointment then"), (model.ValidationMessage.Title, model.ValidationMessage.Message));
            // A refused booking leaves the appointment ID as an empty string, not null.
            Assert.Equal(string.Empty, model.AppointmentData.AppointmentID);
        }

        [Fact]
        public void MoveGoesToThePickedClinicAndTakesTheNewAppointment()
        {
            // The move's reply is JSON, and the model takes the new appointment's IEN from it.
            _backEnd.Reply("SDES CREATE APPT BLK AND MOVE", "{\"BlockAndMove\":{\"NewAppointmentIEN\":\"346\"}}");
            var model = NewAppointment();
            model.AppointmentData.AppointmentID = "345";
            // The picked item's value, 45, is the clinic the move sends as its target.
            model.SelectedResourceItem = new NameValue("CARDIOLOGY", "45");

            model.ExecuteNewAppointmentCommand("Block and Move");

            // The move sends the old appointment 345, the target clinic 45 and Start in the
            // external date-time form.
            Assert.Equal("SDES CREATE APPT BLK AND MOVE^345^45^" + Start.ConvertToExternalDateTimeFormat(true, false), _backEnd.LastCall);
            Assert.True(model.ValidationMessage.IsValid);
            Assert.Equal("346", model.SchdAppointment.APPOINTMENTID);
        }

        [Fact]
        public void ScheduledRequestIsClosedOnlyWhenTheUserSaysSo()
        {
            _backEnd.Reply("SDEC WLCLOSE", BackEnd.Table("T00030ERRORTEXT", ""));
            var model = NewAppointment();

            // Answer is still false, so declining the prompt sends no close for request 61.
            model.PromptToRemoveRequest("EWL|61");
            Assert.DoesNotContain("SDEC WLCLOSE^61", _backEnd.LastCall);

            _view.Answer = true;
            model.PromptToRemoveRequest("EWL|61");
            // Agreeing closes request 61 with the removed-scheduled-assigned disposition.
            Assert.Equal("SDEC WLCLOSE^61^" + Keys.WaitListDispositions.RemovedScheduledAssigned, _backEnd.LastCall);
            Assert.Empty(_view.Alerts);
        }

        [Fact]
        public void OverbookIsNeededOnlyWhereNoSlotIsOpenAndWithinTheClinicsLimit()
        {
            var slot = string.Join("^", Start.ConvertToFilemanDateTime(), Start.AddMinutes(30).ConvertToFilemanDateTime());
            var header = "T00020START_TIME^T00020END_TIME^T00005SLOTS";
            // Keys holds static state, so the flag is saved and then restored in finally, keeping
            // other tests from seeing the change.
            var regular = Keys.LoggedInUserRegularOverbook;
            Keys.LoggedInUserRegularOverbook = true;
            try
            {
                // Two open slots at Start mean no overbook is needed, and the user is not asked.
                _backEnd.Reply("SDEC APPSLOTS", BackEnd.Table(header, slot + "^2"));
                Assert.Equal(Keys.OverbookingStatus.NotRequired, NewAppointment(1).CheckOverbook());
                // The slot query covers the resource's whole day, from Start's date to the next
                // day, in FileMan form.
                Assert.Equal("SDEC APPSLOTS^12^" + Start.Date.ConvertToFilemanDateTime() + "^" + Start.Date.AddDays(1).ConvertToFilemanDateTime(), _backEnd.LastCall);
                Assert.Empty(_view.Questions);

                _backEnd.Reply("SDEC APPSLOTS", BackEnd.Table(header, slot + "^0"));
                _view.Answer = true;
                // With no slot open, the user is asked. Yes gives Required and no gives Cannot, so
                // there are two questions in all.
                Assert.Equal(Keys.OverbookingStatus.Required, NewAppointment(1).CheckOverbook());
                _view.Answer = false;
                Assert.Equal(Keys.OverbookingStatus.Cannot, NewAppointment(1).CheckOverbook());
                Assert.Equal(2, _view.Questions.Count);

                // A slot count that isn't a number gives Cannot and one alert.
                _backEnd.Reply("SDEC APPSLOTS", BackEnd.Table(header, slot + "^A"));
                Assert.Equal(Keys.OverbookingStatus.Cannot, NewAppointment(1).CheckOverbook());
                Assert.Single(_view.Alerts);
            }
            finally
            {
                Keys.LoggedInUserRegularOverbook = regular;
            }
        }

        [Fact]
        public void EligibilitiesAreListedInTheServersOrder()
        {
            _backEnd.Reply("SDEC ELIGGET", BackEnd.Table("T00010IEN^T00030NAME^T00030NATIONAL_NAME",
                "3^SC LESS THAN 50%^SC LESS THAN 50%", "5^NSC^NSC, VA PENSION"));

            // The factory keeps the reply's row order and maps IEN, name and national name into
            // each entry.
            var eligibilities = EligibilityFactory.CreateEligiblityList(_service.GetPatientEligibilities("7"));

            Assert.Equal(new[] { ("3", "SC LESS THAN 50%", "SC LESS THAN 50%"), ("5", "NSC", "NSC, VA PENSION") },
                eligibilities.Select(e => (e.EligibilityIen, e.Name, e.NationalEligibilityName)));
        }

        [Fact]
        public void MissionActResponseTellsEligibilityAndOpenSlotsOrTheError()
        {
            var requestData = new GetAppointmentRequestMissionActEligibilityRequestData
            {
                AppointmentRequestIen = "88", Pid = "2030-01-10", AppointmentType = "APPT", AppointmentDate = "2030-01-15", ClinicIen = "44"
            };
            // The command travels as the enum member's name, with the request data beside it.
            var request = new ServiceRequest(ServiceRequestCommand.GetAppointmentRequestMissionActEligibility.ToString(), requestData);
            bool isError;

            _backEnd.Reply("SDES GET MISSION ACT ELIG", "{\"MissionEligibility\":{\"Code\":1,\"Message\":\"Eligible for community care\"}," +
                "\"MissionActAvailability\":[{\"ClinicName\":\"CARDIOLOGY\",\"AvailableSlots\":2,\"AppointmentStart\":\"0900\",\"AppointmentEnd\":\"0930\"}]}");
            var message = MissionActHelpers.MissionActMessage(new ServiceRequestHandler().ProcessRequest(request), out isError);
            Assert.False(isError);
            // The eligibility message comes first, then one line per clinic in the form name:
            // count open slot(s) start - end.
            Assert.Equal(new[] { "Eligible for community care", "CARDIOLOGY: 2 open slot(s) 0900 - 0930" }, message.Split('\n'));

            _backEnd.Reply("SDES GET MISSION ACT ELIG", "{\"MissionEligibility\":{\"Code\":0,\"Message\":\"Not eligible\"}}");
            // A code of 0 yields no message.
            Assert.Null(MissionActHelpers.MissionActMessage(new ServiceRequestHandler().ProcessRequest(request), out isError));

            _backEnd.Reply("SDES GET MISSION ACT ELIG", "{\"Error\":[\"Clinic 44 unknown\"]}");
            // An Error list sets isError, and its text appears in the message.
            message = MissionActHelpers.MissionActMessage(new ServiceRequestHandler().ProcessRequest(request), out isError);
            Assert.True(isError);
            Assert.Contains("Clinic 44 unknown", message);
        }
    }
}
