/*
 * Carries the data for resending a video visit notification. The constructor copies every argument
 * as given, with no parsing, name splitting or contact blanking. Validation requires the
 * appointment id, token, patient ICN, patient email, patient time zone, provider IEN and provider
 * email. Both mobiles and the provider time zone may be null. The last constructor parameter, jwt,
 * fills JsonWebToken.
 */
using System.ComponentModel.DataAnnotations;
using BELBERIA.Domain.Entities.VideoVisit.Enums;

namespace BELBERIA.Domain.Entities.VideoVisit.Requests
{
    public class
        ResendVideoVisitNotificationRequestData
    {
        [Required] public string AppointmentId { get; set; }

        [Required] public string JsonWebToken { get; set; }

        [Required] public string PatientIcn { get; set;}

        [Required] public string PatientEmail { get; set;}

        public string PatientMobile { get; set;}

        [Required] public TimeZoneEnums? PatientTimeZone { get; set; }

        [Required] public string ProviderIen { get; set;}

        [Required] public string ProviderEmail { get; set;}

        public string ProviderMobile { get; set; }

        public TimeZoneEnums? ProviderTimeZone { get; set; }

        public ResendVideoVisitNotificationRequestData(string appointmentId, string patientIcn, string patientEmail, string patientMobile, TimeZoneEnums? patientTimeZone, string providerIen, string providerEmail, string providerMobile, TimeZoneEnums? providerTimeZone, string jwt)
        {
            JsonWebToken = jwt;
            AppointmentId = appointmentId;
            PatientMobile = patientMobile;
            PatientEmail = patientEmail;
            PatientIcn = patientIcn;
            PatientTimeZone = patientTimeZone;
            ProviderEmail = providerEmail;
            ProviderIen = providerIen;
            ProviderMobile = providerMobile;
            ProviderTimeZone = providerTimeZone;
        }
    }
}
