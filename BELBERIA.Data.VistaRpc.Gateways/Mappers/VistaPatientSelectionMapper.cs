using System.Collections.Generic;
using System.Data;
using System.Linq;
using BELBERIA.Domain.Entities.Patient;

namespace BELBERIA.Data.VistaRpc.Mappers
{
    public static class VistaPatientSelectionMapper
    {
        /// <summary>
        /// One patient per row of the "SDEC GET PATIENT DEMOG" table (columns NAME, DOB, SSN,
        /// ELIGIBILITY, GENDER, DFN, LASTSUB), numbered in reply order. The server matched the
        /// search string and sends the table form (json false); a LASTSUB on the last row is where
        /// a further search would go on, so none there means every match is shown.
        /// </summary>
        public static VistaPatientSelectionResponse MapVistaPatientSelectionRpc(DataTable table, bool json, string searchString)
        {
            var patients = new List<VistaPatientSelection>();
            foreach (DataRow row in table.Rows)
            {
                patients.Add(new VistaPatientSelection
                {
                    Name = row["NAME"].ToString(),
                    DateOfBirth = row["DOB"].ToString(),
                    SocialSecurityNumber = row["SSN"].ToString(),
                    EligibilityName = row["ELIGIBILITY"].ToString(),
                    Gender = row["GENDER"].ToString(),
                    Ien = row["DFN"].ToString(),
                    LastSub = row["LASTSUB"].ToString(),
                    AutomationIndex = patients.Count
                });
            }

            return new VistaPatientSelectionResponse
            {
                VistaPatientSelections = patients,
                AllRecordsDisplayed = string.IsNullOrEmpty(patients.LastOrDefault()?.LastSub)
            };
        }
    }
}
