/*
 * Holds a service specialty's IEN and name as plain strings.
 */
namespace ClinSchd.Infrastructure.Models
{
    public class ServiceSpecialty
    {
        public string Ien { get; set; }
        public string Name { get; set; }
    }
}
