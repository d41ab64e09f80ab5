/*
 * Service that fetches every assigned user role from the gateway and returns the collection as the
 * payload of a success response named after the class.
 */
using BELBERIA.Domain.BaseClasses;
using BELBERIA.Domain.Entities.AssignedUserRole;
using BELBERIA.Domain.Entities.AssignedUserRole.Requests;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Interfaces;
using IAssignedUserRoleGateway = BELBERIA.Domain.Interfaces.GatewayInterfaces.IAssignedUserRoleGateway;

namespace BELBERIA.ServiceFactory.AssignedUserRoleServices.Services
{
    public class GetAllAssignedUserRoles : BaseService
    {
        private readonly IAssignedUserRoleGateway _gateway;

        public GetAllAssignedUserRoles(IAssignedUserRoleGateway gateway)
        {
            this._gateway = gateway;
            // No AuthorizedRoles are set here, unlike the create, delete and find services, so
            // access rests on whatever default BaseService gives.
            _requestDataType = typeof(GetAllAssignedUserRolesRequestData);
        }

        protected override IServiceResponse execute(IServiceRequest request)
        {
            var requestData = (GetAllAssignedUserRolesRequestData)request.RequestObject;
            var assignedUserRoles = _gateway.GetAllAssignedUserRoles();
            return new ServiceSuccessResponse(GetType().Name, assignedUserRoles);
        }
    }
}
