/*
 * Identifies an appointment request by type and IEN for a contact-attempts lookup. Its only
 * constructor takes both values, and Required fails validation if either is null or empty.
 */
using System.ComponentModel.DataAnnotations;

namespace BELBERIA.Domain.Entities.Appointment.Requests
{
    public class GetPatientContactAttemptsRequest
    {
        [Required]
        public string ApptRequestType { get; set; }
        [Required]
        public string ApptRequestIen { get; set; }

        public GetPatientContactAttemptsRequest(string apptRequestType, string apptRequestIen)
        {
            ApptRequestType = apptRequestType;
            ApptRequestIen = apptRequestIen;
        }
    }
}
