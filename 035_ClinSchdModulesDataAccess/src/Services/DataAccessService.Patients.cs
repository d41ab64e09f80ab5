using System;
using System.Collections.Generic;
using ClinSchd.Infrastructure.Models;

namespace ClinSchd.Modules.DataAccess.Services
{
    public partial class DataAccessService
    {
        public bool IsSensitive(string patientIen) { throw new NotImplementedException(); }
        public IList<Patient> GetPatients(string searchString, int maxRecords) { throw new NotImplementedException(); }
        public Patient GetPatientInfo(string patientIen) { throw new NotImplementedException(); }
        public List<Ethnicity> GetEthnicities() { throw new NotImplementedException(); }
        public Ethnicity GetEthnicity(string patientIen) { throw new NotImplementedException(); }
        public string GetPatientWard(string patientIen) { throw new NotImplementedException(); }
        public IList<Country> GetCountries() { throw new NotImplementedException(); }
        public IEnumerable<Race> GetRaces() { throw new NotImplementedException(); }
    }
}
