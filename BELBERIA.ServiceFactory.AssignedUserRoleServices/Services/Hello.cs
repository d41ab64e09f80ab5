/*
 * Answers every request with the fixed text "Got here!" after converting the request object and
 * casting the gateway. Its constructor sets an empty role list.
 */
using System;
using System.Collections.Generic;
using BELBERIA.Domain.BaseClasses;
using BELBERIA.Domain.Entities.AssignedUserRole;
using BELBERIA.Domain.Entities.AssignedUserRole.Requests;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Interfaces;
using IAssignedUserRoleGateway = BELBERIA.Domain.Interfaces.GatewayInterfaces.IAssignedUserRoleGateway;

namespace BELBERIA.ServiceFactory.AssignedUserRoleServices.Services
{
    public class Hello : BaseService
    {
        private readonly object _gateway;

        /// <summary>
        /// Taking object lets the factory's Activator call bind whatever gateway the factory holds,
        /// so type problems surface only in execute.
        /// </summary>
        public Hello(object gateway)
        {
            this._gateway = gateway;
            _requestDataType = typeof(GetAllAssignedUserRolesRequestData);
            this.AuthorizedRoles = new List<string>(); // no auth needed
        }

        protected override IServiceResponse execute(IServiceRequest request)
        {
            // Convert.ChangeType returns the object unchanged when it already has this type;
            // otherwise the object must implement IConvertible, or InvalidCastException is thrown.
            var requestData = Convert.ChangeType(request.RequestObject, _requestDataType);
            var gatewayInterface = (IAssignedUserRoleGateway)_gateway;
            return new ServiceSuccessResponse(GetType().Name, (object)"Got here!");
        }
    }
}
