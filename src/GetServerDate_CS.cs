/*
 * Fetches the current time as whole Unix seconds from a web server and keeps its offset from the
 * device clock, so TodayUTC, WeekOfYear and GetWeekDay follow server time. CheckConnection runs
 * one blocking check at a time: it pauses the game, shows a connecting screen and waits up to five
 * seconds. Callers that arrive during a check are queued and answered when it ends. A failed check
 * starts a silent retry with no limit on attempts, and DeprecateDate drops all of this state. Init
 * must run first, since it loads the debug offsets and the calendar.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Globalization;
using UnityEngine.Advertisements;
using UnityEngine;

public class GetServerDate_CS : MonoBehaviour {
    private const int CHECK_FOR_SECONDS = 5;

    [SerializeField] private string _serverAddress = "http://cloud.timeserver.example";

    public Action<bool> OnCheckConnection;

    public delegate void OnConnected();

    public delegate void OnNotConnected();

    public bool Connected { get { return _connected; } }

    public DateTime TodayUTC
    {
        // The offset is device time minus server time at the last fetch; e.g. device 10:00 and
        // server 09:58 give 2 minutes, so an hour later this returns 10:58. Before any fetch the
        // offset is zero and device UTC is returned.
        get { return DateTime.UtcNow - _timeDifference; }
    }

    public int WeekOfYear
    {
        // Weeks start on Monday, and week 1 is the one that contains January 1.
        get { return _calendar.GetWeekOfYear(TodayUTC, CalendarWeekRule.FirstDay, DayOfWeek.Monday); }
    }


    private bool _connected = false;
    private DateTime _serverDate;
    private TimeSpan _timeDifference;

    /// <summary>
    /// Debug shifts added to the server time, loaded from player prefs by Init.
    /// </summary>
    [System.NonSerialized]
    public int debugDays,
            debugHours,
            debugMinutes;

    private float _lastTimeScale = 1f;

    private bool _isCheckingConnection = false;

    /// <summary>
    /// Callbacks from callers that asked while a check was running; entries may be null and are
    /// skipped.
    /// </summary>
    private Queue<OnConnected> _onConnectedDelegates = new Queue<OnConnected>();
    private Queue<OnNotConnected> _onNotConnectedDelegates = new Queue<OnNotConnected>();

    private Calendar _calendar;
    public void Init()
    {
        debugDays = MyPlayerPrefs_CS.GetInt("DebugDay");
        debugHours = MyPlayerPrefs_CS.GetInt("DebugHours");
        debugMinutes = MyPlayerPrefs_CS.GetInt("DebugMinutes");

        _calendar = new CultureInfo("en-US").Calendar;
    }

    public void CheckConnection()
    {
        CheckConnection(null, null);
    }

    public void CheckConnection(OnConnected connectedFunc, OnNotConnected notConnectedFunc)
    {
        object[] funcs = { connectedFunc, notConnectedFunc };

        // Already connected: only the success callback runs, at once, and nothing is fetched.
        if (_connected)
        {
            if (connectedFunc != null)
                connectedFunc();
            return;
        }

        if (!_isCheckingConnection)
        {
            // A blocking check replaces any silent retry. StartCoroutine by name passes a single
            // argument, so both callbacks are packed into one array.
            StopCoroutine("TryGetConnectionSilently");
            StartCoroutine("CheckConnectionRoutine", funcs);
        }
        else
        {
            _onConnectedDelegates.Enqueue(connectedFunc);
            _onNotConnectedDelegates.Enqueue(notConnectedFunc);
        }
    }

    void OnFinishCheckConnetion()
    {
        // The queues are emptied first, so callbacks that a callback queues wait for the next check.
        OnConnected[] connectedDelegates = _onConnectedDelegates.ToArray();
        OnNotConnected[] notConnectedDelegates = _onNotConnectedDelegates.ToArray();
        _onConnectedDelegates.Clear();
        _onNotConnectedDelegates.Clear();
        if (_connected)
        {
            foreach (var del in connectedDelegates)
                if (del != null)
                    del();
        }
        else
        {
            foreach (var del in notConnectedDelegates)
                if (del != null)
                    del();
        }
    }

    private IEnumerator CheckConnectionRoutine(object[] funcs)
    {
        OnConnected connectedFunc = (OnConnected)funcs[0];
        OnNotConnected notConnectedFunc = (OnNotConnected)funcs[1];

        _isCheckingConnection = true;
        GUI_Manager_CS.Instance.ShowConnectingScreen(false);
        // Game time is frozen during the check and the earlier scale is restored afterwards, which
        // is why the timeout counts unscaled time.
        _lastTimeScale = Time.timeScale;
        Time.timeScale = 0f;

        float waitTime = 0f;

        string tx = string.Empty;
        WWW www = new WWW(_serverAddress + "/product/generic/timestamp.php");
        while (tx == string.Empty && waitTime < CHECK_FOR_SECONDS)
        {
            // Frames longer than 0.2 s are not counted, so a one-second hitch adds nothing to the
            // five-second budget.
            if (Time.unscaledDeltaTime < 0.2f)
                waitTime += Time.unscaledDeltaTime;
            // A finished request with empty text keeps the loop going until the timeout.
            if (www.isDone)
            {
                tx = www.text;
            }
            yield return null;
        }
        www.Dispose();

        // Only a reply that parses as an int counts as connected; a timeout or any other text is a
        // failure.
        if (int.TryParse(tx, out _)) // CONNECTED
        {
            _connected = true;
            DateRetrieved(tx);
            GUI_Manager_CS.Instance.HideConnectinScreen();
            // The caller's own callback runs before the queued ones and before the time scale is
            // restored.
            if (connectedFunc != null)
                connectedFunc();
        }
        else // NOT CONNECTED
        {
            _connected = false;
            GUI_Manager_CS.Instance.ShowConnectingScreen(true);
            if (notConnectedFunc != null)
                notConnectedFunc();
        }

        Time.timeScale = _lastTimeScale;
        // The flag is cleared before the queues drain, so a queued callback that asks again starts
        // a new check instead of queuing behind a finished one.
        _isCheckingConnection = false;
        OnFinishCheckConnetion();
        // Listeners hear the result of every blocking check, success or failure; the silent retry
        // reports again once it succeeds.
        if (OnCheckConnection != null)
            OnCheckConnection(_connected);
        if (!_connected)
            GetConnectionSilently();
    }


    /// <summary>
    /// Starts only while no blocking check runs, and restarts any retry already running, so at most
    /// one retry runs.
    /// </summary>
    public void GetConnectionSilently()
    {
        if (!_isCheckingConnection)
        {
            StopCoroutine("TryGetConnectionSilently");
            StartCoroutine("TryGetConnectionSilently");
        }
    }

    /// <summary>
    /// Retries every 5 real seconds, so it keeps going while timeScale is 0, until a reply of whole
    /// seconds arrives. There is no limit on attempts.
    /// </summary>
    private IEnumerator TryGetConnectionSilently()
    {
        string text = string.Empty;
        while (!int.TryParse(text, out _))
        {
            WWW www = new WWW(_serverAddress + "/product/generic/timestamp.php");
            yield return www;
            // After a failed reply the loop waits before retrying; on success it exits without
            // waiting.
            if (!int.TryParse(www.text, out _))
                yield return new WaitForSecondsRealtime(5f);
            text = www.text;
            www.Dispose();
        }
        _connected = true;
        DateRetrieved(text);
        if (OnCheckConnection != null)
            OnCheckConnection(_connected);
    }

    void DateRetrieved(string serverTimestamp)
    {
        DateTime UnixStartTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        // The reply is whole Unix seconds that fit in an int; the callers pass no other reply.
        _serverDate = UnixStartTime.AddSeconds(int.Parse(serverTimestamp));

        // Example: timestamp 86400 gives 1970-01-02 00:00; with debugDays 1 the stored date
        // becomes 1970-01-03 00:00.
        _serverDate = _serverDate.AddDays(debugDays).AddHours(debugHours).AddMinutes(debugMinutes);

        _timeDifference = DateTime.UtcNow - _serverDate;

        _connected = true;
    }


    public int GetWeekDay()
    {
        // Maps Monday to 0 through Sunday to 6; e.g. Sunday becomes 7 and then 6, and Wednesday
        // (3) becomes 2.
        int n = (TodayUTC.DayOfWeek == DayOfWeek.Sunday) ? 7 : (int)TodayUTC.DayOfWeek;
        return n - 1;
    }

    public void DeprecateDate()
    {
        // Stops both the blocking check and any silent retry; the time scale is restored only if a
        // check had frozen it. Callbacks already queued are kept and run when a later check ends.
        StopAllCoroutines();
        if (_isCheckingConnection)
            Time.timeScale = _lastTimeScale;
        _connected = false;
        _isCheckingConnection = false;
        _timeDifference = new TimeSpan();
    }
}
