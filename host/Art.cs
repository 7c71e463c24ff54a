using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    // Blank placeholder art for the scenes and prefabs (the game's art is not part of the scripts).
    public static class Art
    {
        public static Sprite Blank(string name)
        {
            Sprite sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
            sprite.name = name;
            return sprite;
        }

        // An image that shows a part of itself, as a bar or a gauge does.
        public static Image Filled(Image image)
        {
            image.type = Image.Type.Filled;
            return image;
        }
    }
}
