/*
 * Sets a windowed screen resolution once per run from the aspect ratio chosen in the inspector.
 * The static flag lets only the first instance to start apply it, so later scenes keep the current
 * size. The float resolution fields are truncated to whole pixels.
 */
using UnityEngine;

public class WindowSizeManager : MonoBehaviour
{
    public enum AspectRatio { _16By9, _4By3 }
    private static bool _initialized;

    public AspectRatio aspectRatio;
    public Vector2 resolutionFor16By9;
    public Vector2 resolutionFor4By3;

    private void Start()
    {
        SetWindowSize();
    }

    private void SetWindowSize()
    {
        if (!_initialized)
        {
            _initialized = true;

            switch (aspectRatio)
            {
                case AspectRatio._16By9: Screen.SetResolution((int)resolutionFor16By9.x, (int)resolutionFor16By9.y, false); break;
                case AspectRatio._4By3:  Screen.SetResolution((int)resolutionFor4By3.x,  (int)resolutionFor4By3.y,  false); break;
            }
        }
    }
}
