/*
 * Shield variant of the video button. It reads the bought flag, equipped flag and remaining time
 * from the purchase and player powerup managers, and subscribes VideoResult to the shield ad
 * result before base Start. On click it plays the shield video when connected and blocks the
 * screen until the result arrives. A confirmed connection then starts a 300-second timer and
 * stores a shield video time of 5.
 */
using UnityEngine;

public class ShieldVideoButton_CS : PowerupVideoButton_CS
{
    public override bool IsBought { get { return InAppManager_CS.Instance.PurchasedManager.IsShieldBought; } }
    public override bool IsEquipped { get { return Player_CS.Instance.PowerupManager.IsShieldEquipped; } }
    public override int RemainingTime { get { return Player_CS.Instance.PowerupManager.ShieldRemainingTime; } }

    protected override void Start()
    {
        UnityAds_CS.Instance.OnVideoShieldResult += VideoResult;
        base.Start();
    }

    public override void OnVideoButtonClick()
    {
        if (ServerDate.Connected == true)
        {
            if (UnityAds_CS.Instance.PlayVideoShield() == true)
            {
                // Disabled and blocked only if the video actually started playing.
                DisableButton();
                GUI_Manager_CS.Instance.BlockScreen();
            }
        }
    }

    protected override void OnConnection()
    {
        _timer.StartTimer(POWERUP_DURATION * 60);
        Player_CS.Instance.PowerupManager.SetVideoShieldTime(POWERUP_DURATION);
        DisableButton();
    }

    /// <summary>
    /// Does nothing, so no timer starts and the powerup time is not set.
    /// </summary>
    protected override void OnNOConnection()
    {

    }

    private void OnDestroy()
    {
        UnityAds_CS.Instance.OnVideoShieldResult -= VideoResult;
    }
}
