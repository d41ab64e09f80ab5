/*
 * Turns a walk-in request into one gateway call. The constructor keeps the gateway that the
 * factory passes in and names the expected payload type. execute then casts both back and wraps
 * the gateway's result in a success response.
 */
using System.Collections.Generic;
using BELBERIA.Domain.BaseClasses;
using BELBERIA.Domain.Entities.Appointment.Requests;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Interfaces;
using BELBERIA.Domain.Interfaces.GatewayInterfaces;

namespace BELBERIA.ServiceFactory.VistaAppointmentServices.Services
{
    public class CreateWalkIn : BaseService
    {
        private readonly object _gateway;

        public CreateWalkIn(object gateway)
        {
            _gateway = gateway;
            // execute casts RequestObject to this same type, so a payload of any other type makes
            // that cast throw.
            _requestDataType = typeof(CreateWalkInRequestData);
            AuthorizedRoles = new List<string>();
        }

        protected override IServiceResponse execute(IServiceRequest request)
        {
            var data = (CreateWalkInRequestData)request.RequestObject;
            var gateway = (IVistaAppointmentGateway)_gateway;
            var responseObject = gateway.CreateWalkIn(data);
            // GetType().Name yields "CreateWalkIn", the same name the factory used to find this
            // class.
            return new ServiceSuccessResponse(GetType().Name, responseObject);
        }
    }
}
