/*
 * Pause popup with resume, map and options buttons, each of which glows while selected. Closing
 * the panel, by button or the "Back" action, does not unpause at once. Return starts a countdown
 * in _timer that beeps once per second while the label pulses, and it blocks the screen. When the
 * countdown runs out, the game unpauses, the screen is unblocked and the optional callback runs.
 * Options opens the options menu and listens for it to hide so that the options button can be
 * reselected. Back is ignored while that menu is open.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SpriteGlow;
using Rewired;

public class PausePanel_CS : PopupPanel_CS
{
    /// <summary>
    /// Type of the callback that Update runs once, after the resume countdown ends.
    /// </summary>
    public delegate void OnEndCountdown();

    [SerializeField] private AudioClip _beepSound;
    [SerializeField] private Text _timer;
    [SerializeField] private RectTransform _contentResize;
    [SerializeField] private Button _resume;
    [SerializeField] private Button _map;
    [SerializeField] private Button _options;

    // Iluminación de opciones
    [SerializeField] private GlowMaterialScriplatble_CS _glowAsset;
    private SpriteImageGlow _resumeGlow;
    private SpriteImageGlow _mapGlow;
    private SpriteImageGlow _optionsGlow;

    /// <summary>
    /// Seconds left on the countdown; set back to 3 each time a countdown finishes.
    /// </summary>
    private float _resumeTime = 3f;
    private bool _countDown;
    private OnEndCountdown _func;
    private OptionMenu_CS _optionsMenu;

    protected override void Awake()
    {
        // The label stays hidden until Return starts a countdown.
        _timer.enabled = false;
        base.Awake();
        _contentResize.sizeDelta = new Vector2(_contentResize.sizeDelta.x, 600f);
        _options.gameObject.SetActive(true);

        // Iluminación botones
        _resumeGlow = _resume.GetComponent<Image>().AddGlow(_glowAsset);
        _mapGlow = _map.GetComponent<Image>().AddGlow(_glowAsset);
        _optionsGlow = _options.GetComponent<Image>().AddGlow(_glowAsset);

        _resumeGlow.enabled = false;
        _mapGlow.enabled = false;
        _optionsGlow.enabled = false;

        _map.gameObject.AddEventTrigger(OnMapSelection, OnMapDeselection);
        _resume.gameObject.AddEventTrigger(OnResumeSelection, OnResumeDeselection);
        _optionsGlow.gameObject.AddEventTrigger(OnOptionsSelection, OnOptionsDeselection);
    }

    public void OnReturnClick()
    {
        ClosePanel();
    }

    public override void ClosePanel()
    {
        // Starts the countdown with no callback before the close animation, so the game stays
        // paused until the countdown ends.
        Return(null);
        base.ClosePanel();
    }

    public void Return(OnEndCountdown func)
    {
        // Replaced on every call; Update invokes it once, when the countdown ends.
        _func = func;
        // With the text cleared, the first Update sees 3 (ceil of about 2.98) differ from "" and
        // writes "3" with a beep.
        _timer.text = string.Empty;
        _countDown = true;
        _timer.enabled = true;
        GUI_Manager_CS.Instance.BlockScreen();
        // Each loop is a 0.15 s grow to 1.3, a 0.15 s shrink and a 0.7 s hold, which is one second
        // and matches one tick per second. SetTarget lets DOKill on the transform stop the loop.
        DOTween.Sequence().Append(_timer.transform.DOScale(Vector3.one * 1.3f, 0.15f))
        .Append(_timer.transform.DOScale(Vector3.one, 0.15f))
        .Append(_timer.transform.DOScale(Vector3.one, 0.7f))
        .SetLoops(-1).SetUpdate(true).SetTarget(_timer.transform);
    }

    public void ToMap()
    {
        GameController_CS.Instance.LoadMap();
    }

    public void Options()
    {
        _optionsMenu = GUI_Manager_CS.Instance.ShowOptions();
        // Removed again in OnOptionsClosed or OnDestroy.
        _optionsMenu.OnHide += OnOptionsClosed;
    }

    private void OnOptionsClosed()
    {
        SFXManagerVeltenor_CS.Instance.FakeButtonClick();
        // Reselects the options button so controller navigation continues from it.
        _options.Select();
        if (_optionsMenu != null)
        {
            _optionsMenu.OnHide -= OnOptionsClosed;
        }
        _optionsMenu = null;
    }

    private void Update()
    {
        // Back closes the panel only while it is open, no options menu is showing and no countdown
        // is running.
        if (_optionsMenu == null && IsOpen == true)
        {
            if (ReInput.players.GetPlayer(0).GetButtonDown("Back") == true && _countDown == false)
            {
                SFXManagerVeltenor_CS.Instance.ButtonClick();
                ClosePanel();
            }
        }

        if (_countDown == false)
        {
            return;
        }

        // Unscaled time lets the countdown advance while the game is paused.
        _resumeTime -= Time.unscaledDeltaTime;
        // The ceiling turns remaining time into the shown digit: 2.5 gives 3, 1.5 gives 2, 0.5
        // gives 1 and -0.5 gives 0, shown as "GO!". The countdown ends at -1.0, about four seconds
        // after it starts.
        int t = Mathf.CeilToInt(_resumeTime);
        if (t > 0 && _timer.text != t.ToString())
        {
            _timer.text = t.ToString();
            SFXManagerVeltenor_CS.Instance.PlayASFX(_beepSound);
        }
        else if (t == 0 && _timer.text != "GO!")
        {
            SFXManagerVeltenor_CS.Instance.PlayASFX(_beepSound);
            _timer.text = "GO!";
        }
        else if (t < 0)
        {
            // Resets the state so the next Return starts again from 3.
            _countDown = false;
            _resumeTime = 3f;
            _timer.enabled = false;
            // The endless pulse of the label stops with the countdown; Return starts a new one.
            _timer.transform.DOKill();
            GameController_CS.Instance.SetPause(false);
            GUI_Manager_CS.Instance.UnblockScreen();
            if (_func != null)
            {
                _func.Invoke();
            }
        }
    }

    /// <summary>
    /// Registered in Awake through AddEventTrigger; each pair of handlers turns one button's glow
    /// on when it is selected and off when it is deselected.
    /// </summary>
    public void OnResumeSelection(GameObject g)
    {
        _resumeGlow.enabled = true;
    }

    public void OnResumeDeselection(GameObject g)
    {
        _resumeGlow.enabled = false;
    }

    public void OnMapSelection(GameObject g)
    {
        _mapGlow.enabled = true;
    }

    public void OnMapDeselection(GameObject g)
    {
        _mapGlow.enabled = false;
    }
    public void OnOptionsSelection(GameObject g)
    {
        _optionsGlow.enabled = true;
    }

    public void OnOptionsDeselection(GameObject g)
    {
        _optionsGlow.enabled = false;
    }

    private void OnDestroy()
    {
        if (_optionsMenu != null)
        {
            _optionsMenu.OnHide -= OnOptionsClosed;
        }
    }
}
