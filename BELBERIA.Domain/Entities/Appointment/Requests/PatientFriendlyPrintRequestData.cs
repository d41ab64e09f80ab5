/*
 * Holds a single required patient IEN for a patient-friendly print request; null or empty fails
 * validation.
 */
using System.ComponentModel.DataAnnotations;

namespace BELBERIA.Domain.Entities.Appointment.Requests
{
    public class PatientFriendlyPrintRequestData
    {
        [Required]
        public string PatientIen { get; set; }
    }
}
