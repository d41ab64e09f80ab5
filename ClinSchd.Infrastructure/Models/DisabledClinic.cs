namespace ClinSchd.Infrastructure.Models
{
    /// <summary>
    /// Clinic with a display name and id; holds no behaviour.
    /// </summary>
    public class DisabledClinic
    {
        public string Name { get; set; }
        public string Id { get; set; }
    }
}
