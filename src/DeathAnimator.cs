/*
 * Plays a death camera sequence. Over five seconds of unscaled time the camera tips to look
 * straight down, rises to a world height of 10, and game time slows along a curve. After that,
 * time scale returns to 1 and the callback runs.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class DeathAnimator : MonoBehaviour
{
    [SerializeField]
    private AnimationCurve rotationCurve = AnimationCurve.EaseInOut(0, 0, 0.25f, 1);
    [SerializeField]
    private AnimationCurve translationCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    [SerializeField]
    private AnimationCurve timeCurve = AnimationCurve.Linear(0, 0, 1, 1);

    private float duration = 5f;
    [SerializeField]
    private Transform camera;

    Quaternion startRotation;
    Quaternion targetRotation;

    float startY;
    float targetY;

    public void StartSequence(Action onFinished)
    {
        this.startRotation = camera.localRotation;
        // Pitch goes to 90 degrees while the starting yaw and roll are kept.
        this.targetRotation = Quaternion.Euler(90f, this.startRotation.eulerAngles.y, this.startRotation.eulerAngles.z);
        this.startY = camera.position.y;
        this.targetY = 10f;

        StartCoroutine(Animate(onFinished));
        // Disabling CameraController stops its LateUpdate from overwriting position and rotation
        // while this sequence drives the camera.
        camera.GetComponent<CameraController>().enabled = false;
    }

    IEnumerator Animate(Action onFinished)
    {
        // Unscaled time is used because the loop itself changes Time.timeScale, and scaled time
        // would slow or stall the animation it drives.
        float startTime = Time.unscaledTime;
        float progress = 0;

        do
        {
            progress = (Time.unscaledTime - startTime) / duration;
            float v = rotationCurve.Evaluate(progress);
            this.camera.localRotation = Quaternion.Slerp(startRotation, targetRotation, v);
            
            v = translationCurve.Evaluate(progress);
            Vector3 pos = camera.position;
            pos.y = Mathf.Lerp(startY, targetY, v);
            camera.position = pos;

            v = timeCurve.Evaluate(progress);
            Time.timeScale = v;

            yield return null;
            
        } while (progress < 1);

        Time.timeScale = 1;

        onFinished();
    }
}
