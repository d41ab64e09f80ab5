/*
 * Carries the patient IEN, resource id and appointment date for deleting a video visit's
 * appointment id. AppointmentDate is nullable so that Required can check it, but the constructor
 * always supplies a value.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace BELBERIA.Domain.Entities.VideoVisit.Requests
{
    public class DeleteVideoVisitAppointmentIdRequestData
    {
        [Required]
        public string PatientIen { get; set; }

        [Required]
        public string ResourceId { get; set; }

        [Required]
        public DateTime? AppointmentDate { get; set; }

        public DeleteVideoVisitAppointmentIdRequestData(string patientIen, string resourceId, DateTime appointmentDate)
        {
            PatientIen = patientIen;
            ResourceId = resourceId;
            AppointmentDate = appointmentDate;
        }
    }
}
