using System;
using UnityEngine;

namespace DailyReward
{
    // The daily rewards panel (index -10 in StartMenuManager_CS). Its controller,
    // DailyRewardController_CS, removes itself at load in this build, so nothing drives it.
    public class DR_GUIController_CS : MainPanel_CS
    {
        DR_Week _week;

        public void Disable()
        {
            gameObject.SetActive(false);
        }

        public void Set(DR_Week week)
        {
            _week = week;
        }

        public void PlayGetBigPriceAnimation(DR_Item item, Action onComplete)
        {
            onComplete();
        }

        public void PlayGetDailyRewardAnimation(DR_Item item, Action onComplete)
        {
            onComplete();
        }

        public void UnlockBigPrize()
        {
        }

        public void LockBigPrize()
        {
        }

        public void PlayParticles(DR_Reward_Type type, Vector3 position)
        {
        }
    }
}
