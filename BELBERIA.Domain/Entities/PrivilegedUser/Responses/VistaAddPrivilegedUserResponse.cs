/*
 * Reply to adding a privileged user: a success message plus JsonErrorAbstract's fields.
 */
using BELBERIA.Domain.Entities.Abstracts;

namespace BELBERIA.Domain.Entities.PrivilegedUser.Responses
{
    public class VistaAddPrivilegedUserResponse : JsonErrorAbstract
    {
        public string SuccessMessage { get; set; }
    }
}
