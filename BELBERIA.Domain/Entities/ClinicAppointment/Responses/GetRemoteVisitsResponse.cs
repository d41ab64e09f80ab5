/*
 * Reads "isVideoVisitReady" into a public bool field, which stays false when the key is missing.
 */
using Newtonsoft.Json;

namespace BELBERIA.Domain.Entities.ClinicAppointment.Responses
{
    public class GetRemoteVisitsResponse : BELBERIA.Domain.Entities.Abstracts.JsonErrorAbstract
    {
        [JsonProperty("isVideoVisitReady")]
        public bool IsVideoVisitReady;
    }
}
