namespace ClinSchd.Infrastructure.Models
{
    /// <summary>
    /// One place a zip code belongs to.
    /// </summary>
    public class ZipLinkInfo
    {
        public string City { get; set; }
        public string State { get; set; }
        public string County { get; set; }
    }
}
