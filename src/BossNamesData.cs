using System;

// Read with JsonUtility from Resources/BossNamesData.
[Serializable]
public class BossNamesData
{
    public string[] names;
}
