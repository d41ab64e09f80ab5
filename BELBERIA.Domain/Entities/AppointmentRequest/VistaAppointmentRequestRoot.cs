/*
 * Root JSON object for appointment request lists: the ApptReq array fills AppointmentRequests, and
 * the inherited Error key fills Errors.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using BELBERIA.Domain.Entities.Abstracts;

namespace BELBERIA.Domain.Entities.AppointmentRequest
{
    [JsonObject("Root")]
    public class VistaAppointmentRequestRoot : JsonErrorAbstract
    {
        [JsonProperty("ApptReq")]
        public List<VistaAppointmentRequest> AppointmentRequests { get; set; }
    }
}
