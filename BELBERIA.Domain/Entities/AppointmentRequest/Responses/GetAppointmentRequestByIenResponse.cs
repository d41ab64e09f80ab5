/*
 * Response wrapping one appointment request; [Required] makes Validator reject an instance whose
 * AppointmentRequest is null.
 */
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;

namespace BELBERIA.Domain.Entities.AppointmentRequest.Responses
{
    public class GetAppointmentRequestByIenResponse
    {
        [Required]
        public VistaAppointmentRequest AppointmentRequest { get; set; }
    }
}
