/*
 * Loads one patient through the demographics presentation model, changes address fields on it, and
 * checks two things: the call sent on save and the PatientUpdatedEvent that follows a successful
 * save. The constructor empties the lookup and patient caches and registers every reply the model
 * reads while loading, so each test starts from the same data. The test then registers its own
 * save replies just before each SaveChanges call.
 */
using System.Collections.Generic;
using System.Linq;
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Models;
using ClinSchd.Modules.DataAccess.Services;
using ClinSchd.Modules.PatientSelection.PatientSelection;
using ClinSchd.Modules.PatientSelection.PatientSelection.ChildModules.PatientDemographics;
using Microsoft.Practices.Composite.Events;
using Xunit;

namespace ClinSchd.Tests.PatientSelection
{
    /// <summary>
    /// The demographics editor's presentation model: a patient loaded from the server stand-in,
    /// edited through the model's own fields and saved.
    /// </summary>
    [Collection("Back end")]
    public class PatientInformationPresentationModelTests
    {
        private readonly BackEnd _backEnd;
        private readonly DataAccessService _service = new DataAccessService();

        public PatientInformationPresentationModelTests(BackEnd backEnd)
        {
            _backEnd = backEnd;
            // Cleared first so that lookups cached by an earlier test cannot answer this one
            // without a call to the server.
            Keys.Tables.LookupTablesCache.Clear();
            Keys.Tables.PatientTableCache.Clear();
            _backEnd.Reply("SDEC ETHGET", BackEnd.Table("T00010IEN^T00030NAME^T00005ABBREVIATION", "2^NOT HISPANIC OR LATINO^N"));
            _backEnd.Reply("SDEC RACEGET", BackEnd.Table("T00010IEN^T00030NAME^T00005ABBREVIATION", "5^WHITE^W"));
            _backEnd.Reply("SDEC CGET", BackEnd.Table("T00010IEN^T00030NAME^T00005ABBREVIATION", "1^UNITED STATES^USA"));
            // The states table is written out by hand because it has four columns. Its state names
            // are what PrimaryState is matched against later.
            _backEnd.Reply("ROR LIST STATES", "T00010IEN^T00030NAME^T00005ABBREVIATION^T00005STATE_CODE\r\n6^CALIFORNIA^CA^06\r\n36^NEW YORK^NY^36");
            _backEnd.Reply("SDEC PREFGET", BackEnd.Table("T00010RETURNCODE^T00080TEXT", "0^No preferences"));
            var values = new Dictionary<string, string>
            {
                { "IEN", "7" }, { "NAME", "SMITH,ANN" }, { "ETHNICITY_IEN", "2" }, { "RACE_IEN", "5" }, { "STREET1", "1 MAIN ST" },
                { "CITY", "ALBANY" }, { "STATE_IEN", "6" }, { "ZIP", "12208" }, { "COUNTRY_IEN", "1" }
            };
            // Builds one patient row with every column from PatientsTests.RecordColumns, all typed
            // T00030. Columns not in the values dictionary get an empty field, so only the nine
            // listed ones carry data.
            _backEnd.Reply("SDEC PTLOOKRS", BackEnd.Table(string.Join("^", DataAccess.PatientsTests.RecordColumns.Select(c => "T00030" + c)),
                string.Join("^", DataAccess.PatientsTests.RecordColumns.Select(c => values.TryGetValue(c, out var v) ? v : ""))));
        }

        private class View : IPatientInformation
        {
            public IPatientInformationPresentationModel Model { get; set; }
            public bool DialogResult { get; set; }
        }

        [Fact]
        public void SavingSendsWhatTheUserChangedAndTellsSubscribers()
        {
            var eventAggregator = new EventAggregator();
            var updated = new List<Patient>();
            eventAggregator.GetEvent<PatientUpdatedEvent>().Subscribe(updated.Add);
            var model = new PatientInformationPresentationModel(new View(), _service, eventAggregator);
            model.SetPatient("7");
            // The lookup sends the IEN prefixed with '#' and a trailing 1, as written to calls.log
            // in the BackEnd data folder.
            Assert.Contains("SDEC PTLOOKRS^#7^1", System.IO.File.ReadAllLines(System.IO.Path.Combine(_backEnd.DataFolder, "calls.log")));

            model.PrimaryCity = "TROY";
            // The state is set by name in mixed case; the save below expects IEN 36, taken from
            // the NEW YORK row of the states reply.
            model.PrimaryState = "New York";
            model.PrimaryCounty = "RENSSELAER";
            _backEnd.Reply("SDEC PTSET", BackEnd.Table("T00010RETURNCODE^T00080TEXT", "1^"));

            Assert.True(model.SaveChanges());
            var sent = _backEnd.LastCall.Split('^');
            Assert.Equal(new[] { "SDEC PTSET", "7" }, sent.Take(2));
            // The six fields from the eighth onward are the unchanged street, an empty second
            // street line, the new city, the state IEN, the unchanged zip and the new county.
            Assert.Equal(new[] { "1 MAIN ST", "", "TROY", "36", "12208", "RENSSELAER" }, sent.Skip(7).Take(6));
            // Same, not Equal: subscribers receive the model's own SelectedPatient object.
            Assert.Same(model.SelectedPatient, updated.Single());

            // A return code of 0 makes SaveChanges return false. The subscriber list staying at
            // one entry shows that no event is published for a failed save.
            _backEnd.Reply("SDEC PTSET", BackEnd.Table("T00010RETURNCODE^T00080TEXT", "0^Record locked"));
            Assert.False(model.SaveChanges());
            Assert.Single(updated);
        }
    }
}
