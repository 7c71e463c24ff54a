using UnityEngine;
using UnityEngine.UI;

// The chest beside a level button: it shows how many of its parts were taken in play; a whole
// chest opens the treasure popup, and opening it pays its coins and puts a new chest on the level.
public class ChestMap_CS : MonoBehaviour
{
    const int CHEST_PARTS = 4;

    [SerializeField] Text _parts;
    [SerializeField] Button _button;

    LevelsController_CS _levelsController;
    LevelChest_CS _chest;

    public int Coins => GameController_CS.Instance.Data.baseChest * _chest.level;

    public void Init(LevelsController_CS levelsController, LevelChest_CS chest)
    {
        _levelsController = levelsController;
        _chest = chest;
        _parts.text = chest.parts + "/" + CHEST_PARTS;
        _button.interactable = chest.parts == CHEST_PARTS;
    }

    public void OnButtonClick()
    {
        _levelsController.OpenPopupOldSystemChest(this);
    }

    public void Open()
    {
        GameController_CS.Instance.SetCoins(Coins);
        SFXManagerVeltenor_CS.Instance.PurchaseSound();
        _levelsController.AssignChest(_chest.level);
        _levelsController.CloseTrasurePanel();
    }
}
