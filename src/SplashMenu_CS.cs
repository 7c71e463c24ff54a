/*
 * Runs the splash menu's three buttons. It fades the CanvasGroup in and out with DOTween, turns a
 * glow highlight on for whichever button gains selection and off when it loses it, and passes
 * clicks to GUI_Manager_CS. Awake caches and disables the glow on each button's child, and stores
 * the play glow's brightness as the level that ShowSplash restores. HideSplash tweens the glows to
 * zero. OnSelection remembers the last selected button so SelectLastButton can give it focus
 * again.
 */
using SpriteGlow;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SplashMenu_CS : MonoBehaviour
{
    #region SerializeFields

    [SerializeField] private Button _playButton;
    [SerializeField] private Button _optionsButton;
    [SerializeField] private Button _exitButton;

    #endregion
    
    #region ToZero

    private CanvasGroup _canvas = null;
    private SpriteImageGlow _playGLow = null;
    private SpriteImageGlow _optionsGlow = null;
    private SpriteImageGlow _exitGlow = null;
    private float _brightness = 0f;
    private Button _lastButton = null;

    #endregion

    #region Initialization

    private void Awake()
    {
        _canvas = GetComponent<CanvasGroup>();
        _canvas.ActivateCanvas();

        // Each glow comes from the button's first child. The button's own SpriteImageGlow is a
        // separate component, toggled in OnSelection and OnDeselection.
        _playGLow = _playButton.transform.GetChild(0).GetComponent<SpriteImageGlow>();
        _optionsGlow = _optionsButton.transform.GetChild(0).GetComponent<SpriteImageGlow>();
        _exitGlow = _exitButton.transform.GetChild(0).GetComponent<SpriteImageGlow>();

        _playGLow.enabled = false;
        _optionsGlow.enabled = false;
        _exitGlow.enabled = false;

        // Only the play glow is sampled, and its brightness becomes the fade-in target for all
        // three glows.
        _brightness = _playGLow.GlowBrightness;
    }

    private void Start()
    {
        SFXManagerVeltenor_CS.Instance.FakeButtonClick();
        _playButton.Select();
    }

    #endregion

    #region EventTriggers

    public void OnPlayButtonClick()
    {
        GUI_Manager_CS.Instance.HideSplashMenu();
    }
    
    public void OnOptionButtonClick()
    {
        GUI_Manager_CS.Instance.ShowOptions();
    }

    public void OnExitButtonClick()
    {
        Application.Quit();
    }
    
    public void SelectLastButton()
    {
        SFXManagerVeltenor_CS.Instance.FakeButtonClick();
        // _lastButton is set only in OnSelection, so at least one selection must have happened
        // before this is called.
        _lastButton.Select();
    }

    #endregion
    
    #region Getters

    public void ShowSplash()
    {
        _canvas.ActivateCanvas();
        
        SFXManagerVeltenor_CS.Instance.FakeButtonClick();
        _playButton.Select();
        
        // Killing the running fade first stops a HideSplash fade that is still in progress from
        // finishing later and deactivating the canvas.
        _canvas.DOKill();
        // The glows return only after the fade ends. The fade takes 0.5 s and the brightness tween
        // 1 s, so the menu is fully lit after 1.5 s.
        _canvas.DOFade(1, 0.5f).OnComplete(() =>
        {
            //Play Menu
            DOTween.To(() => _playGLow.GlowBrightness, v => _playGLow.GlowBrightness = v, _brightness, 1);
            
            //Options Menu
            DOTween.To(() => _optionsGlow.GlowBrightness, v => _optionsGlow.GlowBrightness = v, _brightness, 1);
            
            //Exit Menu
            DOTween.To(() => _exitGlow.GlowBrightness, v => _exitGlow.GlowBrightness = v, _brightness, 1);
        });
        
    }

    public void HideSplash()
    {
        // Mirrors ShowSplash: the glows dim and the menu fades out, then stops taking input.
        DOTween.To(() => _playGLow.GlowBrightness, v => _playGLow.GlowBrightness = v, 0, 0.5f);
        DOTween.To(() => _optionsGlow.GlowBrightness, v => _optionsGlow.GlowBrightness = v, 0, 0.5f);
        DOTween.To(() => _exitGlow.GlowBrightness, v => _exitGlow.GlowBrightness = v, 0, 0.5f);

        // For the same reason, this cancels an unfinished ShowSplash fade so its completion
        // callback cannot brighten the glows again.
        _canvas.DOKill();
        // The canvas is deactivated only when the fade reaches zero.
        _canvas.DOFade(0, 0.5f).OnComplete(() => _canvas.DeactivateCanvas());
    }

    #endregion

    #region PublicMethods

    /// <summary>
    /// Takes the selected GameObject, which must carry a Button. A button other than these three
    /// still becomes _lastButton and still plays the selection sound.
    /// </summary>
    public void OnSelection(GameObject g)
    {
        Button _selected = g.GetComponent<Button>();

        if (_selected.Equals(_playButton))
        {
            _playGLow.enabled = true;
            _playButton.GetComponent<Image>().enabled = true;
            _playButton.GetComponent<SpriteImageGlow>().enabled = true;
        }
        else if (_selected.Equals(_optionsButton))
        {
            _optionsGlow.enabled = true;
            _optionsButton.GetComponent<Image>().enabled = true;
            _optionsButton.GetComponent<SpriteImageGlow>().enabled = true;
        }
        else if (_selected.Equals(_exitButton))
        {
            _exitGlow.enabled = true;
            _exitButton.GetComponent<Image>().enabled = true;
            _exitButton.GetComponent<SpriteImageGlow>().enabled = true;
        }

        _lastButton = _selected;
        
        SFXManagerVeltenor_CS.Instance.ButtonSelection();
    }
    
    /// <summary>
    /// Deselection leaves _lastButton set, so SelectLastButton can still return to it.
    /// </summary>
    public void OnDeselection(GameObject g)
    {
        Button _selected = g.GetComponent<Button>();
        
        if (_selected.Equals(_playButton))
        {
            _playGLow.enabled = false;
            _playButton.GetComponent<Image>().enabled = false;
            _playButton.GetComponent<SpriteImageGlow>().enabled = false;
        }
        else if (_selected.Equals(_optionsButton))
        {
            _optionsGlow.enabled = false;
            _optionsButton.GetComponent<Image>().enabled = false;
            _optionsButton.GetComponent<SpriteImageGlow>().enabled = false;
        }
        else if (_selected.Equals(_exitButton))
        {
            _exitGlow.enabled = false;
            _exitButton.GetComponent<Image>().enabled = false;
            _exitButton.GetComponent<SpriteImageGlow>().enabled = false;
        }
    }

    #endregion
}
