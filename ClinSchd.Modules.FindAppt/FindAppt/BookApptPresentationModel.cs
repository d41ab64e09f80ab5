/*
 * Holds one row of the booking grid: a desired date with its 1-based position, plus the request
 * and the appointment later attached to it. Flags such as CanCancelAppointment and CanCloseRequest
 * are derived from those two objects each time they are read. The Appointment, Request,
 * CancelStatus and DesiredDate setters raise PropertyChanged so bound views refresh.
 */
using System;
using System.ComponentModel;
using ClinSchd.Infrastructure.Models;

namespace ClinSchd.Modules.FindAppt.FindAppt
{
    public class BookApptPresentationModel : INotifyPropertyChanged
    {
        private SchdAppointment _appointment;
        private DateTime? _desiredDate;
        private AppointmentRequest _request;
        private string _cancelStatus = string.Empty;

        /// <summary>
        /// The desired date is fixed here and cannot be changed later because its setter is
        /// private; Index is normally assigned by FindApptService.CreateBookingRecord.
        /// </summary>
        public BookApptPresentationModel(int index, DateTime desiredDate)
        {
            Index = index;
            DesiredDate = desiredDate;
            RequestIsOpen = false;
            RequestIsLocked = false;
            CancelTheAppointment = false;
            CloseTheRequest = false;
        }

        public SchdAppointment Appointment
        {
            get { return _appointment; }
            set { _appointment = value; OnPropertyChanged("Appointment"); }
        }

        public bool AppointmentBooked { get { return Appointment != null; } }

        public string CancelStatus
        {
            get { return _cancelStatus; }
            set { _cancelStatus = value; OnPropertyChanged("CancelStatus"); }
        }

        public bool CancelTheAppointment { get; set; }

        /// <summary>
        /// An appointment can be cancelled only when CHECKOUT is empty and both NOSHOW and
        /// CANCELLED equal "0"; with no appointment the answer is false.
        /// </summary>
        public bool CanCancelAppointment
        {
            get
            {
                if (Appointment == null) return false;
                else return (String.IsNullOrEmpty(Appointment.CHECKOUT) &&
                             Appointment.NOSHOW == "0" && Appointment.CANCELLED == "0");
            }
        }

        /// <summary>
        /// Requires a request. With no appointment the request can always be closed; otherwise it
        /// can be closed only when the appointment's CANCELLED field is non-empty.
        /// </summary>
        public bool CanCloseRequest
        {
            get
            {
                if (Request == null) return false;
                else if (Appointment == null) return true;
                else return !String.IsNullOrEmpty(Appointment.CANCELLED);
            }
        }

        public bool CloseTheRequest { get; set; }

        public DateTime? DesiredDate
        {
            get { return _desiredDate; }
            private set { _desiredDate = value; OnPropertyChanged("DesiredDate"); }
        }

        public string DesiredDateStr
        {
            get { return DesiredDate != null ? ((DateTime)DesiredDate).ToShortDateString() : string.Empty; }
        }

        public int Index { get; private set; }

        public AppointmentRequest Request
        {
            get { return _request; }
            set { _request = value; OnPropertyChanged("Request"); }
        }

        public bool RequestIsLocked { get; set; }

        public bool RequestIsOpen { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Each setter raises only its own name, so derived properties such as AppointmentBooked
        /// are not announced separately.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
