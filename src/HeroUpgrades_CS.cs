/*
 * Drives the hero upgrade screen, where the player can browse heroes without changing the active
 * one, then unlock, upgrade or select the browsed hero through the heroes manager.
 * _selectedHeroInPanel is the browsed hero and CurrentHero is the manager's active one; Open
 * resets the first to the second. Each change of browsed hero swaps a cloned description card with
 * a slide-and-fade tween and recomputes the price label and button states. The sibling
 * UpgradesPanel_CS slides the panel and reports whether it is visible, and coin changes refresh
 * the buttons only while that panel is open.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HeroUpgrades_CS : MonoBehaviour
{
    private const float ANIMATION_DURATION = 0.2f;
    [SerializeField]
    HeroDescription_CS _heroDescriptionPlaceHolder;
    [SerializeField]
    HeroSelectionButton_CS[] _selectionButtons;
    [SerializeField]
    VerticalLayoutGroup _verticalLayout;
    [SerializeField]
    Text _price;
    [SerializeField]
    Button _upgradeButton;
    [SerializeField]
    Button _selectButton;
    public Action<int> OnChangeHero;
    public Action<int> OnSelectHero;
    public Action<int> OnOpen;

    /// <summary>
    /// Hero shown in the panel; it can differ from CurrentHero until the player selects it.
    /// </summary>
    Hero_CS _selectedHeroInPanel;
    /// <summary>
    /// Live clone of the placeholder, replaced on Open and on every swap.
    /// </summary>
    HeroDescription_CS _currentHeroDescription;
    UpgradesPanel_CS _upgradePanel;

    public GlowMaterialScriplatble_CS greenGlowAsset;
    public GlowMaterialScriplatble_CS redGlowAsset;

    SpriteGlow.SpriteImageGlow _redGlow;
    SpriteGlow.SpriteImageGlow _greenGlow;

    public bool IsOpen
    {
        get { return _upgradePanel.IsOpen; }
    }
    HeroesManager_CS HeroManager { get { return GameController_CS.Instance.heroManager; } }
    Hero_CS CurrentHero { get { return HeroManager.CurrentHero; } }
    int Coins
    {
        get { return GameController_CS.Instance.GetCoins(); }
        set { GameController_CS.Instance.SetCoins(value); }
    }

    private void Awake()
    {
        _upgradePanel = GetComponent<UpgradesPanel_CS>();
        // Unsubscribed in OnDestroy so the controller does not keep calling into a destroyed
        // panel.
        GameController_CS.Instance.OnSetCoins += OnSetCoins;
        // The placeholder stays hidden and only serves as the template cloned by
        // InstantiateDescription.
        _heroDescriptionPlaceHolder.gameObject.SetActive(false);
        _selectedHeroInPanel = CurrentHero;
        // Button i is bound to heroesSortByID[i], so that array must hold at least as many heroes
        // as there are buttons.
        SetButtons();
        SetTriggers();
        SetGlow();

    }

    public void Open()
    {
        // Any hero browsed during the previous visit is discarded.
        _selectedHeroInPanel = CurrentHero;
        if (_currentHeroDescription != null)
        {
            Destroy(_currentHeroDescription.gameObject);
        }
        InstantiateDescription(CurrentHero);
        SetPriceAndButtons();
        _upgradePanel.Open();
        if (OnOpen != null)
        {
            OnOpen(CurrentHero.id);
        }
    }

    public void Close()
    {
        _upgradePanel.Close();
    }

    public void CloseFast()
    {
        _upgradePanel.CloseFast();
    }

    void InstantiateDescription(Hero_CS hero)
    {
        // The clone shares the placeholder's parent, and SetAsFirstSibling puts it first in the
        // layout order.
        _currentHeroDescription = Instantiate(_heroDescriptionPlaceHolder, _heroDescriptionPlaceHolder.transform.parent);
        // The last argument is true only for the active hero below the level cap: with hero 2
        // active at level 3 of 10 it is true for hero 2 and false when browsing hero 1.
        _currentHeroDescription.InitDescription(hero, HeroManager.heroesMaxSkills, HeroManager.selectedHeroID == hero.id && hero.upgradeLevel < HeroManager.UpgradeLevels);
        _currentHeroDescription.transform.SetAsFirstSibling();
        _currentHeroDescription.gameObject.SetActive(true);
    }

    void SetButtons()
    {
        for (int i = 0; i < _selectionButtons.Length; i++)
        {
            _selectionButtons[i].Set(HeroManager.heroesSortByID[i]);
        }
    }

    public void ChangeHero(int id)
    {
        // Picking the hero already shown does nothing, so no tween runs and no event fires.
        if (_selectedHeroInPanel.id == id) return;
        // The old id is kept to choose the slide direction; moving from id 1 to id 3 counts as
        // next.
        int sID = _selectedHeroInPanel.id;
        // Indexes by position, so ids must run 0..n-1 in sorted order.
        _selectedHeroInPanel = HeroManager.heroesSortByID[id];
        SwapDescription(id, id > sID);
        SetPriceAndButtons();
        if (OnChangeHero != null)
        {
            OnChangeHero(id);
        }
    }

    /// <summary>
    /// Steps a highlight from the button after oldID to currentID, one button every 0.08 s, and
    /// leaves only the target lit. From 1 to 3, button 2 lights and goes dark, then 3 lights and
    /// stays. With equal ids nothing is lit.
    /// </summary>
    IEnumerator MoveSelector(int oldID, int currentID)
    {
        for (int i = 0; i < _selectionButtons.Length; i++)
        {
            _selectionButtons[i].DeHighlight();
        }

        if (oldID < currentID)
        {
            for (int i = oldID + 1; i <= currentID; i++)
            {
                _selectionButtons[i].Highlight(true);
                yield return new WaitForSeconds(0.08f);
                if (i != currentID)
                {
                    _selectionButtons[i].DeHighlight();
                }
            }
        }
        else
        {
            for (int i = oldID - 1; i >= currentID; i--)
            {
                _selectionButtons[i].Highlight(true);
                yield return new WaitForSeconds(0.08f);
                if (i != currentID)
                {
                    _selectionButtons[i].DeHighlight();
                }
            }
        }
    }

    public void SelectHero()
    {
        // A locked hero cannot become active, and the call is silently ignored.
        if (_selectedHeroInPanel.unlocked)
        {
            HeroManager.SetCurrentHero(_selectedHeroInPanel.id);
        }
    }

    void SetPriceAndButtons()
    {
        // For an unlocked hero the action button upgrades. It is enabled only when coins cover
        // pricePerLv × (level + 1) and the level is below the cap.
        if (_selectedHeroInPanel.unlocked)
        {
            _price.text = HeroManager.GetHeroUpgradePrice(_selectedHeroInPanel.id).ToString();
            _upgradeButton.GetComponentInChildren<Text>().text = "UPGRADE";
            if (Coins >= HeroManager.GetHeroUpgradePrice(_selectedHeroInPanel.id) &&
                _selectedHeroInPanel.upgradeLevel < HeroManager.UpgradeLevels)
            {
                _upgradeButton.interactable = true;
            }
            else
            {
                _upgradeButton.interactable = false;
            }
            // Selecting is pointless for the hero that is already active.
            if (_selectedHeroInPanel.id == CurrentHero.id)
            {
                _selectButton.interactable = false;
            }
            else
            {
                _selectButton.interactable = true;
            }
        }
        else
        {
            // For a locked hero the same button unlocks, and selection stays blocked until the
            // unlock succeeds.
            _price.text = _selectedHeroInPanel.unlockPrice.ToString();
            _upgradeButton.GetComponentInChildren<Text>().text = "UNLOCK";
            if (Coins >= _selectedHeroInPanel.unlockPrice)
            {
                _upgradeButton.interactable = true;
            }
            else
            {
                _upgradeButton.interactable = false;
            }
            _selectButton.interactable = false;
        }
    }

    void SwapDescription(int id, bool next)
    {
        // The layout group is switched off so it cannot snap the cards back while the tweens move
        // them; the final tween switches it on again.
        _verticalLayout.enabled = false;
        HeroDescription_CS old = _currentHeroDescription;
        InstantiateDescription(HeroManager.heroesSortByID[id]);
        RectTransform rectTransform = (RectTransform)_currentHeroDescription.transform;
        // Starting from the old card's position keeps the vertical placement identical.
        rectTransform.localPosition = old.transform.localPosition;
        CanvasGroup cv = _currentHeroDescription.GetComponent<CanvasGroup>();
        cv.alpha = 0;
        old.GetComponent<CanvasGroup>().DOFade(0, ANIMATION_DURATION).SetEase(Ease.OutQuad);
        // Going forward, the old card leaves to x = -500 and the new one enters from x = 500;
        // going back mirrors this. The old card is destroyed when its 0.1 s move ends.
        if (next)
        {
            ((RectTransform)old.transform).DOLocalMoveX(-500, 0.1f).SetEase(Ease.InQuad).
                OnComplete(() => { Destroy(old.gameObject); });
            rectTransform.localPosition = new Vector3(500, rectTransform.localPosition.y, 0);
        }
        else
        {
            ((RectTransform)old.transform).DOLocalMoveX(500, 0.1f).SetEase(Ease.InQuad).
                OnComplete(() => { Destroy(old.gameObject); });
            rectTransform.localPosition = new Vector3(-500, rectTransform.localPosition.y, 0);
        }
        // The new card reaches x = 0 after 0.2 s, twice as long as the old card takes to leave.
        rectTransform.DOLocalMoveX(0, ANIMATION_DURATION).SetEase(Ease.InQuad).OnComplete(() => { _verticalLayout.enabled = true; });
        cv.DOFade(1, 0.1f).SetEase(Ease.InQuad);
    }

    public void OnUpgradeButtonClick()
    {
        // The manager checks coins and the level cap itself. Its bool result is not checked here,
        // and the view refreshes either way.
        if (_selectedHeroInPanel.unlocked)
        {
            HeroManager.UpgradeHero(_selectedHeroInPanel.id);
        }
        else
        {
            HeroManager.UnlockHero(_selectedHeroInPanel.id);
        }
        _currentHeroDescription.SetDescription(_selectedHeroInPanel);
        SetPriceAndButtons();
    }

    public void OnSelectButtonClick()
    {
        // There is no unlock check here; SetPriceAndButtons makes this button interactable only
        // for unlocked heroes.
        HeroManager.SetCurrentHero(_selectedHeroInPanel.id);
        SFXManagerVeltenor_CS.Instance.DrMenuHit();
        _selectButton.interactable = false;
        if (OnSelectHero != null)
        {
            OnSelectHero(CurrentHero.id);
        }
    }

    void OnSetCoins()
    {
        // A closed panel skips the refresh, and Open recomputes the buttons anyway.
        if (_upgradePanel.IsOpen)
        {
            SetPriceAndButtons();
        }
    }

    void OnDestroy()
    {
        GameController_CS.Instance.OnSetCoins -= OnSetCoins;
    }

    void SetTriggers()
    {
        _upgradeButton.gameObject.AddEventTrigger(OnUpgButtonSelection, OnUpgButtonDeselection);
        _selectButton.gameObject.AddEventTrigger(OnSelectButtonSelection, OnSelectButtonDeselection);
    }

    void SetGlow()
    {
        // The green glow belongs to the upgrade button and the red to the select button. Both
        // start hidden and are toggled by the selection triggers.
        _greenGlow = _upgradeButton.GetComponent<Image>().AddGlow(greenGlowAsset);
        _redGlow = _selectButton.GetComponent<Image>().AddGlow(redGlowAsset);

        _greenGlow.enabled = false;
        _redGlow.enabled = false;
    }

    void OnUpgButtonSelection(GameObject g)
    {
        _greenGlow.enabled = true;
        SFXManagerVeltenor_CS.Instance.ButtonSelection();
    }

    void OnUpgButtonDeselection(GameObject g)
    {
        _greenGlow.enabled = false;
    }

    void OnSelectButtonSelection(GameObject g)
    {
        _redGlow.enabled = true;
        SFXManagerVeltenor_CS.Instance.ButtonSelection();
    }

    void OnSelectButtonDeselection(GameObject g)
    {
        _redGlow.enabled = false;
    }
  
}
