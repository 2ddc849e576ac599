/*
 * Plays the opening intro on the player rig. Start disables the CameraController and
 * PlayerController; after four real-time seconds, the two letterbox bars slide toward y 12 and -12
 * for half a second, then control returns and the child Animator is disabled. While this component
 * is enabled, the AudioListener on the MusicBehav object is switched off, and it is switched back
 * on when disabled.
 */
using UnityEngine;

public class IntroAnimation : MonoBehaviour
{
    /// <summary>
    /// Must be assigned: Start disables it and the end of the Ending state re-enables it.
    /// </summary>
    public PlayerController pc;
    private Camera cam;
    private Animator anim;
    /// <summary>
    /// Needs at least two entries with RectTransforms; index 0 and index 1 are the two bars.
    /// </summary>
    public GameObject[] letterbox;

    private enum IntroAnimState
    {
        Waiting,
        Ending,
        Ended
    }

    /// <summary>
    /// Moves Waiting to Ending to Ended; Ended has no case, so Update does nothing after that.
    /// </summary>
    private IntroAnimState state;

    /// <summary>
    /// Real-time stamp of the current state's start, so the four-second and half-second timers
    /// ignore Time.timeScale.
    /// </summary>
    private float _time;
    // Use this for initialization
    private bool started;
    void Start()
    {
        started = false;
        state = IntroAnimState.Waiting;
        anim = GetComponentInChildren<Animator>();
        cam = GetComponentInChildren<Camera>();
        GetComponent<CameraController>().enabled = false;
        pc.enabled = false;
        _time = Time.realtimeSinceStartup;
    }

    void OnEnable()
    {
        if (MusicBehav.instance != null)
        {
            MusicBehav.instance.GetComponent<AudioListener>().enabled = false;
        }
    }

    void OnDisable()
    {
        if (MusicBehav.instance != null)
        {
            MusicBehav.instance.GetComponent<AudioListener>().enabled = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!started)
        {
            started = true;
        }

        switch (state)
        {
            case IntroAnimState.Waiting:
                if (Time.realtimeSinceStartup - _time > 4.0f)
                {
                    _time = Time.realtimeSinceStartup;
                    state = IntroAnimState.Ending;
                }
                break;
            case IntroAnimState.Ending:
                EndAnimation();

                // EndAnimation runs on every frame of this half second, so the bars may still be
                // short of their targets when control returns.
                if (Time.realtimeSinceStartup - _time > 0.5)
                {
                    _time = Time.realtimeSinceStartup;
                    state = IntroAnimState.Ended;
                    pc.enabled = true;
                    GetComponent<CameraController>().enabled = true;
                    anim.enabled = false;
                }

                break;
        }
    }

    void EndAnimation()
    {
        Vector3 mintargetpos = letterbox[0].GetComponent<RectTransform>().anchoredPosition;
        // Lerping by 5 times deltaTime each frame is an exponential ease: at 60 fps each frame
        // closes about 8% of the remaining gap.
        mintargetpos = Vector3.Lerp(mintargetpos, new Vector3(0, 12, 0), 5.0f * Time.deltaTime);
        letterbox[0].GetComponent<RectTransform>().anchoredPosition = mintargetpos;

        Vector3 maxtargetpos = letterbox[1].GetComponent<RectTransform>().anchoredPosition;
        maxtargetpos = Vector3.Lerp(maxtargetpos, new Vector3(0, -12, 0), 5.0f * Time.deltaTime);
        letterbox[1].GetComponent<RectTransform>().anchoredPosition = maxtargetpos;
    }


}
