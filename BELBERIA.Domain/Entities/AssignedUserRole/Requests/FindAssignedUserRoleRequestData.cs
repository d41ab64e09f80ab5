/*
 * Names one user–role link to look up by username and role id. Usernames must be 3 to 50
 * characters, and Range rejects role ids below 1.
 */
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;

namespace BELBERIA.Domain.Entities.AssignedUserRole.Requests
{
    public class FindAssignedUserRoleRequestData
    {
        [Required]
        [MinLength(3)]
        [MaxLength(50)]
        public string Username { get; set; }
        [Required]
        [Range(1, int.MaxValue, ErrorMessage = "UserRoleId must be greater than 1.")]
        public int? UserRoleId { get; set; }

        public FindAssignedUserRoleRequestData(string username, int userRoleId)
        {
            Username = username;
            UserRoleId = userRoleId;
        }
    }
}
