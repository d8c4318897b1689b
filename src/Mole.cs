/*
 * An enemy that moves through a navigation graph and cycles through phases: it sleeps at its spawn
 * hole, roams or chases the player, then walks back to sleep. Each phase is a coroutine started by
 * string name, so WebStun can stop it by name; the phases chain into each other, and Update
 * restarts Roam whenever no phase flag is set. The shared flags stop a phase from starting twice,
 * and animationLock keeps Update from replacing the phase's animation. The navigation callbacks
 * set chaseCompleted, and a new move request is only issued once it is set.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(NavigationAgentComponent))]
public class Mole : Enemy
{
	public tk2dAnimatedSprite sprite;
	public PathNexusSteeringAgent agent;

	private string lastClip = string.Empty;
	public Transform undergroundNexus;
	
	public float speed = 0.2f;
	public float pursuitSpeed = 0.4f;
	public float replanInterval = 1.0f;
	public TriggerCollector collector;
	
	private bool chaseCompleted;
	private bool isWebStunned;
	private bool roaming;
	private bool gotoSleep;
	private bool sleeping;
	private bool eating;
	private PathAgentComponent molePath;
	private PathNexusNavigationAgent navigationAgent;
	private Vector3 sleepHoleLocation;
	private AudioSource snore;
	
	private GameObject targetAvatar;
	/// <summary>
	/// Reads and writes the steering agent's max speed directly, so setting it to 0 halts movement
	/// at once.
	/// </summary>
	private float currentSpeed
	{
		get { return agent.m_maxSpeed; }
		set { agent.m_maxSpeed = value; }
	}
	
	private bool animationLock;
	/// <summary>
	/// A negative x scale means the sprite faces right (Update sets it when velocity.x &gt; 0), so
	/// the target must lie at a larger x; a positive scale needs the target at a smaller x.
	/// </summary>
	private bool FacingZennevo()
	{
		if (sprite.scale.x < 0)
			return (transform.position.x < targetAvatar.transform.position.x);
		else
			return (transform.position.x > targetAvatar.transform.position.x);
	}

	private IEnumerator Eat()
	{
		// OnTriggerStay fires every physics step, so the eating flag stops overlapping Eat
		// coroutines from stacking up.
		if (isWebStunned || stunned || eating || !Zennevo.Instance.CanBeAttacked)
			yield break;
		eating = true;
		currentSpeed = 0.0f;
		animationLock = true;
		
		// The delay is 0.35s plus up to 0.2s. For example, an inverse difficulty of 0.5 gives
		// 0.45s before the bite.
		yield return new WaitForSeconds(0.35f + (GameController.InverseNormalizedDifficulty * 0.2f));
		
		// The target, the warp state and line of sight are checked again after the delay, so the
		// player can escape by leaving, warping or putting an obstacle in between.
		if (targetAvatar != null && !Zennevo.Instance.warping && !Physics.Linecast(transform.position, targetAvatar.transform.position, 1 << LayerMask.NameToLayer("Obstacle")))
		{
			targetAvatar.SendMessage("Kill");
			
			// Update flips y for downward walking; y is restored so the eat clip isn't drawn
			// upside down.
			Vector3 scale = sprite.scale;
			scale.y = Mathf.Abs(scale.y);
			sprite.scale = scale;
			
			// This is 0 when the clip is already the last one played, so the wait can end
			// immediately.
			float time = SpritePlaySafe("eatTagi");
			yield return new WaitForSeconds(time);
		}
		
		animationLock = false;
		currentSpeed = speed;
		eating = false;
	}
	
	/**
	 * Triggers. 
	 */
	
	private void FoundPlayer(GameObject targetObject)
	{
		// Only a player whose context state is "underground" becomes the target; other detections
		// leave the speed unchanged.
		if (targetObject.GetComponent<Zennevo>().context.contextState != "underground")
			return;
		
		targetAvatar = targetObject;
		currentSpeed = pursuitSpeed;
	}
	
	private void LostPlayer(GameObject targetObject)
	{
		currentSpeed = speed;
		targetAvatar = null;
	}
	
	private void OnTriggerStay(Collider other)
	{
		if (!other) return;
		if (!Zennevo.Instance || !targetAvatar)
			return;
		// The coroutine is started by name so that WebStun can cancel it with
		// StopCoroutine("Eat").
		if (other.CompareTag("Player") && other.gameObject == Zennevo.Instance.gameObject
			&& !Physics.Linecast(transform.position, targetAvatar.transform.position, 1 << LayerMask.NameToLayer("Obstacle")))
			StartCoroutine("Eat");
	}

	private void Reset()
	{
		gameObject.AddComponent<NavigationAgentComponent>();
	}

	private void Start()
	{
		animationLock = false;
		molePath = GetComponent<PathAgentComponent>();
		navigationAgent = GetComponent<PathNexusNavigationAgent>();
		chaseCompleted = true;
		currentSpeed = speed;
		
		if (!sprite)
			sprite = GetComponentInChildren<tk2dAnimatedSprite>();
		// The spawn position becomes the sleep hole that GotoSleep walks back to.
		sleepHoleLocation = transform.position;
		StartCoroutine("Sleep");
	
		((SphereCollider)collider).radius = 0.15f + (GameController.NormalizedDifficulty * 0.10f);
	}

	/// <summary>
	/// Skips replaying the current clip and returns 0 in that case, so callers that wait on the
	/// result don't wait a second time.
	/// </summary>
	private float SpritePlaySafe(string clipName)
	{
		if (lastClip == clipName)
			return 0.0f;
		lastClip = clipName;
		return sprite.PlaySafe(clipName);
	}

	/// <summary>
	/// Repeats random picks until the child's x sign differs from the mole's, so the nexus needs at
	/// least one point on the other side of x = 0. Mathf.Sign(0) is 1, so x = 0 counts as positive.
	/// For example, a mole at x = -2 accepts a point at x = 3.
	/// </summary>
	private GameObject RoamPoint()
	{
		GameObject roamPoint = null;
		int undergroundCount = undergroundNexus.GetChildCount();
		while(roamPoint == null || Mathf.Sign(roamPoint.transform.position.x) == Mathf.Sign(transform.position.x))
			roamPoint = undergroundNexus.GetChild(Random.Range(0, undergroundCount)).gameObject;
		return roamPoint;
	}
	
	private IEnumerator Roam()
	{
		if (roaming || isWebStunned)
			yield break;
		if (GameController.FreePlay)
		{
			StartCoroutine("Sleep");
			yield break;
		}
		roaming = true;
		GameObject chaseObject = Zennevo.Instance.gameObject;
		if (snore)
			snore.Pause();
		
		// While the player is underground and attackable, the countdown is reset to 5s on every
		// frame, so roaming ends 5s after the chase stops being possible.
		float roamTime = 30.0f;
		chaseCompleted = true;
		
		while (roamTime > 0)
		{
			// Cancels the move and drops out of the loop, which then falls through to GotoSleep.
			if (isWebStunned)
			{
				navigationAgent.CancelActiveRequest();
				break;
			}
			
			// Waits out the stun, then sets chaseCompleted so that a fresh move request is issued
			// afterwards.
			if (stunned)
			{
				SpritePlaySafe("sigh");
				navigationAgent.CancelActiveRequest();
				while (stunned)
					yield return null;
				chaseCompleted = true;
			}
			
			bool chasingPlayer = false;
			if (Zennevo.Instance.transform.position.z < 2.5f || Zennevo.Instance.Underground)
			{
				if (Zennevo.Instance.CanBeAttacked)
				{
					// A new player object resets chaseCompleted so that the next request targets
					// it.
					if (chaseObject != Zennevo.Instance.gameObject)
					{
						chaseObject = Zennevo.Instance.gameObject;
						chaseCompleted = true;
					}
					if (Zennevo.Instance.Underground)
						roamTime = 5.0f;
					chasingPlayer = true;
				}
			}
			
			if (!chasingPlayer)
			{
				// A new roam point is drawn on every frame, but it is only used when the gate
				// below lets a request through.
				chaseObject = RoamPoint();
			}
			
			// A new request is only sent after the previous one has succeeded or failed (see the
			// navigation callbacks), so replanning doesn't flood the agent.
			if (chaseCompleted && molePath && navigationAgent.MoveToGameObject(chaseObject, replanInterval))
				chaseCompleted = false;
			
			yield return null;
			roamTime -= Time.deltaTime;
		}
		
		roaming = false;
		StartCoroutine("GotoSleep");
	}

	/// <summary>
	/// Returns false while already web-stunned. Otherwise it stops every phase coroutine by name
	/// and clears their flags, so each can start again after the stun.
	/// </summary>
	public override bool WebStun()
	{
		if (isWebStunned)
			return false;
		StopCoroutine("Roam");
		StopCoroutine("GotoSleep");
		StopCoroutine("Eat");
		StopCoroutine("Sleep");
		
		isWebStunned = false;
		roaming = false;
		gotoSleep = false;
		sleeping = false;
		eating = false;
		currentSpeed = speed;
		
		StartCoroutine("WebStunned");
		return true;
	}
	
	private IEnumerator WebStunned()
	{
		if (isWebStunned)
			yield break;
		
		isWebStunned = true;
		
		Vector3 scale = sprite.scale;
		scale.y = Mathf.Abs(scale.y);
		sprite.scale = scale;
		
		animationLock = true;
		navigationAgent.CancelActiveRequest();
		
		// Waits for the length of the snare clip, then holds the loop clip for 5s.
		yield return new WaitForSeconds(SpritePlaySafe("webSnare"));
		
		SpritePlaySafe("webLoop");

		yield return new WaitForSeconds(5.0f);
		
		SpritePlaySafe("webFree");
		
		// Waits for any Roam still running to finish before the stun ends.
		while (roaming)
			yield return null;
		
		isWebStunned = false;
		animationLock = false;
		collector.ResetColliders();
		StartCoroutine("Roam");
	}
	
	/// <summary>
	/// Walks back to the hole, and the loop runs until a navigation callback sets chaseCompleted. A
	/// reachable, attackable player interrupts it with Roam; a stun restarts GotoSleep so the
	/// request is issued again.
	/// </summary>
	private IEnumerator GotoSleep()
	{
		if (gotoSleep)
			yield break;
		gotoSleep = true;
		
		if (molePath && navigationAgent.MoveToPosition(sleepHoleLocation, replanInterval))
			chaseCompleted = false;
		
		while (!chaseCompleted)
		{
			if (Zennevo.Instance.transform.position.z < 2.5f ||
				Zennevo.Instance.Underground)
			{
				if (Zennevo.Instance.CanBeAttacked)
				{
					gotoSleep = false;
					StartCoroutine("Roam");
					// Start chasing.
					
					yield break;					
				}
			}
			if (stunned)
			{
				SpritePlaySafe("sigh");
				navigationAgent.CancelActiveRequest();
				while (stunned)
					yield return null;
				chaseCompleted = true;
				gotoSleep = false;
				StartCoroutine("GotoSleep");
				yield break;
			}
			yield return null;
		}
		
		gotoSleep = false;
		StartCoroutine("Sleep");
	}
	
	private IEnumerator Sleep()
	{
		if (sleeping)
			yield break;
		sleeping = true;
		
		navigationAgent.CancelActiveRequest();
		animationLock = true;
		
		Vector3 scale = sprite.scale;
		scale.y = Mathf.Abs(scale.y);
		sprite.scale = scale;
		
		SpritePlaySafe("snorring");
		
		// On the first sleep the looping snore source is created stopped and the coroutine waits 3
		// more seconds, so the first sleep lasts 8s and later ones 5s.
		if (snore == null)
		{
			snore = SoundRegistry.PlayLoopOnTransform("Mole Snore", transform, 1.0f);
			snore.Stop();
			yield return new WaitForSeconds(3.0f);
		}
		
		snore.Play();
			
		yield return new WaitForSeconds(5.0f);
		
		animationLock = false;
		sleeping = false;
		StartCoroutine("Roam");
	}
	
	/// <summary>
	/// Returns at once if already stunned. Roam and GotoSleep read the stunned flag and pause their
	/// movement while it is set.
	/// </summary>
	public override IEnumerator SonicStun()
	{
		if (stunned)
			yield break;
		stunned = true;
		
		Vector3 scale = sprite.scale;
		scale.y = Mathf.Abs(scale.y);
		sprite.scale = scale;
		
		SpritePlaySafe("sleep");
		yield return new WaitForSeconds(Zennevo.CreatureStunTime);
		
		collector.ResetColliders();
		stunned = false;
	}
	
	/// <summary>
	/// Both navigation outcomes count as finished, which opens the gate for the next request.
	/// </summary>
	private void OnNavigationRequestSucceeded()
	{
		chaseCompleted = true;
	}
	
	private void OnNavigationRequestFailed()
	{
		chaseCompleted = true;
	}
	
	/// <summary>
	/// This is the fallback that restarts roaming when no phase flag is set.
	/// </summary>
	private void Update()
	{
		if (!roaming && !eating && !gotoSleep && !sleeping)
			StartCoroutine("Roam");
		
		if (!animationLock)
		{
			Vector3 scale = sprite.scale;
			Vector3 velocity = rigidbody.velocity;
			// Below 0.01 the mole counts as idle. For example, velocity (0.3, -0.5) is mostly
			// vertical, so walkUD plays with y flipped negative for downward movement.
			if (velocity.magnitude > 0.01f)
			{
				if (Mathf.Abs(velocity.y) > Mathf.Abs(velocity.x))
				{
					SpritePlaySafe("walkUD");
					if (velocity.y > 0)
						scale.y = Mathf.Abs(scale.y);
					else if (velocity.y < 0)
						scale.y = -Mathf.Abs(scale.y);
				}
				else
				{
					SpritePlaySafe("walkLR");
					// Moving left keeps a positive x scale; moving right makes it negative.
					if (velocity.x < 0)
						scale.x = Mathf.Abs(scale.x);
					else if (velocity.x > 0)
						scale.x = -Mathf.Abs(scale.x);
					scale.y = Mathf.Abs(scale.y);
				}
			}
			else
			{
				SpritePlaySafe("sigh");
				scale.y = Mathf.Abs(scale.y);
			}
			sprite.scale = scale;
		}
	}



}
