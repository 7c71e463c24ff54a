using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // Job 13: the chest the boss leaves, taken in play and shown on the map.
    public class ChestTests
    {
        [Fact]
        public void TheChestLeftByTheBossIsTakenInPlayAndShownOnTheMap()
        {
            Play.ToLevel(Play.Save(), 1);
            Play.Run("click PanelStartController_CS.StartGame");
            Assert.True(Play.Until(() => Play.Find<PowerupChest_CS>() != null, 100, Play.Shield));
            Assert.True(Play.Until(() => Play.Find<PowerupChest_CS>() == null, 20, () => Play.Steer(Play.Find<PowerupChest_CS>().transform.position)));
            Play.Steer(Player_CS.Instance.transform.position);
            Assert.Equal(1, MyPlayerPrefs_CS.GetInt("ChestParts1"));

            Assert.True(Play.Until(() => Play.Alpha("PanelEnd") == 1, 20));
            Play.Run("click PanelEndController_CS.ToMap", "wait 1", "click SplashMenu_CS.OnPlayButtonClick", "wait 1");
            string shown = Play.Run("show");
            Assert.Contains("scene Map\n", shown);
            Assert.Contains("ChestParts: 1/4\n", shown);
        }

        // Chests left alone hop about the screen, then fly off it.
        [Fact]
        public void ChestsLeftAloneFlyOffTheScreen()
        {
            Play.ToLevel(Play.Save(), 1);
            Play.Run("click PanelStartController_CS.StartGame");
            for (int i = 0; i < 60; i++)
                Play.Run("click InGameLevelController_CS.ShootAChest");
            PowerupChest_CS[] chests = Object.FindObjectsOfType<PowerupChest_CS>();
            Assert.True(Play.Until(() => chests.All(c => c == null || !c.IsFlying), 20, Play.Shield));
            Play.Until(() => false, 6, Play.Shield);
            foreach (PowerupChest_CS chest in chests.Where(c => c != null))
            {
                Vector3 at = Camera.main.WorldToViewportPoint(chest.transform.position);
                Assert.True(at.x < 0 || at.x > 1 || at.y < 0 || at.y > 1, "on screen at " + at);
            }
        }

        // A whole chest on the map opens its popup and pays the level's chest, then a new one is
        // put on the level.
        [Fact]
        public void AWholeChestOnTheMapPaysItsCoins()
        {
            string data = Play.Save();
            MyPlayerPrefs_CS.SetInt("ChestParts1", 4);
            Play.Start(data);
            Play.Run("click PlayButton", "wait 1", "click ChestButton", "wait 1");
            Assert.Equal("100", Play.Seen("TreasureCoins"));
            Play.Run("click TreasureOpenButton", "wait 1");
            Assert.Equal("100", Play.Seen("CoinsText"));
            Assert.DoesNotContain("ChestParts: 4/4", Play.Run("show"));
        }

        // Left and right from a level button reach the chest on that side: the first level's on its
        // left, the second's on its right.
        [Fact]
        public void EachLevelButtonLeadsSidewaysToTheChestOnThatSide()
        {
            Play.Start(Play.Save());
            Assert.StartsWith("ChestMapLeft", Chest(Play.Named<Button>("LevelButton1").navigation.selectOnLeft));
            Assert.StartsWith("ChestMapRight", Chest(Play.Named<Button>("LevelButton2").navigation.selectOnRight));
        }

        static string Chest(Component button) => button.GetComponentInParent<ChestMap_CS>().name;
    }
}
