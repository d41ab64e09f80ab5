/*
 * Entity for one username–role link, keyed on both columns together, so a user may hold several
 * roles but each pair exists only once. Bind limits MVC binding to Username and UserRoleId.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Web.Mvc;
using BELBERIA.Domain.Entities.UserRole;

namespace BELBERIA.Domain.Entities.AssignedUserRole
{
    [Bind(Include = "Username,UserRoleId")]
    public class AssignedUserRole
    {
        [Key]
        [Column(Order = 1)]
        [Required]
        [MinLength(3)]
        [MaxLength(25)]
        public string Username { get; set; }

        [Key]
        [Column(Order = 2)]
        [Required]
        public int? UserRoleId { get; set; }

        [Required]
        public virtual UserRole.UserRole UserRole { get; set; }
    }
}
