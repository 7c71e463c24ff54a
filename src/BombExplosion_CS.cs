/*
 * Explosion effect that grows from 0.01 to 0.8 scale while fading its sprite over 0.5 seconds,
 * then destroys itself; MakeSafe only sets the flag that IsSafe exposes.
 */
using DG.Tweening;
using UnityEngine;

public class BombExplosion_CS : MonoBehaviour
{
	private SpriteRenderer sprite;

	private bool _isSafe;
	public bool IsSafe { get { return _isSafe; } }

	private float targetScale = 0.8f;
	private float duration = 0.5f;
	
	// Use this for initialization
	void Start ()
	{
		sprite = GetComponent<SpriteRenderer> ();
		Invoke ("Autodestroy", duration);
		transform.localScale = new Vector3 (0.01f, 0.01f, 1f);
		transform.DOScale (new Vector3 (targetScale, targetScale, 1f), duration);
		sprite.DOFade (0f, duration);
	}

	void Autodestroy()
	{
		transform.DOKill ();
		Destroy (gameObject);
	}

	public void MakeSafe()
	{
		_isSafe = true;
	}

}
