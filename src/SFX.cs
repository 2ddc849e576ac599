/*
 * PlaySound runs its action only when soundTimer is zero and beenShot is false. It then blocks
 * further sounds for the next frames, and Awake resets beenShot.
 */
using UnityEngine;

public class SFX : MonoBehaviour
{
    public static SFX instance;
    public AudioClip[] footsteps;
    public AudioClip[] woodsteps;
    public AudioClip particleHit;
    public AudioClip[] shoot;
    static int soundTimer;
    public static bool beenShot;

    void Awake() {
        instance = this;
        beenShot = false;
    }

    void Update() {
        if (soundTimer > 0) {
            soundTimer--;
        }
    }

    public static void PlaySound(System.Action a) {
        if (soundTimer == 0 && !beenShot) {
            a();
            // Two Update decrements must pass before another sound can play.
            soundTimer = 2;
        }
    }


}
