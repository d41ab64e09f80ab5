// Stand-in for the RPC broker client's connection class. It opens a TCP connection to the
// host and port it is given, signs on with access/verify codes or a token, sets the
// application context and executes remote procedures, in the wire format of BrokerWire.
using System;
using System.Net.Sockets;
using Evtedor.RemoteProcedureCall.Exceptions;

namespace Evtedor.RemoteProcedureCall
{
    public class RPCBrokerConnection
    {
        private readonly TcpClient _client;
        private readonly NetworkStream _stream;
        private readonly object _lock = new object();
        private readonly string _duz;

        public RPCBrokerConnection(string host, int port, string accessCode, string verifyCode)
            : this(host, port, new[] { "SIGNON", accessCode ?? "", verifyCode ?? "" })
        {
        }

        public RPCBrokerConnection(string host, int port, string token)
            : this(host, port, new[] { "TOKEN", token ?? "" })
        {
        }

        private RPCBrokerConnection(string host, int port, string[] signOn)
        {
            try
            {
                _client = new TcpClient(host, port);
            }
            catch (SocketException ex)
            {
                throw new RPCException("Unable to connect to " + host + ":" + port, ex);
            }
            _stream = _client.GetStream();
            try
            {
                _duz = Exchange(signOn);
            }
            catch
            {
                close();
                throw;
            }
        }

        public string getDUZ()
        {
            return _duz;
        }

        public void setContext(string option)
        {
            Exchange("CONTEXT", option);
        }

        public RPCResponse execute(VistaRPC rpc)
        {
            string[] request = new string[2 + rpc.Parameters.Count];
            request[0] = "RPC";
            request[1] = rpc.Name;
            rpc.Parameters.CopyTo(request, 2);
            return new RPCResponse(Exchange(request), rpc.Type);
        }

        public void close()
        {
            lock (_lock)
            {
                if (!_client.Connected) return;
                try { BrokerWire.Write(_stream, "BYE"); } catch (Exception) { }
                _client.Close();
            }
        }

        /// <summary>
        /// Sends one request and returns the payload of an "OK" answer; an "ERR" answer, a
        /// closed connection or a socket failure becomes an RPCException.
        /// </summary>
        private string Exchange(params string[] request)
        {
            lock (_lock)
            {
                string[] answer;
                try
                {
                    BrokerWire.Write(_stream, request);
                    answer = BrokerWire.Read(_stream);
                }
                catch (Exception ex) when (ex is System.IO.IOException || ex is ObjectDisposedException)
                {
                    throw new RPCException("Connection to the server was lost.", ex);
                }
                if (answer == null)
                    throw new RPCException("Connection to the server was lost.");
                string payload = string.Join(BrokerWire.FieldSeparator.ToString(), answer, 1, answer.Length - 1);
                if (answer[0] != "OK")
                    throw new RPCException(payload);
                return payload;
            }
        }
    }
}
