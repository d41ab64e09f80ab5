using System.ServiceModel;
using System.Xml.Serialization;

namespace TELDANO_VAR_Service
{
    /// <summary>
    /// SOAP contract of the TELDANO service. Every call is synchronous and returns a wrapper object
    /// rather than throwing for service-level errors.
    /// </summary>
    [ServiceContract, XmlSerializerFormat]
    public interface IVSE_VAR_Service
    {
        [OperationContract]
        STANDARD_RETURN BookAppointment(BOOKED_APPOINTMENT bookedAppointment);

        [OperationContract]
        APPOINTMENT_REQUEST_RETURN GetAppointmentRequest(APPT_REQ_INPROCESS requestInfo);

        /// <summary>
        /// Counts are per facility code; the count is returned inside a wrapper object.
        /// </summary>
        [OperationContract]
        APPOINTMENT_REQUEST_COUNT_RETURN GetAppointmentRequestCount(string facility_code);

        [OperationContract]
        APPOINTMENT_REQUEST_LIST_RETURN GetAppointmentRequestList(string facility_code);

        [OperationContract]
        DETAIL_CODE_LIST_RETURN GetDetailCodeList();

        [OperationContract]
        STANDARD_RETURN NotBookedAppointment(NOT_BOOKED_APPOINTMENT notBookedAppointment);

        [OperationContract]
        STANDARD_RETURN UnlockAppointmentRequest(string appointment_request_id);

        /// <summary>
        /// Returns the server's time as a string, which can serve as a cheap call to check that the
        /// service is reachable.
        /// </summary>
        [OperationContract]
        string GetWebServiceTime();
    }
}
