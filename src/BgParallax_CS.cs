/*
 * Scrolls a world background texture upward at a set speed and shifts it slightly sideways to
 * follow the player's horizontal screen position. It listens to InGameLevelController_CS: a boss
 * spawn slows the scroll to a third, and in endless mode a level change restores the speed and,
 * after a completed world, switches the material. Each world covers six levels, so level 1–6 maps
 * to world material 0 and 7–12 to 1.
 */
using UnityEngine;

public class BgParallax_CS : MonoBehaviour {
    private MeshRenderer mesh;
    public int sortingLayer;

    public float speed = 1;
    private float _defaultSpeed;
    private int _currentBG = -1;

    private bool _isInitialized;

    [SerializeField]
    private InGameLevelController_CS _enemiesController = null;

    private Camera _camera;


    // Use this for initialization
    void Awake() {
        _defaultSpeed = speed;
        // Init runs here and again in SetBackground, so SetBackground works even if called before
        // this Awake; the guard keeps the 1.3× scale from being applied twice.
        Init();

        _enemiesController = FindObjectOfType<InGameLevelController_CS>();
        if (_enemiesController != null) {
            _enemiesController.OnBossSpawned += ChangeSpeed;
            _enemiesController.OnChangeLevel += OnChangeLevel;

            SetBackground((_enemiesController.ActualLevel - 1) / 6);
        }
    }

    void Init() {
        if (!_isInitialized) {
            _camera = Camera.main;

            mesh = GetComponent<MeshRenderer>();
            mesh.sortingOrder = sortingLayer;
            _isInitialized = true;
            transform.localScale *= 1.3f;
        }
    }

    public void SetBackground(int mat) {
        // Setting the same world again returns early, so no material work is repeated.
        if (mat == _currentBG) {
            return;
        }

        Init();

        _currentBG = mat;
        if (!mesh.material.Equals(GameController_CS.Instance.Data.worlds[mat])) {
            mesh.material = GameController_CS.Instance.Data.worlds[mat];
        }
    }

    // Update is called once per frame
    void Update() {
        float y = mesh.material.mainTextureOffset.y;
        y += Time.deltaTime * speed;

        if (Player_CS.Instance != null) {
            // The target x offset is the player's distance from the screen centre in viewport
            // units divided by 20; a player at viewport x 0.75 gives 0.0125, approached smoothly
            // each frame.
            float x = Mathf.SmoothStep(mesh.material.mainTextureOffset.x, (_camera.WorldToViewportPoint(Player_CS.Instance.transform.position).x - 0.5f) / 20f, Time.deltaTime * 4f); ;
            mesh.material.mainTextureOffset = new Vector2(x, y);
        } else {
            mesh.material.mainTextureOffset = new Vector2(0, y);
        }
    }

    /// <summary>
    /// Divides by 3 each call, so two boss spawns without a restore would leave one ninth of the
    /// speed.
    /// </summary>
    void ChangeSpeed() {
        speed /= 3f;
    }

    void RestoreSpeed() {
        speed = _defaultSpeed;
    }

    /// <summary>
    /// Outside endless mode the speed is not restored here and the background stays the same.
    /// </summary>
    void OnChangeLevel(int level, bool worldCompleted) {
        if (GameController_CS.Instance.IsEndless) {
            RestoreSpeed();
            if (worldCompleted) {
                SetBackground((level - 1) / 6);
            }
        }
    }

    /// <summary>
    /// Unsubscribes from the level controller so its events stop calling into a destroyed object.
    /// </summary>
    void OnDestroy() {
        if (_enemiesController != null) {
            _enemiesController.OnBossSpawned -= ChangeSpeed;
            _enemiesController.OnChangeLevel -= OnChangeLevel;
        }
    }
}
