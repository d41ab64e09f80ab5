/*
 * Builds the data for an edit request on a video visit from a VistaVideoVisitInfo record, the
 * guest and staff lists and a token, and declares DataAnnotations rules that a validator checks
 * afterwards. The constructor copies patient, provider, facility and appointment values across. It
 * turns time zone text into TimeZoneEnums through GetTimeZoneEnumNameFromDescription, and it
 * parses the duration and both preferred contact methods. It then splits the provider name and
 * blanks the contact fields that the preferred contact method does not use. The blanking reads the
 * parsed enums, so it has to come after the Enum.Parse calls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using BELBERIA.Domain.Entities.VideoVisit.Enums;
using BELBERIA.Domain.Entities.VideoVisit.Interfaces;

namespace BELBERIA.Domain.Entities.VideoVisit.Requests
{
    public class EditVideoVisitRequestData : ICreateEditVideoVisitRequestData
    {
        [Required] public string AppointmentId { get; set; }

        [Required] public string PatientIcn { get; set; }

        /// <summary>
        /// RegularExpressionAttribute turns the int into text and needs the whole text to match, so
        /// the value needs a digit from 1 to 9. For example, 0 fails and 30 passes. Required
        /// rejects null.
        /// </summary>
        [Required]
        [RegularExpression("(.*[1-9].*)|(.*[.].*[1-9].*)")]
        public int? Duration { get; set; }

        /// <summary>
        /// The final ^$ branch lets an empty string match. Required still rejects an empty string
        /// here, but the optional email properties below can be "".
        /// </summary>
        [Required]
        [RegularExpression(
            @"^((?!.*?\.\.)([a-zA-Z0-9!#$%&'*+/=?_`{|}~-]|([a-zA-Z0-9!#$%&'*+/=?_`{|}~-](?:[a-zA-Z0-9.!#$%&'*+/=?_`{|}~-]{0,61}[a-zA-Z0-9!#$%&'*+/=?_`{|}~-])))+@([a-zA-Z0-9]|([a-zA-Z0-9](?:[a-zA-Z0-9.-]{0,61}[a-zA-Z0-9])))+\.[a-zA-Z0-9](?:[a-zA-Z0-9-]{0,61}[a-zA-Z0-9]))+$|^$")]
        public string ProviderEmail { get; set; }

        [RegularExpression(
            @"^((?!.*?\.\.)([a-zA-Z0-9!#$%&'*+/=?_`{|}~-]|([a-zA-Z0-9!#$%&'*+/=?_`{|}~-](?:[a-zA-Z0-9.!#$%&'*+/=?_`{|}~-]{0,61}[a-zA-Z0-9!#$%&'*+/=?_`{|}~-])))+@([a-zA-Z0-9]|([a-zA-Z0-9](?:[a-zA-Z0-9.-]{0,61}[a-zA-Z0-9])))+\.[a-zA-Z0-9](?:[a-zA-Z0-9-]{0,61}[a-zA-Z0-9]))+$|^$")]
        public string ProviderAlternateEmail { get; set; }

        /// <summary>
        /// Allows only digits, x, dots, parentheses, plus signs, whitespace and hyphens. An empty
        /// or null value passes, which the constructor relies on when it blanks the mobile to "".
        /// </summary>
        [RegularExpression(@"^[0-9x.()+\s\-]+$")]
        public string ProviderMobile { get; set; }

        [Required] public string FacilityName { get; set; }

        [Required] public string FacilitySiteCode { get; set; }

        [Required] public TimeZoneEnums? FacilityTimeZone { get; set; }

        [Required] public string ProviderIen { get; set; }

        [Required] public TimeZoneEnums? ProviderTimeZone { get; set; }

        public List<VideoVisitContact> InvitedVaStaff { get; set; }

        public List<VideoVisitContact> Guests { get; set; }

        public string BookingNotes { get; set; }

        public DateTimeOffset? DesiredDate { get; set; }

        /// <summary>
        /// The pattern must match the whole value and needs at least one non-whitespace character,
        /// so "   " fails. An empty string skips the regex, and Required rejects it.
        /// </summary>
        [Required]
        [RegularExpression(@".*[^\s].*")]
        public string PatientFirstName { get; set; }

        [Required]
        [RegularExpression(@".*[^\s].*")]
        public string PatientLastName { get; set; }

        [Required] public TimeZoneEnums? PatientTimeZone { get; set; }

        [RegularExpression(@"^[0-9x.()+\s\-]+$")]
        public string PatientMobile { get; set; }

        [RegularExpression(
            @"^((?!.*?\.\.)([a-zA-Z0-9!#$%&'*+/=?_`{|}~-]|([a-zA-Z0-9!#$%&'*+/=?_`{|}~-](?:[a-zA-Z0-9.!#$%&'*+/=?_`{|}~-]{0,61}[a-zA-Z0-9!#$%&'*+/=?_`{|}~-])))+@([a-zA-Z0-9]|([a-zA-Z0-9](?:[a-zA-Z0-9.-]{0,61}[a-zA-Z0-9])))+\.[a-zA-Z0-9](?:[a-zA-Z0-9-]{0,61}[a-zA-Z0-9]))+$|^$")]
        public string PatientEmail { get; set; }

        [Required] public string AppointmentDate { get; set; }

        public string VistaInstanceId { get; set; }

        public string JsonWebToken { get; set; }

        /// <summary>
        /// Provider names are not Required, so a null first name passes validation. That happens
        /// when the VistA name has no comma.
        /// </summary>
        [RegularExpression(@".*[^\s].*")]
        public string ProviderFirstName { get; set; }

        [RegularExpression(@".*[^\s].*")]
        public string ProviderLastName { get; set; }

        public ProviderPreferredContactMethodEnum ProviderPreferredContact { get; set; }

        public PatientPreferredContactMethodEnum PatientPreferredContact { get; set; }
        public string ClinicIen { get; set; }

        public string ClinicName { get; set; }

        public bool HasMobileGfe { get; set; }

        /// <summary>
        /// Throws if the duration is not integer text, if a preferred contact string is not an enum
        /// member name, if a time zone matches no member, or if Provider.Name is null.
        /// </summary>
        public EditVideoVisitRequestData(string appointmentId, VistaVideoVisitInfo vistaVideoVisitInfo, List<VideoVisitContact> guests, List<VideoVisitContact> additionalStaff, string jsonWebToken)
        {
            AppointmentId = appointmentId;
            PatientIcn = vistaVideoVisitInfo.Patient.Icn;
            ProviderEmail = vistaVideoVisitInfo.Provider.Email;
            ProviderMobile = vistaVideoVisitInfo.Provider.CellPhone;
            ProviderAlternateEmail = vistaVideoVisitInfo.Provider.SecondaryEmail;
            FacilityName = vistaVideoVisitInfo.SystemInfo.FacilityName;
            FacilitySiteCode = vistaVideoVisitInfo.SystemInfo.FacilitySiteCode;
            // Converts VistA time zone text by matching a member's Description attribute, or the
            // member name when it has no attribute. Text that matches nothing throws
            // ArgumentException.
            FacilityTimeZone = GetTimeZoneEnumNameFromDescription<TimeZoneEnums>(vistaVideoVisitInfo.SystemInfo.Timezone);
            ProviderIen = vistaVideoVisitInfo.Provider.Ien;
            ProviderTimeZone = GetTimeZoneEnumNameFromDescription<TimeZoneEnums>(vistaVideoVisitInfo.Provider.TimeZone);
            PatientEmail = vistaVideoVisitInfo.Patient.Email;
            PatientFirstName = vistaVideoVisitInfo.Patient.FirstName;
            PatientLastName = vistaVideoVisitInfo.Patient.LastName;
            PatientTimeZone = GetTimeZoneEnumNameFromDescription<TimeZoneEnums>(vistaVideoVisitInfo.Patient.TimeZone);
            PatientMobile = vistaVideoVisitInfo.Patient.CellPhone;
            // Gets the same site code as FacilitySiteCode.
            VistaInstanceId = vistaVideoVisitInfo.SystemInfo.FacilitySiteCode;
            // int.Parse throws FormatException for text such as "30.5" or "".
            Duration = int.Parse(vistaVideoVisitInfo.VistaVideoVisitAppointmentInfo.Duration);
            AppointmentDate = vistaVideoVisitInfo.VistaVideoVisitAppointmentInfo.AppointmentDateTime;
            JsonWebToken = jsonWebToken;
            InvitedVaStaff = additionalStaff;
            Guests = guests;
            // Enum.Parse is case-sensitive in this overload and accepts a member name or numeric
            // text.
            PatientPreferredContact = (PatientPreferredContactMethodEnum) Enum.Parse(typeof(PatientPreferredContactMethodEnum), vistaVideoVisitInfo.Patient.PreferredContact);
            ProviderPreferredContact = (ProviderPreferredContactMethodEnum) Enum.Parse(typeof(ProviderPreferredContactMethodEnum), vistaVideoVisitInfo.Provider.PreferredContact);
            HasMobileGfe = vistaVideoVisitInfo.Patient.HasMobileGFE;
            // Takes "Last, First" form. For example, "Doe, Jane" gives LastName "Doe" and
            // FirstName "Jane". With more than one comma, only the first two pieces are used.
            if (vistaVideoVisitInfo.Provider.Name.IndexOf(',') != -1)
            {
                var providerName = vistaVideoVisitInfo.Provider.Name.Split(',');
                ProviderFirstName = providerName[1].Trim();
                ProviderLastName = providerName[0].Trim();
            }
            else
            {
                // With no comma, the whole name becomes the last name and ProviderFirstName stays
                // null.
                ProviderLastName = vistaVideoVisitInfo.Provider.Name;
            }

            // Clears the patient contact that the preference does not use: Phone clears the email
            // and Email clears the mobile. Any other value keeps both.
            if (PatientPreferredContact == PatientPreferredContactMethodEnum.Phone)
            {
                PatientEmail = "";
            }

            if (PatientPreferredContact == PatientPreferredContactMethodEnum.Email)
            {
                PatientMobile = "";
            }

            // None and Phone clear the alternate email, and None and SecondaryEmail clear the
            // mobile. ProviderEmail is never cleared.
            if (ProviderPreferredContact == ProviderPreferredContactMethodEnum.None || ProviderPreferredContact == ProviderPreferredContactMethodEnum.Phone)
            {
                ProviderAlternateEmail = "";
            }

            if (ProviderPreferredContact == ProviderPreferredContactMethodEnum.None || ProviderPreferredContact == ProviderPreferredContactMethodEnum.SecondaryEmail)
            {
                ProviderMobile = "";
            }

            ClinicIen = vistaVideoVisitInfo.SystemInfo.ClinicIen;
            
            ClinicName = vistaVideoVisitInfo.SystemInfo.ClinicName;
        }

        /// <summary>
        /// Walks T's public fields in reflection order and returns the first match. A field that
        /// carries a DescriptionAttribute is matched only on the description, using exact,
        /// case-sensitive equality. For example, a member Foo with Description "Bar" matches "Bar"
        /// but not "Foo".
        /// </summary>
        public static T GetTimeZoneEnumNameFromDescription<T>(string description) where T : Enum
        {
            var type = typeof(T);
            foreach (var field in type.GetFields())
                if (Attribute.GetCustomAttribute(field,
                    typeof(DescriptionAttribute)) is DescriptionAttribute attribute)
                {
                    if (attribute.Description == description)
                        return (T) field.GetValue(null);
                }
                else
                {
                    // Fields without a Description attribute fall back to an exact name match.
                    if (field.Name == description)
                        return (T) field.GetValue(null);
                }

            // Reached when no field matches, including when description is null.
            throw new ArgumentException("Not found.", nameof(description));
        }
    }
}
