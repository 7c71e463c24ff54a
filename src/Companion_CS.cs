/*
 * Describes one companion. The serialized fields hold fixed asset data: prices, power, sprites and
 * prefabs. The non-serialized fields hold per-player state that CompanionsManager_CS loads,
 * changes and saves.
 */
using System;
using UnityEngine;

[Serializable]
public class Companion_CS {
    [SerializeField]
    int _id;

    [SerializeField]
    string _name;

    [SerializeField]
    int _pricePerLV;

    [SerializeField]
    int _unlockPrice;

    [SerializeField]
    float _power;

    [SerializeField]
    Sprite _previewImage;

    [SerializeField]
    Sprite _lockedImage;

    [SerializeField]
    Sprite _inGameImage;

    [SerializeField]
    GameObject _prefab;

    [SerializeField]
    GameObject _previewPrefab;

    /// <summary>
    /// Runtime state is kept out of the asset. upgradeLevel and unlocked are restored from the
    /// saved data, and inPosition is rebuilt from the saved left and right slot IDs.
    /// </summary>
    [NonSerialized]
    public int upgradeLevel;

    [NonSerialized]
    public bool unlocked;

    [NonSerialized]
    public CompanionPosition inPosition;

    public int Id { get { return _id; } }
    public string Name { get { return _name; } }
    public int PricePerLV { get { return _pricePerLV; } }
    public int UnlockPrice { get { return _unlockPrice; } }
    public float Power { get { return _power; } }
    public Sprite PreviewImage { get { return _previewImage; } }
    public Sprite LockedImage { get { return _lockedImage; } }
    public Sprite InGameImage { get { return _inGameImage; } }
    public GameObject Prefab { get { return _prefab; } }
}
