using UnityEngine;
using UnityEngine.SceneManagement;

public class InitSceneBehaviour : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Calls this every frame until the load replaces the scene.
        SceneManager.LoadScene(1);
    }
}
