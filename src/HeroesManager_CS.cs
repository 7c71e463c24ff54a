/*
 * Loads hero definitions from a JSON asset, attaches sprites and prefabs from a resource asset,
 * and keeps each hero's unlock and upgrade state in a Base64-encoded FlatBuffers blob stored
 * through MyPlayerPrefs_CS. Initialize must run first: it fills heroesDictionary, applies either
 * the saved state or first-run defaults, builds the id-sorted heroesSortByID array, computes the
 * active hero's skill multipliers and writes the save back. After that, SetCurrentHero, UnlockHero
 * and UpgradeHero change state and persist it at once. The multipliers interpolate between each
 * hero's min and max stats by upgrade level.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;
using System.IO;
using Google.FlatBuffers;

public class HeroesManager_CS : MonoBehaviour
{
    const string FILE_NAME = "Heros.data";

    /// <summary>
    /// Keyed by hero id; heroesSortByID is built from these same Hero_CS objects, so a change
    /// through either is seen by both.
    /// </summary>
    public Dictionary<int, Hero_CS> heroesDictionary = new Dictionary<int, Hero_CS>();
    [SerializeField]
    TextAsset _herosJson;
    [SerializeField]
    Heroes_ScriptableObject _heroResourcesAsset;
    /// <summary>
    /// Filled only at the end of Initialize; indexing it by id assumes ids run 0..n-1.
    /// </summary>
    [NonSerialized]
    public Hero_CS[] heroesSortByID;

    /// <summary>
    /// Stays 0 on a first run, so hero 0 becomes active and must exist in the JSON.
    /// </summary>
    [NonSerialized]
    public int selectedHeroID;
    /// <summary>
    /// Highest max value of each stat across all heroes, taken after the coin boost.
    /// </summary>
    public HeroesMaxSkills heroesMaxSkills;

    float _powerMultiplier;
    float _coinMultiplier;
    float _dragonsMultiplier;
    float _griffinMultiplier;

    public Action<Hero_CS> OnSetHero;
    public Action<int> OnUnlockHero;
    public Hero_CS CurrentHero
    {
        get
        {
            // Dictionary indexing throws KeyNotFoundException if selectedHeroID has no entry.
            return heroesDictionary[selectedHeroID];
        }
    }

    public float PowerMultiplier
    {
        get { return _powerMultiplier; }
    }

    public float CoinsMultiplier
    {
        get { return _coinMultiplier; }
    }

    public float DragonsMultiplier
    {
        get { return _dragonsMultiplier; }
    }

    public float GriffinMultiplier
    {
        get { return _griffinMultiplier; }
    }

    public int UpgradeLevels
    {
        get { return GameController_CS.Instance.Data.upgradeLevels; }
    }

    public void Initialize()
    {
        // JsonUtility fills only the serialized fields; the NonSerialized ones keep their defaults
        // until LoadResources and the state load run.
        HerosData heroData = JsonUtility.FromJson<HerosData>(_herosJson.text);

        heroesMaxSkills = new HeroesMaxSkills();

        foreach (var hero in heroData.heroes)
        {
            // For a duplicate id the first entry is kept and later copies are only logged, so they
            // never get the coin boost.
            if (!heroesDictionary.ContainsKey(hero.id))
            {
                heroesDictionary.Add(hero.id, hero);
                // The 1.3 coin boost is applied to every hero on every load, before the maximum is
                // taken.
                hero.minCoins *= 1.3f;
                hero.maxCoins *= 1.3f;
                if(hero.maxPower > heroesMaxSkills.maxPower)
                {
                    heroesMaxSkills.maxPower = hero.maxPower; 
                }
                if (hero.maxCoins > heroesMaxSkills.maxCoin)
                {
                    heroesMaxSkills.maxCoin = hero.maxCoins;
                }
                if (hero.maxDragons > heroesMaxSkills.maxDragons)
                {
                    heroesMaxSkills.maxDragons = hero.maxDragons;
                }
                if (hero.maxGriffin > heroesMaxSkills.maxGriffin)
                {
                    heroesMaxSkills.maxGriffin = hero.maxGriffin;
                }
            }
            else
            {
                Debug.LogWarning("L'eroe con id " + hero.id + " e nome " + hero.name + " già aggiunto al dictionary");
            }
        }

        LoadResources();
        // With no save yet, hero 0 is unlocked and any older level key is carried over.
        // fairy_level 2 without NewFairyLevel gives upgradeLevel 21, and NewFairyLevel wins
        // whenever it is present.
        if (!MyPlayerPrefs_CS.HasKey(FILE_NAME))
        {
            heroesDictionary[0].unlocked = true;
            if (MyPlayerPrefs_CS.HasKey("fairy_level") && !MyPlayerPrefs_CS.HasKey("NewFairyLevel"))
            {
                heroesDictionary[0].upgradeLevel = MyPlayerPrefs_CS.GetInt("fairy_level") * 10 + 1;
            }
            else if (MyPlayerPrefs_CS.HasKey("NewFairyLevel"))
            {
                heroesDictionary[0].upgradeLevel = MyPlayerPrefs_CS.GetInt("NewFairyLevel");
            }
        }
        else
        {
            LoadHeroesStates();
        }
        // Built after the state load so the array holds the final levels; SaveHeroes below walks
        // this array.
        heroesSortByID = heroesDictionary.Values.ToArray();
        Array.Sort(heroesSortByID, SortHandler);
        SetSkillsMultipliers();
        // Saving at once turns a first run into a saved state, so the older level keys are read
        // only once.
        SaveHeroes();
    }

    /// <summary>
    /// Orders by ascending id, which is unique because duplicates were rejected above.
    /// </summary>
    int SortHandler(Hero_CS a, Hero_CS b)
    {
        if(a.id < b.id)
        {
            return -1;
        }
        if (a.id > b.id)
        {
            return 1;
        }
        return 0;
    }

    void LoadResources()
    {
        HeroResources[] resources = _heroResourcesAsset.heroesResources;
        for (int i = 0; i < resources.Length; i++)
        {
            // Resource entries for unknown ids are skipped, and heroes without an entry keep null
            // images and prefab.
            if (heroesDictionary.ContainsKey(resources[i].id))
            {
                heroesDictionary[resources[i].id].previewImage = resources[i].prewieImage;
                heroesDictionary[resources[i].id].lockedImage = resources[i].lockedImage;
                heroesDictionary[resources[i].id].teleportShadow = resources[i].teleport;
                heroesDictionary[resources[i].id].playerPrefab = resources[i].playerPrefab;
                heroesDictionary[resources[i].id].female = resources[i].female;
            }
        }
    }

    void LoadHeroesStates()
    {
        // Reverses SaveHeroes: the Base64 text becomes bytes again, which are read as a
        // FlatBuffers root.
        ByteBuffer buffer = new ByteBuffer(Convert.FromBase64String(MyPlayerPrefs_CS.GetString(FILE_NAME)));
        HeroesData_FB heroesData = HeroesData_FB.GetRootAsHeroesData_FB(buffer);
        selectedHeroID = heroesData.SelectedHero;

        for (int i = 0; i < heroesData.HeroesLength; i++)
        {
            // Saved ids missing from the JSON are ignored, and heroes absent from the save keep
            // level 0 and stay locked.
            if (heroesDictionary.ContainsKey(heroesData.GetHeroes(i).Id))
            {
                heroesDictionary[heroesData.GetHeroes(i).Id].upgradeLevel = heroesData.GetHeroes(i).UpgradeLevel;
                heroesDictionary[heroesData.GetHeroes(i).Id].unlocked = heroesData.GetHeroes(i).Unlocked;
            }
        }
    }

    public void SaveHeroes()
    {
        // FlatBuffers writes back to front, so each Hero_FB table must be finished before the
        // vector and the root table that reference it are started.
        FlatBufferBuilder builder = new FlatBufferBuilder(1);

        Offset<Hero_FB>[] offsetArray = new Offset<Hero_FB>[heroesSortByID.Length];
        for (int i = 0; i < heroesSortByID.Length; i++)
        {
            Hero_FB.StartHero_FB(builder);
            Hero_FB.AddId(builder, heroesSortByID[i].id);
            Hero_FB.AddUpgradeLevel(builder, heroesSortByID[i].upgradeLevel);
            Hero_FB.AddUnlocked(builder, heroesSortByID[i].unlocked);
            offsetArray[i] = Hero_FB.EndHero_FB(builder);
        }

        var heroesOffset = HeroesData_FB.CreateHeroesVector(builder, offsetArray);

        HeroesData_FB.StartHeroesData_FB(builder);
        HeroesData_FB.AddSelectedHero(builder, selectedHeroID);
        HeroesData_FB.AddHeroes(builder, heroesOffset);
        Offset<HeroesData_FB> pos = HeroesData_FB.EndHeroesData_FB(builder);
        HeroesData_FB.FinishHeroesData_FBBuffer(builder, pos);

        // The finished bytes start at DataBuffer.Position and span builder.Offset bytes; only that
        // slice is Base64-encoded.
        using (MemoryStream ms = new MemoryStream(builder.DataBuffer.ToFullArray(), builder.DataBuffer.Position, builder.Offset))
        {
            MyPlayerPrefs_CS.SetString(FILE_NAME, Convert.ToBase64String(ms.ToArray()));
        }

    }

    public bool SetCurrentHero(int id)
    {
        if (heroesDictionary.ContainsKey(id))
        {
            // The multipliers are recomputed before OnSetHero fires, so listeners read the new
            // hero's values.
            selectedHeroID = id;
            SetSkillsMultipliers();
            if (OnSetHero != null)
            {
                OnSetHero(heroesDictionary[id]);
            }
            SaveHeroes();
            return true;
        }
        return false;
    }

    void SetSkillsMultipliers()
    {
        // Linear interpolation by level: minPower 1, maxPower 3 at level 5 of 10 gives 1 + 5 × 2 /
        // 10 = 2. The float difference makes the division fractional.
        _powerMultiplier = CurrentHero.minPower + ((CurrentHero.upgradeLevel * (CurrentHero.maxPower - CurrentHero.minPower)) / UpgradeLevels);
        _coinMultiplier = CurrentHero.minCoins + ((CurrentHero.upgradeLevel * (CurrentHero.maxCoins - CurrentHero.minCoins)) / UpgradeLevels);
        _dragonsMultiplier = CurrentHero.minDragons + ((CurrentHero.upgradeLevel * (CurrentHero.maxDragons - CurrentHero.minDragons)) / UpgradeLevels);
        _griffinMultiplier = CurrentHero.minGriffin + ((CurrentHero.upgradeLevel * (CurrentHero.maxGriffin - CurrentHero.minGriffin)) / UpgradeLevels);

    }

    public bool UnlockHero(int id)
    {
        // Needs a known id and enough coins; otherwise nothing changes and false is returned.
        if (heroesDictionary.ContainsKey(id) && GameController_CS.Instance.GetCoins() >= heroesDictionary[id].unlockPrice)
        {
            heroesDictionary[id].unlocked = true;
            GameController_CS.Instance.SetCoins(-heroesDictionary[id].unlockPrice);
            SFXManagerVeltenor_CS.Instance.PowerUp();

            GoogleAnalytics.Instance.LogScreen("Hero_Unlocked_" + heroesDictionary[id].name);
            Social_CS.Instance.HeroUnlocked(id);
			SaveHeroes();
            if (OnUnlockHero != null)
            {
                OnUnlockHero(id);
            }
            return true;
        }
        return false;
    }

    public int GetHeroUpgradePrice(int id)
    {
        // The price grows linearly with the next level, so pricePerLv 100 at level 2 costs 300.
        // The id is used as an array index.
        return heroesSortByID[id].pricePerLv * (heroesSortByID[id].upgradeLevel + 1);
    }

    public bool UpgradeHero(int id)
    {
        // Levels stop at UpgradeLevels, and at the cap the call returns false even with enough
        // coins. Unlike SetCurrentHero, this does not recompute the multipliers.
        if (GameController_CS.Instance.GetCoins() >= GetHeroUpgradePrice(id) &&
            heroesSortByID[id].upgradeLevel < UpgradeLevels)
        {
            GameController_CS.Instance.SetCoins(-GetHeroUpgradePrice(heroesSortByID[id].id));
            heroesSortByID[id].upgradeLevel++;
            SFXManagerVeltenor_CS.Instance.PowerUp();

            Social_CS.Instance.HeroUpgrade(id, heroesSortByID[id].upgradeLevel);
            SaveHeroes();
            return true;
        }
        return false;
    }
}

[Serializable]
public class HerosData
{
    /// <summary>
    /// JsonUtility cannot parse a top-level array, so the JSON must wrap the list in a heroes
    /// field.
    /// </summary>
    public Hero_CS[] heroes;
}

[Serializable]
public class Hero_CS
{
    public int id;
    public string name;
    public float minPower;
    public float maxPower;
    public float minCoins;
    public float maxCoins;
    public float minDragons;
    public float maxDragons;
    public float minGriffin;
    public float maxGriffin;
    public int pricePerLv;
    public int unlockPrice;

    /// <summary>
    /// JsonUtility ignores NonSerialized fields; they come from the resource asset or from the
    /// saved state.
    /// </summary>
    [NonSerialized]
    public bool female;
    [NonSerialized]
    public Sprite previewImage;
    [NonSerialized]
    public Sprite lockedImage;
    [NonSerialized]
    public Sprite teleportShadow;
    [NonSerialized]
    public GameObject playerPrefab;
    [NonSerialized]
    public int upgradeLevel = 0;
    [NonSerialized]
    public bool unlocked = false;
}
