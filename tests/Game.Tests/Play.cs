using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    // Starts the game as the host does, in a data folder of the test's own, and runs the host's commands.
    public static class Play
    {
        static string _server;

        public static string NewDataFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        // The time server stand-in, once per test run, on a free port; an unused port when offline.
        public static string Server(bool online)
        {
            if (!online) return "http://127.0.0.1:" + FreePort();
            if (_server == null)
            {
                int port = FreePort();
                MethodInfo main = Assembly.Load("TimeServer").GetType("Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
                new Thread(() => main.Invoke(null, new object[] { new[] { port.ToString() } })) { IsBackground = true }.Start();
                _server = "http://127.0.0.1:" + port;
                using var http = new HttpClient();
                for (int i = 0; i < 50 && !Answers(http, _server); i++) Thread.Sleep(100);
            }
            return _server;
        }

        static bool Answers(HttpClient http, string server)
        {
            try { return http.GetAsync(server + "/product/generic/timestamp.php").Result.IsSuccessStatusCode; }
            catch (AggregateException) { return false; }
        }

        static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public static string Start(string data = null, bool online = true)
        {
            UnityEngine.Random.InitState(1);
            Boot.Start(data ?? NewDataFolder(), Server(online));
            return Run("wait 1");
        }

        public static string Run(params string[] commands)
        {
            var output = new StringBuilder();
            foreach (string command in commands) output.Append(Commands.Execute(command));
            return output.ToString();
        }

        public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
    }
}
