/*
 * Holds an identifier and an IEN for storing the last selected provider. Required rejects a null
 * or empty value for either.
 */
using System.ComponentModel.DataAnnotations;

namespace BELBERIA.Domain.Entities.VideoVisit.Requests
{
    public class StoreLastSelectedProviderRequestData
    {
        [Required]
        public string Identifier { get; set; }

        [Required]
        public string Ien { get; set; }

        /// <summary>
        /// The parameter order is ien, then identifier, which is the reverse of the property order,
        /// so callers must pass the IEN first.
        /// </summary>
        public StoreLastSelectedProviderRequestData(string ien, string identifier)
        {
            Identifier = identifier;
            Ien = ien;
        }
    }
}
