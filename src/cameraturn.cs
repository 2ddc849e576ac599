using UnityEngine;

public class cameraturn : MonoBehaviour
{


	void Start ()
    {
	    
	}
	
	// Update is called once per frame
	void Update ()
    {
        Vector3 v = transform.parent.localEulerAngles;
        // Turns the parent, not this object, seven degrees per second around its own up axis.
        v.y += 7*Time.deltaTime;
        transform.parent.localEulerAngles = v;
	}
}
