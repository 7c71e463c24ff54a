/*
 * Popup that asks the player to claim a boss rush reward whenever GameController_CS reports one
 * reached. ShowClaim pauses time, takes focus from the in-game boss rush panel, shows the price
 * and selects the claim button. Clicking or closing claims once, restores the time scale and hands
 * focus back. A glow on the claim button follows its selection.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using SpriteGlow;

public class ClaimPanel_CS : PopupPanel_CS
{
    [SerializeField] BossRushPanel_InGame_CS _bossRushPanel;
    [SerializeField] Text _price;
    [SerializeField] Button _claimButton;
    [SerializeField] RectTransform _container;
    [SerializeField] GameObject _moneyParticles;
    public GlowMaterialScriplatble_CS glowAsset;

    
    SpriteImageGlow _claimGlow;

    int _claimRewardIndex;
    bool _rewardClaimed;

    protected override void Awake()
    {
        // With no in-game panel to hand focus back to, the popup removes itself before subscribing
        // to anything.
        if (_bossRushPanel == null)
        {
            Destroy(gameObject);
            return;
        }

        GameController_CS.Instance.OnBossRushRewardReached += ShowClaim;

        base.Awake();

        _claimGlow = _claimButton.GetComponent<Image>().AddGlow(glowAsset);
        _claimButton.gameObject.AddEventTrigger(OnSelection, OnDeselection);
        _claimGlow.enabled = false;
    }

    public void ShowClaim(int claimRewardIX)
    {
        _bossRushPanel.isOnFocus = false;
       _rewardClaimed = false;
        // A time scale of 0 freezes gameplay while the popup is open.
        Time.timeScale = 0;
        _claimRewardIndex = claimRewardIX;

        _price.text = GameController_CS.Instance.GetBossRushRewardPrice(claimRewardIX) + " COINS";        
        ShowPanel( () => 
        {
            SFXManagerVeltenor_CS.Instance.FakeButtonClick();
            _claimButton.Select();
        });
    }

    public override void ClosePanel()
    {
        _bossRushPanel.isOnFocus = true;
        _bossRushPanel.SelectFightButton();
        ClaimReward();
        Time.timeScale = 1;
        base.ClosePanel(null);
    }

    public void OnButtonClick()
    {
        ClaimReward();
        Time.timeScale = 1;
        // Time is restored before the Invoke call because Invoke runs on scaled time and would not
        // fire at scale 0.
        Invoke("ClosePanel", 0.3f);
    }

    void ClaimReward()
    {
        // The flag stops the click and the later close from paying out twice; ShowClaim resets it
        // for the next reward.
        if (!_rewardClaimed)
        {
            _rewardClaimed = true;
            Instantiate(_moneyParticles, transform.position, Quaternion.identity);
            SFXManagerVeltenor_CS.Instance.PurchaseSound();
            GameController_CS.Instance.ClaimReward(_claimRewardIndex);
        }
    }
    void OnDestroy()
    {       
        GameController_CS.Instance.OnBossRushRewardReached -= ShowClaim;   
    }

    public void OnSelection(GameObject g)
    {
        _claimGlow.enabled = true;
    }

    public void OnDeselection(GameObject g)
    {
        _claimGlow.enabled = false;
    }
}
