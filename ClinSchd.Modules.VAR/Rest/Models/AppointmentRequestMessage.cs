/*
 * Json.NET data models for appointment requests, their list envelopes and the messages attached to
 * them, plus the serializer settings in Converter. A caller parses a response body with the static
 * FromJson on AppointmentRequestMessages, AppointmentRequest or AppointmentRequests. Json.NET
 * fills the nested types (Link, DataIdentifier, Facility, Patient and the rest) by their
 * JsonProperty names, then the raw input text is kept in JsonContent. The nested types are plain
 * property bags with no behavior of their own, and Converter.Settings is the one settings object
 * shared by the string FromJson methods and the ToJson extensions in Serialize.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace ClinSchd.Modules.VAR.Rest.Models
{
    /// <summary>
    /// Envelope for a list of messages; Size is read as sent and is not checked against the length
    /// of the AppointmentRequestMessage array, which stays null when its key is absent.
    /// </summary>
    public class AppointmentRequestMessages
    {
        [JsonProperty("size")]
        public long Size { get; set; }

        [JsonProperty("link")]
        public Link[] Link { get; set; }

        [JsonProperty("object-type")]
        public string ObjectType { get; set; }

        [JsonProperty("appointmentRequestMessage")]
        public AppointmentRequestMessage[] AppointmentRequestMessage { get; set; }

        /// <summary>
        /// Holds the exact text handed to FromJson(string), including JSON keys no model maps,
        /// since deserialization drops unknown members; it is null on instances built in code, and
        /// the private setter keeps Json.NET from filling it from input.
        /// </summary>
        public string JsonContent { get; private set; }

        /// <summary>
        /// Deserializes with the shared Converter settings, then stores the source text; if the
        /// text is the JSON literal null, DeserializeObject returns null and the assignment throws
        /// a NullReferenceException.
        /// </summary>
        public static AppointmentRequestMessages FromJson(string json) {
            var result = JsonConvert.DeserializeObject<AppointmentRequestMessages>(json, Converter.Settings);
            result.JsonContent = json;
            return result;
        }
        
        /// <summary>
        /// A non-string argument binds here: it is serialized with Json.NET's default settings and
        /// that text goes through the string overload, so JsonContent holds the re-serialized form
        /// rather than anything the caller wrote.
        /// </summary>
        public static AppointmentRequestMessages FromJson(dynamic obj) => FromJson(JsonConvert.SerializeObject(obj));
    }

    public class AppointmentRequestMessage
    {
        [JsonProperty("link")]
        public Link[] Link { get; set; }

        [JsonProperty("object-type")]
        public string ObjectType { get; set; }

        [JsonProperty("dataIdentifier")]
        public DataIdentifier DataIdentifier { get; set; }

        [JsonProperty("patientIdentifier")]
        public PatientIdentifier PatientIdentifier { get; set; }

        [JsonProperty("messageText")]
        public string MessageText { get; set; }

        [JsonProperty("messageDateTime")]
        public string MessageDateTime { get; set; }

        /// <summary>
        /// Written with this capitalized key; on reading, Json.NET falls back to a case-insensitive
        /// match, so a lowercase "appointmentRequestId" key also fills it.
        /// </summary>
        [JsonProperty("AppointmentRequestId")]
        public string AppointmentRequestId { get; set; }

        [JsonProperty("senderId")]
        public string SenderId { get; set; }

        /// <summary>
        /// Left out of serialized output when null, and a JSON null in the input leaves the
        /// property as it was.
        /// </summary>
        [JsonProperty("messageType", NullValueHandling = NullValueHandling.Ignore)]
        public string MessageType { get; set; }
    }

    public class PatientIdentifier
    {
        [JsonProperty("uniqueId")]
        public string UniqueId { get; set; }

        [JsonProperty("assigningAuthority")]
        public string AssigningAuthority { get; set; }
    }


    /// <summary>
    /// One request record. The bool flags become false when their key is missing, while an explicit
    /// JSON null for a non-nullable member without NullValueHandling.Ignore makes deserialization
    /// throw; members marked Ignore are left out of output when null.
    /// </summary>
    public class AppointmentRequest
    {
        [JsonProperty("link")]
        public Link[] Link { get; set; }

        [JsonProperty("object-type")]
        public string ObjectType { get; set; }

        [JsonProperty("dataIdentifier")]
        public DataIdentifier DataIdentifier { get; set; }

        [JsonProperty("patientIdentifier")]
        public AppointmentRequestPatientIdentifier PatientIdentifier { get; set; }

        [JsonProperty("createdDate")]
        public string CreatedDate { get; set; }

        [JsonProperty("lastUpdatedDate")]
        public string LastUpdatedDate { get; set; }

        [JsonProperty("optionDate1")]
        public string OptionDate1 { get; set; }

        [JsonProperty("optionTime1")]
        public string OptionTime1 { get; set; }

        [JsonProperty("optionDate2")]
        public string OptionDate2 { get; set; }

        [JsonProperty("optionTime2")]
        public string OptionTime2 { get; set; }

        [JsonProperty("optionDate3")]
        public string OptionDate3 { get; set; }

        [JsonProperty("optionTime3")]
        public string OptionTime3 { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("appointmentType")]
        public string AppointmentType { get; set; }

        [JsonProperty("visitType")]
        public string VisitType { get; set; }

        [JsonProperty("facility")]
        public Facility Facility { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("textMessagingAllowed")]
        public bool TextMessagingAllowed { get; set; }

        [JsonProperty("phoneNumber")]
        public string PhoneNumber { get; set; }

        [JsonProperty("purposeOfVisit")]
        public string PurposeOfVisit { get; set; }

        /// <summary>
        /// Defaults to a one-element array holding "Morning", kept when the key is absent and
        /// replaced by any array in the input; Include means an explicit JSON null sets it to null
        /// and a null value is written out as null.
        /// </summary>
        [JsonProperty("bestTimetoCall", NullValueHandling = NullValueHandling.Include)]
        public string[] BestTimetoCall { get; set; } = new List<string> { "Morning" }.ToArray();

        [JsonProperty("providerId")]
        public string ProviderId { get; set; }

        [JsonProperty("providerName")]
        public string ProviderName { get; set; }

        [JsonProperty("secondRequest")]
        public bool SecondRequest { get; set; }

        [JsonProperty("secondRequestSubmitted")]
        public bool SecondRequestSubmitted { get; set; }

        [JsonProperty("patient")]
        public Patient Patient { get; set; }

        [JsonProperty("beingProcessedBy", NullValueHandling = NullValueHandling.Ignore)]
        public BeingProcessedBy BeingProcessedBy { get; set; }

        [JsonProperty("hasVeteranNewMessage")]
        public bool HasVeteranNewMessage { get; set; }

        [JsonProperty("hasProviderNewMessage")]
        public bool HasProviderNewMessage { get; set; }

        /// <summary>
        /// Nullable so an absent or null key stays distinct from false; when null it is omitted
        /// from output.
        /// </summary>
        [JsonProperty("hasProviderReadMessage", NullValueHandling = NullValueHandling.Ignore)]
        public bool? HasProviderReadMessage { get; set; }

        [JsonProperty("providerSeenAppointmentRequest")]
        public bool ProviderSeenAppointmentRequest { get; set; }

        [JsonProperty("requestedPhoneCall")]
        public bool RequestedPhoneCall { get; set; }

        [JsonProperty("ccAppointmentRequest", NullValueHandling = NullValueHandling.Ignore)]
        public ccAppointmentRequest ccAppointmentRequest { get; set; } = null;

        [JsonProperty("typeOfCareId")]
        public string TypeOfCareId { get; set; }

        [JsonProperty("adhoc")]
        public bool Adhoc { get; set; }

        [JsonProperty("bookedApptDateTime", NullValueHandling = NullValueHandling.Ignore)]
        public string BookedApptDateTime { get; set; }

        /// <summary>
        /// Stays null unless the input carries this array, and while null it is left out of
        /// serialized output.
        /// </summary>
        [JsonProperty("appointmentRequestDetailCode", NullValueHandling = NullValueHandling.Ignore)]
        public AppointmentRequestDetailCode[] AppointmentRequestDetailCode { get; set; } = null;

        /// <summary>
        /// Same rule as AppointmentRequestMessages.JsonContent: the raw input of FromJson(string),
        /// otherwise null.
        /// </summary>
        public string JsonContent { get; private set; }
        /// <summary>
        /// Same flow as the message list: deserialize with Converter.Settings, then record the
        /// input; a JSON null input throws at the assignment.
        /// </summary>
        public static AppointmentRequest FromJson(string json) {
            var result = JsonConvert.DeserializeObject<AppointmentRequest>(json, Converter.Settings);
            result.JsonContent = json;
            return result;
        }

        /// <summary>
        /// Re-serializes the argument with default settings and parses that text, so JsonContent
        /// reflects the re-serialized form.
        /// </summary>
        public static AppointmentRequest FromJson(dynamic obj) => FromJson(JsonConvert.SerializeObject(obj));
    }

    public class BeingProcessedBy
    {
        [JsonProperty("object-type")]
        public string ObjectType { get; set; }

        [JsonProperty("appointmentRequestId")]
        public string AppointmentRequestId { get; set; }

        [JsonProperty("userId")]
        public long UserId { get; set; }

        [JsonProperty("firstName")]
        public string FirstName { get; set; }

        [JsonProperty("lastName")]
        public string LastName { get; set; }
    }

    public class AppointmentRequestPatientIdentifier
    {
        [JsonProperty("uniqueId")]
        public string UniqueId { get; set; }

        [JsonProperty("assigningAuthority")]
        public string AssigningAuthority { get; set; }
    }

    /// <summary>
    /// List envelope for requests; Size is taken as sent, independent of how many entries the array
    /// holds.
    /// </summary>
    public class AppointmentRequests
    {
        [JsonProperty("size")]
        public long Size { get; set; }

        [JsonProperty("link")]
        public Link[] Link { get; set; }

        [JsonProperty("object-type")]
        public string ObjectType { get; set; }

        /// <summary>
        /// Include writes a null array as an explicit null and lets a JSON null clear it.
        /// </summary>
        [JsonProperty("appointmentRequest", NullValueHandling = NullValueHandling.Include)]
        public AppointmentRequest[] AppointmentRequest { get; set; }

        /// <summary>
        /// Not annotated and publicly settable, so Json.NET reads and writes it under the key
        /// "Response"; FromJson sets it only if the input has that key.
        /// </summary>
        public string Response { get; set; }

        public string JsonContent { get; private set; }

        /// <summary>
        /// Deserialize with Converter.Settings, then keep the source text; a JSON null input throws
        /// a NullReferenceException here.
        /// </summary>
        public static AppointmentRequests FromJson(string json) {
            var result = JsonConvert.DeserializeObject<AppointmentRequests>(json, Converter.Settings);
            result.JsonContent = json;
            return result;
        }
        

        /// <summary>
        /// Serializes the argument with default settings and hands the text to the string overload.
        /// </summary>
        public static AppointmentRequests FromJson(dynamic obj) => FromJson(JsonConvert.SerializeObject(obj));
    }

    public class AppointmentRequestDetailCode
    {
        [JsonProperty("object-type")]
        public string ObjectType { get; set; }

        [JsonProperty("appointmentRequestDetailCodeId")]
        public string AppointmentRequestDetailCodeId { get; set; }

        [JsonProperty("createdDate")]
        public string CreatedDate { get; set; }

        [JsonProperty("detailCode")]
        public DetailCode DetailCode { get; set; }

        [JsonProperty("userId")]
        public string UserId { get; set; }
    }

    public class DetailCode
    {
        [JsonProperty("object-type")]
        public string ObjectType { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("providerMessage")]
        public string ProviderMessage { get; set; }

        [JsonProperty("veteranMessage")]
        public string VeteranMessage { get; set; }
    }

    /// <summary>
    /// Shared by messages and requests; both members are plain strings and are not parsed further.
    /// </summary>
    public class DataIdentifier
    {
        [JsonProperty("uniqueId")]
        public string UniqueId { get; set; }

        [JsonProperty("systemId")]
        public string SystemId { get; set; }
    }

    public class Facility
    {
        [JsonProperty("object-type")]
        public string ObjectType { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("facilityCode")]
        public string FacilityCode { get; set; }

        [JsonProperty("state")]
        public string State { get; set; }

        [JsonProperty("city")]
        public string City { get; set; }

        [JsonProperty("address")]
        public string Address { get; set; }

        [JsonProperty("parentSiteCode")]
        public string ParentSiteCode { get; set; }
    }

    /// <summary>
    /// Community-care details, present on a request only when the input has them; the
    /// "travelBurden" key fills TravelBuden.
    /// </summary>
    public class ccAppointmentRequest
    {
        [JsonProperty("travelBurden")]
        public bool TravelBuden { get; set; }

        [JsonProperty("city")]
        public string City { get; set; }

        [JsonProperty("state")]
        public string State { get; set; }

        [JsonProperty("distanceWillingToTravel")]
        public int DistanceWillingToTravel { get; set; }

        [JsonProperty("distanceEligible")]
        public bool DistanceEligible { get; set; }

        [JsonProperty("friendlyName")]
        public string FriendlyName { get; set; }

        [JsonProperty("adhoc")]
        public bool Adhoc { get; set; }
    }

    /// <summary>
    /// Used in every envelope and record; Title is dropped from output when null, while the other
    /// members are written even when null.
    /// </summary>
    public class Link
    {
        [JsonProperty("rel")]
        public string Rel { get; set; }

        [JsonProperty("href")]
        public string Href { get; set; }

        [JsonProperty("object-type")]
        public string ObjectType { get; set; }

        [JsonProperty("title", NullValueHandling = NullValueHandling.Ignore)]
        public string Title { get; set; }
    }

    public class Patient
    {
        [JsonProperty("object-type")]
        public string ObjectType { get; set; }

        [JsonProperty("firstName")]
        public string FirstName { get; set; }

        [JsonProperty("lastName")]
        public string LastName { get; set; }

        [JsonProperty("dateOfBirth")]
        public string DateOfBirth { get; set; }

        /// <summary>
        /// PatientPatientIdentifier maps only uniqueId, so an assigningAuthority key inside the
        /// patient block is dropped on reading.
        /// </summary>
        [JsonProperty("patientIdentifier")]
        public PatientPatientIdentifier PatientIdentifier { get; set; }

        [JsonProperty("ssn")]
        public string Ssn { get; set; }

        [JsonProperty("inpatient")]
        public bool Inpatient { get; set; }

        [JsonProperty("textMessagingAllowed")]
        public bool TextMessagingAllowed { get; set; }

        [JsonProperty("serviceConnected")]
        public bool ServiceConnected { get; set; }

        [JsonProperty("sensitive")]
        public bool Sensitive { get; set; }

        [JsonProperty("displayName")]
        public string DisplayName { get; set; }
    }

    public class PatientPatientIdentifier
    {
        [JsonProperty("uniqueId")]
        public string UniqueId { get; set; }
    }

    /// <summary>
    /// Holds one static settings instance used by every string FromJson here and every ToJson in
    /// Serialize; its Converters collection is mutable, so a change there affects all of them.
    /// </summary>
    internal class Converter
    {
        /// <summary>
        /// MetadataPropertyHandling.Ignore reads keys like $type or $ref as ordinary members, which
        /// no model maps; DateParseHandling.None keeps date-looking strings as raw text, so members
        /// such as CreatedDate hold the exact server value; the ISO converter with AssumeUniversal
        /// acts only on DateTime members, and none of the models in this file have one.
        /// </summary>
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
            DateParseHandling = DateParseHandling.None,
            Converters =
            {
                new Newtonsoft.Json.Converters.IsoDateTimeConverter { DateTimeStyles = System.Globalization.DateTimeStyles.AssumeUniversal },
            },
        };
    }
}
