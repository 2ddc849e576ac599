using UnityEngine;
using UnityEngine.UI;

public class CustomCanvasScaler : MonoBehaviour
{
    float x;
    float scaleFactor;

    void Awake()
    {
        CanvasScaler scaler = GetComponent<CanvasScaler>();

        // Scales the canvas by screen height against the reference height, so a 1080 screen with a
        // 540 reference gives a factor of 2.
        scaleFactor = Screen.height / scaler.referenceResolution.y;

        scaler.scaleFactor = this.scaleFactor;

        // Prints the second-highest resolution, where there are at least two.
        if (Screen.resolutions.Length > 1)
            print(Screen.resolutions[Screen.resolutions.Length - 2]);
    }
}
