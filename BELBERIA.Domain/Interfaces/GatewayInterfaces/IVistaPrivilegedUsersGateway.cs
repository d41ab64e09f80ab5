/*
 * Declares privileged-user maintenance in VistA. Each change takes its own request data type and
 * returns a string, and deleting one user uses a different request type from deleting several. The
 * read returns a list of VistaGetPrivilegedUsersResponse.
 */
using System.Collections.Generic;
using BELBERIA.Domain.Entities.PrivilegedUser.Requests;
using BELBERIA.Domain.Entities.PrivilegedUser.Responses;

namespace BELBERIA.Domain.Interfaces.GatewayInterfaces
{
    public interface IVistaPrivilegedUsersGateway
    {
        string AddPrivilegedUser(VistaAddPrivilegedUserRequestData addPrivilegedUserRequest);
        string DeletePrivilegedUser(VistaDeletePrivilegedUserRequestData deletePrivilegedUserRequest);
        string DeletePrivilegedUsers(VistaDeletePrivilegedUsersRequestData deletePrivilegedUsersRequest);
        List<VistaGetPrivilegedUsersResponse> GetPrivilegedUsers(VistaGetPrivilegedUsersRequestData getPrivilegedUsersRequest);
    }
}
