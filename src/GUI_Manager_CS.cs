/*
 * Keeps one UI controller alive across scenes and coordinates the menus, upgrade panels, input
 * blocking and controller selection. Awake claims the singleton slot and hooks scene load and
 * unload. Each load removes extra event systems, resets state and gives focus back to the start
 * menu when no panel is open. Input is blocked through a counter that BlockScreen raises and
 * UnblockScreen lowers, and Update forces it open after more than six unscaled seconds of
 * blocking. The three upgrade panels share a dimming image and an opened flag, which is cleared
 * shortly after they all close. LateUpdate restores the last selection whenever the event system
 * loses it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Lean.Touch;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GUI_Manager_CS : MonoBehaviour
{
	/// <summary>
	/// Set by the first instance to wake; any later instance destroys itself in Awake.
	/// </summary>
	private static GUI_Manager_CS _instance; // Singleton
	public static GUI_Manager_CS Instance
	{
		get { return _instance; }
	}
	
	public System.Action OnBannerHide;
	public System.Action OnUpgradePanelClose;
	public System.Action OnSplash;
	
	public const float IPHONEX_HEAD = 30f;

	[SerializeField] private SplashMenu_CS _splashMenu;
	[SerializeField] private OptionMenu_CS _optionMenu;

	[SerializeField] private Canvas _canvasUpgrades;

	[SerializeField] private BulletsUpgrades_CS _bullets;
	[SerializeField] private HeroUpgrades_CS _heroes;
	[SerializeField] private CompanionsUpgrades_CS _companions;
	
	[SerializeField] private ConnectingScreen_CS _connectingScreen;
	[SerializeField] private LeanTouch _leanTouch;
	
	[SerializeField] private Image _blackImage;
	
	[SerializeField] private NoBannerMenuDown_CS _banner;
	
	private EventSystem _eventSystem;
	/// <summary>
	/// Number of BlockScreen calls still waiting for an unblock; input stays disabled while it is
	/// above zero.
	/// </summary>
	private int _disableTouchCalls;
	private bool _showedAnAutoOpenPanel;
	
	private Queue<IPanel_CS> _panels = new Queue<IPanel_CS>();
	/// <summary>
	/// Open popups keyed by their hash code, so adding the same popup twice keeps one entry and
	/// removing an absent one does nothing.
	/// </summary>
	private Dictionary<int, PopupPanel_CS> _openedPopups = new Dictionary<int, PopupPanel_CS>();
	
	private StartMenuManager_CS _startmenu;

	/// <summary>
	/// Unscaled seconds since the latest BlockScreen, used for the block timeout. Each new block
	/// resets it to zero.
	/// </summary>
	private float _delta;
	private const int MAX_BLOCK_TIME = 6;

	public int BannerHeight
	{
		get { return _banner.bannerHeight; }
	}
	
	public int NoBannerHeight
	{
		get { return _banner.noBannerHeight; }
	}

	public bool ShowedAnAutoOpenPanel
	{
		get { return _showedAnAutoOpenPanel; }
	}

	private bool _is_18_9;
	
	private bool _upgradesOpened;
	public bool IsSplashOpened { get { return _splashOpened; } }
	private bool _splashOpened;
	
	public bool IsOptionsOpened { get { return _optionsOpened; } }
	private bool _optionsOpened;
	
	public bool IsAPopupOpened
	{
		get { return _openedPopups.Count > 0; }
	}
	
	public bool IsAUpgradeMenuOpened 
	{ 
		get { return _upgradesOpened; }
	}
	
	/// <summary>
	/// True while any popup, upgrade panel, the splash or the options menu is open. Scene loads
	/// check it to decide whether the start menu gets focus back.
	/// </summary>
	public bool IsAPanelOpened
	{
		get { return IsAPopupOpened || IsAUpgradeMenuOpened || IsSplashOpened || IsOptionsOpened; }
	}

	public bool Is_18_19
	{
		get { return _is_18_9; }
	}

	#region Awake / Start / Update

	private void Awake()
	{
		// Singleton
		if (_instance == null)
		{
			_instance = this;
			// Survives scene loads, so its event system and panels persist from scene to scene.
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
			return;
		}
		
		var inputModule = GetComponentInChildren<StandaloneInputModule>();
		
		if(inputModule != null)
			Destroy(inputModule.gameObject);
		
		_eventSystem = GetComponentInChildren<EventSystem>();
		
		// Aspect is width over height. A 9:18 portrait screen gives exactly 0.5 and is not
		// flagged, while 1125x2436 gives about 0.46 and sets the flag.
		if (Camera.main.aspect < 0.5f)
		{
			_is_18_9 = true;
		}

		_connectingScreen.Init();

		_startmenu = FindObjectOfType<StartMenuManager_CS>();

		SceneManager.sceneLoaded += OnLoadingScene;
		SceneManager.sceneUnloaded += OnSceneUnloaded;

		_banner.OnBannerHide += BannerHide;
		
		// The splash counts as open from startup, so IsAPanelOpened stays true until
		// HideSplashMenu runs.
		_splashOpened = true;
		
		// PcBehaviours reads Back presses from the first Rewired player.
		_playerRewired = Rewired.ReInput.players.GetPlayer(0);
	}

	private void Start()
	{
		StartMenuManager_CS.Instance.IsOnFocus = false;
	}

	private void Update()
	{
		// While the connecting screen is up, neither Back handling nor the block timeout runs.
		if (_connectingScreen.IsOpen)
			return;
			
		PcBehaviours();
			
		// With no block held, this runs every frame. UnblockScreen takes the count to -1, clamps
		// it back to 0 and re-enables the event system and LeanTouch.
		if (_disableTouchCalls <= 0)
		{
			_disableTouchCalls = 0;
			UnblockScreen();
			return;
		}
		
		// The check runs before this frame's time is added. The unblock therefore happens on the
		// first frame after more than 6 unscaled seconds have built up since the last BlockScreen.
		if (_delta > MAX_BLOCK_TIME)
		{
			_delta = 0f;
			ForceUnblock();
		}

		_delta += Time.unscaledDeltaTime;
	}
	
	#endregion


	#region Main Menu Buttons Callback

	public void ShowSplasMenu()
	{
		if (StartMenuManager_CS.Instance != null)
		{
			StartMenuManager_CS.Instance.IsOnFocus = false;
		}
		
		_splashMenu.ShowSplash();
		_splashOpened = true;

		if (OnSplash != null)
			OnSplash();
	}

	/// <summary>
	/// Hiding the splash gives focus back to the start menu, shows the map, reselects the last
	/// level and also closes the options menu.
	/// </summary>
	public void HideSplashMenu()
	{
		_splashMenu.HideSplash();
		_splashOpened = false;

		if (StartMenuManager_CS.Instance != null)
		{
			StartMenuManager_CS.Instance.IsOnFocus = true;
			StartMenuManager_CS.Instance.ShowMap();
			StartMenuManager_CS.Instance.SelectLastLevel();
		}

		HideOptions();
	}

	public OptionMenu_CS ShowOptions()
	{
		if (StartMenuManager_CS.Instance != null)
		{
			StartMenuManager_CS.Instance.IsOnFocus = false;
		}
		
		_optionsOpened = true;
		_optionMenu.ShowOptions();
		
		return _optionMenu;
	}

	public void HideOptions()
	{
		_optionsOpened = false;
		_optionMenu.HideOptions();

		// Options opened from the splash hand selection back to the splash's last button.
		if (_splashOpened)
			_splashMenu.SelectLastButton();
	}

	/// <summary>
	/// Does nothing if bullets are already open. Otherwise it closes every upgrade panel with true,
	/// so the dim image and the opened flag stay, then dims the screen and opens bullets.
	/// OpenHeroes and OpenCompanion follow the same steps.
	/// </summary>
	public void OpenBullets()
	{
		if (_bullets.IsOpen)
			return;

		_upgradesOpened = true;

		CloseUpgradePanels(_upgradesOpened);
		BlackPanelFade();
		
		_bullets.Open();
	}

	public void OpenHeroes()
	{
		if (_heroes.IsOpen)
			return;

		_upgradesOpened = true;

		CloseUpgradePanels(_upgradesOpened);
		BlackPanelFade();
		
		_heroes.Open();
	}

	public void OpenCompanion(CompanionPosition position)
	{
		if (_companions.IsOpen)
			return;

		_upgradesOpened = true;

		CloseUpgradePanels(_upgradesOpened);
		BlackPanelFade();
		
		_companions.Open(position);
	}

	#endregion

	/// <summary>
	/// Closes all three upgrade panels. The Open methods pass true to switch panels, which keeps
	/// the dim image and _upgradesOpened. Passing false fades the dim image out over 0.3 s,
	/// disables it when the fade ends, and clears the flag 0.1 s later through WaitAllPanelClosed.
	/// </summary>
	public void CloseUpgradePanels(bool anUpgradeOpened)
	{
		_bullets.Close();
		_heroes.Close();
		_companions.Close();

		// A panel opened meanwhile drops the pending clear of a close.
		StopCoroutine("WaitAllPanelClosed");
		if (!anUpgradeOpened)
		{
			_blackImage.DOKill();
			_blackImage.DOFade(0f, 0.3f).OnComplete(() => { _blackImage.enabled = false; });
			// Started by name so that the StopCoroutine by name above can cancel it. Unity only
			// stops coroutines by name when they were started by name.
			StartCoroutine("WaitAllPanelClosed");
		}
	}

	IEnumerator WaitAllPanelClosed()
	{
		yield return new WaitForSeconds(0.1f);

		// Cleared before the event fires, so OnUpgradePanelClose listeners already see
		// IsAUpgradeMenuOpened as false.
		_upgradesOpened = false;

		if (OnUpgradePanelClose != null)
			OnUpgradePanelClose();
	}

	private void BlackPanelFade()
	{
		// Killing tweens first cancels a running fade-out. Its completion would otherwise disable
		// the image after this fade-in starts.
		_blackImage.DOKill();
		_blackImage.enabled = true;
		_blackImage.DOFade(0.7f, 0.3f);
	}

	public void ShowConnectingScreen(bool noConnection)
	{
		BlockScreen();

		if(noConnection)
		{
			// ForceUnblock is handed to the connecting screen as its callback, which clears the
			// block raised above.
			_connectingScreen.ShowNoConnection(2.0f, ForceUnblock);
		}
		else
		{
			_connectingScreen.Show();
		}
	}

	public void AddToOpenedPopups(PopupPanel_CS popup)
	{
		var hash = popup.GetHashCode();
		if (!_openedPopups.ContainsKey(hash))
		{
			_openedPopups.Add(hash, popup);
		}
	}

	public void RemoveFromOpenedPopups(PopupPanel_CS popup)
	{
		var hash = popup.GetHashCode();
		if (_openedPopups.ContainsKey(hash))
		{
			_openedPopups.Remove(hash);
		}
	}

	public void HideConnectinScreen()
	{
		_connectingScreen.Hide();
		// Clears every pending block, not only the one from ShowConnectingScreen.
		ForceUnblock();
	}


	#region Control Behaviours / Back Action

	/// <summary>
	/// Blocks nest. Two calls raise the count to 2. The first UnblockScreen leaves 1 and input
	/// stays off, and the second reaches 0 and re-enables the event system and LeanTouch. Each
	/// block also restarts the timeout.
	/// </summary>
	public void BlockScreen()
	{
		_delta = 0f;
		_disableTouchCalls++;
		_eventSystem.enabled = false;
		_leanTouch.enabled = false;
	}

	public void UnblockScreen()
	{
		_disableTouchCalls--;

		if(_disableTouchCalls <= 0)
		{
			_disableTouchCalls = 0;
			_eventSystem.enabled = true;
			_leanTouch.enabled = true;
		}
	}

	/// <summary>
	/// Zeroes the count, so the UnblockScreen that follows goes to -1, clamps and re-enables input
	/// however many blocks were pending.
	/// </summary>
	public void ForceUnblock()
	{
		_disableTouchCalls = 0;
		UnblockScreen();
	}

	public void SetShowingPanel()
	{
		_showedAnAutoOpenPanel = true;
	}

	public void EnableLeanTouch(bool activate)
	{
		if (activate)
			_leanTouch.enabled = true;
		else
			_leanTouch.enabled = false;
	}

	/// <summary>
	/// Runs on every scene load. It points the upgrade canvas at the new scene's main camera,
	/// closes the hero and companion panels at once, forgets popups and the auto-open flag, finds
	/// the start menu again (null where the scene has none) and clears any input block.
	/// </summary>
	private void Reset()
	{
		_canvasUpgrades.worldCamera = Camera.main;
		
		_heroes.CloseFast();
		_companions.CloseFast();

		_showedAnAutoOpenPanel = false;

		_startmenu = FindObjectOfType<StartMenuManager_CS>();
		
		_openedPopups.Clear();
		
		_leanTouch.enabled = true;
		
		ForceUnblock();
	}

	#region EventSystem Management

	/// <summary>
	/// The remembered selections point at the unloaded scene's objects, so they are dropped.
	/// </summary>
	private void OnSceneUnloaded(Scene s)
	{
		_lastSelectableSelected = null;
		_2lastSelectableSelected = null;
	}

	private void OnLoadingScene(Scene s, LoadSceneMode m)
	{
		// Destroys every EventSystem except the persistent one, so a scene's own event system
		// cannot compete with it.
		var ev = FindObjectsOfType<EventSystem>();
		
		foreach (var e in ev)
		{
			if (!e.Equals(_eventSystem))
			{
				Destroy(e.gameObject);
			}
		}

		Reset();

		if (_startmenu != null)
		{
			// The boss rush request is used once: its flag is cleared before showing, and only
			// while the server connection is up.
			if (GameController_CS.Instance.NeedShowBossRushPanel && 
				GameController_CS.Instance.serverDate.Connected)
			{
				GameController_CS.Instance.NeedShowBossRushPanel = false;
				_startmenu.ShowBossRush(true);
			}

			if (!IsAPanelOpened)
			{
				_startmenu.IsOnFocus = true;
				// Restarting cancels a pending selection left by an earlier load.
				StopCoroutine("WaitingEventSystemReady");
				StartCoroutine("WaitingEventSystemReady");
			}
		}
	}

	IEnumerator WaitingEventSystemReady()
	{
		// Selection waits until the event system has finished its current selection, because a new
		// selection during one is refused.
		yield return new WaitWhile(() => _eventSystem.alreadySelecting);
		
		_startmenu.SelectLastLevel(true);
	}
	
	private void BannerHide()
	{
		if (OnBannerHide != null)
			OnBannerHide();
	}

	/// <summary>
	/// Removing the handlers is harmless for duplicates destroyed in Awake, which never added them.
	/// </summary>
	private void OnDestroy()
	{
		SceneManager.sceneLoaded -= OnLoadingScene;
		SceneManager.sceneUnloaded -= OnSceneUnloaded;
	}

	private Rewired.Player _playerRewired;

	private void PcBehaviours()
	{
		// Back closes the options menu first and closes the upgrade panels only when options are
		// closed. Popups and the splash are not handled here.
		if (_playerRewired.GetButtonDown("Back"))
		{
			SFXManagerVeltenor_CS.Instance.ButtonClick();
			
			if (IsOptionsOpened)
			{
				HideOptions();
			}
			else if (IsAUpgradeMenuOpened)
			{
				CloseUpgradePanels(false);
			}
		}
	}

	#endregion

	#endregion


	#region Selection Management

	private GameObject _lastSelectableSelected;
	private GameObject _2lastSelectableSelected;

	/// <summary>
	/// Returns the selection held before the current one. After a restore in LateUpdate, it equals
	/// the restored object.
	/// </summary>
	public GameObject LastSelectedGO
	{
		get { return _2lastSelectableSelected; }
	}

	/// <summary>
	/// Keeps a selection for controller navigation. When the selection becomes empty, the last
	/// selected object is selected again with a click sound. When it changes, the history shifts:
	/// selecting A then B leaves _last as B and _2last as A.
	/// </summary>
	private void LateUpdate()
	{
		if (_eventSystem.currentSelectedGameObject == null)
		{
			if (_lastSelectableSelected != null)
			{
				SFXManagerVeltenor_CS.Instance.FakeButtonClick();
				
				_2lastSelectableSelected = _lastSelectableSelected;
				_eventSystem.SetSelectedGameObject(_lastSelectableSelected);
			}
		}
		else if (!_eventSystem.currentSelectedGameObject.Equals(_lastSelectableSelected))
		{
			_2lastSelectableSelected = _lastSelectableSelected;
			_lastSelectableSelected = _eventSystem.currentSelectedGameObject;
		}
	}

	#endregion
}
