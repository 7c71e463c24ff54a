/*
 * Sets the shared timer label to "MAGNET" and shows it as equipped if the magnet is bought. A
 * click opens the parent video button only when no countdown runs and the player has no magnet
 * equipped.
 */
using UnityEngine;
using UnityEngine.UI;

public class MagnetButtonTimer_CS : PowerupTimer_CS
{
    private void Start()
	{
        powerup = "MAGNET";
        if (InAppManager_CS.Instance.PurchasedManager.IsMagnetBought == true)
        {
            SetEquipped();
        }
    }

    public override void StopTimer()
    {
        base.StopTimer();
        _timer.text = powerup;
    }

    public override void OnClick()
    {
        if(IsCounting == false && Player_CS.Instance.PowerupManager.IsMagnetEquipped == false)
        {
            GetComponentInParent<PowerupVideoButton_CS>().OnVideoButtonClick();
        }
    }
}
