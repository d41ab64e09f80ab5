using ClinSchd.Infrastructure.Interfaces;

namespace ClinSchd.Infrastructure.Models
{
    /// <summary>
    /// A patient's temporary address and phone.
    /// </summary>
    public class TempContactInfo : ContactInfo
    {
        public TempContactInfo(IDataAccessService dataAccessService, string patientIEN)
            : base(dataAccessService, patientIEN)
        {
        }
    }
}
