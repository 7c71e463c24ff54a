/*
 * Checks that the sound settings chosen in the options survive a restart. One boot on a fresh save
 * turns music and effects off and moves both sliders. A second boot on the same data folder reads
 * them back from the two audio sources and from every toggle and slider in the scene. The two
 * helpers gather those controls from all options menus at once.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class OptionsTests
    {
        // Job 14: music and effects turned off and their volumes set in the options are kept.
        [Fact]
        public void MusicAndEffectsOffAndTheirVolumesAreKept()
        {
            string data = Play.Save();
            Play.Start(data);
            Assert.True(Play.Named<AudioSource>("BGMusic").isPlaying);
            // The slider clicks carry the value to set, so 0.3 and 0.6 are the volumes that must
            // come back after the restart.
            Play.Run("click OptionsButton", "wait 1", "click MusicToggle", "click EffectsToggle", "click MusicSlider 0.3", "click EffectsSlider 0.6");
            string shown = Play.Run("show");
            Assert.Contains("MusicToggle: off\nEffectsToggle: off\nMusicSlider: 0.30\nEffectsSlider: 0.60\n", shown);
            Assert.False(Play.Named<AudioSource>("BGMusic").isPlaying);
            Assert.Equal(new[] { false, false, false, false }, Toggles()); // both options menus follow

            // Booting again on the same folder, with no new save, makes the game read the options
            // from what the first run stored.
            Play.Start(data);
            Play.Run("wait 1");
            Assert.False(Play.Named<AudioSource>("BGMusic").isPlaying);
            Assert.Equal(0.3f, Play.Named<AudioSource>("BGMusic").volume);
            Assert.Equal(0.6f, Play.Named<AudioSource>("SFXManager").volume);
            Assert.Equal(new[] { false, false, false, false }, Toggles());
            Assert.Equal(new[] { 0.3f, 0.3f }, Sliders("MusicSlider"));
            Assert.Equal(new[] { 0.6f, 0.6f }, Sliders("EffectsSlider"));
        }

        /// <summary>
        /// The order FindObjectsOfType returns does not matter here, because every expected entry
        /// is the same.
        /// </summary>
        static bool[] Toggles() => Object.FindObjectsOfType<Toggle>().Select(t => t.isOn).ToArray();

        /// <summary>
        /// Two values are expected, one slider of that name in each options menu.
        /// </summary>
        static float[] Sliders(string name) => Object.FindObjectsOfType<Slider>().Where(s => s.name == name).Select(s => s.value).ToArray();
    }
}
