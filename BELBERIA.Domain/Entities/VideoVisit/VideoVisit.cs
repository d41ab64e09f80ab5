/*
 * Represents a video visit record. It shares most of its fields with the create request and adds
 * Id, ProviderName and ProviderVisitUrl. Apart from the pattern on Duration it has no validation
 * attributes.
 */
using System;
using BELBERIA.Domain.Entities.VideoVisit.Enums;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace BELBERIA.Domain.Entities.VideoVisit
{
    public class VideoVisit
    {
        public string Id { get; set; }

        public string PatientIcn { get; set; }

        /// <summary>
        /// Duration is a plain int, so an unset value is 0, whose text has no digit from 1 to 9 and
        /// fails; 45 passes because its text contains a 4.
        /// </summary>
        [RegularExpression(@"(.*[1-9].*)|(.*[.].*[1-9].*)")]
        public int Duration { get; set; }
        public string ProviderEmail { get; set; }
        public string ProviderAlternateEmail { get; set; }
        public string ProviderMobile { get; set; }
        public string FacilityName { get; set; }
        public string FacilitySiteCode { get; set; }
        public Enums.TimeZoneEnums? FacilityTimeZone { get; set; }
        public string ProviderIen { get; set; }
        public List<VideoVisitContact> InvitedVaStaff { get; set; }
        public List<VideoVisitContact> Guests { get; set; }
        public string BookingNotes { get; set; }
        public DateTimeOffset? DesiredDate { get; set; }
        public string PatientFirstName { get; set; }
        public string PatientLastName { get; set; }
        public Enums.TimeZoneEnums? PatientTimeZone { get; set; }
        public Enums.TimeZoneEnums? ProviderTimeZone { get; set; }
        public string PatientMobile { get; set; }
        public string PatientEmail { get; set; }
        public string VistaInstanceId { get; set; }
        public string ProviderName { get; set; }
        public string ProviderVisitUrl { get; set; }
        public ProviderPreferredContactMethodEnum ProviderPreferredContact { get; set; }
        public PatientPreferredContactMethodEnum PatientPreferredContact { get; set; }
        public string ClinicIen { get; set; }
        public string ClinicName { get; set; }
        /// <summary>
        /// Nullable here, unlike the create request's plain bool, so this value can also be null.
        /// </summary>
        public bool? HasMobileGfe { get; set; }
    }
}
