/*
 * Holds one [Required] string, which is set through the constructor.
 */
using System.ComponentModel.DataAnnotations;

namespace BELBERIA.Domain.Entities.AppointmentRequest.Requests
{
    public class GetAppointmentRequestByApptIenRequestData
    {
        [Required]
        public string AppointmentRequestIen { get; set; }

        /// <summary>
        /// There is no parameterless constructor, so callers must pass the value. A null argument
        /// still builds the object and only fails later, at validation.
        /// </summary>
        public GetAppointmentRequestByApptIenRequestData(string apptIen)
        {
            AppointmentRequestIen = apptIen;
        }
    }
}
