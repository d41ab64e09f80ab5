/*
 * Maps a user profile nested under the root's "User" key: the division and security-key arrays,
 * IEN, name and station id. JsonProperty is needed for "Security Key" and "Station ID" because
 * those keys contain spaces, which no C# name can hold. Division and SecurityKey have no
 * attributes and bind by their own property names.
 */
using Newtonsoft.Json;
using BELBERIA.Domain.Entities.Abstracts;

namespace BELBERIA.Domain.Entities.ClinicAppointment.Responses
{
    [JsonObject("UserProfile")]
    public class GetUserProfileResponse : JsonErrorAbstract
    {
        [JsonProperty("Division")]
        public Division[] DivisionInfo { get; set; }
        [JsonProperty("IEN")]
        public string IEN { get; set; }
        [JsonProperty("Name")]
        public string Name { get; set; }
        [JsonProperty("Security Key")]
        public SecurityKey[] SecurityKeys { get; set; }
        [JsonProperty("Station ID")]
        public string StationId { get; set; }
    }

    public class Division
    {
        public string IEN { get; set; }
        public string Name { get; set; }
    }

    public class SecurityKey
    {
        public string Name { get; set; }
    }

    [JsonObject("Root")]
    public class GetUserProfileResponseRoot : JsonErrorAbstract
    {
        [JsonProperty("User")]
        public GetUserProfileResponse UserProfile { get; set; }
    }
}
