/*
 * Popup with a banner and a play button that handles controller focus and Back-button closing. Its
 * Awake override destroys the object at once, without calling the base Awake. While the panel
 * exists, Start selects the banner after a second, closing selects the play button, and the
 * ok-button select events turn a glow on and off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SpriteGlow;

public class WebGLPanel_CS : PopupPanel_CS {

    [SerializeField] private Button _bannerButton = null;
    [SerializeField] private Button _playButton = null;
    [SerializeField] private GlowMaterialScriplatble_CS _glowAsset = null;

    private SpriteImageGlow _glow;

    protected override void Awake() {
        DestroyImmediate(gameObject);
    }

    /// <summary>
    /// After the base class closes the panel, focus moves to the play button so controller
    /// navigation keeps a selected item.
    /// </summary>
    public void ClosePanel() {
        base.ClosePanel();
        _playButton.Select();
    }

    /// <summary>
    /// The one-second wait before selecting the banner lets the panel appear before focus is set.
    /// </summary>
    IEnumerator Start() {
        yield return new WaitForSeconds(1f);
        _bannerButton.Select();
    }

    public void OnOkButtonSelect() {
        _glow.enabled = true;
    }

    public void OnOkButtonDeselect() {
        _glow.enabled = false;
    }

    public void OnBannerClick() {
        // Opens a fixed store page in the system browser.
        Application.OpenURL("http://store.steampowered.com/app/806990/EverHero");
    }

    void Update() {
        // Back closes the panel only while it is open, so presses at other times are ignored here.
        if (IsOpen && Rewired.ReInput.players.GetPlayer(0).GetButtonDown("Back")) {
            ClosePanel();
        }
    }
}
