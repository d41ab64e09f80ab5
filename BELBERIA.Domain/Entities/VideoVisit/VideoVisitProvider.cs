/*
 * Holds provider details read from JSON. The time zone and preferred contact are kept as text for
 * the create request to convert.
 */
using Newtonsoft.Json;

namespace BELBERIA.Domain.Entities.VideoVisit
{
    [JsonObject("Provider")]
    public class VideoVisitProvider
    {
        [JsonProperty("IEN")]
        public string Ien { get; set; }
        /// <summary>
        /// The create request splits this value at commas into last and first names, and treats a
        /// name without a comma as a last name only.
        /// </summary>
        [JsonProperty("Name")]
        public string Name { get; set; }
        [JsonProperty("Email")]
        public string Email { get; set; }
        [JsonProperty("Cell")]
        public string CellPhone { get; set; }
        [JsonProperty("Title")]
        public string Title { get; set; }
        [JsonProperty("ProviderClass")]
        public string ProviderClass { get; set; }
        public string SecondaryEmail { get; set; }
        public string TimeZone { get; set; }
        public string PreferredContact { get; set; }
    }
}
