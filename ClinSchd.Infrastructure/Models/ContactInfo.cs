/*
 * Holds a patient's address and phone numbers for editing. Each text property reads and writes
 * through the monitored-value store inherited from MonitoredValuesBaseClass, then raises
 * PropertyChanged under the same name, so bindings refresh and the store can tell what changed
 * since loading. State and Country are objects kept in plain fields outside that store, so they
 * raise the notification but are not tracked by it. The data-access service and the patient IEN
 * come in through the constructor.
 */
using System.ComponentModel;
using ClinSchd.Infrastructure.Interfaces;

namespace ClinSchd.Infrastructure.Models
{
    /// <summary>
    /// A patient's address and phones. The text values go through the monitored-value store, so a
    /// value cleared since it was loaded is sent back as "@".
    /// </summary>
    public class ContactInfo : MonitoredValuesBaseClass, INotifyPropertyChanged
    {
        protected readonly IDataAccessService DataAccessService;
        private State _state;
        private Country _country;

        /// <summary>
        /// patientIEN is only stored here; the constructor makes no data call and loads no values.
        /// </summary>
        public ContactInfo(IDataAccessService dataAccessService, string patientIEN)
        {
            DataAccessService = dataAccessService;
            PatientIEN = patientIEN;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string PatientIEN { get; set; }

        /// <summary>
        /// Each key string must match its property name, because SetValue raises PropertyChanged
        /// with that same string.
        /// </summary>
        public string Street1 { get { return GetMonitoredValue("Street1"); } set { SetValue("Street1", value); } }
        public string Street2 { get { return GetMonitoredValue("Street2"); } set { SetValue("Street2", value); } }
        public string City { get { return GetMonitoredValue("City"); } set { SetValue("City", value); } }
        public string County { get { return GetMonitoredValue("County"); } set { SetValue("County", value); } }
        public string ZipPlus4 { get { return GetMonitoredValue("ZipPlus4"); } set { SetValue("ZipPlus4", value); } }
        public string Phone { get { return GetMonitoredValue("Phone"); } set { SetValue("Phone", value); } }
        public string PhoneResidence { get { return GetMonitoredValue("PhoneResidence"); } set { SetValue("PhoneResidence", value); } }
        public string PhoneWork { get { return GetMonitoredValue("PhoneWork"); } set { SetValue("PhoneWork", value); } }
        public string PhoneCell { get { return GetMonitoredValue("PhoneCell"); } set { SetValue("PhoneCell", value); } }
        public string PhonePager { get { return GetMonitoredValue("PhonePager"); } set { SetValue("PhonePager", value); } }

        public State State
        {
            get { return _state; }
            set
            {
                _state = value;
                NotifyPropertyChanged("State");
            }
        }

        public Country Country
        {
            get { return _country; }
            set
            {
                _country = value;
                NotifyPropertyChanged("Country");
            }
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Stores the value first and notifies second, so a handler that reads the property already
        /// sees the new value.
        /// </summary>
        private void SetValue(string propertyName, string value)
        {
            SetMonitoredValue(propertyName, value);
            NotifyPropertyChanged(propertyName);
        }
    }
}
