using BELBERIA.Domain.Entities.VideoVisit.Enums;
using TimeZone = BELBERIA.Domain.Entities.VideoVisit.Enums.TimeZone;

namespace BELBERIA.Data.WebServices.Mapper
{
    /// <summary>
    /// Converts domain TimeZoneEnums into the time zone strings sent to the scheduling service.
    /// </summary>
    public static class TimeZoneMapper
    {
        /// <summary>
        /// Each domain value maps to one TimeZone member name, with underscores after region
        /// prefixes turned into slashes. This mirrors VVSSTimeZoneToTimeZoneEnumMapper in the other
        /// direction.
        /// </summary>
        public static string ToServiceModel(this TimeZoneEnums value)
        {
            switch (value)
            {
                case TimeZoneEnums.America_Buenos_Aires:
                    return DecoupleVVSTimeZone(TimeZone.AEG.ToString());
                case TimeZoneEnums.America_Anchorage:
                    return DecoupleVVSTimeZone(TimeZone.AKDT.ToString());
                case TimeZoneEnums.Pacific_Gambier:
                    return DecoupleVVSTimeZone(TimeZone.AKS.ToString());
                case TimeZoneEnums.America_Halifax:
                    return DecoupleVVSTimeZone(TimeZone.AST.ToString());
                case TimeZoneEnums.Atlantic_Azores:
                    return DecoupleVVSTimeZone(TimeZone.BST_Atlantic.ToString());
                case TimeZoneEnums.Europe_Isle_of_Man:
                    return DecoupleVVSTimeZone(TimeZone.BST_Europe.ToString());
                case TimeZoneEnums.Iran:
                    return DecoupleVVSTimeZone(TimeZone.CAT.ToString());
                case TimeZoneEnums.Pacific_Samoa:
                    // "CATAtlantic_Cape_Verde" becomes "CATAtlantic/Cape_Verde", because only the
                    // first underscore directly after a listed prefix is replaced.
                    return DecoupleVVSTimeZone(TimeZone.CATAtlantic_Cape_Verde.ToString());
                case TimeZoneEnums.Europe_Andorra:
                    return DecoupleVVSTimeZone(TimeZone.CET.ToString());
                case TimeZoneEnums.Pacific_Chatham:
                    return DecoupleVVSTimeZone(TimeZone.CHAST.ToString());
                case TimeZoneEnums.America_Marigot:
                    return DecoupleVVSTimeZone(TimeZone.CVST.ToString());
                case TimeZoneEnums.Indian_Antananarivo:
                    return DecoupleVVSTimeZone(TimeZone.EAT.ToString());
                case TimeZoneEnums.America_New_York:
                    return DecoupleVVSTimeZone(TimeZone.EDT.ToString());
                case TimeZoneEnums.America_Cayenne:
                    return DecoupleVVSTimeZone(TimeZone.EGTAfrica_Algiers.ToString());
                case TimeZoneEnums.America_Cancun:
                    return DecoupleVVSTimeZone(TimeZone.EST.ToString());
                case TimeZoneEnums.Europe_Moscow:
                    return DecoupleVVSTimeZone(TimeZone.FET.ToString());
                case TimeZoneEnums.Atlantic_South_Georgia:
                    return DecoupleVVSTimeZone(TimeZone.Gulf_Standard.ToString());
                case TimeZoneEnums.Etc_GMT:
                    // "GMTEurope_London" becomes "GMTEurope/London".
                    return DecoupleVVSTimeZone(TimeZone.GMTEurope_London.ToString());
                case TimeZoneEnums.Europe_Simferopol:
                    return DecoupleVVSTimeZone(TimeZone.HAEC.ToString());
                case TimeZoneEnums.America_Scoresbysund:
                    return DecoupleVVSTimeZone(TimeZone.HDT.ToString());
                case TimeZoneEnums.Pacific_Rarotonga:
                    return DecoupleVVSTimeZone(TimeZone.HST.ToString());
                case TimeZoneEnums.Pacific_Nome:
                    return DecoupleVVSTimeZone(TimeZone.SST.ToString());
                case TimeZoneEnums.Asia_Jerusalem:
                    return DecoupleVVSTimeZone(TimeZone.IDT.ToString());
                case TimeZoneEnums.America_Thule:
                    return DecoupleVVSTimeZone(TimeZone.IOT.ToString());
                case TimeZoneEnums.America_Coral_Harbour:
                    return DecoupleVVSTimeZone(TimeZone.IRDT.ToString());
                case TimeZoneEnums.Pacific_Pohnpei:
                    return DecoupleVVSTimeZone(TimeZone.IRKT.ToString());
                case TimeZoneEnums.America_Tehran:
                    return DecoupleVVSTimeZone(TimeZone.IRST.ToString());
                case TimeZoneEnums.Pacific_Midway:
                    return DecoupleVVSTimeZone(TimeZone.IST.ToString());
                case TimeZoneEnums.Asia_Urumqi:
                    return DecoupleVVSTimeZone(TimeZone.KGT.ToString());
                case TimeZoneEnums.America_Boise:
                    return DecoupleVVSTimeZone(TimeZone.MDT.ToString());
                // Unlisted values send the same string as America_Cayenne.
                default:
                    return DecoupleVVSTimeZone(TimeZone.EGTAfrica_Algiers.ToString());
            }
        }

        /// <summary>
        /// Replacement runs in the listed order. A name without any listed prefix followed by an
        /// underscore, such as "BST_Atlantic" or "AKDT", comes back unchanged.
        /// </summary>
        private static string DecoupleVVSTimeZone(string val)
        {
            val = val.Replace("Pacific_", "Pacific/");
            val = val.Replace("Atlantic_", "Atlantic/");
            val = val.Replace("Africa_", "Africa/");
            val = val.Replace("Etc_", "Etc/");
            val = val.Replace("Europe_", "Europe/");
            val = val.Replace("Asia_", "Asia/");
            val = val.Replace("Indian_", "Indian/");
            val = val.Replace("Australia_", "Australia/");
            val = val.Replace("America_", "America/");
            val = val.Replace("America_Argentina_", "America/Argentina/");
            val = val.Replace("Brazil_", "Brazil/");
            val = val.Replace("Canada_", "Canada/");

            return val;
        }
    }
}
