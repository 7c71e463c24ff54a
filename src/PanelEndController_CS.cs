/*
 * Runs the panel shown at the end of a level. ActivateLevelEnd and Activate both open it: they
 * wire explicit gamepad navigation between the map and retry buttons, subscribe CheckVideo to
 * ad-readiness events, show score and coins, and scale the content in with a tween that shows an
 * interstitial when it completes. The video button asks for a rewarded ad, and its callback
 * doubles the coins, allowing at most two successful uses. While the panel is open, the Rewired
 * "Back" action goes to the map, and OnDisable removes the ad subscription.
 */
using DG.Tweening;
using Rewired;
using Rewired.Integration.UnityUI;
using Spine;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static PlayerController_CS;
using static GameController_CS;
using static MenuController_CS;
using static GoogleAds_CS;


public class PanelEndController_CS : MonoBehaviour
{
   
    public GameObject content;
    public Text panelTitle;

    public Text title;
    public Text score;
    public Text coins;
    public Text recordText;

    private int scoreValue;
    private int coinsValue;

    
    public Button videoButton;
    public Button mapButton;

    /// <summary>
    /// True while a rewarded video is pending, so Restart and ToMap ignore presses until the ad
    /// callback runs.
    /// </summary>
    bool videoActive = false;

    
    public Text retryButtonText;
    bool levelCompleted = false;

    [SerializeField] Button _videoButton = null;
    [SerializeField] Button _retryButton = null;
    [SerializeField] Button _mapButton = null;
    [SerializeField] VerticalLayoutGroup _buttonsLayout = null;
    [SerializeField] RectTransform _pointsContainer = null;

    public GlowMaterialScriplatble_CS glowAsset;

    private Button[] _buttons;
    private SpriteGlow.SpriteImageGlow _mapGlow, _retryGlow;

    /// <summary>
    /// Counts successful rewarded videos; CheckVideo and the callback stop offering the video once
    /// it reaches 2.
    /// </summary>
    int _used;


    /// <summary>
    /// Set by either activation method; Update only reads the Back action while it is true.
    /// </summary>
    bool _isOpen;


    /// <summary>
    /// Taken in Awake before any tween shrinks the content, so the animations and ScalePanel can
    /// return to the scale set in the editor.
    /// </summary>
    Vector3 _startSize;


    CanvasGroup _canvasGroup;



    void Awake()
    {
        _startSize = content.transform.localScale;
        _canvasGroup = GetComponent<CanvasGroup>();

        _videoButton.gameObject.SetActive(false);

        // Removes 80 units of button spacing and moves the points container down 25 units.
        _buttonsLayout.spacing -= 80;
        _pointsContainer.localPosition -= Vector3.up * 25;

        InitButtons();
    }

    public void Restart()
	{
        if (!videoActive)
        {
            GameController_CS.Instance.Restart();
            SceneManager.LoadScene("Loading");
        }
	}

	public void ToMap()
	{
        if (!videoActive)
		{
			GameController_CS.Instance.LoadMap();
        }
    }

    public void VideoCoinsMultiplier()
	{
        // The panel only locks when the ad service accepts the request; the video button and the
        // screen stay blocked until VideoCoinsMultiplierCallback runs.
        if (UnityAds_CS.Instance.PlayVideoCoinsMultiplier(this))
        {
            videoActive = true;
            videoButton.interactable = false;
            GUI_Manager_CS.Instance.BlockScreen();
        }
    }


    
    public void VideoCoinsMultiplierCallback(bool result)
    {

        if (result)
        {
            // The game controller gets the coin value from before doubling, and the text shows the
            // doubled one: 30 coins are reported as 30 and shown as 60.
            GameController_CS.Instance.SetVideoDoubleCoins(coinsValue);
            coinsValue = coinsValue * 2;
            coins.text = "" + coinsValue;
            title.text = "COINS X2";
            _used++;
        }
        videoActive = false;
        videoButton.interactable = true;

        // After the second successful video (_used == 2), the button stays disabled and
        // VideoDeactivate clears videoActive 0.5 s later.
        if (_used > 1)
        {
            videoButton.interactable = false;
            Invoke("VideoDeactivate", 0.5f);
        }
        GUI_Manager_CS.Instance.UnblockScreen();
    }

    private void VideoDeactivate()
    {
        videoActive = false;
        if (IsInvoking("VideoDeactivate")) CancelInvoke("VideoDeactivate");
    }
    public void ActivateLevelEnd(bool record, int coinsRec, int scoreRec, int level)
    {
        _isOpen = true;

        // The map button is put first and selected so gamepad focus starts on it; the explicit
        // navigation links it down to retry and back up.
        _mapButton.Select();
        _mapButton.transform.SetAsFirstSibling();
        var nav = new Navigation
        {
            mode = Navigation.Mode.Explicit,
            selectOnDown = _retryButton
        };
        _mapButton.navigation = nav;

        nav = new Navigation
        {
            mode = Navigation.Mode.Explicit,
            selectOnUp = _mapButton
        };
        _retryButton.navigation = nav;


        // Lets ad readiness changes update the video button while the panel is live; OnDisable
        // removes this handler.
        UnityAds_CS.Instance.OnVideoCheck += CheckVideo;



        _canvasGroup.ActivateCanvas();
        levelCompleted = true;


        string zoneName = "HILLS";
        if (level >= 1 && level <= 4) zoneName = "FIELDS";
        else if (level >= 5 && level <= 8) zoneName = "STONES";
        else if (level >= 9 && level <= 12) zoneName = "GLACIERS";
        else if (level >= 13 && level <= 16) zoneName = "WATERS";

        // Produces for example "LEVEL 3" and "COMPLETED" on two lines.
        panelTitle.text = "LEVEL " + level + "\nCOMPLETED";

        if (record == true)
        {
            recordText.text = "NEW RECORD";
        }

        coinsValue = coinsRec;
        scoreValue = scoreRec;

        score.text = "" + scoreRec;
		coins.text = "" + coinsValue;
        videoActive = false;


        // The content starts at 0.1 scale and grows to _startSize over 0.25 s; SetUpdate(true)
        // runs the tween on unscaled time.
        content.transform.localScale = new Vector3(0.1f, 0.1f, 1f);
        content.SetActive(true);

        content.transform.DOScale(_startSize, 0.25f).SetUpdate(true).OnComplete(delegate { GoogleAds_CS.Instance.ShowInterstitial(); });

        // Just after the 0.25 s tween, the tween is killed and the scale is set to _startSize, so
        // the panel ends at full size either way.
        Invoke("KillAnimation", 0.27f);
        Invoke("ScalePanel", 0.28f);

        // When more levels remain, the map button reads NEXT and the current level is stored as
        // the last level.
        if (GameController_CS.Instance.GetLevel() < GameController_CS.Instance.Levels)
        {
            mapButton.GetComponentInChildren<Text>().text = "NEXT";
            GameController_CS.Instance.SetLastLevel(GameController_CS.Instance.GetLevel());
        }

        // Sets the video button for the ad readiness at the moment of opening, before any event
        // arrives.
        CheckVideo(UnityAds_CS.Instance.isReady());
    }

    private void KillAnimation()
	{
        content.transform.DOKill();
    }

    private void ScalePanel()
    {
        content.transform.localScale = _startSize;
    }





    /// <summary>
    /// Opens the same panel with the retry button first and focused. The content is already at
    /// _startSize, so the tween leaves the scale as it is and only delays the interstitial by 0.25
    /// s.
    /// </summary>
    public void Activate(bool record, int coinsRec, int scoreRec)
    {
        _isOpen = true;

        SFXManagerVeltenor_CS.Instance.FakeButtonClick();
        _retryButton.Select();
        _retryButton.transform.SetAsFirstSibling();
        var nav = new Navigation
        {
            mode = Navigation.Mode.Explicit,
            selectOnDown = _mapButton
        };
        _retryButton.navigation = nav;

        nav = new Navigation
        {
            mode = Navigation.Mode.Explicit,
            selectOnUp = _retryButton
        };
        _mapButton.navigation = nav;


        UnityAds_CS.Instance.OnVideoCheck += CheckVideo;



        _canvasGroup.ActivateCanvas();
        Time.timeScale = 1;

        if (record == true)
        {
            recordText.text = "NEW RECORD";
        }

        coinsValue = coinsRec;
        scoreValue = scoreRec;

        score.text = "" + scoreRec;
        coins.text = "" + coinsValue;

        
        videoActive = false;


        content.transform.localScale = _startSize;

        content.transform.DOScale(_startSize, 0.25f).SetUpdate(true).OnComplete(delegate { GoogleAds_CS.Instance.ShowInterstitial(); });

        CheckVideo(UnityAds_CS.Instance.isReady());
    }

    private void OnDisable()
    {
        UnityAds_CS.Instance.OnVideoCheck -= CheckVideo;
       
    }

    private void CheckVideo(bool ready)
    {
        // The video is offered only when an ad is ready and fewer than two videos have paid out.
        if (ready && _used < 2)
        {
            videoButton.interactable = true;
        }
        else
        {
            videoButton.interactable = false;
        }
    }

    void InitButtons()
    {
        // Selection events drive the glow; both glows start disabled, so only the selected button
        // shows one.
        _mapButton.gameObject.AddEventTrigger(OnSelection, OnDeselection);
        _retryButton.gameObject.AddEventTrigger(OnSelection, OnDeselection);

        _mapGlow = _mapButton.GetComponent<Image>().AddGlow(glowAsset);
        _retryGlow = _retryButton.GetComponent<Image>().AddGlow(glowAsset);


        _mapGlow.enabled = false;
        _retryGlow.enabled = false;


    }

    void OnSelection(GameObject g)
    {
        SFXManagerVeltenor_CS.Instance.ButtonSelection();

        Button but = g.GetComponent<Button>();

        // Any other button only plays the selection sound.
        if (but.Equals(_mapButton))
        {
            _mapGlow.enabled = true;
        }
        else if (but.Equals(_retryButton))
        {
            _retryGlow.enabled = true;
        }
    }

    void OnDeselection(GameObject g)
    {
        Button but = g.GetComponent<Button>();

        if (but.Equals(_mapButton))
        {
            _mapGlow.enabled = false;
        }
        else if (but.Equals(_retryButton))
        {
            _retryGlow.enabled = false;
        }
    }


    void Update()
    {
        if(_isOpen)
        {
            // Player 0's Back is routed through ToMap, so it is ignored while a video is pending.
            if(ReInput.players.GetPlayer(0).GetButtonDown("Back"))
            {
                ToMap();
            }
        }
    }
}
