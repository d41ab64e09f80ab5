/*
 * Holds a scheduling resource as the data layer's ToResource fills it, with its clinic object
 * attached afterwards.
 */
namespace ClinSchd.Infrastructure.Models
{
    public class SchdResource
    {
        public string RESOURCEID { get; set; }
        public string RESOURCE_NAME { get; set; }
        public string HOSPITAL_LOCATION_ID { get; set; }
        public string ClinicName { get; set; }
        public Clinic Clinic { get; set; }
        public string StopCodeNumber { get; set; }
        public string InactiveDate { get; set; }
        public string ReactivatedDate { get; set; }
        /// <summary>
        /// The key that the next search page starts from; it is empty after the last page.
        /// </summary>
        public string LastSub { get; set; }
        public bool IsAsync { get; set; }
    }
}
