using UnityEngine;
using DG.Tweening;

public partial class StartMenuManager_CS
{
    // Back to the map: every panel closes (index 0 is the map), the fades go out and, once they
    // have, the map counts as shown.
    public void ShowMap()
    {
        if (_currentPanel == _mapIndex && _showingMap)
            return;

        _currentPanel = _mapIndex;
        _lastOpenPanel = null;
        _mapButton.BigIcon();

        if (OnShowingAPanel != null)
            OnShowingAPanel(_mapIndex);

        _blackFade.DOKill();
        _blackFade.DOFade(0f, PANEL_ANIMATION).SetEase(Ease.Linear).OnComplete(() => _blackFade.DeactivateCanvas());
        _fade.DOKill();
        _fade.DOFade(0f, PANEL_ANIMATION).SetEase(Ease.Linear).OnComplete(() =>
        {
            _fade.DeactivateCanvas();
            OnShowingMap();
        });
    }
}
