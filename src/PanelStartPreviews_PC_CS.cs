/*
 * Shows the current hero's preview image and the level labels for both companions and the bullets.
 * The labels are built once in Awake and rebuilt on each bullet-upgrade, hero-change or
 * companion-change event, and these handlers are removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PanelStartPreviews_PC_CS : MonoBehaviour
{
    [SerializeField] private Image _heroPreview;
    [SerializeField] private Text _companion1;
    [SerializeField] private Text _companion2;
    [SerializeField] private Text _bullets;

    Companion_CS LeftCompanion
    {
        get{ return GameController_CS.Instance.companionsManager.LeftCompanion; }
    }

    Companion_CS RightCompanion
    {
        get{ return GameController_CS.Instance.companionsManager.RightCompanion; }
    }

    private void Awake()
    {
        Set();
        GameController_CS.Instance.OnBulletsUpgrade += Set;
        GameController_CS.Instance.heroManager.OnSetHero += Set;
        GameController_CS.Instance.companionsManager.OnSetCompanion += Set;
    }

    /// <summary>
    /// Matches the hero-change event and ignores the hero argument, rebuilding every label.
    /// </summary>
    private void Set(Hero_CS h)
    {
        Set();
    }

    private void Set()
    {
        _heroPreview.overrideSprite = GameController_CS.Instance.heroManager.CurrentHero.previewImage;
        // A missing companion keeps the label's previous text.
        if(LeftCompanion != null)
            _companion1.text = LeftCompanion.Name +" LV " + (LeftCompanion.upgradeLevel+1);
        if(RightCompanion != null)
            _companion2.text = RightCompanion.Name + " LV " + (RightCompanion.upgradeLevel+1);
        // Levels are stored from zero, so a stored 0 shows as LV 1.
        _bullets.text = "LV " + (GameController_CS.Instance.Bullet+1);
    }

    private void OnDestroy()
    {
        GameController_CS.Instance.OnBulletsUpgrade -= Set;
        GameController_CS.Instance.heroManager.OnSetHero -= Set;
        GameController_CS.Instance.companionsManager.OnSetCompanion -= Set;
    }
}
