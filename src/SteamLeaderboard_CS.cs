/*
 * Fills two Steam leaderboard panels, one for total score and one for endless score, and handles
 * controller and keyboard navigation over them. For each board, a first download fetches only the
 * user's own entry. That entry's rank picks a second download: the top 20, or a window around the
 * user. A shared handler then builds one row per entry under that board's canvas group. Board
 * handles come from Social_CS, either already present in Start or delivered later through its
 * events. The two title buttons switch which group is laid out and faded in.
 */
using System.Collections.Generic;
using UnityEngine;
using Steamworks;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Rewired;
using DG.Tweening;

public class SteamLeaderboard_CS : MonoBehaviour
{
    [SerializeField]
    private SteamLeaderboardTemplate_CS _templateRow;
    [SerializeField]
    private Button _totalButton;
    [SerializeField]
    private Button _endlessButton;
    [SerializeField]
    private Sprite _totSpriteOn;
    [SerializeField]
    private Sprite _totSpriteOff;
    [SerializeField]
    private Sprite _totSpriteOnGlow;
    [SerializeField]
    private Sprite _totSpriteOffGlow;
    [SerializeField]
    private Sprite _endSpriteOn;
    [SerializeField]
    private Sprite _endSpriteOff;
    [SerializeField]
    private Sprite _endSpriteOOnGlow;
    [SerializeField]
    private Sprite _endSpriteOffGlow;
    [SerializeField]
    private CanvasGroup _endlessCanvasGroup;
    [SerializeField]
    private CanvasGroup _totalCanvasGroup;
    [SerializeField]
    private Image _selectionBar;
    [SerializeField]
    private Sprite _selectionBarSprite1;
    [SerializeField]
    private ScrollRect _scrollRectLeaderboard;
    [SerializeField]
    private GlowMaterialScriplatble_CS glowAsset;
    [SerializeField]
    private Image _leaderBoardGlow;
    [SerializeField]
    private Text _noConnection;
    [SerializeField]
    private Scrollbar _scrollBar;
    /// <summary>
    /// Size of the top-of-board list and the rank cut-off for showing it instead of a window around
    /// the user.
    /// </summary>
    private const int ENTRIES = 20;

    public Color blueColor;


    /// <summary>
    /// Null until Social_CS supplies the handle, either in Start or through OnEndlessFound.
    /// </summary>
    private SteamLeaderboard_t? _endlessLeaderboard;
    private SteamLeaderboard_t? _totalLeaderboard;

    private SteamLeaderboardEntries_t m_SteamLeaderboardEntries;
    private CallResult<LeaderboardScoresDownloaded_t> OnTotalScoresDownloadedCallResult;
    private CallResult<LeaderboardScoresDownloaded_t> OnGetTotalScoreRankCallResult;
    private CallResult<LeaderboardScoresDownloaded_t> OnEndlessScoresDownloadedCallResult;
    private CallResult<LeaderboardScoresDownloaded_t> OnGetEndlessScoreRankCallResult;

    /// <summary>
    /// Rows keyed by Steam ID; Add throws if the same ID is added again to the same dictionary.
    /// </summary>
    private Dictionary<CSteamID, SteamLeaderboardTemplate_CS> endlessRowsDictionary = new Dictionary<CSteamID, SteamLeaderboardTemplate_CS>();
    private Dictionary<CSteamID, SteamLeaderboardTemplate_CS> totalRowsDictionary = new Dictionary<CSteamID, SteamLeaderboardTemplate_CS>();

    private bool _scrollSelected;
    private Rewired.Player _rewired;
    private Sprite _selectionBarSprite2;

    private void Awake()
    {
        // Kept so OnTotalButtonClick can put back the bar sprite that was set in the scene.
        _selectionBarSprite2 = _selectionBar.sprite;
        // The template only serves as the source for clones; hiding it keeps it out of the list.
        _templateRow.gameObject.SetActive(false);
        _rewired = ReInput.players.GetPlayer(0);
    }

    private void Start()
    {
        // Without Steam, the no-connection text stays visible and no call results are created,
        // which is why OnDestroy disposes them with ?.
        if (!SteamManager.Initialized)
            return;
        _noConnection.gameObject.SetActive(false);
        // Both board-specific download call results route to the one
        // OnLeaderboardScoresDownloaded, which tells the boards apart by handle.
        OnGetTotalScoreRankCallResult = CallResult<LeaderboardScoresDownloaded_t>.Create(OnGetTotalScoreRank);
        OnTotalScoresDownloadedCallResult = CallResult<LeaderboardScoresDownloaded_t>.Create(OnLeaderboardScoresDownloaded);
        OnEndlessScoresDownloadedCallResult = CallResult<LeaderboardScoresDownloaded_t>.Create(OnLeaderboardScoresDownloaded);
        OnGetEndlessScoreRankCallResult = CallResult<LeaderboardScoresDownloaded_t>.Create(OnGetEndlessScoreRank);


        _endlessLeaderboard = Social_CS.Instance.EndlessScoreLeaderboard;
        _totalLeaderboard = Social_CS.Instance.TotalScoreLeaderboard;
        if (_totalLeaderboard != null)
        {
            CreateTotalScoreLeaderboard();
        }
        if (_endlessLeaderboard != null)
        {
            CreateEndlessScoreLeaderboard();
        }

        // A handle that was still null above gets picked up here once Social_CS finds it; each
        // handler ignores the event if the handle is already set, so a board is not downloaded
        // twice.
        Social_CS.Instance.OnEndlessScoreFound += OnEndlessFound;
        Social_CS.Instance.OnTotalScoreFound += OnTotalFound;
    }

    private void CreateTotalScoreLeaderboard()
    {
        // Asks for the user's own entry only (range 0 to 0 around the user), so the count is 1 if
        // the user has a score and 0 otherwise.
        SteamAPICall_t handle = SteamUserStats.DownloadLeaderboardEntries(_totalLeaderboard.Value, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser, 0, 0);
        OnGetTotalScoreRankCallResult.Set(handle);
    }

    /// <summary>
    /// Chooses the second download from the user's rank: rank 12 is within 20, so ranks 1 to 20 are
    /// fetched; rank 37 gets ranks 32 to 41, five before and four after the user.
    /// </summary>
    private void OnGetTotalScoreRank(LeaderboardScoresDownloaded_t pCall,bool bIOFailure)
    {
        LeaderboardEntry_t userEntry = new LeaderboardEntry_t();
        // One entry means the user has a score; no entry, or a failed download, falls through to
        // the plain top-of-board list of the handle already known.
        if (!bIOFailure && pCall.m_cEntryCount == 1)
        {
            SteamUserStats.GetDownloadedLeaderboardEntry(pCall.m_hSteamLeaderboardEntries, 0, out userEntry, null, 0);
            if (userEntry.m_nGlobalRank <= ENTRIES)
            {
                DownloadEntriesFromTO(pCall.m_hSteamLeaderboard, OnTotalScoresDownloadedCallResult, 1, ENTRIES);
            }
            else
            {
                DownloadEntriesAroundUser(pCall.m_hSteamLeaderboard, OnTotalScoresDownloadedCallResult, 5, 4);
            }
        }
        else
        {
            DownloadEntriesFromTO(_totalLeaderboard.Value, OnTotalScoresDownloadedCallResult, 1, ENTRIES);
        }
    }

    private void CreateEndlessScoreLeaderboard()
    {
        SteamAPICall_t handle = SteamUserStats.DownloadLeaderboardEntries(_endlessLeaderboard.Value, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser, 0, 0);
        OnGetEndlessScoreRankCallResult.Set(handle);
    }

    /// <summary>
    /// Same choice as OnGetTotalScoreRank for the endless board: a failed or empty rank lookup
    /// falls back to the top 20 of the stored handle.
    /// </summary>
    private void OnGetEndlessScoreRank(LeaderboardScoresDownloaded_t pCall, bool bIOFailure)
    {
        LeaderboardEntry_t userEntry = new LeaderboardEntry_t();
        if (!bIOFailure && pCall.m_cEntryCount == 1)
        {
            SteamUserStats.GetDownloadedLeaderboardEntry(pCall.m_hSteamLeaderboardEntries, 0, out userEntry, null, 0);
            if (userEntry.m_nGlobalRank <= ENTRIES)
            {
                DownloadEntriesFromTO(pCall.m_hSteamLeaderboard, OnEndlessScoresDownloadedCallResult, 1, ENTRIES);
            }
            else
            {
                DownloadEntriesAroundUser(pCall.m_hSteamLeaderboard, OnEndlessScoresDownloadedCallResult, 5, 4);

            }
        }
        else
        {
            DownloadEntriesFromTO(_endlessLeaderboard.Value, OnEndlessScoresDownloadedCallResult, 1, ENTRIES);
        }
    }

    /// <summary>
    /// Both bounds are global ranks and inclusive, so 1 to 20 requests up to 20 rows.
    /// </summary>
    private void DownloadEntriesFromTO(SteamLeaderboard_t leaderboard, CallResult<LeaderboardScoresDownloaded_t> callback, int from, int to)
    {
        SteamAPICall_t handle = SteamUserStats.DownloadLeaderboardEntries(leaderboard, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal, from, to);
        callback.Set(handle);
    }

    /// <summary>
    /// prev is negated because the around-user request takes offsets relative to the user's rank.
    /// </summary>
    private void DownloadEntriesAroundUser(SteamLeaderboard_t leaderboard, CallResult<LeaderboardScoresDownloaded_t> callback, int prev, int next)
    {
        SteamAPICall_t handle = SteamUserStats.DownloadLeaderboardEntries(leaderboard, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser, -prev, next);
        callback.Set(handle);
    }

    /// <summary>
    /// Builds rows in the order Steam returns the entries, each a clone of the template parented to
    /// the board's group.
    /// </summary>
    private void SetLeaderboard(SteamLeaderboardEntries_t entries, int length, Transform parent, Dictionary<CSteamID, SteamLeaderboardTemplate_CS> dictionary)
    {
        for (int i = 0; i < length; i++)
        {
            LeaderboardEntry_t row;
            SteamUserStats.GetDownloadedLeaderboardEntry(entries, i, out row, null, 0);
            SteamLeaderboardTemplate_CS newRow = Instantiate(_templateRow, parent);
            // The medium avatar may not be loaded yet, in which case the texture is null and
            // SetRow leaves the template image as it is.
            newRow.SetRow(row.m_nGlobalRank, GetSteamImageAsTexture2D(SteamFriends.GetMediumFriendAvatar(row.m_steamIDUser)), SteamFriends.GetFriendPersonaName(row.m_steamIDUser), row.m_nScore);
            newRow.gameObject.SetActive(true);
            // Asks Steam to load the name and avatar of users this client may not know yet; false
            // also requests the avatar.
            SteamFriends.RequestUserInformation(row.m_steamIDUser, false);
            dictionary.Add(row.m_steamIDUser, newRow);
            // Asking for the large avatar here only starts it loading; the texture made from it is
            // not kept.
            Destroy(GetSteamImageAsTexture2D(SteamFriends.GetLargeFriendAvatar(row.m_steamIDUser)));

        }


    }


    /// <summary>
    /// One handler for both boards; the handle decides which group and dictionary get the rows, and
    /// a handle matching neither is dropped.
    /// </summary>
    private void OnLeaderboardScoresDownloaded(LeaderboardScoresDownloaded_t pCallback, bool bIOFailure)
    {
        m_SteamLeaderboardEntries = pCallback.m_hSteamLeaderboardEntries;
        // Equals compares against the nullable field; while that field is null, no result matches
        // it.
        if (pCallback.m_hSteamLeaderboard.Equals(_totalLeaderboard))
        {
            SetLeaderboard(pCallback.m_hSteamLeaderboardEntries, pCallback.m_cEntryCount, _totalCanvasGroup.transform, totalRowsDictionary);
        }
        else if (pCallback.m_hSteamLeaderboard.Equals(_endlessLeaderboard))
        {
            SetLeaderboard(pCallback.m_hSteamLeaderboardEntries, pCallback.m_cEntryCount, _endlessCanvasGroup.transform, endlessRowsDictionary);
        }
    }

    private void OnEndlessFound(SteamLeaderboard_t l)
    {
        if (_endlessLeaderboard == null)
        {
            _endlessLeaderboard = l;
            CreateEndlessScoreLeaderboard();
        }
    }

    private void OnTotalFound(SteamLeaderboard_t l)
    {
        if (_totalLeaderboard == null)
        {
            _totalLeaderboard = l;
            CreateTotalScoreLeaderboard();
        }
    }

    /// <summary>
    /// Shows the total group and hides the endless one. Switching ignoreLayout keeps the hidden
    /// group from taking layout space.
    /// </summary>
    public void OnTotalButtonClick()
    {
        _selectionBar.sprite = _selectionBarSprite2;
        _endlessButton.GetComponent<Image>().sprite = _endSpriteOff;
        _totalButton.GetComponent<Image>().sprite = _totSpriteOnGlow;
        _endlessCanvasGroup.GetComponent<LayoutElement>().ignoreLayout = true;
        _totalCanvasGroup.GetComponent<LayoutElement>().ignoreLayout = false;
        // Stops a fade still running on the group being hidden, so it cannot raise that group's
        // alpha again.
        _endlessCanvasGroup.DOKill();
        _endlessCanvasGroup.DeactivateCanvas();
        _totalCanvasGroup.ActivateCanvas();
        // Alpha is reset before the fade, so each click replays a 0-to-1 fade over 0.4 s even if
        // the group was already showing.
        _totalCanvasGroup.alpha = 0;
        _totalCanvasGroup.DOKill();
        _totalCanvasGroup.DOFade(1, 0.4f);
    }

    /// <summary>
    /// Mirror of OnTotalButtonClick with the two groups and sprites swapped.
    /// </summary>
    public void OnEndlessButtonClick()
    {
        _selectionBar.sprite = _selectionBarSprite1;
        _totalButton.GetComponent<Image>().sprite = _totSpriteOff;
        _endlessButton.GetComponent<Image>().sprite = _endSpriteOOnGlow;
        _endlessCanvasGroup.GetComponent<LayoutElement>().ignoreLayout = false;
        _totalCanvasGroup.GetComponent<LayoutElement>().ignoreLayout = true;
        _totalCanvasGroup.DOKill();
        _totalCanvasGroup.DeactivateCanvas();
        _endlessCanvasGroup.ActivateCanvas();
        _endlessCanvasGroup.alpha = 0;
        _endlessCanvasGroup.DOKill();
        _endlessCanvasGroup.DOFade(1, 0.4f);
    }

    /// <summary>
    /// Removes the handlers from Social_CS, which outlives this panel.
    /// </summary>
    private void OnDestroy()
    {
        Social_CS.Instance.OnEndlessScoreFound -= OnEndlessFound;
        Social_CS.Instance.OnTotalScoreFound -= OnTotalFound;
        // Downloads still pending must not call back into this destroyed panel.
        OnTotalScoresDownloadedCallResult?.Dispose();
        OnGetTotalScoreRankCallResult?.Dispose();
        OnEndlessScoresDownloadedCallResult?.Dispose();
        OnGetEndlessScoreRankCallResult?.Dispose();
    }

    /// <summary>
    /// Copies a Steam image into a new RGBA32 texture, 4 bytes per pixel, so a 64×64 image takes
    /// 64*64*4 = 16384 bytes. Returns null if the size or the pixels are not available. The caller
    /// owns the returned texture.
    /// </summary>
    public static Texture2D GetSteamImageAsTexture2D(int iImage)
    {
        Texture2D ret = null;
        uint ImageWidth;
        uint ImageHeight;
        bool bIsValid = SteamUtils.GetImageSize(iImage, out ImageWidth, out ImageHeight);
        if (bIsValid)
        {
            byte[] Image = new byte[ImageWidth * ImageHeight * 4];

            bIsValid = SteamUtils.GetImageRGBA(iImage, Image, (int)(ImageWidth * ImageHeight * 4));
            if (bIsValid)
            {
                // The last argument makes the texture linear, so the bytes are used as stored,
                // without sRGB conversion.
                ret = new Texture2D((int)ImageWidth, (int)ImageHeight, TextureFormat.RGBA32, false, true);
                ret.LoadRawTextureData(Image);
                ret.Apply();
            }
        }
        return ret;
    }



    #region controls
    /// <summary>
    /// Enters scroll mode. With navigation set to None, the scroll rect's button keeps focus while
    /// the vertical axis scrolls the list.
    /// </summary>
    public void OnButtonCLick()
    {
        // subNavigation is set on MainPanel_CS and cleared again in OnDeselect.
        GetComponent<MainPanel_CS>().subNavigation = true;
        _scrollSelected = true;
        var button = _scrollRectLeaderboard.GetComponent<Button>();
        var nav = button.navigation;
        nav.mode = Navigation.Mode.None;
        button.navigation = nav;
        _scrollBar.gameObject.SetActive(false);
        // The scrollbar stays hidden but is attached, so the scroll rect keeps it in sync while
        // scrolling.
        _scrollRectLeaderboard.verticalScrollbar = _scrollBar;
    }

    public void OnLeaderboardSelection()
    {
        _leaderBoardGlow.enabled = true;
        SFXManagerVeltenor_CS.Instance.ButtonSelection();
    }

    /// <summary>
    /// Leaves scroll mode, undoing OnButtonCLick. It also runs from the Back button, with null
    /// event data, which it does not read.
    /// </summary>
    public void OnDeselect(BaseEventData eventData)
    {
        GetComponent<MainPanel_CS>().subNavigation = false;
        _scrollSelected = false;
        var button = _scrollRectLeaderboard.GetComponent<Button>();
        var nav = button.navigation;
        // Explicit navigation lets the d-pad move focus away from the list again.
        nav.mode = Navigation.Mode.Explicit;
        button.navigation = nav;
        _leaderBoardGlow.enabled = false;
        _scrollRectLeaderboard.verticalScrollbar = null;
        _scrollBar.gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs each frame while the list has focus. It scrolls only in scroll mode and only if the
    /// last active input was a joystick or keyboard.
    /// </summary>
    public void OnUpdateSelected(BaseEventData eventData)
    {
        if (_scrollSelected && (ReInput.controllers.GetLastActiveControllerType() == ControllerType.Joystick ||
                        ReInput.controllers.GetLastActiveControllerType() == ControllerType.Keyboard))
        {
            float axisMultiplier = .7f;
            float vertical = _rewired.GetAxis("VerticalAxis");
            if (vertical != 0f)
            {
                // MoveTowards caps each step at deltaTime*0.7, so at most 70% of the range per
                // second: at 60 fps a full axis moves about 0.0117 per frame. Positive input
                // raises y, toward the top.
                _scrollRectLeaderboard.normalizedPosition = new Vector2(0, Mathf.MoveTowards(_scrollRectLeaderboard.normalizedPosition.y, _scrollRectLeaderboard.normalizedPosition.y + (vertical), Time.deltaTime * axisMultiplier));
            }
            if (_rewired.GetButtonDown("Back"))
            {
                SFXManagerVeltenor_CS.Instance.ButtonClick();
                OnDeselect(null);
            }
        }
    }
    /// <summary>
    /// The glow sprite variant is chosen by whether that tab's group is interactable, which is
    /// taken as the sign that the tab is shown.
    /// </summary>
    public void OnTitleSelection(Button b)
    {
        if (b.Equals(_totalButton))
        {
            if (_totalCanvasGroup.interactable)
            {
                _totalButton.GetComponent<Image>().sprite = _totSpriteOnGlow;
            }
            else
            {
                _totalButton.GetComponent<Image>().sprite = _totSpriteOffGlow;
            }
        }
        else if (b.Equals(_endlessButton))
        {
            if (_endlessCanvasGroup.interactable)
            {
                _endlessButton.GetComponent<Image>().sprite = _endSpriteOOnGlow;
            }
            else
            {
                _endlessButton.GetComponent<Image>().sprite = _endSpriteOffGlow;
            }
        }
        SFXManagerVeltenor_CS.Instance.ButtonSelection();
    }

    /// <summary>
    /// Puts back the non-glow sprite, using the same interactable test as OnTitleSelection.
    /// </summary>
    public void OnTitleDeselection(Button b)
    {
        if (b.Equals(_totalButton))
        {
            if (_totalCanvasGroup.interactable)
            {
                _totalButton.GetComponent<Image>().sprite = _totSpriteOn;
            }
            else
            {
                _totalButton.GetComponent<Image>().sprite = _totSpriteOff;
            }
        }
        else if (b.Equals(_endlessButton))
        {
            if (_endlessCanvasGroup.interactable)
            {
                _endlessButton.GetComponent<Image>().sprite = _endSpriteOn;
            }
            else
            {
                _endlessButton.GetComponent<Image>().sprite = _endSpriteOff;
            }
        }
    }
    #endregion
}
