/*
 * Name of the role to look up; validation refuses a null, empty or whitespace name.
 */
using System.ComponentModel.DataAnnotations;

namespace BELBERIA.Domain.Entities.UserRole.Requests
{
    public class FindUserRoleByNameRequestData
    {
        [Required]
        public string UserRoleName { get; set; }

        public FindUserRoleByNameRequestData(string userRoleName)
        {
            UserRoleName = userRoleName;
        }
    }
}
