/*
 * Initialize empties every icon and subscribes to GameController_CS's mana and countdown events.
 * Set redraws the drops from the current Mana. After that, each mana change fills or empties the
 * drops one at a time with animation. Base drops fill before the extra box, and the extra box
 * empties before them. The countdown is refreshed after each change.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// The five base mana drops, the extra mana box and the countdown to the next mana, kept in step
// with GameController_CS.
public class ManaController_CS : MonoBehaviour
{
    [SerializeField] ManaIcon_CS[] _manaIcons;
    [SerializeField] ExtraManaBox_CS _extraManaBox;
    [SerializeField] Text _nextMana;

    int _filledManas;

    GameController_CS GameController => GameController_CS.Instance;

    public void Initialize()
    {
        foreach (ManaIcon_CS icon in _manaIcons)
            icon.Initialize();
        _extraManaBox.Initialize();

        // Both handlers are removed in OnDestroy.
        GameController.OnManaUpdate += OnManaUpdate;
        GameController.OnNextManaCountdown += UpdateCountdown;
    }

    public void Set()
    {
        // With 7 mana and 5 icons, all 5 icons are filled.
        _filledManas = Mathf.Min(GameController.Mana, _manaIcons.Length);
        for (int m = 0; m < _manaIcons.Length; m++)
        {
            if (m < _filledManas)
                _manaIcons[m].SetFillFast();
            else
                _manaIcons[m].Initialize();
        }
        _extraManaBox.SetUnlocked();
        _extraManaBox.SetFilled();
        UpdateCountdown();
    }

    // Extra mana is spent first and filled last.
    void OnManaUpdate(int amount)
    {
        for (; amount > 0; amount--)
        {
            // Adding 2 with 4 drops filled fills drop 5, then one extra mana.
            if (_filledManas < _manaIcons.Length)
                _manaIcons[_filledManas++].SetFill(null);
            else
                _extraManaBox.FillAMana();
        }
        for (; amount < 0; amount++)
        {
            // When neither the extra box nor any drop holds mana, the step does nothing.
            if (_extraManaBox.ActiveExtraManas > 0)
                _extraManaBox.EmptyAMana(null);
            else if (_filledManas > 0)
                _manaIcons[--_filledManas].SetEmpty(null);
        }
        UpdateCountdown();
    }

    // Empty while mana is full.
    void UpdateCountdown()
    {
        TimeSpan t = GameController.NextManaCountdown;
        // Mana is full at START_MANA plus the unlocked extra mana.
        bool full = GameController.Mana >= GameController_CS.START_MANA + GameController.UnlockedExtraMana;
        // Four minutes seven seconds shows as "04:07".
        _nextMana.text = full ? "" : t.Minutes.ToString("00") + ":" + t.Seconds.ToString("00");
    }

    void OnDestroy()
    {
        GameController.OnManaUpdate -= OnManaUpdate;
        GameController.OnNextManaCountdown -= UpdateCountdown;
    }
}
