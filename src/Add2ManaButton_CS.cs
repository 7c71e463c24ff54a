/*
 * Keeps a button that grants two mana for a watched video ad enabled only while an ad is ready and
 * mana is below its cap. Mana updates, extra-mana purchases and ad readiness checks all lead to
 * one check. A click plays the ad and blocks the screen until the ad result callback adds the
 * mana, re-checks the button and unblocks the screen.
 */
using DailyReward;
using UnityEngine;
using UnityEngine.UI;

public class Add2ManaButton_CS : MonoBehaviour
{
    Button _button;

    void Awake()
    {
        _button = GetComponent<Button>();
        // Starts disabled until one of the subscribed events re-evaluates it.
        _button.interactable = false;
        GameController_CS.Instance.OnManaUpdate += CheckButton;
        InAppManager_CS.Instance.PurchasedManager.OnBuyExtraMana += CheckButton;
    }

    void OnEnable()
    {
        // The ad subscription lives only while enabled, while the mana and purchase subscriptions
        // last until destroy.
        UnityAds_CS.Instance.OnVideoCheck += CheckButton;
    }

    void OnDisable()
    {
        UnityAds_CS.Instance.OnVideoCheck -= CheckButton;
    }

    /// <summary>
    /// Handles the int-argument events: the value is ignored and ad readiness is read fresh.
    /// </summary>
    void CheckButton(int n)
    {
        CheckButton(UnityAds_CS.Instance.isReady());
    }

    void CheckButton(bool ready)
    {
        // The cap is START_MANA plus unlocked extra mana; e.g. with a cap of 5, mana 4 enables the
        // button and mana 5 disables it.
        if (ready && GameController_CS.Instance.Mana < GameController_CS.START_MANA + GameController_CS.Instance.UnlockedExtraMana)
            _button.interactable = true;
        else
            _button.interactable = false;
    }

    public void OnButtonClicked()
    {
        // Blocks the screen only when the ad call reports it started, so a start that does not
        // happen leaves the screen usable.
        if (UnityAds_CS.Instance.PlayVideoAdd2Mana(this))
            GUI_Manager_CS.Instance.BlockScreen();
    }

    public void OnAdd2ManaCallback(UnityEngine.Advertisements.ShowResult result)
    {
        if (result == UnityEngine.Advertisements.ShowResult.Finished)
        {
            GameController_CS.Instance.SetMana(GameController_CS.Instance.Mana + 2);
        }
        else
        {
            
        }
        // Re-checked after any result, since mana and ad readiness may have changed; the screen is
        // unblocked whether or not the video finished.
        CheckButton(UnityAds_CS.Instance.isReady());
        GUI_Manager_CS.Instance.UnblockScreen();
    }

    void OnDestroy()
    {
        GameController_CS.Instance.OnManaUpdate -= CheckButton;
        InAppManager_CS.Instance.PurchasedManager.OnBuyExtraMana -= CheckButton;
    }
}
