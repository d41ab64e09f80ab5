namespace ClinSchd.Infrastructure.Models
{
    /// <summary>
    /// A priority group offered by the wait-list query form.
    /// </summary>
    public class PriorityGroup
    {
        public string PriorityGroupName { get; set; }
        public bool IsSelected { get; set; }
    }
}
