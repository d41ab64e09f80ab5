/*
 * Reply to deleting a clinic's privileged users: a success message plus JsonErrorAbstract's
 * fields.
 */
using BELBERIA.Domain.Entities.Abstracts;

namespace BELBERIA.Domain.Entities.PrivilegedUser.Responses
{
    public class VistaDeletePrivilegedUsersResponse : JsonErrorAbstract
    {
        public string SuccessMessage { get; set; }
    }
}
