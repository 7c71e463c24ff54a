using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void MapOpensOnTheSplashWithTheSavedCoinsAndPlayShowsTheMap()
        {
            string data = Play.NewDataFolder();
            Application.persistentDataPath = data;
            MyPlayerPrefs_CS.SetInt("coins", 120);

            Play.Start(data);
            Assert.Contains("scene Map", Play.Run("show"));
            Assert.Contains("CoinsText: 120", Play.Run("show"));
            CanvasGroup splash = Play.Find<SplashMenu_CS>().GetComponent<CanvasGroup>();
            Assert.Equal(1f, splash.alpha);

            Play.Run("click SplashMenu_CS.OnPlayButtonClick", "wait 1");
            Assert.Equal(0f, splash.alpha);
            Assert.False(splash.interactable);
        }
    }
}
