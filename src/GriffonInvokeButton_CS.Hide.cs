/*
 * Hides the button at once: it clears the visible flag and stops the fade, then rewinds and kills
 * the RectTransform tweens so it returns to its start position.
 */
using DG.Tweening;
using UnityEngine;

public partial class GriffonInvokeButton_CS
{
    void HideButton()
    {
        _isVisible = false;
        _canvasGroup.DOKill();
        GetComponent<RectTransform>().DORewind();
        GetComponent<RectTransform>().DOKill();
        _canvasGroup.DeactivateCanvas();
    }
}
