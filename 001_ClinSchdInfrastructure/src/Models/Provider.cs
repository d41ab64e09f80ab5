namespace ClinSchd.Infrastructure.Models
{
    public class Provider
    {
        public string IEN { get; set; }
        public string Name { get; set; }
        public bool IsDefaultProvider { get; set; }
    }
}
