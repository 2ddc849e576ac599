/*
 * Sets up the main level and reports its outcome. Awake stores the instance that the static
 * FinishLevel and LoseLevel use. Unless bypassLevelCheck is set, Start makes MainLevel active,
 * resumes stopped music and reads the saved level; it then shows the snow set with footprints for
 * level 0, or the war set without them for any other level. FinishLevel saves level 1 and shows a
 * win screen; LoseLevel shows the loss screen on level 0, and otherwise plays a death sequence and
 * reloads MainLevel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelController : MonoBehaviour {

    /// <summary>
    /// Set in Awake, so a LevelController must have woken before FinishLevel or LoseLevel is
    /// called.
    /// </summary>
    static LevelController instance;
    public int level;

    public GameObject[] snowStuff;
    public GameObject[] warStuff;
    public FootstepGenerator fsg;

    /// <summary>
    /// When true, Start keeps the inspector value of level and skips the scene, music and
    /// saved-level steps.
    /// </summary>
    public bool bypassLevelCheck;

    void Awake()
    {
        instance = this;
    }

	// Use this for initialization
	void Start () {
	    if (!bypassLevelCheck)
	    {
            // MainLevel is added additively, as LoseLevel shows, so it has to be made active;
            // UIController.Update uses the active scene to tell whether play is in a level.
            SceneManager.SetActiveScene(SceneManager.GetSceneByName("MainLevel"));
	        AudioSource music = MusicBehav.instance.GetComponent<AudioSource>();
            // Music paused by a first death in LoseLevel resumes here, with a fade-in, after the
            // reload.
            if (!music.isPlaying)
            {
                music.UnPause();
                MusicBehav.instance.StartFadeIn();
            }
	        level = 0;
	        if (PlayerPrefs.HasKey("level"))
	        {
	            level = PlayerPrefs.GetInt("level");
	        }
	    }

        // Any saved value other than 0 selects the war set.
        if (level == 0)
        {
            foreach (var item in snowStuff)
            {
                item.SetActive(true);
            }
            foreach (var item in warStuff)
            {
                item.SetActive(false);
            }
            fsg.enableGenerate = true;
        }
        else
        {
            foreach (var item in warStuff)
            {
                item.SetActive(true);
            }
            foreach (var item in snowStuff)
            {
                item.SetActive(false);
            }
            fsg.enableGenerate = false;
        }
	
	}

    public static void FinishLevel()
    {
        // The first argument picks the UI child under UIController: L0/Win or L1/Win.
        if (instance.level == 0)
        {
            PlayerPrefs.SetInt("level", 1);
            UIController.ShowUI(0, GameState.Win);
        }
        else
        {
            PlayerPrefs.SetInt("level", 1);
            UIController.ShowUI(1, GameState.Win);
        }
    }

    public static void LoseLevel()
    {
        if (instance.level == 0)
        {
            UIController.ShowUI(0, GameState.Loss);
        }
        else
        {
            // After level 0, a first death pauses the music and uses an 8-second fade-in; later
            // deaths, marked by the killedOnce key, use 4 seconds. Both run the DeathAnimator
            // sequence first.
            SFX.beenShot = true;
            // UIController.Awake deletes all PlayerPrefs, so killedOnce lasts only until that
            // Awake runs again.
            if (PlayerPrefs.HasKey("killedOnce"))
            {
                instance.GetComponent<DeathAnimator>().StartSequence(() =>
                {

                    UIController.FadeTo(4, 1, () =>
                    {

                        // Unloading and re-adding MainLevel while the fader is opaque restarts the
                        // level, so Start runs again.
                        SceneManager.UnloadScene("MainLevel");
                        SceneManager.LoadScene("MainLevel", LoadSceneMode.Additive);
                    });
                });
            }
            else
            {
                PlayerPrefs.SetInt("killedOnce", 1);
                if (MusicBehav.instance != null)
                    MusicBehav.instance.GetComponent<AudioSource>().Pause();

                instance.GetComponent<DeathAnimator>().StartSequence(() =>
                {

                    UIController.FadeTo(8, 1, () =>
                    {
                        SceneManager.UnloadScene("MainLevel");
                        SceneManager.LoadScene("MainLevel", LoadSceneMode.Additive);
                    });
                });
            }
        }
    }
}
