using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using System;
using System.Collections.Generic;

public class GameController_CS:MonoBehaviour {

    public const int START_MANA=5;
    public const int MAX_EXTRA_MANA = 3;
    public const int MINUTES_TO_NEXT_MANA = 20;
    public const int MIN_BOSS_HP = 35;
    public const int MAX_BOSS_HP = 65;
    public const int MAX_BOSSRUSH_TREASURE = 50;
    public const float TIER_CHEST_MULTIPLIER = 1.5f;

    [SerializeField]
    private BossRushConfig_SriptableObject _bossRushData;
    public Action<bool> OnBossRushActivation;
    public Action OnBossRushDeactivation;
    public Action OnNextManaCountdown;
    public Action<int> OnManaUpdate;
    public Action<int> OnBossRushRewardReached;
    public Action OnBossRushDefeated;
    public Action<bool> OnBossRushWeekFinished;

    private WeekBoss _weekBoss;
    private long _maxBossHPLong;
    private long _bossRushHPLong;
    
    private TimeSpan _nextManaCountDown;
    private int _rewardClaimed;
    private int _bossRushRank;
    private int _defeatedBossesInWeek;


    private bool _bossRushActive;
    private bool _newBoss;
    private bool _bossRushWeekFinished;

    private const float START_DIFFICULTY_INCREASE = 0.05f;
    private Text debugDifficulty;
    public Action OnPlay;
    public Action OnPause;
    public Action OnRestore;
    public Action OnDeath;
    public Action<int> OnScoreUpdate;
    public Action OnRestart;
    public Action OnLevelComplete;
    public Action OnSetCoins;
    public Action OnBulletsUpgrade;
    [SerializeField]
    private GameConfig_ScriptableObject _gameConfig;
    public ChestManager_CS chestManager;
    public GetServerDate_CS serverDate;
    public HeroesManager_CS heroManager;
    public CompanionsManager_CS companionsManager;
    private int coins;
    private Text coinText;
    private Text scoreText;
    private bool _isPaused;
    private bool _isDeath;
    private int matchCoins;
    private int matchScore;
    private int bestMatchScore;
    private bool _isPlaying;
    private SceneName _currentScene;
    private float timeElapsed;
    private int actualBoss;
    public int testLevel;
    private float _difficultyIncrease;
    public static GameController_CS instance;
    private Text _diffIncrTest;
    private int _mana = START_MANA;
    private int _lastActiveBossWeek = -1;
    private DateTime _nextManaTImestamp = DateTime.MinValue;
    private int actualLevel = 1;
    private DateTime _lastGameTimestamp = DateTime.MinValue;

    #region Properties
    private int MinutesToNextMana {
        get {
            return MINUTES_TO_NEXT_MANA - Mathf.FloorToInt(UnlockedExtraMana*.25f * MINUTES_TO_NEXT_MANA);
        }
    }

    public BossRushConfig_SriptableObject BossRushData {
        get {
            return _bossRushData;
        }
    }

    public bool BossRushActive {
        get {
            return _bossRushActive;
        }
    }

    public WeekBoss WeekBoss {
        get {
            return _weekBoss;
        }
    }

    public int Mana {
        get {
            return _mana;
        }
    }

    public int UnlockedExtraMana {
        get {
            return InAppManager_CS.Instance.PurchasedManager.UnlockedExtraMana;
        }
    }

    public long BossRushHPLong {
        get {
            return _bossRushHPLong;
        }
    }

    public long MaxBossRushHPLong {
        get {
            return _maxBossHPLong;
        }
    }

    public int LastActiveBossWeek {
        get {
            return _lastActiveBossWeek;
        }
    }

    public TimeSpan NextManaCountdown {
        get {
            return _nextManaCountDown;
        }
    }

    public Sprite WeekBossSprite {
        get {
            return _weekBoss.boss.sprite.sprite;
        }
    }

    public bool IsNewBoss {
        get {
            return _newBoss;
        }
    }

    public bool BossDefeated {
        get {
            if (_bossRushHPLong <= 0 && _maxBossHPLong != 0)
                return true;
            return false;
        }
    }

    public int BossRushRank {
        get {
            return _bossRushRank;
        }
    }

    public int DefeatedBossesInWeek {
        get {
            return _defeatedBossesInWeek;
        }
    }

    public bool NeedShowBossRushPanel {
        get;set;
    }
    #endregion
    #region Boss Rush
    private void InitializeBossRush() {
        SceneManager.sceneLoaded += OnSceneLoad;

        _lastActiveBossWeek = MyPlayerPrefs_CS.GetInt("LastActiveBossWeek");

        if (MyPlayerPrefs_CS.HasKey("Mana"))
            _mana = MyPlayerPrefs_CS.GetInt("Mana");

        if (MyPlayerPrefs_CS.HasKey("BossRushHPLong")&& MyPlayerPrefs_CS.HasKey("MaxBossHPLong")) {
            _bossRushHPLong =  long.Parse(MyPlayerPrefs_CS.GetString("BossRushHPLong"));
            _maxBossHPLong = long.Parse(MyPlayerPrefs_CS.GetString("MaxBossHPLong"));
        } else {
            _bossRushHPLong = MyPlayerPrefs_CS.GetInt("BossRushHP");
            _maxBossHPLong = MyPlayerPrefs_CS.GetInt("MaxBossHP");
        }

        _rewardClaimed = MyPlayerPrefs_CS.GetInt("RewardClaimed");

        DateTime.TryParse( MyPlayerPrefs_CS.GetString("NextMana"), out  _nextManaTImestamp);

        _bossRushRank = MyPlayerPrefs_CS.GetInt("BossRushRank");
        _defeatedBossesInWeek = MyPlayerPrefs_CS.GetInt("DefeatedBossesInWeek");

        serverDate.OnCheckConnection += OnConnection;
    }

    private void OnConnection(bool connected) {
        if (connected)
            TrySetBossRush();
        else
            DeactivateBossRush();
    }

    void OnSceneLoad(Scene s,LoadSceneMode m) {
        Social_CS.Instance.LevelReached( MyPlayerPrefs_CS.GetInt("LevelBeaten"));

       _isPlaying = false;

        if (!serverDate.Connected)
            DeactivateBossRush();

        if (_bossRushWeekFinished || BossDefeated) {
            if(SceneManager.GetActiveScene().name!= "Loading")
            TrySetBossRush();
        }

        if(s.name == "Loading")
            MyPlayerPrefs_CS.Save();
    }

    private void TrySetBossRush() {

        if (_isPlaying || IsBossRush && BossDefeated)
            return;

        if (!serverDate.Connected)
            return;

        SetBoss();

    }

    private WeekBoss GetWeekBoss(int week) {

        BossController_CS[] bosses = Resources.LoadAll<BossController_CS>("Bosses/");
        
        System.Random weekRandom = new System.Random(week + _bossRushRank * MAX_BOSSRUSH_TREASURE);
        weekRandom.Shuffle<BossController_CS>(bosses);


        string json = Resources.Load<TextAsset>("BossNamesData").text;
        BossNamesData bossNames = JsonUtility.FromJson<BossNamesData>(json);

        WeekBoss ret = new WeekBoss();
        ret.boss = bosses[week % bosses.Length];
        ret.name = bossNames.names[weekRandom.Next() % bossNames.names.Length]; ;

        return ret;
    }

    private void SetBoss() {

        if (!serverDate.Connected)
            return;

        _bossRushActive = true;

        int weekofYear = serverDate.WeekOfYear;

        if (_lastActiveBossWeek != weekofYear || (BossDefeated  && !IsBossRush)) {
            
            if (_lastActiveBossWeek != weekofYear) {
                if (_defeatedBossesInWeek <= 0 && _bossRushRank>0)
                    _bossRushRank--;

                _defeatedBossesInWeek = 0;
            } else {
                _bossRushRank++;
            }

            SetBossRushData(weekofYear,_mana, _bossRushRank, _defeatedBossesInWeek);
            _newBoss = true;
            _bossRushWeekFinished = false;
        } else {
            _newBoss = false;
        }

        _weekBoss = GetWeekBoss(weekofYear);

        while (_nextManaTImestamp!= DateTime.MinValue && (serverDate.TodayUTC > _nextManaTImestamp && _mana<(START_MANA+UnlockedExtraMana))) {
            _nextManaTImestamp = _nextManaTImestamp.AddMinutes(MinutesToNextMana);
            _mana++;
        }
        SetMana(_mana);

        if (_mana == START_MANA + UnlockedExtraMana) {
            SetNextManaTimestamp(DateTime.MinValue);
        } else {
            SetNextManaTimestamp(_nextManaTImestamp);
            SetNextManaCountDown((int)(_nextManaTImestamp - serverDate.TodayUTC).TotalSeconds);
        }

        CancelInvoke("BossRushWeekFinished");
        Invoke("BossRushWeekFinished", (float)(GetRemainingTime().TotalSeconds+10));

        if (OnBossRushActivation != null)
            OnBossRushActivation(_newBoss);
    }

    public void SetBossRushData(int weekOfHear,int mana, int rank,int defeatedBossesInWeek) {

        UnityEngine.Random.InitState(weekOfHear + rank * MAX_BOSSRUSH_TREASURE);
        

        long hp=(long)UnityEngine.Random.Range(MIN_BOSS_HP * Mathf.Pow(2, rank),
            MAX_BOSS_HP * Mathf.Pow(2, rank)) 
            * 1000;

        UnityEngine.Random.InitState((int)DateTime.Now.Ticks);

        
        SetMaxBossRushHP(hp);
        SetBossRushHP(hp);
        SetMana(mana);
        SetLastActiveBossWeek(weekOfHear);
        SetRewardClaimed(0);
        SetRank(rank);
        SetDefeatedBossInAWeek(defeatedBossesInWeek);
    }

    public void SetLastActiveBossWeek(int value) {
        _lastActiveBossWeek = value;
        MyPlayerPrefs_CS.SetInt("LastActiveBossWeek", value);
    }

    public void SetBossRushHP(long hp) {
        _bossRushHPLong = hp;
        MyPlayerPrefs_CS.SetString("BossRushHPLong",hp.ToString());
    }

    public void SetMaxBossRushHP(long hp) {
        _maxBossHPLong = hp;
        MyPlayerPrefs_CS.SetString("MaxBossHPLong", hp.ToString());
    }

    public void SetRewardClaimed(int ix) {
        _rewardClaimed = ix;
        MyPlayerPrefs_CS.SetInt("RewardClaimed",ix);
    }

    public void SetRank(int rank) {
        if (rank < 0)
            rank = 0;

        _bossRushRank = rank;
        MyPlayerPrefs_CS.SetInt("BossRushRank", _bossRushRank);
        Social_CS.Instance.BossRushRankReached(_bossRushRank+1);
    }

    public void SetDefeatedBossInAWeek(int n) {
        _defeatedBossesInWeek = n;
        MyPlayerPrefs_CS.SetInt("DefeatedBossesInWeek", _defeatedBossesInWeek);
    }

    public TimeSpan GetRemainingTime() {

        if (_bossRushWeekFinished)
            return TimeSpan.Zero;

        int remainingTimeSeconds = 7 * 24 * 60 * 60 - serverDate.GetWeekDay() * 24 * 60 * 60 - (int)serverDate.TodayUTC.TimeOfDay.TotalSeconds;
        return new TimeSpan(0, 0, remainingTimeSeconds);
    }

    public void LoadBossRush() {

        if (!serverDate.Connected) {
            DeactivateBossRush();
            LoadMap();
            return;
        }

        if (IsBossRush) {
            BossRushGameController_CS.Instance.OnFight();
            return;
        } else {
            _currentScene = SceneName.BossRush;
            SceneManager.LoadScene("Loading");
        }
       
    }

    public void StartBossRush() {
        _isPlaying = true;
        _isDeath = false;
        Time.timeScale = 1;
        timeElapsed = 0f;

        DateTime now = serverDate.TodayUTC;
        GoogleAnalytics.Instance.LogScreen("BossRushStart");

        if (_mana == START_MANA + UnlockedExtraMana) {
            SetNextManaTimestamp(now.AddMinutes(MinutesToNextMana));
            SetNextManaCountDown(MinutesToNextMana*60);
        }

        SetMana(_mana - 1);

        if (OnPlay != null)
            OnPlay();
    }

    private void AddMana() {

        if (_mana < START_MANA+UnlockedExtraMana) {
            _nextManaTImestamp = serverDate.TodayUTC ;
            SetNextManaTimestamp(_nextManaTImestamp.AddMinutes(MinutesToNextMana));
            SetNextManaCountDown((int)(_nextManaTImestamp-serverDate.TodayUTC).TotalSeconds);
            SetMana(_mana+1);
        } else {
            SetNextManaTimestamp(DateTime.MinValue);
            StopCoroutine("UpdateNextManaCountdown");
        }
    }

    private void SetNextManaCountDown(int seconds) {
        _nextManaCountDown = TimeSpan.FromSeconds(seconds);
        StopCoroutine("UpdateNextManaCountdown");
        StartCoroutine("UpdateNextManaCountdown");

    }

    private IEnumerator UpdateNextManaCountdown() {
        while (_nextManaCountDown > TimeSpan.Zero) {
            _nextManaCountDown = _nextManaCountDown.Subtract(TimeSpan.FromSeconds(1));
            if (OnNextManaCountdown != null)
                OnNextManaCountdown();
            yield return new WaitForSecondsRealtime(1);
        }
        CheckIfAddMana();
    }

    private void CheckIfAddMana() {

        if (_nextManaTImestamp == DateTime.MinValue)
            AddMana();
        else {
            if (serverDate.TodayUTC > _nextManaTImestamp.Subtract(TimeSpan.FromSeconds(2)))
                AddMana();
        }
    }


    private void DeactivateBossRush() {

        _bossRushActive = false;
        if (OnBossRushDeactivation != null)
            OnBossRushDeactivation();
    }

    public void ClaimReward(int index) {

        if (index > _rewardClaimed) {
            SetCoins(GetBossRushRewardPrice(index));
            SetRewardClaimed(index);

            GoogleAnalytics.Instance.LogScreen( "BS_Reward_step_" + index +"_rank_"+_bossRushRank);
        }
    }

    public void BossRushRewardReached(int rewardIX) {

        if (rewardIX <= _rewardClaimed)
            return;

        if (OnBossRushRewardReached != null)
            OnBossRushRewardReached(rewardIX);
    }

    public int GetBossRushRewardPrice(int treasureIndex) {

        float chestMultiplier=1f;
        chestMultiplier = .8f;
        return Mathf.CeilToInt(MAX_BOSSRUSH_TREASURE 
            * Mathf.Pow(TIER_CHEST_MULTIPLIER,_bossRushRank) 
            * 100
            * _gameConfig.rewardSteps[treasureIndex]
            * chestMultiplier);
    }

    public void DeathBossRush(long bossHP) {
        _isPlaying = false;
        _isDeath = true;
        SetBossRushHP(bossHP);
        Time.timeScale = 0.4f;
        GoogleAnalytics.Instance.LogScreen("BossRushGameoverTime_" + timeElapsed);
        if (OnDeath != null)
            OnDeath();
    }

    public void BossRushDefeated() {
        _isPlaying = false;
        SetBossRushHP(0);
        SetDefeatedBossInAWeek(_defeatedBossesInWeek + 1);
        GoogleAnalytics.Instance.LogScreen("BS_BossDefeated");
        GoogleAnalytics.Instance.LogScreen("BS_Rank_" + _bossRushRank + "_defeated");
        GoogleAnalytics.Instance.LogScreen("BS_Rank_" + _bossRushRank + "_defeated_bulletLevel_"+Bullet);
        if (OnBossRushDefeated != null)
            OnBossRushDefeated();
    }

    private void BossRushWeekFinished() {

        _bossRushWeekFinished = true;
        if (!IsBossRush)
            TrySetBossRush();
        if (OnBossRushWeekFinished != null)
            OnBossRushWeekFinished(true);
    }
    #endregion
    #region PROPERTIES
    public GameConfig_ScriptableObject Data { get => _gameConfig;}
    public int Levels { get => Data.worlds.Length * 6;}
    public bool IsDeath { get => _isDeath;}
    public bool IsPaused { get => _isPaused;}
    public float DifficultyIncrease { get => _difficultyIncrease;}
    private Player_CS Player { get => Player_CS.Instance;}
    public float PowerMultiplier { get => heroManager.PowerMultiplier;}
    public float CoinsMultiplier { get => heroManager.CoinsMultiplier;}
    public float DragonsMultiplier { get => heroManager.DragonsMultiplier;}
    public float GriffinMultiplier { get => heroManager.GriffinMultiplier;}
    public bool IsMap { get => _currentScene == SceneName.Map; }
    public bool IsLevels { get => _currentScene == SceneName.Levels; }
    public bool IsBossRush { get => _currentScene == SceneName.BossRush; }
    public bool IsEndless { get => _currentScene == SceneName.Endless; }



    public static GameController_CS Instance {
        get {
            return instance;
        }
    }

    public int Bullet {
        get => MyPlayerPrefs_CS.GetInt("upgradesStart");
        set {
            Social_CS.Instance.BulletUpgrade(value + 1);
            MyPlayerPrefs_CS.SetInt("upgradesStart", value);
            if (OnBulletsUpgrade != null)
                OnBulletsUpgrade();
        }
    }

    public int EndlessBest {
        get {
            return MyPlayerPrefs_CS.GetInt("EndlessBest");
        }
        set {
            Social_CS.Instance.ReportEndlessScore(value);
            MyPlayerPrefs_CS.SetInt("EndlessBest", value);
        }
    }

    public int EndlessLast {
        get {
            return MyPlayerPrefs_CS.GetInt("EndlessLast");
        }
        set {
            MyPlayerPrefs_CS.SetInt("EndlessLast", value);
        }
    }

    public int EndlessCompletedTimes {
        get {
            return MyPlayerPrefs_CS.GetInt("EndlessCompletedTimes");
        }
        set {
            MyPlayerPrefs_CS.SetInt("EndlessCompletedTimes", value);
        }
    }

    public bool TutorialCompleted {
        get {
            return MyPlayerPrefs_CS.HasKey("TutorialCompleted");
        }
        set {
            if (value)
                MyPlayerPrefs_CS.SetInt("TutorialCompleted", 1);
        }
    }
#endregion

    void Awake() {
        if(instance == null) {
            instance = this;
            DontDestroyOnLoad(this);
        } else if(this != instance) {
            Destroy(this.gameObject);
            return;

        }
        heroManager.Initialize();
        companionsManager.Initialize();
        chestManager.Initialize();
        _lastGameTimestamp = DateTime.UtcNow;
        serverDate.Init();
        serverDate.GetConnectionSilently();
        InitializeBossRush();
        _difficultyIncrease = MyPlayerPrefs_CS.GetFloat("DifficultyIncrease");
        if (_difficultyIncrease == 0)
            _difficultyIncrease = START_DIFFICULTY_INCREASE; ;
    }

    void Start() {
        Screen.sleepTimeout=SleepTimeout.NeverSleep;
        Application.targetFrameRate = 60;
        coinText=GameObject.Find("CoinsText").GetComponent<Text>();
        SetCoinsAfterBuy();
#if UNITY_EDITOR
        if (!debugDifficulty) {
            debugDifficulty = new GameObject().AddComponent<Text>();
            debugDifficulty.transform.SetParent(transform.GetChild(0));
        }
        
#endif
    }

    void Update() {

        if ((Player != null) && _isPlaying && !_isDeath) {
            timeElapsed += Time.deltaTime;
        }
    }

    public void SetLevel(int level) {
        actualLevel = level;
    }

    public int GetLevel() {
        return actualLevel;
    }

    public void SetDifficultyIncrease(bool add) {
        
        if (add) {
            _difficultyIncrease += 0.1f * actualLevel / 100f;
        } else {
            _difficultyIncrease -= _difficultyIncrease / 25f;
        }
        if (_difficultyIncrease > 1)
            _difficultyIncrease = 1;
        if (_difficultyIncrease<START_DIFFICULTY_INCREASE)
            _difficultyIncrease = START_DIFFICULTY_INCREASE;

        MyPlayerPrefs_CS.SetFloat("DifficultyIncrease", _difficultyIncrease);
    }

    public void SetPlay() {
        if (!_isPlaying) {
            timeElapsed = 0;
            Time.timeScale = 1f;
            _isPlaying = true;
            _isDeath = false;
            if (OnPlay != null)
                OnPlay();
        }
    }

    public void SetPause(bool state) {
        if (state) {
            Time.timeScale = 0;
			_isPaused = true;
            if (OnPause != null)
                OnPause();
        } else {
            Time.timeScale = 1;
            _isPaused = false;
            if (OnRestore != null)
                OnRestore();
        }
    }

    public bool IsPlaying() {
        return _isPlaying;
    }

    public bool IsBulletsMax() {
        if (Player == null) return true;
        else return Player.IsBulletsMax();
    }

    public void SetCoinsAfterBuy() {
        if (coinText == null)
            coinText = GameObject.Find("CoinsText").GetComponent<Text>();
        coins = MyPlayerPrefs_CS.GetInt("coins");
        coinText.text = "" + coins;
    }

    public void SetCoins(int coinsRec) {
        if (coinText == null)
            coinText = GameObject.Find("CoinsText").GetComponent<Text>();
        coins += coinsRec;
        MyPlayerPrefs_CS.SetInt("coins", coins);
        coinText.text = "" + coins;
        if (OnSetCoins != null)
            OnSetCoins();
    }

    public int GetCoins() {
        return MyPlayerPrefs_CS.GetInt("coins");
    }

    public void SetBestLevelScore (int scoreRec) {
        if (scoreText == null)
            scoreText = GameObject.Find("scoreText").GetComponent<Text>();
        matchScore = scoreRec;
        scoreText.text = "score " + matchScore;
        if (matchScore > bestMatchScore)
            bestMatchScore = matchScore;

        if (OnScoreUpdate != null)
            OnScoreUpdate(matchScore);
    }

    public int GetBestScore() {
        return bestMatchScore;
    }

    public void EndLevel(int matchCoinsRec, int matchScoreRec) {
        matchCoins = matchCoinsRec;
        matchScore = matchScoreRec;
        _isPlaying = false;
        if (!IsInvoking("OpenEndPanelLevelEnd"))
            Invoke("OpenEndPanelLevelEnd", 1f);
        GoogleAnalytics.Instance.LogScreen("EndLevel_" + actualLevel + "_Time_" + timeElapsed);

        if (OnLevelComplete != null)
            OnLevelComplete();
    }

    public void Restart() {
        bestMatchScore = MyPlayerPrefs_CS.GetInt("BestScore" + actualLevel);
        if (OnRestart != null)
            OnRestart();
    }

    public void Death(int matchCoinsRec) {
        _isPlaying = false;
		_isDeath = true;
        matchCoins = matchCoinsRec;
        SetDifficultyIncrease(false);

        bestMatchScore = MyPlayerPrefs_CS.GetInt("BestScore" + actualLevel);

        Time.timeScale = 0.4f;
        BGMusicVeltenor_CS.Instance.PlayBg();
        OpenEndPanel();
        GoogleAnalytics.Instance.LogScreen("GameoverTime_" + timeElapsed);
        if (OnDeath != null)
            OnDeath();
    }

    public void EndlessDeath() {
        _isPlaying = false;
        _isDeath = true;

        if (OnDeath != null)
            OnDeath();
    }

    public void SetVideoDoubleCoins(int value) {
        coins += value;
        MyPlayerPrefs_CS.SetInt("coins", coins);
        if (coinText == null)
            coinText=GameObject.Find("CoinsText").GetComponent<Text>();
        coinText.text = "" + coins;
    }

    private void OpenEndPanel() {
        PanelEndController_CS panelEndController = (PanelEndController_CS)FindObjectOfType(typeof(PanelEndController_CS));
        MyPlayerPrefs_CS.SetInt("coins", coins);
        panelEndController.Activate(false, matchCoins, matchScore );
    }

    private void OpenEndPanelLevelEnd() {
        SetDifficultyIncrease(true);
        PanelEndController_CS panelEndController = (PanelEndController_CS)FindObjectOfType(typeof(PanelEndController_CS));
        bool isBestScore = false;
        if (matchScore > MyPlayerPrefs_CS.GetInt("BestScore" + actualLevel)) {
            MyPlayerPrefs_CS.SetInt("BestScore" + actualLevel, matchScore);
            isBestScore = true;
        }

        int totalScore=0;
        for (int w = 1; w <= (6 * Data.worlds.Length); w++) {
            totalScore += MyPlayerPrefs_CS.GetInt("BestScore" + w);
        }
        Social_CS.Instance.ReportTotalScore(totalScore);


        MyPlayerPrefs_CS.SetInt("coins", coins);
        panelEndController.ActivateLevelEnd(isBestScore, matchCoins, matchScore, actualLevel);
        SFXManagerVeltenor_CS.Instance.VeltenorEndLevel();
    }

	public void GoToLevel (int levelToGo) {
        actualLevel = levelToGo;
        if (testLevel != 0)
            actualLevel = testLevel;
        SetLastLevel(actualLevel);
        bestMatchScore = MyPlayerPrefs_CS.GetInt("BestScore"+actualLevel);

        _currentScene = SceneName.Levels;
        BGMusicVeltenor_CS.Instance.PlayBg();

        SceneManager.LoadScene("Loading");
    }


    public void LoadMap() {

        _currentScene = SceneName.Map;
        SetPause(false);
        BGMusicVeltenor_CS.Instance.PlayMapMusic();
        SceneManager.LoadScene("Loading");
    }

    public void LoadEndless() {
        _currentScene = SceneName.Endless;
        BGMusicVeltenor_CS.Instance.PlayBg();
        SceneManager.LoadScene("Loading");
    }

    public void PlayEndless() {
        _isPlaying = true;
        _isDeath = false;
        Time.timeScale = 1;
        timeElapsed = 0f;

        DateTime now = serverDate.TodayUTC;
        GoogleAnalytics.Instance.LogScreen("EndlessStart");

        if (_mana == START_MANA + UnlockedExtraMana) {
            SetNextManaTimestamp(now.AddMinutes(MinutesToNextMana));
            SetNextManaCountDown(MinutesToNextMana * 60);
        }

        SetMana(_mana - 1);
   
        if (OnPlay != null)
            OnPlay();
    }

    public void SetLastLevel(int last) {
        MyPlayerPrefs_CS.SetInt("lastLevel", last);
    }

    public void SetMana(int value) {

        if (value > START_MANA + UnlockedExtraMana) {
            value = START_MANA + UnlockedExtraMana;
        }

        int increaseAmount = value - _mana;
        _mana = value;
        MyPlayerPrefs_CS.SetInt("Mana", _mana);

        if (_mana == START_MANA + UnlockedExtraMana) {
            SetNextManaTimestamp(DateTime.MinValue);
            StopCoroutine("UpdateNextManaCountdown");
        }
        if (OnManaUpdate != null)
            OnManaUpdate(increaseAmount);
    }

    public void SetNextManaTimestamp(DateTime timeStamp) {
        _nextManaTImestamp = timeStamp;
        MyPlayerPrefs_CS.SetString("NextMana", timeStamp.ToString());
    }

    void OnApplicationPause(bool pause) {

        if (pause) {
            _lastGameTimestamp = DateTime.UtcNow;
            serverDate.DeprecateDate();
        } else {


            if (!_isPlaying) {
                if (DateTime.UtcNow - _lastGameTimestamp > TimeSpan.FromMinutes(5)) {
                    serverDate.GetConnectionSilently();
                    LoadMap();
                } else {
                    serverDate.CheckConnection();
                }
            } else {
                serverDate.GetConnectionSilently();
            }



        }
    }

    private void OnDestroy() {
        SceneManager.sceneLoaded -= OnSceneLoad;
        serverDate.OnCheckConnection -= OnConnection;
    }
}
