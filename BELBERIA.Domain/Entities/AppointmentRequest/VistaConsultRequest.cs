/*
 * Maps one Consult JSON object onto a class implementing IVistaAppointmentRequest, with
 * JsonProperty binding each key to a property. Every value, including dates, contact counts and
 * flags, is kept as a string, so callers must parse it themselves.
 */
using Newtonsoft.Json;
using BELBERIA.Domain.Interfaces;

namespace BELBERIA.Domain.Entities.AppointmentRequest
{
    [JsonObject("Consult")]
    public class VistaConsultRequest : IVistaAppointmentRequest
    {
        [JsonProperty("InstitutionE")]
        public string InstitutionE { get; set; }

        [JsonProperty("AssociateStopCode")]
        public string AssociateStopCode { get; set; }

        [JsonProperty("ClinicIEN")]
        public string ClinicIen { get; set; }

        [JsonProperty("ClinicIndicatedDate")]
        public string ClinicIndicatedDate { get; set; }

        [JsonProperty("ClinicName")]
        public string ClinicName { get; set; }

        [JsonProperty("ConsultIEN")]
        public string ConsultIEN { get; set; }

        [JsonProperty("CovidPriority")]
        public string CovidPriority { get; set; }

        /// <summary>
        /// The JSON key DateOfLastLetter binds to DateOfLastLetterSent, so serializing this class
        /// writes the shorter key.
        /// </summary>
        [JsonProperty("DateOfLastLetter")]
        public string DateOfLastLetterSent { get; set; }

        [JsonProperty("DateOfRequest")]
        public string DateOfRequest { get; set; }

        [JsonProperty("FileEntryDate")]
        public string FileEntryDate { get; set; }

        /// <summary>
        /// The four contact counts have C# names that differ from their keys: NumberOfPhoneContact,
        /// NumberOfEmailContact, NumberOfTextContact and NumberOfSecureMessage fill NumberOfCalls,
        /// NumberOfEmails, NumberOfTexts and NumberOfMessages.
        /// </summary>
        [JsonProperty("NumberOfPhoneContact")]
        public string NumberOfCalls { get; set; }

        [JsonProperty("NumberOfEmailContact")]
        public string NumberOfEmails { get; set; }

        [JsonProperty("NumberOfTextContact")]
        public string NumberOfTexts { get; set; }

        [JsonProperty("NumberOfSecureMessage")]
        public string NumberOfMessages { get; set; }

        [JsonProperty("OriginatingUserE")]
        public string OriginatingUserName { get; set; }

        [JsonProperty("OriginatingUserI")]
        public string OriginatingUserId { get; set; }

        [JsonProperty("ProhibitedClinicFlag")]
        public string ProhibitedClinicFlag { get; set; }

        [JsonProperty("ProviderIEN")]
        public string ProviderIen { get; set; }

        [JsonProperty("ProviderName")]
        public string ProviderName { get; set; }

        [JsonProperty("RequestType")]
        public string RequestType { get; set; }

        [JsonProperty("ServiceRenderedAs")]
        public string ServiceRenderedAs { get; set; }

        [JsonProperty("ToService")]
        public string ToService { get; set; }

        [JsonProperty("UrgencyOrEarliestDate")]
        public string UrgencyOrEarliestDate { get; set; }

        [JsonProperty("CanEditPid")]
        public string CanEditPid { get; set; }
    }
}
