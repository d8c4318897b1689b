// Stand-in for the Unity engine: level loading (at the end of the frame), quit and platform flags.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Application
	{
		static readonly List<string> levels = new List<string>();
		static string next;
		static bool additive;

		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isLoadingLevel { get { return next != null; } }
		public static int loadedLevel { get; private set; }
		public static string loadedLevelName { get; private set; } = "";

		public static void LoadLevel(string name)
		{
			next = name;
			additive = false;
		}

		// Indices are given to level names in the order they are first loaded.
		public static void LoadLevel(int index)
		{
			if (index < levels.Count) LoadLevel(levels[index]);
			else if (index == loadedLevel) LoadLevel(loadedLevelName);
			else Debug.LogError("Level " + index + " couldn't be loaded");
		}

		public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
		{
			next = levelName;
			additive = true;
			return new AsyncOperation();
		}

		public static void Quit() { PlayerLoop.quit = true; }

		// End of frame: a level load destroys the scene's objects (not an additive one) and becomes the loaded level.
		internal static void Load()
		{
			if (next == null) return;
			if (!additive)
				foreach (GameObject g in PlayerLoop.objects.ToArray())
					if (!g.destroyed && g.tr.par is null && !g.asset) PlayerLoop.Kill(g);
			int i = levels.IndexOf(next);
			if (i < 0) { i = levels.Count; levels.Add(next); }
			loadedLevel = i;
			loadedLevelName = next;
			next = null;
		}

		internal static void Reset()
		{
			levels.Clear();
			next = null;
			loadedLevel = 0;
			loadedLevelName = "";
		}
	}
}
