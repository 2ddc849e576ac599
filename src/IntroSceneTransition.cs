/*
 * Fades a RawImage from opaque to clear over three real-time seconds, back to opaque over the next
 * three, then loads build scene 2.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class IntroSceneTransition : MonoBehaviour
{
    public RawImage ri;
    private float _time;
    private bool fadingOut;

    // Use this for initialization
    void Start()
    {
        _time = Time.realtimeSinceStartup;
        fadingOut = false;
    }

    // Update is called once per frame
    void Update()
    {
        float timer = Time.realtimeSinceStartup - _time;

        UpdateTransitionEffect(timer);


        // From six seconds on, alpha stays at 1 because Lerp clamps its factor.
        if (timer > 6.0f)
        {
            LoadMainGame();
        }
    }

    private void UpdateTransitionEffect(float timer)
    {
        Color col = ri.color;
        if (fadingOut)
        {
            // Example: at timer 4.5 the factor is 0.5, so alpha is 0.5.
            col.a = Mathf.Lerp(0, 1, (timer - 3.0f) / 3.0f);
        }
        else
        {
            col.a = Mathf.Lerp(1, 0, (timer) / 3.0f);
            // The switch happens on the first frame past three seconds, when Lerp has already
            // clamped alpha to 0, so there is no jump.
            if (timer > 3.0f)
            {
                fadingOut = true;
            }
        }

        ri.color = col;
    }


    private void LoadMainGame()
    {
        SceneManager.LoadScene(2);
    }
}
