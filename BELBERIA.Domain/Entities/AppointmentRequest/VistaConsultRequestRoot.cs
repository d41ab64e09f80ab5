/*
 * Root JSON object for consult lists: the Consult array fills a property named
 * AppointmentRequests, and the Error key fills Errors.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using BELBERIA.Domain.Entities.Abstracts;

namespace BELBERIA.Domain.Entities.AppointmentRequest
{
    [JsonObject("Root")]
    public class VistaConsultRequestRoot : JsonErrorAbstract
    {
        [JsonProperty("Consult")]
        public List<VistaConsultRequest> AppointmentRequests { get; set; }
    }
}
