// Stand-in for the Unity engine: game object (Unity 3 activity, components, messages, tags and layers).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal readonly Transform tr;
		internal bool act = true, asset;

		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }

		public GameObject(string name)
		{
			nm = name;
			tr = new Transform { go = this };
			comps.Add(tr);
			PlayerLoop.objects.Add(this);
		}

		// In the scene (its root is no prefab asset), active and not destroyed.
		internal bool Live
		{
			get
			{
				if (destroyed || !act) return false;
				Transform t = tr;
				while (!(t.par is null)) t = t.par;
				return !t.go.asset;
			}
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return tr; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public bool active
		{
			get { return act; }
			set
			{
				if (act == value) return;
				act = value;
				foreach (Component c in comps.ToArray()) PlayerLoop.Refresh(c);
			}
		}

		public void SetActiveRecursively(bool state)
		{
			SetFlags(tr, state);
			PlayerLoop.RefreshTree(tr);
		}

		static void SetFlags(Transform t, bool state)
		{
			t.go.act = state;
			foreach (Transform k in t.kids) SetFlags(k, state);
		}

		/// <summary>
		/// The name must match exactly, so a parent and child name joined by a slash finds nothing
		/// here, while Unity resolves such paths.
		/// </summary>
		public static GameObject Find(string name) { return PlayerLoop.objects.Find(g => g.Live && g.nm == name); }

		/// <summary>
		/// An undefined tag gives null here, while Unity throws for it.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) { return PlayerLoop.objects.Find(g => g.Live && g.tag == tag); }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		internal Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.type) is null) AddComponent(r.type);
			var c = (Component)New(type);
			c.go = this;
			comps.Add(c);
			if (c is MonoBehaviour) Defaults(c);
			PlayerLoop.Refresh(c);
			return c;
		}

		public Component GetComponent(Type type) { return comps.Find(type.IsInstanceOfType); }
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() where T : Component { return comps.OfType<T>().ToArray(); }

		// This object's and its descendants' components, depth first; only on active objects unless asked.
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
		{
			var list = new List<T>();
			Collect(tr, includeInactive, list);
			return list.ToArray();
		}

		static void Collect<T>(Transform t, bool inactive, List<T> list)
		{
			if (inactive || t.go.act) list.AddRange(t.go.comps.OfType<T>());
			foreach (Transform k in t.kids) Collect(k, inactive, list);
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			Require(PlayerLoop.Send(this, methodName, value), methodName, options);
		}

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			Require(Broadcast(tr, methodName, parameter), methodName, options);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

		static bool Broadcast(Transform t, string name, object value)
		{
			bool any = PlayerLoop.Send(t.go, name, value);
			foreach (Transform k in t.kids.ToArray()) any |= Broadcast(k, name, value);
			return any;
		}

		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool any = false;
			for (Transform t = tr; !(t is null); t = t.par) any |= PlayerLoop.Send(t.go, methodName, value);
			Require(any, methodName, options);
		}

		public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }

		static void Require(bool any, string name, SendMessageOptions options)
		{
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
		}
	}
}
