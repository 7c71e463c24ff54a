/*
 * Abstract base for a UI image bar that animates its fill towards a value taken as a fraction of
 * the subclass's MaxValue. SetFill restarts one named coroutine that raises OnFill, moves the fill
 * at a fixed speed and raises OnFillComplete on arrival. SetFillFast jumps straight to the value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public abstract class FillBar_CS : MonoBehaviour {

	
	[SerializeField]
	protected Image _bar;
	[SerializeField]
	private float _fillVelocity = 0.2f;

    protected bool _fillComplete = true;
    public System.Action OnFillComplete;
    public System.Action OnFill;
    protected abstract long MaxValue { get; }

    public bool FillComplete { get { return _fillComplete; } }



	public virtual void SetFill(long value)
	{
		_fillComplete = false;
		// Converts the value to a 0–1 fraction of the bar's maximum; half of the maximum gives
		// 0.5.
		float fillValue = (float)value / MaxValue;


		// Stopping the coroutine by name first keeps only one fill running, so a new target
		// replaces the old one.
		StopCoroutine ("FillBar");
		StartCoroutine ("FillBar", fillValue);
	}

    public virtual void SetFillFast(int value)
    {
        StopAllCoroutines();
        _fillComplete = true;

		float fillValue = (float)value / MaxValue;
        _bar.fillAmount = fillValue;
    }

	public virtual void StopFill()
	{
		StopAllCoroutines();
	}

	IEnumerator FillBar(float fillValue)
	{
		if (OnFill != null)
			OnFill ();

		while (_bar.fillAmount != fillValue) {
			// Each frame's step is deltaTime × _fillVelocity; with the default 0.2 the bar moves a
			// fifth of its length per second, so going from empty to full takes 5 s.
			_bar.fillAmount = Mathf.MoveTowards (_bar.fillAmount, fillValue, Time.deltaTime / (1/_fillVelocity));
			yield return null;
		}

		_fillComplete = true;

		if(OnFillComplete != null)
			OnFillComplete();

	}
}
