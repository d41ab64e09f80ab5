/*
 * Extension methods giving each model a ToJson that serializes with the shared Converter.Settings,
 * the counterpart of the FromJson methods. Members marked NullValueHandling.Ignore are omitted
 * when null, and other members are written even when null.
 */
using Newtonsoft.Json;

namespace ClinSchd.Modules.VAR.Rest.Models
{
    public static class Serialize
    {
        public static string ToJson(this SendAppointmentRequestMessage self) => JsonConvert.SerializeObject(self, Converter.Settings);
        public static string ToJson(this AppointmentRequestMessages self) => JsonConvert.SerializeObject(self, Converter.Settings);
        public static string ToJson(this AppointmentRequest self) => JsonConvert.SerializeObject(self, Converter.Settings);
        public static string ToJson(this AppointmentRequests self) => JsonConvert.SerializeObject(self, Converter.Settings);
        public static string ToJson(this LockedAppointmentRequest self) => JsonConvert.SerializeObject(self, Converter.Settings);
    }
}
