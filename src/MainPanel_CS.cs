/*
 * Each panel subscribes to its parent StartMenuManager_CS and reacts to every index that manager
 * shows. Its own index opens it; any other index closes it. Opening makes the canvas group visible
 * and tweens the panel to x = 0 from off-screen on its side. Closing slides it back only when the
 * map is shown; otherwise it vanishes at once. _isOpen and _isMoving track the tween, so a panel
 * can be reversed mid-slide, and OnShow/OnClose let other code follow these changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

// A map-menu panel: it opens when StartMenuManager_CS shows its index and closes when another index
// (or the map) is shown, sliding in from the side of the map it lies on.
public class MainPanel_CS : MonoBehaviour
{
    /// <summary>
    /// Local x offset a closed panel slides in from or back to.
    /// </summary>
    const float SLIDE = 1000f;

    public Action OnShow, OnClose;

    public Button defaultSelectedButton;
    public bool subNavigation;

    [SerializeField] protected Button _button;
    [SerializeField] protected int _index;

    protected CanvasGroup _canvasGroup;
    protected bool _isOpen, _isMoving, _isAutoOpen;
    /// <summary>
    /// +1 puts the panel to the right of the map, -1 to the left.
    /// </summary>
    int _side = 1, _mapIndex;

    public bool IsOpen => _isOpen;
    public bool IsAutoOpen => _isAutoOpen;
    public Button Button => _button;
    public int Index => _index;

    protected virtual void Awake()
    {
        Init();
    }

    public virtual void Init()
    {
        _canvasGroup = GetComponent<CanvasGroup>();
        _canvasGroup.DeactivateCanvas();
        // Init needs a StartMenuManager_CS among the parents.
        GetComponentInParent<StartMenuManager_CS>().OnShowingAPanel += OnShowingAPanel;
    }

    public void SetPanelAndButton(int index, int mapIndex, Button prev, Button next)
    {
        _index = index;
        _mapIndex = mapIndex;
        // Index 3 with map index 1 gives side 1, so the panel enters from x = 1000; index 0 gives
        // -1 and x = -1000.
        _side = index > mapIndex ? 1 : -1;
        _button.GetComponent<FooterButton_CS>().SetButton(index, prev, next);
    }

    public void SetAutoOpen(bool autoOpen)
    {
        _isAutoOpen = autoOpen;
    }

    void OnShowingAPanel(int index)
    {
        if (index == _index)
            ShowPanel();
        else
            ClosePanel(index == _mapIndex);
    }

    public virtual void ShowPanel()
    {
        // Returns only when fully open and at rest, so a panel that is still sliding can be shown
        // again.
        if (_isOpen && !_isMoving) return;

        if (_isAutoOpen)
            GUI_Manager_CS.Instance.SetShowingPanel();

        _isMoving = true;
        _canvasGroup.ActivateCanvas();
        transform.DOKill();
        // Snapping off-screen only when closed lets a closing panel reverse from where it is.
        if (!_isOpen)
            transform.localPosition = new Vector3(_side * SLIDE, transform.localPosition.y, 0);
        transform.DOLocalMoveX(0, StartMenuManager_CS.PANEL_ANIMATION).OnComplete(() =>
        {
            _isOpen = true;
            _isMoving = false;
        });

        if (OnShow != null)
            OnShow();
    }

    // Towards the map the panel slides back to its side; for another panel it goes at once, under
    // the one sliding in.
    public virtual void ClosePanel(bool toMap)
    {
        if (!_isOpen && !_isMoving) return;

        _isMoving = true;
        // Killing the show tween keeps its OnComplete from marking the panel open after it closes.
        transform.DOKill();
        if (toMap)
            transform.DOLocalMoveX(_side * SLIDE, StartMenuManager_CS.PANEL_ANIMATION).OnComplete(SetClosed);
        else
            SetClosed();
    }

    void SetClosed()
    {
        _isOpen = false;
        _isMoving = false;
        _canvasGroup.DeactivateCanvas();

        if (OnClose != null)
            OnClose();
    }

    public void HighlightDefaultButton()
    {
        if (defaultSelectedButton == null) return;

        SFXManagerVeltenor_CS.Instance.FakeButtonClick();
        defaultSelectedButton.Select();
    }

    public virtual void SetNoBanner(float height)
    {
        RectTransform rect = (RectTransform)transform;
        // Raising offsetMin.y moves the panel's bottom edge up by that height.
        rect.offsetMin = new Vector2(rect.offsetMin.x, height);
    }
}
