namespace ClinSchd.Infrastructure.Models
{
    /// <summary>
    /// A request type offered by the wait-list query form.
    /// </summary>
    public class RequestType
    {
        public string RequestName { get; set; }
        public bool IsSelected { get; set; }
    }
}
