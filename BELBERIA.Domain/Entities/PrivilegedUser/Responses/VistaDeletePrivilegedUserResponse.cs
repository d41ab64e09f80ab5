/*
 * Reply to deleting one privileged user: a success message plus JsonErrorAbstract's fields.
 */
using BELBERIA.Domain.Entities.Abstracts;

namespace BELBERIA.Domain.Entities.PrivilegedUser.Responses
{
    public class VistaDeletePrivilegedUserResponse : JsonErrorAbstract
    {
        public string SuccessMessage { get; set; }
    }
}
