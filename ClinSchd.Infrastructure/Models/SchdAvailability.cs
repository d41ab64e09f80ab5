/*
 * Describes one block of a clinic's availability: nullable times with separate text forms, the
 * resource and access type, and the slots as both text and a number.
 */
using System;

namespace ClinSchd.Infrastructure.Models
{
    /// <summary>
    /// One availability block of a clinic's schedule.
    /// </summary>
    public class SchdAvailability
    {
        /// <summary>
        /// Null when no time is known. StartTime and EndTime are set on their own and are not
        /// derived from these.
        /// </summary>
        public DateTime? START_TIME { get; set; }
        public DateTime? END_TIME { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public string RESOURCENAME { get; set; }
        public string APPOINTMENTID { get; set; }
        public string ACCESSTYPEID { get; set; }
        public string ACCESSTYPENAME { get; set; }
        public string SlotCount { get; set; }
        public int SLOTS { get; set; }
        public string Duration { get; set; }
        public string Note { get; set; }
    }
}
