using System;

namespace ClinSchd.Infrastructure.Models
{
    /// <summary>
    /// What a cancellation sends: the appointment, who cancelled it, the reason and the notes.
    /// </summary>
    public class CancelAppointment
    {
        public string ApptID { get; set; }
        public bool CancelledByClinic { get; set; }
        public string ReasonIEN { get; set; }
        public string Notes { get; set; }
        public string CannedComments { get; set; }
        public DateTime OriginalDesiredDate { get; set; }
        public DateTime PatientDesiredDate { get; set; }
    }
}
