/*
 * Marks the level goal: its material's green alpha pulses between 0 and 0.4, and a collider whose
 * object is named "Player" entering the trigger finishes the level.
 */
using UnityEngine;

public class EndZoneBehaviour : MonoBehaviour
{
    private Material mat;
    private Color _col;

    // Use this for initialization
    void Start()
    {
        _col = Color.green;
        mat = GetComponent<MeshRenderer>().material;
    }

    // Update is called once per frame
    void Update()
    {
        Color col = _col;
        // The sine term maps to 0..1, giving a one-second real-time cycle.
        col.a = Mathf.Lerp(0, 0.4f, 0.5f + 0.5f * Mathf.Sin(2 * Mathf.PI * Time.realtimeSinceStartup));
        mat.color = col;
    }
    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.name == "Player")
        {
            LevelController.FinishLevel();
        }
    }
}
