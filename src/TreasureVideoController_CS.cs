using UnityEngine;
using UnityEngine.UI;

// The popup of a whole map chest, with the coins it holds.
public class TreasureVideoController_CS : PopupPanel_CS
{
    [SerializeField] Text _coins;

    ChestMap_CS _chestMap;

    public void ShowPanelOldSystem(ChestMap_CS chestMap)
    {
        _chestMap = chestMap;
        _coins.text = chestMap.Coins.ToString();
        ShowPanel();
    }

    public void OnOpenButtonClick()
    {
        _chestMap.Open();
    }
}
