/*
 * Requests the roles assigned to one user, whose name must be 3 to 50 characters long.
 */
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;

namespace BELBERIA.Domain.Entities.AssignedUserRole.Requests
{
    public class GetUserAssignedRolesRequestData
    {
        [Required]
        [MinLength(3)]
        [MaxLength(50)]
        public string Username { get; set; }

        public GetUserAssignedRolesRequestData(string username)
        {
            Username = username;
        }
    }
}
