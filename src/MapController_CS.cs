using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

// The scrolling map of the levels: it sets up their buttons and chests, and brings the last level
// played into view and selects it.
public class MapController_CS : MonoBehaviour
{
    [SerializeField] LevelsController_CS _levelsController;
    [SerializeField] ScrollRect _scrollRect;

    public LevelButton_CS lastButtonLevelSelected;

    void Awake()
    {
        _levelsController.Init();
    }

    public void SelectLastLevel(bool fast)
    {
        LevelButton_CS[] buttons = _levelsController.buttons;
        int index = Mathf.Clamp(MyPlayerPrefs_CS.GetInt("lastLevel"), 1, buttons.Length) - 1;
        float position = buttons.Length > 1 ? (float)index / (buttons.Length - 1) : 0f;

        if (fast)
            _scrollRect.normalizedPosition = new Vector2(0, position);
        else
            DOTween.To(() => _scrollRect.normalizedPosition.y, v => _scrollRect.normalizedPosition = new Vector2(0, v), position, 0.5f);

        lastButtonLevelSelected = buttons[index];
        SFXManagerVeltenor_CS.Instance.FakeButtonClick();
        lastButtonLevelSelected.GetComponent<Button>().Select();
    }
}
