namespace ClinSchd.Infrastructure.Models
{
    public class Divisions
    {
        public string NAME { get; set; }
        public string IEN { get; set; }
        public bool IsDefault { get; set; }

        /// <summary>
        /// A division starts as non-default until a caller sets IsDefault.
        /// </summary>
        public Divisions()
        {
            IsDefault = false;
        }

    }
}
