// Toolkit tests: object pool, object registry, spawners, initialization and trigger messages, message helpers (jobs 31-37).
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test begins with Scene.Reset, so the factory pool, registry and scene objects from earlier
/// tests don't carry over. Objects built with Scene.Object stay inactive until Scene.Wake activates
/// them, so every component's fields are set before its Awake or OnEnable runs.
/// </summary>
public class ToolkitObjectTests
{
	/// <summary>
	/// Probe appends each message it receives to got, in the order received. The tests compare the
	/// whole string, which checks both which messages arrived and their order: a pooled spawn
	/// followed by its recycle reads "Spawned;OnSpawn;Recycled;".
	/// </summary>
	public class Probe : MonoBehaviour
	{
		/// <summary>
		/// got starts empty, so an object that received no message compares equal to "".
		/// </summary>
		public string got = "";
		void OnSpawn() { got += "OnSpawn;"; }
		void Spawned() { got += "Spawned;"; }
		void Recycled() { got += "Recycled;"; }
		void Hit() { got += "Hit;"; }
		/// <summary>
		/// Parameters are written into the entry so the tests can check payloads: Ping("X") records
		/// "PingX;" and Variant(7) records "Variant7;".
		/// </summary>
		void Ping(string s) { got += "Ping" + s + ";"; }
		void Variant(int v) { got += "Variant" + v + ";"; }
		/// <summary>
		/// Entered and Left record the name of the object passed in, so entering with the Apple
		/// object records "InApple;".
		/// </summary>
		void Entered(GameObject g) { got += "In" + g.name + ";"; }
		void Left(GameObject g) { got += "Out" + g.name + ";"; }
	}

	/// <summary>
	/// Compares with Vector3 ==. On failure the message shows both vectors.
	/// </summary>
	static void Near(Vector3 a, Vector3 b) { Assert.True(a == b, a + " != " + b); }

	/// <summary>
	/// Every prefab made here carries a Probe, so its clones record their messages and can be
	/// counted with FindObjectsOfType(typeof(Probe)).
	/// </summary>
	static GameObject Prefab(string name) { var p = PlayerLoop.Asset(name); p.AddComponent<Probe>(); return p; }

	/// <summary>
	/// Defaults are no prespawn, a max count of 0 and behaviour value 0. The spawn and recycle
	/// message names are blanked here; Job 31 sets them explicitly when it checks them.
	/// </summary>
	static ObjectFactory.ObjectFactoryPrototype Proto(GameObject p, int prespawn = 0, int max = 0, ObjectFactory.MaxCountBehaviour b = 0)
	{
		return new ObjectFactory.ObjectFactoryPrototype(p) { prespawn = prespawn, maxCount = max, maxCountBehaviour = b, spawnMessage = "", recycleMessage = "" };
	}

	/// <summary>
	/// Wake runs the factory's startup, and that is when the pool is built: Job 31 reads two
	/// prespawned entries from ObjectFactory.Pool straight after this call.
	/// </summary>
	static void Factory(params ObjectFactory.ObjectFactoryPrototype[] ps) { Scene.Object("Factory").AddComponent<ObjectFactory>().factoryPrototypes = ps; Scene.Wake(); }

	// A registry asset as a new run loads it: the static instance not yet set, its fields, then OnEnable (Instantiate).
	static ObjectRegistry Registry(params ObjectRegistry.ObjectRegister[] rs)
	{
		var t = ScriptableObject.CreateInstance<ObjectRegistry>();
		t.registers = rs;
		// The static is cleared after the template is made and just before Instantiate, so the
		// copy's OnEnable finds it empty whatever set it earlier.
		typeof(ObjectRegistry).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		// The returned copy is the live registry: Registry_GrownAndEmptyRegisters replaces its
		// registers array to grow it.
		return (ObjectRegistry)Object.Instantiate(t);
	}

	static ObjectRegistry.ObjectRegister Reg(string name, string msg, params GameObject[] gs)
	{
		// One variant is made per object given, in the given order. With no objects, variants is
		// an empty array, as for the "Empty" register.
		return new ObjectRegistry.ObjectRegister(name) { variantMessage = msg, variants = System.Array.ConvertAll(gs, g => new ObjectRegistry.ObjectVariant(g)) };
	}

	static InitializationMessage Init(GameObject g, bbInitializationEvent e, bbMessageDelivery d, string m, string arg = "")
	{
		var i = g.AddComponent<InitializationMessage>();
		// arg defaults to "", which the tests use for messages sent without a parameter, such as
		// "Hit".
		i.initialization = e; i.delivery = d; i.message = m; i.messageParameter = arg;
		return i;
	}

	/// <summary>
	/// Every trigger sends "Hit", so each receiver's Probe records "Hit;".
	/// </summary>
	static TriggerMessage.TriggerInfo Info(GameObject r, bbMessageDelivery d) { return new TriggerMessage.TriggerInfo { receiver = r, delivery = d, message = "Hit" }; }

	/// <summary>
	/// The tests place traps at x = 10, 20 and 30 and move the ball between them. ts may be empty,
	/// as for the third trap in TriggerMessage_EventsAndDestructModes.
	/// </summary>
	static GameObject Trap(float x, bbPhysicsEvent e, bbDestructMode d, params TriggerMessage.TriggerInfo[] ts)
	{
		var t = Scene.Object("Trap" + x, null, new Vector3(x, 0, 0));
		t.AddComponent<BoxCollider>().isTrigger = true;
		var m = t.AddComponent<TriggerMessage>();
		m.triggerMode = e; m.destructMode = d; m.triggers = ts;
		return t;
	}

	static GameObject Body(string name, string tag, Vector3 at)
	{
		var g = Scene.Object(name, null, at);
		g.tag = tag;
		g.AddComponent<SphereCollider>();
		// A kinematic body is moved by setting its position (see Move), not by forces. Its tag
		// decides whether a TriggerCollector with tags gathers it.
		g.AddComponent<Rigidbody>().isKinematic = true;
		return g;
	}

	/// <summary>
	/// The teleport alone sends no trigger messages. Running 0.1 s of frames lets the engine
	/// register the new overlap, or its end, before the caller's asserts.
	/// </summary>
	static void Move(GameObject g, float x) { g.transform.position = new Vector3(x, 0, 0); Scene.Run(0.1f); }

	[Fact] // Job 31: a pooled particle effect: prespawn, spawn with its messages, recycles itself into its container with its recycle message
	public void Job31_PooledParticleEffectRecyclesItself()
	{
		Scene.Reset();
		var p = Prefab("Spark");
		// The effect lasts 0.3 s, so ParticleHandler has something finite to wait out before
		// recycling.
		var ps = p.AddComponent<ParticleSystem>(); ps.duration = 0.3f; ps.startLifetime = 0.3f;
		p.AddComponent<ParticleHandler>();
		var proto = Proto(p, 2); proto.spawnMessage = "Spawned"; proto.recycleMessage = "Recycled";
		Factory(proto);
		var holder = new GameObject("Holder");
		var pool = ObjectFactory.Pool["Spark"];
		// prespawn = 2 fills the pool with two inactive copies before any Spawn.
		Assert.Equal(2, pool.Count);
		Assert.False(pool[0].gameObject.active || pool[1].gameObject.active);
		var go = ObjectFactory.Spawn("Spark", new Vector3(3, 1, 0));
		Assert.Same(pool[0].gameObject, go);
		Assert.True(go.active);
		Near(new Vector3(3, 1, 0), go.transform.position);
		var probe = go.GetComponent<Probe>();
		// The spawn message set at 181 arrives before OnSpawn.
		Assert.Equal("Spawned;OnSpawn;", probe.got);
		go.transform.parent = holder.transform;
		Scene.Run(0.5f);
		Assert.True(go.active);
		// The object is still active after 0.5 s and goes inactive within the next second: the
		// recycle comes from the effect ending, not from Spawn.
		Assert.True(Scene.Until(() => !go.active, 1));
		Assert.Equal("Spawned;OnSpawn;Recycled;", probe.got);
		Assert.Equal("Container: Spark", go.transform.parent.name);
		Near(Vector3.zero, go.transform.localPosition);
		ObjectFactory.RecycleAll("Spark");
		// RecycleAll on an object that is already recycled sends no second "Recycled".
		Assert.Equal("Spawned;OnSpawn;Recycled;", probe.got);
		Assert.DoesNotContain("no receiver", Scene.Log);
	}

	[Fact] // Job 32: a registered object spawner places, parents and relabels the registry's object, then removes its own object
	public void Job32_RegisteredSpawnerPlacesRegistryObject()
	{
		Scene.Reset();
		var rock = Prefab("Rock");
		var inner = new GameObject("Inner");
		// Inner is a child made inactive, so the layer check at 232 shows propagation reaching
		// inactive children. GetComponentsInChildren(true) returns two transforms: the clone and
		// Inner.
		inner.transform.parent = rock.transform;
		inner.active = false;
		Registry(Reg("Rock", "", rock));
		var holder = Scene.Object("Holder");
		var s = Scene.Object("Spawner", holder, new Vector3(1, 2, 3));
		s.layer = 9;
		s.transform.rotation = Quaternion.Euler(0, 90, 0);
		s.transform.localScale = Vector3.one * 2;
		var sp = s.AddComponent<RegisterObjectSpawner>();
		sp.objectName = "Rock"; sp.action = RegisterObjectSpawner.Action.AddAsSibling;
		sp.postAction = RegisterObjectSpawner.PostAction.RemoveObject; sp.propigateLayers = true;
		Scene.Wake();
		// One frame lets the spawner act after Wake.
		PlayerLoop.Frame(1 / 60f);
		Assert.Equal(1, ObjectRegistry.GetVariantCount("Rock"));
		var r = GameObject.Find("Rock(Clone)");
		// AddAsSibling gives the clone the spawner's parent, Holder, and copies the spawner's
		// world position, rotation and scale.
		Assert.Same(holder.transform, r.transform.parent);
		Near(new Vector3(1, 2, 3), r.transform.position);
		Assert.True(Quaternion.Angle(Quaternion.Euler(0, 90, 0), r.transform.rotation) < 0.01f);
		Near(Vector3.one * 2, r.transform.localScale);
		var all = r.GetComponentsInChildren<Transform>(true);
		Assert.Equal(2, all.Length);
		Assert.All(all, t => Assert.Equal(9, t.gameObject.layer));
		// A destroyed object compares equal to null, so this confirms PostAction.RemoveObject.
		Assert.True(s == null);
	}

	[Fact] // Job 33: SpawnOnce, told twice, spawns its original once after its delay, then destroys its object
	public void Job33_SpawnOnceAfterDelay()
	{
		Scene.Reset();
		var s = Scene.Object("Once", null, new Vector3(4, 0, 0));
		var so = s.AddComponent<SpawnOnce>();
		so.origional = Prefab("Egg"); so.delay = 0.5f;
		Scene.Wake();
		s.SendMessage("Spawn");
		s.SendMessage("Spawn");
		// Only 0.3 s has passed, which is less than the 0.5 s delay, so no clone exists yet. After
		// the next 0.4 s, 0.7 s has passed and the clone is there.
		Scene.Run(0.3f);
		Assert.Null(GameObject.Find("Egg(Clone)"));
		Scene.Run(0.4f);
		Assert.Single(Object.FindObjectsOfType(typeof(Probe)));
		Near(new Vector3(4, 0, 0), GameObject.Find("Egg(Clone)").transform.position);
		Assert.True(s == null);
	}

	[Fact] // Job 34: initialization messages post at Awake (with parameter; also when added by Add) and at Start (added by the four-argument Add), then remove themselves
	public void Job34_InitializationMessagesPostOnce()
	{
		Scene.Reset();
		var a = Scene.Object("A");
		var pa = a.AddComponent<Probe>();
		Init(a, bbInitializationEvent.Awake, bbMessageDelivery.SendMessage, "Ping", "X");
		Scene.Wake();
		Assert.Equal("PingX;", pa.got);
		// B is created active outside Scene.Object, so both messages are added by
		// InitializationMessage.Add at run time.
		var b = new GameObject("B");
		var kid = new GameObject("Kid");
		kid.transform.parent = b.transform;
		var pk = kid.AddComponent<Probe>();
		InitializationMessage.Add(b, bbInitializationEvent.Start, bbMessageDelivery.BroadcastMessage, "Hit");
		InitializationMessage.Add(b, bbInitializationEvent.Awake, bbMessageDelivery.BroadcastMessage, "Ping", "Y");
		Scene.Run(0.1f);
		// The Start message was added first, yet "PingY;" precedes "Hit;": the Awake message posts
		// first. BroadcastMessage on B reaches the Probe on its child.
		Assert.Equal("PingY;Hit;", pk.got);
		Assert.Equal("PingX;", pa.got);
		Assert.Null(a.GetComponent<InitializationMessage>());
		Assert.Null(b.GetComponent<InitializationMessage>());
		Assert.DoesNotContain("Exception", Scene.Log);
	}

	[Fact] // Job 35: a trigger volume sends each receiver its message when a body enters, then destroys its object
	public void Job35_TriggerMessageOnEnter()
	{
		Scene.Reset();
		var r1 = Scene.Object("R1");
		var p1 = r1.AddComponent<Probe>();
		var r2 = Scene.Object("R2");
		var p2 = Scene.Object("K", r2).AddComponent<Probe>();
		var t = Trap(10, bbPhysicsEvent.OnTriggerEnter, bbDestructMode.DestroyGameObject, Info(r1, bbMessageDelivery.SendMessage), Info(r2, bbMessageDelivery.BroadcastMessage));
		var ball = Body("Ball", "Untagged", Vector3.zero);
		Scene.Wake();
		// The ball starts at the origin, away from the trap at x = 10, so no message is sent yet.
		Scene.Run(0.1f);
		Assert.Equal("", p1.got);
		Move(ball, 10);
		Assert.Equal("Hit;", p1.got);
		// R2 has no Probe. K, its child, receives "Hit" because R2's trigger uses
		// BroadcastMessage.
		Assert.Equal("Hit;", p2.got);
		Assert.True(t == null);
	}

	[Fact] // Job 36: a trigger collector gathers tagged colliders, tells its object on enter and exit, lists them by type, messages those in sight
	public void Job36_TriggerCollectorGathersTagged()
	{
		Scene.Reset();
		var owner = Scene.Object("Owner");
		var po = owner.AddComponent<Probe>();
		var c = Scene.Object("Collector");
		var sc = c.AddComponent<SphereCollider>();
		sc.isTrigger = true; sc.radius = 2;
		var tc = c.AddComponent<TriggerCollector>();
		tc.tags = new[] { "Food" }; tc.triggeredObject = owner; tc.triggerEnterMessage = "Entered"; tc.triggerExitMessage = "Left";
		var apple = Body("Apple", "Food", new Vector3(1, 0, 0));
		var fp = apple.AddComponent<Probe>();
		// Rock is untagged, so it is left out although it is inside the radius-2 sphere.
		Body("Rock", "Untagged", new Vector3(-1, 0, 0));
		Scene.Wake();
		PlayerLoop.Run(0.1f, 0.02f);
		Assert.Same(apple.GetComponent<SphereCollider>(), Assert.Single(tc.Colliders));
		Assert.Equal("InApple;", po.got);
		Assert.Same(fp, Assert.Single(tc.GetOfType<Probe>()));
		// SendMessages returns true here because the one gathered body receives the message.
		// TriggerCollector_DoubleTriggersAndLineOfSight shows false when none is reached.
		Assert.True(tc.SendMessages("Hit"));
		Assert.Equal("Hit;", fp.got);
		// x = 9 is outside the radius-2 sphere, so the apple leaves: it is dropped from Colliders
		// and the owner receives "Left".
		Move(apple, 9);
		Assert.Empty(tc.Colliders);
		Assert.Equal("InApple;OutApple;", po.got);
	}

	[Fact] // Job 37: message helpers: reflection Send/Broadcast with parameters, PostMessage deliveries, Destruct, GetComponentInAncestor
	public void Job37_MessageHelpers()
	{
		Scene.Reset();
		var root = new GameObject("Root");
		var pr = root.AddComponent<Probe>();
		var kid = new GameObject("Kid");
		kid.transform.parent = root.transform;
		var pk = kid.AddComponent<Probe>();
		var leaf = new GameObject("Leaf");
		leaf.transform.parent = kid.transform;
		// Tracing the expected strings: Broadcast with 4 reaches Root and Kid; Send with 2 reaches
		// Root only; SendMessageUpwards from Leaf, which has no Probe, reaches Kid and Root;
		// BroadcastMessage given Root's Probe reaches Root and Kid.
		bbMessageUtility.Broadcast(root, "Variant", 4);
		bbMessageUtility.Send(root, "Variant", 2);
		bbGameObjectUtility.PostMessage(leaf, bbMessageDelivery.SendMessageUpwards, "Ping", "U");
		bbGameObjectUtility.PostMessage(pr, bbMessageDelivery.BroadcastMessage, "Hit");
		Assert.Equal("Variant4;Variant2;PingU;Hit;", pr.got);
		Assert.Equal("Variant4;PingU;Hit;", pk.got);
		// Leaf has no Probe itself, so the nearest one above it is Kid's, not Root's.
		Assert.Same(pk, bbGameObjectUtility.GetComponentInAncestor(leaf, typeof(Probe)));
		Assert.Null(bbGameObjectUtility.GetComponentInAncestor(leaf, typeof(Rigidbody)));
		bbGameObjectUtility.Destruct(pk, bbDestructMode.DisableGameObjectRecursive);
		Assert.False(kid.active || leaf.active);
		bbGameObjectUtility.Destruct(pr, bbDestructMode.DestroyGameObject);
		// The destroy takes effect only after a frame. Leaf goes with Root as its descendant.
		PlayerLoop.Frame(1 / 60f);
		Assert.True(root == null && leaf == null);
	}

	[Fact] // Faults: ObjectFactory max-count behaviours: stop spawning, recycle the oldest or the youngest, ignore the limit
	public void Factory_MaxCountBehaviours()
	{
		Scene.Reset();
		Factory(Proto(Prefab("Stop"), 0, 2, ObjectFactory.MaxCountBehaviour.StopSpawning), Proto(Prefab("Old"), 0, 2, ObjectFactory.MaxCountBehaviour.RecycleOldest),
			Proto(Prefab("Young"), 0, 2, ObjectFactory.MaxCountBehaviour.RecycleYoungest), Proto(Prefab("Any"), 0, 2, ObjectFactory.MaxCountBehaviour.IgnoreMaxCount));
		// Each spawn is followed by a 0.1 s frame, so the four spawns happen at different times
		// and "oldest" and "youngest" are well defined.
		System.Func<string, List<GameObject>> seq = n => { var l = new List<GameObject>(); for (int i = 0; i < 4; i++) { l.Add(ObjectFactory.Spawn(n)); PlayerLoop.Frame(0.1f); } return l; };
		var stop = seq("Stop");
		// With a limit of 2, StopSpawning returns null for the third and fourth spawns, and the
		// pool never grows past 2.
		Assert.True(stop[1] != null && stop[2] == null && stop[3] == null);
		Assert.Equal(2, ObjectFactory.Pool["Stop"].Count);
		var old = seq("Old");
		// RecycleOldest takes back old[0] for the third spawn. old[1] is then the oldest, so the
		// fourth spawn takes it.
		Assert.Equal(new[] { old[0], old[1], old[0], old[1] }, old);
		var young = seq("Young");
		// RecycleYoungest takes back young[1] for the third spawn. Reusing it makes it the
		// youngest again, so the fourth spawn takes it too.
		Assert.Equal(new[] { young[0], young[1], young[1], young[1] }, young);
		Assert.Equal(4, new HashSet<GameObject>(seq("Any")).Count);
	}

	[Fact] // Faults: ObjectFactory spawn forms, timed recycle (dropped when recycled early), RecycleAll, unknown name
	public void Factory_SpawnFormsTimedRecycleAndRecycleAll()
	{
		Scene.Reset();
		var p = Prefab("Dart");
		p.transform.position = new Vector3(0, 7, 0);
		p.transform.localScale = Vector3.one * 3;
		Factory(Proto(p));
		var a = ObjectFactory.Spawn("Dart");
		// Spawn with only a name keeps the prefab's own position (0, 7, 0) and scale 3.
		Near(new Vector3(0, 7, 0), a.transform.position);
		Near(Vector3.one * 3, a.transform.localScale);
		var b = ObjectFactory.Spawn("Dart", Vector3.one, Quaternion.Euler(0, 90, 0), Vector3.one * 2);
		Near(Vector3.one, b.transform.position);
		Near(Vector3.one * 2, b.transform.localScale);
		Assert.True(Quaternion.Angle(Quaternion.Euler(0, 90, 0), b.transform.rotation) < 0.01f);
		ObjectFactory.Recycle(a, 0.5f);
		ObjectFactory.Recycle(b, 0.5f);
		ObjectFactory.Recycle(b);
		Assert.True(a.active && !b.active);
		Assert.Same(b, ObjectFactory.Spawn("Dart", Vector3.zero, Quaternion.identity));
		Scene.Run(0.6f);
		// After 0.6 s, a's timer has run out, while the reused b is untouched.
		Assert.True(!a.active && b.active);
		ObjectFactory.RecycleAll("Dart");
		Assert.False(b.active);
		Assert.Null(ObjectFactory.Spawn("Nope"));
	}

	[Fact] // Faults: an object taken back at the pool's limit drops its pending timed recycle
	public void Factory_ReuseAtLimitDropsTimedRecycle()
	{
		Scene.Reset();
		Factory(Proto(Prefab("Mote"), 0, 1, ObjectFactory.MaxCountBehaviour.RecycleOldest));
		var a = ObjectFactory.Spawn("Mote");
		ObjectFactory.Recycle(a, 0.5f);
		Scene.Run(0.1f);
		Assert.Same(a, ObjectFactory.Spawn("Mote"));
		Scene.Run(0.6f);
		Assert.True(a.active);
	}

	[Fact] // Faults: registry finds a register added after the hash was built; a register with no variants spawns nothing
	public void Registry_GrownAndEmptyRegisters()
	{
		Scene.Reset();
		var r = Registry(Reg("A", "", Prefab("A")), Reg("Empty", ""));
		Assert.Null(ObjectRegistry.Spawn("Empty"));
		Assert.Null(ObjectRegistry.Spawn("Empty", 0));
		// B is added after the registry was built. Spawn("B") still finds it.
		r.registers = new[] { r.registers[0], r.registers[1], Reg("B", "", Prefab("B")) };
		Assert.Equal("B(Clone)", ObjectRegistry.Spawn("B").name);
	}

	[Fact] // Faults: registry variant choice (random, clamped), variant message payload, unknown name, force and torque, precache
	public void Registry_VariantsForceAndPrecache()
	{
		Scene.Reset();
		GameObject a = Prefab("A"), b = Prefab("B");
		b.AddComponent<Rigidbody>().useGravity = false;
		var stone = Reg("Stone", "Variant", a, b);
		stone.variants[0].variantId = 5;
		Registry(stone, Reg("Ball", "", b));
		ObjectRegistry.Precache();
		Assert.NotNull(GameObject.Find("A(Clone)"));
		// Precache's temporary A clone is gone within 0.2 s.
		Scene.Run(0.2f);
		Assert.Null(GameObject.Find("A(Clone)"));
		var v = ObjectRegistry.Spawn("Stone", 7);
		Assert.Equal("B(Clone)", v.name);
		Assert.Equal("Variant7;", v.GetComponent<Probe>().got);
		v = ObjectRegistry.Spawn("Stone", -2);
		Assert.Equal("A(Clone)", v.name);
		Assert.Equal("Variant5;", v.GetComponent<Probe>().got);
		var names = new HashSet<string>();
		// Forty random picks are expected to cover both variants.
		for (int i = 0; i < 40; i++) names.Add(ObjectRegistry.Spawn("Stone").name);
		Assert.Equal(2, names.Count);
		Assert.Null(ObjectRegistry.Spawn("Nope"));
		Assert.Equal(0, ObjectRegistry.GetVariantCount("Nope"));
		Assert.Contains("Nope does not exist in the object registry", Scene.Log);
		var ball = ObjectRegistry.Spawn("Ball", new Vector3(0, 5, 0), Quaternion.identity, Vector3.right * 60, Vector3.up * 10);
		Near(new Vector3(0, 5, 0), ball.transform.position);
		Scene.Run(0.05f);
		Assert.True(ball.rigidbody.velocity.x > 0);
		Assert.True(Quaternion.Angle(Quaternion.identity, ball.transform.rotation) > 0);
	}

	[Fact] // Faults: SpawnOnce without delay spawns at once and destructs as told; with no original it does nothing
	public void SpawnOnce_ImmediateAndNoOriginal()
	{
		Scene.Reset();
		var s = Scene.Object("S");
		var so = s.AddComponent<SpawnOnce>();
		so.origional = Prefab("Seed"); so.destructMode = bbDestructMode.DestroyBehaviour;
		var n = Scene.Object("N");
		var sn = n.AddComponent<SpawnOnce>();
		Scene.Wake();
		so.Spawn();
		// Without a delay, the first call spawns at once and the second does nothing. sn has no
		// original, so it spawns nothing.
		so.Spawn();
		sn.Spawn();
		Assert.Single(Object.FindObjectsOfType(typeof(Probe)));
		// DestroyBehaviour takes effect after a frame. It removes only the component; the object
		// stays active.
		PlayerLoop.Frame(1 / 60f);
		Assert.Null(s.GetComponent<SpawnOnce>());
		Assert.True(s != null && s.active);
		Assert.Same(sn, n.GetComponent<SpawnOnce>());
	}

	[Fact] // Faults: InitializationMessage at OnEnable posts upwards once (not again when re-enabled); with None it posts nothing; both remove themselves
	public void InitializationMessage_OnEnableOnceAndNone()
	{
		Scene.Reset();
		var p = Scene.Object("P");
		var pp = p.AddComponent<Probe>();
		var c = Scene.Object("C", p);
		Init(c, bbInitializationEvent.OnEnable, bbMessageDelivery.SendMessageUpwards, "Hit");
		Init(c, bbInitializationEvent.Start, bbMessageDelivery.None, "Hit");
		Scene.Wake();
		Scene.Run(0.1f);
		c.active = false;
		// Turning C off and on fires OnEnable again, but the message had already removed itself,
		// so P keeps a single "Hit;".
		c.active = true;
		Scene.Run(0.1f);
		Assert.Equal("Hit;", pp.got);
		Assert.Empty(c.GetComponents<InitializationMessage>());
	}

	[Fact] // Faults: TriggerMessage fires only on its chosen event and destructs as told (behaviour, disable, object inactive)
	public void TriggerMessage_EventsAndDestructModes()
	{
		Scene.Reset();
		GameObject ra = Scene.Object("RA"), rb = Scene.Object("RB");
		Probe pa = ra.AddComponent<Probe>(), pb = rb.AddComponent<Probe>();
		var t1 = Trap(10, bbPhysicsEvent.OnTriggerExit, bbDestructMode.DestroyBehaviour, Info(ra, bbMessageDelivery.SendMessage));
		var t2 = Trap(20, bbPhysicsEvent.OnTriggerEnter, bbDestructMode.DisableGameObjectRecursive, Info(rb, bbMessageDelivery.SendMessage));
		var kid = Scene.Object("Kid", t2);
		var t3 = Trap(30, bbPhysicsEvent.OnTriggerEnter, bbDestructMode.DisableBehaviour);
		var ball = Body("Ball", "Untagged", Vector3.zero);
		Scene.Wake();
		// The first trap fires on exit, so entering it at x = 10 sends nothing.
		Move(ball, 10);
		Assert.Equal("", pa.got);
		// Moving to x = 20 leaves trap 1, so RA gets "Hit", and enters trap 2, so RB gets "Hit".
		Move(ball, 20);
		Assert.Equal("Hit;", pa.got);
		Assert.Null(t1.GetComponent<TriggerMessage>());
		Assert.True(t1 != null && t1.active);
		Assert.Equal("Hit;", pb.got);
		// DisableGameObjectRecursive turns off trap 2 and its child.
		Assert.False(t2.active || kid.active);
		Move(ball, 30);
		// Trap 3 has no triggers. DisableBehaviour disables the component only; the object stays
		// active.
		Assert.False(t3.GetComponent<TriggerMessage>().enabled);
		Assert.True(t3.active);
	}

	[Fact] // Faults: TriggerCollector ignores tagged triggers when told; line-of-sight messages skip colliders behind a wall, false when none is reached
	public void TriggerCollector_DoubleTriggersAndLineOfSight()
	{
		Scene.Reset();
		var c = Scene.Object("Collector");
		var sc = c.AddComponent<SphereCollider>();
		sc.isTrigger = true; sc.radius = 5;
		var tc = c.AddComponent<TriggerCollector>();
		int wall = LayerMask.NameToLayer("Wall");
		// raycastLayers holds only the Wall layer, so sight lines are blocked by the wall and
		// nothing else.
		tc.tags = new[] { "Food" }; tc.ignoreDoubleTriggers = true; tc.raycastLayers = 1 << wall;
		var a = Body("A", "Food", new Vector3(4, 0, 0));
		var pa = a.AddComponent<Probe>();
		var b = Body("B", "Food", new Vector3(-4, 0, 0));
		var pb = b.AddComponent<Probe>();
		Body("T", "Food", new Vector3(0, 4, 0)).GetComponent<SphereCollider>().isTrigger = true;
		var w = Scene.Object("Wall", null, new Vector3(2, 0, 0));
		w.layer = wall;
		// The wall at x = 2 is 0.5 thick and spans y from -2.5 to 2.5, so it stands between the
		// collector's centre and A at x = 4. B at x = -4 has a clear line.
		w.AddComponent<BoxCollider>().size = new Vector3(0.5f, 5, 5);
		Scene.Wake();
		Scene.Run(0.1f);
		Assert.Equal(2, tc.Colliders.Count);
		Assert.True(tc.SendMessages("Hit"));
		Assert.Equal("", pa.got);
		Assert.Equal("Hit;", pb.got);
		// (4, 1, 0) is about 4.12 from the centre, inside radius 5, but behind the wall. No
		// gathered body is then reached, so SendMessages returns false and B's log stays at one
		// "Hit;".
		b.transform.position = new Vector3(4, 1, 0);
		Scene.Run(0.1f);
		Assert.Equal(2, tc.Colliders.Count);
		Assert.False(tc.SendMessages("Hit"));
		Assert.Equal("Hit;", pb.got);
	}
}
