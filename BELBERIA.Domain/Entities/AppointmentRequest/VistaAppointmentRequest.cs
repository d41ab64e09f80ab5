/*
 * Maps one appointment request record from JSON. ApptReqIen is the only validated member: Required
 * with AllowEmptyStrings false fails on null or empty. Every property is tied to its key through
 * JsonProperty, and many C# names differ from those keys; for example, "MrtcSequenceNumber" fills
 * MultApptSequence. Renaming a property therefore leaves reading unchanged, while editing an
 * attribute string changes which key is read. Counts, dates and flags stay strings exactly as
 * received.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using BELBERIA.Domain.Interfaces;

namespace BELBERIA.Domain.Entities.AppointmentRequest {
    [JsonObject("ApptReq")]
    public class VistaAppointmentRequest : IVistaAppointmentRequest {
        [Required(AllowEmptyStrings = false)]
        [JsonProperty("ApptReqIEN")]
        public string ApptReqIen { get; set; }
        [JsonProperty("CidPreferredDateOfApptI")]
        public string CidPreferredDateOfAppt { get; set; }
        [JsonProperty("CommentsE")]
        public string Comments { get; set; }
        [JsonProperty("CreateDateI")]
        public string CreateDate { get; set; }
        [JsonProperty("DateDispositionedE")]
        public string DateDispositioned { get; set; }
        [JsonProperty("DateOfLastLetterSent")]
        public string DateOfLastLetterSent { get; set; }
        /// <summary>
        /// Keys that differ only in their last letter, such as "DispositionedByE" and
        /// "DispositionedByI", feed separate properties. The same pattern holds for originating
        /// user, provider, clinic and specialty.
        /// </summary>
        [JsonProperty("DispositionedByE")]
        public string DispositionedBy { get; set; }
        [JsonProperty("DispositionedByI")]
        public string DispositionedByIen { get; set; }
        [JsonProperty("EnrollmentPriorityE")]
        public string EnrollmentPriority { get; set; }
        [JsonProperty("MultApptNumberE")]
        public string MultApptNumber { get; set; }
        [JsonProperty("MrtcSequenceNumber")]
        public string MultApptSequence { get; set; }
        /// <summary>
        /// Both child lists stay null when their key is absent, so code reading them must allow for
        /// null.
        /// </summary>
        [JsonProperty("MultiApptRequestsChildI")]
        public List<MultiAppointmentRequestChild> ChildAppointmentRequests { get; set; }
        [JsonProperty("MultiAppointmentsI")]
        public List<MultiApptointmentChild> ChildAppointments { get; set; }
        [JsonProperty("MultApptRtcIntervalE")]
        public string MultApptRtcInterval { get; set; }
        [JsonProperty("MultipleAppointmentRtcE")]
        public string MultipleAppointmentRtc { get; set; }
        /// <summary>
        /// NumberOfCalls and the email, text and secure-message counts are strings, so an absent
        /// key leaves null rather than zero.
        /// </summary>
        [JsonProperty("NumberOfCalls")]
        public string NumberOfCalls { get; set; }
        [JsonProperty("OriginatingUserE")]
        public string OriginatingUserName { get; set; }
        [JsonProperty("OriginatingUserI")]
        public string OriginatingUserId { get; set; }
        [JsonProperty("NumberOfEmailContact")]
        public string NumberOfEmails { get; set; }
        [JsonProperty("NumberOfTextContact")]
        public string NumberOfTexts { get; set; }
        [JsonProperty("NumberOfSecureMessage")]
        public string NumberOfMessages { get; set; }
        [JsonProperty("ParentRequestI")]
        public string ParentRequestIen { get; set; }
        [JsonProperty("PatientIEN")]
        public string PatientIen { get; set; }
        [JsonProperty("PatientStatusE")]
        public string PatientStatus { get; set; }
        [JsonProperty("PatientComment")]
        public string PatientComment { get; set; }
        [JsonProperty("PriorityI")]
        public string Priority { get; set; }
        [JsonProperty("ProviderE")]
        public string ProviderName { get; set; }
        [JsonProperty("ProviderI")]
        public string ProviderIen { get; set; }
        [JsonProperty("ReqAppointmentTypeI")]
        public string ReqAppointmentType { get; set; }
        [JsonProperty("ReqSpecificClinicE")]
        public string ClinicName { get; set; }
        [JsonProperty("ReqSpecificClinicI")]
        public string ClinicIen { get; set; }
        [JsonProperty("RequestTypeI")]
        public string RequestType { get; set; }
        [JsonProperty("CanEditPid")]
        public string CanEditPid { get; set; }
        [JsonProperty("ReqServiceSpecialtyE")]
        public string Specialty { get; set; }
        [JsonProperty("ReqServiceSpecialtyI")]
        public string SpecialtyIen { get; set; }
        /// <summary>
        /// InstitutionE keeps the JSON key as its property name, unlike the renamed properties
        /// above.
        /// </summary>
        [JsonProperty("InstitutionE")]
        public string InstitutionE { get; set; }


    }
}
