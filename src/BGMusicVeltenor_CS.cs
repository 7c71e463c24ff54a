/*
 * Plays one looping music track at a time, choosing between map music, a random regular track and
 * a random boss track, while saving the music on/off choice and the volume through
 * MyPlayerPrefs_CS. A single instance is kept across scene loads, and any later copy destroys
 * itself in Awake. Switching tracks clears all three "playing" flags, sets the new one, fades the
 * AudioSource out over 0.5 s with DOTween, then after 0.5 s a delayed method swaps the clip and
 * fades back in, but only while the "MUSIC" preference is 0. PlayMusic and StopMusic change that
 * preference and report the new state through OnPlaying.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;

public class BGMusicVeltenor_CS : MonoBehaviour {
    public System.Action<bool> OnPlaying;
    AudioSource source;
    public AudioClip[] musicClip;
    public AudioClip[] musicBoss;
    public AudioClip _mapMusic;
    [HideInInspector]
    private bool isBgPlaying;

    private bool _isBossPlaying;
    private bool _isMapPlaying;

    public static BGMusicVeltenor_CS instance;

    /// <summary>
    /// A "MUSIC" value of 0 means music is on; StopMusic stores 1.
    /// </summary>
    public bool IsPlaying {
        get {
            return MyPlayerPrefs_CS.GetInt("MUSIC") == 0;
        }
    }

    public static BGMusicVeltenor_CS Instance {
        get {
            return instance;
        }
    }

    /// <summary>
    /// Falls back to full volume (1) when nothing is saved. The setter kills running fades first,
    /// so a fade in progress cannot overwrite the new volume.
    /// </summary>
    public float Volume {
        get {
            if (MyPlayerPrefs_CS.HasKey("MusicVolume")) {
                return MyPlayerPrefs_CS.GetFloat("MusicVolume");
            }
            return 1f;
        }
        set {
            MyPlayerPrefs_CS.SetFloat("MusicVolume", value);

            source.DOKill();
            source.volume = value;
        }
    }

    /// <summary>
    /// The first instance becomes the singleton; a duplicate destroys its own GameObject and
    /// returns before touching the AudioSource.
    /// </summary>
    void Awake() {
        if (instance == null) {
            instance = this;
            DontDestroyOnLoad(this);
        } else {
            Destroy(gameObject);
            return;
        }

        source = GetComponent<AudioSource>();
        source.volume = Volume;
        source.clip = _mapMusic;
        // Map music is flagged as playing from the start, so an early PlayMapMusic call does
        // nothing instead of restarting the same clip.
        _isMapPlaying = true;
    }

    void Start() {
        if (MyPlayerPrefs_CS.GetInt("MUSIC") == 0) {
            source.Play();
        }
    }

    /// <summary>
    /// Does nothing if regular music is already flagged, so repeated calls don't restart the fade.
    /// </summary>
    public void PlayBg() {
        if (!isBgPlaying) {            
            ResetVariables();

            isBgPlaying = true;
            source.DOKill();
            source.DOFade(0f, 0.5f);
            Invoke("PlayBGFadeIn", 0.5f);
        }
    }

    private void PlayBGFadeIn() {
        if (MyPlayerPrefs_CS.GetInt("MUSIC") == 0) {
            int rand = Random.Range(0, musicClip.Length);
            source.clip = musicClip[rand];
            source.Play();
            source.DOKill();
            // Regular tracks fade in to 85% of the saved volume, e.g. 0.68 when Volume is 0.8.
            source.DOFade(Volume * .85f, 1f);
        }
    }

    public void PlayBoss() {
        if (!_isBossPlaying) {
            ResetVariables();

            _isBossPlaying = true;
            source.DOFade(0f, 0.5f);
            Invoke("PlayBossFadeIn", 0.5f);
        }
    }

    private void PlayBossFadeIn() {
        if (MyPlayerPrefs_CS.GetInt("MUSIC") == 0) {
            int rand = Random.Range(0, musicBoss.Length);
            source.clip = musicBoss[rand];
            // A zero-length fade with a 3 s delay acts as a timer: after 3.5 s in total from
            // PlayBoss, the volume jumps back and the boss clip starts from its beginning.
            source.DOFade(Volume, 0f).SetDelay(3f).OnComplete(() => {
                source.time = 0f;
                source.Play();
            });
        }
    }

    /// <summary>
    /// Saves music as on, resumes the current clip and fades it to the saved volume over 1 s.
    /// </summary>
    public void PlayMusic() {
        MyPlayerPrefs_CS.SetInt("MUSIC", 0);
        source.Play();
        source.DOFade(Volume, 1f);
        if (OnPlaying != null) {
            OnPlaying(true);
        }
    }

    /// <summary>
    /// Pause keeps the clip position, so a later PlayMusic resumes where it stopped.
    /// </summary>
    public void StopMusic() {
        MyPlayerPrefs_CS.SetInt("MUSIC", 1);
        source.Pause();
        if (OnPlaying != null) {
            OnPlaying(false);
        }
    }

    public void PlayMapMusic() {
        if (!_isMapPlaying) {
            ResetVariables();

            _isMapPlaying = true;
            source.DOFade(0f, 0.5f);
            Invoke("PlayMapFadeIn", 0.5f);
        }
    }

    private void PlayMapFadeIn() {
        if (MyPlayerPrefs_CS.GetInt("MUSIC") == 0) {
            source.clip = _mapMusic;
            source.Play();
            source.DOKill();
            source.DOFade(Volume, 1f);
        }
    }

    /// <summary>
    /// Clearing all three flags before setting one keeps exactly one track type marked as playing.
    /// </summary>
    private void ResetVariables() {
        _isMapPlaying = false;
        _isBossPlaying = false;
        isBgPlaying = false;
    }

    /// <summary>
    /// PlayAll and PauseAll set the global listener volume, so they mute or unmute every sound, not
    /// just this music.
    /// </summary>
    public void PlayAll() {
        AudioListener.volume = 1f;
    }

    public void PauseAll() {
        AudioListener.volume = 0f;
    }
}
