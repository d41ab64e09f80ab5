/*
 * Holds patient details read from JSON, with the birth date taken from DateOfBirth. The time zone
 * and preferred contact stay raw text, which the create request converts into enums.
 */
using Newtonsoft.Json;

namespace BELBERIA.Domain.Entities.VideoVisit
{
    [JsonObject("Patient")]
    public class VideoVisitPatient
    {
        public string Icn { get; set; }
        public string Ien { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        /// <summary>
        /// Builds last name, space, comma, first name, such as "Last ,First"; nulls become empty,
        /// so two nulls give " ,".
        /// </summary>
        public string FullName { get => LastName + " ," + FirstName; }

        [JsonProperty("DateOfBirth")]
        public string DOB { get; set; }
        public string SSN { get; set; }
        public string Email { get; set; }
        public string HomePhone { get; set; }
        public string CellPhone { get; set; }
        public string ZipCode { get; set; }
        public string TimeZone { get; set; }
        public string PreferredContact { get; set; }
        public bool HasMobileGFE { get; set; }
    }
}
