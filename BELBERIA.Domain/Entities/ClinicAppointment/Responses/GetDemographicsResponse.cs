/*
 * Reads "needs_update" into a public bool field, which stays false when the key is absent.
 */
using Newtonsoft.Json;
using BELBERIA.Domain.Entities.Abstracts;

namespace BELBERIA.Domain.Entities.ClinicAppointment.Responses
{
    public class GetDemographicsResponse : JsonErrorAbstract
    {
        [JsonProperty("needs_update")]
        public bool NeedsUpdate;
    }
}
