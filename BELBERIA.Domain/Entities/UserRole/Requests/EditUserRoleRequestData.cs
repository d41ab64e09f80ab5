/*
 * Renames the role with the given id. Only RoleName is checked by validation, since an int id is
 * never null.
 */
using System.ComponentModel.DataAnnotations;

namespace BELBERIA.Domain.Entities.UserRole.Requests
{
    public class EditUserRoleRequestData
    {
        public int RoleId { get; set; }

        [Required]
        public string RoleName { get; set; }

        public EditUserRoleRequestData(int roleId, string roleName)
        {
            RoleId = roleId;
            RoleName = roleName;
        }
    }
}
