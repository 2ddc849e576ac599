/*
 * Lobs snowballs from a spawn point whose aim sweeps a cone around its starting forward direction,
 * firing one snowball after each random wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Thrower : MonoBehaviour
{
    [SerializeField]
    private Snowball snowballPrefab;
    [SerializeField]
    private Vector2 sprayAngle = new Vector2(1, 5);
    [SerializeField]
    private float throwPower = 1;
    [SerializeField]
    private float fireRateMin = 0.4f;
    /// <summary>
    /// FireLoop passes fireRateMax to Random.Range as the lower bound, so with the defaults waits
    /// fall between 0.1 and 0.4 seconds.
    /// </summary>
    [SerializeField]
    private float fireRateMax = 0.1f;

    Vector3 initialForward;

    private void Awake()
    {
        initialForward = transform.forward;
    }

    void Start()
    {
        StartCoroutine(AimLoop());
        StartCoroutine(FireLoop());
    }

    void Fire()
    {
        Snowball b = Instantiate(snowballPrefab);
        b.transform.position = transform.position;
        b.transform.rotation = transform.rotation;
        // Snowball translates in its own local space, so this launches it 0.6 to 1.4 upward and
        // 1.8 to 6.4 forward, scaled by throwPower.
        b.velocity = new Vector3(0, Random.Range(0.6f, 1.4f), Random.Range(1.8f, 6.4f)) * throwPower;
    }

    IEnumerator FireLoop()
    {
        while (true)
        {
            Fire();
            yield return new WaitForSeconds(Random.Range(fireRateMax, fireRateMin));
        }
    }

    IEnumerator AimLoop()
    {
        while (true)
        {
            Quaternion coneRot = Quaternion.Euler(PingPongNegPos(Time.time * 80, sprayAngle.x), PingPongNegPos(Time.time * 80, sprayAngle.y), 0);
            transform.forward = coneRot * initialForward;
            yield return null;
        }
    }

    float PingPongNegPos(float value, float max)
    {
        return Mathf.PingPong(value, max * 2) - max;
    }
}
