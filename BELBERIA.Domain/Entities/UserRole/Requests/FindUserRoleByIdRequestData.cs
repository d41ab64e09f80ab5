/*
 * Id of the user role to look up; no validation attribute.
 */
namespace BELBERIA.Domain.Entities.UserRole.Requests
{
    public class FindUserRoleByIdRequestData
    {
        public int RoleId { get; set; }

        public FindUserRoleByIdRequestData(int roleId)
        {
            RoleId = roleId;
        }
    }
}
