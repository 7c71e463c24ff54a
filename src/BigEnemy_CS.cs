/*
 * Runs a mini-boss that enters from above the screen, patrols by easing toward an invisible pivot
 * and now and then dives downward. SetBehaviour sets life, score and the shuffled drops, then
 * tweens the enemy into view. When that tween ends, MoveHorizontal and MoveVertical chain pivot
 * tweens in an endless loop while Update lerps toward the pivot. Attack clears _followPivot and
 * sets a downward velocity, and Update resumes following once the enemy falls below minPosY.
 * ExitFromScene is hooked to the death and boss-spawn events and flies the enemy out before
 * destroying it.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class BigEnemy_CS : Enemy_1_CS
{
	/// <summary>
	/// Lerp factor scaled by Time.deltaTime in Update; higher values close the gap to the pivot
	/// faster.
	/// </summary>
	[SerializeField] private float _followVelocity;
	[SerializeField] private ParticleSystem _smokeParticles;
    private BossHitParticlesPooling_CS _hitParticlesPooling;
	
	private float maxPosX;
	private float minPosY;
	private float deltaY;
	/// <summary>
	/// The patrol tweens move this object, not the enemy, so the pivot keeps patrolling during a
	/// dive and following resumes wherever it has reached.
	/// </summary>
	private Transform _pivot;
	private bool _followPivot;
	/// <summary>
	/// Either +1 or -1; it picks the side MoveHorizontal sends the pivot to and flips after each
	/// vertical step.
	/// </summary>
	private int direction = 1;
	private float _startLife;
	private float yMove;
	private Powerup_CS[] _powerups;
	private Powerup_CS _bulletUp;
	/// <summary>
	/// Starts at float.MaxValue so the first PlaySFXEffects call plays the sound at once; Attack
	/// resets it so each dive also sounds immediately.
	/// </summary>
	private float _soundDelta = float.MaxValue;
	private float _soundDelay;
	private Camera _camera;
	private void Awake()
	{
		_camera = Camera.main;
	}
	
	protected override void SetBehaviour()
	{
        RandomizePowerups();
	    _hitParticlesPooling = gameObject.AddComponent<BossHitParticlesPooling_CS>();
	    _hitParticlesPooling.transform.SetParent(transform);
		GameController_CS.Instance.OnDeath += ExitFromScene;
		InGameLevelController_CS.Instance.OnBossSpawned += ExitFromScene;
		
		_pivot = new GameObject("BigEnemyPivot").transform;
		// Example: bossEnergy 600 and difficulty 2 give (600 + 1200) / 6 = 300, then 300 * 2 =
		// 600.
		_life = (GameController_CS.Instance.Data.bossEnergy +
			GameController_CS.Instance.Data.bossEnergy * 
			InGameLevelController_CS.Instance.GetDifficulty ()) / 6;
        _life = _life * InGameLevelController_CS.Instance.GetDifficulty();

        // In level mode, or on an endless run with no completed loop, levels up to 12 halve life
        // and levels 13 to 24 cut it to three quarters, so 600 becomes 300 at level 5.
        if (InGameLevelController_CS.Instance.ActualLevel <= 12 && (GameController_CS.Instance.IsLevels || 
		    (GameController_CS.Instance.IsEndless && GameController_CS.Instance.EndlessCompletedTimes == 0)))
			_life = (int)(_life * 0.5f);
		else if (InGameLevelController_CS.Instance.ActualLevel <= 24  && (GameController_CS.Instance.IsLevels || 
		         (GameController_CS.Instance.IsEndless && GameController_CS.Instance.EndlessCompletedTimes == 0)))
			_life = (int)(_life * 0.75f);
            
		// Kept so bomb and Griffon hits deal a fixed share of full life however much damage has
		// been taken.
		_startLife = _life;

		// ActualLevel is 1-based, so level 1 reads bosses[0].
		score = GameController_CS.Instance.Data.bosses [InGameLevelController_CS.Instance.ActualLevel - 1].score/4;
		
		// Viewport (0.9, 0.1) gives the right patrol limit in x and, in y, the height at which a
		// dive ends.
		Vector2 cameraBorders = _camera.ViewportToWorldPoint (new Vector2 (.9f, .1f));
		minPosY = cameraBorders.y;
		maxPosX = cameraBorders.x;
		deltaY = maxPosX/4;
		yMove = deltaY;
		// Spawns at a random x just above the top edge, then glides for 2 seconds to a random x
		// between 10% and 90% at viewport height 0.8.
		Vector3 targetPos = _camera.ViewportToWorldPoint (new Vector2 (Random.value, 1.2f));
		targetPos.z = 0;
		transform.position = targetPos;
		targetPos = _camera.ViewportToWorldPoint (new Vector2 (Random.Range(.1f, .9f), .8f));
		targetPos.z = 0;
		// Patrol starts only after the entrance, with the pivot placed on the enemy so the lerp
		// begins without a jump.
		transform.DOMove (targetPos, 2f).OnComplete(() =>
		{
			_followPivot = true;
			_pivot.transform.position = transform.position;
			MoveHorizontal();
		});
		StartCoroutine ("Attack", 3 + Random.value * 5);
		_soundDelay = Random.value*2 + 2;

	}

	public override int GetScore ()
	{
		return GameController_CS.Instance.Data.bosses [InGameLevelController_CS.Instance.ActualLevel - 1].score/4;
	}

	/// <summary>
	/// Adds frame time and plays the sound once it passes the current delay, then picks a new delay
	/// of 3 to 5 seconds.
	/// </summary>
	private void PlaySFXEffects()
	{
		_soundDelta += Time.deltaTime;
		if (_soundDelta > _soundDelay) {
			_soundDelta = 0;
			_soundDelay = Random.value * 2 + 3;
		    SFXManagerVeltenor_CS.Instance.MiniBoss();
        }
	}

	private void RandomizePowerups()
	{
		// Sized for every entry but the PowerUpBullet, which is kept apart in _bulletUp; the sizes
		// match only when the data list holds exactly one PowerUpBullet.
		_powerups = new Powerup_CS[GameController_CS.Instance.Data.powerups.Length - 1];
		int p = 0;
		foreach (Powerup_CS pu in GameController_CS.Instance.Data.powerups) {
			if (pu.type != PowerupTypes.PowerUpBullet) {
				_powerups [p] = pu;
				p++;
			} else
				_bulletUp = pu;
		}
		// The shuffled order decides what SpawnPowerUp drops, since it takes the first eligible
		// entry.
		System.Random rng = new System.Random();
		rng.Shuffle (_powerups);
	}

	/// <summary>
	/// Moves the pivot to x = maxPosX * direction over 2 to 3 seconds, then hands over to
	/// MoveVertical.
	/// </summary>
	private void MoveHorizontal()
	{
		_pivot.DOMoveX (maxPosX * direction, 2f + Random.value * 1f).OnComplete(MoveVertical);
	}

	private void MoveVertical()
	{
		// Below mid-screen the step turns upward and above viewport 0.8 downward; in between the
		// last direction is kept. A negative yMove moves up because y is reduced by it.
		if (_pivot.position.y < _camera.ViewportToWorldPoint (new Vector3 (0, .5f)).y)
			yMove = -deltaY;
		else if (_pivot.position.y > _camera.ViewportToWorldPoint (new Vector3 (0, .8f)).y)
			yMove = deltaY;
		// The step is yMove times 1 to 2, so deltaY 1.5 with Random.value 0.4 moves the pivot 2.1
		// units in half a second.
		_pivot.DOMoveY (_pivot.position.y - (yMove + yMove * Random.value), 0.5f).OnComplete(()=>
		{
			direction *= -1;
			MoveHorizontal();
		});
	}

	/// <summary>
	/// Smoke warns for 0.7 seconds, then following stops so the lerp does not override the 6 units
	/// per second fall.
	/// </summary>
	private IEnumerator Attack(float delay)
	{
		yield return new WaitForSeconds (delay);
		_smokeParticles.Play ();
		yield return new WaitForSeconds (0.7f);
		_soundDelta = float.MaxValue;
		_followPivot = false;
		body.velocity = Vector2.down * 6;
	}
	private void Update()
	{
		if (_followPivot)
			transform.position = 
				Vector3.Lerp (transform.position, _pivot.transform.position, Time.deltaTime * _followVelocity);
		else if (transform.position.y < minPosY)
		{
			body.velocity = Vector2.zero;
			_followPivot = true;
			_smokeParticles.Stop();
			StartCoroutine("Attack", 3 + Random.value * 5);
		}
		PlaySFXEffects ();
	}

	protected override void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.layer == LayerMask.NameToLayer ("Bullet")) {
            SFXManagerVeltenor_CS.Instance.EnemyHit();
			PlayerBullet_CS pb = other.gameObject.GetComponent<PlayerBullet_CS> ();
			// Damage is scaled and rounded up, so 3 * 1.5 = 4.5 deals 5.
			int damage = Mathf.CeilToInt (pb.GetDamage () * GameController_CS.Instance.PowerMultiplier);
			
		    _hitParticlesPooling.ActivateBossHitParticle(transform.position);
            hits += damage;
        }
		else if (other.gameObject.layer == LayerMask.NameToLayer ("BombExplosion"))
        {
            SFXManagerVeltenor_CS.Instance.EnemyHit();
			// Bombs take 10% of starting life and the Griffon 15%, truncated; a start life of 300
			// loses 30 or 45.
			hits += (int)(_startLife * 0.1f);
		}
		else if (other.gameObject.layer == LayerMask.NameToLayer ("Floor"))
		{
			GetComponentInParent<InGameLevelController_CS> ().StopCombo ();
			Destroy (transform.parent.gameObject);
			Destroy (gameObject);
		} 
		else if (other.gameObject.layer == LayerMask.NameToLayer ("Player"))
		{
		    SFXManagerVeltenor_CS.Instance.EnemyHit();
        }
		else if (other.gameObject.layer == LayerMask.NameToLayer ("Griffon"))
		{
            SFXManagerVeltenor_CS.Instance.EnemyHit();
			hits += (int)(_startLife * .15f);
		}
		else if (other.gameObject.layer == LayerMask.NameToLayer ("Shield"))
		{
			SFXManagerVeltenor_CS.Instance.EnemyHit();
		}
		
		CheckDeath ();
	}

	protected override void SpawnPowerUp ()
	{
		// If there is no player the method returns before setting powerupShooted, so a later call
		// can still drop.
		if (!powerupShooted) {
			Player_CS player = Player_CS.Instance;
			if (player == null)
				return;
			
			powerupShooted = true;
			// The bullet upgrade drops unless bullets are maxed, then at most one shuffled powerup
			// follows: magnet skipped if bought, shield skipped while active, double bullet always
			// taken.
			if (!GameController_CS.instance.IsBulletsMax ()) {
				Powerup_CS pi = Instantiate (_bulletUp, transform.position, Quaternion.identity);
				pi.gameObject.SetActive (true);
			}
			foreach (Powerup_CS pu in _powerups) {
				if (pu.type == PowerupTypes.Magnet) {
					if (InAppManager_CS.Instance.PurchasedManager.IsMagnetBought)
						continue;

					Powerup_CS pi = Instantiate (pu, transform.position, Quaternion.identity);
					pi.gameObject.SetActive (true);
					break;
				} else if (pu.type == PowerupTypes.PowerUpBullet) {
					if (GameController_CS.Instance.IsBulletsMax ())
						continue;

					Powerup_CS pi = Instantiate (pu, transform.position, Quaternion.identity);
					pi.gameObject.SetActive (true);
					break;
				} else if (pu.type == PowerupTypes.BulletDouble) {
					Powerup_CS pi = Instantiate (pu, transform.position, Quaternion.identity);
					pi.gameObject.SetActive (true);
					break;
				} else if (pu.type == PowerupTypes.Shield) {
					if (player.IsShieldActive)
						continue;
					Powerup_CS pi = Instantiate (pu, transform.position, Quaternion.identity);
					pi.gameObject.SetActive (true);
					break;
				}
			}
		}
	}

	private void ExitFromScene()
	{
		// Unsubscribing first stops a second event from running this exit again.
		GameController_CS.Instance.OnDeath -= ExitFromScene;
		InGameLevelController_CS.Instance.OnBossSpawned -= ExitFromScene;
		_smokeParticles.Stop ();
		_followPivot = false;
		// Tweens are killed before the pivot is destroyed so their callbacks stop chaining new
		// moves.
		_pivot.DOKill ();
		Destroy (_pivot.gameObject);
		// Disabling stops Update, so neither the lerp nor the dive check interferes with the
		// 3-second flight above the screen.
		enabled = false;
		transform.DOMove (_camera.ViewportToWorldPoint (new Vector3(0f, 1.2f, 0)), 3).OnComplete (() => Destroy (gameObject));
	}

	/// <summary>
	/// Unsubscribes so that the events do not call back into a destroyed object, and takes the
	/// pivot along when the mini-boss did not leave through ExitFromScene.
	/// </summary>
	private void OnDestroy()
	{
		GameController_CS.Instance.OnDeath -= ExitFromScene;
		InGameLevelController_CS.Instance.OnBossSpawned -= ExitFromScene;
		if (_pivot != null)
			Destroy (_pivot.gameObject);
	}
}
