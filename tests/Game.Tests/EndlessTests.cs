using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Job 5: the endless run from the map.
    public class EndlessTests
    {
        [Fact]
        public void EndlessSpendsAManaAndAtDeathSavesBestAndLastAndShowsThemOnItsPanel()
        {
            string data = Play.Save();
            MyPlayerPrefs_CS.SetInt("EndlessBest", 20);
            ToEndless(data);
            Assert.Contains("scene Endless\n", Play.Run("show"));
            Assert.Contains("BestText: 20\n", Play.Run("show"));

            Play.Run("click PanelStartController_CS.StartGame");
            Assert.Equal(GameController_CS.START_MANA - 1, MyPlayerPrefs_CS.GetInt("Mana"));
            Play.Until(() => false, 15, Play.Shield);
            Assert.True(Play.Until(() => Play.Alpha("EndlessPanel") == 1, 90));

            int last = MyPlayerPrefs_CS.GetInt("EndlessLast");
            Assert.True(last > 20);
            Assert.Equal(last, MyPlayerPrefs_CS.GetInt("EndlessBest"));
            string shown = Play.Run("show");
            Assert.Contains("EndlessScore: " + last + "\n", shown);
            Assert.Contains("EndlessBest: BEST " + last + "\n", shown);
            Assert.Contains("ScoreText: " + last + "\n", shown);
        }

        // The end of the last level counts one more loop of every world, in a later loop as in the first.
        [Fact]
        public void EachEndOfTheLastLevelCountsOneMoreLoop()
        {
            string data = Play.Save();
            MyPlayerPrefs_CS.SetInt("EndlessCompletedTimes", 1);
            ToEndless(data);
            Play.Run("click PanelStartController_CS.StartGame");
            for (int level = 1; level <= Host.Prefabs.WORLDS * 6; level++)
            {
                Play.Run("click EndlessLevelController_CS.ChangeLevel"); // as the coins after each boss do
                Play.Until(() => false, 5, Play.Shield);
            }
            Assert.Equal(2, MyPlayerPrefs_CS.GetInt("EndlessCompletedTimes"));
        }

        // Boots on that save and opens the endless start panel from the map, as the endless button does.
        static void ToEndless(string data)
        {
            Play.Start(data);
            Play.Run("click SplashMenu_CS.OnPlayButtonClick", "click StartMenuManager_CS.ShowEndless", "wait 1",
                "click EndlessButton_CS.OnButtonClick", "wait 1");
        }
    }
}
