/*
 * Starts its AudioSource at sample offset playHead with volume zero, then fades it in. Awake
 * stores the latest object in the static instance field, through which other code can restart the
 * fade-in or fade out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MusicBehav : MonoBehaviour {

    public int playHead;
    public static MusicBehav instance;
    AudioSource _as;
    float currTime;

    void Awake() {
        instance = this;
    }

	void Start ()
    {
        _as = GetComponent<AudioSource>();
        _as.Play();
        _as.timeSamples = playHead;
        _as.volume = 0;

        StartCoroutine(FadeIn());
    }

    public void StartFadeIn()
    {
        _as.volume = 0;
        StartCoroutine(FadeIn());
    }

    IEnumerator FadeIn()
    {
        yield return null;

        currTime = Time.time;

        while (_as.volume < 1)
        {
            // The volume follows a quadratic ramp, so it reaches full volume after four seconds
            // and is 0.25 at two seconds.
            _as.volume = Mathf.Pow((Time.time - currTime) / 4, 2);
            yield return null;
        }
    }

    public void StartFadeOut()
    {
        StartCoroutine(FadeOut());
    }

    IEnumerator FadeOut()
    {
        while (_as.volume > 0)
        {
            // Going from full volume to silent takes about one second.
            _as.volume -= Time.smoothDeltaTime;
            yield return null;
        }
    }

}
