/*
 * Creates one copy of a referenced object at this object's position and rotation, either
 * immediately or after a randomized delay. It then removes itself through
 * bbGameObjectUtility.Destruct in the configured mode. Editor gizmos draw a box with a forward
 * arrow to mark the spawn point.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("DorreFen Toolkit/GameObject/SpawnOnce")]

public class SpawnOnce : MonoBehaviour {

	public GameObject origional;
	public bbDestructMode destructMode = bbDestructMode.DestroyGameObject;
	public float delay;
	public float delayVarience;
	
	private bool spawned;
	
	/// <summary>
	/// Only the first successful call has an effect: spawned is set before either path spawns, so
	/// repeat calls return early.
	/// </summary>
	public void Spawn() {
		if(spawned || origional == null)
			return;
		spawned = true;

		if(delay == 0 && delayVarience == 0) {
			// Spawn immediately
			Instantiate(origional, transform.position, transform.rotation);
			bbGameObjectUtility.Destruct(this, destructMode);
			return;
		} else
			// Spawn with delay
			StartCoroutine(WaitAndSpawn(delay + Random.Range(-delayVarience, delayVarience), transform.position, transform.rotation));
	}
	
	IEnumerator WaitAndSpawn(float argDelay, Vector3 argPosition, Quaternion argRotation) {
		yield return new WaitForSeconds(argDelay);
		Instantiate(origional, argPosition, argRotation);
		bbGameObjectUtility.Destruct(this, destructMode);
	}
	
	void OnDrawGizmos() {
		Gizmos.color = Color.red;
		Gizmos.matrix = transform.localToWorldMatrix;
		Gizmos.DrawWireCube(Vector3.up * 0.5f, Vector3.one);
		Gizmos.color = new Color(0.5f, 0, 0);
		Gizmos.DrawRay(Vector3.up * 0.5f, Vector3.forward);
		Gizmos.DrawRay(Vector3.up * 0.5f + Vector3.forward, (Vector3.back + Vector3.right * 0.5f) * 0.25f);
		Gizmos.DrawRay(Vector3.up * 0.5f + Vector3.forward, (Vector3.back + Vector3.left * 0.5f) * 0.25f);
		Gizmos.DrawSphere(Vector3.zero, 0.125f);
	}
	
	/// <summary>
	/// When the object is selected, a translucent filled cube is drawn over the wire box.
	/// </summary>
	void OnDrawGizmosSelected() {
		Gizmos.color = new Color(1, 0, 0, 0.5f);
		Gizmos.matrix = transform.localToWorldMatrix;
		Gizmos.DrawCube(Vector3.up * 0.5f, Vector3.one);
	}
} // SpawnOnce
