/*
 * Fires the player's bullets at a fixed rate while enabled, spawning the prefab picked by the game
 * controller's current bullet index just above this object.
 */
using UnityEngine;

public class ShootBullets_CS : MonoBehaviour
{
	[SerializeField]
    Camera _camera;
	private float shootIntervalCounter = 0f;
	private float shootInterval = 0.2f;
	private float bulletHight = 0.5f;

	private GameObject[] BulletWaves
	{
		get { return G_CS.ResoucesData.bulletWaves; }
	}

	private int Bullet
	{
		get { return GameController_CS.Instance.Bullet; }
	}

	private void Awake()
	{
		// Starts disabled, with its camera off, until Enable is called.
		Disable();
	}

	// Update is called once per frame
	void Update()
	{
		Shoot();
	}

	public void Enable()
	{
		this.enabled = true;
        _camera.enabled = true;
    }

	public void Disable()
	{
		this.enabled = false;
        _camera.enabled = false;
    }

	public void Shoot()
	{
		shootIntervalCounter += Time.deltaTime;
		if (shootIntervalCounter >= shootInterval)
		{
			// Resetting to 0 drops any overshoot, so shots come slightly less often than every 0.2
			// s.
			shootIntervalCounter = 0;
			ShotABullet(BulletWaves[Bullet], new Vector2(transform.position.x, transform.position.y + bulletHight));
		}
	}

	private void ShotABullet(GameObject aBulletRec, Vector2 position)
	{
		GameObject bullet = Instantiate(aBulletRec, position, transform.rotation);
		PlayerBullets_CS playerBullets = bullet.GetComponent<PlayerBullets_CS>();
		playerBullets.SetVelocity(4.5f);
		bullet.gameObject.SetActive(true);
	}
}
