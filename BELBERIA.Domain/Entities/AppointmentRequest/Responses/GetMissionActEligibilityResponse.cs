/*
 * Describes the JSON returned for an eligibility check: a Root object holding one
 * MissionEligibility object, a MissionActAvailability array and the Error list inherited from
 * JsonErrorAbstract. The inner classes use public fields, which Newtonsoft.Json binds through
 * JsonProperty just as it binds properties.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using BELBERIA.Domain.Entities.Abstracts;

namespace BELBERIA.Domain.Entities.AppointmentRequest.Responses
{
    [JsonObject("MissionEligibility")]
    public class MissionActEligibility
    {
        /// <summary>
        /// Code and the other int fields read 0 when their key is missing, the same as an explicit
        /// zero.
        /// </summary>
        [JsonProperty("Code")]
        public int Code;

        [JsonProperty("Message")]
        public string Message;

        [JsonProperty("PrimaryStopCodeName")]
        public string PrimaryStopCodeName;

        /// <summary>
        /// JSON keys ending in Amis fill the C# fields ending in Number; both stop-code pairs
        /// follow this rule.
        /// </summary>
        [JsonProperty("PrimaryStopCodeAmis")]
        public string PrimaryStopCodeNumber;

        [JsonProperty("SecondaryStopCodeName")]
        public string SecondaryStopCodeName;

        [JsonProperty("SecondaryStopCodeAmis")]
        public string SecondaryStopCodeNumber;
    }

    [JsonObject("MissionActAvailability")]
    public class MissionActAvailability
    {
        [JsonProperty("AppointmentEnd")]
        public string AppointmentEnd;

        [JsonProperty("AppointmentStart")]
        public string AppointmentStart;

        [JsonProperty("AvailableSlots")]
        public int AvailableSlots;

        [JsonProperty("ClinicID")]
        public int ClinicId;

        [JsonProperty("ClinicName")]
        public string ClinicName;
    }

    [JsonObject("Root")]
    public class DetermineMissionActEligibilityResponse : JsonErrorAbstract
    {
        [JsonProperty("MissionEligibility")]
        public MissionActEligibility MissionActEligibility { get; set; }

        [JsonProperty("MissionActAvailability")]
        public List<MissionActAvailability> MissionActAvailabilities { get; set; }
    }
}
