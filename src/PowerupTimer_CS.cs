/*
 * Base for a powerup button's label. It counts a given number of seconds down as mm:ss once per
 * second, and when the count passes zero it calls StopTimer, which re-enables its button and the
 * parent video button. It also reacts to server connection checks by showing "EQUIPPED", "NO CONN"
 * or the powerup name. Subclasses set the name and handle clicks.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class PowerupTimer_CS : MonoBehaviour
{
    protected Button _timerButton;
    protected Text _timer;
    protected string powerup;

    /// <summary>
    /// -1 means idle; any value of 0 or more means a countdown is running.
    /// </summary>
    private int _totalSeconds = -1;
    private PowerupVideoButton_CS _videoButton;

    public bool IsCounting
    {
        get
        {
            if (_totalSeconds >= 0)
            {
                return true;
            }
            return false;
        }
    }

    private GetServerDate_CS ServerDate { get { return GameController_CS.instance.serverDate; } }

    private void Awake()
    {
        _timerButton = GetComponent<Button>();
        _timer = GetComponentInChildren<Text>();
        _videoButton = GetComponentInParent<PowerupVideoButton_CS>();

        ServerDate.OnCheckConnection += OnConnection;
        // When offline at Awake, the offline label appears at once instead of waiting for the next
        // check.
        if (ServerDate.Connected == false)
        {
            OnConnection(false);
        }
    }

    public void StartTimer(int seconds)
    {
        if (IsCounting == false)
        {
            _totalSeconds = seconds;
            // The first tick runs at once and shows the full time; calls made while a countdown is
            // running are ignored.
            InvokeRepeating("CountDown", 0f, 1f);
        }
    }

    public virtual void StopTimer()
    {
        _timerButton.interactable = true;
        // When reached from CountDown, the count is already -1, so the video button's IsCounting
        // guard lets it enable.
        _videoButton.EnableButton();
        CancelInvoke("CountDown");
    }

    private void CountDown()
    {
        // Starting from 300, this shows "05:00", then "04:59", and so on to "00:00"; the next
        // decrement gives -1 and stops the timer.
        _timer.text = (_totalSeconds / 60).ToString("00") + ":" + (_totalSeconds % 60).ToString("00");
        _totalSeconds--;
        if (_totalSeconds < 0)
        {
            StopTimer();
        }
    }

    public void SetEquipped()
    {
        _timer.text = "EQUIPPED";
        _timerButton.interactable = false;
    }

    private void OnConnection(bool connected)
    {
        // A bought powerup always shows "EQUIPPED"; a running countdown keeps its own text.
        if(_videoButton.IsBought == true)
        {
            _timer.text = "EQUIPPED";
        }
        else if(IsCounting == false)
        {
            if (connected == false)
            {
                _timer.text = "NO CONN";
            }
            else
            {
                _timer.text = powerup;
            }
        }
    }

    private void OnDestroy()
    {
        ServerDate.OnCheckConnection -= OnConnection;
    }

    public abstract void OnClick();
}
