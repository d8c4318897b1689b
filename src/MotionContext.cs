/*
 * Motion area with a motion multiplier, gravity, switching flags, a state string and optional
 * interchange points in local space. NearestPoint returns the closest of those points in world
 * space. An enabled object tagged World registers itself as the shared world context.
 */
using UnityEngine;

public class MotionContext : Context {
	
	public float interchangeRadius = 0.15f;
	public Vector3[] interchangePoints;

	public Vector3 motionMultiplier = Vector3.one;
	public float gravity = 0;

	public bool autoSwitch = true;
	
	public bool collide = true;
	
	public bool exclusive = false;

	public bool useInterchangePoint {
		get {
			return interchangePoints != null && interchangePoints.Length > 0;
		}
	}

	public string contextState = string.Empty;
	
	public PathManagerComponent pathManager = null;
	

	public static MotionContext Get(GameObject testGameObject)
	{
		if(testGameObject == null) return null;
		return testGameObject.GetComponent<MotionContext>();
	}
	
	public static bool In(GameObject testGameObject)
	{
		return testGameObject.GetComponent<MotionContext>() != null;
	}
	
	void OnEnable()
	{
		if(CompareTag("World"))
		{
			worldContext = this;
		}
	}
	
	public void Start()
	{
		// With collide off, the collider becomes a trigger, and other objects pass through it.
		collider.isTrigger = !collide;
	}
	
	public Vector3 InterchangePoint_ {
		get {
			// Gives the first interchange point in world space, so the array must hold at least
			// one point.
			return transform.TransformPoint(interchangePoints[0]);
		}
	}
	
	public Vector3 NearestPoint(Vector3 point)
	{
		// With a single point, no search is needed.
		if(interchangePoints != null && interchangePoints.Length == 1)
		{
			return InterchangePoint_;
		}
		
		int cnt;
		int nearestPointIndex = -1;
		float nearestPoint = float.PositiveInfinity;
		
		for(cnt = 0; cnt < interchangePoints.Length; cnt++)
		{
			// Squared distances are enough to compare, so no square root is taken.
			var dist = (point - transform.TransformPoint(interchangePoints[cnt])).sqrMagnitude;
			if(nearestPoint > dist)
			{
				nearestPointIndex = cnt;
				nearestPoint = dist;
			}
		}
		
		return transform.TransformPoint(interchangePoints[nearestPointIndex]);
	}

	void OnDrawGizmos()
	{
		if(!useInterchangePoint) return;
		
		for(int cnt = 0; cnt < interchangePoints.Length; cnt++)
		{
			Gizmos.color = new Color(1f, 0f, 0.5f, 0.5f);
			Gizmos.DrawWireSphere(transform.TransformPoint(interchangePoints[cnt]), interchangeRadius);
		}
	}
}
