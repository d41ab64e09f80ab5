// Stand-in for the RPC broker client's exception: a refused sign-on or context, a server error
// or a lost connection.
using System;

namespace Evtedor.RemoteProcedureCall.Exceptions
{
    public class RPCException : Exception
    {
        public RPCException(string message) : base(message) { }

        public RPCException(string message, Exception innerException) : base(message, innerException) { }
    }
}
