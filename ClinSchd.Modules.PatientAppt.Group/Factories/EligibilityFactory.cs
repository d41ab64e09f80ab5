using System.Collections.Generic;
using System.Data;
using System.Linq;
using ClinSchd.Modules.PatientAppt.Group.BenefitEligibility;

namespace ClinSchd.Modules.PatientAppt.Group.Factories
{
    public static class EligibilityFactory
    {
        /// <summary>
        /// One eligibility per row of the patient's eligibility table (IEN, NAME, NATIONAL_NAME),
        /// in the server's order.
        /// </summary>
        public static List<Eligibility> CreateEligiblityList(DataTable eligibilities)
        {
            return eligibilities.Rows.Cast<DataRow>().Select(row => new Eligibility
            {
                EligibilityIen = row["IEN"].ToString(),
                Name = row["NAME"].ToString(),
                NationalEligibilityName = row["NATIONAL_NAME"].ToString()
            }).ToList();
        }
    }
}
