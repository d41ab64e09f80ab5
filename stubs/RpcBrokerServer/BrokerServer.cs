// Stand-in for the back-end RPC server. It listens on 127.0.0.1, accepts a sign-on whose codes
// (or token) are listed in the data folder's users.txt, accepts any application context, and
// answers each remote procedure with the contents of the data folder's file "<RPC NAME>.txt",
// read anew for every call (one reply per RPC name, or per RPC name and first parameter in
// "<RPC NAME>^<value>.txt"; a final line break is not part of the reply). It computes nothing
// of the program's. Each call is appended to calls.log in the data folder as
// "NAME^param1^param2...".
//
// users.txt: one line per user, "ACCESS^VERIFY^DUZ" for a code sign-on or "TOKEN^^DUZ" for a
// token sign-on.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Evtedor.RemoteProcedureCall;

namespace RpcBrokerServer
{
    public class BrokerServer : IDisposable
    {
        private readonly TcpListener _listener;
        private readonly string _dataFolder;
        private readonly object _logLock = new object();

        public BrokerServer(int port, string dataFolder)
        {
            _dataFolder = dataFolder;
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            new Thread(AcceptLoop) { IsBackground = true }.Start();
        }

        /// <summary>The port listened on (the one asked for, or the free one given for 0).</summary>
        public int Port { get; private set; }

        public static void Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: RpcBrokerServer <port> <data folder>");
                Environment.Exit(2);
            }
            var server = new BrokerServer(int.Parse(args[0]), args[1]);
            Console.WriteLine("RPC server stand-in on 127.0.0.1:" + server.Port + ", data from " + args[1]);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Dispose()
        {
            _listener.Stop();
        }

        private void AcceptLoop()
        {
            try
            {
                while (true)
                {
                    TcpClient client = _listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
                // The listener was stopped.
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                string duz = null;
                try
                {
                    string[] request;
                    while ((request = BrokerWire.Read(stream)) != null && request[0] != "BYE")
                    {
                        switch (request[0])
                        {
                            case "SIGNON":
                            case "TOKEN":
                                // A token is listed with an empty verify code; a code sign-on needs both codes.
                                string verify = request[0] == "TOKEN" ? "" : request[2];
                                duz = request[0] == "SIGNON" && verify == "" ? null : FindUser(request[1], verify);
                                if (duz == null)
                                    BrokerWire.Write(stream, "ERR", "Not a valid ACCESS CODE/VERIFY CODE pair.");
                                else
                                    BrokerWire.Write(stream, "OK", duz);
                                break;
                            case "CONTEXT":
                                BrokerWire.Write(stream, duz == null ? "ERR" : "OK", duz == null ? "Not signed on." : "");
                                break;
                            case "RPC":
                                Answer(stream, duz, request);
                                break;
                            default:
                                BrokerWire.Write(stream, "ERR", "Unknown request " + request[0]);
                                break;
                        }
                    }
                }
                catch (IOException)
                {
                    // The client went away.
                }
            }
        }

        private string FindUser(string key, string verify)
        {
            string users = Path.Combine(_dataFolder, "users.txt");
            if (!File.Exists(users)) return null;
            string[] user = File.ReadAllLines(users).Select(l => l.Split('^'))
                .FirstOrDefault(u => u.Length >= 3 && u[0] == key && u[1] == verify);
            return user == null ? null : user[2];
        }

        private void Answer(Stream stream, string duz, string[] request)
        {
            string name = request[1];
            lock (_logLock)
                File.AppendAllText(Path.Combine(_dataFolder, "calls.log"), string.Join("^", request.Skip(1)) + Environment.NewLine);
            if (duz == null)
            {
                BrokerWire.Write(stream, "ERR", "Not signed on.");
                return;
            }
            string file = Path.Combine(_dataFolder, name + ".txt");
            // A reply given for the first parameter's value ("<RPC NAME>^<value>.txt") comes first.
            if (request.Length > 2 && File.Exists(Path.Combine(_dataFolder, name + "^" + request[2] + ".txt")))
                file = Path.Combine(_dataFolder, name + "^" + request[2] + ".txt");
            if (!File.Exists(file))
            {
                BrokerWire.Write(stream, "ERR", "Remote Procedure '" + name + "' doesn't exist on the server.");
                return;
            }
            string reply = File.ReadAllText(file);
            if (reply.EndsWith("\r\n")) reply = reply.Substring(0, reply.Length - 2);
            else if (reply.EndsWith("\n")) reply = reply.Substring(0, reply.Length - 1);
            BrokerWire.Write(stream, "OK", reply);
        }
    }
}
