using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The "Loading" scene's loader: goes on to the scene GameController_CS targets.
/// </summary>
public class Loading_CS : MonoBehaviour
{
    void Start()
    {
        GameController_CS gameController = GameController_CS.Instance;
        // After ClearAll_CS the saves are empty: the kept GameController_CS goes too, so that "Map"
        // makes it again from empty data.
        if (!MyPlayerPrefs_CS.HasKey("Heros.data"))
            Destroy(gameController.gameObject);
        if (gameController.IsLevels)
            SceneManager.LoadScene("Levels");
        else if (gameController.IsBossRush)
            SceneManager.LoadScene("BossRush");
        else if (gameController.IsEndless)
            SceneManager.LoadScene("Endless");
        else
            SceneManager.LoadScene("Map");
    }
}
