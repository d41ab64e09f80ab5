namespace ClinSchd.Infrastructure.Models
{
    public class SchdResource
    {
        public string RESOURCEID { get; set; }
        public string RESOURCE_NAME { get; set; }
        public string HOSPITAL_LOCATION_ID { get; set; }
        public string StopCodeNumber { get; set; }
        public string InactiveDate { get; set; }
        public string ReactivatedDate { get; set; }
    }
}
