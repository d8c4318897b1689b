/*
 * Base for enemies: Stun starts the SonicStun coroutine, and both stun hooks do nothing unless
 * overridden.
 */
using UnityEngine;
using System.Collections;

public class Enemy : MonoBehaviour {

	protected bool stunned;
	
	public void Stun()
	{
		StartCoroutine(SonicStun());
	}
	
	public virtual IEnumerator SonicStun()
	{
		yield break;
	}
	
	public virtual bool WebStun()
	{
		return false;
	}

}
