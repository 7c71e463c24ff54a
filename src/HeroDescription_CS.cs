/*
 * Shows a hero's name, level, preview and four skill bars (power, coins, dragons, griffin).
 * InitDescription sizes each bar from the hero's maximum, the global maximum and the number of
 * upgrade levels, then calls SetDescription to fill in the current values. SetDescription can also
 * be called alone to refresh the card after an upgrade or unlock.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HeroDescription_CS : MonoBehaviour {

  [SerializeField]
  private Text _name;
  [SerializeField]
  private Text _level;
  [SerializeField]
  private Image _heroPreview;

  [SerializeField]
  private SkillBar_CS _coinBar;
  [SerializeField]
  private SkillBar_CS _powerBar;
  [SerializeField]
  private SkillBar_CS _dragonsBar;
  [SerializeField]
  private SkillBar_CS _griffiBar;

  private int UpgradeLevels {
    get { return GameController_CS.Instance.Data.upgradeLevels; }
  }

  public void InitDescription(Hero_CS hero,HeroesMaxSkills maxSkills, bool selected) {
    _powerBar.Init(hero.maxPower, maxSkills.maxPower, UpgradeLevels,true);
    _coinBar.Init(hero.maxCoins, maxSkills.maxCoin, UpgradeLevels,true);
    _dragonsBar.Init(hero.maxDragons, maxSkills.maxDragons, UpgradeLevels,true);
    _griffiBar.Init(hero.maxGriffin, maxSkills.maxGriffin, UpgradeLevels,true);
    SetDescription(hero);
  }

  /// <summary>
  /// Shows "MAX" once upgradeLevel reaches the data's upgradeLevels; otherwise it shows the level
  /// counted from 1, so upgradeLevel 2 of 5 reads "LV 3/5". The flag passed to the bars is true
  /// only for an unlocked hero below that cap.
  /// </summary>
  public void SetDescription(Hero_CS hero) {
    string level = "MAX";
    if(hero.upgradeLevel < GameController_CS.Instance.Data.upgradeLevels) {
      level = "LV " + (hero.upgradeLevel+1) + "/" + UpgradeLevels;
    }
    _name.text = hero.name.ToUpper();
    _level.text = level;
    if (hero.unlocked) {
      _heroPreview.overrideSprite = hero.previewImage;
    } else {
      _heroPreview.overrideSprite = hero.lockedImage;
    }
    bool allowPredition = hero.unlocked && hero.upgradeLevel < UpgradeLevels;
    _powerBar.Set(hero.upgradeLevel, hero.minPower, hero.maxPower, allowPredition);
    _coinBar.Set(hero.upgradeLevel, hero.minCoins, hero.maxCoins, allowPredition);
    _dragonsBar.Set(hero.upgradeLevel, hero.minDragons, hero.maxDragons, allowPredition);
    _griffiBar.Set(hero.upgradeLevel, hero.minGriffin, hero.maxGriffin, allowPredition);
  }

}
