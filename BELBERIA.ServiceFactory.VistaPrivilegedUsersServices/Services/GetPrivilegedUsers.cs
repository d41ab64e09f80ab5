/*
 * Passes its request data unchanged to the gateway's GetPrivilegedUsers and returns the result
 * inside a success response named "GetPrivilegedUsers".
 */
using System.Collections.Generic;
using BELBERIA.Domain.BaseClasses;
using BELBERIA.Domain.Entities.PrivilegedUser.Requests;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Interfaces;
using BELBERIA.Domain.Interfaces.GatewayInterfaces;


namespace BELBERIA.ServiceFactory.VistaPrivilegedUsersServices.Services
{
    public class GetPrivilegedUsers : BaseService
    {
        private readonly object _gateway;

        public GetPrivilegedUsers(object gateway)
        {
            _gateway = gateway;
            // Same type execute casts RequestObject to; the two must match.
            _requestDataType = typeof(VistaGetPrivilegedUsersRequestData);
            this.AuthorizedRoles = new List<string>() {};
        }

        protected override IServiceResponse execute(IServiceRequest request)
        {
            var reqData = (VistaGetPrivilegedUsersRequestData) request.RequestObject;
            var gateway = (IVistaPrivilegedUsersGateway) _gateway;
            // The gateway's result is passed through without checks, so even a null result yields
            // a success response.
            return new ServiceSuccessResponse(this.GetType().Name, gateway.GetPrivilegedUsers(reqData));
        }
    }
}
