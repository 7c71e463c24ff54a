/*
 * Runs a four-step controls tutorial (move, speed up, griffin attack, teleport), showing text and
 * a button image that match the controller type reported by RewiredManager_CS. TutorialRoutine
 * waits at each step until the matching Rewired input arrives, then plays CommandSuccess, which
 * pulses the title, hides every prompt and shows the text again for the next step. At the end it
 * shows a final message, marks the tutorial done in GameController_CS and, when a boss-rush
 * controller exists, starts play through it. StartTutorial must be called to begin; Awake only
 * caches the first Rewired player and the canvas group.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using DG.Tweening;

public class Tutorial_CS : MonoBehaviour {

    [SerializeField] private Text _title = null;
    [SerializeField] private Text _helps = null;

    [SerializeField] private Image _image = null;
    [SerializeField] private Image _leftBumperImg = null;
    [SerializeField] private Image _rightBumperImg = null;
    [SerializeField] private Image _arrowsImg = null;
    [SerializeField] private Image _spacebar = null;

    [SerializeField] private Sprite _square = null;
    [SerializeField] private Sprite _xXbox = null;
    [SerializeField] private Sprite _alt = null;
    [SerializeField] private Sprite _a = null;
    [SerializeField] private Sprite _xPsx = null;
    [SerializeField] private Sprite _leftBumperXbox = null;
    [SerializeField] private Sprite _leftBumperPsx = null;
    [SerializeField] private Sprite _rightBumperXbox = null;
    [SerializeField] private Sprite _rightBumperPsx = null;
    [SerializeField] private Sprite _stick = null;
    [SerializeField] private Sprite _shift = null;

    private Player _rewiredPlayer;
    private CanvasGroup _canvasGroup;

    void Awake() {
        _rewiredPlayer = ReInput.players.GetPlayer(0);

        _canvasGroup = GetComponent<CanvasGroup>();
    }

    public void StartTutorial() {
        _canvasGroup.alpha = 1f;
        // Started by name as a string coroutine, which allows it to be stopped by the same name.
        StartCoroutine("TutorialRoutine");
    }

    IEnumerator TutorialRoutine() {
        EnableText();
        _title.text = "MOVEMENT";
        // Each switch covers Xbox, PS4 and keyboard only; any other type leaves the previous text
        // and no image shown.
        switch (RewiredManager_CS.Instance.type) {
            case ControllerConnected.Xbox:
                _helps.text = "USE THE LEFT ANALOG STICK TO MOVE";
                _image.enabled = true;
                _image.sprite = _stick;
                break;
            case ControllerConnected.PS4:
                _helps.text = "USE THE LEFT ANALOG STICK TO MOVE";
                _image.enabled = true;
                _image.sprite = _stick;
                break;
            case ControllerConnected.Keyboard:
                _helps.text = "USE THE ARROW KEYS TO MOVE";
                _arrowsImg.enabled = true;
                break;
        }
        // The one-second pause keeps a stick already held at the start from passing the step at
        // once.
        yield return new WaitForSeconds(1f);
        // Any nonzero reading on either axis counts as movement.
        while (_rewiredPlayer.GetAxis("HorizontalAxis") == 0 &&
            _rewiredPlayer.GetAxis("VerticalAxis") == 0) {
            yield return null;
        }

        yield return StartCoroutine(CommandSuccess());

        // SPEEDUP 

        _title.text = "SPEED UP";
        switch (RewiredManager_CS.Instance.type) {
            case ControllerConnected.Xbox:
                _helps.text = "HOLD THE A BUTTON TO MOVE FASTER";
                _image.enabled = true;
                _image.sprite = _a;
                break;
            case ControllerConnected.PS4:
                _helps.text = "HOLD THE X BUTTON TO MOVE FASTER";
                _image.enabled = true;
                _image.sprite = _xPsx;
                break;
            case ControllerConnected.Keyboard:
                _helps.text = "HOLD THE SHIFT BUTTON TO MOVE FASTER";
                _image.enabled = true;
                _image.sprite = _shift;
                break;
        }
        // GetButtonDown needs a fresh press, so a button held since an earlier step does not pass
        // this one.
        while (!_rewiredPlayer.GetButtonDown("SpeedUp")) {
            yield return null;
        }

        yield return StartCoroutine(CommandSuccess());

        // GRIFFIN

        GriffonManager_CS.Instance.SetReady();

        _title.text = "GRIFFIN";
        switch (RewiredManager_CS.Instance.type) {
            case ControllerConnected.Xbox:
                _helps.text = "PRESS THE X BUTTON WHEN PROMPTED\nTO UNLEASH YOUR SPECIAL ATTACK";
                _image.enabled = true;
                _image.sprite = _xXbox;
                break;
            case ControllerConnected.PS4:
                _helps.text = "PRESS THE SQUARE BUTTON WHEN PROMPTED\nTO UNLEASH YOUR SPECIAL ATTACK";
                _image.enabled = true;
                _image.sprite = _square;
                break;
            case ControllerConnected.Keyboard:
                _helps.text = "PRESS THE ALT BUTTON WHEN PROMPTED\nTO UNLEASH YOUR SPECIAL ATTACK";
                _image.enabled = true;
                _image.sprite = _alt;
                break;
        }
        // The step also ends when the griffon stops being ready, so it passes even if the attack
        // is used up without this button press.
        while (!_rewiredPlayer.GetButtonDown("Griffin") && GriffonManager_CS.Instance.IsGriffonReady) {
            yield return null;
        }

        yield return StartCoroutine(CommandSuccess());

        // TELEPORT

        _title.text = "TELEPORT";
        switch (RewiredManager_CS.Instance.type) {
            case ControllerConnected.Xbox:
                _helps.text = "USE THE LB/RB BUTTONS TO TELEPORT";
                _leftBumperImg.sprite = _leftBumperXbox;
                _rightBumperImg.sprite = _rightBumperXbox;
                _leftBumperImg.enabled = true;
                _rightBumperImg.enabled = true;
                break;
            case ControllerConnected.PS4:
                _helps.text = "USE THE L1/R1 BUTTONS TO TELEPORT";
                _leftBumperImg.sprite = _leftBumperPsx;
                _rightBumperImg.sprite = _rightBumperPsx;
                _leftBumperImg.enabled = true;
                _rightBumperImg.enabled = true;
                break;
            case ControllerConnected.Keyboard:
                _helps.text = "USE THE SPACE BAR WHILE MOVING\nTO TELEPORT IN THAT DIRECTION";
                _spacebar.enabled = true;
                break;
        }
        // Any of the three teleport actions passes: left, right or teleport toward the moving
        // direction used on keyboard.
        while (!_rewiredPlayer.GetButtonDown("TeletransportLeft") &&
                    !_rewiredPlayer.GetButtonDown("TeletransportRight") &&
                    !_rewiredPlayer.GetButtonDown("TeletransportInPos")) {
            yield return null;
        }

        yield return StartCoroutine(CommandSuccess());


        _helps.gameObject.SetActive(false);
        _title.text = "IT'S TIME TO GO!";
        // Moves the title down 150 units for the closing message; the help text is hidden, so the
        // title stands alone.
        _title.transform.GetComponent<RectTransform>().anchoredPosition -= Vector2.up * 150f;
        // Four yoyo loops of 0.3 s each pulse the title twice, ending back at its starting scale.
        _title.transform.DOScale(_title.transform.localScale * 1.2f, .3f).SetLoops(4, LoopType.Yoyo);

        yield return new WaitForSeconds(2f);

        DisableText();

        // The flag is set before boss-rush play starts, so that flow sees the tutorial as done.
        GameController_CS.Instance.TutorialCompleted = true;
        if (BossRushGameController_CS.Instance != null) {
            BossRushGameController_CS.Instance.OnPlayButtonClick();
        }
        _canvasGroup.alpha = 0f;
    }

    /// <summary>
    /// Takes about 2 s: a 0.8 s pulse inside a 1 s wait, prompts hidden for 1 s, then title and
    /// help shown again. Images stay hidden until the next step enables its own.
    /// </summary>
    IEnumerator CommandSuccess() {
        _title.transform.DOScale(_title.transform.localScale * 1.2f, .2f).SetLoops(4, LoopType.Yoyo);
        yield return new WaitForSeconds(1f);
        DisableText();
        yield return new WaitForSeconds(1f);
        EnableText();
    }

    void EnableText() {
        _title.gameObject.SetActive(true);
        _helps.gameObject.SetActive(true);
    }

    /// <summary>
    /// Turns off every image used by any step, so no icon from the previous controller type or step
    /// is left on screen.
    /// </summary>
    void DisableText() {
        _title.gameObject.SetActive(false);
        _helps.gameObject.SetActive(false);
        _image.enabled = false;
        _leftBumperImg.enabled = false;
        _rightBumperImg.enabled = false;
        _spacebar.enabled = false;
        _arrowsImg.enabled = false;
    }
}
