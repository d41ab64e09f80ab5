/*
 * Renames an existing user role. The constructor records the expected request data type and lists
 * Admin as its only authorized role. execute passes the role id and the new name to the gateway
 * and returns the gateway's result in a success response named after this class.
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
    public class EditUserRole : BaseService
    {
        private readonly IUserRoleGateway _gateway;

        public EditUserRole(IUserRoleGateway gateway)
        {
            _gateway = gateway;
            _requestDataType = typeof(EditUserRoleRequestData);
            AuthorizedRoles = new System.Collections.Generic.List<string> { "Admin" };
        }

        protected override IServiceResponse execute(IServiceRequest request)
        {
            // The cast throws when the request carries a different data type.
            var data = (EditUserRoleRequestData)request.RequestObject;
            return new ServiceSuccessResponse(GetType().Name, _gateway.EditUserRole(data.RoleId, data.RoleName));
        }
    }
}
