/*
 * Fades a full-screen image for scene transitions through one static instance. Each scene start
 * fades from opaque to clear. When nextScene is set, Return, Space or E fades back to opaque and
 * then loads that scene. Fades run on unscaled time and can report completion through an optional
 * callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TransitionController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the static fade methods work only after an instance has woken.
    /// </summary>
    static TransitionController instance;

    [SerializeField]
    private RawImage fade;
    /// <summary>
    /// A value of -1 turns off advancing to another scene by key press.
    /// </summary>
    [SerializeField]
    private int nextScene = -1;
    private bool advancing;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        StartFadeOut(1);
    }

    private void Update()
    {
        if (this.nextScene != -1 && !advancing)
        {
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.E))
            {
                // The first press fades out and loads the scene; later presses are ignored.
                advancing = true;
                StartFadeIn(1, () => SceneManager.LoadScene(nextScene));
            }
        }
    }

    public static void StartFadeIn(float duration = 2)
    {
        instance.StartCoroutine(FadeAlpha(duration, 0, 1, null));
    }
    public static void StartFadeIn(float duration, System.Action onFinished)
    {
        instance.StartCoroutine(FadeAlpha(duration, 0, 1, onFinished));
    }

    public static void StartFadeOut(float duration = 2)
    {
        instance.StartCoroutine(FadeAlpha(duration, 1, 0, null));
    }
    public static void StartFadeOut(float duration, System.Action onFinished)
    {
        instance.StartCoroutine(FadeAlpha(duration, 1, 0, onFinished));
    }

    private static IEnumerator FadeAlpha(float duration, float from, float to, System.Action onFinished)
    {
        float startTime = Time.unscaledTime;
        float progress = 0;

        do
        {
            // With duration 1, progress reaches 1 after one second. The last frame may overshoot
            // past 1, and Mathf.Lerp clamps that to the target alpha.
            progress = (Time.unscaledTime - startTime) / duration;
            Color col = instance.fade.color;
            col.a = Mathf.Lerp(from, to, progress);
            instance.fade.color = col;
            yield return null;

        } while (progress < 1);

        if (onFinished != null) onFinished();
    }
}
