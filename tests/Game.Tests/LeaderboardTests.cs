using Xunit;

namespace Game.Tests
{
    public class LeaderboardTests
    {
        // Job 16: the total and endless scores uploaded at the end of a run are on their Steam
        // boards when the map comes back.
        [Fact]
        public void UploadedTotalAndEndlessScoresAreShownOnTheirBoards()
        {
            Play.Start(Play.Save());
            Play.Run("click SplashMenu_CS.OnPlayButtonClick", "click Social_CS.ReportTotalScore 5000",
                "click Social_CS.ReportEndlessScore 1234", "click GameController_CS.LoadMap", "wait 2",
                "click StartMenuManager_CS.ShowSteamLeaderboard", "wait 1");
            Assert.Equal("1", Play.Seen("RowRank"));
            Assert.Equal("Player", Play.Seen("RowName"));
            Assert.Equal("5000", Play.Seen("RowScore"));

            Play.Run("click SteamLeaderboard_CS.OnEndlessButtonClick", "wait 1");
            Assert.Equal("1234", Play.Seen("RowScore"));
        }
    }
}
