/*
 * Drives one side's (left or right) companion upgrade panel. Open picks which companion to show,
 * clones a description card from a hidden template, sets the price and button states, and opens
 * the panel. Changing companion slides the old card out and the new one in, while a highlight
 * steps across the selection buttons. The upgrade/unlock and select buttons call the companions
 * manager and then refresh the view. _position and _companionIndex are set by Open and read by
 * every later handler, so Open must run before the button handlers do.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using SpriteGlow;

public class CompanionsUpgrades_CS : MonoBehaviour {

  /// <summary>
  /// Time for the old card's fade-out and the new card's slide-in; the old card's slide and the new
  /// card's fade-in use 0.1 s instead.
  /// </summary>
  private const float ANIMATION_DURATION = 0.2f;

  //UI COMPONNENTS
  [SerializeField]
  private CompanionDescription_CS _companionDescriptionPlaceHolder;
  [SerializeField]
  private CompanionSelectionButton_CS[] _selectionButtons;
  [SerializeField]
  private VerticalLayoutGroup _verticalLayout;
  [SerializeField]
  private Text _price;
  [SerializeField]
  private Button _upgradeButton;
  [SerializeField]
  private Button _selectButton;

  //EVENTS
  public Action<int> OnChangeCompanion;
  public Action<int> OnOpen;
  public Action<int, CompanionPosition> OnSelectCompanion;

  /// <summary>
  /// The live card, replaced on each Open and on each companion change.
  /// </summary>
  private CompanionDescription_CS _currentCompanionDescription;
  private UpgradesPanel_CS _upgradePanel;
  /// <summary>
  /// Decides whether the manager's left or right slot is read and written.
  /// </summary>
  protected CompanionPosition _position;
  public bool IsOpen {
    get { return _upgradePanel.IsOpen; }
  }
  /// <summary>
  /// Index into Companions of the companion being shown.
  /// </summary>
  private int _companionIndex;

  //Components.
  public GlowMaterialScriplatble_CS greenGlowAsset;
  public GlowMaterialScriplatble_CS redGlowAsset;
  private SpriteImageGlow _redGlow;
  private SpriteImageGlow _greenGlow;

  private CompanionsManager_CS CompanionManager {
    get { return GameController_CS.Instance.companionsManager; }
  }

  private Companion_CS[] Companions {
    get { return CompanionManager.Companions; }
  }

  private int Coins {
    get { return GameController_CS.Instance.GetCoins(); }
    set { GameController_CS.Instance.SetCoins(value); }
  }

  #region AWAKE & DESCTRUCTION

  /// <summary>
  /// The template is hidden before any clone is made; each clone is then activated in
  /// InstantiateDescription. The coin subscription is removed again in OnDestroy.
  /// </summary>
  private void Awake() {
    _upgradePanel = GetComponent<UpgradesPanel_CS>();
    GameController_CS.Instance.OnSetCoins += OnSetCoins;
    _companionDescriptionPlaceHolder.gameObject.SetActive(false);
    SetButtons();
    SetTriggers();
    SetGlow();
  }

  /// <summary>
  /// Both glows start off and are lit only while their button is selected, through the triggers
  /// added in SetTriggers.
  /// </summary>
  private void SetGlow() {
    _greenGlow = _upgradeButton.GetComponent<Image>().AddGlow(greenGlowAsset);
    _redGlow = _selectButton.GetComponent<Image>().AddGlow(redGlowAsset);
    _greenGlow.enabled = false;
    _redGlow.enabled = false;
  }

  private void OnDestroy() {
    GameController_CS.Instance.OnSetCoins -= OnSetCoins;
  }

  #endregion

  #region OPEN AND CLOSE MENU

  public void Open(CompanionPosition position) {
    _position = position;

    //If there is a description already instantiated IE some other hero selected, destory it.
    //This original has been set as false, so we cant get it
    if (_currentCompanionDescription != null) {
      Destroy(_currentCompanionDescription.gameObject);
    }
    // Uses the side's current companion if it has one. Otherwise it uses companion 0, unless that
    // companion already sits on the other side, in which case it uses 1. For example, opening
    // Right with no right companion and companion 0 on the Left gives index 1.
    _companionIndex = -1;
    if (_position == CompanionPosition.Left) {
      if (CompanionManager.LeftCompanionID != -1) {
        _companionIndex = CompanionManager.LeftCompanionID;
      } else {
        if (CompanionManager.Companions[0].inPosition != CompanionPosition.Right) {
          _companionIndex = 0;
        } else {
          _companionIndex = 1;
        }
      }
    } else {
      if (CompanionManager.RightCompanionID != -1) {
        _companionIndex = CompanionManager.RightCompanionID;
      } else {
        if (CompanionManager.Companions[0].inPosition != CompanionPosition.Left) {
          _companionIndex = 0;
        } else {
          _companionIndex = 1;
        }
      }
    }

    if (_companionIndex == -1) _companionIndex = 0;

    // The card and buttons are built before the panel opens, and OnOpen fires last so that
    // listeners see the final index.
    InstantiateDescription(Companions[_companionIndex]);
    SetPriceAndButtons();
    _upgradePanel.Open();
    if(OnOpen != null) {
      OnOpen(_companionIndex);
    }
  }

  public void Close() {
    _upgradePanel.Close();
  }

  public void CloseFast() {
    _upgradePanel.CloseFast();
  }

  #endregion  

  /// <summary>
  /// The third argument to InitDescription is true only when this companion is the side's current
  /// one and its upgradeLevel is below MaxUpgrades. SetAsFirstSibling puts the card first in the
  /// layout order.
  /// </summary>
  private void InstantiateDescription(Companion_CS companion) {
    _currentCompanionDescription = Instantiate(_companionDescriptionPlaceHolder, _companionDescriptionPlaceHolder.transform.parent);
    bool selected;
    if (_position == CompanionPosition.Left) {
      selected = CompanionManager.LeftCompanionID == companion.Id;
    } else {
      selected = CompanionManager.RightCompanionID == companion.Id;
    }
    _currentCompanionDescription.InitDescription(companion,CompanionManager.MaxPower,selected && companion.upgradeLevel < CompanionManager.MaxUpgrades,_position);
    _currentCompanionDescription.transform.SetAsFirstSibling();
    _currentCompanionDescription.gameObject.SetActive(true);
	}

  private void SetButtons() {
    for (int i = 0; i < _selectionButtons.Length; i++) {
      _selectionButtons[i].Set(CompanionManager.Companions[i]);
    }
  }

  /// <summary>
  /// Picking the shown companion again does nothing: no card swap, no highlight walk, no event. A
  /// higher id makes the new card enter from the right.
  /// </summary>
  public void ChangeCompanion(int id) {
    if(_companionIndex == id) {
      return;
    }
    int lastCompanion = _companionIndex;
    _companionIndex = id;
    SwapDescription(id, id > lastCompanion);
    SetPriceAndButtons();
    // Only the newest walk runs, so a single button is left lit.
    StopAllCoroutines();
    StartCoroutine(MoveSelector(lastCompanion, id));
    if(OnChangeCompanion != null) {
      OnChangeCompanion(id);
    }
  }

  /// <summary>
  /// Clears every highlight, then lights each button from just past oldID up to currentID in turn
  /// for 0.08 s, turning off each one it passes. For example, 0 to 2 lights 1, then 2, and leaves 2
  /// lit. Each step plays the selection sound.
  /// </summary>
  private IEnumerator MoveSelector(int oldID, int currentID) {
    for (int i = 0; i < _selectionButtons.Length; i++) {
      _selectionButtons[i].DeHighlight();
    }
    if (oldID < currentID) {
      for (int i = oldID + 1; i <= currentID; i++) {
        _selectionButtons[i].Highlight(true);
        yield return new WaitForSeconds(0.08f);
        if (i != currentID) {
          _selectionButtons[i].DeHighlight();
        }
      }
    } else {
      for (int i = oldID - 1; i >= currentID; i--) {
        _selectionButtons[i].Highlight(true);
        yield return new WaitForSeconds(0.08f);
        if (i != currentID) {
          _selectionButtons[i].DeHighlight();
        }
      }
    }
  }

  /// <summary>
  /// Does nothing for a locked companion, and raises no event, unlike OnSelectButtonClick.
  /// </summary>
  public void SelectCompanion() {
    if (Companions[_companionIndex].unlocked) {
      CompanionManager.SetCurrentCompanion(_position, Companions[_companionIndex].Id);
    }
  }

  /// <summary>
  /// For an unlocked companion, upgrade is enabled only with enough coins and upgradeLevel below
  /// MaxUpgrades - 1, so with MaxUpgrades 5 a level-4 companion cannot be upgraded. Select is
  /// disabled when the shown index equals the side's current id. For a locked companion, the button
  /// shows the unlock price and select is always off.
  /// </summary>
  private void SetPriceAndButtons() {
    if (Companions[_companionIndex].unlocked) {
      _price.text = CompanionManager.GetUpgradePrice(Companions[_companionIndex].Id).ToString();
      _upgradeButton.GetComponentInChildren<Text>().text = "UPGRADE";
      if (Coins >= CompanionManager.GetUpgradePrice(Companions[_companionIndex].Id) && Companions[_companionIndex].upgradeLevel < CompanionManager.MaxUpgrades - 1) {
        _upgradeButton.interactable = true;
      } else {
        _upgradeButton.interactable = false;
      }
      int currentCompanion = _position == CompanionPosition.Left ? CompanionManager.LeftCompanionID : CompanionManager.RightCompanionID;
      if (_companionIndex == currentCompanion) {
        _selectButton.interactable = false;
      } else {
        _selectButton.interactable = true;
      }
    } else {
      _price.text = Companions[_companionIndex].UnlockPrice.ToString();
      _upgradeButton.GetComponentInChildren<Text>().text = "UNLOCK";
      if (Coins >= Companions[_companionIndex].UnlockPrice) {
        _upgradeButton.interactable = true;
      } else {
        _upgradeButton.interactable = false;
      }
      _selectButton.interactable = false;
    }
  }

  /// <summary>
  /// The new card takes the old card's position with alpha 0. The old card fades over 0.2 s and
  /// slides 500 units toward the far side in 0.1 s, then is destroyed. The new card starts 500
  /// units on the opposite side, slides to x 0 over 0.2 s, and fades in over 0.1 s.
  /// </summary>
  private void SwapDescription(int id,bool next) {
    _verticalLayout.enabled = false;
    CompanionDescription_CS old_CompanionDescription = _currentCompanionDescription;
    InstantiateDescription(CompanionManager.Companions[id]);
    RectTransform trans = _currentCompanionDescription.transform as RectTransform;
    // Copying the old position keeps the new card's y matching while the layout is off.
    trans.localPosition = old_CompanionDescription.transform.localPosition;
    CanvasGroup group = _currentCompanionDescription.GetComponent<CanvasGroup>();
    group.alpha = 0;
    old_CompanionDescription.GetComponent<CanvasGroup>().DOFade(0, ANIMATION_DURATION).SetEase(Ease.OutCubic);
    if (next) {
      (old_CompanionDescription.transform as RectTransform).DOLocalMoveX(-500, 0.1f).SetEase(Ease.Linear).OnComplete(() => {
        Destroy(old_CompanionDescription.gameObject);
      });
      trans.localPosition = new Vector3(500, trans.localPosition.y, 0);
    } else {
     (old_CompanionDescription.transform as RectTransform).DOLocalMoveX(500, 0.1f).SetEase(Ease.Linear).OnComplete(() => {
       Destroy(old_CompanionDescription.gameObject);
     });
      trans.localPosition = new Vector3(-500, trans.localPosition.y, 0);
    }
    trans.DOLocalMoveX(0, ANIMATION_DURATION).SetEase(Ease.Linear).OnComplete(() => {
      _verticalLayout.enabled = true;
    });
    group.DOFade(1, 0.1f).SetEase(Ease.Linear);
  }

  /// <summary>
  /// After an unlock, if the side has no companion, the unlocked one becomes current. In both cases
  /// the card and buttons are then refreshed against the side's current id.
  /// </summary>
  public void OnUpgradeButtonClick() {
    if (Companions[_companionIndex].unlocked) {
      CompanionManager.UpgradeCompanion(_position, Companions[_companionIndex].Id);
    } else {
      CompanionManager.UnlockCompanion(_position, Companions[_companionIndex].Id);
      if (_position == CompanionPosition.Left && CompanionManager.LeftCompanion == null) {
        CompanionManager.SetCurrentCompanion(_position, _companionIndex);
      } else if (_position == CompanionPosition.Right && CompanionManager.RightCompanion == null) {
        CompanionManager.SetCurrentCompanion(_position, _companionIndex);
      }
    }
    int currentCompanion = _position == CompanionPosition.Left ? CompanionManager.LeftCompanionID : CompanionManager.RightCompanionID;
    _currentCompanionDescription.SetDescription(Companions[_companionIndex], Companions[_companionIndex].Id == currentCompanion, _position);
    SetPriceAndButtons();
  }

  /// <summary>
  /// The select button is disabled right away instead of waiting for a refresh, and listeners
  /// receive the id and the side.
  /// </summary>
  public void OnSelectButtonClick() {
    CompanionManager.SetCurrentCompanion(_position, Companions[_companionIndex].Id);
    SFXManagerVeltenor_CS.Instance.DrMenuHit();
    _selectButton.interactable = false;
    if(OnSelectCompanion != null) {
      OnSelectCompanion(Companions[_companionIndex].Id, _position);
    }
  }

  /// <summary>
  /// Coin changes while the panel is closed are ignored; Open refreshes the buttons anyway.
  /// </summary>
  private void OnSetCoins() {
    if (_upgradePanel.IsOpen) {
      SetPriceAndButtons();
    }
  }

  #region  SFX
  /// <summary>
  /// Selecting the upgrade button lights the green glow and selecting the select button lights the
  /// red one; each selection also plays the selection sound.
  /// </summary>
  private void SetTriggers() {
    _upgradeButton.gameObject.AddEventTrigger(OnUpgButtonSelection, OnUpgButtonDeselection);
    _selectButton.gameObject.AddEventTrigger(OnSelectButtonSelection, OnSelectButtonDeselection);
  }
  private void OnUpgButtonSelection(GameObject g) {
    _greenGlow.enabled = true;
    SFXManagerVeltenor_CS.Instance.ButtonSelection();
  }

  private void OnUpgButtonDeselection(GameObject g) {
    _greenGlow.enabled = false;
  }

  private void OnSelectButtonSelection(GameObject g) {
    _redGlow.enabled = true;
    SFXManagerVeltenor_CS.Instance.ButtonSelection();
  }

  private void OnSelectButtonDeselection(GameObject g) {
    _redGlow.enabled = false;
  }
  #endregion
}
