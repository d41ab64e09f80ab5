/*
 * Sends VistaDeletePrivilegedUsersRequestData to the gateway's plural DeletePrivilegedUsers method
 * and wraps its result in a success response; it differs from DeletePrivilegedUser in the request
 * type and the gateway method called.
 */
using System.Collections.Generic;
using BELBERIA.Domain.BaseClasses;
using BELBERIA.Domain.Entities.PrivilegedUser.Requests;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Interfaces;
using BELBERIA.Domain.Interfaces.GatewayInterfaces;

namespace BELBERIA.ServiceFactory.VistaPrivilegedUsersServices.Services
{
    public class DeletePrivilegedUsers : BaseService
    {
        private readonly object _gateway;

        public DeletePrivilegedUsers(object gateway)
        {
            _gateway = gateway;
            // execute casts RequestObject to this type, so keep the two identical.
            _requestDataType = typeof(VistaDeletePrivilegedUsersRequestData);
            this.AuthorizedRoles = new List<string>() {};
        }

        protected override IServiceResponse execute(IServiceRequest request)
        {
            var reqData = (VistaDeletePrivilegedUsersRequestData) request.RequestObject;
            // Cast on each call; a gateway without this interface throws InvalidCastException
            // here.
            var gateway = (IVistaPrivilegedUsersGateway) _gateway;
            return new ServiceSuccessResponse(this.GetType().Name, gateway.DeletePrivilegedUsers(reqData));
        }
    }
}
