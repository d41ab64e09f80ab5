/*
 * Requests the check-in statuses for one appointment, identified by a required IEN string.
 */
using System.ComponentModel.DataAnnotations;

namespace BELBERIA.Domain.Entities.ClinicAppointment.Requests
{
    public class GetCheckinStatusesRequestData
    {
        [Required]
        public string AppointmentIen { get; set; }

        public GetCheckinStatusesRequestData(string appointmentIen)
        {
            AppointmentIen = appointmentIen;
        }
    }
}
