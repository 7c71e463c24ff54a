/*
 * Keeps the boss rush energy bar, measured against the boss's maximum HP, with its fill read from
 * player prefs on wake and written back on destroy.
 */
using UnityEngine;

public class BossRushEnergybar_CS : FillBar_CS
{
    protected override long MaxValue { get { return GameController_CS.Instance.MaxBossRushHPLong; } }

    void Awake()
    {
        _bar.fillAmount = MyPlayerPrefs_CS.GetFloat("EnergyBarFill");
        GameController_CS.Instance.OnBossRushActivation += ResetBar;
    }

    void ResetBar(bool newBoss)
    {
        // Activations that keep the same boss leave the bar as it is.
        if (newBoss)
        {
            MyPlayerPrefs_CS.SetFloat("EnergyBarFill", 1f);
            _bar.fillAmount = 0;
        }
    }

    void OnDestroy()
    {
        MyPlayerPrefs_CS.SetFloat("EnergyBarFill", _bar.fillAmount);
        GameController_CS.Instance.OnBossRushActivation -= ResetBar;
    }
}
