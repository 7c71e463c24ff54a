/*
 * Base for boss attacks: Initialize stores the bullet prefab, container and player transform and
 * must run before Shoot, which starts the subclass Sequence unless one is marked running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class BossAttack_CS : MonoBehaviour
{
	public delegate void OnAttackComplete();
		
	[SerializeField] protected EnemyBullet_CS _bullet;

	protected Transform _player;
	protected EnemyBullet_CS _bulletPrefab;
	protected Transform _bulletsContainer;
	protected EnemyBullet_CS[] _bullets;
	
	/// <summary>
	/// Set and cleared by subclasses inside Sequence; Shoot only reads it.
	/// </summary>
	protected bool _attackRunning;
	
	public virtual void Initialize(EnemyBullet_CS bossBullet, Transform bulletsContainer)
	{
		_bulletPrefab = bossBullet;
		_bulletsContainer = bulletsContainer;
		_player = Player_CS.Instance.transform;
	}

	protected abstract IEnumerator Sequence(OnAttackComplete func);

	public void Shoot(OnAttackComplete func)
	{
		if (_attackRunning)
			return;
		
		StartCoroutine (Sequence (func));
	}
	
	public abstract void StopShooting ();
}
