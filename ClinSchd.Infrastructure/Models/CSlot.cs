/*
 * Describes one schedule slot as a start and end time plus a one-character SlotCount code, and
 * derives everything else from those values. The code's position in AvailabilityCodes gives the
 * open-slot count and its position in OverbookCodes gives the overbook count. Membership in either
 * string, or a match with CanceledCode, picks the access type. Duration comes from the minute
 * fields of the two times, and the remaining properties pass the start time to Methods helpers or
 * format it.
 */
using System;
using static ClinSchd.Infrastructure.Keys;

namespace ClinSchd.Infrastructure.Models
{
    public class CSlot
    {
        public const string AvailabilityCodes = "0123456789jklmnopqrstuvwxyz";
        public const string OverbookCodes = "0ABCDEFGHIJKLMNOPQRSTUVW";
        public const string UnavailableOverbookCodes = "*$!@#?";
        public const string CanceledCode = "X";
        public DateTime? Date { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public string SlotCount { get; set; }

        /// <summary>
        /// Takes the finer of the two boundary granularities: start 9:00 gives 1 and end 9:15 gives
        /// 4, so the index is 4.
        /// </summary>
        public int DurationIndex
        {
            get { return Math.Max(GetDurationIndex(StartTime), GetDurationIndex(EndTime)); }
        }

        public int Duration
        {
            // Minutes per slot: index 4 gives 15, index 12 gives 5, and the default index 2 gives
            // 30.
            get { return 60 / DurationIndex; }
        }

        /// <summary>
        /// Gets the # of slots (Based on minutes) ie: beginning of hour = 1, 30 minutes after beginning of hour = 2, etc.
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        private int GetDurationIndex(DateTime source)
        {
            // Minutes not listed, such as 7, fall to the default and count as half-hour slots.
            switch (source.Minute)
            {
                case 0:
                    return 1;
                case 30:
                    return 2;
                case 20:
                case 40:
                    return 3;
                case 15:
                case 45:
                    return 4;
                case 10:
                case 50:
                    return 6;
                case 5:
                case 25:
                case 35:
                case 55:
                    return 12;
                default:
                    return 2;
            }
        }

        /// <summary>
        /// Determines if this slot is in the timeframe provided
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public bool IsInSlot(DateTime startTime, DateTime endTime)
        {
            // Passes the requested range first and this slot's own times second.
            return Methods.TimesOverlap(startTime, endTime, StartTime, EndTime);
        }
        /// <summary>
        /// Only codes in AvailabilityCodes count: "j" gives 10, while an overbook letter such as
        /// "A" is absent there, so its index of -1 becomes 0.
        /// </summary>
        public int AvailabilityCount { get { int idx = SlotCount == null ? -1 : AvailabilityCodes.IndexOf(SlotCount); return AccessType == AccessTypes.Available ? (idx < 0 ? 0 : idx) : 0; } }
        /// <summary>
        /// Returns -1 for null or for codes outside OverbookCodes; "0" gives 0 and "A" gives 1.
        /// </summary>
        public int OverbookedCount {  get { return SlotCount == null ? -1 : OverbookCodes.IndexOf(SlotCount); } }

        public string AccessType
        {
            get
            {
                // Null and empty codes, and any code found in neither string other than
                // CanceledCode, end as Unavailable.
                if (!string.IsNullOrEmpty(SlotCount) && (AvailabilityCodes.Contains(SlotCount) || OverbookCodes.Contains(SlotCount)))
                    return AccessTypes.Available;
                else if (!string.IsNullOrEmpty(SlotCount) && SlotCount == CanceledCode)
                    return AccessTypes.Cancelled;
                else
                    return AccessTypes.Unavailable;
            }
        }

        /// <summary>
        /// True for non-blank codes that are in neither code string and are not CanceledCode, such
        /// as the characters of UnavailableOverbookCodes.
        /// </summary>
        public bool IsOverbookOutOfHours {get { return AccessType == AccessTypes.Unavailable && SlotCount.Trim().Length > 0; }}

        public bool HasSlotsAvailable
        {
            get
            {
                return AvailabilityCount > 0;
            }
        }

        public bool IsAMSlot
        {
            get
            {
                // The "tt" specifier yields the current culture's designator, so these checks
                // match only where that designator is "AM" or "PM".
                return StartTime.ToString("tt") == "AM";
            }
        }

        public bool IsPMSlot
        {
            get
            {
                return StartTime.ToString("tt") == "PM";
            }
        }

        public string DayOfWeekCode
        {
            get
            {
                return Methods.DayOfWeekCode(StartTime.DayOfWeek);
            }
        }
    }
}
