/*
 * Runs one level of play: each frame it advances timers that spawn enemy waves, bombs, meteors,
 * one mini-boss and finally the level boss, reading prefab arrays and the level number from
 * GameController_CS. Spawning happens only after the tutorial is completed, while the game reports
 * playing, and until BossDeath ends the level. Coins and score are tallied per match and handed to
 * GameController_CS on Death or EndLevel. Boss death records progress, clears spawned objects and
 * drops a chest, and ChangeLevel waits for that chest before notifying the player and
 * OnChangeLevel listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Rewired;
using UnityEngine;

public class InGameLevelController_CS : MonoBehaviour {

    public Action OnBossSpawned;
    public Action OnPlayerDeath;
    public Action OnContinue;
    public Action<int, bool> OnChangeLevel;

    /// <summary>
    /// Scene-level singleton that is not marked to survive scene loads; the first controller to run
    /// Awake wins.
    /// </summary>
    private static InGameLevelController_CS _instance;
    [SerializeField] protected BossAlert_CS _bossAlert;
    [SerializeField] private BigEnemy_CS _bigEnemy;
    
    [SerializeField] private ContinuePanel_CS _continuePanel;
    [SerializeField] private PausePanel_CS _pausePanel;

    private bool chestSpawned = false;
    /// <summary>
    /// Each counter accumulates Time.deltaTime and is reset to 0, not reduced by its interval, when
    /// it reaches that interval, so any overshoot is dropped.
    /// </summary>
    protected float enemiesIntervalCounter = 0;
    protected float meteorsIntervalCounter = 0;
    protected float bombsIntervalCounter = 0;
    private float chestIntervalCounter = 0;

    /// <summary>
    /// These are seconds between spawn attempts. Bombs and meteors must then pass a random roll, so
    /// they appear less often than these intervals.
    /// </summary>
    protected float enemiesInterval = 1.25f;
    protected float meteorsInterval = 0.45f;
    protected float bombsInterval = 2.5f;
    private float chestInterval = 3f;
    protected bool _bossActive = false;

    protected int actualLevel = 0;
    protected BossController_CS aBoss;
    /// <summary>
    /// _bossTimer counts seconds only while no boss is active. The boss spawns once it exceeds
    /// _timeToBoss (60 s), and the mini-boss once it exceeds _timeToMiniBoss, which Start sets
    /// below 60.
    /// </summary>
    protected float _bossTimer = 0;
    protected float _timeToBoss = 60f;
    protected float _timeToMiniBoss;
    protected bool _miniBossSpawned = false;

    //------ Levels arrays
    protected int _meteorLevelIndex = 0;
    
    public Camera mainCamera;
    public ComboManager_CS comboManager; 
    public PowerupChest_CS chest;

    //------ local variables
    private bool _isPlaying;
    /// <summary>
    /// Set by BossDeath and never cleared here. Once true, Update stops every spawn for the rest of
    /// the level.
    /// </summary>
    protected bool _isLevelEnd = false;
    protected int _difficulty = 0;
    private int matchCoins = 0;
    protected int matchScore = 0;
    protected float _enemyYposition;
    private PowerupChest_CS _powerupChest;
    
    //------ PROPERTIES
    public static InGameLevelController_CS Instance { get { return _instance;} }
    public bool IsBossActive { get { return _bossActive;} }
    /// <summary>
    /// These arrays are read from GameController_CS on every access, so they reflect its current
    /// data. Indexes into them come from actualLevel and _meteorLevelIndex.
    /// </summary>
    protected Enemy_1_CS[] Enemies { get { return GameController_CS.Instance.Data.enemies; } }
    private Bomb_CS[] Bombs { get {return GameController_CS.Instance.Data.bombs;} }
    private Meteor_CS[] Meteors { get {return GameController_CS.Instance.Data.meteors;} }
    private BossController_CS[] Bosses {get { return GameController_CS.Instance.Data.bosses; } }
    protected Player_CS Player { get { return Player_CS.Instance; } }
    public int ActualLevel {get { return actualLevel;} }

    void Awake(){
        // Only the surviving instance runs Init; a duplicate destroys its GameObject and returns
        // first.
        if (_instance == null) {
            _instance = this;
        }
        else {
            Destroy (gameObject);
            return;
        }

        Init();
    }

    /// <summary>
    /// Caches the level number once for Start and ShootWave. Start's difficulty calculation asks
    /// GameController_CS again.
    /// </summary>
    protected virtual void Init() {
        actualLevel = GameController_CS.Instance.GetLevel ();
    }

    // Use this for initialization
    protected virtual void Start () {

        // Viewport y 1.1 lies 10% of the screen height above the top edge, so waves start out of
        // sight.
        _enemyYposition = Camera.main.ViewportToWorldPoint(new Vector3(0, 1.1f, 0)).y;
        // The int overload excludes the upper bound, so the mini-boss threshold is 25 to 29 whole
        // seconds.
        _timeToMiniBoss = UnityEngine.Random.Range(25, 30);
        // Integer division groups levels in sixes: levels 1 to 6 give 0, 7 to 12 give 1, and 13 to
        // 18 give 2. The result selects one bomb prefab and a pair of meteor prefabs per group.
        _meteorLevelIndex = (actualLevel-1)/6;

        float f = GameController_CS.Instance.GetLevel() * (1 + GameController_CS.Instance.DifficultyIncrease);
        int restarts = GameController_CS.Instance.chestManager.Levels[GameController_CS.Instance.GetLevel()].restarts;
        // Difficulty grows with the level and with the restarts recorded for it, then truncates.
        // Level 3 with DifficultyIncrease 0.5 and 2 restarts gives f = 4.5 and 4.5 + 4.5 * 2 * 1.8
        // = 20.7, stored as 20. With no restarts it is just f truncated.
        _difficulty = (int) (f + f * restarts * 1.8f);
    }

    /// <summary>
    /// Called when user click play button
    /// Il player inizia ad "Inseguire" il mouse
    /// </summary>
    public virtual void Play() {
        GameController_CS.Instance.SetPlay();

        Player.SetPlay();
        GUI_Manager_CS.Instance.EnableLeanTouch(false);

        if (!GameController_CS.Instance.TutorialCompleted) {
            // FindObjectOfType needs a Tutorial_CS in the scene; without one this call throws.
            FindObjectOfType<Tutorial_CS>().StartTutorial();
        }
    }

    /// <summary>
    /// Called when the player reach the score necessary to go to the next level
    /// Manda in stato il player per la transizione successiva
    /// </summary>
    public virtual void ChangeLevel() {
        StartCoroutine(ChangeLevelRoutine());
    }

    IEnumerator ChangeLevelRoutine() {
        // Waits while a chest from ShootAChest still exists and is flying. Unity's null check also
        // treats a destroyed chest as null, so the wait ends if the chest is removed.
        yield return new WaitWhile(()=>_powerupChest != null && _powerupChest.IsFlying);

        Player.StartChangeLevel();
        // false is passed as the second argument on every call from this class.
        OnChangeLevel?.Invoke(actualLevel, false);
    }

    public int GetDifficulty() {
        return _difficulty;
    }
    // Update is called once per frame
    protected virtual void Update () {
        // Until the tutorial is completed no timer advances, so the boss clock starts only
        // afterwards.
        if(!GameController_CS.Instance.TutorialCompleted) return;

        if(GameController_CS.Instance.IsPlaying()) {

            if (!_isLevelEnd) {

                if (!_bossActive) {
                    //Se non è attivo un boss aumento il tempo per il suo lancio
                    _bossTimer += Time.deltaTime;

                    //Se il tempo di attivazione del boss è stato superato lo faccio partire e resetto il timer
                    if (_bossTimer > _timeToBoss) {
                        // ShootBoss sets _bossActive, which stops this timer and stops waves and
                        // bombs; meteors keep going.
                        _bossTimer = 0f;
                        ShootBoss();
                        _bossAlert.Show();
                        SFXManagerVeltenor_CS.Instance.BossAlert();
                    }

                    // _miniBossSpawned limits the mini-boss to one per controller. Its 25 to 29 s
                    // threshold always comes before the 60 s boss.
                    if (!_miniBossSpawned && _bossTimer > _timeToMiniBoss) {
                        ShootBigEnemy();
                    }

                    //Scalo il tempo di intervallo tra un'ondata di nemici e l'altra
                    enemiesIntervalCounter += Time.deltaTime;
                    //Se ho superato il tempo di posizionamento dei nemici ne genero una nuova ondata di nemici

                    if (enemiesIntervalCounter >= enemiesInterval) {
                        enemiesIntervalCounter = 0;
                        ShootWave();
                    }
                }

                // Meteor attempts run every 0.45 s while the player lives, boss or not. With the
                // 9% roll in ShootMeteor that averages about one meteor every 5 s.
                if (Player.IsPlayerAlive) {
                    meteorsIntervalCounter += Time.deltaTime;
                    if (meteorsIntervalCounter >= meteorsInterval) {
                        meteorsIntervalCounter = 0;

                        // During a boss fight, meteors stop once BossLife() drops to 0.1 or below.
                        if (_bossActive && aBoss != null) {
                            //Smetto di spawnare falci quando il boss è morto
                            if (aBoss.BossLife() > 0.1f) {
                                ShootMeteor();
                            }
                        } else {
                            ShootMeteor();
                        }
                    }
                }

                // Bomb attempts every 2.5 s with the 25% roll in ShootBomb average about one bomb
                // every 10 s, and only while no boss is active.
                if (!_bossActive) {
                    bombsIntervalCounter += Time.deltaTime;
                    if (bombsIntervalCounter >= bombsInterval) {
                        bombsIntervalCounter = 0;
                        ShootBomb();
                    }
                }


            }
        }
    }

    /// <summary>
    /// Spawns a bomb in front of the player
    /// </summary>
    protected void ShootBomb(){
        
        float probability = 25;
        if (Player != null && UnityEngine.Random.Range(0f, 100f) < probability) {
            // The bomb is parented to this controller's parent rather than to the controller, so
            // the child-clearing loops on death and boss death leave it in place.
            Bomb_CS newBomb = Instantiate(Bombs [_meteorLevelIndex], transform.parent);
            // Camera y plus orthographicSize is the top edge of the view. The bomb starts 0.1
            // above that edge, in line with the player.
            newBomb.transform.localPosition = new Vector3 (Player.transform.localPosition.x, mainCamera.transform.position.y + mainCamera.orthographicSize + .1f, newBomb.transform.localPosition.z);
            newBomb.gameObject.SetActive (true);
        }
    }

    /// <summary>
    /// Spawns a meteor starting from the right or the left
    /// </summary>
    protected void ShootMeteor(){
        
        float probability = 9;
		if (Player != null && UnityEngine.Random.Range(0f, 100f) < probability) {
            // The int Range excludes its upper bound, so each level group picks between two meteor
            // prefabs. For example, group 1 uses index 2 or 3.
            Meteor_CS newMeteor = Instantiate(Meteors[UnityEngine.Random.Range(_meteorLevelIndex*2, _meteorLevelIndex*2 + 2)], transform);
            // The meteor starts 0.1 below the top edge, directly above the player. As a child of
            // this controller, it is destroyed when the player dies or the boss falls.
            newMeteor.transform.position = new Vector3(Player.transform.position.x, mainCamera.transform.position.y + mainCamera.orthographicSize - .1f, newMeteor.transform.position.z);
            newMeteor.gameObject.SetActive (true);
        }
    }

    /// <summary>
    /// Checks the situation of the chests of the current planet and, if there is not any running
    /// one, it spawns the next one under the player
    /// </summary>
    public void ShootAChest(){
        
        // A chest spawns only when the level's parts count is not 4. Otherwise _powerupChest keeps
        // its previous value, and ChangeLevelRoutine waits on that.
        if(GameController_CS.Instance.chestManager.Levels[GameController_CS.Instance.GetLevel()].parts != 4) {
            chestSpawned = true;
            _powerupChest = Instantiate(chest, transform.parent);
            _powerupChest.gameObject.SetActive(true);
        }
    }
    
    public void ShootBigEnemy() {
        // Set before instantiating so Update cannot request a second mini-boss.
        _miniBossSpawned = true;
        var e = Instantiate(_bigEnemy, transform);
        // SetMiniBossScore runs after Init, so anything it assigns is applied last.
        e.Init();
        SetMiniBossScore(e);
    }

    /// <summary>
    /// Spawns a boss
    /// </summary>
    public void ShootBoss(){
        
        _bossActive = true;
        

        // Bosses is indexed by level minus one, so level 1 uses entry 0 and each level needs its
        // own boss prefab.
        aBoss = Instantiate(Bosses[actualLevel-1]);
        aBoss.transform.SetParent(transform.parent);
        // Treated as a viewport point: x 0.5 centres the boss, y 1.22 puts it above the top of the
        // screen, and z 100 is its distance from the camera. The next line converts it to world
        // space.
        aBoss.transform.position = new Vector3(0.5f, 1.22f, 100);
        aBoss.transform.position = Camera.main.ViewportToWorldPoint(aBoss.transform.position);
        // The controller is handed over before Initialize, and scores are set before activation,
        // so the boss is configured before it first runs.
        aBoss.SetController(this);
        aBoss.Initialize();
        SetBossScore(aBoss);
        aBoss.gameObject.SetActive (true);

        BGMusicVeltenor_CS.Instance.PlayBoss();
        OnBossSpawned?.Invoke();
    }

    public void PlayerDeathCheckContinue() {
        // Started by name, so it can be stopped with StopCoroutine using the same string.
        StartCoroutine("PlayerDeathCheckContinueRoutine");
    }

    IEnumerator PlayerDeathCheckContinueRoutine() {

        // Slows the game to 40% speed for the death sequence.
        Time.timeScale = .4f;
        // Destroys every child of this controller: wave groups, meteors and the mini-boss. Bombs,
        // the boss and the chest sit under the parent and survive. Unity defers Destroy to the end
        // of the frame, so removing children while iterating skips none.
        foreach (Transform d in transform) {
            Destroy (d.gameObject);
        }

        OnPlayerDeath?.Invoke();
        // This is a realtime wait, so the 2 s pause is not stretched by the 0.4 time scale.
        yield return new WaitForSecondsRealtime(2f);
        // Time scale is restored before Death so that later screens run at normal speed.
        Time.timeScale = 1;
        Death();
    }

    public virtual void Death() {
        GameController_CS.Instance.Death(matchCoins);
    }

    public void EndLevel() {
        GameController_CS.Instance.EndLevel(matchCoins, matchScore);
    }

    /// <summary>
    /// Update the game coins. A part of these coins could be lost in the case the player pass
    /// on the next planet
    /// </summary>
    /// <param name="value">Value.</param>
    public void AddMatchCoins(int value){
        // matchCoins keeps the running total, while SetCoins receives only this increment.
        matchCoins += value;
        GameController_CS.Instance.SetCoins(value);
    }

    /// <summary>
    /// Update the game score. A part of this score could be lost in the case the player pass
    /// on the next planet
    /// </summary>
    /// <param name="value">Value.</param>
    public virtual void AddScore(int value){
        // Unlike coins, the running match total is passed on here, not the increment.
        matchScore += value;
        GameController_CS.Instance.SetBestLevelScore (matchScore);
    }

    public void ContinueGame() {
        // The game stays paused while the pause panel's Return runs. The player is put back in
        // place first, and the callback then resets it, resumes play, gives it a shield and raises
        // OnContinue.
        GameController_CS.Instance.SetPause(true);

        Player.RestorePlayerOnPosition();

        _pausePanel.Return(()=> {
            Player.Reset(false);

            Player.SetPlay();
            Player.ActivateShield(true);

            OnContinue?.Invoke();
        });
    }

    public virtual void BossDeath(int score) {
        AddScore(score);

        _isLevelEnd = true; 

        int newLevelBeaten = MyPlayerPrefs_CS.GetInt("LevelBeaten");
        // LevelBeaten only ever increases, so replaying a lower level leaves the stored value
        // unchanged.
        if (actualLevel > newLevelBeaten){
            MyPlayerPrefs_CS.SetInt("LevelBeaten", actualLevel);
        }

        Player.StartShooting(false);
        // Clears the remaining waves, meteors and mini-boss before the chest appears.
        foreach(Transform t in transform) {
            Destroy(t.gameObject);
        }
        ShootAChest();
    }

    /// <summary>
    /// Metodo utilizzato per instanziare le ondate di nemici
    /// </summary>
    protected void ShootWave() {
        
        // Each level maps to a half-open range of enemy prefab indices passed to Random.Range.
        // Level 8 uses (2, 5), giving index 2, 3 or 4, while level 1 can spawn only index 0.
        // Levels outside 1 to 54 fall to the default case.
        switch (actualLevel) {
            case 1:
                ShootWaveLevel(0, 1);
                break;
            case 2:
                ShootWaveLevel(0, 3);
                break;
            case 3:
                ShootWaveLevel(0, 4);
                break;
            case 4:
                ShootWaveLevel(0, 4);
                break;
            case 5:
                ShootWaveLevel(0, 5);
                break;
            case 6:
                ShootWaveLevel(0, 5);
                break;
            //meteors
            case 7:
                ShootWaveLevel(1, 4);
                break;
            case 8:
                ShootWaveLevel(2, 5);
                break;
            case 9:
                ShootWaveLevel(2, 6);
                break;
            case 10:
                ShootWaveLevel(2, 6);
                break;
            case 11:
                ShootWaveLevel(2, 7);
                break;
            case 12:
                ShootWaveLevel(2, 7);
                break;
            //meteors
            case 13:
                ShootWaveLevel(4, 6);
                break;
            case 14:
                ShootWaveLevel(4, 7);
                break;
            case 15:
                ShootWaveLevel(4, 7);
                break;
            case 16:
                ShootWaveLevel(4, 8);
                break;
            case 17:
                ShootWaveLevel(4, 8);
                break;
            case 18:
                ShootWaveLevel(4, 9);
                break;
            //meteors
            case 19:
                ShootWaveLevel(5, 7);
                break;
            case 20:
                ShootWaveLevel(5, 8);
                break;
            case 21:
                ShootWaveLevel(5, 9);
                break;
            case 22:
                ShootWaveLevel(6, 9);
                break;
            case 23:
                ShootWaveLevel(6, 10);
                break;
            case 24:
                ShootWaveLevel(7, 10);
                break;
                //meteors
            case 25:
                ShootWaveLevel(7, 10);
                break;
            case 26:
                ShootWaveLevel(8, 11);
                break;
            case 27:
                ShootWaveLevel(8, 12);
                break;
            case 28:
                ShootWaveLevel(8, 12);
                break;
            case 29:
                ShootWaveLevel(8, 13);
                break;
            case 30:
                ShootWaveLevel(9, 13);
                break;
            //meteors
            case 31:
                ShootWaveLevel(10, 13);
                break;
            case 32:
                ShootWaveLevel(10, 14);
                break;
            case 33:
                ShootWaveLevel(11, 15);
                break;
            case 34:
                ShootWaveLevel(11, 15);
                break;
            case 35:
                ShootWaveLevel(11, 16);
                break;
            case 36:
                ShootWaveLevel(12, 16);
                break;
            case 37:
                ShootWaveLevel(13, 16);
                break;
            case 38:
                ShootWaveLevel(13, 17);
                break;
            case 39:
                ShootWaveLevel(14, 18);
                break;
            case 40:
                ShootWaveLevel(14, 18);
                break;
            case 41:
                ShootWaveLevel(14, 19);
                break;
            case 42:
                ShootWaveLevel(15, 19);
                break;
            case 43:
                ShootWaveLevel(16, 19);
                break;
            case 44:
                ShootWaveLevel(16, 20);
                break;
            case 45:
                ShootWaveLevel(17, 21);
                break;
            case 46:
                ShootWaveLevel(17, 21);
                break;
            case 47:
                ShootWaveLevel(17, 22);
                break;
            case 48:
                ShootWaveLevel(18, 22);
                break;
            case 49:
                ShootWaveLevel(19, 22);
                break;
            case 50:
                ShootWaveLevel(19, 23);
                break;
            case 51:
                ShootWaveLevel(20, 24);
                break;
            case 52:
                ShootWaveLevel(21, 25);
                break;
            case 53:
                ShootWaveLevel(22, 25);
                break;
            case 54:
                ShootWaveLevel(23, 25);
                break;

            default:
                ShootWaveLevel(12, 10);
                break;
        }
    }

    private void ShootWaveLevel(int startEnemy, int endEnemy) {
        // Range(0, 6) yields 0 to 5, and 0 falls to the default case. The centred three-enemy line
        // is therefore twice as likely as each other formation.
        int formation = UnityEngine.Random.Range (0, 6);
        // Sized for the largest formation; unused slots stay null and are skipped below.
        Enemy_1_CS [] e = new Enemy_1_CS[5];
        switch(formation) {
            // Formations set x offsets from this controller: 1 uses -2 to 0, 2 and the default use
            // -1 to +1, 3 uses 0 to +2, 4 fills all five from -2 to +2, and 5 uses four with the
            // centre empty. Each enemy prefab is picked independently.
            case 1:
                //Creo tre nemici solo che non li aggiungo al Game holder, ma gli assegno il parent in seguito
                e[0] = Instantiate (Enemies [UnityEngine.Random.Range (startEnemy, endEnemy)], new Vector3 (transform.position.x - 2, 0, 0), transform.rotation);
                e[1] = Instantiate (Enemies [UnityEngine.Random.Range (startEnemy, endEnemy)], new Vector3 (transform.position.x - 1, 0, 0), transform.rotation);
                e[2] = Instantiate (Enemies [UnityEngine.Random.Range (startEnemy, endEnemy)], new Vector3 (transform.position.x, 0, 0), transform.rotation);
                break;
            case 2:
                e[0] = Instantiate (Enemies [UnityEngine.Random.Range (startEnemy, endEnemy)], new Vector3 (transform.position.x - 1, 0, 0), transform.rotation);
                e[1] = Instantiate (Enemies [UnityEngine.Random.Range (startEnemy, endEnemy)], new Vector3 (transform.position.x, 0, 0), transform.rotation);
                e[2] = Instantiate (Enemies [UnityEngine.Random.Range (startEnemy, endEnemy)], new Vector3 (transform.position.x + 1, 0, 0), transform.rotation);
                break;
            case 3:
                e[0] = Instantiate (Enemies [UnityEngine.Random.Range (startEnemy, endEnemy)], new Vector3 (transform.position.x, 0, 0), transform.rotation);
                e[1] = Instantiate (Enemies [UnityEngine.Random.Range (startEnemy, endEnemy)], new Vector3 (transform.position.x + 1, 0, 0), transform.rotation);
                e[2] = Instantiate (Enemies [UnityEngine.Random.Range (startEnemy, endEnemy)], new Vector3 (transform.position.x + 2, 0, 0), transform.rotation);
                break;
            case 4:
                e[0] = Instantiate (Enemies [UnityEngine.Random.Range (startEnemy, endEnemy)], new Vector3 (transform.position.x - 2, 0, 0), transform.rotation);
                e[1] = Instantiate (Enemies [UnityEngine.Random.Range (startEnemy, endEnemy)], new Vector3 (transform.position.x - 1, 0, 0), transform.rotation);
                e[2] = Instantiate (Enemies [UnityEngine.Random.Range (startEnemy, endEnemy)], new Vector3 (transform.position.x, 0, 0), transform.rotation);
                e[3] = Instantiate (Enemies [UnityEngine.Random.Range (startEnemy, endEnemy)], new Vector3 (transform.position.x + 1, 0, 0), transform.rotation);
                e[4] = Instantiate (Enemies [UnityEngine.Random.Range (startEnemy, endEnemy)], new Vector3 (transform.position.x + 2, 0, 0), transform.rotation);
                break;
            case 5:
                e[0] = Instantiate (Enemies [UnityEngine.Random.Range (startEnemy, endEnemy)], new Vector3 (transform.position.x - 2, 0, 0), transform.rotation);
                e[1] = Instantiate (Enemies [UnityEngine.Random.Range (startEnemy, endEnemy)], new Vector3 (transform.position.x - 1, 0, 0), transform.rotation);
                e[2] = Instantiate (Enemies [UnityEngine.Random.Range (startEnemy, endEnemy)], new Vector3 (transform.position.x + 1, 0, 0), transform.rotation);
                e[3] = Instantiate (Enemies [UnityEngine.Random.Range (startEnemy, endEnemy)], new Vector3 (transform.position.x + 2, 0, 0), transform.rotation);
                break;
            default:
                e[0] = Instantiate (Enemies [UnityEngine.Random.Range (startEnemy, endEnemy)], new Vector3 (transform.position.x - 1, 0, 0), transform.rotation);
                e[1] = Instantiate (Enemies [UnityEngine.Random.Range (startEnemy, endEnemy)], new Vector3 (transform.position.x, 0, 0), transform.rotation);
                e[2] = Instantiate (Enemies [UnityEngine.Random.Range (startEnemy, endEnemy)], new Vector3 (transform.position.x + 1, 0, 0), transform.rotation);
                break;
        }

        int randomPos = UnityEngine.Random.Range (-1, 2);
        // Each wave gets its own parent GameObject carrying ParentComboController_CS. It sits
        // under this controller, so the death and boss-death loops destroy the whole wave at once.
        GameObject newParent = new GameObject ();
        newParent.transform.SetParent (transform);
        newParent.AddComponent<ParentComboController_CS>();
        newParent.transform.Translate (Vector3.right * randomPos);

        // Enemies are activated before Init, and SetEnemyLifeAndScore runs after Init, so subclass
        // values apply last.
        foreach(Enemy_1_CS n in e){
            if(n != null){
                n.transform.SetParent (newParent.transform);
                n.gameObject.SetActive (true);
                n.Init();
                SetEnemyLifeAndScore(n);
            }
        }
        // Moving the parent carries the whole formation to the spawn row computed in Start,
        // keeping the enemies' spacing.
        newParent.transform.position = new Vector3(0, _enemyYposition, 0);
    }


    /// <summary>
    /// These hooks are empty here; subclasses override them to give enemies, the boss and the
    /// mini-boss their life and score.
    /// </summary>
    protected virtual void SetEnemyLifeAndScore(Enemy_1_CS e) { }
    protected virtual void SetBossScore(BossController_CS aBoss) { }
    protected virtual void SetMiniBossScore(BigEnemy_CS e) { }

    /// <summary>
    /// Forwards wave-clear and combo-stop events to the ComboManager_CS assigned in the inspector.
    /// </summary>
    public void Combo() {
        comboManager.WaveCleared();
    }
    public void StopCombo() {
        comboManager.StopCombo();
    }
}
