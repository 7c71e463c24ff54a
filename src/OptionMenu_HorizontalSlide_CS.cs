/*
 * Option menu variant that refreshes its sliders whenever the sibling MainPanel_CS shows, and
 * returns to the start menu map instead of hiding.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class OptionMenu_HorizontalSlide_CS : OptionMenu_CS
{
    private MainPanel_CS _mainPanel;

    protected override void Awake()
    {
        _mainPanel = GetComponent<MainPanel_CS>();
        _mainPanel.OnShow += OnShow;
        base.Awake();
    }

    private void OnShow()
    {
        _musicSlider.value   = BGMusicVeltenor_CS  .Instance.Volume;
        _effectsSlider.value = SFXManagerVeltenor_CS.Instance.Volume;
    }

    /// <summary>
    /// The panel does not slide out here; the map is shown instead.
    /// </summary>
    public override void HideOptions()
    {
        StartMenuManager_CS.Instance.ShowMap();
    }


    public override void OnBackButtonClick()
    {
    }

}
