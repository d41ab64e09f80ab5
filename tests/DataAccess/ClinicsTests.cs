using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using ClinSchd.Infrastructure.Models;
using ClinSchd.Modules.DataAccess.Services;
using Xunit;

namespace ClinSchd.Tests.DataAccess
{
    /// <summary>
    /// The data access service's clinic calls (clinics, resources, providers, holidays, prohibited
    /// clinics, the reports' data) against the server stand-in.
    /// </summary>
    [Collection("Back end")]
    public class ClinicsTests
    {
        /// <summary>
        /// The header fields in BackEnd.Table form (type, width, name), joined by carets. Each data
        /// row passed with this header gives its values in the same order.
        /// </summary>
        private const string ClinicColumns = "T00010HOSPITAL_LOCATION_ID^T00030HOSPITAL_LOCATION^T00030CLINNAME^T00005ABBR^T00001HOLIDAYS^T00001TELEHEALTH^T00010LASTSUB";
        private readonly BackEnd _backEnd;
        private readonly DataAccessService _service = new DataAccessService();

        /// <summary>
        /// xUnit passes in the single BackEnd fixture of the "Back end" collection. Every test in
        /// that collection shares its server and data folder, so a reply written here replaces any
        /// earlier reply for the same RPC name.
        /// </summary>
        public ClinicsTests(BackEnd backEnd)
        {
            _backEnd = backEnd;
        }

        [Fact]
        public void ClinicsResourcesAndProvidersAreSearched()
        {
            // The first row has an empty LASTSUB and the second has "302". The MoreRecords check
            // below shows that only a row with a LASTSUB reports more records.
            _backEnd.Reply("SDEC CLINSET", BackEnd.Table(ClinicColumns,
                "301^CA CARDIOLOGY^CARDIOLOGY^CA^Y^1^", "302^CA CARDIAC CATH^CARDIAC CATH^CA^N^0^302"));
            var clinics = _service.SearchPtCSchClinics("card", "1");

            // The logged call has an empty first parameter, the search text upper-cased ("card"
            // becomes "CARD"), the "1" as passed, and 50 at the end.
            Assert.Equal("SDEC CLINSET^^CARD^1^50", _backEnd.LastCall);
            Assert.Equal(new[] { "CA CARDIOLOGY", "CA CARDIAC CATH" }, clinics.Select(c => c.Name));
            Assert.Equal("CARDIAC CATH", clinics[1].UnAbbreviatedHospitalLocation);
            // HOLIDAYS "Y" and TELEHEALTH "1" in the first row both read as true.
            Assert.True(clinics[0].IsTelehealthClinic && clinics[0].ClinicCanBookOnHolidays);
            Assert.Equal(new[] { false, true }, clinics.Select(c => c.MoreRecords));

            // Reading a clinic's IEN takes its default provider from the clinic's providers.
            _backEnd.Reply("SDEC CLINPROV", BackEnd.Table("T00010IEN^T00030NAME^T00003DEFAULT", "11^DOCTOR,A^NO", "12^DOCTOR,B^YES"));
            Assert.Equal("301", clinics[0].ClinicIen);
            Assert.Equal("SDEC CLINPROV^301", _backEnd.LastCall);
            // The default provider is the row whose DEFAULT field is YES: IEN 12, not 11, the
            // first row.
            Assert.Equal("12", clinics[0].ProviderIEN);

            // A resource carries its clinic, looked up among the PtCSch clinics.
            _backEnd.Reply("SDEC RESOURCE", BackEnd.Table("T00010RESOURCEID^T00030RESOURCE_NAME^T00010HOSPITAL_LOCATION_ID^T00030CLINNAME", "77^CARDIOLOGY^301^CARDIOLOGY"));
            var resource = _service.GetSdecResource("77");
            // To fill in the resource's clinic, the service calls SDEC CLINSET with the resource
            // row's clinic ID 301 and its name CARDIOLOGY.
            Assert.Equal("SDEC CLINSET^301^CARDIOLOGY", _backEnd.LastCall);
            Assert.Equal("CARDIOLOGY", resource.RESOURCE_NAME);
            Assert.Equal("301", resource.Clinic.HOSPITAL_LOCATION_ID);
            Assert.Equal("77", _service.GetResourceIdByClinicIdAndName("301", "cardiology", false, true));
            // "cardiology" is sent upper-cased, and the flags false and true go out as 0 and 1.
            Assert.Equal("SDEC RESOURCE^^CARDIOLOGY^301^0^1", _backEnd.LastCall);

            // The next page of a resource search starts from the last row's LASTSUB.
            _backEnd.Reply("SDEC HOSPLOC", BackEnd.Table("T00010RESOURCEID^T00030RESOURCE_NAME^T00010LASTSUB", "80^CARD A^A", "81^CARD B^B"));
            var resources = _service.SearchSdecHResources("card", "x");
            // Both arguments are upper-cased ("card" and "x"), and a page size of 50 is appended.
            Assert.Equal("SDEC HOSPLOC^CARD^X^50", _backEnd.LastCall);
            Assert.Equal("B", resources[resources.Count - 1].LastSub);

            // The wait-list IEN of a clinic is found by its abbreviation as well as by its name.
            _backEnd.Reply("SDEC WLCLIN", BackEnd.Table("T00010HOSPITAL_LOCATION_ID^T00030HOSPITAL_LOCATION^T00005ABBR^T00010WL_CLINIC_IEN",
                "301^CARDIOLOGY^CA^9001", "305^CARDIO REHAB^CR^9005"));
            // "cr" matches the abbreviation CR of the second row, which gives its wait-list IEN
            // 9005.
            Assert.Equal("9005", _service.GetEwlClinicIen("cr"));
            Assert.Equal("SDEC WLCLIN^CR", _backEnd.LastCall);
            // "CARD" is only the start of CARDIOLOGY and equals no abbreviation, so the lookup
            // gives an empty string.
            Assert.Equal(string.Empty, _service.GetEwlClinicIen("CARD"));

            _backEnd.Reply("SDEC PCSTGET", BackEnd.Table("T00001NEW", "0"));
            Assert.False(_service.GetClinicStopInfo("7", "301"));
            Assert.Equal("SDEC PCSTGET^7^301", _backEnd.LastCall);
            _backEnd.Reply("SDEC PCSTGET", BackEnd.Table("T00001NEW"));
            // With a header and no data rows, the answer is null rather than false.
            Assert.Null(_service.GetClinicStopInfo("7", "301"));

            // This reply is a plain string, not a table, and the service returns it unchanged.
            _backEnd.Reply("SDEC STOPCODES", "323^674");
            Assert.Equal("323^674", _service.GetClinicStopCodes(new List<string> { "301" }));
            Assert.Equal("SDEC STOPCODES^301", _backEnd.LastCall);
        }

        [Fact]
        public void HolidaysAndProhibitedClinicsAreWhatTheServerSays()
        {
            _backEnd.Reply("SDEC HOLIDAY", BackEnd.Table("T00010DATE^T00030NAME", "3250704^INDEPENDENCE DAY", "3251225^CHRISTMAS DAY"));
            // The 9:30 time of day still matches the holiday row, so only the date is compared.
            Assert.Equal("INDEPENDENCE DAY", _service.IsHoliday(new DateTime(2025, 7, 4, 9, 30, 0)));
            // The call carries no parameters: the whole holiday list comes back, and the date is
            // looked up in it.
            Assert.Equal("SDEC HOLIDAY", _backEnd.LastCall);
            Assert.Equal(string.Empty, _service.IsHoliday(new DateTime(2025, 7, 5)));

            // HOLIDAYS "N" on the only row makes the clinic unable to book on holidays.
            _backEnd.Reply("SDEC CLINSET", BackEnd.Table(ClinicColumns, "401^EYE^EYE^^N^^"));
            Assert.False(_service.ClinicCanBookOnHoliday("401"));
            Assert.Equal("SDEC CLINSET^401^", _backEnd.LastCall);

            _backEnd.Reply("SDECLOC PRIVLOC", BackEnd.Table("T00001PROHIBITED", "1"));
            Assert.True(_service.IsProhibitedClinic("EYE", "401", false));
            Assert.Equal("SDECLOC PRIVLOC^401^EYE", _backEnd.LastCall);
            _backEnd.Reply("SDECLOC PRIVLOC", BackEnd.Table("T00001PROHIBITED", "0"));
            Assert.False(_service.IsProhibitedClinic("DENTAL", "402", false));
            // The first clinic's answer is kept: no new call is made for it.
            Assert.True(_service.IsProhibitedClinic("EYE", "401", false));
            Assert.Equal("SDECLOC PRIVLOC^402^DENTAL", _backEnd.LastCall);
        }

        [Fact]
        public async Task ReportsDataComesFromTheServer()
        {
            _backEnd.Reply("SDEC RESUSER", BackEnd.Table("T00010IEN^T00030NAME", "520^CLERK,ONE"));
            Assert.Equal("CLERK,ONE", _service.GetSchedulers().Single(u => u.Ien == "520").Name);

            _backEnd.Reply("SDEC SUMMGET2", BackEnd.Table("T00010USERIEN^T00030USERNAME^T00005CONTACTS", "520^CLERK,ONE^4"));
            var audit = _service.GetAuditReportData(new DateTime(2025, 3, 1), new DateTime(2025, 3, 31), "520", "");
            // Both dates go out with a ".000000" time part. The empty last argument shows up as a
            // trailing caret.
            Assert.Equal("SDEC SUMMGET2^3250301.000000^3250331.000000^520^", _backEnd.LastCall);
            Assert.Equal("4", audit[0].Rows[0]["CONTACTS"]);

            _backEnd.Reply("SDEC REP1GET", BackEnd.Table("T00030CLINNAME^T00030LASTSUB", "CARDIOLOGY^CARDIOLOGY", "CARDIO REHAB^CARDIO REHAB"));
            string lastSub = null, search = "card";
            var clinicData = _service.GetClinicData(50, ref lastSub, ref search);
            // The null lastSub is sent as an empty field after the 50, and the search text is
            // upper-cased.
            Assert.Equal("SDEC REP1GET^50^^CARD", _backEnd.LastCall);
            Assert.Equal(2, clinicData.Rows.Count);
            // Through ref, lastSub comes back as the LASTSUB of the last row, ready for the next
            // page.
            Assert.Equal("CARDIO REHAB", lastSub);

            _backEnd.Reply("SDEC DISCLIN", BackEnd.Table("T00010IEN^T00030NAME", "610^OLD CLINIC"));
            Assert.Equal("610", _service.GetDisabledClinics().Single().Id);

            // The management report's calls hand their reply, or the server's error, to the callback.
            _backEnd.Reply("SDEC MGMTRPT FILTERS", "<VAFacility ID=\"442\"/>");
            Assert.Equal("<VAFacility ID=\"442\"/>", await Completed(done => _service.GetEncounterDataFilterData(done)));

            _backEnd.Reply("SDEC MGMTRPT DATA", "-1^No encounters in the period");
            // A reply beginning "-1^" reaches the callback as an RPCException instead of a string.
            // Its message contains the text that follows the caret.
            var error = Assert.IsType<RPCException>(await Completed(done => _service.GetEncounterDataReportData("D", "3250101", "3250131", done)));
            Assert.Equal("SDEC MGMTRPT DATA^D^3250101^3250131", _backEnd.LastCall);
            Assert.Contains("No encounters in the period", error.Message);
        }

        /// <summary>
        /// Turns the service's completion callback into a Task whose result is the callback's
        /// args.Result. The task finishes only when the service calls back, so an await here waits
        /// for as long as that takes. A second callback would throw, because SetResult rejects a
        /// task that is already complete.
        /// </summary>
        private static Task<object> Completed(Action<AsyncValidatableModel.WorkCompletedMethod> call)
        {
            var result = new TaskCompletionSource<object>();
            call((sender, args) => result.SetResult(args.Result));
            return result.Task;
        }
    }
}
