/*
 * Lists thirty time zones with explicit values 1 to 30, each tagged by EnumMember with an IANA
 * zone string. A serializer that honours EnumMember, such as Newtonsoft's StringEnumConverter,
 * reads and writes that string; without one, Newtonsoft.Json writes the number. No member is 0, so
 * default(TimeZone) names no zone.
 */
using System.Runtime.Serialization;

namespace BELBERIA.Domain.Entities.VideoVisit.Enums
{
    /// <summary>
    /// Shares its simple name with System.TimeZone, so a file importing both namespaces must
    /// qualify the one it means.
    /// </summary>
    public enum TimeZone
    {
        /// <summary>
        /// Values are explicit, so reordering members leaves stored numbers intact; a new member
        /// needs an unused number, such as 31.
        /// </summary>
        [EnumMember(Value = "America/Havana")]
        America_Havana = 1,
        [EnumMember(Value = "America/New_York")]
        America_New_York = 2,
        [EnumMember(Value = "America/Anchorage")]
        America_Anchorage = 3,
        [EnumMember(Value = "Asia/Baghdad")]
        Asia_Baghdad = 4,
        /// <summary>
        /// The member name drops the underscore that Buenos_Aires keeps in the zone string, while
        /// VideoVisitTimeZone keeps it.
        /// </summary>
        [EnumMember(Value = "America/Argentina/Buenos_Aires")]
        America_Argentina_BuenosAires = 5,
        [EnumMember(Value = "Atlantic/Bermuda")]
        Atlantic_Bermuda = 6,
        [EnumMember(Value = "Atlantic/Azores")]
        Atlantic_Azores = 7,
        [EnumMember(Value = "America/Sao_Paulo")]
        America_Sao_Paulo = 8,
        [EnumMember(Value = "Europe/London")]
        Europe_London = 9,
        [EnumMember(Value = "America/Chicago")]
        America_Chicago = 10,
        [EnumMember(Value = "America/Los_Angeles")]
        America_Los_Angeles = 11,
        [EnumMember(Value = "Pacific/Honolulu")]
        Pacific_Honolulu = 12,
        [EnumMember(Value = "America/Denver")]
        America_Denver = 13,
        [EnumMember(Value = "Etc/GMT")]
        Etc_GMT = 14,
        [EnumMember(Value = "Europe/Dublin")]
        Europe_Dublin = 15,
        /// <summary>
        /// Etc_GMT (14) and Etc_UTC (16) are separate members, with separate numbers and strings.
        /// </summary>
        [EnumMember(Value = "Etc/UTC")]
        Etc_UTC = 16,
        [EnumMember(Value = "Europe/Brussels")]
        Europe_Brussels = 17,
        [EnumMember(Value = "Asia/Jerusalem")]
        Asia_Jerusalem = 18,
        [EnumMember(Value = "Europe/Athens")]
        Europe_Athens = 19,
        [EnumMember(Value = "Africa/Bangui")]
        Africa_Bangui = 20,
        [EnumMember(Value = "Brazil/Acre")]
        Brazil_Acre = 21,
        [EnumMember(Value = "America/Manaus")]
        America_Manaus = 22,
        [EnumMember(Value = "Pacific/Guam")]
        Pacific_Guam = 23,
        [EnumMember(Value = "Pacific/Chatham")]
        Pacific_Chatham = 24,
        [EnumMember(Value = "Indian/Cocos")]
        Indian_Cocos = 25,
        [EnumMember(Value = "Brazil/DeNoronha")]
        Brazil_DeNoronha = 26,
        [EnumMember(Value = "Canada/Newfoundland")]
        Canada_Newfoundland = 27,
        [EnumMember(Value = "Asia/Manila")]
        Asia_Manila = 28,
        [EnumMember(Value = "Pacific/Samoa")]
        Pacific_Samoa = 29,
        [EnumMember(Value = "America/Phoenix")]
        America_Phoenix = 30
    }
}
