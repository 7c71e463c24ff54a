using UnityEngine;
using UnityEngine.UI;

// Starts the week's boss fight; a fight costs one mana, and a defeated boss cannot be fought.
public class FightButton_CS : MonoBehaviour
{
    Button _button;

    GameController_CS GameController => GameController_CS.Instance;

    void Awake()
    {
        _button = GetComponent<Button>();
    }

    void Update()
    {
        _button.interactable = GameController.Mana > 0 && !GameController.BossDefeated;
    }

    public void OnButtonClick()
    {
        GameController.LoadBossRush();
    }
}
