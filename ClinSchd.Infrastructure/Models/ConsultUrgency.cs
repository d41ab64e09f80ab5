/*
 * Plain data holder for a consult urgency with its IEN and synonym.
 */
namespace ClinSchd.Infrastructure.Models
{
    public class ConsultUrgency
    {
        public string Name { get; set; }
        public string Ien { get; set; }
        public string Synonym { get; set; }
    }
}
