using UnityEngine;

/// <summary>
/// The player's shield: while active the player survives every hit; it wears off after a few
/// seconds.
/// </summary>
public class Shield_CS : MonoBehaviour
{
    [SerializeField] private float _duration = 6f;
    [SerializeField] private GameObject _effect;
    private bool _isActive;

    public bool IsActive { get { return _isActive; } }

    public void ActivateShield()
    {
        _isActive = true;
        _effect.SetActive(true);
        CancelInvoke("DeactivateShield");
        Invoke("DeactivateShield", _duration);
    }

    public void DeactivateShield()
    {
        _isActive = false;
        _effect.SetActive(false);
        CancelInvoke("DeactivateShield");
    }
}
