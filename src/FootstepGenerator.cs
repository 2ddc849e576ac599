/*
 * Spawns downward footprint projectors and plays step sounds when GenerateLeftFootstep or
 * GenerateRightFootstep is called. While the static overWood flag is set, both play wood sounds
 * and leave no print; with enableGenerate off, neither does anything.
 */
using UnityEngine;

public class FootstepGenerator : MonoBehaviour {
    public bool enableGenerate;
    public GameObject footstepProjectorPrefab;
    public Transform leftFoot;
    public Transform rightFoot;

    /// <summary>
    /// Static, so every generator shares it; each Start resets it to false.
    /// </summary>
    public static bool overWood;


    private AudioSource _as;

	// Use this for initialization
	void Start () {
        _as = GetComponent<AudioSource>();
	    overWood = false;
	}
	
	public void GenerateLeftFootstep () {
        if (enableGenerate)
        {
            if (!overWood)
            {
                // Turns the projector to the character's facing, then tips it 90 degrees about x
                // so its forward axis points straight down.
                Quaternion rot = Quaternion.FromToRotation(Vector3.forward, transform.forward) * Quaternion.Euler(new Vector3(90, 0, 0));
                // Placed one unit above the foot and 0.15 ahead of it, so the print lands just in
                // front of the foot.
                Instantiate(footstepProjectorPrefab, leftFoot.position + 0.15f * transform.forward + Vector3.up, rot);

                // The left foot uses index 0 of each clip array and the right foot index 1, so
                // both arrays need two entries.
                _as.clip = SFX.instance.footsteps[0];
                _as.Play();
            }
            else
            {
                _as.clip = SFX.instance.woodsteps[0];
                _as.Play();
            }
        }
	}

	public void GenerateRightFootstep () {
        if (enableGenerate)
        {
            if (!overWood)
            {
                Quaternion rot = Quaternion.FromToRotation(Vector3.forward, transform.forward) * Quaternion.Euler(new Vector3(90, 0, 0));
                Instantiate(footstepProjectorPrefab, rightFoot.position + 0.15f * transform.forward + Vector3.up, rot);

                _as.clip = SFX.instance.footsteps[1];
                _as.Play();
            }
            else
            {
                _as.clip = SFX.instance.woodsteps[1];
                _as.Play();
            }
        }
	}
}
