/*
 * Drives the home screen's four upgrade buttons and the hero and companion previews shown on them.
 * Awake fills the previews, and the hero and companion managers' events keep them current; those
 * handlers are added in Start and removed in OnDestroy. Each open method first records the pressed
 * button as the panel's default selection, then asks the GUI manager to open the matching upgrade
 * panel. Event triggers set up in Awake turn a button's glow on with a sound when it is selected
 * and off when it is deselected.
 */
using DG.Tweening;
using SpriteGlow;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Events;

public class HomePanel_CS : MonoBehaviour {

	[SerializeField] private Button _heroesButton;
	[SerializeField] private Button _bulletsButton;
	[SerializeField] private Button _leftCompanionButon;
	[SerializeField] private Button _rightCompanionButon;
	
	[SerializeField] private Image _heroImage;
	[SerializeField] private Image _leftCompanionPreview;
	[SerializeField] private Image _rightCompanionPreview;
	
	[SerializeField] private Color _notSelectedColor;
	[SerializeField] private Sprite _notSelectedSprite;
	
	public GlowMaterialScriplatble_CS glowAsset;
	
	private MainPanel_CS _panel;
	
	private HeroesManager_CS HeroManager { get { return GameController_CS.Instance.heroManager; } }
	private CompanionsManager_CS CompanionManager { get { return GameController_CS.Instance.companionsManager; } }
	private Companion_CS[] Companions { get { return CompanionManager.Companions; } }

	private void Awake()
	{
		_heroImage.overrideSprite = HeroManager.CurrentHero.previewImage;
		_panel = GetComponent<MainPanel_CS>();
		OnSetCompanion();

		SetEventTriggers();
		SetGlow();
	}

	private void Start()
	{
		HeroManager.OnSetHero += OnSetHero;
		CompanionManager.OnSetCompanion += OnSetCompanion;
	}

	public void OpenBulletsPopup()
	{
		_panel.defaultSelectedButton = _bulletsButton;
		GUI_Manager_CS.Instance.OpenBullets();
	}

	public void OpenHeroPopup()
	{
		_panel.defaultSelectedButton = _heroesButton;
		GUI_Manager_CS.Instance.OpenHeroes();
	}

	/// <summary>
	/// isLeft picks both the button recorded and the companion slot that is opened.
	/// </summary>
	public void OpenCompanionsPopup(bool isLeft)
	{
		if (isLeft)
		{
			_panel.defaultSelectedButton = _leftCompanionButon;
		}
		else
		{
			_panel.defaultSelectedButton = _rightCompanionButon;
		}
		
		GUI_Manager_CS.Instance.OpenCompanion(isLeft ? CompanionPosition.Left : CompanionPosition.Right);
	}
	
	private void OnSetHero(Hero_CS hero)
	{
		_heroImage.overrideSprite = hero.previewImage;
	}

	/// <summary>
	/// Each slot shows its companion's preview untinted, or the placeholder sprite tinted with the
	/// not-selected color when the slot is empty. Awake also calls this to set the first state.
	/// </summary>
	private void OnSetCompanion()
	{
		if (CompanionManager.LeftCompanion != null)
		{
			_leftCompanionPreview.overrideSprite = CompanionManager.LeftCompanion.PreviewImage;
			_leftCompanionPreview.color = Color.white;
		}
		else
		{
			_leftCompanionPreview.overrideSprite = _notSelectedSprite;
			_leftCompanionPreview.color = _notSelectedColor;
		}
		
		if (CompanionManager.RightCompanion != null)
		{
			_rightCompanionPreview.overrideSprite = CompanionManager.RightCompanion.PreviewImage;
			_rightCompanionPreview.color = Color.white;
		}
		else
		{
			_rightCompanionPreview.overrideSprite = _notSelectedSprite;
			_rightCompanionPreview.color = _notSelectedColor;
		}
	}

	/// <summary>
	/// Waits until the panel is open and no upgrade menu covers it, then pulses the buttons in turn
	/// with a sound each: bullets to 1.15x, heroes to 1.05x, then the left and right companions to
	/// 1.1x. Each pulse is a two-loop yoyo lasting 0.4 s (0.2 s out, 0.2 s back). Because the gaps
	/// are only 0.35 s and 0.2 s, neighbouring pulses overlap.
	/// </summary>
	private IEnumerator ButtonsPulseRoutine()
	{
		yield return new WaitUntil(() => _panel.IsOpen && !GUI_Manager_CS.Instance.IsAUpgradeMenuOpened);
		yield return new WaitForSeconds(0.1f);
		
		_bulletsButton.transform.DOScale(Vector3.one * 1.15f, 0.2f).SetLoops(2, LoopType.Yoyo);
		SFXManagerVeltenor_CS.Instance.PopupClose();
		yield return new WaitForSeconds(0.35f);

		_heroesButton.transform.DOScale(Vector3.one * 1.05f, 0.2f).SetLoops(2, LoopType.Yoyo);
		SFXManagerVeltenor_CS.Instance.PopupClose();
		yield return new WaitForSeconds(0.2f);

		_leftCompanionButon.transform.DOScale(Vector3.one * 1.1f, 0.2f).SetLoops(2, LoopType.Yoyo);
		SFXManagerVeltenor_CS.Instance.PopupClose();
		yield return new WaitForSeconds(0.2f);

		_rightCompanionButon.transform.DOScale(Vector3.one * 1.1f, 0.2f).SetLoops(2, LoopType.Yoyo);
		SFXManagerVeltenor_CS.Instance.PopupClose();
		yield return new WaitForSeconds(5.0f);
		
		// Each round starts a fresh coroutine and checks the wait condition again. The cycle
		// repeats every 5 s after the last pulse for as long as the component keeps running
		// coroutines.
		StartCoroutine(ButtonsPulseRoutine());
	}
	
	private void OnDestroy()
	{
		HeroManager.OnSetHero -= OnSetHero;
		CompanionManager.OnSetCompanion -= OnSetCompanion;
	}

	/// <summary>
	/// Gives each of the four button images the glow asset, which the selection handlers switch on
	/// and off.
	/// </summary>
	private void SetGlow()
	{
		_heroesButton.GetComponent<Image>().AddGlow(glowAsset);
		_bulletsButton.GetComponent<Image>().AddGlow(glowAsset);
		
		_leftCompanionButon.GetComponent<Image>().AddGlow(glowAsset);
		_rightCompanionButon.GetComponent<Image>().AddGlow(glowAsset);
	}
	
	private void SetEventTriggers()
	{
		_heroesButton.gameObject.AddEventTrigger(OnSelection, OnDeselection);
		_bulletsButton.gameObject.AddEventTrigger(OnSelection, OnDeselection);
		_leftCompanionButon.gameObject.AddEventTrigger(OnSelection, OnDeselection);
		_rightCompanionButon.gameObject.AddEventTrigger(OnSelection, OnDeselection);
	}
	
	/// <summary>
	/// Expects a SpriteImageGlow on the selected button and switches it on along with a selection
	/// sound.
	/// </summary>
	private void OnSelection(GameObject b)
	{
		b.GetComponent<SpriteImageGlow>().enabled = true;
		SFXManagerVeltenor_CS.Instance.ButtonSelection();
	}
	
	private void OnDeselection(GameObject b)
	{
		b.GetComponent<SpriteImageGlow>().enabled = false;
	}
	
}
