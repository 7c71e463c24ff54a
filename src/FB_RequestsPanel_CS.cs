/*
 * Builds and runs a drop-down panel that lists Facebook gift requests: gifts received from others,
 * gifts this player asked for, or a login prompt when no one is logged in. CreateRequests clears
 * both lists and spawns one prefab row per request into the received or asked container.
 * CheckIfShowBoxes then hides empty containers, sizes the others and toggles the "NO REQUESTS"
 * text. Opening and closing go through the animator's Show flag, and SetOpen and SetClosed settle
 * _isOpen and _isMoving once the flag agrees. Init subscribes to start menu, connection and
 * gift-sent events, OnDestroy removes them only after Init has run, and Awake destroys the game
 * object at once.
 */
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;
#pragma warning disable 618
public class FB_RequestsPanel_CS : MainPanel_CS {

	#region Variables
	private Animator _animator;

    [SerializeField]
    private Button _fbRequestsButton;
    [SerializeField]
    private RectTransform _panel;
    [SerializeField]
    private StartMenuManager_CS _startMenu;
    [SerializeField]
    private RectTransform _receivedKeyContent;
    [SerializeField]
    private RectTransform _askKeyContent;
    [SerializeField]
    private RectTransform _loginContent;
    [SerializeField]
    private Text _fbLoginCoinDescription;
    [SerializeField]
    private Text _fbLoginNOCoinDescription;
	[SerializeField]
    private FB_AskedKeyRow_CS _askedKeyRowPrefab;
    [SerializeField]
    private FB_ReceivedKeyRow_CS _receivedKeyRowPrefab;
	[SerializeField]
    private FB_AskedManaRow_CS _askedManaRowPrefab;
    [SerializeField]
    private FB_ReceivedManaRow_CS _receivedManaRowPrefab;

    [SerializeField]
    private Text _noRequestsText;

    [SerializeField]
    private UnityEngine.UI.VerticalLayoutGroup _verticalLayoutGroup;
    [SerializeField]
    private ScrollRect _scrollRect;
    /// <summary>
    /// Row spacing in local units: row n (counting from 0) sits at y = -50 - 50n, and a list of n
    /// rows gets a height of 50 + 50n.
    /// </summary>
    private const int topMargin = 50;

    /// <summary>
    /// Rows currently shown in each container; each list's count sets its container's height and
    /// whether that container is shown.
    /// </summary>
    private List<FB_GiftRow_CS> _askedGiftRows = new List<FB_GiftRow_CS>();
	private List<FB_GiftRow_CS> _receivedGiftRows = new List<FB_GiftRow_CS>();

	private bool _isInitialized;


    #endregion
    /// <summary>
    /// True while the scroll view has any velocity, such as during a drag or the inertia after
    /// release.
    /// </summary>
    public bool IsScrollingList
    {
        get { return _scrollRect.velocity.sqrMagnitude > 0; }
    }
    #region Built-in methods

    protected override void Awake()
    {
        DestroyImmediate(gameObject);
    }

    /// <summary>
    /// Caches the canvas group and animator that the show and close methods need, then matches the
    /// button to the current server connection and keeps listening for changes. _isInitialized lets
    /// Set call this lazily and tells OnDestroy whether there is anything to unsubscribe.
    /// </summary>
    public override void Init()
    {
        _canvasGroup = _panel.GetComponent<CanvasGroup>();
        _animator = GetComponent<Animator>();
        _startMenu.OnShowMap += ShowButton;
       
        if (GameController_CS.Instance.serverDate.Connected)
        {
            ShowButton();
        }
        else
        {
            HideButton();
        }

        GameController_CS.Instance.serverDate.OnCheckConnection += OnConnection;

        _isInitialized = true;
    }

    /// <summary>
    /// Builds the list once, then listens for sent gifts so that asked rows can be removed.
    /// </summary>
    void Start()
    {
        CreateRequests();
        FacebookController_CS.Instance.OnGiftSent += OnGiftSent;
    }


    #endregion

    /// <summary>
    /// Resets the panel to hidden with its pivot at bottom centre, running Init first if it has not
    /// run yet.
    /// </summary>
    public void Set()
    {
        if (!_isInitialized)
            Init();

        _canvasGroup.DeactivateCanvas();
        _panel.pivot = new Vector2(0.5f, 0f);
        if (StartMenuManager_CS.Instance.ShowingMap)
            ShowButton();
    }

    public override void ShowPanel()
    {
        // Returns only when the panel is fully open and idle; during a close animation the call
        // goes through and sets the Show flag back to true.
        if (_isOpen && !_isMoving) return;

        _isMoving = true;

        _canvasGroup.ActivateCanvas();
        _animator.SetBool("Show", true);

        SFXManagerVeltenor_CS.Instance.DrMenuFall();
    }

    public override void ClosePanel(bool b)
    {
        // Mirror of ShowPanel: ignored when already closed and idle, allowed partway through an
        // animation.
        if (!_isOpen && !_isMoving) return;

        _isMoving = true;
        _animator.SetBool("Show", false);

        SFXManagerVeltenor_CS.Instance.DrMenuFall();

    }

    /// <summary>
    /// Finishes opening only if Show is still true, so a completion that arrives after the panel
    /// was told to close changes nothing.
    /// </summary>
    private void SetOpen()
    {
        if (!_animator.GetBool("Show")) return;

        _isOpen = true;
        _isMoving = false;
    }

    /// <summary>
    /// Finishes closing only if Show is false; it hides the canvas and then raises OnClose for
    /// listeners.
    /// </summary>
    private void SetClosed()
    {
        if (_animator.GetBool("Show")) return;

        _isMoving = false;

        _canvasGroup.DeactivateCanvas();
        _isOpen = false;

        if (OnClose != null)
            OnClose();
    }

	#region BUTTON HANDLERS
	public void ShowButton()
    {
	}

	/// <summary>
	/// Makes the requests button unclickable and fades its canvas group to transparent over 0.3 s;
	/// DOKill first stops any fade still running so that two fades do not compete.
	/// </summary>
	public void HideButton()
    {		
		_fbRequestsButton.interactable = false;

		var canvasGroup = _fbRequestsButton.GetComponent<CanvasGroup> ();
		canvasGroup.DOKill();
		canvasGroup.DOFade (0, 0.3f);
	}

	public void PlayHit()
    {
		SFXManagerVeltenor_CS.Instance.DrMenuHit ();
	}
	#endregion


	/// <summary>
	/// Moves the bottom edge of the panel's first child up by height and keeps its horizontal
	/// offset.
	/// </summary>
	public override void SetNoBanner(float height)
	{
		RectTransform panel = _panel.GetChild (0) as RectTransform;
		panel.offsetMin = new Vector2(panel.offsetMin.x, height);
	}


	#region LIST

	/// <summary>
	/// Destroy is deferred to the end of the frame, so old rows can still be children while new
	/// ones are added; clearing the tracking lists first makes counts and positions start from
	/// zero. Example: three received gifts give rows at y -50, -100 and -150, and the received
	/// container is set to 200 high.
	/// </summary>
	public void CreateRequests()
	{
		_receivedGiftRows.Clear ();
		_askedGiftRows.Clear ();

		FB_GiftRow_CS[] receivedRowArray = _receivedKeyContent.GetComponentsInChildren<FB_GiftRow_CS>();
		for (int i = 0; i < receivedRowArray.Length; ++i) 
		{
			Destroy (receivedRowArray [i].gameObject);
		}

		FB_GiftRow_CS[] askRowArray = _askKeyContent.GetComponentsInChildren<FB_GiftRow_CS>();
		for (int i = 0; i < askRowArray.Length; ++i) 
		{
			Destroy (askRowArray [i].gameObject);
		}

		if (FB.IsLoggedIn) 
		{
			foreach (FB_Request request in FacebookController_CS.Instance.receivedGiftsByRequestID.Values) 
			{
				FB_GiftRow_CS row = null;
				if (request.type == FB_RequestType.SendKey)
				{
					row = Instantiate (_receivedKeyRowPrefab, _receivedKeyContent);
				} 
				else if (request.type == FB_RequestType.SendMana)
				{
					row = Instantiate (_receivedManaRowPrefab, _receivedKeyContent);
				}

				_receivedGiftRows.Add (row);
				row.transform.localPosition = new Vector3(0, (_receivedGiftRows.Count - 1) * -topMargin - topMargin, 0);
				row.SetRow (request);

			}


			foreach (FB_Request request in FacebookController_CS.Instance.askedGiftList) {
				FB_GiftRow_CS row = null;
				if (request.type == FB_RequestType.AskKey) {
					row = Instantiate (_askedKeyRowPrefab, _askKeyContent);
				} else if (request.type == FB_RequestType.AskMana)
				{
					row = Instantiate (_askedManaRowPrefab, _askKeyContent);
				}

				_askedGiftRows.Add (row);
				row.transform.localPosition = new Vector3(0, (_askedGiftRows.Count - 1) * -topMargin - topMargin, 0);
				row.SetRow (request);

			}




			_loginContent.gameObject.SetActive(false);

			CheckIfShowBoxes ();
		}
		else
		{
			// When logged out, both lists and the empty-list text are hidden so that only the
			// login prompt shows.
			_receivedKeyContent.gameObject.SetActive(false);
			_askKeyContent.gameObject.SetActive(false);
			_noRequestsText.gameObject.SetActive (false);
			EnableLoginContainer();
		}
	}

	/// <summary>
	/// Shows the login prompt with scrolling turned off. A player who has logged in before sees the
	/// description without coins, and a first-time player sees the one with coins.
	/// </summary>
	private void EnableLoginContainer()
	{
		_scrollRect.enabled = false;
		_loginContent.gameObject.SetActive (true);
		if (FacebookController_CS.Instance.LoggedInPast)
		{
			_fbLoginCoinDescription.gameObject.SetActive (false);
			_fbLoginNOCoinDescription.enabled = true;
		} 
		else
		{
			_fbLoginCoinDescription.gameObject.SetActive (true);
			_fbLoginNOCoinDescription.enabled = false;
		}
	}

	/// <summary>
	/// Finds rows by request ID in the asked container's hierarchy order. Every row with a matching
	/// ID is removed from the list and destroyed, and each row after the first match slides up.
	/// When no row matches, nothing moves, but the boxes are still refreshed.
	/// </summary>
	public void DeleteAskKeyRequestRow(string requestID)
	{
		FB_GiftRow_CS[] rows = _askKeyContent.GetComponentsInChildren<FB_GiftRow_CS>();
		bool isPastLast = false;
		foreach (FB_GiftRow_CS row in rows)
		{
			if (row.RequestID == requestID)
			{
				_askedGiftRows.Remove (row);
				Destroy(row.gameObject);
				isPastLast = true;

			}
			else if (isPastLast)
			{
				// Relative move: each later row moves up by one margin (50 units) over 0.3 s; the height
				// is set from the rows left, as CheckIfShowBoxes sets it.
				row.transform.DOLocalMoveY (topMargin, 0.3f).SetRelative ().OnComplete (() => 
					{					
						_askKeyContent.sizeDelta = new Vector2(_askKeyContent.sizeDelta.x, topMargin + _askedGiftRows.Count * topMargin);
					});			
			}	
		}

		CheckIfShowBoxes();
	}

	/// <summary>
	/// Switches the layout group off while containers are shown, hidden and resized, then switches
	/// it back on at the end so it lays them out at their final sizes. Scrolling is enabled only
	/// when at least one container has rows.
	/// </summary>
	private void CheckIfShowBoxes()
	{
		_verticalLayoutGroup.enabled = false;

		bool receivedGiftsArePresent = false;
		bool askGiftsArePresent = false;
		if (_receivedGiftRows.Count == 0)
		{
			_receivedKeyContent.gameObject.SetActive (false);
		}
		else
		{
			_receivedKeyContent.gameObject.SetActive (true);
			receivedGiftsArePresent = true;
			_receivedKeyContent.sizeDelta = new Vector2(_receivedKeyContent.sizeDelta.x,  topMargin + _receivedGiftRows.Count * topMargin);
		}

		if (_askedGiftRows.Count == 0)
		{
			_askKeyContent.gameObject.SetActive (false);
		}
		else
		{
			_askKeyContent.gameObject.SetActive (true);
			askGiftsArePresent = true;
			_askKeyContent.sizeDelta = new Vector2(_askKeyContent.sizeDelta.x,  topMargin + _askedGiftRows.Count * topMargin);
		}

		if (receivedGiftsArePresent == false && askGiftsArePresent == false)
		{
			_noRequestsText.text = "NO REQUESTS";
			_noRequestsText.gameObject.SetActive (true);
			_scrollRect.enabled = false;
		}
		else
		{
			_noRequestsText.gameObject.SetActive (false);
			_scrollRect.enabled = true;
		}

		_verticalLayoutGroup.enabled = true;
	}


	/// <summary>
	/// Hides the login prompt and shows the empty-list text.
	/// </summary>
	private void OnLogin()
	{
		_noRequestsText.gameObject.SetActive (true);
		_loginContent.gameObject.SetActive (false);
	}

	/// <summary>
	/// Starts the Facebook login, then shows the map on the start menu.
	/// </summary>
	public void OnLoginButtonClick()
	{
		FacebookController_CS.Instance.LogIn ();
		StartMenuManager_CS.Instance.ShowMap ();
	}

	/// <summary>
	/// Rebuilds the list only while logged in, so a logged-out panel keeps its login prompt.
	/// </summary>
	private void OnRequestListCreation()
	{
		if (FB.IsLoggedIn)
			CreateRequests();
	}

	private void OnGiftSent(string requestID)
	{
		DeleteAskKeyRequestRow (requestID);
	}

	/// <summary>
	/// Makes the requests button follow the server connection state reported by the connection
	/// check.
	/// </summary>
	private void OnConnection(bool connected)
	{
		if (connected)
			ShowButton ();
		else
			HideButton ();
	}
	private void OnDestroy()
	{
		// Handlers are removed only once Init has run: the panel removed in Awake has none.
		if (_isInitialized)
		{
			_startMenu.OnShowMap -= ShowButton;
			GameController_CS.Instance.serverDate.OnCheckConnection -= OnConnection;
			FacebookController_CS.Instance.OnGiftSent -= OnGiftSent;
		}
	}
	#endregion
}
