/*
 * Shows a greeting image picked by index, with a scale pulse, a fade-in and a voice clip chosen by
 * the current hero's sex, and hides it after two seconds.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(CanvasGroup))]
public class GreatingsMessage_CS : MonoBehaviour {

	public Sprite[] messageSprites;
	public AudioClip[] femaleSoundEffects;
	public AudioClip[] maleSoundEffects;
	private Image _image;
	private CanvasGroup _canvasGroup;
	private const float MESSAGE_DURATION = 2f;

	void Awake () 
	{
		_image = GetComponentInChildren<Image> ();
		_canvasGroup = GetComponent<CanvasGroup> ();
		_canvasGroup.alpha = 0;
	}

	public void ShowMessage(int i)
	{
		// Out-of-range indices are ignored; the same index also selects the clip in both sound
		// arrays.
		if (i < 0 || i >= messageSprites.Length)
			return;
		
		_image.sprite = messageSprites [i];
        // Two pulses: up to 1.4× and back over 0.3 s, then up to 1.2× and back over 0.4 s.
        _image.transform.DOScale(Vector3.one * 1.4f, 0.15f).SetLoops(2, LoopType.Yoyo).OnComplete(() =>
                {
                    _image.transform.DOScale(Vector3.one * 1.2f, 0.2f).SetLoops(2, LoopType.Yoyo);
                });
        _canvasGroup.DOFade (1, 0.2f);
		if (GameController_CS.Instance.heroManager.CurrentHero.female)
        {
            SFXManagerVeltenor_CS.instance.PlayASFX(femaleSoundEffects[i]);
        }
        else
        {
            SFXManagerVeltenor_CS.instance.PlayASFX(maleSoundEffects[i]);
        }

        // A new message cancels the pending hide, so a message stays for 2 s after the latest
        // call.
        if (IsInvoking("HideMessage"))
            CancelInvoke("HideMessage");

        Invoke( "HideMessage", MESSAGE_DURATION);
	}

	/// <summary>
	/// Fades out over 0.2 s, stops any running scale pulse and resets the image to 1×.
	/// </summary>
	public void HideMessage()
	{
        _canvasGroup.DOFade(0, 0.2f);
        _image.transform.DOKill();
        _image.transform.localScale = Vector3.one;
    }

}
