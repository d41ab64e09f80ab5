/*
 * Converts a time-zone name sent by the video visit service into the domain's TimeZoneEnums value
 * in two steps. DecoupleVVSTimeZone first uses reflection to find the TimeZone member whose
 * EnumMember value equals the incoming name, and returns that member's name.
 * ConvertToTimeZoneEnums then parses the name into TimeZone and maps it through a fixed switch to
 * a TimeZoneEnums label. Neither method keeps any state, so calls need no order and can run
 * concurrently.
 */
using System.Reflection;
using System.Runtime.Serialization;
using BELBERIA.Domain.Entities.VideoVisit.Enums;
using TimeZone = BELBERIA.Domain.Entities.VideoVisit.Enums.TimeZone;

namespace BELBERIA.Data.WebServices.Mapper
{
    public static class VVSSTimeZoneToTimeZoneEnumMapper
    {
        /// <summary>
        /// Parsing is case-sensitive. A name that matches no TimeZone member throws
        /// ArgumentException, and a null input throws ArgumentNullException.
        /// </summary>
        public static TimeZoneEnums ConvertToTimeZoneEnums(string enumVal)
        {
            // The service sends IANA names. They are turned into the member name first so they
            // can be parsed.
            var result = (TimeZone)System.Enum.Parse(typeof(TimeZone), DecoupleVVSTimeZone(enumVal));

            // Each domain zone maps to the label it is grouped under. Etc_UTC maps to
            // WESTERN_EUROPEAN and Etc_GMT maps to GREENWICH, so UTC and GMT come back as
            // different labels.
            switch (result)
            {
                case TimeZone.America_Havana:
                    return TimeZoneEnums.CUBA;
                case TimeZone.America_New_York:
                    return TimeZoneEnums.EASTERN;
                case TimeZone.America_Anchorage:
                    return TimeZoneEnums.ALASKA;
                case TimeZone.Asia_Baghdad:
                    return TimeZoneEnums.ARABIA;
                case TimeZone.America_Argentina_BuenosAires:
                    return TimeZoneEnums.ARGENTINA;
                case TimeZone.Atlantic_Bermuda:
                    return TimeZoneEnums.ATLANTIC;
                case TimeZone.Atlantic_Azores:
                    return TimeZoneEnums.AZORES;
                case TimeZone.America_Sao_Paulo:
                    return TimeZoneEnums.BRASILIA;
                case TimeZone.Europe_London:
                    return TimeZoneEnums.BRITISH;
                case TimeZone.America_Chicago:
                    return TimeZoneEnums.CENTRAL;
                case TimeZone.America_Los_Angeles:
                    return TimeZoneEnums.PACIFIC;
                case TimeZone.Pacific_Honolulu:
                    return TimeZoneEnums.HAWAII_ALEUTIAN;
                case TimeZone.America_Denver:
                    return TimeZoneEnums.MOUNTAIN;
                case TimeZone.Etc_GMT:
                    return TimeZoneEnums.GREENWICH;
                case TimeZone.Europe_Dublin:
                    return TimeZoneEnums.IRISH;
                case TimeZone.Etc_UTC:
                    return TimeZoneEnums.WESTERN_EUROPEAN;
                case TimeZone.Europe_Brussels:
                    return TimeZoneEnums.CENTRAL_EUROPEAN;
                case TimeZone.Asia_Jerusalem:
                    return TimeZoneEnums.ISRAEL;
                case TimeZone.Europe_Athens:
                    return TimeZoneEnums.EASTERN_EUROPEAN;
                case TimeZone.Africa_Bangui:
                    return TimeZoneEnums.CENTRAL_AFRICAN;
                case TimeZone.Brazil_Acre:
                    return TimeZoneEnums.ACRE;
                case TimeZone.America_Manaus:
                    return TimeZoneEnums.AMAZON;
                case TimeZone.Pacific_Guam:
                    return TimeZoneEnums.CHAMORRO;
                case TimeZone.Pacific_Chatham:
                    return TimeZoneEnums.CHATHAM_ISLAND;
                case TimeZone.Indian_Cocos:
                    return TimeZoneEnums.COCOS_ISLANDS;
                case TimeZone.Brazil_DeNoronha:
                    return TimeZoneEnums.FERNANDO_DE_NORONHA;
                case TimeZone.Canada_Newfoundland:
                    return TimeZoneEnums.NEWFOUNDLAND;
                case TimeZone.Asia_Manila:
                    return TimeZoneEnums.PHILIPPINE;
                case TimeZone.Pacific_Samoa:
                    return TimeZoneEnums.SAMOA;
                // America_Phoenix gets its own ARIZONA label rather than MOUNTAIN, which
                // America_Denver maps to.
                case TimeZone.America_Phoenix:
                    return TimeZoneEnums.ARIZONA;
                // Every TimeZone member is listed; an undefined number gives the first zone.
                default:
                    return TimeZoneEnums.CUBA;
            }
        }
        /// <summary>
        /// Turns the service's IANA name into the name of the TimeZone member that declares it with
        /// EnumMember, e.g. "America/Argentina/Buenos_Aires" becomes "America_Argentina_BuenosAires".
        /// A name no member declares comes back unchanged.
        /// </summary>
        private static string DecoupleVVSTimeZone(string val)
        {
            // The enum's public static fields are exactly its members, scanned in declaration
            // order, and the first matching member wins. A member with no EnumMember attribute
            // yields null here, so for a non-null input it can only be reached through the
            // unchanged-name return below.
            foreach (var field in typeof(TimeZone).GetFields(BindingFlags.Public | BindingFlags.Static))
                if (field.GetCustomAttribute<EnumMemberAttribute>()?.Value == val)
                    return field.Name;

            // Returning the input lets a caller pass a member name directly, so "America_Chicago"
            // parses as it is. Text that is neither a member name nor a number makes Enum.Parse
            // throw.
            return val;
        }
    }
}
