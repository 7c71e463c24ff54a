using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // The rules the menu jobs rest on: mana regeneration and its cap, hero and companion prices and
    // their saves read back, coins that do not cover a price, the server time, the offline branch.
    public class MenuRulesTests
    {
        [Fact]
        public void AManaCountdownRunningOutAddsOneAndStartsTheNext()
        {
            string data = Play.Save();
            MyPlayerPrefs_CS.SetInt("Mana", 3);
            MyPlayerPrefs_CS.SetString("NextMana", DateTime.UtcNow.AddSeconds(2).ToString());
            Play.Start(data);
            Play.Run("click SplashMenu_CS.OnPlayButtonClick", "click StartMenuManager_CS.ShowBossRush false", "wait 3");
            Assert.Equal(4, MyPlayerPrefs_CS.GetInt("Mana"));
            Assert.Matches("^19:5[0-9]$", Play.Seen("NextMana"));
        }

        [Fact]
        public void ManaDueWhileAwayStopsAtTheCapWhereNoMoreIsOffered()
        {
            string data = Play.Save();
            MyPlayerPrefs_CS.SetInt("Mana", 4);
            MyPlayerPrefs_CS.SetString("NextMana", DateTime.UtcNow.AddHours(-3).ToString());
            Play.Start(data);
            Play.Run("click SplashMenu_CS.OnPlayButtonClick", "click StartMenuManager_CS.ShowBossRush false", "wait 1");
            Assert.Equal(5, MyPlayerPrefs_CS.GetInt("Mana"));
            Assert.Equal(DateTime.MinValue.ToString(), MyPlayerPrefs_CS.GetString("NextMana"));
            Assert.Equal("", Play.Seen("NextMana"));
            Assert.False(Play.Named<Button>("Add2ManaButton").interactable);
            Assert.False(Play.Named<Button>("FacebookRefillManaButton").interactable);
        }

        // The old save's fairy level becomes the hero level; the last of the 50 levels costs
        // 50 x 100, then MAX, kept in the hero save.
        [Fact]
        public void TheOldFairyLevelIsKeptAndTheLastUpgradeReachesMax()
        {
            string data = Play.Save();
            MyPlayerPrefs_CS.SetInt("NewFairyLevel", 49);
            MyPlayerPrefs_CS.SetInt("coins", 5000);
            Play.Home(data);
            Play.Run("click HomePanel_CS.OpenHeroPopup", "wait 1");
            Assert.Equal("LV 50/50", Play.Seen("HeroLevel"));
            Assert.Equal("5000", Play.Seen("HeroPrice"));

            Play.Run("click HeroUpgrades_CS.OnUpgradeButtonClick", "wait 1");
            Assert.Equal("0", Play.Seen("CoinsText"));
            Assert.Equal("MAX", Play.Seen("HeroLevel"));

            MyPlayerPrefs_CS.SetInt("coins", 99999);
            Play.Home(data);
            Play.Run("click HomePanel_CS.OpenHeroPopup", "wait 1");
            Assert.Equal("MAX", Play.Seen("HeroLevel"));
            Assert.False(Play.Named<Button>("HeroUpgradeButton").interactable);
        }

        // The old save's dragons go left and right; a companion's price is (level + 1) x (price per
        // level + 150 for each 5 levels); putting the right one on the left swaps them, kept.
        [Fact]
        public void OldDragonsBecomeCompanionsWhoseSwapIsKept()
        {
            string data = Play.Save();
            MyPlayerPrefs_CS.SetInt("dragon_1_level", 5);
            MyPlayerPrefs_CS.SetInt("dragon_2_level", 2);
            Play.Home(data);
            Play.Run("click HomePanel_CS.OpenCompanionsPopup true", "wait 1");
            Assert.Equal("RED DRAGON", Play.Seen("CompanionName"));
            Assert.Equal("LV 6/10", Play.Seen("CompanionLevel"));
            Assert.Equal("1500", Play.Seen("CompanionPrice")); // 6 x (100 + 150)
            Play.Run("click CompanionsUpgrades_CS.ChangeCompanion 1", "wait 1");
            Assert.Equal("360", Play.Seen("CompanionPrice")); // 3 x 120
            Play.Run("click CompanionsUpgrades_CS.OnSelectButtonClick", "wait 1");

            Play.Home(data);
            Play.Run("click HomePanel_CS.OpenCompanionsPopup true", "wait 1");
            Assert.Equal("BLUE DRAGON", Play.Seen("CompanionName"));
            Assert.Equal("LV 3/10", Play.Seen("CompanionLevel"));
            Play.Run("press Back", "wait 1", "click HomePanel_CS.OpenCompanionsPopup false", "wait 1");
            Assert.Equal("RED DRAGON", Play.Seen("CompanionName"));
            Assert.Equal("LV 6/10", Play.Seen("CompanionLevel"));
        }

        // 99 coins buy nothing: bullets (150), the hero's level (100), the Ranger (5000) and the
        // Red Dragon (1000, whose button is its only guard).
        [Fact]
        public void CoinsShortOfThePriceBuyNothing()
        {
            string data = Play.Save();
            MyPlayerPrefs_CS.SetInt("coins", 99);
            Play.Home(data);
            Play.Run("click HomePanel_CS.OpenBulletsPopup", "wait 1");
            Assert.False(Play.Named<Button>("BulletsUpgradeButton").interactable);
            Play.Run("click BulletsUpgrades_CS.OnUpgradeButtonClick", "press Back", "wait 1", "click HomePanel_CS.OpenHeroPopup", "wait 1");
            Assert.False(Play.Named<Button>("HeroUpgradeButton").interactable);
            Play.Run("click HeroUpgrades_CS.OnUpgradeButtonClick", "click HeroUpgrades_CS.ChangeHero 1", "wait 1");
            Assert.False(Play.Named<Button>("HeroUpgradeButton").interactable);
            Play.Run("click HeroUpgrades_CS.OnUpgradeButtonClick", "press Back", "wait 1", "click HomePanel_CS.OpenCompanionsPopup true", "wait 1");
            Assert.False(Play.Named<Button>("CompanionUpgradeButton").interactable);

            Assert.Equal("99", Play.Seen("CoinsText"));
            Assert.Equal(0, MyPlayerPrefs_CS.GetInt("upgradesStart"));
            Assert.Equal(0, GameController_CS.Instance.heroManager.heroesSortByID[0].upgradeLevel);
            Assert.False(GameController_CS.Instance.heroManager.heroesSortByID[1].unlocked);
        }

        // The server's Unix seconds plus the saved debug offsets; offline, the device's clock and no
        // boss rush.
        [Theory]
        [InlineData(true, 1563)] // 1 day 2 hours 3 minutes
        [InlineData(false, 0)]
        public void TheServerTimeIsTheServersSecondsPlusTheDebugOffsets(bool online, int minutes)
        {
            string data = Play.Save();
            MyPlayerPrefs_CS.SetInt("DebugDay", 1);
            MyPlayerPrefs_CS.SetInt("DebugHours", 2);
            MyPlayerPrefs_CS.SetInt("DebugMinutes", 3);
            Play.Start(data, online);
            Play.Run("click DebugTimePanel.ShowDebug");
            DateTime today = DateTime.Parse(Play.Seen("TodayText"));
            Assert.InRange((today - DateTime.UtcNow).TotalMinutes, minutes - 0.1, minutes + 0.1);
            Assert.Equal(online, GameController_CS.Instance.serverDate.Connected);
            Assert.Equal(online, GameController_CS.Instance.BossRushActive);
        }

        // Asked with no server: 5 s of "CONNECTING...", then "NO CONNECTION" with a grey icon for
        // 2 s; the game's time runs again meanwhile.
        [Fact]
        public void AFailedCheckShowsNoConnectionAndLetsTheGameRunAgain()
        {
            Play.Start(Play.Save(), online: false);
            Play.Run("click GetServerDate_CS.CheckConnection", "wait 4");
            Assert.Equal("CONNECTING...", Play.Seen("ConnectingText"));
            Assert.Equal(0f, Time.timeScale);

            Play.Run("wait 1.5");
            Assert.Equal("NO CONNECTION", Play.Seen("ConnectingText"));
            Assert.Equal(Color.grey, Play.Named<Image>("WifiIcon").color);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(GameController_CS.Instance.serverDate.Connected);

            Play.Run("wait 2");
            Assert.Null(Play.Seen("ConnectingText"));
        }
    }
}
