// Stand-in for the Unity engine: log output (a line on the console) and debug lines (not drawn).
namespace UnityEngine
{
	public sealed class Debug
	{
		public static void Log(object message) { System.Console.WriteLine(message ?? "Null"); }
		public static void LogWarning(object message, Object context) { System.Console.WriteLine("Warning: " + (message ?? "Null")); }
		public static void LogError(object message) { System.Console.WriteLine("Error: " + (message ?? "Null")); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}
}
