using UnityEngine;

/// <summary>
/// Paces interstitials: skips the session's first chance and counts seconds since the last one.
/// </summary>
public class InterstitialBannerLauncher_CS : MonoBehaviour
{
    static InterstitialBannerLauncher_CS _instance;

    bool _first = true;
    float _counter;

    public static InterstitialBannerLauncher_CS Instance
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

    void Update()
    {
        _counter += Time.unscaledDeltaTime;
    }

    // True only the first time it is asked.
    public bool getFirst()
    {
        bool first = _first;
        _first = false;
        return first;
    }

    // Whole seconds since the last reset.
    public int getCounter()
    {
        return (int)_counter;
    }

    public void resetCounter()
    {
        _counter = 0;
    }
}
