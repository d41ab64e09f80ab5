/*
 * Models a race entry that can be selected. IsSelected raises PropertyChanged so bound views
 * follow it, and Reset clears the default flag and both selection flags.
 */
using System.ComponentModel;

namespace ClinSchd.Infrastructure.Models
{
    /// <summary>
    /// A race entry; a patient may have several selected, the first of them being the default.
    /// </summary>
    public class Race : INotifyPropertyChanged
    {
        private bool _isSelected;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Ien { get; set; }
        public string Name { get; set; }
        public string Abbreviation { get; set; }
        public bool IsDefault { get; set; }
        public bool LastIsSelected { get; set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                // Raised on every assignment, even when the value does not change.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsSelected"));
            }
        }

        public void Reset()
        {
            IsDefault = false;
            // Goes through the property so listeners hear that the selection was cleared.
            // IsDefault and LastIsSelected raise no event.
            IsSelected = false;
            LastIsSelected = false;
        }

        public override string ToString() { return Name; }
    }
}
