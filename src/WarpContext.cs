/*
 * Warp point. A press and release on its collider within one second sends the avatar to warpTarget
 * and into targetContext. DoWarpStart locks control, slides the avatar onto this point, hides it
 * for half a second, moves it and sets its context, then plays the target's exit slide and unlocks
 * control. Trigger events record a Zennevo that is inside; a valid click warps it at once, or else
 * sets autoWarp.
 */
using UnityEngine;
using System.Collections;
using System;

public class WarpContext : Context {
	
	public MotionContext targetContext;
	
	public WarpContext warpTarget;
	
	public WarpType type;
	
	public enum WarpType : int {
		Vertical,
		Horizontal
	}
	
	public string validContextState;
	
	public bool autoWarp;
	
	[NonSerialized]
	public GameObject warpObject;
	
	private float down;
	
	/// <summary>
	/// Shared timings: each slide lasts 0.25 s, and the avatar stays hidden for 0.5 s.
	/// </summary>
	private static float transitionTime = .25f;
	private static float waitTime = .5f;
	
	public static WarpContext Get(GameObject testGameObject)
	{
		return testGameObject.GetComponent<WarpContext>();
	}
	
	public float radius {
		get {
			// Casts the collider to SphereCollider, so a warp point needs a sphere collider.
			return ((SphereCollider)collider).radius;
		}
	}

	void OnDrawGizmos()
	{
		if(warpTarget == null || targetContext == null)
		{
			return;
		}
		Gizmos.color = Color.green;
		Gizmos.DrawLine(warpTarget.transform.position, transform.position);
		Gizmos.color = Color.yellow;
		Gizmos.color = new Color(1,1,0,0.1f);
		Gizmos.DrawLine(targetContext.transform.position, transform.position);
		Gizmos.DrawSphere(targetContext.transform.position, 0.05f);
		
		if(autoWarp)
		{
			Gizmos.color = Color.magenta * 0.25f;
			Gizmos.DrawSphere(transform.position, 0.5f);
		}
	}
	
	public IEnumerator AnimateAvatarIn(Zennevo avatar)
	{
		float phase = 0;
		
		if(type == WarpType.Vertical)
		{
			// Vertical warps first reset the avatar's scale and tint.
			avatar.transform.localScale = Vector3.one;
			avatar.sprite.color = Color.white;
			while(phase < 1f)
			{
				// Each frame lerps from the avatar's current position, so it covers a growing
				// share of the remaining gap and settles on this point in about 0.25 s.
				avatar.SetPosition(Vector3.Lerp(avatar.transform.position, transform.position, phase));
				yield return null;
				phase += Time.deltaTime / transitionTime;
			}
		}
		else
		{
			while(phase < 1f)
			{
				avatar.SetPosition(Vector3.Lerp(avatar.transform.position, transform.position, phase));
				yield return null;
				phase += Time.deltaTime / transitionTime;
			}
		}

		avatar.NavigationClear();
		warpObject = null;
	}
	
	public IEnumerator AnimateAvatarOut(Zennevo avatar)
	{
		float phase = 0;
		
		avatar.Idle();

		if(type == WarpType.Vertical)
		{
			avatar.transform.localScale = Vector3.one;
			avatar.sprite.color = Color.white;
			while(phase < 1f)
			{
				// A vertical exit moves 0.1 units backward and up from the target point.
				avatar.SetPosition(Vector3.Lerp(transform.position, transform.position + (-transform.forward + transform.up) * 0.1f, phase));
				yield return null;
				phase += Time.deltaTime / transitionTime;
			}
		}
		else
		{
			while(phase < 1f)
			{
				// A horizontal exit drops 0.1 units down; squaring phase makes the slide start
				// slowly and speed up.
				avatar.SetPosition(Vector3.Lerp(transform.position, transform.position - transform.up * 0.1f, phase*phase));
				yield return null;
				phase += Time.deltaTime / transitionTime;
			}
		}

		avatar.NavigationClear();
		warpObject = null;
	}
	
	
	public void DoWarp(Zennevo avatar)
	{
		autoWarp = false;
		StartCoroutine(DoWarpStart(avatar));
	}
	
	IEnumerator DoWarpStart(Zennevo avatar)
	{
		Zennevo.ControlLock();
		avatar.warping = true;
		
		// Yielding the started coroutine waits until the slide in has finished.
		yield return StartCoroutine(AnimateAvatarIn(avatar));
		avatar.sprite.renderer.enabled = false;
		yield return new WaitForSeconds(waitTime);
		
		// The avatar jumps to warpTarget while hidden, so warpTarget and targetContext must both
		// be set.
		avatar.SetPosition(warpTarget.transform.position);
		avatar.SetContext(targetContext);
		
		avatar.sprite.renderer.enabled = true;
		yield return StartCoroutine(warpTarget.AnimateAvatarOut(avatar));
		
		avatar.warping = false;
		Zennevo.ControlUnlock();
	}
	
	void OnTriggerEnter(Collider other)
	{
		GameObject t = other.gameObject;
		// Only Zennevo objects are recorded, and exit clears only that same object.
		if(Zennevo.In(t)) warpObject = t;
	}
	
	void OnTriggerExit(Collider other)
	{
		GameObject t = other.gameObject;
		// Only the departure of the recorded object clears it.
		if(warpObject == t) warpObject = null;
	}

	void Update()
	{
		if(GameController.mainCamera == null || Zennevo.Instance == null) return;
		
		RaycastHit info;
		
		if(Input.GetMouseButtonDown(0))
		{
			autoWarp = false;
			var contactRay = GameController.mainCamera.ScreenPointToRay(Input.mousePosition);
			// Any press clears autoWarp, but only a press that hits this collider records its
			// time.
			if(collider.Raycast(contactRay, out info, 1000))
			{
				down = Time.time;
			}
		}
		
		if(Input.GetMouseButtonUp(0))
		{
			var contactRay = GameController.mainCamera.ScreenPointToRay(Input.mousePosition);
				// A release on this collider within 1 s of the recorded press counts only when the
				// avatar's contextState equals validContextState. An avatar already inside warps
				// now; otherwise autoWarp is set.
				if((Time.time <= down + 1f) && collider.Raycast(contactRay, out info, 1000) && Zennevo.Instance.context.contextState == validContextState)
				{
					// Resetting down means the next release needs a new press on this collider.
					if(warpObject != null) DoWarp(Zennevo.Get(warpObject));
					else autoWarp = true;
				}
			down = 0;
		}
	}
}
