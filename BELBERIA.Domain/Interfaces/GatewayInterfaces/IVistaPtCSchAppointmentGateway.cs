/*
 * Declares reads of PtCSch appointment info, each taking one string identifier. Each returns
 * JsonParseResults of VistaPtCSchAppointmentInfo, for a single appointment, for removed
 * appointments, or for all appointments.
 */
using BELBERIA.Domain.Entities.PtCSchAppointment;
using BELBERIA.Domain.Entities.Validation;

namespace BELBERIA.Domain.Interfaces.GatewayInterfaces
{
    public interface IVistaPtCSchAppointmentGateway
    {
        JsonParseResults<VistaPtCSchAppointmentInfo> GetSinglePtCSchAppointmentByIEN(string IEN);
        JsonParseResults<VistaPtCSchAppointmentInfo> GetRemovedPtCSchAppointmentByDFN(string IEN);
        JsonParseResults<VistaPtCSchAppointmentInfo> GetAllPtCSchAppointmentsByIEN(string IEN);
    }
}
