/*
 * Declares the patient part of the data-access contract: patient details and selection prompts,
 * demographics, special needs, eligibilities, disabilities and future appointments. It also covers
 * the lookup lists of states, religions, marital statuses, linked cities and consult urgencies.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using ClinSchd.Infrastructure.Models;

namespace ClinSchd.Infrastructure.Interfaces
{
    /// <summary>
    /// Patient calls: details, selection prompts, demographics and special needs, lookups and
    /// future appointments.
    /// </summary>
    public partial interface IDataAccessService
    {
        /// <summary>
        /// Takes the patient by reference and also returns one, so the caller's variable may be
        /// replaced as well as read.
        /// </summary>
        Patient GetPatient(ref Patient patient);
        string GetPatientSelectionPrompts(string patientIen, ref Patient patient, bool checkSimilarRecords = true, bool showFlags = false);
        bool SetPatientDemographics(Patient patient);
        DataTable GetPatientSpecialNeedsPreferences(string patientIen);
        /// <summary>
        /// Overload of the call above that fills a SpecialNeedsPreferences passed by reference
        /// instead of returning a DataTable.
        /// </summary>
        void GetPatientSpecialNeedsPreferences(string patientIen, ref SpecialNeedsPreferences specialNeedsPreferences);
        bool SetPatientSpecialNeedsPreferences(string patientIen, SpecialNeedsPreferences specialNeedsPreferences);
        DataTable GetPatientEligibilities(string patientIen);
        PatientDisabilities GetPatientDisabilities(string patientIen);
        ObservableCollection<FuturePatientAppointment> GetFutureAppointments(string patientIen, DateTime? fromDate = null);
        IList<State> GetStates();
        IList<Religion> GetReligionList();
        IList<MaritalStatus> GetMaritalStatusList();
        List<ZipLinkInfo> GetLinkedCityState(string zipCode);
        List<ConsultUrgency> GetConsultUrgencyValues();
    }
}
