/*
 * Holds one prerequisite as a plain text value, with no checks.
 */
namespace BELBERIA.Domain.Entities.Prerequisite
{
    public class Prerequisite
    {
        public string PrerequisiteString { get; set; }
    }
}
