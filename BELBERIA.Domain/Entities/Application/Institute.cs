/*
 * Wrapper holding a single Institution; it has no logic of its own.
 */
namespace BELBERIA.Domain.Entities.Application
{
    public class Institute
    {
        public Institution Institution { get; set; }
    }
}
