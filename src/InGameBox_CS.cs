/*
 * Animates a box in and out. It starts invisible with its pivot on the left edge. ShowBox fades it
 * in while moving the pivot to the right edge, HideBox reverses both, and IsFullOpen turns true
 * only when the show's pivot tween ends.
 */
using DG.Tweening;
using UnityEngine;

public class InGameBox_CS : MonoBehaviour {
	private const float DURATION = 0.2f;
	
	private CanvasGroup _canvasGroup;
	private RectTransform _rectTransform;
	private bool _isFullOpen;
	public bool IsFullOpen { get { return _isFullOpen; } }

	private void Awake()
	{
		_canvasGroup = GetComponent<CanvasGroup>();
		_rectTransform = GetComponent<RectTransform>();
		
		_rectTransform.pivot = new Vector2(0f, 0.5f);

		_canvasGroup.alpha = 0f;
	}

	public void ShowBox()
	{
		// Cancels a pending delayed hide, so an earlier HideBoxDelayed cannot hide the box that
		// was just shown.
		if (IsInvoking("HideBox"))
		{
			CancelInvoke("HideBox");
		}
		
		transform.localScale = Vector3.one;
		
		_canvasGroup.DOFade(1.0f, DURATION);
		_rectTransform.DOPivotX(1.0f, DURATION).OnComplete(() => { _isFullOpen = true; });
		// Four 0.1 s yoyo loops go up, down, up and down, ending back at scale one after 0.4 s.
		transform.DOScale(Vector3.one * 1.2f, 0.1f).SetLoops(4, LoopType.Yoyo).SetEase(Ease.InQuad);
	}

	public void HideBoxDelayed(float delay)
	{
		// HideBox is called by name, so renaming it breaks both this call and the cancel in
		// ShowBox.
		Invoke("HideBox", delay);
	}
	
	private void HideBox()
	{
		_canvasGroup.DOFade(0.0f, DURATION);
		_rectTransform.DOPivotX(0f, DURATION);
		transform.DOScale(Vector3.one, DURATION);
		_isFullOpen = false;
	}
	
}
