/*
 * Wraps a JSON web token as a single raw string.
 */
namespace BELBERIA.Domain.Entities.JWT
{
    public class JsonWebToken
    {
        public string JsonWebTokenString { get; set; }
    }
}
