/*
 * Mirrors the boss rush state onto a sibling footer button. Activation enables it and deactivation
 * disables it. Awake also sets it once from the current state, so a button created during a rush
 * starts out correct.
 */
using UnityEngine;

public class BossRushFooterButton_CS : MonoBehaviour
{
    FooterButton_CS _button;

	void Awake () 
    {
        GameController_CS.Instance.OnBossRushActivation += EnableButton;
        GameController_CS.Instance.OnBossRushDeactivation +=DisableButton;
        _button = GetComponent<FooterButton_CS>();

        if (GameController_CS.Instance.BossRushActive)
        {
            EnableButton(true);
        }
        else DisableButton();
	}

    /// <summary>
    /// The bool from the activation event is ignored, so any activation enables the button.
    /// </summary>
    void EnableButton(bool n)
    {
        _button.EnableButton();
    }

    void DisableButton()
    {
        _button.DisableButton();
    }

    void OnDestroy()
    {
        GameController_CS.Instance.OnBossRushActivation -= EnableButton;
        GameController_CS.Instance.OnBossRushDeactivation -= DisableButton;
    }
}
