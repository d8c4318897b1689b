/*
 * A perching flyer that waits on preset perch points, flies a spline arc at the player to try a
 * kill, then flies back to the nearest other perch. Update launches Attack once the bird is
 * Pirched and AttackDelay has passed since lastFlight; Pirch and AttackCancel reset that timer.
 * Idle runs for the bird's whole life and plays random idle clips except while Flying. A depth
 * lock can pin the sprite to a fixed camera-space depth while the real transform follows the path.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Sekko : Enemy {
	public Vector3[] pirches;
	public tk2dAnimatedSprite sprite;

	private float speed = 2;
	private float currentSpeed;
	private float lastFlight;
	private int lastPirch;
	
	public enum State {
	    Pirched,
	    Flying,
		Idling
	}
	
	private State _state;
	private State state {
		get { return _state; }
		set { _state = value; }
	}
	
	/// <summary>
	/// Attacks come every 5s while the player is tree-bound and every 10s otherwise.
	/// </summary>
	private float AttackDelay {
		get {
			return Zennevo.Instance.TreeBound ? 5.0f : 10.0f;
		}
	}
	
	/// <summary>
	/// Returns true when an attack must not go ahead; in that case it also settles the bird on its
	/// perch and restarts the delay timer.
	/// </summary>
	private bool AttackCancel() {
		if (stunned || !Zennevo.Instance.CanBeAttacked || Zennevo.Instance.Under) {
			StartCoroutine(Pirch());
			lastFlight = Time.time;
			return true;
		}
		return false;
	}
	
	private List<Collider> depthLocked;
	private float lockedDepth;
	/// <summary>
	/// Only the first collider records the depth; a collider already in the list isn't added again.
	/// </summary>
	private void DepthLock(Collider other) {
		if (GameController.mainCamera != null && depthLocked.Count == 0)
			lockedDepth = GameController.mainCamera.transform.InverseTransformPoint(transform.position).z;
		if (depthLocked.Find(s => s == other) == null)
			depthLocked.Add(other);
	}
	
	/// <summary>
	/// Swaps in the locked camera-space z. For example, a camera-space point (1, 2, 7) with a
	/// locked depth of 4 comes back as the world point for (1, 2, 4).
	/// </summary>
	private Vector3 DepthLocked(Vector3 position) {
		if (GameController.mainCamera == null || depthLocked.Count == 0)
			return position;
		
		Vector3 localPosition = GameController.mainCamera.transform.InverseTransformPoint(position);
		localPosition.z = lockedDepth;
		
		return GameController.mainCamera.transform.TransformPoint(localPosition);
	}
	
	private void DepthUnlock(Collider other) {
		depthLocked.RemoveAll(s => s == other);
		if (depthLocked.Count == 0) {
			sprite.transform.localPosition = transform.position;
		}
	}
	
	private bool FacingZennevo() {
		if (sprite.scale.x < 0)
			return (transform.position.x < avatar.transform.position.x);
		else
			return (transform.position.x > avatar.transform.position.x);
	}
	
	private void Awake() {
		depthLocked = new List<Collider>();
	}
	
	private bool attacking = false;
	private Vector3[] path;
	private Zennevo avatar;
	private IEnumerator Attack() {
		if (attacking)
			yield break;
		
		if (AttackCancel())
			yield break;
		
		// A negative wait cancels the attack before the attacking flag is set.
		float wait = Frog.DangerApproaching();
		if (wait < 0)
			yield break;
		yield return new WaitForSeconds(wait);
		
		// Checks again after the wait, since the player may have become unattackable during it.
		if (AttackCancel()) {
			StartCoroutine(SwapPirch());
			yield break;
		}
		
		attacking = true;

		// The tree-bound state is captured before the flight and picks the outcome if the player
		// is no longer attackable on arrival.
		bool treebound = Zennevo.Instance.TreeBound;
		
		currentSpeed = speed;
		
		Vector3[] knots = new Vector3[3];
		int nextPoint = 0;
		
		knots[0] = transform.position;
		if (Zennevo.Instance.TreeBound) {
			// On a tree the arc dips 0.25 below the midpoint; on the surface it stays level with
			// the bird.
			knots[1] = (transform.position + Zennevo.Instance.transform.position)*0.5f + Vector3.down*0.25f;
		} else if (Zennevo.Instance.SurfaceBound) {
			knots[1] = (transform.position + Zennevo.Instance.transform.position)*0.5f;
			knots[1].y = transform.position.y;
		}
		knots[2] = Zennevo.Instance.transform.position;
		// The middle knot takes the player's depth so the arc ends in the player's plane.
		knots[1].z = knots[2].z;
		
		if (Zennevo.Instance.SurfaceBound)
			knots[2] += Vector3.up * ((SphereCollider)collider).radius;
		
		path = bbPolyLineUtility.CatmullRomSpline(knots, 5, false);
		
		state = State.Flying;
		
		bool lastStunned = stunned;
		Vector3 pos;
		Vector3 dir;
		int lastPoint;
		while (nextPoint < path.Length) {
			// Only a stun that begins after take-off breaks off the flight, because lastStunned
			// holds the value from the start.
			if (stunned && !lastStunned) {
				lastStunned = stunned;
				break;
			}

			// The return value is added to nextPoint, so the flight ends once the advances reach
			// the path's point count.
			lastPoint = bbPolyLineUtility.MoveOnPath(out pos, out dir, path, nextPoint, transform.position, currentSpeed * Time.deltaTime);
			transform.position = pos;			
			// Only the sprite is moved to the locked depth; the transform keeps the real path
			// position.
			sprite.transform.position = DepthLocked(pos);
			
			Vector3 scale = sprite.scale;
			
			sprite.PlaySafe("flight");
			if (dir.x < 0)
				scale.x = Mathf.Abs(scale.x);
			else if (dir.x > 0)
				scale.x = -Mathf.Abs(scale.x);
			scale.y = Mathf.Abs(scale.y);
			sprite.scale = scale;
			if (lastPoint > 0)
				nextPoint += lastPoint;
			
			yield return null;
		}
		
		if (stunned) {
			// Fly straight back to a pirch.
		} else if (avatar == Zennevo.Instance && Zennevo.Instance.CanBeAttacked) {
			FaceZennevo();
			
			// The kill lands halfway through the eat clip, and controls stay locked for the whole
			// clip. For example, a 1.2s clip kills at 0.6s and unlocks at 1.2s.
			float time = sprite.PlaySafe("eatTagi");
			Zennevo.ControlLock();
			yield return new WaitForSeconds(time / 2);
			if (avatar) {
			    avatar.SendMessage("Kill");
				StartCoroutine(Eat());

			}
			yield return new WaitForSeconds(time / 2);
			Zennevo.ControlUnlock();
		} else if (treebound) {
			float time = sprite.PlaySafe("eatTagi");
			yield return new WaitForSeconds(time);
		} else {
			// After a miss the bird plays the fail clip and shakes its head for three clip
			// lengths. It then has a 1.5s window, counted down by frame time only, in which it can
			// still strike.
			float time = sprite.PlaySafe("attackFail");
			yield return new WaitForSeconds(time);
			
           	time = sprite.PlaySafe("moveHeadSide")*3.0f;
			yield return new WaitForSeconds(time);
			
			sprite.PlaySafe("idle");
			
			wait = 1.5f;
			while (wait > 0) {
				wait -= Time.deltaTime;
				if (avatar == Zennevo.Instance && Zennevo.Instance.CanBeAttacked) {
					FaceZennevo();
			        time = sprite.PlaySafe("eatTagi");
					Zennevo.ControlLock();
					yield return new WaitForSeconds(time / 2);
					if (avatar) {
						avatar.SendMessage("Kill");
					StartCoroutine(Eat());
					
					}
					yield return new WaitForSeconds(time / 2);
					Zennevo.ControlUnlock();
				}
				yield return null;
			}
		}
		
		lastPoint= 0;
		nextPoint = 0;
		knots[0] = transform.position;
		// NearestPirch skips the perch used last, so the bird usually lands somewhere new.
		knots[2] = NearestPirch(transform.position);
		if (Zennevo.Instance.TreeBound) {
			knots[1] = (transform.position + knots[2])*0.5f + Vector3.down*0.25f;
		} else {
			knots[1] = (transform.position + knots[2])*0.5f;
			knots[1].y = knots[2].y;
		}
		// The middle knot takes the perch's depth, so the return flight lands on the perch.
		knots[1].z = knots[2].z;
		
		path = bbPolyLineUtility.CatmullRomSpline(knots, 5, false);
		
		lastStunned = stunned;
		while (nextPoint < path.Length) {
			lastPoint = bbPolyLineUtility.MoveOnPath(out pos, out dir, path, nextPoint, transform.position, currentSpeed * Time.deltaTime);
			transform.position = pos;
			sprite.transform.position = DepthLocked(pos);
			Vector3 scale = sprite.scale;
			
			sprite.PlaySafe("flight");
			if (dir.x < 0)
				scale.x = Mathf.Abs(scale.x);
			else if (dir.x > 0)
				scale.x = -Mathf.Abs(scale.x);
			scale.y = Mathf.Abs(scale.y);
			sprite.scale = scale;
			
			if (lastPoint > 0)
				nextPoint += lastPoint;
			
			yield return null;
		}
		// The attacking flag is cleared only after the return flight, so no new Attack can start
		// mid-flight.
		attacking = false;
		StartCoroutine(Pirch());
	}
	
	/// <summary>
	/// Flies to the nearest other perch. If a stun begins mid-flight, the path is rebuilt from the
	/// current position and the path index starts again from 0.
	/// </summary>
	private IEnumerator SwapPirch() {
		Vector3 pirch = NearestPirch(transform.position);
		
		Vector3[] knots = new Vector3[3];
		int nextPoint = 0;
		
		knots[0] = transform.position;
		knots[1] = (transform.position + pirch)*0.5f;
		knots[1].y = transform.position.y;
		knots[2] = pirch;
		knots[1].z = knots[2].z;
		
		path = bbPolyLineUtility.CatmullRomSpline(knots, 5, false);
		
		state = State.Flying;
		
		bool lastStunned = stunned;
		
		currentSpeed = speed;
		
		print("Fly to pirch");
		
		
		
		while (nextPoint < path.Length) {
			int lastPoint;
			if (stunned && stunned != lastStunned) {
				print("stunned");
				lastStunned = stunned;
				knots[0] = transform.position;
				knots[2] = NearestPirch(transform.position);
				knots[1] = (transform.position + knots[2])*0.5f;
				knots[1].y = knots[2].y;
				path = bbPolyLineUtility.CatmullRomSpline(knots, 5, false);
				
				lastPoint = 0;
				nextPoint = 0;
			}
		Vector3 pos;
		Vector3 dir;
		
		lastPoint = bbPolyLineUtility.MoveOnPath(out pos, out dir, path, nextPoint, transform.position, currentSpeed * Time.deltaTime);
		transform.position = pos;
		sprite.transform.position = DepthLocked(pos);
		Vector3 scale = sprite.scale;
		
		sprite.PlaySafe("flight");
		if (dir.x < 0)
			scale.x = Mathf.Abs(scale.x);
		else if (dir.x > 0)
			scale.x = -Mathf.Abs(scale.x);
		scale.y = Mathf.Abs(scale.y);
		sprite.scale = scale;
		
			print("Last point: " + lastPoint);
			print("Next point: " + nextPoint);
			if (lastPoint > 0)
				nextPoint += lastPoint;
			
			yield return null;
		}
		StartCoroutine(Pirch());
	}
	
	private void FaceZennevo() {
		if (avatar != Zennevo.Instance)
			return;
		
		// Mathf.Sign(0) is 1, so a player at exactly the same x counts as being to the right, and
		// the x scale is made negative.
		float direction = Mathf.Sign(avatar.transform.position.x - transform.position.x);
		Vector3 scale = sprite.scale;
		if (direction < 0)
			scale.x = Mathf.Abs(scale.x);
		else if (direction > 0)
			scale.x = -Mathf.Abs(scale.x);
		scale.y = Mathf.Abs(scale.y);
		sprite.scale = scale;
	}
	
	private IEnumerator Idling(string animationName) {
		float time = sprite.PlaySafe(animationName);
		yield return new WaitForSeconds(time);
	}
	
	private IEnumerator Eat() {
		currentSpeed = 1;
		yield break;
	}
	
	/// <summary>
	/// Waits 1 to 10s between idles and skips the turn while Flying. The two -1 values force the
	/// first pick, and each later pick differs from the previous one. Case 0 starts its clip
	/// without waiting for it and holds for a fixed 1.1s.
	/// </summary>
	private IEnumerator Idle() {
		sprite.PlaySafe("aigrette");
		int choice = -1;
		int lastChoice = -1;
		while(true) {
			yield return new WaitForSeconds(Random.Range(1.0f, 10.0f));
			if (state == State.Flying) continue;
			while (choice == lastChoice)
				choice = Random.Range(0, 3);
			lastChoice = choice;
			state = State.Idling;
			switch (choice) {
			case 0:
				SoundRegistry.PlayOneShotOnTransform("Sekko Chatter", transform, 1.0f);
				StartCoroutine(Idling("headUp02"));
				yield return new WaitForSeconds(1.1f);
				break;
			case 1:
				yield return StartCoroutine(Idling("openWings"));
				yield return StartCoroutine(Idling("holdWingsOpen"));
				yield return new WaitForSeconds(Random.Range(0.1f, 0.4f));
				yield return StartCoroutine(Idling("closeWings"));
				break;
			case 2:
				yield return StartCoroutine(Idling("aigrette"));
				break;
			}
			sprite.Play("aigrette");
			state = State.Pirched;
		}
	}
    
    /// <summary>
    /// Compares squared distances and skips lastPirch. For example, with perches at x = 0, 3, 5,
    /// lastPirch 0 and point x = 1, index 1 wins. With a single perch, index stays 0.
    /// </summary>
    private Vector3 NearestPirch(Vector3 point) {
        float distance;
        float minDistance = Mathf.Infinity;
        int index = 0;
        for (int i = 0; i < pirches.Length; i++) {
			if (i == lastPirch)
				continue;
			distance = (point - pirches[i]).sqrMagnitude;
          	if (distance < minDistance) {
				minDistance = distance;
			    index = i;
		    }
	    }
		lastPirch = index;
        return pirches[lastPirch];
    }
	
	
	public void OnDrawGizmos() {
		Gizmos.color = new Color(0.5f, 0.0f, 1.0f, 1.0f);
		foreach (Vector3 pirch in pirches) {
			Gizmos.DrawWireSphere(pirch, 0.25f);
			Gizmos.DrawWireSphere(pirch, 0.05f);
		}

		// Connects path points in pairs: 0–1, 2–3 and so on.
		if (path != null) {
			for (int i = 0; i < path.Length; i+=2) {
				if (i+1 < path.Length)
					Gizmos.DrawLine(path[i], path[i+1]);
			}
		}
	}
	

	
	void OnTriggerEnter(Collider other) {
		Zennevo player = other.GetComponent<Zennevo>();
		if (other.CompareTag("Player") && player != null) {
			avatar = player;
		}
	}
	
	void OnTriggerExit(Collider other) {
		Zennevo player = other.GetComponent<Zennevo>();
		// The target is cleared only when the collider that set it leaves.
		if (other.CompareTag("Player") && player != null && avatar == player) {
			avatar = null;
		}
	}
	
	private IEnumerator Pirch() {
		state = State.Pirched;
		lastFlight = Time.time;
		Vector3 scale = sprite.scale;
		// A perch at positive x gets a positive scale, which faces left toward x = 0.
		if (transform.position.x > 0)
			scale.x = Mathf.Abs(scale.x);
		else
			scale.x = -Mathf.Abs(scale.x);
		sprite.scale = scale;
		sprite.PlaySafe("idle");
		yield break;
	}

	// Use this for initialization
	void Start () {
		StartCoroutine(Idle());
		// state starts as Pirched, its enum default, so the first check passes after 10s plus
		// AttackDelay, meaning 15s or 20s.
		lastFlight = Time.time + 10.0f;
		lastPirch = 0;
	}
	
	
	// This specifically does not pirch.
	public override IEnumerator SonicStun() {
		// Only toggles the flag; the flight loops read it and break off or re-route.
		stunned = true;
		
		yield return new WaitForSeconds(Zennevo.CreatureStunTime);
		
		stunned = false;
	}
	
	void Update () {
		// The timer resets even when Gardener isn't in the hut, so the next try waits another full
		// delay.
		if (state == State.Pirched && lastFlight + AttackDelay < Time.time) {
			lastFlight = Time.time;
			if (Gardener.Instance.InHut)
				StartCoroutine(Attack());
		}
		
		if (Input.GetKeyDown(KeyCode.S)) StartCoroutine(Attack());
	}
}
