/*
 * Response carrying a list of appointment requests; the list stays null until it is set.
 */
using System.Collections.Generic;

namespace BELBERIA.Domain.Entities.AppointmentRequest.Responses
{
    public class GetAppointmentRequestsResponse
    {
        public List<VistaAppointmentRequest> AppointmentRequests { get; set; }
    }
}
