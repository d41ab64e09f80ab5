/*
 * Pairs an appointment IEN with a check-in status value for one check-in status call; both are
 * required strings set by the constructor.
 */
using System.ComponentModel.DataAnnotations;

namespace BELBERIA.Domain.Entities.ClinicAppointment.Requests
{
    public class GetCheckinStatusRequestData
    {
        [Required]
        public string AppointmentIen { get; set; }
        [Required]
        public string CheckinStatus { get; set; }

        public GetCheckinStatusRequestData(string appointmentIen, string checkinStatus)
        {
            AppointmentIen = appointmentIen;
            CheckinStatus = checkinStatus;
        }
    }
}
