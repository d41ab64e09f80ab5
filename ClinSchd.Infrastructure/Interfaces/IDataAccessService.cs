/*
 * Declares the patient lookups and reference lists of the data-access contract. With the other
 * partial declarations it forms one IDataAccessService, which AppointmentRequest and ContactInfo
 * take in their constructors.
 */
using System.Collections.Generic;
using ClinSchd.Infrastructure.Models;

namespace ClinSchd.Infrastructure.Interfaces
{
    /// <summary>
    /// The back-end data calls the screens and models make.
    /// </summary>
    public partial interface IDataAccessService
    {
        bool IsSensitive(string patientIen);
        IList<Patient> GetPatients(string searchString, int maxRecords);
        Patient GetPatientInfo(string patientIen);
        List<Ethnicity> GetEthnicities();
        Ethnicity GetEthnicity(string patientIen);
        string GetPatientWard(string patientIen);
        IList<Country> GetCountries();
        IEnumerable<Race> GetRaces();
        IEnumerable<Provider> GetProvidersByClinic(string clinicIen);
        IList<SchdResource> GetSdecHResources(string hospitalLocation);
    }
}
