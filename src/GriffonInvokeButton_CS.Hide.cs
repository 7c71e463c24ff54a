using DG.Tweening;

public partial class GriffonInvokeButton_CS
{
    void HideButton()
    {
        _isVisible = false;
        _canvasGroup.DOKill();
        _canvasGroup.DeactivateCanvas();
    }
}
