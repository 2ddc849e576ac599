/*
 * Runs the menu flow and screen transitions. One instance, stored in Awake, backs static methods
 * that fade an image in, run a callback while it is opaque, then fade it out. ShowTitle and ShowUI
 * use this to swap in the title or a child UI found at L<level>/<state>, first running CullScenes
 * to unload MainLevel. Outside MainLevel and when no fade is running, Update turns a key press
 * into the next step: title to start screen, win to the next level or FinalScene, anything else
 * into loading build scene 1 additively. It also handles sensitivity and fullscreen keys and shows
 * brief toast messages.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.EventSystems;

public class UIController : MonoBehaviour {
    public delegate void showUIAction();
    /// <summary>
    /// Raised by ShowUI right after it starts the fade, before the new UI is shown.
    /// </summary>
    public static event showUIAction OnShowUI;
	private static UIController instance;
    /// <summary>
    /// Kept between 5 and 100 in steps of 5 by Sensitivity.
    /// </summary>
    public static float sensitivity = 25;
	private static GameObject currentUI;
	private static GameState lastState;
	private static int lastLevel;
	/// <summary>
	/// True for a whole Fade, so Update ignores key presses until the fade-out ends.
	/// </summary>
	private static bool transitioning;

	[SerializeField] private GameObject bars;
	[SerializeField] private GameObject title;
    [SerializeField] private Image fader;
    [SerializeField] private BitmapText toastText;

	public GameObject[] initStuff;

	private void Awake () {
        // Saved level and killedOnce are wiped whenever this Awake runs.
        PlayerPrefs.DeleteAll();
		instance = this;
		toastText.GetComponent<CanvasRenderer>().SetAlpha (0);
	}

	public static void ShowTitle () {
        instance.bars.SetActive(true);
        instance.StartCoroutine(instance.CullScenes());
        UIController.FadeToQuick (() => {
			UIController.HideUI ();
			currentUI = instance.title;
			currentUI.SetActive (true);
		});
	}

	public static void ShowUI (int forLevel, GameState forState) {
        instance.bars.SetActive(true);
        instance.StartCoroutine(instance.CullScenes());
        lastLevel = forLevel;
		lastState = forState;
        // HideUI and the lookup run in the callback, so the old screen swaps out only once the
        // fader is opaque. Example: level 1 with Win gives the path L1/Win.
        UIController.FadeTo(() => { 
			UIController.HideUI (); 
			string path = "L"+forLevel+"/"+forState.ToString();
			var child = instance.transform.Find (path);
			// With no such child, the old UI is already hidden and currentUI still refers to it,
			// so no screen shows after the fade.
			if (child == null) {
				Debug.LogError("No UI found for "+path+".");
				return;
			}
			currentUI = child.gameObject;
			currentUI.SetActive(true);
		});
		if (OnShowUI != null) OnShowUI ();
	}

	private static void HideUI () {
		if (currentUI != null) {
			currentUI.SetActive (false);
		}
	}

    /// <summary>
    /// Sets timeScale to 0, adds build scene 2 and makes FlushScene active, waits one frame,
    /// returns to Initialisation, unloads FlushScene and MainLevel, then sets timeScale back to 1.
    /// </summary>
    IEnumerator CullScenes()
    {
        Time.timeScale = 0;
        SceneManager.LoadScene(2, LoadSceneMode.Additive);
        SceneManager.SetActiveScene(SceneManager.GetSceneByName("FlushScene"));
        yield return null;
        SceneManager.SetActiveScene(SceneManager.GetSceneByName("Initialisation"));
        SceneManager.UnloadScene("FlushScene");
        SceneManager.UnloadScene("MainLevel");
        Time.timeScale = 1;
		yield break;
    }

    IEnumerator FadeIn (float duration) {
        Color c = fader.color;
        c.a = 1;
        fader.CrossFadeColor(c, duration, true, true);
        yield return new WaitForSeconds(duration);
    }

    IEnumerator FadeOut(float duration)
    {
        Color c = fader.color;
        c.a = 0;
        // Holds half a second at full opacity, so a Fade lasts in plus 0.5 plus out seconds: 2.5
        // for FadeTo, 2 for FadeToQuick.
        yield return new WaitForSeconds(0.5f);
        fader.CrossFadeColor(c, duration, true, true);
        yield return new WaitForSeconds(duration);
    }

    IEnumerator Fade(float inDuration, float outDuration, Action callback) {
		transitioning = true;
		yield return StartCoroutine(FadeIn(inDuration));
        callback();
		yield return StartCoroutine(FadeOut(outDuration));
		transitioning = false;
	}

	public static void FadeTo (Action callback) {
		instance.StartCoroutine (instance.Fade (1, 1, callback));
	}

	public static void FadeToQuick (Action callback) {
		instance.StartCoroutine (instance.Fade (1, 0.5f, callback));
	}

	public static void FadeTo (float inDuration, float outDuration, Action callback) {
		instance.StartCoroutine (instance.Fade (inDuration, outDuration, callback));
	}

	public static void DisplayMessage (string message, float duration) {
		instance.StartCoroutine (instance.ShowToast (message, duration));
	}

	IEnumerator ShowToast (string message, float duration) {
		toastText.SetText (message);
		toastText.GetComponent<RawImage>().CrossFadeAlpha(1, 0.5f, true);
        yield return new WaitForSeconds(0.5f);
        toastText.GetComponent<RawImage>().CrossFadeAlpha(0, duration, true);
    }

	void Start () {
		ShowTitle ();
	}

	void Update () {
		bool inLevel = SceneManager.GetActiveScene () == SceneManager.GetSceneByName ("MainLevel");
		bool playerInputted = Input.anyKeyDown;
		// True only when none of the minus, equals or F setting keys went down, so those keys
		// never advance the menu.
		bool menuKey = !Input.GetKeyDown(KeyCode.Minus) && !Input.GetKeyDown(KeyCode.Equals) && !Input.GetKeyDown(KeyCode.F);
		if (!inLevel && !transitioning && currentUI != null && playerInputted && menuKey) {
			if (currentUI == title) {
				// The title leads to the saved level's start screen, or level 0 if none is saved.
				int level = PlayerPrefs.GetInt ("level", 0);
				ShowUI (level, GameState.Start);
			} else if (lastState == GameState.Win) {
				// Winning level 1 fades into FinalScene; winning level 0 goes on to L1/Start.
				if (lastLevel == 1) {
					if (MusicBehav.instance != null) {
						MusicBehav.instance.StartFadeOut ();
					}
					UIController.FadeTo (() => {
						SceneManager.LoadScene ("FinalScene");
					});
				} else
					ShowUI (lastLevel + 1, GameState.Start);
			} else {
                // Start and Loss screens fade, hide the menu, destroy initStuff, hide the bars and
                // add build scene 1.
                UIController.FadeTo (() => {
					UIController.HideUI ();
					DestroyInitStuff ();
					bars.SetActive(false);
					SceneManager.LoadScene (1, LoadSceneMode.Additive);
				});
			}
		}

        Sensitivity();
        FullScreen();
    }

	void DestroyInitStuff () {
		foreach (GameObject obj in initStuff) {
			Destroy (obj);
		}
	}

    void Sensitivity()
    {
        if (Input.GetKeyDown(KeyCode.Minus))
        {
            // Example: 25 drops to 20 and floors at 5; equals raises it in steps of 5 up to 100.
            sensitivity = Mathf.Max(sensitivity - 5, 5);
            DisplayMessage("Mouse sens: " + sensitivity.ToString("F0"), 1);
        }
        else if (Input.GetKeyDown(KeyCode.Equals))
        {
            sensitivity = Mathf.Min(sensitivity + 5, 100);
            DisplayMessage("Mouse sens: " + sensitivity.ToString("F0"), 1);
        }
    }

	void FullScreen () {
        if (Input.GetKeyDown(KeyCode.F))
        {
            Screen.fullScreen = !Screen.fullScreen;
            // The mode change applies later in the frame, so the value read here is still the old
            // one, and the message names the mode being switched to.
            DisplayMessage(Screen.fullScreen ? "Windowed" : "Fullscreen", 1);
        }
	}

}
