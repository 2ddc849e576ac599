/*
 * Drives the model from the parent PlayerController's velocity: it eases the model's facing toward
 * the movement direction and feeds the speed to the Animator's speed parameter.
 */
using UnityEngine;

public class GirlAnimations : MonoBehaviour {
    private Animator anim;
    private PlayerController pc;

	// Use this for initialization
	void Start () {
        anim = GetComponent<Animator>();
        pc = transform.parent.GetComponent<PlayerController>();
	}
	
	// Update is called once per frame
	void Update () {
	    Vector3 velocity = pc.GetVelocity();

		// When standing still the last facing is kept, since a zero vector gives LookRotation no
		// direction.
		if (velocity.sqrMagnitude != 0) {
			transform.rotation = Quaternion.Lerp (transform.rotation,
			                                      Quaternion.LookRotation (velocity.normalized), 10f * Time.deltaTime);
		}
			anim.SetFloat("speed", velocity.magnitude);
	}
}
