/*
 * Wraps two generated web service clients, one for video visit appointments and one for loaned
 * devices, behind IVideoVisitsGateway. Each public method builds a new HttpClient carrying the
 * caller's token, maps the domain request to a service model where needed, and logs the request.
 * It then starts the async call and blocks on Result, mapping the reply back to domain entities
 * and logging it. When the call fails, the status and body of a SwaggerException found as the
 * inner exception are logged before the original exception is rethrown. Nothing is shared between
 * calls except the endpoint settings, which are read from the configuration file.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using ClinSchd.Infrastructure;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BELBERIA.Data.WebServices.VideoVisitWebService;
using BELBERIA.Domain.Entities.VideoVisit;
using BELBERIA.Domain.Entities.VideoVisit.Requests;
using BELBERIA.Domain.Interfaces.GatewayInterfaces;
using Appointment = BELBERIA.Data.WebServices.VideoVisitWebService.Appointment;
using AppointmentToVideoVisitMapper = BELBERIA.Data.WebServices.Mapper.AppointmentToVideoVisitMapper;
using CancellationToken = System.Threading.CancellationToken;
using CancelVideoVisitMapper = BELBERIA.Data.WebServices.Mapper.CancelVideoVisitMapper;
using CreateEditVideoVisitMapper = BELBERIA.Data.WebServices.Mapper.CreateEditVideoVisitMapper;
using IVideoVisitsGateway = BELBERIA.Domain.Interfaces.GatewayInterfaces.IVideoVisitsGateway;
using ResendVideoVisitNotificationMapper = BELBERIA.Data.WebServices.Mapper.ResendVideoVisitNotificationMapper;
using VALoanedDeviceWebServiceClient =
    BELBERIA.Data.WebServices.VALoanedDeviceWebService.VALoanedDeviceWebServiceClient;
using VideoVisit = BELBERIA.Domain.Entities.VideoVisit.VideoVisit;

namespace BELBERIA.Data.WebServices.Gateways
{
    public class VideoVisitsGateway : IVideoVisitsGateway
    {
        /// <summary>
        /// Read from app settings on every access rather than cached in a field; the value is null
        /// if the key is absent.
        /// </summary>
        private string vvsEndpoint => ConfigurationManager.AppSettings["videoVisitServiceEndpoint"];

        private string patientGfeEndpoint => ConfigurationManager.AppSettings["vaLoanedDeviceServiceEndpoint"];

        public VideoVisit GetAppointmentById(GetVideoVisitByIdRequestData videoRequest)
        {
            // Each call gets its own client and HttpClient, so the token in the headers belongs to
            // this request alone.
            var vvsClient = new VideoVisitWebServiceClient(vvsEndpoint, getHttpClient(videoRequest.Jwt));

            TraceLog.LogInfo("Web Service Call", "GetAppointmentById", SerializeWithoutToken(videoRequest));
            // The task is started before the try block; any failure it carries surfaces only when
            // Result is read below.
            var videoVisit = vvsClient.GetAppointmentByIdAsync(videoRequest.ApptId, "ICN", videoRequest.PatientICN);
            try
            {
                var videoVisits = AppointmentToVideoVisitMapper.ToVideoVisitModel(videoVisit.Result);
                TraceLog.LogInfo("Web Service Response", "GetAppointmentById", JsonConvert.SerializeObject(videoVisits));
                return videoVisits;
            }
            catch (Exception e)
            {
                // Reading Result wraps a task failure in an AggregateException, so the service
                // error is looked for in InnerException; other exceptions are rethrown without
                // extra logging.
                var innerException = e.InnerException as SwaggerException;
                if (innerException != null) TraceLog.LogInfo("Web Service Error", "GetAppointmentById", innerException.StatusCode + "|" + innerException.Response);
                throw;
            }
        }

        /// <summary>
        /// Lists the appointments the service holds for a patient identified by ICN. The call
        /// carries no token of its own.
        /// </summary>
        public List<VideoVisit> GetAppointmentForPatient(string patientICN)
        {
            var vvsClient = new VideoVisitWebServiceClient(vvsEndpoint, getHttpClient(null));

            // The ICN is logged as given, since there is no request object or token to strip.
            TraceLog.LogInfo("Web Service Call", "GetAppointmentForPatient", patientICN);
            var appointments = vvsClient.GetAppointmentsAsync("ICN", patientICN);
            try
            {
                var videoVisits = AppointmentToVideoVisitMapper.ToVideoVisitModel(appointments.Result);
                TraceLog.LogInfo("Web Service Response", "GetAppointmentForPatient", JsonConvert.SerializeObject(videoVisits));
                return videoVisits;
            }
            catch (Exception e)
            {
                var innerException = e.InnerException as SwaggerException;
                if (innerException != null) TraceLog.LogInfo("Web Service Error", "GetAppointmentForPatient", innerException.StatusCode + "|" + innerException.Response);
                throw;
            }
        }

        public bool GetMobileGfeByPatientIcn(GetMobileGfeByPatientIcnRequestData videoRequest)
        {
            var vGfeClient = new VALoanedDeviceWebServiceClient(patientGfeEndpoint, getHttpClient(videoRequest.Jwt));
            TraceLog.LogInfo("Web Service Call", "GetMobileGfeByPatientIcn", SerializeWithoutToken(videoRequest));
            var vGfeRequest = vGfeClient.FetchDevicesByIcnAsync(videoRequest.PatientICN);
            try
            {
                // A device counts when its name, upper-cased, contains either phrase; for example,
                // "Tablet Telehealth Kit" becomes "TABLET TELEHEALTH KIT" and matches. A null
                // result or data list yields null, and comparing with true turns that into false.
                var isMobileSupported = vGfeRequest.Result?.Data?.Any(device => !string.IsNullOrEmpty(device.Attributes?.DeviceName) && (device.Attributes.DeviceName.ToUpper().Contains("COMPUTER HARDWARE") || device.Attributes.DeviceName.ToUpper().Contains("TABLET TELEHEALTH"))) == true;
                // Logs the raw device list rather than the computed flag.
                TraceLog.LogInfo("Web Service Response", "GetMobileGfeByPatientIcn", JsonConvert.SerializeObject(vGfeRequest.Result?.Data));
                return isMobileSupported;
            }
            catch (Exception e)
            {
                var innerException = e.InnerException as SwaggerException;
                if (innerException != null) TraceLog.LogInfo("Web Service Error", "GetMobileGfeByPatientIcn", innerException.StatusCode + "|" + innerException.Response);
                throw;
            }
        }

        public VideoVisit CreateVideoAppointment(CreateVideoVisitRequestData appointmentRequest)
        {
            var vvsClient = new VideoVisitWebServiceClient(vvsEndpoint, getHttpClient(appointmentRequest.JsonWebToken));
            // The request is mapped before logging, so the log shows the service model, including
            // any token it still holds.
            var appointment = CreateEditVideoVisitMapper.ToServiceModel(appointmentRequest);
            TraceLog.LogInfo("Web Service Call", "CreateVideoVisit", JsonConvert.SerializeObject(appointment));
            // The assigning authority and unique ID come from the first patient in the mapped
            // model. An empty patient list makes First throw here, outside the try block, so no
            // service error is logged.
            var createAppointment =
                vvsClient.CreateAppointmentAsync(appointment, appointment.Patients.Patient.First().Id.AssigningAuthority,
                    appointment.Patients.Patient.First().Id.UniqueId, "");

            try
            {
                var videoVisits = AppointmentToVideoVisitMapper.ToVideoVisitModel(createAppointment.Result);
                TraceLog.LogInfo("Web Service Response", "CreateVideoVisit", JsonConvert.SerializeObject(videoVisits));
                return videoVisits;
            }
            catch (Exception e)
            {
                var innerException = e.InnerException as SwaggerException;
                if (innerException != null) TraceLog.LogInfo("Web Service Error", "CreateVideoVisit", innerException.StatusCode + "|" + innerException.Response);
                throw;
            }
        }

        public string CancelVideoVisitAppointment(CancelVideoVisitRequestData cancelRequest)
        {
            var vvsClient = new VideoVisitWebServiceClient(vvsEndpoint, getHttpClient(cancelRequest.JsonWebToken));

            TraceLog.LogInfo("Web Service Call", "CancelVideoVisit", SerializeWithoutToken(cancelRequest));

            try
            {
                // Here the call itself sits inside the try block. The visit ID is lower-cased
                // before it is sent, and the patient is always identified by ICN.
                var cancelAppointment = vvsClient.CancelAppointmentAsync(cancelRequest.VideoVisitId.ToLower(), "ICN", cancelRequest.PatientIcn, "",
                    CancelVideoVisitMapper.ToServiceModel(cancelRequest));
                TraceLog.LogInfo("Web Service Response", "CancelVideoVisit", JsonConvert.SerializeObject(cancelAppointment.Result.Id));
                // Only the ID of the cancelled appointment is returned, not the full appointment.
                return cancelAppointment.Result.Id;
            }
            catch (Exception e)
            {
                var innerException = e.InnerException as SwaggerException;
                if (innerException != null) TraceLog.LogInfo("Web Service Error", "CancelVideoVisit", innerException.StatusCode + "|" + innerException.Response);
                throw;
            }
        }

        public VideoVisit EditVideoAppointment(EditVideoVisitRequestData appointmentEditRequest)
        {
            var vvsClient = new VideoVisitWebServiceClient(vvsEndpoint, getHttpClient(appointmentEditRequest.JsonWebToken));

            var editAppointmentParameters = CreateEditVideoVisitMapper.ToServiceModel(appointmentEditRequest);

            TraceLog.LogInfo("Web Service Call", "EditVideoAppointment", JsonConvert.SerializeObject(editAppointmentParameters));
            
            // The appointment ID sent in the route comes from the mapped model, so it must be set
            // by the mapper.
            var editAppointmentResult = vvsClient.UpdateAppointmentAsync(editAppointmentParameters.Id, "", editAppointmentParameters);

            try
            {
                var videoVisits = AppointmentToVideoVisitMapper.ToVideoVisitModel(editAppointmentResult.Result);
                TraceLog.LogInfo("Web Service Response", "EditVideoAppointment", JsonConvert.SerializeObject(videoVisits));
                return videoVisits;
            }
            catch (Exception e)
            {
                var innerException = e.InnerException as SwaggerException;
                if (innerException != null) TraceLog.LogInfo("Web Service Error", "EditVideoAppointment", innerException.StatusCode + "|" + innerException.Response);
                throw;
            }
        }

        public bool ResendVideoVisitNotifications(ResendVideoVisitNotificationRequestData resendNotificationRequest)
        {
            var vvsClient = new VideoVisitWebServiceClient(vvsEndpoint, getHttpClient(resendNotificationRequest.JsonWebToken));

            var resendNotificationRequestModel = ResendVideoVisitNotificationMapper.ToServiceModel(resendNotificationRequest);

            try
            {
                TraceLog.LogInfo("Web Service Call - Request", "ResendVideoVisitNotifications", JsonConvert.SerializeObject(resendNotificationRequestModel));
                // The appointment ID is lower-cased, as in cancellation, before the resend is
                // requested.
                var resendVideoVisitNotificationTask = vvsClient.ReSendNotificationsAsync(resendNotificationRequestModel, resendNotificationRequest.AppointmentId.ToLower());
                TraceLog.LogInfo("Web Service Call - Response", "ResendVideoVisitNotifications", JsonConvert.SerializeObject(resendVideoVisitNotificationTask.Result));
                // Result is read a second time here, which returns the completed value without
                // waiting again.
                return resendVideoVisitNotificationTask.Result;
            }
            catch (Exception e)
            {
                // Unlike the other methods, this logs the whole inner exception text rather than a
                // status and body, and it does so for any failure.
                TraceLog.LogInfo("Web Service Call", "ResendVideoVisitNotifications", "Error: "+e.InnerException);
                throw;
            }
        }

        /// <summary>
        /// Produces a log-ready JSON form of a request with its token fields removed. A null
        /// request gives the JSON text "null". Removing a property that is not present does
        /// nothing, so either token name can be missing.
        /// </summary>
        private static string SerializeWithoutToken(object request)
        {
            if (request == null) return JsonConvert.SerializeObject(null);
            // The object is converted to a JObject so that properties can be removed by their
            // serialized names before the text is built.
            var json = JObject.FromObject(request);
            json.Remove("Jwt");
            json.Remove("JsonWebToken");
            return json.ToString(Formatting.None);
        }

        /// <summary>
        /// Builds the HttpClient every call uses. It asks for JSON only, puts the token in the
        /// X-VAMF-JWT header, and sets fixed Referer and Origin headers.
        /// </summary>
        private HttpClient getHttpClient(string jwt)
        {
            var httpClient = new HttpClient();
            // Any default Accept entries are cleared so that application/json is the only media
            // type requested.
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            httpClient.DefaultRequestHeaders.Add("X-VAMF-JWT", jwt);
            httpClient.DefaultRequestHeaders.Add("Referer", "https://scheduling-portal.example");
            httpClient.DefaultRequestHeaders.Add("Origin", "https://handheld-client.example");
            return httpClient;
        }
    }
}
