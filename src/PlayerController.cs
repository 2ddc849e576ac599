/*
 * Moves the player with a CharacterController relative to the main camera's facing and eases
 * velocity toward the input direction. A static instance is exposed, and Kill runs once: it stops
 * movement, plays a crawl animation and reports the loss to LevelController.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class PlayerController : MonoBehaviour
{
    public static PlayerController instance;


    [SerializeField]
    private float acceleration = 5;
    [SerializeField]
    private float moveSpeed = 2;
    [SerializeField]
    private float shrinkAmount = 0.5f;

    Vector3 velocity;
    CharacterController cc;

    private void Awake()
    {
        instance = this;
        this.cc = GetComponent<CharacterController>();
    }

    private void Update()
    {
        Vector3 dir = GetDir();
        Vector3 desVel = dir * moveSpeed;

        velocity = Vector3.MoveTowards(velocity, desVel, acceleration * Time.smoothDeltaTime);
        // Gravity is added as a fixed velocity each frame rather than accumulated, so falling
        // speed stays constant.
        this.cc.Move((velocity + Physics.gravity) * Time.smoothDeltaTime);
    }

    private Vector3 GetDir()
    {
        Transform camTransform = Camera.main.transform;
        Vector3 heading = camTransform.TransformDirection(new Vector3(Input.GetAxisRaw("Horizontal"), 0, Input.GetAxisRaw("Vertical")).normalized);
        // Flattening onto the ground plane stops camera pitch from tilting movement, and
        // renormalising keeps full speed at any pitch.
        return Vector3.ProjectOnPlane(heading, Vector3.up).normalized;
    }

    public Vector3 GetVelocity()
    {
        return velocity;
    }

    bool killed;
    public void Kill()
    {
        if (killed) return;

        killed = true;
        this.enabled = false;

        Animator anim = GetComponentInChildren<Animator>();
        anim.SetTrigger("crawl");

        LevelController.LoseLevel();
    }
}
