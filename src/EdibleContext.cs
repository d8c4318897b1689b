/*
 * Lets the avatar (Zennevo) eat objects bite by bite. Each object counts bites up to a maximum
 * equal to its sprite's frame count, and the frame shown equals the bite count. When the count is
 * full, the next active object in edibles is deactivated and the count restarts; if none is left,
 * this object itself is removed. Objects with eatThis off pass eating on to their first active
 * edible. A static registry of all edibles feeds a cached total of the energy still uneaten, and
 * trigger events record which avatar is near and make the parent wobble.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EdibleContext : Context {

	/// <summary>
	/// Every instance adds itself in Start, and destroyed entries are pruned before each add and
	/// each total.
	/// </summary>
	public static List<EdibleContext> worldEdibles;
	
	public float energyPerBite = 1;
	
	public tk2dAnimatedSprite sprite;
	public Vector3 position = Vector3.zero;

	public EdibleContext[] edibles;
	
	public bool directlyEdible = true;
	public bool eatThis = true;
	
	public bool rootVegetable;

	public GameObject parent;
		
	public MotionContext parentContext;
	
	public int index;
	
	public EdibleContext parentEdible;
	
	private int bites;
	private int maxBites;
	
	/// <summary>
	/// A value of -1 means the total is not computed yet; each Start resets it, so the next read
	/// recomputes it.
	/// </summary>
	private static float remainingFoodEnergy = -1;
	
	private Zennevo avatar;
	
	private bool eat;
	
	private bool animating;
	
	public static EdibleContext Get(GameObject testGameObject)
	{
		return testGameObject.GetComponent<EdibleContext>();
	}
	public static void Clear()
	{
		if(worldEdibles != null) worldEdibles.Clear();
	}

	public static float RemainingFoodEnergy {
		get {
			if(remainingFoodEnergy < 0) TotalFoodEnergy();
			return remainingFoodEnergy;
		}
		set {
			remainingFoodEnergy = value;
		}
	}
	
	static float TotalFoodEnergy()
	{
		float total = 0;
		// Destroyed components compare equal to null in Unity, so this drops the entries of
		// deleted objects.
		worldEdibles.RemoveAll(s=>s==null);
		foreach(EdibleContext e in worldEdibles)
		{
			// Deactivation is how an edible is marked eaten, so inactive objects add no energy.
			if(!e.gameObject.active)
			{
				continue;
			}
			// For example, energyPerBite 2, maxBites 4 and bites 1 add 2 * 3 = 6.
			total += e.energyPerBite * (e.maxBites - e.bites);
		}
		remainingFoodEnergy = total;
		return total;
	}
	
	
	public int Bites {
		get {
			return bites;
		}
		set {
			bites = value;
			// Unlike EatFruit, a full count removes this object directly and never moves on to the
			// next edible.
			if(eatThis && bites >= maxBites)
			{
				StartCoroutine(Remove(gameObject));
			}
			else if(sprite != null) sprite.CurrentFrame = bites;
		}
	}
	
	public int MaxBites {
		get {
			return maxBites;
		}
	}
	
	public bool Bitten {
		get {
			return !(bites == 0);
		}
	}
	
	/// <summary>
	/// Gets or sets the position.
	/// </summary>
	/// <value>
	/// The position.
	/// </value>
	public Vector3 Position {
		// The position is stored in local space, so the world point follows the transform as it
		// moves.
		get {
			return transform.TransformPoint(position);
		}
		set {
			position = transform.InverseTransformPoint(value);
		}
	}

	/// <summary>
	/// Takes a whole item at once and gives the avatar no energy; forwarding objects reach their
	/// child through SendMessage.
	/// </summary>
	public int Consume()
	{
		if(eatThis)
		{
			// NEXT EDIBLE
			EdibleContext e = NextEdible();
			if(e == null)
			{
				if(gameObject.active) StartCoroutine(Remove(gameObject));
			}
			else
			{
				StartCoroutine(Remove(e.gameObject));
				// The remaining items start counting bites from zero again.
				bites = 0;
			}
		}
		else
		{
			EdibleContext d = NextEdible();
			if(d != null)
			{
				d.SendMessage("Consume");	
			}
			else {
				//ERROR
				collider.enabled = false;
			}
		}
		return bites;
	}
	
	
	/// <summary>
	/// Checks each frame until an avatar enters the trigger, then eats once; a click away from the
	/// collider clears eat in Update and stops the wait.
	/// </summary>
	IEnumerator EatLocal()
	{
		eat = true;
		while(avatar == null)
		{
			yield return null;
			if(!eat) yield break;
		}
		Eat(avatar);
		eat = false;
	}
	
	public bool EatFruit(Zennevo targetAvatar)
	{
		bool shouldEat = true;
		// An avatar that is already eating cannot take a second bite.
		if(targetAvatar.eating) return false;
		if(eatThis)
		{
			bites++;
			// For example, with 3 sprite frames the third bite reaches 3, so the next edible is
			// removed and the sprite goes back to frame 0.
			if(bites >= maxBites)
			{
				// NEXT EDIBLE
				EdibleContext e = NextEdible();
				if(e == null)
				{
					StartCoroutine(Remove(gameObject));
				}
				else
				{
					StartCoroutine(Remove(e.gameObject));
					bites = 0;
				}
			}
			if(sprite != null) sprite.CurrentFrame = bites;
		}
		else
		{
			EdibleContext d = NextEdible();
			if(d != null) {
				// The child's call gives the energy and recomputes the total, so this object
				// returns its result unchanged.
				return d.EatFruit(targetAvatar);
			}
			else {
				//ERROR
				collider.enabled = false;
				// With nothing left to forward to, the collider is turned off and no energy is
				// given.
				shouldEat = false;
			}
		}
		// Each successful bite gives the energy of the object that was bitten, through a coroutine
		// on the avatar.
		if(shouldEat) targetAvatar.StartCoroutine(targetAvatar.EatFood(energyPerBite));
		TotalFoodEnergy();

		return shouldEat;
	}

	public bool Eat(Zennevo targetAvatar)
	{
		// The public entry point checks directlyEdible and refuses a null or busy avatar before
		// any bite is counted.
		if(!directlyEdible || targetAvatar == null || targetAvatar.eating) return false;
		
		return EatFruit(targetAvatar);
	}

	public bool InRange(Zennevo zennevo)
	{
		// True only for the avatar that last entered this trigger and has not left it.
		return avatar == zennevo;
	}
	
	EdibleContext NextEdibleContext()
	{
		EdibleContext e = NextEdible();
		if(e == null) return null;
		return e.GetComponent<EdibleContext>();
	}
	
	EdibleContext NextEdible()
	{
		// Returns the first active entry, so the items are eaten in array order.
		foreach(EdibleContext e in edibles)
		{
			if(e.gameObject.active) return e;
		}
		return null;
	}

	void OnDrawGizmos()
	{
		Gizmos.color = parentContext != null ? Color.magenta : Color.black;
		if(parent != null) Gizmos.DrawWireSphere(parent.transform.position, 0.08f);
	}

	void OnDrawGizmosSelected() 
	{
		CapsuleCollider c = GetComponent<CapsuleCollider>();
		Gizmos.matrix = transform.localToWorldMatrix;
			// In the editor, white marks a trigger collider and red marks a solid one.
			Gizmos.color = collider.isTrigger ? Color.white : Color.red;
		Gizmos.DrawWireSphere(position, c.radius);
		
		Gizmos.matrix = Matrix4x4.identity;
		Gizmos.color = new Color(1f, 0.5f, 0f, 0.5f);
		if(edibles != null)
		{
			// Draws a chain through consecutive edibles, then links the last one back to this
			// object.
			for(int i = 1; i < edibles.Length; i++)
			{
				Gizmos.DrawLine(edibles[i-1].transform.position, edibles[i].transform.position);
			}
			if(edibles.Length > 1)
			{
				Gizmos.DrawLine(edibles[edibles.Length-1].transform.position, transform.position);
			}
		}
		if(directlyEdible)
		{
			Gizmos.color = Color.green;
			Gizmos.DrawRay(Position, Vector3.up);
		}
		
		if(parentContext != null)
		{
			Gizmos.color = Color.magenta;
			Gizmos.DrawLine(parentContext.transform.position, transform.position);
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		Zennevo t = other.GetComponent<Zennevo>();
		if(t == null) return;
		Punch();
		avatar = t;
	}
	
	void OnTriggerExit(Collider other)
	{
		Zennevo t = other.GetComponent<Zennevo>();
		// An exit by any other avatar leaves the recorded one in place.
		if(t == null || t != avatar)
			return;
		Punch();
		avatar = null;
	}
	
	void Punch()
	{
		// Objects that are eaten directly wobble with power 50, and the others with power 10.
		StartCoroutine(Punch(directlyEdible && eatThis ? 50 : 10));
	}
	
	IEnumerator Punch(float power)
	{
		animating = true;
		iTween.PunchRotation(parent, new Vector3(0,0,power), 1);
		// The wait lasts 0.85 to 1.15 s; while animating is true, Update does not start a new
		// wobble on hover.
		yield return new WaitForSeconds(1.0f + ((UnityEngine.Random.value - 0.5f) * 0.3f));
		animating = false;
	}
	
	void Reset()
	{
		if(sprite == null) sprite = GetComponent<tk2dAnimatedSprite>();
	}
	
	IEnumerator Remove(GameObject edible)
	{
		if(rootVegetable)
		{
			// Root vegetables stretch to (0.5, 2, 0.5) over 0.1 s, then shrink to zero over 0.2 s
			// before they are deactivated.
			iTween.ScaleTo(edible, iTween.Hash("scale", new Vector3(0.5f,2,0.5f), "time", 0.1f, "easeType", iTween.EaseType.easeInOutCubic));
			yield return new WaitForSeconds(0.1f);
			iTween.ScaleTo(edible, iTween.Hash("scale", Vector3.zero, "time", 0.2f, "easeType", iTween.EaseType.easeInCubic));
			yield return new WaitForSeconds(0.2f);
		}
		// Deactivation makes NextEdible and TotalFoodEnergy skip the object.
		edible.SetActiveRecursively(false);
		TotalFoodEnergy();
	}

	IEnumerator Start()
	{
		remainingFoodEnergy = -1;
		if(sprite == null) sprite = GetComponent<tk2dAnimatedSprite>();
		if(sprite != null)
		{
			// Playing and then pausing holds the clip still, so CurrentFrame serves as the bite
			// display.
			sprite.Play(sprite.clipId);
			sprite.Pause();
			if(eatThis)
			{
				// Without a sprite, maxBites stays 0, so the first bite already fills the count.
				maxBites = sprite.MaxFrames;
			}
			else
			{
				maxBites = 0;
			}
		}
		if(parentContext == null)
		{
			parentContext = WorldContext;
		}
		
		bites = 0;
		
		if(worldEdibles == null) worldEdibles = new List<EdibleContext>();
		
		worldEdibles.RemoveAll(s=>s==null);
		worldEdibles.Add(this);
		
		if(!directlyEdible)
		{
			Transform tmp = transform.parent;
			parentEdible = null;
			// Walks up the ancestors to the nearest EdibleContext; if one is found, this collider
			// is turned off so input reaches that ancestor.
			while(tmp != null && parentEdible == null)
			{
				parentEdible = tmp.GetComponent<EdibleContext>();
				tmp = tmp.parent;
			}
			if(parentEdible != null) collider.enabled = false;
		}

		// After a 0.1 s delay, a forwarding object with no active edible turns off its collider.
		yield return new WaitForSeconds(0.1f);
		if(!eatThis)
		{
			EdibleContext next = NextEdible();
			if(next == null) 
			{
				collider.enabled = false;
				yield break;
			}

		}
		
	}
	
	void Update()
	{
		if(GameController.mainCamera == null) return;
		var contactRay = GameController.mainCamera.ScreenPointToRay(Input.mousePosition);
		RaycastHit info;
		// Hovering the mouse over the collider starts a wobble; a click anywhere else cancels a
		// pending EatLocal.
		if(collider.Raycast(contactRay, out info, float.PositiveInfinity))
		{
			if(!animating) Punch();
		}
		else if(Input.GetMouseButtonDown(0))
		{
			eat = false;
		}
	}
}
