/*
 * Converts the domain's time zone choices into the zone strings the scheduling service expects.
 * Conversion is two steps: the TimeZoneEnums overload picks one TimeZone member in a switch, then
 * the TimeZone overload reads that member's EnumMember value through reflection.
 * CreateEditVideoVisitMapper and ResendVideoVisitNotificationMapper call both overloads, the
 * TimeZone one directly for their America_Anchorage fallback. No state is kept between calls, so
 * the methods can be called in any order.
 */
using System.Reflection;
using System.Runtime.Serialization;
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
        /// Each domain value maps to one TimeZone member, sent as that member's IANA name. This
        /// mirrors VVSSTimeZoneToTimeZoneEnumMapper in the other direction.
        /// </summary>
        public static string ToServiceModel(this TimeZoneEnums value)
        {
            // A domain value with no case here falls to default and is sent as UTC. Keep these
            // cases in step with the reverse switch in VVSSTimeZoneToTimeZoneEnumMapper so each
            // value reads back as itself.
            switch (value)
            {
                case TimeZoneEnums.CUBA:
                    return TimeZone.America_Havana.ToServiceModel();
                case TimeZoneEnums.EASTERN:
                    return TimeZone.America_New_York.ToServiceModel();
                // The other mappers send America_Anchorage when a time zone is missing, so an
                // explicit ALASKA and a missing zone produce the same string.
                case TimeZoneEnums.ALASKA:
                    return TimeZone.America_Anchorage.ToServiceModel();
                case TimeZoneEnums.ARABIA:
                    return TimeZone.Asia_Baghdad.ToServiceModel();
                case TimeZoneEnums.ARGENTINA:
                    return TimeZone.America_Argentina_BuenosAires.ToServiceModel();
                case TimeZoneEnums.ATLANTIC:
                    return TimeZone.Atlantic_Bermuda.ToServiceModel();
                case TimeZoneEnums.AZORES:
                    return TimeZone.Atlantic_Azores.ToServiceModel();
                case TimeZoneEnums.BRASILIA:
                    return TimeZone.America_Sao_Paulo.ToServiceModel();
                case TimeZoneEnums.BRITISH:
                    return TimeZone.Europe_London.ToServiceModel();
                case TimeZoneEnums.CENTRAL:
                    return TimeZone.America_Chicago.ToServiceModel();
                case TimeZoneEnums.PACIFIC:
                    return TimeZone.America_Los_Angeles.ToServiceModel();
                case TimeZoneEnums.HAWAII_ALEUTIAN:
                    return TimeZone.Pacific_Honolulu.ToServiceModel();
                case TimeZoneEnums.MOUNTAIN:
                    return TimeZone.America_Denver.ToServiceModel();
                // Etc_GMT is a separate member from Etc_UTC, so GREENWICH and WESTERN_EUROPEAN
                // stay apart when read back.
                case TimeZoneEnums.GREENWICH:
                    return TimeZone.Etc_GMT.ToServiceModel();
                case TimeZoneEnums.IRISH:
                    return TimeZone.Europe_Dublin.ToServiceModel();
                case TimeZoneEnums.WESTERN_EUROPEAN:
                    return TimeZone.Etc_UTC.ToServiceModel();
                case TimeZoneEnums.CENTRAL_EUROPEAN:
                    return TimeZone.Europe_Brussels.ToServiceModel();
                case TimeZoneEnums.ISRAEL:
                    return TimeZone.Asia_Jerusalem.ToServiceModel();
                case TimeZoneEnums.EASTERN_EUROPEAN:
                    return TimeZone.Europe_Athens.ToServiceModel();
                case TimeZoneEnums.CENTRAL_AFRICAN:
                    return TimeZone.Africa_Bangui.ToServiceModel();
                case TimeZoneEnums.ACRE:
                    return TimeZone.Brazil_Acre.ToServiceModel();
                case TimeZoneEnums.AMAZON:
                    return TimeZone.America_Manaus.ToServiceModel();
                case TimeZoneEnums.CHAMORRO:
                    return TimeZone.Pacific_Guam.ToServiceModel();
                case TimeZoneEnums.CHATHAM_ISLAND:
                    return TimeZone.Pacific_Chatham.ToServiceModel();
                case TimeZoneEnums.COCOS_ISLANDS:
                    return TimeZone.Indian_Cocos.ToServiceModel();
                case TimeZoneEnums.FERNANDO_DE_NORONHA:
                    return TimeZone.Brazil_DeNoronha.ToServiceModel();
                case TimeZoneEnums.NEWFOUNDLAND:
                    return TimeZone.Canada_Newfoundland.ToServiceModel();
                case TimeZoneEnums.PHILIPPINE:
                    return TimeZone.Asia_Manila.ToServiceModel();
                case TimeZoneEnums.SAMOA:
                    return TimeZone.Pacific_Samoa.ToServiceModel();
                case TimeZoneEnums.ARIZONA:
                    return TimeZone.America_Phoenix.ToServiceModel();
                // Every domain value is listed; an undefined number is sent as UTC.
                default:
                    // Etc_UTC is also the member WESTERN_EUROPEAN uses, so an undefined value read
                    // back through the reverse mapper comes out as WESTERN_EUROPEAN.
                    return TimeZone.Etc_UTC.ToServiceModel();
            }
        }

        /// <summary>
        /// The service's name of a zone is the IANA name the domain declares on the member with
        /// EnumMember, e.g. America_Argentina_BuenosAires is "America/Argentina/Buenos_Aires".
        /// </summary>
        public static string ToServiceModel(this TimeZone value)
        {
            // value.ToString() gives the member name, which GetField looks up. An undefined number
            // formats as digits, no field matches, and the chained call throws
            // NullReferenceException. A member without EnumMember throws the same way.
            return typeof(TimeZone).GetField(value.ToString()).GetCustomAttribute<EnumMemberAttribute>().Value;
        }
    }
}
