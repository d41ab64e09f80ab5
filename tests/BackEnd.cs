using System;
using System.Configuration;
using System.IO;
using ClinSchd.Infrastructure.Models;
using RpcBrokerServer;
using Xunit;

namespace ClinSchd.Tests
{
    /// <summary>
    /// One back-end server stand-in for the whole test run (the data layer keeps a single broker
    /// connection for the process), on a free loopback port, with the tests' own data folder.
    /// It signs on once with wrong codes, then with good ones, and keeps both outcomes.
    /// </summary>
    public class BackEnd : IDisposable
    {
        public const string AccessCode = "CLERK1";
        public const string VerifyCode = "CLERK1.PASS";
        public const string Duz = "520";

        public BackEnd()
        {
            DataFolder = Path.Combine(Path.GetTempPath(), "clinschd-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataFolder);
            File.WriteAllText(Path.Combine(DataFolder, "users.txt"), AccessCode + "^" + VerifyCode + "^" + Duz + "\n");
            Server = new BrokerServer(0, DataFolder);

            var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            config.AppSettings.Settings.Remove("host");
            config.AppSettings.Settings.Remove("port");
            config.AppSettings.Settings.Add("host", "127.0.0.1");
            config.AppSettings.Settings.Add("port", Server.Port.ToString());
            config.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.RefreshSection("appSettings");

            string message;
            WrongCodesAccepted = OVIDDataTableRepository.Instance.LoginUser(AccessCode, "WRONG", out message);
            WrongCodesMessage = message;
            SignedOn = OVIDDataTableRepository.Instance.LoginUser(AccessCode, VerifyCode, out message);
        }

        public string DataFolder { get; private set; }
        public BrokerServer Server { get; private set; }
        public bool WrongCodesAccepted { get; private set; }
        public string WrongCodesMessage { get; private set; }
        public bool SignedOn { get; private set; }

        /// <summary>Sets the server's reply to an RPC.</summary>
        public void Reply(string rpcName, string reply)
        {
            File.WriteAllText(Path.Combine(DataFolder, rpcName + ".txt"), reply);
        }

        /// <summary>
        /// A reply in the server's table form for the SDEC procedures: the header fields (type,
        /// 5-digit width, name, e.g. "T00030NAME") and the data rows, each row ended by 0x1E.
        /// </summary>
        public static string Table(string header, params string[] rows)
        {
            return header + "\u001E" + string.Concat(Array.ConvertAll(rows, r => r + "\u001E"));
        }

        /// <summary>The last call the server received, as "NAME^param1^param2...".</summary>
        public string LastCall
        {
            get
            {
                string[] calls = File.ReadAllLines(Path.Combine(DataFolder, "calls.log"));
                return calls[calls.Length - 1];
            }
        }

        public void Dispose()
        {
            Server.Dispose();
            Directory.Delete(DataFolder, true);
        }
    }

    [CollectionDefinition("Back end")]
    public class BackEndCollection : ICollectionFixture<BackEnd>
    {
    }
}
