using System;
using Newtonsoft.Json;

namespace ClinSchd.Modules.VAR.Rest.Models
{
    public class LockedAppointmentRequest
    {
        /// <summary>
        /// REQUIRED
        /// </summary>
        /// 
        [JsonProperty("object-type")]
        public string ObjectType { get; set; }

        /// <summary>
        /// REQUIRED - Appointment Request IEN
        /// </summary>
        /// 
        [JsonProperty("appointmentRequestId")]
        public string AppointmentRequestId { get; set; }

        /// <summary>
        /// REQUIRED - internal entry number of Veterans permanent TELDANO ID
        /// </summary>
        /// 
        [JsonProperty("userId")]
        public long UserId { get; set; }

        /// <summary>
        /// REQUIRED - First Name
        /// </summary>
        /// 
        [JsonProperty("firstName")]
        public string FirstName { get; set; }

        /// <summary>
        /// REQUIRED - Last Name
        /// </summary>
        /// 
        [JsonProperty("lastName")]
        public string LastName { get; set; }

        /// <summary>
        /// JSON the object was read from
        /// </summary>
        public string JsonContent { get; private set; }

        /// <summary>
        /// Keeps the exact JSON text in JsonContent, so the received payload stays available after
        /// deserialization with the shared Converter.Settings.
        /// </summary>
        public static LockedAppointmentRequest FromJson(string json)
        {
            LockedAppointmentRequest data = JsonConvert.DeserializeObject<LockedAppointmentRequest>(json, Converter.Settings);
            data.JsonContent = json;
            return data;
        }

        /// <summary>
        /// Serializes the dynamic object to text first, so this path also fills JsonContent and
        /// goes through the same settings as the string overload.
        /// </summary>
        public static LockedAppointmentRequest FromJson(dynamic obj)
        {
            string json = JsonConvert.SerializeObject(obj);
            return FromJson(json);
        }
    }
}
