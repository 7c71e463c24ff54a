/*
 * Plays the game's one-shot sound effects through a single AudioSource on a persistent singleton,
 * gating nearly every sound on the "SFX" preference, where 0 means enabled. Callers reach it
 * through Instance and call one method per event; most check the flag and call PlayOneShot, some
 * with a fixed volume scale or a random clip. Coin, enemy-hit and the button sounds are throttled
 * by counters that a play attempt sets to 0.2 s and Update counts down to 0. On every scene load
 * the source volume is faded from 0 back up to the stored effects volume.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.SceneManagement;
using DG.Tweening;



public class SFXManagerVeltenor_CS : MonoBehaviour {

    /// <summary>
    /// Raised by PlayMusic with true and StopMusic with false after the preference is written, so
    /// listeners see the new state already saved.
    /// </summary>
    public Action<bool> OnPlaying;

    public bool IsPlaying
    {
        get {
            // The flag is 0 when effects are on, so IsPlaying mirrors the check done before each
            // PlayOneShot.
            return MyPlayerPrefs_CS.GetInt("SFX") == 0;
        }
    }

    private AudioSource source;

    private float timeElapsed = 0;
    private bool stopGDIn = false;
    private float vol = 0;

    /// <summary>
    /// Seconds left before another enemy-hit sound may play. Update lowers it toward 0, and
    /// EnemyHit resets it to the step max.
    /// </summary>
    private float enemyHitSoundTimeCounter = 0;
    private float enemyHitSoundTimeStepMax = 0.2f;

    /// <summary>
    /// Throttle for Coin. It works the same way as the enemy-hit counter, so many coins collected
    /// within 0.2 s produce one sound.
    /// </summary>
    private float coinsSoundTimeCounter = 0;
    private float coinsSoundTimeStepMax = 0.2f;

    /// <summary>
    /// Shared by ButtonClick, ButtonBack, ButtonSelectionImmediate and FakeButtonClick, so a sound
    /// from any of them briefly silences the others.
    /// </summary>
    private float buttonSoundTimeCounter = 0;
    private float buttonSoundTimeStepMax = 0.2f;

    [Header("suoni")]
    public AudioClip purchaseSound;
    public AudioClip coinsSound;
    public AudioClip powerUpSound;
    public AudioClip enemyHitSound;
    public AudioClip femaleDeathSound;
    public AudioClip maleDeathSound;
    public AudioClip missileSound;
    public AudioClip magnet;
    public AudioClip dragonsRoar;
    public AudioClip[] bossRoar;
    public AudioClip thunder;
    public AudioClip bossDeath;
    public AudioClip bossAlert;
    public AudioClip bulletsUpgrade;
    public AudioClip dragonsUpgrade;
    public AudioClip fairyUpgrade;
    public AudioClip veltenorEndLevel;
    [Header("Griffin")]
    public AudioClip griffinReady;
    public AudioClip griffinInvoke;

    public AudioClip keyFly;
    public AudioClip keyOn;

    public AudioClip drMenuFall;
    public AudioClip drMenuHit;


    public AudioClip bomb;

    public AudioClip[] miniBoss;

    public AudioClip manaBubble;

    public AudioClip enemyExplosion;

    public AudioClip yeeeee;

    public AudioClip buttonClick;
    public AudioClip buttonError;
    public AudioClip buttonSelection;
    public AudioClip popupOpen;
    public AudioClip popupClose;

    public AudioClip teleport;

    public AudioClip start;
    public AudioClip letsGo;

    public AudioClip fanfara;
    public AudioClip fireworks1;
    public AudioClip fireworks2;

    /// <summary>
    /// Set by the first Awake and kept across scene loads. Later copies destroy themselves.
    /// </summary>
    public static SFXManagerVeltenor_CS instance;

    public static SFXManagerVeltenor_CS Instance
    {
        get { return instance; }
    }

    public float Volume
    {
        get
        {
            // With no saved value the effects play at full volume, 1.
            if (MyPlayerPrefs_CS.HasKey("EffectsVolume"))
                return MyPlayerPrefs_CS.GetFloat("EffectsVolume");
            else
                return 1;
        }
        set
        {
            MyPlayerPrefs_CS.SetFloat("EffectsVolume", value);
            // Kills any running scene-load fade first, so the tween cannot overwrite the volume
            // just set.
            source.DOKill();
            source.volume = value;


        }
    }


    public void PlayMusic()
    {
        MyPlayerPrefs_CS.SetInt("SFX", 0);
        if (OnPlaying != null)
            OnPlaying(true);
    }

    public void StopMusic()
    {
        MyPlayerPrefs_CS.SetInt("SFX", 1);
        if (OnPlaying != null)
            OnPlaying(false);
    }

    /// <summary>
    /// Plays an arbitrary clip, still subject to the SFX flag.
    /// </summary>
    public void PlayASFX(AudioClip audioClip)
    {
        if (MyPlayerPrefs_CS.GetInt("SFX") == 0)
        {
            source.PlayOneShot(audioClip);
        }
    }

    public void PurchaseSound()
    {
        if (MyPlayerPrefs_CS.GetInt("SFX") == 0)
        {
            source.PlayOneShot(purchaseSound);
        }
    }

    public void Coin()
    {
        if (coinsSoundTimeCounter <= 0)
        {
            if (MyPlayerPrefs_CS.GetInt("SFX") == 0)
            {
                source.PlayOneShot(coinsSound);
            }

            // The counter is reset even when effects are off, so the throttle keeps the same
            // timing either way.
            coinsSoundTimeCounter = coinsSoundTimeStepMax;
        }
    }

    public void PowerUp()
    {
        if (MyPlayerPrefs_CS.GetInt("SFX") == 0)
        {
            source.PlayOneShot(powerUpSound);
        }
    }

    public void EnemyHit()
    {
        if (enemyHitSoundTimeCounter <= 0)
        {
            if (MyPlayerPrefs_CS.GetInt("SFX") == 0)
            {
                // The 0.5 scale is relative to source.volume. At a stored volume of 0.8, the hit
                // plays at an effective 0.4.
                source.PlayOneShot(enemyHitSound, 0.5f);
            }

            enemyHitSoundTimeCounter = enemyHitSoundTimeStepMax;
        }
    }

    public void Death()
    {
        if (MyPlayerPrefs_CS.GetInt("SFX") == 0)
        {
            // Needs GameController_CS.Instance and its current hero to exist whenever a death
            // sound is requested with effects on.
            if (GameController_CS.Instance.heroManager.CurrentHero.female)
            {
                source.PlayOneShot(femaleDeathSound);
            }
            else
            {
                source.PlayOneShot(maleDeathSound);
            }
        }
    }

    public void Missile()
    {
        if (MyPlayerPrefs_CS.GetInt("SFX") == 0)
        {
            source.PlayOneShot(missileSound);
        }
    }

    public void Magnet()
    {
        if (MyPlayerPrefs_CS.GetInt("SFX") == 0)
        {
            source.PlayOneShot(magnet);
        }
    }

    public void BossAlert()
    {
        if (MyPlayerPrefs_CS.GetInt("SFX") == 0)
        {
            source.PlayOneShot(bossAlert, 1);
        }
    }

    public void BossRoar()
    {
        if (MyPlayerPrefs_CS.GetInt("SFX") == 0)
        {
            // Random.Range with int bounds excludes the upper bound, so any index from 0 to
            // Length-1 can be picked. The array must hold at least one clip.
            source.PlayOneShot(bossRoar[UnityEngine.Random.Range(0, bossRoar.Length)], 0.9f);
        }
    }

    public void DragonsRoar()
    {
        if (MyPlayerPrefs_CS.GetInt("SFX") == 0)
        {
            source.PlayOneShot(dragonsRoar);
        }
    }

    public void BossDeath()
    {
        if (MyPlayerPrefs_CS.GetInt("SFX") == 0)
        {
            source.PlayOneShot(bossDeath);
        }
    }

    public void Thunder()
    {
        if (MyPlayerPrefs_CS.GetInt("SFX") == 0)
        {
            source.PlayOneShot(thunder, 0.8f);
        }
    }

    public void Bomb()
    {
        if (MyPlayerPrefs_CS.GetInt("SFX") == 0)
        {
            source.PlayOneShot(bomb);
        }
    }

    public void BulletsUpgrade()
    {
        if (MyPlayerPrefs_CS.GetInt("SFX") == 0)
        {
            source.PlayOneShot(bulletsUpgrade);
        }
    }

    public void DragonsUpgrade()
    {
        if (MyPlayerPrefs_CS.GetInt("SFX") == 0)
        {
            source.PlayOneShot(dragonsUpgrade);
        }
    }

    public void FairyUpgrade()
    {
        if (MyPlayerPrefs_CS.GetInt("SFX") == 0)
        {
            source.PlayOneShot(fairyUpgrade);
        }
    }

    public void VeltenorEndLevel()
    {
        if (MyPlayerPrefs_CS.GetInt("SFX") == 0)
        {
            source.PlayOneShot(veltenorEndLevel);
        }
    }

    public void GriffinInvoke()
    {
        if (MyPlayerPrefs_CS.GetInt("SFX") == 0)
        {
            source.PlayOneShot(griffinInvoke);
        }
    }

    public void GriffinReady()
    {
        if (MyPlayerPrefs_CS.GetInt("SFX") == 0)
        {
            source.PlayOneShot(griffinReady);
        }
    }

    public void KeyFly()
    {
        if (MyPlayerPrefs_CS.GetInt("SFX") == 0)
        {
            source.PlayOneShot(keyFly, 0.7f);
        }
    }

    public void KeyOn()
    {
        if (MyPlayerPrefs_CS.GetInt("SFX") == 0)
        {
            source.PlayOneShot(keyOn, 0.9f);
        }
    }

    public void DrMenuFall()
    {
        if (MyPlayerPrefs_CS.GetInt("SFX") == 0)
        {
            source.PlayOneShot(drMenuFall, 0.2f);
        }
    }

    public void DrMenuHit()
    {
        if (MyPlayerPrefs_CS.GetInt("SFX") == 0)
        {
            source.PlayOneShot(drMenuHit);
        }
    }

    public void MiniBoss()
    {
        if (MyPlayerPrefs_CS.GetInt("SFX") == 0)
        {
            // Picks uniformly among the miniBoss clips, just as BossRoar does. The array must not
            // be empty.
            source.PlayOneShot(miniBoss[UnityEngine.Random.Range(0, miniBoss.Length)]);
        }
    }

    public void BubbleMana()
    {
        if (MyPlayerPrefs_CS.GetInt("SFX") == 0)
        {
            source.PlayOneShot(manaBubble);
        }
    }

    public void EnemyExplosion()
    {
        if (MyPlayerPrefs_CS.GetInt("SFX") == 0)
        {
            source.PlayOneShot(enemyExplosion);
        }
    }

    public void Yeeee()
    {
        if (MyPlayerPrefs_CS.GetInt("SFX") == 0)
        {
            source.PlayOneShot(yeeeee);
        }
    }

    /// <summary>
    /// Starts the button cooldown without playing anything, so a button sound requested within the
    /// next 0.2 s is skipped.
    /// </summary>
    public void FakeButtonClick(){
        buttonSoundTimeCounter = buttonSoundTimeStepMax;
    }

    public void ButtonClick()
    {
        if (buttonSoundTimeCounter <= 0)
        {
            if (MyPlayerPrefs_CS.GetInt("SFX") == 0)
            {
               source.PlayOneShot(buttonClick);
            }

            buttonSoundTimeCounter = buttonSoundTimeStepMax;
        }

    }

    public void ButtonBack()
    {
        // Passes once the counter is at or below 0.15, so only 0.05 s of the 0.2 s cooldown must
        // pass. For example, 0.03 s after a click the counter is 0.17, and 0.17 - 0.2 + 0.05 =
        // 0.02 blocks the sound. At 0.06 s it is 0.14, giving -0.01, and the sound plays.
        if (buttonSoundTimeCounter - buttonSoundTimeStepMax + 0.05f <= 0)
        {
            if (MyPlayerPrefs_CS.GetInt("SFX") == 0)
            {
               // The back sound reuses the power-up clip.
               source.PlayOneShot(powerUpSound);
            }
            buttonSoundTimeCounter = buttonSoundTimeStepMax;
        }

    }

    public void ButtonError()
    {
        if (MyPlayerPrefs_CS.GetInt("SFX") == 0)
        {
           source.PlayOneShot(buttonError);
        }
    }

    public void ButtonSelection()
    {
        // Stopping by name first cancels a pending request, so several calls in one frame give at
        // most one selection sound.
        StopCoroutine("ButtonSelectionCoroutine");
        StartCoroutine("ButtonSelectionCoroutine");
    }

    IEnumerator ButtonSelectionCoroutine(){
        // Waiting until the end of the frame lets a ButtonClick or FakeButtonClick in the same
        // frame set the cooldown first, which then suppresses the selection sound.
        yield return new WaitForEndOfFrame();
        ButtonSelectionImmediate();
    }

    /// <summary>
    /// Skips the frame delay but uses the same shared cooldown as the other button sounds.
    /// </summary>
    public void ButtonSelectionImmediate(){
        if (buttonSoundTimeCounter <= 0)
        {
            if (MyPlayerPrefs_CS.GetInt("SFX") == 0)
            {
                source.PlayOneShot(buttonSelection);
            }

            buttonSoundTimeCounter = buttonSoundTimeStepMax;
        }
    }
    public void PopupOpen()
    {
        if (MyPlayerPrefs_CS.GetInt("SFX") == 0)
        {
            source.PlayOneShot(popupOpen);
        }
    }

    public void PopupClose()
    {
        if (MyPlayerPrefs_CS.GetInt("SFX") == 0)
        {
            source.PlayOneShot(popupClose);
        }
    }

    public void Teleport()
    {
        if (MyPlayerPrefs_CS.GetInt("SFX") == 0)
        {
            source.PlayOneShot(teleport);
        }
    }

    public void StartButton()
    {
        if (MyPlayerPrefs_CS.GetInt("SFX") == 0)
        {
            // Both clips start together and overlap.
            source.PlayOneShot(start);
            source.PlayOneShot(letsGo);
        }
    }

    public void Fanfara()
    {
        if (MyPlayerPrefs_CS.GetInt("SFX") == 0)
        {
            source.PlayOneShot(fanfara);
        }
    }

    public void Fireworks()
    {
        if (MyPlayerPrefs_CS.GetInt("SFX") == 0)
        {
            // Random.value lies in 0..1, so each fireworks clip is picked about half the time.
            if (UnityEngine.Random.value > 0.5f)
                source.PlayOneShot(fireworks1);
            else
                source.PlayOneShot(fireworks2);
        }
    }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            // Keeps the first manager alive across scene changes.
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(gameObject);
            // Returns before subscribing, so a duplicate never adds a sceneLoaded handler. Only
            // the surviving instance fades on load.
            return;
        }

        source = GetComponent<AudioSource>();
        SceneManager.sceneLoaded += FadeInOnStartLevel;
    }

    void FadeInOnStartLevel(Scene s, LoadSceneMode m)
    {
        // Stops any earlier fade or volume tween so two fades never run against the same source.
        source.DOKill();
        source.volume = 0;
        // Silent for 0.2 s after load, then rises to the stored Volume over 1 s. For a stored 0.6,
        // the volume reaches 0.6 about 1.2 s after the scene loads.
        source.DOFade(Volume, 1).SetDelay(0.2f);
    }

    // Update is called once per frame
    void Update () {

        if (stopGDIn)
        {
            timeElapsed += Time.deltaTime;
            if (timeElapsed >= 1f)
            {
                stopGDIn = false;
                timeElapsed = 0;
            }
        }

        // Each counter decreases by frame time and is clamped at 0, so the `<= 0` checks pass once
        // the cooldown has run out.
        if (enemyHitSoundTimeCounter > 0)
        {
            enemyHitSoundTimeCounter -= Time.deltaTime;
            if (enemyHitSoundTimeCounter < 0)
            {
                enemyHitSoundTimeCounter = 0;
            }
        }

        if (coinsSoundTimeCounter > 0)
        {
            coinsSoundTimeCounter -= Time.deltaTime;
            if (coinsSoundTimeCounter < 0)
            {
                coinsSoundTimeCounter = 0;
            }
        }

        if (buttonSoundTimeCounter > 0)
        {
            buttonSoundTimeCounter -= Time.deltaTime;
            if (buttonSoundTimeCounter < 0)
            {
                buttonSoundTimeCounter = 0;
            }
        }
    }

    void OnDestroy()
    {
        // Removes the static event's reference to this instance so a destroyed manager is not
        // called on later scene loads.
        SceneManager.sceneLoaded -= FadeInOnStartLevel;
    }

}
