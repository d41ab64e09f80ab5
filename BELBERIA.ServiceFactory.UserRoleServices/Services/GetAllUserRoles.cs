/*
 * Returns every user role. The constructor records the expected request data type and Admin as the
 * only authorized role. execute calls the gateway with no arguments and wraps its result in a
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
    public class GetAllUserRoles : BaseService
    {
        private readonly IUserRoleGateway _gateway;

        public GetAllUserRoles(IUserRoleGateway gateway)
        {
            _gateway = gateway;
            _requestDataType = typeof(GetAllUserRolesRequestData);
            AuthorizedRoles = new System.Collections.Generic.List<string> { "Admin" };
        }

        protected override IServiceResponse execute(IServiceRequest request)
        {
            // The request's contents are never read here, so any data the request carries has no
            // effect on the result.
            return new ServiceSuccessResponse(GetType().Name, _gateway.GetAllUserRoles());
        }
    }
}
