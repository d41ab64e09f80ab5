/*
 * Carries one specialty IEN for asking whether that service specialty counts as mental health;
 * null or empty fails validation.
 */
using System.ComponentModel.DataAnnotations;

namespace BELBERIA.Domain.Entities.ClinicAppointment.Requests
{
    public class IsServiceSpecialtyMentalHealthRequestData
    {
        [Required]
        public string SpecialtyIen { get; set; }

        public IsServiceSpecialtyMentalHealthRequestData(string specialtyIen)
        {
            SpecialtyIen = specialtyIen;
        }
    }
}
