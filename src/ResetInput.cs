using UnityEngine;

public class ResetInput : MonoBehaviour {

	// Use this for initialization
	
	void Start () {
		// Clears held axes and buttons so input carried over from the previous scene is not read
		// here.
		Input.ResetInputAxes();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
