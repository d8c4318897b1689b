// Stand-in for the Unity engine: game time (scaled) and real time (unscaled), advanced by PlayerLoop.Frame.
namespace UnityEngine
{
	public static class Time
	{
		internal static double t, ft, real;
		internal static float dt, udt;
		internal static bool inFixed;

		public static float deltaTime { get { return inFixed ? fixedDeltaTime : dt; } }
		public static float fixedDeltaTime { get { return 0.02f; } }
		public static float time { get { return (float)(inFixed ? ft : t); } }
		public static float realtimeSinceStartup { get { return (float)real; } }
		public static float unscaledDeltaTime { get { return udt; } }
		public static int frameCount { get; internal set; }
		public static float timeScale { get; set; } = 1;

		internal static void Reset()
		{
			t = ft = real = 0;
			dt = udt = 0;
			inFixed = false;
			// frameCount keeps counting, as in Unity, so a per-frame cache never sees a frame twice.
			timeScale = 1;
		}
	}
}
