/*
 * Drives an endless run that cycles through every world's levels with rising difficulty. Once the
 * tutorial is done, Update times the boss, mini-boss, enemy waves, meteors and bombs; BossDeath
 * ends a level and ChangeLevelRoutine advances it, wrapping to level 1 after the last world. Best,
 * Last and CompletedTimes forward to GameController_CS, and the score overrides raise enemy values
 * per completed loop. The best score is tracked in _tempEndlessBestScore and written to Best only
 * by SaveBestScore.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class EndlessLevelController_CS : InGameLevelController_CS
{
	[SerializeField] private Text _scoreText;
	[SerializeField] private Text _bestScoreText;
	[SerializeField] private Clouds_CS _clouds;
	[SerializeField] private GreatingsMessage_CS _greatingsMessage;
	[SerializeField] private EndlessPanel_InGame_CS _endlessPanel;
	[SerializeField] private PanelStartController_CS _panelStart;
    private int _tempEndlessBestScore;
    private int ENDLESS_DIFFICULTY_INCREASE = 2;

    GameController_CS GameController { get { return GameController_CS.Instance; } }
    /// <summary>
    /// These read and write GameController_CS directly, so the values outlive this controller.
    /// </summary>
    int Best
    {
        get { return GameController.EndlessBest; }
        set { GameController.EndlessBest = value; }
    }

    int Last
    {
        get { return GameController.EndlessLast; }
        set { GameController.EndlessLast = value; }
    }

    int CompletedTimes
    {
        get { return GameController.EndlessCompletedTimes; }
        set { GameController.EndlessCompletedTimes = value; }
    }
    protected override void Init ()
	{
	    actualLevel = 1;
		// With 3 worlds and one completed loop this is 1 + 1*3*6*2 = 37; each level adds 2, so
		// playing 18 levels from 1 also reaches 37 and a restart resumes the same difficulty.
		_difficulty = 1+ CompletedTimes * GameController.Data.worlds.Length * 6 * ENDLESS_DIFFICULTY_INCREASE;
	}
	
	protected override void Start()
	{ 
	    _tempEndlessBestScore = Best;
        _bestScoreText.text = _tempEndlessBestScore.ToString();

        _enemyYposition =
			Camera.main.ViewportToWorldPoint (new Vector3 (0, 1.1f, 0)).y;

		// Integer Range excludes 25, giving 20 to 24 seconds on the boss timer.
		_timeToMiniBoss = UnityEngine.Random.Range(20, 25);
        // Six levels per world: levels 1 to 6 give index 0, 7 to 12 give 1.
        _meteorLevelIndex = (actualLevel - 1) / 6;
    }

	public override void Play()
	{
		GoogleAnalytics.Instance.LogScreen("Endless_Start");
        GameController_CS.Instance.PlayEndless();
		
		Player.SetPlay(); 
		GUI_Manager_CS.Instance.EnableLeanTouch(false);
		if (!GameController_CS.Instance.TutorialCompleted)
		    FindObjectOfType<Tutorial_CS>().StartTutorial();
	}
	
	protected override void Update()
	{
        if (!GameController.TutorialCompleted)
            return;
        if (GameController_CS.Instance.IsPlaying () && 
		    !_isLevelEnd && Player.IsPlayerAlive) {
			if (!_bossActive) {
				_bossTimer += Time.deltaTime;
				if (_bossTimer > _timeToBoss) {
					_bossTimer = 0f;
					ShootBoss ();

                    _bossAlert.Show();
				    SFXManagerVeltenor_CS.Instance.BossAlert();
                }

				// _miniBossSpawned limits the mini-boss to one per level until ChangeLevelRoutine
				// clears it.
				if (!_miniBossSpawned && _bossTimer > _timeToMiniBoss)
					ShootBigEnemy ();

				enemiesIntervalCounter += Time.deltaTime;
				if (enemiesIntervalCounter >= enemiesInterval) {
					enemiesIntervalCounter = 0f;
					ShootWave ();
				}
			}
			if (Player.IsPlayerAlive) {
				meteorsIntervalCounter += Time.deltaTime;
				if (meteorsIntervalCounter >= meteorsInterval) {
					meteorsIntervalCounter = 0f;
					// During a boss fight meteors keep coming only while BossLife() stays above
					// 0.1.
					if (_bossActive && aBoss != null) {
						if (aBoss.BossLife () > 0.1f)
							ShootMeteor ();
					}
					else
						ShootMeteor ();
				}
			}
			// Bombs, like enemy waves, pause while a boss is active.
			if (!_bossActive) {
				bombsIntervalCounter += Time.deltaTime;
				if (bombsIntervalCounter >= bombsInterval) {
					bombsIntervalCounter = 0f;
					ShootBomb ();
				}
			}
		}
	}

	public override void BossDeath (int score)
	{
		AddScore (score);
		_isLevelEnd = true;
		Player.StartShooting (false);

		// Destroys every child of this controller, clearing leftover spawns before the level
		// change.
		foreach (Transform child in transform) {
			Destroy (child.gameObject);
		}

	    BGMusicVeltenor_CS.Instance.PlayBg();

        GoogleAnalytics.Instance.LogScreen ("Endless_BossDeath_" +
        actualLevel+"_diff_" + _difficulty);
    }

    public override void ChangeLevel()
	{
		StartCoroutine (ChangeLevelRoutine ());
	}

    private IEnumerator ChangeLevelRoutine()
	{
		// Every sixth level ends a world: the player flies high, clouds cover the switch, and
		// OnChangeLevel fires during the clouds with the old level and again below with the new
		// one.
		if (actualLevel % 6 == 0)
		{
			// The loop count rises only on the final level of the last world.
			if (actualLevel == GameController.Data.worlds.Length * 6)
			{
                GameController.EndlessCompletedTimes++;
            }

			Player.FlyHigh ();
			_greatingsMessage.ShowMessage (1);
			yield return new WaitForSeconds (_clouds.ItSCloudy ());
			if (OnChangeLevel != null)
				OnChangeLevel (actualLevel, true);
			
			yield return new WaitForSeconds (0.5f);
			Player.FlyNormal ();
		} else {
			_greatingsMessage.ShowMessage (0);
			yield return new WaitForSeconds (2f);
		}

        _bossActive = false;
        _miniBossSpawned = false;
        actualLevel++;
                
		// With 3 worlds, level 18 becomes 19, and 19 % 19 == 0 wraps it to 1.
		if (actualLevel % (GameController.Data.worlds.Length * 6+1) == 0)
		    actualLevel = 1;
        
		// Difficulty keeps growing across wraps; only Init derives it from CompletedTimes.
		_difficulty += ENDLESS_DIFFICULTY_INCREASE;
        _meteorLevelIndex = (actualLevel - 1) / 6;
        Player.StartShooting (true);
		if (OnChangeLevel != null)
			OnChangeLevel (actualLevel, true);
		
		yield return new WaitForSeconds (1f);

        _isLevelEnd = false;
	}

    /*
    * Set enemy life according to completedTimes
    */
    protected override void SetEnemyLifeAndScore(Enemy_1_CS e)
    {
        // Each completed loop adds the last enemy type's value plus 50 to life and to score; a
        // last enemy with life 30 and two loops adds 160.
        e.SetLife(e.GetLife() + (Enemies[Enemies.Length - 1].GetLife() + 50) * CompletedTimes);
        e.SetScore(e.GetScore() + (Enemies[Enemies.Length - 1].GetScore() + 50) * CompletedTimes);
    }

    /*
     * Set mini boss score according to completedTimes
     */
    protected override void SetMiniBossScore(BigEnemy_CS e)
    {
        // Same scheme for the mini-boss, using a quarter of the final boss entry's score.
        e.SetScore( e.GetScore() + (GameController.Data.bosses[GameController.Data.bosses.Length-1].score/4 + 50) * CompletedTimes);
    }

    protected override void SetBossScore(BossController_CS boss)
    {
        boss.SetScore(boss.score + (GameController.Data.bosses[GameController.Data.bosses.Length - 1].score + 50) * CompletedTimes);
    }

    public override void AddScore (int value)
	{
		matchScore += value;
	    _scoreText.text = matchScore.ToString();

	    // Only the on-screen best changes here; Best is written by SaveBestScore.
	    if (matchScore > _tempEndlessBestScore)
	    {
	        _tempEndlessBestScore = matchScore;
	        _bestScoreText.text = _tempEndlessBestScore.ToString();
        }
    }

	public override void Death()
	{
        SaveBestScore();
		_endlessPanel.Show ();
        GameController.EndlessDeath();
    }

    private void SaveBestScore()
    {
        Best = _tempEndlessBestScore;
        Last = matchScore;
    }

    private void OnDestroy()
    {
        // Saving here keeps the best score when the controller goes away without a death.
        SaveBestScore();
    }
}
