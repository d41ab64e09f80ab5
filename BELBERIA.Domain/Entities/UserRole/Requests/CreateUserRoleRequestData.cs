/*
 * Name of a role to create; validation refuses a null, empty or whitespace name.
 */
using System.ComponentModel.DataAnnotations;

namespace BELBERIA.Domain.Entities.UserRole.Requests
{
    public class CreateUserRoleRequestData
    {
        [Required]
        public string RoleName { get; set; }

        public CreateUserRoleRequestData(string roleName)
        {
            RoleName = roleName;
        }
    }
}
