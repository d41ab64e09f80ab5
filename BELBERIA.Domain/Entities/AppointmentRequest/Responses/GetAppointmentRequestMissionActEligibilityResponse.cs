/*
 * Types that Json.NET maps a mission eligibility reply onto: the root object, derived from
 * JsonErrorAbstract, holds the "MissionEligibility" object, whose integer Code and Message are
 * public fields.
 */
using Newtonsoft.Json;
using BELBERIA.Domain.Entities.Abstracts;

namespace BELBERIA.Domain.Entities.AppointmentRequest.Responses
{
    [JsonObject("MissionEligibility")]
    public class GetAppointmentRequestMissionActEligibilityResponse
    {
        [JsonProperty("Code")]
        public int Code;

        [JsonProperty("Message")]
        public string Message;
    }

    [JsonObject("Root")]
    public class
        GetAppointmentRequestMissionActEligibilityResponseRoot : JsonErrorAbstract
    {
        /// <summary>
        /// The JSON key differs from the property name, so this attribute does the mapping, and the
        /// property can be renamed without breaking deserialization.
        /// </summary>
        [JsonProperty("MissionEligibility")]
        public GetAppointmentRequestMissionActEligibilityResponse EligibilityResponses { get; set; }
    }
}
