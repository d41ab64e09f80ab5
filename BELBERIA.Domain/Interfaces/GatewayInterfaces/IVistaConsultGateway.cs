/*
 * Declares consult request reads from VistA. Each returns JsonParseResults of VistaConsultRequest,
 * either for all of a patient's requests or for one request by its IEN.
 */
using BELBERIA.Domain.Entities.AppointmentRequest;
using BELBERIA.Domain.Entities.Validation;

namespace BELBERIA.Domain.Interfaces.GatewayInterfaces
{
    public interface IVistaConsultGateway
    {
        JsonParseResults<VistaConsultRequest> GetAllConsultAppointmentRequestsByPatientIen(string patientIen);
        JsonParseResults<VistaConsultRequest> GetSingleConsultAppointmentReqByAppointmentReqIen(string appointmentRequestIen);
    }
}
