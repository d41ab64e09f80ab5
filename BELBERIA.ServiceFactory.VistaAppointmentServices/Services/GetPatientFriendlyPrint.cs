/*
 * Gathers a patient's appointments for a patient-friendly printout. execute reads PatientIen from
 * the payload and calls the gateway's GetAppointmentsForPatientFriendlyPrint. The result goes back
 * unchanged inside a success response carrying this class's name.
 */
using System.Collections.Generic;
using BELBERIA.Domain.BaseClasses;
using BELBERIA.Domain.Entities.Appointment.Requests;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Interfaces;
using BELBERIA.Domain.Interfaces.GatewayInterfaces;

namespace BELBERIA.ServiceFactory.VistaAppointmentServices.Services
{
    public class GetPatientFriendlyPrint : BaseService
    {
        private readonly object _gateway;

        public GetPatientFriendlyPrint(object gateway)
        {
            _gateway = gateway;
            _requestDataType = typeof(PatientFriendlyPrintRequestData);
            AuthorizedRoles = new List<string>();
        }

        protected override IServiceResponse execute(IServiceRequest request)
        {
            var data = (PatientFriendlyPrintRequestData)request.RequestObject;
            var gateway = (IVistaAppointmentGateway)_gateway;
            // The gateway method name differs from this service name. Callers ask the factory for
            // "GetPatientFriendlyPrint", not for the gateway method's name.
            return new ServiceSuccessResponse(GetType().Name, gateway.GetAppointmentsForPatientFriendlyPrint(data.PatientIen));
        }
    }
}
