// Stand-in for the Unity engine: coroutine handle and the yield instructions it waits on.
using System.Collections;

namespace UnityEngine
{
	public sealed class Coroutine
	{
		internal IEnumerator e;
		internal MonoBehaviour owner;
		internal string name;
		internal bool done;
		internal object wait;
		internal int frame;
		internal double until;

		internal Coroutine() { }
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// Done from the frame after it was made.
	public class AsyncOperation
	{
		readonly int frame = Time.frameCount;

		internal AsyncOperation() { }

		public bool isDone { get { return Time.frameCount > frame; } }
	}
}
