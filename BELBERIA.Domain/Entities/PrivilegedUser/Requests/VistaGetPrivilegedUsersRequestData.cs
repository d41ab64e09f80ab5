/*
 * Wraps the one hospital location identifier used to request the privileged users list.
 */
using System.ComponentModel.DataAnnotations;

namespace BELBERIA.Domain.Entities.PrivilegedUser.Requests
{
    public class VistaGetPrivilegedUsersRequestData
    {
        /// <summary>
        /// Null or empty values fail DataAnnotations validation, not construction.
        /// </summary>
        [Required]
        public string HospitalLocationId { get; set; }

        public VistaGetPrivilegedUsersRequestData(string hospitalLocationId)
        {
            HospitalLocationId = hospitalLocationId;
        }
    }
}
