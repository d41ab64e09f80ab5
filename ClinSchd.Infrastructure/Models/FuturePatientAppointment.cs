using System;

namespace ClinSchd.Infrastructure.Models
{
    /// <summary>
    /// One of a patient's appointments from a given date on, with the request it was booked from
    /// and, when cancelled, when that happened.
    /// </summary>
    public class FuturePatientAppointment
    {
        public string Status { get; set; }
        public string RequestID { get; set; }
        public DateTime? CancellationDateTime { get; set; }
    }
}
