/*
 * Drives the boss rush rewards bar. Damage dealt to the boss is mapped through the rewardSteps
 * thresholds onto six equal segments, and each segment end unlocks a glow and a reward. The fill
 * animates through FillBar_CS's coroutine when the parent panel shows, and while enabled, Update
 * fires BossRushRewardReached for each segment boundary it crosses. Fill is read from player prefs
 * on wake, saved on destroy, and cleared when a new boss starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossRushRewardsBar_CS : FillBar_CS
{
    [SerializeField] Image[] _glows;

    float[] _steps;
    float percentage;
    BasePanel_CS _bossRushPanel;

    protected override long MaxValue { get { return GameController_CS.Instance.MaxBossRushHPLong; } }

    float _stepRange = 1.0f / 6.0f;
    int _currentStep = 1;

    void Awake()
    {
        _steps = GameController_CS.Instance.Data.rewardSteps;
        _bar.fillAmount = MyPlayerPrefs_CS.GetFloat("RewardBarFill");

        foreach (Image im in _glows)
            im.enabled = false;

        _bossRushPanel = GetComponentInParent<BasePanel_CS>();
        _bossRushPanel.OnShow += SetFill;
        _bossRushPanel.OnHide += StopFill;
        GameController_CS.Instance.OnBossRushActivation += ResetBar;

        SetGLows();
    }

    void SetGLows()
    {
        // Lights the glows of segments already passed at wake without firing rewards; _currentStep
        // ends one past the last lit segment.
        for (int i = 0; i < 6; i++)
        {
            if (_bar.fillAmount >= _currentStep * _stepRange)
            {
                _glows[i].enabled = true;
                _currentStep++;
            }
        }

        // A full bar lights the last glow and sets step 7, so Update fires no further rewards.
        if (_bar.fillAmount == 1)
        {
            _glows[5].enabled = true;
            _currentStep = 7;
        }
    }

    void SetFill()
    {
        // The fill tracks damage dealt, which is max HP minus remaining HP.
        SetFill(GameController_CS.Instance.MaxBossRushHPLong - GameController_CS.Instance.BossRushHPLong);
    }

    public override void SetFill(long value)
    {
        _fillComplete = false;
        enabled = true;
        float to = GetFillAmount(value);
        // Restarting the FillBar coroutine by name retargets any fill animation already running.
        StopCoroutine("FillBar");
        StartCoroutine("FillBar", to);
    }

    public override void SetFillFast(int value)
    {
        StopAllCoroutines();
        _fillComplete = true;
        _bar.fillAmount = GetFillAmount(value);
    }

    float GetFillAmount(long value)
    {
        float to = 0;
        // A defeated boss always fills the bar completely.
        if (GameController_CS.Instance.BossDefeated) return to = 1;
        percentage = value / (float)MaxValue;
        // Finds the band holding the percentage; _steps[0] is never compared, so anything at or
        // below _steps[1] falls in band 0.
        if (percentage <= _steps[1])
            to = GetFillValue(0);
        else if (percentage <= _steps[2])
            to = GetFillValue(1);
        else if (percentage <= _steps[3])
            to = GetFillValue(2);
        else if (percentage <= _steps[4])
            to = GetFillValue(3);
        else if (percentage <= _steps[5])
            to = GetFillValue(4);
        else if (percentage <= _steps[6])
            to = GetFillValue(5);

        return to;
    }

    float GetFillValue(int s)
    {
        // The fill is linear within a band. With steps 0.1 and 0.3 at s=1, a percentage of 0.2
        // gives 1/6 + (0.1/0.2)·(1/6) = 0.25.
        float ret = _stepRange * s;
        percentage -= _steps[s];
        return ret + ((percentage / (_steps[s + 1] - _steps[s])) * _stepRange);
    }

    void Update()
    {
        // Only one step advances per frame, so a fill that jumps several segments fires them on
        // consecutive frames.
        if (_bar.fillAmount >= _stepRange * _currentStep)
        {
            GameController_CS.Instance.BossRushRewardReached(_currentStep);
            _glows[_currentStep - 1].enabled = true;
            _currentStep++;
        }

        if (FillComplete)
        {
            // The last step fires here once the fill is complete and exactly full, unless the step
            // check above already fired it.
            if (_bar.fillAmount == 1 && _currentStep == 6)
            {
                _glows[5].enabled = true;
                GameController_CS.Instance.BossRushRewardReached(6);
            }

            // Disabling stops Update until the next SetFill enables it again.
            enabled = false;
        }
    }

    void ResetBar(bool newBoss)
    {
        if (newBoss)
        {
            // The saved pref is zeroed too, so the cleared bar stays cleared after a reload.
            MyPlayerPrefs_CS.SetFloat("RewardBarFill", 0f);
            _bar.fillAmount = 0;
            _currentStep = 1;
            foreach (Image im in _glows)
                im.enabled = false;
        }
    }

    void OnDestroy()
    {
        MyPlayerPrefs_CS.SetFloat("RewardBarFill", _bar.fillAmount);
        _bossRushPanel.OnShow -= SetFill;
        _bossRushPanel.OnHide -= StopFill;
        GameController_CS.Instance.OnBossRushActivation -= ResetBar;
    }
}
