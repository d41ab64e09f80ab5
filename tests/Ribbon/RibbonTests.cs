/*
 * Builds the ribbon's SchedulePresentationModel, WaitListQueryFormViewModel and UserPreferencesVM
 * from a freshly configured Bootstrapper container. The tests check the SDECRMG RMG queries these
 * send, how the AdmittedPatients queue and the selected request change, and how dispositions,
 * contact attempts and saved column preferences reach the server. Some state lives in Keys statics
 * (WaitListQueryLastRec, LoggedInUserIen, UserPrefList), so tests that depend on it set or reset
 * it first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Events;
using ClinSchd.Infrastructure.Interfaces;
using ClinSchd.Infrastructure.Models;
using ClinSchd.Modules.Ribbon.Schedule;
using ClinSchd.Modules.Ribbon.ViewModels;
using ClinSchd.Shell;
using Microsoft.Practices.Composite.Events;
using Unity;
using Xunit;

namespace ClinSchd.Tests.Ribbon
{
    /// <summary>
    /// The ribbon module's models with the start's services against the server stand-in; the
    /// ribbon, the queue and the dialogs are WPF and stay out.
    /// </summary>
    [Collection("Back end")]
    public class RibbonTests
    {
        /// <summary>
        /// Header for the request queue rows; the last column, LASTSUB, is the key the next page
        /// starts from.
        /// </summary>
        private const string Requests = "T00010REQUESTTYPE^T00010REQUESTIEN^T00010ARIEN^T00010PATIENTIEN^T00030PATIENTNAME^T00010TOTAL^T00010LASTSUB";
        /// <summary>
        /// Header of the two-column result that the close and save calls return.
        /// </summary>
        private const string Set = "T00030ERRORID^T00250ERRORTEXT";
        private readonly BackEnd _backEnd;
        private readonly Bootstrapper _bootstrapper = new Bootstrapper();

        public RibbonTests(BackEnd backEnd)
        {
            _backEnd = backEnd;
            // xUnit builds a new instance for each test, so each test gets its own configured
            // container.
            _bootstrapper.ConfigureContainer();
        }

        private IDataAccessService DataAccessService
        {
            // Resolved on every use. The paging test relies on getting the same service each time,
            // so that a filtered query run through it is what the model pages through.
            get { return _bootstrapper.Container.Resolve<IDataAccessService>(); }
        }

        private SchedulePresentationModel Model()
        {
            return new SchedulePresentationModel(_bootstrapper.Container, _bootstrapper.Container.Resolve<IEventAggregator>(), DataAccessService);
        }

        [Fact]
        public void QueueLoadsThePatientsRequestsAndSelectsTheSavedOne()
        {
            var model = Model();
            _backEnd.Reply("SDECRMG RMG", BackEnd.Table(Requests,
                "APPT^123^123^77^PATIENT,ONE^2^9001",
                "EWL^88^^77^PATIENT,ONE^2^9002"));

            // Arguments are the patient IEN and some flags, then the saved request type and IEN to
            // select once loading ends.
            model.GetWaitListRecordsForSelectedPatient("77", string.Empty, true, true, "EWL", "88", null);

            // The RMG fields are the filter name, its value, an empty start key, the maximum row
            // count and an empty sort.
            Assert.Equal("SDECRMG RMG^PATIENTNAME^77^^" + Keys.MaxWaitListRecordsToReturn + "^", _backEnd.LastCall);
            Assert.Equal(new[] { "123", "88" }, model.AdmittedPatients.Select(r => r.RequestManagmentIen));
            Assert.Equal("EWL", model.SelectedAppointmentRequest.AppointmentRequestType);
            Assert.Equal("88", model.SelectedAppointmentRequest.RequestManagmentIen);
            // The final row's LASTSUB is kept in Keys.WaitListQueryLastRec for paging.
            Assert.Equal("9002", Keys.WaitListQueryLastRec);
        }

        [Fact]
        public void ASavedRequestReloadsItsPatientsRequests()
        {
            var model = Model();
            _backEnd.Reply("SDECRMG RMG", BackEnd.Table(Requests, "PtCSch^41^^79^PATIENT,THREE^1^9005"));

            // Publishing RefreshRMGridEvent with a patient makes the model reload that patient's
            // requests with the same query form as above.
            model.EventAggregator.GetEvent<RefreshRMGridEvent>().Publish(new Patient(DataAccessService) { IEN = "79" });

            Assert.Equal("SDECRMG RMG^PATIENTNAME^79^^" + Keys.MaxWaitListRecordsToReturn + "^", _backEnd.LastCall);
            Assert.Equal("41", model.AdmittedPatients.Single().RequestManagmentIen);
        }

        [Fact]
        public void AnEmptyQueryEmptiesTheQueue()
        {
            var model = Model();
            model.AdmittedPatients.Add(new AppointmentRequest(DataAccessService) { RequestManagmentIen = "5" });
            _backEnd.Reply("SDECRMG RMG", BackEnd.Table(Requests));

            // The reply has no rows, so the request added above is cleared and nothing is left to
            // select, even though its IEN is the one asked for.
            model.GetWaitListRecordsForSelectedPatient("78", string.Empty, true, false, "APPT", "5", null);

            Assert.Empty(model.AdmittedPatients);
            Assert.Null(model.SelectedAppointmentRequest);
        }

        [Fact]
        public void PagingPastTheLoadedRequestsAddsTheNextOnesInTheQuerysSort()
        {
            var model = Model();
            _backEnd.Reply("SDECRMG RMG", BackEnd.Table(Requests, "APPT^123^123^77^PATIENT,ONE^2^9001"));
            // Runs a filtered query first so the service holds the filter, sort and last key that
            // LoadWaitList and paging then reuse.
            DataAccessService.GetFilteredWaitListRecords("WAITTIME^<30", string.Empty, true, "WAITTIME", new List<string>());
            model.LoadWaitList();
            _backEnd.Reply("SDECRMG RMG", BackEnd.Table(Requests, "APPT^124^124^77^PATIENT,ONE^2^9003"));

            // Fetches the next page with the same filter and sort, using 9001 (the first page's
            // last key) as the start key. The new row is appended after the loaded one.
            model.WaitList_Changing();

            Assert.Equal("SDECRMG RMG^WAITTIME^<30^9001^" + Keys.MaxWaitListRecordsToReturn + "^WAITTIME", _backEnd.LastCall);
            Assert.Equal(new[] { "123", "124" }, model.AdmittedPatients.Select(r => r.RequestManagmentIen));
        }

        [Fact]
        public void DispositionClosesTheRequestAndTakesItOffTheQueue()
        {
            var model = Model();
            var request = new AppointmentRequest(DataAccessService) { AppointmentRequestType = "APPT", RequestManagmentIen = "123" };
            model.AdmittedPatients.Add(request);
            model.SelectedAppointmentRequest = request;
            _backEnd.Reply("SDEC ARCLOSE", BackEnd.Table(Set, "123^"));

            // The request type picks the RPC: APPT closes through SDEC ARCLOSE and EWL through
            // SDEC WLCLOSE. The disposition is sent as its text.
            Assert.True(model.RemoveAppointmentRequest(request, Keys.WaitListDispositions.RemovedDeath));

            Assert.Equal("SDEC ARCLOSE^123^DEATH", _backEnd.LastCall);
            Assert.Empty(model.AdmittedPatients);
            // Removing the selected request clears the selection as well.
            Assert.Null(model.SelectedAppointmentRequest);

            var entry = new AppointmentRequest(DataAccessService) { AppointmentRequestType = "EWL", RequestManagmentIen = "88" };
            model.AdmittedPatients.Add(entry);
            _backEnd.Reply("SDEC WLCLOSE", BackEnd.Table(Set, "88^"));

            Assert.True(model.RemoveAppointmentRequest(entry, Keys.WaitListDispositions.RemovedDeath));

            Assert.Equal("SDEC WLCLOSE^88^DEATH", _backEnd.LastCall);
            Assert.Empty(model.AdmittedPatients);
        }

        [Fact]
        public void ContactAttemptsOfAW2VARequestAreLoaded()
        {
            // Keys.LoggedInUserIen is static, so it is set here rather than left to whatever an
            // earlier test stored.
            Keys.LoggedInUserIen = BackEnd.Duz;
            var request = new AppointmentRequest(DataAccessService) { AppointmentRequestType = "W2VA", ApptRequestIen = "90" };
            // The single reply's first field, 55, is the contact file IEN that the multiple call
            // is then made with.
            _backEnd.Reply("SDEC CONTACT DISPLAY SINGLE", "55^7^44^3240115^A^2");
            _backEnd.Reply("SDEC CONTACT DISPLAY MULTIPLE", "1^C^Left message^^2^520^3250301.1000^CLERK,ONE^3250301.093");

            Model().LoadContactAttempts(request);

            Assert.Equal("55", request.PatientContact.PatientContactFileIen);
            Assert.Equal("SDEC CONTACT DISPLAY MULTIPLE^55", _backEnd.LastCall);
            Assert.Equal(new DateTime(2025, 3, 1, 9, 30, 0), request.PatientContact.ContactAttempts.Single().ContactAttemptDateTime);
        }

        [Fact]
        public void QueryFormSendsEveryFilterItHolds()
        {
            var viewModel = new WaitListQueryFormViewModel(DataAccessService)
            {
                FilteredClinics = new System.Collections.ObjectModel.ObservableCollection<ClinicServiceList>(),
                FilteredPriorityGroups = new System.Collections.ObjectModel.ObservableCollection<PriorityGroup>()
            };
            viewModel.SelectedPatients.Add(new Patient(DataAccessService) { IEN = "7" });
            viewModel.FilteredRequestTypes.Add(new RequestType { RequestName = "CONSULT" });
            viewModel.FilteredRequestTypes.Add(new RequestType { RequestName = "PtCSch" });

            // Null arguments add no filter, so only the non-null ones appear in the string below.
            var filters = viewModel.BuildFilters("<30", new[] { "12", "15" }, null, null, new DateTime(2025, 3, 4), null,
                "YES", "NO", "3", "PID");
            var sort = viewModel.SortField("PID");

            // Each filter is NAME^value, joined with '|', and list values are joined with '~'.
            // CONSULT and PtCSch go out as C and R, the desired date is written month/day/year,
            // and the patient filter comes from SelectedPatients.
            Assert.Equal("WAITTIME^<30|PATIENTNAME^7|REQUESTTYPE^C~R|CLINICS^12~15|DESIREDDATE^03/04/2025|SCVISIT^YES|SERVICERELATED^NO|URGENCY^3|SORT^PID", filters);
            // SortField maps the PID choice to the DESIREDDATE column.
            Assert.Equal("DESIREDDATE", sort);

            _backEnd.Reply("SDECRMG RMG", BackEnd.Table(Requests));
            Assert.True(DataAccessService.GetFilteredWaitListRecords(filters, string.Empty, true, sort, new List<string>()));
            // The filter string and sort go into the RMG call unchanged, with an empty start key.
            Assert.Equal("SDECRMG RMG^" + filters + "^^" + Keys.MaxWaitListRecordsToReturn + "^DESIREDDATE", _backEnd.LastCall);
        }

        [Fact]
        public void UserPreferencesSavedOnTheServerLoadBackWithTheirFilters()
        {
            var model = Model();
            List<string> saved = null;
            // CloseCallback receives the lines the view model builds on save. The test keeps them
            // and hands them to SaveUserPreferences, which sends them to the server.
            var viewModel = new UserPreferencesVM(DataAccessService) { CloseCallback = lines => model.SaveUserPreferences(saved = lines) };
            _backEnd.Reply("SDECRMGP PUTRMGUP", BackEnd.Table(Set, "1^"));
            var clinic = viewModel.ColumnSettings.First(c => c.Name == "CLINIC/SERVICE");
            clinic.IsServiceList = true;
            clinic.IsFiltered = true;
            clinic.SetFilterInfo("CARDIOLOGY");
            var request = viewModel.ColumnSettings.First(c => c.Name == "REQUEST");
            request.IsFiltered = true;
            request.SetFilterInfo("APPT, EWL");
            viewModel.ColumnSettings.Move(viewModel.ColumnSettings.IndexOf(clinic), 0);

            viewModel.SaveCommand.Execute(null);

            Assert.Equal(viewModel.ColumnSettings.Count, saved.Count);
            // One line per column setting. The parts are separated by ' : ': the column's flag,
            // position and name, then its filter flags and text, then an empty sort part.
            Assert.Equal("C;0;CLINIC/SERVICE; : F;1;CARDIOLOGY;1; : S;;", saved[0]);
            // Lines are numbered from 1 as n=line and joined with the group-separator character.
            Assert.StartsWith("SDECRMGP PUTRMGUP^1=" + saved[0] + "\u001D2=", _backEnd.LastCall);

            // Emptied so the reloaded settings can only come from the GETRMGUP reply.
            Keys.UserPrefList = new List<string>();
            _backEnd.Reply("SDECRMGP GETRMGUP", BackEnd.Table("T00250PREFERENCE", saved.ToArray()));
            model.LoadUserPreferences();
            // A new UserPreferencesVM builds its column settings from the loaded preferences, so
            // order, flags and filter text survive the round trip.
            var reloaded = new UserPreferencesVM(DataAccessService);
            var first = reloaded.ColumnSettings[0];
            Assert.Equal("CLINIC/SERVICE", first.Name);
            Assert.True(first.IsFiltered);
            Assert.True(first.IsServiceList);
            Assert.Equal("CARDIOLOGY", first.FilterInfo);
            Assert.Equal("APPT, EWL", reloaded.ColumnSettings.First(c => c.Name == "REQUEST").FilterInfo);
        }
    }
}
