/*
 * Plays this object's audio through SFX on start, and destroys the object once its particle
 * system's duration has elapsed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParticleAutoKill : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(Kill());
        SFX.PlaySound(GetComponent<AudioSource>().Play);
    }

    IEnumerator Kill()
    {
        yield return new WaitForSeconds(GetComponent<ParticleSystem>().duration);
        Destroy(gameObject);
    }
}
