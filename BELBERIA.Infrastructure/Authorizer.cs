/*
 * Decides whether a user may run a service by asking the "IsUserAssignedRole" service whether the
 * user holds any of the given roles. An empty role list grants access with no lookup. The check
 * uses an injected IService when one is given; otherwise a new ServiceRequestHandler routes it,
 * and that handler authorizes through a parameterless Authorizer, so the role-check service's own
 * role list is checked too.
 */
using BELBERIA.Domain.Entities.AssignedUserRole.Requests;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace BELBERIA.Infrastructure
{
    public class Authorizer
    {
        private readonly IService _isUserAssignedRoleService;
        public Authorizer(IService isUserAssignedRoleService = null)
        {
            _isUserAssignedRoleService = isUserAssignedRoleService;
        }

        public bool IsUserAuthorized(string requestingUsername, List<string> authorizedRoles)
        {
            const bool authorized = true;

            // A null list throws from Any(). A non-empty list always needs the lookup.
            if (authorizedRoles.Any()) return userHasAuthorizedRole(requestingUsername, authorizedRoles);

            return authorized;
        }

        private bool userHasAuthorizedRole(string requestingUsername, List<string> authorizedRoles)
        {
            const bool notAuthorized = false;

            var requestData = new IsUserAssingedRoleRequestData(requestingUsername, authorizedRoles);
            var isUserAssignedRoleRequest = new ServiceRequest("IsUserAssignedRole", requestData);

            IServiceResponse isUserAssignedRoleResponse = null;
            if (_isUserAssignedRoleService != null)
                isUserAssignedRoleResponse = _isUserAssignedRoleService.Execute(isUserAssignedRoleRequest);
            else
            {
                var handler = new ServiceRequestHandler();
                isUserAssignedRoleResponse = handler.ProcessRequest(isUserAssignedRoleRequest);
            }

            // Any status other than OK denies. An OK response must carry a boxed bool, or the cast
            // throws.
            if (isUserAssignedRoleResponse.Status == ServiceRequestStatus.OK) return (bool) isUserAssignedRoleResponse.ResponseObject;

            return notAuthorized;
        }
    }
}
