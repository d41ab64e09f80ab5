// Stand-in for the HTTP web services the program calls: the video visit service, the loaned
// device service, the SSOi security token service, the JSON web token service and the
// demographics / remote visits services. It listens on 127.0.0.1 and answers each request from
// the data folder's file "<request path>/<METHOD>.txt" (the path without its query, e.g.
// "vvs/appointments/abc/GET.txt"), read anew for every request: its first line is the HTTP
// status, the rest is the body. A request with no such file gets 404 and an empty body. Each request is
// appended to requests.log in the data folder as one JSON line (Method, Url = path and query,
// Headers, Body). It computes nothing of the program's.
// It also answers the veteran appointment request services: a SOAP request (one carrying a
// SOAPAction header) is answered from "<request path>/<operation>.txt", the operation being the
// action's last segment; and a file "<name>.headers.txt" beside a reply file "<name>.txt" gives
// the reply's headers, one "Name: value" a line (e.g. Location, Set-Cookie, Content-Type).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace WebServicesStandIn
{
    public class WebServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _dataFolder;
        private readonly object _logLock = new object();

        /// <summary>Port 0 takes a free port.</summary>
        public WebServer(int port, string dataFolder)
        {
            _dataFolder = dataFolder;
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _listener.Start();
            new Thread(AcceptLoop) { IsBackground = true }.Start();
        }

        public int Port { get; private set; }

        public static void Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: WebServicesStandIn <port> <data folder>");
                Environment.Exit(2);
            }
            var server = new WebServer(int.Parse(args[0]), args[1]);
            Console.WriteLine("Web services stand-in on http://127.0.0.1:" + server.Port + "/, data from " + args[1]);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void AcceptLoop()
        {
            try
            {
                while (true)
                {
                    HttpListenerContext context = _listener.GetContext();
                    new Thread(() => Serve(context)) { IsBackground = true }.Start();
                }
            }
            catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException)
            {
                // The listener was closed.
            }
        }

        private void Serve(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            var logLine = JsonSerializer.Serialize(new
            {
                Method = request.HttpMethod,
                Url = request.Url.PathAndQuery,
                Headers = request.Headers.AllKeys.ToDictionary(key => key, key => request.Headers[key]),
                Body = body
            });
            lock (_logLock)
                File.AppendAllText(Path.Combine(_dataFolder, "requests.log"), logLine + Environment.NewLine);

            string path = Uri.UnescapeDataString(request.Url.AbsolutePath).Trim('/');
            string file = Path.Combine(new[] { _dataFolder }.Concat(path.Split('/')).Concat(new[] { request.HttpMethod + ".txt" }).ToArray());
            string soapAction = request.Headers["SOAPAction"];
            if (!string.IsNullOrEmpty(soapAction))
                file = Path.Combine(Path.GetDirectoryName(file), soapAction.Trim('"').Split('/').Last() + ".txt");
            string headersFile = Path.ChangeExtension(file, ".headers.txt");
            if (File.Exists(headersFile))
                foreach (string line in File.ReadAllLines(headersFile).Where(line => line.Contains(':')))
                    context.Response.Headers.Add(line.Substring(0, line.IndexOf(':')).Trim(), line.Substring(line.IndexOf(':') + 1).Trim());
            int status = 404;
            string reply = "";
            if (File.Exists(file))
            {
                string text = File.ReadAllText(file);
                int lineEnd = text.IndexOf('\n');
                status = int.Parse((lineEnd < 0 ? text : text.Substring(0, lineEnd)).Trim());
                reply = lineEnd < 0 ? "" : text.Substring(lineEnd + 1);
            }

            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            context.Response.StatusCode = status;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
