namespace ClinSchd.Infrastructure.Models
{
    /// <summary>
    /// A patient's disability record; PrimaryName is the primary eligibility code's name.
    /// </summary>
    public class PatientDisabilities
    {
        public string PrimaryName { get; set; }
    }
}
