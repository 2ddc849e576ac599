/*
 * Sets the shared FootstepGenerator.overWood flag while an object named exactly Player is inside
 * this trigger, and clears it when that object leaves.
 */
using UnityEngine;

public class BoardwalkBehaviour : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.name == "Player") FootstepGenerator.overWood = true;
    }
    void OnTriggerExit(Collider col)
    {
        if (col.gameObject.name == "Player") FootstepGenerator.overWood = false;
    }
}
