using System;
using System.Threading;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class ManaTests
    {
        // Job 7: mana due while away comes back on the server's time; asking friends is refused
        // (no sign-in); a rewarded video gives 2 mana, held at the cap, and is then no longer offered.
        [Fact]
        public void ManaComesBackAVideoGivesTwoAndAskingFriendsIsRefused()
        {
            string data = Play.Save();
            MyPlayerPrefs_CS.SetInt("Mana", 2);
            MyPlayerPrefs_CS.SetString("NextMana", DateTime.UtcNow.AddMinutes(-25).ToString());

            Play.Start(data);
            Play.Run("click SplashMenu_CS.OnPlayButtonClick", "click StartMenuManager_CS.ShowBossRush false", "wait 1");
            Assert.Equal(4, MyPlayerPrefs_CS.GetInt("Mana")); // one due 25 minutes ago, one 5 minutes ago
            Assert.Matches("^1[45]:[0-5][0-9]$", Play.Seen("NextMana")); // the next in about 15 minutes
            Assert.True(Play.Named<Button>("FacebookRefillManaButton").interactable);

            Play.Run("click FacebookRefillManaButton", "wait 1");
            Assert.Equal(4, MyPlayerPrefs_CS.GetInt("Mana"));
            Assert.True(StartMenuManager_CS.Instance.ShowingMap);
            Assert.False(MyPlayerPrefs_CS.HasKey("FBLoggedInPast"));

            Play.Run("click StartMenuManager_CS.ShowBossRush false", "wait 1");
            Assert.True(Play.Named<Button>("Add2ManaButton").interactable);
            Play.Run("click Add2ManaButton", "wait 1");
            Assert.Equal(5, MyPlayerPrefs_CS.GetInt("Mana")); // 4 + 2, held at 5
            Assert.Equal("", Play.Seen("NextMana"));
            Assert.Equal("Add2ManaButton can't be clicked\n", Play.Run("click Add2ManaButton"));
        }

        // The mana that fills the last drop leaves no next mana pending (real time kept up with the game's).
        [Fact]
        public void TheManaThatFillsUpLeavesNoNextManaPending()
        {
            string data = Play.Save();
            MyPlayerPrefs_CS.SetInt("Mana", 4);
            MyPlayerPrefs_CS.SetString("NextMana", DateTime.UtcNow.AddSeconds(5).ToString());
            Play.Start(data);
            Assert.True(Play.Until(() => MyPlayerPrefs_CS.GetInt("Mana") == 5, 20, () => Thread.Sleep(60)));
            Assert.Equal(DateTime.MinValue.ToString(), MyPlayerPrefs_CS.GetString("NextMana"));
        }

        // The last mana spent on a fight: back on the map FIGHT is greyed out and takes no click, and
        // the video for 2 is offered.
        [Fact]
        public void WithNoManaFightCannotBeClickedAndAVideoGivesTwo()
        {
            string data = Play.Save();
            MyPlayerPrefs_CS.SetInt("Mana", 1);
            MyPlayerPrefs_CS.SetString("NextMana", DateTime.UtcNow.AddMinutes(10).ToString());
            Play.Start(data);
            Play.Run("click PlayButton", "click BossRushFooterButton", "wait 1", "click FightButton", "wait 1", "click StartButton");
            Assert.True(Play.Until(() => Play.Alpha("BossRushPanel") == 1, 90));
            Play.Run("click CloseButton", "wait 1", "click BossRushFooterButton", "wait 1");
            Assert.Contains("FightButton: greyed out\n", Play.Run("show"));
            Assert.Equal("FightButton can't be clicked\n", Play.Run("click FightButton"));
            Assert.Contains("scene Map\n", Play.Run("wait 1", "show"));
            Assert.Equal(0, MyPlayerPrefs_CS.GetInt("Mana"));
            Play.Run("click Add2ManaButton", "wait 1");
            Assert.Equal(2, MyPlayerPrefs_CS.GetInt("Mana"));
        }
    }
}
