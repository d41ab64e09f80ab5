/*
 * Groups a patient name with that patient's list of VistaMedication entries.
 */
using System.Collections.Generic;

namespace BELBERIA.Domain.Entities.Medication
{
    public class PatientMedicationSummary
    {
        public string PatientName { get; set; }

        public List<VistaMedication> MedicationList { get; set; }
    }
}
