/*
 * Country record whose parameterless constructor fills in default values.
 */
namespace ClinSchd.Infrastructure.Models
{
    public class Country
    {
        private string _countryName;
        public string Ien { get; set; }
        public string Name { get { return _countryName; } set { _countryName = value; } }
        public string Abbreviation { get; set; }

        public Country()
        {
            // Every new instance starts with these values until a caller overwrites them.
            Ien = "1";
            Name = "United States";
            Abbreviation = "USA";
        }

        /// <summary>
        /// Converting to string yields Name, so display code shows the country name.
        /// </summary>
        public override string ToString() { return Name; }
    }
}
