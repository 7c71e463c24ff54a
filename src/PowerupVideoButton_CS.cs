/*
 * Base for a rewarded-video powerup button that works with the PowerupTimer_CS child below it.
 * Start disables the button if the powerup is bought, resumes a running timer from the remaining
 * time, disables it when offline, and then polls once a second. Each poll enables the button only
 * if an ad is ready, the server is connected, the powerup is not equipped and no timer is running.
 * After a watched video, VideoResult asks the server date to check the connection, which calls the
 * subclass's OnConnection or OnNOConnection; a failed video re-enables the button. Enable and
 * Disable also swap the sprite and the disabled colour.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class PowerupVideoButton_CS : MonoBehaviour
{
    /// <summary>
    /// Subclasses treat this as minutes: the shield timer gets 5 × 60 = 300 seconds.
    /// </summary>
    public const int POWERUP_DURATION = 5;
    [SerializeField] private Sprite _equippedSprite;

    protected PowerupTimer_CS _timer;
    private Color _defaultDisabledColor;
    private Sprite _defaultSprite;
    private Button _button;

    public abstract bool IsBought { get; }
    public abstract bool IsEquipped { get; }
    public abstract int RemainingTime { get; }

    protected GetServerDate_CS ServerDate { get { return GameController_CS.Instance.serverDate; } }
    public abstract void OnVideoButtonClick();

    protected abstract void OnConnection();

    protected abstract void OnNOConnection();

    private void Awake()
    {
        _button = GetComponent<Button>();
        _timer = GetComponentInChildren<PowerupTimer_CS>();
        _defaultSprite = _button.image.sprite;
        _defaultDisabledColor = _button.colors.disabledColor;
        // Stays non-interactive until Start or CheckVideo decides otherwise.
        _button.interactable = false;
    }

    protected virtual void Start()
    {
        if (IsBought == true)
        {
            DisableButton();
            return;
        }

        if(RemainingTime > 0)
        {
            // There is no return here, so polling still starts; CheckVideo skips its work while
            // the timer counts.
            _timer.StartTimer(RemainingTime);
            DisableButton();
        }

        if (ServerDate.Connected == false)
         {
                DisableButton();
         }

        InvokeRepeating("CheckVideo", 0f, 1f);
    }

    /// <summary>
    /// Leaves the button alone while it is equipped or counting, so the equipped look set by
    /// DisableButton is kept.
    /// </summary>
    private void CheckVideo()
    {
        //Disabled by timer or already equipped
        if (IsEquipped == true || _timer.IsCounting)
        {
            return;
        }

        //No video
        if (UnityAds_CS.Instance.isReady() == false || IsEquipped == true || ServerDate.Connected == false)
        {
            DisableButton();
        }
        else //Video ready
        {
            EnableButton();
        }
    }

    protected void VideoResult(bool result)
    {
        if (result == true)
        {
            // The timer starts only once OnConnection confirms the connection; the button stays
            // disabled in the meantime.
            GameController_CS.Instance.serverDate.CheckConnection(OnConnection, OnNOConnection);
            DisableButton();
        }
        else
        {
            EnableButton();
        }
        // Lifts the screen block that the subclass set when the video started.
        GUI_Manager_CS.Instance.UnblockScreen();
    }

    public void EnableButton()
    {
        // Bought, counting or offline buttons are never enabled, whatever the caller is.
        if(IsBought == true || _timer.IsCounting == true || ServerDate.Connected == false)
        {
            return;
        }
        _button.interactable = true;
        ColorBlock cb = _button.colors;
        cb.disabledColor = Color.white;
        _button.colors = cb;
        _button.image.overrideSprite = _defaultSprite;
    }

    public void DisableButton()
    {
        ColorBlock cb = _button.colors;
        _button.interactable = false;
        // Bought or counting buttons show the equipped sprite with a white disabled tint instead
        // of the greyed default.
        if(IsBought == true || _timer.IsCounting)
        {
            cb.disabledColor = Color.white;
            _button.image.overrideSprite = _equippedSprite;
        }
        else
        {
            cb.disabledColor = _defaultDisabledColor;
            _button.image.overrideSprite = _defaultSprite;
        }
        _button.colors = cb;
    }
}
