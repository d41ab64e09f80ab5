namespace ClinSchd.Infrastructure.Models
{
    public class Provider
    {
        public string IEN { get; set; }
        public string Name { get; set; }
        public bool IsDefaultProvider { get; set; }

        /// <summary>
        /// The name, as a combo box with no value path shows its selected provider.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
