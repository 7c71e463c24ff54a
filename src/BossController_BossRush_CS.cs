/*
 * Boss-rush boss whose health comes from the saved boss-rush values in GameController_CS instead
 * of being fresh each fight. With a maximum of 1000 and 400 left, _hits starts at 600 and the
 * energy bar at 0.4 width. On death it spawns the explosion, stops player shooting, releases the
 * end-level coins if they weren't released yet, reports completion to BossRushGameController_CS
 * and destroys itself with its bullet container.
 */
using UnityEngine;

public class BossController_BossRush_CS : BossController_CS {

    GetServerDate_CS ServerDate { get { return GameController_CS.Instance.serverDate; } }

    public override void Initialize() {
        // Guarded so a second Initialize call doesn't recreate coins or reset the hit count.
        if (_isInitialized)
            return;

        _isInitialized = true;

        GameObject endLevelCoinsObj = GameObject.Find("EndLevelCoins");
        if (endLevelCoinsObj == null) {
            Debug.LogError("EndLevelCoins non trovato");
        } else {
            endLevelCoins = endLevelCoinsObj.GetComponent<EndLevelCoins_CS>();
            // Coins are set up with an empty prefab list here; they are released later through
            // EnableCoins.
            endLevelCoins.InstantiateEndLevelCoins(new GameObject[0]);
        }

        _life = GameController_CS.Instance.MaxBossRushHPLong;
        _hits = _life - GameController_CS.Instance.BossRushHPLong;

        // Week 10 at rank 2 passes 10 + 2 × 50 = 110 to BaseInit.
        BaseInit(ServerDate.WeekOfYear + GameController_CS.Instance.BossRushRank * 50);
    }

    protected override int GetGriffinDamage() {
        // Griffin damage scales with the player's bullet wave damage, 70 times it.
        return Player_CS.Instance.GetBulletWaveDamageMultipled() * 70;
    }

    protected override void CheckDeath() {
        // The death flag makes the death steps run once even if more hits arrive before
        // destruction.
        if (!death) {
            if (_hits >= _life) {
                death = true;

                if (explosion != null) {
                    GameObject instantiatedExplosion = Instantiate(explosion, transform.position, explosion.transform.rotation);
                    instantiatedExplosion.SetActive(true);
                }

                if (Player_CS.Instance != null) {
                    Player_CS.Instance.StartShooting(false);
                }

                if (!coinsShooted) {
                    endLevelCoins.EnableCoins(transform.position);
                }

                SFXManagerVeltenor_CS.Instance.BossDeath();
                
                BossRushGameController_CS.Instance.BossRushComplete();

                Destroy(bossBulletsContainer.gameObject);
                Destroy(gameObject);  

            } else {
                // Bar width shrinks linearly with hits: 1 − hits/life, e.g. 1 − 600/1000 = 0.4.
                float scaleX = 1f - (1f / _life) * _hits;
                energyBar.localScale = new Vector3(scaleX, energyBar.localScale.y, energyBar.localScale.z);
            }
        }
    }
}
