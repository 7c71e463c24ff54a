/*
 * Button that requests mana through FacebookController_CS. It is interactable only while the
 * server connection is up and mana is below START_MANA plus the unlocked extra mana. That check
 * reruns on mana updates, extra mana purchases and connection checks. A click requests a login
 * first if needed, otherwise it sends the mana request.
 */
using UnityEngine;
using UnityEngine.UI;

public class FacebookRefillManaButton_CS : MonoBehaviour
{
    Button _button;

    InAppManager_CS InAppManager { get { return InAppManager_CS.Instance; } }

    GetServerDate_CS ServerDate { get { return GameController_CS.Instance.serverDate; } }

    void Awake()
    {
        _button = GetComponent<Button>();
        _button.interactable = false;
        GameController_CS.Instance.OnManaUpdate += CheckButton;
        InAppManager_CS.Instance.PurchasedManager.OnBuyExtraMana += CheckButton;
        GameController_CS.Instance.serverDate.OnCheckConnection += CheckButton;
        CheckButton(0);
    }

    /// <summary>
    /// These overloads fit each event's signature onto the same check; their arguments are ignored.
    /// </summary>
    void CheckButton(bool b)
    {
        CheckButton(0);
    }
    void CheckButton()
    {
        CheckButton(0);
    }
  
    void CheckButton(int n)
    {
        if (!ServerDate.Connected) _button.interactable = false;
        else
        {
            if (GameController_CS.Instance.Mana < GameController_CS.START_MANA + GameController_CS.Instance.UnlockedExtraMana)
                _button.interactable = true;
            else _button.interactable = false;
        }
    }

    public void OnButtonClicked()
    {
        // Full mana ends the click regardless of the button's interactable state.
        if (GameController_CS.Instance.Mana == GameController_CS.START_MANA + GameController_CS.Instance.UnlockedExtraMana) return;

        if (ServerDate.Connected)
        {
            // When not logged in, only the login is requested and no mana is asked for on this
            // click.
            if (!Facebook.Unity.FB.IsLoggedIn)
            {
                if (StartMenuManager_CS.Instance != null)
                {
                    StartMenuManager_CS.Instance.ShowMap();
                }
                FacebookController_CS.Instance.LoginRequest();
            }
            else FacebookController_CS.Instance.RequestMana();
        }
    }

    void OnDestroy()
    {
        GameController_CS.Instance.serverDate.OnCheckConnection -= CheckButton;
        GameController_CS.Instance.OnManaUpdate -= CheckButton;
        InAppManager_CS.Instance.PurchasedManager.OnBuyExtraMana -= CheckButton;
    }
}
