/*
 * Minimal pair of a patient name and its IEN, both strings.
 */
namespace BELBERIA.Domain.Entities.Patient
{
    public class VistaPatientKeys
    {
        public string Name { get; set; }
        public string Ien { get; set; }
    }
}
