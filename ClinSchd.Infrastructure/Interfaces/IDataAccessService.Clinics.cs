/*
 * Declares the clinic and resource side of the data-access contract: resource and clinic lookups,
 * appointment types, clinic and service stop checks, providers, holiday and prohibited-clinic
 * checks, schedulers and report data. It is one part of a partial interface, so any implementing
 * class must supply these members together with those of the other IDataAccessService parts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ClinSchd.Infrastructure.Models;

namespace ClinSchd.Infrastructure.Interfaces
{
    /// <summary>
    /// Clinics, resources, providers, appointment types, stop codes, holidays, prohibited clinics,
    /// schedulers and the reports' data.
    /// </summary>
    public partial interface IDataAccessService
    {
        SchdResource GetSdecResource(string resourceId);
        SchdResource GetSdecResourceByName(string resourceName);
        IList<SchdResource> SearchSdecHResources(string searchString, string lastSub);
        string GetResourceIdByClinicIdAndName(string clinicIen, string clinicName, bool checkInactive, bool checkConsult);
        IList<Clinic> GetPtCSchClinics(string clinicIen, string clinicName);
        IList<Clinic> SearchPtCSchClinics(string searchString, string ptCSchOnly = "");
        bool ClinicExists(string clinicName);
        bool ServiceExists(string serviceName);
        string GetEwlClinicIen(string clinicName);
        IList<NameValue> GetEwlClinics(string searchString);
        AppointmentType GetDefaultClinicAppointmentType(string clinicIen, string clinicName = "", string ptCSch = "");
        IList<AppointmentType> GetAppointmentTypes(string patientIen);
        /// <summary>
        /// Returns a nullable bool, so callers must handle a third, null outcome besides true and
        /// false. The service-stop call below works the same way.
        /// </summary>
        bool? GetClinicStopInfo(string patientIen, string clinicIen);
        bool? GetServiceStopInfo(string patientIen, string service);
        string GetClinicStopCodes(List<string> parameters);
        IList<Provider> GetProviders(string searchString);
        IList<Provider> GetPtCSchProviders(string searchString);
        string IsHoliday(DateTime date);
        bool ClinicCanBookOnHoliday(string hospitalLocationId);
        bool IsProhibitedClinic(string clinicName, string hospitalLocationId, bool showMessage);
        IList<DisabledClinic> GetDisabledClinics();
        List<ScheduleUser> GetSchedulers();
        List<DataTable> GetAuditReportData(DateTime? startDate, DateTime? endDate, string scheduleUserIen, string filter);
        /// <summary>
        /// lastSub and searchString are passed by reference, so the implementation can hand back
        /// new values for the caller to keep for its next page of pageSize rows.
        /// </summary>
        DataTable GetClinicData(int pageSize, ref string lastSub, ref string searchString);
        /// <summary>
        /// Returns void, so any result reaches the caller only through workCompleted, the handler
        /// type that AsyncValidatableModel declares.
        /// </summary>
        void GetEncounterDataFilterData(AsyncValidatableModel.WorkCompletedMethod workCompleted);
        void GetEncounterDataReportData(string reportType, string beginDate, string endDate, AsyncValidatableModel.WorkCompletedMethod workCompleted);
    }
}
