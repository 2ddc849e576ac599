/*
 * Oscillates the local z scale between -0.05 and 0.05 at 16 radians per second.
 */
using UnityEngine;

public class SplashAnimation : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
        float v = 0.05f * Mathf.Sin(16 * Time.time);
        Vector3 s = transform.localScale;
        s.z = v;
        transform.localScale = s;
    }
}
