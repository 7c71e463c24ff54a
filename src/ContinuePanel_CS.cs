using UnityEngine;

/// <summary>
/// Game-over offer shown over the end panel when the player dies in a level: continue from where the
/// player fell, or close it and keep the end panel.
/// </summary>
public class ContinuePanel_CS : MonoBehaviour
{
    [SerializeField] private CanvasGroup _panelEnd;
    private CanvasGroup _canvasGroup;

    void Awake()
    {
        _canvasGroup = GetComponent<CanvasGroup>();
        _canvasGroup.DeactivateCanvas();
    }

    void Start()
    {
        GameController_CS.Instance.OnDeath += Show;
    }

    void Show()
    {
        _panelEnd.GetComponent<PanelEndController_CS>().enabled = true;
        _canvasGroup.ActivateCanvas();
    }

    // The hidden end panel stops answering Back until the next death shows it again.
    public void Continue()
    {
        _canvasGroup.DeactivateCanvas();
        _panelEnd.DeactivateCanvas();
        _panelEnd.GetComponent<PanelEndController_CS>().enabled = false;
        GameController_CS.Instance.SetPlay();
        InGameLevelController_CS.Instance.ContinueGame();
    }

    public void Close()
    {
        _canvasGroup.DeactivateCanvas();
    }

    void OnDestroy()
    {
        GameController_CS.Instance.OnDeath -= Show;
    }
}
