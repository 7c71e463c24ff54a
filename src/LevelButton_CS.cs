using SpriteGlow;
using UnityEngine;
using UnityEngine.UI;

// A level on the map: the levels up to the one after the last beaten can be played.
public class LevelButton_CS : MonoBehaviour
{
    [SerializeField] int _level;
    [SerializeField] Text _levelText;

    SpriteImageGlow _glow;

    void Awake()
    {
        _levelText.text = _level.ToString();
        GetComponent<Button>().interactable = _level <= MyPlayerPrefs_CS.GetInt("LevelBeaten") + 1;

        _glow = GetComponent<Image>().AddGlow(GetComponentInParent<LevelsController_CS>().buttonsGlowAsset);
        _glow.enabled = false;
        gameObject.AddEventTrigger(OnSelection, OnDeselection);
    }

    public void OnButtonClick()
    {
        GameController_CS.Instance.GoToLevel(_level);
    }

    void OnSelection(GameObject g)
    {
        _glow.enabled = true;
        SFXManagerVeltenor_CS.Instance.ButtonSelection();
    }

    void OnDeselection(GameObject g)
    {
        _glow.enabled = false;
    }
}
