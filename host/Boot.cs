/*
 * Starts the game in the host. It resets the engine, points persistent data at the given folder
 * and stores the server address. It then registers the prefabs and five scene builders, loads
 * "Map" and steps two frames of one sixtieth of a second each.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    // What the Unity player does at launch for this game: data folder, scenes, first scene.
    public static class Boot
    {
        public static string ServerUrl = "http://127.0.0.1:8123";

        public static void Start(string dataPath, string serverUrl)
        {
            Engine.Reset();
            Application.persistentDataPath = dataPath;
            // This is set before "Map" loads because the Map builder copies ServerUrl into its
            // analytics and server-date components.
            ServerUrl = serverUrl;
            Prefabs.Register();
            SceneManager.RegisterScene("Map", MapScene.Build);
            SceneManager.RegisterScene("Loading", LoadingScene.Build);
            SceneManager.RegisterScene("Levels", PlayScenes.BuildLevels);
            SceneManager.RegisterScene("BossRush", PlayScenes.BuildBossRush);
            SceneManager.RegisterScene("Endless", PlayScenes.BuildEndless);
            SceneManager.LoadScene("Map");
            Engine.RunFrame(1f / 60f);
            Engine.RunFrame(1f / 60f);
        }
    }
}
