/*
 * Reads the "AdjustedTime" object of a time-zone check reply and exposes its "Time" value as an
 * unparsed string.
 */
using Newtonsoft.Json;
using BELBERIA.Domain.Entities.Abstracts;

namespace BELBERIA.Domain.Entities.Appointment.Responses
{
    public class CheckAppointmentTimeZoneResponse : JsonErrorAbstract
    {
        [JsonProperty("AdjustedTime")]
        public AdjustedTime AdjustedTime { get; set; }
    }

    public class AdjustedTime
    {
        [JsonProperty("Time")]
        public string Time { get; set; }
    }
}
