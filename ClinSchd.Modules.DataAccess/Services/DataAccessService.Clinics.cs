using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Models;

namespace ClinSchd.Modules.DataAccess.Services
{
    /// <summary>
    /// Clinics, resources, providers, appointment types, stop codes, holidays, prohibited clinics,
    /// schedulers and the reports' data. A search answers at most Keys.ClinicResourceSearchMaxRecords
    /// rows, each with the LASTSUB the next page starts from (empty after the last page).
    /// </summary>
    public partial class DataAccessService
    {
        // Procedures Keys.RpcCalls does not name, and nothing else in the tree names either.
        private const string HolidaysRpc = "SDEC HOLIDAY";
        private const string EwlClinicsRpc = "SDEC WLCLIN";
        private const string DisabledClinicsRpc = "SDEC DISCLIN";
        private const string ClinicStopCodesRpc = "SDEC STOPCODES";
        private const string EncounterFiltersRpc = "SDEC MGMTRPT FILTERS";
        private const string EncounterDataRpc = "SDEC MGMTRPT DATA";

        /// <summary>
        /// The resource procedure's parameters: resource id, resource name, clinic IEN, and the
        /// inactive and consult checks ("1"/"0"). A resource keeps, as Clinic, its clinic among the
        /// PtCSch clinics (none when it has no PtCSch reminder letter).
        /// </summary>
        public SchdResource GetSdecResource(string resourceId)
        {
            return Resource(resourceId, string.Empty);
        }

        public SchdResource GetSdecResourceByName(string resourceName)
        {
            return Resource(string.Empty, resourceName);
        }

        public string GetResourceIdByClinicIdAndName(string clinicIen, string clinicName, bool checkInactive, bool checkConsult)
        {
            var table = Table(Keys.RpcCalls.SdecResource, string.Empty, clinicName, clinicIen, checkInactive ? "1" : "0", checkConsult ? "1" : "0");
            return table.Rows.Count == 0 ? string.Empty : Col(table.Rows[0], "RESOURCEID");
        }

        /// <summary>The resources of a hospital location (a clinic's name), cached per name.</summary>
        public IList<SchdResource> GetSdecHResources(string hospitalLocation)
        {
            return Cached(Keys.Tables.HospLocCache, hospitalLocation, () => new DataTableCache(Table(Keys.RpcCalls.HospitalLocations, hospitalLocation)))
                .Table.Rows.Cast<DataRow>().Select(ToResource).ToList();
        }

        /// <summary>A null lastSub asks for the first page.</summary>
        public IList<SchdResource> SearchSdecHResources(string searchString, string lastSub)
        {
            return Table(Keys.RpcCalls.HospitalLocations, searchString, lastSub, Keys.ClinicResourceSearchMaxRecords.ToString())
                .Rows.Cast<DataRow>().Select(ToResource).ToList();
        }

        /// <summary>
        /// The clinic procedure's parameters: clinic IEN, name (or search text), the PtCSch-only flag
        /// and the number of rows. A clinic looked up by IEN and name is cached.
        /// </summary>
        public IList<Clinic> GetPtCSchClinics(string clinicIen, string clinicName)
        {
            return Cached(Keys.Tables.SdecClinSet, new DataTableKey(clinicIen, clinicName), () => new DataTableCache(Table(Keys.RpcCalls.ClinSet, clinicIen, clinicName)))
                .Table.Rows.Cast<DataRow>().Select(ToClinic).ToList();
        }

        public IList<Clinic> SearchPtCSchClinics(string searchString, string ptCSchOnly = "")
        {
            return Table(Keys.RpcCalls.ClinSet, string.Empty, searchString, ptCSchOnly, Keys.ClinicResourceSearchMaxRecords.ToString())
                .Rows.Cast<DataRow>().Select(ToClinic).ToList();
        }

        public bool ClinicExists(string clinicName)
        {
            return SearchPtCSchClinics(clinicName).Any(c => string.Equals(c.Name, clinicName, StringComparison.OrdinalIgnoreCase));
        }

        public bool ServiceExists(string serviceName)
        {
            return GetApptServiceSpecialties(serviceName).Any(s => string.Equals(s.Name, serviceName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The wait-list clinic IEN of the clinic of that name or abbreviation; "" when it has none.</summary>
        public string GetEwlClinicIen(string clinicName)
        {
            var clinic = GetEwlClinics(clinicName).FirstOrDefault(c => string.Equals(c.Name, clinicName, StringComparison.OrdinalIgnoreCase)
                                                                       || string.Equals(c.AlternateName, clinicName, StringComparison.OrdinalIgnoreCase));
            return clinic == null ? string.Empty : clinic.AlternateValue;
        }

        /// <summary>
        /// Wait-list clinics: HOSPITAL_LOCATION_ID (Value), HOSPITAL_LOCATION (Name, CombinedName),
        /// ABBR (AlternateName) and WL_CLINIC_IEN (AlternateValue, the wait-list clinic).
        /// </summary>
        public IList<NameValue> GetEwlClinics(string searchString)
        {
            return Table(EwlClinicsRpc, searchString).Rows.Cast<DataRow>().Select(row => new NameValue(Col(row, "HOSPITAL_LOCATION"), Col(row, "HOSPITAL_LOCATION_ID"))
            {
                CombinedName = Col(row, "HOSPITAL_LOCATION"),
                AlternateName = Col(row, "ABBR"),
                AlternateValue = Col(row, "WL_CLINIC_IEN")
            }).ToList();
        }

        /// <summary>Null when the clinic has no default type.</summary>
        public AppointmentType GetDefaultClinicAppointmentType(string clinicIen, string clinicName = "", string ptCSch = "")
        {
            return Table(Keys.RpcCalls.GetAppointmentType, clinicIen, clinicName, ptCSch).Rows.Cast<DataRow>().Select(ToAppointmentType).FirstOrDefault();
        }

        public IList<AppointmentType> GetAppointmentTypes(string patientIen)
        {
            return Table(Keys.RpcCalls.AppointmentTypes, patientIen).Rows.Cast<DataRow>().Select(ToAppointmentType).ToList();
        }

        public bool? GetClinicStopInfo(string patientIen, string clinicIen)
        {
            return NewToStop(Keys.RpcCalls.ClinicStop, patientIen, clinicIen);
        }

        public bool? GetServiceStopInfo(string patientIen, string service)
        {
            return NewToStop(Keys.RpcCalls.ServiceStop, patientIen, service);
        }

        /// <summary>The clinic's stop codes as the server sends them, "primary^credit".</summary>
        public string GetClinicStopCodes(List<string> parameters)
        {
            return Repository.CallVistaRpcString(ClinicStopCodesRpc, parameters);
        }

        public IList<Provider> GetProviders(string searchString)
        {
            return Table(Keys.RpcCalls.GetProviders, searchString).Rows.Cast<DataRow>().Select(ToProvider).ToList();
        }

        public IList<Provider> GetPtCSchProviders(string searchString)
        {
            return Table(Keys.RpcCalls.PtCSchProviders, searchString).Rows.Cast<DataRow>().Select(ToProvider).ToList();
        }

        /// <summary>The clinic's providers, DEFAULT marking its default one; cached per clinic.</summary>
        public IEnumerable<Provider> GetProvidersByClinic(string clinicIen)
        {
            return Cached(Keys.Tables.ProvClinCache, clinicIen, () => new DataTableCache(Table(Keys.RpcCalls.ProviderByClinics, clinicIen)))
                .Table.Rows.Cast<DataRow>().Select(ToProvider).ToList();
        }

        /// <summary>
        /// The holiday's name, "" on other days. The holidays (DATE, a FileMan date, and NAME) are
        /// read once into Keys.Holidays.
        /// </summary>
        public string IsHoliday(DateTime date)
        {
            if (Keys.Holidays == null)
                Keys.Holidays = Table(HolidaysRpc).Rows.Cast<DataRow>()
                    .Select(row => new CHoliday { Date = Col(row, "DATE").ConvertFromFilemanDateTime(), Name = Col(row, "NAME") }).ToList();
            var holiday = Keys.Holidays.FirstOrDefault(h => h.Date.Date == date.Date);
            return holiday == null ? string.Empty : holiday.Name;
        }

        /// <summary>The clinic's HOLIDAYS value; false for a clinic the server does not return.</summary>
        public bool ClinicCanBookOnHoliday(string hospitalLocationId)
        {
            var clinic = GetPtCSchClinics(hospitalLocationId, null).FirstOrDefault();
            return clinic != null && clinic.ClinicCanBookOnHolidays;
        }

        /// <summary>
        /// The server answers for the signed-on user: PROHIBITED "1" when the clinic is closed to
        /// them. The answer is cached per clinic; showMessage tells the user.
        /// </summary>
        public bool IsProhibitedClinic(string clinicName, string hospitalLocationId, bool showMessage)
        {
            var table = Cached(Keys.Tables.ProhibitedClinicCache, new DataTableKey(hospitalLocationId, clinicName),
                () => new DataTableCache(Table(Keys.RpcCalls.ProhibitedUsers, hospitalLocationId, clinicName))).Table;
            var prohibited = table.Rows.Count > 0 && Keys.Methods.StrToBool(Col(table.Rows[0], "PROHIBITED"));
            if (prohibited && showMessage)
                AlertProhibitedClinic(clinicName);
            return prohibited;
        }

        private static void AlertProhibitedClinic(string clinicName)
        {
            Keys.WarnUser(null, "You are not allowed to schedule in the prohibited clinic " + clinicName + ".", "Prohibited Clinic");
        }

        public IList<DisabledClinic> GetDisabledClinics()
        {
            return Table(DisabledClinicsRpc).Rows.Cast<DataRow>()
                .Select(row => new DisabledClinic { Id = Col(row, "IEN"), Name = Col(row, "NAME") }).ToList();
        }

        public List<ScheduleUser> GetSchedulers()
        {
            return Table(Keys.RpcCalls.GetResourceUsers).Rows.Cast<DataRow>()
                .Select(row => new ScheduleUser { Ien = Col(row, "IEN"), Name = Col(row, "NAME") }).ToList();
        }

        /// <summary>
        /// One table, a row per scheduler with the columns the audit report reads; the dates go as
        /// FileMan dates, an empty user IEN asks for every scheduler.
        /// </summary>
        public List<DataTable> GetAuditReportData(DateTime? startDate, DateTime? endDate, string scheduleUserIen, string filter)
        {
            return new List<DataTable>
            {
                Table(Keys.RpcCalls.CompiledAuditReportRpc, startDate?.ConvertToFilemanDateTime(), endDate?.ConvertToFilemanDateTime(), scheduleUserIen, filter)
            };
        }

        /// <summary>A page of the clinic report; lastSub becomes the key of the next page.</summary>
        public DataTable GetClinicData(int pageSize, ref string lastSub, ref string searchString)
        {
            var table = Table(Keys.RpcCalls.ClinicReportRpc, pageSize.ToString(), lastSub, searchString);
            lastSub = table.Rows.Count == 0 ? string.Empty : Col(table.Rows[table.Rows.Count - 1], "LASTSUB");
            return table;
        }

        /// <summary>The management report's filter XML, handed to workCompleted as Result.</summary>
        public void GetEncounterDataFilterData(AsyncValidatableModel.WorkCompletedMethod workCompleted)
        {
            RunAsync(() => Reply(EncounterFiltersRpc, new List<string>()), workCompleted);
        }

        /// <summary>The management report's data XML, handed to workCompleted as Result.</summary>
        public void GetEncounterDataReportData(string reportType, string beginDate, string endDate, AsyncValidatableModel.WorkCompletedMethod workCompleted)
        {
            RunAsync(() => Reply(EncounterDataRpc, new List<string> { reportType, beginDate, endDate }), workCompleted);
        }

        private SchdResource Resource(string resourceId, string resourceName)
        {
            var table = Cached(Keys.Tables.SdecResources, new DataTableKey(resourceId, resourceName),
                () => new DataTableCache(Table(Keys.RpcCalls.SdecResource, resourceId, resourceName))).Table;
            if (table.Rows.Count == 0)
                return null;

            var resource = ToResource(table.Rows[0]);
            if (resource.HOSPITAL_LOCATION_ID != string.Empty)
                resource.Clinic = GetPtCSchClinics(resource.HOSPITAL_LOCATION_ID, resource.ClinicName).FirstOrDefault();
            return resource;
        }

        /// <summary>NEW "1" when the patient is new to the clinic's (or service's) stop; null with no answer.</summary>
        private static bool? NewToStop(string rpc, string patientIen, string ien)
        {
            var table = Table(rpc, patientIen, ien);
            var value = table.Rows.Count == 0 ? string.Empty : Col(table.Rows[0], "NEW");
            return value == string.Empty ? (bool?)null : Keys.Methods.StrToBool(value);
        }

        /// <summary>A text reply; "-1^message" is thrown as an RPCException.</summary>
        private static string Reply(string rpc, List<string> parameters)
        {
            var reply = Repository.CallVistaRpcString(rpc, parameters);
            if (reply.StartsWith("-1"))
                throw new RPCException(rpc + ": " + reply.Piece("^", 2));
            return reply;
        }

        /// <summary>Runs the call on a worker; workCompleted gets its reply, or the exception it threw, as Result.</summary>
        private static void RunAsync(Func<object> call, AsyncValidatableModel.WorkCompletedMethod workCompleted)
        {
            var worker = new BackgroundWorker();
            worker.DoWork += (s, e) =>
            {
                try { e.Result = call(); }
                catch (Exception ex) { e.Result = ex; }
            };
            worker.RunWorkerCompleted += (s, e) => workCompleted(s, e);
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// A resource: RESOURCEID, RESOURCE_NAME, HOSPITAL_LOCATION_ID, CLINNAME, STOP_CODE_ID,
        /// INACTIVATE_DT, REACTIVATE_DT and LASTSUB.
        /// </summary>
        private static SchdResource ToResource(DataRow row)
        {
            return new SchdResource
            {
                RESOURCEID = Col(row, "RESOURCEID"),
                RESOURCE_NAME = Col(row, "RESOURCE_NAME"),
                HOSPITAL_LOCATION_ID = Col(row, "HOSPITAL_LOCATION_ID"),
                ClinicName = Col(row, "CLINNAME"),
                StopCodeNumber = Col(row, "STOP_CODE_ID"),
                InactiveDate = Col(row, "INACTIVATE_DT"),
                ReactivatedDate = Col(row, "REACTIVATE_DT"),
                LastSub = Col(row, "LASTSUB")
            };
        }

        /// <summary>
        /// A clinic: HOSPITAL_LOCATION_ID, HOSPITAL_LOCATION (the name shown, abbreviation first),
        /// CLINNAME, ABBR, HOLIDAYS ("Y": bookable on holidays), HOUR_DISPLAY_BEGIN, TELEHEALTH and
        /// LASTSUB (set while more records follow).
        /// </summary>
        private Clinic ToClinic(DataRow row)
        {
            return new Clinic(this)
            {
                HospitalLocationId = Col(row, "HOSPITAL_LOCATION_ID"),
                HospitalLocation = Col(row, "HOSPITAL_LOCATION"),
                ClinicName = Col(row, "CLINNAME"),
                ABBR = Col(row, "ABBR"),
                HOLIDAYS = Col(row, "HOLIDAYS"),
                HOUR_DISPLAY_BEGIN = Col(row, "HOUR_DISPLAY_BEGIN"),
                IsTelehealthClinic = Keys.Methods.StrToBool(Col(row, "TELEHEALTH")),
                MoreRecords = Col(row, "LASTSUB") != string.Empty
            };
        }

        private static Provider ToProvider(DataRow row)
        {
            return new Provider { IEN = Col(row, "IEN"), Name = Col(row, "NAME"), IsDefaultProvider = Keys.Methods.StrToBool(Col(row, "DEFAULT")) };
        }

        private static AppointmentType ToAppointmentType(DataRow row)
        {
            return new AppointmentType { Ien = Col(row, "IEN"), Name = Col(row, "NAME") };
        }
    }
}
