/*
 * Identifies a consult by its required IEN string for an appointment lookup.
 */
using System.ComponentModel.DataAnnotations;

namespace BELBERIA.Domain.Entities.Consult.Requests
{
    public class GetConsultAppointmentRequestData
    {
        [Required]
        public string IEN { get; set; }

        public GetConsultAppointmentRequestData(string ien)
        {
            IEN = ien;
        }
    }
}
