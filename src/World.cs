/*
 * On Awake, hides this object and its active children by turning off every renderer.
 */
using UnityEngine;

public class World : MonoBehaviour {

	void Awake () {
		
		//global awake - no renderers
		var renderers = GetComponentsInChildren<Renderer>();
		foreach(Renderer r in renderers)
		{
			r.enabled = false;
		}
	}
}
