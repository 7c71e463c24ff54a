using UnityEngine;
using UnityEngine.UI;

public class SteamLeaderboardTemplate_CS : MonoBehaviour
{
    [SerializeField]
    private Text _rank;
    [SerializeField]
    private Image _image;
    [SerializeField]
    private Text _name;
    [SerializeField]
    private Text _score;

    /// <summary>
    /// The picture's sprite rect is used as the cut from the avatar texture, so the avatar must be
    /// at least that size.
    /// </summary>
    public void SetRow(int rank, Texture2D texture, string name, int score)
    {
        _rank.text = rank.ToString();
        _name.text = name;
        _score.text = score.ToString();
        if (texture != null)
        {
            _image.overrideSprite = Sprite.Create(texture, _image.sprite.rect, Vector2.one / 2f);
            // The rows set the picture upside down (180 degrees) when a texture is set, the same on
            // each call; a row with no texture keeps its own orientation.
            _image.transform.localEulerAngles = new Vector3(0, 0, 180);
       }
    }
}
