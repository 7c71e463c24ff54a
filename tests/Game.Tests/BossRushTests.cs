/*
 * Exercises the boss-rush mode through the Play helper. Each test boots a save made by Play.Save
 * and drives the game with scripted commands such as "click", "wait", "hold", "press" and "show"
 * passed to Play.Run. SaveWithBossHp and ToFight are the shared set-up: the first boots once so
 * GameController_CS has worked out the week's maximum HP and then overwrites the stored
 * BossRushHPLong; the second boots again on the same data and walks from the splash menu into a
 * fight. Results are read back from MyPlayerPrefs_CS keys, from Play.Alpha of named panels and
 * from "Name: value" lines in the "show" text. Play.Until waits, running Play.Shield as its step,
 * until a condition holds or its limit runs out.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Jobs 6 and 15: the week's boss rush and the tutorial before its first fight; then its rules.
    public class BossRushTests
    {
        // A save whose week's boss the game has set, its HP then changed as the test needs.
        static string SaveWithBossHp(System.Func<long, long> hp, bool tutorialDone = true)
        {
            string data = Play.Save(tutorialDone);
            Play.Start(data);
            // hp is handed the week's maximum, so callers write the HP relative to it: m => m is
            // full health and m => 1 is one point from defeat.
            MyPlayerPrefs_CS.SetString("BossRushHPLong", hp(GameController_CS.Instance.MaxBossRushHPLong).ToString());
            return data;
        }

        static string ToFight(string data)
        {
            Play.Start(data);
            // The map's "show" text is taken here, with the boss-rush panel open and before the
            // fight, so callers can check BossHP and RankText on it.
            string map = Play.Run("click SplashMenu_CS.OnPlayButtonClick", "click StartMenuManager_CS.ShowBossRush false", "wait 1", "show");
            Play.Run("click FightButton", "wait 1", "click StartButton");
            return map;
        }

        /// <summary>
        /// long.Parse throws if the stored text is not a whole number.
        /// </summary>
        static long SavedHp => long.Parse(MyPlayerPrefs_CS.GetString("BossRushHPLong"));

        [Fact]
        public void AFightCostsAManaLeavesTheBossHpSavedAndAPassedRewardIsClaimedForItsCoins()
        {
            long max = 0, hp = 0;
            // The lambda also writes max and hp to the locals for the asserts below; with a
            // maximum of 100000, hp = 100000 - 5000 + 30 = 95030.
            string data = SaveWithBossHp(m => hp = (max = m) - m / 20 + 30); // 30 HP short of the first reward, at 5%
            string map = ToFight(data);
            Assert.Contains("BossHP: " + hp + "/" + max + "\n", map);
            Assert.Equal(GameController_CS.START_MANA - 1, MyPlayerPrefs_CS.GetInt("Mana"));

            // The claim panel fully showing means the fight's damage has passed the first reward.
            Assert.True(Play.Until(() => Play.Alpha("ClaimPanel") == 1, 90, Play.Shield));
            // The boss has lost at least the 30 HP it was short by and is still alive.
            Assert.InRange(SavedHp, 1, hp - 30);
            string shown = Play.Run("show");
            Assert.Contains("BossHP: " + SavedHp + "/" + max + "\n", shown);
            // This is the price of step 1 at rank 0, the same 200 checked by the price theory
            // below.
            Assert.Contains("Price: 200 COINS\n", shown);
            Play.Run("click ClaimPanel_CS.OnButtonClick", "wait 1");
            // The save starts with no coins, so the whole balance is the reward.
            Assert.Equal(200, MyPlayerPrefs_CS.GetInt("coins"));
            Assert.Equal(1, MyPlayerPrefs_CS.GetInt("RewardClaimed"));

            long left = SavedHp;
            // A second fight on the same data starts from the HP left after the first, not from
            // the value set up at the start.
            Assert.Contains("BossHP: " + left + "/" + max + "\n", ToFight(data));
        }

        [Fact]
        public void DefeatingTheWeeksBossRaisesTheRankAndBringsANewBossAtFullHp()
        {
            string data = SaveWithBossHp(m => 1);
            // The rank is shown one above the stored value: stored rank 0 reads "RankText: 1", and
            // after the win stored rank 1 reads "2".
            Assert.Contains("RankText: 1\n", ToFight(data));
            Assert.True(Play.Until(() => Play.Alpha("BossRushPanel") == 1, 30, Play.Shield));
            Assert.Equal(0, SavedHp);
            Assert.Equal(1, MyPlayerPrefs_CS.GetInt("DefeatedBossesInWeek"));

            Play.Run("click BossRushPanel_InGame_CS.ToMap", "wait 1", "click SplashMenu_CS.OnPlayButtonClick", "click StartMenuManager_CS.ShowBossRush false", "wait 1");
            string map = Play.Run("show");
            Assert.Contains("RankText: 2\n", map);
            Assert.Contains("BossHPPercentage: HP: 100.00%\n", map);
            Assert.Equal(1, MyPlayerPrefs_CS.GetInt("BossRushRank"));
            // These are rank 1's bounds: 35000 << 1 = 70000 and 65000 << 1 = 130000.
            Assert.InRange(SavedHp, 70000, 130000);
        }

        // After the defeat the rewards bar fills to the end and offers each reward once, the last one too.
        [Fact]
        public void ADefeatFillsTheRewardsBarAndOffersEachRewardOnce()
        {
            ToFight(SaveWithBossHp(m => 1));
            var offered = new System.Collections.Generic.List<int>();
            // Subscribing after ToFight records only the steps reached during this fight.
            GameController_CS.Instance.OnBossRushRewardReached += offered.Add;
            // A shown claim panel is answered half a second later with the claim button; the wait
            // ends when step 6, the last, has been claimed.
            Assert.True(Play.Until(() => MyPlayerPrefs_CS.GetInt("RewardClaimed") == 6, 60, () => { if (Play.Alpha("ClaimPanel") == 1) Play.Run("wait 0.5", "click ClaimButton"); else Play.Shield(); }));
            Play.Run("wait 2");
            Assert.Equal(new[] { 4, 5, 6 }, offered.GetRange(offered.Count - 3, 3));
            // The extra two seconds of play must not offer step 6 a second time.
            Assert.Single(offered, 6);
        }

        // Time's up grows into view even when the player pauses as it comes.
        [Fact]
        public void TimesUpIsShownWhenThePlayerPausesAsItComes()
        {
            // At full HP the boss outlasts the timer, so time's up is reached.
            ToFight(SaveWithBossHp(m => m));
            Transform label = Play.Find<BossRushTimer_CS>().transform.Find("TimeElapsed");
            Assert.True(Play.Until(() => label.GetComponent<UnityEngine.UI.Text>().enabled, 80, Play.Shield));
            Play.Run("click PauseButton", "wait 1");
            Assert.Equal(0, Time.timeScale);
            // Time.timeScale is now 0, so this checks that the label reached full size despite the
            // pause.
            Assert.True(label.localScale.x >= 1);
        }

        [Fact]
        public void TheTutorialRunsBeforeTheFirstFightAndStartsItWhenDone()
        {
            ToFight(Play.Save(tutorialDone: false));
            Play.Run("wait 0.5");
            Assert.Equal(1, Play.Alpha("Tutorial"));
            string shown = Play.Run("show");
            Assert.Contains("TutorialTitle: MOVEMENT\n", shown);
            Assert.Contains("TutorialHelps: USE THE ARROW KEYS TO MOVE\n", shown);
            // No boss is spawned while the tutorial runs.
            Assert.Null(Play.Find<BossController_CS>());

            float x = Player_CS.Instance.transform.position.x;
            // Each pair is the input to perform and the title expected once that step is done.
            foreach (var (keys, next) in new[] { ("hold HorizontalAxis -1", "SPEED UP"), ("hold SpeedUp 1", "GRIFFIN"), ("press Griffin", "TELEPORT"), ("press TeletransportLeft", "IT'S TIME TO GO!") })
            {
                // Both axes are released after each step so the next one starts from rest.
                Play.Run("wait 1", keys, "wait 2.5", "hold HorizontalAxis 0", "hold SpeedUp 0");
                Assert.Contains("TutorialTitle: " + next + "\n", Play.Run("show"));
            }
            Assert.True(Player_CS.Instance.transform.position.x < x - 1); // the arrow kept held moved the player on
            Play.Run("wait 2.5");
            Assert.True(MyPlayerPrefs_CS.HasKey("TutorialCompleted"));
            Assert.Equal(0, Play.Alpha("Tutorial"));
            Assert.NotNull(Play.Find<BossController_CS>());
        }

        [Theory]
        [InlineData(2, 0, 1)]
        [InlineData(2, 1, 2)]
        [InlineData(0, 0, 0)]
        public void ANewServerWeekBringsAFreshBossAndLowersTheRankOnlyIfNoBossFellInTheWeekBefore(int rank, int defeated, int newRank)
        {
            // Prefs are changed after this boot; the reboot below reads them as the week before.
            string data = SaveWithBossHp(m => 1);
            int week = MyPlayerPrefs_CS.GetInt("LastActiveBossWeek");
            MyPlayerPrefs_CS.SetInt("BossRushRank", rank);
            MyPlayerPrefs_CS.SetInt("DefeatedBossesInWeek", defeated);
            // A nonzero claimed step shows that the new week resets it.
            MyPlayerPrefs_CS.SetInt("RewardClaimed", 3);
            MyPlayerPrefs_CS.SetInt("DebugDay", 7); // the server's clock a week on
            Play.Start(data);
            Assert.NotEqual(week, MyPlayerPrefs_CS.GetInt("LastActiveBossWeek"));
            Assert.Equal(newRank, MyPlayerPrefs_CS.GetInt("BossRushRank"));
            Assert.Equal(0, MyPlayerPrefs_CS.GetInt("DefeatedBossesInWeek"));
            Assert.Equal(0, MyPlayerPrefs_CS.GetInt("RewardClaimed"));
            // The new boss starts at the week's full HP.
            Assert.Equal(MyPlayerPrefs_CS.GetString("MaxBossHPLong"), SavedHp.ToString());
        }

        [Fact]
        public void TheBossHpIsTheSameForAWeekAndRankAndItsRangeDoublesWithEachRank()
        {
            Play.Start(Play.Save());
            GameController_CS game = GameController_CS.Instance;
            // Only week and rank vary; the HP read back is the maximum for those inputs.
            long Hp(int week, int rank) { game.SetBossRushData(week, 5, rank, 0); return game.MaxBossRushHPLong; }
            // The same week and rank give the same HP, call after call.
            Assert.Equal(Hp(10, 0), Hp(10, 0));
            for (int rank = 0; rank < 5; rank++)
                Assert.InRange(Hp(10, rank), 35000L << rank, (65000L << rank) - 1);
        }

        [Theory]
        [InlineData(0, 1, 200)]
        [InlineData(0, 6, 4000)]
        [InlineData(1, 2, 900)]
        [InlineData(3, 4, 6750)]
        public void ARewardPaysItsStepOfTheTreasureGrowingByHalfWithEachRank(int rank, int step, int coins)
        {
            Play.Start(Play.Save());
            GameController_CS.Instance.SetRank(rank);
            // Rank 0's first and last steps pay 200 and 4000; the other rows check step 2 at rank
            // 1 and step 4 at rank 3.
            Assert.Equal(coins, GameController_CS.Instance.GetBossRushRewardPrice(step));
        }

        [Fact]
        public void AClaimedRewardIsPaidOnceAndOnlyStepsAboveTheLastClaimedPay()
        {
            Play.Start(Play.Save());
            GameController_CS game = GameController_CS.Instance;
            game.ClaimReward(2);
            game.ClaimReward(2);
            game.ClaimReward(1);
            // Only the first claim of step 2 paid; the repeat and the lower step 1 added nothing.
            Assert.Equal(game.GetBossRushRewardPrice(2), MyPlayerPrefs_CS.GetInt("coins"));
            game.ClaimReward(3);
            Assert.Equal(game.GetBossRushRewardPrice(2) + game.GetBossRushRewardPrice(3), MyPlayerPrefs_CS.GetInt("coins"));
        }
    }
}
