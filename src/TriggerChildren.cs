/*
 * On Awake, marks every collider on this object and its active children as a trigger.
 */
using UnityEngine;

public class TriggerChildren : MonoBehaviour {
	void Awake () {
		var triggers = GetComponentsInChildren<Collider>();
		foreach(Collider trigger in triggers)
		{
			trigger.isTrigger = true;
		}
	}
}
