/*
 * Reads the root's "ApptCheckInSteps" array into a list of steps, each holding its date-time,
 * status and IEN as strings. The list stays null when the key is missing.
 */
using Newtonsoft.Json;
using BELBERIA.Domain.Entities.Abstracts;
using System.Collections.Generic;

namespace BELBERIA.Domain.Entities.ClinicAppointment {
    [JsonObject("ApptCheckInSteps")]
    public class VistaAppointmentCheckinStatus {
        [JsonProperty("DateTime")]
        public string DateTime { get; set; }
        [JsonProperty("Status")]
        public string Status { get; set; }
        [JsonProperty("IEN")]
        public string Ien { get; set; }
    }

    [JsonObject("Root")]
    public class VistaAppointmentCheckinStatusRoot : JsonErrorAbstract {
        [JsonProperty("ApptCheckInSteps")]
        public List<VistaAppointmentCheckinStatus> AppointmentCheckinStatuses { get; set; }
    }
}
