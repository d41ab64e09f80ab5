/*
 * Describes an invited staff member or guest, with a display name built on demand from the first
 * and last names.
 */
using System.ComponentModel.DataAnnotations;

namespace BELBERIA.Domain.Entities.VideoVisit
{
    public class VideoVisitContact
    {
        public string FormattedName { get => formatName(); }
        [RegularExpression(@".*[^\s].*")]
        public string LastName { get; set; }
        [RegularExpression(@".*[^\s].*")]
        public string FirstName { get; set; }
        [RegularExpression(@"^((?!.*?\.\.)([a-zA-Z0-9!#$%&'*+/=?_`{|}~-]|([a-zA-Z0-9!#$%&'*+/=?_`{|}~-](?:[a-zA-Z0-9.!#$%&'*+/=?_`{|}~-]{0,61}[a-zA-Z0-9!#$%&'*+/=?_`{|}~-])))+@([a-zA-Z0-9]|([a-zA-Z0-9](?:[a-zA-Z0-9.-]{0,61}[a-zA-Z0-9])))+\.[a-zA-Z0-9](?:[a-zA-Z0-9-]{0,61}[a-zA-Z0-9]))+$|^$")]
        public string EmailAddress { get; set; }

        /// <summary>
        /// Trims each part and joins them with one space; a null part becomes empty, so FirstName
        /// "X" with a null LastName gives "X ".
        /// </summary>
        private string formatName()
        {
            return FirstName?.Trim() + " " + LastName?.Trim();
        }
    }
}
