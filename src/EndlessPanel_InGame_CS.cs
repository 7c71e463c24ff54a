using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// End of an endless run: the run's score and the best, with retry and map.
/// </summary>
public class EndlessPanel_InGame_CS : MonoBehaviour
{
    [SerializeField] private Text _score;
    [SerializeField] private Text _best;
    private CanvasGroup _canvasGroup;

    void Awake()
    {
        _canvasGroup = GetComponent<CanvasGroup>();
        _canvasGroup.DeactivateCanvas();
    }

    public void Show()
    {
        _score.text = GameController_CS.Instance.EndlessLast.ToString();
        _best.text = "BEST " + GameController_CS.Instance.EndlessBest;
        _canvasGroup.ActivateCanvas();
    }

    public void Retry()
    {
        GameController_CS.Instance.LoadEndless();
    }

    public void ToMap()
    {
        GameController_CS.Instance.LoadMap();
    }
}
