/*
 * Admin-only service that passes the request's username and role id to the gateway's create call.
 * It returns the resulting assignment in a success response labelled with the class name.
 */
using System.Collections.Generic;
using BELBERIA.Domain.BaseClasses;
using BELBERIA.Domain.Entities.AssignedUserRole;
using BELBERIA.Domain.Entities.AssignedUserRole.Requests;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Interfaces;
using IAssignedUserRoleGateway = BELBERIA.Domain.Interfaces.GatewayInterfaces.IAssignedUserRoleGateway;

namespace BELBERIA.ServiceFactory.AssignedUserRoleServices.Services
{
    public class CreateAssignedUserRole : BaseService
    {
        private readonly IAssignedUserRoleGateway _gateway;

        public CreateAssignedUserRole(IAssignedUserRoleGateway gateway)
        {
            this._gateway = gateway;
            // execute casts RequestObject to this type, so both places must name the same class.
            _requestDataType = typeof(CreateAssignedUserRoleRequestData);
            this.AuthorizedRoles = new List<string>() { "Admin" };
        }

        protected override IServiceResponse execute(IServiceRequest request)
        {
            var requestData = (CreateAssignedUserRoleRequestData)request.RequestObject;
            // UserRoleId.Value throws InvalidOperationException when the id is null, so a role id
            // is required.
            AssignedUserRole assignedUserRole = _gateway.CreateAssignedUserRole(requestData.Username, requestData.UserRoleId.Value);
            return new ServiceSuccessResponse(GetType().Name, assignedUserRole);
        }
    }
}
