using UnityEngine;

public class FlightDepthRegulator : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Only the renderer is hidden, and the object keeps running otherwise.
		renderer.enabled = false;
	}
	
	// Update is called once per frame
	void Update () {

	}
}
