/*
 * Holds one date as plain text for JSON serialization with Newtonsoft.Json.
 */
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace BELBERIA.Domain.Entities.AppointmentRequest
{
    [JsonObject("MRTCCalcPrefDates")]
    public class MRTCCalcPrefDates
    {
        /// <summary>
        /// A string, so no date format is parsed or checked here.
        /// </summary>
        [JsonProperty(PropertyName = "Date")]
        public string Date { get; set; }
    }
}
