/*
 * Lists the time zones that the video visit request fields use. Each member carries a
 * DescriptionAttribute label, and multiword names get a space in the label where the member name
 * has an underscore.
 */
using System.ComponentModel;

namespace BELBERIA.Domain.Entities.VideoVisit.Enums
{
    public enum TimeZoneEnums
    {
        /// <summary>
        /// No member has an explicit number, so values follow position: CUBA is 0, EASTERN is 1,
        /// and so on up to ARIZONA at 29. Inserting or reordering members shifts every later value,
        /// and an unset non-nullable field of this type reads as CUBA.
        /// </summary>
        [Description("CUBA")] CUBA,
        [Description("EASTERN")] EASTERN,
        [Description("ALASKA")] ALASKA,
        [Description("ARABIA")] ARABIA,
        [Description("ARGENTINA")] ARGENTINA,
        [Description("ATLANTIC")] ATLANTIC,
        [Description("AZORES")] AZORES,
        [Description("BRASILIA")] BRASILIA,
        [Description("BRITISH")] BRITISH,
        [Description("CENTRAL")] CENTRAL,
        [Description("PACIFIC")] PACIFIC,
        /// <summary>
        /// Here the label and the member name differ: HAWAII_ALEUTIAN carries "HAWAII ALEUTIAN", so
        /// matching text against labels is not the same as matching it against member names.
        /// </summary>
        [Description("HAWAII ALEUTIAN")] HAWAII_ALEUTIAN,
        [Description("MOUNTAIN")] MOUNTAIN,
        [Description("GREENWICH")] GREENWICH,
        [Description("IRISH")] IRISH,
        [Description("WESTERN EUROPEAN")] WESTERN_EUROPEAN,
        [Description("CENTRAL EUROPEAN")] CENTRAL_EUROPEAN,
        [Description("ISRAEL")] ISRAEL,
        [Description("EASTERN EUROPEAN")] EASTERN_EUROPEAN,
        [Description("CENTRAL AFRICAN")] CENTRAL_AFRICAN,
        [Description("ACRE")] ACRE,
        [Description("AMAZON")] AMAZON,
        [Description("CHAMORRO")] CHAMORRO,
        [Description("CHATHAM ISLAND")] CHATHAM_ISLAND,
        [Description("COCOS ISLANDS")] COCOS_ISLANDS,
        [Description("FERNANDO DE NORONHA")] FERNANDO_DE_NORONHA,
        [Description("NEWFOUNDLAND")] NEWFOUNDLAND,
        [Description("PHILIPPINE")] PHILIPPINE,
        [Description("SAMOA")] SAMOA,
        [Description("ARIZONA")] ARIZONA
    }
}
