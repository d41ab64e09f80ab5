/*
 * Bindable record of one attempt to reach a patient: its date and time, phone number, outcome
 * flags, comments and a status chosen from a fixed list. Each setter stores its value and raises
 * PropertyChanged with the property's name. All setters except the status setter return early on
 * an unchanged value, so bound views refresh only when something actually changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;


namespace ClinSchd.Modules.Navigation.ViewModels
{
    public class PatientContactViewModel : INotifyPropertyChanged
    {
        private DateTime _contactDateTime;
        public DateTime ContactDateTime
        {
            get
            {
                // DateTime.MinValue is the field's default, so until a time is set the getter
                // reports the current time, which changes on every read.
                if (_contactDateTime == DateTime.MinValue)
                    return System.DateTime.Now;
                else
                    return _contactDateTime;
            }
            set
            {
                // Assigning DateTime.MinValue still stores it, but the getter keeps reporting the
                // current time.
                if (_contactDateTime == value)
                    return;

                _contactDateTime = value;
                OnPropertyChanged("ContactDateTime");
            }
        }


        private string _contactPhoneNumber;
        public string ContactPhoneNumber
        {
            get { return _contactPhoneNumber; }
            set
            {
                if (_contactPhoneNumber == value)
                    return;

                _contactPhoneNumber = value;
                OnPropertyChanged("ContactPhoneNumber");
            }
        }

        private bool _leftMessage;
        public bool LeftMessage
        {
            get { return _leftMessage; }
            set
            {
                if (_leftMessage == value)
                    return;

                _leftMessage = value;
                OnPropertyChanged("LeftMessage");
            }
        }

        private bool _noAnswer;
        public bool NoAnswer
        {
            get { return _noAnswer; }
            set
            {
                if (_noAnswer == value)
                    return;

                _noAnswer = value;
                OnPropertyChanged("NoAnswer");
            }
        }

        private bool _numberNoLongerInService;
        public bool NumberNoLongerInService
        {
            get { return _numberNoLongerInService; }
            set
            {
                if (_numberNoLongerInService == value)
                    return;

                _numberNoLongerInService = value;
                OnPropertyChanged("NumberNoLongerInService");
            }
        }

        private bool _contactMade;
        public bool ContactMade
        {
            get { return _contactMade; }
            set
            {
                if (_contactMade == value)
                    return;

                _contactMade = value;
                OnPropertyChanged("ContactMade");
            }
        }

        private string _comments;
        public string Comments
        {
            get { return _comments; }
            set
            {
                if (_comments == value)
                    return;

                _comments = value;
                OnPropertyChanged("Comments");
            }
        }

        /// <summary>
        /// A new list is built on every read, so a caller can change its copy without affecting
        /// later reads.
        /// </summary>
        public List<string> PatientContactStatusValues
        {
            get
            {
                List<string> listOfValues = new List<string>();
                listOfValues.Add("Left Message");
                listOfValues.Add("No Answer");
                listOfValues.Add("Number no Longer in Service");
                listOfValues.Add("Contacted");
                return listOfValues;
            }
        }

        private string _patientContactStatus;
        public string PatientContactStatus
        {
            get { return _patientContactStatus; }
            // Unlike the other setters, this one raises PropertyChanged even when the same value
            // is assigned again.
            set
            {
                _patientContactStatus = value;
                OnPropertyChanged("PatientContactStatus");
            }
        }


        /// <summary>
        /// The event is raised only when a handler is attached, and the name passed must match a
        /// property name exactly for bindings to pick up the change.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
