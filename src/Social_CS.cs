/*
 * Keeps one persistent instance: the first to wake stays, and later copies destroy their
 * GameObject. In Start it asks Steam to find or create two leaderboards that sort descending and
 * show numbers. Each find completes asynchronously through its own CallResult, which stores the
 * handle in the nullable property and then raises the matching action. Every Steam call first
 * checks SteamManager.Initialized, so without Steam all reporting does nothing.
 */
using System;
using Steamworks;
using UnityEngine;

/// <summary>
/// Reports progress to Steam: stats, achievements and the total and endless score leaderboards.
/// </summary>
public class Social_CS : MonoBehaviour
{
    const string ENDLESS_LEADERBOARD = "EndlessScore";
    const string TOTAL_LEADERBOARD = "TotalScore";

    static Social_CS _instance;

    /// <summary>
    /// Null until its find call succeeds, and stays null if the find fails or Steam isn't
    /// initialized.
    /// </summary>
    public SteamLeaderboard_t? EndlessScoreLeaderboard { get; private set; }
    public SteamLeaderboard_t? TotalScoreLeaderboard { get; private set; }
    /// <summary>
    /// Raised once, from the find callback, so a listener added after that must read
    /// EndlessScoreLeaderboard instead.
    /// </summary>
    public Action<SteamLeaderboard_t> OnEndlessScoreFound;
    public Action<SteamLeaderboard_t> OnTotalScoreFound;

    CallResult<LeaderboardFindResult_t> _endlessFindResult;
    CallResult<LeaderboardFindResult_t> _totalFindResult;

    public static Social_CS Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    void Start()
    {
        if (!SteamManager.Initialized)
            return;
        // Separate CallResults let both finds be pending at once, each reaching its own handler.
        _endlessFindResult = CallResult<LeaderboardFindResult_t>.Create(OnEndlessLeaderboardFound);
        _totalFindResult = CallResult<LeaderboardFindResult_t>.Create(OnTotalLeaderboardFound);
        // Descending sort ranks higher scores first, and Steam creates the board with these
        // settings if it doesn't exist.
        _endlessFindResult.Set(SteamUserStats.FindOrCreateLeaderboard(ENDLESS_LEADERBOARD, ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending, ELeaderboardDisplayType.k_ELeaderboardDisplayTypeNumeric));
        _totalFindResult.Set(SteamUserStats.FindOrCreateLeaderboard(TOTAL_LEADERBOARD, ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending, ELeaderboardDisplayType.k_ELeaderboardDisplayTypeNumeric));
    }

    void OnEndlessLeaderboardFound(LeaderboardFindResult_t result, bool ioFailure)
    {
        // On an I/O failure or a board that wasn't found, the handle stays null and no listener is
        // told.
        if (ioFailure || result.m_bLeaderboardFound == 0)
            return;
        // The handle is stored before the action runs, so a listener can already use the property.
        EndlessScoreLeaderboard = result.m_hSteamLeaderboard;
        if (OnEndlessScoreFound != null)
            OnEndlessScoreFound(result.m_hSteamLeaderboard);
    }

    void OnTotalLeaderboardFound(LeaderboardFindResult_t result, bool ioFailure)
    {
        if (ioFailure || result.m_bLeaderboardFound == 0)
            return;
        TotalScoreLeaderboard = result.m_hSteamLeaderboard;
        if (OnTotalScoreFound != null)
            OnTotalScoreFound(result.m_hSteamLeaderboard);
    }

    public void ReportEndlessScore(int score)
    {
        UploadScore(EndlessScoreLeaderboard, score);
    }

    public void ReportTotalScore(int score)
    {
        UploadScore(TotalScoreLeaderboard, score);
    }

    // Steam keeps the best score; a score reported before the board is found is not sent.
    void UploadScore(SteamLeaderboard_t? leaderboard, int score)
    {
        if (!SteamManager.Initialized || leaderboard == null)
            return;
        // No score details are attached: a null array with a count of 0.
        SteamUserStats.UploadLeaderboardScore(leaderboard.Value, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, score, null, 0);
    }

    public void LevelReached(int level)
    {
        SetStat("LevelReached", level);
    }

    public void BossRushRankReached(int rank)
    {
        SetStat("BossRushRank", rank);
    }

    public void BulletUpgrade(int level)
    {
        SetStat("BulletLevel", level);
    }

    public void HeroUpgrade(int id, int level)
    {
        // The stat name carries the id, e.g. id 3 with level 5 sets HeroLevel_3 to 5.
        SetStat("HeroLevel_" + id, level);
    }

    public void HeroUnlocked(int id)
    {
        SetAchievement("HERO_UNLOCKED_" + id);
    }

    public void CompanionUnlocked(int id)
    {
        SetAchievement("COMPANION_UNLOCKED_" + id);
    }

    public void OpenBigPrice()
    {
        SetAchievement("BIG_PRIZE_OPENED");
    }

    void SetStat(string name, int value)
    {
        if (!SteamManager.Initialized)
            return;
        SteamUserStats.SetStat(name, value);
        // Stats are stored after every single change, so each call sends its value to Steam right
        // away.
        SteamUserStats.StoreStats();
    }

    void SetAchievement(string name)
    {
        if (!SteamManager.Initialized)
            return;
        SteamUserStats.SetAchievement(name);
        SteamUserStats.StoreStats();
    }
}
