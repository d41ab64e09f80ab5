namespace ClinSchd.Modules.PatientAppt.Group.BenefitEligibility
{
    /// <summary>
    /// One of the patient's benefit/eligibility codes, as the appointment is booked under it.
    /// </summary>
    public class Eligibility
    {
        public string EligibilityIen { get; set; }
        public string NationalEligibilityName { get; set; }
        public string Name { get; set; }
    }
}
