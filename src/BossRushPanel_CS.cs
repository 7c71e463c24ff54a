/*
 * Fills the boss rush side panel from GameController_CS: boss sprite, name, HP as a fraction and a
 * truncated percentage, rank badge, energy bar, mana and time remaining. Awake hooks the attached
 * MainPanel_CS show and close events and initializes mana. Start subscribes to boss rush
 * activation and deactivation, fills the panel if a rush is already on, and refreshes the
 * countdown every 20 seconds. The _panelInitialized flag limits refills to the first fill and to
 * new bosses. Deactivation returns to the map when the panel is open.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using DG.Tweening;

public class BossRushPanel_CS : BasePanel_CS, IPanelWithMana
{
    public System.Action OnShow, OnHide;

    [SerializeField] protected GameObject _manaBox;
    [SerializeField] Image _bossImage;
    [SerializeField] protected ManaController_CS _manaController;
    [SerializeField] Text _nextMana;
    [SerializeField] BossRushEnergybar_CS _energyBar;
    [SerializeField] Text _bossName;
    [SerializeField] Text _bossHPPercentage;
    [SerializeField] Text _bossHP;
    [SerializeField] Coccarda_CS _rank;
    [SerializeField] protected BossRushRewardsBar_CS _rewardsBar;
    [SerializeField] Text _timeRemaining;
    [SerializeField] Image _defeated;

    protected bool _panelInitialized;

    protected MainPanel_CS _lateralPanel;

    GameController_CS GameController { get { return GameController_CS.Instance; } }
   public virtual bool IsOpen { get { return GetComponent<MainPanel_CS>().IsOpen; } }

    protected virtual void Awake()
    {
        if (_manaBox != null)
        {
            _manaBox.SetActive(false);
        }
        VerticalLayoutGroup vl = GetComponentInChildren<VerticalLayoutGroup>();
        if (vl != null)
        {
            vl.spacing = 35;
        }
        SetPanel();
        _manaController.Initialize();
    }

    protected virtual void SetPanel()
    {
        _lateralPanel = GetComponent<MainPanel_CS>();
        _lateralPanel.OnShow += Show;
        _lateralPanel.OnClose += Hide;
    }

    void Start()
    {
        GameController.OnBossRushActivation += SetPanel;
        GameController.OnBossRushDeactivation += OnBossRushDeactivation;
        if (GameController.BossRushActive) SetPanel(false);
        
        // The first repeat comes after 20 seconds; SetPanel calls UpdateRemainingTime directly, so
        // the text is set at once when a rush is active.
        InvokeRepeating("UpdateRemainingTime", 20, 20);
    }

  

    public void SetPanel(bool newBoss)
    {
        // Once the panel has been filled, a repeat activation for the same boss is skipped; a new
        // boss always refills.
        if (!newBoss && _panelInitialized) return;

        _panelInitialized = true;
        _bossImage.sprite = GameController.WeekBossSprite;
        _manaController.Set();
        _energyBar.SetFill(GameController.BossRushHPLong);
        _bossName.text = GameController.WeekBoss.name;
        if (GameController.BossDefeated)
        {
            _defeated.enabled = true;
            _bossImage.color = Color.grey;
        }
        else
        {
            _bossImage.color = Color.white;
            _defeated.enabled = false;
        }
        _bossHP.text = GameController.BossRushHPLong + "/" + GameController.MaxBossRushHPLong;
        // Example: 1234 of 10000 HP gives 12.34. Because the next line truncates rather than
        // rounds, 12.3456 becomes 1234.56, then 1234, and shows as 12.34, not 12.35.
        float p = ((float)GameController.BossRushHPLong / (float)GameController.MaxBossRushHPLong) * 100;
        p = (float)System.Math.Truncate(p * 100d) / 100;
        _bossHPPercentage.text = "HP: "+p.ToString("0.00")+"%";        
        // BossRushRank is shown one higher, so a rank of 0 displays as 1.
        _rank.SetRank(GameController.BossRushRank + 1);

        UpdateRemainingTime();
    }

    void UpdateRemainingTime()
    {
        System.TimeSpan ts = GameController.GetRemainingTime();
        // Only whole days, hours and minutes are shown; seconds are dropped.
        _timeRemaining.text = ts.Days + "D " + ts.Hours + "H " + ts.Minutes + "M";
    }

    void ClosePanel()
    {
        // Returns to the map only when the panel is open; a closed panel is left alone.
        if(IsOpen) StartMenuManager_CS.Instance.ShowMap();
    }

    public void SetAutoOpen(bool autoOpen)
    {
        _lateralPanel.SetAutoOpen(autoOpen);
    }

   

    void OnBossRushDeactivation()
    {
        ClosePanel();
    }

    protected virtual void OnDestroy()
    {
        GameController.OnBossRushActivation -= SetPanel;
        GameController.OnBossRushDeactivation -= OnBossRushDeactivation;
    }
}
