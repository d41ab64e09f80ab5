/*
 * Carries the required patient IEN for an insurance verification check, set through the
 * constructor.
 */
using System.ComponentModel.DataAnnotations;

namespace BELBERIA.Domain.Entities.Patient.Requests
{
    public class GetInsuranceValidationRequestData
    {
        [Required]
        public string PatientIen { get; set; }

        public GetInsuranceValidationRequestData(string patientIen)
        {
            PatientIen = patientIen;
        }
    }
}
