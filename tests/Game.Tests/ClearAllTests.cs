using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class ClearAllTests
    {
        // Job 19: clear all (options panel) wipes the save and reloads the map; the next start is a
        // first run.
        [Fact]
        public void ClearAllWipesTheSaveAndTheNextStartIsAFirstRun()
        {
            string data = Play.Save();
            MyPlayerPrefs_CS.SetInt("coins", 9000);
            MyPlayerPrefs_CS.SetInt("dragon_1_level", 3);
            MyPlayerPrefs_CS.SetInt("MUSIC", 1);
            Play.Start(data);
            StartMenuManager_CS map = StartMenuManager_CS.Instance;
            Play.Run("click SplashMenu_CS.OnPlayButtonClick", "click StartMenuManager_CS.ShowOptions", "wait 1",
                "click ClearAll_CS.Delete", "wait 2");
            Assert.Equal("Map", SceneManager.GetActiveScene().name);
            Assert.NotSame(map, StartMenuManager_CS.Instance);
            foreach (string key in new[] { "coins", "dragon_1_level", "MUSIC", "Heros.data", "Companions.dat", "Mana" })
                Assert.False(MyPlayerPrefs_CS.HasKey(key), key);

            Play.Home(data);
            Assert.Equal("0", Play.Seen("CoinsText"));
            Assert.True(Play.Named<AudioSource>("BGMusic").isPlaying);
            Assert.Equal(-1, GameController_CS.Instance.companionsManager.LeftCompanionID);
        }
    }
}
