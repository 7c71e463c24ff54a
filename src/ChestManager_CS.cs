using System;
using UnityEngine;

/// <summary>
/// The map chest of each level: parts taken in play (whole at 4) and how many new chests it had.
/// </summary>
public class ChestManager_CS : MonoBehaviour
{
    const int CHEST_PARTS = 4;

    LevelChest_CS[] _levels;

    // 1-based: Levels[1] is level 1.
    public LevelChest_CS[] Levels { get { return _levels; } }

    public void Initialize()
    {
        _levels = new LevelChest_CS[GameController_CS.Instance.Levels + 1];
        for (int i = 0; i < _levels.Length; i++)
        {
            _levels[i] = new LevelChest_CS();
            _levels[i].level = i;
            _levels[i].parts = MyPlayerPrefs_CS.GetInt("ChestParts" + i);
            _levels[i].restarts = MyPlayerPrefs_CS.GetInt("ChestRestarts" + i);
        }
    }

    // A new chest on the level once the whole one has been opened.
    public void AssignLevelChest(int level)
    {
        _levels[level].parts = 0;
        _levels[level].restarts++;
        Save(_levels[level]);
    }

    public void TakeChest(int level)
    {
        if (_levels[level].parts < CHEST_PARTS)
            _levels[level].parts++;
        Save(_levels[level]);
    }

    void Save(LevelChest_CS chest)
    {
        MyPlayerPrefs_CS.SetInt("ChestParts" + chest.level, chest.parts);
        MyPlayerPrefs_CS.SetInt("ChestRestarts" + chest.level, chest.restarts);
    }
}

[Serializable]
public class LevelChest_CS
{
    public int level;
    public int parts;
    public int restarts;
}
