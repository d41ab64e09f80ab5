namespace ClinSchd.Infrastructure.Models
{
    public class Race
    {
        public string Ien { get; set; }
        public string Name { get; set; }
        public string Abbreviation { get; set; }
        public bool IsDefault { get; set; }
        public bool IsSelected { get; set; }
        public bool LastIsSelected { get; set; }

        public void Reset()
        {
            IsDefault = false;
            IsSelected = false;
            LastIsSelected = false;
        }
    }
}
