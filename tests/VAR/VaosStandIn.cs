using System;
using System.Configuration;
using ClinSchd.Tests.ServiceLayer;

namespace ClinSchd.Tests.VAR
{
    /// <summary>
    /// The web services stand-in answering the request service (REST, under /vaos/auth/ and
    /// /vaos/scheduling/) and the TELDANO SOAP service (/var/VSE_VAR_Service), with the settings
    /// the module reads pointed at it.
    /// </summary>
    public class VaosStandIn : IDisposable
    {
        public const string Auth = "vaos/auth/";
        public const string Scheduling = "vaos/scheduling/";
        public const string Soap = "var/VSE_VAR_Service";

        public VaosStandIn()
        {
            Web = new WebStandIn();
            string root = "http://127.0.0.1:" + Web.Server.Port;
            var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            foreach (var setting in new[]
            {
                new[] { "vaosRestHost", root }, new[] { "vaosAuthResourcePath", "/" + Auth },
                new[] { "vaosSchedulingResourcePath", "/" + Scheduling }, new[] { "varServiceEndpoint", root + "/" + Soap }
            })
            {
                config.AppSettings.Settings.Remove(setting[0]);
                config.AppSettings.Settings.Add(setting[0], setting[1]);
            }
            config.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.RefreshSection("appSettings");
        }

        public WebStandIn Web { get; private set; }

        /// <summary>A reply with headers ("Name: value" lines).</summary>
        public void Reply(string method, string path, int status, string body, params string[] headers)
        {
            Web.Reply(method, path, status, body);
            string file = System.IO.Path.Combine(Web.DataFolder, path.Trim('/').Replace('/', System.IO.Path.DirectorySeparatorChar), method + ".headers.txt");
            if (headers.Length > 0)
                System.IO.File.WriteAllLines(file, headers);
            else if (System.IO.File.Exists(file))
                System.IO.File.Delete(file);
        }

        /// <summary>A SOAP operation's reply body (the contents of its response element).</summary>
        public void SoapReply(string operation, string result)
        {
            Reply(operation, Soap, 200,
                "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><" + operation + "Response xmlns=\"http://tempuri.org/\">" +
                result + "</" + operation + "Response></s:Body></s:Envelope>", "Content-Type: text/xml; charset=utf-8");
        }

        public void Dispose()
        {
            Web.Dispose();
        }
    }
}
