/*
 * Runs the start menu as a single instance. It wires footer-button navigation across a fixed panel
 * array whose slot 0 is the map, opens panels with a fade, and moves between them from controller
 * input. _currentPanel is the shared cursor. It holds a slot index into _panels for footer panels,
 * or the markers -10, -20 and -30 for the daily reward, chest and FB requests panels, which sit
 * outside the array. Show methods set this cursor before calling ShowPanel, and the swap and Back
 * handlers in Update read it to decide where focus goes next.
 */
using Rewired;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;

public partial class StartMenuManager_CS : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; any later instance destroys its own game object.
    /// </summary>
    static StartMenuManager_CS _instance;
    public static StartMenuManager_CS Instance => _instance;

    public Action OnShowMap;
    public Action<int> OnShowingAPanel; 

    bool _showingMap = true;
    public bool ShowingMap => _showingMap;

    int _currentPanel = int.MinValue;

    public const float PANEL_ANIMATION = 0.3f;

    [SerializeField]
    RectTransform _topBar;

    [SerializeField]
    MainPanel_CS _storePanel, _bossPanel;
    public MainPanel_CS BossRushPanel => _bossPanel;

    [SerializeField]
    MainPanel_CS _homePanel, _endlessPanel, _steamLeaderboardPanel, _optionsPanel;

    [SerializeField]
    DailyReward.DR_GUIController_CS _dailyRewardsPanel;

    [SerializeField]
    DailyReward.DailyRewardController_CS _drController;

    [SerializeField]
    ChestSlots.ChestPanel_CS _chestPanel;

    [SerializeField]
    FB_RequestsPanel_CS _fbRequestsPanel;

    [SerializeField]
    LeaderboardButton_CS _leaderbordButton;

    [SerializeField]
    CanvasGroup _fade, _blackFade;

    [SerializeField]
    FooterButton_CS _mapButton;

    [SerializeField]
    ConnectingScreen_CS _connectingScreen;

    [SerializeField]
    NoBannerMenuDown_CS _footer;

    [SerializeField]
    RectTransform _contentMap, __mapToResizeTo18_9;

    [SerializeField]
    ToSplashMenuButton_CS _backButton;

    MainPanel_CS _lastOpenPanel;
   
    public bool IsOnFocus;
    private GetServerDate_CS ServerDate => GameController_CS.Instance.serverDate;

    MainPanel_CS[] _panels;
    public int CurrentPanel => _currentPanel;
    public MainPanel_CS[] Panels => _panels;

    /// <summary>
    /// Slot of the map in _panels; Awake sets it to 0, matching the null entry at the start of the
    /// array.
    /// </summary>
    int _mapIndex;
    Player _playerRewired;

    void Awake ()
    {
        if (_instance == null)
            _instance = this;
        else
        {
            Destroy (gameObject);
            return;
        }

        _mapIndex = 0;

        // Slot order fixes the swap order: map, home, endless, boss rush, leaderboard, options.
        // The store panel is not in the array, so SwapOnRight and SwapOnLeft never reach it.
        _panels = new MainPanel_CS[] { null, _homePanel, _endlessPanel, _bossPanel, _steamLeaderboardPanel, _optionsPanel };

        __mapToResizeTo18_9.localScale *= 1.1f;

        _playerRewired = ReInput.players.GetPlayer (0);

        _currentPanel = _mapIndex;
        // Links each footer button to its neighbours. The map slot gets null on its left and the
        // home button on its right. Other slots take the adjacent panel's button, or the map
        // button where that neighbour is the map slot, or null past the last slot, so options has
        // no right link.
        for (int i = 0; i < _panels.Length; i++)
        {
            if (i == _mapIndex)
            {
                _mapButton.SetButton (_mapIndex, i > 0 ? _panels[i - 1].Button : null, i < _panels.Length - 1 ? _panels[i + 1].Button : null);
                _mapButton.transform.SetAsLastSibling ();
            }
            else if (_panels[i] != null)
            {

                Button prev = i > 0 && _panels[i - 1] != null ? _panels[i - 1].Button : i - 1 == _mapIndex ? _mapButton.GetComponent<Button> () : null;
                Button next = i < _panels.Length - 1 && _panels[i + 1] != null ? _panels[i + 1].Button : i + 1 == _mapIndex ? _mapButton.GetComponent<Button> () : null;


                _panels[i].SetPanelAndButton (i, _mapIndex, prev, next);

            }
        }
        // Slot 0 is null, so the first button is the map button, and its left link is pointed at
        // the back button.
        Button firstButton;
        if (_panels[0] != null)
            firstButton = _panels[0].Button;
        else
            firstButton = _mapButton.GetComponent<Button> ();

        Navigation navigation = firstButton.navigation;
        navigation.selectOnLeft = _backButton.GetComponent<Button> ();
        firstButton.navigation = navigation;


        _footer.OnBannerHide += OnBannerHide;

        _blackFade.DeactivateCanvas ();
        _fade.DeactivateCanvas ();

        _mapButton.BigIcon ();
    }

    /// <summary>
    /// Opens the boss rush panel at startup only when the controller flags it and the server date
    /// is connected. The flag is cleared so a later Start does not open it again unless it is set
    /// anew.
    /// </summary>
    IEnumerator Start ()
    {
        //Abrir cartel de boss rush
        if(GameController_CS.Instance.NeedShowBossRushPanel && GameController_CS.Instance.serverDate.Connected)
        {
            GameController_CS.Instance.NeedShowBossRushPanel = false;
            ShowBossRush(true);
        }

        yield return null;
    }

    /// <summary>
    /// Returns early for the panel opened last, and for an auto-open panel once the GUI manager has
    /// already shown one. Otherwise it leaves map mode and switches the map button to its normal
    /// icon. It then fades in _fade over 0.3 s for a non-negative Index, or _blackFade over 0.6 s
    /// for a negative one, and raises OnShowingAPanel with the Index. Callers set _currentPanel
    /// before calling, so the cursor has moved even when this returns early.
    /// </summary>
    public void ShowPanel (MainPanel_CS panel)
    {
        if (_lastOpenPanel != null && _lastOpenPanel.Equals (panel))
            return;

        if (panel.IsAutoOpen && GUI_Manager_CS.Instance.ShowedAnAutoOpenPanel)
            return;


        _showingMap = false;

        _mapButton.NormalIcon ();

        if (panel.Index >= 0)
            EnableFade (_fade, PANEL_ANIMATION);
        else
            EnableFade (_blackFade, .6f);

        if (OnShowingAPanel != null)
            OnShowingAPanel (panel.Index);
    }

    void EnableFade (CanvasGroup cg, float duration)
    {
        cg.ActivateCanvas ();

        cg.DOKill ();
        cg.DOFade (1.0f, duration).SetEase (Ease.Linear);
    }

    public void ShowChestPanel ()
    {
        // -20 marks the chest panel in _currentPanel; a repeat call while it is current does
        // nothing.
        if (_currentPanel == -20)
            return;

        _currentPanel = -20;
        ShowPanel (_chestPanel);
    }

    public void ShowStore ()
    {
        if (_currentPanel == _storePanel.Index)
            return;

        _currentPanel = _storePanel.Index;
        ShowPanel (_storePanel);
    }

    public void ShowSteamLeaderboard ()
    {
        if (_currentPanel == _steamLeaderboardPanel.Index)
        {
            _steamLeaderboardPanel.HighlightDefaultButton ();
            return;
        }

        _currentPanel = _steamLeaderboardPanel.Index;
        ShowPanel (_steamLeaderboardPanel);
    }

    public void ShowBossRush (bool autoOpen)
    {
        if (_currentPanel == _bossPanel.Index)
        {
            _bossPanel.HighlightDefaultButton ();
            return;
        }

        _currentPanel = _bossPanel.Index;
        _bossPanel.SetAutoOpen (autoOpen);
        ShowPanel (_bossPanel);
    }

    /// <summary>
    /// The cursor moves to -10 even when the map is not showing, but the panel itself is only
    /// opened from the map; the FB requests panel follows the same rule with -30.
    /// </summary>
    public void ShowDailyReward (bool autoOpen)
    {
        if (_currentPanel == -10)
            return;

        _currentPanel = -10;
        _dailyRewardsPanel.SetAutoOpen (autoOpen);

        if (_showingMap)
            ShowPanel (_dailyRewardsPanel);
    }

    public void ShowFBRequests (bool autoOpen)
    {
        if (_currentPanel == -30)
            return;

        _currentPanel = -30;
        _fbRequestsPanel.SetAutoOpen (autoOpen);

        if (_showingMap)
            ShowPanel (_fbRequestsPanel);
    }

    /// <summary>
    /// A repeat call on the current panel re-highlights its default button instead of reopening it;
    /// endless, boss rush, leaderboard and options behave the same way.
    /// </summary>
    public void ShowHome ()
    {
        if (_currentPanel == _homePanel.Index)
        {
            _homePanel.HighlightDefaultButton ();
            return;
        }

        _currentPanel = _homePanel.Index;
        ShowPanel (_homePanel);
    }

    public void ShowEndless ()
    {
        if (_currentPanel == _endlessPanel.Index)
        {
            _endlessPanel.HighlightDefaultButton ();
            return;
        }

        _currentPanel = _endlessPanel.Index;
        ShowPanel (_endlessPanel);
    }

    public void ShowOptions ()
    {
        if (_currentPanel == _optionsPanel.Index)
        {
            _optionsPanel.HighlightDefaultButton ();
            return;
        }

        _currentPanel = _optionsPanel.Index;
        ShowPanel (_optionsPanel);
    }

    void OnShowingMap ()
    {
        _showingMap = true;

        if (OnShowMap != null)
            OnShowMap ();
    }

    /// <summary>
    /// Selects the map's last level only when no level button is remembered, the menu has focus and
    /// the cursor is on the map; in every other case it clears the remembered button.
    /// </summary>
    public void SelectLastLevel(bool fast = false)
    {
        MapController_CS mapController = GetComponentInChildren<MapController_CS>();

        if (mapController.lastButtonLevelSelected == null && IsOnFocus && _currentPanel == _mapIndex)
            mapController.SelectLastLevel(fast);
        else
            mapController.lastButtonLevelSelected = null;
    }

    /// <summary>
    /// Steps one slot right or left, held between 0 and the last slot, and opens whichever panel
    /// has that Index. Endless and boss rush need a connected server date; without one, the cursor
    /// moves onto the skipped slot and the method recurses so the step continues in the same
    /// direction. At either end the index stays put, so the current panel's Show method runs again.
    /// </summary>
    void SwipeMenuHorizontally (bool right)
    {
        int max = _panels.Length - 1;

        int index = _currentPanel;

        if (right)
        {
            if (_currentPanel < max)
                index += 1;
        }
        else
        {
            if (_currentPanel > 0)
                index -= 1;
        }
        Debug.Log(_currentPanel);
        Debug.Log(index);

        if (index == _homePanel.Index)
            ShowHome ();
        else if (index == _bossPanel.Index)
        {
            if (ServerDate.Connected)
                ShowBossRush(false);
            else
            {
                _currentPanel = index;
                SwipeMenuHorizontally (right);
            }
        }
        else if (index == _mapIndex)
            ShowMap ();
        else if (index == _endlessPanel.Index)
        {
            if (ServerDate.Connected)
                ShowEndless ();
            else
            {
                _currentPanel = index;
                SwipeMenuHorizontally (right);
            }
        }
        else if (index == _steamLeaderboardPanel.Index)
        {
            ShowSteamLeaderboard ();
        }
        else if (index == _storePanel.Index)
            ShowStore ();
        else if (index == _optionsPanel.Index)
            ShowOptions ();
    }

    /// <summary>
    /// Reclaims the banner's space: the three main panels get the no-banner height, and the map's
    /// bottom offset drops by the difference. For example, a banner height of 100 and a no-banner
    /// height of 20 lower offsetMin.y by 80.
    /// </summary>
    void OnBannerHide ()
    {
        _homePanel.SetNoBanner (_footer.noBannerHeight);
        _bossPanel.SetNoBanner (_footer.noBannerHeight);
        _endlessPanel.SetNoBanner (_footer.noBannerHeight);
        _contentMap.offsetMin = new Vector2 (_contentMap.offsetMin.x,
            _contentMap.offsetMin.y - (_footer.bannerHeight - _footer.noBannerHeight));
    }

    void OnDestroy ()
    {
        _footer.OnBannerHide -= OnBannerHide;
    }

    /// <summary>
    /// Controller input is ignored while the GUI manager reports an open panel. Back steps toward
    /// the splash menu. From the map with the map button selected it opens the splash menu, and
    /// from elsewhere on the map it reselects the map button. From a panel whose footer button is
    /// already selected it returns to the map button and last level, and otherwise it selects that
    /// panel's footer button. On a panel with subNavigation set, Back does nothing here.
    /// </summary>
    void Update ()
    {
        if (!GUI_Manager_CS.Instance.IsAPanelOpened)
        {
            if (_playerRewired.GetButtonDown ("SwapMenuRight"))
            {
                SwapOnRight (true);
            }
            else if (_playerRewired.GetButtonDown ("SwapMenuLeft"))
            {
                SwapOnLeft (true);
            }
            else if (_playerRewired.GetButtonDown("Back"))
            {
                //Panel principal
                // A panel outside _panels (negative index) has no footer button, so Back from it goes
                // to the map.
                if (ShowingMap || _currentPanel < 0 || !_panels[_currentPanel].subNavigation)
                {
                    SFXManagerVeltenor_CS.Instance.ButtonClick();
                    if (_showingMap && _mapButton.Selected)
                        GUI_Manager_CS.Instance.ShowSplasMenu();
                    else if (_showingMap)
                    {
                        SFXManagerVeltenor_CS.Instance.FakeButtonClick();
                        _mapButton.GetComponent<Button>().Select();
                    }
                    else if (_currentPanel < 0 || _panels[_currentPanel].Button.gameObject.Equals(EventSystem.current.currentSelectedGameObject))
                    {
                        SFXManagerVeltenor_CS.Instance.FakeButtonClick();
                        _mapButton.GetComponent<Button>().Select();
                        SelectLastLevel(true);
                    }
                    else
                    {
                        _panels[_currentPanel].Button.Select();
                    }
                }
            }
        }
    }

    public void SwapOnRight(bool highlight)
    {
        // The modulo wraps past the last slot into slot 0, the null map entry, so swapping right
        // from the end returns to the map. A panel outside _panels (negative index) swaps as the
        // map does.
        if (_panels[(Mathf.Max(_currentPanel, _mapIndex) + 1) % _panels.Length] == null)
        {
            EventSystem.current.SetSelectedGameObject(null);
            _mapButton.GetComponent<Button>().Select();
            SelectLastLevel();
        }
        else
        {
            Button b = FindeNextInteractableButton(_panels[(Mathf.Max(_currentPanel, _mapIndex) + 1) % _panels.Length].Button);
            if (b != null)
            {
                var parameters = new object[] { b, highlight };
                // The selection runs in a coroutine started by name, which takes a single
                // argument, hence the object array; stopping it first drops a selection still
                // waiting from an earlier swap.
                StopCoroutine("WaitEventSystemToSelect");
                StartCoroutine("WaitEventSystemToSelect", parameters);
            }
        }
    }

    /// <summary>
    /// Follows selectOnRight from b past each non-interactable button and returns the first
    /// interactable one. It returns null when the chain ends, and then the swap does nothing.
    /// </summary>
    Button FindeNextInteractableButton(Button b)
    {
        Button bToChange = b;

        while (bToChange != null && !bToChange.IsInteractable())
        {
            bToChange = (Button)bToChange.navigation.selectOnRight;
        }

        return bToChange;
    }

    public void SwapOnLeft(bool highlight)
    {
        // Adding the length before the modulo keeps the slot non-negative: from the map (0) this
        // gives slot 5, options, and from home (1) slot 0, the map.
        if (_panels[(_panels.Length + Mathf.Max(_currentPanel, _mapIndex) - 1) % _panels.Length] == null)
        {
            Debug.Log("Swap");
            EventSystem.current.SetSelectedGameObject(null);
            _mapButton.GetComponent<Button>().Select();
            SelectLastLevel();
        }
        else
        {
            Button b = FindePrevInteractableButton(_panels[(_panels.Length + Mathf.Max(_currentPanel, _mapIndex) - 1) % _panels.Length].Button);
            if (b != null)
            {
                var parameters = new object[] { b, highlight };
                StopCoroutine("WaitEventSystemToSelect");
                StartCoroutine("WaitEventSystemToSelect", parameters);
            }
        }
    }

    /// <summary>
    /// Waits until the EventSystem has finished any selection in progress before selecting b. Then,
    /// if asked, it highlights the default button of whichever panel _currentPanel names at that
    /// point.
    /// </summary>
    IEnumerator WaitEventSystemToSelect(object[] objs)
    {
        Button b = (Button)objs[0];
        bool highlight = (bool)objs[1];
        yield return new WaitWhile(() => EventSystem.current.alreadySelecting);
        b.Select();
        if (highlight)
            _panels[_currentPanel].HighlightDefaultButton();
    }

    /// <summary>
    /// Mirror of FindeNextInteractableButton, following selectOnLeft instead.
    /// </summary>
    Button FindePrevInteractableButton(Button b)
    {
        Button bToChange = b;

        while (bToChange != null && !bToChange.IsInteractable())
        {
            bToChange = (Button)bToChange.navigation.selectOnLeft;
        }

        return bToChange;
    }
}
