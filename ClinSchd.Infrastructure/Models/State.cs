/*
 * Holds a state's IEN, name, abbreviation and code as strings; the parameterless constructor sets
 * all four to empty strings rather than null.
 */
namespace ClinSchd.Infrastructure.Models
{
    public class State
    {
        public string Ien { get; set; }
        public string Name { get; set; }
        public string Abbreviation { get; set; }
        public string StateCode { get; set; }

        public State()
        {
            Ien = "";
            Name = "";
            Abbreviation = "";
            StateCode = "";
        }

        /// <summary>
        /// Values are stored as passed, including null.
        /// </summary>
        public State(string ien, string name, string abbreviation, string stateCode)
        {
            Ien = ien;
            Name = name;
            Abbreviation = abbreviation;
            StateCode = stateCode;
        }

    }
}
