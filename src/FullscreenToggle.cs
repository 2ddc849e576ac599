/*
 * Keeps the resolution matched to the screen mode. Each late update checks whether fullscreen
 * changed; if it did, it switches to the last listed resolution in fullscreen, or back to the
 * recorded window size.
 */
using UnityEngine;

public class FullscreenToggle : MonoBehaviour
{
    Resolution highestResolution;
    Resolution previousResolution;

    private void Awake()
    {
        GetRes();
        this.highestResolution = Screen.resolutions[Screen.resolutions.Length - 1];
        Configure();
    }

    /// <summary>
    /// Last seen fullscreen state; any difference from Screen.fullScreen triggers Configure.
    /// </summary>
    bool fs;
    private void LateUpdate()
    {
        PollForScreenModeChange();
    }

    private void PollForScreenModeChange()
    {
        if (this.fs != Screen.fullScreen) Configure();
    }

    private void Configure()
    {
        this.fs = Screen.fullScreen;

        if (fs)
        {
            GetRes();
            Screen.SetResolution(highestResolution.width, highestResolution.height, true, previousResolution.refreshRate);
        }
        else
            Screen.SetResolution(previousResolution.width, previousResolution.height, false, previousResolution.refreshRate);
    }

    private void GetRes()
    {
        // Only width, height and refresh rate are filled in, and the other fields keep their
        // default values.
        this.previousResolution = default(Resolution);
        this.previousResolution.width = Screen.width;
        this.previousResolution.height = Screen.height;
        this.previousResolution.refreshRate = Screen.currentResolution.refreshRate;
    }
}
