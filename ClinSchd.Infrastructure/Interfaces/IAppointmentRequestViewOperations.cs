/*
 * A contract for a view that removes an appointment request and can take a cause.
 */
using System.Security.Permissions;

namespace ClinSchd.Infrastructure.Interfaces
{
    /// <summary>
    /// Interface for IAppointmentRequestViewOperations
    /// </summary>
    public interface IAppointmentRequestViewOperations
    {
        /// <summary>
        /// Callers may leave out selectedCause, and the compiler then passes an empty string.
        /// </summary>
        void RemoveAppointmentRequest(ClinSchd.Infrastructure.Models.AppointmentRequest appointmentRequest, string selectedCause = "");
    }
}
