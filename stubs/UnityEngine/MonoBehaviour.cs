// Stand-in for the Unity engine: script base class (message methods called by name, coroutines).
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		// Awake done, Start done, between OnEnable and OnDisable.
		internal bool awoken, started, isOn;

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Run(routine, null); }

		public Coroutine StartCoroutine(string methodName)
		{
			object r = PlayerLoop.Call(this, methodName, null, methodName);
			if (r == PlayerLoop.None) Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
			return r as Coroutine;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine r in PlayerLoop.routines)
				if (ReferenceEquals(r.owner, this) && r.name == methodName) r.done = true;
		}

		// Runs the routine to its first yield; it resumes in the coroutine phase of later frames.
		internal Coroutine Run(IEnumerator routine, string name)
		{
			if (!go.Live)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + go.nm + "' is inactive!");
				return null;
			}
			var c = new Coroutine { e = routine, owner = this, name = name };
			PlayerLoop.routines.Add(c);
			PlayerLoop.Step(c);
			return c;
		}
	}
}
