// Stand-in for the RPC broker client's response: the server's raw reply, read as one value or
// as an array of lines according to the response type of the call.
using System;

namespace Evtedor.RemoteProcedureCall
{
    public class RPCResponse
    {
        public enum ResponseType { ARRAY, SINGLE_VALUE }

        private readonly string _raw;

        public RPCResponse(string raw, ResponseType type)
        {
            _raw = raw ?? "";
            Type = type;
        }

        public ResponseType Type { get; private set; }

        public string getString()
        {
            return _raw;
        }

        /// <summary>The reply's lines; a final line break does not add an empty line.</summary>
        public string[] getArray()
        {
            string[] lines = _raw.Replace("\r\n", "\n").Split('\n');
            if (lines.Length > 1 && lines[lines.Length - 1].Length == 0)
                Array.Resize(ref lines, lines.Length - 1);
            return lines;
        }

        public override string ToString()
        {
            return _raw;
        }
    }
}
