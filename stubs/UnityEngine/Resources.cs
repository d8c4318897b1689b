// Stand-in for the Unity engine: resource loading (a blank asset for each file under Resources/ beside the program).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		// A GameObject asset (a component of it when a component type is asked), or a blank asset of another asked type.
		public static Object Load(string path, Type systemTypeInstance)
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			string file = Path.GetFileName(path);
			if (!Directory.Exists(dir) || Directory.GetFiles(dir, file + ".*").Length == 0) return null;
			Type type = systemTypeInstance;
			bool blank = typeof(Object).IsAssignableFrom(type) && !type.IsAbstract && !type.IsAssignableFrom(typeof(GameObject)) && !typeof(Component).IsAssignableFrom(type);
			string key = path + (blank ? "|" + type.FullName : "");
			if (!cache.TryGetValue(key, out Object o))
			{
				if (blank) { o = (Object)Object.New(type); o.name = file; }
				else o = PlayerLoop.Asset(file);
				cache[key] = o;
			}
			if (o is GameObject g && typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type);
			return type.IsInstanceOfType(o) ? o : null;
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}
}
