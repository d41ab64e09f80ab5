using System;
using System.ComponentModel;

namespace ClinSchd.Infrastructure.Models
{
    /// <summary>
    /// The values of one appointment being made, edited or viewed in the appointment dialog.
    /// The start (date and time together) and the duration go through the monitored-value store,
    /// so ValueHasChanged("StartTime") and ValueHasChanged("Duration") tell whether the user moved
    /// the appointment since it was loaded.
    /// </summary>
    public class AppointmentData : MonitoredValuesBaseClass, INotifyPropertyChanged
    {
        private DateTime _startTimeValue;
        private DateTime _startDateValue;
        private bool _okButtonIsEnabled = true;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>"New Appointment", "Edit Appointment", "View Appointment", "Block and Move" or "WalkIn Appointment".</summary>
        public string AppointmentCommand { get; set; }
        public string AppointmentID { get; set; }
        public string AppointmentTypeIen { get; set; }
        public SchdAppointment Appointment { get; set; }
        public string PatientId { get; set; }
        public string ResourceName { get; set; }
        public string Note { get; set; }
        public bool IsOverbook { get; set; }
        public NameValue SelectedVeteranDetCode { get; set; }

        /// <summary>Minutes, as the duration box shows them.</summary>
        public string Duration
        {
            get { return GetMonitoredValue("Duration"); }
            set
            {
                SetMonitoredValue("Duration", value);
                NotifyPropertyChanged(nameof(Duration));
            }
        }

        /// <summary>The time picker's value; only its time of day is used. The value it replaces is kept in PreviousStartTimeValue.</summary>
        public DateTime StartTimeValue
        {
            get { return _startTimeValue; }
            set
            {
                PreviousStartTimeValue = _startTimeValue;
                _startTimeValue = value;
                StartChanged();
                NotifyPropertyChanged(nameof(StartTimeValue));
            }
        }

        /// <summary>The date picker's value; only its date is used.</summary>
        public DateTime StartDateValue
        {
            get { return _startDateValue; }
            set
            {
                _startDateValue = value;
                StartChanged();
                NotifyPropertyChanged(nameof(StartDateValue));
                NotifyPropertyChanged(nameof(StartDateFormatted));
            }
        }

        public DateTime PreviousStartTimeValue { get; set; }

        /// <summary>
        /// The date of the date picker with the time of the time picker. Setting it loads both
        /// pickers; the first value set is the one later changes are measured against.
        /// </summary>
        public DateTime StartTime
        {
            get { return StartDateValue.Date + StartTimeValue.TimeOfDay; }
            set
            {
                _startDateValue = value.Date;
                _startTimeValue = value;
                PreviousStartTimeValue = value;
                SetMonitoredValue("StartTime", value.ToString("M/d/yyyy@H:mm"));
            }
        }

        /// <summary>The start plus the duration in minutes; a duration that is not a number adds none.</summary>
        public DateTime EndTime
        {
            get
            {
                int minutes;
                return StartTime.AddMinutes(int.TryParse(Duration, out minutes) ? minutes : 0);
            }
        }

        /// <summary>The start date in the short form the request's desired dates are shown in.</summary>
        public string StartDateFormatted
        {
            get { return StartDateValue.ToShortDateString(); }
        }

        public DateTime LastSaveAttemptStartTime { get; set; }
        public DateTime LastSaveAttemptStartDate { get; set; }

        public bool OKButtonIsEnabled
        {
            get { return _okButtonIsEnabled; }
            set
            {
                _okButtonIsEnabled = value;
                NotifyPropertyChanged(nameof(OKButtonIsEnabled));
            }
        }

        /// <summary>
        /// Records the new start; a start other than the one last refused by the conflict check
        /// enables OK again.
        /// </summary>
        private void StartChanged()
        {
            SetMonitoredValue("StartTime", StartTime.ToString("M/d/yyyy@H:mm"));
            if (StartTimeValue != LastSaveAttemptStartTime || StartDateValue != LastSaveAttemptStartDate)
                OKButtonIsEnabled = true;
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
