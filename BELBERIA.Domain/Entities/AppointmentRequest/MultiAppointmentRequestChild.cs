/*
 * Maps the JSON key ARIEN onto AppointmentRequestIen; the class holds nothing else.
 */
using Newtonsoft.Json;

namespace BELBERIA.Domain.Entities.AppointmentRequest
{
    [JsonObject("MultiApptRequestsChildI")]
    public class MultiAppointmentRequestChild
    {
        [JsonProperty("ARIEN")]
        public string AppointmentRequestIen { get; set; }
    }
}
