/*
 * Fills the bullet upgrade panel from the bullet wave prefabs. It sets the level label and a level
 * bar, and a power bar that runs from the first wave's power to the last wave's. The power line
 * shows the current and next power until the last wave is reached.
 */
using UnityEngine;
using UnityEngine.UI;

public class BulletsDescription_CS : MonoBehaviour
{
    [SerializeField]
    Text _level;

    [SerializeField]
    SkillBar_CS _powerBar, _levelBar;

    [SerializeField]
    Text _powerValue;

    GameObject[] BulletWaves => G_CS.ResoucesData.bulletWaves;
    int UpgradeLevels => BulletWaves.Length;

    int BulletLevel => GameController_CS.Instance.Bullet;

    public void InitDescription()
    {
        _levelBar.Init(UpgradeLevels + 1, UpgradeLevels, UpgradeLevels, false);
        _powerBar.Init(BulletWaves[UpgradeLevels - 1].GetPower(), BulletWaves[UpgradeLevels - 1].GetPower(), 
            UpgradeLevels - 1, true);
    }

    public void SetDescription(int power, int nextPower)
    {
        // Bullet is zero-based, so with 5 waves index 0 reads "LV 1/5" and index 4 reads "LV 5/5".
        _level.text = "LV " + (GameController_CS.Instance.Bullet + 1) + "/" + UpgradeLevels;

        float maxPower = BulletWaves[BulletWaves.Length - 1].GetPower();

        _levelBar.Set(BulletLevel + 1, 0, UpgradeLevels, BulletLevel < UpgradeLevels - 1);
        _powerBar.Set(BulletLevel, BulletWaves[0].GetPower(), maxPower, BulletLevel < UpgradeLevels - 1);

        if(BulletLevel < UpgradeLevels - 1)
            _powerValue.text = "POWER " + power + " -> " + nextPower;
        else
            _powerValue.text = "POWER " + power;
    }
}

static class BulletsExtensionMethods
{
    /// <summary>
    /// Reads the power from the PlayerBullets_CS component on a wave prefab, so every prefab in
    /// bulletWaves needs one.
    /// </summary>
    public static int GetPower(this GameObject w)
    {
        return w.GetComponent<PlayerBullets_CS>().GetBulletPower();
    }
}
