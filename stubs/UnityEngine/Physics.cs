// Stand-in for the Unity engine: physics step, contact messages, ray/line/sphere casts and layers.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Unity's ForceMode uses these same four numbers.
	/// </summary>
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Collider collider { get; internal set; }
	}

	public class Collision
	{
		// The other collider.
		internal readonly Collider collider;
		internal Collision(Collider c) { collider = c; }
	}

	public class ControllerColliderHit { }

	public struct LayerMask
	{
		int mask;
		public static implicit operator int(LayerMask mask) { return mask.mask; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { mask = intVal }; }

		public static int NameToLayer(string layerName)
		{
			switch (layerName)
			{
				case "Default": return 0;
				case "TransparentFX": return 1;
				case "Ignore Raycast": return 2;
				case "Water": return 4;
			}
			// Unlike Unity, which returns -1 for any name not set up as a layer, an unknown name
			// here is given a new layer: the first gets 8, the 24th gets 31, and only after that
			// does it return -1.
			int l;
			if (Physics.layers.TryGetValue(layerName, out l)) return l;
			if (Physics.layers.Count >= 24) return -1;
			return Physics.layers[layerName] = 8 + Physics.layers.Count;
		}
	}

	public static class Physics
	{
		/// <summary>
		/// This value is fixed and cannot be set here, while Unity's Physics.gravity can be
		/// assigned.
		/// </summary>
		public static Vector3 gravity { get { return new Vector3(0, -9.81f, 0); } }
		internal static readonly Dictionary<string, int> layers = new Dictionary<string, int>();
		static List<(Collider a, Collider b, bool trigger)> contacts = new List<(Collider, Collider, bool)>();

		internal static void Reset() { contacts.Clear(); layers.Clear(); }

		static List<Collider> Live()
		{
			var l = new List<Collider>();
			foreach (Collider c in Object.FindObjectsOfType(typeof(Collider))) if (c.enabled) l.Add(c);
			return l;
		}

		static bool Alive(Collider c) { return c != null && c.enabled && c.gameObject.active; }

		internal static void Simulate(float dt)
		{
			foreach (Rigidbody b in Object.FindObjectsOfType(typeof(Rigidbody))) b.Step(dt);
			List<Collider> cs = Live();
			cs.Sort((x, y) => x.GetInstanceID().CompareTo(y.GetInstanceID()));
			var bodies = cs.ConvertAll(c => c.Body);
			var boxes = cs.ConvertAll(c => c.bounds);
			var now = new List<(Collider a, Collider b, bool trigger)>();
			for (int i = 0; i < cs.Count; i++)
				for (int j = i + 1; j < cs.Count; j++)
				{
					Collider a = cs[i], b = cs[j];
					bool trigger = a.isTrigger || b.isTrigger;
					// Trigger pairs still count here when neither collider has a Rigidbody, while
					// Unity sends trigger messages only when at least one side has one.
					if (a.gameObject == b.gameObject || bodies[i] != null && bodies[i] == bodies[j] || !trigger && bodies[i] == null && bodies[j] == null) continue;
					if (boxes[i].Intersects(boxes[j]) && a.Touches(b, boxes[i].center)) now.Add((a, b, trigger));
				}
			var before = new HashSet<(Collider, Collider, bool)>(contacts);
			var after = new HashSet<(Collider, Collider, bool)>(now);
			foreach (var c in contacts)
				if (!after.Contains(c) && Alive(c.a) && Alive(c.b)) Send(c, "Exit");
			contacts = now;
			foreach (var c in now) Send(c, before.Contains(c) ? "Stay" : "Enter");
		}

		static void Send((Collider a, Collider b, bool trigger) c, string phase)
		{
			if (c.trigger) { Message(c.a, "OnTrigger" + phase, c.b); Message(c.b, "OnTrigger" + phase, c.a); }
			else { Message(c.a, "OnCollision" + phase, new Collision(c.b)); Message(c.b, "OnCollision" + phase, new Collision(c.a)); }
		}

		static void Message(Collider to, string name, object arg)
		{
			if (Alive(to)) to.gameObject.SendMessage(name, arg, SendMessageOptions.DontRequireReceiver);
		}

		// Nearest hit of the ray (d unit) grown by pad among enabled colliders on the mask's layers.
		static bool Cast(Vector3 o, Vector3 d, float pad, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool any = false;
			float t; Vector3 n;
			foreach (Collider c in Live())
				if ((layerMask >> c.gameObject.layer & 1) != 0 && c.Cast(o, d, pad, out t, out n) && t <= distance)
				{
					distance = t; any = true;
					hitInfo = new RaycastHit { point = o + d * t - n * pad, normal = n, collider = c };
				}
			return any;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Cast(ray.origin, ray.direction, 0, out hitInfo, distance, layerMask);
		}

		public static bool Linecast(Vector3 start, Vector3 end, int layerMask)
		{
			RaycastHit hit;
			return Cast(start, (end - start).normalized, 0, out hit, (end - start).magnitude, layerMask);
		}

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Cast(origin, direction.normalized, radius, out hitInfo, distance, layerMask);
		}
	}
}
