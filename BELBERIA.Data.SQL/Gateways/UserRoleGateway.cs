/*
 * Serves role definitions from a fixed two-role set, Admin with Id 1 and UserAdmin with Id 2,
 * built anew on each call. The create, find-by-name and edit methods echo their arguments.
 */
using System.Collections.Generic;

using BELBERIA.Domain.Entities.UserRole;
using BELBERIA.Domain.Interfaces.GatewayInterfaces;

namespace BELBERIA.Data.SQL.Gateways
{
    public class UserRoleGateway : IUserRoleGateway
    {
        private ApplicationDbContext db = new ApplicationDbContext();

        public UserRole CreateUserRole(string userRoleName)
        {
            // Id is always 1, whatever the name, so two created roles share an Id.
            return new UserRole { Id = 1, Name = userRoleName };
        }

        public UserRole FindUserRoleByName(string name)
        {
            // Never returns null: any name, known or not, yields a role with Id 1.
            return new UserRole { Id = 1, Name = name };
        }

        public UserRole FindUserRoleById(int id)
        {
            // Only ids 1 and 2 resolve; for example, id 3 returns null.
            if (id == 1)
                return new UserRole { Id = 1, Name = "Admin" };
            else if (id == 2)
                return new UserRole { Id = 2, Name = "UserAdmin" };
            else
                return null;
        }

        public IEnumerable<UserRole> GetAllUserRoles()
        {
            // Holds the same two roles that FindUserRoleById recognises.
            return new List<UserRole>
            {
                new UserRole { Id = 1, Name = "Admin" },
                new UserRole { Id = 2, Name = "UserAdmin" }
            };
        }

        /// <summary>
        /// Has no effect, so the role is still listed afterwards.
        /// </summary>
        public void InactivateUserRole(int userRoleId)
        {
        }

        public UserRole EditUserRole(int roleId, string roleName)
        {
            // No existing role is looked up, so an unknown id comes back unchanged.
            return new UserRole { Id = roleId, Name = roleName };
        }
    }
}
