using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace ClinSchd.Infrastructure.Models
{
    /// <summary>
    /// A patient's special needs and preferences. Each flag stands for one preference text the
    /// server keeps; flags and remarks go through the monitored-value store, so HasChanged tells
    /// whether anything differs from what was loaded.
    /// </summary>
    public class SpecialNeedsPreferences : MonitoredValuesBaseClass, INotifyPropertyChanged
    {
        /// <summary>The server's preference text for each flag property.</summary>
        public static readonly IDictionary<string, string> PreferenceTexts = new Dictionary<string, string>
        {
            { "GENDER SPECIFIC PROVIDER", "GenderSpecificProvider" },
            { "HEARING IMPAIRED", "HearingImpaired" },
            { "LANGUAGE PREFERENCE", "LanguagePreference" },
            { "NEEDS ESCORT", "NeedsEscort" },
            { "ON STRETCHER", "OnStretcher" },
            { "SPECIAL MODE OF TRANSPORTATION", "SpecialModeOfTransportation" },
            { "OTHER", "Other" },
            { "MORNING", "Am" },
            { "AFTERNOON", "Pm" },
            { "MONDAY", "Monday" },
            { "TUESDAY", "Tuesday" },
            { "WEDNESDAY", "Wednesday" },
            { "THURSDAY", "Thursday" },
            { "FRIDAY", "Friday" },
            { "SATURDAY", "Saturday" }
        };

        public event PropertyChangedEventHandler PropertyChanged;

        public bool GenderSpecificProvider { get { return IsSet("GENDER SPECIFIC PROVIDER"); } set { Set("GENDER SPECIFIC PROVIDER", value); } }
        public bool HearingImpaired { get { return IsSet("HEARING IMPAIRED"); } set { Set("HEARING IMPAIRED", value); } }
        public bool LanguagePreference { get { return IsSet("LANGUAGE PREFERENCE"); } set { Set("LANGUAGE PREFERENCE", value); } }
        public bool NeedsEscort { get { return IsSet("NEEDS ESCORT"); } set { Set("NEEDS ESCORT", value); } }
        public bool OnStretcher { get { return IsSet("ON STRETCHER"); } set { Set("ON STRETCHER", value); } }
        public bool SpecialModeOfTransportation { get { return IsSet("SPECIAL MODE OF TRANSPORTATION"); } set { Set("SPECIAL MODE OF TRANSPORTATION", value); } }
        public bool Other { get { return IsSet("OTHER"); } set { Set("OTHER", value); } }
        public bool Am { get { return IsSet("MORNING"); } set { Set("MORNING", value); } }
        public bool Pm { get { return IsSet("AFTERNOON"); } set { Set("AFTERNOON", value); } }
        public bool Monday { get { return IsSet("MONDAY"); } set { Set("MONDAY", value); } }
        public bool Tuesday { get { return IsSet("TUESDAY"); } set { Set("TUESDAY", value); } }
        public bool Wednesday { get { return IsSet("WEDNESDAY"); } set { Set("WEDNESDAY", value); } }
        public bool Thursday { get { return IsSet("THURSDAY"); } set { Set("THURSDAY", value); } }
        public bool Friday { get { return IsSet("FRIDAY"); } set { Set("FRIDAY", value); } }
        public bool Saturday { get { return IsSet("SATURDAY"); } set { Set("SATURDAY", value); } }

        public string Remarks
        {
            get { return GetMonitoredValue("Remarks"); }
            set
            {
                SetMonitoredValue("Remarks", value);
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Remarks"));
            }
        }

        public string DateAdded { get; set; }
        public string AddedByUserIen { get; set; }
        public string AddedByUserName { get; set; }
        public string DateInactivated { get; set; }
        public string InactivatedByUserIen { get; set; }
        public string InactivatedByUserName { get; set; }

        /// <summary>Whether the patient has the preference with this server text.</summary>
        public bool IsSet(string preferenceText)
        {
            return GetMonitoredValue(preferenceText) == "1";
        }

        /// <summary>Sets the flag of this server text and notifies its property.</summary>
        public void Set(string preferenceText, bool value)
        {
            SetMonitoredValue(preferenceText, value ? "1" : "0");
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(PreferenceTexts[preferenceText]));
        }

        /// <summary>
        /// Compares with the first value each flag and the remarks were given, which the service
        /// sets when it loads the preferences.
        /// </summary>
        public bool HasChanged()
        {
            return PreferenceTexts.Keys.Any(ValueHasChanged) || ValueHasChanged("Remarks");
        }
    }
}
