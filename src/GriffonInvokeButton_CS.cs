/*
 * Shows a button for calling the griffon while it is ready, with a key icon matching the connected
 * controller. It listens to GriffonManager_CS for ready and reset, and to GameController_CS for
 * play start and death. Showing fades the canvas group in and starts an up-and-down bob, and
 * clicking invokes the griffon and hides the button. The subscriptions taken in Awake are dropped
 * in OnDestroy.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public partial class GriffonInvokeButton_CS : MonoBehaviour
{
    [SerializeField]
    Image _grifoneKey;
    [SerializeField]
    Sprite _ps4;
    [SerializeField]
    Sprite _x;
    [SerializeField]
    Sprite _keyboard;

    private Image _buttonImage;
    private Button _button;

    private bool _isVisible;
    private CanvasGroup _canvasGroup;

    public bool IsVisible
    {
        get { return _isVisible; }
    }

    void Awake()
    {
        _buttonImage = GetComponent<Image>();

        _button = GetComponent<Button>();
        GriffonManager_CS.Instance.OnGriffonReady += ShowButton;
        GriffonManager_CS.Instance.OnReset += HideButton;
        GameController_CS.Instance.OnPlay += OnStartPlaying;
        GameController_CS.Instance.OnDeath += HideButton;
        _canvasGroup = GetComponent<CanvasGroup>();
        // Starts deactivated; the current ready state then decides whether it shows.
        _canvasGroup.DeactivateCanvas();
        if (GriffonManager_CS.Instance.IsGriffonReady)
        {
            ShowButton();
        }
        else
        {
            HideButton();
    }
        // The icon is set from the current controller and then kept in step with later changes.
        ChangeIcon(RewiredManager_CS.Instance.type);
        RewiredManager_CS.Instance.OnControllerChanged += ChangeIcon;
    }

    void ChangeIcon(ControllerConnected type)
    {
        // The image is enabled for every type, but a type other than keyboard, PS4 or Xbox keeps
        // the previous sprite.
        _grifoneKey.enabled = true;
        if (type == ControllerConnected.Keyboard)
        {
            _grifoneKey.sprite = _keyboard;
        }
        else if (type == ControllerConnected.PS4)
        {
            _grifoneKey.sprite = _ps4;
        }
        else if (type == ControllerConnected.Xbox)
        {
            _grifoneKey.sprite = _x;
        }
    }

    void Start()
    {
        // Repeats the ready check of Awake once all Awake calls have run; a second ShowButton just
        // restarts the fade and the bob.
        if (GriffonManager_CS.Instance.IsGriffonReady)
        {
            ShowButton();
        }
    }

    void ShowButton()
    {
        _isVisible = true;
        _canvasGroup.ActivateCanvas();
        // Alpha is set to 0 so each show fades in from hidden over 0.5 s.
        _canvasGroup.alpha = 0;
        _canvasGroup.DOFade(1f, .5f);
        // Infinite bob; the bob of an earlier show is sent back to its start and killed first, as
        // hiding does.
        GetComponent<RectTransform>().DORewind();
        GetComponent<RectTransform>().DOKill();
        GetComponent<RectTransform>().DOAnchorPosY(330f, .8f).SetLoops(-1, LoopType.Yoyo);
    }

    public void InvokeGriffon()
    {
        GriffonManager_CS.Instance.GriffonInvoke();
        // Hidden even when the manager ignores the call because the griffon is not ready.
        HideButton();
    }

    void OnStartPlaying()
    {
        // Shown again at play start if the griffon is still ready, since death hid it.
        if (GriffonManager_CS.Instance.IsGriffonReady)
        {
            ShowButton();
        }
    }

    void OnDestroy()
    {
        GriffonManager_CS.Instance.OnGriffonReady -= ShowButton;
        GameController_CS.Instance.OnDeath -= HideButton;
        GameController_CS.Instance.OnPlay -= OnStartPlaying;
        GriffonManager_CS.Instance.OnReset -= HideButton;
        RewiredManager_CS.Instance.OnControllerChanged -= ChangeIcon;
    }
}
