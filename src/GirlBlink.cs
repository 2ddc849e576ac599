/*
 * Blinks the character by showing the eyelids object for eight frames, then hiding it for a random
 * 3 to 8 seconds, repeating while the coroutine runs.
 */
using UnityEngine;
using System.Collections;

public class GirlBlink : MonoBehaviour {

	// Use this for initialization
    public GameObject eyelids;
	void Start () {
        StartCoroutine(Blink());
	}

    IEnumerator Blink()
    {
        while (true)
        {
            for (int i = 0; i < 8; i++)
            {
                eyelids.SetActive(true);
                yield return null;
            }
            eyelids.SetActive(false);

            yield return new WaitForSeconds(Random.Range(3.0f, 8.0f));
        }
    }
}
