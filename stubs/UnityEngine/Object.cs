// Stand-in for the Unity engine: base object (null semantics, Destroy, Instantiate with serialized-field copy, Find).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		static int ids;
		readonly int id = ++ids;
		internal bool destroyed;
		internal string nm = "";

		public string name
		{
			get { return this is Component c ? c.go.nm : nm; }
			set { if (this is Component c) c.go.nm = value; else nm = value; }
		}

		/// <summary>
		/// Here every object gets the next positive number in creation order, starting at 1, while
		/// Unity gives objects created at runtime negative IDs.
		/// </summary>
		public int GetInstanceID() { return id; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		static bool Gone(Object o) { return o is null || o.destroyed; }

		public static bool operator ==(Object x, Object y) { return Gone(x) || Gone(y) ? Gone(x) && Gone(y) : ReferenceEquals(x, y); }
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object exists) { return !Gone(exists); }

		public static void Destroy(Object obj, float t = 0f)
		{
			// A Transform queued here is later skipped without effect, while Unity logs an error
			// for destroying a GameObject's Transform.
			if (!Gone(obj)) PlayerLoop.destroys.Add((obj, Time.t + t));
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		// Live scene objects: GameObjects and their components on active objects, not assets.
		public static Object[] FindObjectsOfType(Type type)
		{
			var list = new List<Object>();
			foreach (GameObject g in PlayerLoop.objects)
			{
				if (!g.Live) continue;
				if (type.IsInstanceOfType(g)) list.Add(g);
				foreach (Component c in g.comps) if (type.IsInstanceOfType(c)) list.Add(c);
			}
			var arr = (Object[])Array.CreateInstance(type, list.Count);
			list.CopyTo(arr);
			return arr;
		}

		public static Object Instantiate(Object original) { return Clone(original, false, default(Vector3), default(Quaternion)); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, true, position, rotation); }

		static Object Clone(Object o, bool place, Vector3 pos, Quaternion rot)
		{
			if (Gone(o)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject g = o as GameObject ?? (o as Component)?.go;
			if (g is null)
			{
				var n = (Object)New(o.GetType());
				CopyFields(o, n, null, o is ScriptableObject, 0);
				n.nm = o.nm + "(Clone)";
				if (n is ScriptableObject) PlayerLoop.Call(n, "OnEnable");
				return n;
			}
			var map = new Dictionary<Object, Object>();
			GameObject root = CloneTree(g, map);
			foreach (var kv in map)
			{
				if (!(kv.Key is Component c) || c is Transform) continue;
				CopyFields(c, kv.Value, map, c is MonoBehaviour, 0);
				if (c is Behaviour b) ((Behaviour)kv.Value).en = b.en;
			}
			root.nm = g.nm + "(Clone)";
			root.tr.lp = place ? pos : g.tr.position;
			root.tr.lr = place ? rot : g.tr.rotation;
			PlayerLoop.RefreshTree(root.tr);
			return map[o];
		}

		static GameObject CloneTree(GameObject s, Dictionary<Object, Object> map)
		{
			var d = new GameObject(s.nm) { act = s.act, tag = s.tag, layer = s.layer };
			map[s] = d;
			map[s.tr] = d.tr;
			d.tr.lp = s.tr.lp;
			d.tr.lr = s.tr.lr;
			d.tr.ls = s.tr.ls;
			foreach (Component c in s.comps)
			{
				if (c is Transform) continue;
				var n = (Component)New(c.GetType());
				n.go = d;
				d.comps.Add(n);
				map[c] = n;
			}
			foreach (Transform k in s.tr.kids) CloneTree(k.go, map).tr.SetParent(d.tr);
			return d;
		}

		internal static object New(Type t)
		{
			return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
		}

		// Unity's serialization defaults for a new MonoBehaviour or ScriptableObject (a copy onto itself).
		internal static void Defaults(Object o) { CopyFields(o, o, null, true, 0); }

		static readonly Dictionary<(Type, bool), List<FieldInfo>> fieldCache = new Dictionary<(Type, bool), List<FieldInfo>>();

		// ser: the fields Unity serializes (scripts); else every field not [NonSerialized] (engine built-ins).
		static List<FieldInfo> Fields(Type type, bool ser)
		{
			if (fieldCache.TryGetValue((type, ser), out var list)) return list;
			list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && !Own(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsDefined(typeof(NonSerializedAttribute), false) && (!ser || !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType)))
						list.Add(f);
			return fieldCache[(type, ser)] = list;
		}

		// The engine's own base classes, whose state is copied by hand.
		static bool Own(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
				|| t == typeof(ScriptableObject) || t == typeof(GameObject) || t == typeof(Transform);
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		static Type Element(Type t) { return t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0]; }

		static bool UserClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t)
				&& !(t.Namespace ?? "").StartsWith("System");
		}

		static bool Serializable(Type t)
		{
			// Any value type counts as serializable here, while Unity serializes a user-defined
			// struct only when it is marked [Serializable], so such fields get copied on
			// Instantiate here but not in Unity.
			if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray && t.GetArrayRank() == 1 || IsList(t))
			{
				Type e = Element(t);
				return !e.IsArray && !IsList(e) && Serializable(e);
			}
			return UserClass(t);
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, bool ser, int depth)
		{
			foreach (FieldInfo f in Fields(dst.GetType(), ser))
				f.SetValue(dst, Copy(f.GetValue(src), f.FieldType, map, ser, depth));
		}

		// A value as Unity's serialization copy gives it: arrays, lists and serializable objects deep-copied,
		// references into the cloned hierarchy re-pointed; with ser, nulls become "", empty arrays/lists, new objects.
		static object Copy(object v, Type t, Dictionary<Object, Object> map, bool ser, int depth)
		{
			if (typeof(Object).IsAssignableFrom(t))
				return v is Object o && map != null && map.TryGetValue(o, out Object m) ? m : v;
			if (t == typeof(string)) return ser ? v ?? "" : v;
			if (t.IsValueType) return v;
			if (t.IsArray || IsList(t))
			{
				if (v == null && !ser) return null;
				Type e = Element(t);
				if (v != null && t.IsArray && e.IsValueType) return ((Array)v).Clone();
				var items = new List<object>();
				if (v != null) foreach (object x in (IEnumerable)v) items.Add(Copy(x, e, map, ser, depth));
				if (!t.IsArray)
				{
					var l = (IList)Activator.CreateInstance(t);
					foreach (object x in items) l.Add(x);
					return l;
				}
				Array a = Array.CreateInstance(e, items.Count);
				for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
				return a;
			}
			if (!ser || !UserClass(t)) return v;
			if (depth >= 7) return null;
			object n = New(t);
			CopyFields(v ?? n, n, map, true, depth + 1);
			return n;
		}
	}
}
