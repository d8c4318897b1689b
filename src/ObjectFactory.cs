/*
 * Keeps per-prototype pools of GameObject copies so objects are reused instead of being created
 * and destroyed. Each enabled factory's OnEnable registers its prototypes by GameObject name,
 * gives each one a container transform under the factory, and prespawns copies. The prototype map
 * and the pools are static, so every factory shares them. Spawn calls SpawnBase to reuse an
 * inactive pooled object, create a new one, or take one by age when a cap is reached; it then
 * places the object, activates it and broadcasts messages. Recycle broadcasts messages and
 * deactivates. A timed recycle runs as a coroutine whose token a later recycle or spawn can
 * cancel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjectFactory : MonoBehaviour {

	/// <summary>
	/// Chooses what SpawnBase does once a prototype's pool holds maxCount objects and none of them
	/// is inactive. The recycle options pick by the age recorded when the object was last enabled.
	/// </summary>
	public enum MaxCountBehaviour {
		IgnoreMaxCount,
		RecycleOldest,
		RecycleYoungest,
		StopSpawning
	}

	[Serializable]
	public class ObjectFactoryPrototype {
		public GameObject				gameObject;
		public int						prespawn;
		public bool						livePrespawn;
		public string					spawnMessage;
		public string					recycleMessage;
		[NonSerialized]
		public Transform				container;
		public int						maxCount;
		public MaxCountBehaviour		maxCountBehaviour;

		public ObjectFactoryPrototype(GameObject newGameObject) {
			gameObject = newGameObject;
		}
	}
	
	public ObjectFactoryPrototype[] factoryPrototypes;
	
	/// <summary>
	/// Set by OnEnable only when no factory is current, and cleared by that same factory's
	/// OnDisable. Validate falls back to a Resources prefab named ObjectFactory when it is null.
	/// </summary>
	static ObjectFactory instance = null;
	static public ObjectFactory Instance {
		get {
			return instance;
		}
	}
	
	/// <summary>
	/// Keyed by the prototype GameObject's name and static, so every factory and every spawn call
	/// share one registry.
	/// </summary>
	static Dictionary<string, ObjectFactoryPrototype> prototypes;
	static public Dictionary<string, ObjectFactoryPrototype> Prototypes {
		get {
			return prototypes;
		}
	}
	
	/// <summary>
	/// Holds both active and inactive copies for each prototype name. A member counts as free when
	/// its GameObject is inactive.
	/// </summary>
	static Dictionary<string, List<ObjectFactoryInstance>> pool;
	static public Dictionary<string, List<ObjectFactoryInstance>> Pool {
		get {
			return pool;
		}
	}

	// See if there is a pre-existing instance
	static bool Validate() {
		if(Instance != null)
			return true;

		// If the loaded prefab is active, instantiating it runs its OnEnable, which sets instance
		// and registers its prototypes before SpawnBase reads the dictionaries.
		ObjectFactory inPrefab = Resources.Load("ObjectFactory", typeof(ObjectFactory)) as ObjectFactory;
		if(inPrefab == null) {
			return false;
		}

		instance = Instantiate(inPrefab) as ObjectFactory;
		if(instance == null)
			return false;

		return true;
	}
	
	 
	/// <summary>
	/// Creates one new pooled copy: it is deactivated, linked to its prototype, parented under the
	/// container and numbered by pool size, so the third copy of Bullet is named "Bullet [ Pooled:
	/// 3 ]". Returns null for an unknown name. Callers must make sure pool already has a list for
	/// the name.
	/// </summary>
	static ObjectFactoryInstance ColdSpawn(string prototypeName) {
		if(!prototypes.ContainsKey(prototypeName))
			return null;

		GameObject gameObject = Instantiate(prototypes[prototypeName].gameObject) as GameObject;

		// Add an ObjectFactoryInstance to the new instance
		ObjectFactoryInstance oFI = gameObject.AddComponent<ObjectFactoryInstance>();
		
		gameObject.SetActiveRecursively(false);
		oFI.prototype = prototypes[prototypeName];
		gameObject.transform.parent = prototypes[prototypeName].container;
		gameObject.transform.position = Vector3.zero;
		pool[prototypeName].Add(oFI);
		gameObject.name = prototypeName + " [ Pooled: " + pool[prototypeName].Count.ToString() + " ]";
		
		return oFI;
	}
	
	/// <summary>
	/// Sorts ascending by age, which holds Time.time at the last OnEnable, so index 0 is the object
	/// enabled longest ago and the last index is the most recent.
	/// </summary>
	public static int SortByAge(ObjectFactoryInstance a, ObjectFactoryInstance b) {
		float aTime = a.age - b.age;
		if(aTime > 0) return 1;
		else if(aTime < 0) return -1;
		else return 0;
	}

	static ObjectFactoryInstance SpawnBase(string prototypeName) {
		if(!Validate() || !pool.ContainsKey(prototypeName) || !prototypes.ContainsKey(prototypeName))
			return null;

		// Get the given prototype
		ObjectFactoryPrototype prototype = prototypes[prototypeName];

		// Remove any pool members that may be invalid
		ObjectFactoryInstance inObject = null;

		pool[prototypeName].RemoveAll(delegate(ObjectFactoryInstance s) {return s == null;});
		// Any inactive member is free, and the first one in list order is reused.
		inObject = pool[prototypeName].Find(delegate(ObjectFactoryInstance s) {return !s.gameObject.active;});
		if(inObject == null) {
			// True when a positive cap has been reached, e.g. maxCount 5 with 5 pooled objects. A
			// maxCount of 0 or less leaves it false, so spawning stays uncapped.
			bool isWithinLimits = (prototype.maxCount > 0 && prototype.maxCount <= pool[prototypeName].Count);

			// If we do not have a max count or max count behaviour says to ignore max count
			if(!isWithinLimits || prototype.maxCountBehaviour == MaxCountBehaviour.IgnoreMaxCount) {
				inObject = ColdSpawn(prototypeName);
			} else if(isWithinLimits) {
				if(prototype.maxCountBehaviour == MaxCountBehaviour.StopSpawning)
					return null;

				// We are at max count so recycle object
				pool[prototypeName].Sort(SortByAge);
				// The chosen object is taken while still active. SpawnBase then deactivates it
				// directly, so it gets no recycle message or OnRecycle.
				if(prototype.maxCountBehaviour == MaxCountBehaviour.RecycleOldest)
					inObject = pool[prototypeName][0];
				else if(prototype.maxCountBehaviour == MaxCountBehaviour.RecycleYoungest)
					inObject = pool[prototypeName][pool[prototypeName].Count - 1];
			}
		}
		
		if(inObject == null)
			return null;
		
		// The object is deactivated before it is set up, so reactivating it afterwards runs
		// OnEnable again and refreshes its age. A pending timed recycle of a reused object is
		// dropped, so it cannot deactivate the new spawn.
		inObject.gameObject.SetActiveRecursively(false);
		if(timedRecyclers != null)
			timedRecyclers.Remove(inObject.gameObject);
		// Re-parents the object under the container even if it was moved elsewhere while it was
		// active.
		inObject.transform.parent = prototype.container;
		return inObject;
	}
	
	// Spawn
	
	public static GameObject Spawn(string prototypeName) {
		ObjectFactoryInstance inObject = SpawnBase(prototypeName);
		if(inObject == null)
			return null;
		
		// Indexing prototypes is safe here because SpawnBase returns non-null only after checking
		// the key.
		inObject.transform.position = prototypes[prototypeName].gameObject.transform.position;
		inObject.transform.rotation = prototypes[prototypeName].gameObject.transform.rotation;
		inObject.transform.localScale = prototypes[prototypeName].gameObject.transform.localScale;
		inObject.gameObject.SetActiveRecursively(true);

		if(prototypes[prototypeName].spawnMessage != string.Empty)
			inObject.gameObject.BroadcastMessage(prototypes[prototypeName].spawnMessage);

		inObject.BroadcastMessage("OnSpawn", SendMessageOptions.DontRequireReceiver);
		
		return inObject.gameObject;
	}
	
	// Spawn with Position
	
	public static GameObject Spawn(string prototypeName, Vector3 position) {
		ObjectFactoryInstance inObject = SpawnBase(prototypeName);
		if(inObject == null)
			return null;
		
		inObject.transform.position = position;
		inObject.gameObject.SetActiveRecursively(true);

		if(prototypes[prototypeName].spawnMessage != string.Empty)
			inObject.gameObject.BroadcastMessage(prototypes[prototypeName].spawnMessage);

		inObject.BroadcastMessage("OnSpawn", SendMessageOptions.DontRequireReceiver);
		
		return inObject.gameObject;
	}
	
	// Spawn with Position & Rotation
	
	public static GameObject Spawn(string prototypeName, Vector3 position, Quaternion rotation) {
		ObjectFactoryInstance inObject = SpawnBase(prototypeName);
		if(inObject == null)
			return null;
		
		inObject.transform.position = position;
		inObject.transform.rotation = rotation;		
		inObject.gameObject.SetActiveRecursively(true);

		if(prototypes[prototypeName].spawnMessage != string.Empty)
			inObject.gameObject.BroadcastMessage(prototypes[prototypeName].spawnMessage);

		inObject.BroadcastMessage("OnSpawn", SendMessageOptions.DontRequireReceiver);
		
		return inObject.gameObject;
	}
	
	// Spawn with Position, Rotation & Scale
	
	public static GameObject Spawn(string prototypeName, Vector3 position, Quaternion rotation, Vector3 scale) {
		ObjectFactoryInstance inObject = SpawnBase(prototypeName);
		if(inObject == null)
			return null;
		
		inObject.transform.position = position;
		inObject.transform.rotation = rotation;
		inObject.transform.localScale = scale;
		inObject.gameObject.SetActiveRecursively(true);

		if(prototypes[prototypeName].spawnMessage != string.Empty)
			inObject.gameObject.BroadcastMessage(prototypes[prototypeName].spawnMessage);

		inObject.BroadcastMessage("OnSpawn", SendMessageOptions.DontRequireReceiver);
		
		return inObject.gameObject;
	}
	
	// Recycle prototype
	
	public static void RecycleAll(string prototypeName) {
		if(pool == null)
			return;

		if(pool.ContainsKey(prototypeName)) {
			foreach(ObjectFactoryInstance s in pool[prototypeName]) {
				Recycle(s.gameObject);
			}
		}
	}
	
	// Recycle All
	
	public static void RecycleAll() {
		if(pool == null)
			return;

		foreach(KeyValuePair<string, List<ObjectFactoryInstance>> pair in pool) {
			foreach(ObjectFactoryInstance s in pair.Value) {
				Recycle(s.gameObject);
			}
		}
	}
	
	// Recycle Object
	
	public static void Recycle(GameObject recycleObject) {
		if(timedRecyclers != null && timedRecyclers.ContainsKey(recycleObject)) {
			timedRecyclers.Remove(recycleObject);
		}
		ObjectFactoryInstance instance = recycleObject.GetComponent<ObjectFactoryInstance>();
		if(instance != null && recycleObject.active && instance.prototype != null && instance.prototype.recycleMessage != string.Empty)
			recycleObject.BroadcastMessage(instance.prototype.recycleMessage);
		recycleObject.BroadcastMessage("OnRecycle", SendMessageOptions.DontRequireReceiver);
		recycleObject.transform.localPosition = Vector3.zero;
		recycleObject.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// A positive delay defers to a coroutine on the current factory; zero or a negative delay
	/// recycles immediately.
	/// </summary>
	public static void Recycle(GameObject recycleObject, float time) {
		if(time > 0) {
			Instance.TimedRecycle(recycleObject, time);
		} else {
			Recycle(recycleObject);
		}
	}

	// Clean
	
	void Clean() {
		List<string> toRemove = new List<string>();
		
		// Clean prototype list
		if(prototypes != null) {
			foreach(KeyValuePair<string, ObjectFactoryPrototype> pair in prototypes) {
				if(pair.Value.gameObject == null)
					toRemove.Add(pair.Key);
			}
			foreach(string s in toRemove) {
				prototypes.Remove(s);
			}
		}
		toRemove.Clear();
		// Clean pool list
		if(pool != null) {
			foreach(KeyValuePair<string, List<ObjectFactoryInstance>> pair in pool) {
				pair.Value.RemoveAll(delegate(ObjectFactoryInstance s) {return s == null;});
				if(pair.Value.Count == 0)
					toRemove.Add(pair.Key);
			}
			foreach(string s in toRemove) {
				pool.Remove(s);
			}
		}
	}

	void DestroyPool(ObjectFactoryInstance factoryInstance) {
		if(factoryInstance != null)
			Destroy(factoryInstance.gameObject);
	}

	/// <summary>
	/// Only the factory that holds instance clears it. The static prototypes and pools remain after
	/// the factory is disabled.
	/// </summary>
	void OnDisable() {
		if(instance == this)
			instance = null;

		Clean();
	}

	void OnEnable() {
		if(instance == null)
			instance = this;

		Clean();
		
		if(prototypes == null)
			prototypes = new Dictionary<string, ObjectFactoryPrototype>();
		
		// Initalize the pool
		foreach(ObjectFactoryPrototype prototype in factoryPrototypes) {
			// The first registration of a name wins, so a later entry or factory with a prefab of
			// the same name is skipped.
			if(prototype.gameObject != null && !prototypes.ContainsKey(prototype.gameObject.name)) {
				prototypes.Add(prototype.gameObject.name, prototype);
				
				// Create container for prototype
				prototype.container = (new GameObject("Container: " + prototype.gameObject.name)).transform;
				prototype.container.parent = transform;
			}
		}

		if(pool == null)
			pool = new Dictionary<string, List<ObjectFactoryInstance>>();
		
		// Build pool for remaining prototypes
		foreach(KeyValuePair<string, ObjectFactoryPrototype> pair in prototypes) {
			// Prototypes that already have a pool, for example from an earlier OnEnable, are not
			// prespawned again.
			if(pool.ContainsKey(pair.Key))
				continue;
			
			ObjectFactoryPrototype prototype = pair.Value;
			pool.Add(pair.Key, new List<ObjectFactoryInstance>());

			for(int i = 0; i < prototype.prespawn; i++) {
				ObjectFactoryInstance factoryInstance = ColdSpawn(prototype.gameObject.name);
				// ColdSpawn leaves copies inactive. livePrespawn turns them on, so they count as
				// in use until they are recycled.
				if(prototype.livePrespawn)
					factoryInstance.gameObject.SetActiveRecursively(true);
			}
			
			// Disable incase we modify the prefab after starting
			if(prototype.gameObject.active)
				prototype.gameObject.SetActiveRecursively(false);
			
		}
	}
	
	/// <summary>
	/// Each scheduled recycle takes a fresh index as its token. timedRecyclers keeps only the
	/// latest token per object, so rescheduling overrides older coroutines, and removal by Recycle
	/// or SpawnBase cancels them all.
	/// </summary>
	static int timedRecycleIndex = 0;
	static Dictionary<GameObject, int> timedRecyclers = null;
	void TimedRecycle(GameObject recycleObject, float time) {
		StartCoroutine(TimedRecycleStart(recycleObject, time));
	}
	IEnumerator TimedRecycleStart(GameObject recycleObject, float time) {
		if(timedRecyclers == null) {
			timedRecyclers = new Dictionary<GameObject, int>();
		}
		int index = timedRecycleIndex++;
		if(timedRecyclers.ContainsKey(recycleObject)) {
			timedRecyclers[recycleObject] = index;
		} else {
			timedRecyclers.Add(recycleObject, index);
		}
		yield return new WaitForSeconds(time);
		// Fires only if no later schedule replaced the token and nothing removed the entry. For
		// example, scheduling with index 3 and then with index 4 leaves only the index-4 coroutine
		// able to recycle.
		if(timedRecyclers.ContainsKey(recycleObject) && timedRecyclers[recycleObject] == index) {
			// Draws a red line from the world origin to the object for three seconds in the Scene
			// view.
			Debug.DrawLine(Vector3.zero, recycleObject.transform.position, Color.red, 3);
			Recycle(recycleObject);
		}
	}
}
