/*
 * Returns medication entries together with a flag telling whether every record was included.
 */
using System.Collections.Generic;
using BELBERIA.Domain.Entities.Medication;

namespace BELBERIA.Domain.Entities.Medication.Response
{
    public class PatientMedicationResponse
    {
        public List<VistaMedication> VistaPatientMedicationList { get; set; }
        public bool AllRecordsDisplayed { get; set; }
    }
}
