/*
 * Controls whether a boss rush panel's close button is clickable. It locks when play starts or
 * when the reward bar begins filling. When the fill completes or a boss rush is defeated, it
 * unlocks at once unless BossDefeated is set; in that case it stays locked until the coccarda
 * reports that it was shown.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DailyReward
{
    public class BossRush_PanelCLoseButton_CS : MonoBehaviour
    {
        [SerializeField]
        BossRushRewardsBar_CS _rewardBar;
        [SerializeField]
        Coccarda_CS _coccarda;

        Button _button;

        void Awake()
        {
            _button = GetComponent<Button>();
            GameController_CS.Instance.OnBossRushDefeated += CheckButton;
            GameController_CS.Instance.OnPlay += SetNotInteractable;
            _rewardBar.OnFill += SetNotInteractable;
            _rewardBar.OnFillComplete += CheckButton;
        }

        void CheckButton()
        {
            if (GameController_CS.Instance.BossDefeated)
            {
                SetNotInteractable();
                // Removed first, so repeated calls keep a single subscription.
                _coccarda.OnCoccardaShowed -= SetInteractable;
                _coccarda.OnCoccardaShowed += SetInteractable;
            }
            else
            {
                SetInteractable();
            }
        }

        void SetNotInteractable()
        {
            _button.interactable = false;
        }

        void SetInteractable()
        {
            _button.interactable = true;
        }

        void OnDestroy()
        {
            GameController_CS.Instance.OnBossRushDefeated -= CheckButton;
            _rewardBar.OnFill -= SetNotInteractable;
            _rewardBar.OnFillComplete -= CheckButton;
            GameController_CS.Instance.OnPlay -= SetNotInteractable;
            // Also dropped here in case a wait for the coccarda is still pending.
            _coccarda.OnCoccardaShowed -= SetInteractable;
        }
    }
}
