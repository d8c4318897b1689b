// Stand-in for the Unity engine: GUI events delivered during OnGUI.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Event
	{
		public static Event current { get; internal set; }
		public EventType type { get; internal set; }
		public KeyCode keyCode { get; internal set; }

		// A keyDown per keyboard key pressed this frame, else one repaint.
		internal static List<Event> ForGUI()
		{
			var list = new List<Event>();
			foreach (KeyCode k in Input.KeysDown()) list.Add(new Event { type = EventType.keyDown, keyCode = k });
			if (list.Count == 0) list.Add(new Event { type = EventType.repaint });
			return list;
		}
	}

	public enum EventType { keyDown = 4, repaint = 7 }
}
