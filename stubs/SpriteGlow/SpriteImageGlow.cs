// Stand-in for the SpriteGlow package's UI glow: a component that keeps its settings (nothing is drawn).
using UnityEngine;

namespace SpriteGlow
{
    public class SpriteImageGlow : MonoBehaviour
    {
        public Color GlowColor { get; set; } = Color.white;
        public float GlowBrightness { get; set; } = 2f;
    }
}
