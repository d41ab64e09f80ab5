/*
 * Holds one [Required] string, which is set through the constructor.
 */
using System.ComponentModel.DataAnnotations;

namespace BELBERIA.Domain.Entities.AppointmentRequest.Requests
{
    public class GetAppointmentRequestRequestData
    {
        [Required]
        public string PatientIen { get; set; }

        /// <summary>
        /// A null argument still builds the object; the [Required] check fails only at validation.
        /// </summary>
        public GetAppointmentRequestRequestData(string patientIen)
        {
            PatientIen = patientIen;
        }
    }
}
