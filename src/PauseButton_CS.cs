/*
 * Shows or hides the on-screen pause button by sliding its parent and fading its image, in
 * response to game-state events and controller connection. In boss rush the coins group fades the
 * other way, so exactly one of the two is visible. Start subscribes to GameController events and
 * to the player-death event of whichever level controller exists, and OnDestroy removes the same
 * set. Update also lets player 0's "StartGame" or "Back" action pause, but only while playing,
 * alive and with the start panel closed.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

using Rewired;

public class PauseButton_CS : MonoBehaviour
{
    [SerializeField] private CanvasGroup coins;
    [SerializeField] private Image _buttonImage;
    [SerializeField] private PausePanel_CS _pausePanel;
    [SerializeField] private PanelStartController_CS _panelStart;

    private Button _button;
    private Player _rewired;


    private void Awake()
    {
        _button = GetComponent<Button>();
        // Rewired player 0 is the only player whose actions Update reads.
        _rewired = ReInput.players.GetPlayer(0);
        // Starts hidden; OnPlay or OnRestore shows it later.
        HideButton();
    }

    private void OnControllerConnected(ControllerStatusChangedEventArgs c)
    {
        HideButton();
    }

    private void OnControllerDisconnected(ControllerStatusChangedEventArgs c)
    {
        ShowButton();
    }

    private void Start()
    {
        // A connected controller hides the button and a disconnect shows it again, unless a
        // joystick is still the last active controller.
        ReInput.ControllerConnectedEvent += OnControllerConnected;
        ReInput.ControllerDisconnectedEvent += OnControllerDisconnected;
        GameController_CS.Instance.OnPlay += ShowButton;
        GameController_CS.Instance.OnPause += HideButton;
        GameController_CS.Instance.OnRestore += ShowButton;
        GameController_CS.Instance.OnLevelComplete += HideButton;
        GameController_CS.Instance.OnBossRushDefeated += HideButton;
        // Only one death event is subscribed, chosen by this condition; OnDestroy repeats the same
        // test so it unsubscribes the same one.
        if (GameController_CS.Instance.IsBossRush == true && BossRushGameController_CS.Instance != null)
        {
            BossRushGameController_CS.Instance.OnPlayerDeath += HideButton;
        }
        else if(InGameLevelController_CS.Instance != null)
        {
            InGameLevelController_CS.Instance.OnPlayerDeath += HideButton;
        }
    }

    public void OnClick()
    {
        if(GameController_CS.Instance.IsPaused == false)
        {
            // Pausing comes first, so the panel opens on a paused game; PausePanel's countdown
            // later calls SetPause(false).
            GameController_CS.instance.SetPause(true);
            _pausePanel.ShowPanel();
        }
    }

    private void Update()
    {
        // All three conditions must hold, so the controller actions cannot pause after death or
        // over the start panel.
        if(GameController_CS.Instance.IsPlaying() == true && Player_CS.Instance.IsPlayerAlive == true && _panelStart.isOpen == false)
        {
            if(_rewired.GetButtonDown("StartGame") || _rewired.GetButtonDown("Back"))
            {
                OnClick();
            }
        }
    }

    private void ShowButton()
    {
        // While a joystick was the last active controller the button stays hidden, and pausing
        // goes through the Update actions instead.
        if (ReInput.controllers.GetLastActiveController<Joystick>() != null)
        {
            return;
        }

        _button.interactable = true;
        // SetUpdate(true) makes these tweens ignore Time.timeScale, so they still play while the
        // game is paused.
        _buttonImage.DOFade(1f, 0.2f).SetUpdate(true);
        (transform.parent as RectTransform).DOAnchorPosX(0, 0.3f).SetEase(Ease.InOutBack).SetUpdate(true);
        if (GameController_CS.Instance.IsBossRush == true)
        {
            coins.DOFade(0f, 0.2f).SetUpdate(true);
        }
    }

    private void HideButton()
    {
        _button.interactable = false;
        _buttonImage.DOFade(0f, 0.2f).SetUpdate(true);
        (transform.parent as RectTransform).DOAnchorPosX(85f, 0.3f).SetEase(Ease.InOutBack).SetUpdate(true);
        if (GameController_CS.Instance.IsBossRush == true)
        {
            // The coins group fades in while the button hides and fades out while it shows.
            coins.DOFade(1f, 0.2f).SetUpdate(true);
        }
    }

    private void OnDestroy()
    {
        GameController_CS.Instance.OnPlay -= ShowButton;
        GameController_CS.Instance.OnPause -= HideButton;
        GameController_CS.Instance.OnRestore -= ShowButton;
        GameController_CS.Instance.OnLevelComplete -= HideButton;
        GameController_CS.Instance.OnBossRushDefeated -= HideButton;
        if (GameController_CS.Instance.IsBossRush == true && BossRushGameController_CS.Instance != null)
        {
            BossRushGameController_CS.Instance.OnPlayerDeath -= HideButton;
        }
        else if(InGameLevelController_CS.Instance != null)
        {
            InGameLevelController_CS.Instance.OnPlayerDeath -= HideButton;
        }

        // ReInput events are static, so these must be removed or they would keep calling this
        // destroyed object.
        ReInput.ControllerConnectedEvent -= OnControllerConnected;
        ReInput.ControllerDisconnectedEvent -= OnControllerDisconnected;
    }
}
