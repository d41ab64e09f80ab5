/*
 * Asks the gateway whether a service specialty counts as mental health. The constructor records
 * the expected payload type. execute casts the payload and gateway, passes SpecialtyIen, and
 * returns the gateway's answer unchanged inside a success response.
 */
using System.Collections.Generic;
using BELBERIA.Domain.BaseClasses;
using BELBERIA.Domain.Entities.ClinicAppointment.Requests;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Interfaces;
using BELBERIA.Domain.Interfaces.GatewayInterfaces;

namespace BELBERIA.ServiceFactory.VistaAppointmentServices.Services
{
    public class IsServiceSpecialtyMentalHealth : BaseService
    {
        private readonly object _gateway;

        public IsServiceSpecialtyMentalHealth(object gateway)
        {
            _gateway = gateway;
            _requestDataType = typeof(IsServiceSpecialtyMentalHealthRequestData);
            AuthorizedRoles = new List<string>();
        }

        protected override IServiceResponse execute(IServiceRequest request)
        {
            var data = (IsServiceSpecialtyMentalHealthRequestData)request.RequestObject;
            var gateway = (IVistaAppointmentGateway)_gateway;
            // The response value is exactly what the gateway returns for SpecialtyIen; this class
            // does no interpretation of it.
            return new ServiceSuccessResponse(GetType().Name, gateway.IsServiceSpecialtyMentalHealth(data.SpecialtyIen));
        }
    }
}
