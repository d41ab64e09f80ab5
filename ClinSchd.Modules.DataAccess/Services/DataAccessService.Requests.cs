using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Factories;
using ClinSchd.Infrastructure.Models;
using Newtonsoft.Json.Linq;

namespace ClinSchd.Modules.DataAccess.Services
{
    /// <summary>
    /// Appointment requests, the wait list, MRTC series, contact attempts, appointments and
    /// their conflicts. Request records come back as tables; each column is read by its name.
    /// </summary>
    public partial class DataAccessService
    {
        // Procedures Keys.RpcCalls does not name. The gateways in 020 name the prerequisite and
        // veteran-request ones; the others follow their sibling procedures (SDEC WLCLOSE and
        // SDEC AROPEN, SDEC APPADD, SDEC CONTACT DISPLAY SINGLE).
        private const string PrerequisitesRpc = "SDEC GETPRER";
        private const string VeteranRequestsRpc = "SDEC GET REQ BY TYPE VET JSON";
        private const string ArCloseRpc = "SDEC ARCLOSE";
        private const string CancelAppointmentRpc = "SDEC APPDEL";
        private const string ContactAttemptsRpc = "SDEC CONTACT DISPLAY MULTIPLE";
        private const string ApptServiceSpecialtiesRpc = "SDEC CLINSTOP";
        private const string EwlServiceSpecialtiesRpc = "SDEC WLSPEC";

        /// <summary>
        /// The read-back RequestManagement makes after a save: the IEN, "1" and three empty strings.
        /// </summary>
        public AppointmentRequest GetApptRequestByRequestIEN(string requestIen)
        {
            var parameters = new List<string> { requestIen, "1", string.Empty, string.Empty, string.Empty };
            return GetApptAppointmentRequests(Table(Keys.RpcCalls.GetAppointmentRequestFileRequests, parameters)).FirstOrDefault();
        }

        public AppointmentRequest GetEwlApptRequest(string requestIen)
        {
            return GetEwlAppointmentRequests(Table(Keys.RpcCalls.WaitListGet, new List<string> { requestIen }), false).FirstOrDefault();
        }

        public AppointmentRequest GetPtCSchApptRequest(string requestIen)
        {
            return Requests(Table(Keys.RpcCalls.GetPtCSchAppointments, new List<string> { requestIen })).FirstOrDefault();
        }

        /// <summary>
        /// With addToWaitList the rows also join the wait-list table and the request list the
        /// queue shows.
        /// </summary>
        public IList<AppointmentRequest> GetEwlAppointmentRequests(DataTable waitListTable, bool addToWaitList)
        {
            var requests = Requests(waitListTable);
            if (addToWaitList)
            {
                foreach (DataRow row in waitListTable.Rows)
                    Keys.AppointmentRequestWaitListTables.EwlWaitList.ImportRow(row);
                foreach (var request in requests)
                    Keys.AppointmentRequestWaitListTables.AllAppointmentRequests.Add(request);
            }
            return requests;
        }

        public IList<AppointmentRequest> GetApptAppointmentRequests(DataTable requestTable)
        {
            return Requests(requestTable);
        }

        /// <summary>
        /// The reply is JSON: the requests under "ApptReq", errors under "Error".
        /// </summary>
        public List<AppointmentRequest> LoadAllVeteranAppointmentRequests()
        {
            var reply = Repository.CallVistaRpcJson(VeteranRequestsRpc, new List<string>());
            if (reply["Error"] != null)
                throw new RPCException(string.Join(" ", reply["Error"].Values<string>()));

            var requests = reply["ApptReq"] == null ? new List<AppointmentRequest>() : reply["ApptReq"].Select(VeteranRequest).ToList();
            // The reply names no patient; each one's name and SSN are read by its IEN.
            foreach (var request in requests)
                request.Patient.LoadPatientInfoByIEN();
            return requests;
        }

        /// <summary>
        /// Wait-list entries of a patient and/or clinic; the first slot (the entry's IEN) stays empty.
        /// </summary>
        public IList<NonDisplayPatientRequest> GetNonDisplayPatientRequests(string patientIen, string clinicIen)
        {
            var table = Table(Keys.RpcCalls.WaitListGet, new List<string> { null, patientIen, clinicIen });
            return table.Rows.Cast<DataRow>().Select(row => new NonDisplayPatientRequest
            {
                PatientName = Col(row, "PATIENTNAME"),
                PatientIen = Col(row, "PATIENTIEN"),
                WlSpecificClinic = Col(row, "CLINICNAME"),
                OriginatingUserName = Col(row, "ORIGINATINGUSERNAME"),
                OriginatingUserIen = Col(row, "ORIGINATINGUSER"),
                OriginationDate = Col(row, "ORIGINATIONDATE"),
                DateTimeEntered = Col(row, "DATEENTERED"),
                DesiredDate = Col(row, "DESIREDDATE"),
                CurrentStatus = Col(row, "STATUS")
            }).ToList();
        }

        /// <summary>
        /// Runs the query form's filters, at most Keys.MaxWaitListRecordsToReturn rows from
        /// lastRecord on. Each row carries the query's TOTAL and its LASTSUB, from which the next
        /// page starts. A new query replaces the queue's requests; a later page adds to them.
        /// </summary>
        public bool GetFilteredWaitListRecords(string filters, string lastRecord, bool newQuery, string sort, List<string> errorMessages)
        {
            var table = Repository.callOVIDRPC(Keys.RpcCalls.ServerQuery, new List<string> { filters, lastRecord, Keys.MaxWaitListRecordsToReturn, sort });
            if (table.Columns.Contains("RPCERRORTEXT"))
            {
                errorMessages.Add(table.Rows[0]["RPCERRORTEXT"].ToString());
                return false;
            }

            var requests = Requests(table);
            Keys.WaitListCurrentFilter = filters;
            Keys.WaitListCurrentSort = sort;
            Keys.WaitListQueryTotalRecords = table.Rows.Count == 0 ? 0 : FactoryUtilities.IntParser(Col(table.Rows[0], "TOTAL"));
            Keys.WaitListQueryLastRec = table.Rows.Count == 0 ? string.Empty : Col(table.Rows[table.Rows.Count - 1], "LASTSUB");
            if (newQuery)
                Keys.AppointmentRequestWaitListTables.AllAppointmentRequests = new ObservableCollection<AppointmentRequest>(requests);
            else
                foreach (var request in requests)
                    Keys.AppointmentRequestWaitListTables.AllAppointmentRequests.Add(request);
            return true;
        }

        /// <summary>
        /// The server answers "1" (locked, lockId becomes the request's FileIdentifier),
        /// "0^message[^caption]" (held elsewhere: false) or "-1^message" (the call failed: null).
        /// </summary>
        public bool? LockAppointmentRequest(AppointmentRequest request, ref string lockId, ref string errorMessage)
        {
            var reply = Repository.CallVistaRpcString(Keys.RpcCalls.LockAppointmentRequest, new List<string> { request.FileIdentifier });
            var code = reply.Piece("^", 1);
            errorMessage = reply.Contains("^") ? reply.Substring(reply.IndexOf('^') + 1) : string.Empty;

            if (code == "1")
                lockId = request.FileIdentifier;
            return code == "1" ? true : code == "0" ? false : (bool?)null;
        }

        /// <summary>
        /// The server answers "1" (unlocked) or "0^name of the user who holds the record".
        /// </summary>
        public bool UnlockAppointmentRequest(string lockId, ref string userName, bool force)
        {
            var reply = Repository.CallVistaRpcString(Keys.RpcCalls.UnLockAppointmentRequest, new List<string> { lockId, force ? "1" : "0" });
            userName = reply.Piece("^", 2);
            return reply.Piece("^", 1) == "1";
        }

        /// <summary>
        /// Returns "" when the request is closed, else the server's message.
        /// </summary>
        public string ARClose(string requestIen, string disposition)
        {
            return Result(ArCloseRpc, new List<string> { requestIen, disposition });
        }

        /// <summary>
        /// requestType is the request's type or its first letter; "E" reopens a wait-list entry,
        /// any other an appointment request. Returns "" when reopened, else the server's message,
        /// which showMessage also shows the user.
        /// </summary>
        public string ReopenWaitListRecordAfterCancelAppointment(string requestType, string requestIen, string appointmentId,
            string patientName, string patientIen, string desiredDate, bool showMessage)
        {
            var rpc = requestType.StartsWith("E") ? Keys.RpcCalls.WlOpen : Keys.RpcCalls.ArOpen;
            var result = Result(rpc, new List<string> { requestIen, appointmentId, patientIen, desiredDate });
            if (showMessage && !string.IsNullOrEmpty(result))
                Keys.AlertUser(null, "The request for " + patientName + " could not be reopened.\n" + result, "Reopen Request", MessageBoxImage.Warning);
            return result;
        }

        /// <summary>
        /// Saves the request as RequestManagement does (same slots), with its series values and, in
        /// the slot RequestManagement leaves empty, its MRTC parent. Returns "" or the server's message.
        /// </summary>
        public string SetMRTCChildRequest(AppointmentRequest request, string requestIen)
        {
            return Result(Keys.RpcCalls.AppointmentRequestSet, new List<string>
            {
                requestIen, request.Patient.IEN, request.DateEntered?.ToString("M/d/yyyy@H:mm"), request.InstitutionE,
                request.AppointmentRequestType, request.ClinicIen, request.OriginatingUserName, request.Priority,
                request.RequestedByText, request.Provider?.Name, request.DesiredApptDateShortString,
                request.RequestManagmentComment, request.Patient.PriorityGroup,
                request.MultipleAppointmentsRequired ? "YES" : "NO", request.AppointmentIntervalInDays.ToString(),
                request.NumberOfAppointmentsRequired.ToString(), request.MRTCParentRequestIEN,
                request.Patient.ServiceConnection, request.Patient.ServiceConnectionPercentage,
                string.Join("|", request.DesiredApptDates.Select(date => date?.ToShortDateString())), request.ClinicStopIen,
                null, request.EnrolleeStatus, null, null, null, null, null, request.VAOSRequestID
            });
        }

        /// <summary>
        /// Replaces the parent's links, each "appointmentId~requestIen", joined by "|".
        /// </summary>
        public string UpdateMRTCChildLinks(string parentRequestIen, List<string> childLinks)
        {
            return Result(Keys.RpcCalls.SetMRTCChildLinks, new List<string> { parentRequestIen, string.Join("|", childLinks) });
        }

        public string UpdateMRTCChildPreferredDates(string parentRequestIen, List<DateTime> preferredDates)
        {
            var dates = string.Join("|", preferredDates.Select(date => date.ToShortDateString()));
            return Result(Keys.RpcCalls.UpdateDesiredDates, new List<string> { parentRequestIen, dates });
        }

        public int GetMRTCParentBookedAppointmentsCount(string parentRequestIen)
        {
            var table = Table(Keys.RpcCalls.MrtcNumApptsBooked, new List<string> { parentRequestIen });
            return table.Rows.Count == 0 ? 0 : FactoryUtilities.IntParser(table.Rows[0][0].ToString());
        }

        /// <summary>
        /// Fills preferredDates with the series' dates, one row each, and returns their number.
        /// </summary>
        public int GetMRTCChildPreferredDates(string parentRequestIen, List<string> preferredDates)
        {
            var table = Table(Keys.RpcCalls.CheckAppointmentCountForMrtcRequest, new List<string> { parentRequestIen });
            preferredDates.AddRange(table.Rows.Cast<DataRow>().Select(row => row[0].ToString()));
            return table.Rows.Count;
        }

        public bool FindAndFixOrphanedMRTCChild(AppointmentRequest request)
        {
            return FixMRTCChildLink(request, string.Empty);
        }

        public bool FindAndFixOrphanedMRTCChild(AppointmentRequest request, string appointmentId)
        {
            return FixMRTCChildLink(request, appointmentId);
        }

        /// <summary>
        /// A child is orphaned when its parent's links miss it, or miss the given appointment on
        /// it; the parent's links are then written back with the child's. True when fixed.
        /// </summary>
        private bool FixMRTCChildLink(AppointmentRequest child, string appointmentId)
        {
            if (!child.IsMRTCChild)
                return false;

            var parent = GetApptRequestByRequestIEN(child.MRTCParentRequestIEN);
            if (parent == null)
                return false;

            var index = parent.MRTCAppointmentRequestIENs.IndexOf(child.ApptRequestIen);
            if (index >= 0 && (appointmentId == string.Empty || parent.MRTCAppointmentIENs[index] == appointmentId))
                return false;

            var links = parent.MRTCAppointmentRequestIENs.Select((ien, i) => parent.MRTCAppointmentIENs[i] + "~" + ien).ToList();
            var link = appointmentId + "~" + child.ApptRequestIen;
            if (index >= 0)
                links[index] = link;
            else
                links.Add(link);
            return string.IsNullOrEmpty(UpdateMRTCChildLinks(parent.ApptRequestIen, links));
        }

        /// <summary>
        /// The attempts' records as the server sends them, for ContactAttemptFactory.
        /// </summary>
        public string GetContactAttempts(List<string> parameters)
        {
            return Repository.CallVistaRpcString(ContactAttemptsRpc, parameters);
        }

        public string GetConsultDetails(string consultIen)
        {
            return string.Join(Environment.NewLine, Repository.CallVistaRpc(Keys.RpcCalls.ConsultDetail, new List<string> { consultIen })[0]);
        }

        public SchdAppointment GetAppointmentByAppointmentID(string appointmentId)
        {
            var row = Table(Keys.RpcCalls.AppSDGet, new List<string> { appointmentId }).Rows.Cast<DataRow>().FirstOrDefault();
            if (row == null)
                return null;

            return new SchdAppointment
            {
                APPOINTMENTID = Col(row, "APPOINTMENTID"),
                PATIENTID = Col(row, "PATIENTID"),
                PATIENTNAME = Col(row, "PATIENTNAME"),
                Patient = new Patient(this) { IEN = Col(row, "PATIENTID"), Name = Col(row, "PATIENTNAME") },
                ClinicIen = Col(row, "CLINICIEN"),
                DesiredAppointmentDate = Col(row, "DESIREDDATE"),
                APPTREQTYPE_REQTYPE = Col(row, "APPTREQTYPE_REQTYPE"),
                APPTREQTYPE_REQIEN = Col(row, "APPTREQTYPE_REQIEN"),
                CHECKOUT = Col(row, "CHECKOUT"),
                NOSHOW = Col(row, "NOSHOW"),
                CANCELLED = Col(row, "CANCELLED"),
                ELIGIBILITY = Col(row, "ELIGIBILITY"),
                MRTCParentRequestIEN = Col(row, "MRTCPARENTIEN")
            };
        }

        /// <summary>
        /// Returns "" when cancelled (the appointment is then marked so), else the server's message.
        /// </summary>
        public string CancelAppointment(CancelAppointment cancelAppointment, SchdAppointment appointment)
        {
            var result = Result(CancelAppointmentRpc, new List<string>
            {
                cancelAppointment.ApptID, cancelAppointment.CancelledByClinic ? "1" : "0", cancelAppointment.ReasonIEN,
                cancelAppointment.Notes, cancelAppointment.CannedComments,
                cancelAppointment.OriginalDesiredDate.ToShortDateString(), cancelAppointment.PatientDesiredDate.ToShortDateString()
            });
            if (string.IsNullOrEmpty(result))
                appointment.CANCELLED = "1";
            return result;
        }

        /// <summary>
        /// Asks the server for the patient's appointments that overlap the time in the resource
        /// (the appointment itself left out). When there are some, the user is shown them and asked
        /// whether to book anyway (displayConfirmPrompt); true means there is a conflict to stop at.
        /// </summary>
        public bool CheckConflictAppointment(string caption, string resourceName, string patientIen, string patientName,
            DateTime startTime, DateTime endTime, out bool displayConfirmPrompt, string appointmentId)
        {
            var parameters = new List<string> { patientIen, startTime.ToString("M/d/yyyy@H:mm"), endTime.ToString("M/d/yyyy@H:mm"), resourceName };
            var conflicts = Table(Keys.RpcCalls.ConflictingApptsForClinic, parameters).Rows.Cast<DataRow>()
                .Select(row => new ConflictAppointments
                {
                    AppointmentID = Col(row, "APPOINTMENTID"),
                    ResourceName = Col(row, "RESOURCENAME"),
                    Patient = Col(row, "PATIENTNAME"),
                    StartTime = Col(row, "STARTTIME"),
                    EndTime = Col(row, "ENDTIME")
                }).Where(conflict => conflict.AppointmentID != appointmentId).ToList();

            displayConfirmPrompt = conflicts.Count > 0;
            if (!displayConfirmPrompt)
                return false;

            var message = patientName + " already has an appointment at this time:\n"
                          + string.Join("\n", conflicts.Select(c => c.ResourceName + "  " + c.StartTime + " - " + c.EndTime))
                          + "\n\nBook this appointment anyway?";
            return !ConfirmConflict(message, caption);
        }

        private static bool ConfirmConflict(string message, string caption)
        {
            return Keys.ConfirmUser(null, message, caption, true);
        }

        /// <summary>
        /// The request's prerequisites joined by "^"; a first piece "-1" is the server's error.
        /// </summary>
        public string GetPrerequisites(string requestIen)
        {
            return Repository.CallVistaRpcString(PrerequisitesRpc, new List<string> { requestIen }, false);
        }

        /// <summary>
        /// The request grid's column lines (UserPreferencesVM's form), sent as one list parameter
        /// (numbered from 1) for the signed-on user. Returns "" or the server's message.
        /// </summary>
        public string SaveUserPreferences(List<string> lines)
        {
            return Result(Repository.callOVIDRPC(Keys.RpcCalls.UserPreferencesSet, new List<object> { lines }));
        }

        /// <summary>The signed-on user's saved column lines, one row each.</summary>
        public List<string> GetUserPreferences()
        {
            return Table(Keys.RpcCalls.UserPreferencesGet, new List<string>()).Rows.Cast<DataRow>().Select(row => row[0].ToString()).ToList();
        }

        public IList<AppointmentType> GetPtCSchAppointmentTypes()
        {
            return Table(Keys.RpcCalls.PtCSchApptTypes, new List<string>()).Rows.Cast<DataRow>()
                .Select(row => new AppointmentType { Ien = Col(row, "IEN"), Name = Col(row, "NAME") }).ToList();
        }

        public IList<ServiceSpecialty> GetEwlServiceSpecialties()
        {
            return Specialties(Table(EwlServiceSpecialtiesRpc, new List<string>()));
        }

        public IList<ServiceSpecialty> GetApptServiceSpecialties(string searchString)
        {
            return Specialties(Table(ApptServiceSpecialtiesRpc, new List<string> { searchString }));
        }

        private static IList<ServiceSpecialty> Specialties(DataTable table)
        {
            return table.Rows.Cast<DataRow>().Select(row => new ServiceSpecialty { Ien = Col(row, "IEN"), Name = Col(row, "NAME") }).ToList();
        }

        /// <summary>
        /// A table reply; an error reply ("-1^message") is thrown as an RPCException.
        /// </summary>
        /// <summary>
        /// The reply of a save or close: "" when ERRORTEXT is empty, else the message (also that of
        /// an error reply).
        /// </summary>
        private static string Result(string rpcName, List<string> parameters)
        {
            return Result(Repository.callOVIDRPC(rpcName, parameters));
        }

        private static string Result(DataTable table)
        {
            if (table.Columns.Contains("RPCERRORTEXT"))
                return table.Rows[0]["RPCERRORTEXT"].ToString();
            return table.Rows.Count == 0 ? string.Empty : Col(table.Rows[0], "ERRORTEXT");
        }

        /// <summary>
        /// A column of the row, "" when the reply has no such column.
        /// </summary>
        private static string Col(DataRow row, string column)
        {
            return row.Table.Columns.Contains(column) ? row[column].ToString() : string.Empty;
        }

        private static DateTime? Date(string text)
        {
            DateTime date;
            return Keys.Methods.TryParseDateTime(text, out date) ? date : (DateTime?)null;
        }

        private static DateTime? FileManDate(string text)
        {
            var date = text.ConvertFromFilemanDateTime();
            return date == DateTime.MinValue ? (DateTime?)null : date;
        }

        private List<AppointmentRequest> Requests(DataTable table)
        {
            return table.Rows.Cast<DataRow>().Select(Request).ToList();
        }

        /// <summary>
        /// One request record. MRTCLINKS holds a parent's links as UpdateMRTCChildLinks writes them.
        /// </summary>
        private AppointmentRequest Request(DataRow row)
        {
            var request = new AppointmentRequest(this)
            {
                AppointmentRequestType = Col(row, "REQUESTTYPE"),
                RequestManagmentIen = Col(row, "REQUESTIEN"),
                ApptRequestIen = Col(row, "ARIEN"),
                PtCSchRequestIen = FactoryUtilities.IntParser(Col(row, "PTCSCHIEN")),
                ConsultationRequestIen = FactoryUtilities.IntParser(Col(row, "CONSULTIEN")),
                Patient = new Patient(this)
                {
                    IEN = Col(row, "PATIENTIEN"), Name = Col(row, "PATIENTNAME"), SSN = Col(row, "SSN"),
                    PriorityGroup = Col(row, "PRIORITYGROUP"), SCVisit = Col(row, "SCVISIT"), Institution = Col(row, "INSTITUTION")
                },
                ClinicIen = Col(row, "CLINICIEN"),
                ClinName = Col(row, "CLINICNAME"),
                ClinicResourceId = Col(row, "RESOURCEID"),
                ClinicStopIen = Col(row, "CLINICSTOPIEN"),
                ClinicStopName = Col(row, "CLINICSTOPNAME"),
                SpecialtyIen = Col(row, "SPECIALTYIEN"),
                Specialty = Col(row, "SPECIALTY"),
                InstitutionE = Col(row, "INSTITUTION"),
                DesiredApptDate = Date(Col(row, "DESIREDDATE")),
                OriginatingDate = Date(Col(row, "ORIGINATIONDATE")),
                DateEntered = Date(Col(row, "DATEENTERED")),
                WaitTime = FactoryUtilities.IntParser(Col(row, "WAITTIME")),
                OriginatingUser = Col(row, "ORIGINATINGUSER"),
                OriginatingUserName = Col(row, "ORIGINATINGUSERNAME"),
                Priority = Col(row, "PRIORITY"),
                RequestedBy = Keys.RequestedByOptions.FirstOrDefault(option => option.Name == Col(row, "REQUESTEDBY")),
                RequestedByText = Col(row, "REQUESTEDBY"),
                Provider = new Provider { IEN = Col(row, "PROVIDERIEN"), Name = Col(row, "PROVIDERNAME") },
                EnrolleeStatus = Col(row, "ENROLLEESTATUS"),
                RequestManagmentComment = Col(row, "COMMENT"),
                PatientComment = Col(row, "PATIENTCOMMENT"),
                MultipleAppointmentsRequired = Col(row, "MRTC") == "YES",
                NumberOfAppointmentsRequired = FactoryUtilities.IntParser(Col(row, "NUMBEROFAPPOINTMENTS")),
                AppointmentIntervalInDays = FactoryUtilities.IntParser(Col(row, "APPOINTMENTINTERVAL")),
                MRTCParentRequestIEN = Col(row, "MRTCPARENTIEN"),
                AppointmentType = Col(row, "APPTTYPE"),
                PtCSchDate = Date(Col(row, "PTCSCHDATE")),
                PtCSchDatePerPatient = Date(Col(row, "PTCSCHDATEPERPATIENT")),
                PtCSchComment = Col(row, "PTCSCHCOMMENT"),
                SelectedPtCSchAppointmentType = new AppointmentType { Ien = Col(row, "PTCSCHAPPTTYPEIEN"), Name = Col(row, "PTCSCHAPPTTYPE") },
                Fasting = Col(row, "FASTING"),
                Accession = Col(row, "ACCESSION"),
                PhoneContactAttempts = Col(row, "CAPHONE"),
                TextContactAttempts = Col(row, "CATEXT"),
                EmailContactAttempts = Col(row, "CAEMAIL"),
                SecureMessageContactAttempts = Col(row, "CAMESSAGE"),
                LetterContactDate = Col(row, "CALETTER"),
                VAOSRequestID = Col(row, "VAOSREQUESTID")
            };

            if (Col(row, "DESIREDDATES") != string.Empty)
                request.DesiredApptDates = Col(row, "DESIREDDATES").Split('|').Select(Date).ToList();
            foreach (var link in Col(row, "MRTCLINKS").Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
            {
                request.MRTCAppointmentIENs.Add(link.Piece("~", 1));
                request.MRTCAppointmentRequestIENs.Add(link.Piece("~", 2));
            }
            return request;
        }

        /// <summary>
        /// One request of the veteran-request reply (keys ending in I hold internal values, FileMan
        /// dates among them; those ending in E the external ones).
        /// </summary>
        private AppointmentRequest VeteranRequest(JToken json)
        {
            return new AppointmentRequest(this)
            {
                ApptRequestIen = (string)json["ApptReqIEN"],
                RequestManagmentIen = (string)json["ApptReqIEN"],
                AppointmentRequestType = Keys.AppointmentRequestTypeFromFirstLetter((string)json["RequestTypeI"]),
                Patient = new Patient(this) { IEN = (string)json["PatientIEN"], PriorityGroup = (string)json["EnrollmentPriorityE"] },
                DesiredApptDate = FileManDate((string)json["CidPreferredDateOfApptI"]),
                OriginatingDate = FileManDate((string)json["CreateDateI"]),
                Provider = new Provider { IEN = (string)json["ProviderI"], Name = (string)json["ProviderE"] },
                ClinicIen = (string)json["ReqSpecificClinicI"],
                ClinName = (string)json["ReqSpecificClinicE"],
                SpecialtyIen = (string)json["ReqServiceSpecialtyI"],
                Specialty = (string)json["ReqServiceSpecialtyE"],
                InstitutionE = (string)json["InstitutionE"],
                RequestManagmentComment = (string)json["CommentsE"],
                PatientComment = (string)json["PatientComment"],
                PhoneContactAttempts = (string)json["NumberOfCalls"],
                TextContactAttempts = (string)json["NumberOfTextContact"],
                EmailContactAttempts = (string)json["NumberOfEmailContact"],
                SecureMessageContactAttempts = (string)json["NumberOfSecureMessage"],
                LetterContactDate = (string)json["DateOfLastLetterSent"],
                VAOSRequestID = (string)json["VAOSRequestID"]
            };
        }
    }
}
