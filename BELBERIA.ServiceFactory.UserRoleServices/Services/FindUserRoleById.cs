/*
 * Looks up a single user role by its id. The constructor records the expected request data type
 * and Admin as the only authorized role. execute forwards the id to the gateway and wraps whatever
 * the gateway returns in a success response named after this class.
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
    public class FindUserRoleById : BaseService
    {
        private readonly IUserRoleGateway _gateway;

        public FindUserRoleById(IUserRoleGateway gateway)
        {
            _gateway = gateway;
            _requestDataType = typeof(FindUserRoleByIdRequestData);
            AuthorizedRoles = new System.Collections.Generic.List<string> { "Admin" };
        }

        protected override IServiceResponse execute(IServiceRequest request)
        {
            // The cast throws if RequestObject is not a FindUserRoleByIdRequestData.
            var data = (FindUserRoleByIdRequestData)request.RequestObject;
            return new ServiceSuccessResponse(GetType().Name, _gateway.FindUserRoleById(data.RoleId));
        }
    }
}
