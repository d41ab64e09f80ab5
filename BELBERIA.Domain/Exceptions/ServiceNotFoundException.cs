using System;

namespace BELBERIA.Domain.Exceptions
{
    /// <summary>
    /// No service factory knows the requested service name.
    /// </summary>
    public class ServiceNotFoundException : Exception
    {
        public ServiceNotFoundException(string message) : base(message)
        {
        }
    }
}
