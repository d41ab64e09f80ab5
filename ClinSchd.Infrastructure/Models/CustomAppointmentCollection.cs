/*
 * Holds the appointments shown in a Telerik ScheduleView as an observable list, and keeps a
 * SchdAppointment factory that CreateNewAppointment uses to build new entries.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Telerik.Windows.Controls.ScheduleView;

namespace ClinSchd.Infrastructure.Models
{
    public class CustomAppointmentCollection : ObservableCollection<IAppointment>
    {
        private Factory<SchdAppointment> _schdAppointmentFactory;

        public CustomAppointmentCollection(Factory<SchdAppointment> schdAppointmentFactory)
            : base()
        {
            _schdAppointmentFactory = schdAppointmentFactory;
        }

        public CustomAppointmentCollection(Factory<SchdAppointment> schdAppointmentFactory, IEnumerable<IAppointment> appointments)
            : base(appointments.ToList<IAppointment>())
        {
            _schdAppointmentFactory = schdAppointmentFactory;
        }

        public IAppointment CreateNewAppointment()
        {
            // The new appointment is only returned, never added to this collection.
            return new CustomAppointment(_schdAppointmentFactory.Create());
        }
    }
}
