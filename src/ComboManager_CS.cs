using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Counts the waves cleared in a row and shows the count; a wave that gets past the player resets it.
/// </summary>
public class ComboManager_CS : MonoBehaviour
{
    [SerializeField] private Text _comboText;
    private int _combo;

    void Awake()
    {
        _comboText.text = string.Empty;
    }

    public void WaveCleared()
    {
        _combo++;
        if (_combo < 2)
            return;
        _comboText.text = "COMBO x" + _combo;
        _comboText.transform.DOKill();
        _comboText.transform.localScale = Vector3.one;
        _comboText.transform.DOScale(1.3f, .15f).SetLoops(2, LoopType.Yoyo);
    }

    public void StopCombo()
    {
        _combo = 0;
        _comboText.text = string.Empty;
    }
}
