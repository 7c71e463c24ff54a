/*
 * Toggles a settings panel open and closed. Each call flips settingsOpen, then tweens the panel's
 * local x and its CanvasGroup alpha over half a second.
 */
using UnityEngine;
using DG.Tweening;
using SimpleJSON;
using UnityEngine.UI;

public class SettingsController_CS : MonoBehaviour {
    bool settingsOpen;

    public RectTransform targetOpen;
    public RectTransform targetClose;

    public RectTransform settingsParent;


    float _duration = 0.5f;
    public void switchSettings() {
        // Closing slides to x -75 and fades to 0; opening slides to 60 with overshoot and fades to
        // 1. settingsParent must carry a CanvasGroup.
        if(settingsOpen) {
            settingsOpen = false;
            settingsParent.DOLocalMoveX(-75 ,_duration, false).SetEase(Ease.OutCirc);
            settingsParent.GetComponent<CanvasGroup>().DOFade(0,_duration).SetEase(Ease.OutCirc);
        } else {
            settingsOpen = true;
            settingsParent.DOLocalMoveX(60 ,_duration, false).SetEase(Ease.OutBack);
            settingsParent.GetComponent<CanvasGroup>().DOFade(1,_duration).SetEase(Ease.OutCirc);
        }
    }

}
