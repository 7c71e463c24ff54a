using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class ConnectionTests
    {
        // Job 17: a day added on the debug time panel; the player leaves the window and comes back,
        // and the server time, asked again behind the connecting screen (the game stopped meanwhile), is a day later.
        [Fact]
        public void TheDebugPanelShiftsTheServerTimeAskedWhenThePlayerComesBack()
        {
            Play.Start(Play.Save());
            Play.Run("press Menu", "click AddDay", "leave", "return");
            Assert.Equal("CONNECTING...", Play.Seen("ConnectingText"));
            Assert.Equal(Color.white, Play.Named<Image>("WifiIcon").color);
            Assert.Equal(0f, Time.timeScale);

            Play.Run("wait 1");
            Assert.Null(Play.Seen("ConnectingText"));
            Assert.Equal(1f, Time.timeScale);
            DateTime today = DateTime.Parse(Play.Seen("TodayText"));
            Assert.InRange((today - DateTime.UtcNow).TotalHours, 23.99, 24.01);
        }

        // Job 17: a server that answers an error page, not whole seconds, when the player comes back:
        // "NO CONNECTION", and the game runs again.
        [Fact]
        public void AnErrorPageFromTheServerIsNoConnection()
        {
            string server = Play.Server(online: false);
            var listener = new HttpListener();
            listener.Prefixes.Add(server + "/");
            listener.Start();
            new Thread(() =>
            {
                byte[] page = Encoding.UTF8.GetBytes("<html>503 Service Unavailable</html>");
                try { for (;;) { HttpListenerContext c = listener.GetContext(); c.Response.StatusCode = 503; c.Response.OutputStream.Write(page); c.Response.Close(); } }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
            try
            {
                Host.Boot.Start(Play.Save(), server);
                Play.Run("wait 1", "leave", "return", "wait 1");
                Assert.Equal("NO CONNECTION", Play.Seen("ConnectingText"));
                Assert.Equal(1f, Time.timeScale);
            }
            finally { listener.Close(); }
        }

        // Job 18: screens logged by the game (its start, a companion bought) reach the time server
        // stand-in's /collect, which prints each screen name.
        [Fact]
        public void LoggedScreensReachTheCollector()
        {
            TextWriter console = Console.Out;
            var printed = new StringWriter();
            TextWriter output = TextWriter.Synchronized(printed);
            Console.SetOut(output);
            bool Hit(string screen)
            {
                for (int i = 0; i < 50; i++, Thread.Sleep(100))
                    lock (output) if (printed.ToString().Contains("collect: " + screen + Environment.NewLine)) return true;
                return false;
            }
            try
            {
                string data = Play.Save();
                MyPlayerPrefs_CS.SetInt("coins", 1000);
                Play.Home(data);
                Play.Run("click HomePanel_CS.OpenCompanionsPopup true", "wait 1", "click CompanionsUpgrades_CS.OnUpgradeButtonClick");
                Assert.True(Hit("Game Started STEAM WINDOWS"));
                Assert.True(Hit("Companion_Unlocked_Red Dragon"));
            }
            finally { Console.SetOut(console); }
        }
    }
}
