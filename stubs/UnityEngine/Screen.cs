// Stand-in for the Unity engine: screen size and cursor state.
namespace UnityEngine
{
	/// <summary>
	/// Size is whatever SetResolution last set, 1024×768 at first.
	/// </summary>
	public sealed class Screen
	{
		public static int width { get; private set; } = 1024;
		public static int height { get; private set; } = 768;
		public static bool lockCursor { get; set; }
		public static bool showCursor { get; set; } = true;

		public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }

		internal static void Reset() { SetResolution(1024, 768, false); lockCursor = false; showCursor = true; }
	}
}
