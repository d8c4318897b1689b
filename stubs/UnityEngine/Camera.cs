// Stand-in for the Unity engine: camera (stored settings, screen rays, render-phase messages; draws nothing).
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fov { get; set; } = 60;
		public float near { get; set; } = 0.3f;
		public float far { get; set; } = 1000;
		public float nearClipPlane { get { return near; } }
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public float depth { get; set; }
		public CameraClearFlags clearFlags { get; set; }
		public Color backgroundColor { get; set; }
		public int cullingMask { get; set; } = -1;
		public Matrix4x4 projectionMatrix { get; set; }

		// Pixel size of the viewport over the screen.
		public float aspect { get { return Screen.width * rect.width / (Screen.height * rect.height); } }

		public static Camera main { get { return Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); } }
		public static Camera mainCamera { get { return main; } }

		// Screen point in pixels, origin bottom-left; the ray starts on the near plane.
		public Ray ScreenPointToRay(Vector3 position)
		{
			Rect r = rect;
			float nx = (position.x - r.x * Screen.width) / (r.width * Screen.width) * 2 - 1;
			float ny = (position.y - r.y * Screen.height) / (r.height * Screen.height) * 2 - 1;
			float t = (float)System.Math.Tan(fov * System.Math.PI / 360);
			Vector3 dir = transform.rotation * new Vector3(nx * t * aspect, ny * t, 1);
			return new Ray(transform.position + dir * near, dir);
		}

		internal static void RenderAll()
		{
			var cams = Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>().Where(c => c.enabled).OrderBy(c => c.depth).ToList();
			foreach (Camera c in cams)
			{
				if (c == null || !c.enabled) continue;
				// Only the camera object's enabled scripts get these.
				foreach (string m in new[] { "OnPreCull", "OnPreRender", "OnPostRender" })
					foreach (Component s in c.go.comps.ToArray())
						if (s is MonoBehaviour mb && mb.isOn) PlayerLoop.Call(mb, m);
			}
		}
	}
}
