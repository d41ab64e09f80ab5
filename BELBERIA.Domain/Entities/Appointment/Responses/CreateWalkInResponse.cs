/*
 * Maps a walk-in creation reply. The "Appointment" and "Request" objects each yield only their
 * "IEN" string, through the two small nested classes.
 */
using Newtonsoft.Json;
using BELBERIA.Domain.Entities.Abstracts;

namespace BELBERIA.Domain.Entities.Appointment.Responses
{
    public class CreateWalkInResponse : JsonErrorAbstract
    {
        [JsonProperty("Appointment")]
        public Appointment Appointment { get; set; }
        [JsonProperty("Request")]
        public Request Request { get; set; }
    }
    public class Appointment
    {
        [JsonProperty("IEN")]
        public string IEN { get; set; }
    }
    public class Request
    {
        [JsonProperty("IEN")]
        public string IEN { get; set; }
    }
}
