/*
 * Shared base component: WorldContext returns a cached world MotionContext, found by the 'World'
 * tag on first read, and logs an error when none exists.
 */
using UnityEngine;

public class Context : MonoBehaviour {
	protected static MotionContext worldContext;
	public static MotionContext WorldContext
	{
		get
		{
			if(worldContext == null)
			{
				worldContext = MotionContext.Get(GameObject.FindGameObjectWithTag("World"));
			}
			if(worldContext == null)
			{
				Debug.LogError("Exactly one Motion Context must have the 'World' tag.");
			}
			return worldContext;
		}
	}
}
