/*
 * Plain data holder for a conflicting appointment, with its start and end kept as strings.
 */
namespace ClinSchd.Infrastructure.Models
{
    public class ConflictAppointments
    {
        public string AppointmentID { get; set; }
        public string ResourceName { get; set; }
        public string Patient { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
    }
}
