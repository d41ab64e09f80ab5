/*
 * Reaches the TELDANO SOAP service through WCF: the constructor pairs a default basic HTTP binding
 * with the address read from appSettings, and every operation passes its argument to the
 * ClientBase channel and returns the reply as is.
 */
using System.Configuration;
using System.ServiceModel;

namespace TELDANO_VAR_Service
{
    /// <summary>
    /// SOAP client of the TELDANO service at the "varServiceEndpoint" setting (basic HTTP
    /// binding). One client per call: a failed call faults its channel.
    /// </summary>
    public class VSE_VAR_ServiceClient : ClientBase<IVSE_VAR_Service>, IVSE_VAR_Service
    {
        /// <summary>
        /// Each construction reads the setting again and builds its own binding and endpoint.
        /// </summary>
        public VSE_VAR_ServiceClient()
            : base(new BasicHttpBinding(), new EndpointAddress(ConfigurationManager.AppSettings["varServiceEndpoint"]))
        {
        }

        /// <summary>
        /// Calls forward to Channel with no mapping or retry, so faults and communication errors
        /// are thrown to the caller.
        /// </summary>
        public STANDARD_RETURN BookAppointment(BOOKED_APPOINTMENT bookedAppointment) => Channel.BookAppointment(bookedAppointment);
        public APPOINTMENT_REQUEST_RETURN GetAppointmentRequest(APPT_REQ_INPROCESS requestInfo) => Channel.GetAppointmentRequest(requestInfo);
        public APPOINTMENT_REQUEST_COUNT_RETURN GetAppointmentRequestCount(string facility_code) => Channel.GetAppointmentRequestCount(facility_code);
        public APPOINTMENT_REQUEST_LIST_RETURN GetAppointmentRequestList(string facility_code) => Channel.GetAppointmentRequestList(facility_code);
        public DETAIL_CODE_LIST_RETURN GetDetailCodeList() => Channel.GetDetailCodeList();
        public STANDARD_RETURN NotBookedAppointment(NOT_BOOKED_APPOINTMENT notBookedAppointment) => Channel.NotBookedAppointment(notBookedAppointment);
        public STANDARD_RETURN UnlockAppointmentRequest(string appointment_request_id) => Channel.UnlockAppointmentRequest(appointment_request_id);
        public string GetWebServiceTime() => Channel.GetWebServiceTime();
    }
}
