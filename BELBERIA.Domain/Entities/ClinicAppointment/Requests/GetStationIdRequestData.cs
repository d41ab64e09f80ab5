/*
 * Empty request marker for a station id lookup; it holds no fields.
 */
namespace BELBERIA.Domain.Entities.ClinicAppointment.Requests
{
    public class GetStationIdRequestData
    {
        
    }
}
