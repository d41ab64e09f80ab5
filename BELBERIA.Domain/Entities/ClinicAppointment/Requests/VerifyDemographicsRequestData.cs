/*
 * Holds the single required Dfn for a demographics verification call.
 */
using System.ComponentModel.DataAnnotations;

namespace BELBERIA.Domain.Entities.ClinicAppointment.Requests
{
    public class VerifyDemographicsRequestData
    {
        [Required]
        public string Dfn { get; set; }

        public VerifyDemographicsRequestData(string dfn)
        {
            Dfn = dfn;
        }
    }
}
