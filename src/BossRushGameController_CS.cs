/*
 * Runs one timed boss-rush round and the gap between rounds. The play button starts the game
 * controller's boss rush, or the tutorial first. Play then resets the damage label, spawns or
 * restarts the week's boss and starts the Timer coroutine. While playing, Update spawns meteors as
 * children of this object. A round ends through Death, BossRushComplete or the end of the
 * countdown. Each path clears those children and leads to ShowBossRushPanel. _firstRun stays true
 * until the first round ends, and while it is true the game adds the alert sound and a 3-second
 * lead-in.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BossRushGameController_CS : MonoBehaviour
{
	/// <summary>
	/// Raised at the end of Death; Camera_CS subscribes to it to flash bloom.
	/// </summary>
	public System.Action OnPlayerDeath;
	private static BossRushGameController_CS _instance;
	/// <summary>
	/// The countdown runs from this value down to 0 inclusive, so 60 gives 61 one-second steps,
	/// about 61 s, plus 3 s on the first run.
	/// </summary>
	private const int BOSSRUSH_FIGHT_DURATION = 60;

	[SerializeField] BgParallax_CS _bgParallax;
	[SerializeField] PanelStartController_CS _panelStart;
	[SerializeField] BossRushPanel_InGame_CS _bossRushPanel;
	[SerializeField] BossAlert_CS _bossAlert;
	[SerializeField] BossRushTimer_CS _timer;
	[SerializeField] Text _bossDamage;

	/// <summary>
	/// Created on the first StartBoss and reused in every later round.
	/// </summary>
	BossController_BossRush_CS _boss;
	int _currentBossDamage;
	/// <summary>
	/// Copied from the spawned boss and used to pick meteor prefabs; it is 0 until the first boss
	/// exists.
	/// </summary>
	int _world;
	float meteorsInterval = 0.45f;
	float meteorsIntervalCounter = 0;
	bool _isBossActive;
	bool _firstRun = true;

	Camera _camera;

	public static BossRushGameController_CS Instance{get{ return _instance;}}
	GameController_CS GameController{ get { return GameController_CS.Instance; } }
	/// <summary>
	/// The cast throws if Player_CS.Instance is not a Player_BossRush_CS.
	/// </summary>
	Player_BossRush_CS Player{ get { return (Player_BossRush_CS)Player_CS.Instance; } }
	bool IsPlaying{ get { return GameController.IsPlaying (); } }

	void Awake()
	{
		if (_instance == null) {
			_instance = this;
		} else {
			Destroy (gameObject);
		}
		_camera = Camera.main;
		// The background follows the world of this week's boss prefab before any boss is spawned.
		_bgParallax.SetBackground (GameController.WeekBoss.boss.World);
	}
	public void OnPlayButtonClick()
	{
		// With the tutorial unfinished, the boss rush starts but Play is not called, so no boss or
		// countdown starts.
		if(! GameController_CS.Instance.TutorialCompleted)
		{
			FindObjectOfType<Tutorial_CS>().StartTutorial();

			_panelStart.ClosePanel();

			GameController.StartBossRush ();
		}
		else
		{
			GameController.StartBossRush ();
			Play ();
			if(_firstRun)
				SFXManagerVeltenor_CS.Instance.BossAlert();
		}
	}
	void Play()
	{
		_currentBossDamage = 0;
		UpdateDamage (0);

		_bossAlert.Show ();
		_panelStart.ClosePanel ();

		Player.SetPlay ();
		StartBoss ();

		// Started by name so that StopCoroutine("Timer") in Death and BossRushComplete can stop
		// it.
		StartCoroutine ("Timer", BOSSRUSH_FIGHT_DURATION);

		GUI_Manager_CS.Instance.EnableLeanTouch ( false );
	}

	/// <summary>
	/// Goes back to the start panel and resets the player; the next round begins only on the next
	/// play click.
	/// </summary>
	public void OnFight()
	{
		_bossRushPanel.Hide ();

		_panelStart.ShowPanel ();
		Player.Reset (true);

		GUI_Manager_CS.Instance.EnableLeanTouch ( true );
	}
	void StartBoss()
	{
		_isBossActive = true;
		// Later rounds only restart shooting; OnHit is therefore subscribed just once.
		if (_boss != null) {
			_boss.StartShooting ();
		} else {
			BGMusicVeltenor_CS.Instance.PlayBoss();
			BossController_CS bc = Instantiate (GameController.WeekBoss.boss);

			bc.transform.SetParent (transform.parent);
			bc.transform.position = Camera.main.ViewportToWorldPoint (new Vector3 (.5f, 1.22f, 100));

			// The boss-rush component is added to the spawned object and takes the prefab
			// component's references. The original BossController_CS component is then destroyed,
			// but the GameObject stays.
			_boss = bc.gameObject.AddComponent<BossController_BossRush_CS>();
			_boss.body = bc.body;
			_boss.sprite = bc.sprite;
			_boss.explosion = bc.explosion;
			_boss.energyBar = bc.energyBar;
			_boss.enemyBullets = bc.enemyBullets;
			_world = bc.World;

			_boss.OnHit += UpdateDamage;
			Destroy (bc);
		}
		_boss.Initialize ();
		_boss.gameObject.SetActive (true);
	}
	void Update()
	{
		if (IsPlaying && GameController.TutorialCompleted) {
			meteorsIntervalCounter += Time.deltaTime;
			// The timer accumulates deltaTime; at 60 fps the 0.45 s mark is reached after about 27
			// frames, and any overshoot is dropped on reset.
			if (meteorsIntervalCounter >= meteorsInterval) {
				meteorsIntervalCounter = 0;
				if (_isBossActive && _boss != null) {
					// An active boss at or below 0.1 life stops new meteors. After
					// BossRushComplete clears _isBossActive, meteors keep coming while play
					// continues.
					if (_boss.BossLife () > 0.1f) {
						ShootMeteor ();
					}
				} else {
					ShootMeteor ();
				}

			}
		}
	}

	void ShootMeteor()
	{
		float worldshift1 = _world * 2;
		float worldshift2 = _world * 2 + 2;
		float percentage = 9;
		// There is a 9% chance per check. About 2.2 checks happen per second, which gives roughly
		// one meteor every 5 s.
		if (Random.Range (0f, 100f) < percentage)
		{
			// Random.Range on ints excludes the upper bound, so world 1 picks index 2 or 3. The
			// meteors array needs 2*world+2 entries.
			Meteor_CS meteor = Instantiate (GameController.Data.meteors [Random.Range ((int)worldshift1, (int)worldshift2)],transform);
			// The meteor spawns above the player, 0.1 units below the top edge of the orthographic
			// view.
			meteor.transform.position = new Vector3 (Player.transform.position.x, _camera.transform.position.y + _camera.orthographicSize - .1f, meteor.transform.position.z);
			meteor.gameObject.SetActive (true);
		}

	}
	public void Death()
	{
		_firstRun = false;
		_boss.StopShooting ();
		// The boss's remaining HP is reported as this round's result.
		GameController_CS.Instance.DeathBossRush (_boss.HP);

		DestroyMeteors ();
		StopCoroutine ("Timer");

		Invoke ("ShowBossRushPanel", 0.5f);
		if(OnPlayerDeath != null)
			OnPlayerDeath();
	}

	void ShowBossRushPanel()
	{
		_timer.HideTimeElapsed ();
		_timer.HideTimer ();

		// Time scale goes back to 1 before the panel opens.
		Time.timeScale = 1;
		_bossRushPanel.Show ();
	}

	public void BossRushComplete()
	{
		_firstRun = false;
		Player.StartChangeLevel ();

		_isBossActive = false;
		GameController.BossRushDefeated ();

		DestroyMeteors ();

		StopCoroutine ("Timer");
		// The 4 s delay leaves time for the player's change-level move before the panel shows.
		Invoke("ShowBossRushPanel", 4);
	}
	void UpdateDamage(int damage)
	{
		_currentBossDamage += damage;
		_bossDamage.text = _currentBossDamage.ToString();
	}

	IEnumerator Timer(int seconds)
	{
		WaitForSeconds delay = new WaitForSeconds (1);

		int time = seconds;
		_timer.SetTimer (time);

		if(_firstRun)
			yield return new WaitForSeconds (3);

		while(time>=0)
		{
			_timer.SetTimer (time);
			yield return delay;
			time--;
		}
		// After the countdown ends, Player.TimeElapsed moves the player off screen and then calls
		// Death, which shows the panel.
		_boss.StopShooting ();
		Player.TimeElapsed ();
		_timer.ShowTimeElapsed ();

		DestroyMeteors ();
	}
	void DestroyMeteors()
	{
		foreach(Transform t in transform)
		{
			// Every child is destroyed, and ShootMeteor parents each meteor here. Destroy is
			// deferred to the end of the frame, so the loop over children stays intact.
			Destroy (t.gameObject);
		}
	}
}
