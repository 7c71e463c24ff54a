using UnityEngine;

/// <summary>
/// The panel before a fight with the start button; starting closes it and begins the level or the
/// boss-rush round.
/// </summary>
public class PanelStartController_CS : MonoBehaviour
{
    [SerializeField] private StartButton_CS _startButton;
    public bool isOpen;
    private CanvasGroup _canvasGroup;

    void Awake()
    {
        _canvasGroup = GetComponent<CanvasGroup>();
        isOpen = true;
    }

    public void ShowPanel()
    {
        isOpen = true;
        _canvasGroup.ActivateCanvas();
        _startButton.Show();
    }

    public void ClosePanel()
    {
        isOpen = false;
        _canvasGroup.DeactivateCanvas();
    }

    public void StartGame()
    {
        if (BossRushGameController_CS.Instance != null)
        {
            BossRushGameController_CS.Instance.OnPlayButtonClick();
        }
        else
        {
            ClosePanel();
            InGameLevelController_CS.Instance.Play();
        }
    }
}
