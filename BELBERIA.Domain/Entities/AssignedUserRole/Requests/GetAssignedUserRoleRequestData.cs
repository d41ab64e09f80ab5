/*
 * Identifies one assigned user role by numeric id. The constructor takes a plain int, so a
 * constructed instance never starts null.
 */
using System.ComponentModel.DataAnnotations;

namespace BELBERIA.Domain.Entities.AssignedUserRole.Requests
{
    public class GetAssignedUserRoleRequestData
    {
        [Required]
        public int? AssignedUserRoleId { get; set; }

        public GetAssignedUserRoleRequestData(int assignedUserRoleId)
        {
            AssignedUserRoleId = assignedUserRoleId;
        }
    }
}
