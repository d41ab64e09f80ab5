/*
 * Turns scheduling data into a Telerik schedule-view appointment collection, either by wrapping
 * already-booked appointments or by building display blocks from availability entries. Both
 * constructors create an appointment collection from the factory, and each item they add gets the
 * same "Appointment" resource. The availability constructor groups adjacent entries by the
 * calendar date of their start time and drops any group in which every entry is Unavailable.
 * Grouping only joins neighbours, so the input should arrive ordered by start date for each day to
 * form one group.
 */
namespace ClinSchd.Infrastructure.Models
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Telerik.Windows.Controls;
    using Telerik.Windows.Controls.ScheduleView;
    using static Keys;

    public class SchdAppointmentSource
    {
        #region Read/Write Properties
        public CustomAppointmentCollection Appointments { get; set; }
        #endregion

        public SchdAppointmentSource(Factory<SchdAppointment> schdAppointmentFactory, IList<SchdAppointment> appointmentList, bool isEnableUpdateAppointment)
        {
            Appointments = new CustomAppointmentCollection(schdAppointmentFactory);

            // A null list still leaves an empty, non-null collection, because the collection is
            // created before this check.
            if (appointmentList == null)
                return;

            foreach (SchdAppointment schdAppointment in appointmentList)
            {
                var appointment = new CustomAppointment(schdAppointment);
                appointment.Resources.Add(new Resource("Appointment", "Appointment"));
                appointment.IsEnableUpdateAppointment = isEnableUpdateAppointment;
                Appointments.Add(appointment);
            }
        }

        public SchdAppointmentSource(Factory<SchdAppointment> schdAppointmentFactory, IList<SchdAvailability> availabilityList, Dictionary<string,Category> categories, bool isEnableUpdateAppointment)
        {
            Appointments = new CustomAppointmentCollection(schdAppointmentFactory);

            DateTime? workingDay = null;
            List<SchdAvailability> recently = new List<SchdAvailability>();
            List<SchdAvailability> list = new List<SchdAvailability>();
            foreach (SchdAvailability availability in availabilityList)
            {
                // Taking .Date drops the time of day, so entries starting at different hours on
                // the same day fall into the same group.
                var nextDay = Convert.ToDateTime(availability.StartTime).Date;

                if (!workingDay.HasValue)
                    workingDay = nextDay;
                else
                {
                    // On a day change the finished group is kept only if it has any entry that is
                    // not Unavailable. Example: day A holds two Unavailable entries and day B
                    // holds one other entry; day A is discarded and day B is kept.
                    if (workingDay.Value.CompareTo(nextDay) != 0)
                    {
                        if (recently.Count(a => a.ACCESSTYPEID != AccessTypes.Unavailable) > 0)
                            list.AddRange(recently);

                        recently.Clear();
                        workingDay = nextDay;
                    }
                }

                recently.Add(availability);
            }

            // The loop only flushes a group when the day changes, so the last day's group is
            // checked here.
            if (recently.Count > 0)
            {
                if (recently.Count(a => a.ACCESSTYPEID != AccessTypes.Unavailable) > 0)
                    list.AddRange(recently);

                recently.Clear();
            }


            foreach (var availability in list)
            {
                // Each block starts from a blank factory-made appointment, not from a booked one,
                // and editing and deleting the access block are turned off.
                var appointment = new CustomAppointment(schdAppointmentFactory.Create());
                appointment.IsEditAccessBlockEnabled = false;
                appointment.IsDeleteAccessBlockEnabled = false;
                appointment.Subject = $"{availability.ACCESSTYPENAME}:\n  {availability.SlotCount} Appointment(s)/Slot" +
                                         $"\n  {availability.Duration} minute Slot(s).";
                appointment.Body = availability.Note;
                appointment.Start = Convert.ToDateTime(availability.StartTime);
                appointment.End = Convert.ToDateTime(availability.EndTime);
                appointment.UniqueId = availability.APPOINTMENTID;
                // The indexer throws KeyNotFoundException if the access type id is not among the
                // supplied categories.
                appointment.Category = categories[ availability.ACCESSTYPEID];
                appointment.Resources.Add(new Resource("Appointment", "Appointment"));
                Appointments.Add(appointment);
            }
        }
    }
}
