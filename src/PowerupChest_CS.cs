/*
 * Drives a flying chest that appears just beyond the screen edge, wanders between random on-screen
 * points and then leaves, unless the player touches it first. Start places it, begins looping
 * wing-flap and sway tweens, and creates a separate pivot object. MoveOnScreen chains DOTween
 * moves of that pivot, and Update eases the chest toward it every frame, so the chest trails the
 * pivot. Touching the Player layer reports the chest with the current level, spawns the explosion
 * and destroys the chest. OnDestroy removes the pivot along with it.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

public class PowerupChest_CS : MonoBehaviour {
    [SerializeField]
    private Transform _leftWing;
    [SerializeField]
    private Transform _rightWing;
    private Camera _camera;

    public GameObject explosion;

    public SpriteRenderer sprite;

    GameObject _pivot;
    /// <summary>
    /// True from Awake until the exit tween completes or the player takes the chest.
    /// </summary>
    bool _isFlying;

    ChestManager_CS ChestManager {
        get {
            return GameController_CS.Instance.chestManager;
        }
    }

    public bool IsFlying {
        get { return _isFlying; }
    }

    void Awake()
    {
        _isFlying = true;
    }

    void Start()
    {
        _camera = Camera.main;
        AnimateWings();

        // A point 1.2 viewport units out from the screen centre in a random direction starts the
        // chest past the screen edge; y is then made non-negative so it never enters from below.
        transform.position = _camera.ViewportToWorldPoint(new Vector3(.5f, .5f, 0) + (Vector3)Random.insideUnitCircle.normalized * 1.2f);
        var temp = transform.position;
        temp.y = Mathf.Abs(temp.y);

        // Flattened to z 0, since ViewportToWorldPoint with viewport z 0 returns a point on the
        // camera's own depth.
        temp.z = 0;
     
        transform.position = temp;

        // Tilts to -15 degrees first, then yoyos to +15 and back every 2 seconds forever, a
        // 30-degree sway.
        transform.Rotate(new Vector3(0,0,-15.0f));
        transform.DORotate(new Vector3(0, 0, 15.0f), 2.0f).SetLoops(-1, LoopType.Yoyo);

        // Not parented to the chest, so it keeps moving independently and needs its own Destroy in
        // OnDestroy.
        _pivot = new GameObject("ChestPivot");

        // Random.value lies in 0 to 1, so each target is somewhere inside the visible viewport;
        // count starts the hop counter at 0.
        MoveOnScreen(new Vector3(Random.value, Random.value, 0), 0);
    }

    private void Update()
    {
        // Using Time.deltaTime as the lerp factor closes that fraction of the remaining gap each
        // frame (about 1/60 at 60 fps), so the chest lags and smooths the pivot's path.
        transform.position = Vector3.Lerp(transform.position, _pivot.transform.position, Time.deltaTime);
    }

    void OnTriggerEnter2D(Collider2D other) {
		if(other.gameObject.layer == LayerMask.NameToLayer("Player")) {
            ChestTaken();
            GameObject explosionInstance = Instantiate(explosion, transform.position, explosion.transform.rotation);
            explosionInstance.SetActive(true);

            SFXManagerVeltenor_CS.Instance.PowerUp();

            // Cleared before Destroy so anything reading IsFlying later this frame sees the chest
            // as no longer flying.
            _isFlying = false;
            Destroy(gameObject);
        }

    }

    void ChestTaken() {
        ChestManager.TakeChest(GameController_CS.Instance.GetLevel());
    }

    void AnimateWings()
    {
        // Both wings swing 40 degrees in opposite directions every 0.2 seconds, mirroring each
        // other.
        _leftWing.DOLocalRotate(new Vector3(0, 0, 40.0f), 0.2f, RotateMode.LocalAxisAdd).SetLoops(-1, LoopType.Yoyo).SetRelative().SetEase(Ease.InOutSine);
        _rightWing.DOLocalRotate(new Vector3(0, 0, -40.0f), 0.2f, RotateMode.LocalAxisAdd).SetLoops(-1, LoopType.Yoyo).SetRelative().SetEase(Ease.InOutSine);
    }

    private void MoveOnScreen(Vector3 position, int count)
    {
        // After five hops across the screen the pivot leaves along a random direction 1.3 viewport
        // units out from the screen centre, and IsFlying turns false when it arrives.
        if (count > 4) 
        {
            var dir = Random.insideUnitCircle.normalized;
            var exitPosition = _camera.ViewportToWorldPoint(new Vector3(.5f, .5f, 0) + new Vector3(dir.x, dir.y, 0) * 1.3f);
            exitPosition.z = 0;
            _pivot.transform.DOMove(exitPosition, 2.0f).OnComplete(() => _isFlying = false);
            return;
        }

        var pos = _camera.ViewportToWorldPoint(position);
        pos.z = 0;
        // The next hop is scheduled from OnComplete, so each 2-second linear move starts only when
        // the previous one ends.
        _pivot.transform.DOMove(pos, 2.0f).OnComplete(() => MoveOnScreen(new Vector3(Random.value, Random.value, 0), count + 1)).SetEase(Ease.Linear);
    }

    void OnDestroy()
    {
        // Without this the pivot object would remain in the scene after the chest is gone.
        Destroy(_pivot);
    }
}
