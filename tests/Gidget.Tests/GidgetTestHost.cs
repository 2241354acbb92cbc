using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Newtonsoft.Json;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Gidget.Tests
{
    /// <summary>
    /// Runs GidgetForm as the program does, on an application folder of the test's own
    /// (XDG_DATA_HOME), and reaches its private steps by name.
    /// </summary>
    internal static class GidgetTestHost
    {
        public static string RepositoryPath
        {
            get
            {
                var directory = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                while (!File.Exists(Path.Combine(directory.FullName, "Gidget.sln")))
                {
                    directory = directory.Parent;
                }
                return directory.FullName;
            }
        }

        /// <summary>Points the application folder at a new, empty temp folder and returns the Gidget folder in it.</summary>
        public static string NewApplicationFolder()
        {
            string dataHome = Path.Combine(Path.GetTempPath(), "gidget-tests", Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome);
            string applicationFolder = Path.Combine(dataHome, "Gidget");
            Directory.CreateDirectory(applicationFolder);
            return applicationFolder;
        }

        public static string ConfigurationFile
        {
            get { return Path.Combine(Environment.GetEnvironmentVariable("XDG_DATA_HOME"), "Gidget", "GidgetConfig.json"); }
        }

        public static GidgetConfig ReadConfiguration(string configurationFile)
        {
            return JsonConvert.DeserializeObject<GidgetConfig>(File.ReadAllText(configurationFile));
        }

        /// <summary>Writes the configuration as GidgetConfig.json of a new application folder and starts the form on it.</summary>
        public static GidgetForm CreateForm(GidgetConfig configuration)
        {
            NewApplicationFolder();
            File.WriteAllText(ConfigurationFile, JsonConvert.SerializeObject(configuration));
            return new GidgetForm();
        }

        public static object Call(object target, string methodName, params object[] arguments)
        {
            return target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, arguments);
        }

        public static T Field<T>(object target, string fieldName)
        {
            return (T)target.GetType().GetField(fieldName, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>Starts a stand-in from stubs/ and waits until it takes connections.</summary>
        public static Process StartStandIn(string script, int port, string argument)
        {
            var process = Process.Start(new ProcessStartInfo("python3", $"\"{Path.Combine(RepositoryPath, "stubs", script)}\" {port} \"{argument}\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            process.StandardOutput.ReadLine();
            return process;
        }
    }

    /// <summary>
    /// The SQL Server and Pushover stand-ins on ports of their own, with the Pushover setting
    /// pointed at this machine.
    /// </summary>
    public class StandInsFixture : IDisposable
    {
        private readonly Process _sqlServer;
        private readonly Process _pushover;

        public string ConnectionString { get; }

        public string MessagesFile { get; } = Path.GetTempFileName();

        public StandInsFixture()
        {
            int sqlPort = GidgetTestHost.FreePort();
            _sqlServer = GidgetTestHost.StartStandIn("sqlserver.py", sqlPort, Path.Combine(Path.GetTempPath(), "gidget-tests", "sql"));
            ConnectionString = $"Server=127.0.0.1,{sqlPort};Database=Sandbox;User Id=gidget;Password=gidget;";

            int pushoverPort = GidgetTestHost.FreePort();
            _pushover = GidgetTestHost.StartStandIn("pushover.py", pushoverPort, MessagesFile);
            Properties.Settings.Default["PushoverApiUrl"] = $"http://127.0.0.1:{pushoverPort}/1/messages.json";
        }

        public void Dispose()
        {
            _sqlServer.Kill();
            _pushover.Kill();
        }
    }
}
