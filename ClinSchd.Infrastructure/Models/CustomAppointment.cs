/*
 * Wraps a SchdAppointment in a schedule-view Appointment so each item on the schedule keeps its
 * record, which is set only by the constructor. Three flags stay settable from outside.
 */
using Telerik.Windows.Controls.ScheduleView;

namespace ClinSchd.Infrastructure.Models
{
    /// <summary>
    /// A schedule-view appointment that carries the appointment it shows.
    /// </summary>
    public class CustomAppointment : Appointment
    {
        public CustomAppointment(SchdAppointment schdAppointment)
        {
            SchdAppointment = schdAppointment;
        }

        public SchdAppointment SchdAppointment { get; private set; }
        public bool IsEnableUpdateAppointment { get; set; }
        /// <summary>
        /// The edit and delete block flags start true, while IsEnableUpdateAppointment starts
        /// false.
        /// </summary>
        public bool IsEditAccessBlockEnabled { get; set; } = true;
        public bool IsDeleteAccessBlockEnabled { get; set; } = true;
    }
}
