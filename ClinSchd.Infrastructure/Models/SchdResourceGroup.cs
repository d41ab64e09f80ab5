/*
 * Names a group of resources and holds only that name.
 */
namespace ClinSchd.Infrastructure.Models
{
    public class SchdResourceGroup
    {
        public string Name { get; set; }
    }
}
