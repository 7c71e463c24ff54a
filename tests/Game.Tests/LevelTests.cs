using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Jobs 2, 3 and 4: a level played to its end panel, a death in it, and the pause.
    public class LevelTests
    {
        static void StartLevel1()
        {
            Play.ToLevel(Play.Save(), 1);
            Play.Run("click StartButton");
        }

        static bool EndPanel() => Play.Alpha("PanelEnd") == 1;

        [Fact]
        public void ALevelGoesThroughWavesMiniBossAndBossToTheEndPanelAndSavesTheBest()
        {
            StartLevel1();
            float start = Time.time;
            Assert.True(Play.Until(() => Play.Find<BigEnemy_CS>() != null, 40, Play.Shield));
            Assert.InRange(Time.time - start, 25, 30);
            Assert.True(Play.Until(() => Play.Find<BossController_CS>() != null, 40, Play.Shield));
            Assert.InRange(Time.time - start, 60, 61);
            Assert.True(Play.Until(EndPanel, 60, Play.Shield));

            int score = MyPlayerPrefs_CS.GetInt("BestScore1"), coins = MyPlayerPrefs_CS.GetInt("coins");
            Assert.True(score > 500 && coins > 0); // the boss gives 500: the rest came from enemies shot down
            string shown = Play.Run("show");
            Assert.Contains("PanelTitle: LEVEL 1\nCOMPLETED\n", shown);
            Assert.Contains("Score: " + score + "\n", shown);
            Assert.Contains("CoinsEarned: " + coins + "\n", shown);
            Assert.Contains("Record: NEW RECORD\n", shown);
            Assert.Contains("MapButtonText: NEXT\n", shown);
            Assert.Equal(1, MyPlayerPrefs_CS.GetInt("LevelBeaten"));

            shown = Play.Run("click MapButton", "wait 1", "show");
            Assert.Contains("scene Map\n", shown);
            Assert.DoesNotContain("scoreText", shown); // the match's score stays with the level
        }

        // The player under the mini-boss shoots it down before the boss comes: nothing of it is left.
        [Fact]
        public void AMiniBossShotDownLeavesNothingBehind()
        {
            StartLevel1();
            Assert.True(Play.Until(() => Play.Find<BigEnemy_CS>() != null, 40, Play.Shield));
            Transform player = Player_CS.Instance.transform;
            Assert.True(Play.Until(() => Play.Find<BigEnemy_CS>() == null, 30, () => { Play.Steer(new Vector3(Play.Find<BigEnemy_CS>().transform.position.x, player.position.y)); Play.Shield(); }));
            Play.Steer(player.position);
            Assert.Null(Play.Find<BossController_CS>());
            Play.Run("wait 0.1");
            Assert.Null(GameObject.Find("BigEnemyPivot"));
        }

        // After a continue, Back pauses (the hidden end panel no longer answers it) and Back again
        // resumes; at the next death Back on the end panel goes to the map.
        [Fact]
        public void DyingShowsGameOverWithContinueThenRestartOrBackToTheMap()
        {
            StartLevel1();
            Assert.True(Play.Until(EndPanel, 90));
            Assert.Contains("PanelTitle: GAME OVER\n", Play.Run("show"));
            Assert.Equal(1, Play.Alpha("ContinuePanel"));
            Play.Run("click NoButton", "click RetryButton", "wait 1");
            string shown = Play.Run("show");
            Assert.Contains("scene Levels\n", shown);
            Assert.Contains("scoreText: \n", shown);
            Assert.Equal(1, Play.Alpha("PanelStart"));
            Assert.Equal(0, Play.Alpha("PanelEnd"));

            Play.Run("click StartButton");
            Assert.True(Play.Until(EndPanel, 90));
            Play.Run("click ContinueButton", "wait 4.5");
            Assert.Equal(0, Play.Alpha("PanelEnd"));
            Assert.True(Player_CS.Instance.IsPlayerAlive && Player_CS.Instance.IsShieldActive);
            Assert.True(GameController_CS.Instance.IsPlaying());

            Play.Run("press Back", "wait 1");
            Assert.Equal(1, Play.Alpha("PausePanel"));
            Assert.Contains("PauseTimer: 3\n", Play.Run("press Back", "wait 0.5", "show"));
            Play.Run("wait 3");
            Assert.True(GameController_CS.Instance.IsPlaying());

            Assert.True(Play.Until(EndPanel, 90));
            Play.Run("press Back", "wait 1");
            Assert.Contains("scene Map\n", Play.Run("show"));
        }

        [Fact]
        public void PauseStopsThePlayAndResumeCountsThreeTwoOneBeforeItGoesOn()
        {
            StartLevel1();
            // A meteor aimed at the still player may fall before the pause, as the server's answer lands on a varying frame.
            Play.Shield();
            Play.Run("wait 2", "click PauseButton", "wait 1");
            Assert.Equal(1, Play.Alpha("PausePanel"));
            float time = Time.time;
            Transform bullet = Play.Find<PlayerBullet_CS>().transform;
            Vector3 at = bullet.position;
            Play.Run("wait 2");
            Assert.Equal(time, Time.time);
            Assert.Equal(at, bullet.position);

            Play.Run("click ResumeButton");
            foreach (string count in new[] { "3", "2", "1", "GO!" })
            {
                Assert.Contains("PauseTimer: " + count + "\n", Play.Run("wait 0.5", "show"));
                Assert.Equal(time, Time.time);
                Play.Run("wait 0.5");
            }
            Play.Run("wait 1");
            Assert.DoesNotContain("PauseTimer", Play.Run("show"));
            Assert.Equal(0, Play.Alpha("PausePanel"));
            Assert.True(Time.time > time);
            Transform timer = GameObject.Find("PauseTimer").transform;
            Vector3 scale = timer.localScale;
            Assert.False(Play.Until(() => timer.localScale != scale, 1.5f)); // the count's pulse has stopped
        }
    }
}
