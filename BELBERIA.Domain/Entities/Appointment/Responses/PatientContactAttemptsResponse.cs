/*
 * Wraps the single PatientContact value of a contact-attempts reply.
 */
using ClinSchd.Infrastructure.Models;

namespace BELBERIA.Domain.Entities.Appointment.Responses
{
    public class PatientContactAttemptsResponse
    {
        public PatientContact PatientContact { get; set; }
    }
}
