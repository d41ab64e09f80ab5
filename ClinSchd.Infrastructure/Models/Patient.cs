/*
 * Holds the demographic, eligibility, address and sensitivity data for one patient, raising a
 * change notification from most setters. Institution, Ethnicity, Ward, Countries, RaceList and
 * IsSensitiveRecord fetch their data through the injected IDataAccessService when first read, and
 * some of them cache the result in a backing field. SSN and DOB are stored raw and read back
 * formatted; both are masked as "*SENSITIVE*" when the record is sensitive and the IEN differs
 * from Keys.PatientIen_SensitiveRecordCheck. The constructor creates the contact and next-of-kin
 * objects before any IEN is known, and the IEN setter keeps their PatientIEN in step afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using ClinSchd.Infrastructure.Converters;
using ClinSchd.Infrastructure.Interfaces;
namespace ClinSchd.Infrastructure.Models
{
    /// <summary>
    /// NotifyPropertyChanged and DoWorkAsync come from the AsyncValidatableModel base class, since
    /// neither is declared here.
    /// </summary>
    public class Patient : AsyncValidatableModel
    {
        #region IEN

        /// <summary>
        /// Starts empty rather than null, so IsSensitiveRecord skips its lookup until a real IEN is
        /// assigned.
        /// </summary>
        private string _ien = string.Empty;
        public string LastSub { get; set; }
        #endregion
        
        #region Patient Info
        private bool? _isDead = null;
        /// <summary>
        /// A value set explicitly takes precedence. Otherwise the patient counts as dead when
        /// PatientDiedOn is neither null, empty nor "0".
        /// </summary>
        public bool IsDead
        {
            get
            {
                if (_isDead.HasValue)
                    return _isDead.Value;
                return  !string.IsNullOrEmpty(PatientDiedOn) && PatientDiedOn != "0";
            }
            set
            {
                _isDead = value;
                NotifyPropertyChanged("IsDead");
            }
        }
        public SpecialNeedsPreferences SpecialNeedsPreferences { get; set; }
        public AppointmentRequest Appointment { get; set; }

        private PatientSensitiveRecord _sensitiveRecord;
        /// <summary>
        /// The getter creates a default record on first read, so readers never get null. The setter
        /// also copies the record's flag into IsSensitiveRecord, which raises that property's
        /// notification too.
        /// </summary>
        public PatientSensitiveRecord SensitiveRecord
        {
            get
            {
                if (_sensitiveRecord == null)
                    _sensitiveRecord = new PatientSensitiveRecord();
                return _sensitiveRecord;
            }
            set
            {
                _sensitiveRecord = value;
                IsSensitiveRecord = _sensitiveRecord.IsSensitiveRecord;
                NotifyPropertyChanged("SensitiveRecord");
            }
        }
        private bool? _isSensitiveRecord = null;
        /// <summary>
        /// Once an IEN is present, the first read calls CheckSensitiveRecord and caches the answer.
        /// While the IEN is empty it returns false without caching, so a later read still does the
        /// lookup. A cached answer is not cleared when IEN changes; only the setter replaces it.
        /// </summary>
        public bool IsSensitiveRecord
        {
            get
            {
                if (!_isSensitiveRecord.HasValue && !string.IsNullOrEmpty(IEN))
                    _isSensitiveRecord = CheckSensitiveRecord(IEN);
                return _isSensitiveRecord.HasValue? _isSensitiveRecord.Value :false;
            }
            set
            {
                _isSensitiveRecord = value;
                NotifyPropertyChanged("IsSensitiveRecord");
            }
        }
        /// <summary>
        /// Returns false when the model was built without a data-access service.
        /// </summary>
        public bool CheckSensitiveRecord(string patientIEN)
        {
            if (_dataAccessService != null)
                return _dataAccessService.IsSensitive(patientIEN);
            return false;
        }

        public bool IsBadAddress
        {
            get { return _isBadAddress; }
            set
            {
                _isBadAddress = value;
                NotifyPropertyChanged("IsBadAddress");
            }
        }
        private string _badAddressType;
        public List<string> BadAddressTypes { get; } = new List<string> { "Undeliverable", "Homeless", "Other", "Address Not Found"};
        /// <summary>
        /// The stored value may be a 1-based code into BadAddressTypes, and the getter turns it
        /// into a label: "2" gives "Homeless", "4" gives "Address Not Found". Codes of 0 or below,
        /// above the list count, or non-numeric text come back as stored. The setter also marks
        /// IsBadAddress true for any non-empty value.
        /// </summary>
        public string BadAddressType
        {
            get
            {
                // The test !(code > Count) still accepts a code equal to Count, so 4 maps to the
                // last entry.
                if (Keys.Methods.IsNumeric(_badAddressType)
                    && Convert.ToInt32(_badAddressType) > 0
                    && !(Convert.ToInt32(_badAddressType) > BadAddressTypes.Count))
                {
                    return BadAddressTypes[Convert.ToInt32(_badAddressType) - 1];
                }
                return _badAddressType;
            }
            set
            {
                _badAddressType = value;
                IsBadAddress = !string.IsNullOrEmpty(_badAddressType);
                NotifyPropertyChanged("BadAddressType");
            }
        }
        /// <summary>
        /// Supplied once by the constructor; every lazy lookup in this class goes through it.
        /// </summary>
        private readonly IDataAccessService _dataAccessService;

        /// <summary>
        /// Raises no notification. The setter writes the same value into all four child contact
        /// objects so they carry this patient's id.
        /// </summary>
        public string IEN
        {
            get { return _ien; }
            set
            {
                _ien = value;
                PrimaryContactInfo.PatientIEN = value;
                TemporaryContactInfo.PatientIEN = value;
                PrimaryNextOfKin.PatientIEN = value;
                SecondaryNextOfKin.PatientIEN = value;
            }
        }
        public string ICN { get; set; }
        public string DFN { get; set; }

        private string _ssn;
        private string _institution;
        private string _primaryCareProviderName;
        private string _mentalHealthCareProviderName;
        private string _serviceConnection;
        private string _dob;
        private Ethnicity _ethnicity;
        private string _ward;
        private IList<Country> _countries;
        private List<string> _preferences;
        public IList<PatientFlag> PatientFlags { get; } = new List<PatientFlag>();
        private IList<Race> _raceList;
        private string _serviceConnectionPercentage;
        private string _scVisit;
        private bool _serviceRelated;
        private bool _isBadAddress;
        private string _name;
        private string _suffix;
        private string _maritalStatus;
        private Provider _provider;
        private string _typeName;
        private string _gender;
        private string _preferredGender;
        private string _preferredName;
        private string _demographicsLastUpdatedDate;
        private string _videoVisitDisplay;
        #endregion
        #region Enrollment_Subgroup

        private string _enrollmentSubGroup = string.Empty;

        #endregion
        
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                NotifyPropertyChanged("Name");
            }
        }
        public string Suffix
        {
            get { return _suffix; }
            set
            {
                _suffix = value;
                NotifyPropertyChanged("Suffix");
            }
        }
        public string MedicareNo{ get; set; }
        public string HRN { get; set; }
        public string MaritalStatus
        {
            get { return _maritalStatus; }
            set
            {
                _maritalStatus = value;
                NotifyPropertyChanged("MaritalStatue");
            }
        }
        public string ReligiousPreference { get; set; }
        public string RegistrationComments { get; set; }
        /// <summary>
        /// Masking needs both conditions. A sensitive record whose IEN equals
        /// Keys.PatientIen_SensitiveRecordCheck is shown unmasked, and a non-sensitive record is
        /// never masked. FormattedSSN and FormattedDOB both rely on this check.
        /// </summary>
        public static bool MaskSensitiveInfo(string patientIEN, bool isSensitiveReord)
        {
            return isSensitiveReord &&  patientIEN != Keys.PatientIen_SensitiveRecordCheck;
        }

        /// <summary>
        /// Returns the stored value with no masking or dashes; LoadPatientInfoByIEN copies SSN
        /// through this.
        /// </summary>
        public string SSNRaw => _ssn;

        /// <summary>
        /// Reading and writing are not symmetric. The getter returns the dashed or masked text, so
        /// copy values between patients through SSNRaw instead.
        /// </summary>
        public string SSN
        {
            get { return SSNFormatted; }
            set
            {
                // Stores whatever DecryptSecureString's callback returns, which turns null or
                // empty input into an empty string.
                _ssn = value.DecryptSecureString(sn => string.IsNullOrEmpty(sn) ? string.Empty : sn);
                NotifyPropertyChanged("SSN");
                NotifyPropertyChanged("SSNRaw");
                NotifyPropertyChanged("SSNFormatted");
            }
        }
        public string SSNFormatted => FormattedSSN(_ssn,IEN, IsSensitiveRecord);
        /// <summary>
        /// Checks run in order: an empty SSN gives empty, then a masked record gives "*SENSITIVE*",
        /// then the value is decrypted and dashed. The pattern rewrites every run of nine digits,
        /// so "123456789" becomes "123-45-6789". Text without nine consecutive digits, such as an
        /// already dashed SSN, is returned unchanged.
        /// </summary>
        public static string FormattedSSN(string ssn,string patientIEN, bool isSensitiveRecord)
        {
            if (string.IsNullOrEmpty(ssn))
                return string.Empty;

            if (MaskSensitiveInfo(patientIEN, isSensitiveRecord))
                return "*SENSITIVE*";

            return ssn.DecryptSecureString(sn =>
                                               {
                                                   if (!string.IsNullOrEmpty(sn))
                                                   {
                                                       const string sPattern = @"(\d{3})(\d{2})(\d{4})";
                                                       return Regex.Replace(sn, sPattern, "$1-$2-$3");
                                                   }

                                                   return string.Empty;
                                               });
        }

        /// <summary>
        /// Gives the last four characters of the decrypted value, or empty. It does not consult
        /// IsSensitiveRecord.
        /// </summary>
        public string SSN4 => _ssn.DecryptSecureString(sn =>
            {
                return string.IsNullOrEmpty(sn) ? string.Empty : sn.Substring(sn.Length - 4);
            });

        public string Gender
        {
            get { return _gender; }
            set
            {
                _gender = value;
                NotifyPropertyChanged("Gender");
            }
        }
        public string PreferredGender
        {
            get { return _preferredGender; }
            set
            {
                _preferredGender = value;
                NotifyPropertyChanged("PreferredGender");
            }
        }

        public string PreferredName
        {
            get { return _preferredName; }
            set
            {
                _preferredName = value;
                NotifyPropertyChanged("PreferredName");
            }
        }

        public string DemographicsLastUpdatedDate
        {
            get { return _demographicsLastUpdatedDate; }
            set
            {
                _demographicsLastUpdatedDate = value;
                NotifyPropertyChanged("DemographicsLastUpdatedDate");
            }
        }

        public string VideoVisitDisplay
        {
            get { return _videoVisitDisplay; }
            set
            {
                _videoVisitDisplay = value;
                NotifyPropertyChanged("VideoVisitDisplay");
            }
        }

        public string InstitutionIen { get; set; }

        /// <summary>
        /// When no institution is set, the getter searches patients by Name, capped at
        /// Keys.MaxPatientsToReturn, and takes the Institution of the first result with the same
        /// IEN. If nothing matches, the field stays empty and the search repeats on the next read.
        /// </summary>
        public string Institution
        {
            get
            {
                if (string.IsNullOrEmpty(_institution))
                {
                    var pats = _dataAccessService.GetPatients(Name, Keys.MaxPatientsToReturn);
                    foreach (var pat in pats.Where(pat => pat.IEN == IEN))
                    {
                        _institution = pat.Institution;
                        break;
                    }
                }

                return _institution;
            }
            set
            {
                _institution = value;
                NotifyPropertyChanged("Institution");
            }
        }
        public string OriginatingUser { get; set; }
        public IList<Provider> OriginatingUsers { get; set; }

        public string OriginatingUserName { get; set; }

        public Provider Provider
        {
            get { return _provider; }
            set
            {
                _provider = value;
                NotifyPropertyChanged("Provider");
            }
        }

        public string PrimaryCareProviderName
        {
            get { return _primaryCareProviderName; }
            set
            {
                _primaryCareProviderName = value;
                NotifyPropertyChanged("PrimaryCareProviderName");
            }
        }

        public string MentalHealthCareProviderName
        {
            get { return _mentalHealthCareProviderName; }
            set
            {
                _mentalHealthCareProviderName = value;
                NotifyPropertyChanged("MentalHealthCareProviderName");
            }
        }

        public IList<Provider> Providers { get; set; }

        public string EligibilityIen { get; set; }
        public string EligibilityName { get; set; }

        public string SCVisit
        {
            get { return _scVisit; }
            set
            {
                _scVisit = value;
                NotifyPropertyChanged("SCVisit");
            }
        }
        /// <summary>
        /// Only the exact text "YES" counts, so "Yes" or "Y" give false.
        /// </summary>
        public bool SCVisitBool
        {
            get 
            {
                if (string.IsNullOrEmpty(SCVisit))
                    return false;
             
                return SCVisit == "YES"; 
            }
        }
        /// <summary>
        /// Compares the upper-cased value with "NO". Any other text counts as service connected,
        /// and an empty field counts as not connected through the getter's "NO" default.
        /// </summary>
        public bool ServiceConnectionBool => ServiceConnection.ToUpper() != "NO";
        public string ServiceConnection
        {
            get { return string.IsNullOrEmpty(_serviceConnection) ? "NO" : _serviceConnection; }
            set
            {
                _serviceConnection = value;
                NotifyPropertyChanged("ServiceConnection");
            }
        }

        /// <summary>
        /// The setter also parses the text into ServiceConnectionPercent, so "30" gives 30. Null or
        /// empty text leaves the previous integer in place.
        /// </summary>
        public string ServiceConnectionPercentage
        {
            get { return _serviceConnectionPercentage; }
            set
            {
                _serviceConnectionPercentage = value;
                if (!string.IsNullOrEmpty(_serviceConnectionPercentage))
                    ServiceConnectionPercent = Convert.ToInt32(_serviceConnectionPercentage);

                NotifyPropertyChanged("ServiceConnectionPercentage");
            }
        }
        public int ServiceConnectionPercent { get; set; }
        public bool ServiceRelated
        {
            get { return _serviceRelated; }
            set
            {
                _serviceRelated = value;
                NotifyPropertyChanged("ServiceRelated");
            }
        }
        public string TypeIen { get; set; }
        public string TypeName
        {
            get { return _typeName; }
            set
            {
                _typeName = value;
                NotifyPropertyChanged("TypeName");
            }
        }

        public string PriorityGroup { get; set; }

        public PatientGAF GAF { get; set; }

        /// <summary>
        /// Matches "F" and "M" in either case; anything else, including null, gives an empty
        /// string.
        /// </summary>
        public string GenderFullString
        {
            get
            {
                if (Gender == null)
                    return "";

                if (Gender.ToUpper() == "F") return "Female";
                if (Gender.ToUpper() == "M") return "Male";

                return "";
            }
        }

        public DateTime? DOBDate { get; private set; }
        public string DOBFormatted => FormattedDOB(_dob,IEN,IsSensitiveRecord);
        public string DOBRaw => _dob;
        /// <summary>
        /// The setter stores the raw text, parses DOBDate straight away, and notifies the dependent
        /// Age and DOBFormatted. Because the getter returns formatted or masked text, copy values
        /// through DOBRaw, as LoadPatientInfoByIEN does.
        /// </summary>
        public string DOB
        {
            get { return DOBFormatted; }
            set
            {
                _dob = value;
                DOBDate = DOBToDateTime(_dob);
                NotifyPropertyChanged("DOB");
                NotifyPropertyChanged("DOBDate");
                NotifyPropertyChanged("Age");
                NotifyPropertyChanged("DOBFormatted");
            }
        }

        public string Age => CalculateAge(_dob);

        /// <summary>
        /// Takes the difference in years, then subtracts one if the birthday has not yet come this
        /// year. For example, with a year difference of 40 and a birthday still ahead of today, the
        /// result is 39. An unparseable or empty date gives an empty string.
        /// </summary>
        public static string CalculateAge(string dob)
        {
            var newTestDob = DOBToDateTime(dob);
            if (newTestDob != null)
            {
                var curdt = DateTime.Today;
                var dten = newTestDob.Value.Date;
                int age = curdt.Year - dten.Year;
                if (dten > curdt.AddYears(-age)) age--;
                return age.ToString();
            }
            return string.Empty;
        }
        
        /// <summary>
        /// First tries an invariant-culture parse and keeps only the date part. If that fails, the
        /// text is split on spaces and three-part or two-part strings go to the matching
        /// ShortDateTimeConverter helper before Convert.ToDateTime. Any other part count, and null
        /// or empty input, give null.
        /// </summary>
        public static DateTime? DOBToDateTime(string dob)
        {
            DateTime? newTestDob = null;
            var parseDt = DateTime.MinValue;
            if (!string.IsNullOrEmpty(dob))
            {
                var ci = System.Globalization.CultureInfo.InvariantCulture;
                if (DateTime.TryParse(dob, ci, System.Globalization.DateTimeStyles.None, out parseDt))
                    newTestDob = parseDt.Date;
                else
                {
                    var dtSplit = dob.Split(' ');
                    if (dtSplit.Length == 3)
                        newTestDob = Convert.ToDateTime(ShortDateTimeConverter.ConvertMonthStringDateToShortDateTime(dob));
                    if (dtSplit.Length == 2)
                        newTestDob = Convert.ToDateTime(ShortDateTimeConverter.ConvertMonthStringDateToShortDateTime2(dob));
                }
            }

            return newTestDob;
        }
        /// <summary>
        /// Checks run in the same order as FormattedSSN. A parsed date is rendered as M/d/yyyy;
        /// text that cannot be parsed is returned as stored.
        /// </summary>
        public static string FormattedDOB(string dob,string patientIEN, bool isSensitiveRecord)
        {
            if (string.IsNullOrEmpty(dob))
                return string.Empty;

            if (MaskSensitiveInfo(patientIEN, isSensitiveRecord))
                return "*SENSITIVE*";

            var newTestDob = DOBToDateTime(dob);
            return newTestDob != null ? newTestDob.Value.ToString("M/d/yyyy") :  dob;
        }


        /// <summary>
        /// The child contact objects receive the IEN while it is still empty; the IEN setter
        /// updates them once the real value is assigned.
        /// </summary>
        public Patient(IDataAccessService dataAccessService)
        {
            _dataAccessService = dataAccessService;
            PrimaryContactInfo = new ContactInfo(dataAccessService, IEN);
            TemporaryContactInfo = new TempContactInfo(dataAccessService, IEN);
            PrimaryNextOfKin = new PatientNextOfKin(dataAccessService, IEN);
            SecondaryNextOfKin = new PatientNextOfKin(dataAccessService, IEN);
            SpecialNeedsPreferences = new SpecialNeedsPreferences() ;
            GAF = new PatientGAF();
        }

        /// <summary>
        /// Fetches by the current IEN and copies the raw DOB and SSN so masking text is never
        /// stored. It sets IsSensitiveRecord explicitly, replacing any cached answer. A null result
        /// leaves this object unchanged.
        /// </summary>
        public void LoadPatientInfoByIEN()
        {
            var pat = _dataAccessService.GetPatientInfo(IEN);
            if (pat == null) return;

            DOB = pat.DOBRaw;
            HRN = pat.HRN;
            IEN = pat.IEN;
            Name = pat.Name;
            SSN = pat.SSNRaw;
            IsSensitiveRecord = pat.IsSensitiveRecord;
        }

        /// <summary>
        /// The search runs through DoWorkAsync with its list placed in args.Result, and
        /// workCompletedMethod is handed over as the completion callback. An empty search string is
        /// sent as null.
        /// </summary>
        public void GetPatients(string searchString, WorkCompletedMethod workCompletedMethod)
        {
            DoWorkAsync(
                (s, args) =>
                    {
                        args.Result = _dataAccessService.GetPatients(searchString == string.Empty ? null : searchString,
                                                                     Keys.MaxPatientsToReturn);
                    }, workCompletedMethod);
        }

        /// <summary>
        /// Prefers the service's Ethnicity whose Ien or Name matches and otherwise builds one from
        /// the arguments. Unlike the property setter, it raises no notification.
        /// </summary>
        public void SetEthnicity(string ien, string name)
        {
            var ethn = _dataAccessService.GetEthnicities().FirstOrDefault(e => e.Ien == ien || e.Name == name);
            if (ethn == null)
                ethn = new Ethnicity {Ien = ien, Name = name};
            _ethnicity = ethn;
        }

        /// <summary>
        /// Without a value set here, every read asks the service by IEN again and is not cached. A
        /// null answer becomes an empty Ethnicity.
        /// </summary>
        public Ethnicity Ethnicity
        {
            get
            {
                if (_ethnicity != null) return _ethnicity;

                var ethnicity = _dataAccessService.GetEthnicity(IEN);

                return ethnicity == null ? new Ethnicity() : ethnicity;
            }
            set
            {
                _ethnicity = value;
                NotifyPropertyChanged("Ethnicity");
            }
        }

        /// <summary>
        /// Calls the service on every read.
        /// </summary>
        public List<Ethnicity> Ethnicities => _dataAccessService.GetEthnicities();

        public string Ward
        {
            get
            {
                // Caches the first non-null lookup; a null answer makes the next read look up
                // again.
                if (_ward == null) _ward = _dataAccessService.GetPatientWard(IEN);
                return _ward;
            }
            set
            {
                _ward = value;
                NotifyPropertyChanged("Ward");
            }
        }

        public IList<Country> Countries
        {
            // Until a list is assigned, each read returns the service's list without storing it.
            get { return _countries ?? _dataAccessService.GetCountries(); }
            set { _countries = value; }
        }

        public List<string> Preferences
        {
            // Created empty on first read, so callers can add to it without a null check.
            get { return _preferences ?? (_preferences = new List<string>()); }
            set { _preferences = value; }
        }

        /// <summary>
        /// Built once by copying each service Race into a new Race object, so the selection flags
        /// changed by SetRaces live only on these copies.
        /// </summary>
        public IList<Race> RaceList
        {
            get
            {
                if (_raceList != null) return _raceList;
                _raceList = new List<Race>();
                foreach (var race in _dataAccessService.GetRaces())
                    _raceList.Add(new Race {Ien = race.Ien, Name = race.Name, Abbreviation = race.Abbreviation});
                return _raceList;
            }
        }

        /// <summary>
        /// Every race is first reset. Each pipe-separated IEN that matches is then marked
        /// IsSelected and LastIsSelected, and the first match also becomes IsDefault. Unknown IENs
        /// are skipped, and nameList is only checked for emptiness. For "5|9" with both present,
        /// race 5 is the default and both are selected.
        /// </summary>
        public void SetRaces(string ienList, string nameList)
        {
            RaceList.ToList().ForEach(r => r.Reset());

            if (string.IsNullOrEmpty(ienList) || string.IsNullOrEmpty(nameList)) return;

            var race = ienList.Split('|');

            var isDefaultSet = false;
            foreach (var selectedRaceSelection in race)
            {
                var raceSelection = selectedRaceSelection;
                var matchListEntry = RaceList.FirstOrDefault(r => r.Ien == raceSelection);

                if (matchListEntry == null) continue;
                if (!isDefaultSet)
                {
                    matchListEntry.IsDefault = true;
                    isDefaultSet = true;
                }

                matchListEntry.IsSelected = true;
                matchListEntry.LastIsSelected = true;
            }
        }

        /// <summary>
        /// The race marked default by SetRaces, or null when none is.
        /// </summary>
        public Race Race => RaceList.FirstOrDefault(r => r.IsDefault);

        public ContactInfo PrimaryContactInfo { get; set; }
        public TempContactInfo TemporaryContactInfo { get; set; }
        public PatientNextOfKin PrimaryNextOfKin { get; set; }
        public PatientNextOfKin SecondaryNextOfKin { get; set; }

        /// <summary>
        /// Null, empty, or any text contained in "abcdeg" is stored; the check is case-sensitive,
        /// so "A" is rejected. Rejected values alert the user through Keys.AlertUser and leave the
        /// previous value in place. No change notification is raised.
        /// </summary>
        public string EnrollmentSubGroup
        {
            get { return _enrollmentSubGroup; }
            set
            {
                if (!string.IsNullOrEmpty(value) && !"abcdeg".Contains(value))
                {
                    Keys.AlertUser(null, value + " is not a valid Enrollment Subgroup.", "Enrollment Subgroup",
                                   MessageBoxImage.Asterisk);
                }
                else
                    _enrollmentSubGroup = value;
            }
        }
        /// <summary>
        /// Bindings or lists that call ToString show the patient's name.
        /// </summary>
        public override string ToString() { return Name; }
        public bool CatastrophicDisabilityFlag { get; set; } = false;
        public bool Category8Flag { get; set; } = false;
        public bool FugitiveFelonFlag { get; set; } = false;
        public bool LoadRMGrid { get; set; } = false;
        public bool PTLookRSRead { get; set; } = false;
        public bool GetRegARead { get; set; } = false;
        /// <summary>
        /// Null, empty or "0" mean no death is on file; this value drives both IsDead and
        /// PatientDiedOnFlag.
        /// </summary>
        public string PatientDiedOn { get; set; } = null;

        /// <summary>
        /// Gives "DECEASED " followed by the date from ShortDateTimeConverter.ConvertMumpsDate, or
        /// empty when no death is on file.
        /// </summary>
        public string PatientDiedOnFlag
        {
            get
            {
                if (string.IsNullOrEmpty(PatientDiedOn) || PatientDiedOn == "0") return string.Empty;
                return "DECEASED " + ShortDateTimeConverter.ConvertMumpsDate(PatientDiedOn);
            }
        }
    }
}
