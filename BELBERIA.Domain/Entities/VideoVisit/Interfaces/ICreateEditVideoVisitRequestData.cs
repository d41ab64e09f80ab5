/*
 * Defines the fields of a video visit create or edit request and tags them with DataAnnotations
 * rules. RegularExpressionAttribute passes null or empty values and otherwise needs the pattern to
 * match the whole string, so a field with only a pattern stays optional. Required is what makes a
 * field mandatory.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using BELBERIA.Domain.Entities.VideoVisit.Enums;

namespace BELBERIA.Domain.Entities.VideoVisit.Interfaces
{
    public interface ICreateEditVideoVisitRequestData
    {
        string AppointmentId { get; set; }

        [Required]
        string PatientIcn { get; set; }

        /// <summary>
        /// The number is turned into text before matching, and both alternatives need a digit from
        /// 1 to 9 somewhere. So 30 passes as "30", 10 passes on its 1, and 0 fails. The type is
        /// nullable so that Required rejects a missing duration instead of reading it as 0.
        /// </summary>
        [Required]
        [RegularExpression(@"(.*[1-9].*)|(.*[.].*[1-9].*)")]
        int? Duration { get; set; }

        /// <summary>
        /// The pattern's last alternative, ^$, accepts an empty string, but Required rejects empty
        /// or whitespace text here. So a provider email must be present and match the address
        /// pattern, while the other two email fields use the same pattern without Required and may
        /// be blank.
        /// </summary>
        [Required]
        [RegularExpression("^((?!.*?\\.\\.)([a-zA-Z0-9!#$%&'*+/=?_`{|}~-]|([a-zA-Z0-9!#$%&'*+/=?_`{|}~-](?:[a-zA-Z0-9.!#$%&'*+/=?_`{|}~-]{0,61}[a-zA-Z0-9!#$%&'*+/=?_`{|}~-])))+@([a-zA-Z0-9]|([a-zA-Z0-9](?:[a-zA-Z0-9.-]{0,61}[a-zA-Z0-9])))+\\.[a-zA-Z0-9](?:[a-zA-Z0-9-]{0,61}[a-zA-Z0-9]))+$|^$")]
        string ProviderEmail { get; set; }

        [RegularExpression("^((?!.*?\\.\\.)([a-zA-Z0-9!#$%&'*+/=?_`{|}~-]|([a-zA-Z0-9!#$%&'*+/=?_`{|}~-](?:[a-zA-Z0-9.!#$%&'*+/=?_`{|}~-]{0,61}[a-zA-Z0-9!#$%&'*+/=?_`{|}~-])))+@([a-zA-Z0-9]|([a-zA-Z0-9](?:[a-zA-Z0-9.-]{0,61}[a-zA-Z0-9])))+\\.[a-zA-Z0-9](?:[a-zA-Z0-9-]{0,61}[a-zA-Z0-9]))+$|^$")]
        string ProviderAlternateEmail { get; set; }

        /// <summary>
        /// Allows only digits, lowercase x, dots, parentheses, plus signs, hyphens and whitespace,
        /// so "(555) 010-1234 x2" passes and any other letter fails.
        /// </summary>
        [RegularExpression("^[0-9x.()+\\s\\-]+$")]
        string ProviderMobile { get; set; }

        [Required]
        string FacilityName { get; set; }

        [Required]
        string FacilitySiteCode { get; set; }

        /// <summary>
        /// Nullable so that an absent zone stays null and fails Required; a plain enum would
        /// default to CUBA, its zero member, and pass unnoticed.
        /// </summary>
        [Required]
        TimeZoneEnums? FacilityTimeZone { get; set; }

        [Required]
        string ProviderIen { get; set; }

        [Required]
        TimeZoneEnums? ProviderTimeZone { get; set; }

        List<VideoVisitContact> InvitedVaStaff { get; set; }

        List<VideoVisitContact> Guests { get; set; }

        string BookingNotes { get; set; }

        DateTimeOffset? DesiredDate { get; set; }

        [Required]
        [RegularExpression(".*[^\\s].*")]
        string PatientFirstName { get; set; }

        [Required]
        [RegularExpression(".*[^\\s].*")]
        string PatientLastName { get; set; }

        [Required]
        TimeZoneEnums? PatientTimeZone { get; set; }

        [RegularExpression("^[0-9x.()+\\s\\-]+$")]
        string PatientMobile { get; set; }

        [RegularExpression("^((?!.*?\\.\\.)([a-zA-Z0-9!#$%&'*+/=?_`{|}~-]|([a-zA-Z0-9!#$%&'*+/=?_`{|}~-](?:[a-zA-Z0-9.!#$%&'*+/=?_`{|}~-]{0,61}[a-zA-Z0-9!#$%&'*+/=?_`{|}~-])))+@([a-zA-Z0-9]|([a-zA-Z0-9](?:[a-zA-Z0-9.-]{0,61}[a-zA-Z0-9])))+\\.[a-zA-Z0-9](?:[a-zA-Z0-9-]{0,61}[a-zA-Z0-9]))+$|^$")]
        string PatientEmail { get; set; }

        [Required]
        string AppointmentDate { get; set; }

        string VistaInstanceId { get; set; }

        string JsonWebToken { get; set; }

        /// <summary>
        /// Not Required, so null or empty text passes. Text of only spaces still gets checked and
        /// fails, because the pattern needs one non-whitespace character; " Ann" passes.
        /// </summary>
        [RegularExpression(".*[^\\s].*")]
        string ProviderFirstName { get; set; }

        [RegularExpression(".*[^\\s].*")]
        string ProviderLastName { get; set; }

        ProviderPreferredContactMethodEnum ProviderPreferredContact { get; set; }

        PatientPreferredContactMethodEnum PatientPreferredContact { get; set; }

        string ClinicIen { get; set; }

        string ClinicName { get; set; }

        bool HasMobileGfe { get; set; }
    }
}
