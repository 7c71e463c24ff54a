/*
 * Drives the bullet upgrade panel. Opening it refreshes the description and price and enables the
 * bullet preview, and a click spends coins to raise the game controller's bullet index by one. The
 * price and the button's interactable state are recomputed after each upgrade. While the panel is
 * open they are also recomputed whenever the OnSetCoins event fires. Start must run before Open,
 * since it looks up the panel component and caches the button glow.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BulletsUpgrades_CS : MonoBehaviour
{
    
    const float ANIMATION_DURATION = 0.2f;

	[SerializeField]
	BulletsDescription_CS _bulletsDescription;

	[SerializeField]
	VerticalLayoutGroup _verticalLayout;

    [SerializeField]
	Text _price;

    [SerializeField]
	Button _upgradeButton;

    [SerializeField]
	ShootBullets_CS _shootBullets;

    UpgradesPanel_CS _upgradePanel;
    public bool IsOpen => _upgradePanel.IsOpen;

    public GlowMaterialScriplatble_CS glowAsset;
    SpriteGlow.SpriteImageGlow _buttonGlow;

    int Coins => GameController_CS.Instance.GetCoins();

    int Bullet { get { return GameController_CS.Instance.Bullet; } 
        set { GameController_CS.Instance.Bullet = value; } }

    void Start()
    {
        _upgradePanel = GetComponent<UpgradesPanel_CS>();
 
		GameController_CS.Instance.OnSetCoins += OnSetCoins;
        _bulletsDescription.InitDescription();

        _upgradeButton.gameObject.AddEventTrigger(OnSelect, OnDeselect);
        _buttonGlow = _upgradeButton.GetComponent<Image>().AddGlow(glowAsset);
        _buttonGlow.enabled = false;
    }

  
    public void Open()
    {
        _upgradePanel.Open();

        // Clamps the preview index to the last wave: with 5 waves and Bullet at 4, both arguments
        // come from wave 4.
        int nextIndex = (Bullet + 1 < G_CS.ResoucesData.bulletWaves.Length - 1 ? Bullet + 1 : G_CS.ResoucesData.bulletWaves.Length - 1);
        _bulletsDescription.SetDescription(G_CS.ResoucesData.bulletWaves[Bullet].GetPower(),
                G_CS.ResoucesData.bulletWaves[nextIndex].GetPower());

        SetPriceAndButtons();
        _shootBullets.Enable();

    }

	public void Close()
	{
        _upgradePanel.Close();
        _shootBullets.Disable();
	}

    public void CloseFast()
    {
        _upgradePanel.CloseFast();
        _shootBullets.Disable();
    }

    void SetPriceAndButtons()
    {
        _price.text = GetUpgradePrice().ToString();

        // The button is enabled only when the coins cover the price and a higher wave exists.
        if (Coins >= GetUpgradePrice() && Bullet < G_CS.ResoucesData.bulletWaves.Length - 1)
            _upgradeButton.interactable = true;
        else
            _upgradeButton.interactable = false;
    }

    /// <summary>
    /// Integer division adds 50 to the per-level rate every five levels: Bullet 0 costs 1*150=150,
    /// Bullet 4 costs 5*200=1000, Bullet 9 costs 10*250=2500.
    /// </summary>
    int GetUpgradePrice()
    {
        return ((Bullet + 1) * (150 + (50 * ((Bullet + 1) / 5))));
    }

    public void OnUpgradeButtonClick()
    {
        //Hay suficientes caramelos
        if (Coins >= GetUpgradePrice() && Bullet < G_CS.ResoucesData.bulletWaves.Length - 1)
        {
            // SetCoins gets the negated price before the index is raised, so the charge is the
            // price of the level being left.
            GameController_CS.Instance.SetCoins(-GetUpgradePrice());
            Bullet += 1;

            int nextIndex = (Bullet + 1 < G_CS.ResoucesData.bulletWaves.Length - 1 ? Bullet + 1 : G_CS.ResoucesData.bulletWaves.Length - 1);
            _bulletsDescription.SetDescription(G_CS.ResoucesData.bulletWaves[Bullet].GetPower(),
                    G_CS.ResoucesData.bulletWaves[nextIndex].GetPower());

            SetPriceAndButtons();

            SFXManagerVeltenor_CS.Instance.PowerUp();
        }
    }

    void OnSetCoins()
    {
        if (_upgradePanel.IsOpen)
        {
            SetPriceAndButtons();
        }
    }

   
    void OnDestroy()
    {
        GameController_CS.Instance.OnSetCoins -= OnSetCoins;
    }

    void OnSelect(GameObject g)
    {
        _buttonGlow.enabled = true;
        SFXManagerVeltenor_CS.Instance.ButtonSelection();
    }

    void OnDeselect(GameObject g)
    {
        _buttonGlow.enabled = false;
    }
}
