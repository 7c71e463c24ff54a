using UnityEngine;

namespace Host
{
    // Builds the "Loading" scene: a camera and the loader that goes on to the targeted scene.
    public static class LoadingScene
    {
        public static void Build()
        {
            GameObject camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>().orthographic = true;
            new GameObject("Loading").AddComponent<Loading_CS>();
        }
    }
}
