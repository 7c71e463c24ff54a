/*
 * Drives the home panel's bullets, hero and companion popups through the host's click commands.
 * Purchases are paid with coins seeded in the save. Prices, levels and coin totals are read from
 * the text the show command prints. The hero and companion tests boot a second time on the same
 * data folder, so the choice, level and side must have been saved. The two helpers read the hero
 * coin bar's width and take a companion by id from the game controller.
 */
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class UpgradeTests
    {
        // Job 8: a bullet upgrade costs (level + 1) x 150 coins.
        [Fact]
        public void BulletsAreUpgradedWithCoins()
        {
            string data = Play.Save();
            MyPlayerPrefs_CS.SetInt("coins", 1000);
            Play.Home(data);
            Play.Run("click HomePanel_CS.OpenBulletsPopup", "wait 1");
            // The saved upgradesStart of 0 shows as LV 1, so the price is (0 + 1) x 150.
            Assert.Equal("LV 1/10", Play.Seen("BulletsLevel"));
            Assert.Equal("150", Play.Seen("BulletsPrice"));

            Play.Run("click BulletsUpgrades_CS.OnUpgradeButtonClick", "wait 1");
            // 1000 - 150 = 850; then upgradesStart is 1, shown as LV 2 and priced at (1 + 1) x 150
            // = 300.
            Assert.Equal("850", Play.Seen("CoinsText"));
            Assert.Equal("LV 2/10", Play.Seen("BulletsLevel"));
            Assert.Equal("300", Play.Seen("BulletsPrice"));
            Assert.Equal(1, MyPlayerPrefs_CS.GetInt("upgradesStart"));
        }

        // Job 9: the Ranger is unlocked, selected and upgraded, and is still the hero after a restart.
        [Fact]
        public void AHeroIsUnlockedSelectedUpgradedAndKept()
        {
            string data = Play.Save();
            MyPlayerPrefs_CS.SetInt("coins", 6000);
            Play.Home(data);
            // Hero index 1 is the Ranger, still locked, so the upgrade button reads UNLOCK and
            // carries the unlock price.
            Play.Run("click HomePanel_CS.OpenHeroPopup", "wait 1", "click HeroUpgrades_CS.ChangeHero 1", "wait 1");
            Assert.Equal("RANGER", Play.Seen("HeroName"));
            Assert.Equal("UNLOCK", Play.Seen("HeroUpgradeText"));
            Assert.Equal("5000", Play.Seen("HeroPrice"));
            Assert.Equal(64, CoinBar(), 2); // 1.6 of the best 2.5 coins, both boosted by 1.3

            // The order matters: the first click unlocks for 5000, the Ranger is then selected,
            // and the second click is its first upgrade, costing 150.
            Play.Run("click HeroUpgrades_CS.OnUpgradeButtonClick", "click HeroUpgrades_CS.OnSelectButtonClick",
                "click HeroUpgrades_CS.OnUpgradeButtonClick", "wait 1");
            Assert.Equal("850", Play.Seen("CoinsText")); // 6000 - 5000 - 150

            Play.Home(data);
            Play.Run("click HomePanel_CS.OpenHeroPopup", "wait 1");
            Assert.Equal("RANGER", Play.Seen("HeroName"));
            // After that one upgrade the Ranger shows LV 2, priced at 2 x 150 = 300.
            Assert.Equal("LV 2/50", Play.Seen("HeroLevel"));
            Assert.Equal("UPGRADE", Play.Seen("HeroUpgradeText"));
            Assert.Equal("300", Play.Seen("HeroPrice"));
            Assert.Equal(64, CoinBar(), 2); // the same boost after a restart
            // The select button is off because the Ranger is already the chosen hero.
            Assert.False(Play.Named<Button>("HeroSelectButton").interactable);
        }

        // Job 10: the Red Dragon is unlocked (and goes to the empty left side), upgraded, moved to
        // the right, and is still there after a restart.
        [Fact]
        public void ACompanionIsUnlockedUpgradedMovedRightAndKept()
        {
            string data = Play.Save();
            MyPlayerPrefs_CS.SetInt("coins", 1500);
            Play.Home(data);
            // The true argument opens the left side and false the right; here the left side is
            // empty.
            Play.Run("click HomePanel_CS.OpenCompanionsPopup true", "wait 1");
            Assert.Equal("RED DRAGON", Play.Seen("CompanionName"));
            Assert.Equal("1000", Play.Seen("CompanionPrice"));

            // The first click unlocks the Red Dragon for 1000 and the second upgrades it for 100.
            Play.Run("click CompanionsUpgrades_CS.OnUpgradeButtonClick", "click CompanionsUpgrades_CS.OnUpgradeButtonClick", "wait 1");
            Assert.Equal("400", Play.Seen("CoinsText")); // 1500 - 1000 - 100
            Assert.Equal("LV 2/10", Play.Seen("CompanionLevel"));
            // Unlocked with the left side empty, the dragon fills that side's preview.
            Assert.Equal(Companion(0).PreviewImage, Play.Named<Image>("LeftCompanionPreview").overrideSprite);

            // Choosing companion 0 while the popup is open for the right side moves the Red Dragon
            // there.
            Play.Run("press Back", "wait 1", "click HomePanel_CS.OpenCompanionsPopup false", "wait 1",
                "click CompanionsUpgrades_CS.ChangeCompanion 0", "wait 1", "click CompanionsUpgrades_CS.OnSelectButtonClick", "wait 1");

            Play.Home(data);
            Assert.NotEqual(Companion(0).PreviewImage, Play.Named<Image>("LeftCompanionPreview").overrideSprite);
            Assert.Equal(Companion(0).PreviewImage, Play.Named<Image>("RightCompanionPreview").overrideSprite);
            Play.Run("click HomePanel_CS.OpenCompanionsPopup false", "wait 1");
            Assert.Equal("RED DRAGON", Play.Seen("CompanionName"));
            Assert.Equal("LV 2/10", Play.Seen("CompanionLevel"));
            // At LV 2, below the first 5 levels, the price is 2 x (100 + 0) = 200.
            Assert.Equal("200", Play.Seen("CompanionPrice"));
        }

        /// <summary>
        /// The width of the coin bar's background stands for the hero's coin boost; UI objects
        /// carry a RectTransform, hence the cast.
        /// </summary>
        static float CoinBar() => ((UnityEngine.RectTransform)Play.Named<Image>("HeroCoinBarBg").transform).sizeDelta.x;

        /// <summary>
        /// Companions is indexed by id, so 0 is the Red Dragon in these tests.
        /// </summary>
        static Companion_CS Companion(int id) => GameController_CS.Instance.companionsManager.Companions[id];
    }
}
