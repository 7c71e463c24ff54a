// Stand-in for Steamworks.NET (the Steam platform): one local user, leaderboards, stats and achievements kept in memory; call results arrive on the next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Steamworks
{
    public enum ELeaderboardDataRequest { k_ELeaderboardDataRequestGlobal, k_ELeaderboardDataRequestGlobalAroundUser }
    public enum ELeaderboardSortMethod { k_ELeaderboardSortMethodNone, k_ELeaderboardSortMethodAscending, k_ELeaderboardSortMethodDescending }
    public enum ELeaderboardDisplayType { k_ELeaderboardDisplayTypeNone, k_ELeaderboardDisplayTypeNumeric }
    public enum ELeaderboardUploadScoreMethod { k_ELeaderboardUploadScoreMethodNone, k_ELeaderboardUploadScoreMethodKeepBest, k_ELeaderboardUploadScoreMethodForceUpdate }

    public struct CSteamID
    {
        public ulong m_SteamID;
        public CSteamID(ulong id) { m_SteamID = id; }
        public override bool Equals(object o) => o is CSteamID c && c.m_SteamID == m_SteamID;
        public override int GetHashCode() => m_SteamID.GetHashCode();
        public static bool operator ==(CSteamID a, CSteamID b) => a.m_SteamID == b.m_SteamID;
        public static bool operator !=(CSteamID a, CSteamID b) => !(a == b);
    }
    public struct SteamLeaderboard_t
    {
        public ulong m_SteamLeaderboard;
        public SteamLeaderboard_t(ulong v) { m_SteamLeaderboard = v; }
        public override bool Equals(object o) => o is SteamLeaderboard_t l && l.m_SteamLeaderboard == m_SteamLeaderboard;
        public override int GetHashCode() => m_SteamLeaderboard.GetHashCode();
    }
    public struct SteamLeaderboardEntries_t { public ulong m_SteamLeaderboardEntries; public SteamLeaderboardEntries_t(ulong v) { m_SteamLeaderboardEntries = v; } }
    public struct SteamAPICall_t { public ulong m_SteamAPICall; public SteamAPICall_t(ulong v) { m_SteamAPICall = v; } }

    public struct LeaderboardFindResult_t { public SteamLeaderboard_t m_hSteamLeaderboard; public byte m_bLeaderboardFound; }
    public struct LeaderboardScoreUploaded_t { public byte m_bSuccess; public SteamLeaderboard_t m_hSteamLeaderboard; public int m_nScore; }
    public struct LeaderboardScoresDownloaded_t { public SteamLeaderboard_t m_hSteamLeaderboard; public SteamLeaderboardEntries_t m_hSteamLeaderboardEntries; public int m_cEntryCount; }
    public struct LeaderboardEntry_t { public CSteamID m_steamIDUser; public int m_nGlobalRank, m_nScore; }

    public abstract class CallResult
    {
        internal SteamAPICall_t _handle;
        internal abstract void Deliver(object result);
    }

    public sealed class CallResult<T> : CallResult
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);
        APIDispatchDelegate _func;
        public CallResult(APIDispatchDelegate func = null) { _func = func; }
        public static CallResult<T> Create(APIDispatchDelegate func = null) => new CallResult<T>(func);
        public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
        {
            if (func != null) _func = func;
            _handle = hAPICall;
            SteamStandIn.Wait(this);
        }
        /// <summary>
        /// bIOFailure is always false in this stub. Steamworks.NET calls the handler from
        /// SteamAPI.RunCallbacks and passes true when the call failed on I/O.
        /// </summary>
        internal override void Deliver(object result) { _handle = default; _func?.Invoke((T)result, false); }
        public void Dispose() { _handle = default; }
    }

    // The in-memory Steam: leaderboards, results waiting for the next frame, stats and achievements.
    static class SteamStandIn
    {
        internal class Board { public string Name; public ELeaderboardSortMethod Sort = ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending; public Dictionary<CSteamID, int> Scores = new Dictionary<CSteamID, int>(); }
        internal static readonly CSteamID User = new CSteamID(76561197960265729UL);
        internal static readonly List<Board> Boards = new List<Board>();
        internal static readonly List<LeaderboardEntry_t[]> Downloads = new List<LeaderboardEntry_t[]>();
        internal static readonly HashSet<string> Achievements = new HashSet<string>();
        internal static readonly Dictionary<string, int> Stats = new Dictionary<string, int>();
        static readonly Dictionary<ulong, (int frame, object result)> _results = new Dictionary<ulong, (int, object)>();
        static readonly List<CallResult> _waiting = new List<CallResult>();
        static ulong _nextCall;

        static SteamStandIn()
        {
            Engine.LateTick += (d, u) => Dispatch();
            Engine.OnReset += () => { Boards.Clear(); Downloads.Clear(); Achievements.Clear(); Stats.Clear(); _results.Clear(); _waiting.Clear(); };
        }

        internal static SteamAPICall_t Call(object result)
        {
            var h = new SteamAPICall_t(++_nextCall);
            _results[h.m_SteamAPICall] = (Time.frameCount, result);
            return h;
        }
        internal static void Wait(CallResult c) { if (!_waiting.Contains(c)) _waiting.Add(c); }

        static void Dispatch()
        {
            foreach (var c in _waiting.ToArray())
            {
                if (!_waiting.Contains(c)) continue;
                ulong h = c._handle.m_SteamAPICall;
                if (h == 0) { _waiting.Remove(c); continue; }
                if (!_results.TryGetValue(h, out var r) || r.frame >= Time.frameCount) continue;
                _waiting.Remove(c); _results.Remove(h);
                try { c.Deliver(r.result); } catch (Exception ex) { Console.Error.WriteLine("Steamworks callback: " + ex); }
            }
        }

        internal static Board Get(SteamLeaderboard_t l) => l.m_SteamLeaderboard >= 1 && l.m_SteamLeaderboard <= (ulong)Boards.Count ? Boards[(int)l.m_SteamLeaderboard - 1] : null;
        internal static SteamLeaderboard_t Find(string name, ELeaderboardSortMethod sort)
        {
            int i = Boards.FindIndex(b => b.Name == name);
            if (i < 0) { Boards.Add(new Board { Name = name, Sort = sort }); i = Boards.Count - 1; }
            return new SteamLeaderboard_t((ulong)i + 1);
        }
        internal static LeaderboardEntry_t[] Ranked(Board b)
        {
            var e = b.Sort == ELeaderboardSortMethod.k_ELeaderboardSortMethodAscending ? b.Scores.OrderBy(p => p.Value) : b.Scores.OrderByDescending(p => p.Value);
            return e.Select((p, i) => new LeaderboardEntry_t { m_steamIDUser = p.Key, m_nScore = p.Value, m_nGlobalRank = i + 1 }).ToArray();
        }
    }

    public static class SteamUserStats
    {
        /// <summary>
        /// An unknown name is created here with descending sort and reported as found. Steam's
        /// FindLeaderboard creates nothing and sets m_bLeaderboardFound to 0 for a name it does not
        /// know.
        /// </summary>
        public static SteamAPICall_t FindLeaderboard(string pchLeaderboardName)
            => SteamStandIn.Call(new LeaderboardFindResult_t { m_hSteamLeaderboard = SteamStandIn.Find(pchLeaderboardName, ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending), m_bLeaderboardFound = 1 });
        public static SteamAPICall_t FindOrCreateLeaderboard(string pchLeaderboardName, ELeaderboardSortMethod eLeaderboardSortMethod, ELeaderboardDisplayType eLeaderboardDisplayType)
            => SteamStandIn.Call(new LeaderboardFindResult_t { m_hSteamLeaderboard = SteamStandIn.Find(pchLeaderboardName, eLeaderboardSortMethod), m_bLeaderboardFound = 1 });

        /// <summary>
        /// This stub ignores pScoreDetails and cScoreDetailsCount, unlike Steam, which stores the
        /// details with the score.
        /// </summary>
        public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
        {
            var b = SteamStandIn.Get(hSteamLeaderboard);
            if (b != null)
            {
                bool had = b.Scores.TryGetValue(SteamStandIn.User, out int old);
                bool better = b.Sort == ELeaderboardSortMethod.k_ELeaderboardSortMethodAscending ? nScore < old : nScore > old;
                if (!had || better || eLeaderboardUploadScoreMethod != ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest) b.Scores[SteamStandIn.User] = nScore;
            }
            return SteamStandIn.Call(new LeaderboardScoreUploaded_t { m_bSuccess = (byte)(b != null ? 1 : 0), m_hSteamLeaderboard = hSteamLeaderboard, m_nScore = nScore });
        }

        public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd)
        {
            var b = SteamStandIn.Get(hSteamLeaderboard);
            var all = b == null ? new LeaderboardEntry_t[0] : SteamStandIn.Ranked(b);
            if (eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser)
            {
                // Around the user: the range is relative to the user's own rank; no entry, no rows.
                int me = Array.FindIndex(all, e => e.m_steamIDUser == SteamStandIn.User) + 1;
                nRangeStart = me == 0 ? 1 : me + nRangeStart;
                nRangeEnd = me == 0 ? 0 : me + nRangeEnd;
            }
            var list = all.Where(e => e.m_nGlobalRank >= nRangeStart && e.m_nGlobalRank <= nRangeEnd).ToArray();
            SteamStandIn.Downloads.Add(list);
            return SteamStandIn.Call(new LeaderboardScoresDownloaded_t
            {
                m_hSteamLeaderboard = hSteamLeaderboard,
                m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t((ulong)SteamStandIn.Downloads.Count),
                m_cEntryCount = list.Length
            });
        }

        /// <summary>
        /// This stub leaves pDetails untouched, while Steam copies the entry's stored details into
        /// it.
        /// </summary>
        public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, out LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax)
        {
            pLeaderboardEntry = default;
            int n = (int)hSteamLeaderboardEntries.m_SteamLeaderboardEntries - 1;
            if (n < 0 || n >= SteamStandIn.Downloads.Count || index < 0 || index >= SteamStandIn.Downloads[n].Length) return false;
            pLeaderboardEntry = SteamStandIn.Downloads[n][index];
            return true;
        }

        /// <summary>
        /// This stub returns true without storing anything or raising a callback. Steam uploads the
        /// stats and reports the outcome through a UserStatsStored_t callback.
        /// </summary>
        public static bool StoreStats() => true;
        /// <summary>
        /// Any name is accepted here. Steam returns false for a name the app does not define, or
        /// before the current stats have arrived.
        /// </summary>
        public static bool SetAchievement(string pchName) { SteamStandIn.Achievements.Add(pchName); return true; }
        public static bool SetStat(string pchName, int nData) { SteamStandIn.Stats[pchName] = nData; return true; }
    }

    public static class SteamFriends
    {
        public static string GetFriendPersonaName(CSteamID steamIDFriend) => steamIDFriend == SteamStandIn.User ? "Player" : "";
        public static int GetMediumFriendAvatar(CSteamID steamIDFriend) => 1;
        public static int GetLargeFriendAvatar(CSteamID steamIDFriend) => 1;
        /// <summary>
        /// This stub always returns false, which tells the caller the data is already at hand.
        /// Steam returns true when it must fetch the data, and later posts PersonaStateChange_t.
        /// </summary>
        public static bool RequestUserInformation(CSteamID steamIDUser, bool bRequireNameOnly) => false;
    }

    public static class SteamUtils
    {
        const int Side = 4;
        public static bool GetImageSize(int iImage, out uint pnWidth, out uint pnHeight)
        {
            bool ok = iImage == 1;
            pnWidth = pnHeight = ok ? (uint)Side : 0;
            return ok;
        }
        public static bool GetImageRGBA(int iImage, byte[] pubDest, int nDestBufferSize)
        {
            if (iImage != 1 || pubDest == null || nDestBufferSize < Side * Side * 4) return false;
            Array.Clear(pubDest, 0, Side * Side * 4);
            return true;
        }
    }
}

public class SteamManager : MonoBehaviour
{
    /// <summary>
    /// Always true here. In the Steamworks.NET sample script, it is false when SteamAPI.Init fails.
    /// </summary>
    public static bool Initialized => true;
}
