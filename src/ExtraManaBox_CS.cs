/*
 * Row of extra mana icons. SetUnlocked makes the first UnlockedExtraMana icons opaque and dims the
 * rest, and SetFilled fills one icon for each mana above START_MANA. FillAMana and EmptyAMana move
 * the filled count up or down by one. Buying extra mana turns the bought icon opaque.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExtraManaBox_CS : MonoBehaviour
{
    [SerializeField] ManaIcon_CS[] _manaIcons;

    int _filledExtraManas;

    public int ActiveExtraManas { get { return _filledExtraManas; } }

    void Awake()
	{
		InAppManager_CS.Instance.PurchasedManager.OnBuyExtraMana += UnlockMana;
	}

    public void Initialize()
    {
        for (int m = 0; m < _manaIcons.Length; m++)
        {
            _manaIcons[m].Initialize();
        }
    }

    public void SetUnlocked()
    {        
        int m = 0;
        // m carries over, so the second loop dims only the icons after the unlocked ones.
        for (; m< GameController_CS.Instance.UnlockedExtraMana; m++)
        {
            _manaIcons[m].DoOpaque();
        }
        for (; m < _manaIcons.Length; m++)
        {
            _manaIcons[m].DoSemiTransparent();
        }
    }

    public void SetFilled()
    {        
        _filledExtraManas = 0;
        for(int m=0; m<GameController_CS.Instance.Mana - GameController_CS.START_MANA; m++)
        {
            _manaIcons[m].SetFillFast();
            _filledExtraManas++;
        }    
    }

    void UnlockMana(int index)
    {
        _manaIcons[index].DoOpaque();
    }

    public void FillAMana()
    {
        // Filling stops at the unlocked count.
        if(_filledExtraManas + 1 <= GameController_CS.Instance.UnlockedExtraMana)
        {
            _filledExtraManas++;
            _manaIcons[_filledExtraManas -1].SetFill(null);
        }
    }

    public void EmptyAMana(ManaIcon_CS.OnManaSet func)
    {        
        if (_filledExtraManas > 0)
        {
            _filledExtraManas--;
            // The icon emptied is the last filled one, at the new decremented count.
            _manaIcons[_filledExtraManas].SetEmpty(func);
        }
    }


    void OnDestroy()
	{
		InAppManager_CS.Instance.PurchasedManager.OnBuyExtraMana -= UnlockMana;
	}
}
