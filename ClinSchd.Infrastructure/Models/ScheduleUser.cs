namespace ClinSchd.Infrastructure.Models
{
    /// <summary>
    /// A user who schedules, as the audit report filters by.
    /// </summary>
    public class ScheduleUser
    {
        public string Ien { get; set; }
        public string Name { get; set; }
    }
}
