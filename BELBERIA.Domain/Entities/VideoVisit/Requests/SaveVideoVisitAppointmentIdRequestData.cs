/*
 * Stores the video visit service's appointment id against a patient, clinic and date; all four
 * fields are marked required.
 */
using System.ComponentModel.DataAnnotations;
using System;

namespace BELBERIA.Domain.Entities.VideoVisit.Requests
{
    public class SaveVideoVisitAppointmentIdRequestData
    {
        [Required]
        public string PatientIen { get; set; }

        [Required]
        public string ClinicIen { get; set; }

        [Required]
        public DateTime? AppointmentDate { get; set; }

        /// <summary>
        /// The video visit service's id, set once that service has made the visit.
        /// </summary>
        [Required]
        public string VideoVisitAppointmentId { get; set; }

        /// <summary>
        /// The video visit id is not set here, so validation fails until a caller assigns it; the
        /// date is always non-null from this constructor.
        /// </summary>
        public SaveVideoVisitAppointmentIdRequestData(string patientIen, string clinicIen, DateTime appointmentDate)
        {
            PatientIen = patientIen;
            ClinicIen = clinicIen;
            AppointmentDate = appointmentDate;
        }
    }
}
