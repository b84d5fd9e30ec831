/*
 * Shows a frame rate on a UI Text, averaged over quarter-second windows.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSDisplay : MonoBehaviour
{
    public Text fpsLabel;

    float frameCount = 0;
    float dt = 0.0f;
    float fps = 0.0f;
    float updateRate = 4.0f;  // 4 updates per sec.

    void Update()
    {
        frameCount++;
        dt += Time.deltaTime;
        if (dt > 1.0 / updateRate)
        {
            fps = frameCount / dt;
            frameCount = 0;
            // Subtracting one window instead of zeroing carries leftover time into the next
            // window.
            dt -= 1.0f / updateRate;
        }

        if (fpsLabel)
            fpsLabel.text = "FPS: " + (int)fps;
    }
}
