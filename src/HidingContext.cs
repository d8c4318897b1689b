/*
 * Hiding spot. HidePoint is an offset from the transform, and each entrance is an offset from
 * HidePoint. Hidden fades the sprite between opaque and half transparent over a quarter second,
 * and switches the avatar's hide state and the tremble sound.
 */
using UnityEngine;
using System.Collections;

public class HidingContext : Context {

	public Vector3 hidePoint;
	public Vector3[] hideEntrances;

	public tk2dSprite sprite;
	
	public static HidingContext In(GameObject testGameObject)
	{
		return testGameObject.GetComponent<HidingContext>();
	}
	
	public Vector3 HidePoint
	{
		get {
			return transform.position + hidePoint;
		}
	}
	
	public void Hidden(bool isHidden)
	{
		StartCoroutine(HiddenStart(isHidden));
	}

	IEnumerator HiddenStart(bool isHidden)
	{
		var start = isHidden ? Color.white : new Color(1,1,1,0.5f);
		var end = isHidden ? new Color(1,1,1,0.5f) : Color.white;
		float phase = 0;
		
		// On leaving, the sound fades and HideEnd runs before the fade; on hiding, the sound and
		// HideStart wait until the fade ends.
		if(!isHidden)
		{
			SoundRegistry.Fade("Tag Tremble", 0.3f);
			Zennevo.Instance.HideEnd();
		}
		while(phase < 1)
		{
			sprite.color = Color.Lerp(start, end, phase);
			yield return null;
			phase += Time.deltaTime / 0.25f; // eq 1/4 of a seconds
		}

		if(isHidden)
		{
			SoundRegistry.PlayLoopOnTransform("Tag Tremble", transform, 1);
			Zennevo.Instance.HideStart();
		}
		
		// The loop stops before phase reaches exactly 1, so the final color is set here.
		sprite.color = end;
	}
	public Vector3 NearestEntrance(Vector3 testPoint)
	{
		var nearest = Vector3.zero;
		var current = Vector3.zero;
		
		var distanceSqr = float.PositiveInfinity;
		
		// Keeps the entrance at the smallest distance; with no entrances the result is
		// Vector3.zero.
		foreach(Vector3 ent in hideEntrances)
		{
			current = HidePoint + ent;
			float d = (current - testPoint).magnitude;
			if(d < distanceSqr)
			{
				distanceSqr = d;
				nearest = current;
			}
		}
		return nearest;
	}
	
	void OnDrawGizmos()
	{
		var nearestHidePoint = HidePoint;
		Gizmos.color = Color.cyan;
		Gizmos.DrawWireSphere(nearestHidePoint, 0.05f);
		Gizmos.color = Color.blue;
		
		if(hideEntrances != null)
		{
			Vector3 point;
			foreach(Vector3 ent in hideEntrances)
			{
				point = HidePoint + ent;
				Gizmos.DrawWireSphere(point, 0.025f);
				Gizmos.DrawLine(nearestHidePoint, point);
			}
		}
	}
	
	void Update()
	{
	}
}
