/*
 * Plays and stops the griffon flight through an Animator bool, showing the griffon sprite and its
 * shadow glow during the flight. IsMoving lets the manager ignore charge while the griffon flies,
 * and OnAnimationComplete ends the flight and resets the manager's charge.
 */
using UnityEngine;
using DG.Tweening;

public class GriffonAnimationController_CS : MonoBehaviour
{
    public GameObject grifoneSprite;
    public float animationDuration = 3f;

    private Vector3 _startLocalPosition;
    private bool _isMoving;
    private GriffonShadow_CS _griffonShadow;
    private Vector3 _startScale;
    private Animator _animator;

    public bool IsMoving
    {
        get { return _isMoving; }
    }

    void Awake()
    {
         _griffonShadow = GetComponentInChildren<GriffonShadow_CS>();
        _animator = GetComponent<Animator>();
    }

    void Start () {
        _startLocalPosition = transform.localPosition;
        _startScale = transform.localScale;
    }

    public void StartAnimation()
    {
        // Repeated starts during a flight are ignored; running tweens on this transform are killed
        // first.
        if (!_isMoving)
        {
            _isMoving = true;
            grifoneSprite.SetActive(true);

            transform.DOKill();
            _animator.SetBool("Move", true);
            _griffonShadow.StartGlow();
        }
    }

    public void StopAnimation()
    {
        // Unlike StartAnimation, this has no guard and resets the animator, sprite and shadow on
        // every call.
        _animator.SetBool("Move", false);
        _isMoving = false;
        grifoneSprite.SetActive(false);

        _griffonShadow.StopGlow();
    }

    public void OnAnimationComplete()
    {
        StopAnimation();
        // Reset clears the charge and the ready flag and raises OnReset, which hides the invoke
        // button and empties the indicator.
        GriffonManager_CS.Instance.Reset();
    }
}
