/*
 * Base popup that opens by scaling _content from zero to its start scale and closes by scaling it
 * back to zero. An optional black backdrop at 60% alpha fades over the same 0.1 s. Awake gives the
 * popup its own sorting canvas on the "Popup" layer and a raycaster. ShowPanel adds the popup to
 * GUI_Manager's list of open popups, and ClosePanel removes it only once the close animation has
 * finished. _isOpen changes only in the tween completion callbacks, while _isMoving marks an
 * animation in progress so that an opposite call can interrupt it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(CanvasGroup))]
[RequireComponent(typeof(Image))]
public class PopupPanel_CS : MonoBehaviour, IPanel_CS
{
	protected const float DURATION = 0.1f;
	protected bool _isOpen;
	protected bool _isMoving;
	protected bool _isAutoOpen;
    [SerializeField] protected Transform _content;
    [SerializeField] protected bool _hasBlackPanel;
	protected CanvasGroup _canvasGroup;
	protected Vector3 _startScale;
	protected Image _blackPanel;
	protected Color BLACK_PANEL_COLOR = new Color(0f, 0f, 0f, 0.6f);
    /// <summary>
    /// Read only in Awake, so SetResize has an effect only if it runs before Awake does.
    /// </summary>
    private bool _dontResizeTo18_9;

	#region IPanel implementation

    public delegate void OnClosePanel();

    public delegate void OnOpenPanel();

    public bool IsOpen
    {
        get { return _isOpen; }
    }
    public bool IsMoving
    {
        get { return _isMoving; }
    }

    public bool IsAutoOpen
    {
        get { return _isAutoOpen; }
    }

    protected virtual void Awake()
    {
        Canvas canvas = gameObject.AddComponent<Canvas>();
        canvas.overrideSorting = true;
        canvas.sortingLayerName = "Popup";
        gameObject.AddComponent<GraphicRaycaster>();
        _canvasGroup = GetComponent<CanvasGroup>();
        _blackPanel = GetComponent<Image>();
        // Paired with ActivateCanvas in ShowPanel and with the call at the end of the close
        // animation.
        _canvasGroup.DeactivateCanvas();
        if (_hasBlackPanel == false)
        {
            // Without a backdrop the required Image stays on the object but is made fully clear.
            _blackPanel.color = Color.clear;
        }
        // Content shrinks to 80% (a scale of 1 becomes 0.8) before _startScale is captured, so
        // every opening animation targets the reduced scale.
        if (GUI_Manager_CS.Instance.Is_18_19 && _dontResizeTo18_9 == false)
        {
            _content.localScale *= 0.8f;
        }
        _startScale = _content.localScale;
    }

    public void SetResize(bool resize)
    {
        _dontResizeTo18_9 = !resize;
    }

    public virtual void ShowPanel()
    {
        ShowPanel(null);
    }

    public virtual void ShowPanel(OnOpenPanel func)
    {
		// Returns when fully open; if the panel is still animating, ShowPanel restarts the open
		// and can interrupt a close.
		if (IsOpen == true && _isMoving == false)
        {
            return;
        }
		// An auto-open panel shows only if no auto-open panel has been shown yet and, when a start
		// menu exists, only while that menu is showing the map.
		if (IsAutoOpen == true)
		{
            if (GUI_Manager_CS.Instance.ShowedAnAutoOpenPanel == true)
            {
                return;
            }
            if (StartMenuManager_CS.Instance != null && StartMenuManager_CS.Instance.ShowingMap == false)
            {
                return;
            }
            GUI_Manager_CS.Instance.SetShowingPanel();
        }
        _isMoving = true;
        GUI_Manager_CS.Instance.AddToOpenedPopups(this);
        _canvasGroup.ActivateCanvas();
        SFXManagerVeltenor_CS.Instance.PopupOpen();
		if (_hasBlackPanel == true)
		{
            _blackPanel.DOKill();
            _blackPanel.DOColor(BLACK_PANEL_COLOR, DURATION).SetUpdate(true);
        }
        // Killing a running close tween drops its OnComplete, so that tween cannot deactivate the
        // panel after this open.
        _content.transform.DOKill();
        _content.localScale = Vector3.zero;
        // SetUpdate(true) ignores the time scale, so popups animate while the game is paused.
        _content.DOScale(_startScale, DURATION).SetUpdate(true).OnComplete(() =>
        {
            _isOpen = true;
			_isMoving = false;
			if (func != null)
			{
				func();
			}
		});
	}
		
	public virtual void ClosePanel()
	{
        ClosePanel(null);
	}
		
	public virtual void ClosePanel(OnClosePanel func)
	{
		// Returns when already closed and idle; a close during the opening animation goes ahead.
		if (IsOpen == false && _isMoving == false)
		{
			return;
		}
        _isMoving = true;
		if (_hasBlackPanel == true)
		{
            _blackPanel.DOKill();
            _blackPanel.DOColor(Color.clear, DURATION).SetUpdate(true);
        }
        SFXManagerVeltenor_CS.Instance.PopupClose();
		_content.transform.DOKill();
        _content.DOScale(0f, DURATION).SetUpdate(true).OnComplete(() =>
        {
            _isOpen = false;
            _canvasGroup.DeactivateCanvas();
            _isMoving = false;
            // Removal waits for the animation, so the popup stays listed while it is shrinking.
            GUI_Manager_CS.Instance.RemoveFromOpenedPopups(this);
            if (func != null)
			{
				func();
			}
		});
	}
	#endregion
}
