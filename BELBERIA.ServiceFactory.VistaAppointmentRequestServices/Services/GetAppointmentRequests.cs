/*
 * Lists appointment requests for one patient by passing the request's PatientIen to the gateway
 * and wrapping the gateway's return value in a success response.
 */
using BELBERIA.Domain.BaseClasses;
using BELBERIA.Domain.Entities.AppointmentRequest.Requests;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Interfaces;
using BELBERIA.Domain.Interfaces.GatewayInterfaces;

namespace BELBERIA.ServiceFactory.VistaAppointmentRequestServices.Services
{
    public class GetAppointmentRequests : BaseService
    {
        private readonly object _gateway;

        public GetAppointmentRequests(object gateway)
        {
            _gateway = gateway;
            //Set the type of the request data object
            _requestDataType = typeof(GetAppointmentRequestRequestData);

            AuthorizedRoles = new System.Collections.Generic.List<string>();
        }

        protected override IServiceResponse execute(IServiceRequest request)
        {
            // Only PatientIen is read from the args. With no try/catch, a failed cast or gateway
            // error propagates out of execute.
            var args = (GetAppointmentRequestRequestData)request.RequestObject;
            IVistaAppointmentRequestGateway apptGateway = (IVistaAppointmentRequestGateway)_gateway;
            return new ServiceSuccessResponse(GetType().Name, apptGateway.GetAppointmentRequests(args.PatientIen));
        }
    }
}
