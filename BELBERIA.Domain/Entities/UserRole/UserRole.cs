/*
 * A user role as an id and a name, with nothing else.
 */
namespace BELBERIA.Domain.Entities.UserRole
{
    public class UserRole
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
