using System;

namespace ClinSchd.Infrastructure.Models
{
    /// <summary>
    /// An error reply from the back end, raised by the data layer and the RPC gateways.
    /// </summary>
    public class RPCException : Exception
    {
        public RPCException(string message) : base(message) { }

        public RPCException(string message, Exception innerException) : base(message, innerException) { }
    }
}
