/*
 * Wraps calls to named RPCs on the shared OVIDDataTableRepository instance, plus two HTTP lookups,
 * behind IVistaAppointmentGateway. Most methods build a positional list of string parameters and
 * call an RPC that replies either as plain text or as JSON. Text replies are checked for error
 * prefixes. JSON replies are converted with ToObject, and a non-null Errors collection is joined
 * into one thrown Exception. GetRemoteVisits and GetDemographics first call GetUserProfileByDuz
 * for the logged-in user to choose a facility, then make a blocking HTTP GET with an optional
 * bearer token and deserialize the body.
 */
namespace BELBERIA.Data.VistaRpc.Gateways
{
    using System;
    using System.Collections.Generic;
    using ClinSchd.Infrastructure;
    using ClinSchd.Infrastructure.Models;
    using Domain.Entities.Abstracts;
    using Domain.Entities.Appointment.Responses;
    using Domain.Entities.ClinicAppointment;
    using Domain.Entities.ClinicAppointment.Requests;
    using Domain.Entities.ClinicAppointment.Responses;
    using Domain.Entities.Validation;
    using Domain.Interfaces.GatewayInterfaces;
    using Mappers;
    using Util;

    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System.Linq;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Text.RegularExpressions;
    using System.Web;
    using System.Configuration;
    using Domain.Entities.Appointment.Requests;

    public class VistaAppointmentGateway : IVistaAppointmentGateway
    {
        /// <summary>
        /// Hosts GetDemographics may contact. When the host of the URL built from the configured
        /// endpoint is not in this list, no request is sent and the body passed to deserialization
        /// stays empty.
        /// </summary>
        private static readonly string[] demographicsServerWhiteList = { "staging.wf-api.example", "wf-api.example", "staff.apps.example", "staff.apps-staging.example" };

        /// <summary>
        /// The Authorization header is set only when its string form matches this pattern. A token
        /// holding spaces or characters other than letters, digits, underscore, dot or hyphen is
        /// dropped, and the request goes out without a token.
        /// </summary>
        private const string responsePattern = "^Bearer [a-zA-Z0-9_.-]+$";

        /// <summary>
        /// Set once in the constructor from the repository's Instance property, so every gateway
        /// created with the default constructor uses that same object.
        /// </summary>
        private readonly OVIDDataTableRepository _adt;

        /// <summary>
        /// Base URLs are read from appSettings on each access. Path segments are appended directly
        /// with no separator, so each configured value must end with a slash.
        /// </summary>
        private string baseDemographics => ConfigurationManager.AppSettings["demographicServiceEndpoint"];
        private string baseRemoteVisists => ConfigurationManager.AppSettings["remoteVisitsServiceEndpoint"];

        public VistaAppointmentGateway()
        {
            _adt = OVIDDataTableRepository.Instance;
        }

        /// <summary>
        /// Sends the id with a literal "X". A reply starting with -1 or 0 is thrown as RPCException
        /// with the raw text. Otherwise the reply is split on commas into Code and Message, so a
        /// success reply needs at least one comma; for example, "1,Done,extra" yields Code "1" and
        /// Message "Done", and the rest is ignored.
        /// </summary>
        public VerifyDemographicsResponse VerifyDemographics(string dfn)
        {
            var parameters = new List<string> { dfn, "X" };
            var result = _adt.CallVistaRpcString("SDEC EDIT PAT PRE-REGISTRATION", parameters, false);

            if (result.StartsWith("-1") || result.StartsWith("0"))
                throw new RPCException(result);

            var data = result.Split(',');

            return new VerifyDemographicsResponse
            {
                Code = data[0],
                Message = data[1]
            };
        }

        /// <summary>
        /// Calling the RPC and parsing its JSON into JsonParseResults are both left to
        /// ValidatedDeserializer. This method adds no error handling of its own.
        /// </summary>
        public JsonParseResults<Domain.Entities.Appointment.PatientFriendlyAppointment>
                GetAppointmentsForPatientFriendlyPrint(string patientIen)
        {
            var parameters = new List<string> { patientIen };
            var results =
                ValidatedDeserializer
                        .CallVistaRpcJson<Domain.Entities.Appointment.PatientFriendlyAppointment>(
                                "SDES PRINT PATIENT APPTS", parameters);
            return results;
        }

        /// <summary>
        /// Only a reply beginning with -1 is treated as an error. Any other reply, including an
        /// empty string, is returned unchanged.
        /// </summary>
        public string GetPrerequisite(string prerequisiteIEN)
        {
            var parameters = new List<string> { prerequisiteIEN };
            var result = _adt.CallVistaRpcString("SDEC GETPRER", parameters, false);

            if (result.StartsWith("-1"))
                throw new RPCException(result);

            return result;
        }

        public PatientContactAttemptsResponse GetPatientContactAttempts(string apptRequestType, string apptRequestIen)
        {
            var parameters = new List<string> { apptRequestType, apptRequestIen };
            var result = _adt.CallVistaRpcString("SDEC CONTACT DISPLAY SINGLE", parameters, false);
            // This check looks for "-1" anywhere in the reply, not just at its start. Replies that
            // pass are handed as raw text to PatientContactAttemptMapper, whose ResponseObject is
            // returned.
            if (result.Contains("-1"))
                throw new RPCException(result);

            var mapper = new PatientContactAttemptMapper(result);
            return mapper.ResponseObject;
        }

        public VistaAppointmentCheckinStatus GetAppointmentCheckinStatus(string appointmentIen, string checkinStatus)
        {
            var parameters = new List<string> { appointmentIen.ToString(), checkinStatus.ToString() };
            var jsonObjResult = _adt.CallVistaRpcJson("SDES GET APPT CHECK-IN STEP", parameters, false);
            var result = jsonObjResult.ToObject<VistaAppointmentCheckinStatusRoot>();
            if (result?.Errors != null)
                throw new Exception(string.Join(";", result.Errors));

            // Only the first status is returned. When the converted result is null, a new default
            // VistaAppointmentCheckinStatus is returned in its place.
            var status = result?.AppointmentCheckinStatuses.FirstOrDefault() ?? new VistaAppointmentCheckinStatus();
            return status;
        }

        public List<VistaAppointmentCheckinStatus> GetAppointmentCheckinStatuses(string appointmentIen)
        {
            var parameters = new List<string> { appointmentIen };
            var jsonObjResult = _adt.CallVistaRpcJson("SDES GET APPT CHECK-IN STEPS 2", parameters, false);
            var result = jsonObjResult.ToObject<VistaAppointmentCheckinStatusRoot>();
            if (result?.Errors != null)
                throw new Exception(string.Join(";", result.Errors));
            // Logs the RPC name only after the Errors check has passed.
            TraceLog.LogInfo("Web Service Response", "GetAppointmentCheckinStatuses",
                                                      "SDES GET APPT CHECK-IN STEPS 2");
            // Returns an empty list rather than null when either the result or its status list is
            // null.
            return result?.AppointmentCheckinStatuses ?? new List<VistaAppointmentCheckinStatus>();
        }

        public string BlockAndMove(string appointmentId, string clinicId, string apptDate)
        {
            var parameters = new List<string> { appointmentId, clinicId, apptDate };
            var jsonObjResult = _adt.CallVistaRpcJson("SDES CREATE APPT BLK AND MOVE", parameters, false);
            var result = jsonObjResult.ToObject<BlockAndMoveResponseDataBase>();
            if (result?.Errors != null)
                throw new Exception(string.Join(";", result.Errors));
            // Returns the id of the new appointment, or an empty string when the result or the id
            // is null.
            return result?.BlockAndMoveResponse.AppointmentId ?? "";
        }

        public GetRemoteVisitsResponse GetRemoteVisits(string stationId, string dfn, string jwt)
        {
            try
            {
                var result = string.Empty;
                var userProf = GetUserProfileByDuz(Keys.LoggedInUserIen);
                // A non-null DivisionInfo must hold at least one entry, because its first entry's
                // IEN is used. Otherwise stationId is the fallback.
                var facility = userProf.DivisionInfo != null ? userProf.DivisionInfo[0].IEN : stationId;

                // The remote-visits URL uses stationId rather than facility; facility only goes
                // into the log entry. For example, stationId "500" and dfn "42" give the base plus
                // "500/42?numberOfDays=180".
                var url = baseRemoteVisists + HttpUtility.UrlEncode(stationId)
                                           + "/" + HttpUtility.UrlEncode(dfn) + "?numberOfDays=" + 180;

                using (var httpClient = new HttpClient())
                {
                    // The token is replaced by "***" in the logged request data, so the JWT is not
                    // written to the trace log.
                    var logData = new GetRemoteVisitsRequestData(facility, dfn, "***");
                    TraceLog.LogInfo("Web Service Call", "GetRemoteVisits", JsonConvert.SerializeObject(logData));
                    var authHeader = new AuthenticationHeaderValue("Bearer", jwt);
                    if (Regex.IsMatch(authHeader.ToString(), responsePattern))
                    {
                        httpClient.DefaultRequestHeaders.Authorization = authHeader;
                    }

                    var host = new Uri(url).Host;
                    // .Result blocks until the response arrives. Any failure, including a
                    // non-success status, is wrapped in an AggregateException, whose inner message
                    // the catch below reports.
                    result = httpClient.GetStringAsync(url).Result;
                }
                TraceLog.LogInfo("Web Service Response", "GetRemoteVisits", JsonConvert.SerializeObject(result));
                return JsonConvert.DeserializeObject<GetRemoteVisitsResponse>(result);
            }
            catch (Exception ex)
            {
                // Only one level of InnerException is unwrapped. The rethrown plain Exception
                // carries just the message text, not the original type or stack trace.
                TraceLog.LogInfo("Web Service Error", "GetRemoteVisits", ex.InnerException?.Message ?? ex.Message);
                throw new Exception(ex.InnerException?.Message ?? ex.Message);
            }
        }

        public GetDemographicsResponse GetDemographics(string stationId, string dfn, string jwt)
        {
            try
            {
                var result = string.Empty;
                var userProf = GetUserProfileByDuz(Keys.LoggedInUserIen);
                var facility = userProf.DivisionInfo != null ? userProf.DivisionInfo[0].IEN : stationId;

                // Unlike remote visits, this URL uses the facility chosen from the profile. For
                // example, facility "500" and dfn "42" give the base plus
                // "500/patient_demographics_status/42/needs_update".
                var url = baseDemographics + HttpUtility.UrlEncode(facility)
                                           + "/patient_demographics_status/" + HttpUtility.UrlEncode(dfn) + "/needs_update";

                using (var httpClient = new HttpClient())
                {
                    var logData = new GetDemographicsRequestData(facility, dfn, "***");
                    TraceLog.LogInfo("Web Service Call", "GetDemographics", JsonConvert.SerializeObject(logData));
                    var authHeader = new AuthenticationHeaderValue("Bearer", jwt);
                    if (Regex.IsMatch(authHeader.ToString(), responsePattern))
                    {
                        httpClient.DefaultRequestHeaders.Authorization = authHeader;
                    }

                    var host = new Uri(url).Host;
                    // The GET is made only for an allowed host; otherwise result stays
                    // string.Empty.
                    if (demographicsServerWhiteList.Contains(host))
                    {
                        result = httpClient.GetStringAsync(url).Result;
                    }
                }
                TraceLog.LogInfo("Web Service Response", "GetDemographics", JsonConvert.SerializeObject(result));
                return JsonConvert.DeserializeObject<GetDemographicsResponse>(result);
            }
            catch (Exception ex)
            {
                TraceLog.LogInfo("Web Service Error", "GetDemographics", ex.InnerException?.Message ?? ex.Message);
                throw new Exception(ex.InnerException?.Message ?? ex.Message);
            }
        }

        public GetUserProfileResponse GetUserProfileByDuz(string Duz)
        {
            var parameters = new List<string> { Duz };
            // The other methods in this file join Errors with semicolons; this one joins them with
            // newlines.
            var jsonObjResult = _adt.CallVistaRpcJson("SDES GET USER PROFILE BY DUZ", parameters, false);
            var result = jsonObjResult.ToObject<GetUserProfileResponseRoot>();
            if (result.Errors != null)
                throw new Exception(string.Join("\n", result.Errors));
            // Only DivisionInfo is copied into the response. GetRemoteVisits and GetDemographics
            // depend on it to choose the facility.
            var userProfileResponse = result != null
                ? new GetUserProfileResponse
                {
                    DivisionInfo = result.UserProfile.DivisionInfo
                }
                : new GetUserProfileResponse();
            return userProfileResponse;
        }

        public string GetStationId()
        {
            // This RPC takes no parameters. The station id, or an empty string when it is missing,
            // is returned.
            var parameters = new List<string> { };
            var jsonObjResult = _adt.CallVistaRpcJson("SDEC GET STATION ID JSON", parameters, false);
            var result = jsonObjResult.ToObject<GetStationIdResponse>();
            if (result?.Errors != null)
                throw new Exception(string.Join(";", result.Errors));
            var stationId = result?.StationId ?? "";
            return stationId;
        }

        public bool IsServiceSpecialtyMentalHealth(string specialtyIen)
        {
            var parameters = new List<string> { specialtyIen };
            var jsonObjResult = _adt.CallVistaRpcJson("SDEC RETURN MENTAL HEALTH JSON", parameters, false);
            var result = jsonObjResult.ToObject<IsServiceSpecialtyMentalHealthResponse>();
            if (result?.Errors != null)
                throw new Exception(string.Join(";", result.Errors));
            var isMentHealth = result?.IsServiceSpecialtyMentalHealth ?? "";
            // True only when the reply field is exactly "1". Any other text, or a missing value,
            // gives false.
            return isMentHealth == "1";
        }

        /// <summary>
        /// Create walk-in request
        /// </summary>
        public CreateWalkInResponse CreateWalkIn(CreateWalkInRequestData requestData)
        {
            // The RPC reads these fourteen values by position, so their order must match what it
            // expects. Any field left null is passed as null.
            var parameters = new List<string>
            {
                requestData.StartDate,
                requestData.EndDate,
                requestData.PatientDfn,
                requestData.Pid,
                requestData.InstitutionName,
                requestData.ClinicIen,
                requestData.AppointmentSchedulingNote,
                requestData.AppointmentType,
                requestData.PatientStatus,
                requestData.AppointmentLength,
                requestData.ServiceConnectedFlag,
                requestData.ServiceConnectedPercentage,
                requestData.PatientEligibility,
                requestData.Overbook
            };

            // PriorityGroup is added as a fifteenth parameter only when it has visible content.
            // Otherwise the list stays at fourteen.
            if (!string.IsNullOrWhiteSpace(requestData.PriorityGroup)) parameters.Add(requestData.PriorityGroup);

            var jsonObjResult = _adt.CallVistaRpcJson("SDEC CREATE WALKIN APPT JSON", parameters, false);
            var result = jsonObjResult.ToObject<CreateWalkInResponse>();
            if (result?.Errors != null)
                throw new Exception(string.Join(";", result.Errors));
            return result;
        }

        /// <summary>
        /// Get time zone difference
        /// </summary>
        public string CheckAppointmentTimeZone(CheckAppointmentTimeZoneData checkOutData)
        {
            // Convert.ToDateTime parses the text with the current culture. The value is then
            // reformatted as the abbreviated month name, two-digit day, four-digit year, "@" and
            // 24-hour hours and minutes.
            var parameters = new List<string>
            {
                Convert.ToDateTime(checkOutData.CheckOutDateTime).ToString("MMM dd yyyy@HH:mm"),
                checkOutData.AppointmentIen
            };

            var jsonObjResult = _adt.CallVistaRpcJson("SDEC GET TIMEZONE DIFF JSON", parameters, false);
            var result = jsonObjResult.ToObject<CheckAppointmentTimeZoneResponse>();
            // Only the Time string inside AdjustedTime is returned to the caller.
            var adjustedTimeForAppointment = result.AdjustedTime.Time;
            return adjustedTimeForAppointment;
        }
    }
}
