namespace ClinSchd.Infrastructure.Models
{
    /// <summary>
    /// A clinic or service offered by the wait-list query form.
    /// </summary>
    public class ClinicServiceList
    {
        public string Ien { get; set; }
        public string Name { get; set; }
        public bool IsSelected { get; set; }
    }
}
