/*
 * Request data with four [Required] strings, so a null, empty or whitespace value fails attribute
 * validation. The dates are plain strings, so their format is not checked here.
 */
using System.ComponentModel.DataAnnotations;

namespace BELBERIA.Domain.Entities.AppointmentRequest.Requests
{
    public class DetermineMissionActEligibilityRequestData
    {
        [Required]
        public string Pid { get; set; }

        [Required]
        public string AppointmentDate { get; set; }

        [Required]
        public string ClinicIen { get; set; }

        [Required]
        public string EnteredDate { get; set; }
    }
}
