using ClinSchd.Infrastructure.Factories;
using BELBERIA.Domain.Entities.Appointment.Responses;

namespace BELBERIA.Data.VistaRpc.Mappers
{
    /// <summary>
    /// Reads the "SDEC CONTACT DISPLAY SINGLE" reply with the infrastructure's contact factory, so
    /// the reply is parsed in one place; an unreadable reply gives a response without a contact.
    /// </summary>
    public class PatientContactAttemptMapper
    {
        public PatientContactAttemptMapper(string rpcReply)
        {
            ResponseObject = new PatientContactAttemptsResponse
            {
                PatientContact = PatientContactFactory.CreatePatientContact(rpcReply)
            };
        }

        public PatientContactAttemptsResponse ResponseObject { get; private set; }
    }
}
