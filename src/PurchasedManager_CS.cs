/*
 * Exposes purchase flags through read-only properties and records two kinds of purchase in
 * MyPlayerPrefs_CS: extra mana tiers and chest slots. Each of these reports true only the first
 * time a given index is bought, raising its event and applying its effect then, and false on
 * repeats.
 */
using System;
using UnityEngine;

public class PurchasedManager_CS : MonoBehaviour {

    public Action<int> OnBuyExtraMana;
    public Action<int> OnChestSlotBought;
    private bool _magnetBought;

    public bool IsMagnetBought {
        get { return _magnetBought;  }
    }

    private bool _shieldBought;

    public bool IsShieldBought
    {
        get { return _shieldBought; }
    }

    private bool _griffinBought;

    public bool IsGriffinBought
    {
        get { return _griffinBought; }
    }


    private bool _doubleCoinsBought;
    public bool IsDoubleCoinsBought {
        get { return _doubleCoinsBought; }
    }

    private bool _bundle01Bought;
    public bool IsBundle01Bought
    {
        get { return _bundle01Bought; }
    }

    private bool _bundle02Bought;
    public bool IsBundle02Bought
    {
        get { return _bundle02Bought; }
    }

    private bool _bundle03Bought;
    public bool IsBundle03Bought
    {
        get { return _bundle03Bought; }
    }

    private bool _bundle04Bought;
    public bool IsBundle04Bought
    {
        get { return _bundle04Bought; }
    }

    private int _unlockedExtraMana;
    public int UnlockedExtraMana
    {
        get { return _unlockedExtraMana; }
    }

    /// <summary>
    /// Three tiers, so index must be 0 to 2; any other value throws IndexOutOfRangeException.
    /// </summary>
    private bool[] _extraManaBought = new bool[3];
 

    public void Init() {
    }



    public void SetMagnetBought()
    {
    }

    public void SetShieldBought()
    {
    }

    public void SetGriffinBought()
    {
    }

    public void SetDoubleCoinsBought()
    {
    }

    public void SetBundle01Bought()
    {
    }

	public void SetBundle02Bought()
	{
    }

		public void SetBundle03Bought()
	{
	}


	public void SetBundle04Bought()
	{
	}

    public bool SetExtraManaBought(int index) {

        // Checked against this in-memory array, not the saved prefs key, so the guard covers only
        // purchases made in this session's object.
        if (!_extraManaBought[index])
        {
            _extraManaBought[index] = true;

            _unlockedExtraMana++;
            MyPlayerPrefs_CS.SetInt(G_CS.EXTRA_MANA_BOUGHT + "_" + index, 1);

            if (OnBuyExtraMana != null)
            {
                OnBuyExtraMana(index);
            }
            // Runs after listeners are notified, setting mana to 5 plus the controller's unlocked
            // count.
            GameController_CS.Instance.SetMana(5 + GameController_CS.Instance.UnlockedExtraMana);
            return true;
        }
        return false;
    }

    public bool SetChestSlotBought(int slot) {
        // The stored value 0 counts as not bought; the key is set to 1 before the event, so a
        // listener calling IsSlotBought already sees true.
        if(MyPlayerPrefs_CS.GetInt("it.prinetia.everwings.in_app_chest_slot_" + slot) == 0) {
            MyPlayerPrefs_CS.SetInt("it.prinetia.everwings.in_app_chest_slot_" + slot,1);
            SFXManagerVeltenor_CS.Instance.PowerUp();

            if(OnChestSlotBought != null) {
                OnChestSlotBought(slot);
            }
            return true;
        }
        return false;
    }

    public bool IsSlotBought(int slot) {
        // Only a stored value of exactly 1 counts as bought.
        if(MyPlayerPrefs_CS.GetInt("it.prinetia.everwings.in_app_chest_slot_" + slot) == 1) {
            return true;
        }
        return false;
    }
    
}
