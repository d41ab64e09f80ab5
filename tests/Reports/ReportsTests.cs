/*
 * Drives the report view models (audit, clinic, veteran, non-display patients and management
 * filters) with replies registered on the BackEnd fixture. The tests check the RPC each model
 * sends and the records it builds, and for two reports also the workbook that
 * ExportReportToExcel.SaveWorkbook writes, read back with ClosedXML. Each report reads in one step
 * and shows in another, so a test calls the read method and passes its result to the matching show
 * or add method.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using ClinSchd.Modules.DataAccess.Services;
using ClinSchd.Modules.Reports.Reports;
using ClosedXML.Excel;
using Xunit;

namespace ClinSchd.Tests.Reports
{
    /// <summary>
    /// The reports' view models against the server stand-in: the data each report reads and shows,
    /// and the workbook the export writes. Their views are WPF and are left out.
    /// </summary>
    [Collection("Back end")]
    public class ReportsTests
    {
        /// <summary>
        /// Shared header for the audit replies, in the same type-and-width prefixed form as the
        /// other table headers: two identity columns followed by thirteen counts.
        /// </summary>
        private const string AuditColumns = "T00010USERIEN^T00030USERNAME^T00005CONTACTS^T00005APPTOPEN^T00005APPTMADE^T00005APPTCLSD^T00005MRTCOPEN^T00005MRTCCLSD^T00005EWLOPEN^T00005EWLMADE^T00005EWLCLSD^T00005PTCSOPEN^T00005PTCSMADE^T00005CNSLTMD^T00005APPTCXLD";
        /// <summary>
        /// Thirteen columns; every clinic row below must supply a field for each, empty ones
        /// included.
        /// </summary>
        private const string ClinicColumns = "T00030CLINNAME^T00030DIVNAME^T00010STOP_CODE_ID^T00030SERVICE^T00030DATE^T00030INACTIVATE_DT^T00030REACTIVATE_DT^T00030DEF-APPT-TYPE_NAME^T00250PROVIDERS^T00005APPTLEN^T00001VAPPTLEN^T00005MAXDAYS^T00030LASTSUB";
        private readonly BackEnd _backEnd;
        private readonly DataAccessService _service = new DataAccessService();

        public ReportsTests(BackEnd backEnd)
        {
            _backEnd = backEnd;
        }

        [Fact]
        public void AuditReportShowsEachSchedulersCountsAndExportsThemWithTotals()
        {
            _backEnd.Reply("SDEC RESUSER", BackEnd.Table("T00010IEN^T00030NAME", "12^ZED,ZOE", "5^ABLE,AL"));
            var model = new AuditReportViewModel(_service);
            // The picker pushes null when its item list is replaced, before any scheduler is set.
            model.SelectedScheduleUser = null;
            model.ShowScheduleUsers(_service.GetSchedulers());
            // ALL is put first and the schedulers follow in name order, even though the server
            // returned them in the other order.
            Assert.Equal(new[] { "ALL", "ABLE,AL", "ZED,ZOE" }, model.ScheduleUsers.Select(u => u.Name));

            // Two scheduler rows. TotalActions is the sum of the thirteen counts: 2+1+1+3 = 7 for
            // ABLE,AL and 4+2+1+1+1+1+1+1 = 12 for ZED,ZOE.
            _backEnd.Reply("SDEC SUMMGET2", BackEnd.Table(AuditColumns,
                "5^ABLE,AL^2^1^1^0^0^0^0^0^0^0^0^0^3", "12^ZED,ZOE^4^0^2^1^1^1^0^0^0^1^1^1^0"));
            model.StartDate = new DateTime(2025, 3, 1);
            model.ShowAuditData(model.ReadAuditData());

            // ALL asks for every scheduler; the end date follows the start by six days.
            Assert.Equal("SDEC SUMMGET2^3250301.000000^3250307.000000^^", _backEnd.LastCall);
            // Records keep the row order of the reply.
            Assert.Equal(new[] { "ABLE,AL", "ZED,ZOE" }, model.AuditRecords.Select(r => r.Scheduler));
            Assert.Equal(new[] { 7, 12 }, model.AuditRecords.Select(r => r.TotalActions));

            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");
            try
            {
                // The last argument true produces the Totals row checked below; the veteran export
                // passes false.
                ExportReportToExcel.SaveWorkbook(file, "Audit Report", model.ExportRecords(model.AuditRecords), true);
                using (var workbook = new XLWorkbook(file))
                {
                    var sheet = workbook.Worksheet("Audit Report");
                    Assert.Equal("SchedulerIEN", sheet.Cell(1, 1).GetString());
                    // Row 1 holds the headers, rows 2 and 3 the schedulers, and row 4 the Totals
                    // row.
                    Assert.Equal(new[] { "ABLE,AL", "ZED,ZOE", "Totals" }, Enumerable.Range(2, 3).Select(row => sheet.Cell(row, 2).GetString()));
                    // Totals sum each column: contacts give 2+4 = 6 in column 3, and total actions
                    // give 7+12 = 19 in column 16.
                    Assert.Equal(6, sheet.Cell(4, 3).GetValue<int>());
                    Assert.Equal(19, sheet.Cell(4, 16).GetValue<int>());
                    // The totals row is expected to be filled BabyBlue, checked at its first cell.
                    Assert.Equal(XLColor.BabyBlue, sheet.Cell(4, 1).Style.Fill.BackgroundColor);
                }
            }
            finally
            {
                // The workbook goes to a uniquely named temp file, which is deleted even when an
                // assertion above fails.
                File.Delete(file);
            }
        }

        [Fact]
        public void AuditReportWithNoRowsShowsNone()
        {
            // A header with no rows; the model must end with an empty record list rather than
            // fail.
            _backEnd.Reply("SDEC SUMMGET2", BackEnd.Table(AuditColumns));
            var model = new AuditReportViewModel(_service);
            model.ShowAuditData(model.ReadAuditData());
            Assert.Empty(model.AuditRecords);
        }

        [Fact]
        public void ClinicReportReadsPageAfterPageFromTheLastKey()
        {
            var model = new ClinicReportViewModel(_service);
            // Both strings are passed by ref, and ReadClinicPage writes the page's last key into
            // lastSub so the next call continues after it.
            string lastSub = string.Empty, search = string.Empty;

            // The PROVIDERS field holds entries split by '|', each with fields split by ';'. The
            // first entry's name becomes DefaultProv and its last field Variable. The other names
            // are joined with ';' into AdditionalProvs.
            _backEnd.Reply("SDEC REP1GET", BackEnd.Table(ClinicColumns,
                "CARDIOLOGY^ALBANY^303^MEDICINE^3/1/2020@0900^^^REGULAR^1;;SMITH;;YES|2;;JONES;;NO|3;;BROWN;;NO^30^V^90^CARDIOLOGY"));
            model.AddClinicRecords(model.ReadClinicPage(ref lastSub, ref search));
            // The first page asks for 100 rows, with an empty start key and an empty search.
            Assert.Equal("SDEC REP1GET^100^^", _backEnd.LastCall);
            Assert.Equal("CARDIOLOGY", lastSub);
            var cardiology = model.ClinicRecords.Single();
            Assert.Equal(new DateTime(2020, 3, 1), cardiology.CreateDT);
            Assert.Equal("SMITH", cardiology.DefaultProv);
            Assert.Equal("JONES;BROWN", cardiology.AdditionalProvs);
            Assert.Equal("YES", cardiology.Variable);
            Assert.Equal(30, cardiology.ApptLength);

            // A row whose date, provider and length fields are empty; ApptLength then reads as 0.
            _backEnd.Reply("SDEC REP1GET", BackEnd.Table(ClinicColumns, "DERMATOLOGY^ALBANY^304^MEDICINE^^^^^^^^^DERMATOLOGY"));
            model.AddClinicRecords(model.ReadClinicPage(ref lastSub, ref search));
            // The previous page's LASTSUB is sent as the start key, so each page follows on from
            // the last.
            Assert.Equal("SDEC REP1GET^100^CARDIOLOGY^", _backEnd.LastCall);
            Assert.Equal(new[] { "CARDIOLOGY", "DERMATOLOGY" }, model.ClinicRecords.Select(r => r.Clinic));
            Assert.Equal(0, model.ClinicRecords[1].ApptLength);

            // A search reads smaller pages.
            lastSub = string.Empty;
            search = "derm";
            model.ReadClinicPage(ref lastSub, ref search);
            // The search goes out upper-cased, and the page size drops to 50, which PageSize then
            // reports.
            Assert.Equal("SDEC REP1GET^50^^DERM", _backEnd.LastCall);
            Assert.Equal(50, model.PageSize);
        }

        [Fact]
        public void VeteranReportShowsTheRequestsAndExportsThem()
        {
            _backEnd.Reply("SDEC GET REQ BY TYPE VET JSON",
                "{\"ApptReq\":[{\"ApptReqIEN\":\"901\",\"RequestTypeI\":\"A\",\"PatientIEN\":\"71\",\"EnrollmentPriorityE\":\"GROUP 3\",\"InstitutionE\":\"ALBANY VAMC\",\"NumberOfCalls\":\"2\"}]}");
            _backEnd.Reply("SDEC GETREGA", BackEnd.Table("T00030IEN^T00030NAME"));
            _backEnd.Reply("DG SENSITIVE RECORD ACCESS", "0");
            var model = new VeteranReportViewModel(_service);
            model.ShowVeteranData(_service.LoadAllVeteranAppointmentRequests());

            // The record's Patient is built from the request's PatientIEN.
            Assert.Equal("71", model.VeteranRecords.Single().Patient.IEN);

            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");
            try
            {
                ExportReportToExcel.SaveWorkbook(file, "Veteran Report", model.ExportRecords(), false);
                using (var workbook = new XLWorkbook(file))
                {
                    // Row 2 is the first data row. The checks pick the number of calls, the
                    // enrollment priority and the institution by their column positions 5, 10 and
                    // 16.
                    var row = workbook.Worksheet("Veteran Report").Row(2);
                    Assert.Equal("2", row.Cell(5).GetString());
                    Assert.Equal("GROUP 3", row.Cell(10).GetString());
                    Assert.Equal("ALBANY VAMC", row.Cell(16).GetString());
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void NonDisplayPatientsReportListsTheRequestsOfThePatientAndClinic()
        {
            // The constructor reads the disabled clinics itself, so this reply must be registered
            // before the model is created.
            _backEnd.Reply("SDEC DISCLIN", BackEnd.Table("T00010IEN^T00030NAME", "610^OLD CLINIC"));
            var model = new NonPatientsDisplayViewModel(_service);
            Assert.Equal("OLD CLINIC", model.DisabledClinics.Single().Name);

            _backEnd.Reply("SDEC WLGET", BackEnd.Table("T00030PATIENTNAME^T00010PATIENTIEN^T00030CLINICNAME^T00030ORIGINATINGUSERNAME^T00030CURRENTSTATUS",
                "HIDDEN,HAL^7^OLD CLINIC^CLERK,ONE^OPEN"));
            model.LoadNonDisplayPatientRequests("7", model.DisabledClinics[0].Id);
            // The patient IEN and clinic Id go in the third and fourth fields, and the second
            // stays empty.
            Assert.Equal("SDEC WLGET^^7^610", _backEnd.LastCall);
            var request = model.NonDisplayPatientRequests.Single();
            Assert.Equal(new[] { "HIDDEN,HAL", "OLD CLINIC", "CLERK,ONE" }, new[] { request.PatientName, request.WlSpecificClinic, request.OriginatingUserName });
        }

        [Fact]
        public async Task ManagementReportFiltersChainReportTypesAggregatesAndDates()
        {
            // One facility with two report types; the second, Empty, has no date aggregates.
            _backEnd.Reply("SDEC MGMTRPT FILTERS",
                "<VAFacility Name=\"ALBANY\" ID=\"500\"><ReportType ReportType=\"Demand\">" +
                "<DateAggregate DateAgg=\"Quarter\"><Date DateName=\"Q3-2021\"/></DateAggregate>" +
                "<DateAggregate DateAgg=\"Week\"><Date BeginDate=\"07/04/2021\" EndDate=\"07/10/2021\"/></DateAggregate>" +
                "</ReportType><ReportType ReportType=\"Empty\"/></VAFacility>");
            var result = new TaskCompletionSource<object>();
            // GetEncounterDataFilterData reports through a callback, and the TaskCompletionSource
            // turns that callback into something the test can await.
            _service.GetEncounterDataFilterData((sender, args) => result.SetResult(args.Result));
            var doc = new XmlDocument();
            doc.LoadXml((string)await result.Task);

            var root = new FilterRoot(doc.DocumentElement);
            // Single shows that the report type without aggregates is dropped. Name keeps the
            // server's text, while Value holds the short code D.
            var reportType = root.SubFilterList.Single();
            Assert.Equal(new[] { "Demand", "D" }, new[] { reportType.Name, reportType.Value });
            var quarter = reportType.SubFilterList[0].SubFilterList.Single();
            // The aggregate's value is Q, and a named date gets a date as its value instead of its
            // name.
            Assert.Equal(new[] { "Q", "07/01/2021" }, new[] { reportType.SubFilterList[0].Value, quarter.Value });
            var week = reportType.SubFilterList[1].SubFilterList.Single();
            // A week date has no name of its own, so its Name is the begin and end dates joined
            // with '-'.
            Assert.Equal(new[] { "07/04/2021-07/10/2021", "07/04/2021", "07/10/2021" }, new[] { week.Name, week.BeginDate, week.EndDate });
        }
    }
}
