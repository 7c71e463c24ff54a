/*
 * A hero selection button: it shows the preview or locked image, a border while highlighted, and a
 * check mark while its hero is the selected one. It listens to the parent HeroUpgrades_CS events
 * OnOpen and OnSelectHero and to the hero manager's unlock event, comparing each id with its own
 * hero's id. A click asks the parent to change hero. The handlers return early until Set has
 * supplied a hero.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroSelectionButton_CS : MonoBehaviour {

  [SerializeField]
  private Image _preview;
  [SerializeField]
  private Image _selectedBorder;
  [SerializeField]
  private GameObject _check;

  private Hero_CS _hero;
  /// <summary>
  /// Static, so the first button to wake looks up the parent, and every later instance reuses that
  /// reference.
  /// </summary>
  private static HeroUpgrades_CS _heroUpgrades;
  private bool _highlighted = false;

  private void Awake() {
    if(_heroUpgrades == null) {
      _heroUpgrades = GetComponentInParent<HeroUpgrades_CS>();
    }
    _heroUpgrades.OnOpen += OnOpen;
    _heroUpgrades.OnSelectHero += OnSelect;
    GameController_CS.Instance.heroManager.OnUnlockHero +=OnAnHeroUnlock;
    SetEventTriggers();
  }

  /// <summary>
  /// Also re-enables the button.
  /// </summary>
  public void Set(Hero_CS hero) {
    GetComponent<Button>().interactable = true;
    _hero = hero;
    if (_hero.unlocked) {
      _preview.overrideSprite = hero.previewImage;
    } else {
      _preview.overrideSprite = hero.lockedImage;
    }
  }

  public void Highlight(bool withAudio) {
    _highlighted = true;
    _selectedBorder.gameObject.SetActive(true);
    if (withAudio) {
      SFXManagerVeltenor_CS.Instance.ButtonSelection();
    }
  }

  public void DeHighlight() {
    _highlighted = false;
    _selectedBorder.gameObject.SetActive(false);
  }

  public void Unlock() {
    _preview.overrideSprite = _hero.previewImage;
  }

  public void Select() {
    _highlighted = true;
    _check.SetActive(true);
  }

  public void DeSelect() {
    _check.SetActive(false);
    _highlighted = false;
  }

  public void OnButtonClick() {
    GetComponentInParent<HeroUpgrades_CS>().ChangeHero(_hero.id);
  }

  private void OnAnHeroUnlock(int id) {
    if(_hero == null) {
      return;
    }
    if (id == _hero.id) {
      Unlock();
    }
  }

  private void OnSelect(int id) {
    if(_hero == null) {
      return;
    }
    if (id == _hero.id) {
      Select();
    }else {
      DeSelect();
    }
  }

  /// <summary>
  /// On open, only the opened hero keeps the check mark, and every border is cleared.
  /// </summary>
  private void OnOpen(int id) {
    if (_hero == null) {
      return;
    }
    if (id == _hero.id) {
      Select();
      DeHighlight();
    } else {
      DeSelect();
      DeHighlight();
    }
  }

  /// <summary>
  /// Unsubscribes from the same objects that Awake subscribed to.
  /// </summary>
  private void OnDestroy() {
    _heroUpgrades.OnOpen -= OnOpen;
    _heroUpgrades.OnSelectHero -= OnSelect;
    GameController_CS.Instance.heroManager.OnUnlockHero -= OnAnHeroUnlock;
  }

  #region Event Triggers
  private void SetEventTriggers() {
    gameObject.AddEventTrigger(OnSelection, OnDeselection);
  }
  
  /// <summary>
  /// Gaining selection lights the border with sound; losing it clears the border.
  /// </summary>
  private void OnSelection(GameObject g) {
    Highlight(true);
  }

  private void OnDeselection(GameObject g) {
    DeHighlight();
  }
  #endregion


}
