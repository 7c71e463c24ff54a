/*
 * Shows one companion's name, level, preview sprite and left or right slot. The level bar is
 * filled to the companion's upgrade level out of the companions manager's maximum.
 */
using UnityEngine;
using UnityEngine.UI;

public class CompanionDescription_CS : MonoBehaviour {
    [SerializeField]
    Text _name, _level, _positionText;

    [SerializeField]
    Image _companionPreview;

    [SerializeField]
    SkillBar_CS _powerBar, _levelBar;


    int UpgradeLevels => GameController_CS.Instance.companionsManager.MaxUpgrades;

    public void InitDescription(Companion_CS companion, float maxPower, bool selected, CompanionPosition position)
    {
        _powerBar.Init(companion.Power, maxPower, UpgradeLevels, true);
        _levelBar.Init(UpgradeLevels + 1, UpgradeLevels + 1, UpgradeLevels, false);
        SetDescription(companion, selected, position);
    }

    public void SetDescription(Companion_CS companion, bool selected, CompanionPosition position)
    {
        _name.text = companion.Name.ToUpper();
        // upgradeLevel is zero-based, so level 0 displays as "LV 1".
        _level.text = "LV " + (companion.upgradeLevel + 1) + "/" + UpgradeLevels;

        if (companion.unlocked)
        {
            _companionPreview.overrideSprite = companion.PreviewImage;
        }
        else
            _companionPreview.overrideSprite = companion.LockedImage;

        _powerBar.Set(1, companion.Power, companion.Power, false);
        // The level bar's last flag is true only for an unlocked companion below the top level;
        // with 5 upgrade levels, upgradeLevel 3 passes true and 4 passes false.
        _levelBar.Set(companion.upgradeLevel + 1, 0, UpgradeLevels, companion.unlocked && companion.upgradeLevel + 1 < UpgradeLevels);

        if (position == CompanionPosition.Left)
        {
            _positionText.text = "LEFT COMPANION";
        }
        else
            _positionText.text = "RIGHT COMPANION";
    }
}
