using ClinSchd.Infrastructure.Interfaces;

namespace ClinSchd.Infrastructure.Models
{
    /// <summary>
    /// A patient's address and phones.
    /// </summary>
    public class ContactInfo : MonitoredValuesBaseClass
    {
        protected readonly IDataAccessService DataAccessService;

        public ContactInfo(IDataAccessService dataAccessService, string patientIEN)
        {
            DataAccessService = dataAccessService;
            PatientIEN = patientIEN;
        }

        public string PatientIEN { get; set; }
    }
}
