/*
 * Displays the boss-rush countdown and a "time elapsed" label with DOTween. The controller's Timer
 * coroutine calls SetTimer once per second, which shows two digits and pulses the digits red and
 * larger from 5 down. HideTimer fades the countdown out. ShowTimeElapsed pops the label in and
 * then pulses it endlessly on unscaled time. HideTimeElapsed kills that pulse and fades the label
 * away.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BossRushTimer_CS : MonoBehaviour
{
	[SerializeField] Text _timer;
	[SerializeField] Text _timeElapsed;

	Vector3 _startSize;

	void Awake()
	{
		_startSize = transform.localScale;
		_timeElapsed.enabled = false;
	}
	public void SetTimer(int seconds)
	{
		_timer.text = seconds.ToString("00");

		if(transform.localScale != _startSize)
			transform.localScale = _startSize;

		// Setting the color to white also restores full alpha after HideTimer faded it to 0.
		if(_timer.color != Color.white)
			_timer.color = Color.white;

		if (seconds <= 5)
		{
			// Two yoyo loops grow to 1.4x and back within 0.16 s, so each second ends at normal
			// size.
			_timer.transform.DOScale (_startSize * 1.4f, 0.08f).SetLoops (2, LoopType.Yoyo);
			_timer.DOColor(Color.red, .08f).SetLoops (2, LoopType.Yoyo);
		}
	}
	public void HideTimer()
	{
		_timer.DOFade (0, 0.2f);
	}

	public void ShowTimeElapsed()
	{
		_timeElapsed.enabled = true;
		_timeElapsed.color = Color.white;
		_timeElapsed.transform.localScale = Vector3.zero;

		_timeElapsed.transform.DOScale (Vector3.one, 0.3f).SetUpdate(true).OnComplete (() => {
			// SetUpdate(true) keeps the label growing and pulsing even when timeScale is 0; the
			// loop runs until DOKill.
			_timeElapsed.transform.DOScale (Vector3.one*1.2f, 0.3f).SetLoops (-1, LoopType.Yoyo).SetUpdate(true);
		});
	}

	public void HideTimeElapsed()
	{
		// DOKill stops the endless pulse first, so the fade is not fighting a running loop.
		_timeElapsed.transform.DOKill ();

		_timeElapsed.DOFade (0, 0.2f).OnComplete (() => {
			_timeElapsed.enabled = false;
		});
	}
}
