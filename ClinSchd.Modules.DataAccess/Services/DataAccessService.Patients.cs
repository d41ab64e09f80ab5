using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Models;
using ClinSchd.Modules.DataAccess.Views;

namespace ClinSchd.Modules.DataAccess.Services
{
    /// <summary>
    /// Patient calls. A patient record (from the lookup or the registration call) is one row with
    /// the columns FillPatient reads; lookups are cached per call name, patient records per IEN.
    /// </summary>
    public partial class DataAccessService
    {
        // Keys names no call for a patient's eligibilities.
        private const string PatientEligibilitiesRpc = "SDEC ELIGGET";

        public bool IsSensitive(string patientIen)
        {
            // Every answer other than "0" counts as sensitive: warnings, refusals and errors alike.
            return SensitiveRecord(patientIen)[0].Piece("^", 1) != "0";
        }

        public IList<Patient> GetPatients(string searchString, int maxRecords)
        {
            var table = Table(Keys.RpcCalls.PatientLookUpRs, searchString, maxRecords.ToString());
            var patients = new List<Patient>();
            foreach (DataRow row in table.Rows)
            {
                var patient = FillPatient(new Patient(this), row);
                patient.PTLookRSRead = true;
                patients.Add(patient);
            }
            return patients;
        }

        public Patient GetPatientInfo(string patientIen)
        {
            var table = PatientTable(patientIen);
            return table.Rows.Count == 0 ? null : FillPatient(new Patient(this), table.Rows[0]);
        }

        public Patient GetPatient(ref Patient patient)
        {
            var table = PatientTable(patient.IEN);
            if (table.Rows.Count > 0)
                FillPatient(patient, table.Rows[0]);
            patient.GetRegARead = true;
            return patient;
        }

        public List<Ethnicity> GetEthnicities()
        {
            return LookupTable(Keys.RpcCalls.GetEthnicities).Rows.Cast<DataRow>()
                .Select(row => new Ethnicity { Ien = row["IEN"].ToString(), Name = row["NAME"].ToString(), Abbreviation = row["ABBREVIATION"].ToString() })
                .ToList();
        }

        public Ethnicity GetEthnicity(string patientIen)
        {
            var table = PatientTable(patientIen);
            return table.Rows.Count == 0 ? null : new Ethnicity { Ien = table.Rows[0]["ETHNICITY_IEN"].ToString(), Name = table.Rows[0]["ETHNICITY"].ToString() };
        }

        public string GetPatientWard(string patientIen)
        {
            var table = PatientTable(patientIen);
            return table.Rows.Count == 0 ? null : table.Rows[0]["WARD"].ToString();
        }

        public IList<Country> GetCountries()
        {
            return LookupTable(Keys.RpcCalls.GetCountries).Rows.Cast<DataRow>()
                .Select(row => new Country { Ien = row["IEN"].ToString(), Name = row["NAME"].ToString(), Abbreviation = row["ABBREVIATION"].ToString() })
                .ToList();
        }

        public IEnumerable<Race> GetRaces()
        {
            return LookupTable(Keys.RpcCalls.GetRaces).Rows.Cast<DataRow>()
                .Select(row => new Race { Ien = row["IEN"].ToString(), Name = row["NAME"].ToString(), Abbreviation = row["ABBREVIATION"].ToString() })
                .ToList();
        }

        public IList<State> GetStates()
        {
            return LookupTable(Keys.RpcCalls.GetStates).Rows.Cast<DataRow>()
                .Select(row => new State(row["IEN"].ToString(), row["NAME"].ToString(), row["ABBREVIATION"].ToString(), row["STATE_CODE"].ToString()))
                .ToList();
        }

        public IList<Religion> GetReligionList()
        {
            return LookupTable(Keys.RpcCalls.ReligionList).Rows.Cast<DataRow>()
                .Select(row => new Religion { Ien = row["IEN"].ToString(), Name = row["NAME"].ToString(), Code = row["CODE"].ToString() })
                .ToList();
        }

        public IList<MaritalStatus> GetMaritalStatusList()
        {
            return LookupTable(Keys.RpcCalls.MartialStatusList).Rows.Cast<DataRow>()
                .Select(row => new MaritalStatus { ien = row["IEN"].ToString(), name = row["NAME"].ToString(), abbreviation = row["ABBREVIATION"].ToString(), code = row["CODE"].ToString() })
                .ToList();
        }

        public List<ConsultUrgency> GetConsultUrgencyValues()
        {
            return LookupTable(Keys.RpcCalls.ConsultUrgency).Rows.Cast<DataRow>()
                .Select(row => new ConsultUrgency { Ien = row["IEN"].ToString(), Name = row["NAME"].ToString(), Synonym = row["SYNONYM"].ToString() })
                .ToList();
        }

        public List<ZipLinkInfo> GetLinkedCityState(string zipCode)
        {
            return Table(Keys.RpcCalls.GetLinkedCityState, zipCode).Rows.Cast<DataRow>()
                .Select(row => new ZipLinkInfo { City = row["CITY"].ToString(), State = row["STATE"].ToString(), County = row["COUNTY"].ToString() })
                .ToList();
        }

        /// <summary>
        /// Sends the values the demographics screen edits, in the order of the record's columns;
        /// a text value cleared since it was loaded goes as "@". A saved patient is read again from
        /// the server next time.
        /// </summary>
        public bool SetPatientDemographics(Patient patient)
        {
            var primary = patient.PrimaryContactInfo;
            var temporary = patient.TemporaryContactInfo;
            var parameters = new List<string>
            {
                patient.IEN, patient.MaritalStatus, patient.ReligiousPreference, patient.Ethnicity.Ien,
                string.Join("|", patient.RaceList.Where(r => r.IsSelected).Select(r => r.Ien)), patient.BadAddressType
            };
            parameters.AddRange(ContactParameters(primary));
            parameters.AddRange(new[] { primary.GetRPCValue("PhoneResidence"), primary.GetRPCValue("PhoneWork"), primary.GetRPCValue("PhoneCell"), primary.GetRPCValue("PhonePager") });
            parameters.Add(temporary.IsActive ? "1" : "0");
            parameters.Add(temporary.Start.HasValue ? temporary.Start.Value.ConvertToFilemanDateTime() : string.Empty);
            parameters.Add(temporary.End.HasValue ? temporary.End.Value.ConvertToFilemanDateTime() : string.Empty);
            parameters.AddRange(ContactParameters(temporary));
            parameters.AddRange(new[] { patient.PrimaryNextOfKin.GetRPCValue("Name"), patient.PrimaryNextOfKin.GetRPCValue("Relationship") });
            parameters.AddRange(ContactParameters(patient.PrimaryNextOfKin.ContactInfo));

            var saved = Succeeded(Table(Keys.RpcCalls.PatientSet, parameters.ToArray()));
            if (saved)
                Keys.Tables.PatientTableCache.Remove(patient.IEN);
            return saved;
        }

        /// <summary>
        /// One row per preference (PREF_TEXT, REMARKS and who added or inactivated it, when); a
        /// failure comes back as a RETURNCODE table.
        /// </summary>
        public DataTable GetPatientSpecialNeedsPreferences(string patientIen)
        {
            return Table(Keys.RpcCalls.SpecialNeedsRpcs.SpecialNeedsPreferencesGet, patientIen);
        }

        public void GetPatientSpecialNeedsPreferences(string patientIen, ref SpecialNeedsPreferences specialNeedsPreferences)
        {
            var table = GetPatientSpecialNeedsPreferences(patientIen);
            // A RETURNCODE column marks a status answer, which holds no preferences.
            var rows = table.Columns.Contains("RETURNCODE") ? new DataRow[0] : table.Rows.Cast<DataRow>().ToArray();

            // Every flag and the remarks are set once here, so HasChanged compares with what was
            // loaded. As on the other screens, the remarks and audit values of the last row stand.
            specialNeedsPreferences = new SpecialNeedsPreferences();
            foreach (var text in SpecialNeedsPreferences.PreferenceTexts.Keys)
                specialNeedsPreferences.Set(text, rows.Any(row => row["PREF_TEXT"].ToString() == text));
            var last = rows.LastOrDefault();
            specialNeedsPreferences.Remarks = last == null ? string.Empty : last["REMARKS"].ToString();
            if (last == null)
                return;
            specialNeedsPreferences.DateAdded = last["DATE_ADDED"].ToString();
            specialNeedsPreferences.AddedByUserIen = last["ADDED_BY_USER_IEN"].ToString();
            specialNeedsPreferences.AddedByUserName = last["ADDED_BY_USER_NAME"].ToString();
            specialNeedsPreferences.DateInactivated = last["DATE_INACTIVATED"].ToString();
            specialNeedsPreferences.InactivatedByUserIen = last["INACTIVATED_BY_USER_IEN"].ToString();
            specialNeedsPreferences.InactivatedByUserName = last["INACTIVATED_BY_USER_NAME"].ToString();
        }

        /// <summary>Sends the texts of the flags that are set, joined by "|", and the remarks.</summary>
        public bool SetPatientSpecialNeedsPreferences(string patientIen, SpecialNeedsPreferences specialNeedsPreferences)
        {
            var texts = SpecialNeedsPreferences.PreferenceTexts.Keys.Where(specialNeedsPreferences.IsSet);
            return Succeeded(Table(Keys.RpcCalls.SpecialNeedsRpcs.SpecialNeedsPreferencesSet,
                patientIen, string.Join("|", texts), specialNeedsPreferences.GetRPCValue("Remarks")));
        }

        /// <summary>
        /// The checks made when a patient is selected; "0" means the patient is not to be
        /// selected: missing from the patient file, access refused, or a prompt cancelled. The
        /// patient is reloaded through ref.
        /// </summary>
        public string GetPatientSelectionPrompts(string patientIen, ref Patient patient, bool checkSimilarRecords = true, bool showFlags = false)
        {
            if (PatientTable(patientIen).Rows.Count == 0)
                return "0";
            GetPatient(ref patient);

            // First line's code: 0 no restriction, 1 a warning, 2 a warning to accept; any other
            // answer (access refused, an error) stops the selection after showing the text.
            var sensitive = SensitiveRecord(patientIen);
            var code = sensitive[0].Piece("^", 1);
            if (code != "0")
            {
                var accepted = ShowPatientPrompt("Restricted Record", new[] { sensitive[0].Piece("^", 2) }.Concat(sensitive.Skip(1)), code == "2");
                if (code != "1" && !(code == "2" && accepted))
                    return "0";
                Repository.CallVistaRpcString(Keys.PatientPromptRpcs.SensitiveBulletin, new List<string> { patientIen });
            }

            if (checkSimilarRecords)
            {
                var similar = Lines(Repository.CallVistaRpcString(Keys.PatientPromptRpcs.SimilarRecord, new List<string> { patientIen }));
                if (similar[0].Piece("^", 1) != "0" && !ShowPatientPrompt("Similar Patient Records", similar.Skip(1), true))
                    return "0";
            }

            patient.PatientDiedOn = Repository.CallVistaRpcString(Keys.PatientPromptRpcs.DiedOn, new List<string> { patientIen }).Trim();
            if (patient.IsDead && !ShowPatientPrompt("Deceased Patient", new[] { patient.PatientDiedOnFlag }, true))
                return "0";

            if (showFlags)
            {
                // One flag a line: its type ("0" local, "1" national), then the flag's ";;" fields.
                patient.PatientFlags.Clear();
                foreach (var line in Lines(Repository.CallVistaRpcString(Keys.PatientPromptRpcs.HasFlag, new List<string> { patientIen })).Where(l => l.Length > 0))
                {
                    var flag = new PatientFlag(PatientFlagType.UNKNOWN, line.Piece("^", 2));
                    flag.SetFlagType(line.Piece("^", 1));
                    patient.PatientFlags.Add(flag);
                }
                if (patient.PatientFlags.Count > 0)
                    ShowPatientPrompt("Patient Record Flags", patient.PatientFlags.SelectMany(f => f.FlagDetails), false);
            }
            return "1";
        }

        /// <summary>The server's eligibility rows for the patient, as its factory reads them.</summary>
        public DataTable GetPatientEligibilities(string patientIen)
        {
            return Table(PatientEligibilitiesRpc, patientIen);
        }

        public PatientDisabilities GetPatientDisabilities(string patientIen)
        {
            var table = Table(Keys.RpcCalls.GetPatientDisabilities, patientIen);
            return new PatientDisabilities { PrimaryName = table.Rows.Count == 0 ? null : table.Rows[0]["PRIMARY_ELIGIBILITY"].ToString() };
        }

        /// <summary>The patient's appointments from fromDate on (the server's default when null).</summary>
        public ObservableCollection<FuturePatientAppointment> GetFutureAppointments(string patientIen, DateTime? fromDate = null)
        {
            var table = Table(Keys.RpcCalls.GetFutureAppointments, patientIen, fromDate.HasValue ? fromDate.Value.ConvertToFilemanDateTime() : string.Empty);
            return new ObservableCollection<FuturePatientAppointment>(table.Rows.Cast<DataRow>().Select(row => new FuturePatientAppointment
            {
                Status = row["STATUS"].ToString(),
                RequestID = row["REQUEST_ID"].ToString(),
                CancellationDateTime = FilemanDate(row["CANCEL_DATETIME"])
            }));
        }

        /// <summary>A table reply; the data layer's table for a "-1^text" reply becomes an RPCException.</summary>
        private static DataTable PatientTable(string patientIen)
        {
            return Cached(Keys.Tables.PatientTableCache, patientIen, () => new DataTableCache(Table(Keys.RpcCalls.GetPatientRegA, patientIen))).Table;
        }

        private static DataTable LookupTable(string rpc)
        {
            return Cached(Keys.Tables.LookupTablesCache, rpc, () => new DataTableCache(Table(rpc))).Table;
        }

        private static string[] SensitiveRecord(string patientIen)
        {
            return Lines(Cached(Keys.Tables.PatientSensitiveRecordCache, patientIen,
                () => new DataTableCache(Repository.CallVistaRpcString(Keys.PatientPromptRpcs.SensitiveRecord, new List<string> { patientIen }))).SingleValue);
        }

        private static string[] Lines(string reply)
        {
            return reply.Replace("\r\n", "\n").Split('\n');
        }

        /// <summary>The save calls answer with RETURNCODE "1" for success.</summary>
        private static bool Succeeded(DataTable table)
        {
            return table.Rows.Count > 0 && table.Rows[0]["RETURNCODE"].ToString() == "1";
        }

        private static DateTime? FilemanDate(object value)
        {
            var date = value.ToString().ConvertFromFilemanDateTime();
            return date == DateTime.MinValue ? (DateTime?)null : date;
        }

        /// <summary>
        /// Columns: IEN, NAME, DOB, SSN, GENDER, HRN, INSTITUTION, WARD, MARITAL_STATUS, RELIGION,
        /// ETHNICITY_IEN, ETHNICITY, RACE_IEN and RACE ("|" lists), PRIORITY_GROUP,
        /// ENROLLMENT_SUBGROUP, SERVICE_CONNECTED, SC_PERCENT, BAD_ADDRESS, the address columns of
        /// FillContactInfo with no prefix, HOME_PHONE, WORK_PHONE, CELL_PHONE, PAGER, TEMP_ACTIVE
        /// ("1"), TEMP_START, TEMP_END (FileMan dates), the TEMP_ address columns, NOK_NAME,
        /// NOK_RELATIONSHIP and the NOK_ address columns.
        /// </summary>
        private Patient FillPatient(Patient patient, DataRow row)
        {
            patient.IEN = row["IEN"].ToString();
            patient.Name = row["NAME"].ToString();
            patient.DOB = row["DOB"].ToString();
            patient.SSN = row["SSN"].ToString();
            patient.Gender = row["GENDER"].ToString();
            patient.HRN = row["HRN"].ToString();
            patient.Institution = row["INSTITUTION"].ToString();
            patient.Ward = row["WARD"].ToString();
            patient.MaritalStatus = row["MARITAL_STATUS"].ToString();
            patient.ReligiousPreference = row["RELIGION"].ToString();
            patient.SetEthnicity(row["ETHNICITY_IEN"].ToString(), row["ETHNICITY"].ToString());
            patient.SetRaces(row["RACE_IEN"].ToString(), row["RACE"].ToString());
            patient.PriorityGroup = row["PRIORITY_GROUP"].ToString();
            patient.EnrollmentSubGroup = row["ENROLLMENT_SUBGROUP"].ToString();
            patient.ServiceConnection = row["SERVICE_CONNECTED"].ToString();
            patient.ServiceConnectionPercentage = row["SC_PERCENT"].ToString();
            patient.BadAddressType = row["BAD_ADDRESS"].ToString();

            FillContactInfo(patient.PrimaryContactInfo, row, string.Empty);
            patient.PrimaryContactInfo.PhoneResidence = row["HOME_PHONE"].ToString();
            patient.PrimaryContactInfo.PhoneWork = row["WORK_PHONE"].ToString();
            patient.PrimaryContactInfo.PhoneCell = row["CELL_PHONE"].ToString();
            patient.PrimaryContactInfo.PhonePager = row["PAGER"].ToString();

            FillContactInfo(patient.TemporaryContactInfo, row, "TEMP_");
            patient.TemporaryContactInfo.IsActive = row["TEMP_ACTIVE"].ToString() == "1";
            patient.TemporaryContactInfo.Start = FilemanDate(row["TEMP_START"]);
            patient.TemporaryContactInfo.End = FilemanDate(row["TEMP_END"]);

            patient.PrimaryNextOfKin.Name = row["NOK_NAME"].ToString();
            patient.PrimaryNextOfKin.Relationship = row["NOK_RELATIONSHIP"].ToString();
            FillContactInfo(patient.PrimaryNextOfKin.ContactInfo, row, "NOK_");
            return patient;
        }

        /// <summary>
        /// Address columns, each under the prefix: STREET1, STREET2, CITY, STATE_IEN, ZIP, COUNTY,
        /// COUNTRY_IEN, PHONE. State and country are the lookups' entries of those IENs.
        /// </summary>
        private void FillContactInfo(ContactInfo contact, DataRow row, string prefix)
        {
            contact.Street1 = row[prefix + "STREET1"].ToString();
            contact.Street2 = row[prefix + "STREET2"].ToString();
            contact.City = row[prefix + "CITY"].ToString();
            contact.State = GetStates().FirstOrDefault(s => s.Ien == row[prefix + "STATE_IEN"].ToString());
            contact.ZipPlus4 = row[prefix + "ZIP"].ToString();
            contact.County = row[prefix + "COUNTY"].ToString();
            contact.Country = GetCountries().FirstOrDefault(c => c.Ien == row[prefix + "COUNTRY_IEN"].ToString());
            contact.Phone = row[prefix + "PHONE"].ToString();
        }

        /// <summary>The address values in FillContactInfo's column order.</summary>
        private static IEnumerable<string> ContactParameters(ContactInfo contact)
        {
            return new[]
            {
                contact.GetRPCValue("Street1"), contact.GetRPCValue("Street2"), contact.GetRPCValue("City"),
                contact.State == null ? string.Empty : contact.State.Ien, contact.GetRPCValue("ZipPlus4"),
                contact.GetRPCValue("County"), contact.Country == null ? string.Empty : contact.Country.Ien,
                contact.GetRPCValue("Phone")
            };
        }

        /// <summary>Shows the lines in a modal prompt; true when the user pressed OK.</summary>
        private static bool ShowPatientPrompt(string title, IEnumerable<string> lines, bool canCancel)
        {
            var prompt = new PatientPrompt(lines, canCancel);
            CLaunchWindow.LaunchWindow(prompt, title, 400, 550, "PatientPrompt", true, true);
            return prompt.DialogResult;
        }
    }
}
