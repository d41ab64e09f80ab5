/*
 * Names a patient and a date range for a medication query. Nullable DateTime lets Required catch a
 * missing start or end.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace BELBERIA.Domain.Entities.Medication.Requests
{
    public class GetPatientMedicationRequestData
    {
        [Required]
        public string PatientDFN { get; set; }
        [Required]
        public DateTime? BeginDateTime { get; set; }
        [Required]
        public DateTime? EndDateTime { get; set; }
    }
}
