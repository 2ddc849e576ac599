/*
 * Flashes the logo between sprites a and b every half second until a UIController.ShowUI call sets
 * pressedEnter, then leaves b showing. The handler is subscribed while the object is enabled.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LogoToggle : MonoBehaviour {
    public Sprite a, b;
    private Image im;
    /// <summary>
    /// Static and reset in Start; once it is true, the loop stops at its next check, within half a
    /// second.
    /// </summary>
    public static bool pressedEnter; 

    // Use this for initialization
    void Start()
    {
        pressedEnter = false;
        im = GetComponent<Image>();
        StartCoroutine(ToggleLogo());

    }

    void OnEnable()
    {
        UIController.OnShowUI += SetPressedEnter;
    }

    void OnDisable()
    {
        UIController.OnShowUI -= SetPressedEnter;
    }

    void SetPressedEnter()
    {
        pressedEnter = true;
    }

    IEnumerator ToggleLogo()
    {
        while (!pressedEnter)
        {
            im.sprite = a;
            yield return new WaitForSeconds(0.5f);
            // Checked between the two waits so the loop can stop after showing a; either way it
            // ends on b.
            if (pressedEnter)
                break;
            im.sprite = b;
            yield return new WaitForSeconds(0.5f);
        }
        im.sprite = b;
    }
}
