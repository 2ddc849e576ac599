/*
 * Pulses its material between black and white once per second of real time, at a fixed alpha of
 * 0.2.
 */
using UnityEngine;

public class TriggerMaterialAnimation : MonoBehaviour
{
    Material mat;

    void Start()
    {
        mat = GetComponent<MeshRenderer>().material;
    }

    void Update()
    {
        Color c = Color.Lerp(Color.black, Color.white, 0.5f + 0.5f * Mathf.Sin(Mathf.PI * 2 * Time.realtimeSinceStartup));
        c.a = 0.2f;
        mat.color = c;
    }
}
