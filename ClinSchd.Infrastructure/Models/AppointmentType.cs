/*
 * Holds one appointment type's IEN and display name, nothing more.
 */
namespace ClinSchd.Infrastructure.Models
{
    public class AppointmentType
    {
        public string Ien { get; set; }
        public string Name { get; set; }
    }
}
