/*
 * Holds an appointment's date-time as unparsed text.
 */
using Newtonsoft.Json;

namespace BELBERIA.Domain.Entities.VideoVisit
{
    [JsonObject("Appointment")]
    public class VideoVisitAppointment
    {
        public string ApptDtTm { get; set; }
    }
}
