/*
 * Locks player control while shown and, if doFreezeWorld, pauses the game under this instance's
 * ID; a mouse release or ended touch unpauses and deactivates it, and disabling unlocks control.
 */
using UnityEngine;
public class SpeechBubble : MonoBehaviour {
	public bool doFreezeWorld = true;
	// Use this for initialization
	private void Start () {
		if(enabled){
			Zennevo.ControlLock();
			if(doFreezeWorld){
				GameController.Pause(GetInstanceID());
			}
		}
	}
		private void OnDisable(){
			if(enabled){
				Zennevo.ControlUnlock();
			}
		}
	// Update is called once per frame
	void Update () {
		if(Input.GetMouseButtonUp(0)  || (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Ended) ){
			if(doFreezeWorld){
				GameController.Unpause(GetInstanceID());
			}
			gameObject.SetActiveRecursively(false);
		}
	}
}
