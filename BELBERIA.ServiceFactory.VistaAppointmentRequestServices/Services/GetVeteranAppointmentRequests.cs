/*
 * Returns every appointment request the gateway's GetVeteranAppointmentRequests call yields,
 * wrapped in a success response tagged with the class name.
 */
using BELBERIA.Domain.BaseClasses;
using BELBERIA.Domain.Entities.AppointmentRequest.Requests;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Interfaces;
using BELBERIA.Domain.Interfaces.GatewayInterfaces;

namespace BELBERIA.ServiceFactory.VistaAppointmentRequestServices.Services
{
    public class GetVeteranAppointmentRequests : BaseService
    {
        private readonly object _gateway;

        public GetVeteranAppointmentRequests(object gateway)
        {
            _gateway = gateway;
            //Set the type of the request data object
            _requestDataType = typeof(GetVeteranAppointmentRequestsRequestData);

            AuthorizedRoles = new System.Collections.Generic.List<string>();
        }

        protected override IServiceResponse execute(IServiceRequest request)
        {
            // No field of args is read, and the gateway call takes no arguments. The cast still
            // throws if RequestObject is a different type, and nothing here catches that.
            var args = (GetVeteranAppointmentRequestsRequestData)request.RequestObject;
            IVistaAppointmentRequestGateway apptGateway = (IVistaAppointmentRequestGateway)_gateway;
            return new ServiceSuccessResponse(GetType().Name, apptGateway.GetVeteranAppointmentRequests());
        }
    }
}
