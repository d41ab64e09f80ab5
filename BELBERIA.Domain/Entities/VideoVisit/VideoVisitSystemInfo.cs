/*
 * Holds facility and clinic details from the source system, with the site code read from
 * StationID.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace BELBERIA.Domain.Entities.VideoVisit
{
    [JsonObject("SystemInfo")]
    public class VideoVisitSystemInfo
    {
        /// <summary>
        /// The pattern rejects whitespace-only text such as "  ", while null and empty values still
        /// pass.
        /// </summary>
        [JsonProperty("StationID")]
        [RegularExpression(@".*[^\s].*")]
        public string FacilitySiteCode { get; set; }
        [JsonProperty("FacilityName")]
        [RegularExpression(@".*[^\s].*")]
        public string FacilityName { get; set; }
        /// <summary>
        /// This text must equal a TimeZoneEnums Description or member name, or the create request
        /// constructor throws.
        /// </summary>
        [JsonProperty("TimeZone")]
        public string Timezone { get; set; }
        public string ClinicName { get; set; }
        public string ClinicIen { get; set; }
        public string Offset { get; set; }
        public string OffsetDST { get; set; }
        public string TimeZoneException { get; set; }
    }
}
