/*
 * Looks up a user role by its name. The constructor records the expected request data type and
 * Admin as the only authorized role. execute reads UserRoleName from the request data, passes it
 * to the gateway and wraps the gateway's answer in a success response named after this class.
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
    public class FindUserRoleByName : BaseService
    {
        private readonly IUserRoleGateway _gateway;

        public FindUserRoleByName(IUserRoleGateway gateway)
        {
            _gateway = gateway;
            _requestDataType = typeof(FindUserRoleByNameRequestData);
            AuthorizedRoles = new System.Collections.Generic.List<string> { "Admin" };
        }

        protected override IServiceResponse execute(IServiceRequest request)
        {
            // The name is read from UserRoleName, not RoleName as in the create and edit requests.
            // The cast throws for any other data type.
            var data = (FindUserRoleByNameRequestData)request.RequestObject;
            return new ServiceSuccessResponse(GetType().Name, _gateway.FindUserRoleByName(data.UserRoleName));
        }
    }
}
