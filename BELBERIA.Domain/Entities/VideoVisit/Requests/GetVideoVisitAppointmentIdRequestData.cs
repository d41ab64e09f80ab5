/*
 * Holds the patient IEN, resource id and appointment date used to look up a video visit
 * appointment id. All three are Required.
 */
using System.ComponentModel.DataAnnotations;
using System;

namespace BELBERIA.Domain.Entities.VideoVisit.Requests
{
    public class GetVideoVisitAppointmentIdRequestData
    {
        [Required]
        public string PatientIen { get; set; }

        [Required]
        public string ResourceId { get; set; }

        /// <summary>
        /// Nullable so that Required can flag a missing date. The constructor takes a non-nullable
        /// DateTime, so it always sets a value.
        /// </summary>
        [Required]
        public DateTime? AppointmentDate{ get; set; }

        public GetVideoVisitAppointmentIdRequestData(string patientIen, string resourceId, DateTime appointmentDate)
        {
            PatientIen = patientIen;
            ResourceId = resourceId;
            AppointmentDate = appointmentDate;
        }
    }
}
