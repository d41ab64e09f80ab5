/*
 * Describes one medication line with string fields, keyed by MedicationId through the Key
 * attribute. VistaMedicationRoot only wraps a list of them and has no JSON attributes, so its
 * property name is the key read.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace BELBERIA.Domain.Entities.Medication
{
    public class VistaMedication
    {
        [Key]
        public string MedicationId { get; set; }
        public string InOrOutpatient { get; set; }
        public string Name { get; set; }
        public string StopDate { get; set; }
        public string Route { get; set; }
        public string ScheduleInfusionRate { get; set; }
        public string RefillsRemaining { get; set; }
    }

    public class VistaMedicationRoot
    {
        public List<VistaMedication> MedicationList { get; set; }
    }
}
