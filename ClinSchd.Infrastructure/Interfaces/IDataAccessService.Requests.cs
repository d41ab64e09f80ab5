/*
 * Declares the request side of the data-access contract: reading and closing appointment,
 * wait-list and PtCSch requests, locking, MRTC parent and child links, contact attempts, consults,
 * appointments, cancellation and conflict checks, user preferences and service lists.
 * AppointmentRequest calls GetEwlServiceSpecialties, GetApptServiceSpecialties and
 * GetPtCSchAppointmentTypes. It caches the results of the first and last, so each is called at
 * most once per request instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ClinSchd.Infrastructure.Models;

namespace ClinSchd.Infrastructure.Interfaces
{
    /// <summary>
    /// Appointment requests, the wait list, MRTC series, contact attempts, appointments and
    /// their conflicts.
    /// </summary>
    public partial interface IDataAccessService
    {
        AppointmentRequest GetApptRequestByRequestIEN(string requestIen);
        AppointmentRequest GetEwlApptRequest(string requestIen);
        AppointmentRequest GetPtCSchApptRequest(string requestIen);
        IList<AppointmentRequest> GetEwlAppointmentRequests(DataTable waitListTable, bool addToWaitList);
        IList<AppointmentRequest> GetApptAppointmentRequests(DataTable requestTable);
        List<AppointmentRequest> LoadAllVeteranAppointmentRequests();
        IList<NonDisplayPatientRequest> GetNonDisplayPatientRequests(string patientIen, string clinicIen);
        /// <summary>
        /// Besides the bool result, the caller owns errorMessages and passes it in for the
        /// implementation to add to.
        /// </summary>
        bool GetFilteredWaitListRecords(string filters, string lastRecord, bool newQuery, string sort, List<string> errorMessages);
        /// <summary>
        /// userName is passed by reference, so a value can come back to the caller alongside the
        /// bool.
        /// </summary>
        bool UnlockAppointmentRequest(string lockId, ref string userName, bool force);
        string ARClose(string requestIen, string disposition);
        string ReopenWaitListRecordAfterCancelAppointment(string requestType, string requestIen, string appointmentId,
            string patientName, string patientIen, string desiredDate, bool showMessage);
        string SetMRTCChildRequest(AppointmentRequest request, string requestIen);
        string UpdateMRTCChildLinks(string parentRequestIen, List<string> childLinks);
        string UpdateMRTCChildPreferredDates(string parentRequestIen, List<DateTime> preferredDates);
        int GetMRTCParentBookedAppointmentsCount(string parentRequestIen);
        /// <summary>
        /// Returns a count and also takes the caller's string list preferredDates, unlike
        /// UpdateMRTCChildPreferredDates, which takes DateTime values.
        /// </summary>
        int GetMRTCChildPreferredDates(string parentRequestIen, List<string> preferredDates);
        bool FindAndFixOrphanedMRTCChild(AppointmentRequest request);
        bool FindAndFixOrphanedMRTCChild(AppointmentRequest request, string appointmentId);
        string GetContactAttempts(List<string> parameters);
        string GetConsultDetails(string consultIen);
        SchdAppointment GetAppointmentByAppointmentID(string appointmentId);
        string CancelAppointment(CancelAppointment cancelAppointment, SchdAppointment appointment);
        /// <summary>
        /// displayConfirmPrompt is an out value, so every implementation must set it before
        /// returning, whatever the bool result.
        /// </summary>
        bool CheckConflictAppointment(string caption, string resourceName, string patientIen, string patientName,
            DateTime startTime, DateTime endTime, out bool displayConfirmPrompt, string appointmentId);
        string GetPrerequisites(string requestIen);
        string SaveUserPreferences(List<string> lines);
        List<string> GetUserPreferences();
        IList<AppointmentType> GetPtCSchAppointmentTypes();
        IList<ServiceSpecialty> GetEwlServiceSpecialties();
        IList<ServiceSpecialty> GetApptServiceSpecialties(string searchString);
    }
}
