/*
 * Carries the patient ICN and JWT for a mobile GFE lookup. The constructor sets both, and Required
 * rejects a null or empty value.
 */
using System.ComponentModel.DataAnnotations;

namespace BELBERIA.Domain.Entities.VideoVisit.Requests
{
    public class GetMobileGfeByPatientIcnRequestData
    {
        [Required] public string PatientICN { get; set; }
        [Required] public string Jwt { get; set; }

        public GetMobileGfeByPatientIcnRequestData(string patientIcn, string jwt)
        {
            PatientICN = patientIcn;
            Jwt = jwt;
        }
    }
}
