using UnityEngine;

public class FootstepFade : MonoBehaviour {

    public float fadeTime;
    private float _time;
    private Material mat;

	// Use this for initialization
	void Start () {
        _time = Time.realtimeSinceStartup;
        var proj = GetComponent<Projector>();
        // The material is copied per instance so each footprint fades on its own without changing
        // the shared asset.
        proj.material = new Material(proj.material);

		mat = proj.material;
	}
	
	// Update is called once per frame
	void Update () {
        float timeNow = Time.realtimeSinceStartup - _time;
		// The offset rises from black to 0.2 grey over fadeTime, and the footprint is destroyed
		// once the ratio passes 1.
		Color offset = Color.Lerp (Color.black, new Color(0.2f, 0.2f, 0.2f), timeNow/fadeTime);
		mat.SetColor ("_Offset", offset);
		if (timeNow / fadeTime > 1)
			Destroy (gameObject);
	}

	// The per-instance copy goes with its footprint.
	void OnDestroy () {
		Destroy (mat);
	}
}
