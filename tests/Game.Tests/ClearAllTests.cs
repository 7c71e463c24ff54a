/*
 * Fills a save with progress (coins, upgrades, chest parts, mana and rank), presses CLEAR ALL from
 * the map's options and checks through AsNew that a fresh game is shown, then boots the same data
 * again and checks it once more.
 */
using Xunit;

namespace Game.Tests
{
    public class ClearAllTests
    {
        // Job 19: CLEAR ALL in the options starts the game again from empty data, in the same
        // session (the next level opens on the controls tutorial) and after a restart.
        [Fact]
        public void ClearAllStartsTheGameAgainFromEmptyData()
        {
            string data = Play.Save();
            MyPlayerPrefs_CS.SetInt("coins", 9000);
            MyPlayerPrefs_CS.SetInt("NewFairyLevel", 5);
            MyPlayerPrefs_CS.SetInt("dragon_1_level", 3);
            MyPlayerPrefs_CS.SetInt("ChestParts1", 2);
            MyPlayerPrefs_CS.SetInt("Mana", 1);
            MyPlayerPrefs_CS.SetInt("BossRushRank", 2);
            Play.Start(data);
            // The chest parts are shown before the clear, so their absence in AsNew shows that the
            // clear took effect.
            Assert.Contains("ChestParts: 2/4\n", Play.Run("show"));
            Play.Run("click PlayButton", "click OptionsFooterButton", "wait 1", "click ClearAllButton", "wait 2");
            AsNew();
            Assert.Contains("TutorialTitle: MOVEMENT\n", Play.Run("click LevelButton1", "wait 2", "click StartButton", "wait 1", "show"));

            // The data string is booted again after the clear, and AsNew must still hold.
            Play.Start(data);
            AsNew();
        }

        static void AsNew()
        {
            string shown = Play.Run("show");
            Assert.Contains("scene Map\n", shown);
            Assert.Contains("CoinsText: 0\n", shown);
            Assert.DoesNotContain("ChestParts: 2/4", shown);
            GameController_CS game = GameController_CS.Instance;
            // Mana is back at its starting value, the rank and first hero's upgrade level are 0,
            // and the left companion id is -1.
            Assert.Equal((GameController_CS.START_MANA, 0, 0, -1),
                (game.Mana, game.BossRushRank, game.heroManager.heroesSortByID[0].upgradeLevel, game.companionsManager.LeftCompanionID));
        }
    }
}
