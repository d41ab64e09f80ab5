/*
 * Starts a WebServer on a loopback port, passing it 0 and reading the real port back from
 * Server.Port, with a new temp folder as its data folder. It then rewrites the executable's
 * appSettings so the listed endpoint keys point at that server. Tests stage replies with Reply,
 * which writes one file per method under a folder tree that mirrors the URL path. LastRequest
 * reads back what was received by parsing requests.log in that folder as one JSON object per line.
 * Dispose stops the server, then removes the folder.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Text.Json;
using WebServicesStandIn;

namespace ClinSchd.Tests.ServiceLayer
{
    /// <summary>
    /// The web services stand-in on a free loopback port with the tests' own data folder, and the
    /// endpoint app settings the web-service gateways read pointed at it.
    /// </summary>
    public class WebStandIn : IDisposable
    {
        public WebStandIn()
        {
            // The GUID in "N" form (32 hex digits, no dashes) gives each instance its own folder,
            // so two fixtures never share reply files or a request log.
            DataFolder = Path.Combine(Path.GetTempPath(), "clinschd-web-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataFolder);
            Server = new WebServer(0, DataFolder);
            string root = "http://127.0.0.1:" + Server.Port + "/";

            var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            foreach (var setting in new[]
            {
                new[] { "videoVisitServiceEndpoint", root + "vvs" }, new[] { "vaLoanedDeviceServiceEndpoint", root + "gfe" },
                new[] { "jwtHost", root }, new[] { "jwtPath", "jwt/token" }, new[] { "jwtReferer", "https://scheduling.example/" },
                new[] { "requestSecurityToken", root + "sts" }, new[] { "demographicServiceEndpoint", root + "demographics/" },
                new[] { "remoteVisitsServiceEndpoint", root + "remotevisits/" }
            })
            {
                // Removing first means the key ends up holding only this value, even when the
                // config file or an earlier fixture already set it.
                config.AppSettings.Settings.Remove(setting[0]);
                config.AppSettings.Settings.Add(setting[0], setting[1]);
            }
            config.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.RefreshSection("appSettings");
        }

        public string DataFolder { get; private set; }
        public WebServer Server { get; private set; }

        /// <summary>Sets the reply to "METHOD path" (path without the query).</summary>
        public void Reply(string method, string path, int status, string body)
        {
            // Example: method "GET" and path "/vvs/api/x" give DataFolder/vvs/api/x/GET.txt;
            // trimming the slashes first keeps Split from producing empty segments.
            string file = Path.Combine(new[] { DataFolder }.Concat(path.Trim('/').Split('/')).Concat(new[] { method + ".txt" }).ToArray());
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // The status goes on the first line and the body follows; status 404 with body "" is
            // written as "404\n".
            File.WriteAllText(file, status + "\n" + body);
        }

        /// <summary>The last request received whose URL contains the text.</summary>
        public JsonElement LastRequest(string urlPart)
        {
            string log = Path.Combine(DataFolder, "requests.log");
            // With no log or no matching line the result is a default JsonElement, on which the
            // callers' GetProperty throws.
            return (File.Exists(log) ? File.ReadAllLines(log) : new string[0])
                .Select(line => JsonDocument.Parse(line).RootElement)
                .LastOrDefault(request => request.GetProperty("Url").GetString().Contains(urlPart));
        }

        public void Dispose()
        {
            Server.Dispose();
            Directory.Delete(DataFolder, true);
        }
    }
}
