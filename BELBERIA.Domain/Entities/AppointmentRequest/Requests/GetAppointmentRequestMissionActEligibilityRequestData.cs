/*
 * Request data with five string properties, all [Required]. Validator.TryValidateObject, with all
 * properties checked, adds one message for each property that is null, empty or whitespace.
 */
using System.ComponentModel.DataAnnotations;

namespace BELBERIA.Domain.Entities.AppointmentRequest.Requests
{
    public class GetAppointmentRequestMissionActEligibilityRequestData
    {
        [Required]
        public string AppointmentRequestIen { get; set; }

        [Required]
        public string Pid { get; set; }

        [Required]
        public string AppointmentType { get; set; }

        [Required]
        public string AppointmentDate { get; set; }

        [Required]
        public string ClinicIen { get; set; }
    }
}
