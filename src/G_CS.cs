using UnityEngine;

/// <summary>
/// Global save keys and the shared resources asset (Resources/Resouces).
/// </summary>
public static class G_CS
{
    public const string EXTRA_MANA_BOUGHT = "ExtraManaBought";
    public const string MAGNET_TIME = "MagnetTime";
    public const string GRIFFIN_TIME = "GriffinTime";
    public const string SHIELD_TIME = "ShieldTime";

    public static Resources_ScriptableObject ResoucesData
    {
        get { return Resources.Load<Resources_ScriptableObject>("Resouces"); }
    }
}
