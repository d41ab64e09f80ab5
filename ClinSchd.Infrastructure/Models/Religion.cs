/*
 * Holds a religion's IEN, name and code as plain strings.
 */
namespace ClinSchd.Infrastructure.Models
{
    public class Religion
    {
        public string Ien { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
    }
}
