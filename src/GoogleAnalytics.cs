/*
 * Sends Google Analytics Measurement Protocol appview hits by building a /collect URL and issuing
 * a GET request. One instance persists across scenes. Start keeps the screen awake, records the
 * app version, screen size and device id, and logs a start screen. LogScreen always uses the Steam
 * Windows tracking id, whichever platform runs.
 */
using UnityEngine;

public class GoogleAnalytics : MonoBehaviour
{
	public static GoogleAnalytics instance;
    public string bundleID;
    public string appName;

    private string appVersion;
    private string screenRes;
    private string clientID;

    [SerializeField] private string _collectAddress = "http://www.google-analytics.com";

    private string androidCode = "YOUR_ANDROID_TRACKING_ID";
    private string iosCode = "YOUR_IOS_TRACKING_ID";
    private string steamWindowsCode = "YOUR_STEAM_WINDOWS_TRACKING_ID";
    private string steamMacCode = "YOUR_STEAM_MAC_TRACKING_ID";
    private string gamejoltCode = "YOUR_GAMEJOLT_TRACKING_ID";
    private string itchioCode = "YOUR_ITCHIO_TRACKING_ID";

	public static GoogleAnalytics Instance {
		get {
			// Lazily finds an existing component in the scene when this is read before Awake has
			// registered one.
			if (instance == null) {
				instance = FindObjectOfType (typeof(GoogleAnalytics)) as GoogleAnalytics;
                DontDestroyOnLoad (instance.gameObject);
			}
			return instance;
		}
	}
    
    void Awake() {
        if (instance == null) {
            instance = this;
            DontDestroyOnLoad(this);
        }
        else if (this != instance)
            Destroy(this.gameObject);
    }

    // Use this for initialization
    void Start() {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        appVersion = Application.version;
        screenRes = Screen.width + "x" + Screen.height;
        // The device unique identifier serves as the client id, so hits from one device are
        // grouped together.
        clientID = SystemInfo.deviceUniqueIdentifier;

        LogScreen("Game Started STEAM WINDOWS");
    }

    public void LogScreen (string title) {
        string url = "";

        string googleCode = "";
        googleCode = steamWindowsCode;

        // Each value taken from fields or the argument is URL-escaped, and the title goes in the
        // screen name parameter cd. Relies on fields filled in Start.
        url = _collectAddress + "/collect?v=1&ul=en-us&t=appview&sr=" + WWW.EscapeURL(screenRes) + "&an=" + WWW.EscapeURL(appName) + "&a=448166238&tid=" + WWW.EscapeURL(googleCode) + "&aid=" + WWW.EscapeURL(bundleID) + "&cid=" + WWW.EscapeURL(clientID) + "&_u=.sB&av=" + WWW.EscapeURL(appVersion) + "&_v=ma1b3&cd=" + WWW.EscapeURL(title) + "&qt=2500&z=185";

        // The request is started and not awaited, and its response is never read.
        WWW www = new WWW(url);
    }
}
