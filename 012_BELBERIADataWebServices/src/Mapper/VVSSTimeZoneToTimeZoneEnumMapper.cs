using BELBERIA.Domain.Entities.VideoVisit.Enums;
using TimeZone = BELBERIA.Domain.Entities.VideoVisit.Enums.TimeZone;

namespace BELBERIA.Data.WebServices.Mapper
{
    /// <summary>
    /// Converts time zone names from the scheduling service back into the domain TimeZoneEnums.
    /// </summary>
    public static class VVSSTimeZoneToTimeZoneEnumMapper
    {
        /// <summary>
        /// Parsing is case-sensitive. A name that matches no TimeZone member throws
        /// ArgumentException, and a null input throws inside DecoupleVVSTimeZone before parsing.
        /// </summary>
        public static TimeZoneEnums ConvertToTimeZoneEnums(string enumVal)
        {
            // The service sends slash-separated names. They are rewritten with underscores first
            // so they can match enum member names.
            var result = (TimeZone)System.Enum.Parse(typeof(TimeZone), DecoupleVVSTimeZone(enumVal));

            switch (result)
            {
                case TimeZone.AEG:
                    return TimeZoneEnums.America_Buenos_Aires;
                case TimeZone.AKDT:
                    return TimeZoneEnums.America_Anchorage;
                case TimeZone.AKS:
                    return TimeZoneEnums.Pacific_Gambier;
                case TimeZone.AST:
                    return TimeZoneEnums.America_Halifax;
                case TimeZone.BST_Atlantic:
                    return TimeZoneEnums.Atlantic_Azores;
                case TimeZone.BST_Europe:
                    return TimeZoneEnums.Europe_Isle_of_Man;
                case TimeZone.CAT:
                    return TimeZoneEnums.Iran;
                case TimeZone.CATAtlantic_Cape_Verde:
                    return TimeZoneEnums.Pacific_Samoa;
                case TimeZone.CET:
                    return TimeZoneEnums.Europe_Andorra;
                case TimeZone.CHAST:
                    return TimeZoneEnums.Pacific_Chatham;
                case TimeZone.CVST:
                    return TimeZoneEnums.America_Marigot;
                case TimeZone.EAT:
                    return TimeZoneEnums.Indian_Antananarivo;
                case TimeZone.EDT:
                    return TimeZoneEnums.America_New_York;
                case TimeZone.EGTAfrica_Algiers:
                    return TimeZoneEnums.America_Cayenne;
                case TimeZone.EST:
                    return TimeZoneEnums.America_Cancun;
                case TimeZone.FET:
                    return TimeZoneEnums.Europe_Moscow;
                case TimeZone.Gulf_Standard:
                    return TimeZoneEnums.Atlantic_South_Georgia;
                case TimeZone.GMTEurope_London:
                    return TimeZoneEnums.Etc_GMT;
                case TimeZone.HAEC:
                    return TimeZoneEnums.Europe_Simferopol;
                case TimeZone.HDT:
                    return TimeZoneEnums.America_Scoresbysund;
                case TimeZone.HST:
                    return TimeZoneEnums.Pacific_Rarotonga;
                case TimeZone.SST:
                    return TimeZoneEnums.Pacific_Nome;
                case TimeZone.IDT:
                    return TimeZoneEnums.Asia_Jerusalem;
                case TimeZone.IOT:
                    return TimeZoneEnums.America_Thule;
                case TimeZone.IRDT:
                    return TimeZoneEnums.America_Coral_Harbour;
                case TimeZone.IRKT:
                    return TimeZoneEnums.Pacific_Pohnpei;
                case TimeZone.IRST:
                    return TimeZoneEnums.America_Tehran;
                case TimeZone.IST:
                    return TimeZoneEnums.Pacific_Midway;
                case TimeZone.KGT:
                    return TimeZoneEnums.Asia_Urumqi;
                case TimeZone.MDT:
                    return TimeZoneEnums.America_Boise;
                // Any parsed member not listed falls back to America_Cayenne, the same result as
                // EGTAfrica_Algiers.
                default:
                    return TimeZoneEnums.America_Cayenne;
            }
        }
        /// <summary>
        /// Turns each region prefix's slash into an underscore, e.g. "Europe/London" becomes
        /// "Europe_London". This is the inverse of TimeZoneMapper.DecoupleVVSTimeZone.
        /// </summary>
        private static string DecoupleVVSTimeZone(string val)
        {
            val = val.Replace("Pacific/", "Pacific_");
            val = val.Replace("Atlantic/", "Atlantic_");
            val = val.Replace("Africa/", "Africa_");
            val = val.Replace("Etc/", "Etc_");
            val = val.Replace("Europe/", "Europe_");
            val = val.Replace("Asia/", "Asia_");
            val = val.Replace("Indian/", "Indian_");
            val = val.Replace("Australia/", "Australia_");
            val = val.Replace("America/", "America_");
            val = val.Replace("America/Argentina/", "America_Argentina_");
            val = val.Replace("Brazil/", "Brazil_");
            val = val.Replace("Canada/", "Canada_");

            return val;
        }
    }
}
