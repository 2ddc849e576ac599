/*
 * Flies in a straight line along its forward axis and plays a random shot sound on start. It
 * destroys itself after 20 seconds or on its first trigger hit.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem impactPrefab, bloodPrefab;

    private float speed = 6;
    private AudioSource _as;

    void Start()
    {
        _as = GetComponent<AudioSource>();

        _as.clip = SFX.instance.shoot[Random.Range(0, SFX.instance.shoot.Length)];
        SFX.PlaySound(_as.Play);
        
        Invoke("Kill", 20);
    }

    void Update()
    {
        transform.Translate(0, 0, speed * Time.smoothDeltaTime);
    }

    void Kill()
    {
        Destroy(gameObject);
    }

    void OnTriggerEnter(Collider other)
    {
        // A collider under a PlayerController kills the player and spawns blood. Any other hit
        // spawns an impact effect, and both effects appear 0.3 units ahead.
        PlayerController p = other.GetComponentInParent<PlayerController>();
        if(p != null)
        {
            p.Kill();

            ParticleSystem ps = Instantiate(bloodPrefab);
            ps.transform.position = transform.position + (transform.forward * 0.3f);
        }
        else
        {
            ParticleSystem ps = Instantiate(impactPrefab);
            ps.transform.position = transform.position + (transform.forward * 0.3f);
        }

        Kill();
    }
}
