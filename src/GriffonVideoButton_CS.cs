/*
 * Griffin version of the power-up video button. It reads the purchase, equip state and remaining
 * time from the in-app and power-up managers, and listens for the ad service's griffin video
 * result. A granted reward starts the countdown and sets the griffin time.
 */
using UnityEngine;

public class GriffonVideoButton_CS : PowerupVideoButton_CS
{
    public override bool IsBought { get { return InAppManager_CS.Instance.PurchasedManager.IsGriffinBought; } }
    public override bool IsEquipped { get { return Player_CS.Instance.PowerupManager.IsGriffinEquipped; } }
    public override int RemainingTime { get { return Player_CS.Instance.PowerupManager.GriffinRemainingTime; } }

    protected override void Start()
    {
        // Unsubscribed in OnDestroy, so a destroyed button gets no more results.
        UnityAds_CS.Instance.OnVideoGriffinResult += VideoResult;
        base.Start();
    }

    public override void OnVideoButtonClick()
    {
        // The video is only tried while a server connection is reported.
        if (ServerDate.Connected == true)
        {
            if (UnityAds_CS.Instance.PlayVideoGriffin() == true)
            {
                // The button is disabled and the screen blocked only when the video actually
                // started.
                DisableButton();
                GUI_Manager_CS.Instance.BlockScreen();
            }
        }
    }

    protected override void OnConnection()
    {
        // The timer gets 60 times POWERUP_DURATION, while SetVideoGriffinTime gets the value as
        // is; a duration of 5 would start a 300 count.
        _timer.StartTimer(POWERUP_DURATION * 60);
        Player_CS.Instance.PowerupManager.SetVideoGriffinTime(POWERUP_DURATION);
        DisableButton();
    }

    // Offline, the griffin is flagged and granted at the next connection (PowerupManager_CS.OnConnection).
    protected override void OnNOConnection()
    {
        Player_CS.Instance.PowerupManager.VideoGriffinTimeToSet();
    }

    private void OnDestroy()
    {
        UnityAds_CS.Instance.OnVideoGriffinResult -= VideoResult;
    }
}
