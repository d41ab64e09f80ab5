/*
 * Lists video-visit time zones, each tagged by EnumMember with the IANA zone string that a
 * serializer honouring that attribute reads and writes. Most values are implicit: counting from
 * Etc_GMT12 as 0, each member is one more than the one above it, up to Asia_Magadan at 96.
 * Pacific_Fiji is pinned to 98, leaving 97 unused, and the three members after it follow as 99,
 * 100 and 101.
 */
using System.Runtime.Serialization;

namespace BELBERIA.Domain.Entities.VideoVisit
{
    /// <summary>
    /// Several zone names also appear in the TimeZone enum under different numbers. For example,
    /// Pacific_Honolulu is 3 here and 12 there, and America_Sao_Paulo is 25 here and 8 there.
    /// Converting between the two enums by casting the integer therefore gives the wrong zone,
    /// while matching on the zone string keeps them aligned.
    /// </summary>
    public enum VideoVisitTimeZone
    {
        /// <summary>
        /// Under the IANA rule for Etc zones the sign is inverted, so Etc/GMT+12 is twelve hours
        /// behind UTC. The member name drops the plus sign, so Etc_GMT12 and Etc_GMT11 stand for
        /// negative offsets.
        /// </summary>
        [EnumMember(Value = "Etc/GMT+12")] Etc_GMT12,
        [EnumMember(Value = "Etc/GMT+11")] Etc_GMT11,
        [EnumMember(Value = "Pacific/Pago_Pago")] Pacific_Pago_Pago,
        [EnumMember(Value = "Pacific/Honolulu")] Pacific_Honolulu,
        [EnumMember(Value = "America/Adak")] America_Adak,
        [EnumMember(Value = "America/Anchorage")] America_Anchorage,
        [EnumMember(Value = "America/Los_Angeles")] America_Los_Angeles,
        [EnumMember(Value = "America/Tijuana")] America_Tijuana,
        [EnumMember(Value = "America/Denver")] America_Denver,
        [EnumMember(Value = "America/Mazatlan")] America_Mazatlan,
        [EnumMember(Value = "America/Phoenix")] America_Phoenix,
        [EnumMember(Value = "America/Chicago")] America_Chicago,
        [EnumMember(Value = "America/Regina")] America_Regina,
        [EnumMember(Value = "America/Monterrey")] America_Monterrey,
        [EnumMember(Value = "America/Mexico_City")] America_Mexico_City,
        [EnumMember(Value = "America/New_York")] America_New_York,
        [EnumMember(Value = "America/Indiana/Indianapolis")] America_Indiana_Indianapolis,
        [EnumMember(Value = "America/Bogota")] America_Bogota,
        [EnumMember(Value = "America/Caracas")] America_Caracas,
        [EnumMember(Value = "America/Santiago")] America_Santiago,
        [EnumMember(Value = "America/Halifax")] America_Halifax,
        [EnumMember(Value = "America/La_Paz")] America_La_Paz,
        [EnumMember(Value = "America/Cuiaba")] America_Cuiaba,
        [EnumMember(Value = "America/Asuncion")] America_Asuncion,
        [EnumMember(Value = "America/St_Johns")] America_St_Johns,
        [EnumMember(Value = "America/Sao_Paulo")] America_Sao_Paulo,
        [EnumMember(Value = "America/Argentina/Buenos_Aires")] America_Argentina_Buenos_Aires,
        [EnumMember(Value = "America/Cayenne")] America_Cayenne,
        [EnumMember(Value = "America/Bahia")] America_Bahia,
        [EnumMember(Value = "America/Godthab")] America_Godthab,
        [EnumMember(Value = "America/Montevideo")] America_Montevideo,
        /// <summary>
        /// Etc_GMT1 (31) and Etc_GMT2 (32) follow the same inverted rule, lying one and two hours
        /// behind UTC.
        /// </summary>
        [EnumMember(Value = "Etc/GMT+1")] Etc_GMT1,
        [EnumMember(Value = "Etc/GMT+2")] Etc_GMT2,
        [EnumMember(Value = "Atlantic/Azores")] Atlantic_Azores,
        [EnumMember(Value = "Atlantic/Cape_Verde")] Atlantic_Cape_Verde,
        [EnumMember(Value = "Africa/Casablanca")] Africa_Casablanca,
        /// <summary>
        /// Etc_GMT (36) and UTC (38) are distinct members with distinct strings. UTC uses the bare
        /// name, not the Etc/UTC string that the TimeZone enum uses.
        /// </summary>
        [EnumMember(Value = "Etc/GMT")] Etc_GMT,
        [EnumMember(Value = "Africa/Monrovia")] Africa_Monrovia,
        [EnumMember(Value = "UTC")] UTC,
        [EnumMember(Value = "Europe/Belgrade")] Europe_Belgrade,
        [EnumMember(Value = "Europe/Warsaw")] Europe_Warsaw,
        [EnumMember(Value = "Europe/Brussels")] Europe_Brussels,
        [EnumMember(Value = "Europe/Amsterdam")] Europe_Amsterdam,
        [EnumMember(Value = "Africa/Windhoek")] Africa_Windhoek,
        [EnumMember(Value = "Africa/Cairo")] Africa_Cairo,
        [EnumMember(Value = "Europe/Helsinki")] Europe_Helsinki,
        [EnumMember(Value = "Asia/Amman")] Asia_Amman,
        [EnumMember(Value = "Europe/Athens")] Europe_Athens,
        [EnumMember(Value = "Asia/Beirut")] Asia_Beirut,
        [EnumMember(Value = "Asia/Damascus")] Asia_Damascus,
        [EnumMember(Value = "Europe/Istanbul")] Europe_Istanbul,
        [EnumMember(Value = "Asia/Jerusalem")] Asia_Jerusalem,
        [EnumMember(Value = "Africa/Harare")] Africa_Harare,
        [EnumMember(Value = "Europe/Kaliningrad")] Europe_Kaliningrad,
        [EnumMember(Value = "Europe/Minsk")] Europe_Minsk,
        [EnumMember(Value = "Europe/Moscow")] Europe_Moscow,
        [EnumMember(Value = "Asia/Kuwait")] Asia_Kuwait,
        [EnumMember(Value = "Africa/Nairobi")] Africa_Nairobi,
        [EnumMember(Value = "Asia/Baghdad")] Asia_Baghdad,
        [EnumMember(Value = "Europe/Samara")] Europe_Samara,
        [EnumMember(Value = "Asia/Tehran")] Asia_Tehran,
        [EnumMember(Value = "Asia/Muscat")] Asia_Muscat,
        [EnumMember(Value = "Asia/Baku")] Asia_Baku,
        [EnumMember(Value = "Asia/Yerevan")] Asia_Yerevan,
        [EnumMember(Value = "Indian/Mauritius")] Indian_Mauritius,
        [EnumMember(Value = "Asia/Tbilisi")] Asia_Tbilisi,
        [EnumMember(Value = "Asia/Kabul")] Asia_Kabul,
        [EnumMember(Value = "Asia/Yekaterinburg")] Asia_Yekaterinburg,
        [EnumMember(Value = "Asia/Karachi")] Asia_Karachi,
        [EnumMember(Value = "Asia/Tashkent")] Asia_Tashkent,
        [EnumMember(Value = "Asia/Kolkata")] Asia_Kolkata,
        [EnumMember(Value = "Asia/Colombo")] Asia_Colombo,
        [EnumMember(Value = "Asia/Kamchatka")] Asia_Kamchatka,
        [EnumMember(Value = "Asia/Kathmandu")] Asia_Kathmandu,
        [EnumMember(Value = "Asia/Dhaka")] Asia_Dhaka,
        [EnumMember(Value = "Asia/Novosibirsk")] Asia_Novosibirsk,
        [EnumMember(Value = "Asia/Rangoon")] Asia_Rangoon,
        [EnumMember(Value = "Asia/Bangkok")] Asia_Bangkok,
        [EnumMember(Value = "Asia/Krasnoyarsk")] Asia_Krasnoyarsk,
        [EnumMember(Value = "Asia/Hong_Kong")] Asia_Hong_Kong,
        [EnumMember(Value = "Asia/Kuala_Lumpur")] Asia_Kuala_Lumpur,
        [EnumMember(Value = "Asia/Taipei")] Asia_Taipei,
        [EnumMember(Value = "Australia/Perth")] Australia_Perth,
        [EnumMember(Value = "Asia/Irkutsk")] Asia_Irkutsk,
        [EnumMember(Value = "Asia/Ulaanbaatar")] Asia_Ulaanbaatar,
        [EnumMember(Value = "Asia/Pyongyang")] Asia_Pyongyang,
        [EnumMember(Value = "Asia/Seoul")] Asia_Seoul,
        [EnumMember(Value = "Asia/Tokyo")] Asia_Tokyo,
        [EnumMember(Value = "Asia/Yakutsk")] Asia_Yakutsk,
        [EnumMember(Value = "Australia/Darwin")] Australia_Darwin,
        [EnumMember(Value = "Australia/Adelaide")] Australia_Adelaide,
        [EnumMember(Value = "Australia/Sydney")] Australia_Sydney,
        [EnumMember(Value = "Australia/Brisbane")] Australia_Brisbane,
        [EnumMember(Value = "Australia/Hobart")] Australia_Hobart,
        [EnumMember(Value = "Asia/Vladivostok")] Asia_Vladivostok,
        [EnumMember(Value = "Pacific/Guam")] Pacific_Guam,
        /// <summary>
        /// Inserting or removing a member anywhere from Etc_GMT12 down to here shifts the implicit
        /// value of every later member through Asia_Magadan, changing what stored numbers mean.
        /// Members from Pacific_Fiji on keep their values because Fiji is pinned.
        /// </summary>
        [EnumMember(Value = "Asia/Magadan")] Asia_Magadan,
        [EnumMember(Value = "Pacific/Fiji")] Pacific_Fiji = 98,
        [EnumMember(Value = "Pacific/Auckland")] Pacific_Auckland,
        [EnumMember(Value = "Pacific/Tongatapu")] Pacific_Tongatapu,
        /// <summary>
        /// America_Puerto_Rico takes 101, the last implicit value counted on from Fiji's pinned 98;
        /// a member added below it would take 102.
        /// </summary>
        [EnumMember(Value = "America/Puerto_Rico")] America_Puerto_Rico
    }
}
