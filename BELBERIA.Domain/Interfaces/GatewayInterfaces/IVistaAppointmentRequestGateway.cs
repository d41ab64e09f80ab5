/*
 * Declares VistA appointment request reads and mission act eligibility checks. The three reads
 * return JsonParseResults of VistaAppointmentRequest, keyed by patient IEN, by appointment IEN, or
 * by no argument at all. Both eligibility calls yield a DetermineMissionActEligibilityResponse,
 * each from its own request data type.
 */
using BELBERIA.Domain.Entities.AppointmentRequest;
using BELBERIA.Domain.Entities.AppointmentRequest.Requests;
using BELBERIA.Domain.Entities.AppointmentRequest.Responses;
using BELBERIA.Domain.Entities.Validation;

namespace BELBERIA.Domain.Interfaces.GatewayInterfaces
{
    public interface IVistaAppointmentRequestGateway
    {
        JsonParseResults<VistaAppointmentRequest> GetAppointmentRequests(string patientIEN);
        JsonParseResults<VistaAppointmentRequest> GetAppointmentRequestByApptIen(string apptIen);
        JsonParseResults<VistaAppointmentRequest> GetVeteranAppointmentRequests();
        DetermineMissionActEligibilityResponse GetAppointmentRequestMissionActEligibility(GetAppointmentRequestMissionActEligibilityRequestData requestData);
        DetermineMissionActEligibilityResponse DetermineMissionActEligibility(DetermineMissionActEligibilityRequestData requestData);
    }
}
