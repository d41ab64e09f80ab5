/*
 * Declares user role storage: list all roles, create one by name, find one by name or id, and
 * rename one by id. Roles are inactivated by id, and no delete is offered.
 */
using System.Collections.Generic;
using BELBERIA.Domain.Entities.UserRole;

namespace BELBERIA.Domain.Interfaces.GatewayInterfaces
{
    public interface IUserRoleGateway
    {
        IEnumerable<UserRole> GetAllUserRoles();
        UserRole CreateUserRole(string userRoleName);
        void InactivateUserRole(int userRoleId);
        UserRole FindUserRoleByName(string name);
        UserRole FindUserRoleById(int roleId);
        UserRole EditUserRole(int roleId, string roleName);
    }
}
