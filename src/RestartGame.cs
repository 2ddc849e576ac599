using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class RestartGame : MonoBehaviour
{
    static bool transitioning;
    [SerializeField]
    private Image fader;

    static System.Action ap;

    public delegate void showUIAction();
    public static event showUIAction OnShowUI;

    #region MonoBehavior

    void Awake()
    {
        // Each scene opens by fading the overlay from its current colour to transparent over three
        // seconds. A fade cut short by a scene load never clears the flag, so each scene clears it.
        transitioning = false;
        StartCoroutine(FadeOut(3f));
    }

    IEnumerator FadeIn(float duration)
    {
        Color c = fader.color;
        c.a = 1.0f;
        fader.CrossFadeColor(c, duration, true, true);
        yield return new WaitForSeconds(duration);
    }

    IEnumerator FadeOut(float duration)
    {
        Color c = fader.color;
        c.a = 0.0f;
        fader.CrossFadeColor(c, duration, true, true);
        yield return new WaitForSeconds(duration);
    }

    IEnumerator Fade(float inDuration, float outDuration, System.Action callback)
    {
        // Static, so a restart key press is ignored while any fade runs.
        transitioning = true;

        yield return StartCoroutine(FadeIn(inDuration));

        // Runs while the screen is fully covered, so a scene load happens out of view.
        callback();

        yield return StartCoroutine(FadeOut(outDuration));

        transitioning = false;
    }

    public void FadeTo(System.Action callback)
    {
        StartCoroutine(Fade(1f, 1f, callback));
    }

    public void FadeTo(float inDuration, float outDuration, System.Action callback)
    {
        StartCoroutine(Fade(inDuration, outDuration, callback));
    }

    void Update()
	{
        if (!transitioning)
        {
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space))
            {
                // The start scene is loaded by name and must exist in the build settings.
                FadeTo(() => {
                    SceneManager.LoadScene("Initialisation");
                });
            }
        }
	}
    #endregion
}
