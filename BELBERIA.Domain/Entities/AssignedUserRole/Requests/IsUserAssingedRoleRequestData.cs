/*
 * Checks a username against a list of role names. Required only rejects a null list, so an empty
 * list still passes validation.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace BELBERIA.Domain.Entities.AssignedUserRole.Requests
{
    public class IsUserAssingedRoleRequestData
    {
        [Required]
        [MinLength(3)]
        [MaxLength(50)]
        public string Username { get; set; }
        [Required]
        public List<string> RoleNames { get; set; }

        public IsUserAssingedRoleRequestData(string username, List<string> roleNames)
        {
            Username = username;
            RoleNames = roleNames;
        }
    }
}
