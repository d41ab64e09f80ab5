/*
 * Holds a name/value pair with optional last-sub, alternate, combined and clinic names, raising
 * change notification only for Name. Reading HasAlternateName can rewrite Name, so even a getter
 * may fire PropertyChanged.
 */
using System.ComponentModel;

namespace ClinSchd.Infrastructure.Models
{
    public class NameValue : INotifyPropertyChanged
    {
        private string _name;

        public bool MoreRecords { get; set; } = false;

        public NameValue()
        {
        }
        public NameValue(string name, string value) : this()
        {
            Name = name;
            Value = value;
        }

        public NameValue(string name, string value, string lastSub) : this(name, value)
        {
            LastSub = lastSub;
        }

        public string Name
        {
            get { return _name; }
            set
            {
                // Equal values return early, so bindings get no redundant notifications.
                if (Equals(value, _name)) return;
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        public string Value { get; set; }
        public string LastSub { get; set; }
        public string AlternateValue { get; set; }
        public string AlternateName { get; set; }


        public bool HasAlternateName
        {
            get
            {
                /* A name that starts with the alternate name twice has the duplicate removed */
                if (Name != null && Name.StartsWith(AlternateName + " " + AlternateName))
                {
                    // With AlternateName "Dr" and Name "Dr Dr Smith", Substring(2) gives " Dr
                    // Smith", trimmed to "Dr Smith", and the Name setter notifies.
                    Name = Name.Substring(AlternateName.Length, Name.Length - AlternateName.Length).Trim();
                }

                // Tests CombinedName rather than the cleaned Name, and yields false when
                // CombinedName is null.
                return CombinedName?.StartsWith(this.AlternateName + " ") ?? false;
            }
        }

        public string CombinedName { get; set; }
        public string ClinicName { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
