/*
 * Outgoing message body for an appointment request, carrying the same text, time, request id,
 * sender and type fields as a received AppointmentRequestMessage but no links or identifiers.
 */
using Newtonsoft.Json;

namespace ClinSchd.Modules.VAR.Rest.Models
{
    public class SendAppointmentRequestMessage
    {
        [JsonProperty("messageText")]
        public string MessageText { get; set; }

        [JsonProperty("messageDateTime")]
        public string MessageDateTime { get; set; }

        [JsonProperty("AppointmentRequestId")]
        public string AppointmentRequestId { get; set; }

        [JsonProperty("senderId")]
        public string SenderId { get; set; }

        /// <summary>
        /// Without NullValueHandling.Ignore, a null MessageType is written as an explicit null.
        /// </summary>
        [JsonProperty("messageType")]
        public string MessageType { get; set; }

        /// <summary>
        /// Unlike the list models it keeps no copy of the raw JSON.
        /// </summary>
        public static SendAppointmentRequestMessage FromJson(string json) => JsonConvert.DeserializeObject<SendAppointmentRequestMessage>(json, Converter.Settings);
        public static SendAppointmentRequestMessage FromJson(dynamic obj) => FromJson(JsonConvert.SerializeObject(obj));
    }
}
