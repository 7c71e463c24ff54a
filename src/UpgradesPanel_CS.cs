/*
 * Slides a panel between y = 0 (open) and y = -700 (closed) over 0.5 s and toggles its canvas
 * group. Three flags track open, opening and closing, so a call made mid-tween reverses the motion
 * instead of being dropped. OnOpen and OnClose fire only when a tween completes, or at once from
 * CloseFast.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

[RequireComponent(typeof(CanvasGroup))]
public class UpgradesPanel_CS : MonoBehaviour
{
    [SerializeField]
    RectTransform _adaptableContent;
    [SerializeField]
    RectTransform _scrollView;

    public Action OnOpen;
    public Action OnClose;

    bool _isOpen;
    bool _isOpening;
    bool _isClosing;
    RectTransform _panel;
    CanvasGroup _canvasGroup;
    public Selectable defaultButton;
    public bool IsOpen
    {
        get { return _isOpen; }
    }

    private void Awake()
    {
        _canvasGroup = GetComponent<CanvasGroup>();
        _panel = (RectTransform)transform;
        _canvasGroup.DeactivateCanvas();
        GUI_Manager_CS.Instance.OnBannerHide += BannerHide;
    }

    public void Open()
    {
        // Opens when closed and idle, or while closing; Open during opening or when already open
        // is ignored.
        if (!(_isOpen || _isOpening) || _isClosing)
        {
            _isOpening = true;
            _isClosing = false;
            _canvasGroup.ActivateCanvas();
            // Killing the running tween keeps a pending close callback from deactivating the
            // canvas after the reversal.
            _panel.DOKill();
            _panel.DOLocalMoveY(0, 0.5f)
                .OnComplete(() => 
                {
                    _isOpen = true;
                    _isOpening = false;
                    if (OnOpen != null)
                    {
                        OnOpen();
                    }
                });
            SFXManagerVeltenor_CS.Instance.DrMenuFall();
            SFXManagerVeltenor_CS.Instance.FakeButtonClick();
            defaultButton.Select();
        }
    }

    public void Close()
    {
        // Closes when open or while opening; repeat calls while closing are ignored.
        if ((_isOpen && !_isClosing) || _isOpening)
        {
            _isClosing = true;
            _isOpening = false;
            _panel.DOKill();
            _panel.DOLocalMoveY(-700, 0.5f)
                .OnComplete(() => 
                {
                    _canvasGroup.DeactivateCanvas();
                    _isOpen = false;
                    _isClosing = false;
                    if (OnClose != null)
                    {
                        OnClose();
                    }
                });
            SFXManagerVeltenor_CS.Instance.DrMenuFall();
        }
    }

    public void CloseFast()
    {
        // Skips the tween, clears all three flags and snaps to the closed position.
        _isOpen = false;
        _isClosing = false;
        _isOpening = false;
        _panel.DOKill();
        _canvasGroup.DeactivateCanvas();

        _panel.localPosition = new Vector3(0, -700, 0);
        if (OnClose != null)
        {
            OnClose();
        }
    }

    void BannerHide()
    {
        _scrollView.anchoredPosition = Vector2.zero;
        _adaptableContent.GetComponent<VerticalLayoutGroup>().spacing = 20;
        // The content grows by the difference between the banner and no-banner heights.
        _adaptableContent.sizeDelta = new Vector2(_adaptableContent.sizeDelta.x,
            _adaptableContent.sizeDelta.y + (GUI_Manager_CS.Instance.BannerHeight - GUI_Manager_CS.Instance.NoBannerHeight));
    }

    private void OnDestroy()
    {
        GUI_Manager_CS.Instance.OnBannerHide -= BannerHide;
    }
}
