/*
 * Empty request type, so attribute validation finds nothing to report.
 */
namespace BELBERIA.Domain.Entities.AppointmentRequest.Requests
{
    public class GetVeteranAppointmentRequestsRequestData
    {
    }
}
