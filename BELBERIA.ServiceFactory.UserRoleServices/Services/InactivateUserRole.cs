/*
 * Marks a user role as inactive. The constructor records the expected request data type and Admin
 * as the only authorized role. execute passes the role id to the gateway and then returns a
 * success response named after this class.
 */
#region

using BELBERIA.Domain.BaseClasses;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Entities.UserRole.Requests;
using BELBERIA.Domain.Interfaces;
using BELBERIA.Domain.Interfaces.GatewayInterfaces;

#endregion

namespace BELBERIA.ServiceFactory.UserRoleServices.Services
{
    public class InactivateUserRole : BaseService
    {
        private readonly IUserRoleGateway _gateway;

        public InactivateUserRole(IUserRoleGateway gateway)
        {
            _gateway = gateway;
            _requestDataType = typeof(InactivateUserRoleRequestData);
            AuthorizedRoles = new System.Collections.Generic.List<string> { "Admin" };
        }

        protected override IServiceResponse execute(IServiceRequest request)
        {
            var data = (InactivateUserRoleRequestData)request.RequestObject;
            // The gateway's return value, if there is one, is not used.
            _gateway.InactivateUserRole(data.RoleId);
            // The response carries only the service name and no payload, unlike the other role
            // services.
            return new ServiceSuccessResponse(GetType().Name);
        }
    }
}
