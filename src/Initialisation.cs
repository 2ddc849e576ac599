/*
 * Prints every available screen resolution on start, then loads the scene at build index 1 on the
 * first update.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Initialisation : MonoBehaviour
{
    void Start()
    {
        print("Doing initialisation");

        Resolution[] res = Screen.resolutions;
        foreach (Resolution r in res) print(r);
    }

    void Update()
    {
        SceneManager.LoadScene(1);
    }
}
