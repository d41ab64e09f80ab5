/*
 * Service that asks the gateway for the role names assigned to the username in the request. It
 * returns them as a string array in a success response.
 */
using BELBERIA.Domain.BaseClasses;
using BELBERIA.Domain.Entities.AssignedUserRole;
using BELBERIA.Domain.Entities.AssignedUserRole.Requests;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Interfaces;
using IAssignedUserRoleGateway = BELBERIA.Domain.Interfaces.GatewayInterfaces.IAssignedUserRoleGateway;

namespace BELBERIA.ServiceFactory.AssignedUserRoleServices.Services
{
    public class GetUserAssignedRoles : BaseService
    {
        private readonly IAssignedUserRoleGateway _gateway;

        public GetUserAssignedRoles(IAssignedUserRoleGateway gateway)
        {
            this._gateway = gateway;
            // AuthorizedRoles is left unset, so access follows the BaseService default rather than
            // the Admin list used by the create, delete and find services.
            _requestDataType = typeof(GetUserAssignedRolesRequestData);
        }

        protected override IServiceResponse execute(IServiceRequest request)
        {
            var requestData = (GetUserAssignedRolesRequestData)request.RequestObject;
            string[] rolenames = _gateway.GetAssignedUserRolesForUser(requestData.Username);
            return new ServiceSuccessResponse(GetType().Name, rolenames);
        }
    }
}
