/*
 * Boss attack that fires two waves of bullet volleys and then reports completion. Each wave picks
 * a pattern of one to three bullets and four to seven volleys, scheduled 0.15 seconds apart with
 * Invoke, then waits 2 seconds. ShotABulletWave reads _bulletsWaveNum when each volley fires, and
 * StopShooting cancels both the coroutine and pending volleys.
 */
using System.Collections;
using UnityEngine;

public class BossAttack0_CS : BossAttack_CS
{
	private int _bulletsWaveNum;

	public override void Initialize(EnemyBullet_CS bossBullet, Transform bulletsContainer)
	{
		_bullets = new EnemyBullet_CS[36];
		
		base.Initialize(bossBullet, bulletsContainer);
	}

	protected override IEnumerator Sequence(OnAttackComplete func)
	{
		_attackRunning = true;
		for (int wave = 0; wave < 2; wave++)
		{
			// Integer Random.Range excludes its upper bound, giving patterns 1 to 3 and 4 to 7
			// volleys; a seventh volley fires at 0.9 seconds, before the 2-second wait ends and
			// the next wave changes the pattern.
			_bulletsWaveNum = UnityEngine.Random.Range(1, 4);
			int bulletsNum = UnityEngine.Random.Range(4, 8);
			
			for (int bullet = 0; bullet < bulletsNum; bullet++)
			{
				Invoke ("ShotABulletWave", bullet*.15f);
			}

			yield return new WaitForSeconds (2);
		}

		// Cleared before the final half-second pause, so Shoot can start a new attack before the
		// callback runs.
		_attackRunning = false;
		
		yield return new WaitForSeconds(0.5f);
		
		if (func != null)
			func ();
	}

	private void ShotABulletWave()
	{
		float verticalSpace = 0.85f;
		float deltaVertical = 0.55f;
		float deltaHorizontal = 0.25f;
        float deltaHorizontal2 = 0.35f;

        Vector3 pos;
		
		// Offsets below the boss: one bullet at 0.85; two at 0.25 either side; or a triangle with
		// its centre at 0.85 and its sides 0.35 out and 0.55 down.
		switch (_bulletsWaveNum)
		{
			case 1:
				pos = new Vector3 (transform.position.x, transform.position.y - verticalSpace, transform.position.z);
				ShotABullet (pos);
				break;
			case 2:
				pos = new Vector3 (transform.position.x + deltaHorizontal, transform.position.y - verticalSpace, transform.position.z);
				ShotABullet (pos);
			
				pos = new Vector3 (transform.position.x - deltaHorizontal, transform.position.y - verticalSpace, transform.position.z);
				ShotABullet (pos);
				break;
			case 3:
				pos = new Vector3 (transform.position.x + deltaHorizontal2, transform.position.y - deltaVertical, transform.position.z);
				ShotABullet (pos);
			
				pos = new Vector3 (transform.position.x, transform.position.y - verticalSpace, transform.position.z);
				ShotABullet (pos);
			
				pos = new Vector3 (transform.position.x - deltaHorizontal2, transform.position.y - deltaVertical, transform.position.z);
				ShotABullet (pos);
				break;
			default:
				pos = new Vector3 (transform.position.x, transform.position.y - verticalSpace, transform.position.z);
				ShotABullet (pos);
				break;
		}

	}

	private void ShotABullet(Vector3 pos)
	{
		GameObject bulletGO = Instantiate (_bulletPrefab.gameObject, pos, Quaternion.identity);
		bulletGO.transform.SetParent (_bulletsContainer);
		bulletGO.SetActive (true);
	    SFXManagerVeltenor_CS.Instance.EnemyHit();
	}

	public override void StopShooting()
	{
		StopAllCoroutines ();

		CancelInvoke ("ShotABulletWave");
		
		_attackRunning = false;
	}
}
