/*
 * Tracks the timed magnet, shield and griffin powerups and tells the player and any listeners when
 * each becomes active. A powerup counts as equipped when the purchase manager reports it bought or
 * its stored expiry is still ahead of server time. Expiries are saved through MyPlayerPrefs_CS as
 * DateTime.ToBinary strings and read back by SetPowerUpOnStart. Initialize fills the type lookup
 * and subscribes to connection checks; SetPowerUpOnStart must supply the player before magnet or
 * shield rewards are applied. Video rewards set an expiry only while connected, and a pending
 * griffin reward flagged in prefs is granted on the next successful connection.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PowerupManager_CS : MonoBehaviour {
    public Action OnGriffinEquipped;
    public Action OnShieldEquipped;
    public Action OnMagnetEquipped;

    private const string GRIFFIN_TO_SET = "VideoGriffinToSet";
    private const string MAGNET_TO_SET = "VideoMagnetToSet";
    private const string SHIELD_TO_SET = "VideoShieldToSet";

    private Player_CS _player;

    /// <summary>
    /// DateTime.MinValue stands for no stored expiry and is also written back when a reward arrives
    /// offline.
    /// </summary>
    private DateTime _magnetDateTime = DateTime.MinValue;

    private DateTime _griffinDateTime = DateTime.MinValue;

    private DateTime _shieldDateTime = DateTime.MinValue;

    private Dictionary<PowerupTypes, Powerup_CS> powerupsDictionary = new Dictionary<PowerupTypes, Powerup_CS>();

    public GetServerDate_CS ServerDate {
        get {
            return GameController_CS.Instance.serverDate;
        }
    }

    public bool IsMagnetEquipped {
        get {
           return InAppManager_CS.Instance.PurchasedManager.IsMagnetBought || MagnetRemainingTime > 0;
        }
    }

    public bool IsShieldEquipped {
        get {
            return InAppManager_CS.Instance.PurchasedManager.IsShieldBought || ShieldRemainingTime > 0;
         }
    }

    public bool IsGriffinEquipped {
        get {
            return InAppManager_CS.Instance.PurchasedManager.IsGriffinBought || GriffinRemainingTime > 0;
        }
    }

    public int MagnetRemainingTime {
        get {
            // Whole seconds until expiry, truncated; e.g. an expiry 90.7 s after the server time
            // gives 90, and a passed expiry gives a negative value.
            return (int)(_magnetDateTime - ServerDate.TodayUTC).TotalSeconds;
        }
    }

    public int GriffinRemainingTime {
        get {
            return (int)(_griffinDateTime - ServerDate.TodayUTC).TotalSeconds;
        }
    }

    public int ShieldRemainingTime {
        get {
            return (int)(_shieldDateTime - ServerDate.TodayUTC).TotalSeconds;
        }  
    }

    private int PowerUpDuration {
        get {
            // Used only by OnConnection, where it is passed as minutes, so a delayed griffin
            // reward lasts 5 minutes.
            return 5;
        }
    }

    public void Initialize()
    {
        foreach (Powerup_CS powerup in GameController_CS.Instance.Data.powerups)
        {
            // Dictionary.Add throws if two entries in Data.powerups share a type.
            powerupsDictionary.Add(powerup.type, powerup);
        }
        ServerDate.OnCheckConnection += OnConnection;
    }

    public void SetPowerUpOnStart(Player_CS player)
    {
        _player = player;
        // Loads the saved expiries first, because the equipped checks below read them.
        SetPowerupDateTime();

        if (IsGriffinEquipped)
        {
            SetGriffinEquipped();
        }

        if (IsMagnetEquipped)
        {
            SetMagnetEquipped();
        }
        else {
            // Turned off explicitly when not equipped, so the player never keeps a magnet shield
            // from an earlier state.
            _player.ActivateMagnetShield(false);
        }

        if (IsShieldEquipped)
        {
            SetShieldEquipped();
        }
        else
        {
            _player.ActivateShield(false);
        }
    }

    private void SetPowerupDateTime()
    {
        string stringValue = MyPlayerPrefs_CS.GetString(G_CS.MAGNET_TIME);
        // An empty string means nothing was saved; any other value must be a numeric string, or
        // Convert.ToInt64 throws.
        if (stringValue != string.Empty)
        {
            _magnetDateTime =  DateTime.FromBinary(Convert.ToInt64(stringValue));
        }

        stringValue = MyPlayerPrefs_CS.GetString(G_CS.GRIFFIN_TIME);
        if (stringValue != string.Empty)
        {
            _griffinDateTime = DateTime.FromBinary(Convert.ToInt64(stringValue));
        }

        stringValue = MyPlayerPrefs_CS.GetString(G_CS.SHIELD_TIME);
        if (stringValue != string.Empty)
        {         
            _shieldDateTime = DateTime.FromBinary(Convert.ToInt64(stringValue));
        }
	}

    /// <summary>
    /// Static and writes only to prefs; the in-memory field changes only when SetPowerupDateTime
    /// runs again.
    /// </summary>
    public static void SetMagnetPlayerPref(DateTime time)
    {
        MyPlayerPrefs_CS.SetString(G_CS.MAGNET_TIME, time.ToBinary().ToString());
    }

    public static void SetGriffinPlayerPref(DateTime time) {
        MyPlayerPrefs_CS.SetString(G_CS.GRIFFIN_TIME, time.ToBinary().ToString());
    }
    
    public static void SetShieldPlayerPref(DateTime time) {
        MyPlayerPrefs_CS.SetString(G_CS.SHIELD_TIME, time.ToBinary().ToString());
    }
#region Voucher equipped

    public void SetVideoMagnetTime(int minutes) {

        // Without a server connection the expiry is stored as MinValue, so the reward is not
        // granted and the magnet stays off.
        if (ServerDate.Connected)
        {
            _magnetDateTime = ServerDate.TodayUTC.AddMinutes(minutes);
        }
        else
        {
            _magnetDateTime = DateTime.MinValue;
        }

        SetMagnetPlayerPref(_magnetDateTime);
        // The store above runs even when offline, replacing any earlier saved magnet expiry with
        // MinValue.
        if (ServerDate.Connected)
            SetMagnetEquipped();
    }

    public void VideoMagnetTimeToSet() {
       // Records a pending magnet reward; OnConnection checks only the griffin flag.
       MyPlayerPrefs_CS.SetInt(MAGNET_TO_SET, 1);
    }

    public void SetVideoShieldTime(int minutes) {
        if (ServerDate.Connected)
        {
            _shieldDateTime = ServerDate.TodayUTC.AddMinutes(minutes);
        }
        else
        {
            _shieldDateTime = DateTime.MinValue;
        }
        SetShieldPlayerPref(_shieldDateTime);
        // Same pattern as the magnet: offline stores MinValue and does not equip.
        if (ServerDate.Connected)
            SetShieldEquipped();
    }

    public void VideoShieldTimeToSet()
    {
        MyPlayerPrefs_CS.SetInt(SHIELD_TO_SET, 1);
    }

    /// <summary>
    /// As with magnet and shield, the griffin only does anything when connected; offline, its
    /// request stays flagged and OnConnection later grants 5 minutes.
    /// </summary>
    public void SetVideoGriffinTime(int minutes) {
        // Unlike magnet and shield, nothing is written when offline, so a previously saved griffin
        // expiry is kept.
        if (ServerDate.Connected) {
            _griffinDateTime = ServerDate.TodayUTC.AddMinutes(minutes);
            SetGriffinPlayerPref(_griffinDateTime);
            SetGriffinEquipped();
        }
    }

    public void VideoGriffinTimeToSet() {
        MyPlayerPrefs_CS.SetInt(GRIFFIN_TO_SET, 1);
    }

#endregion

#region Powerup Equipped
    void SetMagnetEquipped()
    {
        _player.ActivateMagnetShield(true);

        if (OnMagnetEquipped != null)
        {
            OnMagnetEquipped();
        }
    }

    /// <summary>
    /// Does not touch _player, so it works even before SetPowerUpOnStart has run.
    /// </summary>
    void SetGriffinEquipped()
    {       
        if (OnGriffinEquipped != null)
        {
            OnGriffinEquipped();
        }
    }

    void SetShieldEquipped()
    {
        _player.ActivateShield(true);

        if (OnShieldEquipped != null)
        {
            OnShieldEquipped();
        }
    }
#endregion
    public Powerup_CS GetPowerupPrefabOfType(PowerupTypes t) {
        // The indexer throws KeyNotFoundException for a type that had no prefab in Initialize.
        return powerupsDictionary[t];
    }

    void OnConnection(bool connected)
    {
        if (connected)
        {
            if(MyPlayerPrefs_CS.GetInt(GRIFFIN_TO_SET) == 1) {
                // The flag is cleared before the reward is applied, so a repeated connection event
                // does not grant it twice.
                MyPlayerPrefs_CS.SetInt(GRIFFIN_TO_SET, 0);
                SetVideoGriffinTime(PowerUpDuration);
            }         
        }
    }

    void OnDestroy()
    {
        // Unsubscribes so the server date object stops calling into this destroyed manager.
        ServerDate.OnCheckConnection -= OnConnection;
    }
}
