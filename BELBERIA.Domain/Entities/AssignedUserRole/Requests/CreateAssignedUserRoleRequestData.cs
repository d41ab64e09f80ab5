/*
 * Input for creating a user–role link, with Bind limiting MVC binding to its two fields. The int?
 * type lets Required catch a missing role id that a plain int would turn into 0, and Range then
 * rejects 0 and negatives.
 */
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;

namespace BELBERIA.Domain.Entities.AssignedUserRole.Requests
{
    [Bind(Include = "Username,UserRoleId")]
    public class CreateAssignedUserRoleRequestData
    {
        [Required]
        [MinLength(3)]
        [MaxLength(50)]
        public string Username { get; set; }
        [Required]
        [Range(1, int.MaxValue, ErrorMessage = "UserRoleId must be greater than 1.")]
        public int? UserRoleId { get; set; }

        public CreateAssignedUserRoleRequestData(string username, int userRoleId)
        {
            Username = username;
            UserRoleId = userRoleId;
        }
    }
}
