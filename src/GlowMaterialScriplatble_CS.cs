using UnityEngine;

/// <summary>
/// Glow settings shared by the UI buttons that ExtensionMethods_CS.AddGlow lights up.
/// </summary>
[CreateAssetMenu(menuName = "GlowMaterial", fileName = "GlowMaterial")]
public class GlowMaterialScriplatble_CS : ScriptableObject
{
    public Color glowColor = Color.white;
    public float glowBrightness = 2f;
}
