/*
 * Builds and validates the payload for creating a video visit. Data-annotation attributes on the
 * properties decide which values pass validation. The constructor fills the properties from a
 * VistaVideoVisitInfo plus caller-supplied guests, staff and token. Time zone strings become
 * TimeZoneEnums values through GetTimeZoneEnumNameFromDescription, and contact preferences are
 * read with Enum.Parse; those preferences then blank out the contact fields they exclude.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using BELBERIA.Domain.Entities.VideoVisit.Enums;
using BELBERIA.Domain.Entities.VideoVisit.Interfaces;

namespace BELBERIA.Domain.Entities.VideoVisit.Requests
{
    public class CreateVideoVisitRequestData : ICreateEditVideoVisitRequestData
    {
        public string AppointmentId { get; set; }

        [Required]
        public string PatientIcn { get; set; }

        /// <summary>
        /// The value is tested as text and must contain a digit from 1 to 9: 0 fails, while 10
        /// passes because its text has a 1. Null passes here and is caught by Required.
        /// </summary>
        [Required]
        [RegularExpression(@"(.*[1-9].*)|(.*[.].*[1-9].*)")]
        public int? Duration { get; set; }

        /// <summary>
        /// Required rejects null, empty and whitespace-only values, so the trailing empty
        /// alternative only matters for the optional email fields. Otherwise the pattern needs an
        /// @, a domain with at least one dot, and no two consecutive dots anywhere.
        /// </summary>
        [Required]
        [RegularExpression(@"^((?!.*?\.\.)([a-zA-Z0-9!#$%&'*+/=?_`{|}~-]|([a-zA-Z0-9!#$%&'*+/=?_`{|}~-](?:[a-zA-Z0-9.!#$%&'*+/=?_`{|}~-]{0,61}[a-zA-Z0-9!#$%&'*+/=?_`{|}~-])))+@([a-zA-Z0-9]|([a-zA-Z0-9](?:[a-zA-Z0-9.-]{0,61}[a-zA-Z0-9])))+\.[a-zA-Z0-9](?:[a-zA-Z0-9-]{0,61}[a-zA-Z0-9]))+$|^$")]
        public string ProviderEmail { get; set; }

        [RegularExpression(@"^((?!.*?\.\.)([a-zA-Z0-9!#$%&'*+/=?_`{|}~-]|([a-zA-Z0-9!#$%&'*+/=?_`{|}~-](?:[a-zA-Z0-9.!#$%&'*+/=?_`{|}~-]{0,61}[a-zA-Z0-9!#$%&'*+/=?_`{|}~-])))+@([a-zA-Z0-9]|([a-zA-Z0-9](?:[a-zA-Z0-9.-]{0,61}[a-zA-Z0-9])))+\.[a-zA-Z0-9](?:[a-zA-Z0-9-]{0,61}[a-zA-Z0-9]))+$|^$")]
        public string ProviderAlternateEmail { get; set; }

        /// <summary>
        /// Only digits, x, dots, parentheses, plus signs, hyphens and whitespace pass, so a number
        /// with an x extension is accepted but any other letter fails.
        /// </summary>
        [RegularExpression(@"^[0-9x.()+\s\-]+$")]
        public string ProviderMobile { get; set; }

        [Required]
        public string FacilityName { get; set; }

        [Required]
        public string FacilitySiteCode { get; set; }

        /// <summary>
        /// Being nullable lets Required catch a missing value, which a plain enum would hide behind
        /// its zero value.
        /// </summary>
        [Required]
        public TimeZoneEnums? FacilityTimeZone { get; set; }

        [Required]
        public string ProviderIen { get; set; }

        [Required]
        public TimeZoneEnums? ProviderTimeZone { get; set; }

        public List<VideoVisitContact> InvitedVaStaff { get; set; }
        public List<VideoVisitContact> Guests { get; set; }
        public string BookingNotes { get; set; }

        public DateTimeOffset? DesiredDate { get; set; }

        [Required]
        [RegularExpression(@".*[^\s].*")]
        public string PatientFirstName { get; set; }

        [Required]
        [RegularExpression(@".*[^\s].*")]
        public string PatientLastName { get; set; }

        [Required]
        public TimeZoneEnums? PatientTimeZone { get; set; }

        [RegularExpression(@"^[0-9x.()+\s\-]+$")]
        public string PatientMobile { get; set; }

        [RegularExpression(@"^((?!.*?\.\.)([a-zA-Z0-9!#$%&'*+/=?_`{|}~-]|([a-zA-Z0-9!#$%&'*+/=?_`{|}~-](?:[a-zA-Z0-9.!#$%&'*+/=?_`{|}~-]{0,61}[a-zA-Z0-9!#$%&'*+/=?_`{|}~-])))+@([a-zA-Z0-9]|([a-zA-Z0-9](?:[a-zA-Z0-9.-]{0,61}[a-zA-Z0-9])))+\.[a-zA-Z0-9](?:[a-zA-Z0-9-]{0,61}[a-zA-Z0-9]))+$|^$")]
        public string PatientEmail { get; set; }

        [Required]
        public string AppointmentDate { get; set; }
        public string VistaInstanceId { get; set; }
        public string JsonWebToken { get; set; }
        #region Added for Schedule avail
        /// <summary>
        /// Unlike the patient names these are optional: null or empty passes, but whitespace-only
        /// text fails the pattern.
        /// </summary>
        [RegularExpression(@".*[^\s].*")]
        public string ProviderFirstName { get; set; }
        [RegularExpression(@".*[^\s].*")]
        public string ProviderLastName { get; set; }
        public ProviderPreferredContactMethodEnum ProviderPreferredContact { get; set; }
        public PatientPreferredContactMethodEnum PatientPreferredContact { get; set; }
        public string ClinicName { get; set; }
        public string ClinicIen { get; set; }
        public Boolean HasMobileGfe { get; set; }
        #endregion

        /// <summary>
        /// Scans the enum's fields in order and returns the first one whose first Description
        /// attribute exactly equals description (case-sensitive). For a member with no Description
        /// attribute, its name is compared instead.
        /// </summary>
        public static T GetTimeZoneEnumNameFromDescription<T>(string description) where T : Enum
        {
            foreach (var fi in typeof(T).GetFields())
            {
                var attributes = (DescriptionAttribute[])fi.GetCustomAttributes(
                    typeof(DescriptionAttribute),
                    false);

                if (attributes != null && attributes.Length > 0)
                {
                    if (attributes[0].Description == description)
                        return (T)fi.GetValue(null);
                }
                else
                {
                    if (fi.Name == description)
                        return (T)fi.GetValue(null);
                }
            }

            // Reached when nothing matched, so the constructor throws ArgumentException on unknown
            // time zone text.
            throw new ArgumentException("Not found.", nameof(description));
        }

        /// <summary>
        /// The constructor dereferences Patient, Provider, SystemInfo,
        /// VistaVideoVisitAppointmentInfo and Provider.Name, so none of them may be null. It leaves
        /// AppointmentId, BookingNotes and DesiredDate unset.
        /// </summary>
        public CreateVideoVisitRequestData(VistaVideoVisitInfo vistaVideoVisitInfo, List<VideoVisitContact> guests, List<VideoVisitContact> additionalStaff, string jsonWebToken)
        {
            PatientIcn = vistaVideoVisitInfo.Patient.Icn;
            ProviderEmail = vistaVideoVisitInfo.Provider.Email;
            ProviderMobile = vistaVideoVisitInfo.Provider.CellPhone;
            ProviderAlternateEmail = vistaVideoVisitInfo.Provider.SecondaryEmail;
            ProviderTimeZone = GetTimeZoneEnumNameFromDescription<TimeZoneEnums>(vistaVideoVisitInfo.Provider.TimeZone);
            FacilityName = vistaVideoVisitInfo.SystemInfo.FacilityName;
            FacilitySiteCode = vistaVideoVisitInfo.SystemInfo.FacilitySiteCode;
            FacilityTimeZone = GetTimeZoneEnumNameFromDescription<TimeZoneEnums>(vistaVideoVisitInfo.SystemInfo.Timezone);
            ProviderIen = vistaVideoVisitInfo.Provider.Ien;
            PatientEmail = vistaVideoVisitInfo.Patient.Email;
            PatientFirstName = vistaVideoVisitInfo.Patient.FirstName;
            PatientLastName = vistaVideoVisitInfo.Patient.LastName;
            PatientTimeZone = GetTimeZoneEnumNameFromDescription<TimeZoneEnums>(vistaVideoVisitInfo.Patient.TimeZone);
            PatientMobile = vistaVideoVisitInfo.Patient.CellPhone;
            VistaInstanceId = vistaVideoVisitInfo.SystemInfo.FacilitySiteCode;
            // int.Parse throws FormatException on non-numeric text; "30" gives 30.
            Duration = int.Parse(vistaVideoVisitInfo.VistaVideoVisitAppointmentInfo.Duration);
            AppointmentDate = vistaVideoVisitInfo.VistaVideoVisitAppointmentInfo.AppointmentDateTime;
            JsonWebToken = jsonWebToken;
            InvitedVaStaff = additionalStaff;
            Guests = guests;
            // Enum.Parse matches names case-sensitively and throws ArgumentException on unknown
            // text.
            PatientPreferredContact = (PatientPreferredContactMethodEnum)Enum.Parse(typeof(PatientPreferredContactMethodEnum), vistaVideoVisitInfo.Patient.PreferredContact);
            ProviderPreferredContact = (ProviderPreferredContactMethodEnum)Enum.Parse(typeof(ProviderPreferredContactMethodEnum), vistaVideoVisitInfo.Provider.PreferredContact);
            HasMobileGfe = vistaVideoVisitInfo.Patient.HasMobileGFE;

            // "LAST,FIRST" gives last name LAST and first name FIRST after trimming. When there
            // are extra commas only the first two parts are used. A name with no comma goes wholly
            // to ProviderLastName, and ProviderFirstName stays null.
            if (vistaVideoVisitInfo.Provider.Name.IndexOf(',') != -1) 
            {
                var splitName = vistaVideoVisitInfo.Provider.Name.Split(',');
                ProviderFirstName = splitName[1].Trim();
                ProviderLastName = splitName[0].Trim();
            }
            else
            {
                ProviderLastName = vistaVideoVisitInfo.Provider.Name;
            }

            // These clears run after the copying, so the preference overrides the source data. An
            // emptied email or mobile still passes its pattern.
            if (PatientPreferredContact == PatientPreferredContactMethodEnum.Phone)
                PatientEmail = "";

            if (PatientPreferredContact == PatientPreferredContactMethodEnum.Email)
                PatientMobile = "";

            // The primary provider email is never cleared. None or Phone drops the alternate
            // email, and None or SecondaryEmail drops the mobile.
            if (ProviderPreferredContact == ProviderPreferredContactMethodEnum.None 
                || ProviderPreferredContact == ProviderPreferredContactMethodEnum.Phone)
                ProviderAlternateEmail = "";

            if (ProviderPreferredContact == ProviderPreferredContactMethodEnum.None 
                || ProviderPreferredContact == ProviderPreferredContactMethodEnum.SecondaryEmail)
                ProviderMobile = "";

            ClinicIen = vistaVideoVisitInfo.SystemInfo.ClinicIen;
            ClinicName = vistaVideoVisitInfo.SystemInfo.ClinicName;
        }
    }
}
