/*
 * Starts level 1 and checks the griffon's charge and flight, pickups dropped above the player, and
 * the power-ups bought with a video on the start panel. The waits pass Play.Shield as the step
 * action, so the player is shielded again on every step of the wait. Video power-ups are stored as
 * DateTime.ToBinary strings under the G_CS keys. They end once the server's time, moved ahead
 * through the DebugMinutes offset, is past their five minutes.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    // Jobs 11 and 12: the griffon, the pickups and the power-ups earned with a video.
    public class PowerupTests
    {
        /// <summary>
        /// Opens level 1's start panel, then starts the match.
        /// </summary>
        static void StartLevel1(string data)
        {
            Play.ToLevel(data, 1);
            Play.Run("click PanelStartController_CS.StartGame");
        }

        [Fact]
        public void TheGriffonChargesAsEnemiesFallThenIsInvokedAndFliesAcross()
        {
            string data = Play.Save();
            MyPlayerPrefs_CS.SetInt("upgradesStart", 5); // bullets upgraded: the charge fills well before the boss
            StartLevel1(data);
            UnityEngine.UI.Image charge = Play.Find<GriffonIndicator_CS>().fillBar;
            // First waits only for some charge, so the hidden button can be checked while it is
            // partly filled.
            Assert.True(Play.Until(() => charge.fillAmount > 0, 20, Play.Shield));
            Assert.Equal(0, Play.Alpha("GriffonButton"));
            Assert.True(Play.Until(() => Play.Alpha("GriffonButton") == 1, 50, Play.Shield));
            // The button shows only once the bar is full.
            Assert.Equal(1, charge.fillAmount);

            // The input is named Griffin, while the button and sprite objects are named Griffon.
            Play.Run("press Griffin", "wait 0.5");
            Assert.NotNull(GameObject.Find("GriffonSprite"));
            Assert.Equal(0, Play.Alpha("GriffonButton"));
            RectTransform button = Play.Named<RectTransform>("GriffonButton");
            Vector2 at = button.anchoredPosition;
            Play.Run("wait 3");
            Assert.Equal(at, button.anchoredPosition); // the hidden button stays still
            Assert.Null(GameObject.Find("GriffonSprite"));
            // The bar is allowed up to 0.2, because charging resumes during the 3 s flight.
            Assert.InRange(charge.fillAmount, 0, .2f); // charging again from empty
            Assert.Equal(0, Play.Alpha("GriffonButton"));
        }

        /// <summary>
        /// BulletDouble shows no checked message; only the two-gun check below tells it took
        /// effect.
        /// </summary>
        [Theory]
        [InlineData(PowerupTypes.PowerUpBullet, "BULLETS\nSecondRow: LEVEL 2")]
        [InlineData(PowerupTypes.Magnet, "Magnet\nSecondRow: EQUIPPED")]
        [InlineData(PowerupTypes.Shield, "Shield\nSecondRow: EQUIPPED")]
        [InlineData(PowerupTypes.BulletDouble, null)]
        public void APickupDroppedAboveThePlayerFallsToItAndTakesEffect(PowerupTypes type, string message)
        {
            StartLevel1(Play.Save());
            Transform player = Player_CS.Instance.transform;
            // The pickup is spawned 2 units above the player, in the path of its fall.
            Powerup_CS drop = Object.Instantiate(Player_CS.Instance.PowerupManager.GetPowerupPrefabOfType(type), player.position + Vector3.up * 2, Quaternion.identity);
            drop.gameObject.SetActive(true); // as an enemy shot down above the player drops it
            // Each step moves the player sideways under the drop at its own height. The wait ends
            // when the pickup is destroyed on being taken, which Unity's null check sees.
            Assert.True(Play.Until(() => drop == null, 5, () => { Play.Shield(); if (drop != null) Play.Steer(new Vector3(drop.transform.position.x, player.position.y)); }));
            // Steering at its own position sets both axes to 0, so the player stops and its shots
            // line up in rows.
            Play.Steer(player.position);
            string shown = Play.Run("wait 0.3", "show");

            if (message != null)
                Assert.Contains("FirstRow: " + message + "\n", shown);
            Assert.Equal(type == PowerupTypes.Magnet, GameObject.Find("MagnetEffect") != null);
            // Only shots within 3 units above the player are kept, those fired recently, after the
            // pickup.
            Vector3[] shots = Object.FindObjectsOfType<PlayerBullet_CS>().Select(b => b.transform.position).Where(b => b.y < player.position.y + 3).ToArray();
            // Two guns means some pair of shots at the same height, 0.54 apart in x; for example,
            // shots at (0, y) and (0.54, y) match.
            bool twoGuns = shots.Any(a => shots.Any(b => Mathf.Abs(b.y - a.y) < .01f && Mathf.Abs(b.x - a.x - .54f) < .01f));
            Assert.Equal(type == PowerupTypes.BulletDouble, twoGuns);
        }

        // Shield, magnet and griffin each for a video on the start panel: a second click is refused
        // while it runs, the time left is shown again in the next level and after a restart, and
        // each ends when the server's time passes five minutes.
        [Fact]
        public void VideoPowerupsAreEquippedInPlayUntilFiveMinutesOfServerTimeHavePassed()
        {
            string data = Play.Save();
            Play.ToLevel(data, 1);
            // The three timers count down from 5:00, so after about 2 s they read 04:57 or 04:58.
            Play.Run("click ShieldTimer", "click MagnetTimer", "click GriffonTimer", "wait 2");
            string shown = Play.Run("show");
            foreach (string timer in new[] { "Shield", "Magnet", "Griffon" })
                Assert.Matches(timer + @"TimerText: 04:5[78]\n", shown);
            string saved = MyPlayerPrefs_CS.GetString(G_CS.MAGNET_TIME);
            // A second click on the running magnet must leave its saved end time as it was.
            Play.Run("click MagnetTimer", "wait 1");
            Assert.Equal(saved, MyPlayerPrefs_CS.GetString(G_CS.MAGNET_TIME));
            foreach (string key in new[] { G_CS.SHIELD_TIME, G_CS.MAGNET_TIME, G_CS.GRIFFIN_TIME })
                Assert.InRange((DateTime.FromBinary(long.Parse(MyPlayerPrefs_CS.GetString(key))) - DateTime.UtcNow).TotalSeconds, 290, 301);
            Play.Run("click StartButton", "wait 1");
            Assert.NotNull(GameObject.Find("ShieldEffect"));
            Assert.NotNull(GameObject.Find("MagnetEffect"));
            // A video griffon starts the match fully charged, with its button shown.
            Assert.Equal(1, Play.Alpha("GriffonButton"));

            Play.ToLevel(data, 1);
            shown = Play.Run("show");
            foreach (string timer in new[] { "Shield", "Magnet", "Griffon" })
                Assert.Matches(timer + @"TimerText: 0[45]:[0-5][0-9]\n", shown);

            MyPlayerPrefs_CS.SetInt("DebugMinutes", 6); // the server's clock 6 minutes on
            Play.ToLevel(data, 1);
            // Once the time has run out, each timer shows its power-up's name again instead of a
            // countdown.
            Assert.Contains("ShieldTimerText: SHIELD\nMagnetTimerText: MAGNET\nGriffonTimerText: GRIFFIN\n", Play.Run("show"));
            Play.Run("click StartButton", "wait 1");
            Assert.Null(GameObject.Find("ShieldEffect"));
            Assert.Null(GameObject.Find("MagnetEffect"));
            // The griffon from the video is gone too: its button stays hidden.
            Assert.Equal(0, Play.Alpha("GriffonButton"));
        }
    }
}
