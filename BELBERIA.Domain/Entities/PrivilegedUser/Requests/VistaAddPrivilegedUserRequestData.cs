/*
 * Bundles the clinic and user identifiers for adding a privileged user, both set together by the
 * constructor.
 */
using System.ComponentModel.DataAnnotations;

namespace BELBERIA.Domain.Entities.PrivilegedUser.Requests
{
    public class VistaAddPrivilegedUserRequestData
    {
        [Required]
        public string ClinicIen { get; set; }

        [Required]
        public string UserIen { get; set; }

        /// <summary>
        /// Assigns arguments unchecked; Required only takes effect when a DataAnnotations validator
        /// inspects the object.
        /// </summary>
        public VistaAddPrivilegedUserRequestData(string clinicIen, string userIen)
        {
            ClinicIen = clinicIen;
            UserIen = userIen;
        }
    }
}
