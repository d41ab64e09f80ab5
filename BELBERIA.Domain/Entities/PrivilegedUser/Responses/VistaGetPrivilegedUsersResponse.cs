/*
 * Privileged user list reply: the root's "PrivilegedUser" JSON array fills
 * GetPrivilegedUsersResponses, and each entry carries only a name, beside JsonErrorAbstract's
 * fields.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using BELBERIA.Domain.Entities.Abstracts;

namespace BELBERIA.Domain.Entities.PrivilegedUser.Responses
{
    public class VistaGetPrivilegedUsersResponse
    {
        public string Name { get; set; }
    }

    [JsonObject("Root")]
    public class VistaGetPrivilegedUsersResponseRoot : JsonErrorAbstract
    {
        [JsonProperty("PrivilegedUser")]
        public List<VistaGetPrivilegedUsersResponse> GetPrivilegedUsersResponses { get; set; }
    }
}
