/*
 * Loads one patient record, backs an edit view for its demographics, checks and saves the edits,
 * and publishes events about the patient. SetPatient has to run before most members are read,
 * because they read SelectedPatient without a null check. SetPatient fetches or creates the
 * Patient, swaps its state and country references for items from the cached lookup lists, and
 * copies the address fields into local state through InitializeStateValues. Zip code edits look up
 * the linked city, state and county. SavePatientData checks the edits, writes the local state
 * back, saves through IDataAccessService and publishes PatientUpdatedEvent. Any tracked property
 * change clears CanVerifyDemographics.
 */
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Events;
using ClinSchd.Infrastructure.Interfaces;
using ClinSchd.Infrastructure.Models;
using ClinSchd.Modules.PatientSelection.PatientSelection.ChildModules.PatientDemographics;
using Microsoft.Practices.Composite.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace ClinSchd.Modules.PatientSelection.PatientSelection
{
    /// <summary>
    /// Acts as the view's Model; BaseViewModel supplies NotifyPropertyChanged and the
    /// PropertyChanged event that SetPatient subscribes to on this instance.
    /// </summary>
    public class PatientInformationPresentationModel : BaseViewModel, IPatientInformationPresentationModel
    {
        #region Constructor

        /// <summary>
        /// The view gets this instance as its Model at once, but SelectedPatient stays null until
        /// SetPatient runs, so bound getters that reach through SelectedPatient can throw until
        /// then.
        /// </summary>
        public PatientInformationPresentationModel(IPatientInformation view, IDataAccessService dataAccessService, IEventAggregator eventAggregator)
        {
            View = view;
            View.Model = this;
            _eventAggregator = eventAggregator;

            DataAccessService = dataAccessService;
        }

        /// <summary>
        /// Copies the patient's address parts into the local fields, which SaveChanges later writes
        /// back. Each current city is added to its city list so a bound list holds it before any
        /// lookup. A null State becomes an empty string because SaveChanges calls ToUpper on
        /// PrimaryState and TemporaryState. ChangingZipCode starts false, so setting
        /// PrimaryZipPlus4 here runs no lookup and only arms the flag. TemporaryIsActive gets the
        /// stored IsActive value, so its setter never asks to delete here.
        /// </summary>
        public void InitializeStateValues()
        {
            PrimaryCounty = SelectedPatient.PrimaryContactInfo.County;
            PrimaryCity = SelectedPatient.PrimaryContactInfo.City;
            CityList.Add(PrimaryCity);
            if (SelectedPatient.PrimaryContactInfo.State == null) PrimaryState = string.Empty;
            else PrimaryState = SelectedPatient.PrimaryContactInfo.State.Name;
            PrimaryZipPlus4 = SelectedPatient.PrimaryContactInfo.ZipPlus4;
            TemporaryCounty = SelectedPatient.TemporaryContactInfo.County;
            TemporaryCity = SelectedPatient.TemporaryContactInfo.City;
            TempCityList.Add(TemporaryCity);
            if (SelectedPatient.TemporaryContactInfo.State == null) TemporaryState = string.Empty;
            else TemporaryState = SelectedPatient.TemporaryContactInfo.State.Name;
            TemporaryZipPlus4 = SelectedPatient.TemporaryContactInfo.ZipPlus4;
            TemporaryIsActive = SelectedPatient.TemporaryContactInfo.IsActive;
        }

        /// <summary>
        /// The action string is passed unchanged as the RefreshDemographics payload.
        /// </summary>
        public void PublishDemographicEvent(string action)
        {
            _eventAggregator.GetEvent<RefreshDemographics>().Publish(action);
        }

        /// <summary>
        /// Sends the current SelectedPatient object as the payload, as SaveChanges does after a
        /// save.
        /// </summary>
        public void PublishPatientUpdatedEvent()
        {
            _eventAggregator.GetEvent<PatientUpdatedEvent>().Publish(SelectedPatient);
        }

        #endregion Constructor

        #region Fields

        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Set by SetPatient without going through the SelectedPatient setter, so loading a patient
        /// raises no SelectedPatient notification.
        /// </summary>
        private Patient _selectedPatient;
        private bool _remarksEnabled;

        /// <summary>
        /// Zip fields hold the value with hyphens removed; the ZipPlus4 getters add the hyphen
        /// back, and ValidateZipCodeLengths checks these raw fields.
        /// </summary>
        private string _primaryZipPlus4 = "";
        private string _primaryCity = "";
        private string _primaryCounty = "";
        private string _primaryState = "";

        private string _temporaryZipPlus4 = "";
        private string _temporaryCity = "";
        private string _temporaryCounty = "";
        private string _temporaryState = "";

        /// <summary>
        /// Lookup lists are filled on first read from IDataAccessService and then kept for the life
        /// of this instance.
        /// </summary>
        private IList<MaritalStatus> _maritalStatusList;
        private IList<Ethnicity> _ethnicitiesList;
        private IList<Religion> _religionList;
        private IList<State> _stateList;
        private IList<Country> _countryList;

        /// <summary>
        /// City lists are replaced with new collections on each zip lookup, and
        /// InitializeStateValues adds to whichever collection is current.
        /// </summary>
        private ObservableCollection<string> _cityList = new ObservableCollection<string>();
        private ObservableCollection<string> _tempCityList = new ObservableCollection<string>();
        private Race _selectedRace = null;
        private bool _temporaryIsActive;
        private bool _hasMultipleCities;
        private bool _tempHasMultipleCities;

        #endregion Fields

        #region Public Properties

        public IDataAccessService DataAccessService
        {
            get;
        }

        public bool IsFromCheckinWindow { get; set; }

        /// <summary>
        /// Private backing store for CanVerifyDemographics; SetPatient sets it true and
        /// _OnPatientPropertyChanged sets it false.
        /// </summary>
        private bool _canVerifyDemographics { get; set; }
        public bool CanVerifyDemographics
        {
            get
            {
                return _canVerifyDemographics;
            }
            set
            {
                _canVerifyDemographics = value;
                NotifyPropertyChanged(nameof(CanVerifyDemographics));
            }
        }

        /// <summary>
        /// Getter example: a stored "123456789" reads as "12345-6789", and "12345" reads unchanged.
        /// The setter strips hyphens and runs the zip lookup only when the length is 0, 5 or 9 and
        /// ChangingZipCode is armed. Trace from unarmed: "12345" just arms; "123456" stays armed;
        /// "123456789" looks up and disarms. Right after a lookup, the next 5 or 9 digit value only
        /// re-arms, and an empty value looks up with an empty string.
        /// </summary>
        public string PrimaryZipPlus4
        {
            get
            {
                return _primaryZipPlus4.Length > 5 ? _primaryZipPlus4.Substring(0, 5) + "-" + _primaryZipPlus4.Substring(5) : (_primaryZipPlus4);
            }
            set
            {
                _primaryZipPlus4 = value.Replace("-", "");
                if ((_primaryZipPlus4.Length == 0 || _primaryZipPlus4.Length == 5 || _primaryZipPlus4.Length == 9) && ChangingZipCode)
                {
                    UpdatePrimaryContactLinkedInfo(_primaryZipPlus4);
                    ChangingZipCode = false;
                }
                else
                {
                    ChangingZipCode = true;
                }
                NotifyPropertyChanged("PrimaryZipPlus4");
            }
        }

        /// <summary>
        /// The arm flag for PrimaryZipPlus4's lookup; only that setter changes it here.
        /// </summary>
        public bool ChangingZipCode { get; set; }

        public string PrimaryCity
        {
            get
            {
                return _primaryCity;
            }
            set
            {
                _primaryCity = value;

                NotifyPropertyChanged(nameof(PrimaryCity));
            }
        }

        public string PrimaryCounty
        {
            get
            {
                return _primaryCounty;
            }
            set
            {
                _primaryCounty = value;

                NotifyPropertyChanged(nameof(PrimaryCounty));
            }
        }

        public string PrimaryState
        {
            get
            {
                return _primaryState;
            }
            set
            {
                _primaryState = value;

                NotifyPropertyChanged(nameof(PrimaryState));
            }
        }

        /// <summary>
        /// Works like PrimaryZipPlus4, but with its own arm flag ChangeingTempZipCode and a lookup
        /// that fills the temporary city, state and county.
        /// </summary>
        public string TemporaryZipPlus4
        {
            get
            {
                return _temporaryZipPlus4.Length > 5 ? _temporaryZipPlus4.Substring(0, 5) + "-" + _temporaryZipPlus4.Substring(5) : (_temporaryZipPlus4);
            }
            set
            {
                _temporaryZipPlus4 = value.Replace("-", "");
                if ((_temporaryZipPlus4.Length == 0 || _temporaryZipPlus4.Length == 5 || _temporaryZipPlus4.Length == 9) && ChangeingTempZipCode)
                {
                    UpdateTemporaryContactLinkedInfo(_temporaryZipPlus4);
                    ChangeingTempZipCode = false;
                }
                else
                {
                    ChangeingTempZipCode = true;
                }

                NotifyPropertyChanged("TemporaryZipPlus4");
            }
        }

        /// <summary>
        /// The arm flag for TemporaryZipPlus4's lookup; when TemporaryIsActive clears the zip, a
        /// lookup runs only if this is already true.
        /// </summary>
        public bool ChangeingTempZipCode { get; set; }

        public string TemporaryCity
        {
            get
            {
                return _temporaryCity;
            }
            set
            {
                _temporaryCity = value;

                NotifyPropertyChanged(nameof(TemporaryCity));
            }
        }

        public string TemporaryCounty
        {
            get
            {
                return _temporaryCounty;
            }
            set
            {
                _temporaryCounty = value;

                NotifyPropertyChanged(nameof(TemporaryCounty));
            }
        }

        public string TemporaryState
        {
            get
            {
                return _temporaryState;
            }
            set
            {
                _temporaryState = value;

                NotifyPropertyChanged(nameof(TemporaryState));
            }
        }

        /// <summary>
        /// Reads and writes the patient's Start directly. The setter also raises the end date,
        /// minimum end date and end-date-active names because those getters depend on Start.
        /// </summary>
        public DateTime? TemporaryStartDate
        {
            get
            {
                return SelectedPatient.TemporaryContactInfo.Start;
            }
            set
            {
                SelectedPatient.TemporaryContactInfo.Start = value;
                NotifyPropertyChanged(nameof(TemporaryStartDate));
                NotifyPropertyChanged(nameof(TemporaryEndDate));
                NotifyPropertyChanged(nameof(TemporaryMinEndDate));
                NotifyPropertyChanged(nameof(TemporaryEndDateIsActive));
            }
        }

        public DateTime? TemporaryEndDate
        {
            get
            {
                return SelectedPatient.TemporaryContactInfo.End;
            }
            set
            {
                SelectedPatient.TemporaryContactInfo.End = value;
                NotifyPropertyChanged(nameof(TemporaryEndDate));
            }
        }

        public DateTime? TemporaryMinEndDate
        {
            get
            {
                return SelectedPatient.TemporaryContactInfo.MinEndDate;
            }
        }

        /// <summary>
        /// The end date is editable only while the temporary address is checked active and has a
        /// start date.
        /// </summary>
        public bool TemporaryEndDateIsActive
        {
            get
            {
                return TemporaryIsActive && SelectedPatient.TemporaryContactInfo.Start.HasValue;
            }
        }

        /// <summary>
        /// The change is raised first. The prompt appears only when the patient's stored IsActive
        /// is true and the new value is false. That stored flag changes only in SaveChanges, so
        /// each uncheck before a save asks again. On a yes, the streets, dates, country and phone
        /// are cleared, and the zip is cleared through its setter. On a no, the checkbox stays off
        /// and the data is kept.
        /// </summary>
        public bool TemporaryIsActive
        {
            get
            {
                return _temporaryIsActive;
            }
            set
            {
                _temporaryIsActive = value;
                NotifyPropertyChanged(nameof(TemporaryIsActive));
                NotifyPropertyChanged(nameof(TemporaryEndDateIsActive));

                if (SelectedPatient.TemporaryContactInfo.IsActive && !value)
                    if (ConfirmDeleteTemporaryAddress())
                    {
                        SelectedPatient.TemporaryContactInfo.Street1 = string.Empty;
                        SelectedPatient.TemporaryContactInfo.Street2 = string.Empty;
                        SelectedPatient.TemporaryContactInfo.Start = null;
                        SelectedPatient.TemporaryContactInfo.End = null;
                        TemporaryZipPlus4 = string.Empty;
                        SelectedPatient.TemporaryContactInfo.Country = null;
                        FormattedTemporaryContactInfoPhone = string.Empty;
                    }
            }
        }

        /// <summary>
        /// Keys.ConfirmUser is called with a null owner; its bool result decides whether
        /// TemporaryIsActive clears the data.
        /// </summary>
        private static bool ConfirmDeleteTemporaryAddress()
        {
            return Keys.ConfirmUser(null, "Do you want to delete all temporary address data ? ", "Temporary Address");
        }

        /// <summary>
        /// Forwards the view's DialogResult so callers can read it from the model.
        /// </summary>
        public bool DialogResult => View.DialogResult;

        /// <summary>
        /// An empty stored status maps to the list entry with code "U"; otherwise the entry is
        /// matched by name, and no match gives null. The setter stores value.name, so it expects a
        /// non-null value, and it does nothing while no patient is loaded.
        /// </summary>
        public MaritalStatus SelectedMaritalStatus
        {
            get
            {
                if (SelectedPatient == null) return null;
                else if (string.IsNullOrEmpty(SelectedPatient.MaritalStatus)) return MaritalStatusList.FirstOrDefault(ms => ms.code == "U");
                else return MaritalStatusList.FirstOrDefault(ms => ms.name == SelectedPatient.MaritalStatus);
            }
            set
            {
                if (!(SelectedPatient is null))
                {
                    SelectedPatient.MaritalStatus = value.name;
                    NotifyPropertyChanged(nameof(SelectedMaritalStatus));
                }
            }
        }

        public IList<MaritalStatus> MaritalStatusList
        {
            get
            {
                if (_maritalStatusList == null)
                    _maritalStatusList = DataAccessService.GetMaritalStatusList();

                return _maritalStatusList;
            }
        }

        /// <summary>
        /// Assigning here only raises the change. It does not run SetPatient's reference swapping
        /// or event subscriptions.
        /// </summary>
        public Patient SelectedPatient
        {
            get
            {
                return _selectedPatient;
            }
            set
            {
                _selectedPatient = value;

                NotifyPropertyChanged(nameof(SelectedPatient));
            }
        }

        /// <summary>
        /// Set by _SetRemarksEditability whenever a special-needs preference changes.
        /// </summary>
        public bool RemarksEnabled
        {
            get
            {
                return _remarksEnabled;
            }
            set
            {
                _remarksEnabled = value;
                NotifyPropertyChanged(nameof(RemarksEnabled));
            }
        }

        public void OnClose()
        {
        }

        #endregion Public Properties

        #region Protected Properties

        public IPatientInformation View { get; }
        public string Command { get; set; }

        #endregion Protected Properties

        /// <summary>
        /// Maps "M" and "F" to words; any other code, including null or empty, gives "Unknown".
        /// With no patient loaded it gives an empty string.
        /// </summary>
        public string Gender
        {
            get
            {
                if (SelectedPatient == null) return string.Empty;
                else if (SelectedPatient.Gender == "M") return "Male";
                else if (SelectedPatient.Gender == "F") return "Female";
                else return "Unknown";
            }
        }

        /// <summary>
        /// With no patient loaded this reads as true and the setter does nothing. Setting false
        /// also empties BadAddressType, and BadAddressEnabled is raised because it is derived from
        /// this value.
        /// </summary>
        public bool IsBadAddress
        {
            get
            {
                if (SelectedPatient != null) return SelectedPatient.IsBadAddress;
                else return true;
            }
            set
            {
                if (SelectedPatient != null)
                {
                    SelectedPatient.IsBadAddress = value;
                    if (!value) SelectedPatient.BadAddressType = string.Empty;
                    NotifyPropertyChanged(nameof(IsBadAddress));
                    NotifyPropertyChanged(nameof(BadAddressEnabled));
                }
            }
        }

        /// <summary>
        /// True only when the address is flagged bad and the logged-in user lacks the SDEC
        /// view-only key.
        /// </summary>
        public bool BadAddressEnabled
        {
            get
            {
                return IsBadAddress && !Keys.LoggedInUserSDECViewOnlyKey;
            }
        }

        /// <summary>
        /// When both parts are present, the first six characters of PriorityGroup are dropped and
        /// the subgroup is appended: "GROUP 8" with "c" gives "8c". A PriorityGroup shorter than
        /// six characters makes Substring throw in that branch. When only one part is present, it
        /// is returned whole.
        /// </summary>
        public string PriorityGrouping
        {
            get
            {
                if (SelectedPatient == null) return string.Empty;
                else if (!string.IsNullOrEmpty(SelectedPatient.PriorityGroup) && !string.IsNullOrEmpty(SelectedPatient.EnrollmentSubGroup)) return (SelectedPatient.PriorityGroup.Substring(6) + SelectedPatient.EnrollmentSubGroup);
                else if (!string.IsNullOrEmpty(SelectedPatient.PriorityGroup)) return SelectedPatient.PriorityGroup;
                else if (!string.IsNullOrEmpty(SelectedPatient.EnrollmentSubGroup)) return SelectedPatient.EnrollmentSubGroup;
                else return string.Empty;
            }
        }

        /// <summary>
        /// Matches the patient's Ethnicity by Ien, so the patient's Ethnicity must be non-null once
        /// a patient is loaded. The setter stores the chosen object itself and does not check for a
        /// loaded patient.
        /// </summary>
        public Ethnicity SelectedEthnicity
        {
            get
            {
                if (SelectedPatient == null) return null;
                else return EthnicityList.FirstOrDefault(e => e.Ien == SelectedPatient.Ethnicity.Ien);
            }
            set
            {
                SelectedPatient.Ethnicity = value;
                NotifyPropertyChanged(nameof(SelectedEthnicity));
            }
        }

        public IList<Ethnicity> EthnicityList
        {
            get
            {
                if (_ethnicitiesList == null)
                    _ethnicitiesList = DataAccessService.GetEthnicities();

                return _ethnicitiesList;
            }
        }

        /// <summary>
        /// Kept only on this model and never written to the patient. _OnPatientPropertyChanged
        /// ignores its name, so choosing a race does not clear CanVerifyDemographics.
        /// </summary>
        public Race SelectedRace
        {
            get
            {
                return _selectedRace;
            }
            set
            {
                _selectedRace = value;
                NotifyPropertyChanged(nameof(SelectedRace));
            }
        }

        /// <summary>
        /// An empty preference maps to the entry whose Ien is "29". Otherwise the stored value is
        /// matched against Ien, Name or Code, so any of those three forms resolves. The setter
        /// always stores the Name, which dereferences value.
        /// </summary>
        public Religion SelectedReligion
        {
            get
            {
                if (SelectedPatient is null) return null;
                else if (string.IsNullOrEmpty(SelectedPatient.ReligiousPreference)) return ReligionList.FirstOrDefault(r => r.Ien == "29");
                else return ReligionList.FirstOrDefault(r => r.Ien == SelectedPatient.ReligiousPreference || r.Name == SelectedPatient.ReligiousPreference || r.Code == SelectedPatient.ReligiousPreference);
            }
            set
            {
                SelectedPatient.ReligiousPreference = value.Name;
                NotifyPropertyChanged(nameof(SelectedReligion));
            }
        }

        public IList<Religion> ReligionList
        {
            get
            {
                if (_religionList == null)
                    _religionList = DataAccessService.GetReligionList();

                return _religionList;
            }
        }

        /// <summary>
        /// Returns the negation of Keys.LoggedInUserSDECViewOnlyKey, the same test
        /// BadAddressEnabled uses.
        /// </summary>
        public bool SDECViewOnly => !Keys.LoggedInUserSDECViewOnlyKey;

        public IList<State> StateList
        {
            get
            {
                if (_stateList == null) _stateList = DataAccessService.GetStates();

                return _stateList;
            }
        }

        /// <summary>
        /// Besides binding, SetPatient uses this list to replace the patient's country references
        /// with list items.
        /// </summary>
        public IList<Country> CountryList
        {
            get
            {
                if (_countryList == null) _countryList = DataAccessService.GetCountries();

                return _countryList;
            }
        }

        /// <summary>
        /// The setter raises the change so bindings pick up the new collection that each zip lookup
        /// creates.
        /// </summary>
        public ObservableCollection<string> CityList
        {
            get
            {
                return _cityList;
            }
            set
            {
                _cityList = value;
                NotifyPropertyChanged(nameof(CityList));
            }
        }
        public ObservableCollection<string> TempCityList
        {
            get
            {
                return _tempCityList;
            }
            set
            {
                _tempCityList = value;
                NotifyPropertyChanged(nameof(TempCityList));
            }
        }

        #region Formatted Phone Numbers
        /// <summary>
        /// Pager and cell use the narrower mobile cleaning and mobile formatting; residence, work
        /// and temporary phones keep +, x and X too. Getters format on each read and setters store
        /// the cleaned text. Of these setters, only the temporary phone raises a change
        /// notification.
        /// </summary>
        public string FormattedPrimaryContactInfoPhonePager
        {
            get { return FormattedPhoneNumber(SelectedPatient.PrimaryContactInfo.PhonePager, true); }
            set { SelectedPatient.PrimaryContactInfo.PhonePager = CleanMobilePhoneNumber(value); }
        }

        public string FormattedPrimaryContactInfoPhoneCell
        {
            get { return FormattedPhoneNumber(SelectedPatient.PrimaryContactInfo.PhoneCell, true); }
            set { SelectedPatient.PrimaryContactInfo.PhoneCell = CleanMobilePhoneNumber(value); }
        }

        public string FormattedPrimaryContactInfoPhoneResidence
        {
            get { return FormattedPhoneNumber(SelectedPatient.PrimaryContactInfo.PhoneResidence); }
            set { SelectedPatient.PrimaryContactInfo.PhoneResidence = CleanPhoneNumber(value); }
        }

        public string FormattedPrimaryContactInfoPhoneWork
        {
            get { return FormattedPhoneNumber(SelectedPatient.PrimaryContactInfo.PhoneWork); }
            set { SelectedPatient.PrimaryContactInfo.PhoneWork = CleanPhoneNumber(value); }
        }

        public string FormattedTemporaryContactInfoPhone
        {
            get { return FormattedPhoneNumber(SelectedPatient.TemporaryContactInfo.Phone); }
            set
            {
                SelectedPatient.TemporaryContactInfo.Phone = CleanPhoneNumber(value);
                NotifyPropertyChanged(nameof(FormattedTemporaryContactInfoPhone));
            }
        }

        public string FormattedPrimaryNextOfKinContactInfoPhone
        {
            get { return FormattedPhoneNumber(SelectedPatient.PrimaryNextOfKin.ContactInfo.Phone); }
            // A null value is ignored, so the stored next-of-kin phone is left as it was.
            set { if (value != null) SelectedPatient.PrimaryNextOfKin.ContactInfo.Phone = CleanPhoneNumber(value); }
       }

        /// <summary>
        /// Keeps only digits, space, plus, hyphen, x, X and parentheses, in their original order.
        /// Example: "(555) 123-4567 ext. 9" becomes "(555) 123-4567 x 9".
        /// </summary>
        private string CleanPhoneNumber(string phone)
        {
            string cleanPhone = "";
            for (int i = 0; i < phone.Length; i++)
                if ("0123456789 +-xX()".Contains(phone[i]))
                    cleanPhone += phone[i].ToString();

            return cleanPhone;
        }

        /// <summary>
        /// Keeps only digits, space, hyphen and parentheses. Example: "+1 555.123.4567" becomes "1
        /// 5551234567".
        /// </summary>
        private string CleanMobilePhoneNumber(string phone)
        {
            string cleanPhone = "";
            for (int i = 0; i < phone.Length; i++)
                if ("1234567890 -()".Contains(phone[i]))
                    cleanPhone += phone[i].ToString();

            return cleanPhone;
        }

        /// <summary>
        /// Null gives an empty string; any other value, including an empty one, goes to
        /// Keys.Methods.StandardPhoneFormat with the mobile flag.
        /// </summary>
        public string FormattedPhoneNumber(string phoneNumber, bool isMobilePhone = false)
        {
            if (phoneNumber is null) return string.Empty;

            return ClinSchd.Infrastructure.Keys.Methods.StandardPhoneFormat(phoneNumber, isMobilePhone);
        }
        #endregion

        #region Formatted SSN
        /// <summary>
        /// Reads SelectedPatient without a null check, so it needs a loaded patient.
        /// </summary>
        public string FormattedSsnRmGrid
        {
            get
            {
                return FormattedSSN(SelectedPatient.SSNFormatted);
            }
        }

        /// <summary>
        /// Only 9-character values are regrouped: "123456789" becomes "123-45-6789". A 9-character
        /// value that is not all digits fails the regex and is returned as it is, and so is any
        /// other length, such as an already hyphenated 11-character value.
        /// </summary>
        public string FormattedSSN(string ssn)
        {
            if (ssn is null) return string.Empty;
            switch (ssn.Length)
            {
                case 9:
                    return System.Text.RegularExpressions.Regex.Replace(ssn, @"(\d{3})(\d{2})(\d{4})", "$1-$2-$3");
                default:
                    return ssn;
            }
        }
        #endregion

        #region Saving the Data
        public bool SavePatientData()
        {
            // The previous override cursor is saved so the finally block restores it even if
            // SaveChanges throws.
            Cursor currentCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                return SaveChanges();
            }
            finally
            {
                Mouse.OverrideCursor = currentCursor;
            }
        }

        /// <summary>
        /// The save itself, under SavePatientData's wait cursor.
        /// </summary>
        public bool SaveChanges()
        {
            {
                // Checks run in this order: temporary start date, phone lengths, then zip lengths.
                // Each failure alerts the user and returns false before anything is written to the
                // patient.
                if (TemporaryIsActive && !TemporaryStartDate.HasValue)
                {
                    Keys.AlertUser(View, "A Start Date is required when activating Temporary Contact Information.", "Temporary Contacnt Iformation Validation");

                    return false;
                }
                if (!ValidatePhoneNumberLengths()) return false;
                if (!ValidateZipCodeLengths()) return false;

                // Must run after ValidatePhoneNumberLengths, which checks the cleaned values; this
                // step then replaces them with their formatted form.
                PreparePhoneNumbersForSave();

                // The zip is written through the getter, so a 9-digit zip is stored hyphenated,
                // such as "12345-6789". State is matched by name ignoring case, and a name with no
                // match stores a null State.
                SelectedPatient.PrimaryContactInfo.ZipPlus4 = PrimaryZipPlus4;
                SelectedPatient.PrimaryContactInfo.State = StateList.FirstOrDefault(sl => sl.Name.ToUpper() == PrimaryState.ToUpper());
                SelectedPatient.PrimaryContactInfo.County = PrimaryCounty;
                SelectedPatient.PrimaryContactInfo.City = PrimaryCity;
                SelectedPatient.TemporaryContactInfo.ZipPlus4 = TemporaryZipPlus4;
                SelectedPatient.TemporaryContactInfo.State = StateList.FirstOrDefault(sl => sl.Name.ToUpper() == TemporaryState.ToUpper());
                SelectedPatient.TemporaryContactInfo.County = TemporaryCounty;
                SelectedPatient.TemporaryContactInfo.City = TemporaryCity;
                    SelectedPatient.TemporaryContactInfo.IsActive = TemporaryIsActive;

                // Demographics are saved first. Special-needs preferences are sent only when that
                // save succeeded and HasChanged reports a change.
                bool result1 = DataAccessService.SetPatientDemographics(SelectedPatient);
                bool result2 = _selectedPatient.SpecialNeedsPreferences.HasChanged();
                if (result1 && result2)
                    result2 = DataAccessService.SetPatientSpecialNeedsPreferences(_selectedPatient.IEN, _selectedPatient.SpecialNeedsPreferences);

                // PatientUpdatedEvent is published when either result is true. The return value
                // reflects only the demographics save.
                if (result1 || result2)
                    _eventAggregator.GetEvent<PatientUpdatedEvent>().Publish(SelectedPatient);

                return result1;
            }
        }
        /// <summary>
        /// Writes directly to the contact fields, not through the setters, so the stored phones
        /// become the strings that FormattedPhoneNumber returns.
        /// </summary>
        private void PreparePhoneNumbersForSave()
        {
            SelectedPatient.PrimaryContactInfo.PhoneCell = FormattedPrimaryContactInfoPhoneCell;
            SelectedPatient.PrimaryContactInfo.PhoneResidence = FormattedPrimaryContactInfoPhoneResidence;
            SelectedPatient.PrimaryContactInfo.PhonePager = FormattedPrimaryContactInfoPhonePager;
            SelectedPatient.PrimaryContactInfo.PhoneWork = FormattedPrimaryContactInfoPhoneWork;
            SelectedPatient.TemporaryContactInfo.Phone = FormattedTemporaryContactInfoPhone;
        }

        /// <summary>
        /// An empty phone passes and a non-empty one needs at least 4 characters: "123" fails and
        /// "1234" passes. Every failing field is named in one alert.
        /// </summary>
        private bool ValidatePhoneNumberLengths()
        {
            List<string> invalidNumbers = new List<string>();

            if (!string.IsNullOrEmpty(SelectedPatient.PrimaryContactInfo.PhoneCell) && SelectedPatient.PrimaryContactInfo.PhoneCell.Length < 4)
                invalidNumbers.Add("    Primary Contact Info Cell Phone Number");
            if (!string.IsNullOrEmpty(SelectedPatient.PrimaryContactInfo.PhoneResidence) && SelectedPatient.PrimaryContactInfo.PhoneResidence.Length < 4)
                invalidNumbers.Add("    Primary Contact Info Home Phone Number");
            if (!string.IsNullOrEmpty(SelectedPatient.PrimaryContactInfo.PhonePager) && SelectedPatient.PrimaryContactInfo.PhonePager.Length < 4)
                invalidNumbers.Add("    Primary Contact Info Pager Phone Number");
            if (!string.IsNullOrEmpty(SelectedPatient.PrimaryContactInfo.PhoneWork) && SelectedPatient.PrimaryContactInfo.PhoneWork.Length < 4)
                invalidNumbers.Add("    Primary Contact Info Work Phone Number");
            if (!string.IsNullOrEmpty(SelectedPatient.TemporaryContactInfo.Phone) && SelectedPatient.TemporaryContactInfo.Phone.Length < 4)
                invalidNumbers.Add("    Temporary Contact Info Phone Number");

            if (invalidNumbers.Count > 0)
                Keys.AlertUser(View, "The listed phone numbers need to be at least 4 characters long." + "\n\n" +
                    String.Join("\n", invalidNumbers.ToArray()), "Phone Number Validation");

            return invalidNumbers.Count == 0;
        }
        /// <summary>
        /// Checks the hyphen-free backing fields, so blank, 5 or 9 digits pass and "1234567" fails.
        /// Both sections are named in one alert when both fail.
        /// </summary>
        private bool ValidateZipCodeLengths()
        {
            List<string> invalidZips = new List<string>();

            if (!string.IsNullOrEmpty(_primaryZipPlus4) && _primaryZipPlus4.Length != 5 && _primaryZipPlus4.Length != 9)
                invalidZips.Add("    Primary Contact Info");
            if (!string.IsNullOrEmpty(_temporaryZipPlus4) && _temporaryZipPlus4.Length != 5 && _temporaryZipPlus4.Length != 9)
                invalidZips.Add("    Temporary Contact Info");

            if (invalidZips.Count > 0)
                Keys.AlertUser(View, "The listed contact info sections have invalid zip codes.\nZip Codes must be blank or 5 or 9 digits in length\n\n" +
                    String.Join("\n", invalidZips.ToArray()), "Zip Code Validation");

            return invalidZips.Count == 0;
        }

        /// <summary>
        /// Starts a new city list before the lookup. An empty result blanks city, state and county.
        /// Otherwise '*' is trimmed from both ends of each city name in the returned items, the
        /// first item fills city, state and county, and distinct names are collected. Example:
        /// "CITYA*", "CITYA" and "CITYB" give the list [CITYA, CITYB] and set HasMultipleCities to
        /// true.
        /// </summary>
        public void UpdatePrimaryContactLinkedInfo(string zipcode)
        {
            CityList = new ObservableCollection<string>();
            List<ZipLinkInfo> zipInfo = DataAccessService.GetLinkedCityState(zipcode);
            if (zipInfo.Count == 0)
            {
                PrimaryCity = "";
                PrimaryState = "";
                PrimaryCounty = "";
            }
            else
            {
                foreach (var item in zipInfo)
                {
                    item.City = item.City.Trim(new char[] { '*' });
                    if (item == zipInfo[0])
                    {
                        PrimaryCity = item.City;
                        PrimaryState = item.State;
                        PrimaryCounty = item.County;
                    }
                    if (!CityList.Contains(item.City)) CityList.Add(item.City);
                }
                HasMultipleCities = CityList.Count > 1;

            }
                       
        }

        /// <summary>
        /// Set only by UpdatePrimaryContactLinkedInfo when a lookup returns results.
        /// </summary>
        public bool HasMultipleCities
        {
            get
            {
                return _hasMultipleCities;
            }
            set
            {
                _hasMultipleCities = value;
                NotifyPropertyChanged(nameof(HasMultipleCities));
            }
        }

        /// <summary>
        /// Same steps as UpdatePrimaryContactLinkedInfo, applied to the temporary city, state,
        /// county and TempCityList.
        /// </summary>
        public void UpdateTemporaryContactLinkedInfo(string zipcode)
        {
            TempCityList = new ObservableCollection<string>();
            List<ZipLinkInfo> zipInfo = DataAccessService.GetLinkedCityState(zipcode);
            if (zipInfo.Count == 0)
            {
                TemporaryCity = "";
                TemporaryState = "";
                TemporaryCounty = "";
            }
            else {
                foreach (var item in zipInfo)
                {
                    item.City = item.City.Trim(new char[] { '*' });
                    if (item == zipInfo[0])
                    {
                        TemporaryCity = item.City;
                        TemporaryState = item.State;
                        TemporaryCounty = item.County;
                    }
                    if (!TempCityList.Contains(item.City)) TempCityList.Add(item.City);
                }
                TempHasMultipleCities = TempCityList.Count > 1;

            }
        }

        public bool TempHasMultipleCities
        {
            get
            {
                return _tempHasMultipleCities;
            }
            set
            {
                _tempHasMultipleCities = value;
                NotifyPropertyChanged(nameof(TempHasMultipleCities));
            }
        }


        public ObservableCollection<State> TempStateList { get; set; }
        #endregion Saving the Data

        /// <summary>
        /// An empty IEN gives a new blank Patient. Otherwise the record is fetched with "#"
        /// prefixed to the IEN, and the first result is used. No result throws an Exception that
        /// names the record number.
        /// </summary>
        public void SetPatient(string patientIEN)
        {
            if (string.IsNullOrEmpty(patientIEN))
            {
                _selectedPatient = new Patient(DataAccessService);
            }
            else
            {
                IList<Patient> patients = DataAccessService.GetPatients("#" + patientIEN, 1);
                if (patients.Count > 0)
                {
                    _selectedPatient = patients[0];
                }
                else throw new Exception(string.Format("Patient record for record number {0} not found.", patientIEN));
            }

            // Each state or country reference that has an Ien is replaced with the lookup-list
            // item of the same Ien. The patient then holds that list object, and a reference with
            // no matching list item becomes null.
            if ((_selectedPatient.PrimaryContactInfo.Country != null)
                && (!string.IsNullOrEmpty(_selectedPatient.PrimaryContactInfo.Country.Ien)))
            {
                _selectedPatient.PrimaryContactInfo.Country = CountryList.FirstOrDefault(c => c.Ien == _selectedPatient.PrimaryContactInfo.Country.Ien);
            }

            if ((_selectedPatient.TemporaryContactInfo.Country != null)
                && (!string.IsNullOrEmpty(_selectedPatient.TemporaryContactInfo.Country.Ien)))
            {
                _selectedPatient.TemporaryContactInfo.Country = CountryList.FirstOrDefault(c => c.Ien == _selectedPatient.TemporaryContactInfo.Country.Ien);
            }

            if ((_selectedPatient.PrimaryNextOfKin.ContactInfo.State != null)
                && (!string.IsNullOrEmpty(_selectedPatient.PrimaryNextOfKin.ContactInfo.State.Ien)))
            {
                _selectedPatient.PrimaryNextOfKin.ContactInfo.State = StateList.FirstOrDefault(s => s.Ien == _selectedPatient.PrimaryNextOfKin.ContactInfo.State.Ien);
            }

            if ((_selectedPatient.PrimaryNextOfKin.ContactInfo.Country != null)
                && (!string.IsNullOrEmpty(_selectedPatient.PrimaryNextOfKin.ContactInfo.Country.Ien)))
            {
                _selectedPatient.PrimaryNextOfKin.ContactInfo.Country = CountryList.FirstOrDefault(c => c.Ien == _selectedPatient.PrimaryNextOfKin.ContactInfo.Country.Ien);
            }

            if ((_selectedPatient.SecondaryNextOfKin.ContactInfo.State != null)
                && (!string.IsNullOrEmpty(_selectedPatient.SecondaryNextOfKin.ContactInfo.State.Ien)))
            {
                _selectedPatient.SecondaryNextOfKin.ContactInfo.State = StateList.FirstOrDefault(s => s.Ien == _selectedPatient.SecondaryNextOfKin.ContactInfo.State.Ien);
            }

            if ((_selectedPatient.SecondaryNextOfKin.ContactInfo.Country != null)
                && (!string.IsNullOrEmpty(_selectedPatient.SecondaryNextOfKin.ContactInfo.Country.Ien)))
            {
                _selectedPatient.SecondaryNextOfKin.ContactInfo.Country = CountryList.FirstOrDefault(c => c.Ien == _selectedPatient.SecondaryNextOfKin.ContactInfo.Country.Ien);
            }

            // The preferences object is passed by ref, so the service may fill it or replace it;
            // the result is stored back on the patient.
            SpecialNeedsPreferences specialNeedsPreferences = _selectedPatient.SpecialNeedsPreferences;
            DataAccessService.GetPatientSpecialNeedsPreferences(_selectedPatient.IEN, ref specialNeedsPreferences);
            _selectedPatient.SpecialNeedsPreferences = specialNeedsPreferences;
            // RemarksEnabled is computed from the loaded values before the change handler is
            // attached.
            _SetRemarksEditability();

            // CanVerifyDemographics is set true before the clearing handlers are attached.
            // Otherwise the notifications raised by InitializeStateValues on this model would
            // clear it at once.
            _selectedPatient.SpecialNeedsPreferences.PropertyChanged += _OnSpecialNeedsPreferencesPropertyChanging;
            CanVerifyDemographics = true;

            InitializeStateValues();
            // Changes on the patient, its preferences, both contact infos, each race and this
            // model all clear CanVerifyDemographics. The preferences object gets both this handler
            // and the remarks handler.
            _selectedPatient.PropertyChanged += _OnPatientPropertyChanged;
            _selectedPatient.SpecialNeedsPreferences.PropertyChanged += _OnPatientPropertyChanged;
            PropertyChanged += _OnPatientPropertyChanged;
            _selectedPatient.PrimaryContactInfo.PropertyChanged += _OnPatientPropertyChanged;
            _selectedPatient.TemporaryContactInfo.PropertyChanged += _OnPatientPropertyChanged;
            foreach(Race race in _selectedPatient.RaceList) { race.PropertyChanged += _OnPatientPropertyChanged; }
        }

        /// <summary>
        /// CanVerifyDemographics is excluded because this handler also listens on this model.
        /// Setting it false raises its own name, and without the exclusion that would call back
        /// here without end. SelectedRace is excluded so choosing a race keeps the flag.
        /// </summary>
        private void _OnPatientPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "CanVerifyDemographics" && e.PropertyName != "SelectedRace")
            {
                CanVerifyDemographics = false;
            }
        }
        /// <summary>
        /// Recomputes RemarksEnabled on every preference change. When no flag is checked and the
        /// change is not Remarks itself, Remarks is emptied. Example: unchecking the last checked
        /// flag, such as Friday, disables remarks and clears them. A change reported as Remarks
        /// never triggers the clearing.
        /// </summary>
        private void _OnSpecialNeedsPreferencesPropertyChanging(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            _SetRemarksEditability();
            if (!RemarksEnabled && _selectedPatient?.SpecialNeedsPreferences != null && e.PropertyName != "Remarks")
                _selectedPatient.SpecialNeedsPreferences.Remarks = string.Empty;
        }
        /// <summary>
        /// Remarks are enabled when any of the twelve preference flags is true, counting the five
        /// weekdays. Null preferences, or no patient, give false.
        /// </summary>
        private void _SetRemarksEditability()
        {
            RemarksEnabled = _selectedPatient?.SpecialNeedsPreferences !=null &&
                (   _selectedPatient.SpecialNeedsPreferences.GenderSpecificProvider ||
                    _selectedPatient.SpecialNeedsPreferences.LanguagePreference ||
                    _selectedPatient.SpecialNeedsPreferences.OnStretcher ||
                    _selectedPatient.SpecialNeedsPreferences.Other ||
                    _selectedPatient.SpecialNeedsPreferences.HearingImpaired ||
                    _selectedPatient.SpecialNeedsPreferences.NeedsEscort ||
                    _selectedPatient.SpecialNeedsPreferences.SpecialModeOfTransportation ||
                    _selectedPatient.SpecialNeedsPreferences.Monday ||
                    _selectedPatient.SpecialNeedsPreferences.Tuesday ||
                    _selectedPatient.SpecialNeedsPreferences.Wednesday ||
                    _selectedPatient.SpecialNeedsPreferences.Thursday ||
                    _selectedPatient.SpecialNeedsPreferences.Friday);
        }
    }
}
