using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        // Job 1: the splash with the saved coins; PLAY shows the map, where the hidden splash takes
        // no click; back on the splash, EXIT quits.
        [Fact]
        public void MapOpensOnTheSplashWithTheSavedCoinsPlayShowsTheMapAndExitQuits()
        {
            string data = Play.NewDataFolder();
            Application.persistentDataPath = data;
            MyPlayerPrefs_CS.SetInt("coins", 120);

            Play.Start(data);
            string shown = Play.Run("show");
            Assert.Contains("scene Map\n", shown);
            Assert.Contains("CoinsText: 120\n", shown);
            CanvasGroup splash = Play.Find<SplashMenu_CS>().GetComponent<CanvasGroup>();
            Assert.Equal(1f, splash.alpha);

            Play.Run("click PlayButton", "wait 1");
            Assert.Equal(0f, splash.alpha);
            Assert.Equal("PlayButton can't be clicked\n", Play.Run("click PlayButton"));

            Play.Run("click BackButton", "wait 1");
            Assert.False(Application.isQuitting);
            Play.Run("click ExitButton");
            Assert.True(Application.isQuitting);
        }

        // The chest slots panel lies outside the footer: swapping from it goes as from the map, and
        // Back goes to the map.
        [Fact]
        public void FromTheChestPanelSwapsGoAsFromTheMapAndBackGoesToTheMap()
        {
            Play.Start(Play.Save());
            Play.Run("click PlayButton", "wait 1");
            foreach (var (press, panel) in new[] { ("SwapMenuRight", 1), ("SwapMenuLeft", 5), ("Back", 0) })
            {
                Play.Run("click StartMenuManager_CS.ShowChestPanel", "wait 1", "press " + press, "wait 1");
                Assert.Equal(panel, StartMenuManager_CS.Instance.CurrentPanel);
            }
            Assert.True(StartMenuManager_CS.Instance.ShowingMap);
        }
    }
}
