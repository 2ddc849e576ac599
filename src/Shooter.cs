/*
 * Runs an automatic gun. One coroutine sweeps the aim back and forth within a cone around the
 * starting forward direction. Another waits burstGap seconds, then fires every fireRate seconds
 * for burstLength seconds, and repeats. LateUpdate shows the muzzle flash for about 0.2 seconds
 * after each shot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Shooter : MonoBehaviour
{
    [SerializeField]
    private GameObject projectilePrefab;
    [SerializeField]
    private Vector2 sprayAngle = new Vector2(1, 5);
    [SerializeField]
    private float burstGap = 2;
    [SerializeField]
    private float burstLength = 4;
    [SerializeField]
    private float fireRate = 0.1f;
    [SerializeField]
    private GameObject muzzleFlash;

    bool justFired;
    float lastFired;

    Vector3 initialForward;

    private void Awake()
    {
        // Captured once, so the sweep always swings around the original direction rather than
        // building on its own previous rotation.
        initialForward = transform.forward;
    }

    void Start()
    {
        StartCoroutine(AimLoop());
        StartCoroutine(FireLoop());
    }

    private void LateUpdate()
    {
        if (muzzleFlash != null) muzzleFlash.SetActive(justFired);
        if (Time.time - lastFired > 0.2f) justFired = false;
    }

    void Fire()
    {
        Instantiate(projectilePrefab, transform.position, transform.rotation);

        justFired = true;
        lastFired = Time.time;
    }

    IEnumerator FireLoop()
    {
        while (true)
        {
            yield return new WaitForSeconds(burstGap);

            float t = Time.time;

            while(Time.time - t < burstLength)
            {
                Fire();
                yield return new WaitForSeconds(fireRate);
            }
        }
    }

    IEnumerator AimLoop()
    {
        while(true)
        {
            Quaternion coneRot = Quaternion.Euler(PingPongNegPos(Time.time * 80, sprayAngle.x), PingPongNegPos(Time.time * 80, sprayAngle.y), 0);
            transform.forward = coneRot * initialForward;
            yield return null;
        }
    }

    float PingPongNegPos(float value, float max)
    {
        // Maps to a triangle wave between -max and max. With max 5, a value of 12 gives
        // PingPong(12, 10) = 8, then 8 - 5 = 3.
        return Mathf.PingPong(value, max * 2) - max;
    }
}
