/*
 * Clinic whose privileged users are deleted; DataAnnotations validation refuses a null, empty or
 * whitespace clinic IEN.
 */
using System.ComponentModel.DataAnnotations;

namespace BELBERIA.Domain.Entities.PrivilegedUser.Requests
{
    public class VistaDeletePrivilegedUsersRequestData
    {
        [Required]
        public string ClinicIen { get; set; }

        public VistaDeletePrivilegedUsersRequestData(string clinicIen)
        {
            ClinicIen = clinicIen;
        }
    }
}
