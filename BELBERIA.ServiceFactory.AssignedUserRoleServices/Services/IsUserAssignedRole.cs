/*
 * Service that reports whether the requested user holds any of the listed role names. It asks the
 * gateway once per name and returns the combined flag in a success response.
 */
using BELBERIA.Domain.BaseClasses;
using BELBERIA.Domain.Entities.AssignedUserRole;
using BELBERIA.Domain.Entities.AssignedUserRole.Requests;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Interfaces;
using IAssignedUserRoleGateway = BELBERIA.Domain.Interfaces.GatewayInterfaces.IAssignedUserRoleGateway;

namespace BELBERIA.ServiceFactory.AssignedUserRoleServices.Services
{
    public class IsUserAssignedRole : BaseService
    {
        private readonly IAssignedUserRoleGateway _gateway;

        public IsUserAssignedRole(IAssignedUserRoleGateway gateway)
        {
            this._gateway = gateway;
            _requestDataType = typeof(IsUserAssingedRoleRequestData);
        }

        protected override IServiceResponse execute(IServiceRequest request)
        {
            var requestData = (IsUserAssingedRoleRequestData)request.RequestObject;
            bool isAssigned = false;
            // The loop does not stop at the first match, so every name is checked. An empty list
            // leaves false; with roles Admin and User where only User matches, the result is true.
            foreach (string roleName in requestData.RoleNames)
                if(_gateway.IsUserAssignedRole(requestData.Username, roleName)) isAssigned = true;
            return new ServiceSuccessResponse(GetType().Name, isAssigned);
        }
    }
}
