/*
 * Plain holder pairing a string ID with a display name.
 */
namespace BELBERIA.Domain.Entities.Application
{
    public class Institution
    {
        public string ID { get; set; }

        public string Name { get; set; }
    }
}
