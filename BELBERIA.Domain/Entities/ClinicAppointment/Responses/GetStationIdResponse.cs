/*
 * Reads the "Station_ID" key into a public string field, which stays null when the key is absent.
 */
using Newtonsoft.Json;
using BELBERIA.Domain.Entities.Abstracts;

namespace BELBERIA.Domain.Entities.ClinicAppointment.Responses
{
    public class GetStationIdResponse : JsonErrorAbstract
    {
        [JsonProperty("Station_ID")]
        public string StationId;
    }
}
