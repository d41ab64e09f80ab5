/*
 * Implements the assigned-role gateway by building every result in memory from its arguments or
 * fixed values. None of the methods reads or writes the context held in the db field.
 */
using System.Collections.Generic;

using BELBERIA.Domain.Entities.AssignedUserRole;
using BELBERIA.Domain.Entities.UserRole;
using BELBERIA.Domain.Interfaces.GatewayInterfaces;

namespace BELBERIA.Data.SQL.Gateways
{
    public class AssignedUserRoleGateway : IAssignedUserRoleGateway
    {
        private ApplicationDbContext db = new ApplicationDbContext();

        public IEnumerable<AssignedUserRole> GetAllAssignedUserRoles()
        {
            // Always a one-element list: one user holding role 1, with the UserRole navigation
            // filled in so callers can read the role name directly.
            return new List<AssignedUserRole>
            {
                new AssignedUserRole
                {
                    Username = "EXAMPLEDOMAIN\\EXAMPLEUSER",
                    UserRoleId = 1,
                    UserRole = new UserRole { Id = 1, Name = "Admin" }
                }
            };
        }

        public AssignedUserRole CreateAssignedUserRole(string username, int roleId)
        {
            // Echoes its arguments without saving anything, and UserRole stays unset.
            return new AssignedUserRole { Username = username, UserRoleId = roleId };
        }

        public AssignedUserRole FindAssignedUserRole(string username, int userRoleId)
        {
            // Returns an assignment for any pair, so it never returns null even when no such
            // assignment exists.
            return new AssignedUserRole { Username = username, UserRoleId = userRoleId };
        }

        public string[] GetAssignedUserRolesForUser(string username)
        {
            // Every username, including null, gets the same one-element array.
            return new List<string> { "Admin" }.ToArray();
        }

        public bool IsUserAssignedRole(string username, string roleName)
        {
            // True for every username and role name.
            return true;
        }

        /// <summary>
        /// Has no effect.
        /// </summary>
        public void DeleteAssignedUserRole(string username, int userRoleId)
        {
        }
    }
}
