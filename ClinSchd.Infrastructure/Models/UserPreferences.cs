/*
 * Holds per-column filter settings for a grid in a dictionary whose keys are fixed column names.
 * The key set never changes after construction: WriteFilter throws on an unknown name, and
 * UpdateFilter skips it without error. Named properties each map to one key through ReadFilter and
 * WriteFilter. "COVID PRIORITY" has no property or constructor parameter, so only UpdateFilter and
 * FilterList reach it. The static CreateEmptyUserPreferences does not touch any instance; it
 * builds default preference strings from the default column order.
 */
namespace ClinSchd.Infrastructure.Models
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class UserPreferences
    {
        /// <summary>
        /// Unlike WriteFilter, an unknown column name is ignored here without any exception, so a
        /// misspelt name fails silently.
        /// </summary>
        public void UpdateFilter(string colName, FilterInfo filter)
        {
            if (_filters.ContainsKey(colName))
                _filters[colName] = filter;

            return;
        }

        /// <summary>
        /// All twenty columns start with a null filter. A null value means no filter has been set
        /// for that column.
        /// </summary>
        private Dictionary<string, FilterInfo> _filters = new Dictionary<string, FilterInfo>()
        {
            { "REQUEST", null },
            { "WAIT TIME", null },
            { "COVID PRIORITY", null },
            { "PATIENT NAME", null },
            { "SSN", null },
            { "CA PHONE", null },
            { "CA LETTER", null },
            { "CA TEXT", null },
            { "CA EMAIL", null },
            { "CA MESSAGE", null },
            { "MRTC", null },
            { "SCVISIT", null },
            { "TELEPHONE", null },
            { "PRIORITY", null },
            { "PID", null },
            { "ENTERED", null },
            { "REQUESTOR", null },
            { "REQUESTED BY", null },
            { "CLINIC/SERVICE", null },
            { "COMMENT", null }
        };

        public bool AreDefined { get; set; }

        /// <summary>
        /// Builds a new list on each read, with nulls for unset columns. Its order follows the
        /// dictionary's enumeration, not the property names.
        /// </summary>
        public List<FilterInfo> FilterList => _filters.Values.ToList();

        /// <summary>
        /// Each property's string must match a dictionary key exactly, or every get and set on it
        /// throws.
        /// </summary>
        public FilterInfo RequestType { get { return ReadFilter("REQUEST"); } set { WriteFilter("REQUEST", value); } }
        public FilterInfo WaitTime { get { return ReadFilter("WAIT TIME"); } set { WriteFilter("WAIT TIME", value); } }
        public FilterInfo PatientName { get { return ReadFilter("PATIENT NAME"); } set { WriteFilter("PATIENT NAME", value); } }
        public FilterInfo SSN { get { return ReadFilter("SSN"); } set { WriteFilter("SSN", value); } }
        public FilterInfo CA_LETTER { get { return ReadFilter("CA LETTER"); } set { WriteFilter("CA LETTER", value); } }
        public FilterInfo CA_PHONE { get { return ReadFilter("CA PHONE"); } set { WriteFilter("CA PHONE", value); } }
        public FilterInfo CA_TEXT { get { return ReadFilter("CA TEXT"); } set { WriteFilter("CA TEXT", value); } }
        public FilterInfo CA_EMAIL { get { return ReadFilter("CA EMAIL"); } set { WriteFilter("CA EMAIL", value); } }
        public FilterInfo CA_MESSAGE { get { return ReadFilter("CA MESSAGE"); } set { WriteFilter("CA MESSAGE", value); } }
        public FilterInfo SCVisit { get { return ReadFilter("SCVISIT"); } set { WriteFilter("SCVISIT", value); } }
        public FilterInfo Telephone { get { return ReadFilter("TELEPHONE"); } set { WriteFilter("TELEPHONE", value); } }
        public FilterInfo PriorityGroup { get { return ReadFilter("PRIORITY"); } set { WriteFilter("PRIORITY", value); } }
        public FilterInfo MRTC { get { return ReadFilter("MRTC"); } set { WriteFilter("MRTC", value); } }
        public FilterInfo PreferredDate { get { return ReadFilter("PID"); } set { WriteFilter("PID", value); } }
        public FilterInfo EnteredDate { get { return ReadFilter("ENTERED"); } set { WriteFilter("ENTERED", value); } }
        public FilterInfo Requestor { get { return ReadFilter("REQUESTOR"); } set { WriteFilter("REQUESTOR", value); } }
        public FilterInfo RequestedBy { get { return ReadFilter("REQUESTED BY"); } set { WriteFilter("REQUESTED BY", value); } }
        public FilterInfo ClinicService { get { return ReadFilter("CLINIC/SERVICE"); } set { WriteFilter("CLINIC/SERVICE", value); } }
        public FilterInfo Comment { get { return ReadFilter("COMMENT"); } set { WriteFilter("COMMENT", value); } }


        // Reslove Column
        // REQUEST
        // WAIT TIME
        // COVID PRIORITY
        // PATIENT NAME
        // SSN
        // CA PHONE
        // CA LETTER
        // CA TEXT
        // CA EMAIL
        // CA MESSAGE
        // MRTC
        // SCVISIT
        // TELEPHONE
        // PRIORITY
        // PID
        // ENTERED
        // REQUESTOR
        // REQUESTED BY
        // CLINIC/SERVICE
        // COMMENT
        private FilterInfo ReadFilter(string colName)
        {
            // Throws a plain Exception that names the column, rather than returning null, so a bad
            // key is not mistaken for an unset filter.
            if (!_filters.ContainsKey(colName))
                throw new Exception($"\"{colName}\" is an unknown RM Grid Column.");

            return _filters[colName];
        }

        private void WriteFilter(string colName, FilterInfo filter)
        {
            if (!_filters.ContainsKey(colName))
                throw new Exception($"\"{colName}\" is an unknown RM Grid Column.");

            _filters[colName] = filter;
        }

        public UserPreferences()
        {
            AreDefined = false;
        }

        /// <summary>
        /// Every filter passed in is stored through its property. "COVID PRIORITY" stays null, and
        /// AreDefined is left at the bool default of false.
        /// </summary>
        public UserPreferences(
            FilterInfo requestType,
            FilterInfo waitTime,
            FilterInfo patientName,
            FilterInfo ssn,
            FilterInfo caPhone,
            FilterInfo caLetter,
            FilterInfo caText,
            FilterInfo caEmail,
            FilterInfo caMessage,
            FilterInfo mrtc,
            FilterInfo scVisit,
            FilterInfo telephone,
            FilterInfo priorityGroup,
            FilterInfo preferredDate,
            FilterInfo enteredDate,
            FilterInfo requestor,
            FilterInfo requestedBy,
            FilterInfo clinicService,
            FilterInfo comment
            )
        {
            RequestType = requestType;
            WaitTime = waitTime;
            PatientName = patientName;
            SSN = ssn;
            CA_LETTER = caLetter;
            CA_PHONE = caPhone;
            CA_EMAIL = caEmail;
            CA_TEXT = caText;
            CA_MESSAGE = caMessage;
            MRTC = mrtc;
            SCVisit = scVisit;
            Telephone = telephone;
            PriorityGroup = priorityGroup;
            PreferredDate = preferredDate;
            EnteredDate = enteredDate;
            Requestor = requestor;
            RequestedBy = requestedBy;
            ClinicService = clinicService;
            Comment = comment;
        }

        public static List<string> CreateEmptyUserPreferences()
        {
            // The index of each name in this order becomes the number written into its string.
            var rmGridColumnNames = Keys.RMGridDefaultColumnOrder.ToList();
            var result = new List<string>();
            for (int i = 0; i < rmGridColumnNames.Count; i++)
            {
                // For i = 0 and a column name X, this yields "C; 0; X; : F; 0; ; FALSE; : S; 0;".
                // Only the index and the name vary.
                result.Add($"C; {i}; {rmGridColumnNames[i]}; : F; 0; ; FALSE; : S; 0;");
            }
            return result;
        }
    }
}
