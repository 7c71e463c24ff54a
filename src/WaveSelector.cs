/*
 * Debug controls: the A and S keys or public handlers step the player's bullet index down or up,
 * set coins or a test level, and the object deactivates itself when the game controller raises
 * OnPlay.
 */
using UnityEngine;
using UnityEngine.UI;

public class WaveSelector : MonoBehaviour
{
    InputField levelField;
    void Start()
    {
        // Paired with the unsubscribe in OnDestroy.
        GameController_CS.Instance.OnPlay += Disable;
        levelField = GetComponentInChildren<InputField>();
    }

    void Update(){

        if (Input.GetKeyDown(KeyCode.A)) {
            PrevWave();
        }
        if (Input.GetKeyDown(KeyCode.S)) {
            NextWave();
        }
    }

    public void NextWave() {
        Player_CS.Instance.SetBulletIndex(Player_CS.Instance.GetBulletType() + 1);
    }
    public void PrevWave() {
        Player_CS.Instance.SetBulletIndex(Player_CS.Instance.GetBulletType() - 1);
    }

    public void Coins() {
        GameController_CS.Instance.SetCoins(10000000);
    }

    void Disable() {
        gameObject.SetActive(false);
    }
    void OnDestroy() {
        GameController_CS.Instance.OnPlay -= Disable;
    }
    public void SetLevel() {
        // int.Parse throws on empty or non-numeric text, leaving testLevel unchanged.
        GameController_CS.Instance.testLevel = int.Parse(levelField.text);
    }
}
