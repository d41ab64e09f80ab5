using System.Xml.Serialization;

namespace TELDANO_VAR_Service
{
    /// <summary>
    /// SOAP contract of the TELDANO service. Every call is synchronous and returns a wrapper object
    /// rather than throwing for service-level errors.
    /// </summary>
    public interface IVSE_VAR_Service
    {
        STANDARD_RETURN BookAppointment(BOOKED_APPOINTMENT bookedAppointment);

        APPOINTMENT_REQUEST_RETURN GetAppointmentRequest(APPT_REQ_INPROCESS requestInfo);

        /// <summary>
        /// Counts are per facility code; the count is returned inside a wrapper object.
        /// </summary>
        APPOINTMENT_REQUEST_COUNT_RETURN GetAppointmentRequestCount(string facility_code);

        APPOINTMENT_REQUEST_LIST_RETURN GetAppointmentRequestList(string facility_code);

        DETAIL_CODE_LIST_RETURN GetDetailCodeList();

        STANDARD_RETURN NotBookedAppointment(NOT_BOOKED_APPOINTMENT notBookedAppointment);

        STANDARD_RETURN UnlockAppointmentRequest(string appointment_request_id);

        /// <summary>
        /// Returns the server's time as a string, which can serve as a cheap call to check that the
        /// service is reachable.
        /// </summary>
        string GetWebServiceTime();
    }
}
