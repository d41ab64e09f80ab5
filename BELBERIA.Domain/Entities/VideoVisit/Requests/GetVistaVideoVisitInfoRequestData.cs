/*
 * Holds the patient IEN, clinic IEN and appointment date-time text for a VistA video visit info
 * lookup. All three are Required.
 */
using System.ComponentModel.DataAnnotations;

namespace BELBERIA.Domain.Entities.VideoVisit.Requests
{
    public class GetVistaVideoVisitInfoRequestData
    {
        [Required]
        public string PatientIen { get; set; }

        [Required]
        public string ClinicIen { get; set; }
        
        /// <summary>
        /// Kept as text. Only Required checks it, with no check on its format.
        /// </summary>
        [Required]
        public string AppointmentDateTime { get; set; }

        public GetVistaVideoVisitInfoRequestData(string patientIen, string clinicIen, string appointmentDateTime)
        {
            PatientIen = patientIen;
            ClinicIen = clinicIen;
            AppointmentDateTime = appointmentDateTime;
        }
    }
}
