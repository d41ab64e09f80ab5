/*
 * Describes one patient flag parsed from a ';;'-separated string, with a display name for its type
 * and a cached list of labelled detail lines built from its fields.
 */
using System;
using System.Collections.Generic;

namespace ClinSchd.Infrastructure.Models
{
    public class PatientFlag
    {
        public PatientFlag() { }
        public PatientFlag(PatientFlagType flagType, string source)
        {
            Initialize(flagType, source);
        }

        public void Initialize(PatientFlagType flagType, string source)
        {
            FlagType = flagType;

            // Splits into at most five parts, so any further ';;' stays inside the last field;
            // fewer than five parts makes the indexing below throw. For '12;;yes;;7;;HIGH
            // RISK;;0', AssignmentID is 12, AssignmentStatus true, FlagID 7, FlagName HIGH RISK
            // and FlagStatus false.
            string[] temp = source.Split(new string[] {";;"}, 5, StringSplitOptions.None);
            AssignmentID = temp[0];
            // A status is true for '1' or any casing of 'YES'; anything else is false.
            AssignmentStatus = temp[1] == "1" || temp[1].ToUpper() == "YES";
            FlagID = temp[2];
            FlagName = temp[3];
            FlagStatus = temp[4] == "1" || temp[4].ToUpper() == "YES";
        }

        public PatientFlagType FlagType { get; set; }

        public string FlagTypeName
        {
            get
            {
                // FlagType values with no case here, including UNKNOWN, show as UNKNOWN.
                switch (FlagType)
                {
                    case PatientFlagType.CatastrophicDisability:
                        return "DISABILITY";
                    case PatientFlagType.FugitiveFelon:
                        return "FUGITIVE FELON";
                    case PatientFlagType.Local:
                        return "II (LOCAL)";
                    case PatientFlagType.National:
                        return "I (NATIONAL)";
                    default:
                        return "UNKNOWN";
                }
            }
        }
        public string AssignmentID { get; set; }
        public bool AssignmentStatus { get; set; }
        public string FlagID { get; set; }
        public string FlagName { get; set; }
        public bool FlagStatus { get; set; }

        private IList<string> _flagDetails = null;
        public IList<string> FlagDetails
        {
            get
            {
                // Built on first read and then kept, so later changes to FlagName, FlagType or
                // AssignmentStatus do not show up in the list.
                if (_flagDetails == null)
                {
                    _flagDetails = new List<string>
                    { 
                        string.Format("Flag Name:               {0}",             FlagName),
                        string.Empty,
                        "Assignment Narrative:   ",
                        string.Empty,
                        string.Empty,               /* space */
                        "Flag Type:               UNKNOWN",
                        string.Format("Flag Category:           {0}", FlagTypeName),
                        string.Format("Assignment Status:       {0}",   AssignmentStatus ? "Active" : "Inactive"),
                        "Initial Assigned Date:   UNKNOWN",
                        "Approved by:             UNKNOWN",
                        "Next Review Date:        UNKNOWN",
                        "Owner Site:              UNKNOWN",
                        "Originating Site:        UNKNOWN"
                    };
                }

                return _flagDetails;
            }
        }

        public void SetFlagType(string source)
        {
            // Only '0' and '1' are recognized, mapping to Local and National; the disability and
            // fugitive felon types come only through FlagType or Initialize.
            switch (source)
            {
                case "0":
                    FlagType = PatientFlagType.Local;
                    break;
                case "1":
                    FlagType = PatientFlagType.National;
                    break;
                default:
                    FlagType = PatientFlagType.UNKNOWN;
                    break;
            }

        }
    }
}
