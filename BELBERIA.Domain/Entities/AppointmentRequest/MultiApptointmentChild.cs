/*
 * Maps the JSON key IEN onto AppointmentIen; the class holds nothing else.
 */
using Newtonsoft.Json;

namespace BELBERIA.Domain.Entities.AppointmentRequest
{
    [JsonObject("MultiAppointmentsI")]
    public class MultiApptointmentChild
    {
        [JsonProperty("IEN")]
        public string AppointmentIen { get; set; }
    }
}
