/*
 * Holds a clinic's scheduling settings and fills some of them lazily through the injected
 * data-access service. Reading ClinicIen, or HospitalLocationId, which forwards to it, asks the
 * service for the clinic's providers and records the default one as the provider IEN. CODE,
 * InactivatedDate and ReactivatedDate fall back to GetHospLocValues, which copies the matching
 * values from ParentResource. ParentResource is itself looked up once by the HospitalLocation
 * name, and read flags keep these lookups from repeating.
 */
using System.Collections.Generic;
using ClinSchd.Infrastructure.Interfaces;

namespace ClinSchd.Infrastructure.Models
{
    public class Clinic
    {
        protected readonly IDataAccessService DataAccessService;

        public bool IsCompleteRecord { get; set; } = true;
        public bool MoreRecords { get; set; } = false;

        private SchdResource _parentResource;
        /// <summary>
        /// Set only after values have been copied from a parent resource that was found, so while
        /// none exists GetHospLocValues runs its check again on each call.
        /// </summary>
        private bool _hospLocValuesHaveBeenRead;
        /// <summary>
        /// Set after the first lookup attempt even when nothing was found, so ParentResource
        /// queries the service at most once.
        /// </summary>
        private bool _parentResourceHasBeenRead;
        public string _providerIEN;
        private string _clinicIen;
        private string _code = string.Empty;
        private string _inactivatedDate = string.Empty;
        private string _reactivatedDate = string.Empty;
        private string _defaultViewMode = "W";

        public Clinic(IDataAccessService dataAccessService)
        {
            DataAccessService = dataAccessService;
        }

        public string ProviderIEN
        {
            get { return _providerIEN; }
            set { _providerIEN = value; }
        }

        public string ClinicIen
        {
            get
            {
                // Every read with an IEN set queries the service again; when no provider is marked
                // default, _providerIEN keeps its earlier value.
                if (_clinicIen != null)
                {
                    var provs = DataAccessService.GetProvidersByClinic(_clinicIen);
                    foreach (var p in provs)
                        if (p.IsDefaultProvider)
                        {
                            _providerIEN = p.IEN;
                            break;
                        }
                }
                return _clinicIen;
            }
            set { _clinicIen = value; }
        }

        public string ClinicName { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Forwards to ClinicIen, so reading it runs the same provider lookup.
        /// </summary>
        public string HospitalLocationId { get { return ClinicIen; } set { ClinicIen = value; } }
        public string HospitalLocation { get { return Name; } set { Name = value; } }
        /// <summary>The clinic's IEN read without the default-provider lookup ClinicIen makes.</summary>
        public string HOSPITAL_LOCATION_ID { get { return _clinicIen; } set { _clinicIen = value; } }
        public bool IsTelehealthClinic { get; set; }
        public string CreateVisit { get; set; }
        public string VisitServiceCategory { get; set; }
        public bool MultipleClinicCodes { get; set; }
        public bool VisitProviderRequired { get; set; }
        public bool GeneratePccPlusForms { get; set; }
        public bool IsSelected { get; set; }

        public int MaxOverBooks
        {
            // Values that Keys.Methods.IsNumeric rejects count as 0 overbooks.
            get { return Keys.Methods.IsNumeric(MaxOverBooksRaw) ? System.Convert.ToInt32(MaxOverBooksRaw) : 0; }
        }

        public string MaxOverBooksRaw { get; set; }
        public string DefaultAppointmentTypeId { get; set; }
        public string DefaultAppointmentTypeName { get; set; }

        /// <summary>
        /// Alias of Duration; reads and writes go to the same value.
        /// </summary>
        public int AppointmentLength
        {
            get
            {
                return Duration;
            }
            set
            {
                Duration = value;
            }
        }

        public bool VariableAppointmentLength { get; set; }
        /// <summary>
        /// An empty date triggers GetHospLocValues, which fills it only if it is still empty and a
        /// parent resource exists.
        /// </summary>
        public string InactivatedDate { get { if (string.IsNullOrEmpty(_inactivatedDate)) GetHospLocValues(); return _inactivatedDate; } set { _inactivatedDate = value; } }
        public string ReactivatedDate { get { if (string.IsNullOrEmpty(_reactivatedDate)) GetHospLocValues(); return _reactivatedDate; } set { _reactivatedDate = value; } }
        public string SpecialInstructions { get; set; }
        public int Duration { get; set; }
        /// <summary>
        /// Only the exact string "Y" permits holiday booking; "y" and null do not.
        /// </summary>
        public bool ClinicCanBookOnHolidays { get { return HOLIDAYS == "Y"; } }
        public string SLOTS { get; set; }
        public string PROVUSERPRESENT_BOOL { get; set; }
        public string PROTECTED { get; set; }
        public string HOUR_DISPLAY_BEGIN { get; set; }
        public int DISPLAY_INCREMENTS { get; set; }
        public string HOLIDAYS { get; set; }
        public string CLINIC_STOP { get; set; }
        public string ABBR { get; set; }
        public string CombinedName { get; set; }
        /// <summary>
        /// A null or empty view mode is replaced with "W" and stored.
        /// </summary>
        public string DefaultViewMode { get { if (string.IsNullOrEmpty(_defaultViewMode)) _defaultViewMode = "W"; return _defaultViewMode; } set { _defaultViewMode = value; } }
        public string CODE { get { if (string.IsNullOrEmpty(_code)) GetHospLocValues(); return _code; } set { _code = value; } }

        public SchdResource ParentResource
        {
            get
            {
                if (_parentResource == null && DataAccessService != null && !_parentResourceHasBeenRead)
                {
                    // With no HospitalLocation name the lookup is skipped, yet the read flag below
                    // is still set, so setting a name later does not start a lookup.
                    if (!string.IsNullOrEmpty(HospitalLocation))
                    {
                        IList<SchdResource> parentResourceList = DataAccessService.GetSdecHResources(HospitalLocation);
						if (parentResourceList != null && parentResourceList.Count > 0)
                            _parentResource = parentResourceList[0];
                    }
                    _parentResourceHasBeenRead = true;
                }
                return _parentResource;
            }
            set { _parentResource = value; }
        }

        private void GetHospLocValues()
        {
            // Each field is copied only if it is still empty, so values set earlier through the
            // setters are kept.
            if ((!_hospLocValuesHaveBeenRead) && ParentResource != null)
            {
                if (string.IsNullOrEmpty(_code))
                    _code = ParentResource.StopCodeNumber;
                if (string.IsNullOrEmpty(_inactivatedDate))
                    _inactivatedDate = ParentResource.InactiveDate;
                if (string.IsNullOrEmpty(_reactivatedDate))
                    _reactivatedDate = ParentResource.ReactivatedDate;
                _hospLocValuesHaveBeenRead = true;
            }
        }
        public bool IsAbbreviated
        {
            get
            {
                // A doubled abbreviation is collapsed in place on read: with ABBR "CARD", Name
                // "CARD CARD Main" becomes "CARD Main", and the check below then returns true.
                if (Name.StartsWith(ABBR + " " + ABBR))
                {
                    Name = Name.Substring(ABBR.Length, Name.Length - ABBR.Length).Trim();
                }
                return Name.StartsWith(ABBR + " ");
            }
        }
        public string UnAbbreviatedHospitalLocation
        {
            get
            {
                // Returns a stripped copy without changing HospitalLocation: with ABBR "CARD",
                // "CARD Main" yields "Main".
                if (HospitalLocation.StartsWith(ABBR + " ") && !string.IsNullOrEmpty(ABBR))
                {
                    return HospitalLocation.Substring(ABBR.Length, HospitalLocation.Length - ABBR.Length).Trim();
                }
                else
                    return HospitalLocation;
            }
        }
    }
}
