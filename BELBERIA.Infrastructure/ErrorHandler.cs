/*
 * Static logging calls for an error text or a response; both return an empty string.
 */
using BELBERIA.Domain.Interfaces;

namespace BELBERIA.Infrastructure
{
    public class ErrorHandler
    {
        public static string TryLogError(string error)
        {
            return "";
        }

        public static string TryLogError(IServiceResponse serviceResponse)
        {
            return "";
        }
    }
}
