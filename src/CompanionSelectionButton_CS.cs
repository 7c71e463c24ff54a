/*
 * Each button shows one companion in the selection grid and mirrors its state. The preview swaps
 * to the unlocked sprite when the manager reports the unlock. The border follows UI selection and
 * the parent's OnOpen id, and the check mark shows which side the companion occupies. Events are
 * subscribed in Awake and removed in OnDestroy, and every callback returns early until Set assigns
 * a companion. A click forwards the companion's id to the parent CompanionsUpgrades_CS.
 */
using UnityEngine;
using UnityEngine.UI;

public class CompanionSelectionButton_CS : MonoBehaviour
{
    [SerializeField]
    Image _preview, _selectedBorder;

    [SerializeField]
    GameObject _check;

    [SerializeField]
    Sprite _leftCheck, _rightCheck;

    Companion_CS _companion;

    bool _highlighted;

    /// <summary>
    /// Static: the first button to wake looks up its parent, and every later instance reuses that
    /// reference for subscribing and unsubscribing OnOpen.
    /// </summary>
    static CompanionsUpgrades_CS _companionUpgrades;

    void Awake()
    {
        if (_companionUpgrades == null)
            _companionUpgrades = GetComponentInParent<CompanionsUpgrades_CS>();

        _companionUpgrades.OnOpen += OnOpen;
        GameController_CS.Instance.companionsManager.OnCompanionUnlock += OnCompanionUnlock;
        GameController_CS.Instance.companionsManager.OnSetCompanion += OnSetCompanion;

        SetEventTriggers();
    }

    public void Set(Companion_CS companion)
    {
        GetComponent<Button>().interactable = true;

        _companion = companion;

        if (_companion.unlocked)
            _preview.overrideSprite = companion.PreviewImage;
        else
            _preview.overrideSprite = companion.LockedImage;
    }

    /// <summary>
    /// Maps the companion's inPosition onto the check mark: None hides it, and Left and Right show
    /// the matching sprite.
    /// </summary>
    void SetPosition()
    {
        if (_companion.inPosition == CompanionPosition.None)
            DeSelect();
        else if (_companion.inPosition == CompanionPosition.Left)
        {
            Select(CompanionPosition.Left);
        }
        else if (_companion.inPosition == CompanionPosition.Right)
        {
            Select(CompanionPosition.Right);

        }
    }

    public void Highlight(bool withAudio)
    {
        _highlighted = true;
        _selectedBorder.gameObject.SetActive(true);

        if (withAudio)
            SFXManagerVeltenor_CS.Instance.ButtonSelection();
    }

    public void DeHighlight()
    {
        _highlighted = false;
        _selectedBorder.gameObject.SetActive(false);
    }

    public void Unlock()
    {
        _preview.overrideSprite = _companion.PreviewImage;
    }

    public void Select(CompanionPosition position)
    {
        _check.SetActive(true);

        if (position == CompanionPosition.Left)
            _check.GetComponent<Image>().overrideSprite = _leftCheck;
        else
            _check.GetComponent<Image>().overrideSprite = _rightCheck;
    }

    public void DeSelect()
    {
        _check.SetActive(false);
    }

    public void OnButtonClick()
    {
        // The parent is looked up again on each click rather than read from the static field.
        GetComponentInParent<CompanionsUpgrades_CS>().ChangeCompanion(_companion.Id);
    }

    void OnCompanionUnlock(int id)
    {
        if (_companion == null)
            return;

        if (id == _companion.Id)
        {
            Unlock();
        }
    }

    /// <summary>
    /// Highlights the button whose companion id matches the opened one, without sound, and clears
    /// the border on the others. The _highlighted flag keeps either change from repeating. The
    /// check mark is refreshed on every call.
    /// </summary>
    void OnOpen(int id)
    {
        if (_companion == null)
            return;

        if (id == _companion.Id && !_highlighted)
        {
            Highlight(false);
        }
        else if (id != _companion.Id && _highlighted)
            DeHighlight();

        SetPosition();
    }

    void OnSetCompanion()
    {
        if (_companion == null)
            return;

        SetPosition();
    }

    void OnDestroy()
    {
        GameController_CS.Instance.companionsManager.OnCompanionUnlock -= OnCompanionUnlock;
        GameController_CS.Instance.companionsManager.OnSetCompanion -= OnSetCompanion;
        _companionUpgrades.OnOpen -= OnOpen;
    }

    void SetEventTriggers()
    {
        gameObject.AddEventTrigger(OnSelection, OnDeselection);
    }

    void OnSelection(GameObject g)
    {
        Highlight(true);
    }

    void OnDeselection(GameObject g)
    {
        DeHighlight();
    }

}
