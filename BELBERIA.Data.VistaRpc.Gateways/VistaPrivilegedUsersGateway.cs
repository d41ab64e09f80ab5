/*
 * Adds, deletes and reads privileged users for a clinic through four JSON RPCs on the shared
 * repository. Every method builds positional string parameters and converts the JSON reply with
 * ToObject. When the reply's Errors collection is non-null, they are joined with semicolons and
 * thrown as one Exception. Otherwise the delete and add methods return a success message, and the
 * read method returns a list sorted by name.
 */
namespace BELBERIA.Data.VistaRpc.Gateways
{
    using System.Collections.Generic;
    using System.Linq;
    using ClinSchd.Infrastructure.Models;
    using Domain.Entities.Abstracts;
    using Domain.Entities.PrivilegedUser.Requests;
    using Domain.Entities.PrivilegedUser.Responses;
    using Domain.Interfaces.GatewayInterfaces;
    using Newtonsoft.Json.Linq;

    public class VistaPrivilegedUsersGateway : IVistaPrivilegedUsersGateway
    {
        private readonly OVIDDataTableRepository _adt;

        public VistaPrivilegedUsersGateway() { _adt = OVIDDataTableRepository.Instance; }

        public string AddPrivilegedUser(VistaAddPrivilegedUserRequestData addPrivilegedUserRequest)
        {
            // The clinic id must come before the user id. The returned message is empty when the
            // reply or its SuccessMessage is null.
            var parameters = new List<string> { addPrivilegedUserRequest.ClinicIen, addPrivilegedUserRequest.UserIen };
            var jsonObjResult = _adt.CallVistaRpcJson("SDES ADD PRIV USER", parameters, false);
            var result = jsonObjResult.ToObject<VistaAddPrivilegedUserResponse>();
            if (result?.Errors != null)
                throw new System.Exception(string.Join(";", result.Errors));
            var successMessage = result?.SuccessMessage ?? string.Empty;
            return successMessage;
        }

        public string DeletePrivilegedUser(VistaDeletePrivilegedUserRequestData deletePrivilegedUserRequest)
        {
            // Uses the same two positional parameters and empty-message fallback as
            // AddPrivilegedUser, but calls the delete RPC.
            var parameters = new List<string> { deletePrivilegedUserRequest.ClinicIen, deletePrivilegedUserRequest.UserIen };
            var jsonObjResult = _adt.CallVistaRpcJson("SDES DELETE PRIV USER", parameters, false);
            var result = jsonObjResult.ToObject<VistaDeletePrivilegedUserResponse>();
            if (result?.Errors != null)
                throw new System.Exception(string.Join(";", result.Errors));
            var successMessage = result?.SuccessMessage ?? string.Empty;
            return successMessage;
        }

        public string DeletePrivilegedUsers(VistaDeletePrivilegedUsersRequestData deletePrivilegedUsersRequest)
        {
            // Unlike DeletePrivilegedUser, only the clinic id is sent to this plural RPC.
            var parameters = new List<string> { deletePrivilegedUsersRequest.ClinicIen };
            var jsonObjResult = _adt.CallVistaRpcJson("SDES DELETE PRIV USERS", parameters, false);
            var result = jsonObjResult.ToObject<VistaDeletePrivilegedUsersResponse>();
            if (result?.Errors != null)
                throw new System.Exception(string.Join(";", result.Errors));
            var successMessage = result?.SuccessMessage ?? string.Empty;
            return successMessage;
        }

        public List<VistaGetPrivilegedUsersResponse> GetPrivilegedUsers(VistaGetPrivilegedUsersRequestData getPrivilegedUsersRequest)
        {
            // The lookup is keyed by HospitalLocationId rather than by a field named ClinicIen.
            var parameters = new List<string> { getPrivilegedUsersRequest.HospitalLocationId };
            var jsonObjResult = _adt.CallVistaRpcJson("SDES READ PRIV USERS", parameters, false);
            var result = jsonObjResult.ToObject<VistaGetPrivilegedUsersResponseRoot>();
            if (result?.Errors != null) throw new System.Exception(string.Join(";", result.Errors));
            // Users are ordered by Name with the default string comparer, so the order follows the
            // current culture. A null result or null list yields an empty list rather than null.
            var privilegedUsers = result?.GetPrivilegedUsersResponses?
                                         .OrderBy(user => user.Name)
                                         .ToList() ?? new List<VistaGetPrivilegedUsersResponse>();

            return privilegedUsers;
        }
    }
}
