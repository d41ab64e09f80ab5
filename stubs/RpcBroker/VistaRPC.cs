// Stand-in for the RPC broker client's remote procedure call: a name, the response type the
// caller expects and its numbered parameters (1-based, as the callers set them).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Evtedor.RemoteProcedureCall
{
    public class VistaRPC
    {
        private readonly SortedDictionary<int, string> _params = new SortedDictionary<int, string>();

        public VistaRPC(string name, RPCResponse.ResponseType type)
        {
            Name = name;
            Type = type;
        }

        public VistaRPC(string name, RPCResponse.ResponseType type, bool globalArray, bool hasReferenceParamType)
            : this(name, type)
        {
        }

        public string Name { get; private set; }
        public RPCResponse.ResponseType Type { get; private set; }

        /// <summary>The parameter values in position order, each as sent on the wire.</summary>
        public IList<string> Parameters
        {
            get { return _params.Values.ToList(); }
        }

        public void setParam(int index, string value)
        {
            _params[index] = value ?? "";
        }

        /// <summary>
        /// A list parameter (a dictionary, or any other sequence numbered from 1) is sent as
        /// "key=value" pairs separated by GS (0x1D); anything else as its text.
        /// </summary>
        public void setParam(int index, object value)
        {
            if (value == null || value is string)
            {
                setParam(index, (string)value);
                return;
            }
            IEnumerable<string> pairs;
            if (value is IDictionary dictionary)
                pairs = dictionary.Keys.Cast<object>().Select(k => k + "=" + dictionary[k]);
            else if (value is IEnumerable sequence)
                pairs = sequence.Cast<object>().Select((v, i) => (i + 1) + "=" + v);
            else
            {
                setParam(index, value.ToString());
                return;
            }
            setParam(index, string.Join("\u001D", pairs));
        }
    }
}
