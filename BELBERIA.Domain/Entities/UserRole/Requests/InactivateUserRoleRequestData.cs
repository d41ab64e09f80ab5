/*
 * Id of the role to make inactive; no validation attribute.
 */
namespace BELBERIA.Domain.Entities.UserRole.Requests
{
    public class InactivateUserRoleRequestData
    {
        public int RoleId { get; set; }

        public InactivateUserRoleRequestData(int roleId)
        {
            RoleId = roleId;
        }
    }
}
