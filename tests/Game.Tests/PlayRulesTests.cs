/*
 * Each theory seeds one saved value (the difficulty increase, chest restarts or a best score),
 * boots on that save and drives the level controllers directly rather than playing. Results are
 * read back from the saved values or from the text the host's show command prints.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The rules the play jobs rest on: the difficulty and the best scores.
    public class PlayRulesTests
    {
        /// <summary>
        /// The rows fit a rise of level/1000 on a win and a fall of 0.02 on a death, clamped to
        /// 0.05..1: 0.05 won at level 10 gives 0.06, 0.999 won at level 18 would pass 1 and is held
        /// there, 0.5 lost gives 0.48, and 0.05 lost stays at the floor.
        /// </summary>
        [Theory]
        [InlineData(0.05f, 10, true, 0.06f)]
        [InlineData(0.5f, 4, false, 0.48f)]
        [InlineData(0.999f, 18, true, 1f)]
        [InlineData(0.05f, 1, false, 0.05f)]
        public void AWonLevelRaisesTheDifficultyIncreaseByItsNumberAndADeathLowersItByAFiftiethKeptIn5To100Percent(float increase, int level, bool won, float next)
        {
            string data = Play.Save();
            MyPlayerPrefs_CS.SetFloat("DifficultyIncrease", increase);
            Play.Start(data);
            // The level is set first, because the win's rise depends on its number.
            GameController_CS.Instance.SetLevel(level);
            GameController_CS.Instance.SetDifficultyIncrease(won);
            // Compared to 4 decimal places, since float sums such as 0.05 + 0.01 are not exact.
            Assert.Equal(next, MyPlayerPrefs_CS.GetFloat("DifficultyIncrease"), 4);
        }

        /// <summary>
        /// Traced through the rows: level 2 times 1.5 is 3; with one chest renewed, times (1 + 1.8)
        /// is 8.4, shown as 8; level 3 times 1.05 times (1 + 3.6) is 14.49, shown as 14.
        /// </summary>
        [Theory]
        [InlineData(2, 0.5f, 0, 3)]
        [InlineData(2, 0.5f, 1, 8)]
        [InlineData(3, 0.05f, 2, 14)]
        public void ALevelsDifficultyIsItsNumberRaisedByTheIncreaseAndBy180PercentForEachChestRenewed(int level, float increase, int restarts, int difficulty)
        {
            string data = Play.Save();
            MyPlayerPrefs_CS.SetFloat("DifficultyIncrease", increase);
            MyPlayerPrefs_CS.SetInt("ChestRestarts" + level, restarts);
            Play.ToLevel(data, level);
            Assert.Equal(difficulty, InGameLevelController_CS.Instance.GetDifficulty());
        }

        /// <summary>
        /// The best must show the higher value while the match runs, before EndLevel writes it to
        /// the save.
        /// </summary>
        [Theory]
        [InlineData(100, 250, 250, true)]
        [InlineData(300, 250, 300, false)]
        public void AnEndedLevelKeepsTheHigherOfItsBestAndTheMatchScoreAndSaysNewRecordOnlyWhenBeaten(int best, int score, int kept, bool record)
        {
            string data = Play.Save();
            MyPlayerPrefs_CS.SetInt("BestScore3", best);
            Play.ToLevel(data, 3);
            Play.Run("click PanelStartController_CS.StartGame");
            InGameLevelController_CS.Instance.AddScore(score);
            Assert.Contains("BestScore: BEST " + Mathf.Max(best, score) + "\n", Play.Run("show"));
            InGameLevelController_CS.Instance.EndLevel();
            // The wait lets the end screen come up, so its record line can be read.
            Play.Run("wait 2");
            Assert.Equal(kept, MyPlayerPrefs_CS.GetInt("BestScore3"));
            Assert.Equal(record, Play.Run("show").Contains("Record: NEW RECORD\n"));
        }

        /// <summary>
        /// Unlike a level, Death is checked with no wait, so both the best and the last score must
        /// be saved during that call.
        /// </summary>
        [Theory]
        [InlineData(100, 250, 250)]
        [InlineData(300, 250, 300)]
        public void AnEndlessRunKeepsTheHigherOfItsBestAndTheRunsScoreAndItsScoreAsTheLast(int best, int score, int kept)
        {
            string data = Play.Save();
            MyPlayerPrefs_CS.SetInt("EndlessBest", best);
            Play.Start(data);
            Play.Run("click GameController_CS.LoadEndless", "wait 1", "click PanelStartController_CS.StartGame");
            EndlessLevelController_CS endless = Play.Find<EndlessLevelController_CS>();
            endless.AddScore(score);
            Assert.Contains("BestText: " + Mathf.Max(best, score) + "\n", Play.Run("show"));
            endless.Death();
            Assert.Equal(kept, MyPlayerPrefs_CS.GetInt("EndlessBest"));
            Assert.Equal(score, MyPlayerPrefs_CS.GetInt("EndlessLast"));
        }
    }
}
