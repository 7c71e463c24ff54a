using System;
using System.IO;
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
