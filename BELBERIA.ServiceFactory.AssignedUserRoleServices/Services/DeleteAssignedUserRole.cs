/*
 * Admin-only service that removes one username's assignment to one role id through the gateway. It
 * answers with a success response that carries only the class name.
 */
using System.Collections.Generic;
using BELBERIA.Domain.BaseClasses;
using BELBERIA.Domain.Entities.AssignedUserRole;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Interfaces;
using BELBERIA.Domain.Interfaces.GatewayInterfaces;
using IAssignedUserRoleGateway = BELBERIA.Domain.Interfaces.GatewayInterfaces.IAssignedUserRoleGateway;
using BELBERIA.Domain.Entities.AssignedUserRole.Requests;

namespace BELBERIA.ServiceFactory.AssignedUserRoleServices.Services
{
    public class DeleteAssignedUserRole : BaseService
    {
        private readonly IAssignedUserRoleGateway _gateway;

        public DeleteAssignedUserRole(IAssignedUserRoleGateway gateway)
        {
            _gateway = gateway;
            // This must match the cast in execute, or that cast throws InvalidCastException.
            _requestDataType = typeof(DeleteAssignedUserRoleRequestData);
            this.AuthorizedRoles = new List<string>() { "Admin" };
        }

        protected override IServiceResponse execute(IServiceRequest request)
        {
            var requestData = (DeleteAssignedUserRoleRequestData)request.RequestObject;
            // A null UserRoleId makes .Value throw InvalidOperationException before the gateway is
            // called.
            _gateway.DeleteAssignedUserRole(requestData.Username, requestData.UserRoleId.Value);

            return new ServiceSuccessResponse(GetType().Name);
        }
    }
}
