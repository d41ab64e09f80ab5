/*
 * Tests DataAccessService patient calls. Each test registers a canned reply per RPC name on the
 * shared BackEnd fixture and calls the service. It then checks the mapped models and the exact
 * caret-joined RPC lines that were sent, read from BackEnd.LastCall or from the fixture's
 * calls.log. Before every test the constructor empties three static caches and registers the
 * ethnicity, race, country and state tables, so lookups start unread and the IENs in the Smith
 * record resolve against known rows. Records turns field dictionaries into a full patient table
 * reply, so a test names only the fields it checks. The shared collection name makes xUnit run
 * these tests one at a time alongside the other classes that change the fixture's replies.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Models;
using ClinSchd.Modules.DataAccess.Services;
using Xunit;

namespace ClinSchd.Tests.DataAccess
{
    /// <summary>
    /// The data access service's patient calls against the server stand-in.
    /// </summary>
    [Collection("Back end")]
    public class PatientsTests
    {
        /// <summary>
        /// Gives the column order of every reply Records builds. Each name gets the T00030 prefix
        /// there, and a dictionary key missing from this list is never sent.
        /// </summary>
        internal static readonly string[] RecordColumns =
        {
            "IEN", "NAME", "DOB", "SSN", "GENDER", "HRN", "INSTITUTION", "WARD", "MARITAL_STATUS", "RELIGION",
            "ETHNICITY_IEN", "ETHNICITY", "RACE_IEN", "RACE", "PRIORITY_GROUP", "ENROLLMENT_SUBGROUP",
            "SERVICE_CONNECTED", "SC_PERCENT", "BAD_ADDRESS",
            "STREET1", "STREET2", "CITY", "STATE_IEN", "ZIP", "COUNTY", "COUNTRY_IEN", "PHONE",
            "HOME_PHONE", "WORK_PHONE", "CELL_PHONE", "PAGER", "TEMP_ACTIVE", "TEMP_START", "TEMP_END",
            "TEMP_STREET1", "TEMP_STREET2", "TEMP_CITY", "TEMP_STATE_IEN", "TEMP_ZIP", "TEMP_COUNTY", "TEMP_COUNTRY_IEN", "TEMP_PHONE",
            "NOK_NAME", "NOK_RELATIONSHIP",
            "NOK_STREET1", "NOK_STREET2", "NOK_CITY", "NOK_STATE_IEN", "NOK_ZIP", "NOK_COUNTY", "NOK_COUNTRY_IEN", "NOK_PHONE"
        };

        /// <summary>
        /// A reply registered on the fixture stays in force for that RPC name until a test
        /// registers another, which is how several tests switch a reply partway through.
        /// </summary>
        private readonly BackEnd _backEnd;
        /// <summary>
        /// xUnit builds a new class instance for every test, so each test gets its own service, but
        /// the caches the service reads are static and are cleared below.
        /// </summary>
        private readonly DataAccessService _service = new DataAccessService();

        public PatientsTests(BackEnd backEnd)
        {
            _backEnd = backEnd;
            // These caches are static. Without clearing them, a patient or lookup read by an
            // earlier test would be answered from memory and no RPC would be logged. Checks such
            // as the single GETREGA call or the unchanged call count would then fail or pass by
            // accident.
            Keys.Tables.LookupTablesCache.Clear();
            Keys.Tables.PatientTableCache.Clear();
            Keys.Tables.PatientSensitiveRecordCache.Clear();
            // With these rows, Smith's ETHNICITY_IEN 2 resolves to NOT HISPANIC OR LATINO,
            // RACE_IEN 5 and 2 to WHITE and ASIAN, COUNTRY_IEN 1 to UNITED STATES, STATE_IEN 36 to
            // NEW YORK and TEMP_STATE_IEN 6 to CALIFORNIA. Race IEN 9 has no row.
            _backEnd.Reply("SDEC ETHGET", BackEnd.Table("T00010IEN^T00030NAME^T00005ABBREVIATION", "1^HISPANIC OR LATINO^H", "2^NOT HISPANIC OR LATINO^N"));
            _backEnd.Reply("SDEC RACEGET", BackEnd.Table("T00010IEN^T00030NAME^T00005ABBREVIATION", "2^ASIAN^A", "5^WHITE^W"));
            _backEnd.Reply("SDEC CGET", BackEnd.Table("T00010IEN^T00030NAME^T00005ABBREVIATION", "1^UNITED STATES^USA", "34^CANADA^CAN"));
            // Written as raw text instead of BackEnd.Table: a header line, then one CRLF-separated
            // line per state, with a fourth STATE_CODE column.
            _backEnd.Reply("ROR LIST STATES", "T00010IEN^T00030NAME^T00005ABBREVIATION^T00005STATE_CODE\r\n6^CALIFORNIA^CA^06\r\n36^NEW YORK^NY^36");
        }

        /// <summary>A patient record reply: the given columns' values, the others empty.</summary>
        private static string Records(params Dictionary<string, string>[] records)
        {
            // Example: a dictionary with IEN 8 and NAME SMITH,JOE gives the row "8^SMITH,JOE"
            // followed by 50 empty fields. A call with no dictionaries gives a header with no
            // rows.
            return BackEnd.Table(string.Join("^", RecordColumns.Select(c => "T00030" + c)),
                records.Select(r => string.Join("^", RecordColumns.Select(c => r.TryGetValue(c, out var v) ? v : ""))).ToArray());
        }

        /// <summary>
        /// RACE_IEN and RACE are parallel pipe lists, and IEN 9 has no race row, so only ASIAN and
        /// WHITE should come back selected. BAD_ADDRESS 2 is expected as Homeless, and SC_PERCENT
        /// 60 as the number 60.
        /// </summary>
        private static readonly Dictionary<string, string> Smith = new Dictionary<string, string>
        {
            { "IEN", "7" }, { "NAME", "SMITH,ANN" }, { "DOB", "JAN 15, 1950" }, { "SSN", "123456789" }, { "GENDER", "F" },
            { "INSTITUTION", "ALBANY" }, { "WARD", "3 EAST" }, { "ETHNICITY_IEN", "2" }, { "RACE_IEN", "9|5|2" }, { "RACE", "X|WHITE|ASIAN" },
            { "SC_PERCENT", "60" }, { "BAD_ADDRESS", "2" }, { "STREET1", "1 MAIN ST" }, { "STREET2", "APT 2" }, { "CITY", "ALBANY" },
            { "STATE_IEN", "36" }, { "ZIP", "12208" }, { "COUNTRY_IEN", "1" }, { "HOME_PHONE", "5185550100" }, { "TEMP_ACTIVE", "1" },
            { "TEMP_START", "3240105" }, { "TEMP_STATE_IEN", "6" }, { "NOK_NAME", "SMITH,BOB" }, { "NOK_PHONE", "5185550111" }
        };

        /// <summary>
        /// Reads the whole log afresh on each call, so a count taken earlier can be compared with a
        /// later one. The log keeps calls in the order they were sent.
        /// </summary>
        private IList<string> Calls()
        {
            return File.ReadAllLines(Path.Combine(_backEnd.DataFolder, "calls.log"));
        }

        [Fact]
        public void SearchMapsEachRecordWithLookupsResolved()
        {
            // The second record carries only IEN and NAME, so all its lookup fields are empty.
            _backEnd.Reply("SDEC PTLOOKRS", Records(Smith, new Dictionary<string, string> { { "IEN", "8" }, { "NAME", "SMITH,JOE" } }));

            // The logged line checked below shows that the search text arrives trimmed and
            // upper-cased: " smith" becomes SMITH.
            var patients = _service.GetPatients(" smith", 50);

            Assert.Contains("SDEC PTLOOKRS^SMITH^50", Calls());
            Assert.Equal(new[] { "SMITH,ANN", "SMITH,JOE" }, patients.Select(p => p.Name));
            var ann = patients[0];
            // The raw SSN 123456789 is split 3-2-4 with hyphens.
            Assert.Equal("123-45-6789", Patient.FormattedSSN(ann.SSNRaw, ann.IEN, false));
            // The record's "JAN 15, 1950" text comes out as month/day/year without leading zeros.
            Assert.Equal("1/15/1950", Patient.FormattedDOB(ann.DOBRaw, ann.IEN, false));
            Assert.Equal("ALBANY", ann.Institution);
            Assert.Equal("NOT HISPANIC OR LATINO", ann.Ethnicity.Name);
            Assert.Equal("WHITE", ann.Race.Name);
            // Selected races follow the lookup table order (ASIAN IEN 2, then WHITE IEN 5), not
            // the record's 9|5|2 order, and the unmatched IEN 9 is dropped.
            Assert.Equal(new[] { "ASIAN", "WHITE" }, ann.RaceList.Where(r => r.IsSelected).Select(r => r.Name));
            Assert.Equal(60, ann.ServiceConnectionPercent);
            Assert.Equal("Homeless", ann.BadAddressType);
            Assert.Equal("NEW YORK", ann.PrimaryContactInfo.State.Name);
            Assert.Equal("UNITED STATES", ann.PrimaryContactInfo.Country.Name);
            // The contact info carries the owning patient's IEN taken from the record.
            Assert.Equal("7", ann.PrimaryContactInfo.PatientIEN);
            Assert.Equal("CALIFORNIA", ann.TemporaryContactInfo.State.Name);
            Assert.True(ann.TemporaryContactInfo.IsActive);
            // TEMP_START 3240105 is expected as 5 January 2024: 324 plus 1700 gives the year,
            // followed by month 01 and day 05.
            Assert.Equal(new DateTime(2024, 1, 5), ann.TemporaryContactInfo.Start);
            Assert.Equal("5185550111", ann.PrimaryNextOfKin.ContactInfo.Phone);
            // An empty STATE_IEN yields a null State rather than a lookup error.
            Assert.Null(patients[1].PrimaryContactInfo.State);
        }

        [Fact]
        public void DetailsComeFromOneCachedRegistrationRecord()
        {
            _backEnd.Reply("SDEC GETREGA", Records(Smith));
            _backEnd.Reply("SDECDIS DISABIL", BackEnd.Table("T00030PRIMARY_ELIGIBILITY^T00030NAME", "HUMANITARIAN EMERGENCY^TINNITUS"));
            _backEnd.Reply("SDEC ELIGGET", BackEnd.Table("T00010IEN^T00030NAME^T00030NATIONAL_NAME", "3^SC LESS THAN 50%^SC LESS THAN 50%"));

            var patient = new Patient(_service) { IEN = "7" };
            // GetPatient fills and returns the caller's own object instead of building a new one,
            // which Assert.Same checks.
            var same = _service.GetPatient(ref patient);
            // The info, ward and ethnicity for IEN 7 are all answered from the one cached
            // registration record, as the single GETREGA^7 log entry shows.
            var info = _service.GetPatientInfo("7");

            Assert.Same(patient, same);
            Assert.True(patient.GetRegARead);
            Assert.Equal("SMITH,ANN", info.Name);
            Assert.Equal("3 EAST", _service.GetPatientWard("7"));
            Assert.Equal("2", _service.GetEthnicity("7").Ien);
            Assert.Single(Calls(), c => c == "SDEC GETREGA^7");
            Assert.Equal("HUMANITARIAN EMERGENCY", _service.GetPatientDisabilities("7").PrimaryName);
            // Disabilities are fetched with their own RPC, which takes only the IEN.
            Assert.Equal("SDECDIS DISABIL^7", _backEnd.LastCall);
            // Eligibilities come back as a table whose NAME column is read directly.
            Assert.Equal("SC LESS THAN 50%", _service.GetPatientEligibilities("7").Rows[0]["NAME"]);
        }

        [Fact]
        public void SelectionChecksReturnWhatTheServerSays()
        {
            _backEnd.Reply("SDEC GETREGA", Records(Smith));
            _backEnd.Reply("DG SENSITIVE RECORD ACCESS", "0");
            _backEnd.Reply("DG CHK BS5 XREF ARRAY", "0");
            _backEnd.Reply("ORWPT DIEDON", "");
            _backEnd.Reply("ORPRF HASFLG", "");

            var patient = new Patient(_service) { IEN = "7" };
            // Returns "1" when the patient is selected. The registration read along the way also
            // fills the passed patient's name.
            Assert.Equal("1", _service.GetPatientSelectionPrompts("7", ref patient, false, true));
            Assert.Equal("SMITH,ANN", patient.Name);
            // An empty DIEDON reply means not dead, and an empty HASFLG reply means no flags.
            Assert.False(patient.IsDead);
            Assert.Empty(patient.PatientFlags);
            // The last three logged calls fix the order: sensitive-record check, then date of
            // death, then flags, each sent with only the IEN.
            Assert.Equal(new[] { "DG SENSITIVE RECORD ACCESS^7", "ORWPT DIEDON^7", "ORPRF HASFLG^7" }, Calls().Skip(Calls().Count - 3));
            Assert.False(_service.IsSensitive("7"));

            _backEnd.Reply("DG SENSITIVE RECORD ACCESS", "1\r\n***RESTRICTED RECORD***");
            // A reply whose first line is "1" marks the record sensitive. The text on the
            // following line does not affect the result.
            Assert.True(_service.IsSensitive("8"));

            // A patient missing from the patient file is not selected.
            _backEnd.Reply("SDEC GETREGA", Records());
            // With no registration row the result is "0", and GETREGA^9 is the last call, so none
            // of the later checks are sent.
            Assert.Equal("0", _service.GetPatientSelectionPrompts("9", ref patient));
            Assert.Equal("SDEC GETREGA^9", _backEnd.LastCall);
        }

        [Fact]
        public void ErrorReplyRaisesItsText()
        {
            _backEnd.Reply("SDEC PTLOOKRS", "-1^Lookup failed");

            // A reply starting with -1 becomes an RPCException whose message holds the text after
            // the caret.
            var error = Assert.Throws<RPCException>(() => _service.GetPatients("SMITH", 50));
            Assert.Contains("Lookup failed", error.Message);
        }

        [Fact]
        public void SpecialNeedsAndDemographicsLoadAndSave()
        {
            // Two preference rows. ON STRETCHER and MONDAY name the flags to set, and the checks
            // below expect the remarks and adding user from the last row.
            _backEnd.Reply("SDEC PREFGET", BackEnd.Table(
                "T00030PREF_TEXT^T00080REMARKS^T00020DATE_ADDED^T00010ADDED_BY_USER_IEN^T00030ADDED_BY_USER_NAME^T00020DATE_INACTIVATED^T00010INACTIVATED_BY_USER_IEN^T00030INACTIVATED_BY_USER_NAME",
                "ON STRETCHER^first^JAN 1, 2024^11^CLERK,ONE^^^", "MONDAY^Wheelchair^FEB 2, 2024^12^CLERK,TWO^^^"));
            _backEnd.Reply("SDEC PREFSET", BackEnd.Table("T00010RETURNCODE^T00080TEXT", "1^"));

            // This overload returns the raw rows without mapping them.
            Assert.Equal(2, _service.GetPatientSpecialNeedsPreferences("7").Rows.Count);
            var preferences = new SpecialNeedsPreferences();
            _service.GetPatientSpecialNeedsPreferences("7", ref preferences);
            Assert.True(preferences.OnStretcher && preferences.Monday && !preferences.NeedsEscort);
            Assert.Equal("Wheelchair", preferences.Remarks);
            Assert.Equal("CLERK,TWO", preferences.AddedByUserName);
            // Loading sets the baseline, so a freshly read object reports no change until a flag
            // is altered.
            Assert.False(preferences.HasChanged());

            preferences.NeedsEscort = true;
            Assert.True(preferences.HasChanged());
            Assert.True(_service.SetPatientSpecialNeedsPreferences("7", preferences));
            // Selected flags are sent pipe-joined in the order NEEDS ESCORT, ON STRETCHER, MONDAY,
            // followed by the remarks upper-cased. The reply row "1^" makes the call return true.
            Assert.Equal("SDEC PREFSET^7^NEEDS ESCORT|ON STRETCHER|MONDAY^WHEELCHAIR", _backEnd.LastCall);

            _backEnd.Reply("SDEC PREFGET", BackEnd.Table("T00010RETURNCODE^T00080TEXT", "0^No preferences"));
            // A "0^No preferences" reply clears the flags, so values from the earlier load do not
            // linger in the reused object.
            _service.GetPatientSpecialNeedsPreferences("7", ref preferences);
            Assert.False(preferences.OnStretcher);

            _backEnd.Reply("SDEC GETREGA", Records(Smith));
            _backEnd.Reply("SDEC PTSET", BackEnd.Table("T00010RETURNCODE^T00080TEXT", "1^"));
            var patient = new Patient(_service) { IEN = "7" };
            _service.GetPatient(ref patient);
            patient.PrimaryContactInfo.City = "Troy";
            // A field cleared to empty text is sent as "@" in the line checked below, not as empty
            // text.
            patient.PrimaryContactInfo.Street2 = "";

            Assert.True(_service.SetPatientDemographics(patient));
            var sent = _backEnd.LastCall.Split('^');
            // After the RPC name come the IEN, two empty fields, ethnicity IEN 2, and race IENs
            // 2|5 with the unmatched 9 dropped. Then HOMELESS, street 1, "@" for the cleared
            // street 2, TROY upper-cased, state IEN 36 and the zip.
            Assert.Equal(new[] { "SDEC PTSET", "7", "", "", "2", "2|5", "HOMELESS", "1 MAIN ST", "@", "TROY", "36", "12208" }, sent.Take(12));
            Assert.Equal("5185550100", sent[15]);
            // The temporary-address active flag 1 and its start date, which gains a .000000 time
            // part.
            Assert.Equal(new[] { "1", "3240105.000000" }, sent.Skip(19).Take(2));
            // A successful save drops patient 7 from the patient cache, so the next read fetches
            // the saved record from the server.
            Assert.False(Keys.Tables.PatientTableCache.ContainsKey("7"));
        }

        [Fact]
        public void FutureAppointmentsFromTheGivenDate()
        {
            _backEnd.Reply("SDEC FAPPTGET", BackEnd.Table("T00030STATUS^T00010REQUEST_ID^T00020CANCEL_DATETIME",
                "CANCELLED BY PATIENT^41^3240105.1030", "NO ACTION TAKEN^42^"));

            var appointments = _service.GetFutureAppointments("7", new DateTime(2024, 1, 1));

            // 1 January 2024 is sent as 3240101.000000.
            Assert.Equal("SDEC FAPPTGET^7^3240101.000000", _backEnd.LastCall);
            Assert.Equal(new[] { "41", "42" }, appointments.Select(a => a.RequestID));
            Assert.Equal("CANCELLED BY PATIENT", appointments[0].Status);
            // "3240105.1030" gives 10:30 on 5 January 2024, while an empty CANCEL_DATETIME gives
            // null.
            Assert.Equal(new DateTime(2024, 1, 5, 10, 30, 0), appointments[0].CancellationDateTime);
            Assert.Null(appointments[1].CancellationDateTime);

            // Without a date, the third parameter is sent empty.
            _service.GetFutureAppointments("7");
            Assert.Equal("SDEC FAPPTGET^7^", _backEnd.LastCall);
        }

        [Fact]
        public void LookupsMapTheirTablesAndAreReadOnce()
        {
            _backEnd.Reply("SDECDEM RELIGION", BackEnd.Table("T00010IEN^T00030NAME^T00005CODE", "29^UNKNOWN/NO PREFERENCE^29"));
            _backEnd.Reply("SDECDEM MARITAL", BackEnd.Table("T00010IEN^T00030NAME^T00005ABBREVIATION^T00005CODE", "2^MARRIED^MAR^M", "7^UNKNOWN^UNK^U"));
            _backEnd.Reply("SDECRMG2 URGENCY", BackEnd.Table("T00010IEN^T00030NAME^T00030SYNONYM", "9^ROUTINE^R"));
            _backEnd.Reply("SDECDEM ZIPLINK", BackEnd.Table("T00030CITY^T00030STATE^T00030COUNTY", "ALBANY*^NEW YORK^ALBANY"));

            // Each lookup keeps the reply's row order, so index 1 is the second row. Countries and
            // states come from the replies registered in the constructor.
            Assert.Equal("CANADA", _service.GetCountries()[1].Name);
            Assert.Equal("NY", _service.GetStates()[1].Abbreviation);
            Assert.Equal("ASIAN", _service.GetRaces().First().Name);
            Assert.Equal("N", _service.GetEthnicities()[1].Abbreviation);
            Assert.Equal("29", _service.GetReligionList()[0].Code);
            // Marital status items expose lower-case code and name members.
            Assert.Equal("UNKNOWN", _service.GetMaritalStatusList().Single(m => m.code == "U").name);
            Assert.Equal("R", _service.GetConsultUrgencyValues()[0].Synonym);
            // Repeating lookups that were already read must not add any call to the log, which
            // shows they are cached.
            var calls = Calls().Count;
            _service.GetConsultUrgencyValues();
            _service.GetCountries();
            Assert.Equal(calls, Calls().Count);

            var zip = _service.GetLinkedCityState("12208");
            Assert.Equal("SDECDEM ZIPLINK^12208", _backEnd.LastCall);
            // The zip lookup values come back exactly as sent, including the trailing asterisk on
            // the city.
            Assert.Equal(new[] { "ALBANY*", "NEW YORK", "ALBANY" }, new[] { zip[0].City, zip[0].State, zip[0].County });
        }
    }
}
