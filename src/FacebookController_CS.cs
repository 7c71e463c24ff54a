using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// Facebook log-in and the mana and key requests exchanged with friends.
/// </summary>
public class FacebookController_CS : MonoBehaviour
{
    const string LOGGED_IN_PAST = "FBLoggedInPast";

    static FacebookController_CS _instance;

    // Gifts friends sent, and friends' asks for a gift; none are fetched (no log-in on PC).
    public Dictionary<string, FB_Request> receivedGiftsByRequestID = new Dictionary<string, FB_Request>();
    public List<FB_Request> askedGiftList = new List<FB_Request>();
    public Action<string> OnGiftSent;

    public static FacebookController_CS Instance
    {
        get { return _instance; }
    }

    public bool LoggedInPast
    {
        get { return MyPlayerPrefs_CS.HasKey(LOGGED_IN_PAST); }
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
            return;
        }
        if (!FB.IsInitialized)
            FB.Init();
    }

    public void LogIn()
    {
        LogIn(null);
    }

    // Logs in to ask friends for mana right after.
    public void LoginRequest()
    {
        LogIn(RequestMana);
    }

    void LogIn(Action onLoggedIn)
    {
        FB.LogInWithReadPermissions(new List<string> { "public_profile", "user_friends" }, result =>
        {
            if (result.Cancelled || !string.IsNullOrEmpty(result.Error) || !FB.IsLoggedIn)
                return;
            MyPlayerPrefs_CS.SetInt(LOGGED_IN_PAST, 1);
            if (onLoggedIn != null)
                onLoggedIn();
        });
    }

    public void Logout()
    {
        FB.LogOut();
    }

    public void RequestMana()
    {
        FB.AppRequest("Send me some mana!", null, null, null, null, FB_RequestType.AskMana.ToString(), "Ask for mana");
    }
}

public class FB_Request
{
    public FB_RequestType type;
}

public enum FB_RequestType
{
    SendKey,
    SendMana,
    AskKey,
    AskMana
}
