/*
 * Boss-rush player whose death and time-out both report to BossRushGameController_CS.Death. A
 * lethal hit while alive and unshielded shakes the camera, spawns an explosion, notifies the
 * controller, plays the death sound, flashes the death overlay on unscaled time and deactivates
 * the player. When the countdown ends, TimeElapsed stops shooting and tweens the player below the
 * view over 2 s before reporting death.
 */
using UnityEngine;
using DG.Tweening;

public class Player_BossRush_CS : Player_CS
{
    protected override void Start()
    {
        base.Start();
    }

    protected override void MovePlayerIntoTheFog()
    {
		// Moves the player to local y 6 over 2 s, with an accelerating ease.
		transform.DOLocalMoveY (6, 2).SetEase (Ease.InCirc);
        return;
    }

    protected override void Death()
    {
        // The alive flag makes a second hit after death a no-op.
        if (_isPlayerAlive && !IsShieldActive)
        {
            _isPlayerAlive = false;

            _camera.DOShakePosition(.15f, 1f, 100, 120, true);
			GameObject e = Instantiate(playerExplosion, transform.position, playerExplosion.transform.rotation);
			e.SetActive(true);
            BossRushGameController_CS.Instance.Death();
            SFXManagerVeltenor_CS.Instance.Death();
            _deathEffect.DOKill();
            _deathEffect.DOFade(.4f, .3f).SetLoops(2, LoopType.Yoyo).SetUpdate(true);
            gameObject.SetActive(false);
        }
    }

    public void TimeElapsed()
    {
        // Clearing the alive flag first blocks Death from running again during the exit move, so
        // the controller is notified only once, in the completion callback.
        _isPlayerAlive = false;
        levelEnd = true;
        StartShooting(false);
        _camera.DOShakePosition(.15f, 1f, 100, 120, true);
        transform.DOMove(_camera.ViewportToWorldPoint(new Vector3(.5f, -0.2f, 10)), 2f).SetEase(Ease.InQuad).OnComplete(()=>
        {
            BossRushGameController_CS.Instance.Death();
        });
    }
}
