/*
 * Holds one patient search row, with demographics as strings, a LastSub value and an int
 * AutomationIndex. The response wraps these rows with a flag telling whether all records were
 * shown.
 */
using System.Collections.Generic;

namespace BELBERIA.Domain.Entities.Patient
{
    public class VistaPatientSelection
    {
        public string Name { get; set; }
        public string DateOfBirth { get; set; }
        public string SocialSecurityNumber { get; set; }
        public string EligibilityName { get; set; }
        public string Gender { get; set; }
        public string Ien { get; set; }
        public string LastSub { get; set; }
        public int AutomationIndex { get; set; }
    }

    public class VistaPatientSelectionResponse
    {
        public List<VistaPatientSelection> VistaPatientSelections { get; set; }
        public bool AllRecordsDisplayed { get; set; }
    }
}
