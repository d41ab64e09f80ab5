/*
 * Plain code and message pair with no JSON attributes or validation.
 */
namespace BELBERIA.Domain.Entities.ClinicAppointment.Responses
{
    public class VerifyDemographicsResponse
    {
        public string Code { get; set; }
        public string Message { get; set; }
    }
}
