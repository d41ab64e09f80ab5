/*
 * Empty request object for listing user roles; it has no fields.
 */
namespace BELBERIA.Domain.Entities.UserRole.Requests
{
    public class GetAllUserRolesRequestData
    {
    }
}
