/*
 * Button handler that calls MyPlayerPrefs_CS.DeleteAll, then reloads the Loading scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ClearAll_CS : MonoBehaviour
{
    public void Delete()
    {
        MyPlayerPrefs_CS.DeleteAll();
        SceneManager.LoadScene("Loading");
    }
}
