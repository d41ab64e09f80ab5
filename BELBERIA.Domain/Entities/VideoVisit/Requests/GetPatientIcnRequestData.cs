/*
 * Wraps a single patient IEN for an ICN lookup. Required rejects a null or empty value.
 */
using System.ComponentModel.DataAnnotations;

namespace BELBERIA.Domain.Entities.VideoVisit.Requests
{
    public class GetPatientIcnRequestData
    {
        [Required]
        public string PatientIen { get; set; }

        public GetPatientIcnRequestData(string patientIen)
        {
            PatientIen = patientIen;
        }
    }
}
