/*
 * Wraps one open slot found by the search with its resource for the results grid; the name and
 * times read straight through to the resource and slot, and only Book changes, raising
 * PropertyChanged so a bound checkbox stays in step.
 */
using System;
using System.ComponentModel;
using ClinSchd.Infrastructure.Models;

namespace ClinSchd.Modules.FindAppt.FindAppt
{
    /// <summary>
    /// One open slot found by the search: the resource, its times and whether the user picked it
    /// to book.
    /// </summary>
    public class FindAppointmentResult : INotifyPropertyChanged
    {
        private bool _book;

        public FindAppointmentResult(SchdResource resource, CSlot slot)
        {
            Resource = resource;
            Slot = slot;
        }

        public SchdResource Resource { get; private set; }

        public CSlot Slot { get; private set; }

        public string ResourceName => Resource.RESOURCE_NAME;

        public DateTime StartTime => Slot.StartTime;

        public DateTime EndTime => Slot.EndTime;

        public bool Book
        {
            get { return _book; }
            // Raises the change even when the value is the same; the booking step books only the
            // results whose Book is true.
            set { _book = value; OnPropertyChanged("Book"); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
