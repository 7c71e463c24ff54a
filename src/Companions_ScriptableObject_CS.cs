using UnityEngine;

[CreateAssetMenu(fileName = "CompanionAsset", menuName = "CompanionAsset")]
public class Companions_ScriptableObject_CS : ScriptableObject
{    
    /// <summary>
    /// Static data for every companion; its index is the id used by CompanionsManager_CS.
    /// </summary>
    public Companion_CS[] companions;
}
