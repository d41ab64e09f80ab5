/*
 * Text to search providers by; validation refuses a null, empty or whitespace string.
 */
using System.ComponentModel.DataAnnotations;

namespace BELBERIA.Domain.Entities.VideoVisit.Requests
{
    public class SearchVistaVideoVisitProvidersRequestData
    {
        [Required]
        public string SearchString { get; set; }

        public SearchVistaVideoVisitProvidersRequestData(string searchString)
        {
            SearchString = searchString;
        }
    }
}
