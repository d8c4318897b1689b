// Stand-in for the Unity engine: the host's frame loop (lifecycle, messages, coroutines, end-of-frame destroys).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly List<MonoBehaviour> starts = new List<MonoBehaviour>();
		internal static readonly List<(Object obj, double at)> destroys = new List<(Object, double)>();
		internal static bool quit;

		// One frame: input, Start, fixed steps, Start, Update, coroutines, LateUpdate, cameras, OnGUI, destroys and level loads.
		public static void Frame(float dt)
		{
			Time.frameCount++;
			Time.udt = dt;
			Time.real += dt;
			Time.dt = dt * Time.timeScale;
			Time.t += Time.dt;
			Input.BeginFrame();
			Starts();
			while (Time.ft + Time.fixedDeltaTime <= Time.t + 1e-9)
			{
				Time.ft += Time.fixedDeltaTime;
				Time.inFixed = true;
				Each("FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
				Time.inFixed = false;
			}
			Starts();
			Each("Update");
			foreach (Coroutine r in routines.ToArray())
				if (!r.done && r.frame < Time.frameCount && Ready(r)) Step(r);
			routines.RemoveAll(r => r.done);
			Each("LateUpdate");
			Camera.RenderAll();
			foreach (Event e in Event.ForGUI())
			{
				Event.current = e;
				Each("OnGUI");
			}
			Event.current = null;
			List<(Object obj, double at)> now = destroys.FindAll(d => d.at <= Time.t + 1e-9);
			destroys.RemoveAll(d => d.at <= Time.t + 1e-9);
			foreach (var d in now) Kill(d.obj);
			Application.Load();
			objects.RemoveAll(g => g.destroyed);
		}

		// Start for scripts enabled since the last call, before their first fixed step and Update.
		static void Starts()
		{
			while (starts.Count > 0)
			{
				MonoBehaviour[] due = starts.ToArray();
				starts.Clear();
				foreach (MonoBehaviour mb in due)
					if (mb.isOn && !mb.started)
					{
						mb.started = true;
						Call(mb, "Start");
					}
			}
		}

		// Frames of dt until the seconds have passed or Application.Quit is called.
		public static void Run(float seconds, float dt = 1 / 60f)
		{
			for (double t = 0; t + dt / 2 < seconds && !quit; t += dt) Frame(dt);
			quit = false;
		}

		// A prefab: a GameObject outside the scene (no calls, not found); Instantiate makes live copies of it.
		public static GameObject Asset(string name) { return new GameObject(name) { asset = true }; }

		// Empties the scene and resets the engine state.
		public static void Clear()
		{
			foreach (GameObject g in objects)
			{
				g.destroyed = true;
				foreach (Component c in g.comps) c.destroyed = true;
			}
			objects.Clear();
			routines.Clear();
			starts.Clear();
			destroys.Clear();
			Resources.cache.Clear();
			quit = false;
			Time.Reset();
			Application.Reset();
			Event.current = null;
			Input.Reset();
			Screen.Reset();
			PlayerPrefs.DeleteAll();
			RenderSettings.Reset();
			Physics.Reset();
		}

		static void Each(string message)
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject g in objects)
				if (g.Live) foreach (Component c in g.comps) if (c is MonoBehaviour mb) list.Add(mb);
			foreach (MonoBehaviour mb in list) if (mb.isOn && mb.started) Call(mb, message);
		}

		// Brings a script's Awake/OnEnable/OnDisable state in line with its object's activity and its enabled flag.
		internal static void Refresh(Component c)
		{
			if (!(c is MonoBehaviour mb)) return;
			bool live = !mb.destroyed && mb.go.Live;
			if (live && !mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake");
				live = !mb.destroyed && mb.go.Live;
			}
			bool on = live && mb.en;
			if (on != mb.isOn)
			{
				mb.isOn = on;
				if (on && !mb.started) starts.Add(mb);
				Call(mb, on ? "OnEnable" : "OnDisable");
			}
			if (!live) StopAll(mb);
		}

		internal static void RefreshTree(Transform t)
		{
			foreach (Component c in t.go.comps.ToArray()) Refresh(c);
			foreach (Transform k in t.kids.ToArray()) RefreshTree(k);
		}

		static void StopAll(MonoBehaviour mb)
		{
			foreach (Coroutine r in routines) if (ReferenceEquals(r.owner, mb)) r.done = true;
		}

		static void Shut(Component c)
		{
			if (!(c is MonoBehaviour mb)) return;
			if (mb.isOn)
			{
				mb.isOn = false;
				Call(mb, "OnDisable");
			}
			StopAll(mb);
		}

		// Destroys now: a GameObject with its children (OnDisable first), a component, or another object.
		internal static void Kill(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject g)
			{
				var all = new List<GameObject>();
				Gather(g.tr, all);
				foreach (GameObject x in all) foreach (Component c in x.comps.ToArray()) Shut(c);
				g.tr.SetParent(null);
				foreach (GameObject x in all)
				{
					x.destroyed = true;
					foreach (Component c in x.comps) c.destroyed = true;
				}
			}
			else if (o is Component c)
			{
				if (c is Transform) return;
				Shut(c);
				c.destroyed = true;
				c.go.comps.Remove(c);
			}
			else o.destroyed = true;
		}

		static void Gather(Transform t, List<GameObject> all)
		{
			all.Add(t.go);
			foreach (Transform k in t.kids) Gather(k, all);
		}

		// Messages to a live object's scripts; true if any had the method.
		internal static bool Send(GameObject g, string name, object value)
		{
			if (!g.Live) return false;
			bool any = false;
			foreach (Component c in g.comps.ToArray())
				if (c is MonoBehaviour && !c.destroyed && Call(c, name, value) != None) any = true;
			return any;
		}

		internal static readonly object None = new object();
		static readonly Dictionary<(Type, string), (MethodInfo m, Type p)[]> methods = new Dictionary<(Type, string), (MethodInfo, Type)[]>();

		// Methods of that name with at most one parameter, any access, most derived first (engine classes left out).
		static (MethodInfo m, Type p)[] Methods(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out var found)) return found;
			var list = new List<(MethodInfo, Type)>();
			for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					ParameterInfo[] ps = m.GetParameters();
					if (m.Name == name && !m.IsGenericMethodDefinition && ps.Length <= 1) list.Add((m, ps.Length == 0 ? null : ps[0].ParameterType));
				}
			return methods[(type, name)] = list.ToArray();
		}

		// Calls a message method by name (a method without parameters ignores the value); an IEnumerator result
		// runs as a coroutine and its Coroutine is returned. None when the object has no such method.
		internal static object Call(Object o, string name, object value = null, string routineName = null)
		{
			var ms = Methods(o.GetType(), name);
			if (ms.Length == 0) return None;
			var pick = ms[0];
			foreach (var x in ms)
			{
				if (x.p != null && value != null && x.p.IsInstanceOfType(value)) { pick = x; break; }
				if (x.p == null && pick.p != null) pick = x;
			}
			object r = null;
			try
			{
				object arg = value ?? (pick.p != null && pick.p.IsValueType ? Activator.CreateInstance(pick.p) : null);
				r = pick.m.Invoke(o, pick.p == null ? null : new[] { arg });
			}
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
			catch (ArgumentException e) { Debug.LogError(e); }
			return r is IEnumerator routine && o is MonoBehaviour mb ? mb.Run(routine, routineName) : r;
		}

		static bool Ready(Coroutine r)
		{
			switch (r.wait)
			{
				case WaitForSeconds _: return Time.t + 1e-9 >= r.until;
				case Coroutine c: return c.done;
				case AsyncOperation a: return a.isDone;
				default: return true;
			}
		}

		// Runs a coroutine to its next yield; a finished one resumes those waiting on it.
		internal static void Step(Coroutine r)
		{
			while (true)
			{
				bool more = false;
				try { more = r.e.MoveNext(); }
				catch (Exception e) { Debug.LogError(e); }
				if (r.done) return;
				if (!more)
				{
					r.done = true;
					foreach (Coroutine w in routines.ToArray())
						if (!w.done && ReferenceEquals(w.wait, r)) Step(w);
					return;
				}
				r.wait = r.e.Current;
				r.frame = Time.frameCount;
				if (r.wait is WaitForSeconds s) r.until = Time.t + s.seconds;
				if (!(r.wait is Coroutine c && c.done)) return;
			}
		}
	}
}
