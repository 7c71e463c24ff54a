/*
 * Keeps each player's companion state: which companions are unlocked, their upgrade levels, and
 * which companion sits in the left and right slots. Initialize must run first. It restores state
 * from a base64 FlatBuffers blob kept in prefs, or converts older per-dragon level keys, and then
 * writes the blob back. Slot changes, unlocks and upgrades each change the shared Companions
 * array, save the blob and raise their matching event.
 */
using Google.FlatBuffers;
using System;
using System.IO;
using UnityEngine;

public class CompanionsManager_CS : MonoBehaviour
{
    const string FILE_NAME = "Companions.dat";

    [SerializeField] 
    Companions_ScriptableObject_CS _companionsAsset;

    /// <summary>
    /// A companion ID is its index in the Companions array; -1 marks an empty slot.
    /// </summary>
    int _leftCompanionID = -1;
    int _rightCompanionID = -1;

    /// <summary>
    /// Starts at 0, so if every companion's Power is zero or negative, MaxPower stays 0.
    /// </summary>
    float _maxPower = 0;

    public Action OnSetCompanion;
    public Action<int> OnCompanionUnlock;
    public Action OnCompanionUpgrade;
    
    public Companion_CS LeftCompanion
    {
        get
        {
            return _leftCompanionID != -1 ? Companions[_leftCompanionID] : null;
        }
    }

    public Companion_CS RightCompanion
    {
        get
        {
            return _rightCompanionID != -1 ? Companions[_rightCompanionID] : null;
        }
    }

    public int LeftCompanionID
    {
        get
        {
            return _leftCompanionID;
        }
    }

    public int RightCompanionID
    {
        get
        {
            return _rightCompanionID;
        }
    }

    /// <summary>
    /// Example: 5 bullet types give 10; UpgradeCompanion then stops at level 9, because it refuses
    /// when level + 1 reaches this value.
    /// </summary>
    public int MaxUpgrades
    {
        get
        {
            return (G_CS.ResoucesData.bullets.Length) * 2;
        }
    }

    public Companion_CS[] Companions
    {
        get
        {
            return _companionsAsset.companions;
        }
    }

    public float MaxPower
    {
        get
        {
            return _maxPower;
        }
    }

    public void Initialize()
    {
        // The key names a prefs entry, not a file on disk.
        if (MyPlayerPrefs_CS.HasKey(FILE_NAME))
            LoadData();
        else
        {
            // Older saves only stored dragon levels. A level above 0 means the dragon was owned,
            // so dragon 1 goes to companion 0 in the left slot and dragon 2 to companion 1 in the
            // right slot.
            if (MyPlayerPrefs_CS.HasKey("dragon_1_level") && MyPlayerPrefs_CS.GetInt("dragon_1_level") > 0)
            {
                Companions[0].unlocked = true;
                Companions[0].upgradeLevel = MyPlayerPrefs_CS.GetInt("dragon_1_level");
                Companions[0].inPosition = CompanionPosition.Left;                
                _leftCompanionID = 0;
                Social_CS.Instance.CompanionUnlocked(0);
            }

            if (MyPlayerPrefs_CS.HasKey("dragon_2_level") && MyPlayerPrefs_CS.GetInt("dragon_2_level") > 0)
            {
                Companions[1].unlocked = true;
                Companions[1].upgradeLevel = MyPlayerPrefs_CS.GetInt("dragon_2_level");
                Companions[1].inPosition = CompanionPosition.Right;
                _rightCompanionID = 1;
                Social_CS.Instance.CompanionUnlocked(1);
            }
        }
        // Runs on both paths, so after a conversion the next launch takes the LoadData branch
        // instead.
        SaveData();
        SetMaxPower();
    }

    void LoadData()
    {
        // The blob is a FlatBuffers buffer stored as base64 text; SaveData writes the matching
        // format.
        var byteBuffer = new ByteBuffer(Convert.FromBase64String(MyPlayerPrefs_CS.GetString(FILE_NAME)));
        var fbData = CompanionsData_FB.GetRootAsCompanionsData_FB(byteBuffer);

        // Stored entries are matched to the asset array by position, not by their stored Id, so
        // the asset order must not change between saves.
        for (int i = 0; i < fbData.CompanionsLength; i++)
        {
            Companions[i].unlocked = fbData.GetCompanions(i).Unlocked;
            Companions[i].upgradeLevel = fbData.GetCompanions(i).UpgradeLevel;
        }

        // inPosition is not stored, so it is rebuilt here from the two slot IDs.
        _leftCompanionID = fbData.LeftCompanion;
        if(_leftCompanionID != -1)
            LeftCompanion.inPosition = CompanionPosition.Left;

        _rightCompanionID = fbData.RightCompanion;
        if (_rightCompanionID != -1)
            RightCompanion.inPosition = CompanionPosition.Right;
    }

    void SaveData()
    {       
        // FlatBuffers needs each child object finished before its parent starts, so the companion
        // tables come first, then the vector, then the root table.
        FlatBufferBuilder builder = new FlatBufferBuilder(1);

        var companions = new Offset<Companion_FB>[Companions.Length];
        for(int i = 0; i < Companions.Length; i++)
        {
            Companion_FB.StartCompanion_FB(builder);
            Companion_FB.AddId(builder, Companions[i].Id);
            Companion_FB.AddUpgradeLevel(builder, Companions[i].upgradeLevel);
            Companion_FB.AddUnlocked(builder, Companions[i].unlocked);
            companions[i] = Companion_FB.EndCompanion_FB(builder);
        }

        var companionsVector = CompanionsData_FB.CreateCompanionsVector(builder, companions);

        CompanionsData_FB.StartCompanionsData_FB(builder);
        CompanionsData_FB.AddCompanions(builder, companionsVector);
        CompanionsData_FB.AddLeftCompanion(builder, _leftCompanionID);
        CompanionsData_FB.AddRightCompanion(builder, _rightCompanionID);
        
        var endPlayer = HeroesData_FB.EndHeroesData_FB(builder);
        HeroesData_FB.FinishHeroesData_FBBuffer(builder, endPlayer);

        // The builder fills its buffer from the end, so the finished bytes start at
        // DataBuffer.Position and run for builder.Offset bytes.
        using (var ms = new MemoryStream(builder.DataBuffer.ToFullArray(), builder.DataBuffer.Position, builder.Offset))
            MyPlayerPrefs_CS.SetString(FILE_NAME, Convert.ToBase64String(ms.ToArray()));
    }

    /// <summary>
    /// Keeps the largest Power across all companions, compared with the current _maxPower.
    /// </summary>
    void SetMaxPower()
    {
        for(int i = 0; i < Companions.Length; i++)
        {
            if (Companions[i].Power > _maxPower)
                _maxPower = Companions[i].Power;
        }
    }

    /// <summary>
    /// Returns false, without changing anything, for a locked companion. Choosing a companion that
    /// sits in the other slot swaps the two. Example: left 2, right 3, and 3 is picked for Left;
    /// then 2 moves to Right and 3 becomes Left. If the other slot was empty, that slot is cleared.
    /// Choosing one that is in neither slot sends the old occupant to None.
    /// </summary>
    public bool SetCurrentCompanion(CompanionPosition position, int id)
    {
        if (Companions[id].unlocked == false)
            return false;

        if (position == CompanionPosition.Left)
        {
            if (Companions[id].inPosition == CompanionPosition.Right)
            {
                if (LeftCompanion != null)
                {
                    _rightCompanionID = _leftCompanionID;
                    RightCompanion.inPosition = CompanionPosition.Right;
                }
                else
                {
                    _rightCompanionID = -1;
                }
            }
            else
            {
                // Reached as well when id is already Left; it is set to None and then back to
                // Left, so nothing changes.
                if (LeftCompanion != null)
                    LeftCompanion.inPosition = CompanionPosition.None;
            }

            _leftCompanionID = id;
            LeftCompanion.inPosition = CompanionPosition.Left;
        }
        else
        {
            if (Companions[id].inPosition == CompanionPosition.Left)
            {
                if (RightCompanion != null)
                {
                    _leftCompanionID = _rightCompanionID;
                    LeftCompanion.inPosition = CompanionPosition.Left;
                }
                else
                {
                    _leftCompanionID = -1;
                }
            }
            else
            {
                if (RightCompanion != null)
                    RightCompanion.inPosition = CompanionPosition.None;
            }

            _rightCompanionID = id;
            RightCompanion.inPosition = CompanionPosition.Right;
        }

        // Listeners see the new slots before they are saved.
        if (OnSetCompanion != null)
            OnSetCompanion();

        SaveData();

        return true;
    }

    /// <summary>
    /// Marks the companion unlocked and takes its UnlockPrice from the coins through a negative
    /// SetCoins. It then plays the sound, logs the unlock, saves, and raises OnCompanionUnlock with
    /// the id.
    /// </summary>
    public bool UnlockCompanion(CompanionPosition position, int id)
    {
        Companions[id].unlocked = true;
       
        GameController_CS.Instance.SetCoins(-Companions[id].UnlockPrice);
        SFXManagerVeltenor_CS.Instance.PowerUp();

        GoogleAnalytics.Instance.LogScreen("Companion_Unlocked_" + Companions[id].Name);
        Social_CS.Instance.CompanionUnlocked(id);

        SaveData();

        if (OnCompanionUnlock != null)
            OnCompanionUnlock(id);

        return true;
    }

    /// <summary>
    /// The price rises by 150 per level step every 5 levels (integer division), times the next
    /// level number. Example: PricePerLV 100 at level 7 gives 8 * (100 + 150 * 1) = 2000; at level
    /// 4 it gives 5 * 100 = 500.
    /// </summary>
    public int GetUpgradePrice(int id)
    {
        return (Companions[id].upgradeLevel + 1) * (Companions[id].PricePerLV + 150 * (Companions[id].upgradeLevel / 5));
    }

    public bool UpgradeCompanion(CompanionPosition position, int id)
    {
        if ((Companions[id].upgradeLevel + 1) >= MaxUpgrades)
            return false; 

        // The price is taken from the level before the increment, so it is the cost of reaching
        // the next level.
        GameController_CS.Instance.SetCoins(-GetUpgradePrice(id));
        Companions[id].upgradeLevel++;
        
        SFXManagerVeltenor_CS.Instance.PowerUp();
        SaveData();

        if (OnCompanionUpgrade != null)
            OnCompanionUpgrade();

        return true;
    }
}
