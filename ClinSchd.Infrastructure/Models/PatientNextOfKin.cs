/*
 * Describes a patient's next of kin, with Name and Relationship stored through the base class's
 * monitored-value methods under their property names, and contact details in a TempContactInfo
 * kept tied to the same patient IEN.
 */
using ClinSchd.Infrastructure.Interfaces;

namespace ClinSchd.Infrastructure.Models
{
    public class PatientNextOfKin : MonitoredValuesBaseClass
    {
        public PatientNextOfKin(IDataAccessService dataAccessService, string patientIEN)
        {
            _dataAccessService = dataAccessService;
            // ContactInfo must exist before PatientIEN is assigned, because the PatientIEN setter
            // writes the value through to it.
            ContactInfo = new TempContactInfo(dataAccessService, patientIEN);
            PatientIEN = patientIEN;
        }

        public string IEN { get; set; }

        private string _patientIEN;
        public string PatientIEN
        {
            get
            {
                return _patientIEN;
            }
            set
            {
                // Keeps ContactInfo's patient in step; replacing ContactInfo later does not copy
                // the current value across.
                _patientIEN = value;
                this.ContactInfo.PatientIEN = value;
            }
        }

        public string Name
        {
            get
            {
                return GetMonitoredValue("Name");
            }
            set
            {
                SetMonitoredValue("Name", value);
            }
        }
        public string Relationship
        {
            get
            {
                return GetMonitoredValue("Relationship");
            }
            set
            {
                SetMonitoredValue("Relationship", value);
            }
        }
        public TempContactInfo ContactInfo { get; set; }

        private IDataAccessService _dataAccessService = null;
    }
}
