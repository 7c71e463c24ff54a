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

        // A data folder of its own, made the game's save; the tutorial done unless asked otherwise.
        public static string Save(bool tutorialDone = true)
        {
            Engine.Reset();
            string data = NewDataFolder();
            Application.persistentDataPath = data;
            if (tutorialDone) MyPlayerPrefs_CS.SetInt("TutorialCompleted", 1);
            return data;
        }

        // Boots on that save and opens a level at its start panel, as the map's level button does.
        public static void ToLevel(string data, int level)
        {
            Start(data);
            Run("click GameController_CS.GoToLevel " + level, "wait 1");
        }

        // Runs the game in steps of .05 s until done() (true) or max seconds of unscaled time have gone (false); each step first calls each.
        public static bool Until(Func<bool> done, float max = 100, Action each = null)
        {
            for (float end = Time.unscaledTime + max; !done(); Run("wait 0.05"))
            {
                if (Time.unscaledTime > end) return false;
                each?.Invoke();
            }
            return true;
        }

        // The player's shield turned on (again), as a shield pickup does.
        public static void Shield() => Run("click Player_CS.ActivateShield true");

        // Holds the arrow keys toward a point, as a player chasing it would.
        public static void Steer(Vector3 to)
        {
            Vector3 d = to - Player_CS.Instance.transform.position;
            Rewired.ReInput.SetAxis("HorizontalAxis", Mathf.Clamp(d.x * 2, -1, 1));
            Rewired.ReInput.SetAxis("VerticalAxis", Mathf.Clamp(d.y * 2, -1, 1));
        }

        // The alpha of the CanvasGroup on the active object of that name: 1 shown, 0 hidden.
        public static float Alpha(string name) => GameObject.Find(name).GetComponent<CanvasGroup>().alpha;

        // The text of the first Text of that name that a player sees (as show prints it), or null.
        public static string Seen(string name) =>
            Run("show").Split('\n').Where(l => l.StartsWith(name + ": ")).Select(l => l.Substring(name.Length + 2)).FirstOrDefault();

        // The component T on the active object of that name.
        public static T Named<T>(string name) where T : Component =>
            UnityEngine.Object.FindObjectsOfType<T>().First(c => c.name == name);

        // Boots on that save and opens the home panel (bullets, heroes, companions) past the splash.
        public static void Home(string data)
        {
            Start(data);
            Run("click SplashMenu_CS.OnPlayButtonClick", "click StartMenuManager_CS.ShowHome", "wait 1");
        }
    }
}
