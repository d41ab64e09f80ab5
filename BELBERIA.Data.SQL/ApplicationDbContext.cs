/*
 * Entity Framework context that exposes assigned user roles and role definitions as sets, visible
 * only inside this data assembly.
 */
using System.Data.Entity;

using BELBERIA.Domain.Entities.AssignedUserRole;
using BELBERIA.Domain.Entities.UserRole;

namespace BELBERIA.Data.SQL
{
    internal class ApplicationDbContext : DbContext
    {
        /// <summary>
        /// The "name=" prefix makes Entity Framework read this connection string from the
        /// application configuration file.
        /// </summary>
        public ApplicationDbContext() : base("name=ApplicationDbConnectionString")
        {
        }

        public DbSet<AssignedUserRole> AssignedUserRoles { get; set; }
        public DbSet<UserRole> UserRoles { get; set; }
    }
}
