/*
 * Patient IEN for fetching recalls; validation refuses a null, empty or whitespace value.
 */
using System.ComponentModel.DataAnnotations;

namespace BELBERIA.Domain.Entities.PtCSchAppointment.Requests
{
    public class GetPtCSchAppointmentsRequest
    {
        [Required]
        public string IEN { get; set; }

        public GetPtCSchAppointmentsRequest(string ien)
        {
            IEN = ien;
        }
    }
}
