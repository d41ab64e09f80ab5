/*
 * Pairs a checkout date-time with an appointment IEN for a time-zone check. The constructor sets
 * both, and Required fails validation if either is null or empty.
 */
using System.ComponentModel.DataAnnotations;

namespace BELBERIA.Domain.Entities.Appointment.Requests
{
    public class CheckAppointmentTimeZoneData
    {
        public CheckAppointmentTimeZoneData(string _checkoutDateTime, string _appointmentIen)
        {
            CheckOutDateTime = _checkoutDateTime;
            AppointmentIen = _appointmentIen;
        }

        [Required]
        public string CheckOutDateTime { get; set; }
        [Required]
        public string AppointmentIen { get; set; }
    }
}
