/*
 * Magnet version of the power-up video button. It reads the purchase, equip state and remaining
 * time from the in-app and power-up managers, and listens for the magnet video result. A granted
 * reward starts the countdown and sets the magnet time.
 */
using UnityEngine;

public class MagnetVideoButton_CS : PowerupVideoButton_CS
{
    public override bool IsBought { get { return InAppManager_CS.Instance.PurchasedManager.IsMagnetBought; } }
    public override bool IsEquipped { get { return Player_CS.Instance.PowerupManager.IsMagnetEquipped; } }
    public override int RemainingTime { get { return Player_CS.Instance.PowerupManager.MagnetRemainingTime; } }

    protected override void Start()
    {
        // Unsubscribed in OnDestroy, so a destroyed button gets no more results.
        UnityAds_CS.Instance.OnVideoMagnetResult += VideoResult;
        base.Start();
    }

    public override void OnVideoButtonClick()
    {
        if (ServerDate.Connected == true)
        {
            // The button is disabled and the screen blocked only when the video actually started.
            if (UnityAds_CS.Instance.PlayVideoMagnet() == true)
            {
                DisableButton();
                GUI_Manager_CS.Instance.BlockScreen();
            }
        }
    }

    protected override void OnConnection()
    {
        // The timer gets 60 times POWERUP_DURATION, while SetVideoMagnetTime gets the value as is.
        _timer.StartTimer(POWERUP_DURATION * 60);
        Player_CS.Instance.PowerupManager.SetVideoMagnetTime(POWERUP_DURATION);
        DisableButton();
    }

    protected override void OnNOConnection()
    {

    }

    private void OnDestroy()
    {
        UnityAds_CS.Instance.OnVideoMagnetResult -= VideoResult;
    }
}
