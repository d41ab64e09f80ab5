/*
 * Declares how assigned roles are checked, listed, created, found and deleted for a username. The
 * membership check takes a role name, while create, find and delete take a numeric id.
 */
using System.Collections.Generic;
using BELBERIA.Domain.Entities.AssignedUserRole;

namespace BELBERIA.Domain.Interfaces.GatewayInterfaces
{
    public interface IAssignedUserRoleGateway
    {
        bool IsUserAssignedRole(string username, string roleName);
        string[] GetAssignedUserRolesForUser(string username);
        AssignedUserRole CreateAssignedUserRole(string username, int roleId);
        AssignedUserRole FindAssignedUserRole(string username, int userRoleId);
        IEnumerable<AssignedUserRole> GetAllAssignedUserRoles();
        void DeleteAssignedUserRole(string username, int userRoleId);
    }
}
