/*
 * Empty request marker for fetching all user–role links; it carries no data.
 */
namespace BELBERIA.Domain.Entities.AssignedUserRole.Requests
{
    public class GetAllAssignedUserRolesRequestData
    {
    }
}
