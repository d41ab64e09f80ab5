/*
 * Bundles the same clinic and user identifier pair as the add request, used for removing a
 * privileged user.
 */
using System.ComponentModel.DataAnnotations;

namespace BELBERIA.Domain.Entities.PrivilegedUser.Requests
{
    public class VistaDeletePrivilegedUserRequestData
    {
        /// <summary>
        /// Validation fails if either identifier is null or empty.
        /// </summary>
        [Required]
        public string ClinicIen { get; set; }

        [Required]
        public string UserIen { get; set; }

        public VistaDeletePrivilegedUserRequestData(string clinicIen, string userIen)
        {
            ClinicIen = clinicIen;
            UserIen = userIen;
        }
    }
}
