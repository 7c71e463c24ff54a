using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Rewired;
using DG.Tweening;
using Com.LuisPedroFonseca.ProCamera2D;


public class OptionMenu_CS : MonoBehaviour
{
    public Action OnHide;
    //Reference for the panel that appears when player pauses the game
    [SerializeField] private RectTransform _panel;
    //Reference for the toggles
    [SerializeField] private Toggle _musicToggle;
    [SerializeField] private Toggle _effectsToggle;
    //Reference for Sliders
    [SerializeField] protected Slider _musicSlider;
    [SerializeField] protected Slider _effectsSlider;
    //Reference for back buttons
    [SerializeField] private Button _backButton;
    //Reference for the pause menu canvas group
    private CanvasGroup _canvas;
    //Reference for the image that displays which controller is being used
    [SerializeField] private Image _controlsImage;
    [SerializeField] private Sprite _controllerSprite;
    [SerializeField] private Sprite _keyboardSprite;
    //Reference for a selectable object in the PauseMenu
    [SerializeField] private Selectable _defaultButton;


    protected virtual void Awake()
    {
        //Get Reference for Canvas Group
        _canvas = GetComponent<CanvasGroup>();

        //Set the state of the toggles
        _musicToggle.isOn = BGMusicVeltenor_CS.Instance.IsPlaying;
        _effectsToggle.isOn = SFXManagerVeltenor_CS.Instance.IsPlaying;

        //Set sliders
        _musicSlider.value   = BGMusicVeltenor_CS  .Instance.Volume;
        _effectsSlider.value = SFXManagerVeltenor_CS.Instance.Volume;

        // The argument is ignored, so null is fine; this picks the sprite from controllers already
        // connected before any connect event fires.
        SetControlsImage(null);

        //Make sure to update current settings when changed (e.g. if settings are accessed in StartMenu)
        SFXManagerVeltenor_CS.Instance.OnPlaying += OnEffectsPlay;
        BGMusicVeltenor_CS  .Instance.OnPlaying += OnMusicPlay;
        ReInput.ControllerConnectedEvent    += SetControlsImage;
        ReInput.ControllerDisconnectedEvent += SetControlsImage;
    }

    private void SetControlsImage(ControllerStatusChangedEventArgs obj)
    {
        if(ReInput.controllers.joystickCount > 0)
        {
            _controlsImage.sprite = _controllerSprite;
        } else
        {
            _controlsImage.sprite = _keyboardSprite;
        }
    }

    public virtual void ShowOptions()
    {
      
        // Volumes can change elsewhere while the panel is hidden, so the sliders are refreshed on
        // every show.
        _musicSlider.value = BGMusicVeltenor_CS.Instance.Volume;
        _effectsSlider.value = SFXManagerVeltenor_CS.Instance.Volume;
        // The screen stays blocked until the slide-in completes; HideOptions unblocks it if the
        // slide-in is cut short.
        GUI_Manager_CS.Instance.BlockScreen();
        _canvas.ActivateCanvas();
        // Killing a running hide tween stops its OnComplete from deactivating the canvas or
        // raising OnHide after this show.
        _panel.DOKill();
        _panel.anchoredPosition = new Vector3(0f, 700f);
        // The panel slides from 700 above to the centre in 0.5s. SetUpdate(true) uses unscaled
        // time, so it still moves while the game is paused.
        _panel.DOAnchorPos(Vector2.zero, 0.5f).OnComplete(() =>
            {
                GUI_Manager_CS.Instance.UnblockScreen();
                SFXManagerVeltenor_CS.Instance.FakeButtonClick();
            // Selecting a default gives pad and keyboard navigation a starting focus.
            _defaultButton.Select();
            }).SetUpdate(true);

    }

    public virtual void HideOptions()
    {
        // Input is cut off at once, before the slide-out finishes.
        _canvas.blocksRaycasts = false;
        _canvas.interactable   = false;

        // A still-running show tween will be killed below and never reach its unblock, so the
        // screen is unblocked here instead.
        if(DOTween.IsTweening(_panel))
        {
            GUI_Manager_CS.Instance.UnblockScreen();
        }
        _panel.DOKill();
        _panel.DOAnchorPos(new Vector2(0f, 700f), 0.5f).OnComplete(() =>
            {
                _canvas.DeactivateCanvas();
                if(OnHide != null)
                    OnHide();
            }).SetUpdate(true);
    }

    //Toggles functions
    public void OnMusicToggle(bool on)
    {
        // Play and stop are called only when the state differs, so repeating the current state
        // just plays the click.
        if(on && !BGMusicVeltenor_CS.Instance.IsPlaying)
        {
            BGMusicVeltenor_CS.Instance.PlayMusic();
        } else if(!on && BGMusicVeltenor_CS.Instance.IsPlaying)
        {
            BGMusicVeltenor_CS.Instance.StopMusic();
        }
        SFXManagerVeltenor_CS.Instance.ButtonClick();
    }

    public void OnEffectsToggle(bool on)
    {
        if(on && !SFXManagerVeltenor_CS.Instance.IsPlaying)
        {
            SFXManagerVeltenor_CS.Instance.PlayMusic();
        } else if(!on && SFXManagerVeltenor_CS.Instance.IsPlaying)
        {
            SFXManagerVeltenor_CS.instance.StopMusic();
        }
        SFXManagerVeltenor_CS.Instance.ButtonClick();
    }

    public void OnMusicSliderValueChanged(float v)
    {
        BGMusicVeltenor_CS.Instance.Volume = v;
    }

    public void OnEffectsSliderValueChanged(float v)
    {
        SFXManagerVeltenor_CS.Instance.Volume = v;
    }

    public void OnSelectableSelection(SpriteGlow.SpriteImageGlow handlerGlow)
    {
         SFXManagerVeltenor_CS.Instance.ButtonSelection();
        handlerGlow.enabled = true;
    }

    public void OnSelectableDeselection(SpriteGlow.SpriteImageGlow handlerGlow)
    {
        handlerGlow.enabled = false;
    }


    //Since the go back button has different function depending on the scene, same function to call in all scenes will go in here
    public virtual void OnBackButtonClick()
    {
        GUI_Manager_CS.Instance.HideOptions();
    }

    //Function called by event of music play and effects play
    private void OnMusicPlay(bool playing)
    {
        // The toggle is only changed when it disagrees with the player state, which keeps it in
        // sync without redundant sets.
        if(_musicToggle.isOn != playing)
        {
            _musicToggle.isOn = playing;
        }
    }

    private void OnEffectsPlay(bool playing)
    {
        if(_effectsToggle.isOn != playing)
        {
            _effectsToggle.isOn = playing;
        }
    }

    /// <summary>
    /// The audio singletons and ReInput can outlive this menu, so every handler added in Awake is
    /// removed here.
    /// </summary>
    private void OnDestroy()
    {
        SFXManagerVeltenor_CS.Instance.OnPlaying -= OnEffectsPlay;
        BGMusicVeltenor_CS  .Instance.OnPlaying -= OnMusicPlay;
        ReInput.ControllerConnectedEvent    -= SetControlsImage;
        ReInput.ControllerDisconnectedEvent -= SetControlsImage;
    }
}
