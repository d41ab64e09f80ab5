/*
 * Input for a block-and-move call; none of its three strings carries a validation attribute.
 */
namespace BELBERIA.Domain.Entities.Appointment.Requests
{
    public class BlockAndMoveRequestData
    {
        public string AppointmentId { get; set; }
        public string NewAppointmentDate { get; set; }
        public string ClinicId { get; set; }
    }
}
