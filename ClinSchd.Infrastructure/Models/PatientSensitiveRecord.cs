/*
 * Carries a single flag telling whether a patient's record is sensitive.
 */
namespace ClinSchd.Infrastructure.Models
{
    public class PatientSensitiveRecord
    {
        public bool IsSensitiveRecord { get; set; }
    }
}
