/*
 * In-game variant of the boss rush panel that pops in over gameplay instead of working through a
 * MainPanel_CS. Awake skips the base wiring, initializes mana and hides the canvas. Show scales
 * the panel in, then shows an interstitial, refills the panel and selects the fight button. The
 * Back button leaves for the map while the panel has focus, or confirms the claim popup when that
 * popup has taken focus.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Rewired;

public class BossRushPanel_InGame_CS : BossRushPanel_CS
{
    [SerializeField] Button _closeButton;
    [SerializeField] RectTransform _content;
    [SerializeField] FightButton_CS _fightButton;
    [SerializeField] ClaimPanel_CS _claimPanel;

    CanvasGroup _canvasGroup;
    public bool isOnFocus;

    public override bool IsOpen { get { return _isOpen; } }

    protected override void Awake()
    {
        _manaBox.SetActive(false);
       
        _manaController.Initialize();

        // Shrinks the content by 15% when Is_18_19 is set.
        if (GUI_Manager_CS.Instance.Is_18_19)
        {
            _content.localScale *= 0.85f;
        }
       _canvasGroup = GetComponent<CanvasGroup>();
        _canvasGroup.DeactivateCanvas();
        SelectFightButton();
    }

    protected override void SetPanel()
    {
    }
    
	public override void Show()
    {
        isOnFocus = true;        

		_canvasGroup.ActivateCanvas();
		transform.localScale = Vector3.zero;
        
        transform.DOScale(Vector3.one, 0.2f).OnComplete(Set);       
    }

    void Set()
    {
        GoogleAds_CS.Instance.ShowInterstitial();
        // Clearing the flag forces SetPanel(false) to refill, so every opening shows current data.
        _panelInitialized = false;
        SetPanel(false);
        base.Show();
        SelectFightButton();
    }

    public override void Hide()
    {
        isOnFocus = false;
		// The canvas is deactivated only after the shrink tween, so the panel stays visible while
		// it animates out.
		transform.DOScale(Vector3.zero, 0.2f).OnComplete( ()=> _canvasGroup.DeactivateCanvas() );
        base.Hide();
    }

    public void ToMap()
    {
        GameController_CS.Instance.LoadMap();
    }

    // =================== REWIRED STUFF ====================
    public void SelectFightButton()
    {
        SFXManagerVeltenor_CS.Instance.FakeButtonClick();
        _fightButton.GetComponent<Button>().Select();
    }

    // ================== REWIRED INPUTS ====================
    void Update()
    {
        if (ReInput.players.GetPlayer(0).GetButtonDown("Back"))
        {
           
            // ClaimPanel_CS.ShowClaim clears isOnFocus, and the claim popup sets it again when it
            // closes.
            if (isOnFocus)
            {
                SFXManagerVeltenor_CS.Instance.ButtonClick();
                ToMap();
            }
            else if (_claimPanel.IsOpen)
            {
                SFXManagerVeltenor_CS.Instance.ButtonClick();
                _claimPanel.OnButtonClick();
                _fightButton.GetComponent<Button>().Select();
            }
        }
    }
}
