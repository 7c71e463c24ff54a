/*
 * Centres the main camera's viewport horizontally so the view keeps a 0.8 width-to-height ratio in
 * any window.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GameCameraResize_PC_CS : MonoBehaviour
{
    private void Awake()
    {
        if(Application.isPlaying)
        	InitCamera();
    }

    public void InitCamera()
    {
        Camera camera = Camera.main;

        float windowAspect = (float) Screen.width / (float) Screen.height;
        // For example, at 1920x1080 the width is 0.45 and x is 0.275.
        float scaleHeight = 0.8f / windowAspect;
      
        camera.rect = new Rect( new Vector2(0.5f-scaleHeight/2f, 0), new Vector2(scaleHeight, 1));
        camera.allowHDR = true;
    }
}
