/*
 * Flies from its set velocity under one fifth of gravity and kills the player on contact. It
 * destroys itself on any trigger hit or after 20 seconds.
 */
using UnityEngine;

public class Snowball : MonoBehaviour
{
    public Vector3 velocity;

    void Start()
    {
        Invoke("Kill", 20);
    }

    void Update()
    {
        velocity += Physics.gravity * Time.smoothDeltaTime * 0.2f;
        transform.Translate(velocity * Time.smoothDeltaTime);
    }

    void Kill()
    {
        Destroy(gameObject);
    }

    void OnTriggerEnter(Collider other)
    {
        PlayerController p = other.GetComponentInParent<PlayerController>();
        if (p != null) p.Kill();

        Kill();
    }
}
